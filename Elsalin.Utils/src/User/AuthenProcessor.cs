/*
 * Implements redirect-based single sign-on between client web sites and a central authentication
 * site, keeping its state in session variables, the query string and cookies. A client request
 * without an authentication ID saves a same-host return URL, stores a fresh GUID in session and
 * redirects to the configured service login URL. Once the service's login page marks its session
 * authenticated, the service sends the browser back with the GUID and a "GUID:user" token, both
 * DES-encrypted; if the session is not authenticated, it sends back the plain GUID and an error
 * flag. The client compares the decrypted GUID with its session copy, marks itself authenticated
 * and issues a forms ticket. The service records the logout page of each client it signs a user
 * into, so its logout can load them all in iframes, and a separate path stores an encrypted user
 * ID in the Elsalin_Userid cookie.
 */
using System;
using System.Configuration;
using System.Web.UI;
using System.Web;
using System.Web.Security;
using System.Collections;
using Elsalin.Utils.Security;

namespace Elsalin.Utils.User
{
    /// <summary>
    /// 通过中央授权服务进行身份认证的处理器类
    /// </summary>
    public class AuthenProcessor
    {
        /// <summary>
        /// Query parameters that carry the user name and the DES-encrypted password to the
        /// authentication service when a client site forwards credentials.
        /// </summary>
        public const string RequestKey_UserNameToAuthenService = "usernametoauthenservice";
        public const string RequestKey_PasswordToAuthenService = "passwordtoauthenservice";

        // 设计为private的属性
        private const string SessionVariableKey_IsAuthenticated = "ElsalinSingleSignOn_IsAuthenticated";
        /// <summary>
        /// Also the query parameter name for the login GUID in both directions, and the text
        /// CutAuthenId searches for.
        /// </summary>
        private const string SessionVariableKey_AuthenId = "ElsalinSingleSignOn_AuthenId";
        /// <summary>
        /// Also the query parameter through which the service learns which client page to send the
        /// browser back to.
        /// </summary>
        private const string SessionVariableKey_SourceLoginPage = "ElsalinSingleSignOn_SourceLoginPage";
        private const string SessionVariableKey_LoginedServers = "ElsalinSingleSignOn_LoginedServers";
        /// <summary>
        /// Also the query parameter that carries the encrypted "GUID:user" token from the service
        /// to the client.
        /// </summary>
        private const string SessionVariableKey_UserName = "ElsalinSingleSignOn_UserName";
        /// <summary>
        /// Used as a session key on the service side and as a query parameter on the way back to
        /// the client.
        /// </summary>
        private const string SessionVariableKey_IsShowLoginError = "ElsalinSingleSignOn_IsShowLoginError";
        private const string SessionVariableKey_LoginStatusCheckTime = "ElsalinSingleSignOn_LoginStatusCheckTime";

        /// <summary>
        /// appSettings keys, each read through GetAuthenServiceConfigValue, which throws when one
        /// is missing.
        /// </summary>
        private const string ConfigKey_AuthenServiceLoginUrl = "AuthenServiceLoginUrl";
        private const string ConfigKey_AuthenServiceLogoutUrl = "AuthenServiceLogoutUrl";
        private const string ConfigKey_HoldingSessionPageUrl = "HoldingSessionPageUrl";
        private const string ConfigKey_AuthenClientSites = "AuthenClientSites";

        /// <summary>
        /// Both the query parameter written by CheckLoginStatus and the session key under which
        /// StoreReturnUrlAfterCheckLoginStatus keeps the value.
        /// </summary>
        private const string RequestKey_ReturnUrlAfterCheckLoginStatus = "ReturnUrlAfterCheckLoginStatus";
        /// <summary>
        /// Minimum gap between two redirects to Login.aspx that CheckLoginStatus makes for an
        /// unauthenticated session.
        /// </summary>
        private const int LoginStatusCheckSpanTimeInSeconds = 10;

        /// <summary>
        /// Cookie holding the DES-encrypted user ID for the simpler cookie-based login.
        /// </summary>
        public const string LoginCookieName = "Elsalin_Userid";

