/*
 * A page with its own rules: an empty Keywords or Keychars falls back to the section's lists.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.SQLSecurity
{
    public class SpecialPage : ConfigurationElement
    {
        /// <summary>
        /// 页面地址（正则），可以~开头
        /// </summary>
        [ConfigurationProperty("PageUrl", IsRequired = true, IsKey = true)]
        public string PageUrl
        {
            get { return (string)this["PageUrl"]; }
        }

        [ConfigurationProperty("Enabled", DefaultValue = true)]
        public bool Enabled
        {
            get { return (bool)this["Enabled"]; }
        }

        [ConfigurationProperty("Keywords", DefaultValue = "")]
        public string Keywords
        {
            get { return (string)this["Keywords"]; }
        }

        [ConfigurationProperty("Keychars", DefaultValue = "")]
        public string Keychars
        {
            get { return (string)this["Keychars"]; }
        }
    }
}
