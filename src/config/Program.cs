using System;
using System.Windows.Forms;

namespace config
{
    internal static class Program
    {
        /// <summary>
        /// The start: shows the settings window until it closes.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
