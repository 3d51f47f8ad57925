/*
 * Maps rows of the repair-order header table to MaintenanceRepairOrderModel objects and back,
 * using parameterised SQL for insert, read, update and delete, plus two helpers for order numbers.
 * Every public method builds its command with DorsanexConnectionManager.ConfigureCommand from the
 * optional connection and transaction, runs it, and passes the connection and transaction to
 * CloseConnection in a finally block, even when execution throws. Both read methods share one
 * SELECT text and one row mapper, so the two must list the same columns. GetNextRepairOrderNo and
 * ExistsRepairOrderNo both scope order numbers by company and financial year.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// All members are static and the class holds no fields, so each call depends only on its
    /// arguments and the database.
    /// </summary>
    public sealed class MaintenanceRepairOrderDAL
    {
        /// <summary>
        /// Copies one reader row into a new model by column name. It expects the column set
        /// SelectSql yields, including the four computed display columns at the end, so any query
        /// fed here must supply them too. Date columns are read as strings, not DateTime values.
        /// </summary>
        private static MaintenanceRepairOrderModel ConvertDataRowToObject(IDataReader r)
        {
            var m = new MaintenanceRepairOrderModel();
            m.MaintenanceRepairOrderID = MaintenanceDalCommon.GetInt32(r, "MaintenanceRepairOrderID");
            m.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(r, "GMaintenanceRepairOrderID");
            m.GCompanyID = MaintenanceDalCommon.GetGuid(r, "GCompanyID");
            m.RepairOrderNo = MaintenanceDalCommon.GetString(r, "RepairOrderNo");
            m.RepairOrderDate = MaintenanceDalCommon.GetString(r, "RepairOrderDate");
            m.FinancialYear = MaintenanceDalCommon.GetInt32(r, "FinancialYear");
            m.StatusCode = MaintenanceDalCommon.GetInt32(r, "StatusCode");
            m.PriorityCode = MaintenanceDalCommon.GetByte(r, "PriorityCode");
            m.RequestDescription = MaintenanceDalCommon.GetString(r, "RequestDescription");
            m.GRequestedBy = MaintenanceDalCommon.GetGuid(r, "GRequestedBy");
            m.RequestDate = MaintenanceDalCommon.GetString(r, "RequestDate");
            m.Description = MaintenanceDalCommon.GetString(r, "Description");
            m.GCreatedBy = MaintenanceDalCommon.GetGuid(r, "GCreatedBy");
            m.CreatedDate = MaintenanceDalCommon.GetString(r, "CreatedDate");
            m.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(r, "GLastUpdatedBy");
            m.LastUpdatedDate = MaintenanceDalCommon.GetString(r, "LastUpdatedDate");
            m.GOkBy = MaintenanceDalCommon.GetGuid(r, "GOkBy");
            m.OkDate = MaintenanceDalCommon.GetString(r, "OkDate");
            m.RequestedByName = MaintenanceDalCommon.GetString(r, "RequestedByName");
            m.SubjectSummary = MaintenanceDalCommon.GetString(r, "SubjectSummary");
            m.FailureTypeTitle = MaintenanceDalCommon.GetString(r, "FailureTypeTitle");
            m.CurrentStatusTitle = MaintenanceDalCommon.GetString(r, "CurrentStatusTitle");
            return m;
        }

        /// <summary>
        /// Each order gets its requester's user name and, through OUTER APPLY, only its first item
        /// by item ID, which feeds the subject summary, failure type and current status title.
        /// Orders with no items still come back with those columns empty, since each joined value
        /// is wrapped in ISNULL or falls to the CASE ELSE. Subject type 1 summarises the goods
        /// number and name plus any serial, type 2 the chattel number and name plus any plaque. The
        /// status title is looked up for the order's company with status type 1.
        /// </summary>
        private static string SelectSql => @"
SELECT O.[MaintenanceRepairOrderID], O.[GMaintenanceRepairOrderID], O.[GCompanyID],
       O.[RepairOrderNo], O.[RepairOrderDate], O.[FinancialYear], O.[StatusCode], O.[PriorityCode],
       O.[RequestDescription], O.[GRequestedBy], O.[RequestDate], O.[Description],
       O.[GCreatedBy], O.[CreatedDate], O.[GLastUpdatedBy], O.[LastUpdatedDate], O.[GOkBy], O.[OkDate],
       ISNULL(U.[uName], N'') AS [RequestedByName],
       CASE I.[MaintenanceSubjectTypeCode]
            WHEN 1 THEN LTRIM(RTRIM(ISNULL(K.[KalaNo], N'') + N' - ' + ISNULL(K.[KalaName], N'') +
                       CASE WHEN ISNULL(I.[SerialNo], N'') = N'' THEN N'' ELSE N' / سریال: ' + I.[SerialNo] END))
            WHEN 2 THEN LTRIM(RTRIM(ISNULL(C.[ChattelsNo], N'') + N' - ' + ISNULL(C.[ChattelsName], N'') +
                       CASE WHEN ISNULL(C.[PlaqueNo], N'') = N'' THEN N'' ELSE N' / پلاک: ' + C.[PlaqueNo] END))
            ELSE N'' END AS [SubjectSummary],
       ISNULL(F.[FailureTypeTitle], N'') AS [FailureTypeTitle],
       ISNULL(S.[StatusTitle], N'') AS [CurrentStatusTitle]
FROM [ast].[MaintenanceRepairOrder] AS O
LEFT JOIN [dbo].[TUA_User] AS U ON O.[GRequestedBy] = U.[GuCode]
OUTER APPLY
(
    SELECT TOP 1 X.*
    FROM [ast].[MaintenanceRepairOrderItem] AS X
    WHERE X.[GMaintenanceRepairOrderID] = O.[GMaintenanceRepairOrderID]
    ORDER BY X.[MaintenanceRepairOrderItemID]
) AS I
LEFT JOIN [dbo].[tblKala] AS K ON I.[GKalaID] = K.[GKalaID]
LEFT JOIN [dbo].[ChattelsInfo] AS C ON I.[GChattelsID] = C.[GChattelsID]
LEFT JOIN [ast].[MaintenanceFailureType] AS F ON I.[GMaintenanceFailureTypeID] = F.[GMaintenanceFailureTypeID]
LEFT JOIN [ast].[MaintenanceStatus] AS S ON S.[GCompanyID] = O.[GCompanyID]
    AND S.[StatusTypeCode] = 1 AND S.[StatusCode] = I.[CurrentStatusCode] ";

        /// <summary>
        /// Binds the sixteen insert columns; 20, 10, 2000 and 1000 size the string parameters. The
        /// final boolean is false only for company, order number, order date, financial year and
        /// status code.
        /// </summary>
        private static void AddInsertParameters(SqlCommand cmd, MaintenanceRepairOrderModel m)
        {
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", m.GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairOrderNo", m.RepairOrderNo, 20, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairOrderDate", m.RepairOrderDate, 10, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FinancialYear", m.FinancialYear, false);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusCode", m.StatusCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@PriorityCode", m.PriorityCode, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RequestDescription", m.RequestDescription, 2000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GRequestedBy", m.GRequestedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RequestDate", m.RequestDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", m.Description, 1000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", m.GCreatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", m.CreatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", m.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", m.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", m.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", m.OkDate, 10, true);
        }

        /// <summary>
        /// Neither ID property of the model is sent; the database supplies the key and OUTPUT
        /// INSERTED returns the GUID, so a caller needing the new key must use the return value
        /// rather than m.
        /// </summary>
        public static Guid Insert(MaintenanceRepairOrderModel m, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"INSERT INTO [ast].[MaintenanceRepairOrder]
([GCompanyID],[RepairOrderNo],[RepairOrderDate],[FinancialYear],[StatusCode],[PriorityCode],[RequestDescription],[GRequestedBy],[RequestDate],[Description],[GCreatedBy],[CreatedDate],[GLastUpdatedBy],[LastUpdatedDate],[GOkBy],[OkDate])
OUTPUT INSERTED.[GMaintenanceRepairOrderID]
VALUES (@GCompanyID,@RepairOrderNo,@RepairOrderDate,@FinancialYear,@StatusCode,@PriorityCode,@RequestDescription,@GRequestedBy,@RequestDate,@Description,@GCreatedBy,@CreatedDate,@GLastUpdatedBy,@LastUpdatedDate,@GOkBy,@OkDate)";
            AddInsertParameters(cmd, m);
            Guid id;
            try
            {
                // The scalar is the single OUTPUT column; ToString and new Guid turn it into the
                // returned key, and a failed insert throws from ExecuteScalar before any value is
                // assigned.
                id = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return id;
        }

        /// <summary>
        /// Returns the order with the given GUID, or null when no row matches; only the first row
        /// read is mapped.
        /// </summary>
        public static MaintenanceRepairOrderModel Select(Guid id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            MaintenanceRepairOrderModel m = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // SelectSql ends in a space, so the WHERE clause can be appended without a separator.
            cmd.CommandText = SelectSql + " WHERE O.[GMaintenanceRepairOrderID]=@ID";
            MaintenanceDalCommon.AddParameter(cmd, "@ID", id, false);
            try
            {
                IDataReader r = cmd.ExecuteReader();
                if (r.Read()) m = ConvertDataRowToObject(r);
                r.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return m;
        }

        /// <summary>
        /// Returns every order of one company, highest MaintenanceRepairOrderID first, or an empty
        /// list, not null, when the company has none.
        /// </summary>
        public static List<MaintenanceRepairOrderModel> SelectAll(Guid company, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var list = new List<MaintenanceRepairOrderModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = SelectSql + " WHERE O.[GCompanyID]=@GCompanyID ORDER BY O.[MaintenanceRepairOrderID] DESC";
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", company, false);
            try
            {
                IDataReader r = cmd.ExecuteReader();
                while (r.Read()) list.Add(ConvertDataRowToObject(r));
                r.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Rewrites the editable header fields of the order matched by GUID. Company, creator and
        /// creation date are not in the SET list, so they keep the values written at insert. If no
        /// row matches, nothing changes and no error is raised, since the affected-row count is
        /// discarded.
        /// </summary>
        public static void Update(MaintenanceRepairOrderModel m, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"UPDATE [ast].[MaintenanceRepairOrder] SET
[RepairOrderNo]=@RepairOrderNo,[RepairOrderDate]=@RepairOrderDate,[FinancialYear]=@FinancialYear,[StatusCode]=@StatusCode,
[PriorityCode]=@PriorityCode,[RequestDescription]=@RequestDescription,[GRequestedBy]=@GRequestedBy,[RequestDate]=@RequestDate,[Description]=@Description,
[GLastUpdatedBy]=@GLastUpdatedBy,[LastUpdatedDate]=@LastUpdatedDate,[GOkBy]=@GOkBy,[OkDate]=@OkDate
WHERE [GMaintenanceRepairOrderID]=@GMaintenanceRepairOrderID";
            // The key parameter only selects the row in WHERE; it is never written.
            MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", m.GMaintenanceRepairOrderID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairOrderNo", m.RepairOrderNo, 20, false);
            MaintenanceDalCommon.AddParameter(cmd, "@RepairOrderDate", m.RepairOrderDate, 10, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FinancialYear", m.FinancialYear, false);
            MaintenanceDalCommon.AddParameter(cmd, "@StatusCode", m.StatusCode, false);
            MaintenanceDalCommon.AddParameter(cmd, "@PriorityCode", m.PriorityCode, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RequestDescription", m.RequestDescription, 2000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GRequestedBy", m.GRequestedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@RequestDate", m.RequestDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@Description", m.Description, 1000, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", m.GLastUpdatedBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", m.LastUpdatedDate, 10, true);
            MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", m.GOkBy, true);
            MaintenanceDalCommon.AddParameter(cmd, "@OkDate", m.OkDate, 10, true);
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
        /// Removes only the header row with this GUID; a GUID that matches nothing leaves the table
        /// unchanged without error.
        /// </summary>
        public static void Delete(Guid id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "DELETE FROM [ast].[MaintenanceRepairOrder] WHERE [GMaintenanceRepairOrderID]=@ID";
            MaintenanceDalCommon.AddParameter(cmd, "@ID", id, false);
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
        /// Proposes the next order number for a company and financial year: the prefix followed by
        /// a six-digit, zero-padded counter one above the highest numeric tail already used with
        /// that prefix.
        /// </summary>
        public static string GetNextRepairOrderNo(Guid company, int financialYear, string prefix, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // A null prefix becomes empty, so the query then matches every number of that company
            // and year and reads the counter from the first character.
            prefix = prefix ?? string.Empty;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // With prefix RO and existing RO000007 and RO000012, SUBSTRING from position
            // LEN('RO')+1 = 3 yields 000007 and 000012, TRY_CONVERT gives 7 and 12, and MAX+1 is
            // 13. RIGHT('000000'+'13', 6) then returns RO000013. Tails that are not numbers
            // convert to NULL and MAX ignores them. With no matching row MAX is NULL, so the
            // counter starts at 1, giving RO000001.
            cmd.CommandText = @"
DECLARE @N int;
SELECT @N=ISNULL(MAX(TRY_CONVERT(int,SUBSTRING([RepairOrderNo],LEN(@Prefix)+1,20))),0)+1
FROM [ast].[MaintenanceRepairOrder]
WHERE [GCompanyID]=@GCompanyID AND [FinancialYear]=@FinancialYear
  AND [RepairOrderNo] LIKE @Prefix + N'%';
SELECT @Prefix + RIGHT(N'000000' + CONVERT(nvarchar(10),@N),6);";
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", company, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FinancialYear", financialYear, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Prefix", prefix, 10, false);
            string no;
            try
            {
                // The number is only computed here, not stored; nothing is inserted, so an order
                // must still be saved with it separately.
                no = System.Convert.ToString(cmd.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return no;
        }

        /// <summary>
        /// Reports whether an order number is already used in the given company and financial year,
        /// ignoring the order whose GUID is excludeID so that an order being edited does not clash
        /// with its own number.
        /// </summary>
        public static bool ExistsRepairOrderNo(Guid company, int financialYear, string no, Guid excludeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // COUNT(1) counts the matching rows; the @ExcludeID IS NULL branch drops the exclusion
            // when the parameter is bound as NULL.
            cmd.CommandText = @"SELECT COUNT(1) FROM [ast].[MaintenanceRepairOrder]
WHERE [GCompanyID]=@GCompanyID AND [FinancialYear]=@FinancialYear AND [RepairOrderNo]=@No
AND (@ExcludeID IS NULL OR [GMaintenanceRepairOrderID]<>@ExcludeID)";
            MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", company, false);
            MaintenanceDalCommon.AddParameter(cmd, "@FinancialYear", financialYear, false);
            MaintenanceDalCommon.AddParameter(cmd, "@No", no, 20, false);
            MaintenanceDalCommon.AddParameter(cmd, "@ExcludeID", excludeID, true);
            int count;
            try
            {
                count = System.Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            // Any positive count reports true, whether one or several orders already hold the
            // number.
            return count > 0;
        }
    }
}
