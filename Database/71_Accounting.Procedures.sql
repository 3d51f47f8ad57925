-- Area A: procedures of AssetsOperationTypeDAL, AssetCodingSanadDAL and AssetsTypeDAL.
CREATE PROCEDURE dbo.usp_AssetsOperationTypeSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT AssetsOperationTypeID, AssetsOperationTypeName FROM dbo.AssetsOperationType ORDER BY AssetsOperationTypeID
END
GO
CREATE PROCEDURE dbo.usp_AssetCodingSanadInsert
    @AssetAccKindCode int, @AssetIntroTypeCode int, @GKindId uniqueidentifier, @GAccId uniqueidentifier,
    @Tafzil4Kind int, @Tafzil5Kind int, @Tafzil6Kind int,
    @TafzilID4 uniqueidentifier, @TafzilID5 uniqueidentifier, @TafzilID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @AssetCodingSanadId uniqueidentifier
    SET @AssetCodingSanadId = NEWID()
    INSERT INTO dbo.AssetCodingSanad (AssetCodingSanadId, AssetAccKindCode, AssetIntroTypeCode, GKindId, GAccId,
        Tafzil4Kind, Tafzil5Kind, Tafzil6Kind, TafzilID4, TafzilID5, TafzilID6)
    VALUES (@AssetCodingSanadId, @AssetAccKindCode, @AssetIntroTypeCode, @GKindId, @GAccId,
        @Tafzil4Kind, @Tafzil5Kind, @Tafzil6Kind, @TafzilID4, @TafzilID5, @TafzilID6)
    SELECT @AssetCodingSanadId AS AssetCodingSanadId
END
GO
CREATE PROCEDURE dbo.usp_AssetCodingSanadSelect
    @AssetCodingSanadId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetCodingSanad WHERE AssetCodingSanadId = @AssetCodingSanadId
END
GO
CREATE PROCEDURE dbo.usp_AssetCodingSanadSelectByData
    @AssetAccKindCode int, @AssetIntroTypeCode int
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetCodingSanad
    WHERE AssetAccKindCode = @AssetAccKindCode AND AssetIntroTypeCode = @AssetIntroTypeCode
END
GO
CREATE PROCEDURE dbo.usp_AssetCodingSanadSelectForEntry
    @AssetAccKindCode int, @AssetIntroTypeCode int
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetCodingSanad
    WHERE AssetAccKindCode = @AssetAccKindCode AND AssetIntroTypeCode = @AssetIntroTypeCode
    ORDER BY KindName
END
GO
CREATE PROCEDURE dbo.usp_AssetCodingSanadSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetCodingSanad ORDER BY AssetAccKindCode, AssetIntroTypeCode
END
GO
CREATE PROCEDURE dbo.usp_AssetCodingSanadUpdate
    @AssetCodingSanadId uniqueidentifier,
    @AssetAccKindCode int, @AssetIntroTypeCode int, @GKindId uniqueidentifier, @GAccId uniqueidentifier,
    @Tafzil4Kind int, @Tafzil5Kind int, @Tafzil6Kind int,
    @TafzilID4 uniqueidentifier, @TafzilID5 uniqueidentifier, @TafzilID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetCodingSanad SET AssetAccKindCode = @AssetAccKindCode, AssetIntroTypeCode = @AssetIntroTypeCode,
        GKindId = @GKindId, GAccId = @GAccId, Tafzil4Kind = @Tafzil4Kind, Tafzil5Kind = @Tafzil5Kind,
        Tafzil6Kind = @Tafzil6Kind, TafzilID4 = @TafzilID4, TafzilID5 = @TafzilID5, TafzilID6 = @TafzilID6
    WHERE AssetCodingSanadId = @AssetCodingSanadId
END
GO
CREATE PROCEDURE dbo.usp_AssetCodingSanadDelete
    @AssetCodingSanadId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetCodingSanad WHERE AssetCodingSanadId = @AssetCodingSanadId
END
GO
CREATE PROCEDURE dbo.usp_AssetsTypeInsert
    @AssetsTypeName nvarchar(50), @GAssetsMoinID uniqueidentifier,
    @GDepreciationCostMoinID uniqueidentifier, @GDepreciationFullMoinID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsTypeID uniqueidentifier
    SET @GAssetsTypeID = NEWID()
    INSERT INTO dbo.AssetsType (GAssetsTypeID, AssetsTypeName, GAssetsMoinID, GDepreciationCostMoinID, GDepreciationFullMoinID)
    VALUES (@GAssetsTypeID, @AssetsTypeName, @GAssetsMoinID, @GDepreciationCostMoinID, @GDepreciationFullMoinID)
    SELECT @GAssetsTypeID AS GAssetsTypeID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTypeSelect
    @GAssetsTypeID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsType WHERE GAssetsTypeID = @GAssetsTypeID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTypeSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsType ORDER BY AssetsTypeID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTypeUpdate
    @GAssetsTypeID uniqueidentifier, @AssetsTypeName nvarchar(50), @GAssetsMoinID uniqueidentifier,
    @GDepreciationCostMoinID uniqueidentifier, @GDepreciationFullMoinID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsType SET AssetsTypeName = @AssetsTypeName, GAssetsMoinID = @GAssetsMoinID,
        GDepreciationCostMoinID = @GDepreciationCostMoinID, GDepreciationFullMoinID = @GDepreciationFullMoinID
    WHERE GAssetsTypeID = @GAssetsTypeID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTypeDelete
    @GAssetsTypeID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsType WHERE GAssetsTypeID = @GAssetsTypeID
END
GO
