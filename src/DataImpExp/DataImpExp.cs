using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;

namespace DataImpExp
{
    #region cs（数据导入导出）说明
    //接口类
    interface IData
    {
        string TableName { get; set; }
        bool AppendSheet { get; set; }
        bool IsException { get; set; }
        string DataMappingXml { get; set; }
        Dictionary<string, string> StringFormatDic { get; set; }
        int SheetIndex { get; set; }

        int DataImp(string fileName,
                       List<DataColumn> dcImportFields, DataTable dtDestion,
                       DataImpExpProvider.TitleType titleType,
                        BackgroundWorker bwAsync);

        int DataExp(string filename,
                            List<DataColumn> dcImportFields, DataTable dtSource,
                            DataImpExpProvider.TitleType titleType, BackgroundWorker bwAsync);
        /// <summary>
        /// Unlike DataExp, this takes no BackgroundWorker, so no worker is passed in for progress
        /// reporting or cancellation.
        /// </summary>
        int DataExpSync(string fileName, List<DataColumn> dcImportFields, DataTable dtSource,
                          DataImpExpProvider.TitleType titleType);
    }

    internal delegate void FileLoadValue();

    /// <summary>
    /// Each member is a distinct single bit, so values can be combined with bitwise OR and tested
    /// with masks; ALL is its own bit (0x020), not the union of TXT, EXCEL, ACCESS and CSV (0x00F).
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Text file (tab delimited): *.txt
        /// </summary>
        TXT = 0x001,

        /// <summary>
        /// Excel Files (Biff Format): *.xls
        /// </summary>
        EXCEL = 0x002,

        /// <summary>
        /// Microsoft Access Files: *.mdb, *.accdb
        /// </summary>
        ACCESS = 0x004,

        /// <summary>
        /// CSV (Comma Separated Values): *.csv
        /// </summary>
        CSV = 0x008,

        /// <summary>
        /// 不支持的数据源
        /// </summary>
        UNSUPPORT = 0x010,

        /// <summary>
        /// 导出所有的有效文件
        /// </summary>
        ALL = 0x020,

        /// <summary>
        /// 用网格HTML数据
        /// </summary>
        HTML = 0x040,

        /// <summary>
        /// XML文件
        /// </summary>
        XML = 0x080
    }

    #endregion
}
