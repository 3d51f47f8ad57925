-- Area H: procedures of AssetsSurPlusDAL, AssetsSurPlusDetailDAL, AssetsUseSurPlusDAL,
-- AssetsUseSurPlusDetailDAL, AssetsRevaluationDAL and AssetsRevaluationDetailDAL. Deleting a header
-- leaves its lines (the detail DALs delete them by header). AssetsUseSurPlusDAL reads
-- View_AssetsUseSurPlus itself.
CREATE PROCEDURE dbo.usp_AssetsSurPlusInsert
    @AssetsSurPlusNo nvarchar(50), @AssetsSurPlusLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsSurPlusID uniqueidentifier
    SET @GAssetsSurPlusID = NEWID()
    INSERT INTO dbo.AssetsSurPlus (GAssetsSurPlusID, AssetsSurPlusNo, AssetsSurPlusLetterNo, DateRegister, DateLetter, GcbID, GstID)
    VALUES (@GAssetsSurPlusID, @AssetsSurPlusNo, @AssetsSurPlusLetterNo, @DateRegister, @DateLetter, @GcbID, @GstID)
    SELECT @GAssetsSurPlusID AS GAssetsSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusSelect
    @GAssetsSurPlusID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSurPlus WHERE GAssetsSurPlusID = @GAssetsSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSurPlus ORDER BY AssetsSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusUpdate
    @GAssetsSurPlusID uniqueidentifier,
    @AssetsSurPlusNo nvarchar(50), @AssetsSurPlusLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsSurPlus SET AssetsSurPlusNo = @AssetsSurPlusNo, AssetsSurPlusLetterNo = @AssetsSurPlusLetterNo,
        DateRegister = @DateRegister, DateLetter = @DateLetter, GcbID = @GcbID, GstID = @GstID
    WHERE GAssetsSurPlusID = @GAssetsSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDelete
    @GAssetsSurPlusID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsSurPlus WHERE GAssetsSurPlusID = @GAssetsSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDetailInsert
    @GAssetsSurPlusID uniqueidentifier, @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsSurPlusDetailID uniqueidentifier
    SET @GAssetsSurPlusDetailID = NEWID()
    INSERT INTO dbo.AssetsSurPlusDetail (GAssetsSurPlusDetailID, GAssetsSurPlusID, GChattelsID)
    VALUES (@GAssetsSurPlusDetailID, @GAssetsSurPlusID, @GChattelsID)
    SELECT @GAssetsSurPlusDetailID AS GAssetsSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDetailSelect
    @GAssetsSurPlusDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSurPlusDetail WHERE GAssetsSurPlusDetailID = @GAssetsSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDetailSelectAllByAssetsSurPlusID
    @GAssetsSurPlusID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSurPlusDetail WHERE GAssetsSurPlusID = @GAssetsSurPlusID ORDER BY AssetsSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDetailSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSurPlusDetail ORDER BY AssetsSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDetailUpdate
    @GAssetsSurPlusDetailID uniqueidentifier, @GAssetsSurPlusID uniqueidentifier, @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsSurPlusDetail SET GAssetsSurPlusID = @GAssetsSurPlusID, GChattelsID = @GChattelsID
    WHERE GAssetsSurPlusDetailID = @GAssetsSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDetailDelete
    @GAssetsSurPlusDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsSurPlusDetail WHERE GAssetsSurPlusDetailID = @GAssetsSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSurPlusDetailDeleteByAssetsSurPlusID
    @GAssetsSurPlusID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsSurPlusDetail WHERE GAssetsSurPlusID = @GAssetsSurPlusID
