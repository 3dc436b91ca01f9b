/*
 * Imports rows from a file read through an OLE DB connection into a destination DataTable, and
 * provides Excel formatting helpers for exporting subclasses. DataImp drives the import: the
 * subclass's connection string feeds ReadDataTable, which fills a table from TableName, trims
 * configured leading rows and columns for Excel files and drops all-null rows. ReadHeader then
 * collects the column captions, MatchDataTableHeader pairs them with the import fields, and
 * FillData copies matched cells row by row. The shared progressValue counter reaches 15 before
 * FillData scales the remaining work up to 100. DataImp logs errors and sets IsException instead
 * of throwing, while GetTableNames rethrows.
 */
using System;
using System.Collections.Generic;
using DataImpExp.Util;
using System.Data.OleDb;
using System.Data;
using System.ComponentModel;
using static DataImpExp.DataImpExpProvider;

using DataImpExp.Data;
using System.Text.RegularExpressions;
using System.Linq;

namespace DataImpExp
{
    abstract class OledbFile:IData
    {
        /// <summary>
        /// Progress percentage shared by ReadDataTable, ReadHeader and FillData; each of them adds
        /// to it, so DataImp must reset it before a new import.
        /// </summary>
        protected int progressValue;

        /// <summary>
        /// Count of rows added to the destination in the current import; DataImp returns it.
        /// </summary>
        protected int sucessReadLine;

        private String tableName;
        public String TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

		/// <summary>
		/// Matches digit strings of two or more characters that start with zero, such as "007"; a
		/// lone "0" does not match.
		/// </summary>
		private static Regex _serialReg = new Regex(@"^[0]+\d+$");
		/// <summary>
		/// Matches any non-empty string of digits, with or without leading zeros.
		/// </summary>
		private static Regex _numberReg = new Regex(@"^[0-9]+\d*$");

        /// <summary>
        /// Set to true by each logged failure and never cleared by this class, so it stays set
        /// across later calls on the same instance.
        /// </summary>
        protected bool isException = false;

        public bool IsException
        {
            get { return isException; }
            set { isException = value; }
        }

        /// <summary>
        /// Keys take the form "TableName.ColumnName"; values are .NET format strings that
        /// SetColumnDataStyle maps to Excel number formats.
        /// </summary>
        private Dictionary<string, string> stringFormatDic;
        public Dictionary<string, string> StringFormatDic
        {
            get { return stringFormatDic; }
            set { stringFormatDic = value; }
        }

        /// <summary>
        /// Export is left to each file-type subclass.
        /// </summary>
        public abstract int DataExp(string filename,List<System.Data.DataColumn> dcImportFields,System.Data.DataTable dtSource, TitleType titleType, BackgroundWorker bwAsync);

        public virtual int DataImp(string fileName, List<System.Data.DataColumn> dcImportFields, DataTable dtDestion, TitleType titleType, BackgroundWorker bwAsync)
        {
            // Both counters restart so that progress and the returned count cover this call only.
            sucessReadLine = 0;
            progressValue = 0;

            try
            {
                string strConnction = getStrConnBase(fileName);
                // The destination table's name is the key DataMappingMgr uses to look up settings
                // in DataMappingXml.
                string dataSourceID = dtDestion.TableName; 

                // The file extension decides whether Excel row and column skipping is applied.
                DataTable dtSource = ReadDataTable(dataSourceID, strConnction, TableName, bwAsync, GetFileTypeByName(fileName));
                int headerCount = GetHeaderRowCount(dcImportFields);
                List<string> headerList = ReadHeader(dtSource, headerCount, bwAsync);
                //查询匹配的列
                Dictionary<int, int> dMatchCols = MatchDataTableHeader(dtDestion.TableName, headerList, dcImportFields, titleType, bwAsync);

                // With no matched column nothing can be copied, so the import stops and returns 0.
                if (dMatchCols == null || dMatchCols.Count == 0)
                {
                    IsException = true;
                    WriteFile.WriteLog("无匹配字段");
                    return 0 ;
                }
                //取得数据起始行和数据保存的键标志开始列
                
                int importStartRow = DataMappingMgr.GetImportDataStartRow(dataSourceID, this.DataMappingXml);
                int dataStartRowIndex = DataMappingMgr.GetDataStartRowIndex(dataSourceID, DataMappingXml);

                // FillData skips source rows before importStartRow. A configured start at or below
                // the header depth starts right after the headers; otherwise the start is shifted
                // back by the data-start index. For example, importStartRow 5, dataStartRowIndex 3
                // and one header row give a start index of 2.
                if (importStartRow <= headerCount)
                {
                    importStartRow = headerCount;
                }
                else
                {
                    importStartRow -= dataStartRowIndex;
                }
                
                //填充数据
                FillData(dtSource, dtDestion, dMatchCols, importStartRow, bwAsync, dcImportFields);

            }
            catch (NullReferenceException ex)
            {
                // A NullReferenceException is logged as missing data; any other error is logged as
                // a failed import.
                IsException = true;
                WriteFile.WriteLog("没有数据" + ex.Message);

            }
            catch (Exception ex)
            {
                IsException = true;
                WriteFile.WriteLog("程序错误，导入失败" + ex.Message);

            }
          
            // After a caught exception this returns the number of rows added before the failure.
            return sucessReadLine;
        }


        protected DataTable ReadDataTable(string dataSourceID, string strConnction, string strTableName, BackgroundWorker bwAsync, FileType fileType)
        {
            DataSet ds = new DataSet();
            try
            {
                using (OleDbConnection oleDbConn = new OleDbConnection(strConnction))
                {
                    OleDbDataAdapter oleDbAdapter = new OleDbDataAdapter();
                    oleDbConn.Open();
                    progressValue += 5;
                    bwAsync.ReportProgress(progressValue);
                    // The table name is bracket-quoted with each ] doubled; a null TableName
                    // becomes empty brackets.
                    OleDbCommand oleDbcmd = new OleDbCommand("Select * From [" + (strTableName ?? string.Empty).Replace("]", "]]") + "]", oleDbConn);

                    oleDbAdapter.SelectCommand = oleDbcmd;
                    oleDbAdapter.Fill(ds, strTableName);
                    oleDbConn.Close();
                }
                progressValue += 5;
                bwAsync.ReportProgress(progressValue);
            }
            catch (Exception ex)
            {
                IsException = true;
                WriteFile.WriteLog("数据文件打开出错" + ex.Message);
                
            }
            // Only the first table of the DataSet is used, which is the one just filled.
            DataTable dt = ds.Tables[0];

            //执行xml设定的跳行、跳列规则
            if (fileType == FileType.EXCEL && dt != null)
            {
                //跳行
                int skipRows = DataMappingMgr.GetDataStartRowIndex(dataSourceID, DataMappingXml);
                int skipCols = DataMappingMgr.GetDataStartColumnIndex(dataSourceID, DataMappingXml);

                // Removes skipRows - 1 leading rows, and only when the table has at least skipRows
                // rows; for example, a setting of 3 drops two rows, and a setting of 1 removes
                // nothing.
                if (skipRows > 0 && dt.Rows.Count >= skipRows)
                {
                    //去除前面跳过的行
                    for (int i = 0; i < skipRows - 1; i++)
                    {
                        dt.Rows.RemoveAt(0);
                    }
                    
                }
                // Columns follow the same rule but without a count check: a setting of 4 drops the
                // first three columns.
                if (skipCols > 0)
                {
                    //去除前面跳过的列
                    for (int j = 0; j < skipCols - 1; j++)
                    {
                        dt.Columns.RemoveAt(0);
                    }
                }
            }
            
            DeleteEmptyRows(dt);

			//时间：2008-12-29
			//目的：将原值和净值转换为带两位小数的字符串
			//start
			bool isNoMacthData = false;
			// The first remaining row is treated as the caption row; the flag becomes true if any
			// cell in it equals either of the two captions, and an empty table skips the check.
			for (int col = 0; dt.Rows.Count > 0 && col < dt.Columns.Count; col++)
			{
				if (dt.Rows[0][col].ToString().Trim() == "设备原值" || dt.Rows[0][col].ToString().Trim() == "设备净值")
					isNoMacthData = true;				
			}
			if (isNoMacthData)
			{
				// Data rows start at index 1, below the caption row. Each non-blank cell under
				// either caption is parsed as a double, rounded to two places and written back
				// through ToString, so 1234.5678 becomes 1234.57. A non-numeric value throws out
				// of this method.
				for (int row = 1; row < dt.Rows.Count; row++)
				{
					for (int col = 0; col < dt.Columns.Count; col++)
					{
						double cellvalue = 0;
						//空单元格不转换
						if (dt.Rows[0][col].ToString().Trim() == "设备原值" && dt.Rows[row][col].ToString().Trim() != "")
						{			
							cellvalue = Convert.ToDouble(dt.Rows[row][col].ToString());
							cellvalue = Math.Round(cellvalue, 2);
							dt.Rows[row][col] = cellvalue.ToString();
						}

						if (dt.Rows[0][col].ToString().Trim() == "设备净值" && dt.Rows[row][col].ToString().Trim() != "")
						{				
							cellvalue = Convert.ToDouble(dt.Rows[row][col].ToString());
							cellvalue = Math.Round(cellvalue, 2);
							dt.Rows[row][col] = cellvalue.ToString();
						}
					}					
                }
			}
			//end

            return dt;
        }

        private void DeleteEmptyRows(DataTable temp)
        {
            if (temp != null)
            {
                // A row counts as empty only when every column is DBNull; empty strings keep the
                // row. With no columns, isEmpty stays false and nothing is removed.
                for (int i = 0; i < temp.Rows.Count; i++)
                {
                    DataRow dr = temp.Rows[i];
                    Boolean isEmpty = false;
                    foreach (DataColumn dc in temp.Columns)
                    {
                        if (dr[dc] == System.DBNull.Value)
                        {
                            isEmpty = true;
                        }
                        else
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    if (isEmpty)//某行为空  
                    {
                        temp.Rows.RemoveAt(i);
                        i--;//为空后删除一行，下标要往前移一位  
                    }
                }
            }
        }

        protected FileType GetFileTypeByName(string fileName)
        {
            // The text after the last dot, compared in lower case, picks the type; a name with no
            // dot is compared as a whole.
            string[] names = fileName.Split('.');
            string fileType = names[names.Length - 1];
            switch (fileType.ToLower())
            {
                case "txt":
                    {
                        return FileType.TXT;
                    }
                case "xlsx":
                case "xls":
                    {
                        return FileType.EXCEL;
                    }
                case "csv":
                    {
                        return FileType.CSV;
                    }
                case "mdb":
				case "accdb":
                    {
                        return FileType.ACCESS;
                    }
                default:
                    {
                        return FileType.UNSUPPORT;
                    }
            }
        }

		protected virtual int FillData(DataTable dtSource, DataTable dtDestion, Dictionary<int, int> dMatchCols, int iheaderCount, BackgroundWorker bwAsync, List<System.Data.DataColumn> headers)
		{
            sucessReadLine = 0;
			// Source row i becomes one destination row; rows before iheaderCount are skipped.
			for (int i = iheaderCount; i < dtSource.Rows.Count; i++)
			{
				DataRow drDestion = dtDestion.NewRow();
				//一行中所有列
				foreach (int dMatchColKey in dMatchCols.Keys)
				{
                    try
                    {
                        //当是空或空字符的数据时则不赋值
                        if ((dtSource.Rows[i][dMatchColKey] == DBNull.Value) || string.IsNullOrEmpty(dtSource.Rows[i][dMatchColKey].ToString()))
                        {
                            continue;
                        }
                        try
                        {
                            // Byte arrays are copied unchanged; other values pass through
                            // Convert.ChangeType to the source column's own type before being
                            // stored in the matched destination column.
                            if (dtSource.Columns[dMatchColKey].DataType == typeof(byte[]))
                            {
                                drDestion[dMatchCols[dMatchColKey]] = dtSource.Rows[i][dMatchColKey];
                            }
                            else
                            {
                                drDestion[dMatchCols[dMatchColKey]] = Convert.ChangeType(dtSource.Rows[i][dMatchColKey], dtSource.Columns[dMatchColKey].DataType);
                            }
                        }
                        catch (Exception e)
                        {
                            // A cell error is logged with a 1-based row number and the destination
                            // column's caption, and the loop moves on to the next column.
                            IsException = true;
                            WriteFile.WriteLog("导入数据：第" + (sucessReadLine + 1).ToString() + "行  \"" + dtDestion.Columns[dMatchCols[dMatchColKey]].Caption 
                                + "\"  出现错误：" + Environment.NewLine + "原因：" + e.Message);

                        }

                    }
                    catch (Exception ex)
                    {
                        IsException = true;
                        WriteFile.WriteLog("导入数据：第" + (sucessReadLine + 1).ToString() + "行  \"" + dtDestion.Columns[dMatchCols[dMatchColKey]].Caption
                            + "\"  出现错误：" + Environment.NewLine + "原因：" + ex.Message);
                        
                    }
				}

				// The row is added even when some of its cells failed, so sucessReadLine counts
				// rows added, not rows without errors.
				dtDestion.Rows.Add(drDestion);

				sucessReadLine++;
				//读表、读表头已报告15，其余按行推进到100
				progressValue = 15 + (i + 1) * 85 / dtSource.Rows.Count;
				bwAsync.ReportProgress(progressValue);
			}
			return sucessReadLine;
		}

        /// <summary>
        /// Returns each source column's caption in column order and adds the last 5 of the 15
        /// progress points reported before FillData.
        /// </summary>
        protected virtual List<string> ReadHeader( DataTable dtSource, int headerRowCount, BackgroundWorker bwAsync)
        {
            List<string> result = new List<string>();

            foreach (DataColumn dc in dtSource.Columns)
            {
                 result.Add(dc.Caption);
            }

            progressValue += 5;
            bwAsync.ReportProgress(progressValue);
            return result;
        }

        /// <summary>
        /// Each subclass builds the OLE DB connection string for its file type; DataImp and
        /// GetTableNames both depend on it.
        /// </summary>
        protected abstract string getStrConnBase(string fileName);

        protected static void SetColumnDataStyle(Microsoft.Office.Interop.Excel.Range rangeData, DataTable dt, int i, Dictionary<string, string> stringFormatDic)
        {
            // i is 1-based as in Excel, so column i - 1 of dt is used, and the key looks like
            // "Table.Column".
            string columnFullName = dt.TableName + "." + dt.Columns[i - 1].ColumnName.ToString();  //设备.设备编码
            if (stringFormatDic != null && stringFormatDic.ContainsKey(columnFullName))  //字符、日期、时间格式
            {
                string formatValue = "";
                foreach (KeyValuePair<string, string> item in stringFormatDic)
                {
                    if (item.Key == columnFullName)
                    {
                        formatValue = item.Value;
                        break;
                    }
                }
                // Known .NET date and time patterns map to Excel's own patterns; any other
                // configured value, or a column with no entry, gets text format.
                switch (formatValue)
                {
                    case "yyyy-MM-dd HH:mm:ss":
                        rangeData.NumberFormatLocal = "yyyy-mm-dd hh:mm:ss";
                        break;
                    case "yyyy-MM-dd":
                        rangeData.NumberFormatLocal = "yyyy-mm-dd";
                        break;
                    case "HH:mm:ss":
                        rangeData.NumberFormatLocal = "hh:mm:ss";
                        break;
                    default:
                        rangeData.NumberFormatLocal = "@";//文本格式
                        break;
                }
            }
            else
            {
                rangeData.NumberFormatLocal = "@";//文本格式
            }
        }
		internal static bool CheckNum(string src)
		{
			// Accepts only positive integers written without a leading zero, so "123" passes but
			// "0123" and "0" do not.
			if (System.Text.RegularExpressions.Regex.IsMatch(src, @"^[1-9]\d*$"))
				return true;
			else
				return false;
		}
		protected static void ParseStringColumnValue(int j, int k, Object cellvalue, Object[,] sData, List<int> textStyleColumns)
		{
		    	// This value leaves column k untouched only when it is a positive integer shorter
		    	// than 12 digits; long integers, zero-led digit strings and all other values add k
		    	// once to textStyleColumns. The cell is stored as text at sData[j, k] in every
		    	// case.
		    	if (CheckNum(cellvalue.ToString()))//字符类型的数字，防止数字变成以E+方式的字符串
		    	{
		        	if (cellvalue.ToString().Length >= 12)
		            {
		                 if (!textStyleColumns.Contains(k))
		                 {
		                     textStyleColumns.Add(k);
		                 }
		             }
		         }
				 else if (CheckSerialNumber(cellvalue.ToString()))
				 {
					 if (!textStyleColumns.Contains(k))
					 {
						 textStyleColumns.Add(k);
					 }
				 }
		        else
		        {
		            if (!textStyleColumns.Contains(k))
		            {
		                textStyleColumns.Add(k);
		            }
		        }
		        sData[j, k] = cellvalue.ToString(); 
		}
		protected void SetRangeDataStyle(Microsoft.Office.Interop.Excel.Range contentRange)
        {
                    contentRange.Font.Size = 10;//字体大小
                    contentRange.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;//右边单竖线
                    contentRange.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;//底部单横线
                    contentRange.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;//顶部单横线
                    contentRange.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;//左边单竖线
 
                    contentRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
                    contentRange.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
 
                    // AutoFit runs before WrapText so that widths follow the unwrapped content;
                    // the loop below then caps any column wider than 50, and longer text wraps
                    // inside that width.
                    contentRange.EntireColumn.AutoFit();
                    contentRange.WrapText = true;

                    foreach (Microsoft.Office.Interop.Excel.Range column in contentRange.EntireColumn)
                    {
                        if (System.Convert.ToInt32(column.ColumnWidth) > 50)
                        {
                            column.ColumnWidth = 50;
                        }
                    }

        }

		protected void SetColumnsDataStyle(DataTable dtSource, Microsoft.Office.Interop.Excel.Worksheet workSheet,int rowStart ,int headerRowCount, int headerColCount)
		{
			// The range runs from rowStart + 1 to rowStart + headerRowCount + row count + 1; with
			// rowStart 0, one header row and 10 data rows, that is rows 1 to 12.
			int startDateRow = rowStart + 1;//修改时间格式的起始行号
			int endDateRow = dtSource.Rows.Count + headerRowCount+ rowStart + 1;//修改时间格式的尾行号
			// Excel columns are 1-based, so worksheet column i matches dtSource column i - 1; only
			// DateTime columns are formatted.
			for (int i = 1; i <= headerColCount; i++)
			{
				DataColumn dc = dtSource.Columns[i - 1];

				if (dc.DataType == typeof(System.DateTime))
				{
					Microsoft.Office.Interop.Excel.Range rangeDate = workSheet.get_Range(workSheet.Cells[startDateRow, i], workSheet.Cells[endDateRow, i]);
					SetDataStyle(rangeDate, workSheet, dtSource, i);
				}
			}
		}
		protected void SetColumnsDataStyle(DataTable dtSource, Microsoft.Office.Interop.Excel.Worksheet workSheet, int rowStart, int headerRowCount, int headerColCount, List<int> textColumns)
        {
                    int startDateRow = rowStart + 1;//修改时间格式的起始行号
                    int endDateRow = dtSource.Rows.Count + headerRowCount + rowStart + 1;//修改时间格式的尾行号
 
                    for (int i = 1; i <= headerColCount; i++)
                    {
                        DataColumn dc = dtSource.Columns[i - 1];
 
                        // textColumns holds zero-based indices and takes priority, so such a
                        // column gets text format even when its type is DateTime.
                        if (textColumns.Contains(i - 1))
                        {
                            Microsoft.Office.Interop.Excel.Range rangText = workSheet.get_Range(workSheet.Cells[startDateRow, i], workSheet.Cells[endDateRow, i]);
                            rangText.NumberFormatLocal = "@";//文本格式
                        }
                        else if (dc.DataType == typeof(System.DateTime))
                        {
                            Microsoft.Office.Interop.Excel.Range rangeDate = workSheet.get_Range(workSheet.Cells[startDateRow, i], workSheet.Cells[endDateRow, i]);
                            SetDataStyle(rangeDate, workSheet, dtSource, i);
                        }
                    }
         }


		protected void SetDataStyle(Microsoft.Office.Interop.Excel.Range rangeData, Microsoft.Office.Interop.Excel.Worksheet ws, DataTable dt, int i)
		{
			try
            {
				// Both branches apply StringFormatDic through SetColumnDataStyle; any exception
				// from Excel is swallowed and the range is left as it was.
				if (dt.Columns[i - 1].DataType == typeof(System.DateTime))
                {
                    SetColumnDataStyle(rangeData, dt, i, StringFormatDic);
                }
                else
                {
                    SetColumnDataStyle(rangeData, dt, i, StringFormatDic);
                }
			}
			catch { }
		}

		protected static void DealOtherDateTime(int k, int j, Object[,] sData, Object cellvalue)
		{
			// k is the column and j the row, the reverse of the sData[j, k] order. A value at
			// exactly midnight is stored as a short date string in the current culture; any other
			// time keeps the original text. Unparseable text throws a FormatException.
			DateTime dtime = DateTime.Parse(cellvalue.ToString());

			if (dtime.TimeOfDay.ToString() == "00:00:00")
			{
                sData[j, k] = dtime.ToShortDateString();
			}
			else
			{
                sData[j, k] = cellvalue.ToString();		
			}
		}
		
		protected string GetValueNotNull(DataTable dt, int columnIndex)
		{
			 
			// Returns the text of the first non-empty cell in the column; DBNull prints as empty,
			// so null cells are skipped. An empty or all-blank column gives "".
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (!string.IsNullOrEmpty(dt.Rows[i][columnIndex].ToString()))
				{
					return dt.Rows[i][columnIndex].ToString();
				}
			}

			return "";
		}
		protected void SetHeaderStyle(Microsoft.Office.Interop.Excel.Range rangeHeader)
		{
			try
			{
				rangeHeader.Font.Name = "微软雅黑";//字体
				rangeHeader.Font.Size = 11;
				rangeHeader.Font.Bold = true;
 
				rangeHeader.Borders.Weight = 2;
				rangeHeader.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;//单竖线
				 
				rangeHeader.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;//水平居中
				rangeHeader.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;//垂直居中
 
                // Header cells use Excel's localized general format instead of the text format
                // applied to data ranges.
                rangeHeader.NumberFormatLocal = "G/通用格式";
			}
			catch { }
		}

        /// <summary>
        /// 如果存在一个单元格内的数据是长整数格式，而下面的数据是非长整数格式，将会导致其他数据向后移动一个坐标格。
        /// 例如，A1:"555555555555555"，A2:"abcdef".这样的情况，导入后将会是如下这样：A1:"555555555555555", B2:"abcdef"
        /// 现增加此种列头对应的单元格中所有单元格的值都是长整数格式的要求，如果不满足将不发生导入。
        /// </summary>
        protected static Boolean IsSerialNoColumn(DataTable dt, int i)
        {
            // The first non-empty value decides the result: a zero-led digit string returns true,
            // a non-digit value returns false, and plain digits let the scan continue. A column
            // holding only blanks or only numbers without leading zeros returns false.
            foreach (DataRow dr in dt.Rows)
            {
                if (!string.IsNullOrEmpty(dr[i].ToString()))
				{
					if (_serialReg.IsMatch(dr[i].ToString()))
						return true;

					if (!_numberReg.IsMatch(dr[i].ToString()))
						return false;
                }
            }

            return false;
        }

		internal static bool CheckSerialNumber(string cellValue)
		{
			// Uses the same test as _serialReg: "00123" is true and "123" is false.
			return _serialReg.IsMatch(cellValue);
		}
        
        #region IData 成员




