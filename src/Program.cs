using System;
using System.Windows.Forms;

namespace HotKeys
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.Run(new frmMain());
            }
            // Under Mono a form that closes itself in Load is disposed before Run can show it.
            catch (ObjectDisposedException) { }
        }
    }
}
