using System.Collections.Generic;

namespace DataImpExp.Data
{
    /// <summary>
    /// 数据源与导入导出文件中表的映射
    /// </summary>
    internal class TableMapping
    {
        /// <summary>
        /// 文件中的表名（Excel的Sheet页名、Access的表名）
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 字段映射
        /// </summary>
        public List<FieldMapping> FieldList { get; set; }

        public TableMapping()
        {
            FieldList = new List<FieldMapping>();
        }
    }

    /// <summary>
    /// 字段映射
    /// </summary>
    internal class FieldMapping
    {
        /// <summary>
        /// 数据源字段（列标题）
        /// </summary>
        public string SourceField { get; set; }

        /// <summary>
        /// 文件中的字段（表头文字）
        /// </summary>
        public string DestField { get; set; }

        /// <summary>
        /// 是否导入
        /// </summary>
        public bool Import { get; set; }
    }
}
