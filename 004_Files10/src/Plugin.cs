/*
 * Answers requests from outside the form. GetData reads an action of the form "prefix:VERB" and,
 * for FILELIST or FILE, fills a SortedList reply with action, content, log-msg, log-reason and
 * type entries. File checks go either to GarmeNiaResponse or to IsWithinSharedItems, which tests a
 * path against the singleton's shared entries. StartApplication opens or reuses the Files window,
 * and the remaining properties return fixed identifiers.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Files_1_0.SharingUnsharing;

namespace Files_1_0
{
    class Plugin
    {
        public Form2 form2;
        /// <summary>
        /// Rebuilt on each GetData call, so a reply holds only the entries for that request.
        /// </summary>
        public SortedList returnstrval;
        public string returnstr;
        public string Name
        {
            get { return "Files"; }
        }
        public string UI
        {
            get { return "true"; }
        }
        public SortedList GetData(SortedList parameters)
        {
            returnstrval = new SortedList();
            // Only the part after the first colon is tested. An action without a colon makes
            // actiondecompose[1] throw outside any catch. An action other than FILELIST or FILE
            // returns an empty reply.
            string[] actiondecompose = parameters["action"].ToString().Split(':');
            if (actiondecompose[1].Equals("FILELIST"))
            {
                
                returnstr = GarmeNiaResponse.getFileList(parameters["path"].ToString());
                // A two-character reply, or one starting with an empty model array, is treated as
                // no shared files.
                if (returnstr.Length == 2 || returnstr.StartsWith("{\"model\":[]}"))
                {
                    returnstrval.Add("action", "failure");
                    returnstrval.Add("content", "File list could not be retrieved.Please ensure that you have shared some files.");
                    returnstrval.Add("log-msg", "Unable to retrieve filelist");
                    returnstrval.Add("log-reason", "Files not shared");
                    returnstrval.Add("type", "string");

                }
                else
                {
                    returnstrval.Add("action", "success");
                    returnstrval.Add("content", returnstr);
                    returnstrval.Add("log-msg", "Shared Filelist Sent");
                    returnstrval.Add("log-reason", "Requested by " + parameters["devicetype"] + "-" + parameters["mac"]);
                    returnstrval.Add("type", "string");
                }
                    
            }
            if (actiondecompose[1].Equals("FILE"))
            {
                string file = parameters["file"].ToString();
                // The request carries the path with '*' in place of each backslash; for example,
                // "C:*Shared*a.txt" becomes "C:\Shared\a.txt".
                file = file.Replace("*", "\\");
                try
                {
                  
                    // Convert.ToString turns a missing or null "Shared" value into an empty
                    // string, so only the exact text "true" chooses GarmeNiaResponse. Anything
                    // else uses the local check.
                    if (Convert.ToString(parameters["Shared"]).Equals("true"))
                    {
                        returnstr = GarmeNiaResponse.checkForSharedFile(file);
                    }
                    else
                    {
                        returnstr = IsWithinSharedItems(file) ? "success" : "false";
                    }

                    // Any result starting with "false" is a failure; the local check returns
                    // either "false" or "success".
                    if (returnstr.StartsWith("false"))
                    {
                        returnstrval.Add("action", "failure");
                        returnstrval.Add("content", "Requested file no longer exists.");
                        returnstrval.Add("log-msg", "Unable to Fetch File");
                        returnstrval.Add("log-reason", "Requested file no longer exists.");
                        returnstrval.Add("type", "string");
                    }
                    else
                    {
                        returnstrval.Add("action", "success");
                        returnstrval.Add("content", file);
                        returnstrval.Add("log-msg", "Requested File Sent");
                        // parameters["target"] must be present; if it is null, ToString throws and
                        // the catch replaces the reply.
                        returnstrval.Add("target", parameters["target"].ToString());
                        returnstrval.Add("log-reason", "Requested by " + parameters["devicetype"] + "-" + parameters["mac"]);
                        returnstrval.Add("type", "file");
                    }
                }
                catch (Exception ex)
                {
                    // Clear is needed because several keys are already added before a throw at the
                    // target line, and SortedList.Add throws on a duplicate key.
                    returnstrval.Clear();
                    returnstrval.Add("action", "failure");
                    returnstrval.Add("content", "Requested file could not be sent.");
                    returnstrval.Add("log-msg", "Unable to Fetch File");
                    returnstrval.Add("log-reason", ex.Message);
                    returnstrval.Add("type", "string");
                }
              
               
            }



            return returnstrval;
        }
        /// <summary>
        /// Loads the saved list if memory holds none. Both paths are made full before they are
        /// compared, ignoring case, so "..\" segments cannot reach outside a shared folder. The
        /// folder prefix ends in this machine's separator, so a sibling such as C:\Shared2 never
        /// matches C:\Shared.
        /// </summary>
        private static bool IsWithinSharedItems(string file)
        {
            if (FileList.getInstance.sharedfiles.Count == 0)
                FileList.getInstance.deserializeList();
            // GetFullPath throws on an invalid path; when called from GetData, that exception
            // reaches its catch.
            string fullPath = Path.GetFullPath(file);
            foreach (FileitemModel item in FileList.getInstance.sharedfiles)
            {
                string basePath = Path.GetFullPath(item.filepath);
                if (string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase))
                    return true;
                // Example on Windows: a shared folder "C:\Shared\" trims to "C:\Shared" and gains
                // one separator, so "C:\Shared\a.txt" matches. A shared file matches only through
                // the exact-path test above.
                if (item.filetype.Equals("folder") &&
                    fullPath.StartsWith(basePath.TrimEnd('\\', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
        public string StartApplication(string name)
        {
            try
            {
                // Reuses one form per plugin instance so its list view stays in step with the
                // singleton; a closed (disposed) form is replaced by a new one.
                if (form2 == null || form2.IsDisposed)
                {
                    form2 = new Form2();
                    form2.Show();
                    return "true";
                }
                else
                {
                    form2.Show();
                    return "true";
                }
            }
            catch (Exception ex)
            {
                // A failure returns the text "failure" followed directly by the exception message.
                return "failure" + ex.Message;
            }
        }
        public string Appid
        {
            get { return "Files_1.0"; }
        }
        public string Version
        {
            get { return "1.0"; }
        }
    }
}
