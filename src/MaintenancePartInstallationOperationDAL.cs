/*
 * Handles the data side of issuing one unit of a part from a stock inventory against a
 * repair-order item and recording it as a stock order. SelectWaiting lists the items waiting for
 * this step, each with the inventory its part should come from. LockItem, GetLatestAttemptID,
 * HasInstallationStockLink, ResolveSourceInventory and IsTargetAssetInService let a caller
 * re-check one item inside its own transaction. GetNextOrderStockNo and OrderStockNoExists propose
 * and test an order number. CreateInstallationIssue then checks the balances and writes a stock
 * order header, one item, a SanadKala movement and, for serial parts, a Serial movement. The
 * transaction-bound methods share the caller's connection and transaction and leave commit or
 * rollback to it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing is shared between calls except the
    /// database. Each method builds its own command through ConfigureCommand from the connection
    /// and transaction it is given.
    /// </summary>
    public sealed class MaintenancePartInstallationOperationDAL
    {
        /// <summary>
        /// Returns each company item with subject type code 1 and current status 120, newest repair
        /// order and newest item first, or an empty list when none match. The optional connection
        /// and transaction go to ConfigureCommand, and the same transaction value goes back to
        /// CloseConnection.
        /// </summary>
        public static List<MaintenancePartInstallationOperationModel> SelectWaiting(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var list = new List<MaintenancePartInstallationOperationModel>();
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Text and numeric columns are wrapped in ISNULL so Map never meets NULL for them, and
            // missing GUIDs come back as Guid.Empty. The source inventory follows the newest stock
            // link with code 1 or 4. Code 4 picks the setting's repaired-part inventory; code 1,
            // or no link at all, picks the removed-part inventory. For example, link 7 with code 1
            // and link 9 with code 4 give link 9, so GRepairedPartInvID. The attempt is the one
            // with the highest AttemptNo, ties going to the highest attempt ID.
            cmd.CommandText = @"SELECT
 R.GMaintenanceRepairOrderID,R.RepairOrderNo,R.RepairOrderDate,R.PriorityCode,
 I.GCompanyID,I.GMaintenanceRepairOrderItemID,I.GKalaID,ISNULL(K.KalaNo,N'') KalaNo,ISNULL(K.KalaName,N'') KalaName,
 ISNULL(K.SerialForce,0) SerialForce,I.GKalaSerialID,ISNULL(I.SerialNo,N'') SerialNo,
 I.GSourceChattelsID,ISNULL(C.ChattelsNo,N'') SourceChattelsNo,ISNULL(C.ChattelsName,N'') SourceChattelsName,ISNULL(C.PlaqueNo,N'') SourcePlaqueNo,
 ISNULL(F.FailureTypeTitle,N'') FailureTypeTitle,ISNULL(RT.RepairTypeTitle,N'') RepairTypeTitle,ISNULL(I.FailureDescription,N'') FailureDescription,
 ISNULL(I.ActualCost,0) ActualCost,ISNULL(I.WarrantyUntil,N'') WarrantyUntil,I.CurrentStatusCode,ISNULL(ST.StatusTitle,N'') CurrentStatusTitle,
 ISNULL(LS.StockOperationTypeCode,0) LastStockOperationTypeCode,
 CASE WHEN ISNULL(LS.StockOperationTypeCode,0)=4 THEN ISNULL(MS.GRepairedPartInvID,'00000000-0000-0000-0000-000000000000')
      ELSE ISNULL(MS.GRemovedPartInvID,'00000000-0000-0000-0000-000000000000') END GSourceInvID,
 ISNULL(V.InvCode,N'') SourceInvCode,ISNULL(V.InvName,N'') SourceInvName,
 ISNULL(MS.InstallOrderKindCode,0) InstallOrderKindCode,ISNULL(OKD.OrderKindName,N'') InstallOrderKindName,
 ISNULL(A.GMaintenanceRepairAttemptID,'00000000-0000-0000-0000-000000000000') GMaintenanceRepairAttemptID
FROM ast.MaintenanceRepairOrderItem I
INNER JOIN ast.MaintenanceRepairOrder R ON I.GMaintenanceRepairOrderID=R.GMaintenanceRepairOrderID
LEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID
LEFT JOIN dbo.ChattelsInfo C ON I.GSourceChattelsID=C.GChattelsID
LEFT JOIN ast.MaintenanceFailureType F ON I.GMaintenanceFailureTypeID=F.GMaintenanceFailureTypeID
LEFT JOIN ast.MaintenanceRepairType RT ON I.GMaintenanceRepairTypeID=RT.GMaintenanceRepairTypeID
LEFT JOIN ast.MaintenanceStatus ST ON ST.GCompanyID=I.GCompanyID AND ST.StatusTypeCode=1 AND ST.StatusCode=I.CurrentStatusCode
LEFT JOIN ast.MaintenanceSetting MS ON MS.GCompanyID=I.GCompanyID
OUTER APPLY (SELECT TOP 1 L.StockOperationTypeCode FROM ast.MaintenanceStockLink L
             WHERE L.GCompanyID=I.GCompanyID AND L.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID
               AND L.StockOperationTypeCode IN (1,4)
             ORDER BY L.MaintenanceStockLinkID DESC) LS
LEFT JOIN dbo.tblInv V ON V.GInvID=CASE WHEN ISNULL(LS.StockOperationTypeCode,0)=4 THEN MS.GRepairedPartInvID ELSE MS.GRemovedPartInvID END
LEFT JOIN dbo.StockOrderKind OKD ON OKD.OrderKindCode=MS.InstallOrderKindCode
OUTER APPLY (SELECT TOP 1 A2.GMaintenanceRepairAttemptID FROM ast.MaintenanceRepairAttempt A2
             WHERE A2.GCompanyID=I.GCompanyID AND A2.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID
             ORDER BY A2.AttemptNo DESC,A2.MaintenanceRepairAttemptID DESC) A
WHERE I.GCompanyID=@Company AND I.MaintenanceSubjectTypeCode=1 AND I.CurrentStatusCode=120
ORDER BY R.MaintenanceRepairOrderID DESC,I.MaintenanceRepairOrderItemID DESC";
            // The company is the only parameter; the status and subject type filters are fixed in
            // the SQL text.
            MaintenanceDalCommon.AddParameter(cmd, "@Company", GCompanyID, false);
            try
            {
                // Rows are mapped one at a time as they are read, and the reader is closed after
                // the last row.
                var dr = cmd.ExecuteReader();
                while (dr.Read()) list.Add(Map(dr));
                dr.Close();
            }
            finally
            {
                // Runs whether or not the query throws, so the connection and transaction are
                // handed back even on error.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Copies one row of the SelectWaiting query into a model. Each column name here must match
        /// an alias in that query, so renaming an alias there needs the same change here. Fields
        /// the query does not return, such as OrderStockNo, InstallDate or Description, stay at
        /// their defaults for the caller to fill before CreateInstallationIssue.
        /// </summary>
        private static MaintenancePartInstallationOperationModel Map(System.Data.IDataReader dr)
        {
            MaintenancePartInstallationOperationModel m = new MaintenancePartInstallationOperationModel();
            m.GCompanyID = MaintenanceDalCommon.GetGuid(dr, "GCompanyID");
            m.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderID");
            m.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderItemID");
            // Guid.Empty here comes from the ISNULL in the query and means the item has no repair
            // attempt row yet.
            m.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairAttemptID");
            m.RepairOrderNo = MaintenanceDalCommon.GetString(dr, "RepairOrderNo");
            m.RepairOrderDate = MaintenanceDalCommon.GetString(dr, "RepairOrderDate");
            m.PriorityCode = MaintenanceDalCommon.GetByte(dr, "PriorityCode");
            m.GKalaID = MaintenanceDalCommon.GetGuid(dr, "GKalaID");
            m.KalaNo = MaintenanceDalCommon.GetString(dr, "KalaNo");
            m.KalaName = MaintenanceDalCommon.GetString(dr, "KalaName");
            m.SerialForce = MaintenanceDalCommon.GetBoolean(dr, "SerialForce");
            m.GKalaSerialID = MaintenanceDalCommon.GetGuid(dr, "GKalaSerialID");
            m.SerialNo = MaintenanceDalCommon.GetString(dr, "SerialNo");
            m.GSourceChattelsID = MaintenanceDalCommon.GetGuid(dr, "GSourceChattelsID");
            m.SourceChattelsNo = MaintenanceDalCommon.GetString(dr, "SourceChattelsNo");
            m.SourceChattelsName = MaintenanceDalCommon.GetString(dr, "SourceChattelsName");
            m.SourcePlaqueNo = MaintenanceDalCommon.GetString(dr, "SourcePlaqueNo");
            m.FailureTypeTitle = MaintenanceDalCommon.GetString(dr, "FailureTypeTitle");
            m.RepairTypeTitle = MaintenanceDalCommon.GetString(dr, "RepairTypeTitle");
            m.FailureDescription = MaintenanceDalCommon.GetString(dr, "FailureDescription");
            m.ActualCost = MaintenanceDalCommon.GetDecimal(dr, "ActualCost");
            m.WarrantyUntil = MaintenanceDalCommon.GetString(dr, "WarrantyUntil");
            m.CurrentStatusCode = MaintenanceDalCommon.GetInt32(dr, "CurrentStatusCode");
            m.CurrentStatusTitle = MaintenanceDalCommon.GetString(dr, "CurrentStatusTitle");
            // 0 means no stock link with code 1 or 4 exists; otherwise this is the code of the
            // newest such link, the same value that chose GSourceInvID.
            m.LastStockOperationTypeCode = MaintenanceDalCommon.GetByte(dr, "LastStockOperationTypeCode");
            m.GSourceInvID = MaintenanceDalCommon.GetGuid(dr, "GSourceInvID");
            m.SourceInvCode = MaintenanceDalCommon.GetString(dr, "SourceInvCode");
            m.SourceInvName = MaintenanceDalCommon.GetString(dr, "SourceInvName");
            m.InstallOrderKindCode = MaintenanceDalCommon.GetInt32(dr, "InstallOrderKindCode");
            m.InstallOrderKindName = MaintenanceDalCommon.GetString(dr, "InstallOrderKindName");
            return m;
        }

        /// <summary>
        /// Proposes the next stock order number for a financial year: one more than the largest
        /// purely numeric OrderStockNo in that year, with empty or non-digit numbers counted as 0.
        /// For example, "12", "0007" and "A5" give a maximum of 12 and return "13", and a year with
        /// no orders returns "1". Nothing is reserved by this call, so OrderStockNoExists can test
        /// the value before the insert.
        /// </summary>
        public static string GetNextOrderStockNo(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // The NOT LIKE '%[^0-9]%' test keeps CONVERT away from any value holding a non-digit,
            // which would otherwise make the BIGINT conversion fail.
            cmd.CommandText = @"SELECT ISNULL(MAX(CASE WHEN OrderStockNo<>N'' AND OrderStockNo NOT LIKE N'%[^0-9]%' THEN CONVERT(BIGINT,OrderStockNo) ELSE 0 END),0)+1
FROM dbo.tblOrderStock WHERE FinancialYear=@FY";
            MaintenanceDalCommon.AddParameter(cmd, "@FY", FinancialYear, false);
            string r;
            try
            {
                // The BIGINT scalar is turned into its decimal string, so 13 becomes "13".
                r = Convert.ToString(cmd.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return r;
        }

        public static bool OrderStockNoExists(int FinancialYear, string OrderStockNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT COUNT(*) FROM dbo.tblOrderStock WHERE FinancialYear=@FY AND OrderStockNo=@No";
            MaintenanceDalCommon.AddParameter(cmd, "@FY", FinancialYear, false);
            MaintenanceDalCommon.AddParameter(cmd, "@No", OrderStockNo, 10, false);
            bool r;
            try
            {
                r = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return r;
        }

        /// <summary>
        /// Reads one repair-order item by company and item ID with UPDLOCK and ROWLOCK. Inside the
        /// caller's transaction the row stays update-locked until commit or rollback, and another
        /// transaction asking for the same lock waits. Returns null when no row matches. The
        /// connection and transaction are required, and the method never closes the connection, so
        /// it runs inside a transaction the caller manages.
        /// </summary>
        public static MaintenanceRepairOrderItemModel LockItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // I.* means every column read below by name must exist on the item table. SerialForce
            // comes from the part row and is 0 when no part row joins.
            cmd.CommandText = @"SELECT TOP 1 I.*,ISNULL(K.SerialForce,0) SerialForce
FROM ast.MaintenanceRepairOrderItem I WITH (UPDLOCK,ROWLOCK)
LEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID
WHERE I.GCompanyID=@Company AND I.GMaintenanceRepairOrderItemID=@Item";
            MaintenanceDalCommon.AddParameter(cmd, "@Company", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Item", GMaintenanceRepairOrderItemID, false);
            // Only the first row is read; TOP 1 together with the company and item ID filter
            // already limits the result to one row.
            System.Data.IDataReader dr = cmd.ExecuteReader(); MaintenanceRepairOrderItemModel m = null;
            if (dr.Read())
            {
                m = new MaintenanceRepairOrderItemModel();
                m.MaintenanceRepairOrderItemID = MaintenanceDalCommon.GetInt32(dr, "MaintenanceRepairOrderItemID");
                m.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderItemID");
                m.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderID");
                m.GCompanyID = MaintenanceDalCommon.GetGuid(dr, "GCompanyID");
                m.MaintenanceSubjectTypeCode = MaintenanceDalCommon.GetByte(dr, "MaintenanceSubjectTypeCode");
                m.GKalaID = MaintenanceDalCommon.GetGuid(dr, "GKalaID");
                m.GKalaSerialID = MaintenanceDalCommon.GetGuid(dr, "GKalaSerialID");
                m.SerialNo = MaintenanceDalCommon.GetString(dr, "SerialNo");
                m.GSourceChattelsID = MaintenanceDalCommon.GetGuid(dr, "GSourceChattelsID");
                m.GChattelsID = MaintenanceDalCommon.GetGuid(dr, "GChattelsID");
                m.Quantity = MaintenanceDalCommon.GetDecimal(dr, "Quantity");
                m.GMaintenanceFailureTypeID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceFailureTypeID");
                m.GMaintenanceRepairTypeID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairTypeID");
                m.FailureDescription = MaintenanceDalCommon.GetString(dr, "FailureDescription");
                m.FailureDate = MaintenanceDalCommon.GetString(dr, "FailureDate");
                m.FailureAssetCounter = MaintenanceDalCommon.GetDecimal(dr, "FailureAssetCounter");
                m.CurrentStatusCode = MaintenanceDalCommon.GetInt32(dr, "CurrentStatusCode");
                m.DecisionCode = MaintenanceDalCommon.GetInt32(dr, "DecisionCode");
                m.EstimatedCost = MaintenanceDalCommon.GetDecimal(dr, "EstimatedCost");
                m.ActualCost = MaintenanceDalCommon.GetDecimal(dr, "ActualCost");
                m.WarrantyUntil = MaintenanceDalCommon.GetString(dr, "WarrantyUntil");
                m.FinalDescription = MaintenanceDalCommon.GetString(dr, "FinalDescription");
                m.GCreatedBy = MaintenanceDalCommon.GetGuid(dr, "GCreatedBy");
                m.CreatedDate = MaintenanceDalCommon.GetString(dr, "CreatedDate");
                m.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(dr, "GLastUpdatedBy");
                m.LastUpdatedDate = MaintenanceDalCommon.GetString(dr, "LastUpdatedDate");
                m.GOkBy = MaintenanceDalCommon.GetGuid(dr, "GOkBy");
                m.OkDate = MaintenanceDalCommon.GetString(dr, "OkDate");
                m.SerialForce = MaintenanceDalCommon.GetBoolean(dr, "SerialForce");
            }
            // The reader is closed before returning because the shared connection cannot run the
            // transaction's next command while a reader is still open on it.
            dr.Close(); return m;
        }

        /// <summary>
        /// Returns the ID of the item's newest repair attempt, ordered by AttemptNo and then by
        /// attempt ID, both descending, or Guid.Empty when the item has none. For attempts numbered
        /// 1, 2 and 2 with IDs 10, 11 and 12, the result is the one with ID 12.
        /// </summary>
        public static Guid GetLatestAttemptID(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"SELECT TOP 1 GMaintenanceRepairAttemptID FROM ast.MaintenanceRepairAttempt
WHERE GCompanyID=@Company AND GMaintenanceRepairOrderItemID=@Item ORDER BY AttemptNo DESC,MaintenanceRepairAttemptID DESC";
            MaintenanceDalCommon.AddParameter(cmd, "@Company", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(cmd, "@Item", GMaintenanceRepairOrderItemID, false);
            // ExecuteScalar gives null when there are no rows and DBNull for a NULL value, and
            // both become Guid.Empty.
            object v = cmd.ExecuteScalar(); return v == null || v == DBNull.Value ? Guid.Empty : new Guid(v.ToString());
        }

        /// <summary>
        /// True when at least one stock link with operation code 5 exists for this company and
        /// item. The count does not look at attempts or dates.
        /// </summary>
        public static bool HasInstallationStockLink(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT COUNT(*) FROM ast.MaintenanceStockLink WHERE GCompanyID=@Company AND GMaintenanceRepairOrderItemID=@Item AND StockOperationTypeCode=5";
            MaintenanceDalCommon.AddParameter(cmd, "@Company", GCompanyID, false); MaintenanceDalCommon.AddParameter(cmd, "@Item", GMaintenanceRepairOrderItemID, false);
            return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// Picks the inventory to issue from, using the newest stock link with code 1 or 4. Code 4
        /// returns setting.GRepairedPartInvID, and code 1 or no such link returns
        /// setting.GRemovedPartInvID. This mirrors the CASE in the SelectWaiting query, so a change
        /// to one rule needs the same change in the other. setting must not be null.
        /// </summary>
        public static Guid ResolveSourceInventory(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, MaintenanceSettingModel setting, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"SELECT TOP 1 StockOperationTypeCode FROM ast.MaintenanceStockLink
WHERE GCompanyID=@Company AND GMaintenanceRepairOrderItemID=@Item AND StockOperationTypeCode IN (1,4)
ORDER BY MaintenanceStockLinkID DESC";
            MaintenanceDalCommon.AddParameter(cmd, "@Company", GCompanyID, false); MaintenanceDalCommon.AddParameter(cmd, "@Item", GMaintenanceRepairOrderItemID, false);
            // No row yields null, which is treated as 0 and so falls through to the removed-part
            // inventory.
            object v = cmd.ExecuteScalar(); int op = v == null || v == DBNull.Value ? 0 : Convert.ToInt32(v);
            return op == 4 ? setting.GRepairedPartInvID : setting.GRemovedPartInvID;
        }

        /// <summary>
        /// True only when the asset row exists and its AssetsStatusCode is 0; an unknown asset ID
        /// also returns false.
        /// </summary>
        public static bool IsTargetAssetInService(Guid GChattelsID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT COUNT(*) FROM dbo.ChattelsInfo WHERE GChattelsID=@ID AND AssetsStatusCode=0";
            MaintenanceDalCommon.AddParameter(cmd, "@ID", GChattelsID, false); return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// Sums Varede minus Sadere over all SanadKala rows for the company, year, inventory and
        /// part, with NULL amounts counted as 0 and no rows giving 0. For example, rows with Varede
        /// 5, Sadere 2 and Sadere 1 give a balance of 2. The SanadKala row written by
        /// CreateInstallationIssue adds Sadere 1 and so lowers this balance by one.
        /// </summary>
        public static decimal GetStockBalance(Guid GCompanyID, int FinancialYear, Guid GInvID, Guid GKalaID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) FROM dbo.SanadKala WHERE GCompanyID=@C AND FinancialYear=@FY AND GInvID=@I AND GKalaID=@K";
            MaintenanceDalCommon.AddParameter(cmd, "@C", GCompanyID, false); MaintenanceDalCommon.AddParameter(cmd, "@FY", FinancialYear, false); MaintenanceDalCommon.AddParameter(cmd, "@I", GInvID, false); MaintenanceDalCommon.AddParameter(cmd, "@K", GKalaID, false);
            return Convert.ToDecimal(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Returns Varede minus Sadere for one serial in one inventory and year. Guid.Empty returns
        /// 0 without running a query. Unlike GetStockBalance, this query has no company filter and
        /// selects by the serial ID alone.
        /// </summary>
        public static decimal GetSerialBalance(Guid GKalaSerialID, Guid GInvID, int FinancialYear, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            if (GKalaSerialID == Guid.Empty) return 0;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) FROM dbo.Serial WHERE GKalaSerialID=@KS AND GInvID=@I AND FinancialYear=@FY";
            MaintenanceDalCommon.AddParameter(cmd, "@KS", GKalaSerialID, false); MaintenanceDalCommon.AddParameter(cmd, "@I", GInvID, false); MaintenanceDalCommon.AddParameter(cmd, "@FY", FinancialYear, false);
            return Convert.ToDecimal(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Computes the average cost of the part in the inventory as stock value divided by
        /// quantity, both summed over the rows GetStockBalance reads. Rows with Varede add their
        /// TotalPrice, rows with only Sadere subtract it, and a row with both counts as incoming.
        /// For example, quantity 4 and value 1000 give 250. A quantity of 0 or less returns 0 and
        /// avoids a division by zero, and a negative value is clamped to 0 by Math.Max.
        /// </summary>
        private static decimal GetCurrentUnitCost(Guid GCompanyID, int FinancialYear, Guid GInvID, Guid GKalaID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) Qty,
ISNULL(SUM(CASE WHEN ISNULL(Varede,0)>0 THEN ISNULL(TotalPrice,0) WHEN ISNULL(Sadere,0)>0 THEN -ISNULL(TotalPrice,0) ELSE 0 END),0) StockValue
FROM dbo.SanadKala WHERE GCompanyID=@C AND FinancialYear=@FY AND GInvID=@I AND GKalaID=@K";
            MaintenanceDalCommon.AddParameter(cmd, "@C", GCompanyID, false); MaintenanceDalCommon.AddParameter(cmd, "@FY", FinancialYear, false); MaintenanceDalCommon.AddParameter(cmd, "@I", GInvID, false); MaintenanceDalCommon.AddParameter(cmd, "@K", GKalaID, false);
            decimal qty = 0, value = 0; System.Data.IDataReader dr = cmd.ExecuteReader();
            if (dr.Read()) { qty = MaintenanceDalCommon.GetDecimal(dr, "Qty"); value = MaintenanceDalCommon.GetDecimal(dr, "StockValue"); }
            dr.Close(); return qty <= 0 ? 0 : Math.Max(0, value / qty);
        }

        /// <summary>
        /// Issues one unit of the part from model.GSourceInvID and records it on the caller's
        /// connection and transaction. The records are a stock order header, one item, a SanadKala
        /// outgoing row and, for serial parts, a Serial outgoing row. The balance and serial checks
        /// run before any write, so a failed check throws InvalidOperationException before this
        /// method adds any row. The caller must fill OrderStockNo, InstallDate, GSourceInvID,
        /// GKalaID, GCompanyID and InstallOrderKindCode. Nothing here commits, so the caller
        /// decides whether the writes persist.
        /// </summary>
        public static void CreateInstallationIssue(MaintenancePartInstallationOperationModel model, int FinancialYear, Guid GUserID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            // The quantity is fixed at 1, and the source inventory must hold at least that much; a
            // balance of 0.5, for example, fails.
            decimal qty = 1, avail = GetStockBalance(model.GCompanyID, FinancialYear, model.GSourceInvID, model.GKalaID, sqlcon, sqlTran);
            if (avail < qty) throw new InvalidOperationException("موجودی قطعه در انبار مبدأ برای نصب کافی نیست.");
            // A serial part must have a serial balance of exactly 1 in the source inventory. 0
            // means the serial is not there, and other values such as 2 or -1 are rejected too.
            if (model.GKalaSerialID != Guid.Empty) { decimal serialAv = GetSerialBalance(model.GKalaSerialID, model.GSourceInvID, FinancialYear, sqlcon, sqlTran); if (serialAv != qty) throw new InvalidOperationException("سریال قطعه در انبار مبدأ نصب موجود نیست یا مانده آن معتبر نیست."); }
            // uc keeps full precision for the SanadKala row, while up and total are rounded to
            // whole units with decimal.Round's default banker's rounding, so 250.5 becomes 250 and
            // 251.5 becomes 252. With qty 1, total always equals up.
            decimal uc = GetCurrentUnitCost(model.GCompanyID, FinancialYear, model.GSourceInvID, model.GKalaID, sqlcon, sqlTran), up = decimal.Round(uc, 0), total = decimal.Round(uc * qty, 0);
            // One new GUID identifies the order across the header, the item and both movement
            // rows. A blank Description is replaced by a default text ending in the repair order
            // number; otherwise the trimmed text is used.
            Guid gOrder = Guid.NewGuid(); string desc = string.IsNullOrWhiteSpace(model.Description) ? "نصب قطعه تعمیرشده روی دارایی بابت درخواست تعمیر " + model.RepairOrderNo : model.Description.Trim();
            // The target asset name is appended only when present. The same text then goes into
            // the header, the item and the SanadKala row.
            if (!string.IsNullOrWhiteSpace(model.TargetChattelsName)) desc = desc + " - دارایی: " + model.TargetChattelsName;
            // The header is written first because the item and movement rows point to gOrder.
            // InstallDate fills the order, registration, creation and Ok dates, and GUserID is
            // both creator and GOkBy.
            SqlCommand header = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran); header.CommandText = "usp_tblOrderStockInsert"; header.CommandType = System.Data.CommandType.StoredProcedure;
            header.Parameters.Add("@GOrderStockID", System.Data.SqlDbType.UniqueIdentifier).Value = gOrder;
            header.Parameters.Add("@OrderStockNo", System.Data.SqlDbType.NVarChar, 10).Value = model.OrderStockNo;
            header.Parameters.Add("@AtfNo", System.Data.SqlDbType.NVarChar, 10).Value = "";
            header.Parameters.Add("@OrderStockDate", System.Data.SqlDbType.NVarChar, 10).Value = model.InstallDate;
            // Only the time of day comes from the local clock of the machine running this code, in
            // 24-hour form such as 14:05.
            header.Parameters.Add("@OrderStockTime", System.Data.SqlDbType.NVarChar, 5).Value = DateTime.Now.ToString("HH:mm");
            header.Parameters.Add("@OrderStockDesc", System.Data.SqlDbType.NVarChar, 500).Value = desc;
            header.Parameters.Add("@RegDate", System.Data.SqlDbType.NVarChar, 10).Value = model.InstallDate;
            header.Parameters.Add("@FinancialYear", System.Data.SqlDbType.Int).Value = FinancialYear;
            header.Parameters.Add("@CreatedDate", System.Data.SqlDbType.NVarChar, 10).Value = model.InstallDate;
            header.Parameters.Add("@LastUpdatedDate", System.Data.SqlDbType.NVarChar, 10).Value = "";
            header.Parameters.Add("@OkDate", System.Data.SqlDbType.NVarChar, 10).Value = model.InstallDate;
            header.Parameters.Add("@GTafzilID5", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GTafzilID6", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GTafzilID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GInvID", System.Data.SqlDbType.UniqueIdentifier).Value = model.GSourceInvID;
            header.Parameters.Add("@GSanadID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GBillStockId", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GInvAccId", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GInvTafzil4ID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GInvTafzil5ID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GInvTafzil6ID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@OrderKindCode", System.Data.SqlDbType.Int).Value = model.InstallOrderKindCode;
            header.Parameters.Add("@GCreatedBy", System.Data.SqlDbType.UniqueIdentifier).Value = GUserID;
            header.Parameters.Add("@GLastUpdatedBy", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            header.Parameters.Add("@GOkBy", System.Data.SqlDbType.UniqueIdentifier).Value = GUserID;
            header.Parameters.Add("@FinalStatusCode", System.Data.SqlDbType.TinyInt).Value = 2;
            header.Parameters.Add("@OrderStockDesc1", System.Data.SqlDbType.NVarChar, 500).Value = "درخواست تعمیر: " + model.RepairOrderNo;
            // The receiver field takes the target asset name, or an empty string when none is set.
            header.Parameters.Add("@TahvilGirande", System.Data.SqlDbType.NVarChar, 200).Value = model.TargetChattelsName ?? "";
            header.Parameters.Add("@CreateBySaleFactor", System.Data.SqlDbType.Bit).Value = false;
            // The procedure's return value is ignored, because the order ID is the gOrder
            // generated here.
            header.ExecuteScalar();
            // The single item row, RowId 1, links to the header through gOrder and carries the
            // rounded unit price up with scale 0.
            SqlCommand item = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran); item.CommandText = "usp_tblOrderStockItemsInsert"; item.CommandType = System.Data.CommandType.StoredProcedure;
            item.Parameters.Add("@GOrderStockID", System.Data.SqlDbType.UniqueIdentifier).Value = gOrder; item.Parameters.Add("@UniqueId", System.Data.SqlDbType.UniqueIdentifier).Value = Guid.NewGuid(); item.Parameters.Add("@RowId", System.Data.SqlDbType.Int).Value = 1;
            item.Parameters.Add("@Quantityv1", System.Data.SqlDbType.Decimal).Value = qty; item.Parameters["@Quantityv1"].Precision = 20; item.Parameters["@Quantityv1"].Scale = 8;
            item.Parameters.Add("@UnitPrice", System.Data.SqlDbType.Decimal).Value = up; item.Parameters["@UnitPrice"].Precision = 18; item.Parameters["@UnitPrice"].Scale = 0;
            item.Parameters.Add("@QualityCode", System.Data.SqlDbType.TinyInt).Value = 1; item.Parameters.Add("@RadyabiNo", System.Data.SqlDbType.NVarChar, 20).Value = "";
            item.Parameters.Add("@SefareshNo", System.Data.SqlDbType.NVarChar, 20).Value = ""; item.Parameters.Add("@GCompanyID", System.Data.SqlDbType.UniqueIdentifier).Value = model.GCompanyID;
            item.Parameters.Add("@GKalaID", System.Data.SqlDbType.UniqueIdentifier).Value = model.GKalaID; item.Parameters.Add("@GSubDetailID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@GSubDetailID5", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value; item.Parameters.Add("@GSubDetailID6", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@GAccID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value; item.Parameters.Add("@GKalaSecUnitID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@SecUnitQuantity", System.Data.SqlDbType.Decimal).Value = 0m; item.Parameters["@SecUnitQuantity"].Precision = 20; item.Parameters["@SecUnitQuantity"].Scale = 8;
            item.Parameters.Add("@IsAward", System.Data.SqlDbType.Bit).Value = false; item.Parameters.Add("@GInvId", System.Data.SqlDbType.UniqueIdentifier).Value = model.GSourceInvID;
            item.Parameters.Add("@KalaDescript", System.Data.SqlDbType.NVarChar, 500).Value = desc;
            // For a serial part the same serial number is sent as both ends of the range; without
            // a serial number both are NULL.
            item.Parameters.Add("@FromSerial", System.Data.SqlDbType.NVarChar, 50).Value = string.IsNullOrEmpty(model.SerialNo) ? (object)DBNull.Value : model.SerialNo;
            item.Parameters.Add("@ToSerial", System.Data.SqlDbType.NVarChar, 50).Value = string.IsNullOrEmpty(model.SerialNo) ? (object)DBNull.Value : model.SerialNo;
            // The item procedure must return the new item's ID in a form new Guid can parse. That
            // ID is later stored in model.GOrderStockItemID.
            object rv = item.ExecuteScalar(); Guid gOrderItem = new Guid(rv.ToString());
            SqlCommand sanad = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Writes the movement that GetStockBalance and GetCurrentUnitCost read: OperKind 134,
            // Varede 0 and Sadere equal to qty, so this part's balance in the source inventory
            // drops by one. GOperID links the row to the order, and OperNo repeats the order
            // number.
            sanad.CommandText = @"INSERT INTO dbo.SanadKala
(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript)
VALUES(NEWID(),@Company,@Inv,@Kala,@OrderID,@Dt,@UnitPrice,@Total,134,0,@Qty,0,@FY,@No,N'',N'',NULL,0,0,0,@Desc);";
            sanad.Parameters.Add("@Company", System.Data.SqlDbType.UniqueIdentifier).Value = model.GCompanyID; sanad.Parameters.Add("@Inv", System.Data.SqlDbType.UniqueIdentifier).Value = model.GSourceInvID; sanad.Parameters.Add("@Kala", System.Data.SqlDbType.UniqueIdentifier).Value = model.GKalaID; sanad.Parameters.Add("@OrderID", System.Data.SqlDbType.UniqueIdentifier).Value = gOrder; sanad.Parameters.Add("@Dt", System.Data.SqlDbType.NVarChar, 10).Value = model.InstallDate;
            // The unit price keeps six decimal places from uc while the total is the rounded whole
            // value; for example, uc 250.4 gives UnitPrice 250.4 and Total 250.
            sanad.Parameters.Add("@UnitPrice", System.Data.SqlDbType.Decimal).Value = uc; sanad.Parameters["@UnitPrice"].Precision = 18; sanad.Parameters["@UnitPrice"].Scale = 6; sanad.Parameters.Add("@Total", System.Data.SqlDbType.Decimal).Value = total; sanad.Parameters["@Total"].Precision = 18; sanad.Parameters["@Total"].Scale = 0; sanad.Parameters.Add("@Qty", System.Data.SqlDbType.Decimal).Value = qty; sanad.Parameters["@Qty"].Precision = 20; sanad.Parameters["@Qty"].Scale = 8; sanad.Parameters.Add("@FY", System.Data.SqlDbType.Int).Value = FinancialYear; sanad.Parameters.Add("@No", System.Data.SqlDbType.NVarChar, 10).Value = model.OrderStockNo; sanad.Parameters.Add("@Desc", System.Data.SqlDbType.NVarChar, 250).Value = desc;
            sanad.ExecuteNonQuery();
            // Only serial parts get a Serial row. It records Sadere 1 with the same OperKind and
            // order ID, so the serial balance checked above goes from 1 to 0.
            if (model.GKalaSerialID != Guid.Empty)
            {
                SqlCommand ser = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran); ser.CommandText = @"INSERT INTO dbo.Serial
(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear)
VALUES(NEWID(),@KS,134,@OrderID,@Inv,@SN,0,1,NULL,0,@Dt,@FY);"; MaintenanceDalCommon.AddParameter(ser, "@KS", model.GKalaSerialID, false); MaintenanceDalCommon.AddParameter(ser, "@OrderID", gOrder, false); MaintenanceDalCommon.AddParameter(ser, "@Inv", model.GSourceInvID, false); MaintenanceDalCommon.AddParameter(ser, "@SN", model.SerialNo, 50, false); MaintenanceDalCommon.AddParameter(ser, "@Dt", model.InstallDate, 10, false); MaintenanceDalCommon.AddParameter(ser, "@FY", FinancialYear, false); ser.ExecuteNonQuery();
            }
            // The new IDs reach the model only after all inserts succeed, so an exception leaves
            // these model fields unchanged.
            model.GOrderStockID = gOrder; model.GOrderStockItemID = gOrderItem;
        }
    }
}
