/*
 * Fixed-size dialog that shows an import or export result text in a read-only scrolling box, with
 * one button that closes it. The constructor builds the controls, then swaps the designer's button
 * and title text for strings of the current culture, and then sets the result text.
 */
using System;
using System.Windows.Forms;

namespace DataImpExp
{
    /// <summary>
    /// 导入导出结果窗口
    /// </summary>
    class CompleteResult : DevExpress.XtraEditors.XtraForm
    {
        private void ApplyGlobalUIResource()
        {
            this.b_OK.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.CompleteResult", "b_OK.Text");
            this.Text = Global.GlobalResource.GetResourceValue(Global.GlobalCulture.CurrentCulture, "DataImpExp.CompleteResult", "CompleteResult.Text");
        }

        /// <summary>
        /// 显示导入导出结果
        /// </summary>
        /// <param name="result">结果文字</param>
        public CompleteResult(string result)
        {
            InitializeComponent();
            // This call must come after InitializeComponent, because the controls must exist first
            // and the resource text must overwrite the designer defaults. A missing key gives an
            // empty string.
            ApplyGlobalUIResource();
            this.tb_result.Text = result;
        }

        private void b_OK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tb_result = new System.Windows.Forms.TextBox();
            this.b_OK = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // tb_result
            // 
            this.tb_result.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tb_result.Location = new System.Drawing.Point(12, 12);
            this.tb_result.Multiline = true;
            this.tb_result.Name = "tb_result";
            this.tb_result.ReadOnly = true;
            this.tb_result.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_result.Size = new System.Drawing.Size(362, 100);
            this.tb_result.TabIndex = 0;
            // 
            // b_OK
            // 
            this.b_OK.Appearance.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.b_OK.Appearance.Options.UseFont = true;
            this.b_OK.Location = new System.Drawing.Point(316, 120);
            this.b_OK.Name = "b_OK";
            this.b_OK.Size = new System.Drawing.Size(58, 23);
            this.b_OK.TabIndex = 1;
            this.b_OK.Text = "确 定";
            this.b_OK.Click += new System.EventHandler(this.b_OK_Click);
            // 
            // CompleteResult
            // 
            this.AcceptButton = this.b_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(386, 155);
            this.Controls.Add(this.tb_result);
            this.Controls.Add(this.b_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CompleteResult";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "导入导出结果";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox tb_result;
        private DevExpress.XtraEditors.SimpleButton b_OK;
    }
}
