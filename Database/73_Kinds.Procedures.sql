-- Area C: procedures of ChattelsKindDAL (delete only; the rest is inline SQL), AssetsDivisionDAL,
-- AssetsDivisionToKalaDAL and KalaDAL.
CREATE PROCEDURE dbo.usp_ChattelsKindDelete
    @GChattelsKindID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChattelsKind WHERE GChattelsKindID = @GChattelsKindID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionInsert
    @AssetsDivisionName nvarchar(50), @GSubDetailId uniqueidentifier, @GChattelsKindID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsDivisionID uniqueidentifier
    SET @GAssetsDivisionID = NEWID()
    INSERT INTO dbo.AssetsDivision (GAssetsDivisionID, GChattelsKindID, GSubDetailId, AssetsDivisionName)
    VALUES (@GAssetsDivisionID, @GChattelsKindID, @GSubDetailId, @AssetsDivisionName)
    SELECT @GAssetsDivisionID AS GAssetsDivisionID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionSelect
    @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsDivision WHERE GAssetsDivisionID = @GAssetsDivisionID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsDivision ORDER BY AssetsDivisionID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionSelectByKindId
    @GChattelsKindID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsDivision WHERE GChattelsKindID = @GChattelsKindID ORDER BY AssetsDivisionID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionUpdate
    @GAssetsDivisionID uniqueidentifier, @AssetsDivisionName nvarchar(50), @GSubDetailId uniqueidentifier,
    @GChattelsKindID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsDivision SET AssetsDivisionName = @AssetsDivisionName, GSubDetailId = @GSubDetailId,
        GChattelsKindID = @GChattelsKindID
    WHERE GAssetsDivisionID = @GAssetsDivisionID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionDelete
    @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsDivision WHERE GAssetsDivisionID = @GAssetsDivisionID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaInsert
    @GKalaID uniqueidentifier, @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsDivisionToKalaID uniqueidentifier
    SET @GAssetsDivisionToKalaID = NEWID()
    INSERT INTO dbo.AssetsDivisionToKala (GAssetsDivisionToKalaID, GKalaID, GAssetsDivisionID)
    VALUES (@GAssetsDivisionToKalaID, @GKalaID, @GAssetsDivisionID)
    SELECT @GAssetsDivisionToKalaID AS GAssetsDivisionToKalaID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaSelect
    @GAssetsDivisionToKalaID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsDivisionToKala WHERE GAssetsDivisionToKalaID = @GAssetsDivisionToKalaID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsDivisionToKala ORDER BY AssetsDivisionToKalaID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaSelectAllByAssetsDivisionID
    @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsDivisionToKala WHERE GAssetsDivisionID = @GAssetsDivisionID
    ORDER BY AssetsDivisionToKalaID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaSelectByAssetsDivisionID
    @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsDivisionToKala WHERE GAssetsDivisionID = @GAssetsDivisionID
    ORDER BY AssetsDivisionToKalaID
END
GO
-- The first link of the division (its key), or no row when the division has no goods.
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaSelectByAssetsDivisionIDTop
    @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 GAssetsDivisionToKalaID, GKalaID FROM dbo.AssetsDivisionToKala
    WHERE GAssetsDivisionID = @GAssetsDivisionID ORDER BY AssetsDivisionToKalaID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaUpdate
    @GAssetsDivisionToKalaID uniqueidentifier, @GKalaID uniqueidentifier, @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsDivisionToKala SET GKalaID = @GKalaID, GAssetsDivisionID = @GAssetsDivisionID
    WHERE GAssetsDivisionToKalaID = @GAssetsDivisionToKalaID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaDelete
    @GAssetsDivisionToKalaID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsDivisionToKala WHERE GAssetsDivisionToKalaID = @GAssetsDivisionToKalaID
