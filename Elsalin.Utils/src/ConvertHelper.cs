/*
 * Turns loosely typed values into strings, numbers, booleans and dates, and converts between Unix
 * seconds and local time. Each numeric getter first passes the value through GetString and then
 * through a private TryParse wrapper, so null, DBNull and unparsable text all come back as zero.
 * The date getters call Convert.ToDateTime directly and throw on unparsable text. Both Unix
 * helpers share the same local-time epoch.
 */
using System;

using System.Web;

namespace Elsalin.Utils {
    /// <summary>
    /// ConvertHelper 的摘要说明
    /// </summary>
    public class ConvertHelper {
        /// <summary>
        /// 将对象转换为字符串
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <returns>转换后的string</returns>
        public static string GetString(object obj) {
            // Both DBNull.Value and null map to an empty string, which every numeric getter relies
            // on: empty text fails TryParse and so yields zero.
            return ((obj == DBNull.Value) || (obj == null)) ? string.Empty : obj.ToString();
        }
        /// <summary>
        /// 将传入对象转换为int型
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <returns>int型转换值</returns>
        public static int GetInteger(object obj) {
            // Parsing goes through the string form, so a boxed double 3.5 becomes "3.5", which
            // int.TryParse rejects, giving 0 rather than 3; GetLong behaves the same way.
            return ConvertStringToInteger(GetString(obj));
        }

        public static long GetLong(object obj) {
            return ConvertStringToLong(GetString(obj));
        }
        /// <summary>
        /// 将传入对象转换为double型
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <returns>double型转换值</returns>
        public static double GetDouble(object obj) {
            return ConvertStringToDouble(GetString(obj));
        }
        /// <summary>
        /// 将传入对象转换为float类型
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <returns>float型转换值</returns>
        public static float GetFloat(object obj) {
            return ConvertStringToFloat(GetString(obj));
        }
        /// <summary>
        /// 将传入对象转换为Decimal类型
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <returns>Decimal类型转换值</returns>
        public static decimal GetDecimal(object obj) {
            return ConvertStringToDecimal(GetString(obj));
        }

        /// <summary>
        /// 将传入对象转换为bool型
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <returns>转换后的bool型</returns>
        public static bool GetBoolean(object obj) {
            // Empty text short-circuits to false, but any other value goes to Convert.ToBoolean,
            // so a string other than "True" or "False" (any case) throws FormatException, while a
            // number maps nonzero to true.
            return (obj != DBNull.Value && obj != null && GetString(obj).Length > 0) ? Convert.ToBoolean(obj) : false;
        }
        /// <summary>
        /// 返回时间格式的字符串
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <param name="sFormat">格式化字符串</param>
        /// <returns>日期字符串</returns>
        public static string GetDateTimeString(object obj, string sFormat) {
            // Null and DBNull give an empty string; any other value must be a DateTime or text
            // Convert.ToDateTime can parse, or the call throws.
            return ((obj == DBNull.Value) || (obj == null)) ? "" : Convert.ToDateTime(obj).ToString(sFormat);
        }
        /// <summary>
        /// 返回短日期格式的字符串yyyy-MM-dd
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <returns>日期字符串</returns>
        public static string GetShortDateString(object obj) {
            return GetDateTimeString(obj, "yyyy-MM-dd");
        }
        /// <summary>
        /// 返回日期类型
        /// </summary>
        /// <param name="obj">传入对象</param>
        /// <returns>返回的DateTime类型</returns>
        public static DateTime GetDateTime(object obj) {
            // Null and DBNull give default(DateTime), the same value as DateTime.MinValue.
            return ((obj != null) && (obj != DBNull.Value)) ? Convert.ToDateTime(obj) : new DateTime();
        }
        /// <summary>
        /// 把一个unix时间戳转化为本地时间
        /// </summary>
        /// <param name="timeStamp">10位时间戳(秒)</param>
        /// <returns>本地时间</returns>
        public static DateTime GetUnixTimeToTime(string timeStamp) {
            // The epoch is shifted by the current zone's UTC offset, so adding elapsed seconds
            // gives local time directly; GetTimeToUnix uses the same epoch, so the two methods
            // round-trip.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); //unix固定的时间点,1970,1,1
            // Appending seven zeros multiplies the seconds by ten million, the ticks in one
            // second: "90" becomes 900000000 ticks, which is 90 seconds. Non-integer text makes
            // long.Parse throw, and "-5" lands before the epoch.
            long lTime = long.Parse(timeStamp + "0000000"); //秒转换为ticks
            TimeSpan toNow = new System.TimeSpan(lTime);
            return dtStart.Add(toNow);
        }
        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="time"> DateTime时间格式</param>
        /// <returns>Unix时间戳格式</returns>
        public static int GetTimeToUnix(DateTime time) {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // The int cast drops the fraction toward zero, so 90.7 seconds after the epoch yields
            // 90 and 0.5 seconds before it yields 0.
            return (int)(time - dtStart).TotalSeconds;
        }
        /// <summary>
        /// 将字符串转换为Int型的值
        /// </summary>
        /// <param name="s">传入值</param>
        /// <returns>Int型的值</returns>
        private static int ConvertStringToInteger(string s) {
            int val = 0;
            // The TryParse result is ignored because a failed parse already sets val to 0; parsing
            // follows the current culture's number format, as in the other wrappers.
            int.TryParse(s, out val);
            return val;
        }
        private static long ConvertStringToLong(string s) {
            long val = 0;
            long.TryParse(s, out val);
            return val;
        }
        /// <summary>
        /// 将字符串转换为double类型值
        /// </summary>
        /// <param name="s">传入值</param>
        /// <returns>double类型值</returns>
        private static double ConvertStringToDouble(string s) {
            double val = 0;
            double.TryParse(s, out val);
            return val;
        }
        /// <summary>
        /// 将字符串转换为decimal类型值
        /// </summary>
        /// <param name="s">传入值</param>
        /// <returns>decimal类型值</returns>
        private static decimal ConvertStringToDecimal(string s) {
            decimal val = decimal.Zero;
            decimal.TryParse(s, out val);
            return val;
        }
        /// <summary>
        /// 将字符串转换为float类型值
        /// </summary>
        /// <param name="s">传入值</param>
        /// <returns>float类型值</returns>
        private static float ConvertStringToFloat(string s) {
            float val = 0;
            float.TryParse(s, out val);
            return val;
        }
    }
}
