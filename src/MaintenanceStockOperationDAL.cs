/*
 * Reads repair-order items that are ready for part removal and records each removed part as a
 * stock receipt. SelectWaitingForRemoval returns the candidates together with the company's
 * configured store and receive kind. The caller fills RemovalDate, Description and ReceiptStockNo
 * on the model, with GetNextReceiptStockNo proposing a number and ReceiptStockNoExists checking
 * it, then passes the model to CreateRemovedPartReceipt inside its own transaction.
 * GetSerialStockBalance reads the net quantity of a serial from dbo.Serial, which
 * CreateRemovedPartReceipt adds to when the part carries a serial.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Static data-access helpers for moving removed repair-order parts back into stock; every
    /// method runs on the caller's connection and transaction when given, else on one from
    /// DorsanexConnectionManager.
    /// </summary>
    public sealed class MaintenanceStockOperationDAL
    {
        /// <summary>
        /// Returns one model per repair-order item of GCompanyID whose MaintenanceSubjectTypeCode
        /// is 1 and CurrentStatusCode is 20. Rows come newest repair order first and, within an
        /// order, newest item first. The list is empty when nothing matches.
        /// </summary>
        public static List<MaintenancePartRemovalModel> SelectWaitingForRemoval(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            List<MaintenancePartRemovalModel> list = new List<MaintenancePartRemovalModel>();
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Every lookup is a LEFT JOIN wrapped in ISNULL, so an item still appears when its
            // product, source asset, failure type, status or the company's MaintenanceSetting row
            // is missing. Those columns then hold empty strings or fixed defaults instead of NULL.
            // The removed-part store and receive kind come from the company's MaintenanceSetting,
            // not from the item itself.
            command.CommandText = @"SELECT R.GMaintenanceRepairOrderID,R.RepairOrderNo,R.RepairOrderDate,
I.GCompanyID,I.GMaintenanceRepairOrderItemID,I.GKalaID,ISNULL(K.KalaNo,N'') KalaNo,ISNULL(K.KalaName,N'') KalaName,ISNULL(K.SerialForce,0) SerialForce,
I.GKalaSerialID,ISNULL(I.SerialNo,N'') SerialNo,I.GSourceChattelsID,
ISNULL(C.ChattelsNo,N'') SourceChattelsNo,ISNULL(C.ChattelsName,N'') SourceChattelsName,ISNULL(C.PlaqueNo,N'') SourcePlaqueNo,
I.GMaintenanceFailureTypeID,ISNULL(F.FailureTypeTitle,N'') FailureTypeTitle,ISNULL(I.FailureDescription,N'') FailureDescription,
ISNULL(I.FailureDate,N'') FailureDate,ISNULL(I.FailureAssetCounter,0) FailureAssetCounter,I.CurrentStatusCode,ISNULL(S.StatusTitle,N'') CurrentStatusTitle,
ISNULL(MS.GRemovedPartInvID,'00000000-0000-0000-0000-000000000000') GRemovedPartInvID,ISNULL(V.InvCode,N'') RemovedPartInvCode,ISNULL(V.InvName,N'') RemovedPartInvName,
ISNULL(MS.RemovedPartReciveKindCode,0) RemovedPartReciveKindCode,ISNULL(RK.ReciveKindName,N'') RemovedPartReciveKindName
FROM ast.MaintenanceRepairOrderItem I
INNER JOIN ast.MaintenanceRepairOrder R ON I.GMaintenanceRepairOrderID=R.GMaintenanceRepairOrderID
LEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID
LEFT JOIN dbo.ChattelsInfo C ON I.GSourceChattelsID=C.GChattelsID
LEFT JOIN ast.MaintenanceFailureType F ON I.GMaintenanceFailureTypeID=F.GMaintenanceFailureTypeID
LEFT JOIN ast.MaintenanceStatus S ON S.GCompanyID=I.GCompanyID AND S.StatusTypeCode=1 AND S.StatusCode=I.CurrentStatusCode
LEFT JOIN ast.MaintenanceSetting MS ON MS.GCompanyID=I.GCompanyID
LEFT JOIN dbo.tblInv V ON MS.GRemovedPartInvID=V.GInvID
LEFT JOIN dbo.StockReciveKind RK ON MS.RemovedPartReciveKindCode=RK.ReciveKindCode
WHERE I.GCompanyID=@GCompanyID AND I.MaintenanceSubjectTypeCode=1 AND I.CurrentStatusCode=20
ORDER BY R.MaintenanceRepairOrderID DESC,I.MaintenanceRepairOrderItemID DESC";
            MaintenanceDalCommon.AddParameter(command, "@GCompanyID", GCompanyID);
            try
            {
                // The reader is closed inside the try, and the finally block below runs whether or
                // not reading throws.
                IDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // Fields are read by column name, so each string here must match an alias in
                    // the SELECT above. RemovalDate, Description and ReceiptStockNo are not set
                    // here; CreateRemovedPartReceipt needs the caller to supply them.
                    MaintenancePartRemovalModel item = new MaintenancePartRemovalModel();
                    item.GCompanyID = MaintenanceDalCommon.GetGuid(reader, "GCompanyID");
                    item.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(reader, "GMaintenanceRepairOrderID");
                    item.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(reader, "GMaintenanceRepairOrderItemID");
                    item.RepairOrderNo = MaintenanceDalCommon.GetString(reader, "RepairOrderNo");
                    item.RepairOrderDate = MaintenanceDalCommon.GetString(reader, "RepairOrderDate");
                    item.GKalaID = MaintenanceDalCommon.GetGuid(reader, "GKalaID");
                    item.KalaNo = MaintenanceDalCommon.GetString(reader, "KalaNo");
                    item.KalaName = MaintenanceDalCommon.GetString(reader, "KalaName");
                    item.SerialForce = MaintenanceDalCommon.GetBoolean(reader, "SerialForce");
                    item.GKalaSerialID = MaintenanceDalCommon.GetGuid(reader, "GKalaSerialID");
                    item.SerialNo = MaintenanceDalCommon.GetString(reader, "SerialNo");
                    item.GSourceChattelsID = MaintenanceDalCommon.GetGuid(reader, "GSourceChattelsID");
                    item.SourceChattelsNo = MaintenanceDalCommon.GetString(reader, "SourceChattelsNo");
                    item.SourceChattelsName = MaintenanceDalCommon.GetString(reader, "SourceChattelsName");
                    item.SourcePlaqueNo = MaintenanceDalCommon.GetString(reader, "SourcePlaqueNo");
                    item.GMaintenanceFailureTypeID = MaintenanceDalCommon.GetGuid(reader, "GMaintenanceFailureTypeID");
                    item.FailureTypeTitle = MaintenanceDalCommon.GetString(reader, "FailureTypeTitle");
                    item.FailureDescription = MaintenanceDalCommon.GetString(reader, "FailureDescription");
                    item.FailureDate = MaintenanceDalCommon.GetString(reader, "FailureDate");
                    item.FailureAssetCounter = MaintenanceDalCommon.GetDecimal(reader, "FailureAssetCounter");
                    item.CurrentStatusCode = MaintenanceDalCommon.GetInt32(reader, "CurrentStatusCode");
                    item.CurrentStatusTitle = MaintenanceDalCommon.GetString(reader, "CurrentStatusTitle");
                    item.GRemovedPartInvID = MaintenanceDalCommon.GetGuid(reader, "GRemovedPartInvID");
                    item.RemovedPartInvCode = MaintenanceDalCommon.GetString(reader, "RemovedPartInvCode");
                    item.RemovedPartInvName = MaintenanceDalCommon.GetString(reader, "RemovedPartInvName");
                    item.RemovedPartReciveKindCode = MaintenanceDalCommon.GetInt32(reader, "RemovedPartReciveKindCode");
                    item.RemovedPartReciveKindName = MaintenanceDalCommon.GetString(reader, "RemovedPartReciveKindName");
                    list.Add(item);
                }
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Proposes the next receipt number for FinancialYear as the largest purely numeric
        /// ReceiptStockNo plus one, returned as a string. Non-numeric or empty numbers count as 0.
        /// For existing numbers "12", "7", "A5" and "" the result is "13". With no rows in that
        /// year, MAX yields NULL, ISNULL turns it into 0, and the result is "1".
        /// </summary>
        public static string GetNextReceiptStockNo(Guid GCompanyID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The NOT LIKE pattern rejects any value that contains a non-digit character, which
            // keeps CONVERT(BIGINT) from failing on free-text numbers.
            command.CommandText = @"SELECT ISNULL(MAX(CASE WHEN ReceiptStockNo<>N'' AND ReceiptStockNo NOT LIKE N'%[^0-9]%' THEN CONVERT(BIGINT,ReceiptStockNo) ELSE 0 END),0)+1
FROM dbo.tblReceiptStock WHERE FinancialYear=@FinancialYear";
            MaintenanceDalCommon.AddParameter(command, "@FinancialYear", FinancialYear);
            object value;
            try
            {
                value = command.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return Convert.ToString(value);
        }

        /// <summary>
        /// Reports whether ReceiptStockNo is already used in FinancialYear by exact string match,
        /// so "007" and "7" count as different numbers.
        /// </summary>
        public static bool ReceiptStockNoExists(Guid GCompanyID, int FinancialYear, string ReceiptStockNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText = "SELECT COUNT(*) FROM dbo.tblReceiptStock WHERE FinancialYear=@FinancialYear AND ReceiptStockNo=@No";
            MaintenanceDalCommon.AddParameter(command, "@FinancialYear", FinancialYear);
            MaintenanceDalCommon.AddParameter(command, "@No", ReceiptStockNo, 10);
            bool exists;
            try
            {
                exists = Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return exists;
        }

        /// <summary>
        /// Gives the net quantity held under one serial: Varede minus Sadere summed over all its
        /// dbo.Serial rows, with NULL amounts taken as 0. For rows (1,0) and (0,1) the balance is
        /// 0; after CreateRemovedPartReceipt adds its (1,0) row it is 1.
        /// </summary>
        public static decimal GetSerialStockBalance(Guid GKalaSerialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // An empty serial ID returns 0 before any command is configured or run.
            if (GKalaSerialID == Guid.Empty) return 0m;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText = "SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) FROM dbo.Serial WHERE GKalaSerialID=@ID";
            MaintenanceDalCommon.AddParameter(command, "@ID", GKalaSerialID);
            decimal value;
            try
            {
                value = Convert.ToDecimal(command.ExecuteScalar());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return value;
        }

        /// <summary>
        /// Writes the receipt for one removed part: a tblReceiptStock header, one
        /// tblReceiptStockItem line of quantity 1 at zero price, and a SanadKala movement with
        /// Varede 1. It also adds a dbo.Serial entry when the part has a serial. Connection and
        /// transaction are required, and the connection is not closed here, so the caller commits
        /// or rolls back every insert together. The model must already carry ReceiptStockNo,
        /// RemovalDate and the company, store, receive kind and product IDs.
        /// </summary>
        public static void CreateRemovedPartReceipt(MaintenancePartRemovalModel model, int FinancialYear, Guid GUserID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            // Fresh IDs are generated on each call. receiptID links the header, the item line, the
            // SanadKala row through GOperID, and the Serial row.
            Guid receiptID = Guid.NewGuid();
            Guid itemID = Guid.NewGuid();
            Guid stockOperID = Guid.NewGuid();
            string date = model.RemovalDate;
            // A null or empty Description falls back to a fixed text followed by the repair order
            // number.
            string description = string.IsNullOrEmpty(model.Description)
                ? "دریافت قطعه بازشده بابت تعمیر - درخواست " + model.RepairOrderNo
                : model.Description;

            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The three inserts run as one batch on one command. The header gets FinalStatusCode 2
            // and GOkBy set to the same user as GCreatedBy. @Dt supplies the receipt date,
            // RegDate, CreatedDate, OkDate and OperDate alike.
            command.CommandText = @"INSERT INTO dbo.tblReceiptStock
(GReceiptStockID,CreateBySaleRetFactor,ReceiptStockNo,ReceiptStockDate,ReceiptStockTime,ReceiptStockDesc,RegDate,FinancialYear,FinalStatusCode,CreatedDate,LastUpdatedDate,OkDate,AtfNo,OtherCost,Discount,DiscountPercent,Tax,GCompanyID,GInvID,GCustID,GCreatedBy,GLastUpdatedBy,GOkBy,GFinalStatusCode,GTransferId,GMoinId,GTafzil5Id,GTafzil6Id,GAccId,GInvTafzilId,GInvTafzilId5,GInvTafzilId6,GBillStockID,ReciveKindCode,GSanadID,ReceiptStockDesc1,ReceiptStockDesc2,ReceiptStockDesc3,ReceiptStockDesc4,ReceiptStockDesc5,TahvilGirande,TahvilDahande,GCurrencyTypeID,CurrencyRate,GOrderStockID,IsLegal,MashmolKindCode,PishPardakhtPrice,GPishPardakhtAccId,GPishPardakhtTafzilId,GPishPardakhtTafzilId5,GPishPardakhtTafzilId6,GSaleRequestID,CenterProjectId1,CenterProjectId2,MasrafUnitId,GBuyRequestId,GBranchId,IsOffline)
VALUES(@RID,0,@No,@Dt,@Tm,@Desc,@Dt,@FY,2,@Dt,N'',@Dt,N'',0,0,0,0,@Company,@Inv,NULL,@User,NULL,@User,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,@Kind,NULL,N'',N'',N'',N'',N'',N'',N'',NULL,0,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0);
INSERT INTO dbo.tblReceiptStockItem
(GReceiptStockItemID,GReceiptStockID,GKalaID,QualityCode,Quantityv1,UnitPrice,OtherCost,OtherCostVAT,RadyabiNo,SefareshNo,GCompanyID,GKalaSecUnitID,SecUnitQuantity,GInvId,VATPrice,Descript,DiscountPercent,DiscountPrice,GAccID,GSubDetailID,GSubDetailID5,GSubDetailID6,IsAward,CurrencyPrice,VATOption,RowCostPercent,RowCostPrice,FromSerial,ToSerial,BrokenAmount,SumBroken,BrokenDate)
VALUES(@ItemID,@RID,@Kala,1,1,0,0,0,N'',N'',@Company,NULL,0,@Inv,0,@ItemDesc,0,0,NULL,NULL,NULL,NULL,0,0,1,0,0,@Serial,@Serial,0,0,NULL);
INSERT INTO dbo.SanadKala
(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript)
VALUES(@SKID,@Company,@Inv,@Kala,@RID,@Dt,0,0,133,1,0,0,@FY,@No,N'',N'',NULL,0,0,0,@ItemDesc);";
            command.Parameters.Add("@RID", SqlDbType.UniqueIdentifier).Value = receiptID;
            command.Parameters.Add("@ItemID", SqlDbType.UniqueIdentifier).Value = itemID;
            command.Parameters.Add("@SKID", SqlDbType.UniqueIdentifier).Value = stockOperID;
            command.Parameters.Add("@No", SqlDbType.NVarChar, 10).Value = model.ReceiptStockNo;
            command.Parameters.Add("@Dt", SqlDbType.NVarChar, 10).Value = date;
            // The receipt time is taken from the local clock at the moment of the call, as hours
            // and minutes such as 14:05, which fits the 5-character parameter.
            command.Parameters.Add("@Tm", SqlDbType.NVarChar, 5).Value = DateTime.Now.ToString("HH:mm");
            command.Parameters.Add("@Desc", SqlDbType.NVarChar, 500).Value = description;
            command.Parameters.Add("@FY", SqlDbType.Int).Value = FinancialYear;
            command.Parameters.Add("@Company", SqlDbType.UniqueIdentifier).Value = model.GCompanyID;
            command.Parameters.Add("@Inv", SqlDbType.UniqueIdentifier).Value = model.GRemovedPartInvID;
            command.Parameters.Add("@User", SqlDbType.UniqueIdentifier).Value = GUserID;
            command.Parameters.Add("@Kind", SqlDbType.TinyInt).Value = model.RemovedPartReciveKindCode;
            command.Parameters.Add("@Kala", SqlDbType.UniqueIdentifier).Value = model.GKalaID;
            command.Parameters.Add("@ItemDesc", SqlDbType.NVarChar, 150).Value = "قطعه بازشده - " + model.RepairOrderNo;
            // A null SerialNo becomes an empty string, so FromSerial and ToSerial are never NULL.
            command.Parameters.Add("@Serial", SqlDbType.NVarChar, 50).Value = model.SerialNo ?? string.Empty;
            command.ExecuteNonQuery();

            // The serial row is added only when the part has a serial ID. It uses OperKind 133 and
            // GOperID = receiptID, the same values as the SanadKala row, and it raises
            // GetSerialStockBalance for that serial by 1.
            if (model.GKalaSerialID != Guid.Empty)
            {
                SqlCommand serialCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
                serialCommand.CommandText = @"INSERT INTO dbo.Serial(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear)
VALUES(NEWID(),@KS,133,@RID,@Inv,@SN,1,0,NULL,0,@Dt,@FY)";
                MaintenanceDalCommon.AddParameter(serialCommand, "@KS", model.GKalaSerialID);
                MaintenanceDalCommon.AddParameter(serialCommand, "@RID", receiptID);
                MaintenanceDalCommon.AddParameter(serialCommand, "@Inv", model.GRemovedPartInvID);
                MaintenanceDalCommon.AddParameter(serialCommand, "@SN", model.SerialNo, 50);
                MaintenanceDalCommon.AddParameter(serialCommand, "@Dt", date, 10);
                MaintenanceDalCommon.AddParameter(serialCommand, "@FY", FinancialYear);
                serialCommand.ExecuteNonQuery();
            }

            // The generated IDs are copied back only after every insert has succeeded, so a failed
            // call leaves these model fields unchanged.
            model.GReceiptStockID = receiptID;
            model.GReceiptStockItemID = itemID;
        }
    }
}
