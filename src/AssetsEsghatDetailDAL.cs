/*
 * Reads and writes rows of the AssetsEsghatDetail table, each of which links a GAssetsEsghatID to
 * a GChattelsID, using inline SQL. Insert adds one link and returns the key generated in SQL.
 * SelectAllByAssetsEsghatID loads the links of one GAssetsEsghatID together with chattel, kind and
 * tblKala names, and DeleteByAssetsEsghatID removes every link of one GAssetsEsghatID. Each public
 * method builds its command through DorsanexConnectionManager.ConfigureCommand from the optional
 * connection and transaction, and passes the command's connection and the transaction to
 * CloseConnection in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Data access logic for Assets_Esghat_Detail
    /// </summary>
    public sealed class AssetsEsghatDetailDAL
    {

        /// <summary>
        /// Maps the current reader row to a new model, so the caller must have called Read and got
        /// true first. Every column named here must be present in the result set, or the reader's
        /// name lookup throws.
        /// </summary>
        private static AssetsEsghatDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsEsghatDetailModel assets_Esghat_DetailModel = new AssetsEsghatDetailModel();

            // The outer joins in SelectAllByAssetsEsghatID can return NULL for any chattel column,
            // so each Guid and int is set only when the column is not DBNull and otherwise keeps
            // the model's default value.
            if (iDataReader["AssetsEsghatDetailID"] != DBNull.Value) assets_Esghat_DetailModel.AssetsEsghatDetailID = int.Parse(iDataReader["AssetsEsghatDetailID"].ToString());
            if (iDataReader["GAssetsEsghatDetailID"] != DBNull.Value) assets_Esghat_DetailModel.GAssetsEsghatDetailID = new Guid(iDataReader["GAssetsEsghatDetailID"].ToString());
            if (iDataReader["GAssetsEsghatID"] != DBNull.Value) assets_Esghat_DetailModel.GAssetsEsghatID = new Guid(iDataReader["GAssetsEsghatID"].ToString());
            if (iDataReader["GChattelsID"] != DBNull.Value) assets_Esghat_DetailModel.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            if (iDataReader["GChattelsKindID"] != DBNull.Value) assets_Esghat_DetailModel.GChattelsKindID = new Guid(iDataReader["GChattelsKindID"].ToString());
            if (iDataReader["GcbID"] != DBNull.Value) assets_Esghat_DetailModel.GcbID = new Guid(iDataReader["GcbID"].ToString());
            if (iDataReader["GBranchID"] != DBNull.Value) assets_Esghat_DetailModel.GBranchID = new Guid(iDataReader["GBranchID"].ToString());
            if (iDataReader["GDivisionID"] != DBNull.Value) assets_Esghat_DetailModel.GDivisionID = new Guid(iDataReader["GDivisionID"].ToString());
            
            // DBNull.ToString() returns an empty string, so a missing chattel, kind or tblKala row
            // gives "" here rather than null.
            assets_Esghat_DetailModel.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            assets_Esghat_DetailModel.ChattelsName = iDataReader["ChattelsName"].ToString();
            assets_Esghat_DetailModel.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            assets_Esghat_DetailModel.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            assets_Esghat_DetailModel.KalaName = iDataReader["KalaName"].ToString();
            return assets_Esghat_DetailModel;
        }

        /// <summary>
        /// Inserts a Assets_Esghat_Detail record
        /// </summary>
        /// <param name="GAssetsEsghatID">The assetsEsghatID to insert in the Assets_Esghat_Detail record</param>
        /// <param name="GChattelsID">The chattelsID to insert in the Assets_Esghat_Detail record</param>
        /// <returns>The new Assets_Esghat_Detail record identifier</returns>
        public static Guid Insert(Guid GAssetsEsghatID, Guid GChattelsID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // sqlcon and sqlTran default to null and are passed through unchanged, so the caller
            // decides whether this insert joins an existing connection and transaction.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The key is created with NEWID() inside the batch and selected back as the last
            // statement, so ExecuteScalar sees it as the first column of the first row.
            cmd.CommandText =
@"DECLARE @GAssetsEsghatDetailID uniqueidentifier
SET @GAssetsEsghatDetailID = NEWID()
INSERT INTO [AssetsEsghatDetail] (
	[GAssetsEsghatDetailID],
	[GAssetsEsghatID],
	[GChattelsID]
) VALUES (
	@GAssetsEsghatDetailID,
	@GAssetsEsghatID,
	@GChattelsID
)

SELECT @GAssetsEsghatDetailID AS GAssetsEsghatDetailID";

            cmd.Parameters.AddWithValue("@GAssetsEsghatID", GAssetsEsghatID);
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);
            Guid result;
            try
            {
                // ExecuteScalar's value is turned into text and parsed back into a Guid. If the
                // batch returned no row, the call to ToString would throw.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Sits in finally so it runs whether the command succeeds or throws.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }


        /// <summary>
        /// Returns all Assets_Esghat_Detail records of an Assets_Esghat
        /// </summary>
        /// <returns>A list of the Assets_Esghat_Detail records of the given Assets_Esghat</returns>
        public static List<AssetsEsghatDetailModel> SelectAllByAssetsEsghatID(Guid GAssetsEsghatID, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The last RIGHT OUTER JOIN keeps every AssetsEsghatDetail row of the given
            // GAssetsEsghatID, even when its GChattelsID has no ChattelsInfo row. For such a row
            // every CHI, CHK and Kl column comes back NULL, so the converter skips the Guid fields
            // and leaves the names as "". GstID is selected but not read by the converter.
            cmd.CommandText =
@"SELECT AED.GAssetsEsghatDetailID, AED.GAssetsEsghatID, AED.GChattelsID, CHI.ChattelsName, CHI.PlaqueNo, CHK.ChattelsKindName, Kl.KalaName, 
    AED.AssetsEsghatDetailID, CHI.ChattelsNo, CHI.GChattelsKindID, CHI.GstID, CHI.GBranchID, CHI.GcbID, CHI.GDivisionID
FROM dbo.tblKala AS Kl RIGHT OUTER JOIN
    dbo.ChattelsInfo AS CHI ON Kl.GKalaID = CHI.GKalaID LEFT OUTER JOIN
    dbo.ChattelsKind AS CHK ON CHI.GChattelsKindID = CHK.GChattelsKindID RIGHT OUTER JOIN
    dbo.AssetsEsghatDetail AS AED ON CHI.GChattelsID = AED.GChattelsID
WHERE AED.GAssetsEsghatID = @GAssetsEsghatID";
                    

            cmd.Parameters.AddWithValue("@GAssetsEsghatID", GAssetsEsghatID);

            List<AssetsEsghatDetailModel> assetsEsghatDetailModelCollection;
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();

                // An ID with no detail rows yields an empty list, not null.
                assetsEsghatDetailModelCollection = new List<AssetsEsghatDetailModel>();
                while (iDataReader.Read()) assetsEsghatDetailModelCollection.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return assetsEsghatDetailModelCollection;
        }

        /// <summary>
        /// Deletes the Assets_Esghat_Detail records of an Assets_Esghat
        /// </summary>
        /// <param name="GassetsEsghatID">Unique identifier for Assets_Esghat record in Database</param>
        public static void DeleteByAssetsEsghatID(Guid GassetsEsghatID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Removes all links of the given GAssetsEsghatID in one statement. An ID with no rows
            // simply affects nothing.
            cmd.CommandText =
@"DELETE FROM [AssetsEsghatDetail] WHERE [GAssetsEsghatID] = @GAssetsEsghatID";

            cmd.Parameters.AddWithValue("@GAssetsEsghatID", GassetsEsghatID);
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
