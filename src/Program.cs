using System;
using System.Windows.Forms;

namespace ESSTATUS
{
    static class Program
    {
        /// <summary>
        /// Runs the main window, with args[0] as the noise file when given.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args.Length > 0 ? args[0] : null));
        }
    }
}
