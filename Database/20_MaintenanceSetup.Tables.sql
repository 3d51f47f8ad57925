-- One row per company (MaintenanceSettingDAL); joined on GCompanyID by the workflow DALs.
CREATE TABLE ast.MaintenanceSetting
(
    MaintenanceSettingID int IDENTITY(1,1) NOT NULL,
    GMaintenanceSettingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GRemovedPartInvID uniqueidentifier NULL,
    GWorkshopInvID uniqueidentifier NULL,
    GRepairedPartInvID uniqueidentifier NULL,
    GScrapInvID uniqueidentifier NULL,
    -- dbo.StockReciveKind / dbo.StockOrderKind codes; NULL means not set
    RemovedPartReciveKindCode int NULL,
    InstallOrderKindCode int NULL,
    RepairConsumeOrderKindCode int NULL,
    ScrapOrderKindCode int NULL,
    RepairOrderPrefix nvarchar(10) NOT NULL,
    RequireFinalInspection bit NOT NULL,
    AllowDirectWorkshopSend bit NOT NULL,
    AllowInstallWithoutInspection bit NOT NULL,
    AllowScrapWithoutInspection bit NOT NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- Status titles per company (MaintenanceStatusDAL); readers join StatusTypeCode 1 to item CurrentStatusCode and attempt StatusCode.
CREATE TABLE ast.MaintenanceStatus
(
    MaintenanceStatusID int IDENTITY(1,1) NOT NULL,
    GMaintenanceStatusID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    StatusTypeCode tinyint NOT NULL,
    StatusCode int NOT NULL,
    StatusTitle nvarchar(150) NOT NULL,
    DisplayOrder int NOT NULL,
    IsFinal bit NOT NULL,
    IsActive bit NOT NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceStatusTransitionDAL
CREATE TABLE ast.MaintenanceStatusTransition
(
    MaintenanceStatusTransitionID int IDENTITY(1,1) NOT NULL,
    GMaintenanceStatusTransitionID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    StatusTypeCode tinyint NOT NULL,
    FromStatusCode int NOT NULL,
    ToStatusCode int NOT NULL,
    OperationCode int NOT NULL,
    IsActive bit NOT NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceFailureTypeDAL
CREATE TABLE ast.MaintenanceFailureType
(
    MaintenanceFailureTypeID int IDENTITY(1,1) NOT NULL,
    GMaintenanceFailureTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    FailureTypeCode nvarchar(20) NOT NULL,
    FailureTypeTitle nvarchar(150) NOT NULL,
    Description nvarchar(500) NULL,
    DisplayOrder int NOT NULL,
    IsActive bit NOT NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceRepairTypeDAL
CREATE TABLE ast.MaintenanceRepairType
(
    MaintenanceRepairTypeID int IDENTITY(1,1) NOT NULL,
    GMaintenanceRepairTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    RepairTypeCode nvarchar(20) NOT NULL,
    RepairTypeTitle nvarchar(150) NOT NULL,
    RepairCategoryCode tinyint NOT NULL,
    Description nvarchar(500) NULL,
    DisplayOrder int NOT NULL,
    IsActive bit NOT NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceWorkshopDAL; GSubDetailID -> dbo.tblSubDetailGroup
CREATE TABLE ast.MaintenanceWorkshop
(
    MaintenanceWorkshopID int IDENTITY(1,1) NOT NULL,
    GMaintenanceWorkshopID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    WorkshopCode nvarchar(20) NOT NULL,
    WorkshopName nvarchar(200) NOT NULL,
    WorkshopTypeCode tinyint NOT NULL,
    GSubDetailID uniqueidentifier NULL,
    ContactPerson nvarchar(150) NULL,
    Phone nvarchar(50) NULL,
    DefaultRepairDays int NULL,
    DefaultWarrantyDays int NULL,
    Description nvarchar(500) NULL,
    IsActive bit NOT NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceKalaSettingDAL (inner-joined to dbo.tblKala)
CREATE TABLE ast.MaintenanceKalaSetting
(
    MaintenanceKalaSettingID int IDENTITY(1,1) NOT NULL,
    GMaintenanceKalaSettingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    MaxRepairCount int NULL,
    MaxRepairCost decimal(18,0) NULL,
    DefaultWarrantyDays int NULL,
    NeedFinalInspection bit NOT NULL,
    IsActive bit NOT NULL,
    Description nvarchar(500) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceAssetMachineLinkDAL; GMachineID -> dbo.Machine.GMachineId
CREATE TABLE ast.MaintenanceAssetMachineLink
(
    MaintenanceAssetMachineLinkID int IDENTITY(1,1) NOT NULL,
    GMaintenanceAssetMachineLinkID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL,
    GMachineID uniqueidentifier NOT NULL,
    IsActive bit NOT NULL,
    Description nvarchar(500) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO
