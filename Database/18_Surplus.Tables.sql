-- AssetsSurPlusDAL (procedures).
CREATE TABLE dbo.AssetsSurPlus (
    AssetsSurPlusID int IDENTITY(1,1) NOT NULL,
    GAssetsSurPlusID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsSurPlusNo nvarchar(50) NOT NULL,
    AssetsSurPlusLetterNo nvarchar(50) NOT NULL,
    DateRegister datetime NOT NULL,
    DateLetter datetime NOT NULL,
    GcbID uniqueidentifier NOT NULL,
    GstID uniqueidentifier NULL
)
GO
-- AssetsSurPlusDetailDAL (procedures).
CREATE TABLE dbo.AssetsSurPlusDetail (
    AssetsSurPlusDetailID int IDENTITY(1,1) NOT NULL,
    GAssetsSurPlusDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAssetsSurPlusID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL
)
GO
-- AssetsUseSurPlusDAL; read through View_AssetsUseSurPlus. AssetsUseSurPlusNo is integer text
-- (SelectNewCode casts it AS int); the dates are Shamsi text ("1399/07/15").
CREATE TABLE dbo.AssetsUseSurPlus (
    AssetsUseSurPlusID int IDENTITY(1,1) NOT NULL,
    GAssetsUseSurPlusID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsUseSurPlusNo nvarchar(50) NOT NULL,
    AssetsUseSurPlusLetterNo nvarchar(50) NOT NULL,
    DateRegister nvarchar(10) NOT NULL,
    DateLetter nvarchar(10) NOT NULL,
    GcbID uniqueidentifier NULL,
    GBranchId uniqueidentifier NULL,
    GSubDetailId uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
-- AssetsUseSurPlusDetailDAL; the Description it reads back is ChattelsInfo.Description.
CREATE TABLE dbo.AssetsUseSurPlusDetail (
    AssetsUseSurPlusDetailID int IDENTITY(1,1) NOT NULL,
    GAssetsUseSurPlusDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAssetsUseSurPlusID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL
)
GO
-- AssetsRevaluationDAL (procedures).
CREATE TABLE dbo.AssetsRevaluation (
    AssetsRevaluationID int IDENTITY(1,1) NOT NULL,
    GAssetsRevaluationID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsRevaluationNo nvarchar(50) NOT NULL,
    AssetsRevaluationLetterNo nvarchar(50) NOT NULL,
    DateRegister datetime NOT NULL,
    DateLetter datetime NOT NULL,
    GcbID uniqueidentifier NOT NULL,
    GstID uniqueidentifier NULL
)
GO
-- AssetsRevaluationDetailDAL; BuyPrice is the new price (ChattelsInfo.BuyPrice, read back as
-- BuyPriceBase, is numeric(18,0)).
CREATE TABLE dbo.AssetsRevaluationDetail (
    AssetsRevaluationDetailID int IDENTITY(1,1) NOT NULL,
    GAssetsRevaluationDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAssetsRevaluationID uniqueidentifier NOT NULL,
    GChattelsID uniqueidentifier NOT NULL,
    BuyPrice decimal(18,0) NOT NULL
)
GO
