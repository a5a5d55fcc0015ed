using System.Diagnostics;
using System.IO;

namespace AutoUpdate
{
    /// <summary>
    /// Started by frmUpdate when it closes after downloading a new AutoUpdate.exe: waits for AutoUpdate.exe to
    /// end, then puts AutoUpdate.exe.tmp, which CommitChanges leaves, in its place.
    /// </summary>
    static class AutoUpdateFix
    {
        static void Main()
        {
            foreach (Process process in Process.GetProcessesByName("AutoUpdate"))
                process.WaitForExit();
            string exe = Path.Combine(Path.GetDirectoryName(typeof(AutoUpdateFix).Assembly.Location), "AutoUpdate.exe");
            if (File.Exists(exe + ".tmp"))
            {
                File.Delete(exe);
                File.Move(exe + ".tmp", exe);
            }
        }
    }
}
