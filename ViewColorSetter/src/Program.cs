/*
 * Starts the Windows Forms app with visual styles and GDI text rendering as the default, and runs
 * ViewColorSetterForm, given the command-line arguments, until it closes.
 */
using System;
using System.Windows.Forms;

namespace ViewColorSetter {
    internal static class Program {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ViewColorSetterForm(args));
        }
    }
}
