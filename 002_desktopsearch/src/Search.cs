/*
 * Runs a Windows Search query over the local index and returns the hits as a JSON array, or as a
 * message that begins with "failure". The single static method first trims and escapes the input.
 * It then builds one Contains clause per word and adds a scope and an extension filter chosen by
 * the category name ("All", "Documents", "Mails", "Music" or "Pictures and Videos", compared
 * without case). The query helper turns these restrictions into SQL, which is run over OLE DB.
 * Each row becomes a "path|size|date|kind" string, after Outlook task, appointment, contact, note
 * and journal items are dropped.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Procurios.Public;
using System.Data.OleDb;
using Microsoft.Search.Interop;
using System.Collections.Specialized;

namespace desktopsearch
{
    /// <summary>
    /// This class queries the Windows Search index and returns the results as a JSON string
    /// </summary>

    public class search
    {
        /// <summary>
        /// The sort settings are static, so every search uses them; together they list the newest
        /// items first by System.ItemDate.
        /// </summary>
        static string sortCol = "System.ItemDate";
        static string sortDirection = "DESC";
        /// <summary>
        /// Only this blank goes to GenerateSQLFromUserQuery; the search words reach the SQL through
        /// QueryWhereRestrictions.
        /// </summary>
        static string userQuery = " ";
        static StringCollection termList = new StringCollection();

        /// <summary>
        /// dSearchString is the text to search for and dFileorContent the category name. A null
        /// search string, or a null category with a non-blank search, ends in the general catch and
        /// returns its message.
        /// </summary>
        public static string searchString(string dSearchString,string dFileorContent)
        {
            string[] termarray;

            try
            {
                // Input that is empty or only spaces skips the search and returns the
                // invalid-argument message. Only spaces are trimmed, so a string holding just a
                // tab passes this test.
                if (!(dSearchString.Trim(' ').Length == 0))
                {
                    // Doubling single quotes keeps a word from closing the quoted literal inside
                    // Contains, e.g. O'Brien becomes O''Brien.
                    dSearchString = dSearchString.Trim(' ').Replace("'", "''");
                    // Each space-separated word gets its own Contains clause joined by AND, so
                    // every word must match, e.g. "tax report" gives two clauses, and so does "tax  report".
                    termarray = dSearchString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    // A COMException from creating these search objects or fetching the catalog is
                    // turned into the install message by the first catch below.
                    CSearchManager cSearchManager = new CSearchManager();
                    // SystemIndex is the catalog Windows Search keeps for the local index.
                    CSearchCatalogManager cSearchCatalogManager = cSearchManager.GetCatalog("SystemIndex");
                    CSearchQueryHelper cSearchQueryHelper = cSearchCatalogManager.GetQueryHelper();
     
                    // The reader columns 0 to 3 below follow this order, so reordering or adding
                    // columns here means changing the GetString and GetValue indexes too.
                    cSearchQueryHelper.QuerySelectColumns = "System.ItemPathDisplay,System.Size,System.ItemDate,System.ItemTypeText";

                    // Every other category sets the restrictions from scratch. All appends to
                    // whatever the helper already holds and adds no scope or type filter.
                    if (dFileorContent.Equals("All", StringComparison.OrdinalIgnoreCase))
                    {
                        if (termarray != null)
                        {
                            for (int i = 0; i < termarray.Length; i++)
                            {
                                cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + termarray[i] + "') ";
                            }
                        }
                        else
                            cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + dSearchString + "') ";
                    }

                    else if (dFileorContent.Equals("Documents", StringComparison.OrdinalIgnoreCase))
                    {

                        // file: limits results to items in the file system, leaving out mail
                        // stores.
                        cSearchQueryHelper.QueryWhereRestrictions = "AND scope='file:'";
                        if (termarray != null)
                        {
                            for (int i = 0; i < termarray.Length; i++)
                            {
                                cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + termarray[i] + "') ";
                            }
                        }
                        else
                            cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + dSearchString + "') ";

                        // Contains on System.ItemType with quoted extensions joined by OR matches
                        // any one of them, and the leading AND applies it on top of the word
                        // clauses.
                        cSearchQueryHelper.QueryWhereRestrictions += " AND Contains(System.ItemType,'\"" + ".doc" + "\" OR \"" + ".docx" + "\" OR \"" + ".log" + "\" OR \"" + ".pages" + "\" OR \"" + ".wpd" + "\" OR \"" + ".wps" + "\" OR \"" + ".accdb" + "\" OR \"" + ".blg" + "\" OR \"" + ".csv" + "\" OR \"" + ".dat" + "\" OR \"" + ".db" + "\" OR \"" + ".dwg" + "\" OR \"" + ".dxf" + "\" OR \"" + ".efx" + "\" OR \"" + ".mdb" + "\" OR \"" + ".pdb" + "\" OR \"" + ".pdf" + "\" OR \"" + ".txt" + "\" OR \"" + ".rtf" + "\" OR \"" + ".ppt" + "\" OR \"" + ".xls" + "\" OR \"" + ".xlsx" + "\" OR \"" + ".odt" + "\" OR \"" + ".pps" + "\" OR \"" + ".pptx" + "\" OR \"" + ".sdf" + "\" OR \"" + ".sdb" + "\" OR \"" + ".sql" + "\" OR \"" + ".vcf" + "\" OR \"" + ".wks" + "\" OR \"" + ".xml" + "\"') ";
                    }

                    else if ((dFileorContent.Equals("Mails", StringComparison.OrdinalIgnoreCase)))
                    {

                        // mapi: limits results to mail-store items; the row filter further down
                        // then drops tasks, appointments, contacts, notes and journals among them.
                        cSearchQueryHelper.QueryWhereRestrictions = "AND scope='mapi:'";
                        if (termarray != null)
                        {
                            for (int i = 0; i < termarray.Length; i++)
                            {
                                cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + termarray[i] + "') ";
                            }
                        }
                        else
                            cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + dSearchString + "') ";
                    }

                    else if ((dFileorContent.Equals("Music", StringComparison.OrdinalIgnoreCase)))
                    {

                        cSearchQueryHelper.QueryWhereRestrictions = "AND scope='file:'";
                        if (termarray != null)
                        {
                            for (int i = 0; i < termarray.Length; i++)
                            {
                                cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + termarray[i] + "') ";
                            }
                        }
                        else
                            cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + dSearchString + "') ";

                        // Audio extensions, all inside one single-quoted literal as in the
                        // Documents list.
                        cSearchQueryHelper.QueryWhereRestrictions += " AND Contains(System.ItemType,'" + "\".aifc\" OR \".mp4\" OR \".aa3\" OR \".aac\" OR \".acm\" OR \".afc\" OR \".aif\" OR \".at3\" OR \".wav\" OR \".vpm\" OR \".snd\" OR \".sib\" OR \".rns\" OR \".ram\" OR \".ra\" OR \".ptf\" OR \".omf\" OR \".ogg\" OR \".mpa\" OR \".mp3\" OR \".mod\" OR \".midi\" OR \".mid\" OR \".m4b\" OR \".m4a\" OR \".m3u\" OR \".kpl\" OR \".iff\" OR \".flac\" OR \".emx\" OR \".emp\" OR \".dss\" OR \".dmse\" OR \".dmsa\" OR \".cpr\" OR \".caf\"" + "') ";
                    }

                    else if ((dFileorContent.Equals("Pictures and Videos", StringComparison.OrdinalIgnoreCase)))
                    {

                        cSearchQueryHelper.QueryWhereRestrictions = "AND scope='file:'";
                        if (termarray != null)
                        {
                            for (int i = 0; i < termarray.Length; i++)
                            {
                                cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + termarray[i] + "') ";
                            }
                        }
                        else
                            cSearchQueryHelper.QueryWhereRestrictions = cSearchQueryHelper.QueryWhereRestrictions + " AND Contains(*, '" + dSearchString + "') ";
                        // Image, video and drawing extensions, in the same form as the other
                        // lists.
                        cSearchQueryHelper.QueryWhereRestrictions += " AND Contains(System.ItemType,'\"" + ".3g2" + "\" OR \"" + ".3gp" + "\" OR \"" + ".asf" + "\" OR \"" + ".asx" + "\" OR \"" + ".avi" + "\" OR \"" + ".flv" + "\" OR \"" + ".mov" + "\" OR \"" + ".mp4" + "\" OR \"" + ".mpg" + "\" OR \"" + ".rm" + "\" OR \"" + ".swf" + "\" OR \"" + ".vob" + "\" OR \"" + ".wmv" + "\" OR \"" + ".rmvb" + "\" OR \"" + ".mpeg" + "\" OR \"" + ".m4v" + "\" OR \"" + ".png" + "\" OR \"" + ".bmp" + "\" OR \"" + ".gif" + "\" OR \"" + ".jpg" + "\" OR \"" + ".jpeg" + "\" OR \"" + ".tif" + "\" OR \"" + ".svg" + "\" OR \"" + ".dgn" + "\" OR \"" + ".dcm" + "\" OR \"" + ".cvx" + "\" OR \"" + ".cr2" + "\" OR \"" + ".cpt" + "\" OR \"" + ".cgm" + "\" OR \"" + ".cdr" + "\" OR \"" + ".br5" + "\" OR \"" + ".blend" + "\" OR \"" + ".arw" + "\" OR \"" + ".art" + "\" OR \"" + ".ai" + "\" OR \"" + ".abm" + "\" OR \"" + ".abm" + "\" OR \"" + ".3ds" + "\" OR \"" + ".3dmf" + "\" OR \"" + ".3dm" + "\" OR \"" + ".dib" + "\" OR \"" + ".dng" + "\" OR \"" + ".drw" + "\" OR \"" + ".dt2" + "\" OR \"" + ".dwf" + "\" OR \"" + ".edrw" + "\" OR \"" + ".emf" + "\" OR \"" + ".emz" + "\" OR \"" + ".eps" + "\" OR \"" + ".fpf" + "\" OR \"" + ".fxg" + "\" OR \"" + ".hdp" + "\" OR \"" + ".hpl" + "\" OR \"" + ".idml" + "\" OR \"" + ".igs" + "\" OR \"" + ".indd" + "\" OR \"" + ".inx" + "\" OR \"" + ".ipx" + "\" OR \"" + ".isd" + "\" OR \"" + ".itc2" + "\" OR \"" + ".iv" + "\" OR \"" + ".jpx" + "\" OR \"" + ".lnd" + "\" OR \"" + ".max" + "\" OR \"" + ".mb" + "\" OR \"" + ".mdi" + "\" OR \"" + ".mdl" + "\" OR \"" + ".mdx" + "\" OR \"" + ".mng" + "\" OR \"" + ".obj" + "\" OR \"" + ".pct" + "\" OR \"" + ".pictclipping" + "\" OR \"" + ".pln" + "\" OR \"" + ".pmg" + "\" OR \"" + ".ppm" + "\" OR \"" + ".prt" + "\" OR \"" + ".ps" + "\" OR \"" + ".psd" + "\" OR \"" + ".pspimage" + "\" OR \"" + ".psp" + "\" OR \"" + ".ptx" + "\" OR \"" + ".pub" + "\" OR \"" + ".qxd" + "\" OR \"" + ".qxp" + "\" OR \"" + ".rels" + "\" OR \"" + ".sdb" + "\" OR \"" + ".shp" + "\" OR \"" + ".skp" + "\" OR \"" + ".stl" + "\" OR \"" + ".stp" + "\" OR \"" + ".tga" + "\" OR \"" + ".thm" + "\" OR \"" + ".tif" + "\" OR \"" + ".vsd" + "\" OR \"" + ".wb1" + "\" OR \"" + ".wbc" + "\" OR \"" + ".wbd" + "\" OR \"" + ".wbz" + "\" OR \"" + ".xcf" + "\" OR \"" + ".yuv" + "\"" + "') ";
                    }
                    else
                        return "failure Error Please check the content";

                    // At most 1000 rows come back, so a broad search is cut off rather than
                    // failing.
                    cSearchQueryHelper.QueryMaxResults = 1000;
                    cSearchQueryHelper.QuerySorting = sortCol + " " + sortDirection;

                    // The SQL combines the select columns, restrictions, sorting and row limit set
                    // above, so all of them must be set before this call.
                    string strSQLQuery = cSearchQueryHelper.GenerateSQLFromUserQuery(userQuery);

                    //Get the connection to MSSearch
                    using OleDbConnection mConnection = 
                        new OleDbConnection(cSearchQueryHelper.ConnectionString);

                    //Open a connection
                    mConnection.Open();

                    //Create an OLEDB command object
                    using OleDbCommand mCommand = new OleDbCommand(strSQLQuery, mConnection);

                    //Execute command and fetch results using reader
                    using OleDbDataReader mReader = mCommand.ExecuteReader();

                    // cnt rises for every row read, so it is nonzero whenever the query returns
                    // anything. This holds even if the type filter drops every row and the JSON
                    // list ends up empty.
                    int cnt = 0;
                    ArrayList fileArrayList = new ArrayList();
                    
                    while (mReader.Read())
                    {
                        cnt = cnt + 1;
                        // Column 0 is File Name and Path
                        string strPath = mReader.GetString(0);

                        // Forward slashes become backslashes so every path uses the Windows
                        // separator.
                        strPath = strPath.Replace("/", "\\");
               
                        // Column 1 is the file size of the document that was found
                        string strFileSize = mReader.GetValue(1).ToString();

                        // Column 2 is the System.ItemDate
                        string strItemDate = mReader.GetValue(2).ToString();

                        // Column 3 is the System.ItemTypeText for Music || Pictures || Classes || E-Mail 
                        string strItemTypeText = mReader.GetValue(3).ToString();

                        // The size arrives in bytes and is shown in whole KB: 5000 becomes 4 KB by
                        // integer division, while any value up to 1024, including 0, shows as 1
                        // KB.
                        long fileSize = 0;
                        try
                        {
                            fileSize = long.Parse(strFileSize);
                            if (fileSize > 1024)
                                fileSize = fileSize / 1024;
                            else
                                fileSize = 1;
                            strFileSize = fileSize + " KB";
                        }
                        catch (Exception e) { fileSize = 0; }
                        // fileSize is 0 only when parsing failed, for example when a missing size
                        // reads as an empty string, so the text becomes Not Available.
                        if (fileSize == 0)
                            strFileSize = "Not Available";

                        // While looping for Outlook files, you will get files with the System.ItemTypeText as 
                        // Task || Appointment || Contact || E-Mail Message || Journal || Note
                        // 
                        // For getting either E-Mail Files you will have to make the conditional check for obtaining the System.ItemTypeText as 
                        // E-Mail || E-Mail Message

                        if (((!strItemTypeText.Contains("Task") && !strItemTypeText.Contains("Appointment"))
                                    && !strItemTypeText.Contains("Contact")) && (!strItemTypeText.Contains("Note") 
                                    && !strItemTypeText.Contains("Journal")))
                        {
                            // Rows reaching here passed the Outlook item filter. It matches type
                            // text by substring, so a type naming Task, Note or the other words
                            // anywhere is excluded.
                            cnt++;
                            // Both spellings of the mail type are accepted; every other kept row
                            // is tagged file.
                            if ((strItemTypeText.Contains("E-Mail Message") || strItemTypeText.Contains("Email Message")))
                            {
                                // Each entry joins path, size text, date text and kind with |.
                                fileArrayList.Add(strPath + "|" + strFileSize + "|" + strItemDate + "|e-mail");
                            }
                            else
                            {
                                fileArrayList.Add(strPath + "|" + strFileSize + "|" + strItemDate + "|file");
                            }
                        }
                    }

                    // The reader and connection are closed here and are also disposed when their
                    // using declarations leave scope at the end of the block.
                    mReader.Close();
                    mConnection.Close();
                    if (cnt == 0)
                        return "failureSearch result - No file found.";

                    // JsonEncode turns the list of strings into a JSON array of strings.
                    return JSON.JsonEncode(fileArrayList);
                 }
                else return "failure Invalid argument...";
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // The search components cannot be had.
                return "failureMicrosoft Desktop Search Software is not installed on Client PC. Please install it to use this Application.";
            }
            catch (Exception e)
            {
                // Any other error, such as a null argument or a failed query, says what it is.
                return "failure " + e.Message;
            }
        }
    }
}
