/*
 * Starts the program by running Form1 on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace hwp_merge
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
