/*
 * Starts the application with the Main window on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace Pokesav_Advance
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Main());
        }
    }
}
