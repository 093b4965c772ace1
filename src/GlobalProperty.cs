/*
 * Program-wide state that the forms read and write directly, plus the Modbus RTU serial link.
 * comm_DataSend writes a frame, counts it and, for a read, remembers its start register. A
 * background thread started by the static constructor polls the port, cuts replies into frames and
 * checks their CRC. It then clears flagSendCount and, only while formindex is 2, hands each frame
 * to fpassword. timerProcess calls fpassword.timer_elapse under the same condition but is never
 * enabled here.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace WindowsFormsApplication1
{
    public static class GlobalProperty
    {
        public static Form1 fmain;
        public static Form2 fpassword;
        public static Form3 fuserset;
        public static Form4 ffactoryset;

        public static string flagPassword = "";    //MD5 of the user password, "" - 0000
        public static bool flagIsOpen = false;
        public static int flagLanguage = 1;         //1-Chinese 2-English
        public static byte flagStation = 1;
        public static bool flagheart = true;
        public static int formindex = 1;            //1-main 2-password 3-user 4-factory
        public static int flagSendCount = 0;
        public static int gpassword = 0;
        public static System.Timers.Timer timerProcess = new System.Timers.Timer(500);

        /// <summary>
        /// Only PortName is set, so SerialPort's defaults apply: 9600 baud, 8 data bits, no parity,
        /// one stop bit.
        /// </summary>
        private static SerialPort comm = new SerialPort();   //9600 8N1
        /// <summary>
        /// A read reply does not carry its start address, so comm_Read pairs the reply with this
        /// value.
        /// </summary>
        private static int readRegister = 0;

        static GlobalProperty()
        {
            timerProcess.Elapsed += delegate
            {
                if (formindex == 2)
                {
                    fpassword.timer_elapse();
                }
            };
            new Thread(comm_Read) { IsBackground = true }.Start();
        }

        /// <summary>
        /// CRC-16/MODBUS (start 0xFFFF, reflected polynomial 0xA001) over buf[start..end], with end
        /// inclusive; callers store the low byte first.
        /// </summary>
        public static uint CRC16(byte[] buf, int start, int end)
        {
            uint crc = 0xFFFF;
            for (int i = start; i <= end; i++)
            {
                crc ^= buf[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }

        public static void comm_Open(string name)
        {
            comm.PortName = name;
            comm.Open();
            flagIsOpen = true;
        }

        public static void comm_Close()
        {
            // Cleared before Close, so the flag is false even if Close throws.
            flagIsOpen = false;
            comm.Close();
        }

        public static void commRenew()
        {
            comm_Close();
            comm_Open(comm.PortName);
            flagSendCount = 0;
        }

        public static void comm_DataSend(byte[] buf, int offset, int count)
        {
            if (buf[offset + 1] == 0x03)
            {
                // The start register is big-endian: 01-03-00-1B-... gives 27.
                readRegister = buf[offset + 2] << 8 | buf[offset + 3];
            }
            comm.Write(buf, offset, count);
            flagSendCount++;
        }

        //Mono never raises DataReceived: poll the port; a silence ends a frame
        private static void comm_Read()
        {
            byte[] buf = new byte[512];
            int len = 0;
            while (true)
            {
                Thread.Sleep(20);
                try
                {
                    int n = comm.IsOpen ? comm.BytesToRead : 0;
                    // A poll with no pending bytes, or with the port closed, drops any partial
                    // frame, so 20 ms of silence ends a frame.
                    if (n == 0)
                    {
                        len = 0;
                        continue;
                    }
                    len += comm.Read(buf, len, Math.Min(n, buf.Length - len));
                }
                catch
                {
                    len = 0;
                    continue;
                }

                while (len >= 5)
                {
                    int f = buf[1];
                    // A read reply is station, function, byte count, data and CRC, so 01 03 02 10
                    // E1 plus CRC has size 7. A write echo is 8 bytes, and anything else is taken
                    // as a 5-byte exception.
                    int size = f == 0x03 ? buf[2] + 5 : f == 0x06 ? 8 : 5;    //else exception: st f|0x80 code crc
                    if (len < size)
                    {
                        break;
                    }
                    // A CRC mismatch discards everything buffered.
                    if (CRC16(buf, 0, size - 3) != (buf[size - 2] | buf[size - 1] << 8))
                    {
                        len = 0;
                        break;
                    }
                    flagSendCount = 0;
                    if (formindex == 2)
                    {
                        if (f == 0x03)
                        {
                            // Only the first register is passed on: after a read of register 27,
                            // the reply 01 03 02 10 E1 gives (27, 4321).
                            fpassword.comm_ShowData(readRegister, buf[3] << 8 | buf[4]);
                        }
                        else if (f == 0x06)
                        {
                            fpassword.comm_WriteData(buf[2] << 8 | buf[3], buf[4] << 8 | buf[5]);
                        }
                        else
                        {
                            fpassword.comm_WriteError();
                        }
                    }
                    // Shifts the leftover bytes forward, so a second frame from the same read is
                    // parsed on the next pass.
                    len -= size;
                    Array.Copy(buf, size, buf, 0, len);
                }
            }
        }
    }
}
