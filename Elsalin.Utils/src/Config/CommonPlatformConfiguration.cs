/*
 * Gives the sections of the CommonPlatform section group in the application's .config file. A
 * section that is not declared comes back with its defaults, so callers' own checks (Enabled,
 * empty LoadServers) decide what happens.
 */
using System.Configuration;
using System.IO;
using System.Web;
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

        /// <summary>
        /// A path that starts with ~/ names a file or folder inside the web application; any other
        /// path or address stays as it is. Works outside the request too, as on the URL cache's pool
        /// thread.
        /// </summary>
        internal static string MapPath(string path)
        {
            if (path.StartsWith("~/") && HttpRuntime.AppDomainAppPath != null)
            {
                return Path.Combine(HttpRuntime.AppDomainAppPath, path.Substring(2));
            }
            return path;
        }

        private static T GetSection<T>(string sectionName) where T : ConfigurationSection, new()
        {
            T section = ConfigurationManager.GetSection(SectionGroupName + "/" + sectionName) as T;
            return section ?? new T();
        }
    }
}