        /// <summary>
        /// 单点登录从其他站点转入的处理，这里处理包括两个步骤：
        /// 转入是，网站的身份认证服务将调用该方法，将认证Url转到认证网站；
        /// 从认证网站认证后转回本网站时，需要本认证服务的处理器再次调用该方法，
        /// 完成认证处理。
        /// </summary>
        public static void ClientWebsiteLoginProcess()
        {
            // With all inputs null, no credentials are forwarded and no explicit return URL is
            // used.
            ClientWebsiteLoginProcess(null, null, null);
        }



        public static void ClientWebsiteLoginProcess(string returnUrl)
        {
            ClientWebsiteLoginProcess(null, null, returnUrl);
        }
        /// <summary>
        /// A non-empty AuthenId value in the request means the browser is coming back from the
        /// service, so the return leg runs; otherwise the first leg redirects to the service.
        /// </summary>
        public static void ClientWebsiteLoginProcess(string username, string password, string returnUrl)
        {
            if (IsAuthenServiceProcessed())
                ClientWebsiteAfterAuthenServiceProcessed(returnUrl);
            else
                ClientWebsiteLoginPreprocess(username, password);
        }

        /// <summary>
        /// 写入加密后的用户编号作为登录Cookie，同SetLoginProcessValue
        /// </summary>
        public static void ClientWebsiteLoginProcess(string userid, bool isPersistent, string returnUrl)
        {
            // The bool parameter is what separates this overload from the username/password one;
            // the plain user ID is encrypted before it is stored.
            SetLoginProcessValue(DESEncryptor.Encrypt(userid), isPersistent, returnUrl);
        }

        public static int CheckClientWebsiteLoginProcess()
        {
             
            // A missing cookie is treated like the value "0".
            string LoginCookieValue = HttpContext.Current.Request.Cookies[AuthenProcessor.LoginCookieName] == null ? "0" : HttpContext.Current.Request.Cookies[AuthenProcessor.LoginCookieName].Value;
            if (string.IsNullOrEmpty(LoginCookieValue) || LoginCookieValue.Equals("0"))
            {
                return 0;
            }
            // Missing, empty or "0" values return 0 above; any other value is decrypted and turned
            // into an integer by ConvertHelper.GetInteger.
            return ConvertHelper.GetInteger( DESEncryptor.Decrypt(LoginCookieValue));
        }

        public static void SetLoginProcessValue(string str, bool isPersistent, string returnUrl)
        {
          
            HttpCookie cookie = new HttpCookie(AuthenProcessor.LoginCookieName, str);
            if (isPersistent)
            {
                // Without isPersistent no expiry is set, so the cookie lasts only for the browser
                // session.
                cookie.Expires = DateTime.Now.AddYears(100);
            }

            // Set replaces any cookie of the same name already added to this response.
            HttpContext.Current.Response.Cookies.Set(cookie);
            if (!string.IsNullOrEmpty(returnUrl))
            {
                HttpContext.Current.Response.Redirect(returnUrl);
            }
        }

