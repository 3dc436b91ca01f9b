/*
 * Turns a column list into two lists, one of captions and one of column names, in the same order,
 * so index i in either list refers to the same column.
 */
using System.Collections.Generic;
using System.Data;

namespace DataImpExp.Util
{
    /// <summary>
    /// 导入字段列表工具
    /// </summary>
    internal static class ListUtil
    {
        /// <summary>
        /// 按顺序取得导入字段的标题（中文名）
        /// </summary>
        public static List<string> GetImportFieldsCaption(List<DataColumn> dcImportFields)
        {
            // An empty input gives an empty list.
            List<string> captions = new List<string>();
            foreach (DataColumn dc in dcImportFields)
            {
                captions.Add(dc.Caption);
            }
            return captions;
        }

        /// <summary>
        /// 按顺序取得导入字段的列名（英文名）
        /// </summary>
        public static List<string> GetImportFieldsName(List<DataColumn> dcImportFields)
        {
            List<string> names = new List<string>();
            foreach (DataColumn dc in dcImportFields)
            {
                names.Add(dc.ColumnName);
            }
            return names;
        }
    }
}
