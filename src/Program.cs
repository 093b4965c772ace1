/*
 * Loads factory/pwd from the XML file factory.ini in the startup folder into
 * GlobalProperty.flagPassword, then runs Form1 as the main window.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace WindowsFormsApplication1
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            XmlDocument xd = new XmlDocument();
            // A missing file throws before any window opens.
            xd.Load(Application.StartupPath + "\\" + "factory.ini");
            GlobalProperty.flagPassword = xd.SelectSingleNode("factory/pwd").InnerText;

            GlobalProperty.fmain = new Form1();
            Application.Run(GlobalProperty.fmain);
        }
    }
}
