/*
 * Runs one command on SQL Server with its own connection.
 */
using System.Data;
using System.Data.SqlClient;

namespace Elsalin.Utils.Data
{
    public class SqlHelper
    {
        /// <summary>
        /// The using block closes the connection as soon as the command has run, so nothing stays
        /// open after the call; the result is the driver's affected-row count (-1 for a plain
        /// SELECT).
        /// </summary>
        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                return PrepareCommand(connection, commandType, commandText, commandParameters).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the command gives no rows; the
        /// connection closes on return.
        /// </summary>
        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                return PrepareCommand(connection, commandType, commandText, commandParameters).ExecuteScalar();
            }
        }

        /// <summary>
        /// The reader owns the connection: disposing the reader closes it.
        /// </summary>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // This connection is not in a using block because it must outlive the method;
            // CommandBehavior.CloseConnection hands it to the reader, and closing the reader
            // closes it.
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {
                return PrepareCommand(connection, commandType, commandText, commandParameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // When the open or the execute fails, no reader exists to close the connection, so
                // it is closed here before the exception goes back to the caller.
                connection.Close();
                throw;
            }
        }

        private static SqlCommand PrepareCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            // A null array, passed explicitly, means no parameters. A SqlParameter can sit in only
            // one command's collection, so callers need fresh instances for each call.
            if (commandParameters != null)
            {
                foreach (SqlParameter parameter in commandParameters)
                {
                    command.Parameters.Add(parameter);
                }
            }
            // The open comes last, after the command is built, so that each public method gets a
            // connection that is already open.
            connection.Open();
            return command;
        }
    }
}
