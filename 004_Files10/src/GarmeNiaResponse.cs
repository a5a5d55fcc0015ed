/*
 * Answers queries about shared files with strings built by the JSON library. Both public methods
 * read the shared list held by the FileList singleton, which deserializeList loads, and both use
 * isInsideSharedItem to test a path against the shared roots. checkForSharedFile returns "true" or
 * "false". getFileList returns either "[]" or an object whose "model" holds all top-level shared
 * items or one shared subfolder's tree. Paths are formed by appending the constants to the roaming
 * application-data folder, which is why each constant starts with a backslash.
 */
using Files_1_0;
using Files_1_0.SharingUnsharing;
using Procurios.Public;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using check.Network_Framework;
namespace Files_1_0
{
    class GarmeNiaResponse
    {
        /// <summary>
        /// Whether the path is a shared item or lies under one (isInsideSharedItem); returns the
        /// strings "true" or "false".
        /// </summary>
        public static string checkForSharedFile(string path)
        {
            string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(appData + GarmeNiaConstant.PROJECTFOLDERNAME))
            {
                return "false";
            }
            if (!File.Exists(appData + GarmeNiaConstant.STORAGEFILENAME))
            {


                return "false";
            }
            // The list is loaded here only when its Capacity is zero; otherwise the entries
            // already held are tested as they are.
            if (FileList.getInstance.sharedfiles.Capacity == 0)
                FileList.getInstance.deserializeList();

           return isInsideSharedItem(path) ? "true" : "false";
            
        }
        public static string getFileList(string path)
        {
            // The list is reloaded on every call, before either branch.
            FileList.getInstance.deserializeList();

            // An empty path asks for every shared item; any other path asks for the tree of one
            // directory under a shared item.
            if (path == "")
            {
                string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                if (!Directory.Exists(appData + GarmeNiaConstant.PROJECTFOLDERNAME))
                {
                    return GarmeNiaConstant.EMPTYARRAY;
                }
                if (!File.Exists(appData + GarmeNiaConstant.STORAGEFILENAME))
                {


                    return GarmeNiaConstant.EMPTYARRAY;
                }
                ArrayList model = new ArrayList();
                if (FileList.getInstance.sharedfiles.Capacity == 0)
                    FileList.getInstance.deserializeList();
                // A file whose filetype equals one of these entries is left out; the match is
                // case-sensitive and includes the leading dot.
                ArrayList extensions = new ArrayList();
                extensions.Add(".exe");
                extensions.Add(".dll");
                extensions.Add(".com");
                extensions.Add(".dat");
                extensions.Add(".vbs");
                extensions.Add(".msi");
                extensions.Add(".tar");
                extensions.Add(".bin");
                extensions.Add(".tmp");
                extensions.Add(".bat");
                extensions.Add(".lnk");
                extensions.Add(".zip");
                foreach (FileitemModel file in FileList.getInstance.sharedfiles)
                {
                    if (!file.filetype.Equals("folder"))
                    {
                        if (File.Exists(file.filepath))
                        {
                            FileInfo info = new FileInfo(file.filepath);
                            // Each entry reads "path|size kb|creation date time", with size =
                            // bytes/1024 rounded half to even, e.g. 1536 bytes gives 1.5, which
                            // becomes 2, and 2560 gives 2.5, which also becomes 2.
                            if (!extensions.Contains(file.filetype))
                                model.Add(file.filepath + "|" + Math.Round(info.Length / 1024d) + "kb|" + info.CreationTime.ToShortDateString() + " " + info.CreationTime.ToShortTimeString());
                        }
                    }
                    else
                    {
                        DirectoryInfo d = new DirectoryInfo(file.filepath);
                        if (d.Exists)
                        {
                            // The tree is decoded back to an array so it nests as JSON, not as a
                            // quoted string.
                            TreeNodeStruct tn = new TreeNodeStruct(d);
                            model.Add(JSON.JsonDecode(tn.ToString()));
                        }
                    }
                }


                SortedList filelist = new SortedList();
                filelist.Add("model", model);
                String str = JSON.JsonEncode(filelist);
                Console.WriteLine(str);
                return str;
            }
            else
            {
                ArrayList model = new ArrayList();
                DirectoryInfo d = new DirectoryInfo(path);
                // A missing directory, or one outside every shared root, gets "[]" rather than a
                // model object.
                if (d.Exists && isInsideSharedItem(d.FullName))
                {
                    TreeNodeStruct tn = new TreeNodeStruct(d);
                    // Here model is the directory's own tree array: its full path, its files, then
                    // one array per subfolder.
                    model = (ArrayList)JSON.JsonDecode(tn.ToString());

                    SortedList filelist = new SortedList();
                    filelist.Add("model", model);
                    String str = JSON.JsonEncode(filelist);
                    Console.WriteLine(str);
                    return str;
                }
                else
                    return GarmeNiaConstant.EMPTYARRAY;
            }
        }

        /// <summary>
        /// True when path equals a shared item's path or lies under it, once both are made absolute
        /// and trailing separators are trimmed. With root C:\a\b, the paths C:\a\b\ and C:\a\b\c
        /// match, but C:\a\bc does not, because the prefix test adds a separator. Case is ignored.
        /// Items with no path are skipped, and a path that GetFullPath rejects gives false.
        /// </summary>
        private static bool isInsideSharedItem(string path)
        {
            try
            {
                string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                foreach (FileitemModel item in FileList.getInstance.sharedfiles)
                {
                    if (String.IsNullOrEmpty(item.filepath))
                        continue;
                    string root = Path.GetFullPath(item.filepath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    if (full.Equals(root, StringComparison.OrdinalIgnoreCase) ||
                        full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
    }

}
