/*
 * Reads and writes the detail rows of an asset exit. Each row links one chattel, by GChattelsID,
 * to a parent record, by GAssetsExitFromOrganID, together with an exit price. Every method calls a
 * stored procedure with the same ConfigureCommand and CloseConnection pairing as
 * AssetsExitFromOrganDAL. All readers share one mapper, and SelectAllByAssetsExitFromOrganID reads
 * three extra columns on top of it. AssetsExitFromOrganDAL.UpdateStatus joins through these rows
 * to mark chattels, so inserting or deleting details changes which ChattelsInfo rows a later
 * status update touches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;
using DORSANEX.CommonLibrary;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// All members are static and keep no state between calls. Calls share work only through the
    /// connection and transaction the caller passes in.
    /// </summary>
    public sealed class AssetsExitFromOrganDetailDAL
    {

        /// <summary>
        /// Maps the current reader row to a detail model. The four ID columns are tested for DBNull
        /// and keep the model's defaults when NULL. The name, number, kind, plaque and KalaName
        /// columns are read unconditionally, so NULL becomes an empty string. Every named column
        /// must exist in the result set, or the indexer throws.
        /// </summary>
        private static AssetsExitFromOrganDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsExitFromOrganDetailModel model = new AssetsExitFromOrganDetailModel();
            if (iDataReader["AssetsExitFromOrganDetailID"] != DBNull.Value)
                model.AssetsExitFromOrganDetailID = int.Parse(iDataReader["AssetsExitFromOrganDetailID"].ToString());
            if (iDataReader["GAssetsExitFromOrganDetailID"] != DBNull.Value)
                model.GAssetsExitFromOrganDetailID = new Guid(iDataReader["GAssetsExitFromOrganDetailID"].ToString());
            if (iDataReader["GAssetsExitFromOrganID"] != DBNull.Value)
                model.GAssetsExitFromOrganID = new Guid(iDataReader["GAssetsExitFromOrganID"].ToString());
            if (iDataReader["GChattelsID"] != DBNull.Value)
                model.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            model.ChattelsName = iDataReader["ChattelsName"].ToString();
            model.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            model.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            model.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            model.KalaName = iDataReader["KalaName"].ToString();
            // AssetsExitPrice goes through the ToDecimal extension with decimal.Zero passed in.
            // Unlike BuyPrice in SelectAllByAssetsExitFromOrganID, it has no DBNull test.
            model.AssetsExitPrice = iDataReader["AssetsExitPrice"].ToString().ToDecimal(decimal.Zero);
            return model;
        }

        /// <summary>
        /// Adds one detail row and returns the GUID the procedure yields as its scalar. A null or
        /// non-GUID result throws, and the finally block runs before the exception propagates.
        /// </summary>
        public static Guid Insert(Guid GassetsExitFromOrganID, Guid GchattelsID, decimal exitPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDetailInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", GassetsExitFromOrganID);
            sqlCmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            sqlCmd.Parameters.AddWithValue("@AssetsExitPrice", exitPrice);
            Guid result;
            try
            {
                result = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns the detail row for one GUID, or null when the procedure yields none. Only the
        /// first row is mapped.
        /// </summary>
        public static AssetsExitFromOrganDetailModel Select(Guid GassetsExitFromOrganDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDetailSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganDetailID", GassetsExitFromOrganDetailID);
            AssetsExitFromOrganDetailModel result;
            try
            {
                IDataReader dataReader = sqlCmd.ExecuteReader();
                result = null;
                if (dataReader.Read())
                    result = ConvertDataRowToObject(dataReader);
                dataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Lists the details of one parent record. Its procedure must also return BuyPrice,
        /// GReceiptAssetsID and GChattelsKindID, because they are looked up for every row; each
        /// keeps the model's default when NULL. A NULL-free but malformed value makes Parse throw
        /// and aborts the whole list.
        /// </summary>
        public static List<AssetsExitFromOrganDetailModel> SelectAllByAssetsExitFromOrganID(Guid GassetsExitFromOrganID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDetailSelectAllByAssetsExitFromOrganID";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", GassetsExitFromOrganID);
            List<AssetsExitFromOrganDetailModel> list;
            try
            {
                IDataReader dataReader = sqlCmd.ExecuteReader();
                list = new List<AssetsExitFromOrganDetailModel>();
                while (dataReader.Read())
                {
                    AssetsExitFromOrganDetailModel model = ConvertDataRowToObject(dataReader);
                    if (dataReader["BuyPrice"] != DBNull.Value)
                        model.BuyPrice = decimal.Parse(dataReader["BuyPrice"].ToString());
                    if (dataReader["GReceiptAssetsID"] != DBNull.Value)
                        model.GReceiptAssetsID = Guid.Parse(dataReader["GReceiptAssetsID"].ToString());
                    if (dataReader["GChattelsKindID"] != DBNull.Value)
                        model.GChattelsKindID = Guid.Parse(dataReader["GChattelsKindID"].ToString());
                    list.Add(model);
                }
                dataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return list;
        }


        /// <summary>
        /// Returns every detail row without the three extra columns. Models from here leave
        /// BuyPrice, GReceiptAssetsID and GChattelsKindID unset.
        /// </summary>
        public static List<AssetsExitFromOrganDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDetailSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            List<AssetsExitFromOrganDetailModel> list;
            try
            {
                IDataReader dataReader = sqlCmd.ExecuteReader();
                list = new List<AssetsExitFromOrganDetailModel>();
                while (dataReader.Read())
                { list.Add(ConvertDataRowToObject(dataReader)); }
                dataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return list;
        }

        /// <summary>
        /// Rewrites one detail row's parent, chattel and price, keyed by the detail GUID.
        /// Parameters bind by name, so their order here differing from the signature has no effect.
        /// The affected-row count is ignored.
        /// </summary>
        public static void Update(Guid GassetsExitFromOrganDetailID, Guid GassetsExitFromOrganID, Guid GchattelsID, decimal exitPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDetailUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganDetailID", GassetsExitFromOrganDetailID);
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", GassetsExitFromOrganID);
            sqlCmd.Parameters.AddWithValue("@AssetsExitPrice", exitPrice);
            sqlCmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes one detail row by its own GUID. Its chattel then no longer takes part in a later
        /// UpdateStatus of the parent.
        /// </summary>
        public static void Delete(Guid GassetsExitFromOrganDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDetailDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganDetailID", GassetsExitFromOrganDetailID);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes every detail row of one parent, keyed by the parent's GUID rather than a detail
        /// GUID. When fresh inserts follow, pass the same connection and transaction to each call
        /// so they commit together.
        /// </summary>
        public static void DeleteByAssetsExitFromOrganID(Guid GassetsExitFromOrganID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDetailDeleteByAssetsExitFromOrganID";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", GassetsExitFromOrganID);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

    }
}
