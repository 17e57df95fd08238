/*
 * End-to-end tests that send requests to the hosted example site and check what its modules and
 * request-bound helpers do to status codes, bodies, cookies, redirects, files and database rows.
 * WebTests and WebLogTests each take ExampleApp as a class fixture, so each class gets its own
 * site copy, shared by that class's tests. WebTests empties the fixture's cookie jar in its
 * constructor so that each test starts as a new browser. Some tests poll with short sleeps because
 * the files and rows they check may appear only after the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Web;
using Elsalin.Utils.Session;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// The example web application on requests: its three modules and the request-bound helpers.
    /// </summary>
    public class WebTests : IClassFixture<ExampleApp>
    {
        private readonly ExampleApp app;

        public WebTests(ExampleApp app)
        {
            this.app = app;
            // xUnit creates this class anew for every Fact, but the fixture and its jar persist,
            // so the cookies are cleared here.
            app.Cookies.Clear();
        }

        private static string Between(string text, string start, string end)
        {
            // Returns the text after the first start marker, up to the next end marker; for "<span
            // id=\"replaced\">a *** b</span>" with end "<" it gives "a *** b". It throws if the
            // end marker is missing.
            int i = text.IndexOf(start) + start.Length;
            return text.Substring(i, text.IndexOf(end, i) - i);
        }

        [Fact]
        public void Page_ShowsReplacedWordIpRecordAndStateServer()
        {
            Reply reply = app.Get("Default.aspx", "text=a%20BadWord%20b");
            Assert.Equal(200, reply.Status);
            Assert.Equal("a *** b", Between(reply.Body, "<span id=\"replaced\">", "<"));
            Assert.Contains("&lt;IP&gt;127.0.0.1&lt;/IP&gt;", reply.Body);
            Assert.StartsWith("tcpip=127.0.0.1:4242", Between(reply.Body, "<span id=\"server\">", "<"));
        }

        [Fact]
        public void UrlCache_WritesPageFileAndAnswersFromIt()
        {
            // The cache file name is the page name without its extension and the query, joined by
            // an underscore.
            string file = Path.Combine(app.Dir, "App_Data", "UrlCache", "Default_text=cached.html");
            string first = app.Get("Default.aspx", "text=cached").Body;
            // Waits up to four seconds (40 × 100 ms) for the file to appear, then 200 ms more so
            // that writing has finished before it is read.
            for (int i = 0; i < 40 && !File.Exists(file); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(200);
            Assert.Equal(first, File.ReadAllText(file));
            File.WriteAllText(file, "<html>from the file</html>");
            // A current write time keeps the file inside MaxDuration, so the next request is
            // answered from the edited file instead of the page.
            File.SetLastWriteTime(file, DateTime.Now);
            Assert.Equal("<html>from the file</html>", app.Get("Default.aspx", "text=cached").Body);
            // a query name outside VaryByParams is not cached
            Assert.Contains("Generated", app.Get("Default.aspx", "text=cached&other=1").Body);

            Assert.Equal("<html>中文</html>", app.Get("Test.ashx", "action=filter").Body);

            // a page past MaxDuration is written again while another reader holds the file
            File.SetLastWriteTime(file, DateTime.Now.AddHours(-1));
            // FileShare.Read admits other readers but refuses writers, so the file cannot be
            // rewritten while this stream is open, yet the request must still return a generated
            // page.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Contains("Generated", app.Get("Default.aspx", "text=cached").Body);
                Thread.Sleep(1000);
            }
            Assert.Contains("Generated", app.Get("Default.aspx", "text=cached").Body);
        }

        [Fact]
        public void SQLFilter_RefusesConfiguredKeyword()
        {
            // A semicolon followed by a select statement makes the request fail with 500, and the
            // error page names SQLInjectionException.
            Reply reply = app.Get("Default.aspx", "text=1;select%20*%20from%20t");
            Assert.Equal(500, reply.Status);
            Assert.Contains("SQLInjectionException", reply.Body);
            // "char(" is also refused, while "selection", which merely starts with "select",
            // passes.
            Assert.Contains("SQLInjectionException", app.Get("Default.aspx", "text=char(65)").Body);
            Assert.Equal(200, app.Get("Default.aspx", "text=selection").Status);
        }

        [Fact]
        public void RequestCatcher_StoresEachRequestWithoutSecrets()
        {
            // Sends a session cookie so that the stored request can be checked for masking.
            app.Cookies["ASP.NET_SessionId"] = "sessionvalue1";
            app.Get("Test.ashx", "action=ip&mark=caught&password=hunter2");
            object stored = null;
            for (int i = 0; i < 40 && stored == null; i++)
            {
                Thread.Sleep(100);
                // The record may appear only after the response, so this polls for up to four
                // seconds; the data tests' connection string is pointed at this fixture's port.
                stored = Elsalin.Utils.Data.SqlHelper.ExecuteScalar(Data.StandInTests.ConnectionString.Replace("14331", "14330"), CommandType.Text,
                    "select Ip from HttpRequests where HttpString like '%mark=caught%'");
            }
            Assert.Equal("127.0.0.1", stored);
            string caught = (string)Elsalin.Utils.Data.SqlHelper.ExecuteScalar(Data.StandInTests.ConnectionString.Replace("14331", "14330"), CommandType.Text,
                "select HttpString from HttpRequests where HttpString like '%mark=caught%'");
            // Both the password value and the session id are stored as ***, and the password
            // itself appears nowhere in the record.
            Assert.Contains("password=***", caught);
            Assert.Contains("ASP.NET_SessionId=***", caught);
            Assert.DoesNotContain("hunter2", caught);
        }

        [Fact]
        public void LoadBalancePartitionResolver_NeedsValidLoadServers()
        {
            // This process's .config declares no SessionConfig, so LoadServers is empty.
            Assert.Throws<ApplicationException>(() => new LoadBalancePartitionResolver().Initialize());
        }

        [Fact]
        public void SqlCacheHelper_StoresInApplicationCache()
        {
            Assert.Equal("v1", app.Get("Test.ashx", "action=cache&value=v1").Body);
        }

        [Fact]
        public void LoginCookie_RoundTrips()
        {
            // Without a login cookie, check writes 0.
            Assert.Equal("0", app.Get("Test.ashx", "action=check").Body);
            Reply login = app.Get("Test.ashx", "action=login&id=42");
            // The cookie value must not show the id, and the cookie must be persistent, with an
            // expires attribute.
            Assert.DoesNotContain("42", login.SetCookies[0].Split(';')[0]);
            Assert.Contains("expires=", login.SetCookies[0].ToLower());
            Assert.Equal("42", app.Get("Test.ashx", "action=check").Body);
        }

        [Fact]
        public void SingleSignOn_ClientAndServiceSteps()
        {
            // Two jars stand for two browsers, one on the client site and one on the
            // authentication service; the same test site serves both.
            Dictionary<string, string> client = new Dictionary<string, string>();
            Dictionary<string, string> service = new Dictionary<string, string>();
            Reply toService = app.Get(client, "Login.aspx", "action=sso-client");
            // The client step redirects to the service's login page, carrying a token and the
            // URL-encoded page to return to.
            Assert.StartsWith("http://127.0.0.1:8080/Login.aspx?ElsalinSingleSignOn_AuthenId=", toService.Location);
            Assert.EndsWith("&ElsalinSingleSignOn_SourceLoginPage=" + HttpUtility.UrlEncode("http://127.0.0.1/Login.aspx?action=sso-client"), toService.Location);

            // The service receives the client's redirect query, records the user and sends the
            // browser back to the source page with a token.
            Reply back = app.Get(service, "Test.ashx", "action=sso-service&user=alice&" + Query(toService.Location));
            Assert.StartsWith("http://127.0.0.1/Login.aspx?action=sso-client&ElsalinSingleSignOn_AuthenId=", back.Location);
            Assert.Equal("True:alice", app.Get(service, "Test.ashx", "action=whoami").Body);
            // a source page outside AuthenClientSites gets neither the token nor a redirect there
            Reply unlisted = app.Get(service, "Test.ashx", "action=sso-service&user=alice&ElsalinSingleSignOn_AuthenId=1&ElsalinSingleSignOn_SourceLoginPage="
                + HttpUtility.UrlEncode("http://other.example/Login.aspx"));
            // Location may be null or point elsewhere; only a redirect to the unlisted site fails
            // the test.
            Assert.False(unlisted.Location != null && unlisted.Location.Contains("other.example"));
            // each client site's logout page goes into the service's logout frames
            app.Get(service, "Test.ashx", "action=sso-service&user=alice&ElsalinSingleSignOn_AuthenId=1&ElsalinSingleSignOn_SourceLoginPage="
                + HttpUtility.UrlEncode("http://127.0.0.1/R&D/Login.aspx"));
            // The ampersand in the path is HTML-encoded in the frame's SRC, and Login.aspx becomes
            // Logout.aspx.
            Assert.Contains("SRC=\"http://127.0.0.1/R&amp;D/Logout.aspx\"", app.Get(service, "Test.ashx", "action=iframes").Body);

            // a token made for another session is refused, and a return url on another site is not followed
            Dictionary<string, string> other = new Dictionary<string, string>();
            app.Get(other, "Login.aspx", "action=sso-client&ReturnUrlAfterCheckLoginStatus=" + HttpUtility.UrlEncode("http://other.example/"));
            // The token in back.Location was issued for the client jar's session, so this browser
            // gets no redirect and stays logged out.
            Assert.Null(app.Get(other, "Login.aspx", Query(back.Location)).Location);
            Assert.Equal("False:", app.Get(other, "Test.ashx", "action=whoami").Body);

            Assert.Equal("False:", app.Get(client, "Test.ashx", "action=whoami").Body);
            // The same token, used in the browser it was made for, logs that browser in.
            app.Get(client, "Login.aspx", Query(back.Location));
            Assert.Equal("True:alice", app.Get(client, "Test.ashx", "action=whoami").Body);
        }

        private static string Query(string url)
        {
            // Returns everything after the first '?', or the whole URL when it has none, because
            // IndexOf gives -1.
            return url.Substring(url.IndexOf('?') + 1);
        }

        [Fact]
        public void PoliticsAlert_WritesAlertScriptOnlyForListedWords()
        {
            Assert.Equal("", app.Get("Test.ashx", "action=alert&text=fine").Body);
            Assert.Equal("<script type=\"text/javascript\">alert(\"你输入的内容与网站要求不符，请重新输入！\");</script>", app.Get("Test.ashx", "action=alert&text=有坏词").Body);
            // Both spellings are wrapped, and each keeps its own case.
            Assert.Equal("<font color=\"Red\">BadWord</font> <font color=\"Red\">badword</font>", app.Get("Test.ashx", "action=color&text=BadWord%20badword").Body);
        }

        [Fact]
        public void IPInfo_GivesClientAddress()
        {
            Assert.Equal("127.0.0.1", app.Get("Test.ashx", "action=ip").Body);
        }
    }

    /// <summary>
    /// Log on a request, against the SQL Server stand-in: CreateDbTable creates the table and saves
    /// its note into the copy's own web.config; Add, GetModel, Update, Delete and GetModelList.
    /// </summary>
    public class WebLogTests : IClassFixture<ExampleApp>
    {
        private readonly ExampleApp app;

        /// <summary>
        /// Gets its own ExampleApp, separate from the one WebTests uses, so its web.config edits
        /// stay apart.
        /// </summary>
        public WebLogTests(ExampleApp app)
        {
            this.app = app;
        }

        [Fact]
        public void Log_CreatesAddsGetsUpdatesDeletesAndLists()
        {
            // Expected: first id 1, the title, 5000 characters, module 3, the loopback client and
            // this year; then after Update and Delete: changed, IsDel 1, null for -1, one
            // undeleted row, and id 1 among the deleted rows.
            Assert.Equal("1|标题|5000|3|127.0.0.1|" + DateTime.Now.Year + "|changed|1|True|1|1", app.Get("Test.ashx", "action=log").Body);
            string config = Path.Combine(app.Dir, "web.config");
            Assert.Contains("<add key=\"IsLogExistDBTable_ByElsalinUtil\" value=\"1\" />", File.ReadAllText(config));
            // without the note, the table that already exists is found in the database
            app.Get("Test.ashx", "action=unnote");
            Assert.DoesNotContain("IsLogExistDBTable_ByElsalinUtil", File.ReadAllText(config));
            // The second log action adds rows 3 and 4, so its first id is 3, which shows that the
            // existing table and its rows were reused.
            Assert.StartsWith("3|标题|5000|3|", app.Get("Test.ashx", "action=log").Body);
        }
    }
}
