/*
 * Part of the SQL Server stand-in: runs rewritten statements in the SQLite database file, one at a
 * time, so that concurrent sessions never meet a busy database.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal class SqliteRunner
    {
        private readonly string connectionString;
        private readonly object gate = new object();

        internal SqliteRunner(string databaseFile)
        {
            connectionString = "Data Source=" + databaseFile;
        }

        /// <summary>
        /// Runs a T-SQL batch with its parameters and hands the reader over all its results on.
        /// </summary>
        internal void Execute(string tsql, IEnumerable<SqliteParameter> parameters, Action<SqliteDataReader> onResults)
        {
            lock (gate)
            {
                using (SqliteConnection connection = new SqliteConnection(connectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = SqlRewriter.ToSqlite(tsql);
                        foreach (SqliteParameter parameter in parameters)
                        {
                            command.Parameters.Add(parameter);
                        }
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            onResults(reader);
                        }
                    }
                }
            }
        }

        internal void RunScript(string tsql)
        {
            Execute(tsql, new SqliteParameter[0], reader => { while (reader.NextResult()) { } });
        }
    }
}
