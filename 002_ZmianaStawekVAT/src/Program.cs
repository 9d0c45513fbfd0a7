/*
 * Sets visual styles and GDI text rendering before any window exists, as required, then runs
 * MainForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace ZmianaStawekVAT
{
    static class Program
    {
        /// <summary>
        /// Główny punkt wejścia aplikacji.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
