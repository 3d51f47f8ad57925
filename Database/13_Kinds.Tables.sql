-- Area C: kinds, divisions, goods (ChattelsKindDAL, AssetsDivisionDAL, AssetsDivisionToKalaDAL, KalaDAL).
-- ChattelsKindDAL writes the table inline and reads it through View_ChattelsKind.
CREATE TABLE dbo.ChattelsKind (
    ChattelsKindID int IDENTITY(1,1) NOT NULL,
    GChattelsKindID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ChattelsKindCode nvarchar(50) NOT NULL,
    ChattelsKindName nvarchar(50) NOT NULL,
    GSubDetailId uniqueidentifier NULL,
    CostGAccID uniqueidentifier NULL,
    CostTafzilID4 uniqueidentifier NULL,
    CostTafzilID5 uniqueidentifier NULL,
    CostTafzilID6 uniqueidentifier NULL,
    CostTafzil4Kind int NULL,
    CostTafzil5Kind int NULL,
    CostTafzil6Kind int NULL,
    EAGAccID uniqueidentifier NULL,
    EATafzilID4 uniqueidentifier NULL,
    EATafzilID5 uniqueidentifier NULL,
    EATafzilID6 uniqueidentifier NULL,
    EATafzil4Kind int NULL,
    EATafzil5Kind int NULL,
    EATafzil6Kind int NULL,
    -- Joined to tblCoding by SelectAllForSanad (through View_ChattelsKind); the DAL never writes them.
    AssetGAccID uniqueidentifier NULL,
    PayableGAccID uniqueidentifier NULL
)
GO
CREATE TABLE dbo.AssetsDivision (
    AssetsDivisionID int IDENTITY(1,1) NOT NULL,
    GAssetsDivisionID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GChattelsKindID uniqueidentifier NULL,
    GSubDetailId uniqueidentifier NULL,
    AssetsDivisionName nvarchar(50) NOT NULL
)
GO
CREATE TABLE dbo.AssetsDivisionToKala (
    AssetsDivisionToKalaID int IDENTITY(1,1) NOT NULL,
    GAssetsDivisionToKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    GAssetsDivisionID uniqueidentifier NOT NULL
)
GO
-- Goods. KalaDAL writes it through usp_tblKala*; 17 other files join GKalaID, KalaNo, KalaName,
-- SerialForce, vahed1. High (text) and HEIGHT (int) are two different columns.
CREATE TABLE dbo.tblKala (
    KalaID int IDENTITY(1,1) NOT NULL,
    GKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    KalaNo nvarchar(50) NOT NULL,
    KalaName nvarchar(50) NOT NULL,
    GGroupID uniqueidentifier NULL,
    vahed1 nvarchar(50) NULL,
    MojodiCtrl nvarchar(50) NULL,
    FaniNo nvarchar(50) NULL,
    PeygiriNo nvarchar(50) NULL,
    Length nvarchar(50) NULL,
    High nvarchar(50) NULL,
    Width nvarchar(50) NULL,
    Weight nvarchar(50) NULL,
    KalaStatus nvarchar(50) NULL,
    kImage varbinary(max) NULL,
    HEIGHT int NULL,
    SCALE int NULL,
    barCode int NULL,
    KalaDesc nvarchar(250) NULL,
    -- KalaDesc2-4 are shown only through View_KalaServiceWithGroup (ReceiptAssetsItemDAL).
    KalaDesc2 nvarchar(250) NULL,
    KalaDesc3 nvarchar(250) NULL,
    KalaDesc4 nvarchar(250) NULL,
    SerialForce bit NULL
)
GO
