/*
 * Reads and writes rows that link a chattels asset to a machine in the
 * [ast].[MaintenanceAssetMachineLink] table, scoped by company. Every public method builds a
 * SqlCommand through DorsanexConnectionManager.ConfigureCommand, using the caller's connection and
 * transaction when they are given. It then runs a single statement and hands the connection back
 * to DorsanexConnectionManager.CloseConnection in a finally block. The read methods share one
 * SELECT text and one row mapper, so a column added to the query must also be mapped in
 * ConvertDataRowToObject. SelectMachines is the exception: it reads the machine table directly and
 * fills only the machine fields of the model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// لایه دسترسی داده مربوط به جدول [ast].[MaintenanceAssetMachineLink]
    /// </summary>
    public sealed class MaintenanceAssetMachineLinkDAL
    {
        /// <summary>
        /// Shared SELECT prefix that callers extend with a WHERE clause. The link columns come from
        /// L. Chattels, kala and machine display columns come from LEFT OUTER JOINs, so a link row
        /// is still returned when its chattels or machine row is missing. The kala join goes
        /// through CI.[GKalaID], so kala data can only appear when the chattels row matched.
        /// </summary>
        private const string SelectColumns = @"
SELECT L.[MaintenanceAssetMachineLinkID], L.[GMaintenanceAssetMachineLinkID], L.[GCompanyID],
       L.[GChattelsID], L.[GMachineID], L.[IsActive], L.[Description],
       L.[GCreatedBy], L.[CreatedDate], L.[GLastUpdatedBy], L.[LastUpdatedDate], L.[GOkBy], L.[OkDate],
       CI.[ChattelsNo], CI.[ChattelsName], CI.[PlaqueNo], K.[KalaName],
       M.[MachineCode], M.[MachineName]
FROM [ast].[MaintenanceAssetMachineLink] AS L
LEFT OUTER JOIN [dbo].[ChattelsInfo] AS CI ON L.[GChattelsID] = CI.[GChattelsID]
LEFT OUTER JOIN [dbo].[tblKala] AS K ON CI.[GKalaID] = K.[GKalaID]
LEFT OUTER JOIN [dbo].[Machine] AS M ON L.[GMachineID] = M.[GMachineId] ";

        /// <summary>
        /// Maps the current reader row to a new model by column name, not by ordinal. Each name
        /// read here must exist in the query's result set, so this mapper only fits queries built
        /// on SelectColumns.
        /// </summary>
        private static MaintenanceAssetMachineLinkModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var modelObject = new MaintenanceAssetMachineLinkModel();
            modelObject.MaintenanceAssetMachineLinkID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceAssetMachineLinkID");
            modelObject.GMaintenanceAssetMachineLinkID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceAssetMachineLinkID");
            modelObject.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            modelObject.GChattelsID = MaintenanceDalCommon.GetGuid(iDataReader, "GChattelsID");
            modelObject.GMachineID = MaintenanceDalCommon.GetGuid(iDataReader, "GMachineID");
            modelObject.IsActive = MaintenanceDalCommon.GetBoolean(iDataReader, "IsActive");
            modelObject.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
            modelObject.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
            // The date columns are read as strings, and the write methods send them with a size of
            // 10.
            modelObject.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
            modelObject.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
            modelObject.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
            modelObject.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
            modelObject.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");
            modelObject.ChattelsNo = MaintenanceDalCommon.GetString(iDataReader, "ChattelsNo");
            modelObject.ChattelsName = MaintenanceDalCommon.GetString(iDataReader, "ChattelsName");
            modelObject.PlaqueNo = MaintenanceDalCommon.GetString(iDataReader, "PlaqueNo");
            modelObject.KalaName = MaintenanceDalCommon.GetString(iDataReader, "KalaName");
            modelObject.MachineCode = MaintenanceDalCommon.GetString(iDataReader, "MachineCode");
            modelObject.MachineName = MaintenanceDalCommon.GetString(iDataReader, "MachineName");
            return modelObject;
        }

        /// <summary>
        /// Fills the parameters used by Update's SET and WHERE clauses. GCompanyID, GCreatedBy and
        /// CreatedDate are not added, so those values set at insert time are never changed by
        /// Update.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceAssetMachineLinkModel model)
        {
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAssetMachineLinkID", model.GMaintenanceAssetMachineLinkID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GChattelsID", model.GChattelsID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMachineID", model.GMachineID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive, false);
            // Description is sent with size 500, matching the size used in Insert.
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// درج یک رکورد جدید در جدول [ast].[MaintenanceAssetMachineLink]
        /// </summary>
        public static Guid Insert(MaintenanceAssetMachineLinkModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The empty third argument is passed to ConfigureCommand unchanged. The SQL text is
            // set right after this call.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // GMaintenanceAssetMachineLinkID is not in the column list. Its value is supplied by
            // the database, and the OUTPUT clause returns it as the single scalar result.
            cmd.CommandText = @"INSERT INTO [ast].[MaintenanceAssetMachineLink]
([GCompanyID], [GChattelsID], [GMachineID], [IsActive], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])
OUTPUT INSERTED.[GMaintenanceAssetMachineLinkID]
VALUES (@GCompanyID, @GChattelsID, @GMachineID, @IsActive, @Description, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GChattelsID", model.GChattelsID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMachineID", model.GMachineID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
            Guid insertedGuid;
            try
            {
                // The scalar comes back as an object, so it is turned into text and parsed into
                // the Guid that the caller receives.
                insertedGuid = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Runs whether or not the insert throws. The transaction is passed along with the
                // connection so the helper can handle caller-owned transactions.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return insertedGuid;
        }

        /// <summary>
        /// دریافت یک رکورد با استفاده از شناسه منحصر بفرد آن
        /// </summary>
        public static MaintenanceAssetMachineLinkModel Select(Guid GMaintenanceAssetMachineLinkID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Stays null when no row matches the key, so callers must check for null.
            MaintenanceAssetMachineLinkModel modelObject = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = SelectColumns
                             + @" WHERE L.[GMaintenanceAssetMachineLinkID] = @GMaintenanceAssetMachineLinkID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAssetMachineLinkID", GMaintenanceAssetMachineLinkID, false);
            try
            {
                var iDataReader = cmd.ExecuteReader();
                // Only the first row is read. The link's Guid key is expected to identify at most
                // one row.
                if (iDataReader.Read()) modelObject = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return modelObject;
        }

        /// <summary>
        /// دریافت لیست تمام رکوردها
        /// </summary>
        public static List<MaintenanceAssetMachineLinkModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Returns every link for the company, active or not. Rows are ordered by machine code,
            // machine name and then chattels number. Links with no matching machine row have null
            // sort keys, which SQL Server puts first in ascending order.
            cmd.CommandText = SelectColumns
                             + " WHERE L.[GCompanyID] = @GCompanyID ORDER BY M.[MachineCode], M.[MachineName], CI.[ChattelsNo]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            // The list is created before the query runs, so an empty list is returned when the
            // company has no links.
            var results = new List<MaintenanceAssetMachineLinkModel>();
            try
            {
                var iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read()) results.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return results;
        }

        /// <summary>
        /// ویرایش
        /// </summary>
        public static void Update(MaintenanceAssetMachineLinkModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Locates the row by its Guid key. If no row matches, zero rows are affected, and this
            // method raises no error and returns nothing to signal it.
            cmd.CommandText = @"UPDATE [ast].[MaintenanceAssetMachineLink]
SET [GChattelsID] = @GChattelsID, [GMachineID] = @GMachineID, [IsActive] = @IsActive,
    [Description] = @Description, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate,
    [GOkBy] = @GOkBy, [OkDate] = @OkDate
WHERE [GMaintenanceAssetMachineLinkID] = @GMaintenanceAssetMachineLinkID";
            cmd.CommandType = CommandType.Text;
            // All parameters come from the model, including the key used in WHERE, so the model
            // must carry the Guid of an existing row.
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
        /// حذف یک رکورد با استفاده از شماره اصلی آن
        /// </summary>
        public static void Delete(Guid GMaintenanceAssetMachineLinkID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Deletes by Guid key only, with no company filter. A key that matches nothing deletes
            // nothing and raises no error here.
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceAssetMachineLink] WHERE [GMaintenanceAssetMachineLinkID] = @GMaintenanceAssetMachineLinkID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAssetMachineLinkID", GMaintenanceAssetMachineLinkID, false);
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
        /// واگشت سجل فعال مورد دارایی
        /// </summary>
        public static MaintenanceAssetMachineLinkModel SelectByChattels(Guid GCompanyID, Guid GChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Null is returned when the chattels has no active link in the company.
            MaintenanceAssetMachineLinkModel modelObject = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = SelectColumns
                             + " WHERE L.[GCompanyID] = @GCompanyID AND L.[GChattelsID] = @GChattelsID AND L.[IsActive] = 1";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GChattelsID", GChattelsID, false);
            try
            {
                var iDataReader = cmd.ExecuteReader();
                if (iDataReader.Read()) modelObject = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return modelObject;
        }

        /// <summary>
        /// واگشت سجل ماشین
        /// </summary>
        public static MaintenanceAssetMachineLinkModel SelectByMachine(Guid GCompanyID, Guid GMachineID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Null is returned when the machine has no link in the company.
            MaintenanceAssetMachineLinkModel modelObject = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = SelectColumns
                             + " WHERE L.[GCompanyID] = @GCompanyID AND L.[GMachineID] = @GMachineID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GMachineID", GMachineID, false);
            try
            {
                var iDataReader = cmd.ExecuteReader();
                if (iDataReader.Read()) modelObject = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return modelObject;
        }

        /// <summary>
        /// واگشت فهرست ماشین ها
        /// </summary>
        public static List<MaintenanceAssetMachineLinkModel> SelectMachines(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The alias renames GMachineId to GMachineID so that the column name read below
            // matches. This query covers all machines and has no company filter.
            cmd.CommandText = @"SELECT [GMachineId] AS [GMachineID], [MachineCode], [MachineName]
FROM [dbo].[Machine]
ORDER BY [MachineCode], [MachineName]";
            cmd.CommandType = CommandType.Text;
            var results = new List<MaintenanceAssetMachineLinkModel>();
            try
            {
                var iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    // The link model is used only to carry machine data. Its link, company,
                    // chattels and audit fields keep their default values, so these objects must
                    // not be passed to Insert or Update.
                    var model = new MaintenanceAssetMachineLinkModel();
                    model.GMachineID = MaintenanceDalCommon.GetGuid(iDataReader, "GMachineID");
                    model.MachineCode = MaintenanceDalCommon.GetString(iDataReader, "MachineCode");
                    model.MachineName = MaintenanceDalCommon.GetString(iDataReader, "MachineName");
                    results.Add(model);
                }
                iDataReader.Close();
            }
            finally
            {
                // Called in finally like the other methods, so the connection is handed back even
                // when reading fails.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return results;
        }
    }
}
