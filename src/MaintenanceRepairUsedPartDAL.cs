/*
 * Reads and writes used-part rows in ast.MaintenanceRepairUsedPart. Every method gets a command
 * from DorsanexConnectionManager.ConfigureCommand with the given connection and transaction, and
 * releases it through CloseConnection in a finally block, so the connection is handed back even
 * when the SQL throws. The read methods share one joined query, SelectSql, plus the Map function,
 * and differ only in the WHERE and ORDER BY text they append. Insert and Update share AddParams,
 * whose insert flag picks the creator or the updater parameters to match each statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;
namespace DORSANEX.AssetsDAL
{
    public sealed class MaintenanceRepairUsedPartDAL
    {
        /// <summary>
        /// Every join is a LEFT JOIN, so a part row comes back even when its item, serial, attempt
        /// or order row is missing, and ISNULL turns the missing values into empty text or zero.
        /// SerialNo prefers the row's own value and falls back to the serial table. For example, a
        /// stored '' with serial row 'A1' yields 'A1', a stored 'B2' yields 'B2', and neither
        /// yields ''. The workshop name comes through the attempt and the inventory through the
        /// order stock, so each is empty when that link is null.
        /// </summary>
        private const string SelectSql =
@"SELECT U.[MaintenanceRepairUsedPartID],U.[GMaintenanceRepairUsedPartID],U.[GCompanyID],
 U.[GMaintenanceRepairOrderItemID],U.[GMaintenanceRepairAttemptID],U.[GKalaID],U.[GKalaSerialID],
 COALESCE(NULLIF(U.[SerialNo],N''),KS.[SerialNo],N'') AS SerialNo,U.[Quantity],ISNULL(U.[UnitPrice],0) UnitPrice,U.[SourceTypeCode],
 U.[GOrderStockID],U.[GOrderStockItemID],U.[Description],U.[GCreatedBy],U.[CreatedDate],U.[GLastUpdatedBy],U.[LastUpdatedDate],U.[GOkBy],U.[OkDate],
 ISNULL(K.[KalaNo],N'') KalaNo,ISNULL(K.[KalaName],N'') KalaName,ISNULL(K.[SerialForce],0) SerialForce,
 ISNULL(A.[AttemptNo],0) AttemptNo,ISNULL(W.[WorkshopName],N'') WorkshopName,
 ISNULL(OS.[OrderStockNo],N'') OrderStockNo,ISNULL(V.[InvCode],N'') InvCode,ISNULL(V.[InvName],N'') InvName
FROM [ast].[MaintenanceRepairUsedPart] U
LEFT JOIN dbo.tblKala K ON U.GKalaID=K.GKalaID
LEFT JOIN dbo.KalaSerial KS ON U.GKalaSerialID=KS.GKalaSerialID
LEFT JOIN ast.MaintenanceRepairAttempt A ON U.GMaintenanceRepairAttemptID=A.GMaintenanceRepairAttemptID
LEFT JOIN ast.MaintenanceWorkshop W ON A.GMaintenanceWorkshopID=W.GMaintenanceWorkshopID
LEFT JOIN dbo.tblOrderStock OS ON U.GOrderStockID=OS.GOrderStockID
LEFT JOIN dbo.tblInv V ON OS.GInvID=V.GInvID";

        /// <summary>
        /// Columns are looked up by name, so every alias here must match SelectSql exactly. The
        /// three date columns are read as strings, not DateTime.
        /// </summary>
        private static MaintenanceRepairUsedPartModel Map(IDataReader r)
        {
            MaintenanceRepairUsedPartModel m = new MaintenanceRepairUsedPartModel();
            m.MaintenanceRepairUsedPartID = MaintenanceDalCommon.GetInt32(r,"MaintenanceRepairUsedPartID"); m.GMaintenanceRepairUsedPartID = MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairUsedPartID");
            m.GCompanyID = MaintenanceDalCommon.GetGuid(r,"GCompanyID"); m.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairOrderItemID");
            m.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(r,"GMaintenanceRepairAttemptID"); m.GKalaID = MaintenanceDalCommon.GetGuid(r,"GKalaID");
            m.GKalaSerialID = MaintenanceDalCommon.GetGuid(r,"GKalaSerialID"); m.SerialNo = MaintenanceDalCommon.GetString(r,"SerialNo");
            m.Quantity = MaintenanceDalCommon.GetDecimal(r,"Quantity"); m.UnitPrice = MaintenanceDalCommon.GetDecimal(r,"UnitPrice"); m.SourceTypeCode = MaintenanceDalCommon.GetByte(r,"SourceTypeCode");
            m.GOrderStockID = MaintenanceDalCommon.GetGuid(r,"GOrderStockID"); m.GOrderStockItemID = MaintenanceDalCommon.GetGuid(r,"GOrderStockItemID"); m.Description = MaintenanceDalCommon.GetString(r,"Description");
            m.KalaNo = MaintenanceDalCommon.GetString(r,"KalaNo"); m.KalaName = MaintenanceDalCommon.GetString(r,"KalaName"); m.SerialForce = MaintenanceDalCommon.GetBoolean(r,"SerialForce");
            m.AttemptNo = MaintenanceDalCommon.GetInt32(r,"AttemptNo"); m.WorkshopName = MaintenanceDalCommon.GetString(r,"WorkshopName"); m.OrderStockNo = MaintenanceDalCommon.GetString(r,"OrderStockNo"); m.InvCode = MaintenanceDalCommon.GetString(r,"InvCode"); m.InvName = MaintenanceDalCommon.GetString(r,"InvName");
            m.GCreatedBy = MaintenanceDalCommon.GetGuid(r,"GCreatedBy"); m.CreatedDate = MaintenanceDalCommon.GetString(r,"CreatedDate");
            m.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(r,"GLastUpdatedBy"); m.LastUpdatedDate = MaintenanceDalCommon.GetString(r,"LastUpdatedDate");
            m.GOkBy = MaintenanceDalCommon.GetGuid(r,"GOkBy"); m.OkDate = MaintenanceDalCommon.GetString(r,"OkDate"); return m;
        }
        private static void AddParams(SqlCommand c, MaintenanceRepairUsedPartModel m, bool insert)
        {
            if(!insert) MaintenanceDalCommon.AddParameter(c,"@ID",m.GMaintenanceRepairUsedPartID,false); MaintenanceDalCommon.AddParameter(c,"@Company",m.GCompanyID,false); MaintenanceDalCommon.AddParameter(c,"@Item",m.GMaintenanceRepairOrderItemID,false); MaintenanceDalCommon.AddParameter(c,"@Attempt",m.GMaintenanceRepairAttemptID,true); MaintenanceDalCommon.AddParameter(c,"@Kala",m.GKalaID,false); MaintenanceDalCommon.AddParameter(c,"@KalaSerial",m.GKalaSerialID,true); MaintenanceDalCommon.AddParameter(c,"@SerialNo",m.SerialNo,100,true); MaintenanceDalCommon.AddDecimalParameter(c,"@Qty",m.Quantity,18,4,false); MaintenanceDalCommon.AddDecimalParameter(c,"@UnitPrice",m.UnitPrice,18,0,true); MaintenanceDalCommon.AddParameter(c,"@Source",m.SourceTypeCode,false); MaintenanceDalCommon.AddParameter(c,"@Order",m.GOrderStockID,true); MaintenanceDalCommon.AddParameter(c,"@OrderItem",m.GOrderStockItemID,true); MaintenanceDalCommon.AddParameter(c,"@Desc",m.Description,1000,true); if(insert){MaintenanceDalCommon.AddParameter(c,"@CreatedBy",m.GCreatedBy,true); MaintenanceDalCommon.AddParameter(c,"@CreatedDate",m.CreatedDate,10,true);} else {MaintenanceDalCommon.AddParameter(c,"@UpdatedBy",m.GLastUpdatedBy,true); MaintenanceDalCommon.AddParameter(c,"@UpdatedDate",m.LastUpdatedDate,10,true);} MaintenanceDalCommon.AddParameter(c,"@OkBy",m.GOkBy,true); MaintenanceDalCommon.AddParameter(c,"@OkDate",m.OkDate,10,true);
        }
        /// <summary>
        /// The model's own GMaintenanceRepairUsedPartID is not sent. The key comes back from the
        /// OUTPUT clause through ExecuteScalar and is parsed from its string form. The update audit
        /// columns are written as NULL on a new row. Only the returned Guid carries the new key,
        /// since the model passed in is not changed.
        /// </summary>
        public static Guid Insert(MaintenanceRepairUsedPartModel m,SqlConnection con=null,SqlTransaction tr=null){SqlCommand c=DorsanexConnectionManager.ConfigureCommand(con,tr,string.Empty);c.CommandText=@"INSERT INTO ast.MaintenanceRepairUsedPart
(GCompanyID,GMaintenanceRepairOrderItemID,GMaintenanceRepairAttemptID,GKalaID,GKalaSerialID,SerialNo,Quantity,UnitPrice,SourceTypeCode,GOrderStockID,GOrderStockItemID,Description,GCreatedBy,CreatedDate,GLastUpdatedBy,LastUpdatedDate,GOkBy,OkDate)
OUTPUT INSERTED.GMaintenanceRepairUsedPartID
VALUES(@Company,@Item,@Attempt,@Kala,@KalaSerial,@SerialNo,@Qty,@UnitPrice,@Source,@Order,@OrderItem,@Desc,@CreatedBy,@CreatedDate,NULL,NULL,@OkBy,@OkDate)";AddParams(c,m,true);Guid id;try{id=new Guid(c.ExecuteScalar().ToString());}finally{DorsanexConnectionManager.CloseConnection(c.Connection,tr);}return id;}
        /// <summary>
        /// Returns null when no row matches. Only the first row read is mapped.
        /// </summary>
        public static MaintenanceRepairUsedPartModel Select(Guid id,SqlConnection con=null,SqlTransaction tr=null){SqlCommand c=DorsanexConnectionManager.ConfigureCommand(con,tr,string.Empty);c.CommandText=SelectSql+" WHERE U.GMaintenanceRepairUsedPartID=@ID";MaintenanceDalCommon.AddParameter(c,"@ID",id,false);MaintenanceRepairUsedPartModel m;try{IDataReader r=c.ExecuteReader();m=null;if(r.Read())m=Map(r);r.Close();}finally{DorsanexConnectionManager.CloseConnection(c.Connection,tr);}return m;}
        public static List<MaintenanceRepairUsedPartModel> SelectAll(Guid company,SqlConnection con=null,SqlTransaction tr=null){return SelectList(SelectSql+" WHERE U.GCompanyID=@Company ORDER BY U.MaintenanceRepairUsedPartID",company,Guid.Empty,false,con,tr);}
        public static List<MaintenanceRepairUsedPartModel> SelectByRepairOrderItem(Guid company,Guid item,SqlConnection con=null,SqlTransaction tr=null){return SelectList(SelectSql+" WHERE U.GCompanyID=@Company AND U.GMaintenanceRepairOrderItemID=@X ORDER BY U.MaintenanceRepairUsedPartID",company,item,true,con,tr);}
        public static List<MaintenanceRepairUsedPartModel> SelectByAttempt(Guid company,Guid attempt,SqlConnection con=null,SqlTransaction tr=null){return SelectList(SelectSql+" WHERE U.GCompanyID=@Company AND U.GMaintenanceRepairAttemptID=@X ORDER BY U.MaintenanceRepairUsedPartID",company,attempt,true,con,tr);}
        private static List<MaintenanceRepairUsedPartModel> SelectList(string sql,Guid company,Guid x,bool addX,SqlConnection con,SqlTransaction tr){List<MaintenanceRepairUsedPartModel> l=new List<MaintenanceRepairUsedPartModel>();SqlCommand c=DorsanexConnectionManager.ConfigureCommand(con,tr,string.Empty);c.CommandText=sql;MaintenanceDalCommon.AddParameter(c,"@Company",company,false);if(addX)MaintenanceDalCommon.AddParameter(c,"@X",x,false);try{IDataReader r=c.ExecuteReader();while(r.Read())l.Add(Map(r));r.Close();}finally{DorsanexConnectionManager.CloseConnection(c.Connection,tr);}return l;}
        /// <summary>
        /// Company, creator and creation date are absent from SET, so they keep their inserted
        /// values. A key that matches no row raises no error, because the affected-row count is
        /// discarded.
        /// </summary>
        public static void Update(MaintenanceRepairUsedPartModel m,SqlConnection con=null,SqlTransaction tr=null){SqlCommand c=DorsanexConnectionManager.ConfigureCommand(con,tr,string.Empty);c.CommandText=@"UPDATE ast.MaintenanceRepairUsedPart SET GMaintenanceRepairOrderItemID=@Item,GMaintenanceRepairAttemptID=@Attempt,GKalaID=@Kala,GKalaSerialID=@KalaSerial,SerialNo=@SerialNo,Quantity=@Qty,UnitPrice=@UnitPrice,SourceTypeCode=@Source,GOrderStockID=@Order,GOrderStockItemID=@OrderItem,Description=@Desc,GLastUpdatedBy=@UpdatedBy,LastUpdatedDate=@UpdatedDate,GOkBy=@OkBy,OkDate=@OkDate WHERE GMaintenanceRepairUsedPartID=@ID";AddParams(c,m,false);try{c.ExecuteNonQuery();}finally{DorsanexConnectionManager.CloseConnection(c.Connection,tr);}}
        /// <summary>
        /// Deleting a key that does not exist is silently ignored, since the row count is not
        /// checked.
        /// </summary>
        public static void Delete(Guid id,SqlConnection con=null,SqlTransaction tr=null){SqlCommand c=DorsanexConnectionManager.ConfigureCommand(con,tr,string.Empty);c.CommandText="DELETE FROM ast.MaintenanceRepairUsedPart WHERE GMaintenanceRepairUsedPartID=@ID";MaintenanceDalCommon.AddParameter(c,"@ID",id,false);try{c.ExecuteNonQuery();}finally{DorsanexConnectionManager.CloseConnection(c.Connection,tr);}}
    }
}
