/*
 * Checks a single input string against a fixed list of SQL and script fragments. IsSqlInject
 * returns the verdict, and IsInject turns a positive verdict into an SQLInjectionException with a
 * fixed hint message.
 */
using System;
using System.Web;
using System.Data.SqlClient;

namespace Elsalin.Utils.Security
{
    /// <summary>
    /// SQL注入攻击的防范。
    /// 此类为最原始的方由使用正则匹配单个参数是否包含非法字符的预防手段。
    /// 使用方法:
    /// 直接调用API IsInject过滤参数中的非法字符。
    /// </summary>
    public class SQLSecurity
    {
        public const string HintMessageOnInject = "对不起，您输入的数据不合法，请检查！";

        /// <summary>
		/// 检查非法字符的API
		/// 防止SQL注入式攻击
		/// </summary>
        /// <param name="strTextIn"></param>
        /// <returns></returns>
		public static string IsInject(string strTextIn)
		{
			// Returns the input unchanged when it passes, so the call can wrap a value inline.
			if (IsSqlInject(strTextIn))
			{
                throw new SQLInjectionException(HintMessageOnInject);
			}
			return strTextIn;
		}

		/// <summary>
        /// 返回真则不合法
		/// </summary>
		/// <returns></returns>
		public static bool IsSqlInject(string strTextIn)
		{
			// Null or empty input is never treated as an injection.
			if (strTextIn != null && strTextIn != "")
			{
				// 空格、制表符、换行等空白字符都按%20处理
				string strText = System.Text.RegularExpressions.Regex.Replace(strTextIn.ToLower(), @"\s", "%20");
		
				// Matches are plain substrings anywhere in the text, so a single apostrophe, as in
				// O'Brien, or any word containing having or alert is rejected.
				if ((strText.IndexOf("'") > -1) || (strText.IndexOf("/add") > -1) ||
					(strText.IndexOf("select%20") > -1) || (strText.IndexOf("insert%20") > -1)  ||
					(strText.IndexOf("delete%20from") > -1) || (strText.IndexOf("drop%20") > -1) || 
					(strText.IndexOf ("update%20") > -1) ||	(strText.IndexOf("truncate%20") > -1) || 
					(strText.IndexOf("asc(") > -1) || (strText.IndexOf("mid(") > -1) || 
					(strText.IndexOf("char(") > -1) || (strText.IndexOf("count(") > -1) || 
					(strText.IndexOf("xp_cmdshell") > -1) || (strText.IndexOf("exec%20master") > -1) || 
					(strText.IndexOf("net%20localgroup%20administrators") > -1) || (strText.IndexOf("net%20user") > -1)||
                    (strText.IndexOf("'") > -1) || (strText.IndexOf("%20or%20") > -1) || (strText.IndexOf("%20db_name") > -1) ||
                    (strText.IndexOf("having") > -1) || (strText.IndexOf("%20and%20") > -1)
                    || (strText.IndexOf("alert") > -1))
				{
					return true;  //判断，如果符合条件，就会被认为是sql注入攻击，以下出现同样的判断。
				}
			}
			return false;
        }
    }
}
