using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>Runs the example host in a child process, as a user runs it, and returns what it prints.</summary>
    static class Child
    {
        public static string Host(string environment, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Host.exe") + "\" " + string.Join(" ", System.Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            if (environment != null)
                start.EnvironmentVariables[environment.Split('=')[0]] = environment.Split('=')[1];
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }
    }
}
