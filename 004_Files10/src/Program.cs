/*
 * Starts the Files window as a standalone Windows Forms application on an STA thread, with visual
 * styles enabled.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Files_1_0
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // This call must run before any window is created, which is why it comes before the
            // new Form2.
            Application.SetCompatibleTextRenderingDefault(false);

          
            int current = Process.GetCurrentProcess().Id;
            Boolean isFound = true;
            foreach (Process process in Process.GetProcesses())
            {
               
            }
            if (isFound)
                Application.Run(new Form2());
            else
            {
                Application.Exit();
            }
        }
    }
 }
