/*
 * Reads and writes AssetsSurPlusDetail records, which link a GAssetsSurPlusID to a GChattelsID,
 * through one stored procedure per operation. Insert, Update, Delete and DeleteByAssetsSurPlusID
 * send Guid parameters. Select, SelectAllByAssetsSurPlusID and SelectAll read rows and turn each
 * into an AssetsSurPlusDetailModel through ConvertDataRowToObject, so all three procedures must
 * return the columns that method reads. Every method gets its command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection and transaction, and
 * calls CloseConnection with the command's connection and the transaction in a finally block,
 * whether the command succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Data access logic for Assets_SurPlus_Detail
    /// </summary>
    public sealed class AssetsSurPlusDetailDAL
    {
        /// <summary>
        /// The private constructor keeps the type from being instantiated, since every member is
        /// static.
        /// </summary>
        private AssetsSurPlusDetailDAL()
        {
        }

        /// <summary>
        /// Builds a model from the reader's current row. Unlike the other detail mapper, the four
        /// ID columns have no DBNull check. They must be non-null in every procedure's result, or
        /// int.Parse and the Guid constructor throw on the empty string DBNull turns into.
        /// </summary>
        private static AssetsSurPlusDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsSurPlusDetailModel assets_SurPlus_DetailModel = new AssetsSurPlusDetailModel();

            assets_SurPlus_DetailModel.AssetsSurPlusDetailID = int.Parse(iDataReader["AssetsSurPlusDetailID"].ToString());
            assets_SurPlus_DetailModel.GAssetsSurPlusDetailID = new Guid(iDataReader["GAssetsSurPlusDetailID"].ToString());
            assets_SurPlus_DetailModel.GAssetsSurPlusID = new Guid(iDataReader["GAssetsSurPlusID"].ToString());
            assets_SurPlus_DetailModel.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            
            // These name columns are read with ToString only, so a NULL value becomes "" and never
            // throws. The column must still exist in the result set.
            assets_SurPlus_DetailModel.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            assets_SurPlus_DetailModel.ChattelsName = iDataReader["ChattelsName"].ToString();
            assets_SurPlus_DetailModel.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            assets_SurPlus_DetailModel.KalaName = iDataReader["KalaName"].ToString();
            assets_SurPlus_DetailModel.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            return assets_SurPlus_DetailModel;
        }

        /// <summary>
        /// Inserts a Assets_SurPlus_Detail record
        /// </summary>
        /// <param name="GassetsSurPlusID">The assetsSurPlusID to insert in the Assets_SurPlus_Detail record</param>
        /// <param name="GchattelsID">The chattelsID to insert in the Assets_SurPlus_Detail record</param>
        /// <returns>The new Assets_SurPlus_Detail record identifier</returns>
        public static Guid Insert(Guid GassetsSurPlusID, Guid GchattelsID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // With CommandType.StoredProcedure, CommandText is the procedure name and the
            // parameters are bound by name, so the names added below must match the procedure's
            // declared parameters.
            cmd.CommandText = "usp_AssetsSurPlusDetailInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsSurPlusID", GassetsSurPlusID);
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            Guid result;
            try
            {
                // The procedure's first column of its first row is taken as the new key and parsed
                // through its string form. A result with no row would make ToString throw.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Selects a single record from the Assets_SurPlus_Detail table.  
        /// </summary>
        /// <param name="GassetsSurPlusDetailID">Unique identifier for Assets_SurPlus_Detail record in Database</param>
        /// <returns>Single AssetsSurPlusDetailModel, or null if none is found</returns>
        public static AssetsSurPlusDetailModel Select(Guid GassetsSurPlusDetailID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Stays null unless the procedure returns at least one row, which is how the caller
            // tells "not found" apart.
            AssetsSurPlusDetailModel assetsSurPlusDetailModel = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsSurPlusDetailSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsSurPlusDetailID", GassetsSurPlusDetailID);

            try
            {
                // Only the first row is mapped. Any further rows the procedure returns are
                // ignored.
                IDataReader iDataReader = cmd.ExecuteReader();
                //if any records found set data to model object
                if (iDataReader.Read()) assetsSurPlusDetailModel = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return assetsSurPlusDetailModel;
        }


        /// <summary>
        /// Returns the detail records of one GAssetsSurPlusID through
        /// usp_AssetsSurPlusDetailSelectAllByAssetsSurPlusID, as a list that is empty when none
        /// match.
        /// </summary>
        public static List<AssetsSurPlusDetailModel> SelectAllByAssetsSurPlusID(Guid GassetsSurPlusID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsSurPlusDetailSelectAllByAssetsSurPlusID";
            cmd.CommandType = CommandType.StoredProcedure;

            // The list is created before the try, so it is never null. Rows are added in the order
            // the procedure returns them.
            List<AssetsSurPlusDetailModel> assets_SurPlus_DetailModelCollection = new List<AssetsSurPlusDetailModel>();

            cmd.Parameters.AddWithValue("@GAssetsSurPlusID", GassetsSurPlusID);

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();

                while (iDataReader.Read()) assets_SurPlus_DetailModelCollection.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return assets_SurPlus_DetailModelCollection;
        }

        /// <summary>
        /// Returns all records in the Assets_SurPlus_Detail table
        /// </summary>
        /// <returns>A list containing all records in the Assets_SurPlus_Detail table</returns>
        public static List<AssetsSurPlusDetailModel> SelectAll ( 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Takes no parameters and reads every row the procedure returns into memory at once.
            cmd.CommandText = "usp_AssetsSurPlusDetailSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<AssetsSurPlusDetailModel> assets_SurPlus_DetailModelCollection = new List<AssetsSurPlusDetailModel>();

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();

                while (iDataReader.Read()) assets_SurPlus_DetailModelCollection.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return assets_SurPlus_DetailModelCollection;
        }

        /// <summary>
        /// Updates a Assets_SurPlus_Detail record
        /// </summary>
        /// <param name="GassetsSurPlusDetailID">Unique identifier for Assets_SurPlus_Detail record in Database</param>
        public static void Update(Guid GassetsSurPlusDetailID, Guid GassetsSurPlusID, Guid GchattelsID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Sends the record key together with both new foreign keys. What the procedure does
            // when the key matches no row is decided in the procedure, and this method reports
            // nothing back.
            cmd.CommandText = "usp_AssetsSurPlusDetailUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsSurPlusDetailID", GassetsSurPlusDetailID);
            cmd.Parameters.AddWithValue("@GAssetsSurPlusID", GassetsSurPlusID);
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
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
        /// Deletes a Assets_SurPlus_Detail record
        /// </summary>
        /// <param name="GassetsSurPlusDetailID">Unique identifier for Assets_SurPlus_Detail record in Database</param>
        public static void Delete(Guid GassetsSurPlusDetailID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Deletes by the record's own key, while DeleteByAssetsSurPlusID below deletes by the
            // parent key.
            cmd.CommandText = "usp_AssetsSurPlusDetailDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsSurPlusDetailID", GassetsSurPlusDetailID);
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
        /// Deletes the Assets_SurPlus_Detail records of an Assets_SurPlus
        /// </summary>
        /// <param name="GassetsSurPlusID">Unique identifier for Assets_SurPlus record in Database</param>
        public static void DeleteByAssetsSurPlusID(Guid GassetsSurPlusID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Removes the detail rows of one GAssetsSurPlusID through a single procedure call
            // rather than one Delete call per row.
            cmd.CommandText = "usp_AssetsSurPlusDetailDeleteByAssetsSurPlusID";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsSurPlusID", GassetsSurPlusID);
            try
            {
                // The affected row count from ExecuteNonQuery is discarded, so an ID with no rows
                // is not reported.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }
    }
}