        public static string GetLoginProcessValue()
        {

            // Returns the cookie value still encrypted, or an empty string when the cookie is
            // absent.
            string str = HttpContext.Current.Request.Cookies[AuthenProcessor.LoginCookieName] == null ? string.Empty : HttpContext.Current.Request.Cookies[AuthenProcessor.LoginCookieName].Value;
            return str;
        }
        public static void ClientWebsiteLoginPreprocess(string username, string password)
        {
            // 在重定向到身份认证服务器前保存即将跳转
            // 的URL到Session中，以便被认证成功后跳回
            StoreReturnUrlAfterCheckLoginStatus();

            // 产生一个GUID来作为身份认证编号，存本地Session
            // 变量，并传到被定向到的身份认证服务器，等返回
            // 时来核对身份是否匹配
            string authenId = Guid.NewGuid().ToString();
            HttpContext.Current.Session[SessionVariableKey_AuthenId] = authenId;

            // 保存转到身份认证服务网站前的本应用的登录网页的URL
            string sourceLoginPage = HttpContext.Current.Request.Url.AbsoluteUri;
            // Drops the AuthenId part so the URL sent to the service carries no stale GUID, e.g.
            // "Login.aspx?a=1&ElsalinSingleSignOn_AuthenId=x" becomes "Login.aspx?a=1".
            sourceLoginPage = CutAuthenId(sourceLoginPage);

            // 拼接身份认证服务器的单点登录的URL
            string remoteAuthenServiceLogin = GetAuthenServiceLoginUrl() + "?" + SessionVariableKey_AuthenId + "=" + authenId;
            // Credentials are forwarded only when both are non-empty; the password is
            // DES-encrypted before URL-encoding, while the user name is only URL-encoded.
            if(!StringHelper.IsEmptyString(username) && !StringHelper.IsEmptyString(password))
            {
                remoteAuthenServiceLogin += "&" + RequestKey_UserNameToAuthenService + "=" + System.Web.HttpUtility.UrlEncode(username);
                remoteAuthenServiceLogin += "&" + RequestKey_PasswordToAuthenService + "=" + 
                    System.Web.HttpUtility.UrlEncode(DESEncryptor.Encrypt(password));
            }
            // The service sends the browser back here only if this page's host is listed in its
            // AuthenClientSites setting.
            remoteAuthenServiceLogin += "&" + SessionVariableKey_SourceLoginPage + "=" + System.Web.HttpUtility.UrlEncode(sourceLoginPage);

            // 本应用跳转到中央认证服务器
            HttpContext.Current.Response.Redirect(remoteAuthenServiceLogin);
        }
        // 去将Url中尾部的 ElsalinSingleSignOn_AuthenId=9733b90c-3e8a-4cb9-aca3-046bec6e64ad
        // 或 九HanwqSingleSignOn_AuthenId=9733b90c-3e8a-4cb9-aca3-046bec6e64ad& 取掉
        private static string CutAuthenId(string sourceLoginPage)
        {
            int idStartIndex = sourceLoginPage.IndexOf(SessionVariableKey_AuthenId);
            if (idStartIndex > -1)
                sourceLoginPage = sourceLoginPage.Substring(0, idStartIndex);
            if (sourceLoginPage.EndsWith("&"))
                sourceLoginPage = sourceLoginPage.Substring(0, sourceLoginPage.Length - 1);
            return sourceLoginPage;
        }

        /// <summary>
        /// Runs on the return leg and needs the session GUID that ClientWebsiteLoginPreprocess
        /// stored earlier in the same session.
        /// </summary>
        private static void ClientWebsiteAfterAuthenServiceProcessed(string returnUrl)
        {
            if (IsAuthenServiceProcessed())
            {
                // 从身份认证服务器返回的身份匹配的ID
                string retID = HttpContext.Current.Request[SessionVariableKey_AuthenId];
                // The service returns the plain GUID when its session is not authenticated and an
                // encrypted one on success, so a plain match means the login failed and the user
                // is only sent back. If the session has lost its GUID, requestID is null and no
                // comparison can succeed.
                string requestID = HttpContext.Current.Session[SessionVariableKey_AuthenId] as string;

                // 如果返回的身份认证ID没有加密
                if (retID.Equals(requestID))
                    RedirectToReturnUrlAfterCheckLoginStatus();

                else
                {
                    // 解密返回的身份认证ID
                    try
                    {
                        // A value that does not decrypt sends the user back to the stored return
                        // URL without signing in.
                        retID = DESEncryptor.Decrypt(retID);
                    }
                    catch
                    {
                        RedirectToReturnUrlAfterCheckLoginStatus();
                        return;
                    }
                    // 身份认证ID核对
                    string userName;
                    // Both checks must pass: the decrypted ID equals the session GUID, and the
                    // user token decrypts to that same GUID followed by ":" and the name.
                    if (retID.Equals(requestID) && TryGetReturnedUserName(requestID, out userName))
                    {
                        // 标识是否认证成功,认证成功之后将不再检查身份认证，直到session发生变化
                        HttpContext.Current.Session[SessionVariableKey_IsAuthenticated] = true;
                        // 保存用户名到当前应用服务器的Session中，以便后续使用
                        HttpContext.Current.Session[SessionVariableKey_UserName] = userName;
                        // Response.Redirect(string) ends the request, so the explicit returnUrl is
                        // reached only when no return URL is stored in session.
                        if (!StringHelper.IsEmptyString(returnUrl))
                        {
                            FormsAuthentication.SetAuthCookie(userName, false);
                            RedirectToReturnUrlAfterCheckLoginStatus();
                            HttpContext.Current.Response.Redirect(returnUrl);
                        }
                        // 通过身份认证则跳回认证前的页面
                        else
                        {
                            // A stored return URL wins; otherwise RedirectFromLoginPage sends the
                            // user to the forms-authentication return URL or the default page.
                            if (!IsReturnUrlAfterCheckLoginStatusNull())
                            {
                                FormsAuthentication.SetAuthCookie(userName, false);
                                RedirectToReturnUrlAfterCheckLoginStatus();
                            }
                            else
                                FormsAuthentication.RedirectFromLoginPage(userName, false);
                        }

                    }
                    // 否则返回之前页面
                    RedirectToReturnUrlAfterCheckLoginStatus();
                }
            }
        }

