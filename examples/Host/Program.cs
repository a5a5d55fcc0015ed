// The desktop client's part, and no more: it loads the plug-ins from its own folder by reflection, as the
// client does, and hands them one request per call. Usage: Host COMMAND [ARGS...]
//   files key=value ...   a request to the Files plug-in's GetData, e.g. files action=x:FILELIST path=
//   open                  the Files plug-in's StartApplication, then runs the window it shows
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Host
{
    public static class Program
    {
        static object filesPlugin;

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Host files key=value ... | open");
                return 2;
            }
            Console.WriteLine(Run(args));
            return 0;
        }

        public static string Run(string[] args)
        {
            switch (args[0])
            {
                case "files":
                    return Print((SortedList)Call(FilesPlugin(), "GetData", Request(args)));
                case "open":
                    string answer = (string)Call(FilesPlugin(), "StartApplication", "Files");
                    Application.Run((Form)filesPlugin.GetType().GetField("form2").GetValue(filesPlugin));
                    return answer;
                default:
                    return "unknown command " + args[0];
            }
        }

        static object FilesPlugin()
        {
            if (filesPlugin == null)
                filesPlugin = Create("Files_1_0.exe", "Files_1_0.Plugin");
            return filesPlugin;
        }

        static object Create(string file, string type)
        {
            Assembly part = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            return Activator.CreateInstance(part.GetType(type, true), true);
        }

        static object Call(object target, string method, params object[] parameters)
        {
            return target.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, target, parameters);
        }

        static SortedList Request(string[] args)
        {
            SortedList request = new SortedList();
            for (int i = 1; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                request[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
            }
            return request;
        }

        static string Print(SortedList reply)
        {
            string text = "";
            foreach (DictionaryEntry entry in reply)
                text += entry.Key + ": " + entry.Value + Environment.NewLine;
            return text.TrimEnd();
        }
    }
}
