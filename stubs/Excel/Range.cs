// Excel 自动化替身的单元格区域：值直接读写所属工作表的内存数据，格式成员只保存所设的值（见 Application.cs 开头的说明）。
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// 单元格区域：行 Row1..Row2、列 Column1..Column2 的矩形，行号、列号从 1 开始
    /// </summary>
    public class Range : IEnumerable
    {
        internal readonly Worksheet Sheet;
        internal readonly int Row1;
        internal readonly int Column1;
        internal readonly int Row2;
        internal readonly int Column2;
        //为 true 时（EntireColumn）逐列枚举，否则逐个单元格枚举
        private readonly bool byColumns;
        private Font font;
        private Borders borders;

        internal Range(Worksheet sheet, int row1, int column1, int row2, int column2, bool byColumns)
        {
            if (row1 < 1 || column1 < 1 || row2 > Worksheet.MaxRows || column2 > Worksheet.MaxColumns || row1 > row2 || column1 > column2)
            {
                throw Application.Error("单元格区域超出工作表范围");
            }
            Sheet = sheet;
            Row1 = row1;
            Column1 = column1;
            Row2 = row2;
            Column2 = column2;
            this.byColumns = byColumns;
        }

        #region 值
        /// <summary>
        /// 相对于本区域左上角的单元格（从 1 开始），取值时返回单个单元格的 Range，赋值时写该单元格的值
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = Row1 + Convert.ToInt32(RowIndex) - 1;
                int column = Column1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(Sheet, row, column, row, column, false);
            }
            set
            {
                ((Range)this[RowIndex, ColumnIndex]).Value2 = value;
            }
        }

        /// <summary>
        /// 单个单元格：该单元格的值（空为 null）；多个单元格：从 1 开始的 object[,]。
        /// 赋 object[,] 时从左上角起逐格写入（超出区域的部分不写），赋单个值时区域内每格都写该值
        /// </summary>
        public object Value2
        {
            get
            {
                if (Row1 == Row2 && Column1 == Column2)
                {
                    return Sheet.GetValue(Row1, Column1);
                }
                object[,] result = (object[,])Array.CreateInstance(typeof(object), new[] { Row2 - Row1 + 1, Column2 - Column1 + 1 }, new[] { 1, 1 });
                for (int r = Row1; r <= Row2; r++)
                {
                    for (int c = Column1; c <= Column2; c++)
                    {
                        result[r - Row1 + 1, c - Column1 + 1] = Sheet.GetValue(r, c);
                    }
                }
                return result;
            }
            set
            {
                Array block = value as Array;
                if (block != null && block.Rank == 2)
                {
                    // Cells of the range beyond the array keep their old values, whereas Excel
                    // fills them with #N/A.
                    int rows = Math.Min(block.GetLength(0), Row2 - Row1 + 1);
                    int columns = Math.Min(block.GetLength(1), Column2 - Column1 + 1);
                    for (int r = 0; r < rows; r++)
                    {
                        for (int c = 0; c < columns; c++)
                        {
                            Sheet.SetValue(Row1 + r, Column1 + c, block.GetValue(block.GetLowerBound(0) + r, block.GetLowerBound(1) + c));
                        }
                    }
                }
                else if (value == null)
                {
                    ClearContents();
                }
                else
                {
                    // A one-dimensional array also lands here and every cell gets its ToString
                    // text, unlike Excel, which spreads such an array along a row.
                    for (int r = Row1; r <= Row2; r++)
                    {
                        for (int c = Column1; c <= Column2; c++)
                        {
                            Sheet.SetValue(r, c, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 从本区域左上角起，取 rows 行 columns 列的区域（省略的维度保持原大小）
        /// </summary>
        public Range get_Resize(object RowSize, object ColumnSize)
        {
            int rows = Application.IsMissing(RowSize) ? Row2 - Row1 + 1 : Convert.ToInt32(RowSize);
            int columns = Application.IsMissing(ColumnSize) ? Column2 - Column1 + 1 : Convert.ToInt32(ColumnSize);
            return new Range(Sheet, Row1, Column1, Row1 + rows - 1, Column1 + columns - 1, false);
        }

        /// <summary>
        /// 清空区域内的值
        /// </summary>
        public void ClearContents()
        {
            Sheet.ClearValues(this);
        }

        /// <summary>
        /// 清空区域内的值并取消合并
        /// </summary>
        public void Clear()
        {
            Sheet.ClearValues(this);
            Sheet.Unmerge(this);
        }

        /// <summary>
        /// 是否合并；设为 true 时合并本区域（只保留左上角的值），设为 false 时取消合并
        /// </summary>
        public object MergeCells
        {
            get { return Sheet.IsMerged(this); }
            set
            {
                if (Convert.ToBoolean(value))
                {
                    Sheet.Merge(this);
                }
                else
                {
                    Sheet.Unmerge(this);
                }
            }
        }
        #endregion

        #region 列
        /// <summary>
        /// 本区域所在的整列，枚举时每列一个 Range
        /// </summary>
        public Range EntireColumn
        {
            get { return new Range(Sheet, 1, Column1, Worksheet.MaxRows, Column2, true); }
        }

        /// <summary>
        /// 按内容调整区域内各列的列宽
        /// </summary>
        public void AutoFit()
        {
            // Any range is accepted, and each column is fitted to all its stored values, not only
            // those inside this range; Excel accepts AutoFit only on whole rows or columns.
            for (int c = Column1; c <= Column2; c++)
            {
                Sheet.AutoFitColumn(c);
            }
        }

        /// <summary>
        /// 列宽（字符数）：取值为第一列的列宽，赋值时设区域内每一列
        /// </summary>
        public object ColumnWidth
        {
            // Columns of differing widths still give the first column's width here, whereas Excel
            // returns null for them.
            get { return Sheet.GetColumnWidth(Column1); }
            set
            {
                for (int c = Column1; c <= Column2; c++)
                {
                    Sheet.SetColumnWidth(c, Convert.ToDouble(value));
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            if (byColumns)
            {
                for (int c = Column1; c <= Column2; c++)
                {
                    yield return new Range(Sheet, Row1, c, Row2, c, false);
                }
            }
            else
            {
                for (int r = Row1; r <= Row2; r++)
                {
                    for (int c = Column1; c <= Column2; c++)
                    {
                        yield return new Range(Sheet, r, c, r, c, false);
                    }
                }
            }
        }
        #endregion

        #region 格式（只保存所设的值）
        /// <summary>
        /// 数字格式，如 "@"（文本）
        /// </summary>
        public object NumberFormatLocal { get; set; }

        public object HorizontalAlignment { get; set; }

        public object VerticalAlignment { get; set; }

        public object WrapText { get; set; }

        /// <summary>
        /// Font and Borders belong to this Range object, and each Cells, get_Range or indexer call
        /// makes a new one, so a format set through one object is not seen through another covering
        /// the same cells, unlike Excel.
        /// </summary>
        public Font Font
        {
            get { return font ?? (font = new Font()); }
        }

        public Borders Borders
        {
            get { return borders ?? (borders = new Borders()); }
        }
        #endregion

        internal bool Contains(int row, int column)
        {
            return row >= Row1 && row <= Row2 && column >= Column1 && column <= Column2;
        }

        internal bool Intersects(int row1, int column1, int row2, int column2)
        {
            return row1 <= Row2 && row2 >= Row1 && column1 <= Column2 && column2 >= Column1;
        }
    }

    /// <summary>
    /// 字体（只保存所设的值）
    /// </summary>
    public class Font
    {
        public object Name { get; set; }

        public object Size { get; set; }

        public object Bold { get; set; }
    }

    /// <summary>
    /// 边框集合（只保存所设的值）
    /// </summary>
    public class Borders
    {
        private readonly Dictionary<XlBordersIndex, Border> items = new Dictionary<XlBordersIndex, Border>();

        public Border this[XlBordersIndex Index]
        {
            get
            {
                Border border;
                if (!items.TryGetValue(Index, out border))
                {
                    border = new Border();
                    items.Add(Index, border);
                }
                return border;
            }
        }

        /// <summary>
        /// 边框粗细
        /// </summary>
        public object Weight { get; set; }
    }

    /// <summary>
    /// 一条边框（只保存所设的值）
    /// </summary>
    public class Border
    {
        public object LineStyle { get; set; }
    }
}
