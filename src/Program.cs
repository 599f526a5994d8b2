/*
 * Starts the Windows Forms application with visual styles and runs Main_Form until it closes.
 */
using System;
using System.Windows.Forms;

namespace ADF41510
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Main_Form());
        }
    }
}
