/*
 * Lets the user pick files and folders to share, shows them in a four-column list, and keeps the
 * FileList singleton and its saved file in step with that list. The constructor reloads the saved
 * list and builds one row per entry. Each share, unshare and refresh handler changes both the rows
 * and sharedfiles, adjusts presentfilecount, then calls serializeList. Rows are tied back to their
 * entries by the path in subitem 3, compared as exact, case-sensitive strings. Column clicks sort
 * the rows through lvwColumnSorter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Files_1_0.SharingUnsharing;

namespace Files_1_0
{
    public partial class Form2 : Form
    {
        /// <summary>
        /// Reset to false for each candidate path, then set if any existing entry has that same
        /// path.
        /// </summary>
        public Boolean alreadyshared;
        /// <summary>
        /// Starts true on every new form, so the constructor fills the rows exactly once.
        /// </summary>
        bool firstload = true;
        public ListViewColumnSorter lvwColumnSorter;
        
        public Form2()
        {
            
            InitializeComponent();
            lvwColumnSorter = new ListViewColumnSorter();
            // Assigning the sorter here makes each later listView1.Sort call order the rows with
            // it.
            this.listView1.ListViewItemSorter = lvwColumnSorter;
            this.Closing += new System.ComponentModel.CancelEventHandler(Form2_Closing);
            // Replaces the singleton with the saved copy before rows are built. The next
            // getInstance returns that copy, or an empty list when no save exists.
            FileList.getInstance.deserializeList();
            if (firstload)
            {
                foreach (FileitemModel fileinfo in FileList.getInstance.sharedfiles)
                {
                    ListViewItem fileitem = Fileitem_to_Listviewitem(fileinfo);
                    listView1.Items.Add(fileitem);
                   
                }
                firstload = false;
            }
        }
        /// <summary>
        /// Hides Form.Show. Calling Activate before base.Show brings a form that is already open to
        /// the front when StartApplication calls Show again.
        /// </summary>
        public void Show() { Activate(); base.Show(); }
        /// <summary>
        /// Builds the row used on reload. Subitems are type, date and path, in that order, and the
        /// path at index 3 is the key the other handlers match on. Folders show "Folder" with image
        /// 6. Files drop the extension's dot, so ".PDF" becomes "PDF" and maps to image 7, while an
        /// empty extension stays empty and gets image 8.
        /// </summary>
        public ListViewItem Fileitem_to_Listviewitem(FileitemModel sharedfile)
        {
            ListViewItem listitem = new ListViewItem(sharedfile.filename);
            string filetype;
            if (sharedfile.filetype.Equals("folder")) { filetype = "Folder"; listitem.ImageIndex = 6; }
            else
            {
                filetype = sharedfile.filetype.Length > 0 ? sharedfile.filetype.Substring(1) : sharedfile.filetype;
                listitem.ImageIndex = imageindex_Assign(filetype);
            }
            listitem.SubItems.Add(filetype);
            listitem.SubItems.Add(sharedfile.Lastaccesdate);
            listitem.SubItems.Add(sharedfile.filepath);
            return listitem;
        }
        private void share_Click(object sender, EventArgs e)
        {
            
            // Multiselect is on in the designer, so FileNames may hold several paths. Each path is
            // checked and added on its own, and the list is saved once after the loop.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string[] files = openFileDialog1.FileNames;
                    foreach (string file in files)
                    {
                        alreadyshared = false;
                        // The duplicate test is exact string equality on the path, so the same
                        // file reached through a path that differs in case or form is added again.
                        foreach (FileitemModel item in FileList.getInstance.sharedfiles)
                        {
                            if (item.filepath.Equals(file))
                                alreadyshared = true;

                        }

                        if (!alreadyshared)
                        {
                            FileitemModel finfo = new FileitemModel();
                            finfo.filename = System.IO.Path.GetFileName(file);
                            ListViewItem item1 = new ListViewItem(finfo.filename);

                            finfo.filepath = file;
                            finfo.Lastaccesdate = File.GetLastWriteTime(finfo.filepath).ToString();
                            finfo.filetype = System.IO.Path.GetExtension(file);
                            // Strips the leading dot for display and icon lookup. For example,
                            // "report.docx" gives ".docx", then "docx" and image 0. The stored
                            // filetype keeps the dot.
                            string tempfiletype = finfo.filetype.Length > 0 ? finfo.filetype.Substring(1) : finfo.filetype;
                            finfo.imageindex = imageindex_Assign(tempfiletype);
                            item1.ImageIndex = finfo.imageindex;

                            item1.SubItems.Add(tempfiletype);

                            item1.SubItems.Add(finfo.Lastaccesdate);
                            item1.SubItems.Add(finfo.filepath);
                            // A file counts as one toward presentfilecount; Remove_Click and
                            // btnRefresh_Click subtract this same value.
                            finfo.no_of_files = 1;
                            listView1.Items.Add(item1);
                            FileList.getInstance.sharedfiles.Add(finfo);
                            FileList.getInstance.presentfilecount = FileList.getInstance.presentfilecount + 1;
                        }
                        else
                            MessageBox.Show("File Already Shared", "GarmeNia");

                    }
                   
                FileList.getInstance.serializeList();
                
            }
        }
        /// <summary>
        /// Maps an extension without its dot, ignoring case, to an index in imageList1. The numbers
        /// follow the key order set in the designer: for example, 7 is "pdffile.gif", and 6,
        /// "openfolder.bmp", is left for folders. Any other extension, including the empty one,
        /// gets 8.
        /// </summary>
        private int imageindex_Assign(string exttype)
        {
            int imageindex;
            if (exttype.Equals("pptx", StringComparison.OrdinalIgnoreCase) || exttype.Equals("ppt", StringComparison.OrdinalIgnoreCase))
                imageindex = 1;
            else if (exttype.Equals("docx", StringComparison.OrdinalIgnoreCase) || exttype.Equals("doc", StringComparison.OrdinalIgnoreCase))
                imageindex = 0;
            else if (exttype.Equals("xlsx", StringComparison.OrdinalIgnoreCase) || exttype.Equals("xls", StringComparison.OrdinalIgnoreCase))
                imageindex = 9;
            else if (exttype.Equals("pdf", StringComparison.OrdinalIgnoreCase))
                imageindex = 7;
            else if (exttype.Equals("exe", StringComparison.OrdinalIgnoreCase))
                imageindex = 2;
            else if (exttype.Equals("htm", StringComparison.OrdinalIgnoreCase) || exttype.Equals("html", StringComparison.OrdinalIgnoreCase))
                imageindex = 3;
            else if (exttype.Equals("gif", StringComparison.OrdinalIgnoreCase) || exttype.Equals("png", StringComparison.OrdinalIgnoreCase) || exttype.Equals("jpeg", StringComparison.OrdinalIgnoreCase) ||
                    exttype.Equals("tiff", StringComparison.OrdinalIgnoreCase) || exttype.Equals("tif", StringComparison.OrdinalIgnoreCase) || exttype.Equals("jpg", StringComparison.OrdinalIgnoreCase) || exttype.Equals("bmp", StringComparison.OrdinalIgnoreCase))
                imageindex = 4;
            else if (exttype.Equals("avi", StringComparison.OrdinalIgnoreCase) || exttype.Equals("wmv", StringComparison.OrdinalIgnoreCase) || exttype.Equals("mp3", StringComparison.OrdinalIgnoreCase) || exttype.Equals("mp4", StringComparison.OrdinalIgnoreCase) || exttype.Equals("wav", StringComparison.OrdinalIgnoreCase)||exttype.Equals("mov", StringComparison.OrdinalIgnoreCase))
                imageindex = 5;
            else
                imageindex = 8;
            return imageindex;

        }
        /// <summary>
        /// Opens Explorer on each selected entry's path, looking the entry up by the row's path.
        /// </summary>
        private void open_in_explorer(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItems = listView1.SelectedItems;
            foreach (ListViewItem item in selectedItems)
            {
                foreach (FileitemModel fileinfo in FileList.getInstance.sharedfiles)
                {
                    if (fileinfo.filepath == item.SubItems[3].Text)
                    {
                        // The stored path is handed to explorer.exe as its argument. The break
                        // stops at the first entry with that path.
                        System.Diagnostics.Process.Start("explorer.exe", fileinfo.filepath);
                        break;
                    }
                }
            }
        }
        private void Remove_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItems = listView1.SelectedItems;

            if (selectedItems.Count > 0)
            {
                foreach (ListViewItem item in selectedItems)
                {
                    listView1.Items.Remove(item);

                    // Matches by the row's path, so of two entries with one name the row's own is
                    // removed. The break is required: removing from the list being enumerated
                    // would throw on the next step.
                    foreach (FileitemModel fileinfo in FileList.getInstance.sharedfiles)
                    {
                        if (fileinfo.filepath == item.SubItems[3].Text)
                        {
                            // Subtracts what the entry added: 1 for a file, or its counted files
                            // for a folder. For example, a folder shared with 5 files lowers the
                            // total by 5.
                            FileList.getInstance.presentfilecount = FileList.getInstance.presentfilecount - fileinfo.no_of_files;
                            FileList.getInstance.sharedfiles.Remove(fileinfo);
                            break;
                        }
                    }
                }
            }

            else
                MessageBox.Show("Please select a File/Folder to unshare.", "GarmeNia");
            // Saves even when nothing was selected, rewriting the unchanged list.
            FileList.getInstance.serializeList();
        }
        public void Form2_Closing(Object sender, System.ComponentModel.CancelEventArgs cArgs)
        {
            // Saves again on closing; the handlers have already saved after each change.
            FileList.getInstance.serializeList();
        }
        private void ShareFolders_Click(object sender, EventArgs e)
        {           
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string folder = folderBrowserDialog1.SelectedPath;
                    string[] pathParts = folder.Split('\\', System.IO.Path.DirectorySeparatorChar);
                    // Split never yields null elements; a path without a separator (backslash or
                    // this machine's own) makes pathParts[1] throw, and the catch below handles that.
                    if (pathParts[1] == null)
                    {
                        MessageBox.Show("Invalid folder", "GarmeNia");
                        return;
                    }
                    // Uses the same exact-path duplicate test as for files, against the folder
                    // path.
                    alreadyshared = false;
                    foreach (FileitemModel item in FileList.getInstance.sharedfiles)
                    {
                        if (item.filepath.Equals(folderBrowserDialog1.SelectedPath))
                            alreadyshared = true;

                    }

                    if (!alreadyshared)
                    {
                        FileitemModel fileitem = new FileitemModel();
                        fileitem.filepath = folderBrowserDialog1.SelectedPath;
                        fileitem.filename = System.IO.Path.GetFileName(fileitem.filepath);
                        ListViewItem item1 = new ListViewItem(fileitem.filename);
                        fileitem.Lastaccesdate = Directory.GetLastWriteTime(fileitem.filepath).ToString();
                        item1.SubItems.Add("Folder");
                        item1.SubItems.Add(fileitem.Lastaccesdate);
                        fileitem.filetype = "folder";
                        item1.SubItems.Add(fileitem.filepath);
                        item1.ImageIndex = 6;
                        fileitem.imageindex = 6;
                        // filescount walks the whole tree before anything is added. If it throws,
                        // for instance on a folder it cannot read, the catch shows its message and
                        // neither the row nor the entry is added.
                        DirectoryInfo dInfo = new DirectoryInfo(fileitem.filepath);
                        fileitem.no_of_files = filescount(dInfo);
                        listView1.Items.Add(item1);
                        FileList.getInstance.sharedfiles.Add(fileitem);
                        FileList.getInstance.presentfilecount = FileList.getInstance.presentfilecount + fileitem.no_of_files;
                    }
                    else
                        MessageBox.Show("Folder already shared", "GarmeNia");
                }
                catch (Exception ex)
                {
                    // Every exception from the try block lands here with this one message,
                    // whatever its cause.
                    MessageBox.Show("The contents of this folder can be shared only by the administrator!", "GarmeNia");
                }
            }
            // Runs even when the dialog is cancelled or the share failed.
            FileList.getInstance.serializeList();
        }
        /// <summary>
        /// Counts the files in d and, by recursion, in every subdirectory below it; directories
        /// themselves are not counted. For example, 2 files plus one subfolder with 3 files gives 2
        /// + 3 = 5. Any exception from GetFiles or GetDirectories propagates to the caller.
        /// </summary>
        public long filescount(DirectoryInfo d)
        {
            long fcount = 0;
            FileInfo[] files = d.GetFiles();
            fcount = fcount + files.GetLength(0);
            DirectoryInfo[] dirs = d.GetDirectories();
            foreach (DirectoryInfo di in dirs)
            {
                fcount = fcount + filescount(di);
            }
            return fcount;
        }
        /// <summary>
        /// Clicking the current sort column flips its order, and clicking another column sorts that
        /// column ascending. Sort then reorders the rows through lvwColumnSorter.
        /// </summary>
        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                lvwColumnSorter.SortColumn = e.Column;
                lvwColumnSorter.Order = SortOrder.Ascending;
            }
            this.listView1.Sort();

        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ListView.ListViewItemCollection itemcollection = listView1.Items;
            // An empty list shows a prompt instead, but the save below still runs.
            if (itemcollection.Count > 0)
            {
                // Walks a copy of the rows, so removing one from listView1.Items skips none.
                foreach (ListViewItem item in new System.Collections.ArrayList(itemcollection))
                {
                    foreach (FileitemModel fileinfo in FileList.getInstance.sharedfiles)
                    {
                        if (fileinfo.filepath == item.SubItems[3].Text)
                        {
                            // Files are checked with File.Exists and folders with
                            // DirectoryInfo.Exists. A missing one loses its row, its entry and its
                            // count. An entry still on disk is left as it is, with its stored
                            // count and date unchanged.
                            if (!fileinfo.filetype.Equals("folder"))
                            {
                                if (!System.IO.File.Exists(fileinfo.filepath))
                                {
                                    listView1.Items.Remove(item);
                                    FileList.getInstance.presentfilecount = FileList.getInstance.presentfilecount - fileinfo.no_of_files;
                                    FileList.getInstance.sharedfiles.Remove(fileinfo);
                                }
                            }
                            else
                            {
                                DirectoryInfo dirinfo = new DirectoryInfo(fileinfo.filepath);
                                if (!dirinfo.Exists)
                                {
                                    listView1.Items.Remove(item);
                                    FileList.getInstance.presentfilecount = FileList.getInstance.presentfilecount - fileinfo.no_of_files;
                                    FileList.getInstance.sharedfiles.Remove(fileinfo);
                                }
                            }
                            // Stops after the entry whose path matches, so removing from
                            // sharedfiles inside the loop is never followed by another enumeration
                            // step.
                            break;
                        }
                    }
                }

            }
            else
                MessageBox.Show("Please share Files/Folder.", "GarmeNia");
            FileList.getInstance.serializeList();
        }
    }
}
