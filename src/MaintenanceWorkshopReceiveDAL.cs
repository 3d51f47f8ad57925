/*
 * Lists repair-order items that are out at a workshop and records their return to stock.
 * SelectAtWorkshop builds one row per open attempt: the item and the attempt must both have status
 * code 70, and the attempt must have no return date. Each row also carries workshop,
 * inventory-setting and exit-document data. The other methods take a caller's connection and
 * transaction and never call CloseConnection, so they can share one transaction. LockItem and
 * LockOpenAttempt take update locks, CreatePartReturnTransfer moves one unit from the workshop
 * inventory to the removed-part inventory, CloseAssetReturn closes an exit document, and
 * GetTotalRepairCost sums recorded costs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;
namespace DORSANEX.AssetsDAL
{
 /// <summary>
 /// Holds only static methods and no state, so every call works only through the connection and
 /// transaction it is given.
 /// </summary>
 public sealed class MaintenanceWorkshopReceiveDAL
 {
   /// <summary>
   /// Returns an empty list when no item of the company is at a workshop. Unlike the other methods,
   /// it passes the connection to CloseConnection in its finally block, even when the read fails.
   /// </summary>
   public static List<MaintenanceWorkshopReceiveModel> SelectAtWorkshop(Guid GCompanyID,SqlConnection sqlcon=null,SqlTransaction sqlTran=null)
   {
    List<MaintenanceWorkshopReceiveModel> rows=new List<MaintenanceWorkshopReceiveModel>();
    // An empty string is passed as the initial command text because the SQL is assigned on the
    // next line.
    SqlCommand cmd=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,"");
    // The inner join to the attempt drops any item that has no open attempt. An item with two open
    // attempts gives two rows. A ReturnDate that holds only spaces counts as no return. The
    // chattels join reads GChattelsID when the subject type is 2 and GSourceChattelsID when it is
    // 1. When the company has no MaintenanceSetting row, both inventory ids come back as the empty
    // Guid. OUTER APPLY takes only the newest type-1 operation link of the attempt (highest link
    // id), so a row has at most one exit document. The order is newest repair order first, then
    // highest attempt number.
    cmd.CommandText="SELECT\n R.GMaintenanceRepairOrderID,R.RepairOrderNo,R.RepairOrderDate,R.PriorityCode,\n I.GCompanyID,I.GMaintenanceRepairOrderItemID,I.MaintenanceSubjectTypeCode,\n I.GKalaID,ISNULL(K.KalaNo,N'') KalaNo,ISNULL(K.KalaName,N'') KalaName,ISNULL(K.SerialForce,0) SerialForce,\n I.GKalaSerialID,ISNULL(I.SerialNo,N'') SerialNo,I.GSourceChattelsID,I.GChattelsID,\n ISNULL(C.ChattelsNo,N'') ChattelsNo,ISNULL(C.ChattelsName,N'') ChattelsName,ISNULL(C.PlaqueNo,N'') PlaqueNo,\n ISNULL(F.FailureTypeTitle,N'') FailureTypeTitle,ISNULL(I.FailureDescription,N'') FailureDescription,\n ISNULL(RT.RepairTypeTitle,N'') RepairTypeTitle,ISNULL(I.EstimatedCost,0) EstimatedCost,\n I.CurrentStatusCode,ISNULL(ST.StatusTitle,N'') CurrentStatusTitle,\n A.GMaintenanceRepairAttemptID,A.AttemptNo,A.GMaintenanceWorkshopID,A.SendDate,A.ExpectedReturnDate,A.RepairRequest,\n W.WorkshopCode,W.WorkshopName,W.WorkshopTypeCode,W.GSubDetailID GWorkshopSubDetailID,W.DefaultWarrantyDays,\n ISNULL(MS.GWorkshopInvID,'00000000-0000-0000-0000-000000000000') GWorkshopInvID,\n ISNULL(WI.InvCode,N'') WorkshopInvCode,ISNULL(WI.InvName,N'') WorkshopInvName,\n ISNULL(MS.GRemovedPartInvID,'00000000-0000-0000-0000-000000000000') GRemovedPartInvID,\n ISNULL(QI.InvCode,N'') RemovedPartInvCode,ISNULL(QI.InvName,N'') RemovedPartInvName,\n ISNULL(AOL.GAssetOperationID,'00000000-0000-0000-0000-000000000000') GAssetsExitFromOrganID,\n ISNULL(AE.AssetsExitFromOrganNo,N'') AssetsExitFromOrganNo\nFROM ast.MaintenanceRepairOrderItem I\nINNER JOIN ast.MaintenanceRepairOrder R ON I.GMaintenanceRepairOrderID=R.GMaintenanceRepairOrderID\nINNER JOIN ast.MaintenanceRepairAttempt A ON A.GMaintenanceRepairOrderItemID=I.GMaintenanceRepairOrderItemID\n    AND A.GCompanyID=I.GCompanyID AND A.StatusCode=70 AND (A.ReturnDate IS NULL OR LTRIM(RTRIM(A.ReturnDate))=N'')\nLEFT JOIN ast.MaintenanceWorkshop W ON A.GMaintenanceWorkshopID=W.GMaintenanceWorkshopID\nLEFT JOIN dbo.tblKala K ON I.GKalaID=K.GKalaID\nLEFT JOIN dbo.ChattelsInfo C ON (I.MaintenanceSubjectTypeCode=2 AND I.GChattelsID=C.GChattelsID)\n   OR (I.MaintenanceSubjectTypeCode=1 AND I.GSourceChattelsID=C.GChattelsID)\nLEFT JOIN ast.MaintenanceFailureType F ON I.GMaintenanceFailureTypeID=F.GMaintenanceFailureTypeID\nLEFT JOIN ast.MaintenanceRepairType RT ON I.GMaintenanceRepairTypeID=RT.GMaintenanceRepairTypeID\nLEFT JOIN ast.MaintenanceStatus ST ON ST.GCompanyID=I.GCompanyID AND ST.StatusTypeCode=1 AND ST.StatusCode=I.CurrentStatusCode\nLEFT JOIN ast.MaintenanceSetting MS ON MS.GCompanyID=I.GCompanyID\nLEFT JOIN dbo.tblInv WI ON MS.GWorkshopInvID=WI.GInvID\nLEFT JOIN dbo.tblInv QI ON MS.GRemovedPartInvID=QI.GInvID\nOUTER APPLY (SELECT TOP 1 L.GAssetOperationID FROM ast.MaintenanceAssetOperationLink L\n    WHERE L.GCompanyID=I.GCompanyID AND L.GMaintenanceRepairAttemptID=A.GMaintenanceRepairAttemptID\n      AND L.AssetOperationTypeCode=1 ORDER BY L.MaintenanceAssetOperationLinkID DESC) AOL\nLEFT JOIN dbo.AssetsExitFromOrgan AE ON AOL.GAssetOperationID=AE.GAssetsExitFromOrganID\nWHERE I.GCompanyID=@Company AND I.CurrentStatusCode=70\nORDER BY R.MaintenanceRepairOrderID DESC,A.AttemptNo DESC";
    // The company filter is the only parameter; the status filters are literals in the SQL.
    MaintenanceDalCommon.AddParameter(cmd,"@Company",GCompanyID,false);
    try
    {
      // The reader is closed only after the loop finishes normally.
      IDataReader r=cmd.ExecuteReader();
      while(r.Read())
      {
        MaintenanceWorkshopReceiveModel m=new MaintenanceWorkshopReceiveModel();
        // Column names here must match the aliases in the SELECT, for example GWorkshopSubDetailID
        // comes from W.GSubDetailID and GAssetsExitFromOrganID from the OUTER APPLY.
        m.GCompanyID=MaintenanceDalCommon.GetGuid(r,"GCompanyID"); m.GMaintenanceRepairOrderID=MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairOrderID"); m.GMaintenanceRepairOrderItemID=MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairOrderItemID"); m.GMaintenanceRepairAttemptID=MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairAttemptID"); m.AttemptNo=MaintenanceDalCommon.GetInt32(r,"AttemptNo");
        m.RepairOrderNo=MaintenanceDalCommon.GetString(r,"RepairOrderNo"); m.RepairOrderDate=MaintenanceDalCommon.GetString(r,"RepairOrderDate"); m.PriorityCode=MaintenanceDalCommon.GetByte(r,"PriorityCode");
        m.MaintenanceSubjectTypeCode=MaintenanceDalCommon.GetByte(r,"MaintenanceSubjectTypeCode"); m.GKalaID=MaintenanceDalCommon.GetGuid(r,"GKalaID"); m.KalaNo=MaintenanceDalCommon.GetString(r,"KalaNo"); m.KalaName=MaintenanceDalCommon.GetString(r,"KalaName"); m.SerialForce=MaintenanceDalCommon.GetBoolean(r,"SerialForce");
        m.GKalaSerialID=MaintenanceDalCommon.GetGuid(r,"GKalaSerialID"); m.SerialNo=MaintenanceDalCommon.GetString(r,"SerialNo"); m.GSourceChattelsID=MaintenanceDalCommon.GetGuid(r,"GSourceChattelsID"); m.GChattelsID=MaintenanceDalCommon.GetGuid(r,"GChattelsID"); m.ChattelsNo=MaintenanceDalCommon.GetString(r,"ChattelsNo"); m.ChattelsName=MaintenanceDalCommon.GetString(r,"ChattelsName"); m.PlaqueNo=MaintenanceDalCommon.GetString(r,"PlaqueNo");
        m.FailureTypeTitle=MaintenanceDalCommon.GetString(r,"FailureTypeTitle"); m.FailureDescription=MaintenanceDalCommon.GetString(r,"FailureDescription"); m.RepairTypeTitle=MaintenanceDalCommon.GetString(r,"RepairTypeTitle"); m.EstimatedCost=MaintenanceDalCommon.GetDecimal(r,"EstimatedCost"); m.CurrentStatusCode=MaintenanceDalCommon.GetInt32(r,"CurrentStatusCode"); m.CurrentStatusTitle=MaintenanceDalCommon.GetString(r,"CurrentStatusTitle");
        m.GMaintenanceWorkshopID=MaintenanceDalCommon.GetGuid(r,"GMaintenanceWorkshopID"); m.WorkshopCode=MaintenanceDalCommon.GetString(r,"WorkshopCode"); m.WorkshopName=MaintenanceDalCommon.GetString(r,"WorkshopName"); m.WorkshopTypeCode=MaintenanceDalCommon.GetByte(r,"WorkshopTypeCode"); m.GWorkshopSubDetailID=MaintenanceDalCommon.GetGuid(r,"GWorkshopSubDetailID"); m.DefaultWarrantyDays=MaintenanceDalCommon.GetInt32(r,"DefaultWarrantyDays"); m.SendDate=MaintenanceDalCommon.GetString(r,"SendDate"); m.ExpectedReturnDate=MaintenanceDalCommon.GetString(r,"ExpectedReturnDate"); m.RepairRequest=MaintenanceDalCommon.GetString(r,"RepairRequest");
        // These inventory ids come from the company setting, not from the attempt. They are the
        // source and target that CreatePartReturnTransfer later uses.
        m.GWorkshopInvID=MaintenanceDalCommon.GetGuid(r,"GWorkshopInvID"); m.WorkshopInvCode=MaintenanceDalCommon.GetString(r,"WorkshopInvCode"); m.WorkshopInvName=MaintenanceDalCommon.GetString(r,"WorkshopInvName"); m.GRemovedPartInvID=MaintenanceDalCommon.GetGuid(r,"GRemovedPartInvID"); m.RemovedPartInvCode=MaintenanceDalCommon.GetString(r,"RemovedPartInvCode"); m.RemovedPartInvName=MaintenanceDalCommon.GetString(r,"RemovedPartInvName");
        // When the attempt has no type-1 operation link, these fields hold the empty Guid and
        // empty text set by ISNULL in the query.
        m.GAssetsExitFromOrganID=MaintenanceDalCommon.GetGuid(r,"GAssetsExitFromOrganID"); m.AssetsExitFromOrganNo=MaintenanceDalCommon.GetString(r,"AssetsExitFromOrganNo");
        rows.Add(m);
      } r.Close();
    }
    finally
    {
      DorsanexConnectionManager.CloseConnection(cmd.Connection,sqlTran);
    }
    // TransferNo and ReturnDate are not read by this query, so the rows lack the values
    // CreatePartReturnTransfer needs until something sets them.
    return rows;
   }
   /// <summary>
   /// Forwards to MaintenanceWorkshopDispatchDAL.SelectItemForUpdate with the same arguments, so
   /// the item is read the same way as during dispatch.
   /// </summary>
   public static MaintenanceRepairOrderItemModel LockItem(Guid GCompanyID,Guid GItemID,SqlConnection sqlcon,SqlTransaction sqlTran){ return MaintenanceWorkshopDispatchDAL.SelectItemForUpdate(GCompanyID,GItemID,sqlcon,sqlTran); }
   /// <summary>
   /// Returns null when the attempt does not exist, belongs to another company, has a status other
   /// than 70 or already has a non-blank ReturnDate. A second receive of the same attempt therefore
   /// gets null once the first one has stored its return date.
   /// </summary>
   public static MaintenanceRepairAttemptModel LockOpenAttempt(Guid GCompanyID,Guid GAttemptID,SqlConnection sqlcon,SqlTransaction sqlTran)
   {
    SqlCommand cmd=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,"");
    // UPDLOCK with ROWLOCK keeps an update lock on the attempt row until the caller's transaction
    // ends, so two receivers cannot both pass this check on the same attempt at the same time.
    cmd.CommandText="SELECT TOP 1 * FROM ast.MaintenanceRepairAttempt WITH (UPDLOCK,ROWLOCK)\nWHERE GCompanyID=@Company AND GMaintenanceRepairAttemptID=@Attempt AND StatusCode=70\nAND (ReturnDate IS NULL OR LTRIM(RTRIM(ReturnDate))=N'')";
    MaintenanceDalCommon.AddParameter(cmd,"@Company",GCompanyID,false); MaintenanceDalCommon.AddParameter(cmd,"@Attempt",GAttemptID,false);
    IDataReader r=cmd.ExecuteReader(); MaintenanceRepairAttemptModel m=null;
    // Only the first row is read, and TOP 1 already limits the result to one row. SELECT * means
    // every column named here must exist on the table.
    if(r.Read()){ m=new MaintenanceRepairAttemptModel(); m.GMaintenanceRepairAttemptID=MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairAttemptID"); m.GCompanyID=MaintenanceDalCommon.GetGuid(r,"GCompanyID"); m.GMaintenanceRepairOrderItemID=MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairOrderItemID"); m.GMaintenanceWorkshopID=MaintenanceDalCommon.GetGuid(r,"GMaintenanceWorkshopID"); m.AttemptNo=MaintenanceDalCommon.GetInt32(r,"AttemptNo"); m.StatusCode=MaintenanceDalCommon.GetInt32(r,"StatusCode"); m.RepairLocationTypeCode=MaintenanceDalCommon.GetByte(r,"RepairLocationTypeCode"); m.SendDate=MaintenanceDalCommon.GetString(r,"SendDate"); m.ExpectedReturnDate=MaintenanceDalCommon.GetString(r,"ExpectedReturnDate"); m.ReturnDate=MaintenanceDalCommon.GetString(r,"ReturnDate"); m.RepairRequest=MaintenanceDalCommon.GetString(r,"RepairRequest"); m.RepairDescription=MaintenanceDalCommon.GetString(r,"RepairDescription"); m.WorkshopResult=MaintenanceDalCommon.GetString(r,"WorkshopResult"); m.WarrantyDays=MaintenanceDalCommon.GetInt32(r,"WarrantyDays"); m.WarrantyUntil=MaintenanceDalCommon.GetString(r,"WarrantyUntil"); m.EstimatedCost=MaintenanceDalCommon.GetDecimal(r,"EstimatedCost"); m.ActualCost=MaintenanceDalCommon.GetDecimal(r,"ActualCost"); m.GCreatedBy=MaintenanceDalCommon.GetGuid(r,"GCreatedBy"); m.CreatedDate=MaintenanceDalCommon.GetString(r,"CreatedDate"); m.GLastUpdatedBy=MaintenanceDalCommon.GetGuid(r,"GLastUpdatedBy"); m.LastUpdatedDate=MaintenanceDalCommon.GetString(r,"LastUpdatedDate"); m.GOkBy=MaintenanceDalCommon.GetGuid(r,"GOkBy"); m.OkDate=MaintenanceDalCommon.GetString(r,"OkDate"); }
    // The reader is closed before returning so the same connection can run the next command in the
    // transaction.
    r.Close(); return m;
   }
   /// <summary>
   /// Always moves exactly one unit of GKalaID from GWorkshopInvID to GRemovedPartInvID. It writes
   /// a transfer header, a transfer item, two SanadKala rows and, for serial items, two Serial
   /// rows, all on the given transaction. Every check runs before any write, so a failed check
   /// writes nothing. If a later write fails, the caller must roll back.
   /// </summary>
   public static void CreatePartReturnTransfer(MaintenanceWorkshopReceiveModel model,int FinancialYear,Guid GUserID,SqlConnection sqlcon,SqlTransaction sqlTran)
   {
    // The workshop inventory must hold at least one unit in this financial year, otherwise
    // InvalidOperationException is thrown. This balance is also passed to the transfer item as
    // @KalaMojodi.
    decimal qty=1m; decimal bal=MaintenanceWorkshopDispatchDAL.GetStockBalance(model.GCompanyID,FinancialYear,model.GWorkshopInvID,model.GKalaID,sqlcon,sqlTran); if(bal<qty) throw new InvalidOperationException("موجودی قطعه در انبار مجازی تعمیرگاه برای برگشت کافی نیست.");
    // For a serial item, the serial must have a balance of exactly 1 in the workshop inventory and
    // exactly 0 in the removed-part inventory. A balance of 2 or -1 in the workshop is rejected
    // just like 0.
    if(model.GKalaSerialID!=Guid.Empty){decimal sBal=MaintenanceWorkshopDispatchDAL.GetSerialBalance(model.GKalaSerialID,model.GWorkshopInvID,FinancialYear,sqlcon,sqlTran); decimal qBal=MaintenanceWorkshopDispatchDAL.GetSerialBalance(model.GKalaSerialID,model.GRemovedPartInvID,FinancialYear,sqlcon,sqlTran); if(sBal!=1m) throw new InvalidOperationException("سریال قطعه در انبار مجازی تعمیرگاه موجود نیست یا مانده آن معتبر نیست."); if(qBal!=0m) throw new InvalidOperationException("این سریال قبل از ثبت برگشت، در انبار قرنطینه دارای مانده است.");}
    // Qty is 1, so total is the unit cost rounded to whole units. decimal.Round uses banker's
    // rounding, so 1234.5 gives 1234 and 1235.5 gives 1236.
    decimal unitCost=GetCurrentUnitCost(model.GCompanyID,FinancialYear,model.GWorkshopInvID,model.GKalaID,sqlcon,sqlTran); decimal total=decimal.Round(unitCost*qty,0); Guid transferId=Guid.NewGuid();
    // The description is the fixed text plus the repair order number, with " - " and the workshop
    // name added only when the name is not blank. The header and SanadKala declare it as 250
    // characters and the item as 500.
    string desc="دریافت قطعه از تعمیرگاه بابت درخواست تعمیر "+model.RepairOrderNo; if(!string.IsNullOrWhiteSpace(model.WorkshopName))desc+=" - "+model.WorkshopName;
    // The header is inserted with the Guid made here rather than one from the database. That Guid
    // then links the item, SanadKala and Serial rows. TransferDate, RegDate, CreatedDate and
    // OkDate all take ReturnDate. The user is stored as both creator and approver, and no
    // accounting document is linked.
    SqlCommand cmd=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,""); cmd.CommandText="usp_tblTransferInsertWithId"; cmd.CommandType=CommandType.StoredProcedure; cmd.Parameters.Add("@GTransferID",SqlDbType.UniqueIdentifier).Value=transferId; cmd.Parameters.Add("@TransferNo",SqlDbType.NChar,10).Value=model.TransferNo; cmd.Parameters.Add("@TransferDate",SqlDbType.NChar,10).Value=model.ReturnDate; cmd.Parameters.Add("@Description",SqlDbType.NVarChar,250).Value=desc; cmd.Parameters.Add("@RegDate",SqlDbType.NChar,10).Value=model.ReturnDate; cmd.Parameters.Add("@CreatedDate",SqlDbType.Char,10).Value=model.ReturnDate; cmd.Parameters.Add("@LastUpdatedDate",SqlDbType.Char,10).Value=""; cmd.Parameters.Add("@OkDate",SqlDbType.Char,10).Value=model.ReturnDate; cmd.Parameters.Add("@FinalStatusCode",SqlDbType.TinyInt).Value=2; cmd.Parameters.Add("@FinancialYear",SqlDbType.Int).Value=FinancialYear; cmd.Parameters.Add("@AtfNo",SqlDbType.NVarChar,10).Value=""; cmd.Parameters.Add("@GCompanyID",SqlDbType.UniqueIdentifier).Value=model.GCompanyID; cmd.Parameters.Add("@GFromInvID",SqlDbType.UniqueIdentifier).Value=model.GWorkshopInvID; cmd.Parameters.Add("@GToInvID",SqlDbType.UniqueIdentifier).Value=model.GRemovedPartInvID; cmd.Parameters.Add("@GSanadID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@GCreatedBy",SqlDbType.UniqueIdentifier).Value=GUserID; cmd.Parameters.Add("@GLastUpDatedBy",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@GOkBy",SqlDbType.UniqueIdentifier).Value=GUserID; cmd.Parameters.Add("@SRFromInv",SqlDbType.Bit).Value=true; cmd.Parameters.Add("@SRToInv",SqlDbType.Bit).Value=true; cmd.Parameters.Add("@GSaleRequestID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@CenterProjectId1",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@CenterProjectId2",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@MasrafUnitId",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@GTransferRequestID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@GTafzilID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@GTafzilID5",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.Parameters.Add("@GTafzilID6",SqlDbType.UniqueIdentifier).Value=DBNull.Value; cmd.ExecuteScalar();
    // The item is inserted at the average cost of the workshop inventory. The procedure's scalar
    // result is read through its string form as the new item id, so it must be a Guid value.
    SqlCommand item=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,""); item.CommandText="usp_tblTransferItemsInsert"; item.CommandType=CommandType.StoredProcedure; item.Parameters.Add("@Quantityv1",SqlDbType.Decimal).Value=qty; item.Parameters["@Quantityv1"].Precision=20; item.Parameters["@Quantityv1"].Scale=8; item.Parameters.Add("@UnitPrice",SqlDbType.Decimal).Value=unitCost; item.Parameters["@UnitPrice"].Precision=18; item.Parameters["@UnitPrice"].Scale=0; item.Parameters.Add("@QualityCode",SqlDbType.TinyInt).Value=1; item.Parameters.Add("@RadyabiNo",SqlDbType.NVarChar,20).Value=""; item.Parameters.Add("@SefareshNo",SqlDbType.NVarChar,20).Value=""; item.Parameters.Add("@GCompanyID",SqlDbType.UniqueIdentifier).Value=model.GCompanyID; item.Parameters.Add("@GTransferID",SqlDbType.UniqueIdentifier).Value=transferId; item.Parameters.Add("@GKalaID",SqlDbType.UniqueIdentifier).Value=model.GKalaID; item.Parameters.Add("@GKalaSecUnitID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; item.Parameters.Add("@SecUnitQuantity",SqlDbType.Decimal).Value=0m; item.Parameters["@SecUnitQuantity"].Precision=20; item.Parameters["@SecUnitQuantity"].Scale=8; item.Parameters.Add("@TransferItemsDesc",SqlDbType.NVarChar,500).Value=desc; item.Parameters.Add("@KalaMojodi",SqlDbType.Decimal).Value=bal; item.Parameters["@KalaMojodi"].Precision=20; item.Parameters["@KalaMojodi"].Scale=8; item.Parameters.Add("@ProductionOrderNo",SqlDbType.NVarChar,50).Value=DBNull.Value; item.Parameters.Add("@GRequestKalaDetailID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; item.Parameters.Add("@RequestKalaRemain",SqlDbType.Decimal).Value=0m; item.Parameters["@RequestKalaRemain"].Precision=20; item.Parameters["@RequestKalaRemain"].Scale=8; item.Parameters.Add("@GSaleRequestID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; item.Parameters.Add("@CenterProjectId1",SqlDbType.UniqueIdentifier).Value=DBNull.Value; item.Parameters.Add("@CenterProjectId2",SqlDbType.UniqueIdentifier).Value=DBNull.Value; item.Parameters.Add("@MasrafUnitId",SqlDbType.UniqueIdentifier).Value=DBNull.Value; item.Parameters.Add("@GBasisTransferID",SqlDbType.UniqueIdentifier).Value=DBNull.Value; item.Parameters.Add("@BasisTransferCode",SqlDbType.NVarChar,50).Value=DBNull.Value; item.Parameters.Add("@BasisTransferType",SqlDbType.Int).Value=0; object idValue=item.ExecuteScalar(); model.GReturnTransferItemID=new Guid(idValue.ToString());
    // Writes two stock rows with the same operation id, date, unit price and total: one leaving
    // the workshop inventory (Sadere) and one entering the removed-part inventory (Varede).
    // Because the value leaves one inventory and enters the other at the same amount,
    // GetCurrentUnitCost sees value taken from the workshop inventory and added to the
    // removed-part inventory.
    SqlCommand sanad=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,""); sanad.CommandText="INSERT INTO dbo.SanadKala\n(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript)\nVALUES(NEWID(),@Company,@FromInv,@Kala,@Transfer,@Dt,@UnitPrice,@Total,135,0,@Qty,0,@FY,@No,N'',N'',NULL,0,0,0,@Desc);\nINSERT INTO dbo.SanadKala\n(GSanadKalaID,GCompanyID,GInvID,GKalaID,GOperID,OperDate,UnitPrice,TotalPrice,OperKind,Varede,Sadere,OtherCost,FinancialYear,OperNo,RadyabiNo,SefareshNo,GKalaSecUnitID,SecUnitSadere,SecUnitVarede,IsAward,Descript)\nVALUES(NEWID(),@Company,@ToInv,@Kala,@Transfer,@Dt,@UnitPrice,@Total,135,@Qty,0,0,@FY,@No,N'',N'',NULL,0,0,0,@Desc);"; sanad.Parameters.Add("@Company",SqlDbType.UniqueIdentifier).Value=model.GCompanyID; sanad.Parameters.Add("@FromInv",SqlDbType.UniqueIdentifier).Value=model.GWorkshopInvID; sanad.Parameters.Add("@ToInv",SqlDbType.UniqueIdentifier).Value=model.GRemovedPartInvID; sanad.Parameters.Add("@Kala",SqlDbType.UniqueIdentifier).Value=model.GKalaID; sanad.Parameters.Add("@Transfer",SqlDbType.UniqueIdentifier).Value=transferId; sanad.Parameters.Add("@Dt",SqlDbType.NVarChar,10).Value=model.ReturnDate; sanad.Parameters.Add("@UnitPrice",SqlDbType.Decimal).Value=unitCost; sanad.Parameters["@UnitPrice"].Precision=18; sanad.Parameters["@UnitPrice"].Scale=6; sanad.Parameters.Add("@Total",SqlDbType.Decimal).Value=total; sanad.Parameters["@Total"].Precision=18; sanad.Parameters["@Total"].Scale=0; sanad.Parameters.Add("@Qty",SqlDbType.Decimal).Value=qty; sanad.Parameters["@Qty"].Precision=20; sanad.Parameters["@Qty"].Scale=8; sanad.Parameters.Add("@FY",SqlDbType.Int).Value=FinancialYear; sanad.Parameters.Add("@No",SqlDbType.NVarChar,10).Value=model.TransferNo; sanad.Parameters.Add("@Desc",SqlDbType.NVarChar,250).Value=desc; sanad.ExecuteNonQuery();
    // Serial movements mirror the stock rows: Sadere 1 from the workshop inventory and Varede 1
    // into the removed-part inventory, using the model's SerialNo. Items without a serial id skip
    // this step.
    if(model.GKalaSerialID!=Guid.Empty){SqlCommand serial=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,""); serial.CommandText="INSERT INTO dbo.Serial\n(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear)\nVALUES(NEWID(),@KS,135,@Transfer,@FromInv,@SN,0,1,NULL,0,@Dt,@FY);\nINSERT INTO dbo.Serial\n(GSerialID,GKalaSerialID,OperKind,GOperID,GInvID,SerialNo,Varede,Sadere,GSecUnitID,SecUnitQuantity,OperationDate,FinancialYear)\nVALUES(NEWID(),@KS,135,@Transfer,@ToInv,@SN,1,0,NULL,0,@Dt,@FY);"; MaintenanceDalCommon.AddParameter(serial,"@KS",model.GKalaSerialID,false); MaintenanceDalCommon.AddParameter(serial,"@Transfer",transferId,false); MaintenanceDalCommon.AddParameter(serial,"@FromInv",model.GWorkshopInvID,false); MaintenanceDalCommon.AddParameter(serial,"@ToInv",model.GRemovedPartInvID,false); MaintenanceDalCommon.AddParameter(serial,"@SN",model.SerialNo,50,false); MaintenanceDalCommon.AddParameter(serial,"@Dt",model.ReturnDate,10,false); MaintenanceDalCommon.AddParameter(serial,"@FY",FinancialYear,false); serial.ExecuteNonQuery();}
    // The transfer id is set on the model only after every write has run, so a model with
    // GReturnTransferID set had all its inserts executed.
    model.GReturnTransferID=transferId;
   }
   /// <summary>
   /// Computes the average cost of one item in one inventory and financial year from SanadKala.
   /// Each row adds Varede minus Sadere to the quantity. A row's TotalPrice adds to the value when
   /// Varede is positive and is subtracted when Sadere is positive. For example, rows in 3 at 300,
   /// then out 1 at 100, give quantity 2 and value 200, so the cost is 100.
   /// </summary>
   private static decimal GetCurrentUnitCost(Guid GCompanyID,int FinancialYear,Guid GInvID,Guid GKalaID,SqlConnection sqlcon,SqlTransaction sqlTran)
   {
    // Both sums default to 0 through ISNULL, so an item with no stock rows reads as quantity 0 and
    // value 0.
    SqlCommand cmd=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,""); cmd.CommandText="SELECT ISNULL(SUM(ISNULL(Varede,0)-ISNULL(Sadere,0)),0) Qty,\nISNULL(SUM(CASE WHEN ISNULL(Varede,0)>0 THEN ISNULL(TotalPrice,0) WHEN ISNULL(Sadere,0)>0 THEN -ISNULL(TotalPrice,0) ELSE 0 END),0) StockValue\nFROM dbo.SanadKala WHERE GCompanyID=@Company AND FinancialYear=@FY AND GInvID=@Inv AND GKalaID=@Kala"; MaintenanceDalCommon.AddParameter(cmd,"@Company",GCompanyID,false); MaintenanceDalCommon.AddParameter(cmd,"@FY",FinancialYear,false); MaintenanceDalCommon.AddParameter(cmd,"@Inv",GInvID,false); MaintenanceDalCommon.AddParameter(cmd,"@Kala",GKalaID,false);
    decimal qty=0m,value=0m; IDataReader r=cmd.ExecuteReader(); if(r.Read()){qty=MaintenanceDalCommon.GetDecimal(r,"Qty");value=MaintenanceDalCommon.GetDecimal(r,"StockValue");} r.Close();
    // A quantity of zero or less returns 0 instead of dividing, and a negative value with a
    // positive quantity is clamped to 0.
    return qty<=0m ? 0m : Math.Max(0m,value/qty);
   }
   /// <summary>
   /// Runs as one batch. If the asset is not a detail of the exit document, RAISERROR at severity
   /// 16 makes ExecuteNonQuery throw SqlException, and RETURN skips both updates. Otherwise the
   /// exit document moves from status 1 to 2, a document already at another status is left alone,
   /// and the asset's AssetsStatusCode is set to 0.
   /// </summary>
   public static void CloseAssetReturn(Guid GAssetsExitFromOrganID,Guid GChattelsID,SqlConnection sqlcon,SqlTransaction sqlTran)
   {
    SqlCommand cmd=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,"");
    cmd.CommandText="IF NOT EXISTS(SELECT 1 FROM dbo.AssetsExitFromOrganDetail WHERE GAssetsExitFromOrganID=@Exit AND GChattelsID=@Chattels)\nBEGIN\n    RAISERROR(N'دارایی با سند خروج مرتبط نیست.',16,1);\n    RETURN;\nEND\nUPDATE dbo.AssetsExitFromOrgan SET ExitStatusCode=2 WHERE GAssetsExitFromOrganID=@Exit AND ExitStatusCode=1;\nUPDATE dbo.ChattelsInfo SET AssetsStatusCode=0 WHERE GChattelsID=@Chattels;";
    // The empty Guid is passed as is, and no exit document or detail has that id, so the call then
    // fails in the existence check.
    MaintenanceDalCommon.AddParameter(cmd,"@Exit",GAssetsExitFromOrganID,false); MaintenanceDalCommon.AddParameter(cmd,"@Chattels",GChattelsID,false); cmd.ExecuteNonQuery();
   }
   /// <summary>
   /// Sums every cost amount recorded for the item, across all attempts. ISNULL makes the result 0
   /// when there are none, so Convert.ToDecimal never gets DBNull.
   /// </summary>
   public static decimal GetTotalRepairCost(Guid GCompanyID,Guid GItemID,SqlConnection sqlcon,SqlTransaction sqlTran){SqlCommand cmd=DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,""); cmd.CommandText="SELECT ISNULL(SUM(Amount),0) FROM ast.MaintenanceRepairCost WHERE GCompanyID=@Company AND GMaintenanceRepairOrderItemID=@Item"; MaintenanceDalCommon.AddParameter(cmd,"@Company",GCompanyID,false); MaintenanceDalCommon.AddParameter(cmd,"@Item",GItemID,false); return Convert.ToDecimal(cmd.ExecuteScalar());}
 }
}
