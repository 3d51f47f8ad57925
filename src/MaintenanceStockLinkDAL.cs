/*
 * Reads and writes rows of the [ast].[MaintenanceStockLink] table, converting them to and from
 * MaintenanceStockLinkModel objects. Each row holds a repair order Guid, item, attempt, receipt,
 * order and transfer Guids, an operation type code, and user and date stamps. Every public method
 * gets a command from DorsanexConnectionManager.ConfigureCommand using the caller's optional
 * connection and transaction, and binds values with MaintenanceDalCommon.AddParameter. It then
 * runs the command and calls CloseConnection in a finally block, so that step runs whether the
 * command succeeds or throws. Reads go through ConvertDataRowToObject, and Update binds its values
 * through AddUpdateParameters.
 */
using DORSANEX.AssetsModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// All members are static and the class keeps no fields, so calls share no state beyond the
    /// connection and transaction they are given.
    /// </summary>
    public sealed class MaintenanceStockLinkDAL
    {
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. Columns are fetched by name, so a SELECT in this class may list them
        /// in any order but must include all nineteen names read here. CreatedDate, LastUpdatedDate
        /// and OkDate are read as strings, matching the 10-character string parameters used to
        /// write them.
        /// </summary>
        private static MaintenanceStockLinkModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MaintenanceStockLinkModel model = new MaintenanceStockLinkModel();
            model.MaintenanceStockLinkID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceStockLinkID");
            model.GMaintenanceStockLinkID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceStockLinkID");
            model.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            model.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderID");
            model.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID");
            model.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairAttemptID");
            model.StockOperationTypeCode = MaintenanceDalCommon.GetByte(iDataReader, "StockOperationTypeCode");
            model.GReceiptStockID = MaintenanceDalCommon.GetGuid(iDataReader, "GReceiptStockID");
            model.GReceiptStockItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GReceiptStockItemID");
            model.GOrderStockID = MaintenanceDalCommon.GetGuid(iDataReader, "GOrderStockID");
            model.GOrderStockItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GOrderStockItemID");
            model.GTransferID = MaintenanceDalCommon.GetGuid(iDataReader, "GTransferID");
            model.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
            model.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
            model.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
            model.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
            model.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
            model.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
            model.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");
            return model;
        }

        /// <summary>
        /// Binds the fifteen values that Update's SQL references: the key for its WHERE clause plus
        /// the fourteen columns in its SET list. GCompanyID, GCreatedBy and CreatedDate are not
        /// bound, so an update never changes the owning company or the creation stamp. Each name
        /// must match a placeholder in Update's CommandText exactly.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceStockLinkModel model)
        {
            // The last argument is false for the key, repair order and operation code and true for
            // every other value, the same split Insert uses.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceStockLinkID", model.GMaintenanceStockLinkID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", model.GMaintenanceRepairOrderID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@StockOperationTypeCode", model.StockOperationTypeCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GReceiptStockID", model.GReceiptStockID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GReceiptStockItemID", model.GReceiptStockItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOrderStockID", model.GOrderStockID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOrderStockItemID", model.GOrderStockItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GTransferID", model.GTransferID, true);
            // Description is bound with size 1000 and each date string with size 10, as in Insert.
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Adds one row and returns its GMaintenanceStockLinkID. Neither key column is in the
        /// INSERT column list, so the database sets both, and the Guid comes back through OUTPUT
        /// INSERTED. Any GMaintenanceStockLinkID already on the model is ignored, so the caller
        /// must copy the returned value onto the model before passing it to Update or Delete.
        /// </summary>
        public static Guid Insert(MaintenanceStockLinkModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "INSERT INTO [ast].[MaintenanceStockLink] ([GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StockOperationTypeCode], [GReceiptStockID], [GReceiptStockItemID], [GOrderStockID], [GOrderStockItemID], [GTransferID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])\nOUTPUT INSERTED.[GMaintenanceStockLinkID]\nVALUES (@GCompanyID, @GMaintenanceRepairOrderID, @GMaintenanceRepairOrderItemID, @GMaintenanceRepairAttemptID, @StockOperationTypeCode, @GReceiptStockID, @GReceiptStockItemID, @GOrderStockID, @GOrderStockItemID, @GTransferID, @Description, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = CommandType.Text;
            // Seventeen parameters, one for each column in the INSERT list; unlike Update, this
            // also writes GCompanyID, GCreatedBy and CreatedDate.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", model.GMaintenanceRepairOrderID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@StockOperationTypeCode", model.StockOperationTypeCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GReceiptStockID", model.GReceiptStockID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GReceiptStockItemID", model.GReceiptStockItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOrderStockID", model.GOrderStockID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOrderStockItemID", model.GOrderStockItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GTransferID", model.GTransferID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
            Guid gId;
            try
            {
                // ExecuteScalar returns the first column of the first result row, which here is
                // the OUTPUT value; it is turned into text and parsed back with the Guid
                // constructor.
                gId = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Gets the command's connection and the caller's transaction, which may be null,
                // and runs after both success and failure.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return gId;
        }

        /// <summary>
        /// Returns the row whose GMaintenanceStockLinkID matches, or null when no row does. Unlike
        /// the list queries, it filters by the key alone, with no company condition.
        /// </summary>
        public static MaintenanceStockLinkModel Select(Guid GMaintenanceStockLinkID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceStockLinkModel model = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "SELECT [MaintenanceStockLinkID], [GMaintenanceStockLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StockOperationTypeCode], [GReceiptStockID], [GReceiptStockItemID], [GOrderStockID], [GOrderStockItemID], [GTransferID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceStockLink] WHERE [GMaintenanceStockLinkID] = @GMaintenanceStockLinkID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceStockLinkID", GMaintenanceStockLinkID, false);
            try
            {
                IDataReader r = cmd.ExecuteReader();
                // Read is called once: a match is converted, while an empty result leaves model
                // null.
                if (r.Read()) model = ConvertDataRowToObject(r);
                r.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Returns every row for one company, ordered ascending by the integer
        /// MaintenanceStockLinkID. A company with no rows yields an empty list, not null.
        /// </summary>
        public static List<MaintenanceStockLinkModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "SELECT [MaintenanceStockLinkID], [GMaintenanceStockLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StockOperationTypeCode], [GReceiptStockID], [GReceiptStockItemID], [GOrderStockID], [GOrderStockItemID], [GTransferID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceStockLink] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceStockLinkID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            List<MaintenanceStockLinkModel> items = new List<MaintenanceStockLinkModel>();
            try
            {
                // Each row is mapped and appended in query order, so the list keeps the ORDER BY
                // sequence.
                IDataReader r = cmd.ExecuteReader();
                while (r.Read()) items.Add(ConvertDataRowToObject(r));
                r.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return items;
        }

        /// <summary>
        /// Overwrites the fourteen SET columns of the row matching model.GMaintenanceStockLinkID,
        /// so the model should come from Select or carry the key that Insert returned. Every listed
        /// column is written from the model, not just the changed ones, so a model with blank
        /// fields blanks those columns. If no row has the key, zero rows are affected and the
        /// method returns normally.
        /// </summary>
        public static void Update(MaintenanceStockLinkModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "UPDATE [ast].[MaintenanceStockLink] SET [GMaintenanceRepairOrderID] = @GMaintenanceRepairOrderID, [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID, [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID, [StockOperationTypeCode] = @StockOperationTypeCode, [GReceiptStockID] = @GReceiptStockID, [GReceiptStockItemID] = @GReceiptStockItemID, [GOrderStockID] = @GOrderStockID, [GOrderStockItemID] = @GOrderStockItemID, [GTransferID] = @GTransferID, [Description] = @Description, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceStockLinkID] = @GMaintenanceStockLinkID";
            cmd.CommandType = CommandType.Text;
            AddUpdateParameters(cmd, model);
            try
            {
                // The affected-row count returned here is discarded.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes the row with the given key; a key with no row deletes nothing and returns
        /// normally.
        /// </summary>
        public static void Delete(Guid GMaintenanceStockLinkID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceStockLink] WHERE [GMaintenanceStockLinkID] = @GMaintenanceStockLinkID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceStockLinkID", GMaintenanceStockLinkID, false);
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
        /// Lists the rows of one repair order within one company, ordered by
        /// MaintenanceStockLinkID. Both conditions must hold, so a repair order Guid paired with
        /// another company's Guid returns an empty list.
        /// </summary>
        public static List<MaintenanceStockLinkModel> SelectByRepairOrder(Guid GCompanyID, Guid GMaintenanceRepairOrderID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The list is created before the query runs, so an empty result still returns an empty
            // list rather than null.
            List<MaintenanceStockLinkModel> items = new List<MaintenanceStockLinkModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "SELECT [MaintenanceStockLinkID], [GMaintenanceStockLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StockOperationTypeCode], [GReceiptStockID], [GReceiptStockItemID], [GOrderStockID], [GOrderStockItemID], [GTransferID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceStockLink] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderID] = @GMaintenanceRepairOrderID ORDER BY [MaintenanceStockLinkID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", GMaintenanceRepairOrderID, false);
            try
            {
                IDataReader r = cmd.ExecuteReader();
                while (r.Read()) items.Add(ConvertDataRowToObject(r));
                r.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return items;
        }

        /// <summary>
        /// Works like SelectByRepairOrder but filters on GMaintenanceRepairOrderItemID. A row whose
        /// item column is NULL never satisfies the equality test, so only links stored with an item
        /// Guid are found. Here the item Guid is bound with a false last argument, while Insert and
        /// Update bind it with true.
        /// </summary>
        public static List<MaintenanceStockLinkModel> SelectByRepairOrderItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceStockLinkModel> items = new List<MaintenanceStockLinkModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "SELECT [MaintenanceStockLinkID], [GMaintenanceStockLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StockOperationTypeCode], [GReceiptStockID], [GReceiptStockItemID], [GOrderStockID], [GOrderStockItemID], [GTransferID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceStockLink] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID ORDER BY [MaintenanceStockLinkID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", GMaintenanceRepairOrderItemID, false);
            try
            {
                IDataReader r = cmd.ExecuteReader();
                while (r.Read()) items.Add(ConvertDataRowToObject(r));
                r.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return items;
        }
    }
}
