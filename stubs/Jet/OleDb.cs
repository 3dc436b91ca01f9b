// System.Data.OleDb 的替身（Jet 4.0 / ACE 12.0 OLE DB 提供程序）。
// 编进 DataImpExp 程序集（源码中声明的类型优先于 System.Data 中的同名类型，警告 CS0436），
// 因为 Mono 的 System.Data.OleDb 一用就抛 NotImplementedException（连终结器也抛，会结束进程），Jet/ACE 提供程序也不存在。
// 服务：用 NPOI 读 Excel（.xls/.xlsx）、读文本文件夹中的 CSV、读写替身自己的 Access 数据库文件（见 JetStore.cs）；
// 语句只有 Select * From [表] 与 insert into [表]([列],…) values(?,…)。真正的 Access 文件不能读。
// 只有 DataImpExp 调用的成员；都不带终结器。
using System.Collections.Generic;
using DataImpExp.JetStandIn;

namespace System.Data.OleDb
{
    /// <summary>
    /// 架构行集的标识
    /// </summary>
    internal static class OleDbSchemaGuid
    {
        /// <summary>
        /// 表
        /// </summary>
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    /// <summary>
    /// OLE DB 连接（替身）
    /// </summary>
    internal sealed class OleDbConnection : IDisposable
    {
        private JetStore store;

        /// <summary>
        /// 创建连接
        /// </summary>
        /// <param name="connectionString">连接串</param>
        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// 连接串
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// 打开的数据源，未打开时抛出异常
        /// </summary>
        internal JetStore Store
        {
            get
            {
                if (store == null)
                {
                    throw new InvalidOperationException("连接未打开。");
                }
                return store;
            }
        }

        /// <summary>
        /// 是否已打开
        /// </summary>
        internal bool IsOpen
        {
            get { return store != null; }
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            if (store != null)
            {
                throw new InvalidOperationException("连接已打开。");
            }
            store = JetStore.Open(ConnectionString);
        }

        /// <summary>
        /// 关闭连接（替身 Access 数据库有改动时写回文件）
        /// </summary>
        public void Close()
        {
            if (store == null)
            {
                return;
            }
            JetStore opened = store;
            store = null;
            opened.Close();
        }

        /// <summary>
        /// 释放（即关闭）
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// 取得架构信息：只有 OleDbSchemaGuid.Tables，列 TABLE_CATALOG、TABLE_SCHEMA、TABLE_NAME、TABLE_TYPE
        /// </summary>
        /// <param name="schema">架构行集</param>
        /// <param name="restrictions">限制：[3] 表类型</param>
        /// <returns>架构表</returns>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            // Only the Tables rowset is answered in this stub; any other GUID throws
            // NotSupportedException, whereas the real OleDbConnection also serves rowsets such as
            // Columns.
            if (schema != OleDbSchemaGuid.Tables)
            {
                throw new NotSupportedException("替身只提供 OleDbSchemaGuid.Tables。");
            }
            // The real Tables rowset also has TABLE_GUID, DESCRIPTION, TABLE_PROPID, DATE_CREATED
            // and DATE_MODIFIED columns, which this stub leaves out.
            DataTable table = new DataTable("Tables");
            table.Columns.Add("TABLE_CATALOG", typeof(string));
            table.Columns.Add("TABLE_SCHEMA", typeof(string));
            table.Columns.Add("TABLE_NAME", typeof(string));
            table.Columns.Add("TABLE_TYPE", typeof(string));

            // Only the table-type restriction at index 3 is applied; unlike the real provider,
            // this stub ignores the catalog, schema and table-name restrictions at indexes 0 to 2.
            string typeRestriction = GetRestriction(restrictions, 3);
            foreach (string name in Store.GetTableNames())
            {
                //用户表的类型都是 TABLE
                if (typeRestriction != null && !string.Equals(typeRestriction, "TABLE", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                table.Rows.Add(DBNull.Value, DBNull.Value, name, "TABLE");
            }
            return table;
        }

        private static string GetRestriction(object[] restrictions, int index)
        {
            if (restrictions == null || restrictions.Length <= index || restrictions[index] == null || restrictions[index] is DBNull)
            {
                return null;
            }
            return restrictions[index].ToString();
        }
    }

    /// <summary>
    /// OLE DB 命令（替身）
    /// </summary>
    internal sealed class OleDbCommand
    {
        /// <summary>
        /// 创建命令
        /// </summary>
        /// <param name="cmdText">语句</param>
        /// <param name="connection">连接</param>
        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
            Parameters = new OleDbParameterCollection();
        }

        /// <summary>
        /// 语句
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// 连接
        /// </summary>
        public OleDbConnection Connection { get; set; }

        /// <summary>
        /// 参数（按位置对应语句中的 ?）
        /// </summary>
        public OleDbParameterCollection Parameters { get; private set; }

