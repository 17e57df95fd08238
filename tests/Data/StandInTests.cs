using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Elsalin.Utils.Data;
using Xunit;

namespace Tests.Data
{
    /// <summary>
    /// Starts the SQL Server stand-in on 127.0.0.1:14331 (the example's on 14330), with a fresh
    /// SQLite file and the library's HttpRequests schema.
    /// </summary>
    public class StandInServer : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the name gives each instance its own database file, so no run sees
        /// tables left by another.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly Process server;

        /// <summary>
        /// This port must match the one in StandInTests.ConnectionString.
        /// </summary>
        public StandInServer() : this(14331)
        {
        }

        protected StandInServer(int port)
        {
            string root = Root();
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Join(" ",
                Path.Combine(root, "stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe"), port.ToString(), dbFile,
                Path.Combine(root, "Elsalin.Utils/sql/HttpRequests.sql")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            server = Process.Start(info);
            // Reading one line blocks until the server has printed something, so tests do not
            // connect before it is listening; the rest of its output is never read.
            server.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Walks up from the test binary folder to the first ancestor that contains a stubs folder;
        /// if there is none, d becomes null and the loop throws.
        /// </summary>
        internal static string Root()
        {
            DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(d.FullName, "stubs")))
            {
                d = d.Parent;
            }
            return d.FullName;
        }

        public virtual void Dispose()
        {
            // The process is killed first, so the server has stopped before its database file is
            // removed.
            server.Kill();
            File.Delete(dbFile);
        }
    }

    public class StandInTests : IClassFixture<StandInServer>
    {
        public const string ConnectionString = "Data Source=tcp:127.0.0.1,14331;Initial Catalog=master;User ID=sa;Password=standin;Encrypt=false;Pooling=false";

        [Fact]
        public void SqlError_ReachesCallerAsSqlException()
        {
            // The schema creates no NoSuchTable, so the server answers with an error, which must
            // surface as a SqlException.
            Assert.Throws<SqlException>(() => SqlHelper.ExecuteNonQuery(ConnectionString, CommandType.Text, "update NoSuchTable set a=1"));
        }
    }
}
