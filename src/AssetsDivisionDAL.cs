/*
 * Turns asset division records into AssetsDivisionModel objects and back. Writes send the model's
 * name and two Guid keys as procedure parameters, and reads pass each returned row through the
 * shared ConvertDataRowToObject mapper. The optional sqlcon and sqlTran arguments go unchanged to
 * both ConfigureCommand and CloseConnection, so a caller's own connection and transaction, when
 * given, reach both ends of every call. Single-row reads return null when nothing matches, while
 * list reads return an empty list, never null. Because one mapper serves every read, each select
 * procedure must return the same named columns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;
using System.Data;
namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Static data access for asset divisions; every method runs a stored procedure on a command
    /// from DorsanexConnectionManager and hands the connection back to it before returning.
    /// </summary>
    public sealed  class AssetsDivisionDAL
    {
		/// <summary>
		/// The private constructor blocks instantiation, so the class is used only through its
		/// static methods.
		/// </summary>
		private AssetsDivisionDAL(){}
		/// <summary>
		/// Reads the reader's current row without advancing it, so callers must call Read first; a
		/// column missing from the result set makes the name indexer throw, so every procedure
		/// feeding this mapper must return all eight columns.
		/// </summary>
		private static AssetsDivisionModel ConvertDataRowToObject(IDataReader iDataReader)
		{
		AssetsDivisionModel assetsDivision = new AssetsDivisionModel();
        // The integer key is parsed from its text form with no null check, so a NULL value, whose
        // text is empty, makes int.Parse throw FormatException.
        assetsDivision.AssetsDivisionID = int.Parse(iDataReader["AssetsDivisionID"].ToString());
		// Guid columns are checked for DBNull first, so a NULL leaves the property at the value
		// the new model already holds instead of failing in the Guid constructor.
		if (iDataReader["GAssetsDivisionID"] != DBNull.Value) assetsDivision.GAssetsDivisionID = new Guid(iDataReader["GAssetsDivisionID"].ToString());
		if (iDataReader["GChattelsKindID"] != DBNull.Value) assetsDivision.GChattelsKindID = new Guid(iDataReader["GChattelsKindID"].ToString());
		// Text columns are not checked: DBNull.Value.ToString() yields an empty string, so a NULL
		// name arrives as "" rather than null.
		assetsDivision.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
		if (iDataReader["GSubDetailId"] != DBNull.Value) assetsDivision.GSubDetailId = new Guid(iDataReader["GSubDetailId"].ToString());
		assetsDivision.SubDetailCode = iDataReader["SubDetailCode"].ToString();
		assetsDivision.SubDetailName = iDataReader["SubDetailName"].ToString();
		assetsDivision.AssetsDivisionName = iDataReader["AssetsDivisionName"].ToString();
		return assetsDivision;
		}

        /// <summary>
        /// Inserts a new row in the AssetsDivision table.
        /// </summary>
        public static Guid Insert(AssetsDivisionModel Asd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionInsert";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers each SQL type from the .NET value, so the Guid keys are sent as
            // uniqueidentifier; the new row's own Guid is not sent and is read back from the
            // procedure instead.
            sqlCommand.Parameters.AddWithValue("@AssetsDivisionName", Asd.AssetsDivisionName);
            sqlCommand.Parameters.AddWithValue("@GSubDetailId", Asd.GSubDetailId);
            sqlCommand.Parameters.AddWithValue("@GChattelsKindID", Asd.GChattelsKindID);

            // The procedure must return the new Guid as the first column of the first row; a null
            // result makes ToString() throw; the connection is still handed back in finally.
            Guid genId;
            try
            {
                genId = new Guid(sqlCommand.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return genId;
        }
        /// <summary>
        /// Selects a row from the AssetsDivision table.
        /// </summary>
        public static AssetsDivisionModel Select(Guid GassetsDivisionID,SqlConnection sqlcon=null,SqlTransaction sqlTran=null)
        {
            AssetsDivisionModel assetsDivision = null;

            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionSelect";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);
            
            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                // Only the first row is mapped and any further rows are ignored; with no rows the
                // method returns the initial null.
                if (iDataReader.Read())
                    assetsDivision = ConvertDataRowToObject(iDataReader);

                // Closing the reader here frees the connection for further commands, which matters
                // when the caller passed its own connection in sqlcon.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return assetsDivision;
        }

        /// <summary>
        /// Selects all rows from the AssetsDivision table.
        /// </summary>
        public static List<AssetsDivisionModel> SelectAll(SqlConnection sqlcon=null,SqlTransaction sqlTran=null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionSelectAll";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            List<AssetsDivisionModel> assetsDivisionCollection = new List<AssetsDivisionModel>();
            
            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                // Each Read advances one row and the mapper copies it, so the list keeps the
                // procedure's row order; no rows gives an empty list.
                while (iDataReader.Read())
                    assetsDivisionCollection.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return assetsDivisionCollection;
        }
        /// <summary>
        /// Updates a row in the AssetsDivision table.
        /// </summary>
        public static void Update(AssetsDivisionModel Asd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionUpdate";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // The Guid picks the row, and the other three values are sent every time, so fields
            // the caller never set still go out with the model's current values.
            sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", Asd.GAssetsDivisionID);
            sqlCommand.Parameters.AddWithValue("@AssetsDivisionName", Asd.AssetsDivisionName);
            sqlCommand.Parameters.AddWithValue("@GSubDetailId", Asd.GSubDetailId);
            sqlCommand.Parameters.AddWithValue("@GChattelsKindID", Asd.GChattelsKindID);
          

            try
            {
                // The affected-row count is discarded, so an ID that matches no row ends without
                // any error from this method.
                sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Deletes a row from the AssetsDivision table.
        /// </summary>
        public static void Delete(Guid GassetsDivisionID,SqlConnection sqlcon=null,SqlTransaction sqlTran=null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionDelete";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);

            try
            {
                // As in Update, the row count is ignored, so deleting an unknown ID raises nothing
                // here.
                sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Returns the divisions tied to one chattels kind Guid, mapped the same way as SelectAll.
        /// </summary>
        public static List<AssetsDivisionModel> SelectByKindId(Guid GChattelsKindID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionSelectByKindId";
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@GChattelsKindID", GChattelsKindID);
            List<AssetsDivisionModel> assetsDivisionCollection;
            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                // The list is created only after ExecuteReader succeeds; if that call throws, the
                // exception leaves the method and nothing is returned.
                assetsDivisionCollection = new List<AssetsDivisionModel>();
                while (iDataReader.Read())
                    assetsDivisionCollection.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return assetsDivisionCollection;
        }
    }
}
