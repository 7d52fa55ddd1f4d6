/*
 * Starts FileEncDecForm on a single-threaded apartment thread and runs its message loop until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace ViewerAllUser.Forms
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FileEncDecForm());
        }
    }
}
