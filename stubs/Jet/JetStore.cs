// Jet/ACE OLE DB 提供程序的替身：数据源（连接串解析、Excel/文本/Access 三种存储、SQL 语句解析）。
// 编进 DataImpExp 程序集，供 stubs/Jet/OleDb.cs（System.Data.OleDb）与 stubs/Jet/Adox.cs（ADOX/ADODB）使用，
// 因为 Mono 的 System.Data.OleDb 一用就抛 NotImplementedException，Jet/ACE 提供程序也不存在。
// 服务的内容：
//   Excel（Extended Properties 以 "Excel 8.0"/"Excel 12.0" 开头）：用 NPOI 读 .xls/.xlsx，每个工作表是一张表 "表名$"；
//   文本（Extended Properties 以 "Text" 开头）：Data Source 为文件夹，表为其中的 CSV 文件；
//   其余：替身自己的 Access 数据库文件（.mdb/.accdb 路径），内容是 DataSet.WriteXml(…, XmlWriteMode.WriteSchema) 写出的 XML。
// 真正的 Access（Jet/ACE 格式）文件不能读，也不会写出：替身数据库只有本替身能读。
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using NPOI.SS.UserModel;

namespace DataImpExp.JetStandIn
{
    /// <summary>
    /// 连接串：按提供程序的方式读出 Provider、Data Source、Extended Properties（键不区分大小写，其余键忽略）
    /// </summary>
    internal sealed class JetConnectionInfo
    {
        /// <summary>
        /// 提供程序
        /// </summary>
        public string Provider { get; private set; }

        /// <summary>
        /// 数据源（文件或文件夹路径）
        /// </summary>
        public string DataSource { get; private set; }

        /// <summary>
        /// 扩展属性（已去掉引号）
        /// </summary>
        public string ExtendedProperties { get; private set; }

