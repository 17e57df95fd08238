/*
 * Sliding expirations, in seconds, for the entries CacheWrapper keeps. Each comes from an
 * appSettings key of the same name as its method part, e.g. TimespanOfPersistedObjectInSeconds,
 * and falls back to a default when the key is missing or not a number.
 */
using System.Configuration;

namespace Elsalin.Utils.Caching
{
    public class CacheConfiguration
    {
        public static int GetTimespanOfPersistedObjectInSeconds()
        {
            return GetSeconds("TimespanOfPersistedObjectInSeconds", 600);
        }

        public static int GetTimespanOfPersistedObjectsInSeconds()
        {
            return GetSeconds("TimespanOfPersistedObjectsInSeconds", 300);
        }

        public static int GetTimespanOfInsertingObjectInSeconds()
        {
            return GetSeconds("TimespanOfInsertingObjectInSeconds", 60);
        }

        public static int GetTimespanOfUpdatingObjectInSeconds()
        {
            return GetSeconds("TimespanOfUpdatingObjectInSeconds", 60);
        }

        public static int GetTimespanOfNormalValueInSeconds()
        {
            return GetSeconds("TimespanOfNormalValueInSeconds", 300);
        }

        private static int GetSeconds(string key, int defaultSeconds)
        {
            int seconds;
            if (int.TryParse(ConfigurationManager.AppSettings[key], out seconds) && seconds > 0)
            {
                return seconds;
            }
            return defaultSeconds;
        }
    }
}
