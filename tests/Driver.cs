using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AutoUpdate;
using GarmeNia.Activation;

namespace Tests
{
    /// <summary>
    /// Runs a window in a process of its own, as its program does, for the jobs that end the process or that
    /// work in the program's own folder; prints each message it answers, then what the job left.
    ///   mono Tests.exe update VERSION|converter [close|cancel]   presses Start in the update window; "close"
    ///       closes it at the end, "cancel" at the first progress report
    ///   mono Tests.exe activate USER PASSWORD [enter|facebook|signup|retry PASSWORD2]  signs in with Validate,
    ///       Enter or Facebook, or clicks the sign-up link; "retry" then types PASSWORD2 and clicks Validate again
    ///   mono Tests.exe open NAME|PATH                            double-clicks that row of the Files window
    ///   mono Tests.exe proxy none|auto|manual [IP PORT]            applies a proxy setting, then reopens it
    /// </summary>
    static class Driver
    {
        static int Main(string[] args)
        {
            Ui.Heard = message => Console.WriteLine("message: " + message);
            if (args[0] == "update")
                Update(args);
            else if (args[0] == "activate")
                Activate(args);
            else if (args[0] == "proxy")
                Proxy(args);
            else if (args[0] == "open")
                Open(args[1]);
            return 0;
        }

        static void Update(string[] args)
        {
            frmUpdate form = args[1] == "converter" ? new frmUpdate(true) : new frmUpdate(args[1]);
            form.Show();
            BackgroundWorker worker = (BackgroundWorker)Field(form, "backgroundWorker1");
            if (args.Contains("cancel"))
                worker.ProgressChanged += (s, e) => form.Close();
            Button start = (Button)Field(form, "btnstart");
            Ui.Run(() => start.PerformClick(), done: m => m.Count > 0 || start.Enabled && !worker.IsBusy);
            if (!form.IsDisposed)
            {
                Console.WriteLine("progress: " + ((Label)Field(form, "lblprogress")).Text);
                Console.WriteLine("start: " + start.Enabled);
                Console.WriteLine("version: " + UserActivation.getKey("versionnumber"));
                if (args.Contains("close"))
                    form.Close();
            }
        }

        /// <summary>The dialog as the client shows it, with the proxy settings httpProxy stored.</summary>
        static void Activate(string[] args)
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Console.WriteLine("Username: " + UserActivation.getKey("Username") + "\nSystemname: " + UserActivation.getKey("Systemname"));
            UserActivation form = new UserActivation(UserActivation.getKey("HtmlProxySetting") == "1", UserActivation.getKey("HtmlProxyIP"), UserActivation.getKey("HtmlProxyPort"));
            form.Show();
            ((TextBox)Field(form, "Username_text")).Text = args[1];
            TextBox password = (TextBox)Field(form, "Password_text");
            password.Text = args[2];
            Button validate = (Button)Field(form, "btnValidate");
            if (args.Contains("enter"))
                Ui.Run(() => form.GetType().GetMethod("Password_text_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { password, new KeyEventArgs(Keys.Return) }));
            else if (args.Contains("signup"))
                form.GetType().GetMethod("linkLabel1_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, null });
            else
                Ui.Run(() => (args.Contains("facebook") ? (Button)Field(form, "Connect") : validate).PerformClick());
            if (args.Contains("retry"))
            {
                password.Text = args[4];
                Ui.Run(() => validate.PerformClick());
            }
            Console.WriteLine("password: " + password.Text + "\nvalidate: " + validate.Enabled);
            form.CloseAppOnExit = false;
        }

        static void Proxy(string[] args)
        {
            httpProxy dialog = new httpProxy();
            dialog.Show();
            Func<httpProxy, TextBox[]> textBoxes = d => Ui.All(d).OfType<TextBox>().OrderBy(t => t.MaxLength).ToArray();
            Ui.All(dialog).OfType<RadioButton>().First(r => r.Text.StartsWith(args[1] == "none" ? "No" : args[1] == "auto" ? "Auto" : "Manual", StringComparison.OrdinalIgnoreCase)).Checked = true;
            TextBox[] boxes = textBoxes(dialog);
            if (args.Length > 3)
            {
                boxes[1].Text = args[2];
                boxes[0].Text = args[3];
            }
            Ui.Run(() => Ui.Click(dialog, "Apply"));
            Console.WriteLine("stored: " + UserActivation.getKey("HtmlProxySetting") + " " + UserActivation.getKey("HtmlProxyIP") + " " + UserActivation.getKey("HtmlProxyPort"));
            httpProxy again = new httpProxy();
            again.Show();
            boxes = textBoxes(again);
            Console.WriteLine("reopened: " + Ui.All(again).OfType<RadioButton>().First(r => r.Checked).Text + " " + boxes[1].Text + " " + boxes[0].Text);
        }

        /// <summary>The Files window with its saved list; the first row of that name, or the row of that path, is selected and double-clicked.</summary>
        static void Open(string name)
        {
            Files_1_0.Form2 form = new Files_1_0.Form2();
            form.Show();
            ListView list = (ListView)Field(form, "listView1");
            list.Items.Cast<ListViewItem>().First(i => i.Text == name || i.SubItems[3].Text == name).Selected = true;
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            Console.WriteLine("window: " + (form.Visible && !form.IsDisposed));
        }

        internal static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
    }
}
