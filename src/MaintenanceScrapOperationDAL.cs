/*
 * Reads repair-order items that sit at status code 140 and records their scrapping as stock
 * movements. SelectWaiting builds MaintenanceScrapOperationModel rows from the item joined with
 * its order, goods, chattels, company setting and latest repair attempt. CreatePartScrapIssue
 * turns one such model into an issue document with matching SanadKala and Serial rows. The
 * numbering helpers return the next numeric OrderStockNo or AssetsEsghatNo and check whether a
 * number is taken. Methods with optional connection arguments pass the connection and transaction
 * to DorsanexConnectionManager.CloseConnection when done; the others take both as required
 * arguments and leave them open so they can share the caller's transaction.
 */
using DORSANEX.AssetsModel;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Stateless holder of static data-access methods; every method builds its own SqlCommand
    /// through DorsanexConnectionManager.ConfigureCommand, so all shared state is the connection
    /// and transaction the caller passes in.
    /// </summary>
    public sealed class MaintenanceScrapOperationDAL
    {
        /// <summary>
        /// Returns the items of one company whose CurrentStatusCode is 140, newest order first and,
        /// within an order, newest item first; an empty list is returned when nothing matches.
        /// </summary>
        public static List<MaintenanceScrapOperationModel> SelectWaiting(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Rows are appended in reader order, so the list keeps the ORDER BY of the query.
            List<MaintenanceScrapOperationModel> L = new List<MaintenanceScrapOperationModel>();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // The ISNULL wrappers turn missing joined values into empty strings, zeros or the
            // all-zero GUID, and Quantity is forced to 1 when it is NULL or not positive (for
            // example 0 or -2 both become 1). MaintenanceSetting is joined on company only, so
            // each item row takes its source inventory and scrap order kind from the company's
            // setting row. The OUTER APPLY keeps items without any attempt and picks the highest
            // AttemptNo, breaking ties by the higher MaintenanceRepairAttemptID.
            cmd.CommandText = @"SELECT R.GMaintenanceRepairOrderID,R.RepairOrderNo,R.RepairOrderDate,R.PriorityCode,
 I.GCompanyID,I.GMaintenanceRepairOrderItemID,I.MaintenanceSubjectTypeCode,I.GKalaID,I.GKalaSerialID,ISNULL(I.SerialNo,N'') SerialNo,
 CASE WHEN ISNULL(I.Quantity,0)<=0 THEN 1 ELSE I.Quantity END Quantity,
 ISNULL(K.KalaNo,N'') KalaNo,ISNULL(K.KalaName,N'') KalaName,ISNULL(K.SerialForce,0) SerialForce,
 I.GChattelsID,ISNULL(C.ChattelsNo,N'') ChattelsNo,ISNULL(C.ChattelsName,N'') ChattelsName,ISNULL(C.PlaqueNo,N'') PlaqueNo,
 ISNULL(C.AssetsStatusCode,0) AssetsStatusCode,ISNULL(C.GcbID,'00000000-0000-0000-0000-000000000000') GcbID,
 ISNULL(C.GstID,'00000000-0000-0000-0000-000000000000') GstID,ISNULL(VCP.SubDetailName,N'') CenterName,ISNULL(S.stName,N'') StructureName,
 ISNULL(F.FailureTypeTitle,N'') FailureTypeTitle,ISNULL(RT.RepairTypeTitle,N'') RepairTypeTitle,ISNULL(I.FailureDescription,N'') FailureDescription,
 ISNULL(I.ActualCost,0) ActualCost,I.CurrentStatusCode,ISNULL(ST.StatusTitle,N'') CurrentStatusTitle,
 ISNULL(MS.GRemovedPartInvID,'00000000-0000-0000-0000-000000000000') GSourceInvID,
 ISNULL(V.InvCode,N'') SourceInvCode,ISNULL(V.InvName,N'') SourceInvName,
 ISNULL(MS.ScrapOrderKindCode,0) ScrapOrderKindCode,ISNULL(OKD.OrderKindName,N'') ScrapOrderKindName,
 ISNULL(A.GMaintenanceRepairAttemptID,'00000000-0000-0000-0000-000000000000') GMaintenanceRepairAttemptID
FROM ast.MaintenanceRepairOrderItem I
INNER JOIN ast.MaintenanceRepairOrder R ON I.GMaintenanceRepairOrderID=R.GMaintenanceRepairOrderID
LEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID
LEFT JOIN dbo.ChattelsInfo C ON I.GChattelsID=C.GChattelsID
LEFT JOIN dbo.View_CenterProjects VCP ON C.GcbID=VCP.GID
LEFT JOIN dbo.Structures S ON C.GstID=S.GstID
LEFT JOIN ast.MaintenanceFailureType F ON I.GMaintenanceFailureTypeID=F.GMaintenanceFailureTypeID
LEFT JOIN ast.MaintenanceRepairType RT ON I.GMaintenanceRepairTypeID=RT.GMaintenanceRepairTypeID
LEFT JOIN ast.MaintenanceStatus ST ON ST.GCompanyID=I.GCompanyID AND ST.StatusTypeCode=1 AND ST.StatusCode=I.CurrentStatusCode
LEFT JOIN ast.MaintenanceSetting MS ON MS.GCompanyID=I.GCompanyID
LEFT JOIN dbo.tblInv V ON MS.GRemovedPartInvID=V.GInvID
LEFT JOIN dbo.StockOrderKind OKD ON MS.ScrapOrderKindCode=OKD.OrderKindCode
OUTER APPLY (SELECT TOP 1 A2.GMaintenanceRepairAttemptID FROM ast.MaintenanceRepairAttempt A2
             WHERE A2.GCompanyID=I.GCompanyID AND A2.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID
             ORDER BY A2.AttemptNo DESC,A2.MaintenanceRepairAttemptID DESC) A
WHERE I.GCompanyID=@Company AND I.CurrentStatusCode=140
ORDER BY R.MaintenanceRepairOrderID DESC,I.MaintenanceRepairOrderItemID DESC";
            // The company is the only parameter; the status filter 140 is fixed in the SQL text.
            MaintenanceDalCommon.AddParameter(cmd, "@Company", GCompanyID);
            try
            {
                // The reader is consumed fully and closed before the finally block runs
                // CloseConnection; if Read or Map throws, the connection is still passed to
                // CloseConnection.
                System.Data.IDataReader dr = cmd.ExecuteReader();
                while (dr.Read()) L.Add(Map(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return L;
        }
        /// <summary>
        /// Copies one reader row into a new model by column name, so every column read here must be
        /// named exactly as aliased in SelectWaiting's query.
        /// </summary>
        static MaintenanceScrapOperationModel Map(System.Data.IDataReader dr)
        {
            // Only query columns are filled; OrderStockNo, ScrapDate, AuthorizationNo and
            // Description, which CreatePartScrapIssue reads, must be set on the model by the
            // caller.
            MaintenanceScrapOperationModel m = new MaintenanceScrapOperationModel();
            m.GCompanyID = MaintenanceDalCommon.GetGuid(dr, "GCompanyID");
            m.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderID");
            m.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderItemID");
            m.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairAttemptID");
            m.RepairOrderNo = MaintenanceDalCommon.GetString(dr, "RepairOrderNo");
            m.RepairOrderDate = MaintenanceDalCommon.GetString(dr, "RepairOrderDate");
            m.PriorityCode = MaintenanceDalCommon.GetByte(dr, "PriorityCode");
            m.MaintenanceSubjectTypeCode = MaintenanceDalCommon.GetByte(dr, "MaintenanceSubjectTypeCode");
            m.GKalaID = MaintenanceDalCommon.GetGuid(dr, "GKalaID");
            m.KalaNo = MaintenanceDalCommon.GetString(dr, "KalaNo");
            m.KalaName = MaintenanceDalCommon.GetString(dr, "KalaName");
            m.SerialForce = MaintenanceDalCommon.GetBoolean(dr, "SerialForce");
            m.GKalaSerialID = MaintenanceDalCommon.GetGuid(dr, "GKalaSerialID");
            m.SerialNo = MaintenanceDalCommon.GetString(dr, "SerialNo");
            m.Quantity = MaintenanceDalCommon.GetDecimal(dr, "Quantity");
            m.GChattelsID = MaintenanceDalCommon.GetGuid(dr, "GChattelsID");
            m.ChattelsNo = MaintenanceDalCommon.GetString(dr, "ChattelsNo");
            m.ChattelsName = MaintenanceDalCommon.GetString(dr, "ChattelsName");
            m.PlaqueNo = MaintenanceDalCommon.GetString(dr, "PlaqueNo");
            m.AssetsStatusCode = MaintenanceDalCommon.GetInt32(dr, "AssetsStatusCode");
            m.GcbID = MaintenanceDalCommon.GetGuid(dr, "GcbID");
            m.GstID = MaintenanceDalCommon.GetGuid(dr, "GstID");
            m.CenterName = MaintenanceDalCommon.GetString(dr, "CenterName");
            m.StructureName = MaintenanceDalCommon.GetString(dr, "StructureName");
            m.FailureTypeTitle = MaintenanceDalCommon.GetString(dr, "FailureTypeTitle");
            m.RepairTypeTitle = MaintenanceDalCommon.GetString(dr, "RepairTypeTitle");
            m.FailureDescription = MaintenanceDalCommon.GetString(dr, "FailureDescription");
            m.ActualCost = MaintenanceDalCommon.GetDecimal(dr, "ActualCost");
            m.CurrentStatusCode = MaintenanceDalCommon.GetInt32(dr, "CurrentStatusCode");
            m.CurrentStatusTitle = MaintenanceDalCommon.GetString(dr, "CurrentStatusTitle");
            m.GSourceInvID = MaintenanceDalCommon.GetGuid(dr, "GSourceInvID");
            m.SourceInvCode = MaintenanceDalCommon.GetString(dr, "SourceInvCode");
            m.SourceInvName = MaintenanceDalCommon.GetString(dr, "SourceInvName");
            m.ScrapOrderKindCode = MaintenanceDalCommon.GetInt32(dr, "ScrapOrderKindCode");
            m.ScrapOrderKindName = MaintenanceDalCommon.GetString(dr, "ScrapOrderKindName");
            return m;
        }
        /// <summary>
        /// Returns one more than the largest all-digit OrderStockNo in the given financial year, as
        /// a string. Empty and non-numeric numbers count as 0, so with "12", "A7" and "" stored the
        /// result is "13", and a year with no rows yields "1".
        /// </summary>
        public static string GetNextOrderStockNo(int FinancialYear, SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // NOT LIKE N'%[^0-9]%' keeps only strings made entirely of digits, so the CONVERT to
            // BIGINT runs only on values that can be parsed.
            c.CommandText = "SELECT ISNULL(MAX(CASE WHEN OrderStockNo<>N'' AND OrderStockNo NOT LIKE N'%[^0-9]%' THEN CONVERT(BIGINT,OrderStockNo) ELSE 0 END),0)+1 FROM dbo.tblOrderStock WHERE FinancialYear=@FY";
            MaintenanceDalCommon.AddParameter(c, "@FY", FinancialYear);
            string r;
            try
            {
                r = Convert.ToString(c.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(c.Connection, tr);
            }
            return r;
        }
        /// <summary>
        /// True when at least one tblOrderStock row in that financial year already has this number;
        /// the number is sent as a string of up to 10 characters.
        /// </summary>
        public static bool OrderStockNoExists(int FinancialYear, string no, SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "SELECT COUNT(*) FROM dbo.tblOrderStock WHERE FinancialYear=@FY AND OrderStockNo=@No";
            MaintenanceDalCommon.AddParameter(c, "@FY", FinancialYear);
            MaintenanceDalCommon.AddParameter(c, "@No", no, 10);
            bool r;
            try
            {
                r = Convert.ToInt32(c.ExecuteScalar()) > 0;
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(c.Connection, tr);
            }
            return r;
        }
        /// <summary>
        /// Same numbering rule as GetNextOrderStockNo but across all of AssetsEsghat with no year
        /// filter, and the result is left-padded to four digits.
        /// </summary>
        public static string GetNextAssetsEsghatNo(SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "SELECT ISNULL(MAX(CASE WHEN AssetsEsghatNo<>N'' AND AssetsEsghatNo NOT LIKE N'%[^0-9]%' THEN CONVERT(BIGINT,AssetsEsghatNo) ELSE 0 END),0)+1 FROM dbo.AssetsEsghat";
            string s;
            try
            {
                s = Convert.ToString(c.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(c.Connection, tr);
            }
            int n;
            // With a maximum of 7 the query returns 8 and the method returns "0008"; with 12345 it
            // returns "12346", since PadLeft never shortens. A value too large for int fails
            // TryParse and the unpadded string is returned.
            return int.TryParse(s, out n) ? n.ToString().PadLeft(4, '0') : s;
        }
        /// <summary>
        /// True when any AssetsEsghat row already uses this number; the comparison is across all
        /// rows, not per company or year.
        /// </summary>
        public static bool AssetsEsghatNoExists(string no, SqlConnection con = null, SqlTransaction tr = null)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "SELECT COUNT(*) FROM dbo.AssetsEsghat WHERE AssetsEsghatNo=@No";
            MaintenanceDalCommon.AddParameter(c, "@No", no, 50);
            bool r;
            try
            {
                r = Convert.ToInt32(c.ExecuteScalar()) > 0;
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(c.Connection, tr);
            }
            return r;
        }
        /// <summary>
        /// Reads one item under UPDLOCK and ROWLOCK so the row stays locked for update until the
        /// caller's transaction ends, and other transactions asking for the same lock wait. Returns
        /// null when the company and item pair has no row.
        /// </summary>
        public static MaintenanceRepairOrderItemModel LockItem(Guid company, Guid item, SqlConnection con, SqlTransaction tr)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // Quantity uses the same rule as SelectWaiting, so a NULL or non-positive quantity
            // comes back as 1.
            c.CommandText = @"SELECT I.GMaintenanceRepairOrderItemID,I.GMaintenanceRepairOrderID,I.GCompanyID,I.MaintenanceSubjectTypeCode,I.GKalaID,I.GKalaSerialID,ISNULL(I.SerialNo,N'') SerialNo,I.GChattelsID,CASE WHEN ISNULL(I.Quantity,0)<=0 THEN 1 ELSE I.Quantity END Quantity,I.CurrentStatusCode,I.DecisionCode
FROM ast.MaintenanceRepairOrderItem I WITH(UPDLOCK,ROWLOCK) WHERE I.GCompanyID=@C AND I.GMaintenanceRepairOrderItemID=@I";
            MaintenanceDalCommon.AddParameter(c, "@C", company);
            MaintenanceDalCommon.AddParameter(c, "@I", item);
            // The reader is closed before returning because the caller keeps using the same
            // connection, and a SqlConnection allows only one open reader at a time unless MARS is
            // enabled.
            System.Data.IDataReader dr = c.ExecuteReader();
            MaintenanceRepairOrderItemModel m = null;
            if (dr.Read())
            {
                m = new MaintenanceRepairOrderItemModel();
                m.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderItemID");
                m.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderID");
                m.GCompanyID = MaintenanceDalCommon.GetGuid(dr, "GCompanyID");
                m.MaintenanceSubjectTypeCode = MaintenanceDalCommon.GetByte(dr, "MaintenanceSubjectTypeCode");
                m.GKalaID = MaintenanceDalCommon.GetGuid(dr, "GKalaID");
                m.GKalaSerialID = MaintenanceDalCommon.GetGuid(dr, "GKalaSerialID");
                m.SerialNo = MaintenanceDalCommon.GetString(dr, "SerialNo");
                m.GChattelsID = MaintenanceDalCommon.GetGuid(dr, "GChattelsID");
                m.Quantity = MaintenanceDalCommon.GetDecimal(dr, "Quantity");
                m.CurrentStatusCode = MaintenanceDalCommon.GetInt32(dr, "CurrentStatusCode");
                m.DecisionCode = MaintenanceDalCommon.GetInt32(dr, "DecisionCode");
            }
            dr.Close();
            return m;
        }
        /// <summary>
        /// Returns the newest attempt for the item, chosen by the same ordering as SelectWaiting's
        /// OUTER APPLY, or the all-zero GUID when the item has no attempt.
        /// </summary>
        public static Guid GetLatestAttempt(Guid company, Guid item, SqlConnection con, SqlTransaction tr)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "SELECT ISNULL((SELECT TOP 1 GMaintenanceRepairAttemptID FROM ast.MaintenanceRepairAttempt WHERE GCompanyID=@C AND GMaintenanceRepairOrderItemID=@I ORDER BY AttemptNo DESC,MaintenanceRepairAttemptID DESC),'00000000-0000-0000-0000-000000000000')";
            MaintenanceDalCommon.AddParameter(c, "@C", company);
            MaintenanceDalCommon.AddParameter(c, "@I", item);
            // The scalar is always a GUID value because ISNULL supplies the all-zero one, so the
            // string conversion and Guid constructor receive a parseable value.
            return new Guid(c.ExecuteScalar().ToString());
        }
        /// <summary>
        /// Sets the item to status code 150 with DecisionCode 4 and records the same user and date
        /// as both last updater and approver; the date is sent as a string of up to 10 characters.
        /// </summary>
        public static void MarkScrapped(Guid company, Guid item, Guid user, string date, string finalDescription, SqlConnection con, SqlTransaction tr)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "UPDATE ast.MaintenanceRepairOrderItem SET CurrentStatusCode=150,DecisionCode=4,FinalDescription=@D,GLastUpdatedBy=@U,LastUpdatedDate=@Dt,GOkBy=@U,OkDate=@Dt WHERE GCompanyID=@C AND GMaintenanceRepairOrderItemID=@I";
            MaintenanceDalCommon.AddParameter(c, "@D", finalDescription, 2000, true);
            MaintenanceDalCommon.AddParameter(c, "@U", user);
            MaintenanceDalCommon.AddParameter(c, "@Dt", date, 10);
            MaintenanceDalCommon.AddParameter(c, "@C", company);
            MaintenanceDalCommon.AddParameter(c, "@I", item);
            c.ExecuteNonQuery();
        }
        /// <summary>
        /// Returns the on-hand quantity as the sum of Varede minus Sadere for one company, year,
        /// inventory and goods item; Varede 5 and Sadere 2 give 3, and no rows give 0.
        /// </summary>
        public static decimal GetStockBalance(Guid company, int fy, Guid inv, Guid kala, SqlConnection con, SqlTransaction tr)
        {
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) FROM dbo.SanadKala WHERE GCompanyID=@C AND FinancialYear=@FY AND GInvID=@Inv AND GKalaID=@K";
            MaintenanceDalCommon.AddParameter(c, "@C", company);
            MaintenanceDalCommon.AddParameter(c, "@FY", fy);
            MaintenanceDalCommon.AddParameter(c, "@Inv", inv);
            MaintenanceDalCommon.AddParameter(c, "@K", kala);
            return Convert.ToDecimal(c.ExecuteScalar());
        }
        /// <summary>
        /// Same Varede minus Sadere sum over dbo.Serial for one serial, year and inventory; this
        /// query has no company filter.
        /// </summary>
        public static decimal GetSerialBalance(Guid serial, int fy, Guid inv, SqlConnection con, SqlTransaction tr)
        {
            // An empty serial short-circuits to a balance of 0 without touching the database.
            if (serial == Guid.Empty) return 0;
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) FROM dbo.Serial WHERE GKalaSerialID=@S AND FinancialYear=@FY AND GInvID=@Inv";
            MaintenanceDalCommon.AddParameter(c, "@S", serial);
            MaintenanceDalCommon.AddParameter(c, "@FY", fy);
            MaintenanceDalCommon.AddParameter(c, "@Inv", inv);
            return Convert.ToDecimal(c.ExecuteScalar());
        }
        /// <summary>
        /// True when the serial has a row flagged IsCurrent=1 in MaintenanceAssetPartInstallation
        /// for the company; an empty serial returns false with no query.
        /// </summary>
        public static bool HasCurrentInstallation(Guid company, Guid serial, SqlConnection con, SqlTransaction tr)
        {
            if (serial == Guid.Empty) return false;
            SqlCommand c = DorsanexConnectionManager.ConfigureCommand(con, tr);
            c.CommandText = "SELECT COUNT(*) FROM ast.MaintenanceAssetPartInstallation WHERE GCompanyID=@C AND GKalaSerialID=@S AND IsCurrent=1";
            MaintenanceDalCommon.AddParameter(c, "@C", company);
            MaintenanceDalCommon.AddParameter(c, "@S", serial);
            return Convert.ToInt32(c.ExecuteScalar()) > 0;
        }
        /// <summary>
        /// Records the scrap issue for one model inside the caller's transaction: validates stock,
        /// values the part at average cost, inserts the issue header and its single item through
        /// stored procedures, writes the outgoing SanadKala row and, when a serial is set, a Serial
        /// row. On success it writes the new header and item IDs back into the model.
        /// </summary>
        public static void CreatePartScrapIssue(MaintenanceScrapOperationModel m, int fy, Guid user, SqlConnection con, SqlTransaction tr)
        {
            // Repeats the query's quantity rule in case the model was built elsewhere, so 0 or a
            // negative value becomes 1.
            decimal qty = m.Quantity <= 0 ? 1 : m.Quantity;
            decimal stock = GetStockBalance(m.GCompanyID, fy, m.GSourceInvID, m.GKalaID, con, tr);
            // The check runs before any insert, so a shortfall throws InvalidOperationException
            // with the current balance formatted as "0.####" (2 shows as "2", 0.5 as "0.5") and
            // nothing has been written yet.
            if (stock < qty) throw new InvalidOperationException("موجودی قطعه در انبار قرنطینه کافی نیست. مانده فعلی: " + stock.ToString("0.####"));
            // For serial-forced goods four more conditions must all hold, in this order: a serial
            // ID is present, the quantity is exactly 1, the serial has a balance of at least 1 in
            // the source inventory, and it is not recorded as currently installed.
            if (m.SerialForce)
            {
                if (m.GKalaSerialID == Guid.Empty) throw new InvalidOperationException("شناسه سریال قطعه برای اسقاط موجود نیست.");
                if (qty != 1) throw new InvalidOperationException("مقدار قطعه سریالی برای اسقاط باید 1 باشد.");
                if (GetSerialBalance(m.GKalaSerialID, fy, m.GSourceInvID, con, tr) < 1) throw new InvalidOperationException("سریال قطعه در انبار قرنطینه موجود نیست.");
                if (HasCurrentInstallation(m.GCompanyID, m.GKalaSerialID, con, tr)) throw new InvalidOperationException("این سریال هنوز به\u200Cعنوان قطعه نصب\u200Cشده روی یک دارایی ثبت شده است.");
            }
            // Unit cost is the net value of the item in the source inventory divided by its net
            // quantity; it stays 0 when the net quantity is 0 or negative, and Math.Max keeps it
            // from going below 0.
            decimal unit = 0;
            SqlCommand cp = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // Rows with Varede add their TotalPrice and rows with Sadere subtract it, so 4 units
            // received for 1000 with none issued give Qty 4, Val 1000 and a unit cost of 250.
            cp.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) Qty,ISNULL(SUM(CASE WHEN ISNULL(Varede,0)>0 THEN ISNULL(TotalPrice,0) WHEN ISNULL(Sadere,0)>0 THEN -ISNULL(TotalPrice,0) ELSE 0 END),0) Val FROM dbo.SanadKala WHERE GCompanyID=@C AND FinancialYear=@FY AND GInvID=@I AND GKalaID=@K";
            MaintenanceDalCommon.AddParameter(cp, "@C", m.GCompanyID);
            MaintenanceDalCommon.AddParameter(cp, "@FY", fy);
            MaintenanceDalCommon.AddParameter(cp, "@I", m.GSourceInvID);
            MaintenanceDalCommon.AddParameter(cp, "@K", m.GKalaID);
            System.Data.IDataReader pr = cp.ExecuteReader();
            if (pr.Read())
            {
                decimal q = MaintenanceDalCommon.GetDecimal(pr, "Qty"), v = MaintenanceDalCommon.GetDecimal(pr, "Val");
                if (q > 0) unit = Math.Max(0, v / q);
            }
            // The reader must be closed here because the following commands run on the same
            // connection.
            pr.Close();
            // decimal.Round with no mode rounds half to even; a unit cost of 333.3333 with
            // quantity 3 gives 999.9999, stored as a total of 1000.
            decimal total = decimal.Round(unit * qty, 0);
            Guid order = Guid.NewGuid();
            // The description is a fixed prefix plus the repair order number, followed by " - "
            // and the trimmed Description only when that text is not blank; it is reused for the
            // item row and the SanadKala row.
            string desc = "اسقاط قطعه تعمیرپذیر - درخواست تعمیر " + m.RepairOrderNo + (string.IsNullOrWhiteSpace(m.Description) ? "" : " - " + m.Description.Trim());
            SqlCommand h = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // The header is inserted with the caller-supplied OrderStockNo, the scrap date as
            // document, registration, creation and approval date, the current local time as HH:mm,
            // and the company setting's source inventory and order kind; the result of
            // ExecuteScalar is not used.
            h.CommandText = "usp_tblOrderStockInsert"; h.CommandType = System.Data.CommandType.StoredProcedure;
            h.Parameters.Add("@GOrderStockID", System.Data.SqlDbType.UniqueIdentifier).Value = order;
            h.Parameters.Add("@OrderStockNo", System.Data.SqlDbType.NVarChar, 10).Value = m.OrderStockNo;
            h.Parameters.Add("@AtfNo", System.Data.SqlDbType.NVarChar, 10).Value = m.AuthorizationNo ?? "";
            h.Parameters.Add("@OrderStockDate", System.Data.SqlDbType.NVarChar, 10).Value = m.ScrapDate;
            h.Parameters.Add("@OrderStockTime", System.Data.SqlDbType.NVarChar, 5).Value = DateTime.Now.ToString("HH:mm");
            h.Parameters.Add("@OrderStockDesc", System.Data.SqlDbType.NVarChar, 500).Value = desc;
            h.Parameters.Add("@RegDate", System.Data.SqlDbType.NVarChar, 10).Value = m.ScrapDate;
            h.Parameters.Add("@FinancialYear", System.Data.SqlDbType.Int).Value = fy;
            h.Parameters.Add("@CreatedDate", System.Data.SqlDbType.NVarChar, 10).Value = m.ScrapDate;
            h.Parameters.Add("@LastUpdatedDate", System.Data.SqlDbType.NVarChar, 10).Value = "";
            h.Parameters.Add("@OkDate", System.Data.SqlDbType.NVarChar, 10).Value = m.ScrapDate;
            h.Parameters.Add("@GTafzilID5", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GTafzilID6", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GTafzilID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvID", System.Data.SqlDbType.UniqueIdentifier).Value = m.GSourceInvID;
            h.Parameters.Add("@GSanadID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GBillStockId", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvAccId", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvTafzil4ID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvTafzil5ID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GInvTafzil6ID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@OrderKindCode", System.Data.SqlDbType.Int).Value = m.ScrapOrderKindCode;
            h.Parameters.Add("@GCreatedBy", System.Data.SqlDbType.UniqueIdentifier).Value = user;
            h.Parameters.Add("@GLastUpdatedBy", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            h.Parameters.Add("@GOkBy", System.Data.SqlDbType.UniqueIdentifier).Value = user;
            h.Parameters.Add("@FinalStatusCode", System.Data.SqlDbType.TinyInt).Value = 2;
            h.Parameters.Add("@OrderStockDesc1", System.Data.SqlDbType.NVarChar, 500).Value = "اسقاط تعمیرات - درخواست " + m.RepairOrderNo;
            h.Parameters.Add("@TahvilGirande", System.Data.SqlDbType.NVarChar, 200).Value = "اسقاط/خروج از چرخه";
            h.Parameters.Add("@CreateBySaleFactor", System.Data.SqlDbType.Bit).Value = false;
            h.ExecuteScalar();
            // The single item row references the header through the same generated order ID; its
            // UnitPrice is the unit cost rounded to a whole number, while SanadKala below keeps
            // six decimals.
            SqlCommand d = DorsanexConnectionManager.ConfigureCommand(con, tr);
            d.CommandText = "usp_tblOrderStockItemsInsert"; d.CommandType = System.Data.CommandType.StoredProcedure;
            d.Parameters.Add("@GOrderStockID", System.Data.SqlDbType.UniqueIdentifier).Value = order;
            d.Parameters.Add("@UniqueId", System.Data.SqlDbType.UniqueIdentifier).Value = Guid.NewGuid();
            d.Parameters.Add("@RowId", System.Data.SqlDbType.Int).Value = 1;
            d.Parameters.Add("@Quantityv1", System.Data.SqlDbType.Decimal).Value = qty;
            d.Parameters["@Quantityv1"].Precision = 20;
            d.Parameters["@Quantityv1"].Scale = 8;
            d.Parameters.Add("@UnitPrice", System.Data.SqlDbType.Decimal).Value = decimal.Round(unit, 0);
            d.Parameters["@UnitPrice"].Precision = 18;
            d.Parameters["@UnitPrice"].Scale = 0;
            d.Parameters.Add("@QualityCode", System.Data.SqlDbType.TinyInt).Value = 1;
            d.Parameters.Add("@RadyabiNo", System.Data.SqlDbType.NVarChar, 20).Value = "";
            d.Parameters.Add("@SefareshNo", System.Data.SqlDbType.NVarChar, 20).Value = "";
            d.Parameters.Add("@GCompanyID", System.Data.SqlDbType.UniqueIdentifier).Value = m.GCompanyID;
            d.Parameters.Add("@GKalaID", System.Data.SqlDbType.UniqueIdentifier).Value = m.GKalaID;
            d.Parameters.Add("@GSubDetailID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@GSubDetailID5", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@GSubDetailID6", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@GAccID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@GKalaSecUnitID", System.Data.SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            d.Parameters.Add("@SecUnitQuantity", System.Data.SqlDbType.Decimal).Value = 0m;
            d.Parameters["@SecUnitQuantity"].Precision = 20;
            d.Parameters["@SecUnitQuantity"].Scale = 8;
            d.Parameters.Add("@IsAward", System.Data.SqlDbType.Bit).Value = false;
            d.Parameters.Add("@GInvId", System.Data.SqlDbType.UniqueIdentifier).Value = m.GSourceInvID;
            d.Parameters.Add("@KalaDescript", System.Data.SqlDbType.NVarChar, 500).Value = desc;
            // Both ends of the serial range get the item's serial number, or NULL when it is
            // empty, so the item covers exactly one serial.
            d.Parameters.Add("@FromSerial", System.Data.SqlDbType.NVarChar, 50).Value = string.IsNullOrEmpty(m.SerialNo) ? (object)DBNull.Value : m.SerialNo;
            d.Parameters.Add("@ToSerial", System.Data.SqlDbType.NVarChar, 50).Value = string.IsNullOrEmpty(m.SerialNo) ? (object)DBNull.Value : m.SerialNo;
            // The item procedure's scalar result is parsed as a GUID and later stored in
            // GOrderStockItemID.
            Guid det = new Guid(d.ExecuteScalar().ToString());
            SqlCommand s = DorsanexConnectionManager.ConfigureCommand(con, tr);
            // The SanadKala row has Varede 0 and Sadere equal to the quantity, so a later
            // GetStockBalance for the same inventory and goods drops by that quantity; OperKind
            // 134 is also used for the Serial row below.
            s.CommandText = "INSERT INTO dbo.SanadKala(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript) VALUES(NEWID(),@C,@Inv,@Kala,@Order,@Dt,@Unit,@Total,134,0,@Qty,0,@FY,@No,N'',N'',NULL,0,0,0,@Desc)";
            MaintenanceDalCommon.AddParameter(s, "@C", m.GCompanyID);
            MaintenanceDalCommon.AddParameter(s, "@Inv", m.GSourceInvID);
            MaintenanceDalCommon.AddParameter(s, "@Kala", m.GKalaID);
            MaintenanceDalCommon.AddParameter(s, "@Order", order);
            MaintenanceDalCommon.AddParameter(s, "@Dt", m.ScrapDate, 10);
            MaintenanceDalCommon.AddDecimalParameter(s, "@Unit", unit, 18, 6);
            MaintenanceDalCommon.AddDecimalParameter(s, "@Total", total, 18, 0);
            MaintenanceDalCommon.AddDecimalParameter(s, "@Qty", qty, 20, 8);
            MaintenanceDalCommon.AddParameter(s, "@FY", fy);
            MaintenanceDalCommon.AddParameter(s, "@No", m.OrderStockNo, 10);
            MaintenanceDalCommon.AddParameter(s, "@Desc", desc, 250, true);
            s.ExecuteNonQuery();
            // A Serial row is written whenever a serial ID is present, even for goods that are not
            // serial-forced, and it always issues exactly 1.
            if (m.GKalaSerialID != Guid.Empty)
            {
                SqlCommand sp = DorsanexConnectionManager.ConfigureCommand(con, tr);
                sp.CommandText = "INSERT INTO dbo.Serial(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear) VALUES(NEWID(),@S,134,@Order,@Inv,@SN,0,1,NULL,0,@Dt,@FY)";
                MaintenanceDalCommon.AddParameter(sp, "@S", m.GKalaSerialID);
                MaintenanceDalCommon.AddParameter(sp, "@Order", order);
                MaintenanceDalCommon.AddParameter(sp, "@Inv", m.GSourceInvID);
                MaintenanceDalCommon.AddParameter(sp, "@SN", m.SerialNo, 50);
                MaintenanceDalCommon.AddParameter(sp, "@Dt", m.ScrapDate, 10);
                MaintenanceDalCommon.AddParameter(sp, "@FY", fy);
                sp.ExecuteNonQuery();
            }
            // The IDs are written back only after every insert has run; if any step throws, the
            // model keeps its previous values.
            m.GOrderStockID = order;
            m.GOrderStockItemID = det;
        }
    }
}