        /// <summary>
        /// 解析连接串
        /// </summary>
        /// <param name="connectionString">连接串</param>
        /// <returns>连接信息</returns>
        public static JetConnectionInfo Parse(string connectionString)
        {
            Dictionary<string, string> pairs = ParsePairs(connectionString);
            JetConnectionInfo info = new JetConnectionInfo();
            info.Provider = GetValue(pairs, "Provider");
            info.DataSource = GetValue(pairs, "Data Source");
            info.ExtendedProperties = GetValue(pairs, "Extended Properties");
            if (info.Provider.Length == 0)
            {
                throw new ArgumentException("连接串中没有指定 OLE DB 提供程序（Provider）。");
            }
            if (!info.Provider.StartsWith("Microsoft.Jet.OLEDB", StringComparison.OrdinalIgnoreCase)
                && !info.Provider.StartsWith("Microsoft.ACE.OLEDB", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("未在本地计算机上注册“" + info.Provider + "”提供程序（替身只服务 Jet 4.0 / ACE 12.0）。");
            }
            return info;
        }

        /// <summary>
        /// 把 "键=值;键=值" 拆成键值对；值可用 ' 或 " 括起（括起的值中两个引号表示一个引号），没有 = 的段以整段为键、值为空
        /// </summary>
        /// <param name="text">连接串或扩展属性</param>
        /// <returns>不区分大小写的键值对</returns>
        public static Dictionary<string, string> ParsePairs(string text)
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            text = text ?? string.Empty;
            int i = 0;
            while (i < text.Length)
            {
                int semi = text.IndexOf(';', i);
                int eq = text.IndexOf('=', i);
                if (eq < 0 || (semi >= 0 && semi < eq))
                {
                    //没有值的段，如扩展属性中的 "Excel 8.0"
                    int end = semi < 0 ? text.Length : semi;
                    string single = text.Substring(i, end - i).Trim();
                    if (single.Length > 0)
                    {
                        pairs[single] = string.Empty;
                    }
                    i = end + 1;
                    continue;
                }

                string key = text.Substring(i, eq - i).Trim();
                i = eq + 1;
                while (i < text.Length && (text[i] == ' ' || text[i] == '\t'))
                {
                    i++;
                }

                string value;
                if (i < text.Length && (text[i] == '\'' || text[i] == '"'))
                {
                    char quote = text[i];
                    StringBuilder sb = new StringBuilder();
                    i++;
                    while (i < text.Length)
                    {
                        if (text[i] == quote)
                        {
                            if (i + 1 < text.Length && text[i + 1] == quote)
                            {
                                sb.Append(quote);
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        sb.Append(text[i]);
                        i++;
                    }
                    value = sb.ToString();
                    semi = text.IndexOf(';', i);
                    i = semi < 0 ? text.Length : semi + 1;
                }
                else
                {
                    int end = semi < 0 ? text.Length : semi;
                    value = text.Substring(i, end - i).Trim();
                    i = end + 1;
                }

                if (key.Length > 0)
                {
                    pairs[key] = value;
                }
            }
            return pairs;
        }

        private static string GetValue(Dictionary<string, string> pairs, string key)
        {
            string value;
            return pairs.TryGetValue(key, out value) ? value : string.Empty;
        }
    }

    /// <summary>
    /// 数据存储：一次连接打开的数据源（Excel 工作簿、文本文件夹或替身 Access 数据库）
    /// </summary>
    internal abstract class JetStore
    {
        /// <summary>
        /// 按连接串打开数据源：扩展属性以 Excel 8.0/Excel 12.0 开头为 Excel，以 Text 开头为文本文件夹，其余为替身 Access 数据库
        /// </summary>
        /// <param name="connectionString">连接串</param>
        /// <returns>打开的数据源</returns>
        public static JetStore Open(string connectionString)
        {
            JetConnectionInfo info = JetConnectionInfo.Parse(connectionString);
            string extended = info.ExtendedProperties.Trim();
            Dictionary<string, string> properties = JetConnectionInfo.ParsePairs(extended);
            string hdr;
            bool hasHeader = !properties.TryGetValue("HDR", out hdr) || !hdr.Trim().Equals("NO", StringComparison.OrdinalIgnoreCase);

            if (extended.StartsWith("Excel 8.0", StringComparison.OrdinalIgnoreCase)
                || extended.StartsWith("Excel 12.0", StringComparison.OrdinalIgnoreCase))
            {
                return new ExcelStore(info.DataSource, hasHeader);
            }
            if (extended.StartsWith("Text", StringComparison.OrdinalIgnoreCase))
            {
                return new TextStore(info.DataSource, hasHeader);
            }
            return new AccessStore(info.DataSource);
        }

        /// <summary>
        /// 读出整张表（Select * From [表]）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>表的副本</returns>
        public abstract DataTable Select(string tableName);

        /// <summary>
        /// 数据源中的用户表名（类型都是 TABLE）
        /// </summary>
        /// <returns>表名列表</returns>
        public abstract List<string> GetTableNames();

        /// <summary>
        /// 插入一行（insert into [表]([列],…) values(?,…)）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columns">列名</param>
        /// <param name="values">与列一一对应的值</param>
        public virtual void Insert(string tableName, IList<string> columns, IList<object> values)
        {
            // Excel and text stores keep this refusal. The Jet provider can append rows to an
            // Excel sheet or to a text file with INSERT INTO.
            throw new NotSupportedException("替身只能向 Access 数据库插入数据。");
        }

        /// <summary>
        /// 关闭数据源（有改动的写回文件）
        /// </summary>
        public virtual void Close()
        {
        }

        /// <summary>
        /// 找不到表的异常
        /// </summary>
        protected static Exception TableNotFound(string tableName, string dataSource)
        {
            return new InvalidOperationException("找不到对象“" + tableName + "”（数据源：" + dataSource + "），请确认对象存在并且名称和路径拼写正确。");
        }

        /// <summary>
        /// 加一个全为字符串的列，列名为空时用 F序号，重名时加数字
        /// </summary>
        protected static void AddTextColumn(DataTable table, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "F" + (table.Columns.Count + 1);
            }
            string unique = name;
            int k = 1;
            while (table.Columns.Contains(unique))
            {
                unique = name + k;
                k++;
            }
            table.Columns.Add(unique, typeof(string));
        }
    }

