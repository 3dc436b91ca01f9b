/*
 * A modal WinForms dialog that imports rows from a text, Excel, Access or CSV file into a caller's
 * DataTable, or into each table of a DataSet. Browsing sets fullFileName, which decides from its
 * extension which options panel to show and enables OK; OK then starts a BackgroundWorker whose
 * DoWork picks an IData reader for that file type and calls its DataImp with the shared column
 * list dcImportFields. When the worker finishes, the completion handler merges the imported rows
 * into the caller's table, raises ImporteComplateEvent, closes the form, logs a summary and can
 * show it. A file must be chosen before OK, because the OK button starts disabled and only
 * InitWindowByFileType enables it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DataImpExp.Data;
using DataImpExp.Data.Imp;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Global;

namespace DataImpExp
{
    class ImportDataForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Replaces the designer captions with strings looked up for the current culture, using
        /// this form's resource section and each control's name as the key. It must run after
        /// InitializeComponent, which creates the controls it writes to.
        /// </summary>
        private void ApplyGlobalUIResource()
        {
            this.b_OK.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "b_OK.Text");
            this.b_Cancel.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "b_Cancel.Text");
            this.b_chooseFields.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "b_chooseFields.Text");
            this.statusStrip1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "statusStrip1.Text");
            this.toolStripStatusLabel1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "toolStripStatusLabel1.Text");
            this.gb_access.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "gb_access.Text");
            this.multipleCbx2.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "multipleCbx2.Text");
            this.ce_isNoPass.Properties.Caption = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "ce_isNoPass.Properties.Caption");
            this.b_getAccessTable.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "b_getAccessTable.Text");
            this.labelControl15.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl15.Text");
            this.labelControl14.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl14.Text");
            this.labelControl16.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl16.Text");
            this.gb_excel.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "gb_excel.Text");
            this.multipleCbx.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "multipleCbx.Text");
            this.labelControl18.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl18.Text");
            this.b_brower.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "b_brower.Text");
            this.labelControl2.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl2.Text");
            label1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "label1.Text");
            this.labelControl13.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl13.Text");
            this.labelControl11.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl11.Text");
            this.labelControl8.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl8.Text");
            this.labelControl10.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl10.Text");
            this.labelControl7.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl7.Text");
            this.labelControl4.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "labelControl4.Text");
            this.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "ImportDataForm.Text");


               
        }

        /// <summary>
        /// When non-empty, Excel imports look up a table mapping for each table name and use a
        /// TemplateExcelData reader when one is found; multi-table Access imports use the mapping's
        /// table name as the source table.
        /// </summary>
        public string DataMappingXml { get; set; }

        /// <summary>
        /// Raised from the completion handler after the merge and before the form closes, passing
        /// the worker's completed args so subscribers can inspect Error and Cancelled.
        /// </summary>
        public event DataImpExpProvider.ImportExportComplete ImporteComplateEvent;

   
        /// <summary>
        /// Single-table imports overwrite this count, while multi-table imports add each table's
        /// count to it.
        /// </summary>
        public int successLinesCount ;    //导入成功的行数
        /// <summary>
        /// Passed to ImpExpFileDialog when browsing.
        /// </summary>
        public FileType selectFile; //选择文件类型
        public string fullFileName="";//完整的文件名
        public string resultString=""; //导入结果
        /// <summary>
        /// When true, the completion handler shows the result text in a CompleteResult dialog after
        /// logging it.
        /// </summary>
        public bool showResult;//是否显示结果
        public bool AddNewSheet;
        /// <summary>
        /// Created on first use and set back to null when it closes with a usable result or is
        /// cancelled, so the next click builds a new one from the current column list.
        /// </summary>
        AdvanceFrom advanceForm;    //高级导入选项
        /// <summary>
        /// Columns handed to DataImp. This starts as every column of the cloned table and is
        /// replaced by the advanced form's selection; multi-table runs clear and refill it for each
        /// table.
        /// </summary>
        List<DataColumn> dcImportFields = new List<DataColumn>();
        /// <summary>
        /// Created in ImportData and cleared in the completion handler; the cancel button and
        /// FormClosing treat a non-null value as a run that may still be in progress.
        /// </summary>
        public BackgroundWorker backworker;
        /// <summary>
        /// Reader chosen in DoWork; the completion handler reads its IsException flag.
        /// </summary>
        IData iData;
        /// <summary>
        /// Schema-only copy of the caller's table that the import fills; its rows reach the
        /// caller's table only through SyncMergeDataTable.
        /// </summary>
        DataTable sourceData;
        DataTable originalSourceData;
        /// <summary>
        /// Only the DataSet constructor sets this, and only multi-table mode reads it.
        /// </summary>
        DataSet dataSet;
        /// <summary>
        /// Set by either "all" checkbox; it makes DoWork loop over every table in dataSet instead
        /// of importing one sheet or table.
        /// </summary>
        bool IsMultiple;
        private FileType fileType;
        /// <summary>
        /// Options panel currently shown, or null for TXT and CSV files, which have no options.
        /// </summary>
        GroupBox currentGroupBox;
        /// <summary>
        /// Form height right after InitializeComponent, used by ResetHeight as the height with no
        /// options panel.
        /// </summary>
        int initHeight;

        public ImportDataForm(DataTable sourceData)
        {
            try
            {
                InitializeComponent();
                ApplyGlobalUIResource();
                initHeight = this.Height;
                ResetHeight();
                // Clone copies only the columns and constraints, so the import writes into this
                // copy and the caller's table stays untouched until the merge at completion.
                this.sourceData = sourceData.Clone();
                this.originalSourceData = sourceData;
                // Every column is selected for import until the advanced form narrows the list.
                foreach (DataColumn dc in this.sourceData.Columns)
                {
                    dcImportFields.Add(dc);
                }

                IsMultiple = false;
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// This constructor leaves sourceData, originalSourceData and dcImportFields empty, so it
        /// is meant for multi-table mode, which fills the column list per table; the merge at
        /// completion is skipped because both tables are null.
        /// </summary>
        public ImportDataForm(DataSet dataSet)
        {
            InitializeComponent();
            ApplyGlobalUIResource();
            initHeight = this.Height;
            ResetHeight();
            this.dataSet = dataSet;
        }
        /// <summary>
        /// 调整form的高度
        /// </summary>
        private void ResetHeight()
        {
            // Grows the form by the visible panel plus a 10-pixel gap; for example, with an
            // initHeight of 200, the 73-pixel Excel panel gives 283 and the 150-pixel Access panel
            // gives 360.
            if (currentGroupBox == null)
                this.Height = initHeight;
            else
                this.Height = initHeight + currentGroupBox.Height + 10;
        }
        /// <summary>
        /// 对应不同的文件类型切换透明层
        /// </summary>
        /// <param name="gb"></param>
        private void changeToGroupBox(GroupBox gb)
        {
            // The old panel is hidden before the new one is shown, so at most one panel is
            // visible, and passing null hides them all and restores the base height.
            if (currentGroupBox != null)
                currentGroupBox.Visible = false;

            currentGroupBox = gb;

            if (currentGroupBox != null)
                currentGroupBox.Visible = true;

            ResetHeight();
        }
        /// <summary>
        /// 获取excel的表名
        /// </summary>
        /// <returns></returns>
        private string GetExcelTableNames()
        {
            // Fills the sheet combo from the schema table that ExcelData.GetTableNames returns:
            // column 2 holds each table name, and the trailing '$' is trimmed off. Names that
            // become equal after trimming are added once. Any exception is shown in a message box
            // and yields an empty string.
            try
            {
                OledbFile oledbData = new ExcelData();
                DataTable dbNames = oledbData.GetTableNames(fullFileName);
                cb_excel_sheet.Properties.Items.Clear();
                string tableName;
                for (int i = 0; i < dbNames.Rows.Count; i++)
                {
                    tableName = dbNames.Rows[i][2].ToString().TrimEnd('$');

                    if (!cb_excel_sheet.Properties.Items.Contains(tableName))
                    {
                        ComboBoxItem item = new ComboBoxItem(tableName);
                        cb_excel_sheet.Properties.Items.Add(item);
                    }

                }
                // This picks the position of the last schema row; for example, three rows with no
                // duplicates select the third sheet. The method returns that selection's text.
                cb_excel_sheet.SelectedIndex = dbNames.Rows.Count - 1;
                return cb_excel_sheet.Text.Trim();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return "";
            }

        }
        /// <summary>
        /// 获取Access的表名
        /// </summary>
        /// <returns></returns>
        private string GetAccessTableNames()
        {
            // Lists Access tables using the credentials from CreateAccessData, skipping rows whose
            // type column (index 3) is "SYSTEM TABLE" or "ACCESS TABLE", and selects the first
            // remaining one. It has no catch, so connection errors reach the callers, each of
            // which handles them.
            OledbFile oledbData = CreateAccessData();
            DataTable dbNames = oledbData.GetTableNames(fullFileName);
            cb_access_table.Properties.Items.Clear();

            for (int i = 0; i < dbNames.Rows.Count; i++)
            {
                if (dbNames.Rows[i][3].ToString().Trim().Equals("SYSTEM TABLE"))
                    continue;

                if (dbNames.Rows[i][3].ToString().Trim().Equals("ACCESS TABLE"))
                    continue;

                ComboBoxItem item = new ComboBoxItem(dbNames.Rows[i][2].ToString());
                cb_access_table.Properties.Items.Add(item);

            }
            cb_access_table.SelectedIndex = 0;

            return cb_access_table.Text.Trim();

        }
        /// <summary>
        /// 创建Access数据操作类，不是匿名登录时带上用户名和密码
        /// </summary>
        /// <returns></returns>
        private AccessData CreateAccessData()
        {
            // With the anonymous box checked, no user name or password is set on the reader.
            AccessData accessData = new AccessData();
            if (!ce_isNoPass.Checked)
            {
                accessData.userName = te_username.Text.Trim();
                accessData.passwd = te_passwd.Text;
            }
            return accessData;
        }
        /// <summary>
        /// 根据文件类型初始化窗口
        /// </summary>
        private void InitWindowByFileType()
        {
            // The type is computed before the empty check; an empty name splits to a single empty
            // extension and maps to UNSUPPORT. If the file dialog is cancelled, the previous
            // fullFileName is still set and the window is prepared again for that file.
            fileType = GetFileTypeByName(fullFileName);
            if (string.IsNullOrEmpty(fullFileName))
                return;
            if (fileType == FileType.TXT)
            {
                changeToGroupBox(null);
                b_OK.Enabled = true;
                b_chooseFields.Enabled = true;
            }
            else if (fileType == FileType.EXCEL)
            {
                changeToGroupBox(gb_excel);
                gb_excel.Visible = true;
                b_OK.Enabled = true;
                b_chooseFields.Enabled = true;
                GetExcelTableNames();
            }
            else if (fileType == FileType.ACCESS)
            {
                // If listing the tables fails, OK stays disabled and the manual "get tables"
                // button is enabled so the user can enter credentials and retry.
                changeToGroupBox(gb_access);
                b_chooseFields.Enabled = true;
                try
                {
                    GetAccessTableNames();
                    b_OK.Enabled = true;
                }
                catch
                {
                    b_chooseFields.Enabled = true;
                    b_getAccessTable.Enabled = true;
                }
                finally//出错恢复值
                {
                    // A finally block runs after success as well as failure, so every time an
                    // Access file is chosen the credential boxes are reset to these defaults and
                    // the first table is selected.
                    te_username.Text = "admin";
                    te_passwd.Text = "";
                    cb_access_table.SelectedIndex = 0;
                }
            }
            else if (fileType == FileType.CSV)
            {
                changeToGroupBox(null);
                b_OK.Enabled = true;
                b_chooseFields.Enabled = true;
            }
            else
                MessageBox.Show(GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message1"));
        }
        /// <summary>
        /// 根据文件名获取文件类型
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        FileType GetFileTypeByName(string fileName)
        {
            // This reads the fullFileName field rather than its argument; every caller passes that
            // same field. For example, "report.v2.XLSX" splits on '.' to give "XLSX", which
            // lowercases to "xlsx" and maps to EXCEL. A name with no dot uses the whole name as
            // its extension.
            string[] names = fullFileName.Split('.');
            string fileNameEx = names[names.Length - 1];
            switch (fileNameEx.ToLower())
            {
                case "txt":
                    return FileType.TXT;
                case "xlsx":
                case "xls":
                    return FileType.EXCEL;
                case "csv":
                    return FileType.CSV;
                case "mdb":
                case "accdb":
                    return FileType.ACCESS;
                default:
                    return FileType.UNSUPPORT;
            }
        }
        /// <summary>
        /// 导入数据
        /// </summary>
        public void ImportData()
        {
            // The worker is built once, with progress and cancellation enabled. A click while it
            // is busy disables OK and returns instead of starting a second run; otherwise
            // RunWorkerAsync runs DoWork off the UI thread.
            WriteFile.CreateLog();
            if (backworker == null)
            {
                backworker = new BackgroundWorker();
                backworker.WorkerReportsProgress = true;
                backworker.WorkerSupportsCancellation = true;
                backworker.DoWork += backworker_DoWork_load;
                backworker.ProgressChanged += backworker_ProgressChange;
                backworker.RunWorkerCompleted += backworker_RunWorkerCompleted;
            }
            if (backworker.IsBusy)
            {
                this.b_OK.Enabled = false; return;
            }


            backworker.RunWorkerAsync();
        }
        /// <summary>
        /// 浏览文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void brower_Click(object sender, EventArgs e)
        {
            ImpExpFileDialog ofd = new ImpExpFileDialog();
            ofd.openMode = ImpExpFileDialog.OpenMode.open;
            ofd.SelectFile = this.selectFile;
            if (ofd.init() == DialogResult.OK)
            {
                this.te_fileName.Text = ofd.fd.FileName;
                this.fullFileName = ofd.fd.FileName;
                GetFileTypeByName(fullFileName);
            }

            // This runs whether or not the dialog returned OK.
            InitWindowByFileType();
        }

        private void b_OK_Click(object sender, EventArgs e)
        {

            ImportData();



        }

        private void b_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                // A non-null worker means a run was started and has not yet completed. After
                // confirmation, CancelAsync only raises the worker's cancellation flag before the
                // form closes; the reader that received the worker has to check that flag.
                if (backworker != null)
                {
                    string str = GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message2");
                    string caption = GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message3");
                    if (MessageBox.Show(str,caption, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        return;
                    backworker.CancelAsync();
                }

                if (this != null)
                    this.Close();
            }
            catch { ; }
        }
        /// <summary>
        /// 选择高级选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_chooseFields_Click(object sender, EventArgs e)
        {

            // The advanced form gets the cloned table and the current column list;
            // advanceFormClose decides whether its selection is kept.
            if (advanceForm == null)
            {

                advanceForm = new AdvanceFrom(sourceData);
                advanceForm.ChoosedFields = dcImportFields;
                advanceForm.Initialize();
                advanceForm.FormClosing += new FormClosingEventHandler(advanceFormClose);
            }
            advanceForm.ShowDialog();
        }
        /// <summary>
        /// 获取access的table
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_getAccessTable_Click(object sender, EventArgs e)
        {
            // Lets the user retry the table lookup, for example after entering a user name and
            // password. A failure shows the localized prefix followed by the exception text and
            // resets the credential boxes.
            try
            {
                GetAccessTableNames();
            }
            catch (Exception ex)
            {
                MessageBox.Show(GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message4") + ex.Message);
                b_chooseFields.Enabled = true;
                b_getAccessTable.Enabled = true;
                te_username.Text = "admin";
                te_passwd.Text = "";
                cb_access_table.SelectedIndex = 0;

            }
        }

        /// <summary>
        /// Runs on the worker thread. Where a sheet or table list has to be rebuilt, that call is
        /// marshalled to the UI thread with Invoke because it fills combo boxes. The header type is
        /// always CHINESE here.
        /// </summary>
        private void backworker_DoWork_load(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            DataImpExpProvider.TitleType titleType = DataImpExpProvider.TitleType.CHINESE;
            try
            {
                // The file type is derived again from fullFileName, so the branch taken always
                // matches the current file name.
                switch (GetFileTypeByName(fullFileName))
                {
                    case FileType.TXT:
                        iData = new TxtData();
                        successLinesCount = iData.DataImp(fullFileName, dcImportFields, sourceData, titleType, bw);
                        break;
                    case FileType.EXCEL:
                        // Multi-table Excel: each DataSet table is imported in turn. With mapping
                        // XML, tables without a mapping are skipped and the mapped sheet name plus
                        // '$' becomes the source; without it, a plain ExcelData reader is used and
                        // no sheet name is set.
                        if (IsMultiple)
                        {
                            if (dataSet != null && dataSet.Tables.Count > 0)
                            {
                                for (int index = 0; index < dataSet.Tables.Count; index++)
                                {
                                    //是否为模板导出
                                    if (!string.IsNullOrEmpty(DataMappingXml))
                                    {
                                        DataImpExp.Data.TableMapping tm = DataMappingMgr.GetTableMapping(dataSet.Tables[index].TableName, DataMappingXml);


                                        if (tm == null)
                                           continue;
                                        iData = new TemplateExcelData();
                                        iData.DataMappingXml = DataMappingXml;
                                        iData.TableName = tm.TableName + "$";

                                    }
                                    else
                                    {
                                        iData = new ExcelData();
                                    }

                                    iData.AppendSheet = true;

                                    //每次循环时，保证dcimportFields中包含正确的列定义。
                                    if (dcImportFields != null)
                                    {
                                        dcImportFields.Clear();
                                    }

                                    foreach (DataColumn dc in dataSet.Tables[index].Columns)
                                    {
                                        dcImportFields.Add(dc);
                                    }
                                    successLinesCount += iData.DataImp(fullFileName, dcImportFields, dataSet.Tables[index], titleType, bw);
                                }
                            }
                        }
                        else
                        {
                            // The template reader is used only when the mapping XML contains an
                            // entry for this table's name.
                            if (!string.IsNullOrEmpty(DataMappingXml) && DataMappingMgr.GetTableMapping(sourceData.TableName, DataMappingXml) != null)
                            {
                                iData = new TemplateExcelData();
                                iData.DataMappingXml = DataMappingXml;
                            }
                            else
                            {
                                iData = new ExcelData();
                            }

                            iData.AppendSheet = true;

                            // For example, "Sheet1" becomes "Sheet1$". An empty combo gives "$",
                            // which triggers a sheet lookup that selects the last sheet; if that
                            // lookup fails it returns an empty string and the name stays "$".
                            string tableName = (this.cb_excel_sheet.Text + "$");

                            if (tableName == "$")
                            {
                                tableName = (InvokeRequired ? (string)Invoke(new Func<string>(GetExcelTableNames)) : GetExcelTableNames()) + "$";
                            }
                            iData.TableName = tableName;
                            successLinesCount = iData.DataImp(fullFileName, dcImportFields, sourceData, titleType, bw);
                        }
                        break;
                    case FileType.ACCESS:
                        // Multi-table Access: each table gets a fresh reader with the current
                        // credentials. A mapping found for the table name supplies the source
                        // table; otherwise TableName keeps the value the new reader starts with.
                        if (IsMultiple)
                        {
                            if (dataSet != null && dataSet.Tables.Count > 0)
                            {
                                for (int index = 0; index < dataSet.Tables.Count; index++)
                                {
                                    iData = CreateAccessData();
                                    DataImpExp.Data.TableMapping tm = DataMappingMgr.GetTableMapping(dataSet.Tables[index].TableName, DataMappingXml);
                                    if (tm != null)
                                    {
                                        iData.TableName = tm.TableName;
                                    }

                                    if (dcImportFields != null)
                                    {
                                        dcImportFields.Clear();
                                    }

                                    foreach (DataColumn dc in dataSet.Tables[index].Columns)
                                    {
                                        dcImportFields.Add(dc);
                                    }


                                    successLinesCount += iData.DataImp(fullFileName, dcImportFields, dataSet.Tables[index], titleType, bw);
                                }
                            }
                        }
                        else
                        {
                            iData = CreateAccessData();
                            // An empty selection lists the tables on the UI thread and takes the
                            // first one.
                            string tableName = cb_access_table.Text.Trim();
                            if (string.IsNullOrEmpty(tableName))
                            {
                                tableName = InvokeRequired ? (string)Invoke(new Func<string>(GetAccessTableNames)) : GetAccessTableNames();
                            }
                            iData.TableName = tableName;
                            successLinesCount = iData.DataImp(fullFileName, dcImportFields, sourceData, titleType, bw);
                        }
                        break;
                    case FileType.CSV:
                        iData = new CSVData();
                        // The path is split at its last backslash: the folder, including that
                        // backslash, goes to DataImp and the file name becomes TableName. For
                        // example, "D:\in\a.csv" gives "D:\in\" and "a.csv"; a path with no
                        // backslash gives an empty folder and the whole string as the name.
                        int slashIndex = fullFileName.LastIndexOf('\\');
                        string fileDir = fullFileName.Substring(0, slashIndex + 1);
                        string tName = fullFileName.Substring(slashIndex + 1, fullFileName.Length - slashIndex - 1);

                        iData.TableName = tName;
                        successLinesCount = iData.DataImp(fileDir, dcImportFields, sourceData, titleType, bw);
                        break;
                        
                    case FileType.XML:
                        break;

                }
            }
            catch (Exception ex)
            {

                // After logging, the exception is rethrown; BackgroundWorker catches it and hands
                // it to the completion handler as e.Error.
                WriteFile.WriteLog("读取文件错误！原因：" + ex.Message);
                throw;
            }


        }
        void backworker_ProgressChange(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // This runs on the UI thread because the worker was created there. A percentage
                // outside the bar's default 0–100 range makes the setter throw, and the catch
                // discards it.
                this.toolStripProgressBar1.Value = e.ProgressPercentage;
            }
            catch
            { ; }

        }
        void backworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on completion, error or cancellation alike. The steps happen in this order:
            // merge, event, close, then clear the worker. The result text is the localized count
            // line and file line, plus a failure line when no reader was created, the reader
            // flagged an exception, or the work threw.
            this.toolStripProgressBar1.Value = 100;
            SyncMergeDataTable();
            if (ImporteComplateEvent != null)
                ImporteComplateEvent(sender, e);

           
            // The close happens while backworker is still set, so FormClosing calls CancelAsync on
            // a worker that has already finished.
            SyncCloseImpFrom();




            this.backworker = null;
            // For example, a count of 12 produces the Message5 text followed by 12, a newline, the
            // Message6 text, the file path and another newline.
            string result = GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message5") + successLinesCount + System.Environment.NewLine + GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message6") + this.fullFileName + System.Environment.NewLine;
            if (iData == null || iData.IsException || e.Error != null)
            {
                result += GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message7") + System.Environment.NewLine;
            }
            WriteFile.WriteLog(result);
            
           
            if (this.showResult)
            {
                using (CompleteResult completeResultForm = new CompleteResult(result))
                {
                    completeResultForm.ShowDialog();
                }
            }
           

        }

        private void SyncCloseImpFrom()
        {
            // Off the UI thread, the close is marshalled through CloseImpForm, which re-enters
            // this method on the UI thread where InvokeRequired is false. It then sleeps one
            // second on the UI thread.
            if (InvokeRequired)
            {
                SetTextCallback s = new SetTextCallback(CloseImpForm);
                Invoke(s, new object[] { });
            }
            else
            {
                this.Close();
            }



        }

        private void SyncMergeDataTable()
        {
            if (InvokeRequired)
            {
                SetTextCallback s = new SetTextCallback(MergeDataTable);
                Invoke(s, new object[] { });
            }
            else
            {
                // Both tables are null after the DataSet constructor, so nothing is merged.
                // DataTable.Merge matches rows by primary key when one is defined and appends them
                // otherwise.
                if (originalSourceData != null && sourceData != null)
                {
                    originalSourceData.Merge(sourceData);
                }
            }



        }
        private delegate void SetTextCallback();
        /// <summary>
        /// Invoke target for the cross-thread merge; after merging it blocks the UI thread for one
        /// second.
        /// </summary>
        private void MergeDataTable()
        {
            SyncMergeDataTable();
            System.Threading.Thread.Sleep(1000);
        }

        private void CloseImpForm()
        {
            SyncCloseImpFrom();
            System.Threading.Thread.Sleep(1000);
        }

        private void ce_isNoPass_CheckedChanged(object sender, EventArgs e)
        {
            // Credentials can be edited only when anonymous login is off, which is also the only
            // case in which CreateAccessData reads them.
            pc_pass.Enabled = !ce_isNoPass.Checked;
        }
        /// <summary>
        /// 高级选项处理完毕后重新选择文件类型， 以便处理下次点开时的工作流程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void advanceFormClose(object sender, FormClosingEventArgs e)
        {
            // An empty selection shows a message and cancels the close so the user must pick at
            // least one column. A non-empty selection replaces dcImportFields and drops the form.
            // A cancelled dialog keeps the previous columns.
            if (!advanceForm.isCancel && advanceForm.ChoosedFields != null)
            {

                if (advanceForm.ChoosedFields.Count == 0)
                {
                    MessageBox.Show(GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ImportDataForm", "Message8"));
                    e.Cancel = true;
                }
                else
                {
                    dcImportFields = advanceForm.ChoosedFields;
                    advanceForm = null;
                }

            }
            else
            {

                advanceForm = null;
            }

        }

        /// <summary>
        /// This also covers closing through the title bar, which requests cancellation of any run
        /// without the confirmation prompt.
        /// </summary>
        private void ImportDataForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (backworker != null)
                    backworker.CancelAsync();
            }
            catch { ; }
        }

        private void multipleCbx_CheckedChanged(object sender, EventArgs e)
        {
            // Excel "all sheets" mode disables single-sheet and single-table selection and the
            // field chooser, since the columns then come from each DataSet table. Both checkboxes
            // write the same flag, so whichever was toggled last wins.
            if (multipleCbx.Checked)
            {
                cb_excel_sheet.Enabled = false;
                cb_access_table.Enabled = false;
                b_getAccessTable.Enabled = false;
                b_chooseFields.Enabled = false;
                IsMultiple = true;
            }
            else
            {
                cb_excel_sheet.Enabled = true;
                cb_access_table.Enabled = true;
                b_getAccessTable.Enabled = true;
                b_chooseFields.Enabled = true;
                IsMultiple = false;
            }
        }

        private void multipleCbx2_CheckedChanged(object sender, EventArgs e)
        {
            // The Access counterpart leaves the field chooser's state unchanged.
            if (multipleCbx2.Checked)
            {
                cb_access_table.Enabled = false;
                b_getAccessTable.Enabled = false;
                IsMultiple = true;
            }
            else
            {
                cb_access_table.Enabled = true;
                b_getAccessTable.Enabled = true;
                IsMultiple = false;
            }
        }
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportDataForm_Load(object sender, EventArgs e)
        {

        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This is the standard designer pattern; it disposes the component container only on an
        /// explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. OK and the field chooser start disabled, both option panels start
        /// hidden, and the anonymous box starts checked, so the credentials panel is disabled until
        /// it is unchecked.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.b_OK = new DevExpress.XtraEditors.SimpleButton();
            this.b_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.b_chooseFields = new DevExpress.XtraEditors.SimpleButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.gb_access = new System.Windows.Forms.GroupBox();
            this.multipleCbx2 = new System.Windows.Forms.CheckBox();
            this.ce_isNoPass = new DevExpress.XtraEditors.CheckEdit();
            this.b_getAccessTable = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.cb_access_table = new DevExpress.XtraEditors.ComboBoxEdit();
            this.pc_pass = new DevExpress.XtraEditors.PanelControl();
            this.te_passwd = new DevExpress.XtraEditors.TextEdit();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.te_username = new DevExpress.XtraEditors.TextEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.gb_excel = new System.Windows.Forms.GroupBox();
            this.multipleCbx = new System.Windows.Forms.CheckBox();
            this.labelControl18 = new DevExpress.XtraEditors.LabelControl();
            this.cb_excel_sheet = new DevExpress.XtraEditors.ComboBoxEdit();
            this.pc_chooseFile = new DevExpress.XtraEditors.PanelControl();
            this.b_brower = new DevExpress.XtraEditors.SimpleButton();
            this.te_fileName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.label1 = new System.Windows.Forms.Label();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit5 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.gb_access.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ce_isNoPass.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_access_table.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_pass)).BeginInit();
            this.pc_pass.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.te_passwd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.te_username.Properties)).BeginInit();
            this.gb_excel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_excel_sheet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_chooseFile)).BeginInit();
            this.pc_chooseFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.te_fileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.panelControl1.Controls.Add(this.panel1);
            this.panelControl1.Controls.Add(this.statusStrip1);
            this.panelControl1.Controls.Add(this.gb_access);
            this.panelControl1.Controls.Add(this.gb_excel);
            this.panelControl1.Controls.Add(this.pc_chooseFile);
            this.panelControl1.Controls.Add(this.label1);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(386, 168);
            this.panelControl1.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.b_OK);
            this.panel1.Controls.Add(this.b_Cancel);
            this.panel1.Controls.Add(this.b_chooseFields);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(2, 105);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(382, 39);
            this.panel1.TabIndex = 39;
            // 
            // b_OK
            // 
            this.b_OK.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_OK.Appearance.Options.UseFont = true;
            this.b_OK.Enabled = false;
            this.b_OK.Location = new System.Drawing.Point(241, 6);
            this.b_OK.Name = "b_OK";
            this.b_OK.Size = new System.Drawing.Size(58, 23);
            this.b_OK.TabIndex = 9;
            this.b_OK.Text = "确 定";
            this.b_OK.Click += new System.EventHandler(this.b_OK_Click);
            // 
            // b_Cancel
            // 
            this.b_Cancel.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_Cancel.Appearance.Options.UseFont = true;
            this.b_Cancel.Location = new System.Drawing.Point(311, 6);
            this.b_Cancel.Name = "b_Cancel";
            this.b_Cancel.Size = new System.Drawing.Size(58, 23);
            this.b_Cancel.TabIndex = 10;
            this.b_Cancel.Text = "取 消";
            this.b_Cancel.Click += new System.EventHandler(this.b_Cancel_Click);
            // 
            // b_chooseFields
            // 
            this.b_chooseFields.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_chooseFields.Appearance.Options.UseFont = true;
            this.b_chooseFields.Enabled = false;
            this.b_chooseFields.Location = new System.Drawing.Point(18, 6);
            this.b_chooseFields.Name = "b_chooseFields";
            this.b_chooseFields.Size = new System.Drawing.Size(89, 23);
            this.b_chooseFields.TabIndex = 16;
            this.b_chooseFields.Text = "导入字段选项";
            this.b_chooseFields.Visible = false;
            this.b_chooseFields.Click += new System.EventHandler(this.b_chooseFields_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(2, 144);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(382, 22);
            this.statusStrip1.TabIndex = 38;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(56, 17);
            this.toolStripStatusLabel1.Text = "导入进度";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // gb_access
            // 
            this.gb_access.Controls.Add(this.multipleCbx2);
            this.gb_access.Controls.Add(this.ce_isNoPass);
            this.gb_access.Controls.Add(this.b_getAccessTable);
            this.gb_access.Controls.Add(this.labelControl15);
            this.gb_access.Controls.Add(this.cb_access_table);
            this.gb_access.Controls.Add(this.pc_pass);
            this.gb_access.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_access.Location = new System.Drawing.Point(2, 184);
            this.gb_access.Name = "gb_access";
            this.gb_access.Size = new System.Drawing.Size(382, 150);
            this.gb_access.TabIndex = 36;
            this.gb_access.TabStop = false;
            this.gb_access.Text = " 导入参数";
            this.gb_access.Visible = false;
            // 
            // multipleCbx2
            // 
            this.multipleCbx2.AutoSize = true;
            this.multipleCbx2.Location = new System.Drawing.Point(248, 54);
            this.multipleCbx2.Name = "multipleCbx2";
            this.multipleCbx2.Size = new System.Drawing.Size(74, 18);
            this.multipleCbx2.TabIndex = 20;
            this.multipleCbx2.Text = "全部表格";
            this.multipleCbx2.UseVisualStyleBackColor = true;
            this.multipleCbx2.CheckedChanged += new System.EventHandler(this.multipleCbx2_CheckedChanged);
            // 
            // ce_isNoPass
            // 
            this.ce_isNoPass.EditValue = true;
            this.ce_isNoPass.Location = new System.Drawing.Point(37, 76);
            this.ce_isNoPass.Name = "ce_isNoPass";
            this.ce_isNoPass.Properties.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ce_isNoPass.Properties.Appearance.Options.UseFont = true;
            this.ce_isNoPass.Properties.Caption = "匿名登录";
            this.ce_isNoPass.Size = new System.Drawing.Size(75, 19);
            this.ce_isNoPass.TabIndex = 30;
            this.ce_isNoPass.CheckedChanged += new System.EventHandler(this.ce_isNoPass_CheckedChanged);
            // 
            // b_getAccessTable
            // 
            this.b_getAccessTable.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.b_getAccessTable.Appearance.Options.UseFont = true;
            this.b_getAccessTable.Location = new System.Drawing.Point(248, 25);
            this.b_getAccessTable.Name = "b_getAccessTable";
            this.b_getAccessTable.Size = new System.Drawing.Size(77, 23);
            this.b_getAccessTable.TabIndex = 28;
            this.b_getAccessTable.Text = "获取数据表";
            this.b_getAccessTable.Click += new System.EventHandler(this.b_getAccessTable_Click);
            // 
            // labelControl15
            // 
            this.labelControl15.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl15.Appearance.Options.UseFont = true;
            this.labelControl15.Location = new System.Drawing.Point(39, 31);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(72, 12);
            this.labelControl15.TabIndex = 22;
            this.labelControl15.Text = "选择数据表：";
            // 
            // cb_access_table
            // 
            this.cb_access_table.EditValue = "";
            this.cb_access_table.Location = new System.Drawing.Point(130, 28);
            this.cb_access_table.Name = "cb_access_table";
            this.cb_access_table.Properties.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb_access_table.Properties.Appearance.Options.UseFont = true;
            this.cb_access_table.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.cb_access_table.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_access_table.Size = new System.Drawing.Size(109, 20);
            this.cb_access_table.TabIndex = 23;
            // 
            // pc_pass
            // 
            this.pc_pass.Controls.Add(this.te_passwd);
            this.pc_pass.Controls.Add(this.labelControl14);
            this.pc_pass.Controls.Add(this.te_username);
            this.pc_pass.Controls.Add(this.labelControl16);
            this.pc_pass.Enabled = false;
            this.pc_pass.Location = new System.Drawing.Point(130, 78);
            this.pc_pass.Name = "pc_pass";
            this.pc_pass.Size = new System.Drawing.Size(195, 65);
            this.pc_pass.TabIndex = 29;
            // 
            // te_passwd
            // 
            this.te_passwd.EditValue = "";
            this.te_passwd.Location = new System.Drawing.Point(67, 38);
            this.te_passwd.Name = "te_passwd";
            this.te_passwd.Properties.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.te_passwd.Properties.Appearance.Options.UseFont = true;
            this.te_passwd.Properties.PasswordChar = '*';
            this.te_passwd.Size = new System.Drawing.Size(111, 20);
            this.te_passwd.TabIndex = 31;
            // 
            // labelControl14
            // 
            this.labelControl14.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl14.Appearance.Options.UseFont = true;
            this.labelControl14.Location = new System.Drawing.Point(13, 38);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(36, 12);
            this.labelControl14.TabIndex = 29;
            this.labelControl14.Text = "密码：";
            // 
            // te_username
            // 
            this.te_username.EditValue = "admin";
            this.te_username.Location = new System.Drawing.Point(67, 11);
            this.te_username.Name = "te_username";
            this.te_username.Properties.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.te_username.Properties.Appearance.Options.UseFont = true;
            this.te_username.Size = new System.Drawing.Size(111, 20);
            this.te_username.TabIndex = 30;
            // 
            // labelControl16
            // 
            this.labelControl16.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl16.Appearance.Options.UseFont = true;
            this.labelControl16.Location = new System.Drawing.Point(11, 18);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(48, 12);
            this.labelControl16.TabIndex = 28;
            this.labelControl16.Text = "用户名：";
            // 
            // gb_excel
            // 
            this.gb_excel.Controls.Add(this.multipleCbx);
            this.gb_excel.Controls.Add(this.labelControl18);
            this.gb_excel.Controls.Add(this.cb_excel_sheet);
            this.gb_excel.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_excel.Location = new System.Drawing.Point(2, 111);
            this.gb_excel.Name = "gb_excel";
            this.gb_excel.Size = new System.Drawing.Size(382, 73);
            this.gb_excel.TabIndex = 34;
            this.gb_excel.TabStop = false;
            this.gb_excel.Text = " 导入参数";
            this.gb_excel.Visible = false;
            // 
            // multipleCbx
            // 
            this.multipleCbx.AutoSize = true;
            this.multipleCbx.Location = new System.Drawing.Point(248, 41);
            this.multipleCbx.Name = "multipleCbx";
            this.multipleCbx.Size = new System.Drawing.Size(95, 18);
            this.multipleCbx.TabIndex = 20;
            this.multipleCbx.Text = "全部Sheet页";
            this.multipleCbx.UseVisualStyleBackColor = true;
            this.multipleCbx.CheckedChanged += new System.EventHandler(this.multipleCbx_CheckedChanged);
            // 
            // labelControl18
            // 
            this.labelControl18.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl18.Appearance.Options.UseFont = true;
            this.labelControl18.Location = new System.Drawing.Point(39, 41);
            this.labelControl18.Name = "labelControl18";
            this.labelControl18.Size = new System.Drawing.Size(66, 12);
            this.labelControl18.TabIndex = 18;
            this.labelControl18.Text = "选择Sheet页";
            // 
            // cb_excel_sheet
            // 
            this.cb_excel_sheet.EditValue = "";
            this.cb_excel_sheet.Location = new System.Drawing.Point(111, 38);
            this.cb_excel_sheet.Name = "cb_excel_sheet";
            this.cb_excel_sheet.Properties.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb_excel_sheet.Properties.Appearance.Options.UseFont = true;
            this.cb_excel_sheet.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.cb_excel_sheet.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_excel_sheet.Size = new System.Drawing.Size(105, 20);
            this.cb_excel_sheet.TabIndex = 19;
            // 
            // pc_chooseFile
            // 
            this.pc_chooseFile.Controls.Add(this.b_brower);
            this.pc_chooseFile.Controls.Add(this.te_fileName);
            this.pc_chooseFile.Controls.Add(this.labelControl2);
            this.pc_chooseFile.Dock = System.Windows.Forms.DockStyle.Top;
            this.pc_chooseFile.Location = new System.Drawing.Point(2, 55);
            this.pc_chooseFile.Name = "pc_chooseFile";
            this.pc_chooseFile.Size = new System.Drawing.Size(382, 56);
            this.pc_chooseFile.TabIndex = 40;
            // 
            // b_brower
            // 
            this.b_brower.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_brower.Appearance.Options.UseFont = true;
            this.b_brower.Location = new System.Drawing.Point(319, 17);
            this.b_brower.Name = "b_brower";
            this.b_brower.Size = new System.Drawing.Size(49, 23);
            this.b_brower.TabIndex = 9;
            this.b_brower.Text = "浏览";
            this.b_brower.Click += new System.EventHandler(this.brower_Click);
            // 
            // te_fileName
            // 
            this.te_fileName.Location = new System.Drawing.Point(86, 19);
            this.te_fileName.Name = "te_fileName";
            this.te_fileName.Properties.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.te_fileName.Properties.Appearance.Options.UseFont = true;
            this.te_fileName.Size = new System.Drawing.Size(227, 20);
            this.te_fileName.TabIndex = 8;
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Location = new System.Drawing.Point(4, 22);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(48, 12);
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "导入文件";
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Image = global::DataImpExp.Properties.Resources.导入;
            this.label1.Location = new System.Drawing.Point(2, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(382, 53);
            this.label1.TabIndex = 17;
            this.label1.Text = "导入数据";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelControl13
            // 
            this.labelControl13.Appearance.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl13.Appearance.Options.UseFont = true;
            this.labelControl13.Location = new System.Drawing.Point(6, 28);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(56, 14);
            this.labelControl13.TabIndex = 13;
            this.labelControl13.Text = "表头参数";
            // 
            // comboBoxEdit5
            // 
            this.comboBoxEdit5.EditValue = "";
            this.comboBoxEdit5.Location = new System.Drawing.Point(68, 25);
            this.comboBoxEdit5.Name = "comboBoxEdit5";
            this.comboBoxEdit5.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.comboBoxEdit5.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit5.Properties.Items.AddRange(new object[] {
            "无表头",
            "有表头"});
            this.comboBoxEdit5.Size = new System.Drawing.Size(105, 21);
            this.comboBoxEdit5.TabIndex = 15;
            // 
            // labelControl11
            // 
            this.labelControl11.Appearance.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl11.Appearance.Options.UseFont = true;
            this.labelControl11.Location = new System.Drawing.Point(218, 71);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(42, 14);
            this.labelControl11.TabIndex = 25;
            this.labelControl11.Text = "密码：";
            // 
            // labelControl8
            // 
            this.labelControl8.Appearance.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl8.Appearance.Options.UseFont = true;
            this.labelControl8.Location = new System.Drawing.Point(6, 21);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(70, 14);
            this.labelControl8.TabIndex = 22;
            this.labelControl8.Text = "选择数据表";
            // 
            // labelControl10
            // 
            this.labelControl10.Appearance.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl10.Appearance.Options.UseFont = true;
            this.labelControl10.Location = new System.Drawing.Point(10, 67);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(56, 14);
            this.labelControl10.TabIndex = 24;
            this.labelControl10.Text = "用户名：";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(68, 22);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(80, 21);
            this.numericUpDown1.TabIndex = 21;
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl7.Appearance.Options.UseFont = true;
            this.labelControl7.Location = new System.Drawing.Point(6, 24);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(56, 14);
            this.labelControl7.TabIndex = 20;
            this.labelControl7.Text = "表头行数";
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl4.Appearance.Options.UseFont = true;
            this.labelControl4.Location = new System.Drawing.Point(191, 24);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(77, 14);
            this.labelControl4.TabIndex = 18;
            this.labelControl4.Text = "选择SHEET页";
            // 
            // ImportDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(386, 168);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportDataForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "导入数据";
            this.Load += new System.EventHandler(this.ImportDataForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportDataForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.gb_access.ResumeLayout(false);
            this.gb_access.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ce_isNoPass.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_access_table.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_pass)).EndInit();
            this.pc_pass.ResumeLayout(false);
            this.pc_pass.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.te_passwd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.te_username.Properties)).EndInit();
            this.gb_excel.ResumeLayout(false);
            this.gb_excel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_excel_sheet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_chooseFile)).EndInit();
            this.pc_chooseFile.ResumeLayout(false);
            this.pc_chooseFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.te_fileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.PanelControl panelControl1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox gb_access;
        private DevExpress.XtraEditors.SimpleButton b_getAccessTable;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.ComboBoxEdit cb_access_table;
        private System.Windows.Forms.GroupBox gb_excel;
        private DevExpress.XtraEditors.LabelControl labelControl18;
        private DevExpress.XtraEditors.ComboBoxEdit cb_excel_sheet;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit5;
        private DevExpress.XtraEditors.SimpleButton b_OK;
        private DevExpress.XtraEditors.SimpleButton b_Cancel;
        private DevExpress.XtraEditors.SimpleButton b_chooseFields;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// Public, so it can be reached from outside; the progress handler updates it, and the
        /// completion handler sets it to 100.
        /// </summary>
        public System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private DevExpress.XtraEditors.CheckEdit ce_isNoPass;
        private DevExpress.XtraEditors.PanelControl pc_pass;
        private DevExpress.XtraEditors.TextEdit te_passwd;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.TextEdit te_username;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.PanelControl pc_chooseFile;
        private DevExpress.XtraEditors.SimpleButton b_brower;
        private DevExpress.XtraEditors.TextEdit te_fileName;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        /// <summary>
        /// This is the Excel "all sheets" checkbox.
        /// </summary>
        private System.Windows.Forms.CheckBox multipleCbx;
        /// <summary>
        /// This is the Access "all tables" checkbox; it sets the same IsMultiple flag as the Excel
        /// box.
        /// </summary>
        private System.Windows.Forms.CheckBox multipleCbx2;
    }
}
