/*
 * Helpers bound to the current HTTP request.
 */
using System.Web;

namespace Elsalin.Utils
{
    public class WebUtil
    {
        /// <summary>
        /// 获取客户端IP. Outside any request, for example when a model is built by a service, it
        /// returns "".
        /// </summary>
        public static string GetClientIP()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return string.Empty;
            }
            return context.Request.UserHostAddress ?? string.Empty;
        }
    }
}
