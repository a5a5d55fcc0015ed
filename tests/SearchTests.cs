/*
 * Checks search.searchString against a small index folder built for each test instance, with
 * SEARCH_INDEX pointing at it. The folder holds files with chosen text and modification days, some
 * of them under a mail subfolder. A result is either a JSON array of strings, decoded by Found, or
 * a failure text. Entry builds each expected string in the same path|size|time|kind form, and the
 * order of each expected array encodes newest first by day.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using desktopsearch;
using Xunit;

namespace Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Tests never run in parallel (Ui.cs turns that off), but the environment variable is
        /// process wide, so each constructor sets it again for its own folder.
        /// </summary>
        readonly string index = Path.Combine(Path.GetTempPath(), "index-" + Guid.NewGuid().ToString("N"));

        public SearchTests()
        {
            Directory.CreateDirectory(Path.Combine(index, "mail"));
            Item("report.txt", "quarterly tax report", 2);
            // This 5000-byte file is expected as 4 KB, while every small file shows 1 KB.
            Item("tax.pdf", new string('t', 5000), 5);
            Item("tax report.mp3", "song", 3);
            Item("Tax-photo.JPG", "report", 4);
            Item("tax-clip.avi", "report", 6);
            // A quote in both the text and the query checks that O'Brien survives being put into
            // the search.
            Item("obrien.doc", "Letter to O'Brien about tax", 1);
            Item(Path.Combine("mail", "m1.eml"), "Subject: Tax report", 7);
            Item(Path.Combine("mail", "card.vcf"), "BEGIN:VCARD tax report", 8);
            Item(Path.Combine("mail", "meeting.ics"), "BEGIN:VCALENDAR tax report", 9);
            Environment.SetEnvironmentVariable("SEARCH_INDEX", index);
        }

        void Item(string name, string text, int day)
        {
            string path = Path.Combine(index, name);
            File.WriteAllText(path, text);
            // The day becomes the modification time, which sets the newest-first order and appears
            // in each entry.
            File.SetLastWriteTime(path, new DateTime(2026, 3, day));
        }

        string Entry(string name, int day, string size = "1 KB", string kind = "file")
        {
            // Paths are expected with backslashes, and the time is formatted by DateTime.ToString
            // in the current culture.
            return Path.Combine(index, name).Replace("/", "\\") + "|" + size + "|" + new DateTime(2026, 3, day) + "|" + kind;
        }

        static string[] Found(string words, string category)
        {
            string result = search.searchString(words, category);
            Assert.StartsWith("[", result);
            return ((System.Collections.ArrayList)Procurios.Public.JSON.JsonDecode(result)).Cast<string>().ToArray();
        }

        [Fact]
        public void EachCategoryListsItsMatchesNewestFirst()
        {
            // Under All both words must match, so tax.pdf (only t's) and obrien.doc (no "report")
            // drop out, and the .vcf and .ics files never appear. The mail comes first as day 7
            // and is marked e-mail.
            Assert.Equal(new[] { Entry(Path.Combine("mail", "m1.eml"), 7, kind: "e-mail"), Entry("tax-clip.avi", 6), Entry("Tax-photo.JPG", 4), Entry("tax report.mp3", 3), Entry("report.txt", 2) }, Found("tax report", "All"));
            // Extra spaces around and between words do not change the result.
            Assert.Equal(Found("tax report", "All"), Found(" tax  report ", "All"));
            // Documents covers pdf, txt and doc, and a single word is enough, so obrien.doc is
            // included.
            Assert.Equal(new[] { Entry("tax.pdf", 5, "4 KB"), Entry("report.txt", 2), Entry("obrien.doc", 1) }, Found("tax", "Documents"));
            // Case is ignored, and mails yields only the .eml file.
            Assert.Equal(new[] { Entry(Path.Combine("mail", "m1.eml"), 7, kind: "e-mail") }, Found("REPORT", "mails"));
            Assert.Equal(new[] { Entry("tax report.mp3", 3) }, Found("tax", "Music"));
            Assert.Equal(new[] { Entry("tax-clip.avi", 6), Entry("Tax-photo.JPG", 4) }, Found("report", "Pictures and Videos"));
        }

        [Fact]
        public void AWordWithAQuoteIsFound()
        {
            Assert.Equal(new[] { Entry("obrien.doc", 1) }, Found("O'Brien", "All"));
        }

        [Fact]
        public void FailuresSayWhatWentWrong()
        {
            // Each failure has its own text: no match, a blank query, a null category (the null
            // reference message) and an unknown category.
            Assert.Equal("failureSearch result - No file found.", search.searchString("nowhere", "All"));
            Assert.Equal("failure Invalid argument...", search.searchString("", "All"));
            Assert.Equal("failure Invalid argument...", search.searchString("   ", "All"));
            Assert.Equal("failure Object reference not set to an instance of an object", search.searchString("tax", null));
            Assert.Equal("failure Error Please check the content", search.searchString("tax", "Books"));
            // Pointing the index at a folder that does not exist reports the search software as
            // not installed.
            Environment.SetEnvironmentVariable("SEARCH_INDEX", Path.Combine(index, "missing"));
            Assert.StartsWith("failureMicrosoft Desktop Search Software is not installed", search.searchString("tax", "All"));
        }

        [Fact]
        public void AboutShowsTheVersionAndCloses()
        {
            StartupForm about = new StartupForm();
            about.Show();
            Assert.Contains("Version - 1.0", Ui.All(about).OfType<Label>().Select(l => l.Text));
            Ui.Click(about, "Close");
            Assert.True(about.IsDisposed);
        }
    }
}
