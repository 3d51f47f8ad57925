/*
 * Handles the detail lines of an AssetsUseSurPlus header, each linking one chattel by GChattelsID
 * to a header by GAssetsUseSurPlusID. Every operation runs a stored procedure. Insert returns the
 * new line's Guid, the reads fetch one line or all lines of a header and map them with
 * ConvertDataRowToObject, and deletion removes all lines of a header at once. Each method takes an
 * optional connection and transaction, builds its command through
 * DorsanexConnectionManager.ConfigureCommand, and calls CloseConnection in a finally block. Header
 * and line calls can therefore be given the same connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DORSANEX;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsUseSurPlusDetailDAL
    {
        /// <summary>
        /// The private constructor stops instances from being created, since every member is
        /// static.
        /// </summary>
        private AssetsUseSurPlusDetailDAL() { }
        /// <summary>
        /// Unlike the header mapper, this one checks no column for DBNull. The id and Guid columns
        /// must hold values, or int.Parse and Guid.Parse throw on the empty string that DBNull
        /// gives. Text columns become empty strings when they are DBNull.
        /// </summary>
        private static AssetsUseSurPlusDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsUseSurPlusDetailModel retVal = new AssetsUseSurPlusDetailModel();

            retVal.AssetsUseSurPlusDetailID = int.Parse(iDataReader["AssetsUseSurPlusDetailID"].ToString());
            retVal.GAssetsUseSurPlusDetailID = Guid.Parse(iDataReader["GAssetsUseSurPlusDetailID"].ToString());
            retVal.GAssetsUseSurPlusID = Guid.Parse(iDataReader["GAssetsUseSurPlusID"].ToString());
            retVal.GChattelsID = Guid.Parse(iDataReader["GChattelsID"].ToString());
            retVal.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            retVal.ChattelsName = iDataReader["ChattelsName"].ToString();
            retVal.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            retVal.KalaName = iDataReader["KalaName"].ToString();
            retVal.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            // The result column Description is stored in ChDescription.
            retVal.ChDescription = iDataReader["Description"].ToString();

            return retVal;
        }
        /// <summary>
        /// Only the header Guid and the chattel Guid are sent, so the header's Guid, such as the
        /// one AssetsUseSurPlusDAL.Insert returns, is needed before lines can be added. The
        /// procedure's first result value is parsed as the new line's Guid, and a null result makes
        /// ToString throw.
        /// </summary>
        public static Guid Insert(AssetsUseSurPlusDetailModel AssetsUseSurPlusDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "usp_AssetsUseSurPlusDetailInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsUseSurPlusID", AssetsUseSurPlusDetail.GAssetsUseSurPlusID);
            cmd.Parameters.AddWithValue("@GChattelsID", AssetsUseSurPlusDetail.GChattelsID);

            Guid retVal;
            try
            {
                retVal = Guid.Parse(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return retVal;
        }
        /// <summary>
        /// Returns the line with the given Guid, or null when the procedure returns no row. Only
        /// the first row is mapped.
        /// </summary>
        public static AssetsUseSurPlusDetailModel Select(Guid GAssetsUseSurPlusDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "usp_AssetsUseSurPlusDetailSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsUseSurPlusDetailID", GAssetsUseSurPlusDetailID);

            AssetsUseSurPlusDetailModel retVal;
            try
            {
                IDataReader reader = cmd.ExecuteReader();
                retVal = null;

                if (reader.Read())
                    retVal = ConvertDataRowToObject(reader);
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return retVal;
        }
        /// <summary>
        /// Returns all lines of one header in the order the procedure yields them. A header with no
        /// lines gives an empty list.
        /// </summary>
        public static List<AssetsUseSurPlusDetailModel> SelectAllByAssetsUseSurPlusID(Guid GAssetsUseSurPlusID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "usp_AssetsUseSurPlusDetailSelectAllByAssetsUseSurPlusID";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsUseSurPlusID", GAssetsUseSurPlusID);

            List<AssetsUseSurPlusDetailModel> retVal;
            try
            {
                IDataReader reader = cmd.ExecuteReader();
                retVal = new List<AssetsUseSurPlusDetailModel>();

                while (reader.Read())
                    retVal.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return retVal;
        }
        /// <summary>
        /// Removes every line of the given header in a single procedure call. A header with no
        /// lines causes no error, and the method reports no count.
        /// </summary>
        public static void DeleteByAssetsUseSurPlusID(Guid GAssetsUseSurPlusID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "usp_AssetsUseSurPlusDetailDeleteByAssetsUseSurPlusID";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsUseSurPlusID", GAssetsUseSurPlusID);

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
