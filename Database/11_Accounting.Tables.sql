-- Area A: accounting setup and lookups (AssetAccKindDAL, AssetIntroTypeDAL,
-- AssetsOperationTypeDAL, AssetCodingSanadDAL, AssetsTypeDAL).
CREATE TABLE dbo.AssetAccKind (
    AssetAccKindCode int NOT NULL PRIMARY KEY,
    AssetAccKindName nvarchar(50) NOT NULL
)
GO
INSERT INTO dbo.AssetAccKind (AssetAccKindCode, AssetAccKindName) VALUES
    (1, N'حساب دارایی'),
    (2, N'حساب استهلاک انباشته'),
    (3, N'حساب هزینه استهلاک')
GO
CREATE TABLE dbo.AssetIntroType (
    AssetIntroTypeCode int NOT NULL PRIMARY KEY,
    AssetIntroTypeName nvarchar(50) NOT NULL
)
GO
INSERT INTO dbo.AssetIntroType (AssetIntroTypeCode, AssetIntroTypeName) VALUES
    (1, N'خرید'),
    (2, N'اهدایی'),
    (3, N'ساخت داخلی'),
    (4, N'انتقال از واحد دیگر')
GO
CREATE TABLE dbo.AssetsOperationType (
    AssetsOperationTypeID int NOT NULL PRIMARY KEY,
    AssetsOperationTypeName nvarchar(50) NOT NULL
)
GO
INSERT INTO dbo.AssetsOperationType (AssetsOperationTypeID, AssetsOperationTypeName) VALUES
    (1, N'ساخت'),
    (2, N'تعمیر اساسی'),
    (3, N'تبدیل')
GO
-- The ledger account (tblCoding) and detail accounts (tblSubDetailGroup) of an account kind and
-- an introduction type, per chattels kind (GKindId).
CREATE TABLE dbo.AssetCodingSanad (
    AssetCodingSanadId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetAccKindCode int NOT NULL,
    AssetIntroTypeCode int NOT NULL,
    GKindId uniqueidentifier NULL,
    GAccId uniqueidentifier NULL,
    Tafzil4Kind int NULL,
    Tafzil5Kind int NULL,
    Tafzil6Kind int NULL,
    TafzilID4 uniqueidentifier NULL,
    TafzilID5 uniqueidentifier NULL,
    TafzilID6 uniqueidentifier NULL
)
GO
CREATE TABLE dbo.AssetsType (
    AssetsTypeID int IDENTITY(1,1) NOT NULL,
    GAssetsTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AssetsTypeName nvarchar(50) NOT NULL,
    GAssetsMoinID uniqueidentifier NOT NULL,
    GDepreciationCostMoinID uniqueidentifier NOT NULL,
    GDepreciationFullMoinID uniqueidentifier NOT NULL
)
GO
