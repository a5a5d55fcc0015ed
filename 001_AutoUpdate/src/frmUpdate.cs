/*
 * Runs an updater window in one of two modes chosen by the constructor: fetch a single converter
 * DLL, or fetch a JSON version manifest and every file it lists. The Start button reads the
 * manifest on the UI thread, and the BackgroundWorker then downloads each file to a ".tmp" path,
 * reporting progress back to the label and bar. CommitChanges then either renames every temp file
 * over its target or deletes them all. Closing the form cancels a running download and rolls back,
 * or, after a self-update, launches a helper executable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.Collections;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;

namespace AutoUpdate
{
    public partial class frmUpdate : Form
    {
        String version;
        public bool selfUpdate = false;

        /// <summary>
        /// Manifest mode: ver is compared with the manifest's first element to decide whether
        /// anything needs downloading.
        /// </summary>
        public frmUpdate(string ver)
        {
            InitializeComponent();
            version = ver;
        }
        /// <summary>
        /// Passing true selects DLL mode; version stays null because that path never reads it.
        /// </summary>
        public frmUpdate(bool _downloaddll)
        {
            InitializeComponent();
            downloaddll = _downloaddll; 
        }
        private void frmUpdate_Load(object sender, EventArgs e)
        {
            // Both flags must be set before RunWorkerAsync; ReportProgress and CancelAsync throw
            // without them.
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
        }    
       public string jsonString = "";
        /// <summary>
        /// Set only by FormClosing; the manifest loop checks it between files, while downloadFile
        /// checks CancellationPending between reads.
        /// </summary>
        private bool userCanceled = false;
        /// <summary>
        /// Temp paths outside the executable's folder, which CommitChanges would otherwise not find
        /// by its "*.tmp" scan.
        /// </summary>
        private List<string> otherTemps = new List<string>();
        public bool downloaddll = false;
        /// <summary>
        /// Source of the converter DLL in DLL mode; it is saved as gsdll32.dll.tmp beside the
        /// executable and renamed by CommitChanges.
        /// </summary>
        String DllUri = "http://updates.example/download/dcwindow/gsdll32.dll";
        private void btnstart_Click(object sender, EventArgs e)
        {
            // Disabled so a second click cannot start the worker while it is busy; every path that
            // does not start the worker, and RunWorkerCompleted, enables it again.
            btnstart.Enabled = false;
            if (downloaddll == true)
            {
                backgroundWorker1.RunWorkerAsync();
                this.Text = "Downloading Converter for GarmeNia";
            }
            else
            {
                // The manifest is read synchronously here, so the form does not respond until the
                // request ends.
                string uriUpdateJson = Program.rootPath + "/Downloads/dcversionupgrade.txt";
                lblprogress.Text = "Connecting to server...";
                Uri uri = new Uri(uriUpdateJson);
                lblprogress.Text = "Downloading version info...";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                if (Program.isHttpProxy)
                {
                    WebProxy proxy = new WebProxy(Program.httpProxyip, int.Parse(Program.httpProxyPort));
                    request.Proxy = proxy;
                }
                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        jsonString = sr.ReadToEnd();
                    }
                }
                catch
                {
                    lblprogress.Text = "Download Failed, Please try again later";
                }
                finally
                {
                    if (response != null)
                        response.Close();
                }               
                // Any failure leaves jsonString empty, because the catch only sets the label, so
                // the worker starts only after a successful read.
                if (jsonString.Length>0)
                    backgroundWorker1.RunWorkerAsync();
                else
                    btnstart.Enabled = true;
            }          
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            if (downloaddll == true)
            {
                try
                {
                    downloadFile(DllUri, Application.StartupPath + "\\gsdll32.dll.tmp", "Downloading File..");
                    CommitChanges(true);
                    e.Result = "Download Complete";
                }
                catch (Exception ex)
                {
                    e.Result = "Unable to download Error : " + ex.Message;
                    CommitChanges(false);
                }
            }
            else
            {
                // The manifest must decode to an array whose first element is the version and
                // whose other elements are objects with "From" (a URL) and "To" (a folder or "/").
                ArrayList updateInfo = Procurios.Public.JSON.JsonDecode(jsonString) as ArrayList;
                if (updateInfo == null)
                {
                    e.Result = "Unable to get update information, please try again.";
                    return;
                }
                string newVersion = updateInfo[0].ToString();
                if (newVersion.Equals(version))
                {
                    // Message box and exit run through Invoke because this handler runs on a
                    // worker thread; e.Result stays unset in this branch.
                    Invoke(new MethodInvoker(() => { MessageBox.Show("No Updates Available", "GarmeNia"); Application.Exit(); }));
                    return;
                }
                // Index 0 is the version, so files start at 1; with Count 4 the status reads
                // "Downloading 1 of 3" through "Downloading 3 of 3".
                for (int i = 1; i < updateInfo.Count && !userCanceled; i++)
                {
                    SortedList entry = (SortedList)updateInfo[i];
                    string uriPath = (string)entry["From"];
                    string filename = Path.GetFileName(uriPath);
                    string saveTo = (string)entry["To"];
                    string status = string.Format("Downloading {0} of {1}", i, updateInfo.Count - 1);

                    // "/" means the executable's folder, which CommitChanges scans itself; any
                    // other folder is recorded in otherTemps.
                    if (saveTo.Equals("/"))
                    {
                        saveTo = Application.StartupPath + "\\" + filename + ".tmp";
                    }
                    else
                    {
                        saveTo = saveTo + "\\" + filename + ".tmp";
                        otherTemps.Add(saveTo);
                    }

                    try
                    {
                        downloadFile(uriPath, saveTo, status);
                    }
                    catch (Exception ex)
                    {

                        e.Result = "Download Failed";
                        // A single failed file discards every temp file downloaded so far, so a
                        // partial set is never committed.
                        CommitChanges(false);
                        Invoke(new MethodInvoker(() => { MessageBox.Show("Unable to download " + filename + " \nError : " + ex.Message, "Update Failed"); Application.Exit(); }));
                        return;
                    }
                }
                // The registry version is written only after every file is committed; if
                // CommitChanges throws, the key is left unchanged and the worker reports the
                // error.
                if (!userCanceled)
                {
                    CommitChanges(true);
                    setKey("versionnumber", newVersion);
                    e.Result = "Download Complete";
                }
            }
        }
        /// <summary>
        /// Opens the key writable, creating it under HKEY_CURRENT_USER on first use, and stores the
        /// value as a string.
        /// </summary>
        public void setKey(string key, string value)
        {
            RegistryKey softKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarmeNia\\Settings", true);
            if (softKey == null)
                softKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarmeNia\\Settings");
            softKey.SetValue(key, value);
            softKey.Close();
        }
        private void downloadFile(string uri, string saveTo, string status)
        {
            // A separate request is used only to read ContentLength; the body is then fetched
            // again through WebClient.
            Uri uriPath = new Uri(uri);
            // First, we need to get the exact size (in bytes) of the file we are downloading
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uriPath);
            if (Program.isHttpProxy)
            {
                WebProxy proxy = new WebProxy(Program.httpProxyip, int.Parse(Program.httpProxyPort));
                webRequest.Proxy = proxy;
            }
            HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            webResponse.Close();
            long fileSize = webResponse.ContentLength;

            long totalBytesDownloaded = 0;
            using (WebClient client = new WebClient())
            {
                if (Program.isHttpProxy)
                {
                    WebProxy proxy = new WebProxy(Program.httpProxyip, int.Parse(Program.httpProxyPort));
                    client.Proxy = proxy;
                }
                using (Stream stream = client.OpenRead(new Uri(uri)))
                using (Stream fileStream = new FileStream(saveTo, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    int size = 0;
                    // With a known size the buffer holds the whole file; ContentLength is -1 when
                    // the server omits it, and the 4096-byte fallback is used.
                    byte[] buffer = new byte[fileSize > 0 ? fileSize : 4096];

                    while (!backgroundWorker1.CancellationPending && (size = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, size);
                        totalBytesDownloaded += size;
                        // With a known size buffer.Length equals fileSize, so 512 of 2048 bytes
                        // gives 25; with an unknown size progress stays 0.
                        int progress = fileSize > 0 ? (int)((double)totalBytesDownloaded / buffer.Length * 100.0) : 0;
                        backgroundWorker1.ReportProgress(progress, status);
                    }
                    fileStream.Close();
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// Gathers "*.tmp" files in the executable's folder plus the recorded outside temps that
        /// still exist; commit renames them, otherwise they are deleted.
        /// </summary>
        private void CommitChanges(bool commit)
        {
            String exeLocation = Path.GetDirectoryName(Application.ExecutablePath);
            DirectoryInfo info = new DirectoryInfo(exeLocation);
            List<FileInfo> files = new List<FileInfo>(info.GetFiles("*.tmp"));
            files.AddRange(otherTemps.FindAll(File.Exists).ConvertAll(f => new FileInfo(f)));
            Exception failed = null;
            if (commit)
            {

                foreach (FileInfo file in files)
                {
                    // The updater cannot replace its own running executable, so that temp file is
                    // left for AutoUpdateFix.exe and closing the form launches it.
                    if (!file.Name.Equals("AutoUpdate.exe.tmp"))
                    {
                        // Replace strips every ".tmp" in the full path, so C:\App\a.dll.tmp
                        // becomes C:\App\a.dll.
                        string name = file.FullName.Replace(".tmp", "");
                        if (File.Exists(name))
                        {
                            try
                            {
                                // A failed delete is ignored; the following MoveTo then fails
                                // because the target still exists, and that error is recorded.
                                File.Delete(name);
                            }
                            catch { }
                        }
                        try
                        {
                            file.MoveTo(name);
                        }
                        catch (Exception ex) { failed = ex; }
                    }
                    else
                    {
                        selfUpdate = true;
                    }
                }
                // Only the last move error is rethrown, after every file has been tried, so one
                // locked file does not stop the rest from being committed.
                if (failed != null)
                    throw failed;
            }
            else
            {
                foreach (FileInfo file in files)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch { }
                }
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is set when DoWork throws, as a failed commit does; otherwise the string
            // DoWork stored is shown.
            string result = e.Error != null ? "Update Failed \nError : " + e.Error.Message : (string)e.Result;
            btnstart.Enabled = true;
            lblprogress.Text = result;
            MessageBox.Show(result);
        }

        private void backgroundWorker1_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // The percentage is shown as received, so it is assumed to lie within the bar's range
            // of 0 to 100.
            progressBar1.Value = e.ProgressPercentage;
            string msg = (string)e.UserState;
            if (progressBar1.Value > 0)
            {
                // At 45 the label reads "Downloading 2 of 3...............................45%"; at
                // 0 only the status is shown.
                msg = msg + "..............................." + progressBar1.Value.ToString() + "%";
            }
            lblprogress.Text = msg;
        }

        private void btnclose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            userCanceled = true;
            if (backgroundWorker1.IsBusy)
            {
                backgroundWorker1.CancelAsync();
                // Temp files are deleted right away, while the worker may still be writing its
                // current file.
                CommitChanges(false);
            }
            else if (selfUpdate)
            {
                try
                {
                    // Launch errors are already caught and shown inside startAutoUpdateFix, so
                    // closing continues either way.
                    startAutoUpdateFix();
                }
                catch
                {
                }
            }
        }
        private void startAutoUpdateFix()
        {
            ProcessStartInfo ps = new ProcessStartInfo();
            ps.FileName = "AutoUpdateFix.exe";
            // Major version 6 and above asks for elevation through the "runas" verb, which works
            // only with UseShellExecute set to true.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                ps.Verb = "runas";
            }
            ps.WindowStyle = ProcessWindowStyle.Normal;
            ps.UseShellExecute = true;
            try
            {
                Process.Start(ps);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to start AutoUpdateFix.exe \nError : " + ex.Message, "Update Failed");
            }
        }
    }
}
