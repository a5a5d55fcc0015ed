// The desktop client's part, and no more: it loads the plug-ins from its own folder by reflection, as the
// client does, and hands them one request per call. Usage: Host COMMAND [ARGS...]
//   files key=value ...   a request to the Files plug-in's GetData, e.g. files action=x:FILELIST path=
//   open                  the Files plug-in's StartApplication, then runs the window it shows
//   setkey NAME VALUE     writes a client setting under HKCU\SOFTWARE\GarmeNia\Settings, as the installer does
//   printers              the Print part's printer list and printer options
//   shared FILE           whether the Print part finds FILE shared by the Files part
//   print key=value ...   hands the request (FileName, PrinterName, Layout, Copies) to PrinterClass.printFile
//   search WORDS CATEGORY what the desktop search part's searchString returns (All, Documents, Mails, Music,
//                         "Pictures and Videos")
//   about                 shows the desktop search part's StartupForm
//   activate              the sign-in dialog (UserActivation), with the proxy settings that httpProxy stored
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
                Console.WriteLine("usage: Host files key=value ... | open | setkey NAME VALUE | printers | shared FILE | print key=value ... | search WORDS CATEGORY | about | activate");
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
                case "setkey":
                    Call(Activation(), "setKey", args[1], args[2]);
                    return args[1] + " = " + args[2];
                case "printers":
                    Type response = Load("ObveDex.Print_1_0.exe").GetType("ObveDex.Print_1_0.PrintReflexResponse", true);
                    return Call(response, "printerlist", "") + Environment.NewLine + Call(response, "printerOptions");
                case "shared":
                    return Call(PrinterClass(), "checkForSharedFile", args[1]).ToString();
                case "print":
                    return (string)Call(PrinterClass(), "printFile", Request(args));
                case "search":
                    return (string)Call(Load("desktopsearch.dll").GetType("desktopsearch.search", true), "searchString", args[1], args[2]);
                case "about":
                    Application.Run((Form)Create("desktopsearch.dll", "desktopsearch.StartupForm"));
                    return "closed";
                case "activate":
                    Type activation = Activation();
                    string proxy = Setting("HtmlProxySetting");
                    activation.GetField("selectedProxy").SetValue(null, proxy);
                    Application.Run((Form)Activator.CreateInstance(activation, proxy == "1", Setting("HtmlProxyIP"), Setting("HtmlProxyPort")));
                    return "closed";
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

        /// <summary>A client setting, read by the Activation part's own getKey.</summary>
        static string Setting(string name)
        {
            return (string)Call(Activation(), "getKey", name);
        }

        static Type Activation()
        {
            return Load("GarmeNia.Activation.dll").GetType("GarmeNia.Activation.UserActivation", true);
        }

        static Type PrinterClass()
        {
            return Load("ObveDex.Print_1_0.exe").GetType("ObveDex.Print_1_0.PrinterClass", true);
        }

        static Assembly Load(string file)
        {
            return Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
        }

        static object Create(string file, string type)
        {
            return Activator.CreateInstance(Load(file).GetType(type, true), true);
        }

        /// <summary>Calls an instance method of target, or a static one when target is a Type.</summary>
        static object Call(object target, string method, params object[] parameters)
        {
            if (target is Type)
                return ((Type)target).InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, null, parameters);
            return target.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, target, parameters);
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