    /// <summary>
    /// Excel 数据源：用 NPOI 读工作簿，每个工作表是表 "工作表名$"，单元格都以文本给出（IMEX=1 的样子）
    /// </summary>
    internal sealed class ExcelStore : JetStore
    {
        private readonly string path;
        private readonly bool hasHeader;
        private IWorkbook workbook;

        public ExcelStore(string path, bool hasHeader)
        {
            this.path = path;
            this.hasHeader = hasHeader;
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("找不到文件“" + path + "”。", path);
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                workbook = WorkbookFactory.Create(stream);
            }
        }

        public override List<string> GetTableNames()
        {
            List<string> names = new List<string>();
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                // Sheet names are listed as they are with "$" appended. The Excel provider puts
                // single quotes around names that contain spaces or other special characters, as
                // in 'My Sheet$', and also lists workbook-defined names. This stub does neither.
                names.Add(workbook.GetSheetName(i) + "$");
            }
            return names;
        }

        public override DataTable Select(string tableName)
        {
            string sheetName = tableName.Trim('\'');
            ISheet sheet = null;
            // Only a whole sheet written as name$ is found. The Excel provider also accepts a cell
            // range such as Sheet1$A1:C10, or a workbook-defined name; here these give the
            // not-found error.
            if (sheetName.EndsWith("$"))
            {
                sheet = workbook.GetSheet(sheetName.Substring(0, sheetName.Length - 1));
            }
            if (sheet == null)
            {
                throw TableNotFound(tableName, path);
            }

            //已用区域：到最后一个有值的行，列数取最宽的行
            int lastRow = -1;
            int width = 0;
            for (int r = 0; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                {
                    continue;
                }
                for (int c = 0; c < row.LastCellNum; c++)
                {
                    if (CellText(row.GetCell(c)) != null)
                    {
                        lastRow = r;
                        width = Math.Max(width, c + 1);
                    }
                }
            }

            DataTable table = new DataTable(tableName);
            int firstDataRow = 0;
            if (hasHeader && lastRow >= 0)
            {
                IRow header = sheet.GetRow(0);
                for (int c = 0; c < width; c++)
                {
                    string name = header == null ? null : CellText(header.GetCell(c));
                    AddTextColumn(table, name == null ? "F" + (c + 1) : name.Trim());
                }
                firstDataRow = 1;
            }
            else
            {
                for (int c = 0; c < Math.Max(width, 1); c++)
                {
                    AddTextColumn(table, "F" + (c + 1));
                }
            }

            for (int r = firstDataRow; r <= lastRow; r++)
            {
                IRow row = sheet.GetRow(r);
                DataRow dataRow = table.NewRow();
                for (int c = 0; c < width; c++)
                {
                    string text = row == null ? null : CellText(row.GetCell(c));
                    dataRow[c] = text == null ? (object)DBNull.Value : text;
                }
                table.Rows.Add(dataRow);
            }
            return table;
        }

        public override void Close()
        {
            workbook = null;
        }

