-- Monthly depreciation runs (DemolitionDAL; also ChattelsInfoDAL). One row per year/month;
-- DemolYear/DemolMonth are numbers: the code sends them as text and as int and CASTs them AS int.
-- (SelectReportByData's LTRIM(RTRIM(DemolMonth)) IN (...) converts both ways as SQL Server does.)
CREATE TABLE dbo.AssetsDemolition (
    GDemolitionID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    DemolYear int NOT NULL,
    DemolMonth int NOT NULL,
    GCompanyID uniqueidentifier NOT NULL
)
GO
-- DemolitionDAL (the key is made by the DAL); also ChattelsInfoDAL and ChangeFactDAL.
CREATE TABLE dbo.AssetsDemolitionDetail (
    GDemolitionDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GDemolitionID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL,
    DemolPrice decimal(18,0) NOT NULL,
    DemolDate datetime NOT NULL,
    GcbID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
-- The voucher of a depreciation period (DemolitionDAL); one row per voucher.
CREATE TABLE dbo.YearMonthSanad (
    GSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    FinancialYear int NOT NULL,
    [Month] tinyint NOT NULL,
    YearMonthSanadTypeCode tinyint NOT NULL
)
GO
-- Write-offs (AssetsEsghatDAL); numbered by MaintenanceScrapOperationDAL, read by
-- MaintenanceRepairCaseDAL.
CREATE TABLE dbo.AssetsEsghat (
    AssetsEsghatID int IDENTITY(1,1) NOT NULL,
    GAssetsEsghatID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsEsghatNo nvarchar(50) NOT NULL,
    AssetsEsghatLetterNo nvarchar(50) NOT NULL,
    DateRegister datetime NOT NULL,
    DateLetter datetime NOT NULL,
    GcbID uniqueidentifier NOT NULL,
    GstID uniqueidentifier NULL,
    GSanadId uniqueidentifier NULL
)
GO
-- AssetsEsghatDetailDAL; also ChattelsInfoDAL.ReturnFromEsghat and DemolitionDAL.
CREATE TABLE dbo.AssetsEsghatDetail (
    AssetsEsghatDetailID int IDENTITY(1,1) NOT NULL,
    GAssetsEsghatDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAssetsEsghatID uniqueidentifier NULL,
    GChattelsID uniqueidentifier NULL
)
GO
