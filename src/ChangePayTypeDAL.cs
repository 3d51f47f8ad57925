/*
 * Maintains the lookup table of change-pay type codes and names through stored procedures. Each
 * method takes an optional connection and transaction and builds its command with
 * DorsanexConnectionManager.ConfigureCommand. It then releases the command's connection with
 * CloseConnection in a finally block. The key is a byte code that the caller supplies on Insert,
 * so Insert returns nothing, and the same code is used to select, update and delete.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class ChangePayTypeDAL
    {
        /// <summary>
        /// The private constructor leaves only the static methods usable.
        /// </summary>
        private ChangePayTypeDAL()
        { }
        /// <summary>
        /// converting datareader row to ChangePayType object
        /// </summary>
        private static ChangePayTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChangePayTypeModel changePayType = new ChangePayTypeModel();


            // Both columns are read without DBNull checks. A null or out-of-range code makes
            // byte.Parse throw, while a null name becomes an empty string.
            changePayType.ChangePayTypeCode = byte.Parse(iDataReader["ChangePayTypeCode"].ToString());
            changePayType.ChangePayTypeName = iDataReader["ChangePayTypeName"].ToString();

            return changePayType;
        }
        /// <summary>
        /// The caller chooses the code, so handling a code that is already in use is left to
        /// usp_ChangePayTypeInsert.
        /// </summary>
        public static void Insert(byte changePayTypeCode, string changePayTypeName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayTypeInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ChangePayTypeCode", changePayTypeCode);
            cmd.Parameters.AddWithValue("@ChangePayTypeName", changePayTypeName);

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }
        /// <summary>
        /// Returns null when the code is unknown; only the first row is mapped.
        /// </summary>
        public static ChangePayTypeModel Select(byte changePayTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            ChangePayTypeModel changePayType = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayTypeSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ChangePayTypeCode", changePayTypeCode);

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                if (iDataReader.Read())
                    changePayType = ConvertDataRowToObject(iDataReader);

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return changePayType;
        }
        /// <summary>
        /// Takes no filter and returns every type, or an empty list when there are none.
        /// </summary>
        public static List<ChangePayTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayTypeSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<ChangePayTypeModel> changePayTypes = new List<ChangePayTypeModel>();

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                    changePayTypes.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return changePayTypes;
        }
        /// <summary>
        /// Renames the type with the given code; the code itself cannot be changed through this
        /// call.
        /// </summary>
        public static void Update(byte changePayTypeCode, string changePayTypeName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayTypeUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ChangePayTypeCode", changePayTypeCode);
            cmd.Parameters.AddWithValue("@ChangePayTypeName", changePayTypeName);

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }
        /// <summary>
        /// Removes the type by code; the number of rows removed is not checked.
        /// </summary>
        public static void Delete(byte changePayTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayTypeDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ChangePayTypeCode", changePayTypeCode);

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }
    }
}
