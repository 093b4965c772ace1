/*
 * Window shown after a user login; closing it makes the main window current again (formindex 1).
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public partial class Form3 : Form
    {
        public Form3()
        {
            InitializeComponent();
            this.Text = GlobalProperty.flagLanguage == 1 ? "用户设置" : "User settings";
        }

        private void Form3_FormClosed(object sender, FormClosedEventArgs e)
        {
            GlobalProperty.fmain.Show();
            GlobalProperty.formindex = 1;
            // Both are restored because btnLogin_Click cleared the flag and stopped the timer.
            GlobalProperty.flagheart = true;
            GlobalProperty.fmain.timer1_start();
        }
    }
}
