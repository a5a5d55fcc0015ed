/*
 * Exercises the Files window (Form2) in this process by calling its private handlers through
 * reflection, and its plugin through Host.Program.Run or a child process. Each test instance
 * builds its own temporary tree: a.txt, b.pdf and tool.exe at the top, docs/c.doc, and
 * docs/deep/d.png. The constructor first deletes the saved share list, because that list outlives
 * a window and would otherwise carry over from earlier tests. Click runs a handler through Ui.Run
 * and returns the messages the tests compare against. It can also answer a dialog the handler
 * opens, which is how ShareFiles and ShareFolder pick their entries. FileList reads the list
 * singleton's properties to check saved state that the list view does not show.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Files_1_0;
using Xunit;

namespace Tests
{
    public class FilesTests
    {
        /// <summary>
        /// A new GUID for each instance, and xUnit builds one instance per test, so tests never
        /// share files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "files-" + Guid.NewGuid().ToString("N"));

        public FilesTests()
        {
            ForgetShared();
            Directory.CreateDirectory(Path.Combine(dir, "docs", "deep"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
            File.WriteAllText(Path.Combine(dir, "b.pdf"), "b");
            File.WriteAllText(Path.Combine(dir, "tool.exe"), "x");
            File.WriteAllText(Path.Combine(dir, "docs", "c.doc"), "c");
            File.WriteAllText(Path.Combine(dir, "docs", "deep", "d.png"), "d");
        }

        /// <summary>Removes the Files part's saved list (its AppData folder).</summary>
        internal static void ForgetShared()
        {
            string store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "garmenia");
            // Deletes the store folder and everything in it recursively.
            if (Directory.Exists(store)) Directory.Delete(store, true);
        }

        static Form2 Open()
        {
            Form2 form = new Form2();
            form.Show();
            return form;
        }

        static ListView List(Form2 form) { return (ListView)Driver.Field(form, "listView1"); }

        static System.Collections.Generic.IEnumerable<string> Names(Form2 form) { return List(form).Items.Cast<ListViewItem>().Select(i => i.Text); }

        static System.Collections.Generic.List<string> Click(Form2 form, string handler, Action<Form> answer = null)
        {
            // The handler gets the form as sender and EventArgs.Empty; answer, when given, is
            // passed to Ui.Run to deal with the dialog the handler opens.
            return Ui.Run(() => form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty }), answer);
        }

        /// <summary>Picks files in the open-file dialog: types their names in quotes and presses Open.</summary>
        static System.Collections.Generic.List<string> ShareFiles(Form2 form, params string[] files)
        {
            return Click(form, "share_Click", dialog =>
            {
                // The editable (DropDown) combo box is the file-name box; quoting each path and
                // joining with spaces lets it take several files at once.
                Ui.All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = string.Join(" ", files.Select(f => "\"" + f + "\""));
                Ui.Click(dialog, "Open");
            });
        }

        internal static System.Collections.Generic.List<string> ShareFolder(Form2 form, string folder)
        {
            ((FolderBrowserDialog)Driver.Field(form, "folderBrowserDialog1")).SelectedPath = folder;
            return Click(form, "ShareFolders_Click", dialog => Ui.Click(dialog, "OK"));
        }

        /// <summary>
        /// By the asserts, the subitems are name, type, last write time and full path.
        /// </summary>
        static string[] Row(ListViewItem item) { return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray(); }

        [Fact]
        public void ShareFilesAddsEachOnceWithItsIcon()
        {
            Form2 form = Open();
            string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "b.pdf");
            Assert.Empty(ShareFiles(form, a, b));
            ListViewItem[] rows = List(form).Items.Cast<ListViewItem>().OrderBy(i => i.Text).ToArray();
            // The type column holds the extension without its dot.
            Assert.Equal(new[] { "a.txt", "txt", File.GetLastWriteTime(a).ToString(), a }, Row(rows[0]));
            // In name order, the txt row gets image 8 and the pdf row image 7.
            Assert.Equal(new[] { 8, 7 }, rows.Select(r => r.ImageIndex));
            // Sharing a file again is refused with a message, and the row count stays at 2.
            Assert.Equal(new[] { "File Already Shared" }, ShareFiles(form, a));
            Assert.Equal(2, List(form).Items.Count);
            form.Close();
        }

        [Fact]
        public void ShareFolderCountsItsFilesAndRefusesItTwice()
        {
            Form2 form = Open();
            string docs = Path.Combine(dir, "docs");
            Assert.Empty(ShareFolder(form, docs));
            Assert.Equal(new[] { "docs", "Folder", Directory.GetLastWriteTime(docs).ToString(), docs }, Row(List(form).Items[0]));
            // Folder rows use image 6.
            Assert.Equal(6, List(form).Items[0].ImageIndex);
            Assert.Equal(new[] { "Folder already shared" }, ShareFolder(form, docs));
            ShareFiles(form, Path.Combine(dir, "a.txt"));
            // no_of_files is a long; docs counts 2 because d.png in docs/deep is included, and
            // a.txt counts 1.
            Assert.Equal(new[] { 2L, 1L }, Shared().Select(f => f.no_of_files));
            form.Close();
        }

        /// <summary>A property of the Files part's list (FileList.getInstance).</summary>
        static object FileList(string property)
        {
            // The type is looked up by name in Form2's assembly; getInstance is a static property,
            // hence the null target.
            Type type = typeof(Form2).Assembly.GetType("Files_1_0.FileList");
            return type.GetProperty(property).GetValue(type.GetProperty("getInstance").GetValue(null));
        }

        static System.Collections.Generic.List<Files_1_0.SharingUnsharing.FileitemModel> Shared()
        {
            return (System.Collections.Generic.List<Files_1_0.SharingUnsharing.FileitemModel>)FileList("sharedfiles");
        }

        [Fact]
        public void UnShareRemovesTheSelectedRows()
        {
            Form2 form = Open();
            // With nothing selected, Remove only shows a message.
            Assert.Equal(new[] { "Please select a File/Folder to unshare." }, Click(form, "Remove_Click"));
            ShareFiles(form, Path.Combine(dir, "a.txt"), Path.Combine(dir, "b.pdf"));
            List(form).Items.Cast<ListViewItem>().First(i => i.Text == "a.txt").Selected = true;
            Assert.Empty(Click(form, "Remove_Click"));
            Assert.Equal(new[] { "b.pdf" }, Names(form));
            form.Close();
            // A newly opened window shows the removal too, so it was saved.
            Assert.Equal(new[] { "b.pdf" }, Names(Open()));
        }

        [Fact]
        public void EntriesOfTheSameNameAreToldApartByTheirPath()
        {
            // Two entries share the name a.txt, so only the path column can tell them apart.
            string first = Path.Combine(dir, "a.txt"), second = Path.Combine(dir, "docs", "a.txt");
            File.WriteAllText(second, "a2");
            Form2 form = Open();
            ShareFiles(form, first, second, Path.Combine(dir, "b.pdf"));
            List(form).Items.Cast<ListViewItem>().First(i => i.SubItems[3].Text == second).Selected = true;
            Click(form, "Remove_Click");
            form.Close();
            // The saved list still keeps the first a.txt.
            Assert.Equal(new[] { first, Path.Combine(dir, "b.pdf") }, Shared().Select(f => f.filepath).OrderBy(p => p));
            form = Open();
            ShareFiles(form, second);
            File.Delete(second);
            Click(form, "btnRefresh_Click");
            // Refresh drops only the deleted second a.txt and keeps the live file of the same
            // name.
            Assert.Equal(new[] { first, Path.Combine(dir, "b.pdf") }, List(form).Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text).OrderBy(p => p));
            form.Close();
        }

        [Fact]
        public void RefreshDropsWhatIsGone()
        {
            Form2 form = Open();
            // Refreshing an empty list answers with a request to share something.
            Assert.Equal(new[] { "Please share Files/Folder." }, Click(form, "btnRefresh_Click"));
            ShareFiles(form, Path.Combine(dir, "a.txt"), Path.Combine(dir, "b.pdf"), Path.Combine(dir, "tool.exe"));
            ShareFolder(form, Path.Combine(dir, "docs"));
            // Rows are in the order they were shared.
            Assert.Equal(new[] { "a.txt", "b.pdf", "tool.exe", "docs" }, Names(form));
            File.Delete(Path.Combine(dir, "a.txt"));
            File.Delete(Path.Combine(dir, "b.pdf"));
            Directory.Delete(Path.Combine(dir, "docs"), true);
            Assert.Empty(Click(form, "btnRefresh_Click"));
            Assert.Equal(new[] { "tool.exe" }, Names(form));
            form.Close();
            Assert.Equal(new[] { "tool.exe" }, Names(Open()));
            // After Refresh the saved list and presentfilecount agree on the single remaining
            // entry.
            Assert.Equal(1L, FileList("presentfilecount"));
        }

        [Fact]
        public void ColumnClickSortsAndASecondClickReverses()
        {
            Form2 form = Open();
            ShareFiles(form, Path.Combine(dir, "b.pdf"), Path.Combine(dir, "a.txt"));
            MethodInfo click = typeof(Form2).GetMethod("listView1_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // Column 1 is the type, so the first click puts pdf before txt and the second click
            // reverses that.
            click.Invoke(form, new object[] { form, new ColumnClickEventArgs(1) });
            Assert.Equal(new[] { "b.pdf", "a.txt" }, Names(form));
            click.Invoke(form, new object[] { form, new ColumnClickEventArgs(1) });
            Assert.Equal(new[] { "a.txt", "b.pdf" }, Names(form));
        }

        /// <summary>In the program's own process, with stubs/bin (Explorer's stand-in) on PATH as tests/run sets it.</summary>
        [Fact]
        public void DoubleClickOpensTheEntryInExplorer()
        {
            string second = Path.Combine(dir, "docs", "b.pdf");
            // docs/b.pdf gives b.pdf a namesake in another folder.
            File.WriteAllText(second, "b2");
            Form2 form = Open();
            ShareFiles(form, Path.Combine(dir, "b.pdf"), second);
            ShareFolder(form, Path.Combine(dir, "docs"));
            // Closed first so that the child process loads the saved list.
            form.Close();
            foreach (string name in new[] { "b.pdf", "docs", second })
            {
                // Driver's open job selects the first row with that name, or the row with that
                // full path, and double-clicks it.
                string shown = Child.Driver(AppDomain.CurrentDomain.BaseDirectory, null, "open", name);
                // For the absolute path in second, Path.Combine returns second unchanged, so the
                // same check covers the row picked by path.
                Assert.Contains("explorer.exe opens " + Path.Combine(dir, name), shown);
                Assert.Contains("window: True", shown);
            }
        }

        /// <summary>
        /// Runs the host in this process and returns its output text.
        /// </summary>
        static string Host(params string[] args) { return global::Host.Program.Run(args); }

        [Fact]
        public void PluginFileListListsSharedFilesAndFolderTrees()
        {
            // With nothing shared, FILELIST fails; \r\n is swapped for the platform newline before
            // comparing.
            Assert.StartsWith("action: failure\r\ncontent: File list could not be retrieved.".Replace("\r\n", Environment.NewLine), Host("files", "action=x:FILELIST", "path="));
            Form2 form = Open();
            ShareFiles(form, Path.Combine(dir, "a.txt"), Path.Combine(dir, "tool.exe"));
            ShareFolder(form, Path.Combine(dir, "docs"));
            string all = Host("files", "action=x:FILELIST", "path=", "devicetype=phone", "mac=m1");
            Assert.Contains("action: success", all);
            // The log reason joins devicetype and mac, here phone-m1.
            Assert.Contains("log-reason: Requested by phone-m1", all);
            string content = all.Split('\n').First(l => l.StartsWith("content: ")).Substring(9).Trim();
            ArrayList model = (ArrayList)((SortedList)Procurios.Public.JSON.JsonDecode(content))["model"];
            // Three things are shared but the model has two entries: tool.exe is not listed.
            Assert.Equal(2, model.Count);
            Assert.StartsWith(Path.Combine(dir, "a.txt") + "|0kb|", (string)model[0]);
            // A folder is an array: its path, then a string for each file, then an array for each
            // subfolder.
            ArrayList tree = (ArrayList)model[1];
            Assert.Equal(Path.Combine(dir, "docs"), tree[0]);
            Assert.StartsWith("c.doc|00kb|", (string)tree[1]);
            Assert.Equal("deep", ((ArrayList)tree[2])[0]);
            // path= asks for a listing of a shared subfolder, but dir itself is not shared and
            // fails.
            string inner = Host("files", "action=x:FILELIST", "path=" + Path.Combine(dir, "docs", "deep"));
            Assert.Contains("content: {\"model\":[\"" + Path.Combine(dir, "docs", "deep") + "\",\"d.png|00kb|", inner);
            Assert.Contains("action: failure", Host("files", "action=x:FILELIST", "path=" + dir));
            // A subfolder the user may not read is left out; its neighbours are still listed.
            foreach (string name in new[] { "a", "k", "z" })
                Process.Start("chmod", "000 " + Directory.CreateDirectory(Path.Combine(dir, "docs", name)).FullName).WaitForExit();
            // The unreadable folders a, k and z sort before, between and after deep, yet deep's
            // listing is still present for a user those rights deny.
            Assert.Contains("[\"deep\",\"d.png|00kb|", Child.HostAsUser("files", "action=x:FILELIST", "path="));
        }

        [Fact]
        public void PluginFileGrantsOnlySharedFiles()
        {
            Form2 form = Open();
            ShareFiles(form, Path.Combine(dir, "a.txt"));
            ShareFolder(form, Path.Combine(dir, "docs"));
            form.Close();
            string inside = Path.Combine(dir, "docs", "deep", "d.png");
            // A file two levels inside a shared folder is granted, with target, device and mac
            // echoed in the answer.
            Assert.Equal("action: success\ncontent: " + inside + "\nlog-msg: Requested File Sent\nlog-reason: Requested by pc-m\ntarget: t1\ntype: file",
                Host("files", "action=x:FILE", "file=" + inside, "target=t1", "devicetype=pc", "mac=m").Replace(Environment.NewLine, "\n"));
            Assert.Contains("action: success", Host("files", "action=x:FILE", "file=" + Path.Combine(dir, "a.txt"), "target=t", "Shared=true"));
            // Refused whether Shared is true or false: an unshared file, a folder docs2 whose name
            // only begins with docs, and a path that climbs out of docs through "..".
            foreach (string other in new[] { Path.Combine(dir, "b.pdf"), Path.Combine(dir, "docs2", "x.txt"), Path.Combine(dir, "docs", "..", "b.pdf") })
                foreach (string flag in new[] { "Shared=false", "Shared=true" })
                    Assert.Contains("content: Requested file no longer exists.", Host("files", "action=x:FILE", "file=" + other, "target=t", flag));
            // Even a shared file fails without a target.
            Assert.StartsWith("action: failure\ncontent: Requested file could not be sent.\n", Host("files", "action=x:FILE", "file=" + inside).Replace(Environment.NewLine, "\n"));
        }

        [Fact]
        public void StartApplicationShowsOneWindowAndANewOneOnceClosed()
        {
            Type type = typeof(Form2).Assembly.GetType("Files_1_0.Plugin");
            object plugin = Activator.CreateInstance(type);
            Func<Form2> start = () =>
            {
                Assert.Equal("true", type.GetMethod("StartApplication").Invoke(plugin, new object[] { "Files" }));
                // StartApplication returns "true" and keeps its window in the public field form2.
                return (Form2)type.GetField("form2").GetValue(plugin);
            };
            Form2 first = start();
            Assert.True(first.Visible);
            first.Hide();
            // A hidden window is reused and shown again.
            Assert.Same(first, start());
            Assert.True(first.Visible);
            ShareFiles(first, Path.Combine(dir, "a.txt"));
            first.Close();
            // Once the first window is closed, a new one opens and loads the saved a.txt.
            Form2 second = start();
            Assert.NotSame(first, second);
            Assert.True(second.Visible);
            Assert.Equal(new[] { "a.txt" }, Names(second));
            second.Close();
        }
    }
}