END
GO
CREATE PROCEDURE dbo.usp_AssetsDivisionToKalaDeleteByAssetsDivisionID
    @GAssetsDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsDivisionToKala WHERE GAssetsDivisionID = @GAssetsDivisionID
END
GO
-- Goods. A null value on the client (no image, no description ...) arrives as a missing
-- parameter, so the optional columns default to NULL.
CREATE PROCEDURE dbo.usp_tblKalaInsert (
    @KalaNo nvarchar(50), @KalaName nvarchar(50), @GGroupID uniqueidentifier = NULL, @vahed1 nvarchar(50) = NULL,
    @MojodiCtrl nvarchar(50) = NULL, @FaniNo nvarchar(50) = NULL, @PeygiriNo nvarchar(50) = NULL,
    @Length nvarchar(50) = NULL, @High nvarchar(50) = NULL, @Width nvarchar(50) = NULL, @Weight nvarchar(50) = NULL,
    @KalaStatus nvarchar(50) = NULL, @kImage varbinary(max) = NULL, @HEIGHT int = NULL, @SCALE int = NULL,
    @barCode int = NULL, @KalaDesc nvarchar(250) = NULL)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GKalaID uniqueidentifier
    SET @GKalaID = NEWID()
    INSERT INTO dbo.tblKala (GKalaID, KalaNo, KalaName, GGroupID, vahed1, MojodiCtrl, FaniNo, PeygiriNo, Length,
        High, Width, Weight, KalaStatus, kImage, HEIGHT, SCALE, barCode, KalaDesc)
    VALUES (@GKalaID, @KalaNo, @KalaName, @GGroupID, @vahed1, @MojodiCtrl, @FaniNo, @PeygiriNo, @Length,
        @High, @Width, @Weight, @KalaStatus, @kImage, @HEIGHT, @SCALE, @barCode, @KalaDesc)
    SELECT @GKalaID AS GKalaID
END
GO
CREATE PROCEDURE dbo.usp_tblKalaSelect
    @GKalaID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.tblKala WHERE GKalaID = @GKalaID
END
GO
CREATE PROCEDURE dbo.usp_tblKalaSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.tblKala ORDER BY KalaNo
END
GO
CREATE PROCEDURE dbo.usp_tblKalaSelectByKalaNo
    @KalaNo nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.tblKala WHERE KalaNo = @KalaNo ORDER BY KalaID
END
GO
CREATE PROCEDURE dbo.usp_tblKalaUpdate (
    @GKalaID uniqueidentifier,
    @KalaNo nvarchar(50), @KalaName nvarchar(50), @GGroupID uniqueidentifier = NULL, @vahed1 nvarchar(50) = NULL,
    @MojodiCtrl nvarchar(50) = NULL, @FaniNo nvarchar(50) = NULL, @PeygiriNo nvarchar(50) = NULL,
    @Length nvarchar(50) = NULL, @High nvarchar(50) = NULL, @Width nvarchar(50) = NULL, @Weight nvarchar(50) = NULL,
    @KalaStatus nvarchar(50) = NULL, @kImage varbinary(max) = NULL, @HEIGHT int = NULL, @SCALE int = NULL,
    @barCode int = NULL, @KalaDesc nvarchar(250) = NULL)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.tblKala SET KalaNo = @KalaNo, KalaName = @KalaName, GGroupID = @GGroupID, vahed1 = @vahed1,
        MojodiCtrl = @MojodiCtrl, FaniNo = @FaniNo, PeygiriNo = @PeygiriNo, Length = @Length, High = @High,
        Width = @Width, Weight = @Weight, KalaStatus = @KalaStatus, kImage = @kImage, HEIGHT = @HEIGHT,
        SCALE = @SCALE, barCode = @barCode, KalaDesc = @KalaDesc
    WHERE GKalaID = @GKalaID
END
GO
CREATE PROCEDURE dbo.usp_tblKalaDelete
    @GKalaID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.tblKala WHERE GKalaID = @GKalaID
END
GO
