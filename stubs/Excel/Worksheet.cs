// Excel 自动化替身的工作表：单元格的值、合并区域和列宽放在内存里，由工作簿经 NPOI 读写文件（见 Application.cs 开头的说明）。
using System;
using System.Collections.Generic;
using System.Globalization;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// 工作表接口（ExcelData 以 _Worksheet 删除多余的工作表）
    /// </summary>
    public interface _Worksheet
    {
        string Name { get; set; }
        Range Cells { get; }
        Range Rows { get; }
        Range get_Range(object Cell1, object Cell2);
        void Delete();
    }

    /// <summary>
    /// 工作表：行号、列号都从 1 开始
    /// </summary>
    public class Worksheet : _Worksheet
    {
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;
        private const double DefaultColumnWidth = 8.43;

        private Workbook parent;
        private string name;
        //单元格的值：键由行号、列号合成；值为 string、double 或 bool，空单元格不保存
        private readonly Dictionary<long, object> values = new Dictionary<long, object>();
        //合并区域
        private readonly List<Range> mergedAreas = new List<Range>();
        //设过的列宽（字符数）
        private readonly Dictionary<int, double> columnWidths = new Dictionary<int, double>();

        internal Worksheet(Workbook parent, string name)
        {
            this.parent = parent;
            this.name = name;
        }

        /// <summary>
        /// 表名；名称不合 Excel 规则或与其他表重名时抛出 COMException
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (parent == null)
                {
                    throw Application.Error("工作表已删除");
                }
                parent.Sheets.CheckName(value, this);
                name = value;
            }
        }

        /// <summary>
        /// 全部单元格；用 Cells[行, 列] 取单个单元格或给它赋值
        /// </summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, MaxRows, MaxColumns, false); }
        }

        /// <summary>
        /// 全部行
        /// </summary>
        public Range Rows
        {
            // Enumerating this gives single cells row by row, not one Range per row as Excel's
            // Rows does.
            get { return new Range(this, 1, 1, MaxRows, MaxColumns, false); }
        }

        /// <summary>
        /// 以两个单元格（Range）为对角的矩形区域，两者先后不限
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            // An address string such as "A1" is not accepted here, whereas Excel takes it.
            Range first = Cell1 as Range;
            Range second = Application.IsMissing(Cell2) ? first : Cell2 as Range;
            if (first == null || second == null || first.Sheet != this || second.Sheet != this)
            {
                throw Application.Error("get_Range 只接受本工作表的 Range");
            }
            return new Range(this, Math.Min(first.Row1, second.Row1), Math.Min(first.Column1, second.Column1),
                Math.Max(first.Row2, second.Row2), Math.Max(first.Column2, second.Column2), false);
        }

        /// <summary>
        /// 从工作簿中删除本表
        /// </summary>
        public void Delete()
        {
            if (parent == null)
            {
                throw Application.Error("工作表已删除");
            }
            parent.Sheets.Remove(this);
            parent = null;
        }

        #region 单元格
        private static long Key(int row, int column)
        {
            return ((long)row << 20) | (long)column;
        }

        internal object GetValue(int row, int column)
        {
            object value;
            return values.TryGetValue(Key(row, column), out value) ? value : null;
        }

        /// <summary>
        /// 写一个单元格：合并区域中除左上角外的单元格不保存值（与 Excel 相同）
        /// </summary>
        internal void SetValue(int row, int column, object value)
        {
            foreach (Range area in mergedAreas)
            {
                if (area.Contains(row, column) && (row != area.Row1 || column != area.Column1))
                {
                    return;
                }
            }
            value = Normalize(value);
            if (value == null)
            {
                values.Remove(Key(row, column));
            }
            else
            {
                values[Key(row, column)] = value;
            }
        }

        /// <summary>
        /// 按 Excel 的方式规整要保存的值：数字存为 double，bool 不变，字符串去掉开头表示“文本”的单引号，
        /// 空串视为空单元格，日期等其他类型存为 ToString() 的文本
        /// </summary>
        private static object Normalize(object value)
        {
            if (value is System.Reflection.Missing)
            {
                return null;
            }
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.Empty:
                case TypeCode.DBNull:
                    return null;
                case TypeCode.Boolean:
                    return value;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                // Text that looks like a number or a date stays text here, whereas Excel converts
                // such text as if it were typed, unless the cell is formatted as text.
                case TypeCode.String:
                    string text = (string)value;
                    if (text.StartsWith("'"))
                    {
                        text = text.Substring(1);
                    }
                    return text.Length == 0 ? null : text;
                // DateTime values become their ToString text here, whereas Excel stores a date as
                // a serial number.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// 清空区域内的值
        /// </summary>
        internal void ClearValues(Range area)
        {
            List<long> keys = new List<long>();
            foreach (long key in values.Keys)
            {
                if (area.Contains((int)(key >> 20), (int)(key & 0xFFFFF)))
                {
                    keys.Add(key);
                }
            }
            foreach (long key in keys)
            {
                values.Remove(key);
            }
        }
        #endregion

        #region 合并区域
        /// <summary>
        /// 区域是否整个落在一个合并区域里
        /// </summary>
        internal bool IsMerged(Range area)
        {
            foreach (Range merged in mergedAreas)
            {
                if (merged.Contains(area.Row1, area.Column1) && merged.Contains(area.Row2, area.Column2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 合并区域：与已有合并区域相交时并成一个更大的区域；只保留左上角单元格的值
        /// </summary>
        internal void Merge(Range area)
        {
            int row1 = area.Row1, column1 = area.Column1, row2 = area.Row2, column2 = area.Column2;
            bool found = true;
            while (found)
            {
                found = false;
                foreach (Range merged in mergedAreas)
                {
                    if (merged.Intersects(row1, column1, row2, column2))
                    {
                        row1 = Math.Min(row1, merged.Row1);
                        column1 = Math.Min(column1, merged.Column1);
                        row2 = Math.Max(row2, merged.Row2);
                        column2 = Math.Max(column2, merged.Column2);
                        mergedAreas.Remove(merged);
                        found = true;
                        break;
                    }
                }
            }
            if (row1 == row2 && column1 == column2)
            {
                return;//单个单元格无需合并
            }
            Range result = new Range(this, row1, column1, row2, column2, false);
            object topLeft = GetValue(row1, column1);
            ClearValues(result);
            mergedAreas.Add(result);
            if (topLeft != null)
            {
                values[Key(row1, column1)] = topLeft;
            }
        }

        /// <summary>
        /// 取消与区域相交的合并
        /// </summary>
        internal void Unmerge(Range area)
        {
            mergedAreas.RemoveAll(merged => merged.Intersects(area.Row1, area.Column1, area.Row2, area.Column2));
        }
        #endregion

        #region 列宽
        internal double GetColumnWidth(int column)
        {
            double width;
            return columnWidths.TryGetValue(column, out width) ? width : DefaultColumnWidth;
        }

        internal void SetColumnWidth(int column, double width)
        {
            // Widths outside 0 to 255 are clamped here, whereas Excel raises an error for them.
            columnWidths[column] = Math.Max(0, Math.Min(255, width));
        }

        /// <summary>
        /// 按列中最长的内容估算列宽（汉字等全角字符按两个字符计）
        /// </summary>
        internal void AutoFitColumn(int column)
        {
            int longest = 0;
            foreach (KeyValuePair<long, object> item in values)
            {
                if ((int)(item.Key & 0xFFFFF) != column)
                {
                    continue;
                }
                int length = 0;
                foreach (char c in Convert.ToString(item.Value, CultureInfo.CurrentCulture))
                {
                    length += c >= 0x2E80 ? 2 : 1;
                }
                longest = Math.Max(longest, length);
            }
            if (longest == 0)
            {
                columnWidths.Remove(column);
            }
            else
            {
                SetColumnWidth(column, longest + 1);
            }
        }
        #endregion

        #region 经 NPOI 读写
        /// <summary>
        /// 读入 NPOI 工作表：字符串为 string，数字（含日期）为 double，公式取缓存的结果；合并区域
        /// </summary>
        internal void ReadFrom(ISheet sheet)
        {
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                {
                    continue;
                }
                foreach (ICell cell in row.Cells)
                {
                    object value = ReadCell(cell, cell.CellType);
                    if (value != null)
                    {
                        values[Key(r + 1, cell.ColumnIndex + 1)] = value;
                    }
                }
            }
            for (int i = 0; i < sheet.NumMergedRegions; i++)
            {
                CellRangeAddress region = sheet.GetMergedRegion(i);
                mergedAreas.Add(new Range(this, region.FirstRow + 1, region.FirstColumn + 1, region.LastRow + 1, region.LastColumn + 1, false));
            }
        }

        private static object ReadCell(ICell cell, CellType type)
        {
            switch (type)
            {
                case CellType.Numeric:
                    return cell.NumericCellValue;
                case CellType.String:
                    return string.IsNullOrEmpty(cell.StringCellValue) ? null : cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                case CellType.Formula:
                    return ReadCell(cell, cell.CachedFormulaResultType);
                // Error cells and blank cells give null here, while Excel's Value2 gives an Int32
                // error code for an error cell.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 写到 NPOI 工作表：值、合并区域、设过的列宽
        /// </summary>
        internal void WriteTo(ISheet sheet)
        {
            foreach (KeyValuePair<long, object> item in values)
            {
                int r = (int)(item.Key >> 20) - 1;
                IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                ICell cell = row.CreateCell((int)(item.Key & 0xFFFFF) - 1);
                if (item.Value is double)
                {
                    cell.SetCellValue((double)item.Value);
                }
                else if (item.Value is bool)
                {
                    cell.SetCellValue((bool)item.Value);
                }
                else
                {
                    cell.SetCellValue(item.Value.ToString());
                }
            }
            foreach (Range area in mergedAreas)
            {
                sheet.AddMergedRegion(new CellRangeAddress(area.Row1 - 1, area.Row2 - 1, area.Column1 - 1, area.Column2 - 1));
            }
            foreach (KeyValuePair<int, double> width in columnWidths)
            {
                sheet.SetColumnWidth(width.Key - 1, (int)(width.Value * 256));
            }
        }
        #endregion
    }
}
