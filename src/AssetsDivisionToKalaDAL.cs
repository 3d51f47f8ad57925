/*
 * Reads and writes links between asset divisions and Kala records, each link holding its own Guid
 * plus a GKalaID and a GAssetsDivisionID. Writes take raw Guids rather than a model, while
 * reader-based selects map rows through the private ConvertDataRowToObject into
 * AssetsDivisionToKalaModel, which also carries KalaCode, KalaName and vahed from the same row.
 * Two reads skip the mapper: one returns a DataSet and one returns a raw scalar object. Every
 * public method passes the optional sqlcon and sqlTran to ConfigureCommand and releases through
 * CloseConnection in finally, so the connection is handed back even when the call throws.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;
using System.Data;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Sealed with a private constructor, so it is used only through its static members, and it
    /// keeps no state between calls.
    /// </summary>
    public sealed class AssetsDivisionToKalaDAL
    {
		private AssetsDivisionToKalaDAL(){}
		/// <summary>
		/// Unlike the AssetsDivisionDAL mapper, this one checks no column for DBNull: a NULL Guid
		/// column reaches new Guid("") and throws FormatException, and a NULL integer key makes
		/// int.Parse throw, so every procedure feeding it must return non-null keys.
		/// </summary>
		private static AssetsDivisionToKalaModel ConvertDataRowToObject(IDataReader iDataReader)
		{
		AssetsDivisionToKalaModel assetsDivisionToKala = new AssetsDivisionToKalaModel();
		assetsDivisionToKala.AssetsDivisionToKalaID = int.Parse(iDataReader["AssetsDivisionToKalaID"].ToString());
		assetsDivisionToKala.GAssetsDivisionToKalaID = new Guid(iDataReader["GAssetsDivisionToKalaID"].ToString());
		assetsDivisionToKala.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
		assetsDivisionToKala.GAssetsDivisionID = new Guid(iDataReader["GAssetsDivisionID"].ToString());
        // Column and property names differ here: KalaCode is filled from KalaNo and vahed from
        // vahed1, so renaming either column in a procedure breaks each of the three reader-based
        // selects in this class.
        assetsDivisionToKala.KalaCode = iDataReader["KalaNo"].ToString();
        assetsDivisionToKala.KalaName = iDataReader["KalaName"].ToString();
        assetsDivisionToKala.vahed = iDataReader["vahed1"].ToString();
        return assetsDivisionToKala;
		}

        /// <summary>
        /// Inserts a new row in the AssetsDivisionToKala table.
        /// </summary>
        public static Guid Insert(Guid GkalaID, Guid GassetsDivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
        SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
        sqlCommand.CommandText = "usp_AssetsDivisionToKalaInsert";
        sqlCommand.CommandType = CommandType.StoredProcedure;
        // Both Guids go out as uniqueidentifier values inferred by AddWithValue; the link's own
        // Guid is not sent and is read back from the procedure's result.
        sqlCommand.Parameters.AddWithValue("@GKalaID", GkalaID);
        sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);
      
        // The procedure must return the new link's Guid as a scalar; a null result throws, and
        // the connection is still handed back.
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
        /// Selects a row from the AssetsDivisionToKala table.
        /// </summary>
        public static AssetsDivisionToKalaModel Select(Guid GassetsDivisionToKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            AssetsDivisionToKalaModel assetsDivisionToKala=null;

        SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
        sqlCommand.CommandText = "usp_AssetsDivisionToKalaSelect";
        sqlCommand.CommandType = CommandType.StoredProcedure;
        // Lookup is by the link's own Guid, not by the Kala or division Guid.
        sqlCommand.Parameters.AddWithValue("@GAssetsDivisionToKalaID", GassetsDivisionToKalaID);

        try
        {
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            // Only the first row is mapped; with no row the method returns null, so callers must
            // check before use.
            if (iDataReader.Read()) assetsDivisionToKala = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
        }
        finally
        {
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }
            return assetsDivisionToKala;
        }
        /// <summary>
        /// Returns the links for one division as mapped models, in the order the reader yields
        /// them.
        /// </summary>
        public static List<AssetsDivisionToKalaModel> SelectAllByAssetsDivisionID(Guid GassetsDivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionToKalaSelectAllByAssetsDivisionID";
            sqlCommand.CommandType = CommandType.StoredProcedure;

            // The list exists before the query runs, so a result with no rows still returns an
            // empty list rather than null.
            List<AssetsDivisionToKalaModel> assetsDivisionToKalaCollection = new List<AssetsDivisionToKalaModel>();

            sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);

            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                while (iDataReader.Read())
                    assetsDivisionToKalaCollection.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return assetsDivisionToKalaCollection;
        }

        /// <summary>
        /// Uses a different procedure from SelectAllByAssetsDivisionID and returns its result
        /// untyped, so the tables and columns are whatever that procedure returns and never pass
        /// through the mapper.
        /// </summary>
        public static DataSet SelectByAssetsDivisionID(Guid GassetsDivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionToKalaSelectByAssetsDivisionID";
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);

            // The query is run through DorsanexConnectionManager.ExecuteDataset, not through a
            // reader.
            DataSet ds;
            try
            {
                ds = DorsanexConnectionManager.ExecuteDataset(sqlCommand);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
           return ds;
        }
        /// <summary>
        /// Returns the first column of the first row unconverted; ExecuteScalar gives null when the
        /// procedure returns no rows and DBNull.Value when that cell is NULL, so callers must
        /// handle both before casting.
        /// </summary>
        public static object SelectByAssetsDivisionIDTop(Guid GassetsDivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionToKalaSelectByAssetsDivisionIDTop";
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);
            object result;
            try
            {
                result= sqlCommand.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return result;
        }
        /// <summary>
        /// Selects all rows from the AssetsDivisionToKala table.
        /// </summary>
        public static List<AssetsDivisionToKalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionToKalaSelectAll";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            List<AssetsDivisionToKalaModel> assetsDivisionToKalaCollection = new List<AssetsDivisionToKalaModel>();
            
            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                // Every row goes through the mapper that has no null checks, so one row with a
                // NULL key makes the whole call throw and no partial list is returned.
                while (iDataReader.Read())
                    assetsDivisionToKalaCollection.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
           return assetsDivisionToKalaCollection;
        }
        /// <summary>
        /// Updates a row in the AssetsDivisionToKala table.
        /// </summary>
        public static void Update(Guid GassetsDivisionToKalaID, Guid GkalaID, Guid GassetsDivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
        SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
        sqlCommand.CommandText = "usp_AssetsDivisionToKalaUpdate";
        sqlCommand.CommandType = CommandType.StoredProcedure;
        // All three Guids are sent every time: the first picks the link row and the other two go
        // out as its Kala and division keys, so both must be supplied even if only one changes.
        sqlCommand.Parameters.AddWithValue("@GAssetsDivisionToKalaID", GassetsDivisionToKalaID);
        sqlCommand.Parameters.AddWithValue("@GKalaID", GkalaID);
        sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);
        
        try
        {
            // The affected-row count is discarded, so an unknown link Guid produces no error here.
            sqlCommand.ExecuteNonQuery();
        }
        finally
        {
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }
        }
        /// <summary>
        /// Deletes a row from the AssetsDivisionToKala table.
        /// </summary>
        public static void Delete(Guid GassetsDivisionToKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
        SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
        sqlCommand.CommandText = "usp_AssetsDivisionToKalaDelete";
        sqlCommand.CommandType = CommandType.StoredProcedure;
        // Selects by the link's Guid; as with Update, a Guid that matches nothing raises no error
        // from this method.
        sqlCommand.Parameters.AddWithValue("@GAssetsDivisionToKalaID", GassetsDivisionToKalaID);

        try
        {
            sqlCommand.ExecuteNonQuery();
        }
        finally
        {
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }
        }
        /// <summary>
        /// Takes a division Guid rather than a link Guid and runs a separate procedure; the number
        /// of removed rows is not returned to the caller.
        /// </summary>
        public static void DeleteByAssetsDivisionID(Guid GassetsDivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCommand.CommandText = "usp_AssetsDivisionToKalaDeleteByAssetsDivisionID";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@GAssetsDivisionID", GassetsDivisionID);

            try
            {
                sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
        }
    }
}
