using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>Runs the example host, the driver (Tests.exe) and the server stand-in in processes of their own.</summary>
    static class Child
    {
        static readonly string build = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The example host, as a user runs it, with one environment variable (NAME=VALUE) set.</summary>
        public static string Host(string environment, params string[] args)
        {
            return Run(build, "Host.exe", environment, args);
        }

        /// <summary>The example host as an ordinary user, whom a folder's rights can deny: root without its
        /// right to read any folder.</summary>
        public static string HostAsUser(params string[] args)
        {
            return Run(build, "Host.exe", null, args, Environment.UserName == "root" ? "--bounding-set=-dac_override,-dac_read_search mono " : "");
        }

        /// <summary>Tests.exe's Driver, from the copy of the program's folder given.</summary>
        public static string Driver(string folder, string environment, params string[] args)
        {
            return Run(folder, "Tests.exe", environment, args);
        }

        static string Run(string folder, string exe, string environment, string[] args, string setpriv = "")
        {
            ProcessStartInfo start = new ProcessStartInfo(setpriv == "" ? "mono" : "setpriv", setpriv + "\"" + Path.Combine(folder, exe) + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            if (environment != null)
                start.EnvironmentVariables[environment.Split('=')[0]] = environment.Split('=')[1];
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Replace("\r", "").Trim();
            }
        }

        public static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>stubs/server.py serving folder on port, knowing the accounts (JSON) given; kill it when done,
        /// then read its log (the forms it answered) from StandardError.</summary>
        public static Process Server(string folder, int port, string accounts = null)
        {
            string arguments = Path.Combine(build, "..", "stubs", "server.py") + " " + folder + " " + port;
            if (accounts != null)
            {
                File.WriteAllText(Path.Combine(folder, "..", port + ".json"), accounts);
                arguments += " " + Path.Combine(folder, "..", port + ".json");
            }
            Process server = Process.Start(new ProcessStartInfo("python3", arguments) { UseShellExecute = false, RedirectStandardError = true });
            for (int i = 0; i < 100; i++, Thread.Sleep(50))
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { }
            return server;
        }
    }
}