        /// <summary>
        /// Worked case: authenId "g1" and a token that decrypts to "g1:user1" give userName
        /// "user1"; a token for "g2", an empty value or one that fails to decrypt gives false.
        /// </summary>
        private static bool TryGetReturnedUserName(string authenId, out string userName)
        {
            userName = null;
            string returned = HttpContext.Current.Request[SessionVariableKey_UserName];
            if (StringHelper.IsEmptyString(returned) || StringHelper.IsEmptyString(authenId))
                return false;
            string plain;
            try
            {
                plain = DESEncryptor.Decrypt(returned);
            }
            catch
            {
                return false;
            }
            string prefix = authenId + ":";
            if (plain == null || !plain.StartsWith(prefix, StringComparison.Ordinal))
                return false;
            userName = plain.Substring(prefix.Length);
            return true;
        }

        /// <summary>
        /// Request[...] also finds the value in posted form data, not only in the query string.
        /// </summary>
        private static bool IsAuthenServiceProcessed()
        {
            string requestID = HttpContext.Current.Request[SessionVariableKey_AuthenId];
            if (!StringHelper.IsEmptyString(requestID))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 认证用户名和密码通过后，执行的单点登录处理的方法
        /// </summary>
        /// <param name="userName">通过认证的用户名</param>
        public static void AuthenServiceOnUserLoggedIn(string userName)
        {
            // The service's own login page calls this after checking credentials;
            // AuthenServiceLoginedProcess and IsAuthenticated read these values.
            HttpContext.Current.Session[SessionVariableKey_IsAuthenticated] = true;
            HttpContext.Current.Session[SessionVariableKey_UserName] = userName;
        }

        /// <summary>
        /// 身份认证处理器用户登录讯通过后，完成单点登录处理的代码
        /// </summary>
        /// <param name="sender">调用方法的前一页面自动传递的sender</param>
        /// <param name="e">调用方法的前一页面自动传递的e</param>
        public static void AuthenServiceLogin_PreRenderCompleteHandler(object sender, EventArgs e)
        {
            // Has the EventHandler signature so it can be attached to a page event such as
            // PreRenderComplete; it only forwards the call.
            AuthenServiceLoginedProcess();
        }

        /// <summary>
        /// 身份认证处理器用户登录讯通过后，完成单点登录处理的方法
        /// </summary>
        public static void AuthenServiceLoginedProcess()
        {
            // 读取从身份认证页面返还时带回的身份认证标识
            string authenId = HttpContext.Current.Request[SessionVariableKey_AuthenId];
            // Four outcomes: a signed-in SSO request from a listed client is sent back there with
            // encrypted tokens; any other signed-in request goes through RedirectFromLoginPage; an
            // SSO request that is not signed in gets the plain GUID and the error flag; anything
            // else lets the page render.
            if (IsAuthenticated())
            {
                string userName = HttpContext.Current.Session[SessionVariableKey_UserName] as string;
                // 如果本次登录是单点登录方式从其他网站登录，且来源是配置的客户端网站
                if (!StringHelper.IsEmptyString(authenId) && IsAuthenClientSite(HttpContext.Current.Request[SessionVariableKey_SourceLoginPage]))
                {
                    // 读取身份认证服务器的登录页面的URL
                    string sourceLoginPage = HttpContext.Current.Request[SessionVariableKey_SourceLoginPage];
                    // '?' starts the query unless the page already has one after position 0, e.g.
                    // "Login.aspx" gets "?..." and "Login.aspx?a=1" gets "&...".
                    char pageUrlReturnStyle = '?';
                    if (sourceLoginPage.IndexOf('?') > 0)
                        pageUrlReturnStyle = '&';

                    // Built from the plain GUID before it is encrypted below, in the "GUID:user"
                    // form that TryGetReturnedUserName checks.
                    string userNameToken = HttpContext.Current.Server.UrlEncode(
                        DESEncryptor.Encrypt(authenId + ":" + userName));

                    // Encrypting the GUID is what marks success for the client, which treats a
                    // plain GUID as a failed login.
                    authenId = DESEncryptor.Encrypt(authenId);
                    authenId = HttpContext.Current.Server.UrlEncode(authenId);

                    //加入记录登录服务器的方法
                    AuthenServiceRecordLoginedServer(sourceLoginPage);

                    // 根据当前页面所带返回的标识构造返回网页的URL参数串
                    sourceLoginPage = HttpContext.Current.Request[SessionVariableKey_SourceLoginPage] +
                        pageUrlReturnStyle.ToString() + SessionVariableKey_AuthenId + "=" + authenId +
                        "&" + SessionVariableKey_UserName + "=" + userNameToken;

                    // An existing forms ticket in the request is kept; a new one is issued only
                    // when none was sent.
                    if(HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName] == null)
                    {
                        FormsAuthentication.SetAuthCookie(userName, false);
                    }
                    // 从身份认证服务器重定向到当前系统
                    HttpContext.Current.Response.Redirect(sourceLoginPage);
                }
                // 如果登录方式登录方登录，则直接调用
                else
                    FormsAuthentication.RedirectFromLoginPage(userName, false);
            }
            // 如果登录方式是单点登录方式
            else
            {
                if (!StringHelper.IsEmptyString(authenId) && IsAuthenClientSite(HttpContext.Current.Request[SessionVariableKey_SourceLoginPage]))
                {
                    string sourceLoginPage = HttpContext.Current.Request[SessionVariableKey_SourceLoginPage];
                    char pageUrlReturnStyle = '?';
                    if (sourceLoginPage.IndexOf('?') > 0)
                        pageUrlReturnStyle = '&';

                    // Worked case: the flag is a bool, so the URL ends with "=True" or "=False",
                    // which IsShowLoginError on the client compares with "true" ignoring case.
                    sourceLoginPage = HttpContext.Current.Request[SessionVariableKey_SourceLoginPage] +
                         pageUrlReturnStyle.ToString() + SessionVariableKey_AuthenId + "=" + authenId +
                        "&" + SessionVariableKey_IsShowLoginError + "=" + GetIsShowLoginErrorOnAuthenService();

                    HttpContext.Current.Response.Redirect(sourceLoginPage);
                }
            }


        }
        /// <summary>
        /// 授权服务端执行logout处理的方法
        /// </summary>
        public static void AuthenServiceLogoutProcess()
        {
            // Clears the recorded client logout pages, so AuthenServiceCreateLogoutIFrames must be
            // called before this to still see them.
            HttpContext.Current.Session[SessionVariableKey_LoginedServers] = null;
            ClientWebsiteLogoutProcess();
        }

