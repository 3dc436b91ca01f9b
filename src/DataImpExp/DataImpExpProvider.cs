/*
 * Public entry point that callers configure through its fields and properties and then call to
 * export or import a DataTable or DataSet. Every method builds a fresh ExportDataForm or
 * ImportDataForm, copies the current settings into it, hooks importExportComplete to the form's
 * completion event and starts the work; settings are read only at call time, so they must be set
 * beforehand. Overloads without a file name open the form modally inside a using block, while
 * overloads with one keep it hidden and call its export or import method directly. Completion
 * events from any form are relayed through OnImportExportComplete.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data.OleDb;

namespace DataImpExp
{
    /// <summary>
    /// 导入导出核心类 
    /// </summary>
    public class DataImpExpProvider
    {
        /// <summary>
        /// Copied into every export form; the import methods do not pass it on.
        /// </summary>
        public List<int> selectedRows;
        public string DataMappingXml = "";
        public bool AppendSheet = false;
        /// <summary>
        /// 导入导出日志结果
        /// </summary>
        public string ImpExpLogResult { get; set; }

        /// <summary>
        /// Copied into every export and import form the methods create.
        /// </summary>
        public bool showResult = true;


        //录入导出的类型项
        public FileType fileType = FileType.ALL ;

        /// <summary>
        /// colType: all 所以字段,choosed用户选择字段
        /// </summary>
        internal enum ColType
        {
            ALL = 1,
            CHOOSEED = 2
        }

        internal enum HeaderType
        {
            SINGEL=1,
            MULT=2
        }

        //标题类型
        public enum TitleType
        {
            /// <summary>
            /// In the text reader and writer, CHINESE uses column captions for the header, ENGLISH
            /// uses column names, and NOTITLE writes no header and makes a text import find no
            /// columns.
            /// </summary>
            CHINESE=1,
            ENGLISH=2,
            NOTITLE=3
        }

        /// <summary>
        /// Same signature as a BackgroundWorker's RunWorkerCompleted handler, so the forms'
        /// completion arguments, including any Error, pass through unchanged.
        /// </summary>
        public delegate void ImportExportComplete(object sender, RunWorkerCompletedEventArgs e);

        /// <summary>
        /// 导入导出事件
        /// </summary>
        public event ImportExportComplete OnImportExportComplete;



        private string _templateFilePath = "";
        /// <summary>
        /// 导入模板路径
        /// </summary>
        public string TemplateFilePath
        {
            get { return _templateFilePath; }
            set { _templateFilePath = value; }
        }

        /// <summary>
        /// 英文-中文字段名 | 导出/导入数据源采用的字段名称更换为中文（导出/导入）
        /// </summary>
        /// ***采用中文时，字段名不要包含特殊符号***
        public Dictionary<string, string> DataSourceCaotionDic { get; set; }
        /// <summary>
        /// 在需要格式化的导出字段名称与格式化字符串的键值对
        /// </summary>
        public Dictionary<string, string> StringFormatDic { get; set; }

        /// <summary>
        /// 指定文件名(带路径) 直接导出（不会弹出对话框手动设置)
        /// </summary>
        public void DataExp(string fileName, DataTable dtSource)
        {
            // Hidden form with the file name preset and SyncExportData called directly, so no
            // dialog or file picker appears; TemplateFilePath and DataSourceCaotionDic are not
            // passed on this path.
            ExportDataForm exportDataForm = new ExportDataForm(dtSource);
            exportDataForm.ExportComplateEvent += new ImportExportComplete(importExportComplete);
            exportDataForm.SelectFile = fileType;
            exportDataForm.showResult = showResult;
            exportDataForm.selectedRows = this.selectedRows;
            exportDataForm.Visible = false;
            exportDataForm.fullFileName = fileName;
            exportDataForm.DataMappingXml = DataMappingXml;
            exportDataForm.StringFormatDic = StringFormatDic;
            exportDataForm.SyncExportData();
            //获取Excel操作日志
            this.ImpExpLogResult = exportDataForm.GetExportResult();
        }

        /// <summary>
        ///  根据datatable导出
        /// </summary>
        public void DataExp(DataTable dtSource)
        {
            using (ExportDataForm exportDataForm = new ExportDataForm(dtSource))
            {
                exportDataForm.ExportComplateEvent += new ImportExportComplete(importExportComplete);
                exportDataForm.SelectFile = fileType;
                exportDataForm.TemplateFilePath = this._templateFilePath;
                exportDataForm.showResult = showResult;
                exportDataForm.selectedRows = this.selectedRows;
                exportDataForm.Visible = false;
                exportDataForm.DataMappingXml = DataMappingXml;
                // This is the only overload that copies DataSourceCaotionDic into the form.
                exportDataForm.DataSourceCaotionDic = DataSourceCaotionDic;
                exportDataForm.StringFormatDic = StringFormatDic;
                // ShowDialog blocks until the form closes, so GetExportResult is read after the
                // user has finished with it.
                exportDataForm.ShowDialog();
                //获取Excel操作日志
                this.ImpExpLogResult = exportDataForm.GetExportResult();            
            }
        }

        /// <summary>
        ///  根据dataset导出
        /// </summary>
        public void DataExp(DataSet dtSet)
        {
            using (ExportDataForm exportDataForm = new ExportDataForm(dtSet))
            {
                exportDataForm.ExportComplateEvent += new ImportExportComplete(importExportComplete);
                exportDataForm.SelectFile = fileType;
                exportDataForm.TemplateFilePath = this._templateFilePath;

                exportDataForm.showResult = showResult;
                exportDataForm.selectedRows = this.selectedRows;

                exportDataForm.Visible = false;
                exportDataForm.DataMappingXml = DataMappingXml;
                exportDataForm.StringFormatDic = StringFormatDic;
                exportDataForm.ShowDialog();
                //获取操作日志
                this.ImpExpLogResult = exportDataForm.GetExportResult();
            }
        }

        /// <summary>
        /// 指定文件名(带路径) 直接导出（不会弹出对话框手动设置)
        /// </summary>
        public void DataExp(string fileName, DataSet dtSet)
        {
            ExportDataForm exportDataForm = new ExportDataForm(dtSet);
            exportDataForm.ExportComplateEvent += new ImportExportComplete(importExportComplete);
            exportDataForm.SelectFile = fileType;
            exportDataForm.showResult = showResult;
            exportDataForm.selectedRows = this.selectedRows;
            exportDataForm.Visible = false;
            exportDataForm.fullFileName = fileName;
            exportDataForm.DataMappingXml = DataMappingXml;
            exportDataForm.StringFormatDic = StringFormatDic;
            // Calls ExportData, where the other file-name overloads call SyncExportData;
            // SyncDataExp below is the DataSet variant that uses SyncExportData.
            exportDataForm.ExportData();
            //获取操作日志
            this.ImpExpLogResult = exportDataForm.GetExportResult();
        }

        /// <summary>
        /// 指定文件名(带路径) 直接同步导出（不会弹出对话框手动设置)
        /// </summary>
        public void SyncDataExp(string fileName, DataSet dtSet)
        {
            ExportDataForm exportDataForm = new ExportDataForm(dtSet);
            exportDataForm.ExportComplateEvent += new ImportExportComplete(importExportComplete);
            exportDataForm.SelectFile = fileType;
            exportDataForm.showResult = showResult;
            exportDataForm.selectedRows = this.selectedRows;
            exportDataForm.Visible = false;
            exportDataForm.fullFileName = fileName;
            exportDataForm.DataMappingXml = DataMappingXml;
            exportDataForm.StringFormatDic = StringFormatDic;
            exportDataForm.SyncExportData();
            //获取操作日志
            this.ImpExpLogResult = exportDataForm.GetExportResult();
        }

        ///<summary>
        /// 直接导入 (File文件)
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="dtSource">数据表</param>
        public void DataImp(string fileName, DataTable dtSource)
        {
            // Imports straight into dtSource through ImportData and, unlike the exports, records
            // no log result; TemplateFilePath and selectedRows are never passed to import forms.
            ImportDataForm impForm = new ImportDataForm(dtSource);
            impForm.ImporteComplateEvent += new ImportExportComplete(importExportComplete);
            impForm.Visible = false;
            impForm.selectFile = this.fileType;
            impForm.showResult = showResult;

            impForm.fullFileName = fileName;
            impForm.DataMappingXml = DataMappingXml;
            impForm.ImportData();
        }

        /// <summary>
        /// 直接导入
        /// </summary>
        public void DataImp(DataTable dtSource)
        {
            using (ImportDataForm impForm = new ImportDataForm(dtSource))
            {
                impForm.ImporteComplateEvent += new ImportExportComplete(importExportComplete);
                impForm.Visible = false;
                impForm.selectFile = this.fileType;
                impForm.showResult = showResult;

                impForm.DataMappingXml = DataMappingXml;
                impForm.ShowDialog();
            }
        }

        /// <summary>
        /// 直接导入
        /// </summary>
        public void DataImp(DataSet dataSet)
        {
            using (ImportDataForm impForm = new ImportDataForm(dataSet))
            {
                impForm.ImporteComplateEvent += new ImportExportComplete(importExportComplete);
                impForm.Visible = false;
                impForm.selectFile = this.fileType;
                impForm.showResult = showResult;

                impForm.DataMappingXml = DataMappingXml;
                impForm.ShowDialog();
            }

        }

        /// <summary>
        /// 导入导出完成
        /// </summary>
        private void importExportComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Relays only when something has subscribed; without a subscriber the completion is
            // not passed anywhere.
            if (OnImportExportComplete!=null)
            {
                OnImportExportComplete(sender, e);
            }
        }
    }
}
