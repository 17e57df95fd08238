/*
 * CommonPlatform/SQLSecurityConfig: the keywords and characters SQLFilterModule refuses, each list
 * separated by '|', the form inputs it ignores, and pages with rules of their own.
 */
using System.Configuration;

namespace Elsalin.Utils.Config.SQLSecurity
{
    public class SQLSecurityConfig : ConfigurationSection
    {
        [ConfigurationProperty("Enabled", DefaultValue = false)]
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

        /// <summary>
        /// 不检查的表单项名称（正则），以|分隔
        /// </summary>
        [ConfigurationProperty("IgnorePostInputs", DefaultValue = "")]
        public string IgnorePostInputs
        {
            get { return (string)this["IgnorePostInputs"]; }
        }

        [ConfigurationProperty("SpecialPages", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(SpecialPage))]
        public SpecialPageCollection SpecialPages
        {
            get { return (SpecialPageCollection)this["SpecialPages"]; }
        }
    }
}
