/*
 * Loads tabular data into ADO.NET DataSet and DataTable objects through the Jet 4.0 OLE DB
 * provider, building a connection string for each source type. dBase and delimited text files are
 * reached through their folder, with the file name used as the table, while Access and Excel files
 * are opened directly. Each source has a pair of methods: one fills a DataSet with a table named
 * after each source table or file, and the other runs one query into a standalone DataTable. Text
 * imports first write a Schema.ini section so the provider knows the delimiter and header setting,
 * and ImportData wraps the import in a modal dialog.
 */
using System;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data;

namespace Welbezo.Class.DataImportExport
{
    /// <summary>
    /// Summary description for ImportExport.
    /// </summary>
    public class ImportExport
    {
        public ImportExport()
        { }

        /// <summary>
        /// Returns null unless the dialog closes with OK; otherwise it returns the table the dialog
        /// left in m_importedData, a reference that stays usable after the dialog is disposed.
        /// </summary>
        public static DataTable ImportData()
        {
            DataTable data = null;
            using (ImportDialog importDlg = new ImportDialog())
            {
                if (importDlg.ShowDialog() == DialogResult.OK)
                    data = importDlg.m_importedData;
            }
            // Giải phóng các tài nguyên đã sử dụng
            GC.Collect();
            return data;
        }


        #region Import Datas
        #region From DBF
        /// <summary>
        /// Jet treats the dBase file's folder as the database and each file as a table. For
        /// example, C:\data\people.dbf gives Data Source=C:\data and SELECT * FROM [people.dbf],
        /// and the rows land in a DataSet table named people.
        /// </summary>
        public static DataSet ImportDataFromDBF(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            string file = Path.GetFileName(filename);
            string connstr = @"Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=DBASE III;Data Source="
                    + dir;
            string comstr = "SELECT * FROM [" + file + "]";

            OleDbDataAdapter adapter = new OleDbDataAdapter();
            OleDbConnection conn = new OleDbConnection(connstr);
            DataSet data = new DataSet();
            DataTable dt = data.Tables.Add(Path.GetFileNameWithoutExtension(filename));
            adapter.SelectCommand = new OleDbCommand(comstr, conn);
            // Fill opens the closed connection itself and closes it again when it finishes, so no
            // explicit Open is needed here.
            adapter.Fill(dt);
            conn.Close();
            return data;
        }

