/*
 * xUnit tests that drive the live program through its UI thread while TestBoard answers on the
 * other end of the serial link. All tests share one program instance and the static GlobalProperty
 * state, so they do not run in parallel. Before each test, the constructor closes every window
 * except the main one and resets the flags. Helpers marshal work onto the UI thread, raise clicks
 * through the protected OnClick, and read private fields by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using WindowsFormsApplication1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class AppTests : IClassFixture<TestBoard>
    {
        /// <summary>
        /// Heart is the 1 s read request for station 1; UserLogin writes 0x083A = 2106 to register
        /// 1.
        /// </summary>
        const string Heart = "01-03-00-00-00-08-44-0C", UserLogin = "01-06-00-01-08-3A-5F-D9";
        static TestBoard board;
        static Form1 Main => GlobalProperty.fmain;

        public AppTests(TestBoard testBoard)
        {
            board = testBoard;
            Get(() =>
            {
                // Forms are closed newest first from a copy, since closing a form changes
                // OpenForms while it is being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray())
                    if (f != Main) f.Close();
                if (!Main.Visible) Main.Show();
                return 0;
            });
            // Stops the 500 ms timer that a previous test's dialog may have left running.
            GlobalProperty.timerProcess.Enabled = false;
            GlobalProperty.flagLanguage = 1;
            GlobalProperty.flagPassword = "";
            GlobalProperty.flagSendCount = 0;
        }

        static T Get<T>(Func<T> f) => (T)Main.Invoke(f);
        /// <summary>
        /// Clicks go through BeginInvoke because a handler that calls ShowDialog or MessageBox.Show
        /// would keep Invoke from returning until that window closed.
        /// </summary>
        static void Ui(Action a) => Main.BeginInvoke(a);
        static Control C(Form f, string name) => f.Controls[name];
        static string Text(Form f, string name) => Get(() => C(f, name).Text);
        static void SetText(Form f, string name, string text) => Get(() => C(f, name).Text = text);
        /// <summary>
        /// OnClick is protected; calling it raises Click on labels too, which have no PerformClick.
        /// </summary>
        static void Click(Form f, string name) =>
            Ui(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(C(f, name), new object[] { EventArgs.Empty }));
        /// <summary>
        /// Returns the BaseStream of the private serial port; a different object after a step shows
        /// that the port was reopened.
        /// </summary>
        static object PortStream() =>
            ((System.IO.Ports.SerialPort)typeof(GlobalProperty).GetField("comm", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).BaseStream;

        internal static void WaitFor(Func<bool> done)
        {
            for (int i = 0; !done(); i++)
            {
                // Polls every 50 ms and fails after 200 tries, about 10 s.
                Assert.True(i < 200, "timed out");
                Thread.Sleep(50);
            }
        }

        static Form2 Open(string button)
        {
            // formindex is cleared first so the wait sees the dialog set 2 itself rather than a
            // stale value. Bytes sent in the meantime, such as a last heartbeat, are then drained.
            GlobalProperty.formindex = 0;
            Click(Main, button);
            WaitFor(() => GlobalProperty.formindex == 2);
            Thread.Sleep(200);
            board.Drain();
            return GlobalProperty.fpassword;
        }

        static string CloseBox()
        {
            Form box = null;
            // Finds the message box by its internal type name; its text is then read from the
            // private field msgbox_text by reflection.
            WaitFor(() => (box = Get(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"))) != null);
            Ui(box.Close);
            WaitFor(() => !Get(() => box.Visible));
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        static string MD5(string s) => BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(System.Text.Encoding.UTF8.GetBytes(s))).Replace("-", "");

        static void AssertBackToMain()
        {
            WaitFor(() => Get(() => Main.Visible));
            Assert.Equal(1, GlobalProperty.formindex);
            Assert.True(GlobalProperty.flagheart);
            // Once the 1 s timer runs again, a heartbeat must arrive within Read's 5 s per byte.
            Assert.Equal(Heart, board.Read());
        }

        [Fact]
        public void StartReadsFactoryIniAndShowsTheMainWindow()
        {
            // This is the value TestBoard wrote to factory.ini, captured before the constructor
            // clears flagPassword.
            Assert.Equal("ABC", board.StartPassword);
            Assert.True(Get(() => Main.Visible));
            Assert.True(GlobalProperty.flagIsOpen);
        }

        [Fact]
        public void LoginButtonsOpenTheDialogInEitherLanguage()
        {
            Form2 f = Open("btnFactory");
            Assert.Equal(2, f.ptype);
            Assert.Equal(1, f.pmaster);
            Assert.StartsWith("登陆到工厂设置", Text(f, "label1"));
            Assert.Equal("取消", Text(f, "button2"));
            Click(f, "button2");
            WaitFor(() => GlobalProperty.formindex == 1);

            // The language switch is undone when the next test's constructor sets flagLanguage
            // back to 1.
            Click(Main, "btnLanguage");
            WaitFor(() => GlobalProperty.flagLanguage == 2);
            Assert.Equal("User settings", Text(Main, "btnUser"));
            f = Open("btnUser");
            Assert.Equal(1, f.ptype);
            Assert.StartsWith("Login to the User settings", Text(f, "label1"));
            Assert.Equal("Station ID", Text(f, "label2"));
        }

        [Fact]
        public void StationTakesZeroTo247AndRevertsAnythingElse()
        {
            Form2 f = Open("btnUser");
            // SetText runs through Invoke, so the text-changed handling is done when it returns
            // and the flag can be checked at once. 248 is above 247, the highest Modbus station
            // address, and reverts.
            SetText(f, "txtStation", "247");
            Assert.Equal(247, GlobalProperty.flagStation);
            SetText(f, "txtStation", "248");
            Assert.Equal("247", Text(f, "txtStation"));
            SetText(f, "txtStation", "1a");
            Assert.Equal("247", Text(f, "txtStation"));
            SetText(f, "txtStation", "1");
            Assert.Equal(1, GlobalProperty.flagStation);
        }

        [Fact]
        public void ShowPwdTogglesThePasswordChar()
        {
            Form2 f = Open("btnUser");
            Click(f, "labShowPwd");
            WaitFor(() => Text(f, "labShowPwd") == "<0_0>");
            Assert.False(Get(() => ((TextBox)C(f, "txtPwd")).UseSystemPasswordChar));
            Click(f, "labShowPwd");
            WaitFor(() => Text(f, "labShowPwd") == "(*_*)");
            Assert.True(Get(() => ((TextBox)C(f, "txtPwd")).UseSystemPasswordChar));
        }

        [Fact]
        public void CancelClosesTheDialogAndResumesTheHeartbeat()
        {
            Form2 f = Open("btnUser");
            Click(f, "button1");
            // button1 sends the login write; the board stays silent here.
            Assert.Equal(UserLogin, board.Read());
            Click(f, "button2");
            AssertBackToMain();
            Assert.False(Get(() => f.Visible));
            Open("btnUser");
            // About 1 s with nothing received: no resend of the cancelled login reaches the board,
            // and the heartbeat is stopped again.
            Assert.True(board.Quiet() && board.Quiet());
        }

        [Fact]
        public void UserLoginWith0000OpensUserSettingsOnTheEcho()
        {
            Form2 f = Open("btnUser");
            Click(f, "button1");
            Assert.Equal(UserLogin, board.Read());
            // Echo of the login write; Write appends the CRC.
            board.Write(0x01, 0x06, 0x00, 0x01, 0x08, 0x3A);
            WaitFor(() => GlobalProperty.formindex == 3);
            Form3 user = GlobalProperty.fuserset;
            Assert.True(Get(() => user.Visible && !f.Visible && !Main.Visible));
            Assert.Equal("用户设置", Get(() => user.Text));

            Ui(user.Close);
            AssertBackToMain();
        }

        [Fact]
        public void UserLoginChecksTheStoredMd5()
        {
            GlobalProperty.flagPassword = MD5("1234");
            Form2 f = Open("btnUser");
            SetText(f, "txtPwd", "0000");
            Click(f, "button1");
            // A wrong password shows an error box and sends nothing.
            Assert.Equal("密码错误!", CloseBox());
            Assert.True(board.Quiet());

            SetText(f, "txtPwd", "1234");
            Click(f, "button1");
            Assert.Equal(UserLogin, board.Read());
        }

        [Fact]
        public void FactoryLogin1876OpensFactorySettingsOnTheEcho()
        {
            Form2 f = Open("btnFactory");
            SetText(f, "txtPwd", "1876");
            Click(f, "button1");
            // Writes 0x0754 = 1876 to register 2.
            Assert.Equal("01-06-00-02-07-54-2B-C5", board.Read());
            board.Write(0x01, 0x06, 0x00, 0x02, 0x07, 0x54);
            WaitFor(() => GlobalProperty.formindex == 4);
            Form4 factory = GlobalProperty.ffactoryset;
            Assert.True(Get(() => factory.Visible && !f.Visible && !Main.Visible));

            Ui(factory.Close);
            AssertBackToMain();
        }

        [Fact]
        public void LoginWithThePortClosedAsksToConnect()
        {
            GlobalProperty.flagLanguage = 2;
            Click(Main, "btnOpen");
            WaitFor(() => !GlobalProperty.flagIsOpen);
            Form2 f = Open("btnUser");
            // With the port closed, login shows a prompt instead of sending.
            Click(f, "button1");
            Assert.Equal("Please connect serial port", CloseBox());
            Click(f, "button2");
            WaitFor(() => GlobalProperty.formindex == 1);
            // Reopened so that later tests still have the port.
            Click(Main, "btnOpen");
            WaitFor(() => GlobalProperty.flagIsOpen);
        }

        [Fact]
        public void RefusalShowsTheErrorAndTheFourthInARowRenewsThePort()
        {
            Form2 f = Open("btnUser");
            for (int i = 1; i <= 4; i++)
            {
                object stream = PortStream();
                Click(f, "button1");
                Assert.Equal(UserLogin, board.Read());
                // The exception reply 01 86 03 plus CRC is parsed as a 5-byte frame; only the
                // fourth refusal in a row gives a new port stream.
                board.Write(0x01, 0x86, 0x03);
                Assert.Equal("验证错误!", CloseBox());
                Assert.Equal(2, GlobalProperty.formindex);
                Assert.True(Get(() => C(f, "button1").Enabled));
                Assert.Equal(i == 4, PortStream() != stream);
            }
        }

        [Fact]
        public void NoReplyResendsThenTheHeartReplyReadsRegister27()
        {
            Form2 f = Open("btnUser");
            Click(f, "button1");
            Assert.Equal(UserLogin, board.Read());
            // With no reply, the login write is sent once more and then a heartbeat follows.
            Assert.Equal(UserLogin, board.Read());
            Assert.Equal(Heart, board.Read());
            // Byte count 0x10 means 16 data bytes: eight zero registers in a 21-byte frame. The
            // program answers by reading one register at 0x1B = 27.
            board.Write(new byte[] { 0x01, 0x03, 0x10 }.Concat(new byte[16]).ToArray());
            Assert.Equal("01-03-00-1B-00-01-F4-0D", board.Read());
            // The value 0x10E1 = 4321 must end up in gpassword, and the valid replies zero
            // flagSendCount.
            board.Write(0x01, 0x03, 0x02, 0x10, 0xE1);
            WaitFor(() => GlobalProperty.gpassword == 4321);
            WaitFor(() => Get(() => C(f, "button1").Enabled));
            Assert.Equal(0, GlobalProperty.flagSendCount);
        }

        [Fact]
        public void MoreThanSixSendsWithoutReplyRenewThePort()
        {
            Form2 f = Open("btnUser");
            // Preset to 6, so the click's send makes 7 without a renewal. The resend then renews
            // the port and the count ends at 1, consistent with commRenew zeroing it before that
            // send adds one.
            GlobalProperty.flagSendCount = 6;
            object stream = PortStream();
            Click(f, "button1");
            Assert.Equal(UserLogin, board.Read());
            WaitFor(() => GlobalProperty.flagSendCount == 7);
            Assert.Same(stream, PortStream());

            Assert.Equal(UserLogin, board.Read());
            WaitFor(() => GlobalProperty.flagSendCount == 1);
            Assert.NotSame(stream, PortStream());
        }

        [Fact]
        public void ForgotPasswordResetsTo0000()
        {
            GlobalProperty.flagPassword = MD5("1234");
            Form2 f = Open("btnUser");
            // After the box is closed, the digits following the label's first 12 characters are
            // hashed and entered as the password.
            Click(f, "labelForgotPassword");
            CloseBox();
            string digits = Text(f, "labelForgotPassword").Substring(12);
            SetText(f, "txtPwd", MD5(digits));
            Click(f, "button1");
            Assert.StartsWith("密码解锁成功", CloseBox());
            Assert.Equal(UserLogin, board.Read());
            // Unlocking empties both the stored hash and the pwd element in factory.ini.
            Assert.Equal("", GlobalProperty.flagPassword);
            XmlDocument xd = new XmlDocument();
            xd.Load(Application.StartupPath + "/factory.ini");
            Assert.Equal("", xd.SelectSingleNode("factory/pwd").InnerText);
        }
    }
}
