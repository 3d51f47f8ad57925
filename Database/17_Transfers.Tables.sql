-- AssetsTransferDAL (procedures; UpdateStatus moves the items' GcbID/GstID to GTocbID/GTostID).
CREATE TABLE dbo.AssetsTransfer (
    AssetsTransferID int IDENTITY(1,1) NOT NULL,
    GAssetsTransferID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsTransferNo nvarchar(50) NOT NULL,
    AssetsTransferLetterNo nvarchar(50) NOT NULL,
    [Date] datetime NOT NULL,
    DateLetter datetime NOT NULL,
    GcbID uniqueidentifier NULL,
    GTocbID uniqueidentifier NULL,
    TransferStatusCode tinyint NULL,
    GstID uniqueidentifier NULL,
    GTostID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
-- AssetsTransferDetailDAL; PlaqueNo is sent with each line (same size as ChattelsInfo.PlaqueNo).
CREATE TABLE dbo.AssetsTransferDetail (
    AssetsTransferDetailID int IDENTITY(1,1) NOT NULL,
    GAssetsTransferDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAssetsTransferID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL,
    PlaqueNo nvarchar(20) NOT NULL
)
GO
-- AssetsExitFromOrganDAL; numbered by MaintenanceWorkshopDispatchDAL, ExitStatusCode 1 -> 2 set by
-- MaintenanceWorkshopReceiveDAL, read by MaintenanceRepairCaseDAL. The *CB columns are a second
-- account/detail-account set.
CREATE TABLE dbo.AssetsExitFromOrgan (
    AssetsExitFromOrganID int IDENTITY(1,1) NOT NULL,
    GAssetsExitFromOrganID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsExitFromOrganNo nvarchar(50) NOT NULL,
    AssetsExitFromOrganLetterNo nvarchar(50) NOT NULL,
    DateRegister datetime NOT NULL,
    DateLetter datetime NOT NULL,
    GcbID uniqueidentifier NOT NULL,
    GstID uniqueidentifier NULL,
    ExitStatusCode tinyint NOT NULL,
    GExitOfOrganizationID uniqueidentifier NULL,
    ForSale bit NULL,
    GAccID uniqueidentifier NULL,
    GTafzilId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    GAccIDCB uniqueidentifier NULL,
    GTafzilIdCB uniqueidentifier NULL,
    GTafzil5IdCB uniqueidentifier NULL,
    GTafzil6IdCB uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    FinancialYear int NULL
)
GO
-- AssetsExitFromOrganDetailDAL; also AssetsExitFromOrganDAL.UpdateStatus and
-- MaintenanceWorkshopReceiveDAL.
CREATE TABLE dbo.AssetsExitFromOrganDetail (
    AssetsExitFromOrganDetailID int IDENTITY(1,1) NOT NULL,
    GAssetsExitFromOrganDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAssetsExitFromOrganID uniqueidentifier NULL,
    GChattelsID uniqueidentifier NULL,
    AssetsExitPrice decimal(18,2) NULL
)
GO
-- AssetsSellingDAL (procedures).
CREATE TABLE dbo.AssetsSelling (
    AssetsSellingID int IDENTITY(1,1) NOT NULL,
    GAssetsSellingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsSellingNo nvarchar(50) NOT NULL,
    AssetsSellingLetterNo nvarchar(50) NOT NULL,
    DateRegister datetime NOT NULL,
    DateLetter datetime NOT NULL,
    GcbID uniqueidentifier NOT NULL,
    GstID uniqueidentifier NULL
)
GO
-- AssetsSellingDetailDAL; the int ChattelsID it reads back is ChattelsInfo.ChattelsID.
CREATE TABLE dbo.AssetsSellingDetail (
    AssetsSellingDetailID int IDENTITY(1,1) NOT NULL,
    GAssetsSellingDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAssetsSellingID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL
)
GO
