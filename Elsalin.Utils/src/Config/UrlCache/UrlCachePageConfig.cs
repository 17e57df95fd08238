/*
 * One cached page: matched by the end of its execution path, with its query names, durations in
 * seconds, storage folder and the path creator type.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.UrlCache
{
    public class UrlCachePageConfig : ConfigurationElement
    {
        /// <summary>
        /// Required and used as the collection key, so an add element without PageUrl makes the
        /// configuration system throw when the section is read.
        /// </summary>
        [ConfigurationProperty("PageUrl", IsRequired = true, IsKey = true)]
        public string PageUrl
        {
            get { return (string)this["PageUrl"]; }
        }

        /// <summary>
        /// Defaults to true, so a listed page is on unless it says otherwise; the section's own
        /// Enabled defaults to false.
        /// </summary>
        [ConfigurationProperty("Enabled", DefaultValue = true)]
        public bool Enabled
        {
            get { return (bool)this["Enabled"]; }
        }

        /// <summary>
        /// 参与缓存文件名的参数，以,或;分隔；*为全部参数
        /// </summary>
        [ConfigurationProperty("VaryByParams", DefaultValue = "")]
        public string VaryByParams
        {
            get { return (string)this["VaryByParams"]; }
        }

        [ConfigurationProperty("IgnoreOtherParams", DefaultValue = false)]
        public bool IgnoreOtherParams
        {
            get { return (bool)this["IgnoreOtherParams"]; }
        }

        /// <summary>
        /// Whole seconds; a value that is not an integer makes reading the section throw rather
        /// than fall back to 60.
        /// </summary>
        [ConfigurationProperty("Duration", DefaultValue = 60)]
        public int Duration
        {
            get { return (int)this["Duration"]; }
        }

        /// <summary>
        /// Whole seconds, default 600; nothing in this class ties it to Duration.
        /// </summary>
        [ConfigurationProperty("MaxDuration", DefaultValue = 600)]
        public int MaxDuration
        {
            get { return (int)this["MaxDuration"]; }
        }

        /// <summary>
        /// Mapped through MapPath like the section's folder, so a value such as ~/cache/news names
        /// a folder under the web application; the empty default stays empty.
        /// </summary>
        [ConfigurationProperty("HtmlStoragePath", DefaultValue = "")]
        public string HtmlStoragePath
        {
            get { return CommonPlatformConfiguration.MapPath((string)this["HtmlStoragePath"]); }
        }

        /// <summary>
        /// ICacheFilePathCreator的实现类，空则使用默认实现
        /// </summary>
        [ConfigurationProperty("CacheFilePathCreatorImpl", DefaultValue = "")]
        public string CacheFilePathCreatorImpl
        {
            // A type name, returned raw and never mapped.
            get { return (string)this["CacheFilePathCreatorImpl"]; }
        }

        [ConfigurationProperty("UsingFileDependency", DefaultValue = false)]
        public bool UsingFileDependency
        {
            get { return (bool)this["UsingFileDependency"]; }
        }
    }
}
