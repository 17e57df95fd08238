/*
 * Part of the SQL Server stand-in: rewrites the T-SQL that this project sends into SQLite, only as
 * far as its own statements need.
 */
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal static class SqlRewriter
    {
        private static readonly RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Multiline;

        internal static string ToSqlite(string sql)
        {
            // Log.CreateDbTable: extended properties, storage options, collations
            sql = Regex.Replace(sql, @"^\s*EXEC\s+sys\.sp_addextendedproperty\b.*$", "", Options);
            sql = Regex.Replace(sql, @"\)\s*WITH\s*\([^)]*\)", ")", Options);
            sql = Regex.Replace(sql, @"\s*ON\s+\[PRIMARY\]", "", Options);
            sql = Regex.Replace(sql, @"\s+COLLATE\s+\w+", "", Options);
            sql = Regex.Replace(sql, @"\b(NON)?CLUSTERED\b", "", Options);
            sql = Regex.Replace(sql, @"\(\s*max\s*\)", "", Options);
            // an IDENTITY column that is the primary key becomes SQLite's row id
            sql = Regex.Replace(sql, @"\[?int\]?\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", Options);
            // queries
            sql = Regex.Replace(sql, @"@@IDENTITY\b", "last_insert_rowid()", Options);
            sql = Regex.Replace(sql, @"\bsysobjects\b", "(select name, 'U' as type from sqlite_master where type = 'table') as sysobjects", Options);
            sql = Regex.Replace(sql, @"\bselect\s+top\s+(\d+)\s+([^;]*)", "select $2 limit $1", Options);
            return sql;
        }
    }
}
