/*
 * Window shown after a factory login; closing it makes the main window current again (formindex
 * 1).
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public partial class Form4 : Form
    {
        public Form4()
        {
            InitializeComponent();
            this.Text = GlobalProperty.flagLanguage == 1 ? "工厂设置" : "Factory settings";
        }

        private void Form4_FormClosed(object sender, FormClosedEventArgs e)
        {
            GlobalProperty.fmain.Show();
            GlobalProperty.formindex = 1;
            // The tick needs both, since btnLogin_Click cleared the flag and stopped the timer.
            GlobalProperty.flagheart = true;
            GlobalProperty.fmain.timer1_start();
        }
    }
}
