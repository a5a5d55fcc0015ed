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

        /// <summary>Tests.exe's Driver, from the copy of the program's folder given.</summary>
        public static string Driver(string folder, string environment, params string[] args)
        {
            return Run(folder, "Tests.exe", environment, args);
        }

        static string Run(string folder, string exe, string environment, string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, exe) + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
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

        /// <summary>Runs action with a program of that name first on PATH, and returns the arguments it was started with.</summary>
        public static string Started(string program, Action action)
        {
            string bin = Path.Combine(Path.GetTempPath(), "bin-" + Guid.NewGuid().ToString("N")), log = Path.Combine(bin, "log");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, program), "#!/bin/sh\necho \"$@\" > " + log + ".part && mv " + log + ".part " + log + "\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, program)).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try { action(); }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
            for (int i = 0; i < 50 && !File.Exists(log); i++) Thread.Sleep(100);
            return File.ReadAllText(log).Trim();
        }

        public static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>stubs/server.py serving folder on port, knowing the accounts (JSON) given; kill it when done.</summary>
        public static Process Server(string folder, int port, string accounts = null)
        {
            string arguments = Path.Combine(build, "..", "stubs", "server.py") + " " + folder + " " + port;
            if (accounts != null)
            {
                File.WriteAllText(Path.Combine(folder, "..", port + ".json"), accounts);
                arguments += " " + Path.Combine(folder, "..", port + ".json");
            }
            Process server = Process.Start(new ProcessStartInfo("python3", arguments) { UseShellExecute = false });
            for (int i = 0; i < 100; i++, Thread.Sleep(50))
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { }
            return server;
        }
    }
}
