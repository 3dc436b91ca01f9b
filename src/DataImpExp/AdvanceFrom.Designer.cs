namespace DataImpExp
{
    partial class AdvanceFrom
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.clb_fileds = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.label1 = new System.Windows.Forms.Label();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.b_cancel = new DevExpress.XtraEditors.SimpleButton();
            this.b_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.cbxSelectAll = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.clb_fileds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // clb_fileds
            // 
            this.clb_fileds.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.clb_fileds.HorizontalScrollbar = true;
            this.clb_fileds.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("字段1", System.Windows.Forms.CheckState.Checked)});
            this.clb_fileds.Location = new System.Drawing.Point(0, 90);
            this.clb_fileds.Name = "clb_fileds";
            this.clb_fileds.Size = new System.Drawing.Size(386, 153);
            this.clb_fileds.TabIndex = 17;
            this.clb_fileds.SelectedIndexChanged += new System.EventHandler(this.clb_fileds_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Image = global::DataImpExp.Properties.Resources.导入;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(386, 55);
            this.label1.TabIndex = 18;
            this.label1.Text = "选择导入/导出的字段";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.b_cancel);
            this.panelControl1.Controls.Add(this.b_Ok);
            this.panelControl1.Location = new System.Drawing.Point(0, 249);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(386, 29);
            this.panelControl1.TabIndex = 19;
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(310, 4);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(51, 23);
            this.b_cancel.TabIndex = 1;
            this.b_cancel.Text = "取消";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // b_Ok
            // 
            this.b_Ok.Location = new System.Drawing.Point(241, 4);
            this.b_Ok.Name = "b_Ok";
            this.b_Ok.Size = new System.Drawing.Size(54, 23);
            this.b_Ok.TabIndex = 0;
            this.b_Ok.Text = "确定";
            this.b_Ok.Click += new System.EventHandler(this.b_Ok_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.cbxSelectAll);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 55);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(386, 26);
            this.panelControl2.TabIndex = 19;
            // 
            // cbxSelectAll
            // 
            this.cbxSelectAll.AutoSize = true;
            this.cbxSelectAll.Checked = true;
            this.cbxSelectAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxSelectAll.Location = new System.Drawing.Point(10, 5);
            this.cbxSelectAll.Name = "cbxSelectAll";
            this.cbxSelectAll.Size = new System.Drawing.Size(91, 18);
            this.cbxSelectAll.TabIndex = 0;
            this.cbxSelectAll.Text = "全选/全不选";
            this.cbxSelectAll.UseVisualStyleBackColor = true;
            this.cbxSelectAll.CheckedChanged += new System.EventHandler(this.cbxSelectAll_CheckedChanged);
            // 
            // AdvanceFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(386, 280);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.clb_fileds);
            this.Controls.Add(this.label1);
            this.Name = "AdvanceFrom";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "字段选择";
            ((System.ComponentModel.ISupportInitialize)(this.clb_fileds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public DevExpress.XtraEditors.CheckedListBoxControl clb_fileds;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton b_Ok;
        private DevExpress.XtraEditors.SimpleButton b_cancel;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private System.Windows.Forms.CheckBox cbxSelectAll;
    }
}
