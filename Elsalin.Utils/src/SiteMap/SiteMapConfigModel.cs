/*
 * Serializable settings read by SiteMap's generators: the XML declaration's version and encoding,
 * the namespace, the output file path and the entry list. The defaults are version "1.0", "UTF-8",
 * the sitemaps.org 0.9 namespace, an empty path and a null entry list.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Elsalin.Utils.SiteMap
{
    [Serializable]
    public class SiteMapConfigModel
    { 

        /// <summary>
        /// 网站地图版本
        /// </summary>
        private string _Version = "1.0";
        public string Version
        {
            get { return  _Version; }
            set { _Version = value; }
        }

        /// <summary>
        /// 编码方法
        /// </summary>
        private string _Encoding = "UTF-8";
        /// <summary>
        /// Written into the XML declaration and also compared, ignoring case, with "UTF-8" to
        /// choose the encoding of the written file.
        /// </summary>
        public string Encoding
        {
            get { return _Encoding; }
            set { _Encoding = value; }
        }

        private string _Xmlns = "http://www.sitemaps.org/schemas/sitemap/0.9";
        public string Xmlns
        {
            get { return _Xmlns; }
            set { _Xmlns = value; }
        }

        /// <summary>
        /// 网站地图物理路径
        /// </summary>
        private string _XmlPath = string.Empty;
        /// <summary>
        /// SiteMap passes this to FileHelper.UpdateFile as the target file; the default is an empty
        /// string.
        /// </summary>
        public string XmlPath
        {
            get { return _XmlPath; }
            set { _XmlPath = value; }
        }

        /// <summary>
        /// 网站地图URL
        /// </summary>
        private string _XmlUrl = string.Empty;
        public string XmlUrl
        {
            get { return _XmlUrl; }
            set { _XmlUrl = value; }
        }

        /// <summary>
        /// 内容配置
        /// </summary>
        private List<SiteMapDataModel> _SiteMapData = null;
        /// <summary>
        /// Stays null until set, and SiteMap enumerates it without a null check.
        /// </summary>
        public List<SiteMapDataModel> SiteMapData
        {
            get { return _SiteMapData; }
            set { _SiteMapData = value; }
        }
    }
}
