// ADOX / ADODB（Microsoft ADO Ext. 与 ADO 的 COM 互操作）的替身。
// 编进 DataImpExp 程序集，因为这里没有 ADOX/ADODB，Mono 的 OleDb 也一用就抛 NotImplementedException。
// 服务：Catalog.Create 新建替身 Access 数据库文件，Tables.Append 把表（列按 DataTypeEnum 定类型）写进这个文件，
// 文件格式见 JetStore.cs（含架构的 DataSet XML）；真正的 Access 文件不能读，也不会写出。
// 这些是普通的托管对象，不是 COM 对象：Marshal.ReleaseComObject 会对它们抛 ArgumentException。
using System;
using System.Collections.Generic;
using System.Data;
using DataImpExp.JetStandIn;

namespace ADOX
{
    /// <summary>
    /// 列的数据类型（只有 DataImpExp 用到的，值同 ADOX）
    /// </summary>
    internal enum DataTypeEnum
    {
        adSmallInt = 2,
        adInteger = 3,
        adDouble = 5,
        adDate = 7,
        adVarWChar = 202,
        adLongVarWChar = 203,
        adLongVarBinary = 205
    }

    /// <summary>
    /// 目录（数据库）
    /// </summary>
    internal class Catalog
    {
        public Catalog()
        {
            Tables = new Tables(this);
        }

        /// <summary>
        /// 当前连接：ADODB.Connection 或连接串
        /// </summary>
        public object ActiveConnection { get; set; }

        /// <summary>
        /// 表集合
        /// </summary>
        public Tables Tables { get; private set; }

        /// <summary>
        /// 按连接串的 Data Source 新建空的替身数据库文件（已存在时抛出异常），并以它为当前连接
        /// </summary>
        /// <param name="ConnectionString">连接串</param>
        /// <returns>打开的连接</returns>
        public object Create(string ConnectionString)
        {
            JetConnectionInfo info = JetConnectionInfo.Parse(ConnectionString);
            AccessStore.CreateFile(info.DataSource);
            ADODB.Connection connection = new ADODB.ConnectionClass();
            connection.Open(ConnectionString, null, null, -1);
            ActiveConnection = connection;
            return connection;
        }

        /// <summary>
        /// 当前连接指向的数据库文件
        /// </summary>
        internal string DatabasePath
        {
            get
            {
                ADODB.Connection connection = ActiveConnection as ADODB.Connection;
                string connectionString = connection != null ? connection.ConnectionString : ActiveConnection as string;
                if (string.IsNullOrEmpty(connectionString))
                {
                    throw new InvalidOperationException("目录没有连接到数据库（ActiveConnection 未设置）。");
                }
                return JetConnectionInfo.Parse(connectionString).DataSource;
            }
        }
    }

    /// <summary>
    /// 目录（new ADOX.CatalogClass()）
    /// </summary>
    internal class CatalogClass : Catalog
    {
    }

    /// <summary>
    /// 目录中的表集合
    /// </summary>
    internal sealed class Tables
    {
        private readonly Catalog catalog;

        internal Tables(Catalog catalog)
        {
            this.catalog = catalog;
        }

        /// <summary>
        /// 把表（及其列）写进目录的数据库文件
        /// </summary>
        /// <param name="Item">ADOX.Table</param>
        public void Append(object Item)
        {
            Table table = Item as Table;
            if (table == null || string.IsNullOrEmpty(table.Name))
            {
                throw new ArgumentException("Tables.Append 需要一个有名称的 ADOX.Table。");
            }
            DataTable dataTable = new DataTable(table.Name);
            foreach (Column column in table.Columns.Items)
            {
                DataColumn dataColumn = new DataColumn(column.Name, ToClrType(column.Type));
                if (dataColumn.DataType == typeof(DateTime))
                {
                    dataColumn.DateTimeMode = DataSetDateTime.Unspecified;
                }
                //Jet 的文本字段最多 255 个字符，更长的文本要用备注字段（adLongVarWChar）
                if (column.Type == DataTypeEnum.adVarWChar)
                {
                    dataColumn.MaxLength = 255;
                }
                dataTable.Columns.Add(dataColumn);
            }
            AccessStore.AddTable(catalog.DatabasePath, dataTable);
        }

