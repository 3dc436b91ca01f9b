/*
 * Looks up localized UI strings in an embedded XML resource, keyed by culture name, then by form
 * name and item key. GlobalCulture holds the culture name that callers pass in, starting from the
 * process UI culture. The resource is parsed into nested dictionaries on the first lookup, and
 * later lookups only read them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Global
{
    /// <summary>
    /// 当前界面文化
    /// </summary>
    public static class GlobalCulture
    {
        /// <summary>
        /// This is read once, when the class is first used. Later changes to the thread's UI
        /// culture are not followed unless CurrentCulture is set.
        /// </summary>
        private static string currentCulture = CultureInfo.CurrentUICulture.Name;
        /// <summary>
        /// 当前文化名称（如 zh-CN），资源文件中没有的文化读取中文资源
        /// </summary>
        public static string CurrentCulture
        {
            get { return currentCulture; }
            set { currentCulture = value; }
        }
    }

    /// <summary>
    /// 全局界面资源：读取随程序集嵌入的 GlobalResource.xml
    /// </summary>
    public static class GlobalResource
    {
        //默认文化
        private const string DefaultCulture = "zh-CN";
        //文化 -> (窗体.键 -> 文字)
        private static Dictionary<string, Dictionary<string, string>> resources;

        /// <summary>
        /// 取得指定文化、窗体、键的文字
        /// </summary>
        /// <param name="culture">文化名称</param>
        /// <param name="formName">窗体全名，如 DataImpExp.ImportDataForm</param>
        /// <param name="key">键，如 b_OK.Text</param>
        public static string GetResourceValue(string culture, string formName, string key)
        {
            if (resources == null)
            {
                LoadResources();
            }
            Dictionary<string, string> items;
            string value;
            // Keys join the form name and the item key with a bar, as LoadResources builds them. A
            // lookup falls back from the requested culture to zh-CN, and then to an empty string.
            // For example, en-US with no b_OK.Text entry returns the zh-CN text.
            if (culture != null && resources.TryGetValue(culture, out items) && items.TryGetValue(formName + "|" + key, out value))
            {
                return value;
            }
            if (resources.TryGetValue(DefaultCulture, out items) && items.TryGetValue(formName + "|" + key, out value))
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// 加载资源文件
        /// </summary>
        private static void LoadResources()
        {
            Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();
            XmlDocument doc = new XmlDocument();
            // A missing resource gives a null stream, so doc.Load fails and resources stays null,
            // and the next lookup tries to load again.
            using (System.IO.Stream stream = typeof(GlobalResource).Assembly.GetManifestResourceStream("Global.GlobalResource.xml"))
            {
                doc.Load(stream);
            }
            foreach (XmlElement cultureNode in doc.DocumentElement.SelectNodes("Culture"))
            {
                Dictionary<string, string> items = new Dictionary<string, string>();
                foreach (XmlElement formNode in cultureNode.SelectNodes("Form"))
                {
                    foreach (XmlElement itemNode in formNode.SelectNodes("Item"))
                    {
                        // A later Item with the same form and key overwrites an earlier one. A
                        // repeated Culture name likewise replaces that culture's whole earlier
                        // dictionary.
                        items[formNode.GetAttribute("name") + "|" + itemNode.GetAttribute("key")] = itemNode.InnerText;
                    }
                }
                result[cultureNode.GetAttribute("name")] = items;
            }
            resources = result;
        }
    }
}
