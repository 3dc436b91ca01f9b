/*
 * Collects name/value pairs in call order and renders them as one flat ParamInfo XML string.
 * Duplicate names are kept as separate Param elements.
 */
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace ParamParse
{
    /// <summary>
    /// 参数解析：收集参数名称与值，生成参数XML
    /// </summary>
    public class ParamAnalytic
    {
        //参数名称与值，按写入顺序
        private List<KeyValuePair<string, string>> paramList = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// 写入一个参数
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="paramValue">参数值</param>
        public void WriteParamText(string paramName, string paramValue)
        {
            paramList.Add(new KeyValuePair<string, string>(paramName, paramValue));
        }

        /// <summary>
        /// 取得参数XML：&lt;ParamInfo&gt;&lt;Param Name="..."&gt;值&lt;/Param&gt;...&lt;/ParamInfo&gt;
        /// </summary>
        public string GetParamXMLStr()
        {
            StringBuilder sb = new StringBuilder("<ParamInfo>");
            foreach (KeyValuePair<string, string> param in paramList)
            {
                // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities. A
                // null value is written as an empty element.
                sb.Append("<Param Name=\"" + SecurityElement.Escape(param.Key) + "\">" + SecurityElement.Escape(param.Value) + "</Param>");
            }
            sb.Append("</ParamInfo>");
            return sb.ToString();
        }
    }
}
