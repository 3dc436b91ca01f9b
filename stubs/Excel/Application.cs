// Excel 自动化（Microsoft.Office.Interop.Excel）的替身。
// Excel 是宿主程序，本机既装不了 Excel，也拿不到它的互操作程序集，所以这里给出一个普通的替身，
// 让 ExcelData 和 OledbFile 的导出代码原样编译、运行。工作簿、工作表和单元格都放在内存里，
// 打开（Workbooks.Open）和另存（Workbook.SaveAs）时的文件读写交给 NPOI：.xls 用 HSSF，.xlsx 用 XSSF。
// 只提供 ExcelData 与 OledbFile 调用到的类型和成员；字体、边框、对齐、数字格式、换行等格式成员只保存所设的值
// （列宽会写进文件）。这些对象不是 COM 对象，调用方须先用 Marshal.IsComObject 判断再 ReleaseComObject。
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    #region 枚举
    /// <summary>
    /// 文件格式
    /// </summary>
    public enum XlFileFormat
    {
        /// <summary>
        /// Excel 97-2003 工作簿（.xls）
        /// </summary>
        xlWorkbookNormal = -4143,

        /// <summary>
        /// Excel 2007 以后的工作簿（.xlsx）
        /// </summary>
        xlOpenXMLWorkbook = 51
    }

    /// <summary>
    /// 另存时的访问方式
    /// </summary>
    public enum XlSaveAsAccessMode
    {
        /// <summary>
        /// 不改变访问方式
        /// </summary>
        xlNoChange = 1
    }

    /// <summary>
    /// 边框位置
    /// </summary>
    public enum XlBordersIndex
    {
        xlEdgeLeft = 7,
        xlEdgeTop = 8,
        xlEdgeBottom = 9,
        xlEdgeRight = 10
    }

    /// <summary>
    /// 边框线型
    /// </summary>
    public enum XlLineStyle
    {
        xlContinuous = 1
    }

    /// <summary>
    /// 水平对齐
    /// </summary>
    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
        xlHAlignLeft = -4131
    }

    /// <summary>
    /// 垂直对齐
    /// </summary>
    public enum XlVAlign
    {
        xlVAlignCenter = -4108
    }
    #endregion

    #region Application
    /// <summary>
    /// Application 的基类：类不能声明与自身同名的成员，excel.Application 由这里继承
    /// </summary>
    public abstract class _Application
    {
        /// <summary>
        /// 应用程序本身
        /// </summary>
        public Application Application
        {
            get { return (Application)this; }
        }
    }

    /// <summary>
    /// Excel 应用程序（替身，不启动任何进程）
    /// </summary>
    public class Application : _Application
    {
        private readonly Workbooks workbooks;

        public Application()
        {
            workbooks = new Workbooks(this);
            DisplayAlerts = true;
            DefaultSaveFormat = XlFileFormat.xlOpenXMLWorkbook;
        }

        /// <summary>
        /// 打开的工作簿
        /// </summary>
        public Workbooks Workbooks
        {
            get { return workbooks; }
        }

        /// <summary>
        /// 最后打开或新建的工作簿
        /// </summary>
        public Workbook ActiveWorkbook { get; internal set; }

        /// <summary>
        /// 是否显示提示（替身不显示任何提示，只保存所设的值）
        /// </summary>
        public bool DisplayAlerts { get; set; }

        /// <summary>
        /// 默认保存格式（.xlsx）
        /// </summary>
        public XlFileFormat DefaultSaveFormat { get; set; }

        /// <summary>
        /// 退出：关闭所有工作簿（不保存）
        /// </summary>
        public void Quit()
        {
            // DisplayAlerts is ignored here, so unsaved workbooks are dropped without a prompt,
            // whereas Excel asks about them while DisplayAlerts is true.
            workbooks.CloseAll();
        }

        /// <summary>
        /// 生成 Excel 式的错误（HRESULT 0x800A03EC）
        /// </summary>
        internal static COMException Error(string message)
        {
            return new COMException(message, unchecked((int)0x800A03EC));
        }

        /// <summary>
        /// 参数是否省略（null 或 Type.Missing）
        /// </summary>
        internal static bool IsMissing(object value)
        {
            return value == null || value is System.Reflection.Missing;
        }
    }
    #endregion

    #region Workbooks
    /// <summary>
    /// 工作簿集合
    /// </summary>
    public class Workbooks
    {
        private readonly Application application;
        private readonly List<Workbook> items = new List<Workbook>();

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// 打开已有的 .xls/.xlsx 文件（除文件名外的参数都不使用）
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            // Each call makes a new in-memory copy, so opening one path twice gives two separate
            // workbooks; Excel does not hold the same file open twice.
            Workbook book = new Workbook(this);
            book.Load(Path.GetFullPath(Filename));
            return Register(book);
        }

        /// <summary>
        /// 新建工作簿，含一张名为 Sheet1 的工作表（不使用模板参数）
        /// </summary>
        public Workbook Add(object Template)
        {
            Workbook book = new Workbook(this);
            // There is always exactly one sheet here, unlike Excel, which creates as many sheets
            // as Application.SheetsInNewWorkbook says.
            book.Sheets.Items.Add(new Worksheet(book, "Sheet1"));
            return Register(book);
        }

        private Workbook Register(Workbook book)
        {
            items.Add(book);
            application.ActiveWorkbook = book;
            return book;
        }

        /// <summary>
        /// 从集合中移除工作簿
        /// </summary>
        internal void Remove(Workbook book)
        {
            items.Remove(book);
            if (application.ActiveWorkbook == book)
            {
                application.ActiveWorkbook = items.Count > 0 ? items[items.Count - 1] : null;
            }
        }

        internal void CloseAll()
        {
            items.Clear();
            application.ActiveWorkbook = null;
        }
    }
    #endregion

    #region Workbook
    /// <summary>
    /// 工作簿：工作表保存在内存中，读写文件交给 NPOI
    /// </summary>
    public class Workbook
    {
        private readonly Workbooks owner;
        private readonly Sheets sheets;

        internal Workbook(Workbooks owner)
        {
            this.owner = owner;
            sheets = new Sheets(this);
        }

        /// <summary>
        /// 工作表
        /// </summary>
        public Sheets Sheets
        {
            get { return sheets; }
        }

        /// <summary>
        /// 工作表（与 Sheets 相同）
        /// </summary>
        public Sheets Worksheets
        {
            get { return sheets; }
        }

        /// <summary>
        /// 另存为：文件格式为 xlWorkbookNormal 或文件名以 .xls 结尾时写 .xls，否则写 .xlsx；已有文件直接覆盖
        /// （除文件名和文件格式外的参数都不使用）
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            if (Application.IsMissing(Filename))
            {
                throw Application.Error("SaveAs 需要文件名");
            }
            string fileName = Path.GetFullPath(Filename.ToString());
            // A file name ending in .xls gives an .xls file even when FileFormat is
            // xlOpenXMLWorkbook, whereas Excel writes the format that FileFormat names.
            bool xls = fileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase)
                || (!Application.IsMissing(FileFormat) && Convert.ToInt32(FileFormat) == (int)XlFileFormat.xlWorkbookNormal);

            IWorkbook book = xls ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            foreach (Worksheet sheet in sheets.Items)
            {
                sheet.WriteTo(book.CreateSheet(sheet.Name));
            }
            // 先写到内存，成功后再落盘，避免留下写了一半的文件
            using (MemoryStream stream = new MemoryStream())
            {
                book.Write(stream);
                // An existing file is replaced even while DisplayAlerts is true, where Excel would
                // ask before overwriting.
                File.WriteAllBytes(fileName, stream.ToArray());
            }
            book.Close();
        }

        /// <summary>
        /// 关闭工作簿（不保存），并从 Workbooks 中移除
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            // SaveChanges is ignored, so nothing is written even when it is true, unlike Excel,
            // which saves the workbook in that case.
            owner.Remove(this);
        }

        /// <summary>
        /// 用 NPOI 读入文件：表名、单元格的值、合并区域
        /// </summary>
        internal void Load(string fileName)
        {
            IWorkbook book;
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                book = WorkbookFactory.Create(stream);
            }
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                ISheet source = book.GetSheetAt(i);
                Worksheet sheet = new Worksheet(this, source.SheetName);
                sheet.ReadFrom(source);
                sheets.Items.Add(sheet);
            }
            book.Close();
        }
    }
    #endregion

    #region Sheets
    /// <summary>
    /// 工作表集合，序号从 1 开始
    /// </summary>
    public class Sheets
    {
        private static readonly char[] InvalidNameChars = { ':', '\\', '/', '?', '*', '[', ']' };
        private readonly Workbook parent;
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        internal Sheets(Workbook parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// 工作表数
        /// </summary>
        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// 按序号（从 1 开始）或表名取工作表
        /// </summary>
        public object this[object Index]
        {
            get
            {
                string name = Index as string;
                if (name != null)
                {
                    Worksheet sheet = Find(name, null);
                    if (sheet == null)
                    {
                        throw Application.Error("找不到工作表：" + name);
                    }
                    return sheet;
                }
                int index = Convert.ToInt32(Index);
                if (index < 1 || index > Items.Count)
                {
                    throw Application.Error("工作表序号超出范围：" + index);
                }
                return Items[index - 1];
            }
        }

        /// <summary>
        /// 新建一张工作表，插在 Before 之前或 After 之后（都省略时插在最前），名为 Sheet + 下一个未用的序号。
        /// 只新建一张，不使用 Count、Type 参数
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            // With Before and After both missing, the sheet goes first here, whereas Excel inserts
            // it before the active sheet; the new sheet also does not become active, since this
            // stub keeps no active sheet.
            int position = 0;
            if (!Application.IsMissing(Before))
            {
                position = Items.IndexOf(Before as Worksheet);
            }
            else if (!Application.IsMissing(After))
            {
                position = Items.IndexOf(After as Worksheet);
                if (position >= 0)
                {
                    position++;
                }
            }
            if (position < 0)
            {
                throw Application.Error("Before/After 不是本工作簿的工作表");
            }

            int n = 1;
            while (Find("Sheet" + n, null) != null)
            {
                n++;
            }
            Worksheet sheet = new Worksheet(parent, "Sheet" + n);
            Items.Insert(position, sheet);
            return sheet;
        }

        /// <summary>
        /// 删除工作表；工作簿至少要留一张
        /// </summary>
        internal void Remove(Worksheet sheet)
        {
            if (Items.Count <= 1)
            {
                throw Application.Error("工作簿中至少要含有一张可视工作表");
            }
            Items.Remove(sheet);
        }

        /// <summary>
        /// 按 Excel 的规则检查表名：不能为空、不超过 31 个字符、不含 : \ / ? * [ ]、不以单引号开头或结尾、
        /// 不与本工作簿其他表重名（不分大小写）
        /// </summary>
        internal void CheckName(string name, Worksheet sheet)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 31 || name.IndexOfAny(InvalidNameChars) >= 0
                || name.StartsWith("'") || name.EndsWith("'"))
            {
                throw Application.Error("工作表名称无效：“" + name + "”。名称不能为空、不能超过 31 个字符、不能含有 : \\ / ? * [ ]");
            }
            if (Find(name, sheet) != null)
            {
                throw Application.Error("不能将工作表重命名为与另一个工作表相同的名称：“" + name + "”");
            }
        }

        private Worksheet Find(string name, Worksheet except)
        {
            foreach (Worksheet sheet in Items)
            {
                if (sheet != except && string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return sheet;
                }
            }
            return null;
        }
    }
    #endregion
}
