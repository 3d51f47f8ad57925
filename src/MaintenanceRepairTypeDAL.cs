/*
 * Data access for repair-type rows of the ast.MaintenanceRepairType table, with insert, lookup by
 * GUID, per-company listing, update and delete. Every public method builds a command on the
 * caller's connection and transaction through DorsanexConnectionManager.ConfigureCommand, runs
 * plain SQL with parameters, and hands the connection and that same transaction to CloseConnection
 * in a finally block, so this runs even when the query throws. The three SELECT methods share
 * ConvertDataRowToObject, so their column lists must stay in step with the names it reads. Update
 * takes its parameters from AddUpdateParameters, while Insert binds its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class MaintenanceRepairTypeDAL
    {
        /// <summary>
        /// Maps the reader's current row by column name, so the caller must already have called
        /// Read and got true. Every SELECT here lists all 15 columns this reads. A column renamed
        /// in a query but not here would fail at the name lookup. Dates come back as strings
        /// through GetString, matching the size-10 string parameters used on write.
        /// </summary>
        private static MaintenanceRepairTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MaintenanceRepairTypeModel model = new MaintenanceRepairTypeModel();
            model.MaintenanceRepairTypeID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceRepairTypeID");
            model.GMaintenanceRepairTypeID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairTypeID");
            model.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
            model.RepairTypeCode = MaintenanceDalCommon.GetString(iDataReader, "RepairTypeCode");
            model.RepairTypeTitle = MaintenanceDalCommon.GetString(iDataReader, "RepairTypeTitle");
            model.RepairCategoryCode = MaintenanceDalCommon.GetByte(iDataReader, "RepairCategoryCode");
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

        private static void AddUpdateParameters(SqlCommand cmd, MaintenanceRepairTypeModel model)
        {
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairTypeID", model.GMaintenanceRepairTypeID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairTypeCode", model.RepairTypeCode, 20, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairTypeTitle", model.RepairTypeTitle, 150, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairCategoryCode", model.RepairCategoryCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DisplayOrder", model.DisplayOrder, false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
        }

        /// <summary>
        /// Returns the GUID of the new row. The column list leaves out MaintenanceRepairTypeID and
        /// GMaintenanceRepairTypeID, so any GMaintenanceRepairTypeID already set on the model is
        /// ignored, and the value returned is the one the table produced.
        /// </summary>
        public static Guid Insert(MaintenanceRepairTypeModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // OUTPUT INSERTED returns the new row's GUID as a one-row, one-column result, which is
            // why ExecuteScalar is used instead of ExecuteNonQuery.
            cmd.CommandText = @"INSERT INTO [ast].[MaintenanceRepairType] ([GCompanyID], [RepairTypeCode], [RepairTypeTitle], [RepairCategoryCode], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])
OUTPUT INSERTED.[GMaintenanceRepairTypeID]
VALUES (@GCompanyID, @RepairTypeCode, @RepairTypeTitle, @RepairCategoryCode, @Description, @DisplayOrder, @IsActive, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
            cmd.CommandType = CommandType.Text;
            // Unlike AddUpdateParameters, this binds GCompanyID and the creation fields, because
            // only an insert sets them.
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairTypeCode", model.RepairTypeCode, 20, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairTypeTitle", model.RepairTypeTitle, 150, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairCategoryCode", model.RepairCategoryCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 500, true);
            MaintenanceDalCommon.AddParameter(cmd, "@DisplayOrder", model.DisplayOrder, false);
            MaintenanceDalCommon.AddParameter(cmd, "@IsActive", model.IsActive, false);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);

            Guid returnValue;
            try
            {
                // ExecuteScalar gives the first column of the first row. It is turned into text
                // and parsed back into a Guid, so the OUTPUT column must stay the only one in the
                // result.
                returnValue = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns null when no row has the given GUID. If more than one row matched, only the
        /// first read would be mapped.
        /// </summary>
        public static MaintenanceRepairTypeModel Select(Guid GMaintenanceRepairTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceRepairTypeModel model = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"SELECT [MaintenanceRepairTypeID], [GMaintenanceRepairTypeID], [GCompanyID], [RepairTypeCode], [RepairTypeTitle], [RepairCategoryCode], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairType] WHERE [GMaintenanceRepairTypeID] = @GMaintenanceRepairTypeID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairTypeID", GMaintenanceRepairTypeID, false);

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // The reader is closed explicitly before the connection, because an exception thrown
                // earlier would skip the reader close; the connection close still runs.
                if (iDataReader.Read())
                    model = ConvertDataRowToObject(iDataReader);
                // Closing the reader before CloseConnection frees the connection for the next
                // command on the same transaction.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Returns every row of the company, active or not, in MaintenanceRepairTypeID order. A
        /// company with no rows gets an empty list, not null.
        /// </summary>
        public static List<MaintenanceRepairTypeModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Ordering by the numeric ID rather than DisplayOrder gives insertion order.
            // SelectAllActive sorts by DisplayOrder instead.
            cmd.CommandText = @"SELECT [MaintenanceRepairTypeID], [GMaintenanceRepairTypeID], [GCompanyID], [RepairTypeCode], [RepairTypeTitle], [RepairCategoryCode], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairType] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceRepairTypeID]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);

            List<MaintenanceRepairTypeModel> MaintenanceRepairTypeList = new List<MaintenanceRepairTypeModel>();
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                    MaintenanceRepairTypeList.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return MaintenanceRepairTypeList;
        }

        /// <summary>
        /// Matches the row by model.GMaintenanceRepairTypeID. The count of affected rows is
        /// discarded, so an unknown GUID updates nothing and raises no error.
        /// </summary>
        public static void Update(MaintenanceRepairTypeModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"UPDATE [ast].[MaintenanceRepairType] SET [RepairTypeCode] = @RepairTypeCode, [RepairTypeTitle] = @RepairTypeTitle, [RepairCategoryCode] = @RepairCategoryCode, [Description] = @Description, [DisplayOrder] = @DisplayOrder, [IsActive] = @IsActive, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceRepairTypeID] = @GMaintenanceRepairTypeID";
            cmd.CommandType = CommandType.Text;
            // The parameter names bound by AddUpdateParameters must match the placeholders in the
            // UPDATE text above.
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
        /// Removes the row with this GUID. As with Update, the count of affected rows is discarded,
        /// so a missing row passes silently.
        /// </summary>
        public static void Delete(Guid GMaintenanceRepairTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"DELETE FROM [ast].[MaintenanceRepairType] WHERE [GMaintenanceRepairTypeID] = @GMaintenanceRepairTypeID";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairTypeID", GMaintenanceRepairTypeID, false);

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
        /// Same row mapping as SelectAll, but only rows with IsActive = 1 are returned. They are
        /// sorted by DisplayOrder, with RepairTypeCode breaking ties.
        /// </summary>
        public static List<MaintenanceRepairTypeModel> SelectAllActive(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenanceRepairTypeModel> list = new List<MaintenanceRepairTypeModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Example of the sort: rows (DisplayOrder 2, code B), (1, Z) and (1, A) come back as
            // A, Z, B. Equal display orders fall back to the code.
            cmd.CommandText = @"SELECT [MaintenanceRepairTypeID], [GMaintenanceRepairTypeID], [GCompanyID], [RepairTypeCode], [RepairTypeTitle], [RepairCategoryCode], [Description], [DisplayOrder], [IsActive], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairType] WHERE [GCompanyID] = @GCompanyID AND [IsActive] = 1 ORDER BY [DisplayOrder], [RepairTypeCode]";
            cmd.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
            try
            {
                // Each Read moves to the next row before ConvertDataRowToObject maps it. The loop
                // ends when Read returns false, leaving the list empty if no active rows exist.
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                    list.Add(ConvertDataRowToObject(iDataReader));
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
