/*
 * Wraps a WinForms open or save dialog whose file-type list follows the chosen FileType. The
 * caller sets openMode and SelectFile, then calls init, which creates the matching dialog in fd,
 * applies the filter through SetFilter and returns the modal result; the chosen path is then read
 * from fd.
 */
using System.Windows.Forms;
namespace DataImpExp
{
    /// <summary>
    /// 文件对话框
    /// </summary>
    class ImpExpFileDialog
    {
        /// <summary>
        /// 文件对话框状态
        /// </summary>
        public enum OpenMode
        {
            save=1,
            open=2
        }        

        public FileDialog fd;
        /// <summary>
        /// Must be set to save or open before init: its default value 0 matches neither branch and
        /// leaves fd unset.
        /// </summary>
        public OpenMode openMode;

        /// <summary>
        /// 自动设置过滤器
        /// </summary>
        private FileType selectFile = FileType.ALL;
        public FileType SelectFile
        {
            get { return selectFile; }
            set { selectFile = value; }
        }

        public ImpExpFileDialog()
        {

        }

        /// <summary>
        /// 按指定模式初始化文件对话框
        /// </summary>
        public DialogResult init()
        {
            //初始化对话框类型
            if (openMode == OpenMode.save)
            {
                fd = new SaveFileDialog();
                SetFilter();
            }
            else if (openMode == OpenMode.open)
            {
                fd = new System.Windows.Forms.OpenFileDialog();
                SetFilter();
            }
            return fd.ShowDialog();
        }

        /// <summary>
        /// 动态生成FileDialog的过滤器
        /// </summary>
        private void SetFilter()
        {
            //默认显示所有可用的格式内容
            if (selectFile == FileType.ALL && openMode == OpenMode.save)
            {
                // Saving with ALL puts Excel first, so it is the entry selected by default, and
                // offers HTML but not accdb; opening with ALL puts All files first and offers
                // accdb but not HTML.
                fd.Filter = "excel file(*.xls,*.xlsx)|*.xls;*.xlsx|txt files (*.txt)|*.txt|cvs file(*.csv)|*.csv|html file(*.html)|*.html|Access files(*.mdb)|*.mdb";
            }
            else if (selectFile == FileType.ALL && openMode == OpenMode.open)
            {
                fd.Filter = "All files (*.*)|*.*|txt files (*.txt)|*.txt|excel file(*.xls,*.xlsx)|*.xls;*.xlsx|Access files(*.mdb;*.accdb)|*.mdb;*.accdb|cvs file(*.csv)|*.csv";
            }
            else
            {
                switch (selectFile)
                {
                    case FileType.ACCESS:
                        fd.Filter = "Access files(*.mdb;*.accdb)|*.mdb;*.accdb";
                        break;
                    case FileType.TXT:
                        fd.Filter = "txt files (*.txt)|*.txt";
                        break;
                    case FileType.EXCEL:
                        fd.Filter = "excel file(*.xls,*.xlsx)|*.xls;*.xlsx";
                        break;
                    case FileType.CSV:
                        fd.Filter = "cvs file(*.csv)|*.csv";
                        break;
                    case FileType.HTML:
                        fd.Filter = "html file(*.html)|*.html";
                        break;
                    // Any other FileType leaves Filter at its default of no filter.
                    default:
                        break;
                }
            }
        }


    }
}
