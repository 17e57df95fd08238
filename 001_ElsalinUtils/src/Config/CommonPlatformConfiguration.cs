/*
 * Gives the sections of the CommonPlatform section group in the application's .config file. A
 * section that is not declared comes back with its defaults, so callers' own checks (Enabled,
 * empty LoadServers) decide what happens.
 */
using System.Configuration;
using Elsalin.Utils.Config.Politics;
using Elsalin.Utils.Config.Session;
using Elsalin.Utils.Config.SQLSecurity;
using Elsalin.Utils.Config.UrlCache;

namespace Elsalin.Utils.Config
{
    public class CommonPlatformConfiguration
    {
        /// <summary>
        /// 配置节组的名称
        /// </summary>
        public const string SectionGroupName = "CommonPlatform";

        public static UrlCacheConfig GetUrlCacheConfig()
        {
            return GetSection<UrlCacheConfig>("UrlCache");
        }

        public static PoliticsConfig GetPoliticsConfig()
        {
            return GetSection<PoliticsConfig>("PoliticsConfig");
        }

        public static SQLSecurityConfig GetSQLSecurityConfig()
        {
            return GetSection<SQLSecurityConfig>("SQLSecurityConfig");
        }

        public static SessionConfig GetSessionConfig()
        {
            return GetSection<SessionConfig>("SessionConfig");
        }

        private static T GetSection<T>(string sectionName) where T : ConfigurationSection, new()
        {
            T section = ConfigurationManager.GetSection(SectionGroupName + "/" + sectionName) as T;
            return section ?? new T();
        }
    }
}
