/*
 * Provides small file helpers for the data import and export code. Static members read or
 * overwrite a whole text file and keep one log file per day under the application's
 * TempDir\DataImpExplog folder. Another static member builds a <ParamInfos> XML string from log
 * keys. The instance method WriteLine appends a line to FileName inside the folder FilePath, so
 * both properties must be set before it is called. The logging methods never throw to their
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace DataImpExp
{
    class WriteFile
    {
        private string _FilePath = "";//文件路径
        private string _FileName = "";
        public string FilePath
        {
            get { return _FilePath; }
            set { _FilePath = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
      
        /// <summary>
        /// 通过文件路径读文件
        /// </summary>
        /// <param name="filepath">绝对路径请包含文件扩展名</param>
        /// <returns></returns>
        public static string GetText(string filepath)
        {
            // StreamReader detects the encoding from a byte-order mark and falls back to UTF-8.
            using (StreamReader sr = new StreamReader(filepath))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// 通过文件路径写文件
        /// </summary>
        /// <param name="filepath">绝对路径</param>
        /// <param name="myStr">写入参数</param>
        public static void WriteText(string filepath,string myStr)
        {
            // This replaces any existing content, and WriteLine adds a line break after myStr.
            using (StreamWriter sw = new StreamWriter(filepath))
            {
                sw.WriteLine(myStr);
            }
        }

        public static void CreateLog()
        {
            // There is one file per calendar day, named from the current date in yyyyMMdd form.
            string strLogFileName = DateTime.Now.ToString("yyyyMMdd") + ".log";
            try
            {
                if (!System.IO.Directory.Exists(Application.StartupPath + "\\TempDir\\DataImpExplog\\"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\TempDir\\DataImpExplog\\");
                }

                FileInfo aLogFile = new FileInfo(Application.StartupPath + "\\TempDir\\DataImpExplog\\" + strLogFileName);
                // CreateText truncates an existing file, so calling this on a day that already has
                // a log empties it. WriteLog calls it only when the file does not exist yet.
                using (StreamWriter LogFileWriter = aLogFile.CreateText())
                {
                    LogFileWriter.Close();
                }
            }
            catch
            {
            }
        }

        public static void WriteLog(string sMsg)
        {
            // Only the empty string is skipped. A null message passes this check and is written as
            // an empty message under the timestamp.
            if (sMsg != "")
            {
                string strLogFileName = DateTime.Now.ToString("yyyyMMdd") + ".log";
                try
                {
                    if (!System.IO.Directory.Exists(Application.StartupPath + "\\TempDir\\DataImpExplog\\"))
                    {
                        System.IO.Directory.CreateDirectory(Application.StartupPath + "\\TempDir\\DataImpExplog\\");
                    }

                    FileInfo aLogFile = new FileInfo(Application.StartupPath + "\\TempDir\\DataImpExplog\\" + strLogFileName);
                    if (!aLogFile.Exists)
                    {
                        CreateLog();
                    }
                    using (StreamWriter LogFileWriter = aLogFile.AppendText())
                    {
                        // Each entry holds the local time in the current culture's format, then
                        // the message, then a blank line produced by the extra line break.
                        LogFileWriter.WriteLine(DateTime.Now + Environment.NewLine + sMsg + Environment.NewLine);
                        LogFileWriter.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Logging failures are printed to the console and go no further.
                    Console.WriteLine(ex.Message);
                }
            }
        }
        
        /// <summary>
        /// 根据日志生成参数
        /// </summary>
        /// <param name="resultLog"></param>
        /// <param name="dataSourceNameDic"></param>
        /// <param name="logDic"></param>
        /// <returns></returns>
        public static string GenerateLog(string resultLog, Dictionary<string, string> dataSourceNameDic,Dictionary<string,int> logDic)
        {
            string ParamInfoStr = "";
            // logDic must not be null. Each key becomes one parameter block with three values
            // written through ParamAnalytic.
            if (logDic.Count > 0)//要生成日志
            {
                foreach (KeyValuePair<string, int> keyPair in logDic)
                {
                    ParamParse.ParamAnalytic paraAna = new ParamParse.ParamAnalytic();
                    paraAna.WriteParamText("xzsj", "是");
                    paraAna.WriteParamText("zylx", "3");

                    string dataSourceParaName = "";//数据源参数，打开过程中该参数的名称
                    if (dataSourceNameDic != null && dataSourceNameDic.ContainsKey(keyPair.Key))
                    {
                        // A key that is missing from dataSourceNameDic, or a null dictionary,
                        // leaves the name empty. Example: key K gives 打开功能节点:(K)， followed by
                        // resultLog.
                        dataSourceParaName = dataSourceNameDic[keyPair.Key];
                    }
                    paraAna.WriteParamText("bcsm", "打开功能节点:" + dataSourceParaName + "(" + keyPair.Key + ")，" + resultLog);
                    ParamInfoStr += paraAna.GetParamXMLStr();
                }
            }
            //封装根元素
            if (ParamInfoStr != null)
            {
                // ParamInfoStr starts as an empty string and is never null here, so the root
                // element is always added. An empty logDic gives <ParamInfos></ParamInfos>.
                ParamInfoStr = "<ParamInfos>" + ParamInfoStr + "</ParamInfos>";
            }
            return ParamInfoStr;
        }

        //写入行文字
        public bool WriteLine(string dataText)
        {
            FileStream fs = null;
            StreamWriter sw = null;
            bool isSuccess = true;
            try
            {
                string tempURL = _FilePath;
                // If FilePath is left empty, CreateDirectory throws and the method returns false.
                if (!Directory.Exists(tempURL))
                {
                    Directory.CreateDirectory(tempURL);
                }
                tempURL = tempURL + @"\" + _FileName;
                if (!File.Exists(tempURL))
                {
                    FileStream fs1 = File.Create(tempURL);
                    fs1.Close();
                }

                // While this handle is open, no other handle may share the file. If another
                // process already holds it, this open fails and the method returns false.
                fs = new FileStream(tempURL, FileMode.Append, FileAccess.Write, FileShare.None);
                fs.Seek(0, SeekOrigin.End);

                sw = new StreamWriter(fs, Encoding.UTF8);
                sw.WriteLine(dataText);
                // The streams are closed and set to null on success, so the finally block, which
                // closes them after a failure, does not close them twice.
                if (sw != null)
                {
                    sw.Close();
                    sw = null;
                }
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
            }
            finally
            {
                try
                {
                    if (sw != null)
                    {
                        sw.Close();
                        sw = null;
                    }
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }
                catch
                {
                }
                
            }
            return isSuccess;
        }

    }
}
