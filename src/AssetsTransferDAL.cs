/*
 * Stores AssetsTransfer records through stored procedures. Each record has numbers, a date and a
 * letter date, source and target GcbID and GstID values, a status code and two sub-detail IDs.
 * ConvertDataRowToObject maps a reader row, which includes joined names, to an AssetsTransferModel
 * for Select and SelectAll. Insert and Update send the same set of values, with Update adding the
 * key. UpdateStatus uses inline SQL to set the status and, in the same batch, copy the transfer's
 * target GTocbID and GTostID onto every ChattelsInfo row listed in AssetsTransferDetail for that
 * transfer. Every method passes the command's connection and the transaction to CloseConnection in
 * a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Data access logic for Assets_Transfer
    /// </summary>
    public sealed class AssetsTransferDAL
    {
        /// <summary>
        /// Maps the reader's current row to a model. The procedures behind Select and SelectAll
        /// must both return every column read here.
        /// </summary>
        private static AssetsTransferModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsTransferModel assetsTransferModel = new AssetsTransferModel();

            // AssetsTransferID and GAssetsTransferID are parsed without a DBNull check, so they
            // must never be NULL in the result.
            assetsTransferModel.AssetsTransferID = int.Parse(iDataReader["AssetsTransferID"].ToString());
            assetsTransferModel.GAssetsTransferID = new Guid(iDataReader["GAssetsTransferID"].ToString());
            assetsTransferModel.AssetsTransferNo = iDataReader["AssetsTransferNo"].ToString();
            assetsTransferModel.AssetsTransferLetterNo = iDataReader["AssetsTransferLetterNo"].ToString();
            // The dates are converted to text and parsed back with the current culture, and there
            // is no DBNull check. A NULL date becomes "" and DateTime.Parse throws
            // FormatException.
            assetsTransferModel.Date = DateTime.Parse(iDataReader["Date"].ToString());
            assetsTransferModel.DateLetter = DateTime.Parse(iDataReader["DateLetter"].ToString());
            // The source and target GcbID are optional. On NULL they keep the model's default
            // value, while cbName and TocbName below become "".
            if (iDataReader["GcbID"] != DBNull.Value) assetsTransferModel.GcbID = new Guid(iDataReader["GcbID"].ToString());
            if (iDataReader["GTocbID"] != DBNull.Value) assetsTransferModel.GTocbID = new Guid(iDataReader["GTocbID"].ToString());
            assetsTransferModel.cbName = iDataReader["cbName"].ToString();
            assetsTransferModel.TocbName = iDataReader["TocbName"].ToString();
            // TransferStatusCode must fit in a byte (0 to 255). A larger stored value makes
            // byte.Parse throw OverflowException.
            if (iDataReader["TransferStatusCode"] != DBNull.Value) assetsTransferModel.TransferStatusCode = byte.Parse(iDataReader["TransferStatusCode"].ToString());
            // GstID is tested through its string form, and DBNull gives "". A NULL GstID therefore
            // becomes Guid.Empty with stName set to "", and stName is read only when GstID is
            // present.
            if (iDataReader["GstID"].ToString() == string.Empty)
            {
                assetsTransferModel.GstID = new Guid();
                assetsTransferModel.stName = "";
            }
            else
            {
                assetsTransferModel.GstID = new Guid(iDataReader["GstID"].ToString());
                assetsTransferModel.stName = iDataReader["stName"].ToString();
            }
            // Same rule for the target station: a NULL GTostID gives Guid.Empty and an empty
            // TostName, and TostName is read only when GTostID is set.
            if (iDataReader["GTostID"].ToString() == string.Empty)
            {
                assetsTransferModel.GTostID = new Guid();
                assetsTransferModel.TostName = "";
            }
            else
            {
                assetsTransferModel.GTostID = new Guid(iDataReader["GTostID"].ToString());
                assetsTransferModel.TostName = iDataReader["TostName"].ToString();
            }
            // Each sub-detail ID is set only when non-null, but its code and name are always read,
            // so a NULL code or name turns into "".
            if (iDataReader["GSubDetailID5"] != DBNull.Value) assetsTransferModel.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            assetsTransferModel.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            assetsTransferModel.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value) assetsTransferModel.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            assetsTransferModel.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            assetsTransferModel.SubDetailName6 = iDataReader["SubDetailName6"].ToString();    
            return assetsTransferModel;
        }

        /// <summary>
        /// Inserts a Assets_Transfer record
        /// </summary>
        public static Guid Insert(
            string assetsTransferNo,
            string assetsTransferLetterNo,
            DateTime date,
            DateTime dateLetter,
            Guid GcbID,
            Guid GtocbID,
            Guid GstID,
            Guid GtostID,
            byte transferStatusCode,
            Guid GSubDetailID5,
            Guid GSubDetailID6,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsTransferInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@AssetsTransferNo", assetsTransferNo);
            cmd.Parameters.AddWithValue("@AssetsTransferLetterNo", assetsTransferLetterNo);
            cmd.Parameters.AddWithValue("@Date", date);
            cmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            cmd.Parameters.AddWithValue("@GcbID", GcbID);
            cmd.Parameters.AddWithValue("@GTocbID", GtocbID);
            cmd.Parameters.AddWithValue("@TransferStatusCode", transferStatusCode);
            // new Guid() is itself Guid.Empty, so an empty GstID is sent as the all-zero Guid, not
            // as DBNull.
            if (GstID == Guid.Empty) cmd.Parameters.AddWithValue("@GstID", new Guid());
            else cmd.Parameters.AddWithValue("@GstID", GstID);
            if (GtostID == Guid.Empty) cmd.Parameters.AddWithValue("@GTostID", new Guid());
            else cmd.Parameters.AddWithValue("@GTostID", GtostID);
            // Unlike GstID and GTostID, the sub-detail IDs are sent exactly as given, with no
            // empty check.
            cmd.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);            
            Guid result;
            try
            {
                // The procedure must return the new key as the first column of its first row. It
                // is parsed through its string form, and a missing row would make ToString throw.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Selects a single record from the Assets_Transfer table.  
        /// </summary>
        /// <param name="GassetsTransferID">Unique identifier for Assets_Transfer record in Database</param>
        /// <returns>Single AssetsTransferModel, or null if none is found</returns>
        public static AssetsTransferModel Select(Guid GassetsTransferID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The reader is closed before CloseConnection, so a caller's connection and
            // transaction stay usable.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // Looks up one transfer by key through the procedure. The model stays null when no row
            // comes back.
            cmd.CommandText = "usp_AssetsTransferSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsTransferID", GassetsTransferID);

            AssetsTransferModel assetsTransferModel;
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // Reset inside the try so the variable is definitely assigned before the return
                // when no row is read.
                assetsTransferModel = null;
                //if any records found set data to model object
                if (iDataReader.Read()) assetsTransferModel = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return assetsTransferModel;
        }


        /// <summary>
        /// Returns all records in the Assets_Transfer table
        /// </summary>
        /// <returns>A list containing all records in the Assets_Transfer table</returns>
        public static List<AssetsTransferModel> SelectAll(
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Loads every transfer the procedure returns. When there are none, the result is an
            // empty list.
            cmd.CommandText = "usp_AssetsTransferSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<AssetsTransferModel> assetsTransferModelCollection;
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();

                assetsTransferModelCollection = new List<AssetsTransferModel>();
                while (iDataReader.Read()) assetsTransferModelCollection.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return assetsTransferModelCollection;
        }

        /// <summary>
        /// Updates a Assets_Transfer record
        /// </summary>
        /// <param name="GassetsTransferID">Unique identifier for Assets_Transfer record in Database</param>
        public static void Update(
            Guid GassetsTransferID,
            string assetsTransferNo,
            string assetsTransferLetterNo,
            DateTime date,
            DateTime dateLetter,
            Guid GcbID,
            Guid GtocbID,
            Guid GstID,
            Guid GtostID,
            byte transferStatusCode,
            Guid GSubDetailID5,
            Guid GSubDetailID6,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Every field except the key is replaced by the values passed in. Callers must pass
            // current values for fields they do not mean to change.
            cmd.CommandText = "usp_AssetsTransferUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsTransferID", GassetsTransferID);
            cmd.Parameters.AddWithValue("@AssetsTransferNo", assetsTransferNo);
            cmd.Parameters.AddWithValue("@AssetsTransferLetterNo", assetsTransferLetterNo);
            cmd.Parameters.AddWithValue("@Date", date);
            cmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            cmd.Parameters.AddWithValue("@GcbID", GcbID);
            cmd.Parameters.AddWithValue("@GTocbID", GtocbID);
            cmd.Parameters.AddWithValue("@TransferStatusCode", transferStatusCode);
            // Empty station IDs are sent as the all-zero Guid, the same way Insert sends them.
            if (GstID == Guid.Empty) cmd.Parameters.AddWithValue("@GstID", new Guid());
            else cmd.Parameters.AddWithValue("@GstID", GstID);
            if (GtostID == Guid.Empty) cmd.Parameters.AddWithValue("@GTostID", new Guid());
            else cmd.Parameters.AddWithValue("@GTostID", GtostID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);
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
        /// Deletes a Assets_Transfer record
        /// </summary>
        /// <param name="GAssetsTransferID">Unique identifier for Assets_Transfer record in Database</param>
        public static void Delete(Guid GAssetsTransferID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Deletes only the transfer row with this key. Whether its AssetsTransferDetail rows
            // are affected depends on the procedure and the schema.
            cmd.CommandText = "usp_AssetsTransferDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsTransferID", GAssetsTransferID);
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
        /// Of CurrentAssetsTransfer only GAssetsTransferID is read. The new status is sent
        /// separately, and the chattel update takes GTocbID and GTostID from the stored
        /// AssetsTransfer row, not from the model.
        /// </summary>
        public static void UpdateStatus(AssetsTransferModel CurrentAssetsTransfer, byte transferStatusCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The first statement sets the status. The second joins AssetsTransferDetail to
            // AssetsTransfer and ChattelsInfo and moves each listed chattel to the transfer's
            // target GTocbID and GTostID. For example, a transfer with three detail rows updates
            // those three ChattelsInfo rows. This happens for any status code passed, and a
            // transfer with no detail rows changes only its status.
            string sql = @"Update AssetsTransfer Set TransferStatusCode = @TransferStatusCode Where GAssetsTransferID = @GAssetsTransferID ;
Update dbo.ChattelsInfo Set 
    GcbID = dbo.AssetsTransfer.GTocbID, GstID = dbo.AssetsTransfer.GTostID 
FROM dbo.AssetsTransferDetail INNER JOIN
    dbo.AssetsTransfer ON dbo.AssetsTransferDetail.GAssetsTransferID = dbo.AssetsTransfer.GAssetsTransferID INNER JOIN
    dbo.ChattelsInfo ON dbo.AssetsTransferDetail.GChattelsID = dbo.ChattelsInfo.GChattelsID
Where dbo.AssetsTransfer.GAssetsTransferID = @GAssetsTransferID";

            // No transaction is opened in this method. The two statements run in one batch on
            // whatever connection and transaction ConfigureCommand provides.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = sql;
            // Both statements share the @GAssetsTransferID parameter, so one value selects the
            // same transfer in each.
            cmd.Parameters.AddWithValue("@GAssetsTransferID", CurrentAssetsTransfer.GAssetsTransferID);
            cmd.Parameters.AddWithValue("@TransferStatusCode", transferStatusCode);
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
