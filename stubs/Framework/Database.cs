// Stand-in for Enterprise Library's Database (Microsoft.Practices.EnterpriseLibrary.Data) over SQLite, in place of the store's SQL Server.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        public Database(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        /// <summary>
        /// The connection knows SQL Server's default collation, compared without case.
        /// </summary>
        public DbConnection CreateConnection()
        {
            var conn = new SqliteConnection(ConnectionString);
            conn.CreateCollation("SQL_Latin1_General_CP1_CI_AS", (a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));
            return conn;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            return new SqliteCommand(query);
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            var parametro = command.CreateParameter();
            parametro.ParameterName = "@" + name;
            parametro.DbType = dbType;
            parametro.Value = value ?? DBNull.Value;
            command.Parameters.Add(parametro);
        }

        /// <summary>
        /// Runs the command on a connection of its own, closed with the reader, after turning the
        /// T-SQL idioms of the queries into SQLite's.
        /// </summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            command.CommandText = InSqlite(command.CommandText);
            command.Connection = CreateConnection();
            command.Connection.Open();
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        private static string InSqlite(string query)
        {
            query = Regex.Replace(query, @"\s*\bwith\s*\(\s*nolock\s*\)", "", RegexOptions.IgnoreCase);
            query = Regex.Replace(query, @"\b\w+\.dbo\.|\bdbo\.", "", RegexOptions.IgnoreCase);
            var top = Regex.Match(query, @"\btop\s*\(\s*(\d+)\s*\)|\btop\s+(\d+)", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                var righe = top.Groups[1].Success ? top.Groups[1].Value : top.Groups[2].Value;
                query = query.Remove(top.Index, top.Length) + " LIMIT " + righe;
            }
            return query;
        }
    }
}
