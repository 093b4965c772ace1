/*
 * Shows a password dialog that checks the typed password locally and then confirms it with a
 * device over the serial link shared through GlobalProperty. button1_Click checks the text, stores
 * the value to send in password, sends a write frame and starts the shared timerProcess.
 * timer_elapse resends frames on later ticks until a reply arrives or the tries run out. Replies
 * come back through comm_WriteData, comm_ShowData or comm_WriteError, which stop the timer; a good
 * write opens Form3 or Form4 and hides the main form. UI updates from these callbacks and the
 * timer go through Invoke.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Xml;
using System.Threading;
using System.IO;

namespace WindowsFormsApplication1
{
    public partial class Form2 : Form
    {
        /// <summary>
        /// Picks the row of arrType and the register byte written by getPasswordData; only 1 and 2
        /// are handled.
        /// </summary>
        public int ptype = 1;                      //1-user 2-factory
        /// <summary>
        /// Set to 3 or 4 by comm_WriteData before the dialog closes, so doClose sees that value
        /// instead of 1.
        /// </summary>
        public int pmaster = 0;                    //0-no 3-user 4-factory
        /// <summary>
        /// Indexed as [ptype - 1, flagLanguage - 1]: rows by ptype, columns Chinese then English.
        /// </summary>
        string[,] arrType = new string[,]          //Type
        { 
            { "登陆到用户设置", "Login to the User settings" }, 
            { "登陆到工厂设置", "Login to the factory settings " } 
        }; 
        private string pwd = "0000";
        /// <summary>
        /// Keeps the last frame passed to comm_SendData.
        /// </summary>
        private byte[] sendbuf = null;
        /// <summary>
        /// Tick counter: timer_elapse acts only when it passes timeHeartMax, so with a max of 1 it
        /// acts on every second tick.
        /// </summary>
        private int timeHeart = 0;
        private int timeHeartMax = 1;
        /// <summary>
        /// Step of the retry sequence in timer_elapse; button1_Click resets it to 0 before each
        /// attempt.
        /// </summary>
        private int countSend = 0;
        /// <summary>
        /// Value written into bytes 4 and 5 of the write frame, set by button1_Click after the
        /// local check passes.
        /// </summary>
        private int password = 0;

        /// <summary>
        /// Four-digit code from labelForgotPassword_Click; empty means no unlock is pending.
        /// </summary>
        private string flagForgotPassword = "";
        /// <summary>
        /// Uppercase MD5 hex of flagForgotPassword, which the user must type to unlock.
        /// </summary>
        private string upForgotPassword = "";
        private int operatePassword = 1; //1-password,2-forgot Password  

        /// <summary>
        /// Consecutive write errors, cleared by any successful write.
        /// </summary>
        private int errorCount = 0;

        public void timer_elapse()
        {
            timeHeart++;
            if (timeHeart > timeHeartMax)
            {
                timeHeart = 0;
                // The timer is stopped before sending and restarted only when another try remains,
                // so it stays off after the last try.
                GlobalProperty.timerProcess.Enabled = false;

                if (operatePassword == 1)
                {
                    if (countSend < 4)
                    {
                        // Sequence after the click's own send: countSend 0, 2 and 3 resend the
                        // write frame, 1 sends the heartbeat read, and at 4 the attempt is given
                        // up.
                        switch (countSend)
                        {
                            case 0:
                            case 2:
                            case 3:
                                getPasswordData();
                                GlobalProperty.timerProcess.Enabled = true;
                                break;
                            case 1:
                                getHeartData();
                                GlobalProperty.timerProcess.Enabled = true;
                                break;
                        }

                        this.Invoke((EventHandler)(delegate
                        {
                            // Shows the tries left, e.g. countSend 0 gives "(3)" and countSend 3
                            // gives "(0)".
                            button1.Text = "解锁(" + (3 - countSend) + ")";
                        }));
                    }
                    else
                    {
                        // Giving up leaves the timer off and re-enables the button; the increment
                        // below then makes countSend 1, which the next click resets.
                        countSend = 0;
                        this.Invoke((EventHandler)(delegate
                        {
                            button1.Text = "验证";
                            button1.Enabled = true;
                        }));
                    }
                }
                else if (operatePassword == 2)
                {
                    // In mode 2 the register read from getPassword is repeated up to three times,
                    // with the label counting 2 down to 0.
                    if (countSend < 3)
                    {
                        getPassword();
                        GlobalProperty.timerProcess.Enabled = true;

                        this.Invoke((EventHandler)(delegate
                        {
                            button1.Text = "等待(" + (2 - countSend) + ")";
                        }));
                    }
                    else
                    {
                        countSend = 0;
                        this.Invoke((EventHandler)(delegate
                        {
                            button1.Text = "验证";
                            button1.Enabled = true;
                        }));
                    }
                }

                countSend++;
            }
        }

        private void definedProperty()
        {
            // Any language other than 1 is used as column flagLanguage - 1 of arrType, so it must
            // be 2.
            if (GlobalProperty.flagLanguage == 1)
            {
                label1.Text = arrType[ptype - 1, GlobalProperty.flagLanguage - 1] + "\r\n\r\n请输入您的后台密码";
                label2.Text = "通讯站点";
                button1.Text = "验证";
                button2.Text = "取消";
            }
            else
            {
                label1.Text = arrType[ptype - 1, GlobalProperty.flagLanguage - 1] + "\r\n\r\nplease Enter your app's password!";
                label2.Text = "Station ID";
                button1.Text = "Validate";
                button2.Text = "Cancel";
            }
        }

        public Form2()
        {
            InitializeComponent();
        }

        private void comm_SendData(byte[] sd, int sl)
        {
            // When GlobalProperty.flagSendCount exceeds 6, commRenew is called before this frame
            // goes out.
            if (GlobalProperty.flagSendCount > 6)
            {
                GlobalProperty.commRenew();
            }
            sendbuf = sd;
            GlobalProperty.comm_DataSend(sd, 0, sl);
        }

        public void comm_ShowData(int gram, int gval)
        {
            GlobalProperty.timerProcess.Enabled = false;

            // 27 is register 0x001B, the one read by getPassword; its value is stored in
            // gpassword, and any other reply leads to another read.
            if (gram == 27)
            {
                GlobalProperty.gpassword = gval;
                this.Invoke((EventHandler)(delegate
                {
                    button1.Text = "验证";
                    button1.Enabled = true; 
                }));
            }
            else
            {
                getPassword();
                GlobalProperty.timerProcess.Enabled = true;
            }
        }

        public void comm_WriteData(int gram, int gval)
        {
            // A successful write clears the error run counted by comm_WriteError.
            errorCount = 0;
            GlobalProperty.timerProcess.Enabled = false;

            this.Invoke((EventHandler)(delegate
            {
                if (this.ptype == 1)
                {
                    if (this.pmaster == 3)
                    {
                        GlobalProperty.fpassword.Close();
                    }
                    else
                    {
                        // pmaster is set before fpassword is closed; if fpassword is this dialog,
                        // doClose then copies 3 into formindex and skips the main-form restart
                        // used for pmaster 1.
                        this.pmaster = 3;
                        System.Threading.Thread.Sleep(200);
                        GlobalProperty.fuserset = new Form3();
                        GlobalProperty.fmain.Hide();
                        GlobalProperty.fpassword.Close();
                        GlobalProperty.fuserset.Show();
                    }
                }
                else if (this.ptype == 2)
                {
                    // The factory screen opens only when the echoed value equals the factory value
                    // checked in button1_Click; any other value does nothing, and the button stays
                    // disabled.
                    if (gval == 1876)
                    {
                        if (this.pmaster == 4)
                        {
                            GlobalProperty.fpassword.Close();
                        }
                        else
                        {
                            this.pmaster = 4;
                            System.Threading.Thread.Sleep(200);
                            GlobalProperty.ffactoryset = new Form4();
                            GlobalProperty.fmain.Hide();
                            GlobalProperty.fpassword.Close();
                            GlobalProperty.ffactoryset.Show();
                        }
                    }
                }

            }));
        }

        public void comm_WriteError()
        {
            GlobalProperty.timerProcess.Enabled = false;

            // On the fourth error in a row the count is cleared and the comm link renewed.
            errorCount++;
            if (errorCount > 3)
            {
                errorCount = 0;
                GlobalProperty.commRenew();
            }

            this.Invoke((EventHandler)(delegate
            {

                button1.Text = "验证";
                button1.Enabled = true;
                MessageBox.Show(GlobalProperty.flagLanguage == 1 ? "验证错误!" : "Password is error!");
            }));
        }

        private void doClose()
        {
            button1.Enabled = true;

            // Only pmaster 1 re-enables the heartbeat and restarts the main form's timer. Any
            // other value, 0 by default after Cancel, is copied into formindex and only stops
            // timerProcess.
            if (this.pmaster == 1)
            {
                GlobalProperty.flagheart = true;
                GlobalProperty.formindex = 1;
                GlobalProperty.timerProcess.Enabled = false;
                GlobalProperty.fmain.timer1_start();
                this.Close();
            }
            else
            {
                GlobalProperty.formindex = this.pmaster;
                GlobalProperty.timerProcess.Enabled = false;
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void getHeartData()
        {
            // Read frame: station byte, function 0x03, start 0x0000, count 0x0008, then the CRC
            // from GlobalProperty.CRC16 with its low byte first.
            byte[] sdata = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x08, 0x00, 0x00 };
            sdata[0] = GlobalProperty.flagStation;
            uint crc = GlobalProperty.CRC16(sdata, 0, 5);
            sdata[6] = (byte)(crc & 0xff);
            sdata[7] = (byte)(crc >> 8);
            comm_SendData(sdata, 8);
        }

        private void getPasswordData()
        {
            // Write frame: station, function 0x06, register byte 3 = 1 for user or 2 for factory,
            // then password high byte and low byte, e.g. 1876 = 0x0754 gives 0x07, 0x54. The
            // template's 0x08, 0x3A is 2106.
            byte[] sdata = { 0x01, 0x06, 0x00, 0x01, 0x08, 0x3A, 0x00, 0x00 };

            sdata[0] = GlobalProperty.flagStation;
            if (ptype == 1)   //user
            {
                sdata[3] = 0x01;
            }
            else if (ptype == 2) //factory
            {
                sdata[3] = 0x02;
            }
            sdata[4] = (byte)(password >> 8);
            sdata[5] = (byte)(password & 0xff);
            uint crc = GlobalProperty.CRC16(sdata, 0, 5);
            sdata[6] = (byte)(crc & 0xff);
            sdata[7] = (byte)(crc >> 8);
            comm_SendData(sdata, 8);
        }

        private void getPassword()
        {
            // Reads one register at 0x001B, whose reply comm_ShowData recognizes as 27.
            byte[] sdata = { 0x01, 0x03, 0x00, 0x1B, 0x00, 0x01, 0x00, 0x00 };
            sdata[0] = GlobalProperty.flagStation;
            uint crc = GlobalProperty.CRC16(sdata, 0, 5);
            sdata[6] = (byte)(crc & 0xff);
            sdata[7] = (byte)(crc >> 8);
            comm_SendData(sdata, 8);
        }

        private string getMD5pwd(string ss)
        {
            // Encoding.Default uses the system's ANSI code page. The result is 32 uppercase hex
            // digits, since BitConverter.ToString gives uppercase pairs joined by dashes.
            byte[] str = System.Text.Encoding.Default.GetBytes(ss);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] temp = md5.ComputeHash(str);
            return BitConverter.ToString(temp).Replace("-", "");
        }

        private string upPassword(string ss)
        {
            return "";
        }

        private void saveIni(string ss)
        {
            // The file is read as XML despite its .ini name; nothing happens if it is missing.
            string fs = Application.StartupPath + "\\" + "factory.ini";
            if (System.IO.File.Exists(fs))
            {
                XmlDocument xd = new XmlDocument();
                xd.Load(fs);

                XmlNode node = xd.SelectSingleNode("factory/pwd");
                if(node != null)
                {
                    // GlobalProperty.flagPassword is updated only when factory/pwd exists, but the
                    // document is saved either way.
                    node.InnerText = ss;
                    GlobalProperty.flagPassword = ss;
                }
                xd.Save(fs);
            }
        }


        private void button1_Click(object sender, EventArgs e)
        {
            int pwd = 0;
            bool flag = false;

            // An unlock pending from labelForgotPassword_Click is handled first. The typed text is
            // uppercased to match the hex digest, so lowercase input also works.
            if (this.flagForgotPassword.Equals("") == false)
            {
                if (this.upForgotPassword.Equals(this.txtPwd.Text.ToUpper()))
                {
                    // Clearing the stored password and setting the text to "0000" lets the check
                    // below pass in this same click.
                    this.txtPwd.Text = "0000";
                    saveIni("");
                    this.flagForgotPassword = "";
                    this.upForgotPassword = "";
                    GlobalProperty.flagPassword = "";
                    MessageBox.Show(GlobalProperty.flagLanguage == 1 ? "密码解锁成功,默认密码[0000]!" : "Password unlock success, the default password[0000]");
                }
            }

            if (GlobalProperty.flagIsOpen)
            {
                if (ptype == 1)
                {
                    // With no stored hash only "0000" is accepted; otherwise the MD5 of the text
                    // must equal flagPassword exactly, so the stored hash must be uppercase.
                    if (GlobalProperty.flagPassword.Equals(""))
                    {
                        if (this.txtPwd.Text.Equals("0000"))
                        {
                            this.password = 2106;
                            flag = true;
                        }
                        else
                        {
                            MessageBox.Show(GlobalProperty.flagLanguage == 1 ? "密码错误!" : "password is error!");
                        }
                    }
                    else
                    {
                        if (GlobalProperty.flagPassword.Equals(getMD5pwd(this.txtPwd.Text)))
                        {
                            this.password = 2106;
                            flag = true;
                        }
                        else
                        {
                            MessageBox.Show(GlobalProperty.flagLanguage == 1 ? "密码错误!" : "password is error!");
                        }
                    }
                }
                else if (ptype == 2)
                {
                    // Text that fails to parse leaves pwd at 0 and is reported as a wrong
                    // password.
                    try
                    {
                        pwd = int.Parse(this.txtPwd.Text);
                    }
                    catch
                    {
                    }
                    if (pwd == 1876)
                    {
                        password = 1876;
                        flag = true;
                    }
                    else
                    {
                        MessageBox.Show(GlobalProperty.flagLanguage == 1 ? "密码错误!" : "password is error!");
                    }
                }
                // The first frame goes out at once; timer_elapse then handles retries starting
                // from countSend 0, and the disabled button blocks a second click meanwhile.
                if (flag)
                {
                    button1.Enabled = false;
                    countSend = 0;
                    getPasswordData();
                    operatePassword = 1;
                    GlobalProperty.timerProcess.Enabled = true;
                }
            }
            else
            {
                MessageBox.Show(GlobalProperty.flagLanguage == 1 ? "请先连接串口" : "Please connect serial port");
            }
        }

        private void labShowPwd_Click(object sender, EventArgs e)
        {
            // Switches between masked and plain text, using the label text itself as the state.
            if (labShowPwd.Text.Equals("(*_*)"))
            {
                labShowPwd.Text = "<0_0>";
                txtPwd.UseSystemPasswordChar = false;
            }
            else
            {
                labShowPwd.Text = "(*_*)";
                txtPwd.UseSystemPasswordChar = true;
            }
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            // Pending unlock state is cleared every time the dialog loads, so an old code cannot
            // be reused.
            txtStation.Text = GlobalProperty.flagStation.ToString();

            txtPwd.Text = "0000";
            this.flagForgotPassword = "";
            this.upForgotPassword = "";
            this.labelForgotPassword.Text = ">> 忘记密码 <<";

            GlobalProperty.formindex = 2;
            definedProperty();
        }

        private void txtStation_TextChanged(object sender, EventArgs e)
        {
            // The pattern accepts an empty string or a lone sign. TryParse fails on those and they
            // fall back to -1, so the previous station is restored.
            if (System.Text.RegularExpressions.Regex.IsMatch(txtStation.Text, @"^[+-]?\d*$"))
            {
                int flagSt;
                if (!int.TryParse(txtStation.Text, out flagSt))
                {
                    flagSt = -1;
                }
                // Only 0 to 247 is accepted, e.g. "300" is replaced by the current station; that
                // rewrite raises TextChanged again but then passes.
                if (flagSt >= 0 && flagSt <= 247)
                {
                    GlobalProperty.flagStation = (byte)flagSt;
                }
                else
                {
                    txtStation.Text = GlobalProperty.flagStation.ToString();
                }
            }
            else
            {
                txtStation.Text = GlobalProperty.flagStation.ToString();
            }
        }

        private void Form2_FormClosed(object sender, FormClosedEventArgs e)
        {
            doClose();
        }

        private void Form2_DoubleClick(object sender, EventArgs e)
        {
            // Writes the current form index, type and pmaster to the console for inspection.
            Console.WriteLine("form:" + GlobalProperty.formindex + " type:" + (ptype == 1 ? "user" : "factory") + " marster:" + pmaster);
        }

        private void labelForgotPassword_Click(object sender, EventArgs e)
        {
            Random rdm = new Random();
            // Random.Next excludes its upper bound, so the code is 1000 to 9998 and always has
            // four digits.
            this.flagForgotPassword = rdm.Next(1000, 9999).ToString();
            this.upForgotPassword = getMD5pwd(this.flagForgotPassword);
            this.labelForgotPassword.Text = ">> 忘记密码 <<  " + this.flagForgotPassword;
            string s = "";
            if (GlobalProperty.flagLanguage == 1)
            {
                s = "将产生的四位数字 [" + this.flagForgotPassword + "] 提供给您的供应商";
            }
            else
            {
                s = "The four digits [" + this.flagForgotPassword + "] is supplied to your supplier";
            }
            MessageBox.Show(s);
        }

    }
}
