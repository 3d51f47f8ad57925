/*
 * Reads and writes rows of the [ast].[MaintenanceRepairAttempt] table through SqlClient commands:
 * one insert, lookups by attempt guid, by company and by repair order item, an update, a delete,
 * and a next-attempt-number query. Each public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection and transaction passed
 * in, binds values through MaintenanceDalCommon helpers, runs it, and hands the connection to
 * CloseConnection in a finally block. All three row-returning queries map rows through
 * ConvertDataRowToObject, so they share the same 24-column shape. Update takes its parameters from
 * AddUpdateParameters, while Insert binds its own list.
 */
using DORSANEX.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Static data-access class with no instance state; every method builds a fresh command, so
    /// calls share nothing except the connection and transaction a caller passes in.
    /// </summary>
    public sealed class MaintenanceRepairAttemptDAL
    {
        /// <summary>
        /// Maps the reader's current row to a model by column name, so it must only be called after
        /// Read() has returned true, and the SELECT lists in this class must keep every column
        /// named here. Dates come back as strings and RepairLocationTypeCode as a byte, matching
        /// how they are bound on write.
        /// </summary>
        private static MaintenanceRepairAttemptModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            // Column order in the SELECT statements does not matter here, because every value is
            // fetched by its column name rather than by position.
            return new MaintenanceRepairAttemptModel
            {
                MaintenanceRepairAttemptID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceRepairAttemptID"),
                GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairAttemptID"),
                GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID"),
                GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID"),
                GMaintenanceWorkshopID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceWorkshopID"),
                AttemptNo = MaintenanceDalCommon.GetInt32(iDataReader, "AttemptNo"),
                StatusCode = MaintenanceDalCommon.GetInt32(iDataReader, "StatusCode"),
                RepairLocationTypeCode = MaintenanceDalCommon.GetByte(iDataReader, "RepairLocationTypeCode"),
                SendDate = MaintenanceDalCommon.GetString(iDataReader, "SendDate"),
                ExpectedReturnDate = MaintenanceDalCommon.GetString(iDataReader, "ExpectedReturnDate"),
                ReturnDate = MaintenanceDalCommon.GetString(iDataReader, "ReturnDate"),
                RepairRequest = MaintenanceDalCommon.GetString(iDataReader, "RepairRequest"),
                RepairDescription = MaintenanceDalCommon.GetString(iDataReader, "RepairDescription"),
                WorkshopResult = MaintenanceDalCommon.GetString(iDataReader, "WorkshopResult"),
                WarrantyDays = MaintenanceDalCommon.GetInt32(iDataReader, "WarrantyDays"),
                WarrantyUntil = MaintenanceDalCommon.GetString(iDataReader, "WarrantyUntil"),
                EstimatedCost = MaintenanceDalCommon.GetDecimal(iDataReader, "EstimatedCost"),
                ActualCost = MaintenanceDalCommon.GetDecimal(iDataReader, "ActualCost"),
                GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy"),
                CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate"),
                GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy"),
                LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate"),
                GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy"),
                OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate")
            };
        }

        /// <summary>
        /// Binds the Update statement's values. GCompanyID, GCreatedBy and CreatedDate are left
        /// out, so an update never changes the owning company or the creation stamp even if the
        /// model carries different values.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceRepairAttemptModel model)
        {
            // This guid is the row key used by the WHERE clause of Update, not a column being set.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceWorkshopID", model.GMaintenanceWorkshopID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@AttemptNo", model.AttemptNo);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusCode", model.StatusCode);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairLocationTypeCode", model.RepairLocationTypeCode);
            // Date values are bound as strings with a length of 10, the same as in Insert and as
            // read back by ConvertDataRowToObject.
            MaintenanceDalCommon.AddParameter(cmd, "@SendDate", model.SendDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@ExpectedReturnDate", model.ExpectedReturnDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@ReturnDate", model.ReturnDate, 10, true);
            // The text fields use lengths 2000, 4000 and 2000; the Insert method binds the same
            // lengths, so both paths should be changed together.
            MaintenanceDalCommon.AddParameter(cmd, "@RepairRequest", model.RepairRequest, 2000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairDescription", model.RepairDescription, 4000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopResult", model.WorkshopResult, 2000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@WarrantyDays", model.WarrantyDays, true);
            MaintenanceDalCommon.AddParameter(cmd, "@WarrantyUntil", model.WarrantyUntil, 10, true);
            // Both cost values go through the decimal helper with 18 and 0, matching the Insert
            // binding.
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@EstimatedCost", model.EstimatedCost, 18, 0, true);
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@ActualCost", model.ActualCost, 18, 0, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Insert a new record and return GMaintenanceRepairAttemptID.
        /// </summary>
        public static Guid Insert(MaintenanceRepairAttemptModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The optional connection and transaction are passed straight through, so a caller can
            // run this insert inside a wider transaction.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Neither MaintenanceRepairAttemptID nor GMaintenanceRepairAttemptID is in the column
            // list, so the database supplies both, and the OUTPUT clause returns the new guid as
            // the single scalar result.
            cmd.CommandText = @"INSERT INTO [ast].[MaintenanceRepairAttempt] ([GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceWorkshopID], [AttemptNo], [StatusCode], [RepairLocationTypeCode], [SendDate], [ExpectedReturnDate], [ReturnDate], [RepairRequest], [RepairDescription], [WorkshopResult], [WarrantyDays], [WarrantyUntil], [EstimatedCost], [ActualCost], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])
OUTPUT INSERTED.[GMaintenanceRepairAttemptID]
VALUES (@GCompanyID, @GMaintenanceRepairOrderItemID, @GMaintenanceWorkshopID, @AttemptNo, @StatusCode, @RepairLocationTypeCode, @SendDate, @ExpectedReturnDate, @ReturnDate, @RepairRequest, @RepairDescription, @WorkshopResult, @WarrantyDays, @WarrantyUntil, @EstimatedCost, @ActualCost, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = System.Data.CommandType.Text;
            // SqlClient matches parameters by name, so the order in which they are added need not
            // follow the VALUES list, but every name in the statement must be bound.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceWorkshopID", model.GMaintenanceWorkshopID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@AttemptNo", model.AttemptNo);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusCode", model.StatusCode);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairLocationTypeCode", model.RepairLocationTypeCode);
            MaintenanceDalCommon.AddParameter(cmd, "@SendDate", model.SendDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@ExpectedReturnDate", model.ExpectedReturnDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@ReturnDate", model.ReturnDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairRequest", model.RepairRequest, 2000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairDescription", model.RepairDescription, 4000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopResult", model.WorkshopResult, 2000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@WarrantyDays", model.WarrantyDays, true);
            MaintenanceDalCommon.AddParameter(cmd, "@WarrantyUntil", model.WarrantyUntil, 10, true);
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@EstimatedCost", model.EstimatedCost, 18, 0, true);
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@ActualCost", model.ActualCost, 18, 0, true);
            // Unlike Update, Insert does write the creator and creation date, which later updates
            // leave untouched.
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
            // The model is not changed; callers must take the returned guid if they need the new
            // row's key.
            Guid result;
            try
            {
                // ExecuteScalar returns the OUTPUT value as an object; it is turned into text and
                // parsed into a Guid. If no value came back, the ToString call on null would throw
                // before the finally runs.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Runs whether the insert succeeds or throws, and receives the transaction as well
                // as the connection.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Get data by repair attempt id.
        /// </summary>
        public static MaintenanceRepairAttemptModel Select(Guid GMaintenanceRepairAttemptID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Stays null when no row matches, which is how callers learn that the guid is unknown.
            MaintenanceRepairAttemptModel obj = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // The filter is on the guid alone, with no company condition.
            cmd.CommandText = @"SELECT [MaintenanceRepairAttemptID], [GMaintenanceRepairAttemptID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceWorkshopID], [AttemptNo], [StatusCode], [RepairLocationTypeCode], [SendDate], [ExpectedReturnDate], [ReturnDate], [RepairRequest], [RepairDescription], [WorkshopResult], [WarrantyDays], [WarrantyUntil], [EstimatedCost], [ActualCost], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairAttempt] WHERE [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID";
            cmd.CommandType = System.Data.CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", GMaintenanceRepairAttemptID);
            try
            {
                System.Data.IDataReader iDataReader = cmd.ExecuteReader();
                // Only the first row is read; any further matching rows are ignored.
                if (iDataReader.Read())
                    obj = ConvertDataRowToObject(iDataReader);
                // The reader is closed before the finally block hands back the connection.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            // Returns null for a missing row, otherwise a fully mapped model.
            return obj;
        }

        /// <summary>
        /// Get all records
        /// </summary>
        public static List<MaintenanceRepairAttemptModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Builds the command before the list, unlike SelectByRepairOrderItem; both start with
            // an empty list that is returned as is when nothing matches.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Rows are limited to one company and ordered by the numeric
            // MaintenanceRepairAttemptID, so the list follows that column's order rather than
            // AttemptNo.
            cmd.CommandText = @"SELECT [MaintenanceRepairAttemptID], [GMaintenanceRepairAttemptID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceWorkshopID], [AttemptNo], [StatusCode], [RepairLocationTypeCode], [SendDate], [ExpectedReturnDate], [ReturnDate], [RepairRequest], [RepairDescription], [WorkshopResult], [WarrantyDays], [WarrantyUntil], [EstimatedCost], [ActualCost], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairAttempt] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceRepairAttemptID]";
            cmd.CommandType = System.Data.CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            List<MaintenanceRepairAttemptModel> result = new List<MaintenanceRepairAttemptModel>();
            try
            {
                System.Data.IDataReader iDataReader = cmd.ExecuteReader();
                // Each row read is mapped and appended; with no rows the list stays empty rather
                // than null.
                while (iDataReader.Read())
                    result.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Update a record
        /// </summary>
        public static void Update(MaintenanceRepairAttemptModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Update runs through the same connection handling as the other methods, so it can
            // share a caller's transaction.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // The WHERE clause matches only on GMaintenanceRepairAttemptID; every listed column is
            // overwritten from the model, so a caller must load the current row first or it will
            // blank out fields it did not set.
            cmd.CommandText = @"UPDATE [ast].[MaintenanceRepairAttempt] SET [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID, [GMaintenanceWorkshopID] = @GMaintenanceWorkshopID, [AttemptNo] = @AttemptNo, [StatusCode] = @StatusCode, [RepairLocationTypeCode] = @RepairLocationTypeCode, [SendDate] = @SendDate, [ExpectedReturnDate] = @ExpectedReturnDate, [ReturnDate] = @ReturnDate, [RepairRequest] = @RepairRequest, [RepairDescription] = @RepairDescription, [WorkshopResult] = @WorkshopResult, [WarrantyDays] = @WarrantyDays, [WarrantyUntil] = @WarrantyUntil, [EstimatedCost] = @EstimatedCost, [ActualCost] = @ActualCost, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID";
            cmd.CommandType = System.Data.CommandType.Text;
            // All parameter values, including the key for the WHERE clause, come from
            // AddUpdateParameters.
            AddUpdateParameters(cmd, model);
            try
            {
                // The affected row count is discarded, so an update whose guid matches no row ends
                // without any error.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Delete a record
        /// </summary>
        public static void Delete(Guid GMaintenanceRepairAttemptID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Deletes by guid alone; as with Update, a guid that matches nothing removes nothing
            // and raises no error.
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceRepairAttempt] WHERE [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID";
            cmd.CommandType = System.Data.CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", GMaintenanceRepairAttemptID);
            try
            {
                // The row count is not checked.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Get all repair attempts for a repair order item.
        /// </summary>
        public static List<MaintenanceRepairAttemptModel> SelectByRepairOrderItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // An empty list is returned when the repair order item has no attempts.
            List<MaintenanceRepairAttemptModel> result = new List<MaintenanceRepairAttemptModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Filters on both company and repair order item and sorts by AttemptNo, so the
            // attempts come back in their numbered sequence.
            cmd.CommandText = @"SELECT [MaintenanceRepairAttemptID], [GMaintenanceRepairAttemptID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceWorkshopID], [AttemptNo], [StatusCode], [RepairLocationTypeCode], [SendDate], [ExpectedReturnDate], [ReturnDate], [RepairRequest], [RepairDescription], [WorkshopResult], [WarrantyDays], [WarrantyUntil], [EstimatedCost], [ActualCost], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairAttempt] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID ORDER BY [AttemptNo]";
            cmd.CommandType = System.Data.CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", GMaintenanceRepairOrderItemID);
            try
            {
                System.Data.IDataReader iDataReader = cmd.ExecuteReader();
                // Rows are appended in the order the query sorted them.
                while (iDataReader.Read())
                    result.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Get the next attempt number for a repair order item.
        /// </summary>
        public static int GetNextAttemptNo(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // MAX returns NULL when the item has no attempts, and ISNULL turns that into 0, so the
            // first attempt gets 1. With attempts 1, 2 and 3 the result is 4; with attempts 1 and
            // 3 it is also 4, because gaps are not filled.
            cmd.CommandText = @"SELECT ISNULL(MAX([AttemptNo]), 0) + 1 FROM [ast].[MaintenanceRepairAttempt]
WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID";
            cmd.CommandType = System.Data.CommandType.Text;
            // Both the company and the repair order item narrow the search, the same filter
            // SelectByRepairOrderItem uses.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", GMaintenanceRepairOrderItemID);
            int result;
            try
            {
                // The aggregate always yields exactly one row, so ExecuteScalar returns a value
                // here even when no attempts exist.
                result = Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            // The number is only read, not reserved; the caller puts it on a model and passes it
            // to Insert, ideally with the same connection and transaction.
            return result;
        }
    }
}
