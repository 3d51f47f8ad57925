-- MaintenanceInspectionDAL; InspectionTypeCode 1 = technical inspection (MaintenanceTechnicalInspectionDAL)
CREATE TABLE ast.MaintenanceInspection
(
    MaintenanceInspectionID int IDENTITY(1,1) NOT NULL,
    GMaintenanceInspectionID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NOT NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NULL,
    InspectionTypeCode tinyint NOT NULL,
    InspectionDate nvarchar(10) NOT NULL,
    InspectionResultCode int NOT NULL,
    GInspectorUserID uniqueidentifier NULL,
    Description nvarchar(2000) NULL,
    AssetCounter decimal(18,2) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceRepairCostDAL; summed into MaintenanceRepairOrderItem.ActualCost (MaintenanceUsedPartOperationDAL)
CREATE TABLE ast.MaintenanceRepairCost
(
    MaintenanceRepairCostID int IDENTITY(1,1) NOT NULL,
    GMaintenanceRepairCostID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NOT NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NULL,
    CostDate nvarchar(10) NOT NULL,
    CostTypeCode tinyint NOT NULL,
    Amount decimal(18,0) NOT NULL,
    InvoiceNo nvarchar(50) NULL,
    GSubDetailID uniqueidentifier NULL,
    IsCapitalExpenditure bit NOT NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceRepairUsedPartDAL; GOrderStockID/GOrderStockItemID -> dbo.tblOrderStock issue
CREATE TABLE ast.MaintenanceRepairUsedPart
(
    MaintenanceRepairUsedPartID int IDENTITY(1,1) NOT NULL,
    GMaintenanceRepairUsedPartID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NOT NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NULL,
    GKalaID uniqueidentifier NOT NULL,
    GKalaSerialID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL,
    Quantity decimal(18,4) NOT NULL,
    UnitPrice decimal(18,0) NULL,
    SourceTypeCode tinyint NOT NULL,
    GOrderStockID uniqueidentifier NULL,
    GOrderStockItemID uniqueidentifier NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceStockLinkDAL; MaintenancePartInstallationOperationDAL reads StockOperationTypeCode 1/4 (part in removed/repaired-part store) and 5 (installation issue)
CREATE TABLE ast.MaintenanceStockLink
(
    MaintenanceStockLinkID int IDENTITY(1,1) NOT NULL,
    GMaintenanceStockLinkID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NULL,
    StockOperationTypeCode tinyint NOT NULL,
    GReceiptStockID uniqueidentifier NULL,
    GReceiptStockItemID uniqueidentifier NULL,
    GOrderStockID uniqueidentifier NULL,
    GOrderStockItemID uniqueidentifier NULL,
    GTransferID uniqueidentifier NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceAssetOperationLinkDAL; GAssetOperationID -> dbo.AssetsExitFromOrgan (type 1-2), AssetsBasicRepair (3), AssetsEsghat (4)
CREATE TABLE ast.MaintenanceAssetOperationLink
(
    MaintenanceAssetOperationLinkID int IDENTITY(1,1) NOT NULL,
    GMaintenanceAssetOperationLinkID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NOT NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NULL,
    GChattelsID uniqueidentifier NOT NULL,
    AssetOperationTypeCode tinyint NOT NULL,
    GAssetOperationID uniqueidentifier NOT NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceAssetPartInstallationDAL; IsCurrent = 1 while the serial is fitted to the asset
CREATE TABLE ast.MaintenanceAssetPartInstallation
(
    MaintenanceAssetPartInstallationID int IDENTITY(1,1) NOT NULL,
    GMaintenanceAssetPartInstallationID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    GKalaSerialID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL,
    InstallDate nvarchar(10) NOT NULL,
    InstallAssetCounter decimal(18,2) NULL,
    RemoveDate nvarchar(10) NULL,
    RemoveAssetCounter decimal(18,2) NULL,
    GInstallOrderStockID uniqueidentifier NULL,
    GInstallOrderStockItemID uniqueidentifier NULL,
    GRemoveReceiptStockID uniqueidentifier NULL,
    GRemoveReceiptStockItemID uniqueidentifier NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NULL,
    IsCurrent bit NOT NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO
