/*
 * Helpers bound to the current HTTP request.
 */
using System.Web;

namespace Elsalin.Utils
{
    public class WebUtil
    {
        /// <summary>
        /// 获取客户端IP。A proxy's X-Forwarded-For comes first, then the remote address. Outside
        /// any request, for example when a model is built by a service, it returns "".
        /// </summary>
        public static string GetClientIP()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return string.Empty;
            }
            string ip = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (string.IsNullOrEmpty(ip))
            {
                ip = context.Request.UserHostAddress;
            }
            return ip ?? string.Empty;
        }
    }
}