        /// <summary>
        /// 客户端logout处理的方法
        /// </summary>
        public static void ClientWebsiteLogoutProcess()
        {
            // Clears only the session flags and the forms ticket; the Elsalin_Userid cookie is
            // handled by ClientWebsiteLogout.
            HttpContext.Current.Session[SessionVariableKey_IsAuthenticated] = false;
            FormsAuthentication.SignOut();
            HttpContext.Current.Session[SessionVariableKey_UserName] = null;
        }

        public static void ClientWebsiteLogout()
        {
        	
            // 移除前计数，登录Cookie是唯一的Cookie时也要发送过期的Cookie
            int _CookiesCount = HttpContext.Current.Request.Cookies.Count;

            // Affects only what the rest of this request reads, e.g. GetLoginProcessValue then
            // returns empty; the browser's copy is expired below.
            HttpContext.Current.Request.Cookies.Remove(AuthenProcessor.LoginCookieName);

            // Removes this entry from the application-wide cache.
            HttpContext.Current.Cache.Remove("cache_userinfo");



            // Set replaces cookies by name, so however many passes run, the response holds one
            // expiring cookie; with no request cookies the loop does not run.
            for (int i = 0; i < _CookiesCount; i++)
            {
                HttpCookie httpCookie = new HttpCookie(AuthenProcessor.LoginCookieName);
                // A date in the past makes the browser delete the cookie.
                httpCookie.Expires = System.DateTime.Now.AddDays(-1);
                HttpContext.Current.Response.Cookies.Set(httpCookie);
            }
        }

