/*
 * Runs the example site in-process through ASP.NET's ApplicationHost, so tests can send GET
 * requests and read the status, body, redirect target and cookies of each reply. The constructor
 * builds the site folder, adds handler entries to web.config and copies both assemblies into bin
 * before it creates the host, because the host loads its types from that bin. Each request crosses
 * into the web application's AppDomain through AppProxy. There a Worker records the response into
 * a serializable Reply, which is returned to the caller. Cookies stay on the test side, in one
 * dictionary per simulated browser, and are sent and updated on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Tests.Data;

namespace Tests.Web
{
    /// <summary>
    /// A copy of the library's example web application in a folder of its own, hosted by ASP.NET in
    /// this process, with the SQL Server stand-in on the example's port and Test.ashx / Login.aspx
    /// answered by TestHandler.
    /// </summary>
    public sealed class ExampleApp : StandInServer
    {
        /// <summary>
        /// Each instance gets a new Guid-named folder, so separate fixtures do not share files;
        /// Dispose removes it.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Handle to the object inside the web application's domain; every request goes through it.
        /// </summary>
        private readonly AppProxy proxy;
        /// <summary>
        /// Cookie jar for the Get overload without a dictionary; tests that simulate several
        /// browsers pass their own dictionaries instead.
        /// </summary>
        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();

        /// <summary>
        /// The request-catcher test reaches this server's database by rewriting its connection
        /// string to this port.
        /// </summary>
        public ExampleApp() : base(14330)
        {
            string example = Path.Combine(Root(), "Elsalin.Utils", "example");
            Directory.CreateDirectory(Path.Combine(Dir, "bin"));
            // App_Data has to exist for abuse.xml and for the files the site writes there, such as
            // the URL cache pages that the tests read.
            Directory.CreateDirectory(Path.Combine(Dir, "App_Data"));
            File.Copy(Path.Combine(example, "Default.aspx"), Path.Combine(Dir, "Default.aspx"));
            File.Copy(Path.Combine(example, "App_Data", "abuse.xml"), Path.Combine(Dir, "App_Data", "abuse.xml"));
            // The handler entries are inserted just before the "    <httpModules>" text,
            // four-space indent included; if the example's web.config lacks that exact text,
            // Replace changes nothing.
            File.WriteAllText(Path.Combine(Dir, "web.config"), File.ReadAllText(Path.Combine(example, "web.config")).Replace("    <httpModules>",
                "    <httpHandlers>\n      <add verb=\"*\" path=\"Test.ashx\" type=\"Tests.Web.TestHandler, Tests\" />\n      <add verb=\"*\" path=\"Login.aspx\" type=\"Tests.Web.TestHandler, Tests\" />\n    </httpHandlers>\n    <httpModules>"));
            foreach (string dll in new[] { "Elsalin.Utils.dll", "Tests.dll" })
            {
                // The host resolves AppProxy and TestHandler from the site's bin, so Tests.dll
                // must be there alongside the library before the host is created.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(Dir, "bin", dll));
            }
            // Creates the web application's AppDomain at virtual path / and returns a proxy to an
            // AppProxy created inside it.
            proxy = (AppProxy)ApplicationHost.CreateApplicationHost(typeof(AppProxy), "/", Dir);
        }

        public Reply Get(string page, string query)
        {
            return Get(Cookies, page, query);
        }

        /// <summary>
        /// Sends a GET with the cookies of one browser and keeps the ones it is sent.
        /// </summary>
        public Reply Get(Dictionary<string, string> cookies, string page, string query)
        {
            List<string> sent = new List<string>();
            foreach (KeyValuePair<string, string> c in cookies)
            {
                sent.Add(c.Key + "=" + c.Value);
            }
            // All cookies go in one Cookie header as name=value pairs joined by "; ".
            Reply reply = proxy.Get(page, query, string.Join("; ", sent.ToArray()));
            foreach (string setCookie in reply.SetCookies)
            {
                // Keeps only the part before the first semicolon, dropping attributes such as path
                // and expires; for "a=b=c; path=/" the name is "a" and the value is "b=c".
                string pair = setCookie.Split(';')[0];
                // A later Set-Cookie with the same name overwrites the stored value.
                cookies[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
            }
            return reply;
        }

        public override void Dispose()
        {
            base.Dispose();
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// Serializable so that it is copied by value back across the AppDomain boundary.
    /// </summary>
    [Serializable]
    public class Reply
    {
        /// <summary>
        /// Stays 200 unless the runtime calls SendStatus.
        /// </summary>
        public int Status = 200;
        public string Body;
        /// <summary>
        /// Null when no Location header was sent, which the single sign-on tests use to detect that
        /// no redirect happened.
        /// </summary>
        public string Location;
        public List<string> SetCookies = new List<string>();
    }

    /// <summary>
    /// Lives in the web application's domain and runs requests through HttpRuntime.
    /// </summary>
    public class AppProxy : MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives the remote object an unlimited lease, so the proxy does not expire
        /// between tests.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Reply Get(string page, string query, string cookie)
        {
            StringWriter output = new StringWriter();
            Worker worker = new Worker(page, query, output, cookie);
            // The request may complete after ProcessRequest returns, so the call waits on Done for
            // up to a minute and then reads whatever output exists.
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne(TimeSpan.FromSeconds(60));
            worker.Reply.Body = output.ToString();
            return worker.Reply;
        }

        /// <summary>
        /// A SimpleWorkerRequest that adds a fixed client address and a Cookie header, and records
        /// the status, Location and Set-Cookie instead of sending them.
        /// </summary>
        private class Worker : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly Reply Reply = new Reply();
            private readonly string cookie;

            public Worker(string page, string query, TextWriter output, string cookie) : base(page, query, output)
            {
                this.cookie = cookie;
            }

            public override string GetRemoteAddress()
            {
                // Every request appears to come from the loopback address, which the IP assertions
                // expect.
                return "127.0.0.1";
            }

            public override string GetKnownRequestHeader(int index)
            {
                // Only the Cookie header is supplied here; every other known header falls back to
                // SimpleWorkerRequest.
                return index == HeaderCookie ? cookie : base.GetKnownRequestHeader(index);
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Reply.Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                // Known headers arrive as an index; converting it to a name lets one method handle
                // both kinds of header.
                Header(GetKnownResponseHeaderName(index), value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Header(name, value);
            }

            private void Header(string name, string value)
            {
                // Header names are compared case-insensitively; any other header is dropped.
                if (name.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase))
                {
                    Reply.SetCookies.Add(value);
                }
                else if (name.Equals("Location", StringComparison.OrdinalIgnoreCase))
                {
                    Reply.Location = value;
                }
            }

            public override void EndOfRequest()
            {
                base.EndOfRequest();
                // Set after the base call, so AppProxy.Get reads the body only once the request
                // has ended.
                Done.Set();
            }
        }
    }
}
