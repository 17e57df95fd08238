/*
 * Writes small client scripts into the current response.
 */
using System.Web;

namespace Elsalin.Utils
{
    public class ScriptHelper
    {
        /// <summary>
        /// 弹出提示框。The message is encoded as a JavaScript string, so quotes cannot end it.
        /// </summary>
        public static void ShowAlertScript(string message)
        {
            HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ");</script>");
        }
    }
}
