/*
 * Reads and writes rows of the [ast].[MaintenanceAttachment] table as MaintenanceAttachmentModel
 * objects using parameterized SQL text. Each public method builds a command through
 * DorsanexConnectionManager.ConfigureCommand and fills its parameters through the
 * MaintenanceDalCommon overloads. It then runs the command and hands the connection to
 * CloseConnection in a finally block, so that call happens whether the query succeeds or throws.
 * Reads pass each row through ConvertDataRowToObject, which turns database NULLs into Guid.Empty,
 * 0 or an empty string. Writes go the other way, sending Guid.Empty and null text as NULL for the
 * parameters marked nullable. The optional connection and transaction are passed unchanged to
 * ConfigureCommand and CloseConnection on every call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Holds no state: every member is static and each call builds its own command, so calls share
    /// nothing except the connection and transaction a caller chooses to pass in.
    /// </summary>
    public sealed class MaintenanceAttachmentDAL
    {
        /// <summary>
        /// Maps the current reader row onto a new model by column name, so the order of columns in
        /// the SELECT lists does not matter, but every name read here must be present in the result
        /// or the reader indexer throws. The three dates come through GetString, so they hold the
        /// ToString text of the column value, and a NULL date becomes an empty string. Example: a
        /// row whose GMaintenanceRepairAttemptID is NULL yields Guid.Empty, which Update then sends
        /// back as NULL.
        /// </summary>
        private static MaintenanceAttachmentModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MaintenanceAttachmentModel model = new MaintenanceAttachmentModel();
            model.MaintenanceAttachmentID = MaintenanceDalCommon.GetInt64(iDataReader, "MaintenanceAttachmentID");
            model.GMaintenanceAttachmentID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceAttachmentID");
            model.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            model.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderID");
            model.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID");
            model.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairAttemptID");
            model.AttachmentTypeCode = MaintenanceDalCommon.GetInt32(iDataReader, "AttachmentTypeCode");
            model.FileName = MaintenanceDalCommon.GetString(iDataReader, "FileName");
            model.FilePath = MaintenanceDalCommon.GetString(iDataReader, "FilePath");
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
        /// Builds the parameters for the UPDATE statement in Update. GCompanyID, GCreatedBy and
        /// CreatedDate are left out because the statement does not set those columns, so they keep
        /// their stored values. The nullable flags match Insert: Guid.Empty for the item, attempt,
        /// last-updated-by and ok-by keys becomes NULL, while the repair order key is sent as
        /// given, even when it is Guid.Empty.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceAttachmentModel model)
        {
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAttachmentID", model.GMaintenanceAttachmentID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", model.GMaintenanceRepairOrderID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@AttachmentTypeCode", model.AttachmentTypeCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FileName", model.FileName, 255, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FilePath", model.FilePath, 1000, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            // Dates travel as nvarchar text of size 10; SqlParameter cuts a longer input string to
            // that size, and a null string becomes NULL because the nullable flag is set.
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Inserts the model as a new row and returns the key the database generated.
        /// GMaintenanceAttachmentID and MaintenanceAttachmentID are not in the column list, so any
        /// value already on the model is ignored and the model itself is not changed; callers must
        /// take the key from the returned Guid.
        /// </summary>
        public static Guid Insert(MaintenanceAttachmentModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            // OUTPUT INSERTED returns the new row's GMaintenanceAttachmentID as a one-row,
            // one-column result, which lets ExecuteScalar below read it without a second query.
            cmd.CommandText = @"INSERT INTO [ast].[MaintenanceAttachment] ([GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [AttachmentTypeCode], [FileName], [FilePath], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])
OUTPUT INSERTED.[GMaintenanceAttachmentID]
VALUES (@GCompanyID, @GMaintenanceRepairOrderID, @GMaintenanceRepairOrderItemID, @GMaintenanceRepairAttemptID, @AttachmentTypeCode, @FileName, @FilePath, @Description, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = CommandType.Text;
            // GCompanyID is written only here; Update never sets it, so a row stays with the
            // company it was created under.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", model.GMaintenanceRepairOrderID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@AttachmentTypeCode", model.AttachmentTypeCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FileName", model.FileName, 255, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FilePath", model.FilePath, 1000, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
            // GCreatedBy and CreatedDate are also set only on insert; a Guid.Empty creator or a
            // null date is stored as NULL.
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
            // The key comes back through ToString and is parsed into a Guid. CloseConnection runs
            // after the scalar has been read, and also if ExecuteScalar throws.
            Guid result;
            try
            {
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns the row with the given key, or null when no row matches; only the first row read
        /// is mapped.
        /// </summary>
        public static MaintenanceAttachmentModel Select(Guid GMaintenanceAttachmentID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceAttachmentModel model = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceAttachmentID], [GMaintenanceAttachmentID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [AttachmentTypeCode], [FileName], [FilePath], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAttachment] WHERE [GMaintenanceAttachmentID] = @GMaintenanceAttachmentID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAttachmentID", GMaintenanceAttachmentID, false);
            IDataReader iDataReader = null;
            try
            {
                iDataReader = cmd.ExecuteReader();
                if (iDataReader.Read()) model = ConvertDataRowToObject(iDataReader);
            }
            finally
            {
                // The reader is closed before CloseConnection runs, and only if ExecuteReader
                // returned one; iDataReader is still null when ExecuteReader throws.
                if (iDataReader != null) iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Returns all attachments of one company in ascending MaintenanceAttachmentID order; when
        /// there are none the result is an empty list, not null.
        /// </summary>
        public static List<MaintenanceAttachmentModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceAttachmentID], [GMaintenanceAttachmentID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [AttachmentTypeCode], [FileName], [FilePath], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAttachment] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceAttachmentID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            List<MaintenanceAttachmentModel> list = new List<MaintenanceAttachmentModel>();
            IDataReader iDataReader = null;
            try
            {
                iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read()) list.Add(ConvertDataRowToObject(iDataReader));
            }
            finally
            {
                if (iDataReader != null) iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Overwrites the editable columns of the row whose GMaintenanceAttachmentID matches the
        /// model. The affected-row count from ExecuteNonQuery is discarded, so a key that matches
        /// nothing completes without error and changes nothing.
        /// </summary>
        public static void Update(MaintenanceAttachmentModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "UPDATE [ast].[MaintenanceAttachment] SET [GMaintenanceRepairOrderID] = @GMaintenanceRepairOrderID, [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID, [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID, [AttachmentTypeCode] = @AttachmentTypeCode, [FileName] = @FileName, [FilePath] = @FilePath, [Description] = @Description, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceAttachmentID] = @GMaintenanceAttachmentID";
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
        /// Removes the row with the given key; as in Update, a key with no matching row is not
        /// reported.
        /// </summary>
        public static void Delete(Guid GMaintenanceAttachmentID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceAttachment] WHERE [GMaintenanceAttachmentID] = @GMaintenanceAttachmentID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAttachmentID", GMaintenanceAttachmentID, false);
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
        /// Returns one company's attachments for a repair order in ascending
        /// MaintenanceAttachmentID order. Both filters are sent as non-nullable, so Guid.Empty
        /// matches only rows that store that exact value, which Insert writes for an empty repair
        /// order key.
        /// </summary>
        public static List<MaintenanceAttachmentModel> SelectByRepairOrder(Guid GCompanyID, Guid GMaintenanceRepairOrderID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceAttachmentModel> list = new List<MaintenanceAttachmentModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceAttachmentID], [GMaintenanceAttachmentID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [AttachmentTypeCode], [FileName], [FilePath], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAttachment] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderID] = @GMaintenanceRepairOrderID ORDER BY [MaintenanceAttachmentID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", GMaintenanceRepairOrderID, false);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read()) list.Add(ConvertDataRowToObject(iDataReader));
                // The reader is closed inside the try after the loop, before CloseConnection runs
                // in finally.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Works like SelectByRepairOrder but filters on the repair order item. Insert stores an
        /// item key of Guid.Empty as NULL, and SQL equality never matches NULL, so calling this
        /// with Guid.Empty returns an empty list rather than the attachments that have no item.
        /// </summary>
        public static List<MaintenanceAttachmentModel> SelectByRepairOrderItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceAttachmentModel> list = new List<MaintenanceAttachmentModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceAttachmentID], [GMaintenanceAttachmentID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [AttachmentTypeCode], [FileName], [FilePath], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAttachment] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID ORDER BY [MaintenanceAttachmentID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", GMaintenanceRepairOrderItemID, false);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read()) list.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Works the same way but filters on the repair attempt key. Attachments saved without an
        /// attempt (Guid.Empty, stored as NULL) are likewise not found by passing Guid.Empty.
        /// </summary>
        public static List<MaintenanceAttachmentModel> SelectByAttempt(Guid GCompanyID, Guid GMaintenanceRepairAttemptID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceAttachmentModel> list = new List<MaintenanceAttachmentModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceAttachmentID], [GMaintenanceAttachmentID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [AttachmentTypeCode], [FileName], [FilePath], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAttachment] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID ORDER BY [MaintenanceAttachmentID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", GMaintenanceRepairAttemptID, false);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read()) list.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }
    }
}
