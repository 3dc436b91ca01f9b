/*
 * Reads the host's mapping XML to find the TableMapping element whose DataSourceID equals a given
 * data source name. It turns that element into a TableMapping with its FieldMapping list, or reads
 * single integer settings from it. Each public method parses the whole XML string again through
 * GetMappingNode, so nothing is cached between calls. SortImportColumns uses the parsed field list
 * to order columns by caption.
 */
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace DataImpExp.Data
{
    /// <summary>
    /// 数据映射管理：解析宿主传入的映射XML（DataMappingXml），按数据源（DataTable的表名）取得映射。
    /// 格式：
    /// &lt;DataMappings&gt;
    ///   &lt;TableMapping DataSourceID="数据源表名" TableName="文件中的表名" DataStartRowIndex="1" DataStartColumnIndex="1" ImportDataStartRow="2"&gt;
    ///     &lt;FieldMapping SourceField="列标题" DestField="文件表头" Import="true" /&gt;
    ///   &lt;/TableMapping&gt;
    /// &lt;/DataMappings&gt;
    /// 行列号均从1开始，未设置为0
    /// </summary>
    internal static class DataMappingMgr
    {
        /// <summary>
        /// 取得数据源的表映射，无映射返回null
        /// </summary>
        public static TableMapping GetTableMapping(string dataSourceID, string dataMappingXml)
        {
            XmlElement node = GetMappingNode(dataSourceID, dataMappingXml);
            if (node == null)
            {
                return null;
            }
            TableMapping tableMapping = new TableMapping();
            tableMapping.TableName = node.GetAttribute("TableName");
            foreach (XmlElement fieldNode in node.SelectNodes("FieldMapping"))
            {
                FieldMapping fieldMapping = new FieldMapping();
                fieldMapping.SourceField = fieldNode.GetAttribute("SourceField");
                fieldMapping.DestField = fieldNode.GetAttribute("DestField");
                // An absent Import attribute reads as an empty string, so only an explicit false
                // in any letter case turns import off. For example, Import="FALSE" gives false,
                // and no attribute gives true.
                fieldMapping.Import = fieldNode.GetAttribute("Import").ToLower() != "false";
                tableMapping.FieldList.Add(fieldMapping);
            }
            return tableMapping;
        }

        /// <summary>
        /// 数据开始导入的行（文件中的行号）
        /// </summary>
        public static int GetImportDataStartRow(string dataSourceID, string dataMappingXml)
        {
            return GetIntAttribute(dataSourceID, dataMappingXml, "ImportDataStartRow");
        }

        /// <summary>
        /// 表（表头）开始的行（文件中的行号）
        /// </summary>
        public static int GetDataStartRowIndex(string dataSourceID, string dataMappingXml)
        {
            return GetIntAttribute(dataSourceID, dataMappingXml, "DataStartRowIndex");
        }

        /// <summary>
        /// 表开始的列（文件中的列号）
        /// </summary>
        public static int GetDataStartColumnIndex(string dataSourceID, string dataMappingXml)
        {
            return GetIntAttribute(dataSourceID, dataMappingXml, "DataStartColumnIndex");
        }

        /// <summary>
        /// 按映射中字段的顺序排列导出列，映射中没有的列按原顺序排在后面；无映射时原样返回
        /// </summary>
        public static List<DataColumn> SortImportColumns(List<DataColumn> dcImportFields, string tableName, string dataMappingXml)
        {
            // The table name is used as the DataSourceID to look up.
            TableMapping tableMapping = GetTableMapping(tableName, dataMappingXml);
            if (tableMapping == null)
            {
                return dcImportFields;
            }
            List<DataColumn> result = new List<DataColumn>();
            // The outer loop runs over the mapping, so the result keeps the mapping's order. The
            // Contains check stops a column from being added twice when two FieldMappings name the
            // same caption. For example, columns with captions A, B, C and mappings for C then A
            // give C, A, B.
            foreach (FieldMapping fieldMapping in tableMapping.FieldList)
            {
                foreach (DataColumn dc in dcImportFields)
                {
                    if (dc.Caption == fieldMapping.SourceField && !result.Contains(dc))
                    {
                        result.Add(dc);
                    }
                }
            }
            // Columns whose caption matches no SourceField follow in their original order.
            foreach (DataColumn dc in dcImportFields)
            {
                if (!result.Contains(dc))
                {
                    result.Add(dc);
                }
            }
            return result;
        }

        /// <summary>
        /// 取得数据源的映射节点
        /// </summary>
        private static XmlElement GetMappingNode(string dataSourceID, string dataMappingXml)
        {
            // No XML or no ID means no mapping. Otherwise, text that is not valid XML makes
            // LoadXml throw an XmlException.
            if (string.IsNullOrEmpty(dataMappingXml) || dataSourceID == null)
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(dataMappingXml);
            // Only direct TableMapping children of the root element are searched. If several share
            // the DataSourceID, the first one wins.
            foreach (XmlElement node in doc.DocumentElement.SelectNodes("TableMapping"))
            {
                if (node.GetAttribute("DataSourceID") == dataSourceID)
                {
                    return node;
                }
            }
            return null;
        }

        private static int GetIntAttribute(string dataSourceID, string dataMappingXml, string name)
        {
            XmlElement node = GetMappingNode(dataSourceID, dataMappingXml);
            int value;
            // A missing mapping, a missing attribute and a non-integer value all give 0, the same
            // value that means not set. For example, ImportDataStartRow="2" gives 2, and "abc"
            // gives 0.
            if (node == null || !int.TryParse(node.GetAttribute(name), out value))
            {
                return 0;
            }
            return value;
        }
    }
}
