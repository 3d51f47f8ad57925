/*
 * Reads and writes maintenance workshop rows in [ast].[MaintenanceWorkshop] through parameterized
 * SQL text commands. Each public method follows the same pattern: it gets a command from
 * DorsanexConnectionManager.ConfigureCommand, which may use the caller's connection and
 * transaction, and binds values through MaintenanceDalCommon.AddParameter. It then executes the
 * command and, in a finally block, hands the command's connection and the transaction to
 * CloseConnection. The three read methods select an identical column list and share
 * ConvertDataRowToObject. That column list includes SubDetailCode and SubDetailName, which come
 * from a left join to [dbo].[tblSubDetailGroup] rather than from the workshop table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Holds no state; every member is static, so calls from different threads share nothing here
    /// beyond what the connection manager supplies.
    /// </summary>
    public sealed class MaintenanceWorkshopDAL
    {
        /// <summary>
        /// Copies the reader's current row into a new model by column name, so the caller must
        /// already have called Read and got true. Every column named here must appear in the SELECT
        /// list; all three queries in this class list the same columns, so a column added here must
        /// be added to each of them.
        /// </summary>
        private static MaintenanceWorkshopModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var model = new MaintenanceWorkshopModel();

            model.MaintenanceWorkshopID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceWorkshopID");
            model.GMaintenanceWorkshopID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceWorkshopID");
            model.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            model.WorkshopCode = MaintenanceDalCommon.GetString(iDataReader, "WorkshopCode");
            model.WorkshopName = MaintenanceDalCommon.GetString(iDataReader, "WorkshopName");
            model.WorkshopTypeCode = MaintenanceDalCommon.GetByte(iDataReader, "WorkshopTypeCode");
            // GSubDetailID is the workshop's own column, while the two fields after it come from
            // the joined table and are never written back by Insert or Update.
            model.GSubDetailID = MaintenanceDalCommon.GetGuid(iDataReader, "GSubDetailID");
            model.SubDetailCode = MaintenanceDalCommon.GetString(iDataReader, "SubDetailCode");
            model.SubDetailName = MaintenanceDalCommon.GetString(iDataReader, "SubDetailName");
            model.ContactPerson = MaintenanceDalCommon.GetString(iDataReader, "ContactPerson");
            model.Phone = MaintenanceDalCommon.GetString(iDataReader, "Phone");
            model.DefaultRepairDays = MaintenanceDalCommon.GetInt32(iDataReader, "DefaultRepairDays");
            model.DefaultWarrantyDays = MaintenanceDalCommon.GetInt32(iDataReader, "DefaultWarrantyDays");
            model.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
            model.IsActive = MaintenanceDalCommon.GetBoolean(iDataReader, "IsActive");
            model.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
            // The date fields are carried as strings on read, and Insert and Update bind them with
            // the same length 10 as a string value.
            model.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
            model.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
            model.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
            model.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
            model.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");

            return model;
        }

        /// <summary>
        /// Binds the key plus exactly the columns that Update's SET clause assigns. GCompanyID,
        /// GCreatedBy and CreatedDate are not bound, so an update can never move a workshop to
        /// another company or rewrite its creation data. The lengths passed with string values
        /// match those used in Insert and should stay in step with them.
        /// </summary>
        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceWorkshopModel model)
        {
            // Used only by the WHERE clause; SqlClient matches text-command parameters by name, so
            // the order of these calls does not matter.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceWorkshopID", model.GMaintenanceWorkshopID);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopCode", model.WorkshopCode, 20);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopName", model.WorkshopName, 200);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopTypeCode", model.WorkshopTypeCode);
            MaintenanceDalCommon.AddParameter(cmd, "@GSubDetailID", model.GSubDetailID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@ContactPerson", model.ContactPerson, 150, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Phone", model.Phone, 50, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DefaultRepairDays", model.DefaultRepairDays, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DefaultWarrantyDays", model.DefaultWarrantyDays, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Adds one workshop and returns the GMaintenanceWorkshopID that the database generated for
        /// it, read back through OUTPUT INSERTED. The model's own GMaintenanceWorkshopID and
        /// MaintenanceWorkshopID are ignored, and the model is not updated with the new key, so the
        /// caller must use the returned value.
        /// </summary>
        public static Guid Insert(MaintenanceWorkshopModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText =
                "INSERT INTO [ast].[MaintenanceWorkshop] ([GCompanyID], [WorkshopCode], [WorkshopName], [WorkshopTypeCode], " +
                "[GSubDetailID], [ContactPerson], [Phone], [DefaultRepairDays], [DefaultWarrantyDays], [Description], " +
                "[IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])\n" +
                "OUTPUT INSERTED.[GMaintenanceWorkshopID]\n" +
                "VALUES (@GCompanyID, @WorkshopCode, @WorkshopName, @WorkshopTypeCode, " +
                "@GSubDetailID, @ContactPerson, @Phone, @DefaultRepairDays, @DefaultWarrantyDays, @Description, " +
                "@IsActive, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";

            cmd.CommandType = CommandType.Text;
            // Each placeholder in the VALUES list needs a parameter of the same name here; a name
            // missing or misspelled makes SQL Server reject the statement when it runs.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopCode", model.WorkshopCode, 20);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopName", model.WorkshopName, 200);
            MaintenanceDalCommon.AddParameter(cmd, "@WorkshopTypeCode", model.WorkshopTypeCode);
            MaintenanceDalCommon.AddParameter(cmd, "@GSubDetailID", model.GSubDetailID, true);
            MaintenanceDalCommon.AddParameter(cmd, "@ContactPerson", model.ContactPerson, 150, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Phone", model.Phone, 50, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DefaultRepairDays", model.DefaultRepairDays, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DefaultWarrantyDays", model.DefaultWarrantyDays, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);

            Guid result;
            try
            {
                // The OUTPUT clause makes the insert return a single row with a single column,
                // which ExecuteScalar yields. It goes through its string form into a Guid. If the
                // insert fails, the exception propagates and the finally block still runs.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Runs whether or not execution threw, passing both the command's connection and
                // the caller's transaction to the connection manager.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return result;
        }

        /// <summary>
        /// Returns the workshop with the given key, or null when no row matches. Because the join
        /// is a left outer join, a workshop is still returned when its GSubDetailID has no matching
        /// row in tblSubDetailGroup; the sub-detail columns are then database nulls, and
        /// MaintenanceDalCommon decides how they are read.
        /// </summary>
        public static MaintenanceWorkshopModel Select(Guid GMaintenanceWorkshopID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceWorkshopModel model = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText =
                "SELECT MW.[MaintenanceWorkshopID], MW.[GMaintenanceWorkshopID], MW.[GCompanyID], MW.[WorkshopCode], MW.[WorkshopName], MW.[WorkshopTypeCode], MW.[GSubDetailID],\n" +
                "       SD.[SubDetailCode], SD.[SubDetailName],\n" +
                "       MW.[ContactPerson], MW.[Phone], MW.[DefaultRepairDays], MW.[DefaultWarrantyDays], MW.[Description], MW.[IsActive],\n" +
                "       MW.[GCreatedBy], MW.[CreatedDate], MW.[GLastUpdatedBy], MW.[LastUpdatedDate], MW.[GOkBy], MW.[OkDate]\n" +
                "FROM [ast].[MaintenanceWorkshop] AS MW\n" +
                "LEFT OUTER JOIN [dbo].[tblSubDetailGroup] AS SD ON MW.[GSubDetailID] = SD.[GSubDetailID]\n" +
                "WHERE MW.[GMaintenanceWorkshopID] = @GMaintenanceWorkshopID";

            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceWorkshopID", GMaintenanceWorkshopID);

            try
            {
                var reader = cmd.ExecuteReader();
                // Reads at most one row. If more rows matched the key, only the first would be
                // mapped and the rest ignored.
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
        /// Returns every workshop of the company, active and inactive, ordered by
        /// MaintenanceWorkshopID. When the company has none, the result is an empty list, not null.
        /// </summary>
        public static List<MaintenanceWorkshopModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText =
                "SELECT MW.[MaintenanceWorkshopID], MW.[GMaintenanceWorkshopID], MW.[GCompanyID], MW.[WorkshopCode], MW.[WorkshopName], MW.[WorkshopTypeCode], MW.[GSubDetailID],\n" +
                "       SD.[SubDetailCode], SD.[SubDetailName],\n" +
                "       MW.[ContactPerson], MW.[Phone], MW.[DefaultRepairDays], MW.[DefaultWarrantyDays], MW.[Description], MW.[IsActive],\n" +
                "       MW.[GCreatedBy], MW.[CreatedDate], MW.[GLastUpdatedBy], MW.[LastUpdatedDate], MW.[GOkBy], MW.[OkDate]\n" +
                "FROM [ast].[MaintenanceWorkshop] AS MW\n" +
                "LEFT OUTER JOIN [dbo].[tblSubDetailGroup] AS SD ON MW.[GSubDetailID] = SD.[GSubDetailID]\n" +
                "WHERE MW.[GCompanyID] = @GCompanyID\n" +
                "ORDER BY MW.[MaintenanceWorkshopID]";

            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);

            var list = new List<MaintenanceWorkshopModel>();
            try
            {
                var reader = cmd.ExecuteReader();
                // Each Read advances to the next row, and ConvertDataRowToObject builds a fresh
                // model for it, so the list holds one independent object per row.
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
        /// Overwrites every column in the SET clause with the model's current values. Any field the
        /// caller left unset is written too, so a partial edit should start from a model loaded
        /// with Select. The affected-row count is not checked, so a key that matches nothing
        /// returns without error.
        /// </summary>
        public static void Update(MaintenanceWorkshopModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText =
                "UPDATE [ast].[MaintenanceWorkshop] SET " +
                "[WorkshopCode] = @WorkshopCode, [WorkshopName] = @WorkshopName, [WorkshopTypeCode] = @WorkshopTypeCode, " +
                "[GSubDetailID] = @GSubDetailID, [ContactPerson] = @ContactPerson, [Phone] = @Phone, " +
                "[DefaultRepairDays] = @DefaultRepairDays, [DefaultWarrantyDays] = @DefaultWarrantyDays, [Description] = @Description, " +
                "[IsActive] = @IsActive, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, " +
                "[GOkBy] = @GOkBy, [OkDate] = @OkDate " +
                "WHERE [GMaintenanceWorkshopID] = @GMaintenanceWorkshopID";

            cmd.CommandType = CommandType.Text;
            // Parameters come from the shared helper, so a column added to the SET clause also
            // needs a line in AddUpdateParameters.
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
        /// Deletes the workshop with the given key. A key that matches no row affects nothing and
        /// raises no error, and the row count is not returned.
        /// </summary>
        public static void Delete(Guid GMaintenanceWorkshopID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "DELETE FROM [ast].[MaintenanceWorkshop] WHERE [GMaintenanceWorkshopID] = @GMaintenanceWorkshopID";

            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceWorkshopID", GMaintenanceWorkshopID);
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
        /// Returns only active workshop records (IsActive = 1) ordered by code.
        /// </summary>
        public static List<MaintenanceWorkshopModel> SelectAllActive(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Starts empty, so a company with no active workshops yields an empty list rather than
            // null.
            var models = new List<MaintenanceWorkshopModel>();
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            // Differs from SelectAll only in the IsActive = 1 filter and in ordering by
            // WorkshopCode instead of MaintenanceWorkshopID; the column list must stay identical,
            // or ConvertDataRowToObject fails on a missing column.
            cmd.CommandText =
                "SELECT MW.[MaintenanceWorkshopID], MW.[GMaintenanceWorkshopID], MW.[GCompanyID], MW.[WorkshopCode], MW.[WorkshopName], MW.[WorkshopTypeCode], MW.[GSubDetailID],\n" +
                "       SD.[SubDetailCode], SD.[SubDetailName],\n" +
                "       MW.[ContactPerson], MW.[Phone], MW.[DefaultRepairDays], MW.[DefaultWarrantyDays], MW.[Description], MW.[IsActive],\n" +
                "       MW.[GCreatedBy], MW.[CreatedDate], MW.[GLastUpdatedBy], MW.[LastUpdatedDate], MW.[GOkBy], MW.[OkDate]\n" +
                "FROM [ast].[MaintenanceWorkshop] AS MW\n" +
                "LEFT OUTER JOIN [dbo].[tblSubDetailGroup] AS SD ON MW.[GSubDetailID] = SD.[GSubDetailID]\n" +
                "WHERE MW.[GCompanyID] = @GCompanyID AND MW.[IsActive] = 1\n" +
                "ORDER BY MW.[WorkshopCode]";

            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID);

            try
            {
                var reader = cmd.ExecuteReader();
                // Rows are mapped one at a time while the reader is open, so the connection stays
                // busy until the loop finishes and the reader is closed.
                while (reader.Read())
                    models.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return models;
        }
    }
}
