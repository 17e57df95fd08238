/*
 * Reads appSettings values from the application's .config file.
 */
using System.Configuration;

namespace Elsalin.Utils.Config
{
    public class ConfigurationUtil
    {
        /// <summary>
        /// 获取appSettings的值. With throwIfMissing a missing key throws; otherwise it gives "".
        /// </summary>
        public static string GetAppSettingValue(string key, bool throwIfMissing)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (value == null)
            {
                if (throwIfMissing)
                {
                    throw new ConfigurationErrorsException("请在配置文件的<appSettings>中配置" + key);
                }
                return string.Empty;
            }
            return value;
        }
    }
}
