/*
 * Exports a DataTable as an HTML 4.01 table with a separate stylesheet. DataExp and DataExpSync
 * produce the same output. They write the page head and an open header row, then the header cells
 * from WriteSingleHeader, one <TR> per row from WriteTxtData, and the closing tags. They then
 * create a folder named after the file beside it and write Resources.HtmlStyle into it as the
 * HtmlStyle.css the page links to. The two differ only in progress: DataExp reports through
 * bwAsync, while DataExpSync passes a null worker that WriteTxtData skips. Both reset the
 * inherited counters and return the number of rows written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.IO;
using System.Net;
using DataImpExp.Properties;

namespace DataImpExp.Data.Imp
{
    /// <summary>
    /// HTML文件
    /// </summary>
    class HtmlData:TxtData
    {

        #region Exp

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="filename">导出文件的路径</param>
        /// <param name="dcImportFields">步骤4选择的需要导出的字段</param>
        /// <param name="dtSource">导出源表为步骤4重新构造的表</param>
        /// <param name="titleType">导出的表头类型</param>
        /// <param name="bwAsync">异步线程</param>
        /// <returns>成功导入的行数</returns>
        public override int DataExp(string filename, List<DataColumn> dcImportFields, DataTable dtSource,
            DataImpExpProvider.TitleType titleType, BackgroundWorker bwAsync)
        {
            sucessReadLine = 0;
            progressValue = 0;
            StreamWriter sw = null;
            try
            {

                // fileTitle is the file name without its folder or last extension. It supplies the
                // page title and the stylesheet folder name. Example: C:\out\a.b.html gives
                // a.b.html and then a.b, and a name with no dot is kept whole. Only a backslash
                // counts as a folder separator.
                string fileTitle =filename.Substring(filename.LastIndexOf("\\")+1);
                fileTitle = fileTitle.LastIndexOf(".") < 0 ? fileTitle : fileTitle.Substring(0, fileTitle.LastIndexOf("."));

                FileInfo fi = new FileInfo(filename);//如果路径下的文件已经存在则会被覆盖
                // CreateText replaces any existing file and writes UTF-8.
                sw = fi.CreateText(); //创建文件

                //写入首行
                StringBuilder htmlSB = new StringBuilder("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">");
                htmlSB.Append("<HTML><HEAD><TITLE>" + fileTitle + "</TITLE>");
                // The href is relative, so the page picks up its style only while the
                // <title>_files folder sits next to it.
                htmlSB.Append("<LINK rel=\"stylesheet\" type=\"text/css\" href=\"" + fileTitle + "_files/HtmlStyle.css\"><BODY>");//引用自定义的css
                htmlSB.Append("<Table border = \"1\" border-color = \"#00000000\"><TR class = \"Header\">");
                sw.Write(htmlSB.ToString());
                
                //写入表头
                WriteSingleHeader(titleType, dcImportFields, sw);

                //每行记录结束后换行
                sw.Write("</TR>");
                progressValue += 10;
                // bwAsync must not be null here. Progress reaches 10 before any data row is
                // written.
                bwAsync.ReportProgress(progressValue);

                //导出表数据
                WriteTxtData(dtSource, dcImportFields, sw, bwAsync);
                sw.Write("</Table></BODY></HTML>");
                //创建文件目录
                string tempDir = filename.Substring(0, (filename.LastIndexOf("\\") + 1));
                // The folder is created after the page body has been written, and only if it is
                // missing.
                DirectoryInfo df = new DirectoryInfo(tempDir + fileTitle + "_files");
                if (!df.Exists)
                {
                    df.Create();
                }
                string tempPath = df.ToString() + "\\" + "HtmlStyle.css";//css文件
                // This overwrites any HtmlStyle.css already in the folder. If creating the folder
                // or opening this file fails, the exception is not caught here and propagates once
                // the outer finally has closed the page writer.
                StreamWriter s_w = new StreamWriter(tempPath);
                try
                {
                    // Errors while writing the stylesheet text are swallowed, so the export still
                    // returns its row count without the stylesheet.
                    s_w.Write(Resources.HtmlStyle);//将资源中的文本写入新建的css
                }
                catch
                {
                }
                finally 
                {
                    s_w.Close();
                }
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
        /// 同步导出数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="dtSource"></param>
        /// <param name="titleType"></param>
        /// <returns></returns>
        public override int DataExpSync(string fileName, List<DataColumn> dcImportFields, DataTable dtSource,
            DataImpExpProvider.TitleType titleType)
        {
            // This follows the same steps as DataExp but never reports progress, so no worker is
            // needed.
            sucessReadLine = 0;
            progressValue = 0;
            StreamWriter sw = null;
            try
            {

                string fileTitle = fileName.Substring(fileName.LastIndexOf("\\") + 1);
                fileTitle = fileTitle.LastIndexOf(".") < 0 ? fileTitle : fileTitle.Substring(0, fileTitle.LastIndexOf("."));

                FileInfo fi = new FileInfo(fileName);//如果路径下的文件已经存在则会被覆盖
                sw = fi.CreateText(); //创建文件

                //写入首行
                StringBuilder htmlSB = new StringBuilder("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">");
                htmlSB.Append("<HTML><HEAD><TITLE>" + fileTitle + "</TITLE>");
                htmlSB.Append("<LINK rel=\"stylesheet\" type=\"text/css\" href=\"" + fileTitle + "_files/HtmlStyle.css\"><BODY>");//引用自定义的css
                htmlSB.Append("<Table border = \"1\" border-color = \"#00000000\"><TR class = \"Header\">");
                sw.Write(htmlSB.ToString());

                //写入表头
                WriteSingleHeader(titleType, dcImportFields, sw);

                //每行记录结束后换行
                sw.Write("</TR>");

                //导出表数据
                WriteTxtData(dtSource, dcImportFields, sw, null);
                sw.Write("</Table></BODY></HTML>");
                //创建文件目录
                string tempDir = fileName.Substring(0, (fileName.LastIndexOf("\\") + 1));
                DirectoryInfo df = new DirectoryInfo(tempDir + fileTitle + "_files");
                if (!df.Exists)
                {
                    df.Create();
                }
                string tempPath = df.ToString() + "\\" + "HtmlStyle.css";//css文件
                StreamWriter s_w = new StreamWriter(tempPath);
                try
                {
                    s_w.Write(Resources.HtmlStyle);//将资源中的文本写入新建的css
                }
                catch
                {
                }
                finally
                {
                    s_w.Close();
                }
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
        /// 导出首行
        /// </summary>
        /// <param name="titleType"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        protected override bool WriteSingleHeader(DataImpExpProvider.TitleType titleType,
            List<DataColumn> dcImportFields, StreamWriter sw)
        {
            try
            {
                // Captions and column names are HTML-encoded, so a name such as a<b appears as
                // a&lt;b and does not break the markup. Any other titleType writes no cells, which
                // leaves an empty header row, and still returns true.
                if (titleType == DataImpExpProvider.TitleType.CHINESE)
                {
                    foreach (DataColumn dc in dcImportFields)
                    {
                        sw.Write("<TD>" + WebUtility.HtmlEncode(dc.Caption.ToString()) + "</TD>");
                    }
                    sw.Write(Environment.NewLine);
                }
                else if (titleType == DataImpExpProvider.TitleType.ENGLISH)
                {
                    foreach (DataColumn dc in dcImportFields)
                    {
                        sw.Write("<TD>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</TD>");
                    }
                    sw.Write(Environment.NewLine);
                }
                return true;
            }
            catch (Exception ex)
            {
                // A failure is reported only through this false result. The callers go on and
                // still close the header row.
                return false;
            }
        }

        /// <summary>
        /// 导出txt文件中的内容
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="dcImportFields"></param>
        /// <param name="sw"></param>
        protected override void WriteTxtData(DataTable dtSource, List<DataColumn> dcImportFields, StreamWriter sw, BackgroundWorker bwAsync)
        {
            try
            {
                foreach (DataRow dr in dtSource.Rows)
                {
                    sw.Write("<TR>");
                    foreach (DataColumn dc in dcImportFields)
                    {
                        // Convert.ToString turns a DBNull cell into an empty string, which gives
                        // an empty cell.
                        sw.Write("<TD>" + WebUtility.HtmlEncode(Convert.ToString(dr[dc.ColumnName])) + "</TD>");//不加双引号
                    }
                    sucessReadLine++;
                    sw.Write("</TR>");
                    sw.Write(Environment.NewLine);

                    //更新进度
                    progressValue = 10 + sucessReadLine * 90 / dtSource.Rows.Count;
                    if (bwAsync != null)
                    {
                        bwAsync.ReportProgress(progressValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is rethrown unchanged, so the caller's finally block closes the page
                // writer.
                throw;
            }
        }
        #endregion
    }
}
