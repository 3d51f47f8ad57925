/*
 * Keeps the company-specific table of allowed status transitions (status type, source status,
 * target status and operation, with an active flag) and answers questions about it. Every method
 * is static and stateless. Each one builds a parameterized command from the caller's optional
 * connection and transaction, executes it, and releases the connection through
 * DorsanexConnectionManager.CloseConnection in a finally block. Insert, Select, SelectAll, Update
 * and Delete maintain the rows. SelectFromStatus lists the active targets reachable from one
 * status. IsTransitionAllowed checks one exact combination and counts only rows that are active.
 * Reads are mapped by ConvertDataRowToObject, and Update takes its parameters from
 * AddUpdateParameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// DAL for ast.MaintenanceStatusTransition - full CRUD.
    /// </summary>
    public sealed class MaintenanceStatusTransitionDAL
    {
        /// <summary>
        /// Maps the current reader row by column name. Every SELECT below must keep all fourteen
        /// columns listed here. The surrogate key is read as Int32 here, unlike the Int64 key of
        /// the history table, and the three audit dates are read as strings.
        /// </summary>
        private static MaintenanceStatusTransitionModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            return new MaintenanceStatusTransitionModel
            {
                MaintenanceStatusTransitionID   = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceStatusTransitionID"),
                GMaintenanceStatusTransitionID  = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceStatusTransitionID"),
                GCompanyID                      = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID"),
                StatusTypeCode                  = MaintenanceDalCommon.GetByte(iDataReader, "StatusTypeCode"),
                FromStatusCode                  = MaintenanceDalCommon.GetInt32(iDataReader, "FromStatusCode"),
                ToStatusCode                    = MaintenanceDalCommon.GetInt32(iDataReader, "ToStatusCode"),
                OperationCode                   = MaintenanceDalCommon.GetInt32(iDataReader, "OperationCode"),
                IsActive                        = MaintenanceDalCommon.GetBoolean(iDataReader, "IsActive"),
                GCreatedBy                      = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy"),
                CreatedDate                     = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate"),
                GLastUpdatedBy                  = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy"),
                LastUpdatedDate                 = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate"),
                GOkBy                           = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy"),
                OkDate                          = MaintenanceDalCommon.GetString(iDataReader, "OkDate")
            };
        }

        /// <summary>
        /// Binds the parameters of the UPDATE statement only. GCompanyID, GCreatedBy and
        /// CreatedDate are left out, so an update can never move a transition to another company or
        /// rewrite who created it and when.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceStatusTransitionModel model)
        {
            // The key is bound here and used only in the WHERE clause, so it picks the row to
            // change and is never assigned.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceStatusTransitionID", model.GMaintenanceStatusTransitionID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusTypeCode",                 model.StatusTypeCode,                 false);
            MaintenanceDalCommon.AddParameter(cmd, "@FromStatusCode",                 model.FromStatusCode,                 false);
            MaintenanceDalCommon.AddParameter(cmd, "@ToStatusCode",                   model.ToStatusCode,                   false);
            MaintenanceDalCommon.AddParameter(cmd, "@OperationCode",                  model.OperationCode,                  false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive",                       model.IsActive,                       false);
            // The last-updated and approval values get the same trailing flag true and date size
            // 10 as in Insert, while the transition fields themselves use false.
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy",                 model.GLastUpdatedBy,                 true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate",                model.LastUpdatedDate,                10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy",                          model.GOkBy,                          true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate",                         model.OkDate,                         10, true);
        }

        /// <summary>
        /// Adds one transition rule and returns the GUID that the table generated for it. The row
        /// keeps whatever IsActive value the caller sets, so an inactive rule is stored but ignored
        /// by SelectFromStatus and IsTransitionAllowed.
        /// </summary>
        public static Guid Insert(MaintenanceStatusTransitionModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The GUID key is not in the column list, so the table supplies it, and OUTPUT
            // INSERTED returns it as the single scalar value read below.
            cmd.CommandText =
                "INSERT INTO [ast].[MaintenanceStatusTransition] " +
                    "([GCompanyID], [StatusTypeCode], [FromStatusCode], [ToStatusCode], [OperationCode], [IsActive], " +
                     "[GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate]) " +
                "OUTPUT INSERTED.[GMaintenanceStatusTransitionID] " +
                "VALUES (@GCompanyID, @StatusTypeCode, @FromStatusCode, @ToStatusCode, @OperationCode, @IsActive, " +
                        "@GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = CommandType.Text;

            // Six rule fields are bound with false: company, status type, from, to, operation and
            // active flag. The six audit fields are bound with true.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID",      model.GCompanyID,      false);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusTypeCode",  model.StatusTypeCode,  false);
            MaintenanceDalCommon.AddParameter(cmd, "@FromStatusCode",  model.FromStatusCode,  false);
            MaintenanceDalCommon.AddParameter(cmd, "@ToStatusCode",    model.ToStatusCode,    false);
            MaintenanceDalCommon.AddParameter(cmd, "@OperationCode",   model.OperationCode,   false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive",        model.IsActive,        false);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy",      model.GCreatedBy,      true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate",     model.CreatedDate,     10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy",  model.GLastUpdatedBy,  true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy",           model.GOkBy,           true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate",          model.OkDate,          10, true);

            Guid result;
            try
            {
                // The returned key is converted to text and parsed into a Guid. The connection is
                // released in the finally block even if execution or parsing throws.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns the transition with the given GUID, or null when none exists. Inactive rows are
        /// returned too, because this lookup does not filter on IsActive.
        /// </summary>
        public static MaintenanceStatusTransitionModel Select(Guid GMaintenanceStatusTransitionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceStatusTransitionModel model = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText =
                "SELECT [MaintenanceStatusTransitionID], [GMaintenanceStatusTransitionID], [GCompanyID], [StatusTypeCode], " +
                       "[FromStatusCode], [ToStatusCode], [OperationCode], [IsActive], " +
                       "[GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceStatusTransition] " +
                "WHERE [GMaintenanceStatusTransitionID] = @GMaintenanceStatusTransitionID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceStatusTransitionID", GMaintenanceStatusTransitionID, false);

            try
            {
                IDataReader reader = cmd.ExecuteReader();
                // Only the first row is mapped, since the GUID identifies a single transition.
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
        /// Returns all transitions of one company in key order, both active and inactive. Use
        /// SelectFromStatus when only usable transitions are wanted.
        /// </summary>
        public static List<MaintenanceStatusTransitionModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText =
                "SELECT [MaintenanceStatusTransitionID], [GMaintenanceStatusTransitionID], [GCompanyID], [StatusTypeCode], " +
                       "[FromStatusCode], [ToStatusCode], [OperationCode], [IsActive], " +
                       "[GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceStatusTransition] " +
                "WHERE [GCompanyID] = @GCompanyID " +
                "ORDER BY [MaintenanceStatusTransitionID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);

            List<MaintenanceStatusTransitionModel> list = new List<MaintenanceStatusTransitionModel>();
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
        /// Overwrites the rule fields, the active flag and the last-updated and approval audit
        /// fields of the row with the model's GUID. The caller must fill every one of these fields,
        /// because none is left unchanged.
        /// </summary>
        public static void Update(MaintenanceStatusTransitionModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The WHERE clause uses only the GUID, not the company. A GUID that matches no row
            // changes nothing.
            cmd.CommandText =
                "UPDATE [ast].[MaintenanceStatusTransition] " +
                   "SET [StatusTypeCode] = @StatusTypeCode, [FromStatusCode] = @FromStatusCode, " +
                       "[ToStatusCode] = @ToStatusCode, [OperationCode] = @OperationCode, [IsActive] = @IsActive, " +
                       "[GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, " +
                       "[GOkBy] = @GOkBy, [OkDate] = @OkDate " +
                "WHERE [GMaintenanceStatusTransitionID] = @GMaintenanceStatusTransitionID";
            cmd.CommandType = CommandType.Text;
            AddUpdateParameters(cmd, model);

            try
            {
                // The affected-row count is discarded, so a missing row does not raise an error.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes a transition rule outright. Deactivating it through Update with IsActive set to
        /// false instead keeps the row, which stays visible to Select and SelectAll.
        /// </summary>
        public static void Delete(Guid GMaintenanceStatusTransitionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceStatusTransition] WHERE [GMaintenanceStatusTransitionID] = @GMaintenanceStatusTransitionID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceStatusTransitionID", GMaintenanceStatusTransitionID, false);

            try
            {
                // As in Update, the number of deleted rows is not checked, so deleting an unknown
                // GUID completes silently.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Fetches the list of active transitions from a given source state.
        /// </summary>
        public static List<MaintenanceStatusTransitionModel> SelectFromStatus(Guid GCompanyID, byte StatusTypeCode, int FromStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The list exists before the query runs, so a status with no outgoing active
            // transitions yields an empty list.
            List<MaintenanceStatusTransitionModel> list = new List<MaintenanceStatusTransitionModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Only rows with IsActive = 1 match, ordered by target status code. For example,
            // active rules from status 10 to 30 and from 10 to 20 come back with the rule to 20
            // first. If several operations lead to the same target, each appears as its own entry.
            cmd.CommandText =
                "SELECT [MaintenanceStatusTransitionID], [GMaintenanceStatusTransitionID], [GCompanyID], [StatusTypeCode], " +
                       "[FromStatusCode], [ToStatusCode], [OperationCode], [IsActive], " +
                       "[GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] " +
                "FROM [ast].[MaintenanceStatusTransition] " +
                "WHERE [GCompanyID] = @GCompanyID AND [StatusTypeCode] = @StatusTypeCode " +
                      "AND [FromStatusCode] = @FromStatusCode AND [IsActive] = 1 " +
                "ORDER BY [ToStatusCode]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID",      GCompanyID,      false);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusTypeCode",  StatusTypeCode,  false);
            MaintenanceDalCommon.AddParameter(cmd, "@FromStatusCode",  FromStatusCode,  false);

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
        /// Validates whether a specific (FromStatusCode, ToStatusCode, OperationCode) transition is allowed and active.
        /// </summary>
        public static bool IsTransitionAllowed(Guid GCompanyID, byte StatusTypeCode, int FromStatusCode, int ToStatusCode, int OperationCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Answers yes or no for one exact rule without loading the row. All five values must
            // match, and the row must be active.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // SELECT TOP 1 1 returns the constant 1 as soon as one matching row exists, so
            // duplicate rules do not change the outcome.
            cmd.CommandText =
                "SELECT TOP 1 1 FROM [ast].[MaintenanceStatusTransition] " +
                "WHERE [GCompanyID] = @GCompanyID " +
                  "AND [StatusTypeCode] = @StatusTypeCode " +
                  "AND [FromStatusCode] = @FromStatusCode " +
                  "AND [ToStatusCode]   = @ToStatusCode " +
                  "AND [OperationCode]  = @OperationCode " +
                  "AND [IsActive] = 1";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID",      GCompanyID,      false);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusTypeCode",  StatusTypeCode,  false);
            MaintenanceDalCommon.AddParameter(cmd, "@FromStatusCode",  FromStatusCode,  false);
            MaintenanceDalCommon.AddParameter(cmd, "@ToStatusCode",    ToStatusCode,    false);
            MaintenanceDalCommon.AddParameter(cmd, "@OperationCode",   OperationCode,   false);

            object result;
            try
            {
                // ExecuteScalar returns null when the query produces no row. For example, if the
                // only rule from 10 to 20 with operation 3 has IsActive = 0, no row matches and
                // the result is null.
                result = cmd.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            // True only when a value came back, which here can only be the constant 1. Both null
            // and DBNull are treated as not allowed.
            return result != null && result != DBNull.Value;
        }
    }
}
