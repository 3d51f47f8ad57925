/*
 * Moves one row shape between [ast].[MaintenanceSetting] and MaintenanceSettingModel, and also
 * returns three read-only lookup tables as DataTables with a ready-made DisplayName column. Every
 * method follows the same sequence: get a command from ConfigureCommand, set the SQL text and
 * parameters, execute, then call CloseConnection inside finally so it runs even on error. All
 * three reads share the SelectColumns list and map rows with ConvertDataRowToObject, so a column
 * added to one must be added to the other. Nullable integer codes use the two local helpers, while
 * Guid, string and boolean columns go through MaintenanceDalCommon.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Data access for the per-company maintenance settings row in [ast].[MaintenanceSetting], plus
    /// read-only lookup lists for inventories, receipt kinds and order kinds. Every method takes an
    /// optional connection and transaction and hands both to DorsanexConnectionManager, so a caller
    /// can run several calls inside one transaction.
    /// </summary>
    public sealed class MaintenanceSettingDAL
    {
        /// <summary>
        /// Reads the named column from the current row, turning DBNull into null and any other
        /// value into an int through Convert.ToInt32. A stored NULL therefore stays null instead of
        /// becoming 0.
        /// </summary>
        static int? GetNullableInt32(IDataReader reader, string name)
        {
            return reader[name] == DBNull.Value ? (int?)null : Convert.ToInt32(reader[name]);
        }

        /// <summary>
        /// The parameter is created with an explicit SqlDbType.Int, so it keeps its type even when
        /// it carries DBNull. For example, 5 is sent as 5, and null is sent as DBNull.Value.
        /// </summary>
        static void AddNullableIntParameter(SqlCommand cmd, string name, int? value)
        {
            SqlParameter p = cmd.Parameters.Add(name, SqlDbType.Int);
            p.Value = value.HasValue ? (object)value.Value : DBNull.Value;
        }

        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read() and got
        /// true. Columns are read by name, and any name here that is missing from SelectColumns
        /// makes the lookup fail at run time.
        /// </summary>
        static MaintenanceSettingModel ConvertDataRowToObject(IDataReader reader)
        {
            MaintenanceSettingModel m = new MaintenanceSettingModel();
            m.MaintenanceSettingID = MaintenanceDalCommon.GetInt32(reader, "MaintenanceSettingID");
            m.GMaintenanceSettingID = MaintenanceDalCommon.GetGuid(reader, "GMaintenanceSettingID");
            m.GCompanyID = MaintenanceDalCommon.GetGuid(reader, "GCompanyID");

            m.GRemovedPartInvID = MaintenanceDalCommon.GetGuid(reader, "GRemovedPartInvID");
            m.GWorkshopInvID = MaintenanceDalCommon.GetGuid(reader, "GWorkshopInvID");
            m.GRepairedPartInvID = MaintenanceDalCommon.GetGuid(reader, "GRepairedPartInvID");
            m.GScrapInvID = MaintenanceDalCommon.GetGuid(reader, "GScrapInvID");

            // The four kind codes are nullable on the model, so an unset code comes back as null
            // rather than 0.
            m.RemovedPartReciveKindCode = GetNullableInt32(reader, "RemovedPartReciveKindCode");
            m.InstallOrderKindCode = GetNullableInt32(reader, "InstallOrderKindCode");
            m.RepairConsumeOrderKindCode = GetNullableInt32(reader, "RepairConsumeOrderKindCode");
            m.ScrapOrderKindCode = GetNullableInt32(reader, "ScrapOrderKindCode");

            m.RepairOrderPrefix = MaintenanceDalCommon.GetString(reader, "RepairOrderPrefix");

            m.RequireFinalInspection = MaintenanceDalCommon.GetBoolean(reader, "RequireFinalInspection");
            m.AllowDirectWorkshopSend = MaintenanceDalCommon.GetBoolean(reader, "AllowDirectWorkshopSend");
            m.AllowInstallWithoutInspection = MaintenanceDalCommon.GetBoolean(reader, "AllowInstallWithoutInspection");
            m.AllowScrapWithoutInspection = MaintenanceDalCommon.GetBoolean(reader, "AllowScrapWithoutInspection");

            m.GCreatedBy = MaintenanceDalCommon.GetGuid(reader, "GCreatedBy");
            // The created, updated and OK dates are read as strings, and the write methods send
            // them back as 10-character string parameters.
            m.CreatedDate = MaintenanceDalCommon.GetString(reader, "CreatedDate");
            m.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(reader, "GLastUpdatedBy");
            m.LastUpdatedDate = MaintenanceDalCommon.GetString(reader, "LastUpdatedDate");
            m.GOkBy = MaintenanceDalCommon.GetGuid(reader, "GOkBy");
            m.OkDate = MaintenanceDalCommon.GetString(reader, "OkDate");

            return m;
        }

        /// <summary>
        /// Shared column list for Select, SelectByCompany and SelectAll, and it must name every
        /// column that ConvertDataRowToObject reads. The property returns the same literal on every
        /// get.
        /// </summary>
        static string SelectColumns
        {
            get
            {
                return @"[MaintenanceSettingID], [GMaintenanceSettingID], [GCompanyID],
                         [GRemovedPartInvID], [GWorkshopInvID], [GRepairedPartInvID], [GScrapInvID],
                         [RemovedPartReciveKindCode], [InstallOrderKindCode],
                         [RepairConsumeOrderKindCode], [ScrapOrderKindCode],
                         [RepairOrderPrefix], [RequireFinalInspection], [AllowDirectWorkshopSend],
                         [AllowInstallWithoutInspection], [AllowScrapWithoutInspection],
                         [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate],
                         [GOkBy], [OkDate]";
            }
        }

        /// <summary>
        /// Neither MaintenanceSettingID nor GMaintenanceSettingID is sent, so the database supplies
        /// both. The new Guid is returned through OUTPUT INSERTED and is not written back into
        /// model.
        /// </summary>
        public static Guid Insert(MaintenanceSettingModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            command.CommandText = @"
INSERT INTO [ast].[MaintenanceSetting]
(
    [GCompanyID],
    [GRemovedPartInvID], [GWorkshopInvID], [GRepairedPartInvID], [GScrapInvID],
    [RemovedPartReciveKindCode], [InstallOrderKindCode],
    [RepairConsumeOrderKindCode], [ScrapOrderKindCode],
    [RepairOrderPrefix],
    [RequireFinalInspection], [AllowDirectWorkshopSend],
    [AllowInstallWithoutInspection], [AllowScrapWithoutInspection],
    [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate]
)
OUTPUT INSERTED.[GMaintenanceSettingID]
VALUES
(
    @GCompanyID,
    @GRemovedPartInvID, @GWorkshopInvID, @GRepairedPartInvID, @GScrapInvID,
    @RemovedPartReciveKindCode, @InstallOrderKindCode,
    @RepairConsumeOrderKindCode, @ScrapOrderKindCode,
    @RepairOrderPrefix,
    @RequireFinalInspection, @AllowDirectWorkshopSend,
    @AllowInstallWithoutInspection, @AllowScrapWithoutInspection,
    @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate
)";

            // GCompanyID is passed without the trailing true argument that the inventory, audit
            // and date parameters below carry.
            MaintenanceDalCommon.AddParameter(command, "@GCompanyID", model.GCompanyID);
            MaintenanceDalCommon.AddParameter(command, "@GRemovedPartInvID", model.GRemovedPartInvID, true);
            MaintenanceDalCommon.AddParameter(command, "@GWorkshopInvID", model.GWorkshopInvID, true);
            MaintenanceDalCommon.AddParameter(command, "@GRepairedPartInvID", model.GRepairedPartInvID, true);
            MaintenanceDalCommon.AddParameter(command, "@GScrapInvID", model.GScrapInvID, true);

            // Each kind code goes through AddNullableIntParameter, so a null on the model is
            // stored as NULL.
            AddNullableIntParameter(command, "@RemovedPartReciveKindCode", model.RemovedPartReciveKindCode);
            AddNullableIntParameter(command, "@InstallOrderKindCode", model.InstallOrderKindCode);
            AddNullableIntParameter(command, "@RepairConsumeOrderKindCode", model.RepairConsumeOrderKindCode);
            AddNullableIntParameter(command, "@ScrapOrderKindCode", model.ScrapOrderKindCode);

            // The repair order prefix is passed with a length of 10, the same length used for the
            // three date strings.
            MaintenanceDalCommon.AddParameter(command, "@RepairOrderPrefix", model.RepairOrderPrefix, 10);

            MaintenanceDalCommon.AddParameter(command, "@RequireFinalInspection", model.RequireFinalInspection);
            MaintenanceDalCommon.AddParameter(command, "@AllowDirectWorkshopSend", model.AllowDirectWorkshopSend);
            MaintenanceDalCommon.AddParameter(command, "@AllowInstallWithoutInspection", model.AllowInstallWithoutInspection);
            MaintenanceDalCommon.AddParameter(command, "@AllowScrapWithoutInspection", model.AllowScrapWithoutInspection);

            // All six audit values are set at insert time, including the OK fields, using whatever
            // the caller put on the model.
            MaintenanceDalCommon.AddParameter(command, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(command, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(command, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(command, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(command, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(command, "@OkDate", model.OkDate, 10, true);

            // ExecuteScalar returns the single OUTPUT value. It is parsed through its string form
            // into a Guid, so a missing result would throw here; the connection is still closed.
            Guid id;
            try
            {
                id = new Guid(command.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return id;
        }

        /// <summary>
        /// Looks up one row by its Guid key and returns null when no row matches.
        /// </summary>
        public static MaintenanceSettingModel Select(Guid GMaintenanceSettingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceSettingModel model = null;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            command.CommandText = "SELECT " + SelectColumns + @" FROM [ast].[MaintenanceSetting] WHERE [GMaintenanceSettingID] = @GMaintenanceSettingID";
            MaintenanceDalCommon.AddParameter(command, "@GMaintenanceSettingID", GMaintenanceSettingID);

            try
            {
                IDataReader reader = command.ExecuteReader();
                // Only the first row is mapped, so at most one model is returned even if the query
                // matched more.
                if (reader.Read()) model = ConvertDataRowToObject(reader);
                // The reader is closed before the finally block, so it is finished before
                // CloseConnection runs.
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Returns the settings row for one company, or null when the company has none. Unlike
        /// SelectAll, there is no ORDER BY, so if a company has several rows the server decides
        /// which one comes first and gets mapped.
        /// </summary>
        public static MaintenanceSettingModel SelectByCompany(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceSettingModel model = null;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            command.CommandText = "SELECT " + SelectColumns + @" FROM [ast].[MaintenanceSetting] WHERE [GCompanyID] = @GCompanyID";
            MaintenanceDalCommon.AddParameter(command, "@GCompanyID", GCompanyID);

            try
            {
                IDataReader reader = command.ExecuteReader();
                if (reader.Read()) model = ConvertDataRowToObject(reader);
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Returns every settings row for the company, ordered by MaintenanceSettingID. The result
        /// is an empty list, never null, when nothing matches.
        /// </summary>
        public static List<MaintenanceSettingModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceSettingModel> list = new List<MaintenanceSettingModel>();
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            command.CommandText = "SELECT " + SelectColumns + @" FROM [ast].[MaintenanceSetting] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceSettingID]";
            MaintenanceDalCommon.AddParameter(command, "@GCompanyID", GCompanyID);

            try
            {
                IDataReader reader = command.ExecuteReader();
                while (reader.Read()) list.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Rewrites every editable column of the row that matches model.GMaintenanceSettingID.
        /// GCompanyID, GCreatedBy and CreatedDate are not in the SET list, so they keep the values
        /// from the insert. Rows affected are not checked, so an unknown key updates nothing and
        /// does not raise an error.
        /// </summary>
        public static void Update(MaintenanceSettingModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            command.CommandText = @"
UPDATE [ast].[MaintenanceSetting]
SET
    [GRemovedPartInvID] = @GRemovedPartInvID,
    [GWorkshopInvID] = @GWorkshopInvID,
    [GRepairedPartInvID] = @GRepairedPartInvID,
    [GScrapInvID] = @GScrapInvID,

    [RemovedPartReciveKindCode] = @RemovedPartReciveKindCode,
    [InstallOrderKindCode] = @InstallOrderKindCode,
    [RepairConsumeOrderKindCode] = @RepairConsumeOrderKindCode,
    [ScrapOrderKindCode] = @ScrapOrderKindCode,

    [RepairOrderPrefix] = @RepairOrderPrefix,

    [RequireFinalInspection] = @RequireFinalInspection,
    [AllowDirectWorkshopSend] = @AllowDirectWorkshopSend,
    [AllowInstallWithoutInspection] = @AllowInstallWithoutInspection,
    [AllowScrapWithoutInspection] = @AllowScrapWithoutInspection,

    [GLastUpdatedBy] = @GLastUpdatedBy,
    [LastUpdatedDate] = @LastUpdatedDate,
    [GOkBy] = @GOkBy,
    [OkDate] = @OkDate
WHERE [GMaintenanceSettingID] = @GMaintenanceSettingID";

            // The key parameter only selects the row; the key itself is never changed.
            MaintenanceDalCommon.AddParameter(command, "@GMaintenanceSettingID", model.GMaintenanceSettingID);
            MaintenanceDalCommon.AddParameter(command, "@GRemovedPartInvID", model.GRemovedPartInvID, true);
            MaintenanceDalCommon.AddParameter(command, "@GWorkshopInvID", model.GWorkshopInvID, true);
            MaintenanceDalCommon.AddParameter(command, "@GRepairedPartInvID", model.GRepairedPartInvID, true);
            MaintenanceDalCommon.AddParameter(command, "@GScrapInvID", model.GScrapInvID, true);

            AddNullableIntParameter(command, "@RemovedPartReciveKindCode", model.RemovedPartReciveKindCode);
            AddNullableIntParameter(command, "@InstallOrderKindCode", model.InstallOrderKindCode);
            AddNullableIntParameter(command, "@RepairConsumeOrderKindCode", model.RepairConsumeOrderKindCode);
            AddNullableIntParameter(command, "@ScrapOrderKindCode", model.ScrapOrderKindCode);

            MaintenanceDalCommon.AddParameter(command, "@RepairOrderPrefix", model.RepairOrderPrefix, 10);

            MaintenanceDalCommon.AddParameter(command, "@RequireFinalInspection", model.RequireFinalInspection);
            MaintenanceDalCommon.AddParameter(command, "@AllowDirectWorkshopSend", model.AllowDirectWorkshopSend);
            MaintenanceDalCommon.AddParameter(command, "@AllowInstallWithoutInspection", model.AllowInstallWithoutInspection);
            MaintenanceDalCommon.AddParameter(command, "@AllowScrapWithoutInspection", model.AllowScrapWithoutInspection);

            // The update audit fields and the OK fields are overwritten from the model, so a
            // caller who leaves them unset writes those unset values.
            MaintenanceDalCommon.AddParameter(command, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(command, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(command, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(command, "@OkDate", model.OkDate, 10, true);

            try
            {
                // The row count from ExecuteNonQuery is discarded.
                command.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes the row with this Guid. A key that matches nothing leaves the table unchanged
        /// and raises no error.
        /// </summary>
        public static void Delete(Guid GMaintenanceSettingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            command.CommandText = "DELETE FROM [ast].[MaintenanceSetting] WHERE [GMaintenanceSettingID] = @GMaintenanceSettingID";
            MaintenanceDalCommon.AddParameter(command, "@GMaintenanceSettingID", GMaintenanceSettingID);
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Lists every row of [dbo].[tblInv] with no company filter, and returns GInvID, InvCode as
        /// nvarchar(50), InvName and DisplayName. When the code is non-empty, DisplayName is "code
        /// - name", for example code 12 with name Main gives "12 - Main". When the code is NULL or
        /// empty it falls back to just the name, and to an empty string when both are NULL.
        /// </summary>
        public static DataTable SelectInventoryLookup(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            command.CommandText = @"
SELECT
    [GInvID],
    CONVERT(nvarchar(50), [InvCode]) AS [InvCode],
    [InvName],
    CASE
        WHEN ISNULL(CONVERT(nvarchar(50), [InvCode]), N'') = N''
            THEN ISNULL([InvName], N'')
        ELSE CONVERT(nvarchar(50), [InvCode]) + N' - ' + ISNULL([InvName], N'')
    END AS [DisplayName]
FROM [dbo].[tblInv]
ORDER BY [InvCode], [InvName]";

            // Fill creates one DataTable column per selected field, so callers must bind by these
            // aliases, such as DisplayName.
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(command);
            try
            {
                da.Fill(dt);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return dt;
        }

        /// <summary>
        /// Lists every receive kind ordered by code, with DisplayName built as "code - name". A
        /// NULL name gives "3 - " for code 3. Under SQL Server's default null handling, a NULL code
        /// would make the whole DisplayName NULL.
        /// </summary>
        public static DataTable SelectReciveKindLookup(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            command.CommandText = @"
SELECT
    [ReciveKindCode],
    [ReciveKindName],
    CONVERT(nvarchar(10), [ReciveKindCode]) + N' - ' + ISNULL([ReciveKindName], N'') AS [DisplayName]
FROM [dbo].[StockReciveKind]
ORDER BY [ReciveKindCode]";

            // The adapter runs the command on the connection that ConfigureCommand set up, inside
            // the caller's transaction when one was passed.
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(command);
            try
            {
                da.Fill(dt);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return dt;
        }

        /// <summary>
        /// Same shape and display rules as SelectReciveKindLookup, but over [dbo].[StockOrderKind],
        /// with the code converted to nvarchar(10) before it is concatenated.
        /// </summary>
        public static DataTable SelectOrderKindLookup(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            command.CommandText = @"
SELECT
    [OrderKindCode],
    [OrderKindName],
    CONVERT(nvarchar(10), [OrderKindCode]) + N' - ' + ISNULL([OrderKindName], N'') AS [DisplayName]
FROM [dbo].[StockOrderKind]
ORDER BY [OrderKindCode]";

            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(command);
            try
            {
                // Fill loads all rows at once, so the returned DataTable is fully detached from
                // the database once the finally block has run.
                da.Fill(dt);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return dt;
        }
    }
}
