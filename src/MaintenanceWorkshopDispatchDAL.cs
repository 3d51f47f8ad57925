/*
 * Lists repair-order items that are ready to go to the workshop, and records the stock transfer
 * that moves each removed part from the removed-part inventory to the workshop inventory.
 * SelectReadyForDispatch builds the dispatch models. CreatePartTransfer also reads TransferNo,
 * SendDate and WorkshopName, which SelectReadyForDispatch does not fill, so the caller must set
 * them first. It checks stock and serial balances, prices the part from the stock ledger, and then
 * writes the transfer header, the transfer item, two ledger rows and, for serial parts, two serial
 * rows, all on the caller's connection and transaction. Number generators, existence and
 * open-attempt checks, and a locking item read support this flow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL {
    /// <summary>
    /// Holds only static methods, so it has no instance state. Each method builds its own command
    /// from the optional connection and transaction it is given.
    /// </summary>
    public sealed class MaintenanceWorkshopDispatchDAL {
        /// <summary>
        /// Returns one model per item that matches the status and decision filter. Lookup names,
        /// codes and amounts come back as empty strings or zero instead of NULL, because the query
        /// wraps them in ISNULL. The list is empty when nothing matches.
        /// </summary>
        public static List<MaintenanceWorkshopDispatchModel> SelectReadyForDispatch(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null) {
            List<MaintenanceWorkshopDispatchModel> list = new List<MaintenanceWorkshopDispatchModel>();
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // The chattels join chooses its key by subject type: code 2 matches on GChattelsID and
            // code 1 on GSourceChattelsID. Any other code finds no chattels row, so the chattels
            // fields stay empty. The status title is looked up only among rows with StatusTypeCode
            // 1 for the item's company. The setting join has no other condition, so an item
            // produces one output row for each setting row its company has. Both inventory pairs
            // (ids, codes, names) are taken from that setting row.
            com.CommandText = @"SELECT
 R.GMaintenanceRepairOrderID,R.RepairOrderNo,R.RepairOrderDate,R.PriorityCode,
 I.GCompanyID,I.GMaintenanceRepairOrderItemID,I.MaintenanceSubjectTypeCode,
 I.GKalaID,ISNULL(K.KalaNo,N'') KalaNo,ISNULL(K.KalaName,N'') KalaName,ISNULL(K.SerialForce,0) SerialForce,
 I.GKalaSerialID,ISNULL(I.SerialNo,N'') SerialNo,
 I.GSourceChattelsID,I.GChattelsID,
 ISNULL(C.ChattelsNo,N'') ChattelsNo,ISNULL(C.ChattelsName,N'') ChattelsName,ISNULL(C.PlaqueNo,N'') PlaqueNo,
 I.GMaintenanceFailureTypeID,ISNULL(F.FailureTypeTitle,N'') FailureTypeTitle,ISNULL(I.FailureDescription,N'') FailureDescription,
 I.GMaintenanceRepairTypeID,ISNULL(RT.RepairTypeTitle,N'') RepairTypeTitle,
 I.DecisionCode,ISNULL(I.EstimatedCost,0) EstimatedCost,I.CurrentStatusCode,ISNULL(ST.StatusTitle,N'') CurrentStatusTitle,
 ISNULL(MS.GRemovedPartInvID,'00000000-0000-0000-0000-000000000000') GRemovedPartInvID,
 ISNULL(FI.InvCode,N'') RemovedPartInvCode,ISNULL(FI.InvName,N'') RemovedPartInvName,
 ISNULL(MS.GWorkshopInvID,'00000000-0000-0000-0000-000000000000') GWorkshopInvID,
 ISNULL(TI.InvCode,N'') WorkshopInvCode,ISNULL(TI.InvName,N'') WorkshopInvName
FROM ast.MaintenanceRepairOrderItem I
INNER JOIN ast.MaintenanceRepairOrder R ON I.GMaintenanceRepairOrderID=R.GMaintenanceRepairOrderID
LEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID
LEFT JOIN dbo.ChattelsInfo C ON
   (I.MaintenanceSubjectTypeCode=2 AND I.GChattelsID=C.GChattelsID)
   OR (I.MaintenanceSubjectTypeCode=1 AND I.GSourceChattelsID=C.GChattelsID)
LEFT JOIN ast.MaintenanceFailureType F ON I.GMaintenanceFailureTypeID=F.GMaintenanceFailureTypeID
LEFT JOIN ast.MaintenanceRepairType RT ON I.GMaintenanceRepairTypeID=RT.GMaintenanceRepairTypeID
LEFT JOIN ast.MaintenanceStatus ST ON ST.GCompanyID=I.GCompanyID AND ST.StatusTypeCode=1 AND ST.StatusCode=I.CurrentStatusCode
LEFT JOIN ast.MaintenanceSetting MS ON MS.GCompanyID=I.GCompanyID
LEFT JOIN dbo.tblInv FI ON MS.GRemovedPartInvID=FI.GInvID
LEFT JOIN dbo.tblInv TI ON MS.GWorkshopInvID=TI.GInvID
WHERE I.GCompanyID=@GCompanyID AND I.CurrentStatusCode=50
  AND I.DecisionCode IN (2,3)
ORDER BY R.MaintenanceRepairOrderID DESC,I.MaintenanceRepairOrderItemID DESC";
            // The company id is the only parameter. The status and decision filters are literal
            // values in the SQL text.
            MaintenanceDalCommon.AddParameter(com, "@GCompanyID", GCompanyID, false);

            try {
                // Columns are read by alias, so any rename in the SELECT list must also be made in
                // the matching GetXxx call below.
                IDataReader dr = com.ExecuteReader();
                while (dr.Read()) {
                    MaintenanceWorkshopDispatchModel model = new MaintenanceWorkshopDispatchModel();
                    model.GCompanyID = MaintenanceDalCommon.GetGuid(dr, "GCompanyID");
                    model.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderID");
                    model.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderItemID");
                    model.RepairOrderNo = MaintenanceDalCommon.GetString(dr, "RepairOrderNo");
                    model.RepairOrderDate = MaintenanceDalCommon.GetString(dr, "RepairOrderDate");
                    model.PriorityCode = MaintenanceDalCommon.GetByte(dr, "PriorityCode");
                    model.MaintenanceSubjectTypeCode = MaintenanceDalCommon.GetByte(dr, "MaintenanceSubjectTypeCode");
                    model.GKalaID = MaintenanceDalCommon.GetGuid(dr, "GKalaID");
                    model.KalaNo = MaintenanceDalCommon.GetString(dr, "KalaNo");
                    model.KalaName = MaintenanceDalCommon.GetString(dr, "KalaName");
                    // SerialForce comes from the item's kala row, and ISNULL turns it into 0 when
                    // that row is missing.
                    model.SerialForce = MaintenanceDalCommon.GetBoolean(dr, "SerialForce");
                    model.GKalaSerialID = MaintenanceDalCommon.GetGuid(dr, "GKalaSerialID");
                    model.SerialNo = MaintenanceDalCommon.GetString(dr, "SerialNo");
                    model.GSourceChattelsID = MaintenanceDalCommon.GetGuid(dr, "GSourceChattelsID");
                    model.GChattelsID = MaintenanceDalCommon.GetGuid(dr, "GChattelsID");
                    model.ChattelsNo = MaintenanceDalCommon.GetString(dr, "ChattelsNo");
                    model.ChattelsName = MaintenanceDalCommon.GetString(dr, "ChattelsName");
                    model.PlaqueNo = MaintenanceDalCommon.GetString(dr, "PlaqueNo");
                    model.GMaintenanceFailureTypeID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceFailureTypeID");
                    model.FailureTypeTitle = MaintenanceDalCommon.GetString(dr, "FailureTypeTitle");
                    model.FailureDescription = MaintenanceDalCommon.GetString(dr, "FailureDescription");
                    model.GMaintenanceRepairTypeID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairTypeID");
                    model.RepairTypeTitle = MaintenanceDalCommon.GetString(dr, "RepairTypeTitle");
                    model.DecisionCode = MaintenanceDalCommon.GetInt32(dr, "DecisionCode");
                    model.EstimatedCost = MaintenanceDalCommon.GetDecimal(dr, "EstimatedCost");
                    model.CurrentStatusCode = MaintenanceDalCommon.GetInt32(dr, "CurrentStatusCode");
                    model.CurrentStatusTitle = MaintenanceDalCommon.GetString(dr, "CurrentStatusTitle");
                    model.GRemovedPartInvID = MaintenanceDalCommon.GetGuid(dr, "GRemovedPartInvID");
                    model.RemovedPartInvCode = MaintenanceDalCommon.GetString(dr, "RemovedPartInvCode");
                    model.RemovedPartInvName = MaintenanceDalCommon.GetString(dr, "RemovedPartInvName");
                    model.GWorkshopInvID = MaintenanceDalCommon.GetGuid(dr, "GWorkshopInvID");
                    model.WorkshopInvCode = MaintenanceDalCommon.GetString(dr, "WorkshopInvCode");
                    model.WorkshopInvName = MaintenanceDalCommon.GetString(dr, "WorkshopInvName");
                    list.Add(model);
                }
                dr.Close();
            } finally {
                // This runs whether or not the read throws, and it passes the transaction along
                // with the connection to the shared close routine.
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Builds the next transfer number by taking the largest all-digit TransferNo in the
        /// financial year and adding one. For example, existing numbers "000123" and "A12" give 123
        /// + 1 = 124, which becomes "000124". GCompanyID is not used in the query.
        /// </summary>
        public static string GetNextTransferNo(Guid GCompanyID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null) {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // NOT LIKE '%[^0-9]%' accepts only strings made entirely of digits, so mixed values
            // count as 0 and cannot break the CONVERT. When the year has no transfers, ISNULL
            // yields 0 and the result is 1.
            com.CommandText = @"SELECT ISNULL(MAX(CASE WHEN TransferNo<>N'' AND TransferNo NOT LIKE N'%[^0-9]%' THEN CONVERT(BIGINT,TransferNo) ELSE 0 END),0)+1
FROM dbo.tblTransfer WHERE FinancialYear=@FinancialYear";
            MaintenanceDalCommon.AddParameter(com, "@FinancialYear", FinancialYear, false);
            object result;
            try {
                result = com.ExecuteScalar();
            } finally {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            // PadLeft only adds zeros on the left and never truncates, so 7 becomes "000007" and
            // 1234567 stays seven digits long.
            return Convert.ToString(result).PadLeft(6, '0');
        }

        /// <summary>
        /// Reports whether a transfer with this exact number already exists in the financial year,
        /// by counting the matching rows. GCompanyID does not take part in the query.
        /// </summary>
        public static bool TransferNoExists(Guid GCompanyID, int FinancialYear, string TransferNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null) {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = @"SELECT COUNT(*) FROM dbo.tblTransfer
WHERE FinancialYear=@FinancialYear AND TransferNo=@TransferNo";
            MaintenanceDalCommon.AddParameter(com, "@FinancialYear", FinancialYear, false);
            // A length of 10 matches the NChar(10) size that CreatePartTransfer uses for
            // @TransferNo.
            MaintenanceDalCommon.AddParameter(com, "@TransferNo", TransferNo, 10, false);
            bool result;
            try {
                result = Convert.ToInt32(com.ExecuteScalar()) > 0;
            } finally {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Computes on-hand quantity as the sum of incoming (Varede) minus outgoing (Sadere) for
        /// one company, year, inventory and kala. NULL amounts count as zero, and with no rows the
        /// result is 0. For example, 5 in and 2 out gives 3.
        /// </summary>
        public static decimal GetStockBalance(Guid GCompanyID, int FinancialYear, Guid GInvID, Guid GKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null) {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = @"SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0)
FROM dbo.SanadKala
WHERE GCompanyID=@GCompanyID AND FinancialYear=@FinancialYear AND GInvID=@GInvID AND GKalaID=@GKalaID";
            MaintenanceDalCommon.AddParameter(com, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(com, "@FinancialYear", FinancialYear, false);
            MaintenanceDalCommon.AddParameter(com, "@GInvID", GInvID, false);
            MaintenanceDalCommon.AddParameter(com, "@GKalaID", GKalaID, false);
            decimal result;
            try {
                result = Convert.ToDecimal(com.ExecuteScalar());
            } finally {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Computes a serial's balance in one inventory for the year, in the same
        /// incoming-minus-outgoing way as GetStockBalance but from the serial table.
        /// </summary>
        public static decimal GetSerialBalance(Guid GKalaSerialID, Guid GInvID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null) {
            // An empty serial id returns 0 without running any query, so items without a serial
            // never reach the database here.
            if (GKalaSerialID == Guid.Empty) return 0;
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = @"SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0)
FROM dbo.Serial WHERE GKalaSerialID=@GKalaSerialID AND GInvID=@GInvID AND FinancialYear=@FinancialYear";
            MaintenanceDalCommon.AddParameter(com, "@GKalaSerialID", GKalaSerialID, false);
            MaintenanceDalCommon.AddParameter(com, "@GInvID", GInvID, false);
            MaintenanceDalCommon.AddParameter(com, "@FinancialYear", FinancialYear, false);
            decimal result;
            try {
                result = Convert.ToDecimal(com.ExecuteScalar());
            } finally {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Derives an average unit cost from the ledger: total stock value divided by on-hand
        /// quantity. It must run on the caller's connection and transaction, because it opens a
        /// reader on them and does not close the connection itself.
        /// </summary>
        private static decimal GetCurrentUnitCost(Guid GCompanyID, int FinancialYear, Guid GInvID, Guid GKalaID, SqlConnection sqlcon, SqlTransaction sqlTran) {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Each row's TotalPrice is added when the row has incoming quantity and subtracted
            // when it has outgoing quantity. A row with both counts as incoming, because the first
            // WHEN wins. A row with neither adds nothing.
            com.CommandText = @"SELECT
 ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) AS Qty,
 ISNULL(SUM(CASE WHEN ISNULL(Varede,0)>0 THEN ISNULL(TotalPrice,0)
                 WHEN ISNULL(Sadere,0)>0 THEN -ISNULL(TotalPrice,0) ELSE 0 END),0) AS StockValue
FROM dbo.SanadKala
WHERE GCompanyID=@GCompanyID AND FinancialYear=@FinancialYear AND GInvID=@GInvID AND GKalaID=@GKalaID";
            MaintenanceDalCommon.AddParameter(com, "@GCompanyID", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(com, "@FinancialYear", FinancialYear, false);
            MaintenanceDalCommon.AddParameter(com, "@GInvID", GInvID, false);
            MaintenanceDalCommon.AddParameter(com, "@GKalaID", GKalaID, false);
            decimal qty = 0, value = 0;
            // With aggregates and no GROUP BY, the query returns exactly one row, even when
            // nothing matches.
            IDataReader dr = com.ExecuteReader();
            if (dr.Read()) {
                qty = MaintenanceDalCommon.GetDecimal(dr, "Qty");
                value = MaintenanceDalCommon.GetDecimal(dr, "StockValue");
            }
            dr.Close();
            // When the quantity is zero or negative, the method returns 0 instead of dividing,
            // which avoids a DivideByZeroException when the stock is empty.
            if (qty <= 0) return 0;
            // For example, a quantity of 3 and a value of 450000 give a unit cost of 150000. A
            // negative stock value is clamped to 0 on the next line.
            decimal unitCost = value / qty;
            return unitCost < 0 ? 0 : unitCost;
        }
        /// <summary>
        /// Moves exactly one unit of the item's part from the removed-part inventory to the
        /// workshop inventory. Every command runs on the given connection and transaction, so the
        /// caller commits or rolls back all the rows together. On success it writes the new
        /// transfer and transfer-item ids back into the model.
        /// </summary>
        public static void CreatePartTransfer(MaintenanceWorkshopDispatchModel model, int FinancialYear, Guid GUserID, SqlConnection sqlcon, SqlTransaction sqlTran) {
            // The quantity is fixed at 1. The stock check, the ledger rows and the serial rows all
            // use this value.
            decimal qty = 1;
            // The check runs before any insert, so failing it throws without writing anything.
            decimal balance = GetStockBalance(model.GCompanyID, FinancialYear, model.GRemovedPartInvID, model.GKalaID, sqlcon, sqlTran);
            if (balance < qty) throw new InvalidOperationException("موجودی قطعه در انبار قرنطینه برای ارسال کافی نیست.");
            // For serial parts, both serial checks also run before any write. The serial must have
            // a balance of exactly 1 in the removed-part inventory and exactly 0 in the workshop
            // inventory. That is the reverse of the state the serial inserts below leave behind.
            if (model.GKalaSerialID != Guid.Empty) {
                decimal fromSerial = GetSerialBalance(model.GKalaSerialID, model.GRemovedPartInvID, FinancialYear, sqlcon, sqlTran);
                decimal toSerial = GetSerialBalance(model.GKalaSerialID, model.GWorkshopInvID, FinancialYear, sqlcon, sqlTran);
                if (fromSerial != 1) throw new InvalidOperationException("سریال انتخاب‌شده در انبار قرنطینه موجود نیست یا مانده آن معتبر نیست.");
                if (toSerial != 0) throw new InvalidOperationException("این سریال قبلاً در انبار مجازی تعمیرگاه دارای مانده است.");
            }
            // The cost is read from the same source inventory and kala as the stock check. An
            // empty or negative-value stock yields a price of 0.
            decimal unitCost = GetCurrentUnitCost(model.GCompanyID, FinancialYear, model.GRemovedPartInvID, model.GKalaID, sqlcon, sqlTran);
            // decimal.Round with no mode uses banker's rounding to 0 decimals. For example,
            // 150000.5 becomes 150000 and 150001.5 becomes 150002.
            decimal totalPrice = decimal.Round(unitCost * qty, 0);
            Guid GTransferID = Guid.NewGuid();
            // The description combines fixed text, the repair order number and, when present, " -
            // " plus the workshop name. The header and ledger parameters cap it at 250 characters.
            string desc = "ارسال قطعه به تعمیرگاه بابت درخواست تعمیر " + model.RepairOrderNo;
            if (!string.IsNullOrWhiteSpace(model.WorkshopName)) desc += " - " + model.WorkshopName;
            SqlCommand insertTransfer = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The header is inserted with an id generated here, so that the item, ledger and
            // serial rows can reference it before anything is read back.
            insertTransfer.CommandText = "usp_tblTransferInsertWithId";
            insertTransfer.CommandType = CommandType.StoredProcedure;
            insertTransfer.Parameters.Add("@GTransferID", SqlDbType.UniqueIdentifier).Value = GTransferID;
            insertTransfer.Parameters.Add("@TransferNo", SqlDbType.NChar, 10).Value = model.TransferNo;
            insertTransfer.Parameters.Add("@TransferDate", SqlDbType.NChar, 10).Value = model.SendDate;
            insertTransfer.Parameters.Add("@Description", SqlDbType.NVarChar, 250).Value = desc;
            insertTransfer.Parameters.Add("@RegDate", SqlDbType.NChar, 10).Value = model.SendDate;
            insertTransfer.Parameters.Add("@CreatedDate", SqlDbType.Char, 10).Value = model.SendDate;
            insertTransfer.Parameters.Add("@LastUpdatedDate", SqlDbType.Char, 10).Value = "";
            insertTransfer.Parameters.Add("@OkDate", SqlDbType.Char, 10).Value = model.SendDate;
            // The header is written with final status 2 and with approver and approval date
            // already filled from the current user and the send date. LastUpdatedDate is left
            // empty.
            insertTransfer.Parameters.Add("@FinalStatusCode", SqlDbType.TinyInt).Value = 2;
            insertTransfer.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = FinancialYear;
            insertTransfer.Parameters.Add("@AtfNo", SqlDbType.NVarChar, 10).Value = "";
            insertTransfer.Parameters.Add("@GCompanyID", SqlDbType.UniqueIdentifier).Value = model.GCompanyID;
            insertTransfer.Parameters.Add("@GFromInvID", SqlDbType.UniqueIdentifier).Value = model.GRemovedPartInvID;
            insertTransfer.Parameters.Add("@GToInvID", SqlDbType.UniqueIdentifier).Value = model.GWorkshopInvID;
            insertTransfer.Parameters.Add("@GSanadID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@GCreatedBy", SqlDbType.UniqueIdentifier).Value = GUserID;
            insertTransfer.Parameters.Add("@GLastUpDatedBy", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@GOkBy", SqlDbType.UniqueIdentifier).Value = GUserID;
            insertTransfer.Parameters.Add("@SRFromInv", SqlDbType.Bit).Value = true;
            insertTransfer.Parameters.Add("@SRToInv", SqlDbType.Bit).Value = true;
            insertTransfer.Parameters.Add("@GSaleRequestID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@CenterProjectId1", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@CenterProjectId2", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@MasrafUnitId", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@GTransferRequestID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@GTafzilID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@GTafzilID5", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            insertTransfer.Parameters.Add("@GTafzilID6", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            // ExecuteScalar is used, but its result is ignored. The header id is already known
            // from GTransferID.
            insertTransfer.ExecuteScalar();

            SqlCommand item = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            item.CommandText = "usp_tblTransferItemsInsert";
            item.CommandType = CommandType.StoredProcedure;
            item.Parameters.Add("@Quantityv1", SqlDbType.Decimal).Value = qty; item.Parameters["@Quantityv1"].Precision = 20; item.Parameters["@Quantityv1"].Scale = 8;
            // The item's unit price is sent with scale 0, while the ledger rows below carry it
            // with scale 6.
            item.Parameters.Add("@UnitPrice", SqlDbType.Decimal).Value = unitCost; item.Parameters["@UnitPrice"].Precision = 18; item.Parameters["@UnitPrice"].Scale = 0;
            item.Parameters.Add("@QualityCode", SqlDbType.TinyInt).Value = 1;
            item.Parameters.Add("@RadyabiNo", SqlDbType.NVarChar, 20).Value = "";
            item.Parameters.Add("@SefareshNo", SqlDbType.NVarChar, 20).Value = "";
            item.Parameters.Add("@GCompanyID", SqlDbType.UniqueIdentifier).Value = model.GCompanyID;
            item.Parameters.Add("@GTransferID", SqlDbType.UniqueIdentifier).Value = GTransferID;
            item.Parameters.Add("@GKalaID", SqlDbType.UniqueIdentifier).Value = model.GKalaID;
            item.Parameters.Add("@GKalaSecUnitID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@SecUnitQuantity", SqlDbType.Decimal).Value = 0; item.Parameters["@SecUnitQuantity"].Precision = 20; item.Parameters["@SecUnitQuantity"].Scale = 8;
            item.Parameters.Add("@TransferItemsDesc", SqlDbType.NVarChar, 500).Value = desc;
            // KalaMojodi records the source balance measured before this transfer, not the balance
            // after it.
            item.Parameters.Add("@KalaMojodi", SqlDbType.Decimal).Value = balance; item.Parameters["@KalaMojodi"].Precision = 20; item.Parameters["@KalaMojodi"].Scale = 8;
            item.Parameters.Add("@ProductionOrderNo", SqlDbType.NVarChar, 50).Value = DBNull.Value;
            item.Parameters.Add("@GRequestKalaDetailID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@RequestKalaRemain", SqlDbType.Decimal).Value = 0; item.Parameters["@RequestKalaRemain"].Precision = 20; item.Parameters["@RequestKalaRemain"].Scale = 8;
            item.Parameters.Add("@GSaleRequestID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@CenterProjectId1", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@CenterProjectId2", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@MasrafUnitId", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@GBasisTransferID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;
            item.Parameters.Add("@BasisTransferCode", SqlDbType.NVarChar, 50).Value = DBNull.Value;
            item.Parameters.Add("@BasisTransferType", SqlDbType.Int).Value = 0;
            // The item procedure must return the new item id as a value whose text form parses as
            // a Guid. A NULL result or a non-Guid value makes this line throw inside the caller's
            // transaction.
            object itemResult = item.ExecuteScalar(); Guid GTransferItemID = new Guid(itemResult.ToString());

            SqlCommand sanad = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The two ledger rows form a matching pair with the same operation kind, transfer id,
            // price and quantity. The first takes the unit out of the source inventory and the
            // second puts it into the workshop inventory. For example, a source balance of 3
            // becomes 2 and a workshop balance of 0 becomes 1.
            sanad.CommandText = @"INSERT INTO dbo.SanadKala
(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript)
VALUES(NEWID(),@Company,@FromInv,@Kala,@Transfer,@Dt,@UnitPrice,@Total,135,0,@Qty,0,@FY,@No,N'',N'',NULL,0,0,0,@Desc);
INSERT INTO dbo.SanadKala
(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript)
VALUES(NEWID(),@Company,@ToInv,@Kala,@Transfer,@Dt,@UnitPrice,@Total,135,@Qty,0,0,@FY,@No,N'',N'',NULL,0,0,0,@Desc);";
            sanad.Parameters.Add("@Company", SqlDbType.UniqueIdentifier).Value = model.GCompanyID;
            sanad.Parameters.Add("@FromInv", SqlDbType.UniqueIdentifier).Value = model.GRemovedPartInvID;
            sanad.Parameters.Add("@ToInv", SqlDbType.UniqueIdentifier).Value = model.GWorkshopInvID;
            sanad.Parameters.Add("@Kala", SqlDbType.UniqueIdentifier).Value = model.GKalaID;
            sanad.Parameters.Add("@Transfer", SqlDbType.UniqueIdentifier).Value = GTransferID;
            sanad.Parameters.Add("@Dt", SqlDbType.NVarChar, 10).Value = model.SendDate;
            // Scale 6 keeps the fractional unit cost in the ledger, while @Total is the rounded
            // value with scale 0.
            sanad.Parameters.Add("@UnitPrice", SqlDbType.Decimal).Value = unitCost; sanad.Parameters["@UnitPrice"].Precision = 18; sanad.Parameters["@UnitPrice"].Scale = 6;
            sanad.Parameters.Add("@Total", SqlDbType.Decimal).Value = totalPrice; sanad.Parameters["@Total"].Precision = 18; sanad.Parameters["@Total"].Scale = 0;
            sanad.Parameters.Add("@Qty", SqlDbType.Decimal).Value = qty; sanad.Parameters["@Qty"].Precision = 20; sanad.Parameters["@Qty"].Scale = 8;
            sanad.Parameters.Add("@FY", SqlDbType.Int).Value = FinancialYear;
            sanad.Parameters.Add("@No", SqlDbType.NVarChar, 10).Value = model.TransferNo;
            sanad.Parameters.Add("@Desc", SqlDbType.NVarChar, 250).Value = desc;
            sanad.ExecuteNonQuery();

            // Serial rows are written only for items that carry a serial id, which matches the
            // condition on the earlier serial checks.
            if (model.GKalaSerialID != Guid.Empty) {
                SqlCommand serial = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
                // These rows mirror the ledger pair. Afterwards the serial's balance in the source
                // inventory drops from 1 to 0 and in the workshop inventory rises from 0 to 1, so
                // calling this method again for the same serial fails the earlier checks.
                serial.CommandText = @"INSERT INTO dbo.Serial
(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear)
VALUES(NEWID(),@KS,135,@Transfer,@FromInv,@SN,0,1,NULL,0,@Dt,@FY);
INSERT INTO dbo.Serial
(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear)
VALUES(NEWID(),@KS,135,@Transfer,@ToInv,@SN,1,0,NULL,0,@Dt,@FY);";
                MaintenanceDalCommon.AddParameter(serial, "@KS", model.GKalaSerialID, false);
                MaintenanceDalCommon.AddParameter(serial, "@Transfer", GTransferID, false);
                MaintenanceDalCommon.AddParameter(serial, "@FromInv", model.GRemovedPartInvID, false);
                MaintenanceDalCommon.AddParameter(serial, "@ToInv", model.GWorkshopInvID, false);
                MaintenanceDalCommon.AddParameter(serial, "@SN", model.SerialNo, 50, false);
                MaintenanceDalCommon.AddParameter(serial, "@Dt", model.SendDate, 10, false);
                MaintenanceDalCommon.AddParameter(serial, "@FY", FinancialYear, false);
                serial.ExecuteNonQuery();
            }

            // The ids are set only after every insert has succeeded, so a model from a call that
            // threw keeps its previous values.
            model.GTransferID = GTransferID;
            model.GTransferItemID = GTransferItemID;
        }

        /// <summary>
        /// Builds the next exit number from the largest all-digit AssetsExitFromOrganNo in the
        /// table, with no year or company filter, padded to four digits. For example, a maximum of
        /// 57 gives "0058", and an empty table gives "0001".
        /// </summary>
        public static string GetNextAssetsExitFromOrganNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null) {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = @"SELECT ISNULL(MAX(CASE WHEN AssetsExitFromOrganNo<>N'' AND AssetsExitFromOrganNo NOT LIKE N'%[^0-9]%'
THEN CONVERT(BIGINT,AssetsExitFromOrganNo) ELSE 0 END),0)+1 FROM dbo.AssetsExitFromOrgan";
            string result;
            try {
                result = Convert.ToString(com.ExecuteScalar()).PadLeft(4, '0');
            } finally {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Reports whether the item has at least one repair attempt in status 70 whose ReturnDate
        /// is missing.
        /// </summary>
        public static bool HasOpenAttempt(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null) {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // LTRIM and RTRIM make a ReturnDate of only spaces count as missing, the same as NULL
            // or an empty string.
            com.CommandText = @"SELECT COUNT(*) FROM ast.MaintenanceRepairAttempt
WHERE GCompanyID=@Company AND GMaintenanceRepairOrderItemID=@Item
AND StatusCode=70 AND (ReturnDate IS NULL OR LTRIM(RTRIM(ReturnDate))=N'')";
            MaintenanceDalCommon.AddParameter(com, "@Company", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(com, "@Item", GMaintenanceRepairOrderItemID, false);
            bool result;
            try {
                result = Convert.ToInt32(com.ExecuteScalar()) > 0;
            } finally {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Reads one repair-order item and takes an update lock on its row. The lock is held until
        /// the caller's transaction ends, so another transaction running the same read on this row
        /// waits. Returns null when no row matches the company and item ids.
        /// </summary>
        public static MaintenanceRepairOrderItemModel SelectItemForUpdate(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon, SqlTransaction sqlTran) {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // I.* returns every item column, and the reader below picks the ones it needs by name.
            // SerialForce is added from the kala row and becomes 0 when that row is missing.
            com.CommandText = @"SELECT TOP 1 I.*,ISNULL(K.SerialForce,0) SerialForce
FROM ast.MaintenanceRepairOrderItem I WITH (UPDLOCK,ROWLOCK)
LEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID
WHERE I.GCompanyID=@Company AND I.GMaintenanceRepairOrderItemID=@Item";
            MaintenanceDalCommon.AddParameter(com, "@Company", GCompanyID, false);
            MaintenanceDalCommon.AddParameter(com, "@Item", GMaintenanceRepairOrderItemID, false);
            IDataReader dr = com.ExecuteReader();
            MaintenanceRepairOrderItemModel model = null;
            // Only the first row is read. TOP 1 and the id filter keep the result to at most one
            // row.
            if (dr.Read()) {
                model = new MaintenanceRepairOrderItemModel();
                model.MaintenanceRepairOrderItemID = MaintenanceDalCommon.GetInt32(dr, "MaintenanceRepairOrderItemID");
                model.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderItemID");
                model.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairOrderID");
                model.GCompanyID = MaintenanceDalCommon.GetGuid(dr, "GCompanyID");
                model.MaintenanceSubjectTypeCode = MaintenanceDalCommon.GetByte(dr, "MaintenanceSubjectTypeCode");
                model.GKalaID = MaintenanceDalCommon.GetGuid(dr, "GKalaID");
                model.GKalaSerialID = MaintenanceDalCommon.GetGuid(dr, "GKalaSerialID");
                model.SerialNo = MaintenanceDalCommon.GetString(dr, "SerialNo");
                model.GSourceChattelsID = MaintenanceDalCommon.GetGuid(dr, "GSourceChattelsID");
                model.GChattelsID = MaintenanceDalCommon.GetGuid(dr, "GChattelsID");
                model.Quantity = MaintenanceDalCommon.GetDecimal(dr, "Quantity");
                model.GMaintenanceFailureTypeID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceFailureTypeID");
                model.GMaintenanceRepairTypeID = MaintenanceDalCommon.GetGuid(dr, "GMaintenanceRepairTypeID");
                model.FailureDescription = MaintenanceDalCommon.GetString(dr, "FailureDescription");
                model.FailureDate = MaintenanceDalCommon.GetString(dr, "FailureDate");
                model.FailureAssetCounter = MaintenanceDalCommon.GetDecimal(dr, "FailureAssetCounter");
                model.CurrentStatusCode = MaintenanceDalCommon.GetInt32(dr, "CurrentStatusCode");
                model.DecisionCode = MaintenanceDalCommon.GetInt32(dr, "DecisionCode");
                model.EstimatedCost = MaintenanceDalCommon.GetDecimal(dr, "EstimatedCost");
                model.ActualCost = MaintenanceDalCommon.GetDecimal(dr, "ActualCost");
                model.WarrantyUntil = MaintenanceDalCommon.GetString(dr, "WarrantyUntil");
                model.FinalDescription = MaintenanceDalCommon.GetString(dr, "FinalDescription");
                model.GCreatedBy = MaintenanceDalCommon.GetGuid(dr, "GCreatedBy");
                model.CreatedDate = MaintenanceDalCommon.GetString(dr, "CreatedDate");
                model.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(dr, "GLastUpdatedBy");
                model.LastUpdatedDate = MaintenanceDalCommon.GetString(dr, "LastUpdatedDate");
                model.GOkBy = MaintenanceDalCommon.GetGuid(dr, "GOkBy");
                model.OkDate = MaintenanceDalCommon.GetString(dr, "OkDate");
                model.SerialForce = MaintenanceDalCommon.GetBoolean(dr, "SerialForce");
            }
            dr.Close();
            // The connection is left open here, because the update lock only lasts for as long as
            // the caller's transaction does.
            return model;
        }
    }
}