        /// <summary>
        /// 单元格的文本：数字给出数值文本，日期给出日期文本，公式给出缓存的结果，空单元格为 null
        /// </summary>
        private static string CellText(ICell cell)
        {
            if (cell == null)
            {
                return null;
            }
            CellType type = cell.CellType;
            if (type == CellType.Formula)
            {
                type = cell.CachedFormulaResultType;
            }
            switch (type)
            {
                case CellType.String:
                    string text = cell.StringCellValue;
                    return string.IsNullOrEmpty(text) ? null : text;
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        return DateUtil.GetJavaDate(cell.NumericCellValue).ToString(CultureInfo.CurrentCulture);
                    }
                    return cell.NumericCellValue.ToString("0.###############", CultureInfo.CurrentCulture);
                case CellType.Boolean:
                    return cell.BooleanCellValue ? "TRUE" : "FALSE";
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// 文本数据源：Data Source 为文件夹，表为其中的 CSV 文件（逗号分隔、双引号括起，首行为列名，值去掉两边空白，列都是字符串）
    /// </summary>
    internal sealed class TextStore : JetStore
    {
        private readonly string folder;
        private readonly bool hasHeader;

        public TextStore(string folder, bool hasHeader)
        {
            this.folder = folder ?? string.Empty;
            this.hasHeader = hasHeader;
            if (this.folder.Length > 0 && !Directory.Exists(this.folder))
            {
                throw new DirectoryNotFoundException("“" + this.folder + "”不是有效的路径。");
            }
        }

        /// <summary>
        /// The Jet text driver lists each text file in the folder as a table, with the dot written
        /// as #, as in data#csv. This stub throws instead of listing anything.
        /// </summary>
        public override List<string> GetTableNames()
        {
            //文本文件的表名无人读取
            throw new NotSupportedException("替身不列出文本文件夹中的表。");
        }

        public override DataTable Select(string tableName)
        {
            // The table name is used literally as a file name, so the data#csv spelling is not
            // recognised, and no schema.ini in the folder is read. The Jet text driver takes the
            // delimiter, header setting and column types from schema.ini. Here the delimiter is
            // always a comma and every column is a string.
            string file = Path.Combine(folder, tableName);
            if (!File.Exists(file))
            {
                throw TableNotFound(tableName, folder);
            }

            string content;
            // Decoding always starts from gb2312, and a byte-order mark takes over when the file
            // has one. The Jet text driver uses the machine's ANSI code page unless schema.ini
            // names a CharacterSet.
            using (StreamReader reader = new StreamReader(file, Encoding.GetEncoding("gb2312"), true))
            {
                content = reader.ReadToEnd();
            }
            List<List<string>> records = ParseCsv(content);

            DataTable table = new DataTable(tableName);
            int width = 0;
            foreach (List<string> record in records)
            {
                width = Math.Max(width, record.Count);
            }
            int first = 0;
            if (hasHeader && records.Count > 0)
            {
                for (int c = 0; c < width; c++)
                {
                    AddTextColumn(table, c < records[0].Count && records[0][c] != null ? records[0][c] : "F" + (c + 1));
                }
                first = 1;
            }
            else
            {
                for (int c = 0; c < Math.Max(width, 1); c++)
                {
                    AddTextColumn(table, "F" + (c + 1));
                }
            }

            for (int r = first; r < records.Count; r++)
            {
                DataRow dataRow = table.NewRow();
                for (int c = 0; c < records[r].Count; c++)
                {
                    dataRow[c] = records[r][c] == null ? (object)DBNull.Value : records[r][c];
                }
                table.Rows.Add(dataRow);
            }
            return table;
        }

        /// <summary>
        /// 拆分 CSV：字段以逗号分隔，可用双引号括起（其中 "" 为一个引号，可含换行），字段去掉两边的空格和制表符，空字段为 null，空行跳过
        /// </summary>
        private static List<List<string>> ParseCsv(string content)
        {
            List<List<string>> records = new List<List<string>>();
            List<string> record = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool inQuotes = false;
            int i = 0;
            while (i <= content.Length)
            {
                char ch = i < content.Length ? content[i] : '\n';
                if (inQuotes)
                {
                    if (i == content.Length)
                    {
                        //引号没有闭合：到文件末尾为止
                        inQuotes = false;
                        continue;
                    }
                    if (ch == '"')
                    {
                        if (i + 1 < content.Length && content[i + 1] == '"')
                        {
                            field.Append('"');
                            i += 2;
                            continue;
                        }
                        inQuotes = false;
                    }
                    else
                    {
                        field.Append(ch);
                    }
                    i++;
                    continue;
                }

                if (ch == '"' && field.ToString().Trim(' ', '\t').Length == 0 && !quoted)
                {
                    field.Length = 0;
                    quoted = true;
                    inQuotes = true;
                }
                else if (ch == ',')
                {
                    record.Add(EndField(field));
                    quoted = false;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    bool emptyLine = record.Count == 0 && !quoted && field.ToString().Trim(' ', '\t').Length == 0;
                    if (!emptyLine)
                    {
                        record.Add(EndField(field));
                        records.Add(record);
                        record = new List<string>();
                    }
                    field.Length = 0;
                    quoted = false;
                    if (ch == '\r' && i + 1 < content.Length && content[i + 1] == '\n')
                    {
                        i++;
                    }
                }
                else
                {
                    field.Append(ch);
                }
                i++;
            }
            return records;
        }

        private static string EndField(StringBuilder field)
        {
            string text = field.ToString().Trim(' ', '\t');
            field.Length = 0;
            return text.Length == 0 ? null : text;
        }
    }

    /// <summary>
    /// 替身 Access 数据库：一个文件，内容是含架构的 DataSet XML（不是真正的 Jet/ACE 格式）
    /// </summary>
    internal sealed class AccessStore : JetStore
    {
        private readonly string path;
        private readonly DataSet data;
        private bool changed;

        public AccessStore(string path)
        {
            this.path = path;
            data = Load(path);
        }

        /// <summary>
        /// 新建空数据库文件，已存在时抛出异常
        /// </summary>
        /// <param name="path">文件路径</param>
        public static void CreateFile(string path)
        {
            if (File.Exists(path))
            {
                throw new InvalidOperationException("数据库“" + path + "”已存在。");
            }
            Save(new DataSet("AccessDatabase"), path);
        }

        /// <summary>
        /// 向数据库文件加一张表并写回
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="table">表结构</param>
        public static void AddTable(string path, DataTable table)
        {
            DataSet dataSet = Load(path);
            if (FindTable(dataSet, table.TableName) != null)
            {
                throw new InvalidOperationException("表“" + table.TableName + "”已存在。");
            }
            dataSet.Tables.Add(table);
            Save(dataSet, path);
        }

        /// <summary>
        /// 读数据库文件
        /// </summary>
        public static DataSet Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("找不到文件“" + path + "”。", path);
            }
            DataSet dataSet = new DataSet();
            try
            {
                dataSet.ReadXml(path, XmlReadMode.ReadSchema);
            }
            catch (XmlException ex)
            {
                throw new InvalidOperationException("“" + path + "”不是替身的 Access 数据库文件（真正的 Access 文件不能读）。", ex);
            }
            return dataSet;
        }