        /// <summary>
        /// 执行 insert 语句
        /// </summary>
        /// <returns>影响的行数</returns>
        public int ExecuteNonQuery()
        {
            JetStore store = GetConnection().Store;
            JetStatement statement = JetStatement.Parse(CommandText);
            // A select statement throws NotSupportedException here, while the real ExecuteNonQuery
            // runs it and returns -1.
            if (statement.IsSelect)
            {
                throw new NotSupportedException("ExecuteNonQuery 不执行查询：" + CommandText);
            }
            if (Parameters.Items.Count != statement.Columns.Count)
            {
                throw new InvalidOperationException("参数个数（" + Parameters.Items.Count + "）与语句中的 ? 个数（" + statement.Columns.Count + "）不同。");
            }
            List<object> values = new List<object>();
            foreach (OleDbParameter parameter in Parameters.Items)
            {
                values.Add(parameter.Value);
            }
            store.Insert(statement.TableName, statement.Columns, values);
            // This stub always returns 1 for an insert, whereas the real command returns the
            // number of rows the provider reports as affected.
            return 1;
        }

        /// <summary>
        /// 执行查询语句，返回整张表
        /// </summary>
        internal DataTable ExecuteSelect()
        {
            JetStore store = GetConnection().Store;
            JetStatement statement = JetStatement.Parse(CommandText);
            if (!statement.IsSelect)
            {
                throw new NotSupportedException("不是查询语句：" + CommandText);
            }
            return store.Select(statement.TableName);
        }

        internal OleDbConnection GetConnection()
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("命令没有连接。");
            }
            return Connection;
        }
    }

    /// <summary>
    /// OLE DB 参数（替身）
    /// </summary>
    internal sealed class OleDbParameter
    {
        /// <summary>
        /// 参数名（替身按位置使用参数，不看名称）
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// OLE DB 参数集合（替身）
    /// </summary>
    internal sealed class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        /// <summary>
        /// 按加入顺序排列的参数
        /// </summary>
        internal List<OleDbParameter> Items
        {
            get { return items; }
        }

        /// <summary>
        /// 清空参数
        /// </summary>
        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// 加一个参数
        /// </summary>
        /// <param name="parameterName">参数名</param>
        /// <param name="value">值</param>
        /// <returns>参数</returns>
        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter parameter = new OleDbParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = value;
            items.Add(parameter);
            return parameter;
        }
    }

    /// <summary>
    /// OLE DB 数据适配器（替身）：只填充
    /// </summary>
    internal sealed class OleDbDataAdapter
    {
        /// <summary>
        /// 查询命令
        /// </summary>
        public OleDbCommand SelectCommand { get; set; }

        /// <summary>
        /// 把查询结果填进数据集中名为 srcTable 的表（没有则新建）
        /// </summary>
        /// <param name="dataSet">数据集</param>
        /// <param name="srcTable">表名</param>
        /// <returns>填入的行数</returns>
        public int Fill(DataSet dataSet, string srcTable)
        {
            if (srcTable == null)
            {
                throw new ArgumentNullException("srcTable");
            }
            DataTable result = Query();
            if (dataSet.Tables.Contains(srcTable))
            {
                return Append(dataSet.Tables[srcTable], result);
            }
            result.TableName = srcTable;
            dataSet.Tables.Add(result);
            return result.Rows.Count;
        }

        /// <summary>
        /// 把查询结果填进表
        /// </summary>
        /// <param name="dataTable">表</param>
        /// <returns>填入的行数</returns>
        public int Fill(DataTable dataTable)
        {
            return Append(dataTable, Query());
        }

        /// <summary>
        /// 执行查询：连接未打开时先打开，查完再关闭
        /// </summary>
        private DataTable Query()
        {
            if (SelectCommand == null)
            {
                throw new InvalidOperationException("没有设置 SelectCommand。");
            }
            OleDbConnection connection = SelectCommand.GetConnection();
            bool opened = false;
            if (!connection.IsOpen)
            {
                connection.Open();
                opened = true;
            }
            try
            {
                return SelectCommand.ExecuteSelect();
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// 按列名把结果的行加进已有的表（缺的列先加上）
        /// </summary>
        private static int Append(DataTable target, DataTable result)
        {
            foreach (DataColumn column in result.Columns)
            {
                if (!target.Columns.Contains(column.ColumnName))
                {
                    target.Columns.Add(column.ColumnName, column.DataType);
                }
            }
            foreach (DataRow row in result.Rows)
            {
                DataRow newRow = target.NewRow();
                foreach (DataColumn column in result.Columns)
                {
                    newRow[column.ColumnName] = row[column];
                }
                target.Rows.Add(newRow);
            }
            return result.Rows.Count;
        }
    }
}
