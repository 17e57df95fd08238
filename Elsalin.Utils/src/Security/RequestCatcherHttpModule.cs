/*
 * Logs every incoming request to a database table without holding up the request. On BeginRequest
 * the handler captures the client address and a one-line summary of the URL path, query values,
 * form values and cookie names. It then queues WriteToDb on the thread pool, with both values
 * carried in a WrittenData object. Values whose parameter names look secret are masked, and cookie
 * values are always written as ***.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Elsalin.Utils.Security
{
    public class RequestCatcherHttpModule : IHttpModule
    {
        /// <summary>
        /// 名称像密码、密钥的参数只记录名称，值记为***
        /// </summary>
        private static readonly Regex SecretParamName = new Regex("pass|pwd|secret|token|card|cvv", RegexOptions.IgnoreCase);

        public virtual void Init(HttpApplication app)
        {
            app.BeginRequest+=new EventHandler(App_BeginRequest);
        }
        public virtual void Dispose()
        {
        }

        #region http event handler
        protected virtual void App_BeginRequest(object sender, EventArgs e)
        {
            // Any failure is swallowed so that logging does not stop the request from being
            // processed.
            try
            {
                // The summary is built here on the request thread because HttpContext.Current is
                // not available inside a thread pool callback.
                WrittenData data=new WrittenData(HttpContext.Current.Request.UserHostAddress,
                    CreateRequestString(HttpContext.Current.Request));
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(WriteToDb), data);
            }
            catch
            {
            }
        }
        #endregion

        #region private
        private string CreateRequestString(HttpRequest request)
        {
            try
            {
                StringBuilder builder = new StringBuilder("Url: ");
                // 参数另行记录（密码类的值记为***），这里只记录地址部分
                builder.Append(request.Url.GetLeftPart(UriPartial.Path));
                builder.Append("; Get Params: ");
                foreach (string key in request.QueryString.AllKeys)
                {
                    builder.Append(key).Append("=").Append(LoggedValue(key, request.QueryString[key])).Append('&');
                }
                // Removes the trailing ampersand only when at least one pair was written. With no
                // parameters, the last character is the space after the label and nothing is
                // removed.
                if (builder[builder.Length - 1] == '&')
                {
                    builder.Remove(builder.Length - 1, 1);
                }
                builder.Append("; Post Params: ");
                foreach (string key in request.Form.AllKeys)
                {
                    builder.Append(key).Append("=").Append(LoggedValue(key, request.Form[key])).Append('&');
                }
                if (builder[builder.Length - 1] == '&')
                {
                    builder.Remove(builder.Length - 1, 1);
                }
                // Cookie的值（会话、登录凭据）不记录
                builder.Append("; Cookies: ");
                foreach (string key in request.Cookies.AllKeys)
                {
                    builder.Append(key).Append('=').Append("***").Append('&');
                }
                if (builder[builder.Length - 1] == '&')
                {
                    builder.Remove(builder.Length - 1, 1);
                }
                builder.Append(';');
                return builder.ToString();
            }
            catch
            {
                // This fixed text is still queued and stored in place of the summary.
                return "RequestCatcherHttpModule happen error!";
            }
        }

        private static string LoggedValue(string key, string value)
        {
            // The pattern matches anywhere in the name, ignoring case, so userPwd and accessToken
            // are masked. A null key keeps its value unmasked.
            return key != null && SecretParamName.IsMatch(key) ? "***" : value;
        }

        private void WriteToDb(object objParam)
        {
            try
            {
                WrittenData data = (WrittenData)objParam;
                // A missing HttpRequestCatcherDB connection string or a failed insert ends up in
                // the empty catch, so nothing is logged and no error surfaces.
                string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["HttpRequestCatcherDB"].ConnectionString;
                Utils.Data.SqlHelper.ExecuteNonQuery(connectionString, System.Data.CommandType.Text,
                    "insert into HttpRequests(Ip, HttpString, CreationTime) values(@Ip, @httpStringP, @CreationTime)",
                    new System.Data.SqlClient.SqlParameter("@Ip", data.Ip),
                    new System.Data.SqlClient.SqlParameter("@httpStringP", data.HttpString),
                    new System.Data.SqlClient.SqlParameter("@CreationTime", DateTime.Now));
            }
            catch
            {
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries the IP and request summary from the request thread to the queued WriteToDb call.
    /// </summary>
    class WrittenData
    {
        public string Ip = null;
        public string HttpString = null;
        public WrittenData(string ip, string httpString)
        {
            Ip = ip;
            HttpString = httpString;
        }
    }
}