        /// <summary>
        /// 数据类型对应的 .NET 类型
        /// </summary>
        private static Type ToClrType(DataTypeEnum type)
        {
            switch (type)
            {
                case DataTypeEnum.adInteger:
                    return typeof(int);
                case DataTypeEnum.adSmallInt:
                    return typeof(short);
                case DataTypeEnum.adDouble:
                    return typeof(double);
                case DataTypeEnum.adDate:
                    return typeof(DateTime);
                case DataTypeEnum.adLongVarBinary:
                    return typeof(byte[]);
                default:
                    return typeof(string);
            }
        }
    }

    /// <summary>
    /// 表
    /// </summary>
    internal class Table
    {
        public Table()
        {
            Columns = new Columns();
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 所属目录
        /// </summary>
        public Catalog ParentCatalog { get; set; }

        /// <summary>
        /// 列集合
        /// </summary>
        public Columns Columns { get; private set; }
    }

    /// <summary>
    /// 表（new ADOX.TableClass()）
    /// </summary>
    internal class TableClass : Table
    {
    }

    /// <summary>
    /// 表的列集合
    /// </summary>
    internal sealed class Columns
    {
        private readonly List<Column> items = new List<Column>();

        /// <summary>
        /// 按加入顺序排列的列
        /// </summary>
        internal List<Column> Items
        {
            get { return items; }
        }

        /// <summary>
        /// 加一列：Item 为 ADOX.Column 时用列自身的名称和类型（同 ADOX），为列名时按 Type 新建
        /// </summary>
        /// <param name="Item">ADOX.Column 或列名</param>
        /// <param name="Type">数据类型</param>
        /// <param name="DefinedSize">长度（替身不记，文本字段按 Jet 的上限 255）</param>
        public void Append(object Item, DataTypeEnum Type = DataTypeEnum.adVarWChar, int DefinedSize = 0)
        {
            Column column = Item as Column;
            if (column == null)
            {
                column = new Column();
                column.Name = Item as string;
                column.Type = Type;
            }
            if (string.IsNullOrEmpty(column.Name))
            {
                throw new ArgumentException("Columns.Append 需要一个有名称的列。");
            }
            items.Add(column);
        }
    }

    /// <summary>
    /// 列
    /// </summary>
    internal class Column
    {
        public Column()
        {
            Type = DataTypeEnum.adVarWChar;
            Properties = new Properties();
        }

        /// <summary>
        /// 列名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public DataTypeEnum Type { get; set; }

        /// <summary>
        /// 所属目录
        /// </summary>
        public Catalog ParentCatalog { get; set; }

        /// <summary>
        /// 提供程序属性（替身只记下，不起作用）
        /// </summary>
        public Properties Properties { get; private set; }
    }

    /// <summary>
    /// 属性集合
    /// </summary>
    internal sealed class Properties
    {
        private readonly Dictionary<string, Property> items = new Dictionary<string, Property>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 按名称取属性（没有时新建）
        /// </summary>
        /// <param name="Item">属性名</param>
        public Property this[object Item]
        {
            get
            {
                string name = Convert.ToString(Item);
                Property property;
                if (!items.TryGetValue(name, out property))
                {
                    property = new Property();
                    property.Name = name;
                    items.Add(name, property);
                }
                return property;
            }
        }
    }

    /// <summary>
    /// 属性
    /// </summary>
    internal sealed class Property
    {
        /// <summary>
        /// 属性名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 属性值
        /// </summary>
        public object Value { get; set; }
    }
}

namespace ADODB
{
    /// <summary>
    /// ADO 连接：只记下连接串（打开时检查数据库文件存在）
    /// </summary>
    internal class Connection
    {
        /// <summary>
        /// 连接串
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// 打开连接
        /// </summary>
        /// <param name="ConnectionString">连接串</param>
        /// <param name="UserID">用户名（忽略）</param>
        /// <param name="Password">密码（忽略）</param>
        /// <param name="Options">选项（忽略）</param>
        public void Open(string ConnectionString, object UserID, object Password, int Options)
        {
            JetConnectionInfo info = JetConnectionInfo.Parse(ConnectionString);
            if (!System.IO.File.Exists(info.DataSource))
            {
                throw new System.IO.FileNotFoundException("找不到文件“" + info.DataSource + "”。", info.DataSource);
            }
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
        }
    }

    /// <summary>
    /// ADO 连接（new ADODB.ConnectionClass()）
    /// </summary>
    internal class ConnectionClass : Connection
    {
    }
}
