/*
 * Reads files embedded in the assembly under the DataImpExp.Properties prefix. It returns the
 * stylesheet as a string and builds a new Bitmap of the title image on each access.
 */
using System.Drawing;
using System.IO;

namespace DataImpExp.Properties
{
    /// <summary>
    /// 程序集资源：读取嵌入的资源文件
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 导出HTML时写出的样式表（HtmlStyle.css）
        /// </summary>
        internal static string HtmlStyle
        {
            get
            {
                using (StreamReader reader = new StreamReader(GetStream("HtmlStyle.css")))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 导入导出窗口的标题图片
        /// </summary>
        internal static Image 导入
        {
            get
            {
                //图片使用期间流须保持打开
                return new Bitmap(GetStream("导入.png"));
            }
        }

        private static Stream GetStream(string name)
        {
            // A name that is not embedded gives a null stream, so both getters throw rather than
            // return null.
            return typeof(Resources).Assembly.GetManifestResourceStream("DataImpExp.Properties." + name);
        }
    }
}