        /// <summary>
        /// fieldname is placed verbatim in the select list, so it can be one column, a
        /// comma-separated list or *; the result is a DataTable that belongs to no DataSet.
        /// </summary>
        public static DataTable ImportDataFromDBF(string filename, string fieldname)
        {
            string dir = Path.GetDirectoryName(filename);
            string file = Path.GetFileName(filename);
            string connstr = @"Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=DBASE III;Data Source="
                    + dir;
            string comstr = "SELECT " + fieldname + " FROM [" + file + "]";

            OleDbDataAdapter adapter = new OleDbDataAdapter();
            OleDbConnection conn = new OleDbConnection(connstr);
            DataTable dt = new DataTable();
            adapter.SelectCommand = new OleDbCommand(comstr, conn);
            adapter.Fill(dt);
            conn.Close();
            return dt;
        }
        #region MDB
        /// <summary>
        /// Copies every user table of the Access file into its own DataSet table. One adapter is
        /// reused, with its SelectCommand replaced on each pass, and an empty database yields an
        /// empty DataSet.
        /// </summary>
        public static DataSet ImportDataFromMDB(string filename)
        {
            string connectionstring = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + filename;
            using (OleDbConnection connection = new OleDbConnection(connectionstring))
            {
                connection.Open();
                // The restriction array filters by catalog, schema, table name and table type in
                // that order; only the type is fixed, so views and system tables are left out.
                DataTable table = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[4] { null, null, null, "TABLE" });
                DataSet ds = new DataSet();
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string tablename = table.Rows[i]["TABLE_NAME"].ToString();
                    string commandstr = "SELECT * From [" + tablename + "]";
                    adapter.SelectCommand = new OleDbCommand(commandstr, connection);
                    DataTable dt = ds.Tables.Add(tablename);
                    adapter.Fill(dt);
                }
                connection.Close();
                return ds;
            }
        }

        /// <summary>
        /// commstr is a complete SQL statement run unchanged against the opened connection.
        /// </summary>
        public static DataTable ImportDataFromMDB(string filename, string commstr)
        {
            string connectionstring = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + filename;
            using (OleDbConnection connection = new OleDbConnection(connectionstring))
            {
                connection.Open();
                DataTable dt = new DataTable();
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                adapter.SelectCommand = new OleDbCommand(commstr, connection);
                adapter.Fill(dt);
                connection.Close();
                return dt;
            }
        }
        #endregion
        #region XLS
        /// <summary>
        /// HDR=Yes makes Jet take the first row of each sheet as column names; with No, the columns
        /// get the default names F1, F2 and so on. Each entry the schema reports is then read into
        /// a DataSet table with the same name.
        /// </summary>
        public static DataSet ImportDataFromXLS(string filename, bool hasColName)
        {
            string connectionstr = "Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=\"Excel 8.0;HDR="
                     + (hasColName ? "Yes" : "No")
                     + ";\";Data Source="
                     + filename;
            using (OleDbConnection conn = new OleDbConnection(connectionstr))
            {
                conn.Open();
                DataTable table = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                DataSet ds = new DataSet();
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string tablename = table.Rows[i]["TABLE_NAME"].ToString();
                    string commandstr = "SELECT * From [" + tablename + "]";
                    adapter.SelectCommand = new OleDbCommand(commandstr, conn);
                    DataTable dt = ds.Tables.Add(tablename);
                    adapter.Fill(dt);
                }
                conn.Close();
                return ds;
            }
        }

        /// <summary>
        /// Because the connection string is the same, commstr must name sheets the way Jet reports
        /// them, for example [Sheet1$].
        /// </summary>
        public static DataTable ImportDataFromXLS(string filename, bool hasColName, string commstr)
        {
            string connectionstr = "Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=\"Excel 8.0;HDR="
                     + (hasColName ? "Yes" : "No")
                     + ";\";Data Source="
                     + filename;
            using (OleDbConnection conn = new OleDbConnection(connectionstr))
            {
                conn.Open();
                DataTable dt = new DataTable();
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                adapter.SelectCommand = new OleDbCommand(commstr, conn);
                adapter.Fill(dt);
                conn.Close();
                return dt;
            }
        }
        #endregion
        #region From TXT
        /// <summary>
        /// Jet's text driver reads format settings from a Schema.ini in the file's folder, which
        /// holds one section per file name. The regex removes any existing section for this file,
        /// from its [name] header up to the next '[', with case ignored. Sections for other files
        /// are written back first, and a fresh section for this file is appended, so repeated
        /// imports do not pile up duplicate sections.
        /// </summary>
        private static void CreateSchemaFile(string dir, string filename, char delimiter, bool hasColName)
        {
            string schemapath = Path.Combine(dir, "Schema.ini");
            // keep the sections of the other files in the folder, replace this file's section
            string otherSections = File.Exists(schemapath) ? Regex.Replace(File.ReadAllText(schemapath, Encoding.Default),
                @"^\[" + Regex.Escape(filename) + @"\][^\[]*", "", RegexOptions.Multiline | RegexOptions.IgnoreCase) : "";
            // File.Create truncates an existing Schema.ini, which is why its contents were read
            // into otherSections beforehand.
            System.IO.Stream pathStream = System.IO.File.Create(schemapath);
            using (System.IO.StreamWriter sW = new System.IO.StreamWriter(pathStream,
                System.Text.Encoding.Default))
            {
                sW.Write(otherSections);
                sW.WriteLine("[" + filename + "]");
                sW.WriteLine("ColNameHeader=" + (hasColName ? "true" : "false"));
                // For example, a semicolon delimiter gives format=Delimited(;), and hasColName
                // true gives ColNameHeader=true.
                sW.WriteLine("format=Delimited(" + delimiter + ')');
                sW.Close();
            }
        }

        public static DataSet ImportDataFromTXT(string filename, char delimiter, bool hasColName)
        {
            string dir = Path.GetDirectoryName(filename);
            string file = Path.GetFileName(filename);
            string connstr = @"Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=text;Data Source="
                    + dir;
            string comstr = "SELECT * FROM [" + file + "]";

            // The section has to be on disk before Fill runs, because the provider reads
            // Schema.ini when it opens the text file.
            CreateSchemaFile(dir, file, delimiter, hasColName);

            OleDbDataAdapter adapter = new OleDbDataAdapter();
            OleDbConnection conn = new OleDbConnection(connstr);
            DataSet data = new DataSet();
            DataTable dt = data.Tables.Add(Path.GetFileNameWithoutExtension(filename));
            adapter.SelectCommand = new OleDbCommand(comstr, conn);
            adapter.Fill(dt);
            conn.Close();

            return data;
        }


        /// <summary>
        /// Same steps as the DataSet overload, but fieldname goes verbatim into the select list and
        /// the result is a standalone DataTable.
        /// </summary>
        public static DataTable ImportDataFromTXT(string filename, char delimiter, bool hasColName, string fieldname)
        {
            string dir = Path.GetDirectoryName(filename);
            string file = Path.GetFileName(filename);
            string connstr = @"Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=text;Data Source="
                    + dir;
            string comstr = "SELECT " + fieldname + " FROM [" + file + "]";

            CreateSchemaFile(dir, file, delimiter, hasColName);

            OleDbDataAdapter adapter = new OleDbDataAdapter();
            OleDbConnection conn = new OleDbConnection(connstr);
            DataTable dt = new DataTable();
            adapter.SelectCommand = new OleDbCommand(comstr, conn);
            adapter.Fill(dt);
            conn.Close();
            return dt;
        }
        #endregion
        #endregion
        #endregion

        #region Export Datas
        /// <summary>
        /// Shows ExportDialog modally, and the using block disposes it once it closes.
        /// </summary>
        public static void ExportData(DataSet data)
        {
            using (ExportDialog exportDlg = new ExportDialog())
            {
                exportDlg.ShowDialog();
            }
        }

        public static void ExportData(DataSet data, string filename)
        {
        }

        public static void ExportToTXT(DataTable data, string filename)
        {
        }
        #endregion
    }
}
