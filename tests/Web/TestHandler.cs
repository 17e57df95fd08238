/*
 * An HTTP handler that the example site's web.config maps to Test.ashx and Login.aspx. It reaches
 * library helpers that need a live HttpContext so that tests can drive them through the query
 * string. Each action writes its results as plain text, which the tests compare exactly. An
 * unknown or missing action writes nothing. IRequiresSessionState makes session state available to
 * every action.
 */
using System.Web;
using System.Web.SessionState;
using Elsalin.Utils;
using Elsalin.Utils.Caching.SqlCache;
using Elsalin.Utils.IPHelper;
using Elsalin.Utils.LogHelper;
using Elsalin.Utils.User;

namespace Tests.Web
{
    /// <summary>
    /// Runs one library call on the request, chosen by the action query value.
    /// </summary>
    public class TestHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            // The handler keeps no fields, so one instance can serve every request.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;
            switch (request["action"])
            {
                case "cache":
                    // Sets and reads the same key within one request; the test expects the value
                    // echoed back.
                    SqlCacheHelper.SetCache("key", request["value"]);
                    response.Write(SqlCacheHelper.GetCacheByKey("key"));
                    break;
                case "login":
                    // The test expects the resulting cookie value not to show the id in plain
                    // text.
                    AuthenProcessor.ClientWebsiteLoginProcess(request["id"], true, null);
                    break;
                case "check":
                    // Writes 0 when no login cookie is present; otherwise it writes the logged-in
                    // id.
                    response.Write(AuthenProcessor.CheckClientWebsiteLoginProcess());
                    break;
                case "sso-client":
                    AuthenProcessor.ClientWebsiteLoginProcess();
                    break;
                case "sso-service":
                    // Records the user on the service side, then runs the step that redirects back
                    // to the source login page with a token.
                    AuthenProcessor.AuthenServiceOnUserLoggedIn(request["user"]);
                    AuthenProcessor.AuthenServiceLoginedProcess();
                    break;
                case "iframes":
                    response.Write(AuthenProcessor.AuthenServiceCreateLogoutIFrames());
                    break;
                case "whoami":
                    // Written as "True:" plus the name, or "False:" with an empty name, and
                    // compared exactly by the single sign-on test.
                    response.Write(AuthenProcessor.IsAuthenticated() + ":" + AuthenProcessor.GetAuthenticatedUserName());
                    break;
                case "alert":
                    // Writes an alert script only when the text contains a listed word; otherwise
                    // the body stays empty.
                    PoliticsHelper.AbuseAlert(request["text"]);
                    break;
                case "color":
                    // on a thread of its own, outside the request context
                    string text = request["text"];
                    // The lambda captures text, so the thread overwrites it with the coloured
                    // version; Join makes that write visible before the response is written.
                    System.Threading.Thread worker = new System.Threading.Thread(() => text = PoliticsHelper.AbuseReplaceWithColor(text, System.Drawing.Color.Red, true));
                    worker.Start();
                    worker.Join();
                    response.Write(text);
                    break;
                case "ip":
                    response.Write(IPInfo.CurrentClinetIP);
                    break;
                case "filter":
                    // the page's bytes in two writes, the second character split between them
                    Elsalin.Utils.Caching.UrlCache.CustomResponseFilter filter = new Elsalin.Utils.Caching.UrlCache.CustomResponseFilter(new System.IO.MemoryStream());
                    filter.OnRawDataRecordedEvent += (sender, e) => response.Write(e.ResponseHtml);
                    byte[] page = System.Text.Encoding.UTF8.GetBytes("<html>中文</html>");
                    // In UTF-8, "<html>" takes 6 bytes and each Chinese character takes 3, so the
                    // 10-byte first write ends after the first byte of the second character.
                    filter.Write(page, 0, 10);
                    filter.Write(page, 10, page.Length - 10);
                    break;
                case "unnote":
                    // Removes the note from the site's web.config on disk, so the next log action
                    // has to find the table in the database.
                    System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(request.ApplicationPath);
                    config.AppSettings.Settings.Remove("IsLogExistDBTable_ByElsalinUtil");
                    config.Save();
                    break;
                case "log":
                    // all in one request: the note that CreateDbTable saves restarts the application
                    int id = Log.Add(new LogModel { Title = "标题", LogContent = new string('x', 5000), FromModuleID = 3 });
                    Log.Add(new LogModel { Title = "second" });
                    LogModel model = Log.GetModel(id);
                    response.Write(string.Join("|", id, model.Title, model.LogContent.Length, model.FromModuleID, model.UserIP, model.CreateTime.Year));
                    model.Title = "changed";
                    Log.Update(model);
                    // Delete only marks the row: GetModel still finds it afterward with IsDel set,
                    // and the IsDel=1 list returns it.
                    Log.Delete(id);
                    model = Log.GetModel(id);
                    // GetModel(-1) must return null for a row that does not exist.
                    response.Write(string.Join("|", "", model.Title, model.IsDel, Log.GetModel(-1) == null,
                        Log.GetModelList(1, "where IsDel=0 order by ID desc").Count, Log.GetModelList(0, "where IsDel=1")[0].ID));
                    break;
            }
        }
    }
}