        /// <summary>
        /// 记录已登录过的服务器
        /// </summary>
        private static void AuthenServiceRecordLoginedServer(string sourceLoginPage)
        {
            // 登录页不叫login.aspx时，取登录页所在目录下的Logout.aspx
            int loginPageIndex = sourceLoginPage.ToLower().IndexOf("/login.aspx");
            // For pages under /app/: ".../app/Login.aspx?x=1" is cut at "/login.aspx", giving
            // ".../app/Logout.aspx"; ".../app/Default.aspx" has no login.aspx and is resolved
            // relative to the page, giving the same.
            string serverLogoutUrl = loginPageIndex > -1 ? sourceLoginPage.Substring(0, loginPageIndex) + "/Logout.aspx" : new Uri(new Uri(sourceLoginPage), "Logout.aspx").ToString();
            // Each logout URL is stored once per session, and the add happens under the list's
            // SyncRoot lock.
            if (!GetLoginedServers().Contains(serverLogoutUrl))
            {
                object loginedServersLock = GetLoginedServers().SyncRoot;
                System.Threading.Monitor.Enter(loginedServersLock);
                try
                {
                    GetLoginedServers().Add(serverLogoutUrl);
                }
                finally
                {
                    System.Threading.Monitor.Exit(loginedServersLock);
                }
            }
        }