        private static void Save(DataSet dataSet, string path)
        {
            dataSet.WriteXml(path, XmlWriteMode.WriteSchema);
        }

        private static DataTable FindTable(DataSet dataSet, string tableName)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                if (string.Equals(table.TableName, tableName, StringComparison.OrdinalIgnoreCase))
                {
                    return table;
                }
            }
            return null;
        }

        public override List<string> GetTableNames()
        {
            List<string> names = new List<string>();
            foreach (DataTable table in data.Tables)
            {
                names.Add(table.TableName);
            }
            return names;
        }

        public override DataTable Select(string tableName)
        {
            DataTable table = FindTable(data, tableName);
            if (table == null)
            {
                throw TableNotFound(tableName, path);
            }
            return table.Copy();
        }

        public override void Insert(string tableName, IList<string> columns, IList<object> values)
        {
            DataTable table = FindTable(data, tableName);
            if (table == null)
            {
                throw TableNotFound(tableName, path);
            }
            DataRow row = table.NewRow();
            for (int i = 0; i < columns.Count; i++)
            {
                DataColumn column = table.Columns[columns[i]];
                if (column == null)
                {
                    throw new InvalidOperationException("表“" + tableName + "”中没有列“" + columns[i] + "”。");
                }
                row[column] = ToColumnValue(values[i], column.DataType);
            }
            table.Rows.Add(row);
            changed = true;
        }

        public override void Close()
        {
            if (changed)
            {
                Save(data, path);
                changed = false;
            }
        }

        /// <summary>
        /// 把参数值转成列的类型：空值为 DBNull，文本按列类型解析（整数可带小数，四舍五入）
        /// </summary>
        private static object ToColumnValue(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            string text = value as string;
            if (text == null)
            {
                return type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            if (text.Length == 0)
            {
                return DBNull.Value;
            }
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.CurrentCulture);
            }
            if (type == typeof(byte[]))
            {
                return Encoding.Unicode.GetBytes(text);
            }
            if (type == typeof(int) || type == typeof(short) || type == typeof(long) || type == typeof(byte))
            {
                decimal number = decimal.Parse(text, NumberStyles.Any, CultureInfo.CurrentCulture);
                return Convert.ChangeType(number, type, CultureInfo.CurrentCulture);
            }
            return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// 替身认得的 SQL 语句：Select * From [表] 与 insert into [表]([列],…) values(?,…)
    /// </summary>
    internal sealed class JetStatement
    {
        private static readonly Regex SelectRegex = new Regex(
            @"^\s*select\s+\*\s+from\s+(?:\[(?<t>(?:[^\]]|\]\])*)\]|(?<t>[^\s\[\];]+))\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex InsertRegex = new Regex(
            @"^\s*insert\s+into\s+(?:\[(?<t>(?:[^\]]|\]\])*)\]|(?<t>[^\s\[\]\(;]+))\s*\((?<c>.*)\)\s*values\s*\((?<v>[^\)]*)\)\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// 是否为查询（否则为插入）
        /// </summary>
        public bool IsSelect { get; private set; }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// 插入的列名
        /// </summary>
        public List<string> Columns { get; private set; }

        /// <summary>
        /// 解析语句，不认得的语句抛出 NotSupportedException
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>解析结果</returns>
        public static JetStatement Parse(string sql)
        {
            sql = sql ?? string.Empty;
            JetStatement statement = new JetStatement();
            Match match = SelectRegex.Match(sql);
            if (match.Success)
            {
                statement.IsSelect = true;
                statement.TableName = match.Groups["t"].Value.Replace("]]", "]");
                return statement;
            }

            match = InsertRegex.Match(sql);
            if (match.Success)
            {
                statement.TableName = match.Groups["t"].Value.Replace("]]", "]");
                statement.Columns = SplitColumns(match.Groups["c"].Value);
                string[] values = match.Groups["v"].Value.Split(',');
                foreach (string value in values)
                {
                    // Jet SQL also accepts literal values in the VALUES list. Here each item must
                    // be a lone ? placeholder, so values(?, 5) is refused.
                    if (value.Trim() != "?")
                    {
                        throw new NotSupportedException("替身的 insert 只支持 ? 参数：" + sql);
                    }
                }
                if (values.Length != statement.Columns.Count)
                {
                    throw new InvalidOperationException("insert 语句的列数与值的个数不同：" + sql);
                }
                return statement;
            }
            throw new NotSupportedException("替身不支持此语句：" + sql);
        }

        /// <summary>
        /// 拆分列表 [a],[b],c：方括号中的 ]] 为一个 ]
        /// </summary>
        private static List<string> SplitColumns(string text)
        {
            List<string> columns = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                while (i < text.Length && char.IsWhiteSpace(text[i]))
                {
                    i++;
                }
                StringBuilder name = new StringBuilder();
                if (i < text.Length && text[i] == '[')
                {
                    i++;
                    while (i < text.Length)
                    {
                        if (text[i] == ']')
                        {
                            if (i + 1 < text.Length && text[i + 1] == ']')
                            {
                                name.Append(']');
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        name.Append(text[i]);
                        i++;
                    }
                    while (i < text.Length && text[i] != ',')
                    {
                        i++;
                    }
                }
                else
                {
                    while (i < text.Length && text[i] != ',')
                    {
                        name.Append(text[i]);
                        i++;
                    }
                }
                columns.Add(name.ToString().Trim());
                i++;
            }
            return columns;
        }
    }
}
