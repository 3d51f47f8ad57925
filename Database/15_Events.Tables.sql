-- ChangeFactDAL. Insert sends the approver as @OkPers, Update as @GOkPers: one column GOkPers.
-- ChattelsActID is ChattelsAct's int id. The names that ChangeFactDAL reads with a fact come from
-- View_ChangeFact (45_Events.Views.sql).
CREATE TABLE dbo.ChangeFact (
    ChangeFactID int IDENTITY(1,1) NOT NULL,
    GChangeFactID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GChattelsID uniqueidentifier NOT NULL,
    FactDate nvarchar(10) NOT NULL,
    GCostCenterID uniqueidentifier NOT NULL,
    GStructureID uniqueidentifier NOT NULL,
    ChattelsActID int NOT NULL,
    OkNo nvarchar(50) NULL,
    OkDate nvarchar(10) NULL,
    GOkPers uniqueidentifier NOT NULL,
    Description nvarchar(250) NULL,
    SellPrice decimal(18,0) NOT NULL
)
GO

-- ChangePayDAL; prices and FixDemolYear typed as ChattelsInfo's (ChattelsInfoForExcel DDL).
CREATE TABLE dbo.ChangePay (
    ChangePayID int IDENTITY(1,1) NOT NULL,
    GChangePayID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ChangePayName nvarchar(50) NOT NULL,
    GChattelsID uniqueidentifier NULL,
    ChangePayTypeCode tinyint NULL,
    ChangePayDate nvarchar(10) NOT NULL,
    ChangePayPrice decimal(18,0) NULL,
    FixDemolYear char(4) NULL,
    FixDemolPrice decimal(18,0) NULL,
    OkNo nvarchar(50) NULL,
    OkDate nvarchar(10) NULL,
    GOkPers uniqueidentifier NULL,
    Description nvarchar(250) NULL
)
GO

-- AssetsBasicRepairDAL; MaintenanceRepairCaseDAL reads AssetsBasicRepairNo by GAssetsBasicRepairID.
CREATE TABLE dbo.AssetsBasicRepair (
    AssetsBasicRepairID int IDENTITY(1,1) NOT NULL,
    GAssetsBasicRepairID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsBasicRepairNo nvarchar(50) NOT NULL,
    AssetsBasicRepairLetterNo nvarchar(50) NULL,
    DateRegister datetime NOT NULL,
    DateLetter datetime NOT NULL,
    GcbID uniqueidentifier NOT NULL,
    GstID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL,
    Description nvarchar(250) NULL,
    Cost decimal(18,2) NOT NULL
)
GO

-- AssetsCreatedOfOperationDAL: only what its Insert sends; its selects read tblOrderStockItems rows.
CREATE TABLE dbo.AssetsCreatedOfOperation (
    GAssetsCreatedOfOperationID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsCreatedOfOperationNo nvarchar(50) NOT NULL,
    AssetsCreatedOfOperationDate datetime NOT NULL,
    AssetsCreatedOfOperationAmount decimal(18,2) NOT NULL,
    GAssetsOperationTypeID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL
)
GO
