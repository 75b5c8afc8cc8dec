/*
 * Runs DSDDMainForm as the main window on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace DSDDInstallShell
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new DSDDMainForm());
        }
    }
}
