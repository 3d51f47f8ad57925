-- MaintenanceRepairOrderDAL; numbered per company and FinancialYear (RepairOrderPrefix + 6 digits)
CREATE TABLE ast.MaintenanceRepairOrder
(
    MaintenanceRepairOrderID int IDENTITY(1,1) NOT NULL,
    GMaintenanceRepairOrderID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    RepairOrderNo nvarchar(20) NOT NULL,
    RepairOrderDate nvarchar(10) NOT NULL,
    FinancialYear int NOT NULL,
    StatusCode int NOT NULL,
    PriorityCode tinyint NULL,
    RequestDescription nvarchar(2000) NULL,
    GRequestedBy uniqueidentifier NULL,
    RequestDate nvarchar(10) NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceRepairOrderItemDAL; CurrentStatusCode is updated by the workflow DALs.
-- MaintenanceSubjectTypeCode 1 = part (GKalaID, serial, GSourceChattelsID), 2 = asset (GChattelsID).
CREATE TABLE ast.MaintenanceRepairOrderItem
(
    MaintenanceRepairOrderItemID int IDENTITY(1,1) NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMaintenanceRepairOrderID uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NOT NULL,
    MaintenanceSubjectTypeCode tinyint NOT NULL,
    GKalaID uniqueidentifier NULL,
    GKalaSerialID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL,
    GSourceChattelsID uniqueidentifier NULL,
    GChattelsID uniqueidentifier NULL,
    Quantity decimal(18,4) NULL,
    GMaintenanceFailureTypeID uniqueidentifier NULL,
    GMaintenanceRepairTypeID uniqueidentifier NULL,
    FailureDescription nvarchar(2000) NULL,
    FailureDate nvarchar(10) NULL,
    FailureAssetCounter decimal(18,2) NULL,
    CurrentStatusCode int NOT NULL,
    DecisionCode int NULL,
    EstimatedCost decimal(18,0) NULL,
    ActualCost decimal(18,0) NULL,
    WarrantyUntil nvarchar(10) NULL,
    FinalDescription nvarchar(2000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceRepairAttemptDAL; one row per workshop round trip of an item (AttemptNo 1, 2, ...)
CREATE TABLE ast.MaintenanceRepairAttempt
(
    MaintenanceRepairAttemptID int IDENTITY(1,1) NOT NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NOT NULL,
    GMaintenanceWorkshopID uniqueidentifier NULL,
    AttemptNo int NOT NULL,
    StatusCode int NOT NULL,
    RepairLocationTypeCode tinyint NOT NULL,
    SendDate nvarchar(10) NULL,
    ExpectedReturnDate nvarchar(10) NULL,
    ReturnDate nvarchar(10) NULL,
    RepairRequest nvarchar(2000) NULL,
    RepairDescription nvarchar(4000) NULL,
    WorkshopResult nvarchar(2000) NULL,
    WarrantyDays int NULL,
    WarrantyUntil nvarchar(10) NULL,
    EstimatedCost decimal(18,0) NULL,
    ActualCost decimal(18,0) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceStatusHistoryDAL (id read with GetInt64)
CREATE TABLE ast.MaintenanceStatusHistory
(
    MaintenanceStatusHistoryID bigint IDENTITY(1,1) NOT NULL,
    GMaintenanceStatusHistoryID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NULL,
    StatusTypeCode tinyint NOT NULL,
    OldStatusCode int NULL,
    NewStatusCode int NOT NULL,
    OperationCode int NULL,
    OperationDateTime datetime NOT NULL,
    GUserID uniqueidentifier NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- MaintenanceAttachmentDAL (id read with GetInt64)
CREATE TABLE ast.MaintenanceAttachment
(
    MaintenanceAttachmentID bigint IDENTITY(1,1) NOT NULL,
    GMaintenanceAttachmentID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderID uniqueidentifier NOT NULL,
    GMaintenanceRepairOrderItemID uniqueidentifier NULL,
    GMaintenanceRepairAttemptID uniqueidentifier NULL,
    AttachmentTypeCode int NOT NULL,
    FileName nvarchar(255) NOT NULL,
    FilePath nvarchar(1000) NOT NULL,
    Description nvarchar(1000) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO
