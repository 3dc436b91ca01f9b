/*
 * Reads and writes tab-separated text files for the import and export framework. DataImp takes the
 * first line as the header, maps each header position to a destination column through
 * MatchTableHeader, and ReadTxtData then adds one row per non-empty line. The export methods write
 * one header line through WriteSingleHeader followed by one line per source row through
 * WriteTxtData. progressValue and sucessReadLine are shared by these steps and reset at every
 * entry point: header matching reports up to 10, export rows fill 10 to 100, and sucessReadLine,
 * the number of rows read or written, is what each entry point returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ADODB;
using System.Data.OleDb;
using DataImpExp.Util;
using System.IO.Ports;
using System.ComponentModel;

namespace DataImpExp.Data.Imp
{
    internal class TxtData:IData
    {
        protected int progressValue = 0;

        protected int sucessReadLine = 0;
        #region IData 成员

        public virtual string StrConnBase { get; set; }

        public virtual string TableName { get; set; }

        /// <summary>
        /// Set to true by DataImp when no header matches or when reading throws; the export methods
        /// leave it untouched.
        /// </summary>
        private bool isException;
        /// <summary>
        /// 是否失败
        /// </summary>
        public bool IsException
        {
            get { return isException; }
            set { isException = value; }
        }


        private Dictionary<string, string> stringFormatDic;
        /// <summary>
        /// 在需要格式化的导出字段名称与格式化字符串的键值对
        /// </summary>
        public Dictionary<string, string> StringFormatDic
        {
            get { return stringFormatDic; }
            set { stringFormatDic = value; }
        }


        public virtual int DataImp(string fileName, List<DataColumn> dcImportFields, DataTable dtDestion, DataImpExpProvider.TitleType titleType,
            BackgroundWorker bwAsync)
        {
            // Returns the number of rows added to dtDestion; rows added before a failure stay in
            // the table and are counted. bwAsync must not be null, because header matching reports
            // progress on it unconditionally.
            sucessReadLine = 0;
            progressValue = 0;
            StreamReader sr = null;
            try
            {
                //打开文连接
                FileStream fs = new FileStream(fileName, FileMode.Open);
                sr = new StreamReader(fs, TxtEncode.getencoding(fs));
                //读取txt文本的头信息
                string[] sHeaders = ReadHeader(sr);
                //匹配数据库的表中的头信息
                Dictionary<int, string> dMatchCols = MatchTableHeader(ref dtDestion, sHeaders, dcImportFields, titleType, bwAsync);
                // NOTITLE has no branch in MatchTableHeader, so an import with that title type
                // always ends here with 0 and isException set.
                if (dMatchCols == null || dMatchCols.Count == 0)
                {
                    isException = true;
                    WriteFile.WriteLog("无匹配字段");
                    return 0;
                }
                //读取txt文本的数据信息
                ReadTxtData(ref dtDestion, sr, dMatchCols, bwAsync);
            }
            catch
            {
                isException = true;
                WriteFile.WriteLog("程序错误，导入失败！");
            }
            finally
            {
                if (sr != null)
                {
                    // Closing the reader also closes the FileStream it wraps.
                    sr.Close();
                }
            }
            return sucessReadLine;
        }

        public virtual int DataExp(string filename, List<DataColumn> dcImportFields, DataTable dtSource, DataImpExpProvider.TitleType titleType, BackgroundWorker bwAsync)
        {
            // Always overwrites, since both branches call CreateText, which truncates an existing
            // file. There is no catch, so an I/O error reaches the caller after the writer is
            // closed; bwAsync is used directly after the header, so it must be non-null and allow
            // progress reports.
            sucessReadLine = 0;
            progressValue = 0;
            StreamWriter sw = null;
            try
            {
                FileInfo fi = new FileInfo(filename);
                if (!fi.Exists)
                {
                    sw = fi.CreateText();
                }
                else
                {
                    //handle splash the exist file if covered
                    sw = fi.CreateText();
                }
                //// 写入头信息
                WriteSingleHeader(titleType, dcImportFields, sw);
                progressValue += 10;
                bwAsync.ReportProgress(progressValue);
                //// 写入TXT文件数据
                WriteTxtData(dtSource, dcImportFields,sw, bwAsync);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
            return sucessReadLine;
        }

        public virtual int DataExpSync(string fileName, List<DataColumn> dcImportFields, DataTable dtSource, DataImpExpProvider.TitleType titleType)
        {
            sucessReadLine = 0;
            progressValue = 0;
            StreamWriter sw = null;
            try
            {
                FileInfo fi = new FileInfo(fileName);
                if (!fi.Exists)
                {
                    sw = fi.CreateText();
                }
                else
                {
                    //已有的文件被覆盖，多表导出时后面的表接在文件后面
                    sw = SheetIndex > 0 ? fi.AppendText() : fi.CreateText();
                }
                //// 写入头信息
                WriteSingleHeader(titleType, dcImportFields, sw);
                //// 写入TXT文件数据
                WriteTxtData(dtSource, dcImportFields, sw, null);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
            return sucessReadLine;
        }

        public bool AppendSheet { get; set; }

        public string DataMappingXml { get; set; }

        /// <summary>
        /// Read only by DataExpSync, where it chooses between overwriting and appending to an
        /// existing file.
        /// </summary>
        public int SheetIndex { get; set; }

        /// <summary>
        /// 读取解构头
        /// </summary>
        private string[] ReadHeader(StreamReader sr)
        {
            //读取第一行
            string readLine = sr.ReadLine();
            //拆分第一行
            string[] sHeaders = readLine.Split('\t');
            // A file with no lines makes ReadLine return null and the Split call throw, which
            // DataImp's catch records as a failed import.
            return sHeaders;
        }


        /// <summary>
        /// 匹配头信息
        /// </summary>
        private Dictionary<int, string> MatchTableHeader(ref DataTable dt, string[] sHeaders, List<DataColumn> dcImportFields, DataImpExpProvider.TitleType titleType,
            BackgroundWorker bwAsync)
        {
            // Maps file column position to destination ColumnName, leaving out header cells that
            // match nothing. Cells are compared exactly against captions for CHINESE or column
            // names for ENGLISH; temp indexes dcImportFields directly, so the helper's list must
            // keep the same order as dcImportFields.
            Dictionary<int, string> dMatchCols = new Dictionary<int, string>();
            if (titleType == DataImpExpProvider.TitleType.CHINESE)
            {
                List<string> listCaptions = ListUtil.GetImportFieldsCaption(dcImportFields);
                for (int i = 0; i < sHeaders.Length; i++)
                {
                    int temp = listCaptions.IndexOf(sHeaders[i]);
                    if (temp != -1)
                    {
                        dMatchCols.Add(i, dcImportFields[temp].ColumnName);
                    }
                    // Spreads header matching over 0 to 10: with 5 headers, i = 0 gives 100 / 50 =
                    // 2 and i = 4 gives 500 / 50 = 10.
                    progressValue = (i + 1) * 100 / (sHeaders.Length * 10);
                    bwAsync.ReportProgress(progressValue);
                }
            }
            else if (titleType == DataImpExpProvider.TitleType.ENGLISH)
            {
                List<string> listCols = ListUtil.GetImportFieldsName(dcImportFields);
                for (int i = 0; i < sHeaders.Length; i++)
                {
                    int temp = listCols.IndexOf(sHeaders[i]);
                    if (temp != -1)
                    {
                        dMatchCols.Add(i, dcImportFields[temp].ColumnName);
                    }
                    progressValue = (i + 1) * 100 / (sHeaders.Length * 10);
                    bwAsync.ReportProgress(progressValue);
                }
            }
            return dMatchCols;
        }

        /// <summary>
        /// 读取TXT数据
        /// </summary>
        private int ReadTxtData(ref DataTable dt, StreamReader sr, Dictionary<int, string> dMatchCols, BackgroundWorker bwAsync)
        {
            sucessReadLine = 0;
            while (!sr.EndOfStream)
            {
                string readLine = sr.ReadLine();
                // Blank lines are skipped and not counted, so logged line numbers count only
                // non-empty data lines after the header.
                if (!string.IsNullOrEmpty(readLine))
                {
                    //拆分
                    string[] sRecordsCols = readLine.Split('\t');
                    //构建一条新记录
                    DataRow drNew = dt.NewRow();
                    foreach (int iIndex in dMatchCols.Keys)
                    {
                        try
                        {
                            // A value the column cannot store, or a position past the end of a
                            // short line, is logged with the line count and the column caption;
                            // the remaining cells still load and the row is added with that column
                            // left at its default.
                            drNew[dMatchCols[iIndex]] = sRecordsCols[iIndex];
                        }
                        catch (Exception e)
                        {
                            WriteFile.WriteLog("导入数据：第" + (sucessReadLine + 1) + "行  \"" + dt.Columns[dMatchCols[iIndex]].Caption +
                                "\"  出现错误：" + Environment.NewLine + "原因：" + e.Message);
                        }
                    }
                    dt.Rows.Add(drNew);
                    sucessReadLine++;
                    // progressValue is not advanced while reading, so each row re-reports the
                    // value left by header matching.
                    bwAsync.ReportProgress(progressValue);
                }
            }
            return sucessReadLine;
        }

        /// <summary>
        /// 写入头信息
        /// </summary>
        protected virtual bool WriteSingleHeader(DataImpExpProvider.TitleType titleType, List<DataColumn> dcImportFields, StreamWriter sw)
        {
            bool isSuccess = false;
            try
            {
                // Every name is followed by a tab, so the header ends with a tab before the
                // newline just like the data lines; NOTITLE writes no header line. Errors are
                // swallowed and reported only through the false return.
                if (titleType == DataImpExpProvider.TitleType.CHINESE)
                {
                    //遍历列头
                    foreach (DataColumn dc in dcImportFields)
                    {
                        sw.Write(dc.Caption.ToString() + "\t");
                    }
                    sw.Write(Environment.NewLine);
                }
                else if (titleType == DataImpExpProvider.TitleType.ENGLISH)
                {
                    //遍历列头
                    foreach (DataColumn dc in dcImportFields)
                    {
                        sw.Write(dc.ColumnName.ToString() + "\t");
                    }
                    sw.Write(Environment.NewLine);
                }
                isSuccess = true;
            }
            catch(Exception )
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// 写入TXT文件数据
        /// </summary>
        protected virtual void WriteTxtData(DataTable dtSource, List<DataColumn> dcImportFields, StreamWriter sw, BackgroundWorker bwAsync)
        {
            try
            {
                foreach (DataRow dr in dtSource.Rows)
                {
                    foreach (DataColumn dc in dcImportFields)
                    {
                        // Values are turned to text by string concatenation, so DBNull becomes an
                        // empty cell; columns are looked up by ColumnName, so dcImportFields must
                        // name columns that exist in dtSource.
                        sw.Write(dr[dc.ColumnName] + "\t");
                    }
                    sucessReadLine++;
                    sw.Write(Environment.NewLine);
                    //进度条
                    progressValue = 10 + sucessReadLine * 90 / dtSource.Rows.Count;
                    if (bwAsync != null)
                    {
                        bwAsync.ReportProgress(progressValue);
                    }
                }
            }
            catch(Exception )
            {
                // Rethrows with the original stack, so a write failure reaches the caller of
                // DataExp or DataExpSync.
                throw;
            }
        }
        #endregion
    }
}