END
GO
-- The dates come as Shamsi text ("1403/02/11").
CREATE PROCEDURE dbo.usp_AssetsUseSurPlusInsert
    @AssetsUseSurPlusLetterNo nvarchar(50), @AssetsUseSurPlusNo nvarchar(50), @DateRegister nvarchar(10), @DateLetter nvarchar(10),
    @GBranchId uniqueidentifier, @GSubDetailId uniqueidentifier, @GcbID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsUseSurPlusID uniqueidentifier
    SET @GAssetsUseSurPlusID = NEWID()
    INSERT INTO dbo.AssetsUseSurPlus (GAssetsUseSurPlusID, AssetsUseSurPlusNo, AssetsUseSurPlusLetterNo, DateRegister, DateLetter,
        GcbID, GBranchId, GSubDetailId, GSubDetailID5, GSubDetailID6)
    VALUES (@GAssetsUseSurPlusID, @AssetsUseSurPlusNo, @AssetsUseSurPlusLetterNo, @DateRegister, @DateLetter,
        @GcbID, @GBranchId, @GSubDetailId, @GSubDetailID5, @GSubDetailID6)
    SELECT @GAssetsUseSurPlusID AS GAssetsUseSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsUseSurPlusUpdate
    @GAssetsUseSurPlusID uniqueidentifier,
    @AssetsUseSurPlusLetterNo nvarchar(50), @AssetsUseSurPlusNo nvarchar(50), @DateRegister nvarchar(10), @DateLetter nvarchar(10),
    @GBranchId uniqueidentifier, @GSubDetailId uniqueidentifier, @GcbID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsUseSurPlus SET AssetsUseSurPlusNo = @AssetsUseSurPlusNo, AssetsUseSurPlusLetterNo = @AssetsUseSurPlusLetterNo,
        DateRegister = @DateRegister, DateLetter = @DateLetter, GcbID = @GcbID, GBranchId = @GBranchId,
        GSubDetailId = @GSubDetailId, GSubDetailID5 = @GSubDetailID5, GSubDetailID6 = @GSubDetailID6
    WHERE GAssetsUseSurPlusID = @GAssetsUseSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsUseSurPlusDelete
    @GAssetsUseSurPlusID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsUseSurPlus WHERE GAssetsUseSurPlusID = @GAssetsUseSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsUseSurPlusDetailInsert
    @GAssetsUseSurPlusID uniqueidentifier, @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsUseSurPlusDetailID uniqueidentifier
    SET @GAssetsUseSurPlusDetailID = NEWID()
    INSERT INTO dbo.AssetsUseSurPlusDetail (GAssetsUseSurPlusDetailID, GAssetsUseSurPlusID, GChattelsID)
    VALUES (@GAssetsUseSurPlusDetailID, @GAssetsUseSurPlusID, @GChattelsID)
    SELECT @GAssetsUseSurPlusDetailID AS GAssetsUseSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsUseSurPlusDetailSelect
    @GAssetsUseSurPlusDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsUseSurPlusDetail WHERE GAssetsUseSurPlusDetailID = @GAssetsUseSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsUseSurPlusDetailSelectAllByAssetsUseSurPlusID
    @GAssetsUseSurPlusID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsUseSurPlusDetail WHERE GAssetsUseSurPlusID = @GAssetsUseSurPlusID ORDER BY AssetsUseSurPlusDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsUseSurPlusDetailDeleteByAssetsUseSurPlusID
    @GAssetsUseSurPlusID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsUseSurPlusDetail WHERE GAssetsUseSurPlusID = @GAssetsUseSurPlusID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationInsert
    @AssetsRevaluationNo nvarchar(50), @AssetsRevaluationLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsRevaluationID uniqueidentifier
    SET @GAssetsRevaluationID = NEWID()
    INSERT INTO dbo.AssetsRevaluation (GAssetsRevaluationID, AssetsRevaluationNo, AssetsRevaluationLetterNo, DateRegister, DateLetter, GcbID, GstID)
    VALUES (@GAssetsRevaluationID, @AssetsRevaluationNo, @AssetsRevaluationLetterNo, @DateRegister, @DateLetter, @GcbID, @GstID)
    SELECT @GAssetsRevaluationID AS GAssetsRevaluationID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationSelect
    @GAssetsRevaluationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsRevaluation WHERE GAssetsRevaluationID = @GAssetsRevaluationID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsRevaluation ORDER BY AssetsRevaluationID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationUpdate
    @GAssetsRevaluationID uniqueidentifier,
    @AssetsRevaluationNo nvarchar(50), @AssetsRevaluationLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsRevaluation SET AssetsRevaluationNo = @AssetsRevaluationNo, AssetsRevaluationLetterNo = @AssetsRevaluationLetterNo,
        DateRegister = @DateRegister, DateLetter = @DateLetter, GcbID = @GcbID, GstID = @GstID
    WHERE GAssetsRevaluationID = @GAssetsRevaluationID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDelete
    @GAssetsRevaluationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsRevaluation WHERE GAssetsRevaluationID = @GAssetsRevaluationID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDetailInsert
    @GAssetsRevaluationID uniqueidentifier, @GChattelsID uniqueidentifier, @BuyPrice decimal(18,0)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsRevaluationDetailID uniqueidentifier
    SET @GAssetsRevaluationDetailID = NEWID()
    INSERT INTO dbo.AssetsRevaluationDetail (GAssetsRevaluationDetailID, GAssetsRevaluationID, GChattelsID, BuyPrice)
    VALUES (@GAssetsRevaluationDetailID, @GAssetsRevaluationID, @GChattelsID, @BuyPrice)
    SELECT @GAssetsRevaluationDetailID AS GAssetsRevaluationDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDetailSelect
    @GAssetsRevaluationDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsRevaluationDetail WHERE GAssetsRevaluationDetailID = @GAssetsRevaluationDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDetailSelectAllByAssetsRevaluationID
    @GAssetsRevaluationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsRevaluationDetail WHERE GAssetsRevaluationID = @GAssetsRevaluationID ORDER BY AssetsRevaluationDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDetailSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsRevaluationDetail ORDER BY AssetsRevaluationDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDetailUpdate
    @GAssetsRevaluationDetailID uniqueidentifier, @GAssetsRevaluationID uniqueidentifier, @GChattelsID uniqueidentifier,
    @BuyPrice decimal(18,0)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsRevaluationDetail SET GAssetsRevaluationID = @GAssetsRevaluationID, GChattelsID = @GChattelsID, BuyPrice = @BuyPrice
    WHERE GAssetsRevaluationDetailID = @GAssetsRevaluationDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDetailDelete
    @GAssetsRevaluationDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsRevaluationDetail WHERE GAssetsRevaluationDetailID = @GAssetsRevaluationDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsRevaluationDetailDeleteByAssetsRevaluationID
    @GAssetsRevaluationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsRevaluationDetail WHERE GAssetsRevaluationID = @GAssetsRevaluationID
END
GO
