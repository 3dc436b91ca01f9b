/*
 * Shared helpers for the provider tests. They build a small typed sample table, give each test its
 * own temp file, run an import and wait for the completion event, and drive modal dialogs with a
 * UI timer. Reflection helpers reach non-public members of forms, and NPOI helpers read back the
 * workbooks that were written. Import and Drive both pump or wait on the Windows Forms message
 * loop, so they must run on the thread that owns it.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using Xunit;

// 窗体与后台线程共用一个界面线程，测试不并行
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DataImpExp.Tests
{
    /// <summary>
    /// 测试公用：示例数据、临时文件、等待导入完成、操作对话框
    /// </summary>
    static class TestSupport
    {
        /// <summary>
        /// 宿主程序的数据表：中文标题的字符串、整数、小数、日期列
        /// </summary>
        public static DataTable CreateTable(string name = "Device")
        {
            DataTable table = new DataTable(name);
            table.Columns.Add("Name", typeof(string)).Caption = "设备名称";
            table.Columns.Add("Count", typeof(int)).Caption = "数量";
            table.Columns.Add("Price", typeof(double)).Caption = "单价";
            table.Columns.Add("BuyDate", typeof(DateTime)).Caption = "购置日期";
            table.Rows.Add("车床", 3, 12500.5, new DateTime(2024, 3, 1));
            table.Rows.Add("铣床", 1, 8800.0, new DateTime(2023, 11, 15));
            table.Rows.Add("钻床", 5, 2300.75, new DateTime(2025, 6, 30));
            return table;
        }

        public static DataImpExpProvider Provider()
        {
            // Each call returns a new provider, so the handlers that Import attaches never pile up
            // from one test to the next.
            return new DataImpExpProvider { showResult = false };
        }

        /// <summary>
        /// 新的临时目录中的文件
        /// </summary>
        public static string TempFile(string name)
        {
            // A GUID-named subfolder for each call keeps file names from clashing between tests;
            // the folder is left in place afterwards.
            string dir = Path.Combine(Path.GetTempPath(), "DataImpExpTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// 直接导入，等待完成事件；返回事件发生时目标表的行数
        /// </summary>
        public static int Import(DataImpExpProvider provider, string fileName, DataTable target)
        {
            // A value of -1 means the event has not fired yet. A table with zero rows at
            // completion still gives 0 and ends the wait.
            int rowsAtEvent = -1;
            provider.OnImportExportComplete += delegate { rowsAtEvent = target.Rows.Count; };
            provider.DataImp(fileName, target);
            Stopwatch watch = Stopwatch.StartNew();
            // Application.DoEvents runs queued messages so that a completion raised through the UI
            // thread can reach the handler. After 60 seconds the assertion fails the test.
            while (rowsAtEvent < 0)
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "导入未完成");
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return rowsAtEvent;
        }

        /// <summary>
        /// 显示对话框（show），窗体出现后执行 action；action 中的异常在 show 返回后抛出
        /// </summary>
        public static void Drive<T>(Action show, Action<T> action) where T : Form
        {
            Exception error = null;
            // A Forms timer ticks on the UI thread, so it keeps firing inside the modal loop
            // started by show(). Every 100 ms it looks for the first visible form of type T.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                {
                    return;
                }
                // Stopping the timer before calling action means action runs only once, even if it
                // takes longer than one tick.
                timer.Stop();
                try
                {
                    action(form);
                }
                catch (Exception ex)
                {
                    error = ex;
                    // Closing the form ends the modal show() call, so the saved exception can be
                    // rethrown after it.
                    form.Close();
                }
            };
            timer.Start();
            show();
            timer.Dispose();
            if (error != null)
            {
                throw new Exception("对话框操作失败", error);
            }
        }

        /// <summary>
        /// 窗体的私有控件
        /// </summary>
        public static T Field<T>(object form, string name)
        {
            // A missing field gives a NullReferenceException, and a field of another type gives an
            // InvalidCastException.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        public static void Call(object form, string method)
        {
            // Only non-public, parameterless instance methods are found. An exception thrown
            // inside the method arrives wrapped in a TargetInvocationException.
            form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        }

        /// <summary>
        /// 两表的行与值相同
        /// </summary>
        public static void AssertSameRows(DataTable expected, DataTable actual)
        {
            Assert.Equal(expected.Rows.Count, actual.Rows.Count);
            for (int i = 0; i < expected.Rows.Count; i++)
            {
                // ItemArray is compared by position, so column order must match. The value types
                // must match too: an int 3 is not equal to a double 3.0.
                Assert.Equal(expected.Rows[i].ItemArray, actual.Rows[i].ItemArray);
            }
        }

        /// <summary>
        /// 用 NPOI 读取工作表的单元格文字
        /// </summary>
        public static string Cell(ISheet sheet, int row, int col)
        {
            IRow r = sheet.GetRow(row);
            // A missing row or cell gives null, not an empty string.
            ICell c = r == null ? null : r.GetCell(col);
            return c == null ? null : c.ToString();
        }

        /// <summary>
        /// 当天的导入导出日志（每次导入导出开始时清空）
        /// </summary>
        public static string ReadLog()
        {
            // The path uses today's date, so a run that crosses midnight reads a different file.
            return File.ReadAllText(Application.StartupPath + "\\TempDir\\DataImpExplog\\" + DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        public static IWorkbook ReadWorkbook(string fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                return WorkbookFactory.Create(fs);
            }
        }
    }
}
