/*
 * Writes and reads rows of the ast.MaintenanceStatusHistory table through static methods that keep
 * no state between calls. Each method builds one parameterized SQL command from the caller's
 * optional connection and transaction, runs it, and then passes the command's connection and the
 * transaction to DorsanexConnectionManager.CloseConnection in a finally block. Insert adds one row
 * and returns the GUID key that the database assigned. The reads fetch one row by that key, or
 * lists filtered by company, by repair order or by repair order item. Every row read goes through
 * ConvertDataRowToObject. No method in this class changes or removes an existing row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// DAL for ast.MaintenanceStatusHistory - CREATE + SELECT only.
    /// No UPDATE or DELETE methods.
    /// </summary>
    public sealed class MaintenanceStatusHistoryDAL
    {
        /// <summary>
        /// Maps the current reader row to a model by column name, so every SELECT in this class
        /// must return each column named here. The types must match the table: the surrogate key is
        /// read as Int64, StatusTypeCode as a byte, and the three audit dates as strings rather
        /// than DateTime. The method reads only the current row and never advances the reader, so
        /// callers decide whether to take one row or loop over all of them.
        /// </summary>
        private static MaintenanceStatusHistoryModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            return new MaintenanceStatusHistoryModel
            {
                MaintenanceStatusHistoryID   = MaintenanceDalCommon.GetInt64(iDataReader, "MaintenanceStatusHistoryID"),
                GMaintenanceStatusHistoryID  = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceStatusHistoryID"),
                GCompanyID                   = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID"),
                GMaintenanceRepairOrderID    = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderID"),
                GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID"),
                GMaintenanceRepairAttemptID  = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairAttemptID"),
                StatusTypeCode               = MaintenanceDalCommon.GetByte(iDataReader, "StatusTypeCode"),
                OldStatusCode                = MaintenanceDalCommon.GetInt32(iDataReader, "OldStatusCode"),
                NewStatusCode                = MaintenanceDalCommon.GetInt32(iDataReader, "NewStatusCode"),
                OperationCode                = MaintenanceDalCommon.GetInt32(iDataReader, "OperationCode"),
                OperationDateTime            = MaintenanceDalCommon.GetDateTime(iDataReader, "OperationDateTime"),
                GUserID                      = MaintenanceDalCommon.GetGuid(iDataReader, "GUserID"),
                Description                  = MaintenanceDalCommon.GetString(iDataReader, "Description"),
                GCreatedBy                   = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy"),
                CreatedDate                  = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate"),
                GLastUpdatedBy               = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy"),
                LastUpdatedDate              = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate"),
                GOkBy                        = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy"),
                OkDate                       = MaintenanceDalCommon.GetString(iDataReader, "OkDate")
            };
        }

        /// <summary>
        /// Inserts one history row and returns the new row's GUID. The caller supplies neither
        /// GMaintenanceStatusHistoryID nor MaintenanceStatusHistoryID, so both values come from the
        /// table itself.
        /// </summary>
        public static Guid Insert(MaintenanceStatusHistoryModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The same optional connection and transaction go to ConfigureCommand here and to
            // CloseConnection at the end. That lets a caller enlist this insert in a wider
            // transaction by passing both.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // GMaintenanceStatusHistoryID is not in the column list, and the OUTPUT clause returns
            // its inserted value as the only column of the only result row, which ExecuteScalar
            // then picks up.
            cmd.CommandText =
                "INSERT INTO [ast].[MaintenanceStatusHistory] " +
                    "([GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], " +
                     "[StatusTypeCode], [OldStatusCode], [NewStatusCode], [OperationCode], [OperationDateTime], " +
                     "[GUserID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate]) " +
                "OUTPUT INSERTED.[GMaintenanceStatusHistoryID] " +
                "VALUES (@GCompanyID, @GMaintenanceRepairOrderID, @GMaintenanceRepairOrderItemID, @GMaintenanceRepairAttemptID, " +
                        "@StatusTypeCode, @OldStatusCode, @NewStatusCode, @OperationCode, @OperationDateTime, " +
                        "@GUserID, @Description, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = CommandType.Text;

            // The trailing flag is false for exactly five columns: company, repair order, status
            // type, new status code and operation time. It is true for the other twelve, including
            // OldStatusCode, so the row's first status change can be told apart from later ones
            // only through the values the caller sets.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID",                    model.GCompanyID,                    false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID",     model.GMaintenanceRepairOrderID,     false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID",   model.GMaintenanceRepairAttemptID,   true);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusTypeCode",                model.StatusTypeCode,                false);
            MaintenanceDalCommon.AddParameter(cmd, "@OldStatusCode",                 model.OldStatusCode,                 true);
            MaintenanceDalCommon.AddParameter(cmd, "@NewStatusCode",                 model.NewStatusCode,                 false);
            MaintenanceDalCommon.AddParameter(cmd, "@OperationCode",                 model.OperationCode,                 true);
            MaintenanceDalCommon.AddParameter(cmd, "@OperationDateTime",             model.OperationDateTime,             false);
            MaintenanceDalCommon.AddParameter(cmd, "@GUserID",                       model.GUserID,                       true);
            // The string overloads also take a size: 1000 for Description, and 10 for each of the
            // three date strings, which fits a form such as yyyy-MM-dd.
            MaintenanceDalCommon.AddParameter(cmd, "@Description",                   model.Description,                   1000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy",                    model.GCreatedBy,                    true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate",                   model.CreatedDate,                   10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy",                model.GLastUpdatedBy,                true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate",               model.LastUpdatedDate,               10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy",                         model.GOkBy,                         true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate",                        model.OkDate,                        10, true);

            Guid result;
            try
            {
                // The scalar comes back as an object, so it is turned into text and parsed back
                // into a Guid before it is returned.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // This runs whether the insert succeeds or throws. Passing sqlTran lets the
                // connection manager treat connections it opened and connections the caller
                // supplied differently.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns the single row whose GUID matches, or null when no row has that key. Callers
        /// must therefore check for null before using the result.
        /// </summary>
        public static MaintenanceStatusHistoryModel Select(Guid GMaintenanceStatusHistoryID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceStatusHistoryModel model = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText =
                "SELECT [MaintenanceStatusHistoryID], [GMaintenanceStatusHistoryID], [GCompanyID], [GMaintenanceRepairOrderID], " +
                       "[GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StatusTypeCode], [OldStatusCode], [NewStatusCode], " +
                       "[OperationCode], [OperationDateTime], [GUserID], [Description], [GCreatedBy], [CreatedDate], " +
                       "[GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceStatusHistory] " +
                "WHERE [GMaintenanceStatusHistoryID] = @GMaintenanceStatusHistoryID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceStatusHistoryID", GMaintenanceStatusHistoryID, false);

            try
            {
                IDataReader reader = cmd.ExecuteReader();
                // Only the first row is read, because the GUID is treated as a unique key. If more
                // rows ever matched, the rest would be ignored.
                if (reader.Read())
                    model = ConvertDataRowToObject(reader);
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Returns every history row of one company, ordered by the growing surrogate key, which
        /// puts them in insertion order. A company with no rows gets an empty list, not null.
        /// </summary>
        public static List<MaintenanceStatusHistoryModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText =
                "SELECT [MaintenanceStatusHistoryID], [GMaintenanceStatusHistoryID], [GCompanyID], [GMaintenanceRepairOrderID], " +
                       "[GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StatusTypeCode], [OldStatusCode], [NewStatusCode], " +
                       "[OperationCode], [OperationDateTime], [GUserID], [Description], [GCreatedBy], [CreatedDate], " +
                       "[GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceStatusHistory] " +
                "WHERE [GCompanyID] = @GCompanyID " +
                "ORDER BY [MaintenanceStatusHistoryID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);

            // The list is created before execution, so a query that matches nothing still returns
            // an empty list.
            List<MaintenanceStatusHistoryModel> list = new List<MaintenanceStatusHistoryModel>();
            try
            {
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                    list.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Returns the status history of one repair order, scoped to the company as well. The
        /// company filter means a repair order GUID paired with the wrong company yields an empty
        /// list.
        /// </summary>
        public static List<MaintenanceStatusHistoryModel> SelectByRepairOrder(Guid GCompanyID, Guid GMaintenanceRepairOrderID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceStatusHistoryModel> list = new List<MaintenanceStatusHistoryModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Rows are ordered by operation time, and the surrogate key breaks ties. For example,
            // two changes both stamped at the same OperationDateTime with keys 41 and 42 always
            // come back with 41 first.
            cmd.CommandText =
                "SELECT [MaintenanceStatusHistoryID], [GMaintenanceStatusHistoryID], [GCompanyID], [GMaintenanceRepairOrderID], " +
                       "[GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StatusTypeCode], [OldStatusCode], [NewStatusCode], " +
                       "[OperationCode], [OperationDateTime], [GUserID], [Description], [GCreatedBy], [CreatedDate], " +
                       "[GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceStatusHistory] " +
                "WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderID] = @GMaintenanceRepairOrderID " +
                "ORDER BY [OperationDateTime], [MaintenanceStatusHistoryID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID",               GCompanyID,               false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", GMaintenanceRepairOrderID, false);

            try
            {
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                    list.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Works like SelectByRepairOrder but filters on the repair order item column. Rows whose
        /// GMaintenanceRepairOrderItemID was stored empty never match a concrete item GUID.
        /// </summary>
        public static List<MaintenanceStatusHistoryModel> SelectByRepairOrderItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceStatusHistoryModel> list = new List<MaintenanceStatusHistoryModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Uses the same time-then-key ordering as the repair order query, so item-level
            // histories read in the same order as order-level ones.
            cmd.CommandText =
                "SELECT [MaintenanceStatusHistoryID], [GMaintenanceStatusHistoryID], [GCompanyID], [GMaintenanceRepairOrderID], " +
                       "[GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [StatusTypeCode], [OldStatusCode], [NewStatusCode], " +
                       "[OperationCode], [OperationDateTime], [GUserID], [Description], [GCreatedBy], [CreatedDate], " +
                       "[GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceStatusHistory] " +
                "WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID " +
                "ORDER BY [OperationDateTime], [MaintenanceStatusHistoryID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID",                     GCompanyID,                     false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID",  GMaintenanceRepairOrderItemID,  false);

            try
            {
                // Each matching row is mapped and appended in turn while Read returns true. The
                // reader is then closed before the connection is handed back in the finally block.
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                    list.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }
    }
}
