/*
 * The database the library's own tables live in: a connection string of the application's .config
 * file, named by appSettings DataConnectionStringName ("ElsalinUtilsDB" when unset). The same name
 * is the database entry of SqlCacheDependency.
 */
using System.Configuration;

namespace Elsalin.Utils.Data
{
    public class DataConfig
    {
        public static string ConnectionStringName
        {
            get { return ConfigurationManager.AppSettings["DataConnectionStringName"] ?? "ElsalinUtilsDB"; }
        }

        public static string ConnectionString
        {
            get
            {
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[ConnectionStringName];
                if (settings == null)
                {
                    throw new ConfigurationErrorsException("请在配置文件的<connectionStrings>中配置" + ConnectionStringName);
                }
                return settings.ConnectionString;
            }
        }
    }
}
