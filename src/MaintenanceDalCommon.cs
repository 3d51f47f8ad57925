/*
 * Converts between ADO.NET values and plain .NET values for the maintenance data access classes.
 * The Get methods read a named column and replace DBNull with a default value. The AddParameter
 * overloads add a typed SqlParameter, and the Guid, string and DateTime overloads turn those same
 * defaults back into NULL when the caller marks the value nullable.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DORSANEX.AssetsDAL
{
    internal static class MaintenanceDalCommon
    {
        public static Guid GetGuid(IDataReader reader, string name)
        {
            // The value is parsed from its string form; DBNull gives Guid.Empty.
            return reader[name] == DBNull.Value ? Guid.Empty : new Guid(reader[name].ToString());
        }

        public static int GetInt32(IDataReader reader, string name)
        {
            return reader[name] == DBNull.Value ? 0 : Convert.ToInt32(reader[name]);
        }

        public static long GetInt64(IDataReader reader, string name)
        {
            return reader[name] == DBNull.Value ? 0 : Convert.ToInt64(reader[name]);
        }

        public static byte GetByte(IDataReader reader, string name)
        {
            return reader[name] == DBNull.Value ? (byte)0 : Convert.ToByte(reader[name]);
        }

        public static decimal GetDecimal(IDataReader reader, string name)
        {
            return reader[name] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader[name]);
        }

        public static bool GetBoolean(IDataReader reader, string name)
        {
            // DBNull yields false through the short circuit, before Convert is reached.
            return reader[name] != DBNull.Value && Convert.ToBoolean(reader[name]);
        }

        public static string GetString(IDataReader reader, string name)
        {
            return reader[name] == DBNull.Value ? string.Empty : reader[name].ToString();
        }

        public static DateTime GetDateTime(IDataReader reader, string name)
        {
            // DBNull yields DateTime.MinValue, the same value the DateTime AddParameter overload
            // turns back into NULL when nullable is set.
            return reader[name] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader[name]);
        }

        public static void AddParameter(SqlCommand cmd, string name, Guid value, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.UniqueIdentifier);
            // Guid.Empty becomes NULL only when nullable is true; otherwise the empty Guid is
            // stored as a real value.
            param.Value = (nullable && value == Guid.Empty) ? (object)DBNull.Value : value;
        }

        public static void AddParameter(SqlCommand cmd, string name, string value, int size, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.NVarChar, size);
            // With nullable set, null becomes NULL; without it, null is sent as an empty string.
            // Example: a null Description gives NULL, while a null FileName gives an empty string.
            param.Value = (nullable && value == null) ? (object)DBNull.Value : (value ?? string.Empty);
        }

        public static void AddParameter(SqlCommand cmd, string name, int value, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.Int);
            // The value is sent as given, so a zero stays 0 and never becomes NULL through this
            // overload.
            param.Value = value;
        }

        public static void AddParameter(SqlCommand cmd, string name, long value, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.BigInt);
            param.Value = value;
        }

        public static void AddParameter(SqlCommand cmd, string name, byte value, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.TinyInt);
            param.Value = value;
        }

        public static void AddParameter(SqlCommand cmd, string name, bool value, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.Bit);
            param.Value = value;
        }

        public static void AddDecimalParameter(SqlCommand cmd, string name, decimal value, byte precision, byte scale, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.Decimal);
            param.Precision = precision;
            param.Scale = scale;
            param.Value = value;
        }

        public static void AddParameter(SqlCommand cmd, string name, DateTime value, bool nullable = false)
        {
            SqlParameter param = cmd.Parameters.Add(name, SqlDbType.DateTime2);
            param.Value = (nullable && value == DateTime.MinValue) ? (object)DBNull.Value : value;
        }
    }
}
