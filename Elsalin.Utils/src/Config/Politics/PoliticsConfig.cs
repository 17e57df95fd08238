/*
 * CommonPlatform/PoliticsConfig: where PoliticsHelper reads its word list.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.Politics
{
    public class PoliticsConfig : ConfigurationSection
    {
        /// <summary>
        /// 敏感词文件的路径或地址；~/开头为网站内的文件
        /// </summary>
        [ConfigurationProperty("ConfigFile", DefaultValue = "")]
        public string ConfigFile
        {
            get { return CommonPlatformConfiguration.MapPath((string)this["ConfigFile"]); }
        }
    }
}
