using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Welbezo.Class.DataImportExport
{
    /// <summary>
    /// Summary description for ExportDialog.
    /// </summary>
    public class ExportDialog : Form
    {
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose; it is null only before
        /// InitializeComponent runs.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public ExportDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, not when called from the
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(300, 300);
            this.Text = "ExportDialog";
        }
        #endregion
    }
}
