-- Area D: procedures of ChattelsInfoDAL. Reads return the columns of View_ChattelsInfo.
CREATE PROCEDURE dbo.usp_ChattelsInfoSelect
    @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChattelsInfo WHERE GChattelsID = @GChattelsID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsInfoSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChattelsInfo ORDER BY ChattelsID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsInfoSelectAllBycbID
    @GcbID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChattelsInfo WHERE GcbID = @GcbID ORDER BY ChattelsID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsInfoSelectByKind
    @GChattelsKindID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChattelsInfo WHERE GChattelsKindID = @GChattelsKindID ORDER BY ChattelsID
END
GO
-- The string parameters default to NULL: SqlClient leaves out a parameter whose value is null.
CREATE PROCEDURE dbo.usp_ChattelsInfoInsert
    @ChattelsName nvarchar(50) = NULL, @PlaqueNo nvarchar(20) = NULL,
    @GChattelsKindID uniqueidentifier, @DemolTypeCode tinyint, @DemolTypeYear tinyint,
    @BuyDate datetime, @BuyPrice decimal(18,0), @FixDemolYear char(4) = NULL,
    @FixDemolPrice decimal(18,0), @MaxPrice decimal(18,0), @Bime tinyint,
    @Description nvarchar(250) = NULL, @GCreatTypeID uniqueidentifier, @GKalaID uniqueidentifier,
    @TransferableCode tinyint, @GarantyDate char(10) = NULL, @BarCode char(20) = NULL,
    @GDivisionID uniqueidentifier, @PayPrice decimal(18,0), @GcbID uniqueidentifier,
    @GstID uniqueidentifier, @ChattelsNo nvarchar(10) = NULL, @AssetsStatusCode tinyint,
    @ChattelsSaleDate nvarchar(10) = NULL, @ChattelsBuyDate nvarchar(10) = NULL,
    @GBranchID uniqueidentifier, @GProjectId uniqueidentifier = NULL,
    @GMahalEsteghrarID uniqueidentifier, @GReceiptAssetsID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GChattelsID uniqueidentifier
    SET @GChattelsID = NEWID()
    INSERT INTO dbo.ChattelsInfo (GChattelsID,
        ChattelsName, PlaqueNo, GChattelsKindID, DemolTypeCode, DemolTypeYear, BuyDate, BuyPrice,
        FixDemolYear, FixDemolPrice, MaxPrice, Bime, Description, GCreatTypeID, GKalaID,
        TransferableCode, GarantyDate, BarCode, GDivisionID, PayPrice, GcbID, GstID, ChattelsNo,
        AssetsStatusCode, ChattelsSaleDate, ChattelsBuyDate, GBranchID, GProjectId, GMahalEsteghrarID,
        GReceiptAssetsID, GSubDetailID5, GSubDetailID6)
    VALUES (@GChattelsID,
        @ChattelsName, @PlaqueNo, @GChattelsKindID, @DemolTypeCode, @DemolTypeYear, @BuyDate,
        @BuyPrice, @FixDemolYear, @FixDemolPrice, @MaxPrice, @Bime, @Description, @GCreatTypeID,
        @GKalaID, @TransferableCode, @GarantyDate, @BarCode, @GDivisionID, @PayPrice, @GcbID, @GstID,
        @ChattelsNo, @AssetsStatusCode, @ChattelsSaleDate, @ChattelsBuyDate, @GBranchID, @GProjectId,
        @GMahalEsteghrarID, @GReceiptAssetsID, @GSubDetailID5, @GSubDetailID6)
    SELECT @GChattelsID AS GChattelsID
END
GO
-- Everything but AssetsStatusCode (ChangeStatusCode sets it).
CREATE PROCEDURE dbo.usp_ChattelsInfoUpdate
    @GChattelsID uniqueidentifier, @ChattelsName nvarchar(50) = NULL, @PlaqueNo nvarchar(20) = NULL,
    @GChattelsKindID uniqueidentifier, @DemolTypeCode tinyint, @DemolTypeYear tinyint,
    @BuyDate datetime, @BuyPrice decimal(18,0), @FixDemolYear char(4) = NULL,
    @FixDemolPrice decimal(18,0), @MaxPrice decimal(18,0), @Bime tinyint,
    @Description nvarchar(250) = NULL, @GCreatTypeID uniqueidentifier, @GKalaID uniqueidentifier,
    @TransferableCode tinyint, @GarantyDate char(10) = NULL, @BarCode char(20) = NULL,
    @GDivisionID uniqueidentifier, @PayPrice decimal(18,0), @GcbID uniqueidentifier,
    @GstID uniqueidentifier, @ChattelsNo nvarchar(10) = NULL, @ChattelsSaleDate nvarchar(10) = NULL,
    @ChattelsBuyDate nvarchar(10) = NULL, @GBranchID uniqueidentifier,
    @GProjectId uniqueidentifier = NULL, @GMahalEsteghrarID uniqueidentifier,
    @GReceiptAssetsID uniqueidentifier, @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChattelsInfo SET
        ChattelsName = @ChattelsName, PlaqueNo = @PlaqueNo, GChattelsKindID = @GChattelsKindID,
        DemolTypeCode = @DemolTypeCode, DemolTypeYear = @DemolTypeYear, BuyDate = @BuyDate,
        BuyPrice = @BuyPrice, FixDemolYear = @FixDemolYear, FixDemolPrice = @FixDemolPrice,
        MaxPrice = @MaxPrice, Bime = @Bime, Description = @Description, GCreatTypeID = @GCreatTypeID,
        GKalaID = @GKalaID, TransferableCode = @TransferableCode, GarantyDate = @GarantyDate,
        BarCode = @BarCode, GDivisionID = @GDivisionID, PayPrice = @PayPrice, GcbID = @GcbID,
        GstID = @GstID, ChattelsNo = @ChattelsNo, ChattelsSaleDate = @ChattelsSaleDate,
        ChattelsBuyDate = @ChattelsBuyDate, GBranchID = @GBranchID, GProjectId = @GProjectId,
        GMahalEsteghrarID = @GMahalEsteghrarID, GReceiptAssetsID = @GReceiptAssetsID,
        GSubDetailID5 = @GSubDetailID5, GSubDetailID6 = @GSubDetailID6
    WHERE GChattelsID = @GChattelsID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsInfoDelete
    @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChattelsInfo WHERE GChattelsID = @GChattelsID
END
GO
