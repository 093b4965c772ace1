/*
 * Class fixture that makes a socat pseudo-terminal pair in a per-process temp folder and queues
 * every byte the program sends on a background reader. It writes factory.ini, runs the program's
 * own entry point on an STA thread, and opens the program's port on the app end. Tests consume the
 * queue with Read, Quiet and Drain, and answer with Write, which adds the CRC.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsApplication1;
using Xunit;

namespace Tests
{
    // The program started as Program.Main starts it, its serial port on one end of a socat
    // pseudo-terminal pair; the test plays the board on the other end.
    public class TestBoard : IDisposable
    {
        public readonly string StartPassword;
        readonly Process socat;
        readonly FileStream port, reply;
        readonly BlockingCollection<byte> received = new BlockingCollection<byte>();

        public TestBoard()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pty" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + dir + "/app pty,raw,echo=0,link=" + dir + "/board") { UseShellExecute = false });
            // socat creates the links after it starts, so wait for them.
            AppTests.WaitFor(() => File.Exists(dir + "/board"));
            port = new FileStream(dir + "/board", FileMode.Open, FileAccess.Read, FileShare.Write);
            // Separate read and write streams; each stream's FileShare lets the other one open.
            reply = new FileStream(dir + "/board", FileMode.Open, FileAccess.Write, FileShare.Read);
            new Thread(() => { while (true) received.Add((byte)port.ReadByte()); }) { IsBackground = true }.Start();

            // Program.Main loads this file unconditionally, so it must exist first.
            File.WriteAllText(Application.StartupPath + "/factory.ini", "<factory><pwd>ABC</pwd></factory>");
            // Application.Run blocks its thread, so the program gets its own STA thread; it is a
            // background thread so it ends with the test run.
            Thread ui = new Thread(() => typeof(Form1).Assembly.EntryPoint.Invoke(null, null)) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The Invoke below needs the form's handle.
            AppTests.WaitFor(() => GlobalProperty.fmain != null && GlobalProperty.fmain.IsHandleCreated);
            StartPassword = GlobalProperty.flagPassword;
            GlobalProperty.fmain.Invoke((Action)delegate
            {
                GlobalProperty.fmain.Controls["txtPort"].Text = dir + "/app";
                ((Button)GlobalProperty.fmain.Controls["btnOpen"]).PerformClick();
            });
        }

        public void Dispose()
        {
            socat.Kill();
        }

        public string Read()
        {
            byte[] frame = new byte[8];
            for (int i = 0; i < frame.Length; i++)
            {
                // Requests are read as 8-byte frames, waiting up to 5 s for each byte.
                Assert.True(received.TryTake(out frame[i], 5000), "no frame");
            }
            return BitConverter.ToString(frame);
        }

        public bool Quiet()
        {
            // A byte that does arrive is consumed.
            return !received.TryTake(out _, 500);
        }

        public void Drain()
        {
            while (received.TryTake(out _)) { }
        }

        public void Write(params byte[] frame)
        {
            // CRC over the whole given frame, appended low byte first.
            uint crc = GlobalProperty.CRC16(frame, 0, frame.Length - 1);
            reply.Write(frame, 0, frame.Length);
            reply.Write(new byte[] { (byte)crc, (byte)(crc >> 8) }, 0, 2);
            reply.Flush();
        }
    }
}