        public DataTable GetTableNames(String fileName)
        {
            string strConnction = getStrConnBase(fileName);
            // The connection is closed in finally; the schema table is already filled when it is
            // returned, so it stays usable. Any error propagates to the caller.
            OleDbConnection oleDbConn = new OleDbConnection(strConnction);
            try
            {

                //打开连接
                oleDbConn.Open();
                //通过表架构组获取表名
                DataTable dt = oleDbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                return dt;

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //关闭连接
                oleDbConn.Close();
            }
        }



        protected Dictionary<int, int> MatchDataTableHeader(String dataSourceID, List<String> headers,List<System.Data.DataColumn> dcImportFields, TitleType titleType, BackgroundWorker bwAsync)
        {
            // The result maps a source column index to an index in dcImportFields.
            TableMapping tableMapping = DataMappingMgr.GetTableMapping(dataSourceID, this.DataMappingXml);

            Dictionary<int, int> result = new Dictionary<int, int>();

            if (tableMapping != null)
            {//使用设定的映射关系

                List<String> strImportCaptions = ListUtil.GetImportFieldsCaption(dcImportFields);

                //读入表头，表头按列进行匹配
                for (int i = 0; i < headers.Count; i++)
                {

                    int index = -1;
                    // With a mapping, header i takes the first import field j for which some
                    // FieldMapping with Import set has SourceField equal to that field's caption
                    // and DestField equal to the header, both compared without case. Headers with
                    // no such field are left out.
                    for (int j = 0; j < dcImportFields.Count; j++)
                    {
                        bool macthed = false;

                        foreach (FieldMapping r in tableMapping.FieldList)
                        {

                            if (r.SourceField.Equals(dcImportFields[j].Caption, StringComparison.OrdinalIgnoreCase)
                                && r.DestField.Equals(headers[i], StringComparison.OrdinalIgnoreCase) && r.Import)
                            {
                                macthed = true;
                                break;
                            }
                        }

                        if (macthed)
                        {
                            index = j;
                            break;
                        }

                    }
                    if (index > -1)
                    {
                        result.Add(i, index);
                    }
                }



            }
            else
            {
                //map中的key是数据源中的列的索引，value是导入的列的索引

                //中文匹配
                if (titleType == TitleType.CHINESE)
                {
                    //获取导入列标题
                    List<String> captions = ListUtil.GetImportFieldsCaption(dcImportFields);
                    //读入表头，表头按列进行匹配
                    for (int j = 0; j < headers.Count; j++)
                    {
                        // Without a mapping, CHINESE matches headers against captions and ENGLISH
                        // against column names, using exact, case-sensitive IndexOf that picks the
                        // first field when entries repeat. Any other titleType leaves the result
                        // empty. Two equal headers both map to the same field, because keys are
                        // header positions.
                        int k = captions.IndexOf(headers[j]);
                        if (k != -1)
                        {
                            result.Add(j, k);
                        }
                    }
                }
                else if (titleType == TitleType.ENGLISH)//英文匹配
                {
                    List<String> names = ListUtil.GetImportFieldsName(dcImportFields);
                    for (int j = 0; j < headers.Count; j++)
                    {
                        int k = names.IndexOf(headers[j]);
                        if (k != -1)
                        {
                            result.Add(j, k);
                        }
                    }

                }

              }

            return result;
        }


        protected int GetHeaderRowCount(List<System.Data.DataColumn> dcImportFields)
        {
            int headerRowCount = 1;
            foreach (System.Data.DataColumn dc in dcImportFields)
            {

                // A caption's depth is its number of '|'-separated parts, so "Asset|Code" has
                // depth 2; the result is the largest depth and is at least 1.
                int cnt = dc.Caption.Split('|').Length;
                headerRowCount = headerRowCount > cnt ? headerRowCount : cnt;
            }
            return headerRowCount;
        }

        public virtual int DataExpSync(string fileName,List<System.Data.DataColumn> dcImportFields, DataTable dtSource, TitleType titleType)
        {
            // This base version exports nothing and returns 0.
            return 0;
        }


        #endregion

        #region IData 成员

        public bool AppendSheet
        {
            get;
            set;
        }

        #endregion

        #region IData 成员


        /// <summary>
        /// XML settings passed to DataMappingMgr for start rows, skipped columns and field
        /// mappings.
        /// </summary>
        public string DataMappingXml
        {
            get;
            set;
        }
        #endregion

        #region IData 成员


        public int SheetIndex
        {
            get;
            set;
        }

        #endregion
    }
}
