/*
 * Moves failure-type rows between the [ast].[MaintenanceFailureType] table and
 * MaintenanceFailureTypeModel objects through static methods for insert, single lookup,
 * company-wide listing, active listing, update and delete. Each public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand with the optional caller connection and transaction,
 * binds values through MaintenanceDalCommon.AddParameter, executes, and then passes the command's
 * connection and the transaction to CloseConnection in a finally block. The three readers share
 * ConvertDataRowToObject, and Update shares AddUpdateParameters. Single rows are addressed by the
 * GUID column GMaintenanceFailureTypeID, never by the integer MaintenanceFailureTypeID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class MaintenanceFailureTypeDAL
    {
        /// <summary>
        /// Maps the reader's current row by column name, so the caller must already have called
        /// Read and got true. Every SELECT in this class lists all fourteen columns read here; a
        /// new column has to be added both to those queries and to this method. The three date
        /// columns are read with GetString, so the model carries dates as strings.
        /// </summary>
        private static MaintenanceFailureTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MaintenanceFailureTypeModel model = new MaintenanceFailureTypeModel();
            model.MaintenanceFailureTypeID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceFailureTypeID");
            model.GMaintenanceFailureTypeID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceFailureTypeID");
            model.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            model.FailureTypeCode = MaintenanceDalCommon.GetString(iDataReader, "FailureTypeCode");
            model.FailureTypeTitle = MaintenanceDalCommon.GetString(iDataReader, "FailureTypeTitle");
            model.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
            model.DisplayOrder = MaintenanceDalCommon.GetInt32(iDataReader, "DisplayOrder");
            model.IsActive = MaintenanceDalCommon.GetBoolean(iDataReader, "IsActive");
            model.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
            model.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
            model.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
            model.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
            model.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
            model.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");
            return model;
        }

        /// <summary>
        /// Binds the nine SET values plus the GUID key for Update. GCompanyID, GCreatedBy and
        /// CreatedDate are not bound here, so an update can never move a row to another company or
        /// change its creation stamp. The numeric arguments match those Insert uses for the same
        /// columns.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceFailureTypeModel model)
        {
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceFailureTypeID", model.GMaintenanceFailureTypeID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FailureTypeCode", model.FailureTypeCode, 20, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FailureTypeTitle", model.FailureTypeTitle, 150, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DisplayOrder", model.DisplayOrder, false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Neither GMaintenanceFailureTypeID nor MaintenanceFailureTypeID is in the column list, so
        /// any key already set on the model is ignored. The database supplies the new GUID through
        /// OUTPUT INSERTED, and the caller must take it from the return value if the model needs
        /// it.
        /// </summary>
        public static Guid Insert(MaintenanceFailureTypeModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "INSERT INTO [ast].[MaintenanceFailureType] ([GCompanyID], [FailureTypeCode], [FailureTypeTitle], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])\n" +
                              "OUTPUT INSERTED.[GMaintenanceFailureTypeID]\n" +
                              "VALUES (@GCompanyID, @FailureTypeCode, @FailureTypeTitle, @Description, @DisplayOrder, @IsActive, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = CommandType.Text;

            // Only Insert binds the company and the creation fields, because the UPDATE statement
            // never sets those columns.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FailureTypeCode", model.FailureTypeCode, 20, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FailureTypeTitle", model.FailureTypeTitle, 150, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DisplayOrder", model.DisplayOrder, false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);

            Guid id;
            try
            {
                // The OUTPUT clause yields one value, which ExecuteScalar returns; it is turned
                // into a string and parsed back into a Guid.
                id = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // The transaction is passed so that a connection enlisted in a caller's transaction is
                // left for the caller to commit and close; this also runs on the exception path.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return id;
        }

        /// <summary>
        /// Returns null when no row has the given GUID. Only the first row read is mapped, so if
        /// several rows matched, the rest would be ignored.
        /// </summary>
        public static MaintenanceFailureTypeModel Select(Guid GMaintenanceFailureTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceFailureTypeModel model = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceFailureTypeID], [GMaintenanceFailureTypeID], [GCompanyID], [FailureTypeCode], [FailureTypeTitle], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceFailureType] WHERE [GMaintenanceFailureTypeID] = @GMaintenanceFailureTypeID";
            cmd.CommandType = CommandType.Text;

            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceFailureTypeID", GMaintenanceFailureTypeID, false);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();

                if (iDataReader.Read())
                    model = ConvertDataRowToObject(iDataReader);

                // The reader is closed inside the try, so it is no longer open when the connection
                // is passed to CloseConnection in the finally block.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Returns every row for the company, active or not, ordered by the integer ID. The list is
        /// created before the query runs, so a company with no rows gives an empty list, not null.
        /// </summary>
        public static List<MaintenanceFailureTypeModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceFailureTypeID], [GMaintenanceFailureTypeID], [GCompanyID], [FailureTypeCode], [FailureTypeTitle], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceFailureType] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceFailureTypeID]";
            cmd.CommandType = CommandType.Text;

            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            List<MaintenanceFailureTypeModel> items = new List<MaintenanceFailureTypeModel>();
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();

                while (iDataReader.Read())
                    items.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return items;
        }

        /// <summary>
        /// The row is found by the model's GMaintenanceFailureTypeID, so that GUID must be set
        /// before the call.
        /// </summary>
        public static void Update(MaintenanceFailureTypeModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "UPDATE [ast].[MaintenanceFailureType] SET [FailureTypeCode] = @FailureTypeCode, [FailureTypeTitle] = @FailureTypeTitle, [Description] = @Description, [DisplayOrder] = @DisplayOrder, [IsActive] = @IsActive, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceFailureTypeID] = @GMaintenanceFailureTypeID";
            cmd.CommandType = CommandType.Text;
            // The parameter names bound by the helper must match the SET and WHERE placeholders in
            // the statement above; one that is missing or misspelled makes the command fail when
            // it runs.
            AddUpdateParameters(cmd, model);
            try
            {
                // The affected-row count is discarded, so updating a GUID that matches no row
                // finishes without any signal to the caller.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Deletes by GUID only; as with Update, the row count is not returned, so a GUID with no
        /// matching row gives no indication.
        /// </summary>
        public static void Delete(Guid GMaintenanceFailureTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceFailureType] WHERE [GMaintenanceFailureTypeID] = @GMaintenanceFailureTypeID";
            cmd.CommandType = CommandType.Text;

            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceFailureTypeID", GMaintenanceFailureTypeID, false);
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
        /// Returns only rows with IsActive = 1, ordered for display: first by DisplayOrder, with
        /// FailureTypeCode breaking ties. For example, rows (DisplayOrder 2, code "B"), (1, "Z")
        /// and (2, "A") come back as Z, A, B. The list is created before the query runs, so no
        /// matches gives an empty list.
        /// </summary>
        public static List<MaintenanceFailureTypeModel> SelectAllActive(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceFailureTypeModel> items = new List<MaintenanceFailureTypeModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, string.Empty);
            cmd.CommandText = "SELECT [MaintenanceFailureTypeID], [GMaintenanceFailureTypeID], [GCompanyID], [FailureTypeCode], [FailureTypeTitle], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceFailureType] WHERE [GCompanyID] = @GCompanyID AND [IsActive] = 1 ORDER BY [DisplayOrder], [FailureTypeCode]";
            cmd.CommandType = CommandType.Text;

            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();

                while (iDataReader.Read())
                    items.Add(ConvertDataRowToObject(iDataReader));

                // As in the other readers, the reader is closed before the finally block passes
                // the connection on.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return items;
        }
    }
}
