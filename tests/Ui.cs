using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Answers the windows a job opens on top of the ones already open: each message box is read and
    /// closed, each other window is handed to answer. When done is given, the windows are served until it
    /// holds. Returns the messages in the order shown.
    /// </summary>
    static class Ui
    {
        /// <summary>Told each message as it is read, before the job goes on (it may end the process).</summary>
        public static Action<string> Heard = message => { };

        public static List<string> Run(Action job, Action<Form> answer = null, Func<List<string>, bool> done = null)
        {
            List<string> messages = new List<string>();
            HashSet<Form> before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            HashSet<Form> answered = new HashSet<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (before.Contains(form) || answered.Contains(form) || !form.Visible) continue;
                    answered.Add(form);
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add((string)form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form));
                        Heard(messages.Last());
                        form.Close();
                    }
                    else if (answer != null)
                        answer(form);
                }
            };
            timer.Start();
            try
            {
                job();
                for (DateTime end = DateTime.Now.AddSeconds(30); done != null && !done(messages) && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                    Application.DoEvents();
            }
            finally { timer.Stop(); timer.Dispose(); }
            return messages;
        }

        /// <summary>Clicks the first button whose text is one of names, in form or any control in it.</summary>
        public static void Click(Control form, params string[] names)
        {
            All(form).OfType<Button>().First(b => names.Contains(b.Text.Replace("&", ""))).PerformClick();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }
    }
}
