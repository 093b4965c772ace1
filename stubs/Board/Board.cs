// Stand-in for the controller board: a Modbus RTU slave on one end of a pseudo-terminal pair.
// Usage: Board.exe PORT [--station N] [--silent] [ADDR=VALUE ...]
// Registers 1 and 2 hold the user and factory unlock codes; a write of another value to them is
// refused with exception 03 (--silent: not answered). Each request and answer is printed on one line.
using System;
using System.IO;

class Board
{
    static ushort[] regs = new ushort[64];

    static byte[] Crc(byte[] f)
    {
        int crc = 0xFFFF;
        for (int i = 0; i < f.Length - 2; i++)
        {
            crc ^= f[i];
            for (int j = 0; j < 8; j++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
        }
        f[f.Length - 2] = (byte)crc;
        f[f.Length - 1] = (byte)(crc >> 8);
        return f;
    }

    static byte[] Answer(byte[] q, bool silent)
    {
        int addr = q[2] << 8 | q[3], val = q[4] << 8 | q[5];
        int code = q[1] != 3 && q[1] != 6 ? 1 : addr + (q[1] == 3 ? val : 1) > regs.Length ? 2 : 0;
        if (code == 0 && q[1] == 6 && (addr == 1 || addr == 2) && val != regs[addr])
        {
            if (silent)
                return null;
            code = 3;
        }
        if (code != 0)
            return Crc(new byte[] { q[0], (byte)(q[1] | 0x80), (byte)code, 0, 0 });
        if (q[1] == 6)
        {
            regs[addr] = (ushort)val;
            return (byte[])q.Clone();
        }
        byte[] a = new byte[5 + 2 * val];
        a[0] = q[0];
        a[1] = 3;
        a[2] = (byte)(2 * val);
        for (int i = 0; i < val; i++)
        {
            a[3 + 2 * i] = (byte)(regs[addr + i] >> 8);
            a[4 + 2 * i] = (byte)regs[addr + i];
        }
        return Crc(a);
    }

    static void Main(string[] args)
    {
        int station = 1;
        bool silent = false;
        regs[1] = 2106;
        regs[2] = 1876;
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--station")
                station = int.Parse(args[++i]);
            else if (args[i] == "--silent")
                silent = true;
            else
            {
                string[] kv = args[i].Split('=');
                regs[int.Parse(kv[0])] = ushort.Parse(kv[1]);
            }
        }

        FileStream port = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.Write);
        FileStream reply = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.Read);
        byte[] q = new byte[8];
        int len = 0;
        while (true)
        {
            // Requests are cut as fixed 8-byte blocks rather than by the inter-frame silence
            // Modbus RTU uses, so one lost or extra byte misaligns every later request.
            len += port.Read(q, len, q.Length - len);
            if (len < q.Length)
                continue;
            len = 0;
            byte[] crc = Crc((byte[])q.Clone());
            // Unlike a Modbus broadcast, a request to station 0 is ignored unless --station 0 is
            // given, and then it is answered.
            if (q[0] != station || crc[6] != q[6] || crc[7] != q[7])
            {
                Console.WriteLine(BitConverter.ToString(q) + " -> (no answer)");
                continue;
            }
            byte[] a = Answer(q, silent);
            if (a != null)
            {
                reply.Write(a, 0, a.Length);
                reply.Flush();
            }
            Console.WriteLine(BitConverter.ToString(q) + " -> " + (a == null ? "(no answer)" : BitConverter.ToString(a)));
        }
    }
}
