-- Area G: procedures of AssetsTransferDAL, AssetsTransferDetailDAL, AssetsExitFromOrganDAL,
-- AssetsExitFromOrganDetailDAL, AssetsSellingDAL and AssetsSellingDetailDAL. Deleting a header
-- leaves its lines (the detail DALs delete them by header).
CREATE PROCEDURE dbo.usp_AssetsTransferInsert
    @AssetsTransferNo nvarchar(50), @AssetsTransferLetterNo nvarchar(50), @Date datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GTocbID uniqueidentifier, @TransferStatusCode tinyint,
    @GstID uniqueidentifier, @GTostID uniqueidentifier, @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsTransferID uniqueidentifier
    SET @GAssetsTransferID = NEWID()
    INSERT INTO dbo.AssetsTransfer (GAssetsTransferID, AssetsTransferNo, AssetsTransferLetterNo, [Date], DateLetter,
        GcbID, GTocbID, TransferStatusCode, GstID, GTostID, GSubDetailID5, GSubDetailID6)
    VALUES (@GAssetsTransferID, @AssetsTransferNo, @AssetsTransferLetterNo, @Date, @DateLetter,
        @GcbID, @GTocbID, @TransferStatusCode, @GstID, @GTostID, @GSubDetailID5, @GSubDetailID6)
    SELECT @GAssetsTransferID AS GAssetsTransferID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferSelect
    @GAssetsTransferID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsTransfer WHERE GAssetsTransferID = @GAssetsTransferID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsTransfer ORDER BY AssetsTransferID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferUpdate
    @GAssetsTransferID uniqueidentifier,
    @AssetsTransferNo nvarchar(50), @AssetsTransferLetterNo nvarchar(50), @Date datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GTocbID uniqueidentifier, @TransferStatusCode tinyint,
    @GstID uniqueidentifier, @GTostID uniqueidentifier, @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsTransfer SET AssetsTransferNo = @AssetsTransferNo, AssetsTransferLetterNo = @AssetsTransferLetterNo,
        [Date] = @Date, DateLetter = @DateLetter, GcbID = @GcbID, GTocbID = @GTocbID,
        TransferStatusCode = @TransferStatusCode, GstID = @GstID, GTostID = @GTostID,
        GSubDetailID5 = @GSubDetailID5, GSubDetailID6 = @GSubDetailID6
    WHERE GAssetsTransferID = @GAssetsTransferID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDelete
    @GAssetsTransferID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsTransfer WHERE GAssetsTransferID = @GAssetsTransferID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDetailInsert
    @GAssetsTransferID uniqueidentifier, @GChattelsID uniqueidentifier, @PlaqueNo nvarchar(20)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsTransferDetailID uniqueidentifier
    SET @GAssetsTransferDetailID = NEWID()
    INSERT INTO dbo.AssetsTransferDetail (GAssetsTransferDetailID, GAssetsTransferID, GChattelsID, PlaqueNo)
    VALUES (@GAssetsTransferDetailID, @GAssetsTransferID, @GChattelsID, @PlaqueNo)
    SELECT @GAssetsTransferDetailID AS GAssetsTransferDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDetailSelect
    @GAssetsTransferDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsTransferDetail WHERE GAssetsTransferDetailID = @GAssetsTransferDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDetailSelectAllByAssetsTransferID
    @GAssetsTransferID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsTransferDetail WHERE GAssetsTransferID = @GAssetsTransferID ORDER BY AssetsTransferDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDetailSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsTransferDetail ORDER BY AssetsTransferDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDetailUpdate
    @GAssetsTransferDetailID uniqueidentifier, @GAssetsTransferID uniqueidentifier, @GChattelsID uniqueidentifier, @PlaqueNo nvarchar(20)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsTransferDetail SET GAssetsTransferID = @GAssetsTransferID, GChattelsID = @GChattelsID, PlaqueNo = @PlaqueNo
    WHERE GAssetsTransferDetailID = @GAssetsTransferDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDetailDelete
    @GAssetsTransferDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsTransferDetail WHERE GAssetsTransferDetailID = @GAssetsTransferDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsTransferDetailDeleteByAssetsTransferID
    @GAssetsTransferID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsTransferDetail WHERE GAssetsTransferID = @GAssetsTransferID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganInsert
    @AssetsExitFromOrganNo nvarchar(50), @AssetsExitFromOrganLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier,
    @GAccID uniqueidentifier, @GTafzilId uniqueidentifier, @GTafzil5Id uniqueidentifier, @GTafzil6Id uniqueidentifier,
    @GAccIDCB uniqueidentifier, @GTafzilIdCB uniqueidentifier, @GTafzil5IdCB uniqueidentifier, @GTafzil6IdCB uniqueidentifier,
    @GSanadID uniqueidentifier, @FinancialYear int, @GExitOfOrganizationID uniqueidentifier, @forSale bit, @ExitStatusCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsExitFromOrganID uniqueidentifier
    SET @GAssetsExitFromOrganID = NEWID()
    INSERT INTO dbo.AssetsExitFromOrgan (GAssetsExitFromOrganID, AssetsExitFromOrganNo, AssetsExitFromOrganLetterNo,
        DateRegister, DateLetter, GcbID, GstID, ExitStatusCode, GExitOfOrganizationID, ForSale,
        GAccID, GTafzilId, GTafzil5Id, GTafzil6Id, GAccIDCB, GTafzilIdCB, GTafzil5IdCB, GTafzil6IdCB, GSanadID, FinancialYear)
    VALUES (@GAssetsExitFromOrganID, @AssetsExitFromOrganNo, @AssetsExitFromOrganLetterNo,
        @DateRegister, @DateLetter, @GcbID, @GstID, @ExitStatusCode, @GExitOfOrganizationID, @forSale,
        @GAccID, @GTafzilId, @GTafzil5Id, @GTafzil6Id, @GAccIDCB, @GTafzilIdCB, @GTafzil5IdCB, @GTafzil6IdCB, @GSanadID, @FinancialYear)
    SELECT @GAssetsExitFromOrganID AS GAssetsExitFromOrganID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganSelect
    @GAssetsExitFromOrganID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsExitFromOrgan WHERE GAssetsExitFromOrganID = @GAssetsExitFromOrganID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsExitFromOrgan ORDER BY AssetsExitFromOrganID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganUpdate
    @GAssetsExitFromOrganID uniqueidentifier,
    @AssetsExitFromOrganNo nvarchar(50), @AssetsExitFromOrganLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier,
    @GAccID uniqueidentifier, @GTafzilId uniqueidentifier, @GTafzil5Id uniqueidentifier, @GTafzil6Id uniqueidentifier,
    @GAccIDCB uniqueidentifier, @GTafzilIdCB uniqueidentifier, @GTafzil5IdCB uniqueidentifier, @GTafzil6IdCB uniqueidentifier,
    @GSanadID uniqueidentifier, @FinancialYear int, @GExitOfOrganizationID uniqueidentifier, @forSale bit, @ExitStatusCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsExitFromOrgan SET AssetsExitFromOrganNo = @AssetsExitFromOrganNo,
        AssetsExitFromOrganLetterNo = @AssetsExitFromOrganLetterNo, DateRegister = @DateRegister, DateLetter = @DateLetter,
        GcbID = @GcbID, GstID = @GstID, ExitStatusCode = @ExitStatusCode, GExitOfOrganizationID = @GExitOfOrganizationID,
        ForSale = @forSale, GAccID = @GAccID, GTafzilId = @GTafzilId, GTafzil5Id = @GTafzil5Id, GTafzil6Id = @GTafzil6Id,
        GAccIDCB = @GAccIDCB, GTafzilIdCB = @GTafzilIdCB, GTafzil5IdCB = @GTafzil5IdCB, GTafzil6IdCB = @GTafzil6IdCB,
        GSanadID = @GSanadID, FinancialYear = @FinancialYear
    WHERE GAssetsExitFromOrganID = @GAssetsExitFromOrganID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDelete
    @GAssetsExitFromOrganID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsExitFromOrgan WHERE GAssetsExitFromOrganID = @GAssetsExitFromOrganID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDetailInsert
    @GAssetsExitFromOrganID uniqueidentifier, @GChattelsID uniqueidentifier, @AssetsExitPrice decimal(18,2)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsExitFromOrganDetailID uniqueidentifier
    SET @GAssetsExitFromOrganDetailID = NEWID()
    INSERT INTO dbo.AssetsExitFromOrganDetail (GAssetsExitFromOrganDetailID, GAssetsExitFromOrganID, GChattelsID, AssetsExitPrice)
    VALUES (@GAssetsExitFromOrganDetailID, @GAssetsExitFromOrganID, @GChattelsID, @AssetsExitPrice)
    SELECT @GAssetsExitFromOrganDetailID AS GAssetsExitFromOrganDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDetailSelect
    @GAssetsExitFromOrganDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsExitFromOrganDetail WHERE GAssetsExitFromOrganDetailID = @GAssetsExitFromOrganDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDetailSelectAllByAssetsExitFromOrganID
    @GAssetsExitFromOrganID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsExitFromOrganDetail WHERE GAssetsExitFromOrganID = @GAssetsExitFromOrganID
    ORDER BY AssetsExitFromOrganDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDetailSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsExitFromOrganDetail ORDER BY AssetsExitFromOrganDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDetailUpdate
    @GAssetsExitFromOrganDetailID uniqueidentifier, @GAssetsExitFromOrganID uniqueidentifier,
    @AssetsExitPrice decimal(18,2), @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsExitFromOrganDetail SET GAssetsExitFromOrganID = @GAssetsExitFromOrganID,
        AssetsExitPrice = @AssetsExitPrice, GChattelsID = @GChattelsID
    WHERE GAssetsExitFromOrganDetailID = @GAssetsExitFromOrganDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDetailDelete
    @GAssetsExitFromOrganDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsExitFromOrganDetail WHERE GAssetsExitFromOrganDetailID = @GAssetsExitFromOrganDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsExitFromOrganDetailDeleteByAssetsExitFromOrganID
    @GAssetsExitFromOrganID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsExitFromOrganDetail WHERE GAssetsExitFromOrganID = @GAssetsExitFromOrganID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingInsert
    @AssetsSellingNo nvarchar(50), @AssetsSellingLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsSellingID uniqueidentifier
    SET @GAssetsSellingID = NEWID()
    INSERT INTO dbo.AssetsSelling (GAssetsSellingID, AssetsSellingNo, AssetsSellingLetterNo, DateRegister, DateLetter, GcbID, GstID)
    VALUES (@GAssetsSellingID, @AssetsSellingNo, @AssetsSellingLetterNo, @DateRegister, @DateLetter, @GcbID, @GstID)
    SELECT @GAssetsSellingID AS GAssetsSellingID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingSelect
    @GAssetsSellingID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSelling WHERE GAssetsSellingID = @GAssetsSellingID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSelling ORDER BY AssetsSellingID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingUpdate
    @GAssetsSellingID uniqueidentifier,
    @AssetsSellingNo nvarchar(50), @AssetsSellingLetterNo nvarchar(50), @DateRegister datetime, @DateLetter datetime,
    @GcbID uniqueidentifier, @GstID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsSelling SET AssetsSellingNo = @AssetsSellingNo, AssetsSellingLetterNo = @AssetsSellingLetterNo,
        DateRegister = @DateRegister, DateLetter = @DateLetter, GcbID = @GcbID, GstID = @GstID
    WHERE GAssetsSellingID = @GAssetsSellingID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDelete
    @GAssetsSellingID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsSelling WHERE GAssetsSellingID = @GAssetsSellingID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDetailInsert
    @GAssetsSellingID uniqueidentifier, @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsSellingDetailID uniqueidentifier
    SET @GAssetsSellingDetailID = NEWID()
    INSERT INTO dbo.AssetsSellingDetail (GAssetsSellingDetailID, GAssetsSellingID, GChattelsID)
    VALUES (@GAssetsSellingDetailID, @GAssetsSellingID, @GChattelsID)
    SELECT @GAssetsSellingDetailID AS GAssetsSellingDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDetailSelect
    @GAssetsSellingDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSellingDetail WHERE GAssetsSellingDetailID = @GAssetsSellingDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDetailSelectAllByAssetsSellingID
    @GAssetsSellingID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSellingDetail WHERE GAssetsSellingID = @GAssetsSellingID ORDER BY AssetsSellingDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDetailSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsSellingDetail ORDER BY AssetsSellingDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDetailUpdate
    @GAssetsSellingDetailID uniqueidentifier, @GAssetsSellingID uniqueidentifier, @GChattelsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsSellingDetail SET GAssetsSellingID = @GAssetsSellingID, GChattelsID = @GChattelsID
    WHERE GAssetsSellingDetailID = @GAssetsSellingDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDetailDelete
    @GAssetsSellingDetailID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsSellingDetail WHERE GAssetsSellingDetailID = @GAssetsSellingDetailID
END
GO
CREATE PROCEDURE dbo.usp_AssetsSellingDetailDeleteByAssetsSellingID
    @GAssetsSellingID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsSellingDetail WHERE GAssetsSellingID = @GAssetsSellingID
END
GO
