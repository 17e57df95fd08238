/*
 * CommonPlatform/UrlCache: the switch for the URL cache, the default folder of cached pages, and
 * the pages that are cached.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.UrlCache
{
    public class UrlCacheConfig : ConfigurationSection
    {
        [ConfigurationProperty("Enabled", DefaultValue = false)]
        public bool Enabled
        {
            get { return (bool)this["Enabled"]; }
        }

        /// <summary>
        /// 缓存文件的默认存放目录
        /// </summary>
        [ConfigurationProperty("HtmlStoragePath", DefaultValue = "")]
        public string HtmlStoragePath
        {
            get { return CommonPlatformConfiguration.MapPath((string)this["HtmlStoragePath"]); }
        }

        [ConfigurationProperty("UrlCachePages", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(UrlCachePageConfig))]
        public UrlCachePageConfigCollection UrlCachePages
        {
            get { return (UrlCachePageConfigCollection)this["UrlCachePages"]; }
        }
    }
}
