/*
 * Maps rows of the ast.MaintenanceAssetPartInstallation table to and from
 * MaintenanceAssetPartInstallationModel objects. It inserts rows, reads one or many by guid key,
 * company, device, serial key or serial text, and updates or deletes by the guid key. Every public
 * method runs the same sequence: ConfigureCommand builds a command from the optional connection
 * and transaction, MaintenanceDalCommon helpers bind the parameters, and the command runs.
 * CloseConnection then gets the same transaction in a finally block, whether or not the command
 * threw. Every read passes its rows through ConvertDataRowToObject, and Update takes its values
 * from AddUpdateParameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>DAL برای جدول ast.MaintenanceAssetPartInstallation</summary>
    public sealed class MaintenanceAssetPartInstallationDAL
    {
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must have called Read and
        /// got true first. Columns are looked up by name, not position, so the SELECT lists may
        /// order columns freely, but every name read here must appear in each query that feeds this
        /// method.
        /// </summary>
        private static MaintenanceAssetPartInstallationModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MaintenanceAssetPartInstallationModel model = new MaintenanceAssetPartInstallationModel();

            // MaintenanceAssetPartInstallationID is read back here although Insert never writes
            // it; the database supplies it, and every list query sorts on it.
            model.MaintenanceAssetPartInstallationID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceAssetPartInstallationID");
            model.GMaintenanceAssetPartInstallationID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceAssetPartInstallationID");
            model.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");

            model.GChattelsID = MaintenanceDalCommon.GetGuid(iDataReader, "GChattelsID");
            model.GKalaID = MaintenanceDalCommon.GetGuid(iDataReader, "GKalaID");
            model.GKalaSerialID = MaintenanceDalCommon.GetGuid(iDataReader, "GKalaSerialID");
            // SerialNo is a plain text copy kept beside the GKalaSerialID key;
            // SelectHistoryBySerialNo filters on this column rather than the key.
            model.SerialNo = MaintenanceDalCommon.GetString(iDataReader, "SerialNo");

            // Dates travel as strings in both directions; on the write side each date is bound
            // with 10 as its size argument.
            model.InstallDate = MaintenanceDalCommon.GetString(iDataReader, "InstallDate");
            model.InstallAssetCounter = MaintenanceDalCommon.GetDecimal(iDataReader, "InstallAssetCounter");
            model.RemoveDate = MaintenanceDalCommon.GetString(iDataReader, "RemoveDate");
            model.RemoveAssetCounter = MaintenanceDalCommon.GetDecimal(iDataReader, "RemoveAssetCounter");

            model.GInstallOrderStockID = MaintenanceDalCommon.GetGuid(iDataReader, "GInstallOrderStockID");
            model.GInstallOrderStockItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GInstallOrderStockItemID");

            model.GRemoveReceiptStockID = MaintenanceDalCommon.GetGuid(iDataReader, "GRemoveReceiptStockID");
            model.GRemoveReceiptStockItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GRemoveReceiptStockItemID");

            model.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID");
            // IsCurrent is the flag SelectCurrentByChattels and SelectCurrentBySerial filter on
            // with IsCurrent = 1.
            model.IsCurrent = MaintenanceDalCommon.GetBoolean(iDataReader, "IsCurrent");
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
        /// Binds every parameter the UPDATE statement in Update references. It mirrors the Insert
        /// bindings without GCompanyID, GCreatedBy and CreatedDate, which Update never changes, and
        /// adds the row key for the WHERE clause. A new column needs a line here, in Insert, in the
        /// UPDATE text and in ConvertDataRowToObject.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceAssetPartInstallationModel model)
        {
            // The key feeds only the WHERE clause and is not in the SET list, so an update can
            // never move a row to another key.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAssetPartInstallationID", model.GMaintenanceAssetPartInstallationID, false);

            MaintenanceDalCommon.AddParameter(cmd, "@GChattelsID", model.GChattelsID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GKalaID", model.GKalaID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GKalaSerialID", model.GKalaSerialID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@SerialNo", model.SerialNo, 100, true);

            MaintenanceDalCommon.AddParameter(cmd, "@InstallDate", model.InstallDate, 10, false);
            // Precision 18 and scale 2 leave room for 16 digits before the decimal point and 2
            // after, for example a counter reading of 1234567.25.
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@InstallAssetCounter", model.InstallAssetCounter, 18, 2, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RemoveDate", model.RemoveDate, 10, true);
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@RemoveAssetCounter", model.RemoveAssetCounter, 18, 2, true);

            MaintenanceDalCommon.AddParameter(cmd, "@GInstallOrderStockID", model.GInstallOrderStockID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GInstallOrderStockItemID", model.GInstallOrderStockItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GRemoveReceiptStockID", model.GRemoveReceiptStockID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GRemoveReceiptStockItemID", model.GRemoveReceiptStockItemID, true);

            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@IsCurrent", model.IsCurrent, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);

            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Writes a new row and returns the guid key the row received. The model's own
        /// GMaintenanceAssetPartInstallationID and MaintenanceAssetPartInstallationID are not sent,
        /// so whatever they hold is ignored.
        /// </summary>
        public static Guid Insert(MaintenanceAssetPartInstallationModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The optional connection and transaction go to ConfigureCommand, and the Connection
            // of the command it returns is the one handed to CloseConnection in the finally block.
            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // OUTPUT INSERTED returns the new row's guid key as a one-row, one-column result,
            // which is what ExecuteScalar below reads.
            cmdToExecute.CommandText =
                "INSERT INTO [ast].[MaintenanceAssetPartInstallation] " +
                "([GCompanyID], [GChattelsID], [GKalaID], [GKalaSerialID], [SerialNo], [InstallDate], [InstallAssetCounter], [RemoveDate], [RemoveAssetCounter], " +
                "[GInstallOrderStockID], [GInstallOrderStockItemID], [GRemoveReceiptStockID], [GRemoveReceiptStockItemID], [GMaintenanceRepairOrderItemID], " +
                "[IsCurrent], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])\n" +
                "OUTPUT INSERTED.[GMaintenanceAssetPartInstallationID]\n" +
                "VALUES (@GCompanyID, @GChattelsID, @GKalaID, @GKalaSerialID, @SerialNo, @InstallDate, @InstallAssetCounter, @RemoveDate, @RemoveAssetCounter, " +
                "@GInstallOrderStockID, @GInstallOrderStockItemID, @GRemoveReceiptStockID, @GRemoveReceiptStockItemID, @GMaintenanceRepairOrderItemID, " +
                "@IsCurrent, @Description, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmdToExecute.CommandType = CommandType.Text;

            // Each value is bound under the name the VALUES list uses. The size and flag arguments
            // match those in AddUpdateParameters, so a change to one column's size or flag belongs
            // in both places.
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GCompanyID", model.GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GChattelsID", model.GChattelsID, false);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GKalaID", model.GKalaID, false);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GKalaSerialID", model.GKalaSerialID, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@SerialNo", model.SerialNo, 100, true);

            MaintenanceDalCommon.AddParameter(cmdToExecute, "@InstallDate", model.InstallDate, 10, false);
            MaintenanceDalCommon.AddDecimalParameter(cmdToExecute, "@InstallAssetCounter", model.InstallAssetCounter, 18, 2, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@RemoveDate", model.RemoveDate, 10, true);
            MaintenanceDalCommon.AddDecimalParameter(cmdToExecute, "@RemoveAssetCounter", model.RemoveAssetCounter, 18, 2, true);

            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GInstallOrderStockID", model.GInstallOrderStockID, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GInstallOrderStockItemID", model.GInstallOrderStockItemID, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GRemoveReceiptStockID", model.GRemoveReceiptStockID, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GRemoveReceiptStockItemID", model.GRemoveReceiptStockItemID, true);

            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@IsCurrent", model.IsCurrent, false);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@Description", model.Description, 1000, true);

            // GCreatedBy and CreatedDate are bound only here, because Update leaves those columns
            // as first written.
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@OkDate", model.OkDate, 10, true);

            Guid result;
            try
            {
                // ExecuteScalar yields the first column of the first result row, which is the
                // OUTPUT guid; it is turned to text and parsed back into a Guid.
                result = new Guid(cmdToExecute.ExecuteScalar().ToString());
            }
            finally
            {
                // Runs even when the insert throws; the exception still propagates once
                // CloseConnection has received the command's connection and the caller's
                // transaction.
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns the row with the given guid key, or null when no row matches.
        /// </summary>
        public static MaintenanceAssetPartInstallationModel Select(Guid GMaintenanceAssetPartInstallationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceAssetPartInstallationModel model = null;
            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmdToExecute.CommandText = "SELECT [MaintenanceAssetPartInstallationID], [GMaintenanceAssetPartInstallationID], [GCompanyID], [GChattelsID], [GKalaID], [GKalaSerialID], [SerialNo], [InstallDate], [InstallAssetCounter], [RemoveDate], [RemoveAssetCounter], [GInstallOrderStockID], [GInstallOrderStockItemID], [GRemoveReceiptStockID], [GRemoveReceiptStockItemID], [GMaintenanceRepairOrderItemID], [IsCurrent], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetPartInstallation] WHERE [GMaintenanceAssetPartInstallationID] = @GMaintenanceAssetPartInstallationID";
            cmdToExecute.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GMaintenanceAssetPartInstallationID", GMaintenanceAssetPartInstallationID, false);

            try
            {
                IDataReader reader = cmdToExecute.ExecuteReader();
                // Only the first row is mapped; if several rows shared the key, the rest would be
                // ignored.
                if (reader.Read()) model = ConvertDataRowToObject(reader);

                reader.Close();
            }
            finally
            {
                // Runs after the reader has been closed on success, and also when reading throws.
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Lists every row of one company in ascending MaintenanceAssetPartInstallationID order.
        /// </summary>
        public static List<MaintenanceAssetPartInstallationModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmdToExecute.CommandText = "SELECT [MaintenanceAssetPartInstallationID], [GMaintenanceAssetPartInstallationID], [GCompanyID], [GChattelsID], [GKalaID], [GKalaSerialID], [SerialNo], [InstallDate], [InstallAssetCounter], [RemoveDate], [RemoveAssetCounter], [GInstallOrderStockID], [GInstallOrderStockItemID], [GRemoveReceiptStockID], [GRemoveReceiptStockItemID], [GMaintenanceRepairOrderItemID], [IsCurrent], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetPartInstallation] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceAssetPartInstallationID]";
            cmdToExecute.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GCompanyID", GCompanyID, false);

            // Created before the try, so the method returns an empty list rather than null when
            // the reader yields no rows.
            List<MaintenanceAssetPartInstallationModel> result = new List<MaintenanceAssetPartInstallationModel>();
            try
            {
                IDataReader reader = cmdToExecute.ExecuteReader();
                while (reader.Read()) result.Add(ConvertDataRowToObject(reader));

                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Overwrites the editable columns of the row whose guid key matches
        /// model.GMaintenanceAssetPartInstallationID; GCompanyID, GCreatedBy and CreatedDate keep
        /// their stored values.
        /// </summary>
        public static void Update(MaintenanceAssetPartInstallationModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmdToExecute.CommandText =
                "UPDATE [ast].[MaintenanceAssetPartInstallation] SET " +
                "[GChattelsID]=@GChattelsID, [GKalaID]=@GKalaID, [GKalaSerialID]=@GKalaSerialID, [SerialNo]=@SerialNo, " +
                "[InstallDate]=@InstallDate, [InstallAssetCounter]=@InstallAssetCounter, [RemoveDate]=@RemoveDate, [RemoveAssetCounter]=@RemoveAssetCounter, " +
                "[GInstallOrderStockID]=@GInstallOrderStockID, [GInstallOrderStockItemID]=@GInstallOrderStockItemID, [GRemoveReceiptStockID]=@GRemoveReceiptStockID, [GRemoveReceiptStockItemID]=@GRemoveReceiptStockItemID, " +
                "[GMaintenanceRepairOrderItemID]=@GMaintenanceRepairOrderItemID, [IsCurrent]=@IsCurrent, [Description]=@Description, " +
                "[GLastUpdatedBy]=@GLastUpdatedBy, [LastUpdatedDate]=@LastUpdatedDate, [GOkBy]=@GOkBy, [OkDate]=@OkDate " +
                "WHERE [GMaintenanceAssetPartInstallationID]=@GMaintenanceAssetPartInstallationID";
            cmdToExecute.CommandType = CommandType.Text;
            // Supplies every @ name that the SET and WHERE clauses above use; a name missing from
            // AddUpdateParameters would make the statement fail when it runs.
            AddUpdateParameters(cmdToExecute, model);
            try
            {
                // The affected-row count is discarded, so a key that matches no row changes
                // nothing and raises no error.
                cmdToExecute.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes the row with the given guid key; as with Update, a key with no row deletes
        /// nothing and returns normally.
        /// </summary>
        public static void Delete(Guid GMaintenanceAssetPartInstallationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmdToExecute.CommandText = "DELETE FROM [ast].[MaintenanceAssetPartInstallation] WHERE [GMaintenanceAssetPartInstallationID] = @GMaintenanceAssetPartInstallationID";
            cmdToExecute.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GMaintenanceAssetPartInstallationID", GMaintenanceAssetPartInstallationID, false);
            try
            {
                cmdToExecute.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
        }

        /// <summary>لیست جاری‌های یک دستگاه</summary>
        public static List<MaintenanceAssetPartInstallationModel> SelectCurrentByChattels(Guid GCompanyID, Guid GChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Returns one device's rows within one company whose IsCurrent flag is 1, lowest
            // MaintenanceAssetPartInstallationID first, or an empty list when there are none.
            List<MaintenanceAssetPartInstallationModel> result = new List<MaintenanceAssetPartInstallationModel>();

            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The company filter comes first, so the same device guid under another company yields
            // nothing.
            cmdToExecute.CommandText = 
                "SELECT [MaintenanceAssetPartInstallationID], [GMaintenanceAssetPartInstallationID], [GCompanyID], [GChattelsID], [GKalaID], [GKalaSerialID], [SerialNo], [InstallDate], [InstallAssetCounter], [RemoveDate], [RemoveAssetCounter], [GInstallOrderStockID], [GInstallOrderStockItemID], [GRemoveReceiptStockID], [GRemoveReceiptStockItemID], [GMaintenanceRepairOrderItemID], [IsCurrent], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetPartInstallation] WHERE [GCompanyID] = @GCompanyID AND [GChattelsID] = @GChattelsID AND [IsCurrent] = 1 ORDER BY [MaintenanceAssetPartInstallationID]";
            cmdToExecute.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GChattelsID", GChattelsID, false);

            try
            {
                IDataReader reader = cmdToExecute.ExecuteReader();
                while (reader.Read()) result.Add(ConvertDataRowToObject(reader));

                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>تاریخچه نصب/حذف یک سریال</summary>
        public static List<MaintenanceAssetPartInstallationModel> SelectHistoryBySerial(Guid GCompanyID, Guid GKalaSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Rows come highest MaintenanceAssetPartInstallationID first and include every
            // IsCurrent value, giving the full install and removal record for the serial key.
            List<MaintenanceAssetPartInstallationModel> result = new List<MaintenanceAssetPartInstallationModel>();

            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Filters by company as well as serial key, so the same serial guid recorded under
            // another company is left out.
            cmdToExecute.CommandText =
                "SELECT [MaintenanceAssetPartInstallationID], [GMaintenanceAssetPartInstallationID], [GCompanyID], [GChattelsID], [GKalaID], [GKalaSerialID], [SerialNo], [InstallDate], [InstallAssetCounter], [RemoveDate], [RemoveAssetCounter], [GInstallOrderStockID], [GInstallOrderStockItemID], [GRemoveReceiptStockID], [GRemoveReceiptStockItemID], [GMaintenanceRepairOrderItemID], [IsCurrent], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetPartInstallation] WHERE [GCompanyID] = @GCompanyID AND [GKalaSerialID] = @GKalaSerialID ORDER BY [MaintenanceAssetPartInstallationID] DESC";
            cmdToExecute.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GKalaSerialID", GKalaSerialID, false);

            try
            {
                IDataReader reader = cmdToExecute.ExecuteReader();
                while (reader.Read()) result.Add(ConvertDataRowToObject(reader));

                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>تاریخچه نصب بر اساس SerialNo</summary>
        public static List<MaintenanceAssetPartInstallationModel> SelectHistoryBySerialNo(Guid GCompanyID, string SerialNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Gives the same history as SelectHistoryBySerial, matched by equality on the SerialNo
            // text column instead of the GKalaSerialID key.
            List<MaintenanceAssetPartInstallationModel> result = new List<MaintenanceAssetPartInstallationModel>();

            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmdToExecute.CommandText =
                "SELECT [MaintenanceAssetPartInstallationID], [GMaintenanceAssetPartInstallationID], [GCompanyID], [GChattelsID], [GKalaID], [GKalaSerialID], [SerialNo], [InstallDate], [InstallAssetCounter], [RemoveDate], [RemoveAssetCounter], [GInstallOrderStockID], [GInstallOrderStockItemID], [GRemoveReceiptStockID], [GRemoveReceiptStockItemID], [GMaintenanceRepairOrderItemID], [IsCurrent], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceAssetPartInstallation] WHERE [GCompanyID] = @GCompanyID AND [SerialNo] = @SerialNo ORDER BY [MaintenanceAssetPartInstallationID] DESC";
            cmdToExecute.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GCompanyID", GCompanyID, false);
            // The text is bound with size 100, the same size used when SerialNo is written in
            // Insert and AddUpdateParameters.
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@SerialNo", SerialNo, 100, false);

            try
            {
                IDataReader reader = cmdToExecute.ExecuteReader();
                while (reader.Read()) result.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>رکورد جاری یک سریال (اگر موجود باشد)</summary>
        public static MaintenanceAssetPartInstallationModel SelectCurrentBySerial(Guid GCompanyID, Guid GKalaSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Stays null when the serial has no row with IsCurrent = 1.
            MaintenanceAssetPartInstallationModel model = null;
            SqlCommand cmdToExecute = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // TOP 1 with a descending ID means that if several rows for the serial are flagged
            // current, the one with the highest MaintenanceAssetPartInstallationID is returned.
            cmdToExecute.CommandText =
                "SELECT TOP 1 [MaintenanceAssetPartInstallationID], [GMaintenanceAssetPartInstallationID], [GCompanyID], [GChattelsID], [GKalaID], [GKalaSerialID], [SerialNo], [InstallDate], [InstallAssetCounter], [RemoveDate], [RemoveAssetCounter], [GInstallOrderStockID], [GInstallOrderStockItemID], [GRemoveReceiptStockID], [GRemoveReceiptStockItemID], [GMaintenanceRepairOrderItemID], [IsCurrent], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate]\n" +
                "FROM [ast].[MaintenanceAssetPartInstallation]\n" +
                "WHERE [GCompanyID]=@GCompanyID AND [GKalaSerialID]=@GKalaSerialID AND [IsCurrent]=1\n" +
                "ORDER BY [MaintenanceAssetPartInstallationID] DESC";
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmdToExecute, "@GKalaSerialID", GKalaSerialID, false);

            try
            {
                IDataReader reader = cmdToExecute.ExecuteReader();
                // A single Read is enough because TOP 1 limits the result to at most one row.
                if (reader.Read()) model = ConvertDataRowToObject(reader);
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            }
            return model;
        }
    }
}
