/*
 * Lets the user tick which columns of a DataTable take part in an import or export. The
 * constructor stores the table and empties the list, and the caller then sets ShowDisplayColumn
 * and, if wanted, ChoosedFields before calling Initialize, because LoadTableField reads both to
 * decide which captions to list and which to tick. After the form closes, reading ChoosedFields
 * turns the ticked captions back into DataColumn objects, and isCancel tells whether the cancel
 * button closed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataImpExp.Util;
using System.Data;

namespace DataImpExp
{
    /// <summary>
    /// 高级窗口
    /// </summary>
    internal partial class AdvanceFrom : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Becomes true only in b_cancel_Click; neither button sets a DialogResult, so closing with
        /// OK or the window's close box leaves this false and it is the way to tell a cancel apart.
        /// </summary>
        public bool isCancel = false;
        //数据表
        private DataTable dtSourceData;

        /// <summary>
        /// 应用全局资源
        /// </summary>
        private void ApplyGlobalUIResource()
        {
            // Replaces the designer texts with strings looked up for the current culture, keyed by
            // the form's full name and the control's property name; it runs right after
            // InitializeComponent so these override the defaults set there.
            this.label1.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.AdvanceFrom", "label1.Text");
            this.b_cancel.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.AdvanceFrom", "b_cancel.Text");
            this.b_Ok.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.AdvanceFrom", "b_Ok.Text");
            this.cbxSelectAll.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.AdvanceFrom", "cbxSelectAll.Text");
            this.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.AdvanceFrom", "AdvanceFrom.Text");
        }

        /// <summary>
        /// Before Initialize this carries the caller's pre-selection; afterwards it is rebuilt from
        /// the ticked items every time ChoosedFields is read.
        /// </summary>
        private List<DataColumn> choosedFields = new List<DataColumn>();
        /// <summary>
        /// 用户选择的字段
        /// </summary>
        public List<DataColumn> ChoosedFields
        {
            get
            {
                // Rebuilds on every read, so the result follows the current ticks; a list assigned
                // through the setter is the same instance that gets cleared and refilled here.
                GetChoosedFields();
                return choosedFields;
            }
            set { choosedFields = value; }
        }
        /// <summary>
        /// 显示不可操作字段 "不显示字段"( 注：默认为"不显示字段"显示)
        /// </summary>
        public bool ShowDisplayColumn { get; set; }

        //构造函数
        public AdvanceFrom(DataTable dtSourceData)
        {
            InitializeComponent();
            this.ApplyGlobalUIResource();
            // Removes the placeholder item added in InitializeComponent, so the list holds only
            // captions added later by LoadTableField.
            clb_fileds.Items.Clear();
            this.dtSourceData = dtSourceData;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            //加载字段Items
            LoadTableField();
        }
        /// <summary>
        ///  获取用户选择的字段
        /// </summary>
        public void GetChoosedFields()
        {
            if (choosedFields != null && choosedFields.Count > 0)
            {
                choosedFields.Clear();
            }
            // Items carry captions, not column names, so each ticked caption is matched to the
            // first column whose Caption is equal; if two columns share a caption, only the first
            // of them can ever be returned.
            foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in clb_fileds.CheckedItems)
            {
                foreach (DataColumn dc in dtSourceData.Columns)
                {
                    if (dc.Caption.Equals(item.Value.ToString()))
                    {
                        choosedFields.Add(dc);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 加载字段Items
        /// </summary>
        private void LoadTableField()
        {
            if (dtSourceData != null)
            {
                for (int i = 0; i < dtSourceData.Columns.Count; i++)
                {
                    string colName = dtSourceData.Columns[i].ColumnName.ToString();
                    string colCaption = dtSourceData.Columns[i].Caption.ToString();
                    //隐藏指定字段
                    if (colName.ToUpper().Contains("NODISPLAY"))
                    {
                        if (this.ShowDisplayColumn)
                        {
                            DevExpress.XtraEditors.Controls.CheckedListBoxItem item = new DevExpress.XtraEditors.Controls.CheckedListBoxItem(colCaption);
                            item.CheckState = CheckState.Unchecked;
                            this.clb_fileds.Items.Add(item);
                        }
                    }
                    else
                    {
                        DevExpress.XtraEditors.Controls.CheckedListBoxItem item = new DevExpress.XtraEditors.Controls.CheckedListBoxItem(colCaption);
                        item.CheckState = CheckState.Unchecked;
                        this.clb_fileds.Items.Add(item);
                    }
                }
                // With no pre-selection every listed item is ticked, matching the select-all box
                // that starts checked; otherwise only items named by a pre-selected column's
                // Caption, not its ColumnName, are ticked.
                if (choosedFields == null || choosedFields.Count <= 0)
                {
                    foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in clb_fileds.Items)
                    {
                        item.CheckState = CheckState.Checked;
                    }
                }
                else
                {
                    foreach (DataColumn dc in choosedFields)
                    {
                        clb_fileds.Items[dc.Caption.ToString()].CheckState = CheckState.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void b_Ok_Click(object sender, EventArgs e)
        {
            // Closes without touching isCancel; the selection stays in the ticks and is read
            // afterwards through ChoosedFields.
            this.Close(); 
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.isCancel=true;
            this.Close();
        }

        private void clb_fileds_SelectedIndexChanged(object sender, EventArgs e)
        {
           
        }

        private void cbxSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Copies the select-all box's new state onto every item, so unticking it clears all
            // ticks, including ones the user set by hand.
            CheckState checkstate=CheckState.Checked;
            if (cbxSelectAll.CheckState == CheckState.Checked)
            {
                checkstate = CheckState.Checked;
            }
            else
            {
                checkstate = CheckState.Unchecked;
            }
            foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in clb_fileds.Items)
            {
                item.CheckState = checkstate;
            }
        }

        private void cbxDisSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Unticks the select-all box first and then every item that is still checked or
            // indeterminate.
            cbxSelectAll.CheckState = CheckState.Unchecked;
            foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in clb_fileds.Items)
            {
                if (item.CheckState != CheckState.Unchecked)
                {
                    item.CheckState = CheckState.Unchecked;
                }
            }
        }
    }
}
