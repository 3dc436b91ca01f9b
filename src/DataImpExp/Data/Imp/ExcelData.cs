/*
 * Reads and writes Excel workbooks for the OledbFile import/export pipeline. On import,
 * getStrConnBase picks an OLE DB provider by file extension. ReadHeader fills blank cells in the
 * header rows and joins each column's rows with "|" into one name, and FillData copies the data
 * rows into the destination table, converting types. On export, DataExp and DataExpSync drive
 * Excel through COM: they open or create a workbook, pick a sheet, write the "|"-split header
 * rows, merge repeated header cells, write the data as one array, style it and save by extension.
 * They then quit Excel and kill every Excel process whose ID was not recorded before the run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
using XlFileFormat = Microsoft.Office.Interop.Excel.XlFileFormat;
using XlSaveAsAccessMode = Microsoft.Office.Interop.Excel.XlSaveAsAccessMode;

namespace DataImpExp.Data.Imp
{
    /// <summary>
    /// Excel specialisation of OledbFile: the import half works on a DataTable read through OLE DB,
    /// the export half on a live Excel COM worksheet.
    /// </summary>
    internal class ExcelData : OledbFile
    {
        /// <summary>
        /// Static, so it is shared by every instance; DataExpSync clears it when, in append mode
        /// with SheetIndex 0, it reuses the first sheet.
        /// </summary>
        static bool isFirstSheet = true;
        /// <summary>
        /// Column index of the last export value whose date formatting failed in the export
        /// FillData; each later failure overwrites it.
        /// </summary>
        private int theExceptionCol;

        #region 实现抽象基类方法
        /// <summary>
        /// 读取表头信息（当表头信息有多行时执行）
        /// </summary>
        /// <param name="dtSource">输入参数：读取Excel表头行内容</param>
        /// <param name="headerRowCount">表头总行数</param>
        /// <returns>返回表头行具体内容</returns>
        protected override List<string> ReadHeader(DataTable dtSource, int headerRowCount, BackgroundWorker bwAsync)
        {
            List<string> headers = new List<string>();
            // FillHeader rewrites the header rows of dtSource in place and must run first;
            // otherwise blank cells under or beside a merged header would add empty or missing
            // segments to the joined names.
            FillHeader(dtSource, headerRowCount, dtSource.Columns.Count);
            // With header rows [A, "", B] and [x, y, ""], filling gives [A, A, B] and [x, y, B],
            // and the result is "A|x", "A|y", "B".
            headers = GetHeaderString(dtSource, headerRowCount, dtSource.Columns.Count);
            return headers;           
        }

        /// <summary>
        /// 将读取的Excel数据填充到目标表
        /// </summary>
        /// <returns>成功导入数目</returns>
        protected override int FillData(DataTable dtSource, DataTable dtDestion, Dictionary<int, int> dMatchCols, int iheaderCount, BackgroundWorker bwAsync, List<DataColumn> header)
        {
            // The count restarts on each call and counts every row added, including rows where
            // some cells failed to convert.
            sucessReadLine = 0;
            // Data starts right after the iheaderCount header rows, because the connection uses
            // HDR=NO and so returns the header rows as ordinary rows.
            for (int row = iheaderCount; row < dtSource.Rows.Count; row++)
            {
                DataRow newRow = dtDestion.NewRow();
                string value;
                Regex reg;
                // dMatchCols maps a source column index to a position in header, and that header
                // column names the destination column.
                foreach (int col in dMatchCols.Keys)
                {
                    try
                    {
                        // A null or DBNull cell and a blank string both leave the destination
                        // field unset, with the column default if one exists.
                        if (dtSource.Rows[row][col] != null && dtSource.Rows[row][col] != System.DBNull.Value)
                        {
                            value = dtSource.Rows[row][col].ToString().Trim();
                            if (value != "")
                            {
                                if (dtDestion.Columns[header[dMatchCols[col]].ToString()].DataType == typeof(System.DateTime))
                                {
                                    // Only a string made entirely of digits counts as an OLE
                                    // Automation date serial; "45000" goes through FromOADate,
                                    // while "45000.5" or "2-3-4" falls through to DateTime.Parse.
                                    reg = new Regex(@"^\d+$");
                                    if (reg.IsMatch(value))
                                    {
                                        newRow[header[dMatchCols[col]]] = System.DateTime.FromOADate(double.Parse(value));
                                    }
                                    else
                                    {
                                        newRow[header[dMatchCols[col]]] = System.DateTime.Parse(value);
                                    }
                                }
                                else
                                {
                                    // Non-date columns use Convert.ChangeType on the raw cell
                                    // object; a value that does not fit the destination type
                                    // throws into the catch below.
                                    newRow[header[dMatchCols[col]]] = Convert.ChangeType(dtSource.Rows[row][col], dtDestion.Columns[header[dMatchCols[col]].ColumnName].DataType);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed cell only sets the flag and logs; the loop goes on with the
                        // next column, and the row is still added.
                        this.IsException = true;
                        // The row number logged is the destination row count before this row is
                        // added, so it is the zero-based position of the failing row.
                        WriteFile.WriteLog("导入数据: 第" + dtDestion.Rows.Count + "行,列  \"" + dtDestion.Columns[dMatchCols[col]].Caption
                            + "\"  出现错误：" + Environment.NewLine + "原因：" + ex.Message);
                    }
                }
                // The row is added even when some of its cells failed.
                dtDestion.Rows.Add(newRow);
                sucessReadLine++;
                //读表已报告10，其余按行推进到100
                progressValue = 10 + (row + 1) * 90 / dtSource.Rows.Count;
                if (bwAsync != null)
                {
                    bwAsync.ReportProgress(progressValue);
                }
            }
            return sucessReadLine;
        }

        /// <summary>
        /// Exports dtSource to filename through Excel COM and reports progress on bwAsync. The
        /// worker must not be null, because ReportProgress is called on it directly below. Returns
        /// the number of data rows put into the output array, or the count reached before an
        /// exception.
        /// </summary>
        public override int DataExp(string filename, List<DataColumn> dcImportFields, DataTable dtSource, DataImpExpProvider.TitleType titleType, BackgroundWorker bwAsync)
        {
            sucessReadLine = 0;
            progressValue = 0;
            Object missing = Type.Missing;
            // IDs of Excel processes already running; the finally block kills only processes not
            // on this list.
            ArrayList aprocess = new ArrayList();
            Process[] excelprocess = Process.GetProcessesByName("Excel");
            if (excelprocess.Length > 0)
            {
                foreach (Process pro in excelprocess)
                {
                    aprocess.Add(pro.Id);
                }
            }
            Microsoft.Office.Interop.Excel.Application excel = null;
            try
            {
                excel = new Microsoft.Office.Interop.Excel.Application();
                FileInfo fi = new System.IO.FileInfo(filename);
                Microsoft.Office.Interop.Excel.Workbook workBook = null;
                if (fi.Exists)
                {
                    workBook = excel.Application.Workbooks.Open(filename,
                      missing, missing, missing, missing,
                      missing, missing, missing, missing,
                      true, missing, missing, missing,
                      missing, missing);
                    // An existing workbook with several sheets and SheetIndex 0 is cut down to its
                    // first sheet. Deletion goes from the last sheet down to 2 so the remaining
                    // indexes stay valid, and alerts are off so Delete does not ask for
                    // confirmation.
                    if (workBook.Sheets.Count > 1 && SheetIndex == 0)
                    {
                        excel.DisplayAlerts = false;
                        for (int i = workBook.Sheets.Count; i > 1; i--)
                        {
                            Microsoft.Office.Interop.Excel._Worksheet tempSheet = (Microsoft.Office.Interop.Excel._Worksheet)workBook.Sheets[i];
                            tempSheet.Delete();
                        }
                    }
                }
                else
                {
                    workBook = excel.Application.Workbooks.Add(true);
                }

                Microsoft.Office.Interop.Excel.Worksheet ws = null;
                // One sheet and SheetIndex 0 means the export overwrites sheet 1; any other case
                // appends a new worksheet after the last one.
                if (workBook.Sheets.Count == 1 && SheetIndex == 0)
                {
                    ws = (Worksheet)workBook.Sheets[1];
                }
                else
                {
                    ws = (Worksheet)workBook.Worksheets.Add(Type.Missing, workBook.Sheets[workBook.Sheets.Count], Type.Missing, Type.Missing);
                }
                // The workbook reference is released here; later steps reach the workbook only
                // through excel.ActiveWorkbook.
                if (Marshal.IsComObject(workBook)) Marshal.ReleaseComObject(workBook);
                string _tablename = "";
                string _tableChineseName = "";
                // Without mapping XML, TableName is split at its first underscore into table code
                // and sheet name: "T01_Orders" gives "T01" and a sheet named "Orders", and "A_B_C"
                // gives "A" and "B_C". A name without an underscore is used whole and the sheet
                // keeps its name.
                if (string.IsNullOrEmpty(this.DataMappingXml))
                {
                    // Only this branch clears the sheet's existing rows before writing.
                    ws.Rows.Clear();
                    if (dtSource.TableName != null)
                    {
                        int index = dtSource.TableName.IndexOf("_");
                        if (index != -1)
                        {
                            _tablename = dtSource.TableName.Substring(0, index);
                            _tableChineseName = dtSource.TableName.Substring(index + 1, dtSource.TableName.Length - index - 1);

                            if (_tableChineseName != null && _tableChineseName.Trim().Length > 0)
                            {
                                ws.Name = _tableChineseName;
                            }
                        }
                        else
                        {
                            _tablename = dtSource.TableName;
                        }
                    }
                }
                else
                {
                    _tablename = dtSource.TableName;
                    // With mapping XML the whole TableName is looked up, and the sheet is renamed
                    // only when a mapping is found.
                    TableMapping map = DataMappingMgr.GetTableMapping(_tablename, DataMappingXml);
                    if (map != null)
                    {
                        ws.Name = map.TableName;
                    }
                }

                // Alerts are off so later steps, such as SaveAs over an existing file, do not stop
                // on a dialog.
                excel.DisplayAlerts = false;
                //============================写表头===================================
                int headerColCount = dcImportFields.Count;
                // All offsets are zero, so the header starts at A1 and the data starts right below
                // it.
                int rowStart = 0;
                int columnStart = 0;
                int offset = 0;
                int headerRowCount = 0;

                //重新按表头层级排序
                dcImportFields = DataMappingMgr.SortImportColumns(dcImportFields, _tablename, DataMappingXml);
                if (titleType != DataImpExpProvider.TitleType.NOTITLE)
                {
                    // Headers are merged vertically first, then horizontally, and the style covers
                    // rows 1..headerRowCount across every exported field.
                    headerRowCount = WriteExcelHeader(dtSource, dcImportFields, ws, titleType, rowStart, columnStart);
                    VMergeHeader(ws, headerRowCount, dcImportFields.Count, rowStart, columnStart);
                    HMergeHeader(ws, headerRowCount, dcImportFields.Count, rowStart, columnStart);
                    SetHeaderStyle(ws.get_Range(ws.Cells[1 + rowStart, 1 + columnStart], ws.Cells[headerRowCount + rowStart, headerColCount + columnStart]));
                }
                // Progress moves 0 → 10 here, FillData takes it to at most 80, and the +20 below
                // ends at 100. With no rows, FillData leaves it alone and the run ends at 30.
                progressValue = progressValue + 10;
                bwAsync.ReportProgress(progressValue);

                //============================写数据===================================
                FillData(1, headerRowCount, dtSource, dcImportFields, ws, bwAsync, offset, columnStart);
                // With 2 header rows and 50 data rows the styled block is rows 3..52, columns
                // 1..field count.
                int startCellRow = offset + headerRowCount + 1;
                int endCellRow = (dtSource.Rows.Count + headerRowCount);
                Microsoft.Office.Interop.Excel.Range sheetRange =
                      ws.get_Range(ws.Cells[startCellRow, 1], ws.Cells[endCellRow, headerColCount]);
                SetRangeDataStyle(sheetRange);

                progressValue = progressValue + 20;
                bwAsync.ReportProgress(progressValue);
                // A ".xls" name (any letter case) is saved as xlWorkbookNormal; every other
                // extension uses Excel's DefaultSaveFormat.
                if (filename.ToLower().EndsWith(".xls"))
                {
                    excel.ActiveWorkbook.SaveAs(filename, XlFileFormat.xlWorkbookNormal,
                      Type.Missing, Type.Missing, Type.Missing,
                      Type.Missing, XlSaveAsAccessMode.xlNoChange,
                      Type.Missing, Type.Missing, Type.Missing,
                      Type.Missing, Type.Missing);
                }
                else
                {
                    excel.ActiveWorkbook.SaveAs(filename, excel.DefaultSaveFormat, Type.Missing,
                     Type.Missing, Type.Missing, Type.Missing,
                     XlSaveAsAccessMode.xlNoChange, Type.Missing,
                     Type.Missing, Type.Missing, Type.Missing,
                     Type.Missing);
                }
            }
            catch (Exception ex)
            {
                // Any COM or I/O failure ends the export here; it is logged and flagged, and the
                // rows counted so far are returned.
                this.IsException = true;
                WriteFile.WriteLog(ex.Message);
            }
            finally
            {
                if (excel != null)
                {
                    // The workbook is closed and Excel quit even after an error, so the process
                    // can exit.
                    if (excel.ActiveWorkbook != null)
                    {
                        excel.ActiveWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);
                    }
                    excel.Quit();
                }
                // Every Excel process started after the snapshot is killed, including the one this
                // method created and any started meanwhile by something else.
                excelprocess = Process.GetProcessesByName("excel");
                foreach (Process pro in excelprocess)
                {
                    if (!aprocess.Contains(pro.Id))
                    {
                        pro.Kill();
                    }
                }
                if (excel != null && Marshal.IsComObject(excel)) Marshal.ReleaseComObject(excel);
            }
            return sucessReadLine;
        }

        /// <summary>
        /// Builds the OLE DB connection string for the import path, choosing the provider by
        /// extension.
        /// </summary>
        protected override string getStrConnBase(string fileName)
        {
            String strConn = "";
            //Excel2007自建版本为12.0
            switch (System.IO.Path.GetExtension(fileName).ToLower())
            {
                case ".xlsx":
                    // HDR=NO makes the header rows come back as data rows, which ReadHeader and
                    // FillData depend on; IMEX=1 reads mixed-type columns as text.
                    strConn = "Provider=Microsoft.ACE.OleDb.12.0;" + "Data Source={0};Extended Properties='Excel 12.0;HDR=NO;IMEX=1';";
                    break;
                default:
                    strConn = "provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Excel 8.0;HDR=NO;IMEX=1';";
                    break;
            }
            // The file name is put in place of {0} in the Data Source part.
            return String.Format(strConn, fileName);
        }
        #endregion

        /// <summary>
        /// 同步方法导出数据
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="dcImportFields">表头</param>
        /// <param name="dtSource">数据源</param>
        /// <param name="titleType">表头类型</param>
        /// <returns>成功导出数目</returns>
        public override int DataExpSync(string fileName, List<DataColumn> dcImportFields, DataTable dtSource, DataImpExpProvider.TitleType titleType)
        {
            // Unlike DataExp, it reports no progress, never deletes extra sheets and never reads
            // mapping XML for the sheet name. Excel is closed and quit inside the try, so after an
            // exception only the process kill in finally cleans up.
            sucessReadLine = 0;
            Object missing = Type.Missing;
            ArrayList aprocess = new ArrayList();
            Process[] excelprocess = Process.GetProcessesByName("Excel");
            if (excelprocess.Length > 0)
            {
                foreach (Process pro in excelprocess)
                {
                    aprocess.Add(pro.Id);
                }
            }
            Microsoft.Office.Interop.Excel.Application excel = null;
            try
            {
                excel = new Microsoft.Office.Interop.Excel.Application();
                FileInfo fi = new System.IO.FileInfo(fileName);
                Microsoft.Office.Interop.Excel.Workbook workBook = null;
                if (fi.Exists)
                {
                    workBook = excel.Application.Workbooks.Open(fileName,
                       missing, missing, missing, missing,
                      missing, missing, missing, missing,
                      true, missing, missing, missing,
                      missing, missing);
                }
                else
                {
                    workBook = excel.Application.Workbooks.Add(true);
                }

                Microsoft.Office.Interop.Excel.Worksheet ws = null;
                // In append mode, SheetIndex 0 reuses sheet 1 and any other index adds a sheet
                // after the last. Otherwise sheet 1 is written over without its rows being
                // cleared.
                if (AppendSheet)
                {
                    if (workBook.Sheets.Count > 0)
                    {
                        if (SheetIndex == 0)
                        {
                            ws = (Worksheet)workBook.Sheets[1];
                            isFirstSheet = false;
                        }
                        else
                        {
                            ws = (Worksheet)workBook.Worksheets.Add(Type.Missing, workBook.Sheets[workBook.Sheets.Count], Type.Missing, Type.Missing);
                        }
                    }
                }
                else
                {
                    ws = (Worksheet)workBook.Sheets[1];
                }

                string _tablename = "";
                string _tableChineseName = "";
                // The sheet name always comes from the part of TableName after the first
                // underscore, with the same split as in DataExp.
                if (dtSource.TableName != null)
                {
                    int index = dtSource.TableName.IndexOf("_");
                    if (index != -1)
                    {
                        _tablename = dtSource.TableName.Substring(0, index);
                        _tableChineseName = dtSource.TableName.Substring(index + 1, dtSource.TableName.Length - index - 1);

                        if (_tableChineseName != null && _tableChineseName.Trim().Length > 0)
                        {
                            ws.Name = _tableChineseName;
                        }
                    }
                    else
                    {
                        _tablename = dtSource.TableName;
                    }
                }
                excel.DisplayAlerts = false;
                //============================写表头===================================
                int headerColCount = dcImportFields.Count;
                int rowStart = 0;
                int columnStart = 0;
                int offset = 0;
                int headerRowCount = 0;

                // SortImportColumns still receives DataMappingXml, so column order can follow a
                // mapping even though the sheet name does not.
                dcImportFields = DataMappingMgr.SortImportColumns(dcImportFields, _tablename, DataMappingXml);
                if (titleType != DataImpExpProvider.TitleType.NOTITLE)
                {
                    headerRowCount = WriteExcelHeader(dtSource, dcImportFields, ws, titleType, rowStart, columnStart);
                    VMergeHeader(ws, headerRowCount, dcImportFields.Count, rowStart, columnStart);
                    HMergeHeader(ws, headerRowCount, dcImportFields.Count, rowStart, columnStart);
                    SetHeaderStyle(ws.get_Range(ws.Cells[1 + rowStart, 1 + columnStart], ws.Cells[headerRowCount + rowStart, headerColCount + columnStart]));
                }

                //============================写数据===================================

                FillData(1, headerRowCount, dtSource, dcImportFields, ws, null, offset, columnStart);
                int startCellRow = offset + headerRowCount + 1;
                int endCellRow = (dtSource.Rows.Count + headerRowCount);
                Microsoft.Office.Interop.Excel.Range sheetRange =
                      ws.get_Range(ws.Cells[startCellRow, 1], ws.Cells[endCellRow, headerColCount]);
                SetRangeDataStyle(sheetRange);
                if (fileName.ToLower().EndsWith(".xls"))
                {
                    excel.ActiveWorkbook.SaveAs(fileName, XlFileFormat.xlWorkbookNormal,Type.Missing, 
                        Type.Missing,Type.Missing,Type.Missing, XlSaveAsAccessMode.xlNoChange,
                      Type.Missing, Type.Missing, Type.Missing,Type.Missing, Type.Missing);
                }
                else
                {
                    excel.ActiveWorkbook.SaveAs(fileName, excel.DefaultSaveFormat, Type.Missing,
                     Type.Missing, Type.Missing, Type.Missing,XlSaveAsAccessMode.xlNoChange, Type.Missing,
                     Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                // Close, Quit and the COM releases run only on success; the finally block below
                // does not repeat them.
                excel.ActiveWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);
                excel.Quit();
                if (Marshal.IsComObject(workBook)) Marshal.ReleaseComObject(workBook);
                if (Marshal.IsComObject(excel)) Marshal.ReleaseComObject(excel);
            }
            catch (Exception ex)
            {
                this.IsException = true;
                WriteFile.WriteLog(ex.Message);
            }
            finally
            {
                // Kills every Excel process missing from the snapshot taken at the start, whether
                // or not the export succeeded.
                excelprocess = Process.GetProcessesByName("excel");
                foreach (Process pro in excelprocess)
                {
                    if (!aprocess.Contains(pro.Id))
                    {
                        pro.Kill();
                    }
                }
            }
            return sucessReadLine;
        }

        #region 网格相关函数

        /// <summary>
        /// Goes through each header cell, top to bottom and left to right. FillCell can advance j
        /// past cells it has filled to the right, so those cells are not visited again as starting
        /// points.
        /// </summary>
        private void FillHeader(DataTable dtSource, int headerRowCount, int headerColCount)
        {
            for (int i = 0; i < headerRowCount; i++)
            {
                for (int j = 0; j < headerColCount; j++)
                {
                    FillCell(i, ref j, headerRowCount, dtSource);
                }
            }
        }

        private void FillCell(int row, ref int col, int headerRowCount, DataTable dtSource)
        {
            // Filling down comes before filling right, so a label's own column is filled before
            // its value spreads across.
            FillCellEmptyDown(row, ref col, headerRowCount, dtSource);
            FillCellEmptyRight(row, ref col, dtSource);
        }

        /// <summary>
        /// Copies the cell's value into the blank cells below it, down to the last header row, and
        /// stops at the first non-blank cell.
        /// </summary>
        private void FillCellEmptyDown(int row, ref int col, int headerRowCount, DataTable dtSource)
        {
            for (int i = row + 1; i < headerRowCount; i++)
            {
                // A DBNull cell gives an empty string from ToString, so it counts as blank.
                if (dtSource.Rows[i][col] != null && !string.IsNullOrEmpty(dtSource.Rows[i][col].ToString().Trim()))
                {
                    break;
                }
                dtSource.Rows[i][col] = dtSource.Rows[row][col];
            }
        }

        /// <summary>
        /// Copies the cell's value into the blank cells to its right in the same row, stopping at
        /// the first non-blank one. It moves col to the last filled column so the caller's loop
        /// continues after it.
        /// </summary>
        private void FillCellEmptyRight(int row, ref int col, DataTable dtSource)
        {
            for (int i = col + 1; i < dtSource.Columns.Count; i++)
            {
                if (dtSource.Rows[row][i] != null && !string.IsNullOrEmpty(dtSource.Rows[row][i].ToString().Trim()))
                {
                    break;
                }
                dtSource.Rows[row][i] = dtSource.Rows[row][col];
                col = i;
            }
        }

        /// <summary>
        /// Builds one name per column by joining its header rows with "|". A row's value is added
        /// only when it differs from the row above, so a value copied down by FillCellEmptyDown
        /// appears once: [B, B] gives "B", not "B|B".
        /// </summary>
        private List<string> GetHeaderString(DataTable dtSource, int headerRowCount, int headerColCount)
        {
            List<string> headers = new List<string>();
            for (int i = 0; i < headerColCount; i++)
            {
                string strName = dtSource.Rows[0][i].ToString();
                //循环每一行
                for (int j = 1; j < headerRowCount; j++)
                {
                    if (dtSource.Rows[j][i].ToString() != dtSource.Rows[j - 1][i].ToString())
                    {
                        strName += "|" + dtSource.Rows[j][i].ToString();
                    }
                }
                headers.Add(strName);
            }
            return headers;
        }

        /// <summary>
        /// 写出Excel表头
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="ws"></param>
        /// <returns>表头行数</returns>
        private int WriteExcelHeader(DataTable dtSource, List<DataColumn> dcImportFields, Microsoft.Office.Interop.Excel.Worksheet ws,
            DataImpExpProvider.TitleType titleType, int rowStart, int columnStart)
        {
            int headerRowCount = 0;
            try
            {
                List<string[]> dchl = new List<string[]>();
                for (int i = 0; i < dcImportFields.Count; i++)
                {
                    if (titleType == DataImpExpProvider.TitleType.CHINESE)
                    {
                        dchl.Add(dcImportFields[i].Caption.Split('|'));
                    }
                    else if (titleType == DataImpExpProvider.TitleType.ENGLISH)
                    {
                        dchl.Add(dcImportFields[i].ColumnName.Split('|'));
                    }

                    // The header row count is the largest number of segments: fields "A|B|C" and
                    // "D" give 3.
                    headerRowCount = (headerRowCount > dchl[i].Length) ? headerRowCount : dchl[i].Length;
                }
                // SortColumn reorders both lists in place so that related header paths sit next to
                // each other before anything is written.
                SortColumn(dcImportFields, dchl, 0, headerRowCount);

                for (int i = 0; i < dcImportFields.Count; i++)
                {
                    // The split is redone from the reordered fields, so the text written matches
                    // the new column order.
                    string[] thisHeader = new string[] { };
                    if (titleType == DataImpExpProvider.TitleType.CHINESE)
                    {
                        thisHeader = dcImportFields[i].Caption.Split('|');
                    }
                    else if (titleType == DataImpExpProvider.TitleType.ENGLISH)
                    {
                        thisHeader = dcImportFields[i].ColumnName.Split('|');
                    }
                    headerRowCount = (headerRowCount > thisHeader.Length) ? headerRowCount : thisHeader.Length;
                    for (int j = 0; j < thisHeader.Length; j++)
                    {
                        // Segment j goes to sheet row j+1 and field i to column i+1; a field with
                        // fewer segments than the maximum leaves empty cells below, which
                        // VMergeHeader later merges.
                        ws.Cells[j + rowStart + 1, i + columnStart + 1] = thisHeader[j].ToString();
                    }
                }
                return headerRowCount;
            }
            catch (Exception ex)
            {
                this.IsException = true;
                WriteFile.WriteLog("解析表头出错！" + ex.ToString());
                return -1;
            }
        }


        /// <summary>
        /// At depth currentDeep it compares columns that share the segment at that depth but differ
        /// at the next one. If one next segment starts with the other, the matching later column is
        /// moved next to column j, in both lists at once. It then repeats one level deeper until
        /// depth headerRowCount-2.
        /// </summary>
        private void SortColumn(List<DataColumn> dcImportFields, List<string[]> dchl, int currentDeep, int headerRowCount)
        {
            for (int i = 0; i < dcImportFields.Count - 1; i++)
            {
                int j = i;
                if (dchl[j].Length > currentDeep + 1)
                {
                    for (int k = j + 1; k < dcImportFields.Count; k++)
                    {
                        if (dchl[k].Length > currentDeep + 1)
                        {
                            // Only columns with more than currentDeep+1 segments take part, so
                            // indexes currentDeep and currentDeep+1 exist in both arrays.
                            if (dchl[j][currentDeep] != null && dchl[k][currentDeep] != null && dchl[j][currentDeep].Equals(dchl[k][currentDeep]) && !dchl[j][currentDeep + 1].Equals(dchl[k][currentDeep + 1]))
                            {
                                // When j's next segment starts with k's, k moves to position j:
                                // with ["A","BC"], ["X"], ["A","B"], the third entry moves to the
                                // front, giving ["A","B"], ["A","BC"], ["X"].
                                if (dchl[j][currentDeep + 1] != null && dchl[k][currentDeep + 1] != null && dchl[j][currentDeep + 1].ToString().StartsWith(dchl[k][currentDeep + 1]))
                                {
                                    string[] titleArray = dchl[k];
                                    // Remove finds the array and the DataColumn by reference, so
                                    // each one moves by itself even when another column has the
                                    // same text.
                                    dchl.Remove(titleArray);
                                    dchl.Insert(j, titleArray);

                                    DataColumn tempArray = dcImportFields[k];
                                    dcImportFields.Remove(tempArray);
                                    dcImportFields.Insert(j, tempArray);
                                }
                                else if (dchl[j][currentDeep + 1] != null && dchl[k][currentDeep + 1] != null && dchl[k][currentDeep + 1].StartsWith(dchl[j][currentDeep + 1]))
                                {
                                    // When k's next segment starts with j's, k moves right after
                                    // j; it is left alone if it is already adjacent.
                                    if (k - j > 1)
                                    {
                                        string[] titleArray = dchl[k];
                                        dchl.Remove(titleArray);
                                        dchl.Insert(j + 1, titleArray);

                                        DataColumn tempArray = dcImportFields[k];
                                        dcImportFields.Remove(tempArray);
                                        dcImportFields.Insert(j + 1, tempArray);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (currentDeep < headerRowCount - 2)
            {
                SortColumn(dcImportFields, dchl, currentDeep + 1, headerRowCount);
            }
        }

        /// <summary>
        /// Tries a rightward merge starting from each header cell except the last column, row by
        /// row.
        /// </summary>
        private void HMergeHeader(Microsoft.Office.Interop.Excel.Worksheet ws, int headerRowCount, int headerColCount, int rowStart, int columnStart)
        {
            for (int rowIndex = 1; rowIndex <= headerRowCount; rowIndex++)
            {
                for (int columnIndex = 1; columnIndex <= (headerColCount - 1); columnIndex++)
                {
                    MergeSingleHeaderRight(ws, rowIndex, columnIndex, headerColCount, rowStart, columnStart);
                }
            }
        }

        /// <summary>
        /// Extends the run to the right while each next cell holds the same text as the one before,
        /// then merges currentCol..mergeEnd into one cell carrying that text. If either compared
        /// cell is empty the method returns without merging, even when earlier cells matched.
        /// </summary>
        private void MergeSingleHeaderRight(Microsoft.Office.Interop.Excel.Worksheet ws, int currentRow, int currentCol, int headerColCount, int rowStart, int columnStart)
        {
            try
            {
                int mergeEnd = currentCol;
                for (int i = currentCol; i < headerColCount; i++)
                {
                    Microsoft.Office.Interop.Excel.Range rightRange = (Microsoft.Office.Interop.Excel.Range)ws.Cells[(currentRow + rowStart), (i + 1 + columnStart)];
                    Microsoft.Office.Interop.Excel.Range currentRange = (Microsoft.Office.Interop.Excel.Range)ws.Cells[(currentRow + rowStart), (i + columnStart)];
                    if (currentRange.Value2 == null || rightRange.Value2 == null)
                    {
                        return;
                    }
                    // Row cells "A","A","B" starting at column 1 give mergeEnd 2, so columns 1-2
                    // are merged. The later start at column 2 then reads the non-top-left cell of
                    // that merge, which is empty, and returns.
                    if (rightRange.Value2.ToString() == currentRange.Value2.ToString())
                    {
                        mergeEnd++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (mergeEnd != currentCol)
                {
                    Microsoft.Office.Interop.Excel.Range range = ws.get_Range(ws.Cells[(currentRow + rowStart), (mergeEnd + columnStart)], ws.Cells[(currentRow + rowStart), (currentCol + columnStart)]);
                    Microsoft.Office.Interop.Excel.Range rangeEnd = (Microsoft.Office.Interop.Excel.Range)ws.Cells[(currentRow + rowStart), (mergeEnd + columnStart)];
                    string mergeValue = rangeEnd.Value2.ToString();
                    // Contents are cleared before merging so that Excel has only one value to
                    // keep, and the saved text is written back into the merged cell.
                    range.ClearContents();
                    range.MergeCells = true;
                    range.Value2 = mergeValue;
                }
            }
            catch
            {
                this.IsException = true;
                WriteFile.WriteLog("合并单元格错误");
            }
        }

        /// <summary>
        /// For each column, merges a header cell with the empty cells below it. Any failure is only
        /// logged here and does not set IsException.
        /// </summary>
        private void VMergeHeader(Microsoft.Office.Interop.Excel.Worksheet ws, int headerRowCount, int headerColCount, int rowStart, int columnStart)
        {
            try
            {
                for (int i = 1; i <= (headerColCount); i++)
                {
                    for (int j = 1; j <= (headerRowCount); j++)
                    {
                        // findMergeHeaderDown gives the last row of the block that starts at row
                        // j; with "A" in row 1 and rows 2-3 empty, it returns 3 and rows 1-3 are
                        // merged.
                        int index = findMergeHeaderDown(ws, j, i, headerRowCount, rowStart, columnStart);
                        if (index != -1)
                        {
                            WriteFile.WriteLog("index:" + index);
                            if (index != j)
                            {
                                Microsoft.Office.Interop.Excel.Range range = ws.get_Range(ws.Cells[(index + rowStart), (i + columnStart)], ws.Cells[(j + rowStart), (i + columnStart)]);
                                Microsoft.Office.Interop.Excel.Range rangeEnd = (Microsoft.Office.Interop.Excel.Range)ws.Cells[(j + rowStart), (i + columnStart)];
                                string mergeValue = rangeEnd.Value2.ToString();
                                range.ClearContents();
                                range.MergeCells = true;
                                range.Value2 = mergeValue;
                            }
                            // Moves j to the end of the block so the loop's j++ continues with the
                            // first row after the merged block.
                            j = index;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteFile.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// Returns the row just before the first non-empty cell below currentRow, headerRowCount
        /// when every cell below is empty, and -1 when a COM call throws.
        /// </summary>
        private int findMergeHeaderDown(Microsoft.Office.Interop.Excel.Worksheet ws, int currentRow, int currentCol, int headerRowCount, int rowStart, int columnStart)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Range currentRange = (Microsoft.Office.Interop.Excel.Range)ws.Cells[(currentRow + rowStart), (currentCol + columnStart)];
                for (int i = currentRow + 1; i <= (headerRowCount); i++)
                {
                    Microsoft.Office.Interop.Excel.Range downRange = (Microsoft.Office.Interop.Excel.Range)ws.Cells[(i + rowStart), (currentCol + columnStart)];
                    if (downRange.Value2 != null)
                    {
                        return i - 1;
                    }
                }
                return headerRowCount;
            }
            catch (Exception ex)
            {
                this.IsException = true;
                WriteFile.WriteLog("纵向合并单元格错误" + ex.Message);
                return -1;
            }
        }

        #region 填充数据
        /// <summary>
        /// Builds the whole data block in an object[rowCount, colCount] array and writes it to the
        /// sheet with one Value2 assignment. Columns are taken by name in dcImportFields order.
        /// Null and DBNull values stay null and become blank cells, and with no rows nothing is
        /// written.
        /// </summary>
        private void FillData(int startCol, int headerRowCount, DataTable dtSource, List<DataColumn> dcImportFields, Microsoft.Office.Interop.Excel.Worksheet ws, BackgroundWorker bwAsync, int rowStart, int columnStart)
        {
            int rowCount = dtSource.Rows.Count;
            int colCount = dcImportFields.Count;
            List<int> exceptionCol = new List<int>();
            object[,] objData = new object[rowCount, colCount];

            if (rowCount > 0)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    for (int col = 0; col < colCount; col++)
                    {
                        String columnName = dcImportFields[col].ColumnName;
                        object rawValue = dtSource.Rows[row][columnName];
                        if (rawValue != null && rawValue != (System.DBNull.Value))
                        {
                            // Format rules are keyed "TableName.ColumnName", and a matching rule
                            // takes priority over the column's data type.
                            string key = dtSource.TableName + "." + columnName.ToString();
                            if (StringFormatDic != null && StringFormatDic.ContainsKey(key))
                            {
                                string format = "";
                                foreach (KeyValuePair<string, string> kv in StringFormatDic)
                                {
                                    if (kv.Key == key)
                                    {
                                        format = kv.Value;
                                        break;
                                    }
                                }
                                try
                                {
                                    // The format string only selects a conversion and is never
                                    // used as a pattern: the output is DateTime.ToString(), the
                                    // short date or the long time of the current culture, and any
                                    // other format gives the raw text.
                                    switch (format)
                                    {
                                        case "yyyy-MM-dd HH:mm:ss":
                                            objData[row, col] = System.DateTime.Parse(rawValue.ToString()).ToString();
                                            break;
                                        case "yyyy-MM-dd":
                                            DateTime dday = System.DateTime.Parse(rawValue.ToString());
                                            objData[row, col] = dday.ToShortDateString().ToString();
                                            break;
                                        case "HH:mm:ss":
                                            DateTime dt = System.DateTime.Parse(rawValue.ToString());
                                            objData[row, col] = dt.ToLongTimeString().ToString();
                                            break;
                                        default:
                                            objData[row, col] = rawValue.ToString();
                                            break;
                                    }
                                }
                                catch (Exception)
                                {
                                    // When parsing fails, a value that CheckNum accepts and that
                                    // is 12 or more characters long gets a leading apostrophe,
                                    // which Excel reads as a text marker, so the number is not
                                    // turned into a rounded numeric cell.
                                    if (CheckNum(rawValue.ToString()) && rawValue.ToString().Length >= 12)
                                    {
                                        objData[row, col] = "'" + rawValue.ToString();
                                    }
                                    else
                                    {
                                        objData[row, col] = rawValue.ToString();
                                    }
                                    // This flag stays set for the rest of the instance's life and
                                    // makes SetDataStyle format every later date column as text.
                                    this.isException = true;
                                    theExceptionCol = col;
                                }
                            }
                            else if (dtSource.Columns[columnName].DataType == typeof(System.String))
                            {
                                // exceptionCol is filled here and later turns the listed columns
                                // into text-formatted ranges in SetColumnsDataStyle.
                                ParseStringColumnValue(row, col, rawValue, objData, exceptionCol);
                            }
                            else if (dtSource.Columns[columnName].DataType == typeof(System.DateTime))
                            {
                                DealOtherDateTime(col, row, objData, rawValue);
                            }
                            else
                            {
                                objData[row, col] = rawValue.ToString();
                            }
                        }
                    }

                    // Counts every source row, including rows whose values are all null.
                    sucessReadLine++;
                    //表头已报告10，数据占70
                    progressValue = 10 + (row + 1) * 70 / rowCount;
                    if (bwAsync != null)
                    {
                        bwAsync.ReportProgress(progressValue);
                    }
                }

                #region 数据写回Excel
                // The block starts right below the header and is resized to exactly rowCount ×
                // colCount cells, so it fits the array.
                Microsoft.Office.Interop.Excel.Range currentRange = (Microsoft.Office.Interop.Excel.Range)ws.Cells[(headerRowCount + 1 + rowStart), (startCol + columnStart)];
                currentRange = currentRange.get_Resize(rowCount, colCount);
                // Formats are set before the values are written, so columns marked "@" take their
                // values as text.
                SetColumnsDataStyle(dtSource, dcImportFields, ws, rowStart, headerRowCount, colCount, exceptionCol);
                currentRange.Value2 = objData;
            }
            #endregion
        }

        /// <summary>
        /// Sets number formats per exported column: "@" for columns listed in textColumns,
        /// otherwise date styling for DateTime source columns. Other columns keep their current
        /// format.
        /// </summary>
        private void SetColumnsDataStyle(DataTable dtSource, List<DataColumn> dcImportFields, Worksheet workSheet, int rowStart, int headerRowCount, int headerColCount, List<int> textColumns)
        {
            // With rowStart 0, 2 header rows and 50 data rows, the formatted range covers sheet
            // rows 1 to 53.
            int startNumLine = rowStart + 1;
            int EndNumLine = dtSource.Rows.Count + headerRowCount + rowStart + 1;
            for (int k = 1; k <= headerColCount; k++)
            {
                //Excel第k列是导出字段的第k个（字段可能是源表列的子集，顺序也可能不同）
                DataColumn myCol = dtSource.Columns[dcImportFields[k - 1].ColumnName];
                if (textColumns.Contains(k - 1))
                {
                    Microsoft.Office.Interop.Excel.Range rngText = workSheet.get_Range(workSheet.Cells[startNumLine, k], workSheet.Cells[EndNumLine, k]);
                    rngText.NumberFormatLocal = "@";
                }
                else if (myCol.DataType == typeof(DateTime))
                {
                    Microsoft.Office.Interop.Excel.Range rngData = workSheet.get_Range(workSheet.Cells[startNumLine, k], workSheet.Cells[EndNumLine, k]);
                    // The source column's ordinal plus one is passed because SetDataStyle takes a
                    // 1-based index into dt.Columns.
                    SetDataStyle(rngData, workSheet, dtSource, myCol.Ordinal + 1);
                }
            }
        }
        #endregion

        /// <summary>
        /// Hides the base SetDataStyle for calls made from this class. Date columns become
        /// text-formatted when any export value has failed date parsing, and the base styling is
        /// then applied in every case. Exceptions are swallowed.
        /// </summary>
        private void SetDataStyle(Microsoft.Office.Interop.Excel.Range rangeData, Microsoft.Office.Interop.Excel.Worksheet ws, DataTable dt, int i)
        {
            try
            {
                if (dt.Columns[i - 1].DataType == typeof(DateTime))
                {
                    if (isException == true)
                    {
                        rangeData.NumberFormatLocal = "@";
                    }
                }
                base.SetDataStyle(rangeData, ws, dt, i);
            }
            catch { }
        }

        /// <summary>
        /// Returns the largest number of characters after the first "." in any value of the column:
        /// "3.14" gives 2 and "12.5000" gives 4, and values without a dot are skipped.
        /// </summary>
        private int getDigit(DataTable dt, int column)
        {
            int _digits = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i][column].ToString() != "" && dt.Rows[i][column].ToString().Contains("."))
                {
                    int start = dt.Rows[i][column].ToString().IndexOf('.');
                    int end = dt.Rows[i][column].ToString().Length - 1;
                    int count = end - start;
                    if (count > _digits)
                    {
                        _digits = count;
                    }
                }
            }
            return _digits;
        }

        /// <summary>
        /// Three unanchored patterns: time, date and date-time. Because they are unanchored, each
        /// can match anywhere inside a longer string.
        /// </summary>
        private string[] getEditMask()
        {
            string[] masks = new string[3];
            masks[0] = @"\d+:\d+:\d+";
            masks[1] = @"\d+-\d+-\d+";
            masks[2] = @"\d+-\d+-\d+ \d+:\d+:\d+";
            return masks;
        }

        /// <summary>
        /// Returns the index of the first mask that matches, -1 for null or empty input, and 0 when
        /// nothing matches, so 0 can mean either a time match or no match. "1-2-3 4:5:6" returns 0,
        /// because the time mask is tested first.
        /// </summary>
        private int GetCheckValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return -1;
            }
            int index = 0;
            string[] masks = getEditMask();
            for (int i = 0; i < masks.Length; i++)
            {
                if (masks[i] != null)
                {
                    string mask = masks[i];
                    Regex reg = new Regex(mask);
                    if (reg.IsMatch(value))
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Null or empty input counts as valid; any other value is valid when at least one mask
        /// matches somewhere in it.
        /// </summary>
        private bool CheckValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            bool isMatch = false;
            string[] masks = getEditMask();
            for (int i = 0; i < masks.Length; i++)
            {
                if (masks[i] != null)
                {
                    string mask = masks[i];
                    Regex reg = new Regex(mask);
                    if (reg.IsMatch(value))
                    {
                        isMatch = true;
                        break;
                    }
                }
            }
            return isMatch;
        }

        /// <summary>
        /// Scans the row leftward from column currentCol-1 down to 0 and returns the first
        /// non-blank trimmed value, or "" when none exists: currentCol 3 checks columns 2, 1 and 0.
        /// </summary>
        private string FindNoEmptyHeaderLeft(DataTable dtSource, int currentCol, int currentRow)
        {
            for (int i = currentCol; i > 0; i--)
            {
                string value = dtSource.Rows[currentRow][i - 1].ToString().Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            return "";
        }
        #endregion

        /// <summary>
        /// 检测安装Office2003
        /// </summary>
        public bool ExistOffice2003()
        {
            // Returns false as soon as Excel.exe is found under the Office 14.0 or 12.0 Word
            // install path, and true only when it is found under 11.0 instead.
            bool isThisVersion = false;
            Microsoft.Win32.RegistryKey key;

            key = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey key1 = key.OpenSubKey(@"SOFTWARE\\Microsoft\\Office\\14.0\\Word\\InstallRoot\\");//Office14.0
            if (key1 != null)
            {
                string path = key1.GetValue("Path").ToString();
                // The registry Path value is joined directly to "Excel.exe", so the file is found
                // only when that value ends with a path separator.
                if (File.Exists(path + "Excel.exe"))
                {
                    isThisVersion = false;
                    return false;
                }
            }
            Microsoft.Win32.RegistryKey key2 = key.OpenSubKey(@"SOFTWARE\\Microsoft\\Office\\12.0\\Word\\InstallRoot\\");//Office12.0
            if (key2 != null)
            {
                string path = key2.GetValue("Path").ToString();
                if (File.Exists(path + "Excel.exe"))
                {
                    isThisVersion = false;
                    return false;
                }
            }
            Microsoft.Win32.RegistryKey key3 = key.OpenSubKey(@"SOFTWARE\\Microsoft\\Office\\11.0\\Word\\InstallRoot\\");//Office11.0
            if (key3 != null)
            {
                string path = key3.GetValue("Path").ToString();
                if (File.Exists(path + "Excel.exe"))
                {
                    isThisVersion = true;//将标志设定为是指定的版本
                }
            }
            return isThisVersion;
        }
    }
}
