// Stand-in for Windows Search (Microsoft.Search.Interop) and for the OleDb provider through which its index is
// read (System.Data.OleDb), neither of which is on this machine: only the members desktopsearch calls. The
// index is the files under the folder named by the environment variable SEARCH_INDEX; without that folder the
// catalog cannot be had (a COMException), as when Windows Search is not installed. Running the generated SQL
// refuses an empty term or quoted type, and applies what it says: every Contains(*, 'word') (in the file's
// name or text, ignoring case), the scope ('file:' for files, 'mapi:' for the mail store's items: .eml, .vcf
// and .ics files), Contains(System.ItemType, ...) against the extension, TOP and ORDER BY System.ItemDate
// DESC. The four columns are the path, size, date and item type text. Connection, command and reader are
// IDisposable, as the real ones are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Search.Interop
{
    public class CSearchManager
    {
        public CSearchCatalogManager GetCatalog(string catalog)
        {
            string folder = Environment.GetEnvironmentVariable("SEARCH_INDEX");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                throw new System.Runtime.InteropServices.COMException("No search index: set SEARCH_INDEX to an existing folder.");
            return new CSearchCatalogManager { folder = folder };
        }
    }

    public class CSearchCatalogManager
    {
        internal string folder;

        public CSearchQueryHelper GetQueryHelper()
        {
            return new CSearchQueryHelper { ConnectionString = "Provider=Search.CollatorDSO;Data Source=" + folder };
        }
    }

    public class CSearchQueryHelper
    {
        public string QuerySelectColumns;
        public string QueryWhereRestrictions;
        public int QueryMaxResults;
        public string QuerySorting;
        public string ConnectionString;

        public string GenerateSQLFromUserQuery(string userQuery)
        {
            return "SELECT TOP " + QueryMaxResults + " " + QuerySelectColumns + " FROM SystemIndex WHERE System.Search.Store IS NOT NULL "
                + QueryWhereRestrictions + " ORDER BY " + QuerySorting;
        }
    }
}

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly string folder;

        public OleDbConnection(string connectionString)
        {
            folder = Regex.Match(connectionString, "Data Source=([^;]*)").Groups[1].Value;
        }

        public void Open()
        {
            if (!Directory.Exists(folder))
                throw new InvalidOperationException("The index " + folder + " cannot be opened.");
        }

        public void Close() { }

        public void Dispose() { Close(); }
    }

    public class OleDbCommand : IDisposable
    {
        readonly string sql;
        readonly OleDbConnection connection;
        static readonly Dictionary<string, string> mailItems = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".eml", "E-Mail Message" }, { ".vcf", "Contact" }, { ".ics", "Appointment" },
        };

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            this.sql = sql;
            this.connection = connection;
        }

        public OleDbDataReader ExecuteReader()
        {
            string scope = Regex.Match(sql, @"scope='(\w+:)'").Groups[1].Value;
            string[] words = Regex.Matches(sql, @"Contains\(\*,\s*'((?:[^']|'')*)'\)").Cast<Match>().Select(m => m.Groups[1].Value.Replace("''", "'")).ToArray();
            Match typeClause = Regex.Match(sql, @"Contains\(System\.ItemType,\s*'([^']*)'\)");
            string[] types = Regex.Matches(typeClause.Groups[1].Value, "\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            if (words.Contains("") || types.Contains(""))
                throw new InvalidOperationException("The query is not valid: a full-text condition has an empty term.");
            IEnumerable<FileInfo> items = new DirectoryInfo(connection.folder).GetFiles("*", SearchOption.AllDirectories)
                .Where(f => scope == "" || (scope == "mapi:") == mailItems.ContainsKey(f.Extension))
                .Where(f => !typeClause.Success || types.Contains(f.Extension, StringComparer.OrdinalIgnoreCase))
                .Where(f => words.All(w => f.Name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0 || File.ReadAllText(f.FullName).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0));
            if (Regex.IsMatch(sql, @"ORDER BY System\.ItemDate DESC"))
                items = items.OrderByDescending(f => f.LastWriteTime);
            Match top = Regex.Match(sql, @"TOP (\d+)");
            if (top.Success)
                items = items.Take(int.Parse(top.Groups[1].Value));
            return new OleDbDataReader(items.Select(f => new object[] { f.FullName, f.Length, f.LastWriteTime, TypeText(f) }).ToList());
        }

        public void Dispose() { }

        static string TypeText(FileInfo file)
        {
            string text;
            return mailItems.TryGetValue(file.Extension, out text) ? text : file.Extension.TrimStart('.').ToUpperInvariant() + " File";
        }
    }

    public class OleDbDataReader : IDisposable
    {
        readonly List<object[]> rows;
        int row = -1;

        internal OleDbDataReader(List<object[]> rows) { this.rows = rows; }

        public bool Read() { return ++row < rows.Count; }

        public string GetString(int column) { return (string)rows[row][column]; }

        public object GetValue(int column) { return rows[row][column]; }

        public void Close() { }

        public void Dispose() { Close(); }
    }
}
