using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AutoUpdate;

namespace Tests
{
    /// <summary>
    /// Runs the update window in a process of its own, as AutoUpdate.exe does, so that it downloads into the
    /// folder of this copy of Tests.exe: mono Tests.exe update VERSION|converter [close|cancel]. Presses Start,
    /// answers the messages, and prints them, then the progress text and the installed version. "close" closes the window at the end,
    /// "cancel" at the first progress report.
    /// </summary>
    static class UpdateDriver
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || args[0] != "update")
                return 2;
            frmUpdate form = args[1] == "converter" ? new frmUpdate(true) : new frmUpdate(args[1]);
            form.Show();
            BackgroundWorker worker = (BackgroundWorker)Field(form, "backgroundWorker1");
            if (args.Contains("cancel"))
                worker.ProgressChanged += (s, e) => form.Close();
            Button start = (Button)Field(form, "btnstart");
            foreach (string message in Ui.Run(() => start.PerformClick(), done: m => m.Count > 0 || start.Enabled && !worker.IsBusy))
                Console.WriteLine("message: " + message);
            if (!form.IsDisposed)
            {
                Console.WriteLine("progress: " + ((Label)Field(form, "lblprogress")).Text);
                Console.WriteLine("start: " + start.Enabled);
                Console.WriteLine("version: " + Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GarmeNia\Settings").GetValue("versionnumber"));
                if (args.Contains("close"))
                    form.Close();
            }
            return 0;
        }

        static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
    }
}
