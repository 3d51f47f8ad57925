/*
 * Lists repair-order items in a given status together with their inspection history, and takes a
 * row lock that serialises work on a single item within a transaction. SelectWaitingForInspection
 * runs one query and maps each row through ConvertDataRowToObject. LockRepairOrderItem only takes
 * the lock, which lasts until the caller's transaction ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class MaintenanceTechnicalInspectionDAL
    {
        #region Constructor And Finalizer
        /// <summary>
        /// The private constructor keeps the class from being instantiated; every other member is
        /// static.
        /// </summary>
        private MaintenanceTechnicalInspectionDAL()
        {
        }
        #endregion

        #region SelectWaitingForInspection
        /// <summary>
        /// Returns the items of GCompanyID whose CurrentStatusCode equals WaitingStatusCode. They
        /// are ordered highest PriorityCode first, then newest repair order, then newest item. The
        /// list is empty when nothing matches.
        /// </summary>
        public static List<MaintenanceTechnicalInspectionModel> SelectWaitingForInspection(
            Guid GCompanyID,
            int WaitingStatusCode,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            List<MaintenanceTechnicalInspectionModel> resultModel = new List<MaintenanceTechnicalInspectionModel>();

            SqlCommand oCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // Two OUTER APPLY blocks add, for each item, the count of its inspections with
            // InspectionTypeCode 1 and the date and result of the latest one by
            // MaintenanceInspectionID. The count subquery always yields a row, but TOP 1 yields
            // none for an item never inspected. Such an item still appears, with an empty
            // LastInspectionDate and LastInspectionResultCode 0. ChattelsInfo is joined twice,
            // once for the source asset and once for the item's own asset.
            oCommand.CommandText = @"
SELECT O.[GMaintenanceRepairOrderID], O.[RepairOrderNo], O.[RepairOrderDate], O.[PriorityCode], O.[RequestDescription],
       I.[GCompanyID], I.[GMaintenanceRepairOrderItemID], I.[MaintenanceSubjectTypeCode],
       I.[GKalaID], I.[GKalaSerialID], I.[SerialNo], I.[GSourceChattelsID], I.[GChattelsID],
       I.[GMaintenanceFailureTypeID], I.[FailureDescription], I.[FailureDate], I.[FailureAssetCounter],
       I.[CurrentStatusCode], ISNULL(ST.[StatusTitle],N'') AS CurrentStatusTitle,
       ISNULL(K.[KalaNo],N'') AS KalaNo, ISNULL(K.[KalaName],N'') AS KalaName,
       ISNULL(SC.[ChattelsNo],N'') AS SourceChattelsNo, ISNULL(SC.[ChattelsName],N'') AS SourceChattelsName, ISNULL(SC.[PlaqueNo],N'') AS SourcePlaqueNo,
       ISNULL(C.[ChattelsNo],N'') AS ChattelsNo, ISNULL(C.[ChattelsName],N'') AS ChattelsName, ISNULL(C.[PlaqueNo],N'') AS PlaqueNo,
       ISNULL(F.[FailureTypeTitle],N'') AS FailureTypeTitle,
       ISNULL(IC.[InspectionCount],0) AS InspectionCount,
       ISNULL(LI.[InspectionDate],N'') AS LastInspectionDate,
       ISNULL(LI.[InspectionResultCode],0) AS LastInspectionResultCode
FROM [ast].[MaintenanceRepairOrderItem] I
INNER JOIN [ast].[MaintenanceRepairOrder] O ON O.[GMaintenanceRepairOrderID]=I.[GMaintenanceRepairOrderID]
LEFT JOIN [dbo].[tblKala] K ON K.[GKalaID]=I.[GKalaID]
LEFT JOIN [dbo].[ChattelsInfo] SC ON SC.[GChattelsID]=I.[GSourceChattelsID]
LEFT JOIN [dbo].[ChattelsInfo] C ON C.[GChattelsID]=I.[GChattelsID]
LEFT JOIN [ast].[MaintenanceFailureType] F ON F.[GMaintenanceFailureTypeID]=I.[GMaintenanceFailureTypeID]
LEFT JOIN [ast].[MaintenanceStatus] ST ON ST.[GCompanyID]=I.[GCompanyID] AND ST.[StatusTypeCode]=1 AND ST.[StatusCode]=I.[CurrentStatusCode]
OUTER APPLY
(
    SELECT COUNT(1) AS InspectionCount
    FROM [ast].[MaintenanceInspection] X
    WHERE X.[GCompanyID]=I.[GCompanyID]
      AND X.[GMaintenanceRepairOrderItemID]=I.[GMaintenanceRepairOrderItemID]
      AND X.[InspectionTypeCode]=1
) IC
OUTER APPLY
(
    SELECT TOP 1 X.[InspectionDate], X.[InspectionResultCode]
    FROM [ast].[MaintenanceInspection] X
    WHERE X.[GCompanyID]=I.[GCompanyID]
      AND X.[GMaintenanceRepairOrderItemID]=I.[GMaintenanceRepairOrderItemID]
      AND X.[InspectionTypeCode]=1
    ORDER BY X.[MaintenanceInspectionID] DESC
) LI
WHERE I.[GCompanyID]=@GCompanyID AND I.[CurrentStatusCode]=@StatusCode
ORDER BY O.[PriorityCode] DESC, O.[MaintenanceRepairOrderID] DESC, I.[MaintenanceRepairOrderItemID] DESC";

            oCommand.CommandType = CommandType.Text;
            MaintenanceDalCommon.AddParameter(oCommand, "@GCompanyID", GCompanyID);
            MaintenanceDalCommon.AddParameter(oCommand, "@StatusCode", WaitingStatusCode);

            try
            {
                // The reader is closed inside the try, and the finally block hands the connection
                // back to DorsanexConnectionManager even when a read fails.
                IDataReader oReader = oCommand.ExecuteReader();
                while (oReader.Read())
                {
                    resultModel.Add(ConvertDataRowToObject(oReader));
                }
                oReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(oCommand.Connection, sqlTran);
            }
            return resultModel;
        }
        #endregion

        #region LockRepairOrderItem
        /// <summary>
        /// Takes an update lock on one repair-order item row for the rest of the caller's
        /// transaction. Another transaction that asks for the same lock waits until this one
        /// commits or rolls back. The connection is left open because it belongs to the caller.
        /// </summary>
        public static void LockRepairOrderItem(Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            // A transaction is required because without one the lock would be released when the
            // statement ends. A missing connection is also reported under the sqlTran name.
            if (sqlcon == null || sqlTran == null) throw new ArgumentNullException("sqlTran");

            SqlCommand oCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            oCommand.CommandText = @"SELECT [GMaintenanceRepairOrderItemID]
FROM [ast].[MaintenanceRepairOrderItem] WITH (UPDLOCK, ROWLOCK)
WHERE [GMaintenanceRepairOrderItemID]=@ID";
            MaintenanceDalCommon.AddParameter(oCommand, "@ID", GMaintenanceRepairOrderItemID);
            object value = oCommand.ExecuteScalar();
            // An empty result means the item ID does not exist, and an exception with a fixed
            // message is thrown.
            if (value == null || value == DBNull.Value)
            {
                throw new InvalidOperationException("ردیف درخواست تعمیر یافت نشد.");
            }
        }
        #endregion

        #region DataRow To Object
        /// <summary>
        /// Maps the current reader row by column name, so each name here must match an alias in the
        /// SelectWaitingForInspection query. Columns that the query does not wrap in ISNULL, such
        /// as SerialNo, RequestDescription and FailureDescription, depend on the
        /// MaintenanceDalCommon getters for their NULL handling.
        /// </summary>
        private static MaintenanceTechnicalInspectionModel ConvertDataRowToObject(IDataReader r)
        {
            MaintenanceTechnicalInspectionModel m = new MaintenanceTechnicalInspectionModel();
            m.GCompanyID = MaintenanceDalCommon.GetGuid(r, "GCompanyID");
            m.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(r, "GMaintenanceRepairOrderID");
            m.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(r, "GMaintenanceRepairOrderItemID");
            m.RepairOrderNo = MaintenanceDalCommon.GetString(r, "RepairOrderNo");
            m.RepairOrderDate = MaintenanceDalCommon.GetString(r, "RepairOrderDate");
            m.PriorityCode = MaintenanceDalCommon.GetByte(r, "PriorityCode");
            m.RequestDescription = MaintenanceDalCommon.GetString(r, "RequestDescription");
            m.MaintenanceSubjectTypeCode = MaintenanceDalCommon.GetByte(r, "MaintenanceSubjectTypeCode");
            m.GKalaID = MaintenanceDalCommon.GetGuid(r, "GKalaID");
            m.GKalaSerialID = MaintenanceDalCommon.GetGuid(r, "GKalaSerialID");
            m.SerialNo = MaintenanceDalCommon.GetString(r, "SerialNo");
            m.GSourceChattelsID = MaintenanceDalCommon.GetGuid(r, "GSourceChattelsID");
            m.GChattelsID = MaintenanceDalCommon.GetGuid(r, "GChattelsID");
            m.KalaNo = MaintenanceDalCommon.GetString(r, "KalaNo");
            m.KalaName = MaintenanceDalCommon.GetString(r, "KalaName");
            m.SourceChattelsNo = MaintenanceDalCommon.GetString(r, "SourceChattelsNo");
            m.SourceChattelsName = MaintenanceDalCommon.GetString(r, "SourceChattelsName");
            m.SourcePlaqueNo = MaintenanceDalCommon.GetString(r, "SourcePlaqueNo");
            m.ChattelsNo = MaintenanceDalCommon.GetString(r, "ChattelsNo");
            m.ChattelsName = MaintenanceDalCommon.GetString(r, "ChattelsName");
            m.PlaqueNo = MaintenanceDalCommon.GetString(r, "PlaqueNo");
            m.GMaintenanceFailureTypeID = MaintenanceDalCommon.GetGuid(r, "GMaintenanceFailureTypeID");
            m.FailureTypeTitle = MaintenanceDalCommon.GetString(r, "FailureTypeTitle");
            m.FailureDescription = MaintenanceDalCommon.GetString(r, "FailureDescription");
            m.FailureDate = MaintenanceDalCommon.GetString(r, "FailureDate");
            m.FailureAssetCounter = MaintenanceDalCommon.GetDecimal(r, "FailureAssetCounter");
            m.CurrentStatusCode = MaintenanceDalCommon.GetInt32(r, "CurrentStatusCode");
            m.CurrentStatusTitle = MaintenanceDalCommon.GetString(r, "CurrentStatusTitle");
            m.InspectionCount = MaintenanceDalCommon.GetInt32(r, "InspectionCount");
            m.LastInspectionDate = MaintenanceDalCommon.GetString(r, "LastInspectionDate");
            m.LastInspectionResultCode = MaintenanceDalCommon.GetInt32(r, "LastInspectionResultCode");
            return m;
        }
        #endregion
    }
}
