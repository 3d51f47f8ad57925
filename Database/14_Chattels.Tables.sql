-- Area D: the chattels register (ChattelsInfoDAL and 17 other files). Types follow the
-- ChattelsInfoForExcel CREATE TABLE in ChattelsInfoForExcelDAL.cs, which mirrors these columns
-- (there every column is NULL). BuyDate is Gregorian; ChattelsBuyDate/ChattelsSaleDate are Shamsi text.
CREATE TABLE dbo.ChattelsInfo (
    ChattelsID int IDENTITY(1,1) NOT NULL,
    GChattelsID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ChattelsNo nvarchar(10) NULL,
    ChattelsName nvarchar(50) NULL,
    PlaqueNo nvarchar(20) NULL,
    BarCode char(20) NULL,
    GChattelsKindID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    -- Joined to AssetsDivision.GAssetsDivisionID (ChattelsInfoForExcelDAL).
    GDivisionID uniqueidentifier NULL,
    GCreatTypeID uniqueidentifier NULL,
    TransferableCode tinyint NULL,
    DemolTypeCode tinyint NULL,
    DemolTypeYear tinyint NULL,
    BuyDate datetime NULL,
    ChattelsBuyDate nvarchar(10) NULL,
    ChattelsSaleDate nvarchar(10) NULL,
    BuyPrice decimal(18,0) NULL,
    FixDemolYear char(4) NULL,
    FixDemolPrice decimal(18,0) NULL,
    MaxPrice decimal(18,0) NULL,
    PayPrice decimal(18,0) NULL,
    Bime tinyint NULL,
    Description nvarchar(250) NULL,
    GarantyDate char(10) NULL,
    AssetsStatusCode tinyint NULL,
    GcbID uniqueidentifier NULL,
    GstID uniqueidentifier NULL,
    GBranchID uniqueidentifier NULL,
    GProjectId uniqueidentifier NULL,
    GMahalEsteghrarID uniqueidentifier NULL,
    GReceiptAssetsID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
