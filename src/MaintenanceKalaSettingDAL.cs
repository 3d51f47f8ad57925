/*
 * Stores and loads per-company repair settings for each Kala item in
 * [ast].[MaintenanceKalaSetting]. It uses the same command pattern as the inspection data class: a
 * command from DorsanexConnectionManager.ConfigureCommand, parameterized SQL text, and
 * DorsanexConnectionManager.CloseConnection in a finally block. Every read joins the settings row
 * to [dbo].[tblKala] and takes its column list from SelectFields, which lets
 * ConvertDataRowToObject also fill KalaNo, KalaName and SerialForce. Writes touch only the
 * settings table. Insert returns the database-generated GUID key, and Update takes its SET and
 * WHERE values from AddUpdateParameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// مرجع داده تنظیمات تعمیری کالا
    /// </summary>
    public sealed class MaintenanceKalaSettingDAL
    {
        /// <summary>
        /// Maps the current reader row to a model. The first sixteen names must match the M.
        /// columns in SelectFields, which reach the reader without the M. prefix.
        /// </summary>
        private static MaintenanceKalaSettingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var result = new MaintenanceKalaSettingModel();
            result.MaintenanceKalaSettingID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceKalaSettingID");
            result.GMaintenanceKalaSettingID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceKalaSettingID");
            result.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            result.GKalaID = MaintenanceDalCommon.GetGuid(iDataReader, "GKalaID");
            result.MaxRepairCount = MaintenanceDalCommon.GetInt32(iDataReader, "MaxRepairCount");
            result.MaxRepairCost = MaintenanceDalCommon.GetDecimal(iDataReader, "MaxRepairCost");
            result.DefaultWarrantyDays = MaintenanceDalCommon.GetInt32(iDataReader, "DefaultWarrantyDays");
            result.NeedFinalInspection = MaintenanceDalCommon.GetBoolean(iDataReader, "NeedFinalInspection");
            result.IsActive = MaintenanceDalCommon.GetBoolean(iDataReader, "IsActive");
            result.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
            result.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
            result.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
            result.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
            result.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
            result.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
            result.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");
            // Any exception while reading KalaNo, KalaName or SerialForce is discarded, and the
            // property keeps the value the new model started with. A failure on these three joined
            // columns therefore does not stop the mapping, while a failure on any of the sixteen
            // fields above propagates to the caller.
            try { result.KalaNo = MaintenanceDalCommon.GetString(iDataReader, "KalaNo"); } catch { }
            try { result.KalaName = MaintenanceDalCommon.GetString(iDataReader, "KalaName"); } catch { }
            try { result.SerialForce = MaintenanceDalCommon.GetBoolean(iDataReader, "SerialForce"); } catch { }
            return result;
        }

        /// <summary>
        /// Column list shared by every SELECT in this class. It prefixes the settings columns with
        /// M and the item columns with K, so each query must alias its two tables exactly that way
        /// to be valid SQL.
        /// </summary>
        private static string SelectFields
        {
            get
            {
                // ISNULL turns a NULL SerialForce into 0, and the AS alias keeps the expression
                // named SerialForce, the name the mapper looks up. Without the alias the computed
                // column would have no name.
                return @"M.[MaintenanceKalaSettingID], M.[GMaintenanceKalaSettingID], M.[GCompanyID], M.[GKalaID],
                         M.[MaxRepairCount], M.[MaxRepairCost], M.[DefaultWarrantyDays], M.[NeedFinalInspection],
                         M.[IsActive], M.[Description], M.[GCreatedBy], M.[CreatedDate], M.[GLastUpdatedBy],
                         M.[LastUpdatedDate], M.[GOkBy], M.[OkDate],
                         K.[KalaNo], K.[KalaName], ISNULL(K.[SerialForce], 0) AS [SerialForce]";
            }
        }

        /// <summary>
        /// Declares every placeholder of the UPDATE in Update: the GUID key for the WHERE clause
        /// plus the eleven SET columns. GCompanyID, GCreatedBy and CreatedDate are not included, so
        /// they keep their inserted values, while GKalaID can be changed.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceKalaSettingModel model)
        {
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceKalaSettingID", model.GMaintenanceKalaSettingID);
            MaintenanceDalCommon.AddParameter(cmd, "@GKalaID", model.GKalaID);
            MaintenanceDalCommon.AddParameter(cmd, "@MaxRepairCount", model.MaxRepairCount, true);
            // MaxRepairCost goes out with the extra arguments 18 and 0, and Insert passes the same
            // pair. A change here should be matched there.
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@MaxRepairCost", model.MaxRepairCost, 18, 0, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DefaultWarrantyDays", model.DefaultWarrantyDays, true);
            // NeedFinalInspection and IsActive are passed without the trailing true, in the same
            // way as in Insert.
            MaintenanceDalCommon.AddParameter(cmd, "@NeedFinalInspection", model.NeedFinalInspection);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Adds a settings row and returns the key the database generated through OUTPUT INSERTED.
        /// The model's GMaintenanceKalaSettingID and MaintenanceKalaSettingID are not sent.
        /// </summary>
        public static Guid Insert(MaintenanceKalaSettingModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"INSERT INTO [ast].[MaintenanceKalaSetting]
                                ([GCompanyID], [GKalaID], [MaxRepairCount], [MaxRepairCost], [DefaultWarrantyDays],
                                 [NeedFinalInspection], [IsActive], [Description], [GCreatedBy], [CreatedDate],
                                 [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])
                                OUTPUT INSERTED.[GMaintenanceKalaSettingID]
                                VALUES
                                (@GCompanyID, @GKalaID, @MaxRepairCount, @MaxRepairCost, @DefaultWarrantyDays,
                                 @NeedFinalInspection, @IsActive, @Description, @GCreatedBy, @CreatedDate,
                                 @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";

            cmd.CommandType = CommandType.Text;
            // The parameter list repeats AddUpdateParameters but without the WHERE key, and adds
            // GCompanyID, GCreatedBy and CreatedDate, which only Insert writes.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GKalaID", model.GKalaID);
            MaintenanceDalCommon.AddParameter(cmd, "@MaxRepairCount", model.MaxRepairCount, true);
            MaintenanceDalCommon.AddDecimalParameter(cmd, "@MaxRepairCost", model.MaxRepairCost, 18, 0, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DefaultWarrantyDays", model.DefaultWarrantyDays, true);
            MaintenanceDalCommon.AddParameter(cmd, "@NeedFinalInspection", model.NeedFinalInspection);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);

            Guid result;
            try
            {
                // The single OUTPUT value is read with ExecuteScalar and parsed from its string
                // form into a Guid.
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
        /// Loads one setting by its GUID key, together with its item's KalaNo, KalaName and
        /// SerialForce. Because of the INNER JOIN, a setting whose GKalaID has no row in
        /// [dbo].[tblKala] is not found, and null is returned just as for an unknown key.
        /// </summary>
        public static MaintenanceKalaSettingModel Select(Guid GMaintenanceKalaSettingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceKalaSettingModel result = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT " + SelectFields + @"
                               FROM [ast].[MaintenanceKalaSetting] AS M
                               INNER JOIN [dbo].[tblKala] AS K ON M.[GKalaID] = K.[GKalaID]
                               WHERE M.[GMaintenanceKalaSettingID] = @GMaintenanceKalaSettingID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceKalaSettingID", GMaintenanceKalaSettingID);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // Only the first row is read; the reader is then closed before the connection is
                // handed back.
                if (iDataReader.Read())
                    result = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns all settings of a company, active or not, sorted by item number and then item
        /// name. Settings without a matching tblKala row are dropped by the join, and the list is
        /// empty rather than null when nothing matches.
        /// </summary>
        public static List<MaintenanceKalaSettingModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT " + SelectFields + @"
                               FROM [ast].[MaintenanceKalaSetting] AS M
                               INNER JOIN [dbo].[tblKala] AS K ON M.[GKalaID] = K.[GKalaID]
                               WHERE M.[GCompanyID] = @GCompanyID
                               ORDER BY K.[KalaNo], K.[KalaName]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            List<MaintenanceKalaSettingModel> result = new List<MaintenanceKalaSettingModel>();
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
        /// Rewrites the settings row identified by model.GMaintenanceKalaSettingID. The row count
        /// from ExecuteNonQuery is ignored, so an unknown key changes nothing and raises no error
        /// here.
        /// </summary>
        public static void Update(MaintenanceKalaSettingModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"UPDATE [ast].[MaintenanceKalaSetting]
                                SET [GKalaID] = @GKalaID,
                                    [MaxRepairCount] = @MaxRepairCount,
                                    [MaxRepairCost] = @MaxRepairCost,
                                    [DefaultWarrantyDays] = @DefaultWarrantyDays,
                                    [NeedFinalInspection] = @NeedFinalInspection,
                                    [IsActive] = @IsActive,
                                    [Description] = @Description,
                                    [GLastUpdatedBy] = @GLastUpdatedBy,
                                    [LastUpdatedDate] = @LastUpdatedDate,
                                    [GOkBy] = @GOkBy,
                                    [OkDate] = @OkDate
                                WHERE [GMaintenanceKalaSettingID] = @GMaintenanceKalaSettingID";
            cmd.CommandType = CommandType.Text;
            // AddUpdateParameters must declare every @ name used in the SET and WHERE text above,
            // otherwise the command fails.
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
        /// Removes the settings row with the given key. A key that matches no row leaves the table
        /// unchanged without an error here.
        /// </summary>
        public static void Delete(Guid GMaintenanceKalaSettingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"DELETE FROM [ast].[MaintenanceKalaSetting]
                                WHERE [GMaintenanceKalaSettingID] = @GMaintenanceKalaSettingID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceKalaSettingID", GMaintenanceKalaSettingID);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>تنظیمات تعمیری یک کالا در یک شرکت</summary>
        public static MaintenanceKalaSettingModel SelectByKala(Guid GCompanyID, Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Filters on both company and GKalaID with no ORDER BY and reads only the first row.
            // If several settings matched, which one is returned is not fixed by this query. A
            // null result means either the item has no setting for that company or its tblKala row
            // is missing.
            MaintenanceKalaSettingModel result = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT " + SelectFields + @"
                               FROM [ast].[MaintenanceKalaSetting] AS M
                               INNER JOIN [dbo].[tblKala] AS K ON M.[GKalaID] = K.[GKalaID]
                               WHERE M.[GCompanyID] = @GCompanyID
                                 AND M.[GKalaID] = @GKalaID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@GKalaID", GKalaID);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // If Read returns false the result stays null, and that null is returned to the
                // caller.
                if (iDataReader.Read())
                    result = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>فقط کالاهای فعال شده برای تعمیر</summary>
        public static List<MaintenanceKalaSettingModel> SelectAllActive(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Uses the same join and order as SelectAll, plus the test IsActive = 1 on the
            // settings row. The item's own tblKala fields play no part in the filter.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT " + SelectFields + @"
                               FROM [ast].[MaintenanceKalaSetting] AS M
                               INNER JOIN [dbo].[tblKala] AS K ON M.[GKalaID] = K.[GKalaID]
                               WHERE M.[GCompanyID] = @GCompanyID
                                 AND M.[IsActive] = 1
                               ORDER BY K.[KalaNo], K.[KalaName]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);
            List<MaintenanceKalaSettingModel> result = new List<MaintenanceKalaSettingModel>();
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // Each row is mapped in turn, so the list keeps the KalaNo, KalaName order from
                // the query.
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
