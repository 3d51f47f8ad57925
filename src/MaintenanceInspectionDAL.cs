/*
 * Reads and writes rows of [ast].[MaintenanceInspection] with parameterized SQL text, one static
 * method per operation. Each public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection and transaction, then
 * sets the command text and parameters and executes it. In a finally block it hands cmd.Connection
 * and the same transaction to DorsanexConnectionManager.CloseConnection. Every reader row goes
 * through ConvertDataRowToObject, and Update takes its parameters from AddUpdateParameters.
 * Single-row operations are keyed by the GUID column GMaintenanceInspectionID, while the list
 * queries filter by company and sort by the integer MaintenanceInspectionID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// مرجع داده بازرسی‌های سامانه تعمیرات
    /// </summary>
    public sealed class MaintenanceInspectionDAL
    {
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must already have called
        /// Read and got true. Each property is looked up by column name. Every SELECT in this class
        /// therefore returns the same seventeen columns used here, and renaming a column in a query
        /// without changing its string here breaks the mapping.
        /// </summary>
        private static MaintenanceInspectionModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var result = new MaintenanceInspectionModel();
            result.MaintenanceInspectionID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceInspectionID");
            result.GMaintenanceInspectionID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceInspectionID");
            result.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            result.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID");
            result.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairAttemptID");
            result.InspectionTypeCode = MaintenanceDalCommon.GetByte(iDataReader, "InspectionTypeCode");
            // InspectionDate, like CreatedDate, LastUpdatedDate and OkDate below, is carried as a
            // string rather than a DateTime. Insert and Update write it back with the extra
            // argument 10.
            result.InspectionDate = MaintenanceDalCommon.GetString(iDataReader, "InspectionDate");
            result.InspectionResultCode = MaintenanceDalCommon.GetInt32(iDataReader, "InspectionResultCode");
            result.GInspectorUserID = MaintenanceDalCommon.GetGuid(iDataReader, "GInspectorUserID");
            result.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
            result.AssetCounter = MaintenanceDalCommon.GetDecimal(iDataReader, "AssetCounter");
            result.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
            result.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
            result.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
            result.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
            result.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
            result.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");
            return result;
        }

        /// <summary>
        /// Declares exactly the placeholders used by the UPDATE text in Update: the GUID key for
        /// the WHERE clause plus the twelve SET columns. GCompanyID, GCreatedBy and CreatedDate are
        /// not included, so an update never changes the company or the creation fields a row got at
        /// insert time. A column added to the SET list needs a matching call here, or SQL Server
        /// rejects the command for an undeclared variable.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceInspectionModel model)
        {
            // This value is used only in the WHERE clause to find the row. The key is not in the
            // SET list, so Update cannot change it.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceInspectionID", model.GMaintenanceInspectionID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID);
            // The trailing true on some calls is repeated identically in Insert, so a column
            // should get the same arguments in both places.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@InspectionTypeCode", model.InspectionTypeCode);
            MaintenanceDalCommon.AddParameter(cmd, "@InspectionDate", model.InspectionDate, 10);
            MaintenanceDalCommon.AddParameter(cmd, "@InspectionResultCode", model.InspectionResultCode);
            MaintenanceDalCommon.AddParameter(cmd, "@GInspectorUserID", model.GInspectorUserID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 2000, true);
            // AssetCounter goes out with the extra arguments 18 and 2, the same as in Insert, and
            // the mapper reads it back with GetDecimal.
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@AssetCounter", model.AssetCounter, 18, 2, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Adds a row and returns the GUID key the database assigned to it. The model's own
        /// GMaintenanceInspectionID and MaintenanceInspectionID are never sent, so their values are
        /// ignored and the returned GUID is the one to keep.
        /// </summary>
        public static Guid Insert(MaintenanceInspectionModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // ConfigureCommand receives the optional connection and transaction. The same
            // transaction is passed again to CloseConnection in the finally block below.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // OUTPUT INSERTED sends back the key generated for the new row as a one-row,
            // one-column result, which is why the method uses ExecuteScalar rather than
            // ExecuteNonQuery.
            cmd.CommandText = @"INSERT INTO [ast].[MaintenanceInspection] ([GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [InspectionTypeCode], [InspectionDate], [InspectionResultCode], [GInspectorUserID], [Description], [AssetCounter], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])
OUTPUT INSERTED.[GMaintenanceInspectionID]
VALUES (@GCompanyID, @GMaintenanceRepairOrderItemID, @GMaintenanceRepairAttemptID, @InspectionTypeCode, @InspectionDate, @InspectionResultCode, @GInspectorUserID, @Description, @AssetCounter, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";

            cmd.CommandType = CommandType.Text;
            // The parameters are declared inline instead of through AddUpdateParameters because
            // Insert also sets GCompanyID, GCreatedBy and CreatedDate, and has no WHERE key.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@InspectionTypeCode", model.InspectionTypeCode);
            MaintenanceDalCommon.AddParameter(cmd, "@InspectionDate", model.InspectionDate, 10);
            MaintenanceDalCommon.AddParameter(cmd, "@InspectionResultCode", model.InspectionResultCode);
            MaintenanceDalCommon.AddParameter(cmd, "@GInspectorUserID", model.GInspectorUserID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 2000, true);
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@AssetCounter", model.AssetCounter, 18, 2, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);

            // Declared outside the try so it can be returned after the finally block. It is always
            // assigned when the return is reached, because any exception leaves the method first.
            Guid result;
            try
            {
                // ExecuteScalar returns the first column of the first row, here the generated key;
                // its text form is parsed into a Guid.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Because this call sits in finally, the connection helper runs whether the insert
                // succeeds or throws.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Fetches one inspection by its GUID key, or null when no row matches.
        /// </summary>
        public static MaintenanceInspectionModel Select(Guid GMaintenanceInspectionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceInspectionModel result = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT [MaintenanceInspectionID], [GMaintenanceInspectionID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [InspectionTypeCode], [InspectionDate], [InspectionResultCode], [GInspectorUserID], [Description], [AssetCounter], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceInspection] WHERE [GMaintenanceInspectionID] = @GMaintenanceInspectionID";
            cmd.CommandType = CommandType.Text;
            // The name must match @GMaintenanceInspectionID in the WHERE clause.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceInspectionID", GMaintenanceInspectionID);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // Only the first row is read, so if more than one row carried this key, just one
                // of them would be returned.
                if (iDataReader.Read())
                    result = ConvertDataRowToObject(iDataReader);
                // The reader is closed before the finally block hands the connection to
                // CloseConnection.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns every inspection of one company in ascending MaintenanceInspectionID order. With
        /// no matching rows the list is empty, not null.
        /// </summary>
        public static List<MaintenanceInspectionModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT [MaintenanceInspectionID], [GMaintenanceInspectionID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [InspectionTypeCode], [InspectionDate], [InspectionResultCode], [GInspectorUserID], [Description], [AssetCounter], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceInspection] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceInspectionID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            List<MaintenanceInspectionModel> result = new List<MaintenanceInspectionModel>();
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // ConvertDataRowToObject runs once per row, so the list keeps the order set by
                // ORDER BY.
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
        /// Overwrites the editable columns of the row whose GMaintenanceInspectionID equals
        /// model.GMaintenanceInspectionID. The row count from ExecuteNonQuery is discarded, so a
        /// key that matches nothing changes nothing and raises no error here.
        /// </summary>
        public static void Update(MaintenanceInspectionModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // GMaintenanceRepairOrderItemID is in the SET list, so Update can move an inspection
            // to another repair order item; the company and creation columns are not in the list.
            cmd.CommandText = "UPDATE [ast].[MaintenanceInspection] SET [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID, [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID, [InspectionTypeCode] = @InspectionTypeCode, [InspectionDate] = @InspectionDate, [InspectionResultCode] = @InspectionResultCode, [GInspectorUserID] = @GInspectorUserID, [Description] = @Description, [AssetCounter] = @AssetCounter, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceInspectionID] = @GMaintenanceInspectionID";
            cmd.CommandType = CommandType.Text;
            AddUpdateParameters(cmd, model);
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
        /// Removes the row with the given key. As with Update, a key with no row leaves the table
        /// unchanged and nothing is raised here.
        /// </summary>
        public static void Delete(Guid GMaintenanceInspectionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceInspection] WHERE [GMaintenanceInspectionID] = @GMaintenanceInspectionID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceInspectionID", GMaintenanceInspectionID);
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
        /// Lists one company's inspections for one repair order item, in MaintenanceInspectionID
        /// order. Both values must match, so an item GUID paired with another company's GUID gives
        /// an empty list.
        /// </summary>
        public static List<MaintenanceInspectionModel> SelectByRepairOrderItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The list is created before the command runs, so it is returned empty when the reader
            // yields no rows.
            List<MaintenanceInspectionModel> result = new List<MaintenanceInspectionModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT [MaintenanceInspectionID], [GMaintenanceInspectionID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [InspectionTypeCode], [InspectionDate], [InspectionResultCode], [GInspectorUserID], [Description], [AssetCounter], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceInspection] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID ORDER BY [MaintenanceInspectionID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", GMaintenanceRepairOrderItemID);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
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
        /// Works like SelectByRepairOrderItem but filters on GMaintenanceRepairAttemptID. Under
        /// standard SQL NULL comparison, rows whose attempt column is NULL never equal the
        /// parameter, so inspections stored without an attempt are not returned.
        /// </summary>
        public static List<MaintenanceInspectionModel> SelectByAttempt(Guid GCompanyID, Guid GMaintenanceRepairAttemptID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceInspectionModel> result = new List<MaintenanceInspectionModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT [MaintenanceInspectionID], [GMaintenanceInspectionID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [InspectionTypeCode], [InspectionDate], [InspectionResultCode], [GInspectorUserID], [Description], [AssetCounter], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceInspection] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID ORDER BY [MaintenanceInspectionID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", GMaintenanceRepairAttemptID);
            try
            {
                // Each Read advances one row; the loop ends when Read returns false.
                IDataReader iDataReader = cmd.ExecuteReader();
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
    }
}
