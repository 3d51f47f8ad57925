/*
 * Keeps chattel placement locations, each with a name, a code and the Guid of a parent location.
 * Every operation calls a stored procedure, and reads pass each row through one mapper into
 * ChattelsPlaceModel. All methods share one sequence: get a command from DorsanexConnectionManager
 * using the caller's optional connection and transaction, bind parameters, execute, then hand the
 * connection back to the manager in a finally block. Because the connection and transaction are
 * optional parameters, several calls can share one of each.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using DORSANEX.AssetsModel;


namespace DORSANEX.AssetsDAL
{
    public sealed class ChattelsPlaceDAL
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated, so it is used only
        /// through its static methods.
        /// </summary>
        private ChattelsPlaceDAL(){ }

        /// <summary>
        /// تبدیل دیتاردر به شی 
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns></returns>
        private static ChattelsPlaceModel ConvertDataRowToObject(
            IDataReader iDataReader)
        {
            // Maps the row the reader is positioned on, so Read must have returned true first.
            ChattelsPlaceModel chattel = new ChattelsPlaceModel();

            chattel.ChattelsPlaceID = int.Parse(iDataReader["ChattelsPlaceID"].ToString());

            chattel.GChattelsPlaceID = new Guid(iDataReader["GChattelsPlaceID"].ToString());

            chattel.ChattelsPlaceName = iDataReader["ChattelsPlaceName"].ToString();

            chattel.ChattelsPlaceCode = iDataReader["ChattelsPlaceCode"].ToString();

            // The parent key is read from the ChattelsPlaceParentID column and parsed without a
            // DBNull check. Every row the procedures return must therefore carry a parent value,
            // or the Guid constructor throws on the empty text.
            chattel.GChattelsPlaceParentID = new Guid(iDataReader["ChattelsPlaceParentID"].ToString());

            return chattel;
        }

        /// <summary>
        /// اضافه کردن مکان استقرار
        /// </summary>
        public static Guid Insert(
            string ChattelsPlaceName, string ChattelsPlaceCode, Guid GChattelsPlaceParentID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The parent Guid is a required argument. The new location's Guid comes back as the
            // first column of the first row the procedure returns.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");
            sqlCmd.CommandText = "usp_ChattelsPlaceInsert";
            sqlCmd.CommandType = CommandType. StoredProcedure ;

            sqlCmd.Parameters.AddWithValue("@ChattelsPlaceName", ChattelsPlaceName);
            sqlCmd.Parameters.AddWithValue("@ChattelsPlaceCode", ChattelsPlaceCode);
            sqlCmd.Parameters.AddWithValue("@GChattelsPlaceParentID", GChattelsPlaceParentID);

            Guid GChattelsPlaceID;
            try
            {
                // If the procedure returns no row, ExecuteScalar yields null and the ToString call
                // throws, so no Guid is returned.
                GChattelsPlaceID = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return GChattelsPlaceID;
        }

        /// <summary>
        /// انتخاب یک مکان استقرار از روی کد
        /// </summary>
        /// <param name="GChattelsPlaceID"></param>
        /// <returns></returns>
        public static ChattelsPlaceModel Select(Guid GChattelsPlaceID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Stays null unless a row is read, so callers get null for an unknown Guid.
            ChattelsPlaceModel chattel = null;

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");
            sqlCmd.CommandText = "usp_ChattelsPlaceSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GChattelsPlaceID", GChattelsPlaceID);

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();

                // Only the first row is mapped, and any further rows are ignored.
                if (iDataReader.Read())
                    chattel = ConvertDataRowToObject(iDataReader);

                // The reader is closed before the connection is handed back, because an open
                // reader on a shared connection blocks any other command on it.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return chattel;
        }

        /// <summary>
        /// /انتخاب تمامی مکان های استقرار
        /// <returns></returns>
        public static List<ChattelsPlaceModel> SelectAll(
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");

            sqlCmd.CommandText = "usp_ChattelsPlaceSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // The list starts empty, so a procedure that returns no rows gives an empty list
            // rather than null.
            List<ChattelsPlaceModel> chattelsPlaces =
                            new List<ChattelsPlaceModel>();

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();

                while (iDataReader.Read())
                    chattelsPlaces.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return chattelsPlaces;
        }

        /// <summary>
        /// اصلاح مکان استقرار
        /// </summary>
        /// <param name="GChattelsPlaceID"></param>
        /// <param name="ChattelsPlaceName"></param>
        public static void Update(Guid GChattelsPlaceID, string ChattelsPlaceName,
                string ChattelsPlaceCode, Guid ChattelsPlaceParentID, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");

            sqlCmd.CommandText = "usp_ChattelsPlaceUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // There is no partial update: every call sends the key together with the name, code
            // and parent, so the caller supplies all three values.
            sqlCmd.Parameters.AddWithValue("@GChattelsPlaceID", GChattelsPlaceID);
            sqlCmd.Parameters.AddWithValue("@ChattelsPlaceName", ChattelsPlaceName);
            sqlCmd.Parameters.AddWithValue("@ChattelsPlaceCode", ChattelsPlaceCode);
            sqlCmd.Parameters.AddWithValue("@ChattelsPlaceParentID", ChattelsPlaceParentID);

            try
            {
                // The affected-row count is discarded, so updating a Guid that matches no row
                // finishes without an error.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// حذف مکان استقرار
        /// </summary>
        public static void Delete(Guid GChattelsPlaceID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");

            sqlCmd.CommandText = "usp_ChattelsPlaceDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GChattelsPlaceID", GChattelsPlaceID);

            try
            {
                // Deleting a Guid that matches no row also raises no error, since the row count is
                // not checked.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

    }
}
