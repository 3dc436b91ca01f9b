/*
 * Command-line example that builds a fixed three-row device table and hands it to
 * DataImpExpProvider to export or import it. The first argument picks the mode: a file path for
 * export and import, or the provider's own dialogs. The export modes print the provider's log
 * text, and the import modes print the filled table through PrintTable. The import target is
 * always an empty copy of the sample table's schema, so every imported column must fit its types.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DataImpExp;

namespace DataImpExp.Example
{
    /// <summary>
    /// 示例：宿主程序调用 DataImpExpProvider 导入导出
    /// 用法：Example export 文件 | import 文件 | export-dialog | import-dialog
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // With no arguments, or with export or import given no file argument, usage is printed
            // and exit code 1 is returned. The dialog modes need only the first argument, and any
            // extra arguments are ignored.
            if (args.Length == 0 || ((args[0] == "export" || args[0] == "import") && args.Length < 2))
            {
                Console.WriteLine("用法：Example export 文件 | import 文件 | export-dialog | import-dialog");
                return 1;
            }
            DataImpExpProvider provider = new DataImpExpProvider();
            //命令行运行时不弹出结果窗口
            provider.showResult = false;
            DataTable table = CreateTable();
            switch (args[0])
            {
                case "export":
                    provider.DataExp(args[1], table);
                    Console.WriteLine(provider.ImpExpLogResult);
                    break;
                case "import":
                    // Clone copies the columns, types and captions but no rows, so the import
                    // starts from an empty table with the sample schema.
                    DataTable imported = table.Clone();
                    bool completed = false;
                    provider.OnImportExportComplete += delegate { completed = true; };
                    provider.DataImp(args[1], imported);
                    // The loop only ends once OnImportExportComplete has set completed. DoEvents
                    // keeps Windows messages pumping on this STA thread while waiting, and Sleep
                    // keeps the wait from spinning at full speed.
                    while (!completed)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(10);
                    }
                    PrintTable(imported);
                    break;
                case "export-dialog":
                    provider.DataExp(table);
                    Console.WriteLine(provider.ImpExpLogResult);
                    PrintTable(table);
                    break;
                case "import-dialog":
                    DataTable dialogTable = table.Clone();
                    // Unlike the file import, no completion wait is made here, so the table is
                    // printed as soon as DataImp returns.
                    provider.DataImp(dialogTable);
                    PrintTable(dialogTable);
                    break;
                default:
                    // Any other first argument gives exit code 1 without calling the provider.
                    Console.WriteLine("未知命令：" + args[0]);
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// 构造示例数据表
        /// </summary>
        static DataTable CreateTable()
        {
            // The Chinese captions, not the English column names, are the header text that
            // PrintTable prints.
            DataTable table = new DataTable("Device");
            table.Columns.Add("Name", typeof(string)).Caption = "设备名称";
            table.Columns.Add("Count", typeof(int)).Caption = "数量";
            table.Columns.Add("Price", typeof(double)).Caption = "单价";
            table.Columns.Add("BuyDate", typeof(DateTime)).Caption = "购置日期";
            table.Rows.Add("车床", 3, 12500.5, new DateTime(2024, 3, 1));
            table.Rows.Add("铣床", 1, 8800.0, new DateTime(2023, 11, 15));
            table.Rows.Add("钻床", 5, 2300.75, new DateTime(2025, 6, 30));
            return table;
        }

        /// <summary>
        /// 输出数据表
        /// </summary>
        static void PrintTable(DataTable table)
        {
            foreach (DataColumn dc in table.Columns)
            {
                Console.Write(dc.Caption + "\t");
            }
            Console.WriteLine();
            foreach (DataRow dr in table.Rows)
            {
                foreach (DataColumn dc in table.Columns)
                {
                    // The row indexer returns object, and string concatenation prints a DBNull
                    // cell as empty text.
                    Console.Write(dr[dc] + "\t");
                }
                Console.WriteLine();
            }
            Console.WriteLine("共 " + table.Rows.Count + " 行");
        }
    }
}
