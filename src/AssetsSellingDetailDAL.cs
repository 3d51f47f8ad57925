/*
 * Maps sale line rows, which stored procedures return, to AssetsSellingDetailModel objects. Each
 * model carries the chattel's name, number, kind, plaque and goods name next to the Guid of its
 * sale. Every method follows the same order: get a command for the optional connection and
 * transaction, set the procedure name and CommandType.StoredProcedure, and add parameters. It then
 * executes inside try and passes the connection and transaction to CloseConnection in finally.
 * Readers are opened in using blocks, so each one is disposed on leaving the try body, before
 * CloseConnection runs.
 */
using System;
using System.Collections.Generic;
using DORSANEX.AssetsModel;
using System.Data;
using System.Data.SqlClient;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Static data access for asset sale line items, going through the usp_AssetsSellingDetail*
    /// stored procedures on a connection and transaction supplied by the caller or by
    /// DorsanexConnectionManager.
    /// </summary>
    public sealed class AssetsSellingDetailDAL
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated; every member is static.
        /// </summary>
        private AssetsSellingDetailDAL()
        {
        }

        /// <summary>
        /// Reads every column without a NULL check. A NULL in AssetsSellingDetailID or ChattelsID
        /// gives an empty string that int.Parse rejects with FormatException. A NULL in either Guid
        /// column fails in the Guid constructor. NULL text columns simply become empty strings.
        /// </summary>
        private static DORSANEX.AssetsModel.AssetsSellingDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DORSANEX.AssetsModel.AssetsSellingDetailModel model = new DORSANEX.AssetsModel.AssetsSellingDetailModel();
            model.AssetsSellingDetailID = int.Parse(iDataReader["AssetsSellingDetailID"].ToString());
            model.GAssetsSellingDetailID = new Guid(iDataReader["GAssetsSellingDetailID"].ToString());
            model.GAssetsSellingID = new Guid(iDataReader["GAssetsSellingID"].ToString());
            // The model holds the chattel's integer ID as the procedure returns it, while Insert
            // and Update identify the chattel by a Guid.
            model.ChattelsID = int.Parse(iDataReader["ChattelsID"].ToString());
            model.ChattelsName = iDataReader["ChattelsName"].ToString();
            model.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            model.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            model.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            model.KalaName = iDataReader["KalaName"].ToString();
            return model;
        }

        /// <summary>
        /// Links one chattel to one sale and returns the new line's Guid, read from the first
        /// column of the first row the procedure returns.
        /// </summary>
        public static Guid Insert(Guid GassetsSellingID, Guid GchattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSellingDetailInsert";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSellingID", GassetsSellingID);
            sqlComm.Parameters.AddWithValue("@GChattelsID", GchattelsID);

            // A procedure that returns no row makes ExecuteScalar return null, and ToString then
            // throws NullReferenceException; the connection is still closed on that path.
            Guid Gid;
            try
            {
                Gid = new Guid(sqlComm.ExecuteScalar().ToString());
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return Gid;
        }

        /// <summary>
        /// Returns null when the procedure yields no row. If it yields several rows, only the first
        /// one is mapped.
        /// </summary>
        public static AssetsSellingDetailModel Select(Guid GassetsSellingDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            AssetsSellingDetailModel model = null;
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSellingDetailSelect";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSellingDetailID", GassetsSellingDetailID);

            try
            {
                using (IDataReader iDataReader = sqlComm.ExecuteReader())
                {
                    if (iDataReader.Read())
                    {
                        model = ConvertDataRowToObject(iDataReader);
                    }
                }
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Lists the lines of one sale in the order the procedure returns them. A sale with no
        /// lines gives an empty list.
        /// </summary>
        public static List<AssetsSellingDetailModel> SelectAllByAssetsSellingID(Guid GassetsSellingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSellingDetailSelectAllByAssetsSellingID";
            sqlComm.CommandType = CommandType.StoredProcedure;
            List<AssetsSellingDetailModel> results = new List<AssetsSellingDetailModel>();

            sqlComm.Parameters.AddWithValue("@GAssetsSellingID", GassetsSellingID);

            try
            {
                using (IDataReader iDataReader = sqlComm.ExecuteReader())
                {
                    while (iDataReader.Read())
                    {
                        results.Add(ConvertDataRowToObject(iDataReader));
                    }
                }
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return results;
        }

        /// <summary>
        /// Sends no parameters, so the result holds the lines of every sale. No rows gives an empty
        /// list.
        /// </summary>
        public static List<AssetsSellingDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSellingDetailSelectAll";
            sqlComm.CommandType = CommandType.StoredProcedure;
            List<AssetsSellingDetailModel> results = new List<AssetsSellingDetailModel>();

            try
            {
                using (IDataReader iDataReader = sqlComm.ExecuteReader())
                {
                    while (iDataReader.Read())
                    {
                        results.Add(ConvertDataRowToObject(iDataReader));
                    }
                }
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return results;
        }

        /// <summary>
        /// Rewrites both the sale link and the chattel link of the given line. The affected-row
        /// count is ignored, so an unknown line ID passes without error.
        /// </summary>
        public static void Update(Guid GassetsSellingDetailID, Guid GassetsSellingID, Guid GchattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSellingDetailUpdate";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSellingDetailID", GassetsSellingDetailID);
            sqlComm.Parameters.AddWithValue("@GAssetsSellingID", GassetsSellingID);
            sqlComm.Parameters.AddWithValue("@GChattelsID", GchattelsID);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes one line by its own Guid; other lines of the same sale stay.
        /// </summary>
        public static void Delete(Guid GassetsSellingDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSellingDetailDelete";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSellingDetailID", GassetsSellingDetailID);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }
        /// <summary>
        /// Keys on the sale's Guid rather than a line's, so a single call can remove many lines or
        /// none.
        /// </summary>
        public static void DeleteByAssetsSellingID(Guid GassetsSellingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSellingDetailDeleteByAssetsSellingID";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSellingID", GassetsSellingID);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }

    }
}
