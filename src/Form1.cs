/*
 * Main window. Its captions follow GlobalProperty.flagLanguage, and the Open button opens or
 * closes the shared serial port. A 1 s timer sends a Modbus read request whenever flagheart and
 * flagIsOpen are both set. The two login buttons stop that heartbeat and show Form2 modally, and
 * Form3 and Form4 restart it through timer1_start.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the controls but leaves the label
            // and button texts unset.
            definedProperty();
        }

        private void definedProperty()
        {
            if (GlobalProperty.flagLanguage == 1)
            {
                this.Text = "主界面";
                label1.Text = "串口";
                btnOpen.Text = GlobalProperty.flagIsOpen ? "关闭串口" : "打开串口";
                btnLanguage.Text = "English";
                btnUser.Text = "用户设置";
                btnFactory.Text = "工厂设置";
            }
            else
            {
                this.Text = "Main";
                label1.Text = "Serial port";
                btnOpen.Text = GlobalProperty.flagIsOpen ? "Close" : "Open";
                btnLanguage.Text = "中文";
                btnUser.Text = "User settings";
                btnFactory.Text = "Factory settings";
            }
        }

        public void timer1_start()
        {
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (GlobalProperty.flagheart && GlobalProperty.flagIsOpen)
            {
                // The frame is station, function 3, start register 0, count 8, then two CRC bytes
                // with the low byte first. CRC16's end index is inclusive, so 0..5 covers the six
                // header bytes; station 1 gives 01-03-00-00-00-08-44-0C.
                byte[] sdata = { GlobalProperty.flagStation, 0x03, 0x00, 0x00, 0x00, 0x08, 0x00, 0x00 };
                uint crc = GlobalProperty.CRC16(sdata, 0, 5);
                sdata[6] = (byte)(crc & 0xff);
                sdata[7] = (byte)(crc >> 8);
                GlobalProperty.comm_DataSend(sdata, 0, 8);
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                if (GlobalProperty.flagIsOpen)
                {
                    GlobalProperty.comm_Close();
                }
                else
                {
                    // comm_Open sets flagIsOpen only after Open succeeds, so on an error the flag
                    // and the caption stay on closed.
                    GlobalProperty.comm_Open(txtPort.Text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            definedProperty();
        }

        private void btnLanguage_Click(object sender, EventArgs e)
        {
            // Swaps 1 and 2.
            GlobalProperty.flagLanguage = 3 - GlobalProperty.flagLanguage;
            definedProperty();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            GlobalProperty.flagheart = false;
            timer1.Stop();
            GlobalProperty.fpassword = new Form2();
            // One handler serves both buttons: ptype is 1 for btnUser and 2 for btnFactory.
            GlobalProperty.fpassword.ptype = sender == btnUser ? 1 : 2;
            GlobalProperty.fpassword.pmaster = 1;
            GlobalProperty.fpassword.ShowDialog(this);
        }
    }
}
