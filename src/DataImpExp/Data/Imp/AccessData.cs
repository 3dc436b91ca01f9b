/*
 * Moves data between Access database files and in-memory DataTables through OLE DB, with ADOX and
 * ADODB COM objects used to build tables. Import builds a connection string from the file's
 * extension and reads the source table named after the destination table. It then matches headers,
 * first by the requested title type and then by English column names, and hands the matched
 * columns to FillData. Both export paths first record which columns hold a value longer than 200
 * characters in m_NoteStr. They then create the database file and table, or only the table, before
 * inserting rows one at a time with a positional parameterized command. m_NoteStr must be filled
 * before either create method runs, because both read it to decide which columns become long text.
 * Each operation resets sucessReadLine and progressValue and returns the row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.ComponentModel;
using static DataImpExp.DataImpExpProvider;
using System.Runtime.InteropServices;


namespace DataImpExp.Data.Imp
{
    /// <summary>
    /// Desc:   数据导入导出操作类
    ///         Microsoft.Jet.OLEDB.4.0
    ///         Microsoft.ACE.OLEDB.12.0
    /// </summary>
    class AccessData : OledbFile
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName = "";
        /// <summary>
        /// 密码
        /// </summary>
        public string passwd = "";
        /// <summary>
        /// 获取非标准OleDbConnection连接串
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        protected override string getStrConnBase(string fileName)
        {
            string strConn = "";
            // The extension is lower-cased first, so ".MDB" and ".mdb" both pick Jet 4.0 with a
            // user id and password. Any other extension, such as ".accdb", uses ACE 12.0 with only
            // the password.
            switch (Path.GetExtension(fileName).ToLower())
            {
                case ".mdb":
                    strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}; User Id = " + userName + ";Jet OLEDB:Database Password =" + passwd + ";Persist Security Info=False;";
                    break;
                default:
                    strConn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Jet OLEDB:Database Password=" + passwd + ";";
                    break;
            }
            // The file path fills the {0} placeholder that both provider strings contain.
            return string.Format(strConn, fileName);
        }

        #region 导入
        /// <summary>
        /// 更新导入数据表（数据库）--Access
        /// </summary>
        /// <param name="fileName">数据库路径（本地）</param>
        /// <param name="dcImportFields">导入的字段</param>
        /// <param name="dtDestion">匹配导入的字段</param>
        /// <param name="titleType">导入的日期类型</param>
        /// <param name="bwAsync">异步导入端口</param>
        /// <returns>返回导入的条数</returns>
        public override int DataImp(string fileName, List<DataColumn> dcImportFields, DataTable dtDestion, TitleType titleType, BackgroundWorker bwAsync)
        {
            // The counters are reset so that the returned count reflects only this call.
            this.sucessReadLine = 0;
            this.progressValue = 0;

            try
            {
                //==========读取源表中所有数据==========                
                string connSource = this.getStrConnBase(fileName);
                // The source table is looked up by the destination table's name, so both files
                // must use the same table name.
                string tbSource = dtDestion.TableName;
                DataTable dtSource = ReadDataTable(tbSource, connSource, TableName, bwAsync, FileType.ACCESS);
                List<string> sourceHeaderList = ReadHeader(dtSource, 0, bwAsync);
                // The result is a column-index map; an empty map means no source header matched
                // under the requested title type.
                Dictionary<int, int> dicSource = MatchDataTableHeader(dtDestion.TableName, sourceHeaderList, dcImportFields, titleType, bwAsync);
                //导出的Access表以英文字段名为列名，按标题匹配不到时按列名匹配
                if (dicSource.Count == 0)
                {
                    dicSource = MatchDataTableHeader(dtDestion.TableName, sourceHeaderList, dcImportFields, TitleType.ENGLISH, bwAsync);
                }
                // The null test applies to the result of either matching call. A null from the
                // first call already fails at the Count test above and lands in the
                // NullReferenceException handler instead.
                if (dicSource == null || dicSource.Count == 0)
                {
                    IsException = true;
                    WriteFile.WriteLog("无匹配字段");
                    // Nothing is filled when no field matches; the flag and the log entry are the
                    // caller's only signal.
                    return 0;
                }
                // The value returned below is whatever sucessReadLine holds after this call.
                this.FillData(dtSource, dtDestion, dicSource, 0, bwAsync, dcImportFields);
            }
            catch (NullReferenceException nullex)
            {
                // Exceptions are not rethrown here: the flag is set, the message is logged, and
                // the count reached so far is still returned. Callers must check IsException.
                IsException = true;
                WriteFile.WriteLog("没有数据" + nullex.Message);
            }
            catch (Exception ex)
            {
                IsException = true;
                WriteFile.WriteLog("程序错误，导入失败" + ex.Message);
            }

            return this.sucessReadLine;

        }
        #endregion

        #region 导出
        /// <summary>
        /// Holds the names of columns in which some row's value is longer than 200 characters. It
        /// is rebuilt by each export, and CreateAccessTable and CreateAccessTableOnly read it to
        /// create those columns as long text with size 8000.
        /// </summary>
        private List<string> m_NoteStr = new List<string>();
        /// <summary>
        /// 导出数据 --Access数据（系统）
        /// </summary>
        /// <param name="filename">导出路径（本地）</param>
        /// <param name="dcImportFields">导出字段</param>
        /// <param name="dtSource">匹配源表</param>
        /// <param name="titleType">导出日期类型</param>
        /// <param name="bwAsync">异步导出</param>
        /// <returns></returns>
        public override int DataExp(string filename, List<DataColumn> dcImportFields, DataTable dtSource, TitleType titleType, BackgroundWorker bwAsync)
        {
            // The source table's name is used unless a mapping XML is set and it yields a mapping
            // with a non-empty table name. The chosen name is used both to create the table and to
            // insert into it.
            string tableName = dtSource.TableName;
            if (!string.IsNullOrEmpty(this.DataMappingXml))
            {
                TableMapping tableMapping = DataMappingMgr.GetTableMapping(dtSource.TableName, this.DataMappingXml);
                if (tableMapping != null && !string.IsNullOrEmpty(tableMapping.TableName))
                {
                    tableName = tableMapping.TableName;
                }
            }
            //检查是否存在备注（超过200字的列建为备注字段）
            m_NoteStr = dtSource.Columns.Cast<DataColumn>().Where(dc => dtSource.Rows.Cast<DataRow>().Any(dr => dr[dc].ToString().Length > 200)).Select(dc => dc.ToString()).ToList();
            this.sucessReadLine = 0;
            this.progressValue = 0;

            // Export always uses Jet 4.0 with Engine Type 5, the Jet 4.0 file format, whatever the
            // file's extension.
            string connectionStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filename;
            connectionStr += ";Jet OLEDB:Engine Type=5;";
            // There are three cases: a missing file gets a new database and table, an existing
            // file without the table gets only the table, and an existing table receives appended
            // rows with its schema left unchanged.
            if (!File.Exists(filename))
            {
                this.CreateAccessTable(connectionStr, tableName, dcImportFields);
            }
            else
            {
                bool isExist = this.IsTableExist(connectionStr, tableName);
                if (!isExist)
                {
                    this.CreateAccessTableOnly(connectionStr, tableName, dcImportFields);
                }
            }
            // This reports 0 before any row is written. bwAsync must not be null on this path,
            // unlike DataExpSync, which passes null.
            bwAsync.ReportProgress(this.progressValue);


            this.FillAcessData(connectionStr, tableName, dtSource, dcImportFields, bwAsync);


            return this.sucessReadLine;
        }

        /// <summary>
        /// Builds a table inside an existing database through an open ADODB connection. Unlike the
        /// other create methods, it does not consult m_NoteStr, so every column gets its type and
        /// size from the two type helpers.
        /// </summary>
        private void CreatTable(string strConn, string tableName, List<DataColumn> dcImportFields)
        {
            ADOX.Table table = new ADOX.TableClass();
            ADOX.Catalog catalog = new ADOX.CatalogClass();
            ADODB.Connection conn = new ADODB.ConnectionClass();
            try
            {
                conn.Open(strConn, null, null, -1);
                catalog.ActiveConnection = conn;

                //创建table
                table.ParentCatalog = catalog;
                table.Name = tableName;
                ADOX.Column column;
                foreach (DataColumn dc in dcImportFields)
                {
                    column = new ADOX.Column();
                    column.ParentCatalog = catalog;
                    column.Type = ChangeDCTypeToAdo(dc.DataType);
                    column.Name = dc.ColumnName;
                    // Allowing zero length lets empty strings be stored in text columns rather
                    // than being rejected by Jet.
                    column.Properties["Jet OLEDB:Allow Zero Length"].Value = true;
                    // The type and defined size come from the helpers; for example, a string
                    // column becomes adVarWChar with size 2000.
                    table.Columns.Append(column, this.ChangeDCTypeToAdo(dc.DataType), GetDCTypeLength(dc.DataType));
                }
                catalog.Tables.Append(table);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // The table and catalog wrappers are released explicitly. The forced collection
                // after waiting for finalizers collects the column wrappers created in the loop,
                // which are not released one by one.
                if (Marshal.IsComObject(table)) Marshal.ReleaseComObject(table);
                if (Marshal.IsComObject(catalog)) Marshal.ReleaseComObject(catalog);
                table = null;
                catalog = null;
                GC.WaitForPendingFinalizers();
                GC.Collect();
                // The connection is closed last, after the catalog that used it has been released.
                conn.Close();
            }
        }

        /// <summary>
        /// Works like DataExp but reports no progress and ignores the mapping XML, so the table
        /// always takes the source table's own name.
        /// </summary>
        public override int DataExpSync(string fileName, List<DataColumn> dcImportFields, DataTable dtSource, TitleType titleType)
        {
            //检查是否存在备注
            m_NoteStr.Clear();
            if (dtSource != null && dtSource.Columns != null)
            {
                // Each column's rows are scanned until the first value over 200 characters; the
                // column name is then added and the scan breaks to the next column. For example,
                // if a "Content" column has 300 characters in row 3, "Content" is added once and
                // rows 4 onward are not examined.
                for (int i = 0; i < dtSource.Columns.Count; i++)
                {
                    for (int j = 0; j < dtSource.Rows.Count; j++)
                    {
                        if (dtSource.Rows[j][i].ToString().Length > 200)
                        {
                            if (m_NoteStr.Count > 0)
                            {
                                if (m_NoteStr.Contains(dtSource.Columns[i].ToString()))
                                {
                                    continue;
                                }
                                else
                                {
                                    m_NoteStr.Add(dtSource.Columns[i].ToString());
                                    break;
                                }
                            }
                            else
                            {
                                m_NoteStr.Add(dtSource.Columns[i].ToString());
                                break;
                            }
                        }
                    }
                }
            }

            this.sucessReadLine = 0;
            this.progressValue = 0;

            string connectionStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fileName;
            connectionStr += ";Jet OLEDB:Engine Type=5;";
            if (!File.Exists(fileName))
            {
                this.CreateAccessTable(connectionStr, dtSource.TableName, dcImportFields);
            }
            else
            {
                bool isExist = this.IsTableExist(connectionStr, dtSource.TableName);
                if (!isExist)
                {
                    this.CreateAccessTableOnly(connectionStr, dtSource.TableName, dcImportFields);
                }
            }


            // A null worker is passed here; FillAcessData tests bwAsync before it reports
            // progress.
            this.FillAcessData(connectionStr, dtSource.TableName, dtSource, dcImportFields, null);

            return this.sucessReadLine;
        }

        /// <summary>
        /// 创建Access表结构
        /// </summary>
        /// <param name="strConn">连接字符串</param>
        /// <param name="tableName">表名</param>
        /// <param name="dcImportFields">列</param>
        private void CreateAccessTable(string strConn, string tableName, List<DataColumn> dcImportFields)
        {
            ADOX.Catalog catalog = new ADOX.CatalogClass();
            ADOX.Table table = new ADOX.TableClass();
            try
            {
                // Create makes a new database file from the connection string, so this method is
                // reached only when the file does not yet exist.
                catalog.Create(strConn);

                //创建table
                table.ParentCatalog = catalog;
                table.Name = tableName;
                ADOX.Column column;
                foreach (DataColumn dc in dcImportFields)
                {
                    column = new ADOX.Column();
                    column.ParentCatalog = catalog;
                    // A column whose name contains "备注" has its Type set to long text, whatever
                    // its DataType.
                    if (dc.ColumnName.Contains("备注") == true)
                    {
                        column.Type = ADOX.DataTypeEnum.adLongVarWChar;
                    }
                    else
                    {
                        column.Type = ChangeDCTypeToAdo(dc.DataType);
                    }

                    column.Name = dc.ColumnName;
                    column.Properties["Jet OLEDB:Allow Zero Length"].Value = true;
                    // For example, a string column in m_NoteStr is appended as adLongVarWChar with
                    // size 8000. A string column whose values are all 200 characters or fewer gets
                    // adVarWChar with size 2000.
                    if (m_NoteStr.Contains(dc.ColumnName))
                    {
                        column.Type = ADOX.DataTypeEnum.adLongVarWChar;
                        table.Columns.Append(column, ADOX.DataTypeEnum.adLongVarWChar, 8000);
                    }
                    else
                    {
                        table.Columns.Append(column, this.ChangeDCTypeToAdo(dc.DataType), GetDCTypeLength(dc.DataType));
                    }
                }
                catalog.Tables.Append(table);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // Unlike the other create methods, this one has no ADODB connection of its own to
                // close.
                if (Marshal.IsComObject(table)) Marshal.ReleaseComObject(table);
                if (Marshal.IsComObject(catalog)) Marshal.ReleaseComObject(catalog);
                table = null;
                catalog = null;
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Adds a table to an existing database file by opening an ADODB connection and attaching
        /// the catalog to it. It applies the m_NoteStr long-text rule but not the "备注" name rule.
        /// </summary>
        private void CreateAccessTableOnly(string strConn, string tableName, List<DataColumn> dcImportFields)
        {
            ADODB.Connection conn = new ADODB.ConnectionClass();
            ADOX.Catalog catalog = new ADOX.CatalogClass();
            ADOX.Table table = new ADOX.TableClass();
            try
            {
                conn.Open(strConn, null, null, -1);
                catalog.ActiveConnection = conn;

                //创建table
                table.ParentCatalog = catalog;
                table.Name = tableName;
                ADOX.Column column;
                foreach (DataColumn dc in dcImportFields)
                {
                    column = new ADOX.Column();
                    column.ParentCatalog = catalog;
                    column.Type = ChangeDCTypeToAdo(dc.DataType);
                    column.Name = dc.ColumnName;
                    column.Properties["Jet OLEDB:Allow Zero Length"].Value = true;
                    if (m_NoteStr.Contains(column.Name))
                    {
                        column.Type = ADOX.DataTypeEnum.adLongVarWChar;
                        table.Columns.Append(column, ADOX.DataTypeEnum.adLongVarWChar, 8000);
                    }
                    else
                    {
                        table.Columns.Append(column, this.ChangeDCTypeToAdo(dc.DataType), GetDCTypeLength(dc.DataType));
                    }
                }
                catalog.Tables.Append(table);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (Marshal.IsComObject(table)) Marshal.ReleaseComObject(table);
                if (Marshal.IsComObject(catalog)) Marshal.ReleaseComObject(catalog);
                GC.WaitForPendingFinalizers();
                GC.Collect();
                conn.Close();
            }
        }

        /// <summary>
        /// Maps a column's .NET type to an ADOX column type: string to adVarWChar, int to
        /// adInteger, short to adSmallInt, double and long to adDouble, DateTime to adDate and
        /// byte[] to adLongVarBinary.
        /// </summary>
        private ADOX.DataTypeEnum ChangeDCTypeToAdo(Type dcType)
        {
            if (dcType == typeof(string) || dcType == typeof(String))
            {
                return ADOX.DataTypeEnum.adVarWChar;
            }
            if (dcType == typeof(int) || dcType == typeof(Int32))
            {
                return ADOX.DataTypeEnum.adInteger;
            }
            if (dcType == typeof(short))
            {
                return ADOX.DataTypeEnum.adSmallInt;
            }
            //Jet 4.0 没有64位整数，长整数按双精度保存
            if (dcType == typeof(double) || dcType == typeof(Int64))
            {
                return ADOX.DataTypeEnum.adDouble;
            }
            if (dcType == typeof(DateTime))
            {
                return ADOX.DataTypeEnum.adDate;
            }
            if (dcType == typeof(byte[]))
            {
                return ADOX.DataTypeEnum.adLongVarBinary;
            }
            // Every other type, such as decimal or bool, is created as a text column.
            return ADOX.DataTypeEnum.adVarWChar;
        }

        private bool IsTableExist(string strConn, string tableName)
        {
            using (OleDbConnection conn = new OleDbConnection(strConn))
            {
                conn.Open();
                // The fourth restriction value filters on TABLE_TYPE "TABLE", which keeps views
                // and system tables out of the result.
                DataTable dtTables = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                if (dtTables != null)
                {
                    for (int i = 0; i < dtTables.Rows.Count; i++)
                    {
                        string name = dtTables.Rows[i]["TABLE_NAME"].ToString();
                        // The comparison is ordinal and case-sensitive, so "orders" does not match
                        // an existing "Orders".
                        if (name == tableName)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Supplies the defined size passed to Columns.Append, matched to the types in
        /// ChangeDCTypeToAdo.
        /// </summary>
        private int GetDCTypeLength(Type dcType)
        {
            if (dcType == typeof(string) || dcType == typeof(String))
            {
                return 2000;
            }
            if (dcType == typeof(int) || dcType == typeof(Int32))
            {
                return 15;
            }
            if (dcType == typeof(double))
            {
                return 15;
            }
            if (dcType == typeof(DateTime))
            {
                return 14;
            }
            if (dcType == typeof(byte[]))
            {
                return 4000;
            }
            // short and long fall through to 2000 here, even though they map to adSmallInt and
            // adDouble.
            return 2000;

        }

        private void FillAcessData(string strConn, string tableName, DataTable dtSource, List<DataColumn> dcImportFields, BackgroundWorker bwAsync)
        {
            OleDbConnection conn = new OleDbConnection(strConn);
            try
            {
                conn.Open();
                // For fields A, B and C this builds "insert into [T]([A],[B],[C]) values(?,?,?)".
                // At least one field is needed, because index 0 is read unconditionally.
                String insertString = "insert into [" + tableName + "](";
                insertString += "[" + dcImportFields[0].ColumnName + "]";
                for (int i = 1; i < dcImportFields.Count; i++)
                {
                    insertString += ",[" + dcImportFields[i].ColumnName + "]";
                }
                insertString += ") values(?";
                for (int i = 0; i < dcImportFields.Count - 1; i++)
                {
                    insertString += ",?";
                }
                insertString += ")";
                OleDbCommand sqlCmd = new OleDbCommand(insertString, conn);
                foreach (DataRow dr in dtSource.Rows)
                {
                    try
                    {
                        // OLE DB binds "?" markers by position and ignores parameter names, so
                        // values must be added in the same order as the column list. Both loops
                        // walk dcImportFields in the same order.
                        sqlCmd.Parameters.Clear();
                        foreach (DataColumn dc in dcImportFields)
                        {
                            // byte[] values pass through unchanged. Everything else is sent as
                            // trimmed text, leaving the provider to convert numbers and dates.
                            Object value = dr[dc.ColumnName] is byte[] ? dr[dc.ColumnName] : dr[dc.ColumnName].ToString().Trim();
                            // DBNull, empty and whitespace-only values all become "" after the
                            // conversion and are stored as NULL.
                            if (value.ToString() == "")
                            {
                                value = DBNull.Value;
                            }
                            sqlCmd.Parameters.AddWithValue("@" + dc.ColumnName, value);

                        }
                        sqlCmd.ExecuteNonQuery();
                        this.sucessReadLine++;
                        // Integer percentage of rows inserted; for example, 3 of 8 rows gives 300
                        // / 8 = 37.
                        this.progressValue = this.sucessReadLine * 100 / dtSource.Rows.Count;
                        if (bwAsync != null)
                        {
                            bwAsync.ReportProgress(this.progressValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed row is logged with every field's name and value and then
                        // skipped, so sucessReadLine counts only the rows that were inserted.
                        StringBuilder strB = new StringBuilder();
                        foreach (DataColumn dc in dcImportFields)
                        {
                            var dcValue = dc.ColumnName + ":" + dr[dc.ColumnName].ToString().Trim();
                            strB.Append(dcValue + ",");
                        }
                        this.IsException = true;
                        WriteFile.WriteLog(strB.ToString() + ex.Message);

                        strB.Length = 0;
                        strB = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-row handler, such as opening the connection or building
                // the command, propagate to the caller.
                throw;
            }
            finally
            {
                conn.Close();
            }
        }
        #endregion
    }

}
