/*
 * Exports either one DataTable or every table of a DataSet to a single file, whose type is chosen
 * from the file name's extension. The OK button calls ExportData, which starts a BackgroundWorker
 * running ExportTables and pumps messages until the completion handler has finished.
 * SyncExportData does the same work on the calling thread. ExportTables copies the data with the
 * selected rows and replaced captions, creates an IData for the file type, and adds up the row
 * counts each IData returns into successLinesCount, while isException gathers failures. Both
 * values feed GetExportResult. Columns chosen in AdvanceFrom are kept in dcExportFields and are
 * used only on the single-table path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DataImpExp.Data.Imp;
using Global;

namespace DataImpExp
{
    /// <summary>
    /// 导出数据窗口
    /// </summary>
    class ExportDataForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 应用全局资源
        /// </summary>
        private void ApplyGlobalUIResource()
        {
            // Each caption is looked up by control name under the form's resource section for the
            // current culture, overriding the designer text, so this must run after
            // InitializeComponent has created the controls, as both constructors do.
            this.b_OK.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "b_OK.Text");
            this.b_Cancel.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "b_Cancel.Text");
            this.b_chooseFields.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "b_chooseFields.Text");
            this.statusStrip1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "statusStrip1.Text");
            this.toolStripStatusLabel1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "toolStripStatusLabel1.Text");
            this.labelControl1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "labelControl1.Text");
            this.b_brower.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "b_brower.Text");
            this.labelControl2.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "labelControl2.Text");
            this.label1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "label1.Text");
            this.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "ExportDataForm.Text");

            //标题类型选项（顺序与 TitleType 对应：中文标题、英文标题、无标题）
            this.cb_titleType.Properties.Items.Clear();
            // Clearing first replaces the three designer items instead of appending to them, and
            // resetting SelectedIndex to 0 keeps GetTitleType's index mapping in line with what is
            // shown.
            this.cb_titleType.Properties.Items.AddRange(new object[] {
                Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "cb_titleType.Item1"),
                Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "cb_titleType.Item2"),
                Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "cb_titleType.Item3")});
            //默认中文标题
            this.cb_titleType.SelectedIndex = 0;
        }

        #region 字段

        /// <summary>
        /// Passed unchanged to every IData that ExportTable creates, together with StringFormatDic.
        /// </summary>
        public string DataMappingXml { get; set; }

        /// <summary>
        /// 在需要格式化的导出字段名称与格式化字符串的键值对
        /// </summary>
        public Dictionary<string, string> StringFormatDic { get; set; }

        /// <summary>
        /// 列名 -> 导出表头使用的标题
        /// </summary>
        public Dictionary<string, string> DataSourceCaotionDic { get; set; }

        /// <summary>
        /// 导出模板路径（文件存在时以模板的副本作为导出文件）
        /// </summary>
        public string TemplateFilePath { get; set; }

        /// <summary>
        /// Raised once per export: from RunWorkerCompleted with the worker's own arguments, or from
        /// SyncExportData with this form as sender and successLinesCount as Result.
        /// </summary>
        public event DataImpExpProvider.ImportExportComplete ExportComplateEvent;

        /// <summary>
        /// Only filters the save dialog in brower_Click; the export format still comes from the
        /// extension of fullFileName.
        /// </summary>
        public FileType SelectFile = FileType.ALL; //保存对话框的文件类型
        /// <summary>
        /// Indexes into the source table's Rows, imported in list order, so a repeated index gives
        /// a repeated row. Only null exports every row; an empty list yields a copy with no rows.
        /// </summary>
        public List<int> selectedRows;  //只导出的行（为空时导出全部行）
        public string fullFileName = "";//完整的文件名
        public bool showResult;//是否显示结果
        /// <summary>
        /// Reset at the start of ExportTables and summed over all tables, so after a DataSet export
        /// it is the total across sheets.
        /// </summary>
        int successLinesCount;    //导出成功的行数
        bool isException;   //是否有导出失败
        /// <summary>
        /// The wait loop in ExportData checks this besides IsBusy, so it does not return until the
        /// completion handler, including the result dialog, has run. It is volatile because it is
        /// polled in a loop.
        /// </summary>
        volatile bool exportCompleted;  //导出完成事件是否已处理
        DataImpExpProvider.TitleType titleType = DataImpExpProvider.TitleType.CHINESE;  //标题类型
        /// <summary>
        /// Kept between clicks while the user's choice is still pending, and set to null once the
        /// dialog closes with a usable answer.
        /// </summary>
        AdvanceFrom advanceForm;    //字段选择窗口
        /// <summary>
        /// Column objects of exportTable. They default to every column and are replaced by the
        /// AdvanceFrom selection.
        /// </summary>
        List<DataColumn> dcExportFields;  //导出字段（导出副本的列）
        BackgroundWorker backworker;
        DataTable sourceData;   //调用方的数据表
        /// <summary>
        /// Built once by PrepareExportTable and reused, so the columns in dcExportFields stay
        /// members of the very table that gets exported.
        /// </summary>
        DataTable exportTable;  //导出用的数据表副本
        /// <summary>
        /// A non-null value selects the multi-table path in ExportTables; each constructor sets
        /// only one of sourceData and dataSet.
        /// </summary>
        DataSet dataSet;

        #endregion

        #region 构造函数

        public ExportDataForm(DataTable sourceData)
        {
            InitializeComponent();
            ApplyGlobalUIResource();
            this.sourceData = sourceData;
        }

        /// <summary>
        /// Field choice is disabled because dcExportFields exists only for the single-table copy;
        /// each DataSet table exports all its columns.
        /// </summary>
        public ExportDataForm(DataSet dataSet)
        {
            InitializeComponent();
            ApplyGlobalUIResource();
            this.dataSet = dataSet;
            //多表导出时不能选择字段
            this.b_chooseFields.Enabled = false;
        }

        #endregion

        #region 导出

        /// <summary>
        /// 异步导出数据，等待导出完成后返回
        /// </summary>
        public void ExportData()
        {
            // The title type is read from the combo box here, on the UI thread, so the worker only
            // reads the titleType field.
            WriteFile.CreateLog();
            titleType = GetTitleType();
            exportCompleted = false;

            backworker = new BackgroundWorker();
            backworker.WorkerReportsProgress = true;
            backworker.WorkerSupportsCancellation = true;
            backworker.DoWork += backworker_DoWork;
            backworker.ProgressChanged += backworker_ProgressChange;
            backworker.RunWorkerCompleted += backworker_RunWorkerCompleted;

            // A local reference is kept because RunWorkerCompleted sets backworker to null while
            // this loop may still be polling.
            BackgroundWorker worker = backworker;
            worker.RunWorkerAsync();

            //等待导出完成（期间保持界面响应），以便调用方随后读取导出结果
            while (worker.IsBusy || !exportCompleted)
            {
                // The worker's ProgressChanged and RunWorkerCompleted handlers are posted back to
                // this UI thread. Without DoEvents they would never run, exportCompleted would
                // stay false, and the loop would never end. The short sleep keeps the loop from
                // spinning.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 在调用线程上同步导出数据
        /// </summary>
        public void SyncExportData()
        {
            WriteFile.CreateLog();
            titleType = GetTitleType();
            // With a null worker, ExportTable calls DataExpSync, so the progress bar is not
            // updated.
            ExportTables(null);

            if (ExportComplateEvent != null)
                ExportComplateEvent(this, new RunWorkerCompletedEventArgs(successLinesCount, null, false));

            ShowExportResult();
        }

        /// <summary>
        /// 获取导出结果
        /// </summary>
        /// <returns>导出结果文字</returns>
        public string GetExportResult()
        {
            // Message1 plus the row count, then Message2 plus the file name, each ending in a
            // newline; a Message3 line is added when any table failed. For example, 120 rows
            // written to a.xlsx give two lines ending in 120 and a.xlsx. It reflects only the
            // latest export.
            string result = GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message1") + successLinesCount + System.Environment.NewLine + GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message2") + this.fullFileName + System.Environment.NewLine;
            if (isException)
            {
                result += GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message3") + System.Environment.NewLine;
            }
            return result;
        }

        /// <summary>
        /// 记录导出结果，需要时显示结果窗口
        /// </summary>
        private void ShowExportResult()
        {
            // The result is always logged; the dialog appears only when showResult is set.
            string result = GetExportResult();
            WriteFile.WriteLog(result);

            if (this.showResult)
            {
                using (CompleteResult completeResultForm = new CompleteResult(result))
                {
                    completeResultForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 导出全部数据表
        /// </summary>
        /// <param name="worker">后台线程，为空时同步导出</param>
        private void ExportTables(BackgroundWorker worker)
        {
            successLinesCount = 0;
            isException = false;
            try
            {
                // This check runs before any file work because CreateIData returns null for an
                // unsupported type. Such an export reports 0 rows together with the failure line.
                if (GetFileTypeByName(fullFileName) == FileType.UNSUPPORT)
                {
                    isException = true;
                    WriteFile.WriteLog(GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message5") + fullFileName);
                    return;
                }

                //模板文件存在时，以模板的副本作为导出文件
                if (!string.IsNullOrEmpty(TemplateFilePath) && File.Exists(TemplateFilePath))
                {
                    // The template copy overwrites any existing file at fullFileName before any
                    // table is written.
                    File.Copy(TemplateFilePath, fullFileName, true);
                }

                if (dataSet == null)
                {
                    PrepareExportTable();
                    // A single table is written with appendSheet false at sheet index 0, using the
                    // user's chosen columns.
                    ExportTable(exportTable, dcExportFields, false, 0, worker);
                }
                else
                {
                    //每个数据表导出到同一文件的一个Sheet页
                    for (int index = 0; index < dataSet.Tables.Count; index++)
                    {
                        // The same selectedRows indexes are applied to every table, and each table
                        // is written with all its columns at its own position; for example, the
                        // third table gets SheetIndex 2.
                        DataTable table = CreateExportTable(dataSet.Tables[index]);
                        ExportTable(table, GetColumns(table), true, index, worker);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception here, such as a failed template copy or a row index out of range,
                // stops the loop. Rows from tables already written stay counted.
                isException = true;
                WriteFile.WriteLog("导出数据错误！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 导出一个数据表
        /// </summary>
        private void ExportTable(DataTable table, List<DataColumn> fields, bool appendSheet, int sheetIndex, BackgroundWorker worker)
        {
            // A new IData is created per table, so AppendSheet and SheetIndex never carry over
            // between tables.
            IData iData = CreateIData(GetFileTypeByName(fullFileName));
            iData.DataMappingXml = DataMappingXml;
            iData.StringFormatDic = StringFormatDic;
            iData.AppendSheet = appendSheet;
            iData.SheetIndex = sheetIndex;
            try
            {
                // The count is added only when the call returns, so a table that throws adds
                // nothing.
                if (worker == null)
                    successLinesCount += iData.DataExpSync(fullFileName, fields, table, titleType);
                else
                    successLinesCount += iData.DataExp(fullFileName, fields, table, titleType, worker);
            }
            catch (Exception ex)
            {
                // Marking the IData lets the check below treat a thrown error the same way as a
                // failure the IData reported itself.
                iData.IsException = true;
                WriteFile.WriteLog("导出数据错误！原因：" + ex.Message);
            }

            if (iData.IsException)
                isException = true;
        }

        /// <summary>
        /// 根据文件类型创建数据接口
        /// </summary>
        private IData CreateIData(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.TXT:
                    return new TxtData();
                case FileType.EXCEL:
                    return new ExcelData();
                case FileType.ACCESS:
                    return new AccessData();
                case FileType.CSV:
                    return new CSVData();
                case FileType.HTML:
                    return new HtmlData();
                default:
                    return null;
            }
        }

        /// <summary>
        /// 根据文件名获取文件类型
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        FileType GetFileTypeByName(string fileName)
        {
            // The text after the last dot is compared case-insensitively, so "a.b.XLSX" gives
            // EXCEL. A name with no dot is tested as a whole and gives UNSUPPORT, as does "htm".
            string[] names = fileName.Split('.');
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
                case "html":
                    return FileType.HTML;
                default:
                    return FileType.UNSUPPORT;
            }
        }

        /// <summary>
        /// 获取选择的标题类型
        /// </summary>
        private DataImpExpProvider.TitleType GetTitleType()
        {
            // Any index other than 1 or 2, including -1 when nothing is selected, falls back to
            // CHINESE.
            switch (cb_titleType.SelectedIndex)
            {
                case 1:
                    return DataImpExpProvider.TitleType.ENGLISH;
                case 2:
                    return DataImpExpProvider.TitleType.NOTITLE;
                default:
                    return DataImpExpProvider.TitleType.CHINESE;
            }
        }

        /// <summary>
        /// 生成单表导出的数据副本，默认导出字段为副本的全部列
        /// </summary>
        private void PrepareExportTable()
        {
            // Both the field dialog and ExportTables call this; only the first call builds the
            // copy, so both work on the same table and column objects.
            if (exportTable == null)
            {
                exportTable = CreateExportTable(sourceData);
                dcExportFields = GetColumns(exportTable);
            }
        }

        /// <summary>
        /// 生成导出用的数据表副本：只含选中的行，列标题按 DataSourceCaotionDic 替换
        /// </summary>
        /// <param name="table">调用方的数据表</param>
        /// <returns>数据表副本</returns>
        private DataTable CreateExportTable(DataTable table)
        {
            DataTable copy;
            // Copy takes schema and all rows. Clone takes the schema only, and the listed rows are
            // then imported, so selectedRows {4, 1} gives source row 4 followed by row 1.
            if (selectedRows == null)
            {
                copy = table.Copy();
            }
            else
            {
                copy = table.Clone();
                foreach (int index in selectedRows)
                {
                    copy.ImportRow(table.Rows[index]);
                }
            }

            // Only Caption changes, and only on the copy. ColumnName stays as it was, and columns
            // missing from the dictionary keep their current caption.
            if (DataSourceCaotionDic != null)
            {
                string caption;
                foreach (DataColumn dc in copy.Columns)
                {
                    if (DataSourceCaotionDic.TryGetValue(dc.ColumnName, out caption))
                        dc.Caption = caption;
                }
            }
            return copy;
        }

        /// <summary>
        /// 数据表的全部列
        /// </summary>
        private List<DataColumn> GetColumns(DataTable table)
        {
            // Columns are returned in the table's column order.
            List<DataColumn> columns = new List<DataColumn>();
            foreach (DataColumn dc in table.Columns)
            {
                columns.Add(dc);
            }
            return columns;
        }

        #endregion

        #region 后台线程

        private void backworker_DoWork(object sender, DoWorkEventArgs e)
        {
            ExportTables(sender as BackgroundWorker);
            // Result becomes RunWorkerCompletedEventArgs.Result, which ExportComplateEvent
            // listeners receive.
            e.Result = successLinesCount;
        }

        void backworker_ProgressChange(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Any exception from setting the value, such as a percentage outside the bar's
                // range, is ignored so progress reporting cannot end the export.
                this.toolStripProgressBar1.Value = e.ProgressPercentage;
            }
            catch
            { ; }
        }

        void backworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // This runs on the UI thread. Clearing backworker before the result dialog means
                // Cancel no longer asks for confirmation. The finally block releases ExportData's
                // wait loop even when a handler throws.
                this.toolStripProgressBar1.Value = 100;
                if (ExportComplateEvent != null)
                    ExportComplateEvent(sender, e);

                this.backworker = null;
                ShowExportResult();
            }
            finally
            {
                exportCompleted = true;
            }
        }

        #endregion

        #region 界面事件

        /// <summary>
        /// 浏览文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void brower_Click(object sender, EventArgs e)
        {
            ImpExpFileDialog ofd = new ImpExpFileDialog();
            ofd.openMode = ImpExpFileDialog.OpenMode.save;
            ofd.SelectFile = this.SelectFile;
            if (ofd.init() == DialogResult.OK)
            {
                this.te_fileName.Text = ofd.fd.FileName;
            }
        }

        private void b_OK_Click(object sender, EventArgs e)
        {
            // The trimmed text becomes fullFileName; an empty name shows Message4 and leaves the
            // form open.
            this.fullFileName = this.te_fileName.Text.Trim();
            if (string.IsNullOrEmpty(this.fullFileName))
            {
                MessageBox.Show(GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message4"));
                return;
            }

            //导出期间不能再次导出
            this.b_OK.Enabled = false;
            // ExportData blocks until the export and its result handling are done, and the form
            // then closes with OK whether or not the export succeeded.
            ExportData();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void b_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                // backworker is non-null only between ExportData starting a worker and its
                // completion handler. Answering Cancel to the prompt keeps the form open.
                // CancelAsync only requests cancellation from the worker before the form closes.
                if (backworker != null)
                {
                    string str = GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message6");
                    string caption = GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message7");
                    if (MessageBox.Show(str, caption, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        return;
                    backworker.CancelAsync();
                }

                this.Close();
            }
            catch { ; }
        }

        /// <summary>
        /// 选择导出字段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_chooseFields_Click(object sender, EventArgs e)
        {
            // A dialog whose closing was refused is reused. Otherwise a new one is built from the
            // current selection.
            if (advanceForm == null)
            {
                PrepareExportTable();
                advanceForm = new AdvanceFrom(exportTable);
                //传入副本，取消选择时不影响已选字段
                advanceForm.ChoosedFields = new List<DataColumn>(dcExportFields);
                advanceForm.Initialize();
                advanceForm.FormClosing += new FormClosingEventHandler(advanceFormClose);
            }
            advanceForm.ShowDialog();
        }

        /// <summary>
        /// 字段选择完毕后保存选择的字段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void advanceFormClose(object sender, FormClosingEventArgs e)
        {
            // An empty selection refuses the close, so the user must pick at least one column or
            // cancel. On cancel the dialog is dropped, and dcExportFields is unchanged because the
            // dialog was given a copy of the list.
            if (!advanceForm.isCancel && advanceForm.ChoosedFields != null)
            {
                if (advanceForm.ChoosedFields.Count == 0)
                {
                    MessageBox.Show(GlobalResource.GetResourceValue(GlobalCulture.CurrentCulture, "DataImpExp.ExportDataForm", "Message8"));
                    e.Cancel = true;
                }
                else
                {
                    dcExportFields = advanceForm.ChoosedFields;
                    advanceForm = null;
                }
            }
            else
            {
                advanceForm = null;
            }
        }

        #endregion

        #region 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// These designer texts are defaults; ApplyGlobalUIResource overwrites them, including the
        /// combo box items.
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
            this.pc_titleType = new DevExpress.XtraEditors.PanelControl();
            this.cb_titleType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.pc_chooseFile = new DevExpress.XtraEditors.PanelControl();
            this.b_brower = new DevExpress.XtraEditors.SimpleButton();
            this.te_fileName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pc_titleType)).BeginInit();
            this.pc_titleType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_titleType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_chooseFile)).BeginInit();
            this.pc_chooseFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.te_fileName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.panelControl1.Controls.Add(this.panel1);
            this.panelControl1.Controls.Add(this.statusStrip1);
            this.panelControl1.Controls.Add(this.pc_titleType);
            this.panelControl1.Controls.Add(this.pc_chooseFile);
            this.panelControl1.Controls.Add(this.label1);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(386, 214);
            this.panelControl1.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.b_OK);
            this.panel1.Controls.Add(this.b_Cancel);
            this.panel1.Controls.Add(this.b_chooseFields);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(2, 151);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(382, 39);
            this.panel1.TabIndex = 39;
            // 
            // b_OK
            // 
            this.b_OK.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_OK.Appearance.Options.UseFont = true;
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
            this.b_chooseFields.Location = new System.Drawing.Point(18, 6);
            this.b_chooseFields.Name = "b_chooseFields";
            this.b_chooseFields.Size = new System.Drawing.Size(89, 23);
            this.b_chooseFields.TabIndex = 16;
            this.b_chooseFields.Text = "导出字段选项";
            this.b_chooseFields.Click += new System.EventHandler(this.b_chooseFields_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(2, 190);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(382, 22);
            this.statusStrip1.TabIndex = 38;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(56, 17);
            this.toolStripStatusLabel1.Text = "导出进度";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // pc_titleType
            // 
            this.pc_titleType.Controls.Add(this.cb_titleType);
            this.pc_titleType.Controls.Add(this.labelControl1);
            this.pc_titleType.Dock = System.Windows.Forms.DockStyle.Top;
            this.pc_titleType.Location = new System.Drawing.Point(2, 111);
            this.pc_titleType.Name = "pc_titleType";
            this.pc_titleType.Size = new System.Drawing.Size(382, 40);
            this.pc_titleType.TabIndex = 41;
            // 
            // cb_titleType
            // 
            this.cb_titleType.EditValue = "中文标题";
            this.cb_titleType.Location = new System.Drawing.Point(86, 10);
            this.cb_titleType.Name = "cb_titleType";
            this.cb_titleType.Properties.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb_titleType.Properties.Appearance.Options.UseFont = true;
            this.cb_titleType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.cb_titleType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_titleType.Properties.Items.AddRange(new object[] {
            "中文标题",
            "英文标题",
            "无标题"});
            this.cb_titleType.Size = new System.Drawing.Size(120, 20);
            this.cb_titleType.TabIndex = 11;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Location = new System.Drawing.Point(4, 13);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(48, 12);
            this.labelControl1.TabIndex = 10;
            this.labelControl1.Text = "标题类型";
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
            this.labelControl2.Text = "导出文件";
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
            this.label1.Text = "导出数据";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ExportDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(386, 214);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportDataForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "导出数据";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pc_titleType)).EndInit();
            this.pc_titleType.ResumeLayout(false);
            this.pc_titleType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_titleType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pc_chooseFile)).EndInit();
            this.pc_chooseFile.ResumeLayout(false);
            this.pc_chooseFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.te_fileName.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.PanelControl panelControl1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.SimpleButton b_OK;
        private DevExpress.XtraEditors.SimpleButton b_Cancel;
        private DevExpress.XtraEditors.SimpleButton b_chooseFields;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        public System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private DevExpress.XtraEditors.PanelControl pc_titleType;
        private DevExpress.XtraEditors.ComboBoxEdit cb_titleType;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl pc_chooseFile;
        private DevExpress.XtraEditors.SimpleButton b_brower;
        private DevExpress.XtraEditors.TextEdit te_fileName;
        private DevExpress.XtraEditors.LabelControl labelControl2;

        #endregion
    }
}
