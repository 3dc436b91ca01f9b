/*
 * Moves tabular data between a DataTable and a comma-separated text file. Import reads the file
 * through the Jet OLE DB text driver, matches its header row to the requested columns, and passes
 * the column map and a computed start row to FillData. Export writes a header line and then one
 * quoted line per source row in GB2312. Both directions reset the inherited sucessReadLine and
 * progressValue counters first and return sucessReadLine.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using ADOX;

namespace DataImpExp.Data.Imp
{
    /// <summary>
    /// CSV文件，继承OleDB文件
    /// </summary>
    class CSVData : OledbFile
    {
        /// <summary>
        /// 获取连接串 
        /// </summary>
        /// <param name="fileDir">文件所在路径</param>
        /// <returns></returns>
        protected override string getStrConnBase(string fileDir)
        {
            // HDR=Yes tells the Jet text driver that the first line holds column names, and IMEX=1
            // makes it read mixed-type columns as text. The {0} slot receives what DataImp passes
            // in, which is its fileName argument.
            string strConnBase = "provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Text;HDR=Yes;IMEX=1';";
            return string.Format(strConnBase, fileDir);
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="dtDestion"></param>
        /// <param name="titleType"></param>
        /// <param name="bwAsync"></param>
        /// <returns></returns>
        public override int DataImp(string fileName, List<DataColumn> dcImportFields, DataTable dtDestion, 
            DataImpExpProvider.TitleType titleType, BackgroundWorker bwAsync)
        {
            //导入方式，如果有待匹配字段，则读取待匹配字段
            sucessReadLine = 0;
            // These are reset here so that a failure before FillData returns 0, not a count left
            // from an earlier call on this instance.
            progressValue = 0;
            try
            {
                string strConnBase = getStrConnBase(fileName);
                string strTableName = dtDestion.TableName;
                DataTable dtCSVData = ReadDataTable(strTableName, strConnBase, TableName, bwAsync, GetFileTypeByName(TableName));
               
                //获取导入文件的表头信息（真实字段字源）
                int iStartRow = GetHeaderRowCount(dcImportFields);
                List<string> lstHeader = ReadHeader(dtCSVData, iStartRow, bwAsync);
               
                //进行匹配并保存源数据索引（第几列开始）与真实字段之间对应关系
                Dictionary<int, int> dicImport = MatchDataTableHeader(dtDestion.TableName, lstHeader, dcImportFields, titleType, bwAsync);
                // If no column matches, nothing is written: the error flag is set, the reason is
                // logged, and 0 is returned without touching dtDestion.
                if (null == dicImport || dicImport.Count == 0)
                {
                    isException = true;
                    WriteFile.WriteLog("无匹配字段");
                    return 0;
                }

                //读取年度数据开始行
                int iStartRowRS = DataMappingMgr.GetImportDataStartRow(strTableName, DataMappingXml);
                int iDataStartRow = DataMappingMgr.GetDataStartRowIndex(strTableName, DataMappingXml);
                // Turns the configured import start row into an offset into dtCSVData. Example:
                // with iStartRow 1, a configured start of 5 and a data start index of 2, the
                // offset is 3. A configured start at or before the header becomes 0.
                if (iStartRowRS <= iStartRow)
                {
                    iStartRowRS = 0;
                }
                else
                {
                    iStartRowRS = iStartRowRS - iDataStartRow;
                }

                //写数据
                FillData(dtCSVData, dtDestion, dicImport, iStartRowRS, bwAsync, dcImportFields);
            }
            catch (System.NullReferenceException ex)
            {
                // Both catch blocks only set isException and log, so callers learn of a failure
                // through that flag.
                isException = true;
                WriteFile.WriteLog("没有数据" + ex.Message);
            }
            catch (Exception ex)
            {
                isException = true;
                WriteFile.WriteLog("程序错误，导入失败" + ex.Message);
            }

            return sucessReadLine;
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="dtSource"></param>
        /// <returns></returns>
        public override int DataExp(string fileName, List<DataColumn> dcImportFields, DataTable dtSource,
            DataImpExpProvider.TitleType titleType, BackgroundWorker bwAsync)
        {
            sucessReadLine = 0;
            progressValue = 0;
            StreamWriter sw = null;          
            try
            {
                // FileMode.Create replaces any existing file. There is no catch, so I/O errors
                // reach the caller after the finally block closes the writer, which also closes
                // fileStream.
                FileStream fileStream = new FileStream(fileName, FileMode.Create);
                sw = new StreamWriter(fileStream, Encoding.GetEncoding("gb2312"));

               //写入首行
                WriteSingleHeaderCSV(titleType, dcImportFields, sw);
                progressValue += 10;
                // bwAsync must not be null and must allow progress reports. The header step brings
                // progress to 10.
                bwAsync.ReportProgress(progressValue);

                //写入数据
                WriteCSVData(dtSource, dcImportFields, sw, bwAsync);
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

        /// <summary>
        /// 同步导出
        /// </summary>
        public override int DataExpSync(string fileName, List<DataColumn> dcImportFields, DataTable dtSource,
            DataImpExpProvider.TitleType titleType)
        {
            // WorkerReportsProgress is set because ReportProgress throws InvalidOperationException
            // on a worker that does not allow it.
            return DataExp(fileName, dcImportFields, dtSource, titleType, new BackgroundWorker() { WorkerReportsProgress = true });
        }

        /// <summary>
        /// 导出首行
        /// </summary>
        /// <param name="titleType"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        private bool WriteSingleHeaderCSV(DataImpExpProvider.TitleType titleType, List<DataColumn> dcImportFields, StreamWriter sw)
        {
            try
            {
                // Every field name is followed by a comma, including the last one. A titleType
                // other than CHINESE or ENGLISH writes no header line and still returns true.
                if (titleType == DataImpExpProvider.TitleType.CHINESE)
                {
                    foreach (DataColumn dc in dcImportFields)
                    {
                        sw.Write(dc.Caption.ToString() + ',');
                    }
                    sw.Write(Environment.NewLine);               
                }
                else if (titleType == DataImpExpProvider.TitleType.ENGLISH)
                {
                    foreach (DataColumn dc in dcImportFields)
                    {
                        sw.Write(dc.ColumnName.ToString() + ',');
                    }
                    sw.Write(Environment.NewLine);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="sw"></param>
        /// <param name="bwAsync"></param>
        private void WriteCSVData(DataTable dtSource, List<DataColumn> dcImportFields, StreamWriter sw, BackgroundWorker bwAsync)
        {
            try
            {
                foreach (DataRow dr in dtSource.Rows)
                {
                    foreach (DataColumn dc in dcImportFields)
                    {
                        //加入文本标识符，值中的双引号写成两个
                        sw.Write("\""+"\t" + dr[dc.ColumnName].ToString().Replace("\"", "\"\"")+ "\"" + ',');
                    }
                    sw.Write(Environment.NewLine);
                    sucessReadLine++;

                    //更新进度
                    progressValue = 10 + sucessReadLine * 90 / dtSource.Rows.Count;
                    bwAsync.ReportProgress(progressValue);
                }
            }
            catch (Exception ex)
            {
                // The error is rethrown unchanged, so DataExp's finally block closes the file and
                // the caller still sees the error.
                throw;
            }
        }
    }
}
