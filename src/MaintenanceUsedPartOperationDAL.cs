/*
 * Reads and writes the data for recording parts and materials consumed in a repair attempt.
 * SelectActiveContexts lists the repair items whose latest attempt can take a consumption. The
 * lookup methods supply a user's warehouses, serials, the next issue number, balances and an
 * average unit cost. LockAndValidateContext locks and rechecks the chosen item.
 * CreateConsumptionIssue then rechecks stock and writes a stock issue header, its single item row,
 * a SanadKala movement and, when a serial is given, a Serial movement. The last three methods take
 * a connection and transaction as required parameters, so their commands join the caller's
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Holds only static methods. Each method builds its own command through ConfigureCommand from
    /// the connection and transaction it is given, so several calls can share one transaction the
    /// caller owns.
    /// </summary>
    public sealed class MaintenanceUsedPartOperationDAL
    {
        /// <summary>
        /// Returns one row per repair order item of the company that is in status 70 or 90 and has
        /// at least one attempt. Each row is paired with its latest attempt and that attempt's
        /// used-part figures. Rows come newest order first, then newest item within an order.
        /// </summary>
        public static List<MaintenanceUsedPartOperationModel> SelectActiveContexts(Guid company, SqlConnection con = null, SqlTransaction tr = null)
        {
            List<MaintenanceUsedPartOperationModel> list = new List<MaintenanceUsedPartOperationModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // The first OUTER APPLY picks the latest attempt by highest AttemptNo, with ties
            // broken by the higher MaintenanceRepairAttemptID. Items with no attempt get a null A
            // and are dropped by the WHERE clause. SubjectTitle is built from the Kala columns
            // when MaintenanceSubjectTypeCode is 1 and from the Chattels columns otherwise. Empty
            // parts are skipped, so KalaNo "K1", name "Pump" and serial "S9" give "K1 - Pump / "
            // followed by the serial label and "S9". The second OUTER APPLY counts only that
            // attempt's used parts, and a missing UnitPrice counts as 0 in the total.
            cmd.CommandText =
@"SELECT R.GMaintenanceRepairOrderID,R.RepairOrderNo,R.RepairOrderDate,R.PriorityCode,
 I.GCompanyID,I.GMaintenanceRepairOrderItemID,I.MaintenanceSubjectTypeCode,I.CurrentStatusCode,ISNULL(ST.StatusTitle,N'') CurrentStatusTitle,
 CASE WHEN I.MaintenanceSubjectTypeCode=1 THEN ISNULL(K.KalaNo,N'')+CASE WHEN ISNULL(K.KalaName,N'')=N'' THEN N'' ELSE N' - '+K.KalaName END+CASE WHEN ISNULL(I.SerialNo,N'')=N'' THEN N'' ELSE N' / سریال: '+I.SerialNo END
      ELSE ISNULL(C.ChattelsNo,N'')+CASE WHEN ISNULL(C.ChattelsName,N'')=N'' THEN N'' ELSE N' - '+C.ChattelsName END+CASE WHEN ISNULL(C.PlaqueNo,N'')=N'' THEN N'' ELSE N' / پلاک: '+C.PlaqueNo END END SubjectTitle,
 A.GMaintenanceRepairAttemptID,A.AttemptNo,ISNULL(W.WorkshopName,N'') WorkshopName,ISNULL(W.WorkshopTypeCode,0) WorkshopTypeCode,
 ISNULL(MS.RepairConsumeOrderKindCode,0) RepairConsumeOrderKindCode,ISNULL(OKD.OrderKindName,N'') RepairConsumeOrderKindName,
 ISNULL(U.UsedPartCount,0) UsedPartCount,ISNULL(U.UsedPartTotal,0) UsedPartTotal
FROM ast.MaintenanceRepairOrderItem I
INNER JOIN ast.MaintenanceRepairOrder R ON I.GMaintenanceRepairOrderID=R.GMaintenanceRepairOrderID
LEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID LEFT JOIN dbo.ChattelsInfo C ON I.GChattelsID=C.GChattelsID
LEFT JOIN ast.MaintenanceStatus ST ON ST.GCompanyID=I.GCompanyID AND ST.StatusTypeCode=1 AND ST.StatusCode=I.CurrentStatusCode
OUTER APPLY(SELECT TOP 1 A2.* FROM ast.MaintenanceRepairAttempt A2 WHERE A2.GCompanyID=I.GCompanyID AND A2.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID ORDER BY A2.AttemptNo DESC,A2.MaintenanceRepairAttemptID DESC) A
LEFT JOIN ast.MaintenanceWorkshop W ON A.GMaintenanceWorkshopID=W.GMaintenanceWorkshopID
LEFT JOIN ast.MaintenanceSetting MS ON MS.GCompanyID=I.GCompanyID
LEFT JOIN dbo.StockOrderKind OKD ON OKD.OrderKindCode=MS.RepairConsumeOrderKindCode
OUTER APPLY(SELECT COUNT(*) UsedPartCount,ISNULL(SUM(U2.Quantity*ISNULL(U2.UnitPrice,0)),0) UsedPartTotal FROM ast.MaintenanceRepairUsedPart U2 WHERE U2.GCompanyID=I.GCompanyID AND U2.GMaintenanceRepairAttemptID=A.GMaintenanceRepairAttemptID) U
WHERE I.GCompanyID=@Company AND I.CurrentStatusCode IN(70,90) AND A.GMaintenanceRepairAttemptID IS NOT NULL
ORDER BY R.MaintenanceRepairOrderID DESC,I.MaintenanceRepairOrderItemID DESC";
            // This is the only parameter the query needs. Settings, status titles and order kind
            // names are all joined through the item's company.
            MaintenanceDalCommon.AddParameter(cmd, "@Company", company, false);
            try
            {
                // The reader is not wrapped in using. It is closed explicitly after the loop, and
                // the finally block below then releases the connection.
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    MaintenanceUsedPartOperationModel m = new MaintenanceUsedPartOperationModel();
                    // Every column is read by name through the MaintenanceDalCommon getters. A
                    // column renamed or removed in the SQL above therefore fails here at run time,
                    // not at compile time.
                    m.GCompanyID = MaintenanceDalCommon.GetGuid(reader, "GCompanyID"); m.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(reader, "GMaintenanceRepairOrderID");
                    m.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(reader, "GMaintenanceRepairOrderItemID"); m.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(reader, "GMaintenanceRepairAttemptID");
                    m.AttemptNo = MaintenanceDalCommon.GetInt32(reader, "AttemptNo"); m.RepairOrderNo = MaintenanceDalCommon.GetString(reader, "RepairOrderNo"); m.RepairOrderDate = MaintenanceDalCommon.GetString(reader, "RepairOrderDate");
                    m.PriorityCode = MaintenanceDalCommon.GetByte(reader, "PriorityCode"); m.MaintenanceSubjectTypeCode = MaintenanceDalCommon.GetByte(reader, "MaintenanceSubjectTypeCode");
                    m.SubjectTitle = MaintenanceDalCommon.GetString(reader, "SubjectTitle"); m.WorkshopName = MaintenanceDalCommon.GetString(reader, "WorkshopName"); m.WorkshopTypeCode = MaintenanceDalCommon.GetByte(reader, "WorkshopTypeCode");
                    m.CurrentStatusCode = MaintenanceDalCommon.GetInt32(reader, "CurrentStatusCode"); m.CurrentStatusTitle = MaintenanceDalCommon.GetString(reader, "CurrentStatusTitle");
                    m.RepairConsumeOrderKindCode = MaintenanceDalCommon.GetInt32(reader, "RepairConsumeOrderKindCode"); m.RepairConsumeOrderKindName = MaintenanceDalCommon.GetString(reader, "RepairConsumeOrderKindName");
                    // UsedPartCount and UsedPartTotal are 0 when the attempt has no used parts,
                    // because the SQL wraps both in ISNULL.
                    m.UsedPartCount = MaintenanceDalCommon.GetInt32(reader, "UsedPartCount"); m.UsedPartTotal = MaintenanceDalCommon.GetDecimal(reader, "UsedPartTotal");
                    list.Add(m);
                }
                reader.Close();
            }
            finally
            {
                // This runs even when the query or a getter throws. The command's connection is
                // handed back together with tr, so CloseConnection can tell whether a caller's
                // transaction is still using it.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            return list;
        }
        /// <summary>
        /// Lists the warehouses linked to the user through InvUser, ordered by code and then name.
        /// The result is empty when the user has no links.
        /// </summary>
        public static List<MaintenanceInventoryLookupModel> SelectAllowedInventories(Guid user, SqlConnection con = null, SqlTransaction tr = null)
        {
            List<MaintenanceInventoryLookupModel> list = new List<MaintenanceInventoryLookupModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // DISTINCT collapses repeated InvUser rows for the same warehouse, so each warehouse
            // appears once even if the user is linked to it more than once.
            cmd.CommandText = "SELECT DISTINCT I.GInvID,I.InvCode,I.InvName FROM dbo.tblInv I INNER JOIN dbo.InvUser U ON I.GInvID=U.GInvID WHERE U.GuCode=@User ORDER BY I.InvCode,I.InvName";
            MaintenanceDalCommon.AddParameter(cmd, "@User", user, false);
            try
            {
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    MaintenanceInventoryLookupModel m = new MaintenanceInventoryLookupModel();
                    m.GInvID = MaintenanceDalCommon.GetGuid(reader, "GInvID"); m.InvCode = MaintenanceDalCommon.GetString(reader, "InvCode"); m.InvName = MaintenanceDalCommon.GetString(reader, "InvName");
                    list.Add(m);
                }
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            return list;
        }
        /// <summary>
        /// Lists every serial defined for the item, each with its balance for the fiscal year. When
        /// requireStock is true, only serials with a positive balance are returned. The balance is
        /// scoped to one warehouse, or to all warehouses when inv is the empty id.
        /// </summary>
        public static List<MaintenanceUsedPartSerialLookupModel> SelectSerials(Guid company, int fy, Guid inv, Guid kala, bool requireStock, SqlConnection con = null, SqlTransaction tr = null)
        {
            List<MaintenanceUsedPartSerialLookupModel> list = new List<MaintenanceUsedPartSerialLookupModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // The LEFT JOIN keeps serials with no movements; their balance becomes 0 through
            // ISNULL. The HAVING clause repeats the same SUM expression as the selected column, so
            // both must be changed together. For example, a serial received once (Varede 1) and
            // issued once (Sadere 1) in the year has a balance of 0, and it is excluded when
            // @RequireStock is true.
            cmd.CommandText =
@"SELECT KS.GKalaSerialID,KS.GKalaID,KS.SerialNo,KS.SerialDate,KS.WarrantyDate,
 ISNULL(SUM(CASE WHEN S.FinancialYear=@FY AND (@Inv='00000000-0000-0000-0000-000000000000' OR S.GInvID=@Inv) THEN ISNULL(S.Varede,0)-ISNULL(S.Sadere,0) ELSE 0 END),0) StockBalance
FROM dbo.KalaSerial KS LEFT JOIN dbo.Serial S ON KS.GKalaSerialID=S.GKalaSerialID
WHERE KS.GKalaID=@Kala
GROUP BY KS.GKalaSerialID,KS.GKalaID,KS.SerialNo,KS.SerialDate,KS.WarrantyDate
HAVING @RequireStock=0 OR ISNULL(SUM(CASE WHEN S.FinancialYear=@FY AND (@Inv='00000000-0000-0000-0000-000000000000' OR S.GInvID=@Inv) THEN ISNULL(S.Varede,0)-ISNULL(S.Sadere,0) ELSE 0 END),0)>0
ORDER BY KS.SerialNo";
            // An empty @Inv is sent as the all-zero id, which stands for every warehouse.
            MaintenanceDalCommon.AddParameter(cmd, "@FY", fy, false); MaintenanceDalCommon.AddParameter(cmd, "@Inv", inv, false); MaintenanceDalCommon.AddParameter(cmd, "@Kala", kala, false); MaintenanceDalCommon.AddParameter(cmd, "@RequireStock", requireStock, false);
            try
            {
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    MaintenanceUsedPartSerialLookupModel m = new MaintenanceUsedPartSerialLookupModel(); m.GKalaSerialID = MaintenanceDalCommon.GetGuid(reader, "GKalaSerialID"); m.GKalaID = MaintenanceDalCommon.GetGuid(reader, "GKalaID");
                    m.SerialNo = MaintenanceDalCommon.GetString(reader, "SerialNo"); m.SerialDate = MaintenanceDalCommon.GetString(reader, "SerialDate"); m.WarrantyDate = MaintenanceDalCommon.GetString(reader, "WarrantyDate"); m.StockBalance = MaintenanceDalCommon.GetDecimal(reader, "StockBalance"); list.Add(m);
                }
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            return list;
        }
        /// <summary>
        /// Computes a proposed issue number for the fiscal year as the largest all-digit
        /// OrderStockNo plus one, returned as text. For existing numbers "12", "A7" and "", only
        /// "12" counts, so the result is "13". A year with no rows gives "1".
        /// </summary>
        public static string GetNextOrderStockNo(int fy, SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // NOT LIKE '%[^0-9]%' keeps only values made entirely of digits. This lets CONVERT to
            // BIGINT run without failing on values that contain letters or symbols.
            cmd.CommandText = "SELECT ISNULL(MAX(CASE WHEN OrderStockNo<>N'' AND OrderStockNo NOT LIKE N'%[^0-9]%' THEN CONVERT(BIGINT,OrderStockNo) ELSE 0 END),0)+1 FROM dbo.tblOrderStock WHERE FinancialYear=@FY";
            MaintenanceDalCommon.AddParameter(cmd, "@FY", fy, false);
            string value;
            try
            {
                // The number is read outside any lock. Two callers can therefore receive the same
                // value, and OrderStockNoExists is the separate check for whether a number is
                // already taken.
                value = Convert.ToString(cmd.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            return value;
        }
        /// <summary>
        /// Returns true when at least one issue in the fiscal year already has this number. The
        /// number is passed as text up to 10 characters, matching the OrderStockNo width used when
        /// the header is inserted.
        /// </summary>
        public static bool OrderStockNoExists(int fy, string no, SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            cmd.CommandText = "SELECT COUNT(*) FROM dbo.tblOrderStock WHERE FinancialYear=@FY AND OrderStockNo=@No";
            MaintenanceDalCommon.AddParameter(cmd, "@FY", fy, false); MaintenanceDalCommon.AddParameter(cmd, "@No", no, 10, false);
            bool value;
            try
            {
                value = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            return value;
        }
        /// <summary>
        /// Returns the item's net quantity in one warehouse for the fiscal year: the sum of Varede
        /// minus the sum of Sadere over SanadKala rows. Missing values count as 0, and the result
        /// is 0 when there are no rows. CreateConsumptionIssue calls it to check the requested
        /// quantity.
        /// </summary>
        public static decimal GetStockBalance(Guid company, int fy, Guid inv, Guid kala, SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            cmd.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) FROM dbo.SanadKala WHERE GCompanyID=@C AND FinancialYear=@FY AND GInvID=@I AND GKalaID=@K";
            MaintenanceDalCommon.AddParameter(cmd, "@C", company, false); MaintenanceDalCommon.AddParameter(cmd, "@FY", fy, false); MaintenanceDalCommon.AddParameter(cmd, "@I", inv, false); MaintenanceDalCommon.AddParameter(cmd, "@K", kala, false);
            decimal value;
            try
            {
                value = Convert.ToDecimal(cmd.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            return value;
        }
        /// <summary>
        /// Returns the net quantity of one serial in one warehouse for the fiscal year from the
        /// Serial table. An empty serial id returns 0 without querying, so the caller's check of at
        /// least 1 fails for it.
        /// </summary>
        public static decimal GetSerialBalance(Guid serial, Guid inv, int fy, SqlConnection con = null, SqlTransaction tr = null)
        {
            if (serial == Guid.Empty) return 0m;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            cmd.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) FROM dbo.Serial WHERE GKalaSerialID=@S AND GInvID=@I AND FinancialYear=@FY";
            MaintenanceDalCommon.AddParameter(cmd, "@S", serial, false); MaintenanceDalCommon.AddParameter(cmd, "@I", inv, false); MaintenanceDalCommon.AddParameter(cmd, "@FY", fy, false);
            decimal value;
            try
            {
                value = Convert.ToDecimal(cmd.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            return value;
        }
        /// <summary>
        /// Computes the average unit cost as the net stock value divided by the net quantity. For
        /// example, receipts of 10 units worth 1000 and issues of 4 units worth 400 leave 6 units
        /// worth 600, which gives 100.
        /// </summary>
        public static decimal GetCurrentUnitCost(Guid company, int fy, Guid inv, Guid kala, SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // A row's TotalPrice is added when it has Varede and subtracted when it has Sadere, so
            // the value moves the same way as the quantity. A row with both at 0 adds nothing to
            // either sum.
            cmd.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) Qty,ISNULL(SUM(CASE WHEN ISNULL(Varede,0)>0 THEN ISNULL(TotalPrice,0) WHEN ISNULL(Sadere,0)>0 THEN -ISNULL(TotalPrice,0) ELSE 0 END),0) StockValue FROM dbo.SanadKala WHERE GCompanyID=@C AND FinancialYear=@FY AND GInvID=@I AND GKalaID=@K";
            MaintenanceDalCommon.AddParameter(cmd, "@C", company, false); MaintenanceDalCommon.AddParameter(cmd, "@FY", fy, false); MaintenanceDalCommon.AddParameter(cmd, "@I", inv, false); MaintenanceDalCommon.AddParameter(cmd, "@K", kala, false);
            decimal qty=0m,value=0m;
            try
            {
                IDataReader r=cmd.ExecuteReader(); if(r.Read()){qty=MaintenanceDalCommon.GetDecimal(r,"Qty");value=MaintenanceDalCommon.GetDecimal(r,"StockValue");} r.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, tr);
            }
            // A zero or negative quantity returns 0 instead of dividing. A negative average is
            // also clamped to 0, so callers never get a negative cost.
            return qty <= 0m ? 0m : Math.Max(0m, value / qty);
        }

        /// <summary>
        /// Reads the item's current status and latest attempt while holding an update lock on the
        /// item row. The row stays locked until tr ends, so other writers of that row wait until
        /// the transaction finishes. It throws InvalidOperationException when the row is missing,
        /// when the status is not 70 or 90, or when the attempt the caller chose is no longer the
        /// latest.
        /// </summary>
        public static void LockAndValidateContext(MaintenanceUsedPartOperationModel m, SqlConnection con, SqlTransaction tr)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // The subquery orders attempts the same way as the OUTER APPLY in
            // SelectActiveContexts, so "latest" means the same attempt in both places.
            cmd.CommandText = "SELECT I.CurrentStatusCode,ISNULL((SELECT TOP 1 A.GMaintenanceRepairAttemptID FROM ast.MaintenanceRepairAttempt A WHERE A.GCompanyID=I.GCompanyID AND A.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID ORDER BY A.AttemptNo DESC,A.MaintenanceRepairAttemptID DESC),'00000000-0000-0000-0000-000000000000') LatestAttempt FROM ast.MaintenanceRepairOrderItem I WITH(UPDLOCK,ROWLOCK) WHERE I.GCompanyID=@C AND I.GMaintenanceRepairOrderItemID=@I";
            MaintenanceDalCommon.AddParameter(cmd, "@C", m.GCompanyID, false); MaintenanceDalCommon.AddParameter(cmd, "@I", m.GMaintenanceRepairOrderItemID, false);
            // The reader is closed before each throw and before the checks below. This frees the
            // connection for further commands in the same transaction.
            IDataReader r = cmd.ExecuteReader(); if(!r.Read()){r.Close();throw new InvalidOperationException("ردیف پرونده تعمیر یافت نشد.");}
            int status=MaintenanceDalCommon.GetInt32(r,"CurrentStatusCode"); Guid latest=MaintenanceDalCommon.GetGuid(r,"LatestAttempt"); r.Close();
            if(status!=70 && status!=90) throw new InvalidOperationException("ثبت مصرف فقط زمانی مجاز است که تعمیر نزد تعمیرگاه باشد یا در انتظار کنترل نهایی باشد.");
            // This compares the attempt id carried in the model, which came from the earlier
            // listing, with the one read now under lock. A form that went stale after another
            // attempt was added is rejected here.
            if(latest==Guid.Empty || latest!=m.GMaintenanceRepairAttemptID) throw new InvalidOperationException("نوبت تعمیر انتخاب‌شده دیگر نوبت جاری پرونده نیست. فرم را به‌روزرسانی کنید.");
        }
        /// <summary>
        /// Writes one stock issue for a single consumption line and stores the new header and item
        /// ids back into the model. The steps run in this order: check stock, check the serial,
        /// compute cost, insert the header, insert the item, write the SanadKala movement, and
        /// write the Serial movement. Every step uses tr. A failure at any step throws, and undoing
        /// the earlier inserts is left to the caller's transaction.
        /// </summary>
        public static void CreateConsumptionIssue(MaintenanceUsedPartOperationModel m, int fy, Guid user, SqlConnection con, SqlTransaction tr)
        {
            decimal qty=GetStockBalance(m.GCompanyID,fy,m.GSourceInvID,m.GKalaID,con,tr);
            // Equal stock passes: a balance of 3 with a quantity of 3 is allowed, while a balance
            // of 2.5 with a quantity of 3 throws with the balance in the message.
            if(qty < m.Quantity) throw new InvalidOperationException("موجودی کالا در انبار انتخاب‌شده کافی نیست. مانده فعلی: "+qty.ToString("0.####"));
            // When SerialForce is set, a line must name a serial, must have quantity exactly 1,
            // and that serial must still have at least 1 unit in the source warehouse for the
            // year.
            if(m.SerialForce)
            {
                if(m.GKalaSerialID==Guid.Empty) throw new InvalidOperationException("برای این کالا انتخاب سریال الزامی است.");
                if(m.Quantity!=1m) throw new InvalidOperationException("برای کالای سریالی هر ردیف مصرف باید مقدار 1 داشته باشد.");
                decimal serialBalance=GetSerialBalance(m.GKalaSerialID,m.GSourceInvID,fy,con,tr);
                if(serialBalance < 1m) throw new InvalidOperationException("سریال انتخاب‌شده در انبار مبدأ موجود نیست.");
            }
            // The unit cost is rounded to whole units for the model and the item row, and the
            // total is rounded separately from the unrounded product. For example, a cost of
            // 1234.56 and a quantity of 2 give UnitPrice 1235 and total 2469. A blank Description
            // is replaced by a default text that includes RepairOrderNo, and any other description
            // is trimmed.
            decimal unit=GetCurrentUnitCost(m.GCompanyID,fy,m.GSourceInvID,m.GKalaID,con,tr); m.UnitPrice=Math.Round(unit,0); decimal total=Math.Round(unit*m.Quantity,0); Guid newId=Guid.NewGuid(); string desc=string.IsNullOrWhiteSpace(m.Description)?"مصرف قطعه/مواد در تعمیر درخواست "+m.RepairOrderNo:m.Description.Trim();
            SqlCommand h = DorsanexConnectionManager.ConfigureCommand(con, tr);
            h.CommandText = "usp_tblOrderStockInsert";
            h.CommandType = CommandType.StoredProcedure;

            // newId is created in code so the same id can link the item row, the SanadKala GOperID
            // and the Serial GOperID to this header.
            h.Parameters.Add("@GOrderStockID", SqlDbType.UniqueIdentifier).Value = newId;
            h.Parameters.Add("@OrderStockNo", SqlDbType.NVarChar, 10).Value = m.OrderStockNo;
            h.Parameters.Add("@AtfNo", SqlDbType.NVarChar, 10).Value = "";
            h.Parameters.Add("@OrderStockDate", SqlDbType.NVarChar, 10).Value = m.UsageDate;
            h.Parameters.Add("@OrderStockTime", SqlDbType.NVarChar, 5).Value = DateTime.Now.ToString("HH:mm");
            h.Parameters.Add("@OrderStockDesc", SqlDbType.NVarChar, 500).Value = desc;
            h.Parameters.Add("@RegDate", SqlDbType.NVarChar, 10).Value = m.UsageDate;
            h.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = fy;
            h.Parameters.Add("@CreatedDate", SqlDbType.NVarChar, 10).Value = m.UsageDate;
            h.Parameters.Add("@LastUpdatedDate", SqlDbType.NVarChar, 10).Value = "";
            h.Parameters.Add("@OkDate", SqlDbType.NVarChar, 10).Value = m.UsageDate;

            h.Parameters.Add("@GTafzilID5", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GTafzilID6", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GTafzilID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;

            h.Parameters.Add("@GInvID", SqlDbType.UniqueIdentifier).Value = m.GSourceInvID;
            h.Parameters.Add("@GSanadID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GBillStockId", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvAccId", SqlDbType.UniqueIdentifier).Value = DBNull.Value;

            h.Parameters.Add("@GInvTafzil4ID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvTafzil5ID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvTafzil6ID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;

            // The order kind comes from the company's maintenance setting loaded by
            // SelectActiveContexts. The same user is recorded as both creator and approver, with
            // FinalStatusCode fixed at 2.
            h.Parameters.Add("@OrderKindCode", SqlDbType.Int).Value = m.RepairConsumeOrderKindCode;
            h.Parameters.Add("@GCreatedBy", SqlDbType.UniqueIdentifier).Value = user;
            h.Parameters.Add("@GLastUpdatedBy", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GOkBy", SqlDbType.UniqueIdentifier).Value = user;
            h.Parameters.Add("@FinalStatusCode", SqlDbType.TinyInt).Value = (byte)2;
            h.Parameters.Add("@OrderStockDesc1", SqlDbType.NVarChar, 500).Value = "درخواست تعمیر: " + m.RepairOrderNo;
            h.Parameters.Add("@TahvilGirande", SqlDbType.NVarChar, 200).Value = m.WorkshopName ?? "";
            h.Parameters.Add("@CreateBySaleFactor", SqlDbType.Bit).Value = false;

            // The result of the header procedure is not used; only the id generated in code
            // identifies the header.
            h.ExecuteScalar();

            SqlCommand d = DorsanexConnectionManager.ConfigureCommand(con, tr);
            d.CommandText = "usp_tblOrderStockItemsInsert";
            d.CommandType = CommandType.StoredProcedure;

            // The issue always has exactly one item row, so RowId is fixed at 1.
            d.Parameters.Add("@GOrderStockID", SqlDbType.UniqueIdentifier).Value = newId;
            d.Parameters.Add("@UniqueId", SqlDbType.UniqueIdentifier).Value = Guid.NewGuid();
            d.Parameters.Add("@RowId", SqlDbType.Int).Value = 1;

            // Precision and scale are set after Add because this Add overload only takes the type.
            // Quantity is sent with 8 decimal places, and UnitPrice with none, matching the
            // rounding above.
            d.Parameters.Add("@Quantityv1", SqlDbType.Decimal).Value = m.Quantity;
            d.Parameters["@Quantityv1"].Precision = 20;
            d.Parameters["@Quantityv1"].Scale = 8;

            d.Parameters.Add("@UnitPrice", SqlDbType.Decimal).Value = m.UnitPrice;
            d.Parameters["@UnitPrice"].Precision = 18;
            d.Parameters["@UnitPrice"].Scale = 0;

            d.Parameters.Add("@QualityCode", SqlDbType.TinyInt).Value = (byte)1;
            d.Parameters.Add("@RadyabiNo", SqlDbType.NVarChar, 20).Value = "";
            d.Parameters.Add("@SefareshNo", SqlDbType.NVarChar, 20).Value = "";

            d.Parameters.Add("@GCompanyID", SqlDbType.UniqueIdentifier).Value = m.GCompanyID;
            d.Parameters.Add("@GKalaID", SqlDbType.UniqueIdentifier).Value = m.GKalaID;
            d.Parameters.Add("@GSubDetailID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@GSubDetailID5", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@GSubDetailID6", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;

            d.Parameters.Add("@GKalaSecUnitID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@SecUnitQuantity", SqlDbType.Decimal).Value = 0m;
            d.Parameters["@SecUnitQuantity"].Precision = 20;
            d.Parameters["@SecUnitQuantity"].Scale = 8;

            d.Parameters.Add("@IsAward", SqlDbType.Bit).Value = false;
            d.Parameters.Add("@GInvId", SqlDbType.UniqueIdentifier).Value = m.GSourceInvID;
            d.Parameters.Add("@KalaDescript", SqlDbType.NVarChar, 500).Value = desc;

            // FromSerial and ToSerial both carry the single serial number, or DBNull when no
            // serial text is given.
            d.Parameters.Add("@FromSerial", SqlDbType.NVarChar, 50).Value = String.IsNullOrWhiteSpace(m.SerialNo) ? (object)DBNull.Value : m.SerialNo;
            d.Parameters.Add("@ToSerial", SqlDbType.NVarChar, 50).Value = String.IsNullOrWhiteSpace(m.SerialNo) ? (object)DBNull.Value : m.SerialNo;

            // The value returned by the item insert procedure is parsed as a Guid. It is later
            // stored as the issue item id. A null result throws before any SanadKala row is
            // written.
            Guid itemId = new Guid(d.ExecuteScalar().ToString());
            // This is the stock movement that GetStockBalance and GetCurrentUnitCost read back.
            // The quantity goes into Sadere with Varede at 0, and OperKind is 134. Unlike the item
            // row, this row stores the unrounded unit cost with 6 decimal places beside the
            // rounded total.
            SqlCommand s = DorsanexConnectionManager.ConfigureCommand(con, tr);
            s.CommandText = "INSERT INTO dbo.SanadKala(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript) VALUES(NEWID(),@C,@Inv,@Kala,@Order,@Dt,@Unit,@Total,134,0,@Qty,0,@FY,@No,N'',N'',NULL,0,0,0,@Desc)";
            MaintenanceDalCommon.AddParameter(s, "@C", m.GCompanyID, false); MaintenanceDalCommon.AddParameter(s, "@Inv", m.GSourceInvID, false); MaintenanceDalCommon.AddParameter(s, "@Kala", m.GKalaID, false); MaintenanceDalCommon.AddParameter(s, "@Order", newId, false); MaintenanceDalCommon.AddParameter(s, "@Dt", m.UsageDate, 10, false); MaintenanceDalCommon.AddDecimalParameter(s, "@Unit", unit, 18, 6, false); MaintenanceDalCommon.AddDecimalParameter(s, "@Total", total, 18, 0, false); MaintenanceDalCommon.AddDecimalParameter(s, "@Qty", m.Quantity, 20, 8, false); MaintenanceDalCommon.AddParameter(s, "@FY", fy, false); MaintenanceDalCommon.AddParameter(s, "@No", m.OrderStockNo, 10, false); MaintenanceDalCommon.AddParameter(s, "@Desc", desc, 250, true);
            s.ExecuteNonQuery();
            // The Serial movement is written whenever a serial id is present, even when
            // SerialForce is false. It issues exactly one unit (Sadere 1) under the same OperKind
            // and GOperID as the SanadKala row.
            if(m.GKalaSerialID!=Guid.Empty)
            {
                SqlCommand se = DorsanexConnectionManager.ConfigureCommand(con,tr);
                se.CommandText = "INSERT INTO dbo.Serial(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear) VALUES(NEWID(),@S,134,@Order,@Inv,@SN,0,1,NULL,0,@Dt,@FY)";
                MaintenanceDalCommon.AddParameter(se,"@S",m.GKalaSerialID,false);MaintenanceDalCommon.AddParameter(se,"@Order",newId,false);MaintenanceDalCommon.AddParameter(se,"@Inv",m.GSourceInvID,false);MaintenanceDalCommon.AddParameter(se,"@SN",m.SerialNo,50,false);MaintenanceDalCommon.AddParameter(se,"@Dt",m.UsageDate,10,false);MaintenanceDalCommon.AddParameter(se,"@FY",fy,false);se.ExecuteNonQuery();
            }
            // These ids are set only after every insert has succeeded, so a model left by an
            // exception does not carry them.
            m.GOrderStockID=newId; m.GOrderStockItemID=itemId;
        }
        /// <summary>
        /// Sets the item's ActualCost to all its MaintenanceRepairCost amounts plus all its used
        /// parts' Quantity times UnitPrice, over every attempt of the item, and stamps the user and
        /// date. For example, costs of 500 and 200 plus 2 parts at 100 give 900. With no costs and
        /// no parts, the result is 0.
        /// </summary>
        public static void RecalculateItemActualCost(Guid company, Guid item, Guid user, string date, SqlConnection con, SqlTransaction tr)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // Each OUTER APPLY yields a row even when there is nothing to sum, and its null total
            // becomes 0 through ISNULL. An item id that matches no row updates nothing and does
            // not throw.
            cmd.CommandText = "UPDATE I SET ActualCost=ISNULL(C.CostTotal,0)+ISNULL(U.PartTotal,0),GLastUpdatedBy=@User,LastUpdatedDate=@Date FROM ast.MaintenanceRepairOrderItem I OUTER APPLY(SELECT SUM(ISNULL(Amount,0)) CostTotal FROM ast.MaintenanceRepairCost X WHERE X.GCompanyID=I.GCompanyID AND X.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID) C OUTER APPLY(SELECT SUM(ISNULL(Quantity,0)*ISNULL(UnitPrice,0)) PartTotal FROM ast.MaintenanceRepairUsedPart X WHERE X.GCompanyID=I.GCompanyID AND X.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID) U WHERE I.GCompanyID=@C AND I.GMaintenanceRepairOrderItemID=@I";
            MaintenanceDalCommon.AddParameter(cmd,"@User",user,false);MaintenanceDalCommon.AddParameter(cmd,"@Date",date,10,false);MaintenanceDalCommon.AddParameter(cmd,"@C",company,false);MaintenanceDalCommon.AddParameter(cmd,"@I",item,false);cmd.ExecuteNonQuery();
        }
    }
}
