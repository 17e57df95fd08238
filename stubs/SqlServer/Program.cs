/*
 * Stand-in for SQL Server, which can't be had here: a TDS listener on 127.0.0.1 that runs each
 * statement in a SQLite database through Mono.Data.Sqlite. It carries only what this project's
 * SqlHelper sends. Usage: SqlServerStandIn.exe PORT DATABASE_FILE [SCRIPT.sql ...]; the scripts
 * run once at start.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    internal static class Program
    {
        internal static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            SqliteRunner runner = new SqliteRunner(args[1]);
            for (int i = 2; i < args.Length; i++)
            {
                try
                {
                    runner.RunScript(File.ReadAllText(args[i]));
                }
                catch (Exception ex)
                {
                    // e.g. a table that an earlier start already created
                    Console.WriteLine(args[i] + ": " + ex.Message);
                }
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread session = new Thread(() => new TdsSession(client, runner).Run());
                session.IsBackground = true;
                session.Start();
            }
        }
    }
}
