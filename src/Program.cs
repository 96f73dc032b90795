/*
 * Starts the application with DatabaseSet as its main window.
 */
using System;
using System.Windows.Forms;

namespace DatabaseConfigTool
{
    static class Program
    {
        public static bool IsAuto = false;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DatabaseSet());
        }
    }
}
