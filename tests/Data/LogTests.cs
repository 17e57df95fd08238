using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Elsalin.Utils.Data;
using Elsalin.Utils.LogHelper;
using Xunit;

namespace Tests.Data
{
    /// <summary>
    /// Starts the SQL Server stand-in on the port of the tests' connection strings, with a fresh
    /// SQLite file and the library's HttpRequests schema.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly Process server;

        public StandInServer()
        {
            string root = Root();
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Join(" ",
                Path.Combine(root, "stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe"), "14331", dbFile,
                Path.Combine(root, "001_ElsalinUtils/sql/HttpRequests.sql")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            server = Process.Start(info);
            server.StandardOutput.ReadLine();
        }

        internal static string Root()
        {
            DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(d.FullName, "stubs")))
            {
                d = d.Parent;
            }
            return d.FullName;
        }

        public void Dispose()
        {
            server.Kill();
            File.Delete(dbFile);
        }
    }

    public class LogTests : IClassFixture<StandInServer>
    {
        public LogTests()
        {
            // Outside a web application the table is created, then the note for web.config can't
            // be saved; from then on the sysobjects lookup finds the table.
            if (!TableExists("Log"))
            {
                Assert.Throws<NullReferenceException>(() => Log.CreateDbTable());
            }
        }

        private static bool TableExists(string name)
        {
            return name.Equals(SqlHelper.ExecuteScalar(DataConfig.ConnectionString, CommandType.Text,
                "select name from sysobjects where name=@name and type='U'", new SqlParameter("@name", name)));
        }

        [Fact]
        public void Log_CreatesTableAndAddsGetsListsUpdatesDeletes()
        {
            Assert.True(TableExists("Log"));
            Log.CreateDbTable();
            LogModel model = new LogModel { Title = "标题", LogContent = new string('x', 5000), FromModuleID = 3, FromModuleName = "m", UserIP = "127.0.0.1", CreateTime = new DateTime(2026, 1, 2, 3, 4, 5) };
            int id = Log.Add(model);
            Assert.True(id > 0);
            Assert.Equal(id + 1, Log.Add(new LogModel { Title = "second" }));

            LogModel read = Log.GetModel(id);
            Assert.Equal("标题", read.Title);
            Assert.Equal(5000, read.LogContent.Length);
            Assert.Equal(3, read.FromModuleID);
            Assert.Equal(model.CreateTime, read.CreateTime);

            read.Title = "changed";
            Log.Update(read);
            Assert.Equal("changed", Log.GetModel(id).Title);
            Log.Delete(id);
            Assert.Equal(1, Log.GetModel(id).IsDel);
            Assert.Null(Log.GetModel(-1));

            Assert.Single(Log.GetModelList(1, "where IsDel=0 order by ID desc"));
            Assert.Equal(id, Log.GetModelList(0, "where IsDel=1")[0].ID);
        }

        [Fact]
        public void SqlError_ReachesCallerAsSqlException()
        {
            Assert.Throws<SqlException>(() => SqlHelper.ExecuteNonQuery(DataConfig.ConnectionString, CommandType.Text, "update NoSuchTable set a=1"));
        }
    }
}