        private static ArrayList GetLoginedServers()
        {
            ArrayList list = HttpContext.Current.Session[SessionVariableKey_LoginedServers] as ArrayList;
            if (list == null)
            {
                // The AuthenProcessor type object serves as the lock, and the second read inside
                // it stops two requests from each creating a list for the same session.
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                System.Threading.Monitor.Enter(type);
                try
                {
                    list = HttpContext.Current.Session[SessionVariableKey_LoginedServers] as ArrayList;
                    if (list == null)
                    {
                        list = new ArrayList();
                        HttpContext.Current.Session[SessionVariableKey_LoginedServers] = list;
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(type);
                }
            }
            return list;
        }

        /// <summary>
        /// 为身份认证服务器创建用来执行登出所有客户端网站用的IFrame控件的HTML代码
        ///  <IFRAME></IFRAME>
        /// </summary>
        public static string AuthenServiceCreateLogoutIFrames()
        {
            // 创建主动发起登出请求的IFrame

            ArrayList loginedServers = HttpContext.Current.Session[SessionVariableKey_LoginedServers] as ArrayList;
            // Null when nothing was recorded or after AuthenServiceLogoutProcess; an empty list
            // gives "".
            if (loginedServers == null)
                return null;
            else
            {
                string htmlCode = "";
                int iFrameId = 0;
                foreach (string loginedServerUrl in loginedServers)
                {
                    // Each recorded logout page gets an iframe with the ID IFrame0, IFrame1 and so
                    // on, so loading the returned HTML requests every recorded client's logout
                    // page.
                    htmlCode += "<IFRAME ID=IFrame" + iFrameId + " FRAMEBORDER=0 SCROLLING=NO SRC=\"" +
                                        HttpUtility.HtmlAttributeEncode(loginedServerUrl) + "\"></IFRAME> <br/>";
                    iFrameId++;
                }
                return htmlCode;
            }
        }

        /// <summary>
        /// 判断某网站是否做过身份认证
        /// </summary>
        /// <returns>是否身份验证通过的bool值</returns>
        public static bool IsAuthenticated()
        {
            // A missing value counts as false.
            return (HttpContext.Current.Session[SessionVariableKey_IsAuthenticated] != null &&
                        (bool)HttpContext.Current.Session[SessionVariableKey_IsAuthenticated]);
        }

        /// <summary>
        /// 获取通过身份认证的当前用户名
        /// </summary>
        public static string GetAuthenticatedUserName()
        {
            // Null when no user has signed in or after a logout.
            return (string)HttpContext.Current.Session[SessionVariableKey_UserName];
        }

        public static string GetAuthenServiceLoginUrl()
        {
            // Throws ApplicationException when the key is missing.
            return GetAuthenServiceConfigValue(ConfigKey_AuthenServiceLoginUrl);
        }

        /// <summary>
        /// 获取认证服务注销页面路径
        /// </summary>
        public static string GetAuthenServiceLogoutUrl()
        {
            return GetAuthenServiceConfigValue(ConfigKey_AuthenServiceLogoutUrl);
        }

        private static string GetHoldingSessionPageUrl()
        {
            return GetAuthenServiceConfigValue(ConfigKey_HoldingSessionPageUrl);
        }

        /// <summary>
        /// 来源登录页是否属于配置的客户端网站（AuthenClientSites：主机名，以,或;分隔）
        /// </summary>
        private static bool IsAuthenClientSite(string sourceLoginPage)
        {
            Uri sourceUri;
            // Null, relative or non-HTTP(S) addresses return false before the setting is read.
            if (!Uri.TryCreate(sourceLoginPage, UriKind.Absolute, out sourceUri) ||
                (sourceUri.Scheme != Uri.UriSchemeHttp && sourceUri.Scheme != Uri.UriSchemeHttps))
                return false;
            // Worked case: "site1, site2;site3" yields three trimmed names, each compared with the
            // host (without its port) ignoring case.
            foreach (string site in GetAuthenServiceConfigValue(ConfigKey_AuthenClientSites).Split(',', ';'))
            {
                if (sourceUri.Host.Equals(site.Trim(), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private static string GetAuthenServiceConfigValue(string configKey)
        {
            string configValue = ConfigurationManager.AppSettings[configKey];
            // A value made only of whitespace counts as missing.
            if(configValue == null || configValue.Trim().Length == 0)
                throw new System.ApplicationException("请在配置文件的<appSettings>中配置" + configKey);
            return configValue;
        }

        /// <summary>
        /// 启动身份认证服务器的登录错误提示
        /// </summary>
        public static void SetIsShowLoginError()
        {
            SetIsShowLoginError(true);
        }

        public static void SetIsShowLoginError(bool isShowLoginError)
        {
            // Read once and then cleared by GetIsShowLoginErrorOnAuthenService when the
            // failed-login redirect is built.
            HttpContext.Current.Session[SessionVariableKey_IsShowLoginError] = isShowLoginError;
        }

        /// <summary>
        /// 禁止身份认证服务器的登录错误提示
        /// </summary>
        public static void ClearIsShowLoginError()
        {
            SetIsShowLoginError(false);
        }

        /// <summary>
        /// 判断错误提示是否显示
        /// </summary>
        public static bool IsShowLoginError()
        {
            string requestValue = HttpContext.Current.Request[SessionVariableKey_IsShowLoginError];
            // Only "true" in any letter case counts; a missing value gives false.
            return (requestValue != null && requestValue.ToLower().Equals("true") == true) ? true : false;
        }
        private static bool GetIsShowLoginErrorOnAuthenService()
        {
            // Cleared right after reading, so one failed login shows the error only once.
            object result = HttpContext.Current.Session[SessionVariableKey_IsShowLoginError];
            ClearIsShowLoginError();
            return (result != null && (bool)result);
        }

        /// <summary>
        /// 检查登录状态
        /// </summary>
        public static void CheckLoginStatus()
        {
            if (AuthenProcessor.IsNeedCheckLoginStatus())
            {
                // "Login.aspx" is relative, so it resolves in the current page's directory; the
                // current URL travels as ReturnUrlAfterCheckLoginStatus for
                // StoreReturnUrlAfterCheckLoginStatus to save.
                HttpContext.Current.Response.Redirect("Login.aspx?ReturnUrlAfterCheckLoginStatus=" + HttpUtility.UrlEncode(HttpContext.Current.Request.Url.AbsoluteUri));
            }
        }

        private static bool IsNeedCheckLoginStatus()
        {
            if (IsAuthenticated())
            {
                return false;
            }
            else
            {
                // Worked case: with the last check at t, a request at t+5s gives false, while one
                // at t+11s gives true and moves the stored time to now. With no stored time,
                // MinValue makes the first check due at once.
                bool isNeedCheckLoginStatus = DateTime.Now.CompareTo(AuthenProcessor.GetLastCheckTime().AddSeconds(LoginStatusCheckSpanTimeInSeconds)) > 0;
                if (isNeedCheckLoginStatus)
                {
                    AuthenProcessor.RefreshCheckLoginStatusTime();
                }
                return isNeedCheckLoginStatus;
            }
        }

        /// <summary>
        /// 更新登录状态检查时间
        /// </summary>
        private static void RefreshCheckLoginStatusTime()
        {
            HttpContext.Current.Session[SessionVariableKey_LoginStatusCheckTime] = DateTime.Now;
        }

        /// <summary>
        /// 获取上次检查时间
        /// </summary>
        private static DateTime GetLastCheckTime()
        {
            object result = HttpContext.Current.Session[SessionVariableKey_LoginStatusCheckTime];
            if (result == null)
            {
                return DateTime.MinValue;
            }
            else
            {
                return (DateTime)result;
            }
        }

        /// <summary>
        /// 将返回Url保存到Session中，只保存本网站的Url
        /// </summary>
        private static void StoreReturnUrlAfterCheckLoginStatus()
        {
            string returnUrl = HttpContext.Current.Request[RequestKey_ReturnUrlAfterCheckLoginStatus];
            Uri returnUri;
            // Resolved against the current URL, so "/orders" is kept with the current host while
            // an absolute URL on another host becomes null; null is still stored, which clears any
            // earlier value.
            if (StringHelper.IsEmptyString(returnUrl) || !Uri.TryCreate(HttpContext.Current.Request.Url, returnUrl, out returnUri) ||
                !returnUri.Host.Equals(HttpContext.Current.Request.Url.Host, StringComparison.OrdinalIgnoreCase))
                returnUrl = null;
            HttpContext.Current.Session[RequestKey_ReturnUrlAfterCheckLoginStatus] = returnUrl;
        }

        /// <summary>
        /// 跳转到请求时的登录状态检测前的页面
        /// </summary>
        private static void RedirectToReturnUrlAfterCheckLoginStatus()
        {
            string returnUrlAfterCheckLoginStatus = HttpContext.Current.Session[RequestKey_ReturnUrlAfterCheckLoginStatus] as string;
            if (!StringHelper.IsEmptyString(returnUrlAfterCheckLoginStatus))
            {
                // Cleared before redirecting so the stored URL is used only once.
                HttpContext.Current.Session[RequestKey_ReturnUrlAfterCheckLoginStatus] = null;
                HttpContext.Current.Response.Redirect(returnUrlAfterCheckLoginStatus);
            }
        }

        /// <summary>
        /// 查看返回Url是否为空
        /// </summary>
        private static bool IsReturnUrlAfterCheckLoginStatusNull()
        {
            string returnUrlAfterCheckLoginStatus = HttpContext.Current.Session[RequestKey_ReturnUrlAfterCheckLoginStatus] as string;
            if (StringHelper.IsEmptyString(returnUrlAfterCheckLoginStatus))
            {
                return true;
            }
            else
                return false ;
        }

        /// <summary>
        /// 保持认证服务器的Session，防止被清除
        /// </summary>
        public static void HoldAuthenticatedSession()
        {
            if (AuthenProcessor.IsAuthenticated())
            {
                // While the session is authenticated, each call writes a hidden iframe that loads
                // the configured page, a request that keeps the service session in use; a missing
                // HoldingSessionPageUrl throws.
                HttpContext.Current.Response.Write(
                    string.Format("<iframe  style=\"display:none\" src=\"{0}\"/>", GetHoldingSessionPageUrl()));
            }
        }

    }
}
