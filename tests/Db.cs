using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>
    /// Rows of the wider system that the DAL only reads (accounts, users, goods ...) are made by
    /// the tests themselves through this connection, with parameters.
    /// </summary>
    static class Db
    {
        public static string ConnectionString =>
            ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString.Replace("argess_config", "");

        public static SqlConnection Open()
        {
            var connection = new SqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        static SqlCommand Command(SqlConnection connection, string sql, object[] args)
        {
            var command = new SqlCommand(sql, connection);
            for (int i = 0; i + 1 < args.Length; i += 2)
                command.Parameters.AddWithValue((string)args[i], args[i + 1] ?? System.DBNull.Value);
            return command;
        }

        /// <summary>Runs sql with the parameters given as name, value pairs.</summary>
        public static int Execute(string sql, params object[] args)
        {
            using var connection = Open();
            return Command(connection, sql, args).ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] args)
        {
            using var connection = Open();
            return Command(connection, sql, args).ExecuteScalar();
        }

        /// <summary>
        /// A chattel number for the text given. ChattelsInfoDAL numbers chattels by casting
        /// ChattelsNo to a number, so the numbers that tests store are numeric too.
        /// </summary>
        public static string ChattelsNo(string seed) => ((uint)seed.GetHashCode() % 1000000).ToString();

        public static DataTable Table(string sql, params object[] args)
        {
            using var connection = Open();
            var table = new DataTable();
            new SqlDataAdapter(Command(connection, sql, args)).Fill(table);
            return table;
        }
    }
}
