using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using Dapper;

namespace RALDATIA_SmartM.Services.Mes
{
    /// <summary>
    /// Connections and inserts shared by the services. A connection comes from the provider
    /// factory that the config entry of the same name names (SQL Server on the station,
    /// PostgreSQL in the tests), so every statement stays portable between the two.
    /// </summary>
    internal static class Db
    {
        /// <summary>
        /// Opens a connection of the config entry's provider with the given connection string.
        /// </summary>
        public static DbConnection Open(string name, string connectionString)
        {
            DbConnection connection = DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings[name].ProviderName).CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Inserts the rows into the table named like their type, one column per public property
        /// except the skipped ones; null or empty inserts nothing. Offset is quoted: PostgreSQL
        /// reserves it.
        /// </summary>
        public static void Insert<T>(IDbConnection connection, IDbTransaction transaction, IEnumerable<T> rows, params string[] skip)
        {
            var columns = typeof(T).GetProperties().Select(p => p.Name).Where(n => !skip.Contains(n)).ToList();
            string sql = $"INSERT INTO {typeof(T).Name} ({string.Join(", ", columns.Select(Column))}) VALUES ({string.Join(", ", columns.Select(c => "@" + c))})";
            connection.Execute(sql, rows ?? new List<T>(), transaction);
        }

        /// <summary>
        /// The column's name as a statement must spell it on both databases.
        /// </summary>
        public static string Column(string name)
        {
            return name == "Offset" ? "\"Offset\"" : name;
        }
    }
}
