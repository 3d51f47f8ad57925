-- Area E: procedures of ChangeFactDAL, ChangePayDAL, AssetsBasicRepairDAL and
-- AssetsCreatedOfOperationDAL.
-- ChangeFactDAL: Insert sends the approving person as @OkPers, Update as @GOkPers (column GOkPers).
CREATE PROCEDURE dbo.usp_ChangeFactInsert
    @GChattelsID uniqueidentifier, @FactDate nvarchar(10), @GCostCenterID uniqueidentifier,
    @GStructureID uniqueidentifier, @ChattelsActID int, @OkNo nvarchar(50), @OkDate nvarchar(10),
    @OkPers uniqueidentifier, @Description nvarchar(250), @SellPrice decimal(18,0)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GChangeFactID uniqueidentifier
    SET @GChangeFactID = NEWID()
    INSERT INTO dbo.ChangeFact (GChangeFactID, GChattelsID, FactDate, GCostCenterID, GStructureID, ChattelsActID,
        OkNo, OkDate, GOkPers, Description, SellPrice)
    VALUES (@GChangeFactID, @GChattelsID, @FactDate, @GCostCenterID, @GStructureID, @ChattelsActID,
        @OkNo, @OkDate, @OkPers, @Description, @SellPrice)
    SELECT @GChangeFactID AS GChangeFactID
END
GO
CREATE PROCEDURE dbo.usp_ChangeFactSelect
    @GChangeFactID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChangeFact WHERE GChangeFactID = @GChangeFactID
END
GO
-- The facts of one chattel in date order.
CREATE PROCEDURE dbo.usp_ChangeFactSelectAll
    @GChattelsInfoID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChangeFact WHERE GChattelsID = @GChattelsInfoID ORDER BY FactDate, ChangeFactID
END
GO
CREATE PROCEDURE dbo.usp_ChangeFactUpdate
    @GChangeFactID uniqueidentifier, @GChattelsID uniqueidentifier, @FactDate nvarchar(10),
    @GCostCenterID uniqueidentifier, @GStructureID uniqueidentifier, @ChattelsActID int, @OkNo nvarchar(50),
    @OkDate nvarchar(10), @GOkPers uniqueidentifier, @Description nvarchar(250), @SellPrice decimal(18,0)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChangeFact SET GChattelsID = @GChattelsID, FactDate = @FactDate, GCostCenterID = @GCostCenterID,
        GStructureID = @GStructureID, ChattelsActID = @ChattelsActID, OkNo = @OkNo, OkDate = @OkDate,
        GOkPers = @GOkPers, Description = @Description, SellPrice = @SellPrice
    WHERE GChangeFactID = @GChangeFactID
END
GO
CREATE PROCEDURE dbo.usp_ChangeFactDelete
    @GChangeFactID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChangeFact WHERE GChangeFactID = @GChangeFactID
END
GO
-- ChangePayDAL: the approving person's name is read as PersonName.
CREATE PROCEDURE dbo.usp_ChangePayInsert
    @ChangePayName nvarchar(50), @GChattelsID uniqueidentifier, @ChangePayTypeCode tinyint,
    @ChangePayDate nvarchar(10), @ChangePayPrice decimal(18,0), @FixDemolYear char(4),
    @FixDemolPrice decimal(18,0), @OkNo nvarchar(50), @OkDate nvarchar(10), @GOkPers uniqueidentifier,
    @Description nvarchar(250)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GChangePayID uniqueidentifier
    SET @GChangePayID = NEWID()
    INSERT INTO dbo.ChangePay (GChangePayID, ChangePayName, GChattelsID, ChangePayTypeCode, ChangePayDate,
        ChangePayPrice, FixDemolYear, FixDemolPrice, OkNo, OkDate, GOkPers, Description)
    VALUES (@GChangePayID, @ChangePayName, @GChattelsID, @ChangePayTypeCode, @ChangePayDate,
        @ChangePayPrice, @FixDemolYear, @FixDemolPrice, @OkNo, @OkDate, @GOkPers, @Description)
    SELECT @GChangePayID AS GChangePayID
END
GO
CREATE PROCEDURE dbo.usp_ChangePaySelect
    @GChangePayID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChangePay WHERE GChangePayID = @GChangePayID
END
GO
-- The payments of one chattel in date order.
CREATE PROCEDURE dbo.usp_ChangePaySelectAll
    @GChattelsInfoID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ChangePay WHERE GChattelsID = @GChattelsInfoID ORDER BY ChangePayDate, ChangePayID
END
GO
CREATE PROCEDURE dbo.usp_ChangePayUpdate
    @GChangePayID uniqueidentifier, @ChangePayName nvarchar(50), @GChattelsID uniqueidentifier,
    @ChangePayTypeCode tinyint, @ChangePayDate nvarchar(10), @ChangePayPrice decimal(18,0), @FixDemolYear char(4),
    @FixDemolPrice decimal(18,0), @OkNo nvarchar(50), @OkDate nvarchar(10), @GOkPers uniqueidentifier,
    @Description nvarchar(250)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChangePay SET ChangePayName = @ChangePayName, GChattelsID = @GChattelsID,
        ChangePayTypeCode = @ChangePayTypeCode, ChangePayDate = @ChangePayDate, ChangePayPrice = @ChangePayPrice,
        FixDemolYear = @FixDemolYear, FixDemolPrice = @FixDemolPrice, OkNo = @OkNo, OkDate = @OkDate,
        GOkPers = @GOkPers, Description = @Description
    WHERE GChangePayID = @GChangePayID
END
GO
CREATE PROCEDURE dbo.usp_ChangePayDelete
    @GChangePayID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChangePay WHERE GChangePayID = @GChangePayID
END
GO
-- AssetsBasicRepairDAL.
CREATE PROCEDURE dbo.usp_AssetsBasicRepairInsert
    @AssetsBasicRepairNo nvarchar(50), @AssetsBasicRepairLetterNo nvarchar(50), @DateRegister datetime,
    @DateLetter datetime, @GcbID uniqueidentifier, @GstID uniqueidentifier, @GChattelsID uniqueidentifier,
    @Description nvarchar(250), @Cost decimal(18,2)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsBasicRepairID uniqueidentifier
    SET @GAssetsBasicRepairID = NEWID()
    INSERT INTO dbo.AssetsBasicRepair (GAssetsBasicRepairID, AssetsBasicRepairNo, AssetsBasicRepairLetterNo,
        DateRegister, DateLetter, GcbID, GstID, GChattelsID, Description, Cost)
    VALUES (@GAssetsBasicRepairID, @AssetsBasicRepairNo, @AssetsBasicRepairLetterNo,
        @DateRegister, @DateLetter, @GcbID, @GstID, @GChattelsID, @Description, @Cost)
    SELECT @GAssetsBasicRepairID AS GAssetsBasicRepairID
END
GO
CREATE PROCEDURE dbo.usp_AssetsBasicRepairSelect
    @GAssetsBasicRepairID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsBasicRepair WHERE GAssetsBasicRepairID = @GAssetsBasicRepairID
END
GO
CREATE PROCEDURE dbo.usp_AssetsBasicRepairSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_AssetsBasicRepair ORDER BY AssetsBasicRepairID
END
GO
CREATE PROCEDURE dbo.usp_AssetsBasicRepairUpdate
    @GAssetsBasicRepairID uniqueidentifier, @AssetsBasicRepairNo nvarchar(50), @AssetsBasicRepairLetterNo nvarchar(50),
    @DateRegister datetime, @DateLetter datetime, @GcbID uniqueidentifier, @GstID uniqueidentifier,
    @GChattelsID uniqueidentifier, @Description nvarchar(250), @Cost decimal(18,2)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsBasicRepair SET AssetsBasicRepairNo = @AssetsBasicRepairNo,
        AssetsBasicRepairLetterNo = @AssetsBasicRepairLetterNo, DateRegister = @DateRegister, DateLetter = @DateLetter,
        GcbID = @GcbID, GstID = @GstID, GChattelsID = @GChattelsID, Description = @Description, Cost = @Cost
    WHERE GAssetsBasicRepairID = @GAssetsBasicRepairID
END
GO
CREATE PROCEDURE dbo.usp_AssetsBasicRepairDelete
    @GAssetsBasicRepairID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsBasicRepair WHERE GAssetsBasicRepairID = @GAssetsBasicRepairID
END
GO
-- AssetsCreatedOfOperationDAL reads every row in the shape of a stock issue line: OrderStockNo,
-- OrderStockDate (Shamsi text), GOrderStockItemsId, Quantityv1 and the goods (vahed1, GKalaID,
-- KalaNo, KalaName).
CREATE PROCEDURE dbo.usp_AssetsCreatedOfOperationInsert
    @AssetsCreatedOfOperationNo nvarchar(50), @AssetsCreatedOfOperationDate datetime,
    @AssetsCreatedOfOperationAmount decimal(18,2), @GAssetsOperationTypeID uniqueidentifier, @GKalaID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GAssetsCreatedOfOperationID uniqueidentifier
    SET @GAssetsCreatedOfOperationID = NEWID()
    INSERT INTO dbo.AssetsCreatedOfOperation (GAssetsCreatedOfOperationID, AssetsCreatedOfOperationNo,
        AssetsCreatedOfOperationDate, AssetsCreatedOfOperationAmount, GAssetsOperationTypeID, GKalaID)
    VALUES (@GAssetsCreatedOfOperationID, @AssetsCreatedOfOperationNo,
        @AssetsCreatedOfOperationDate, @AssetsCreatedOfOperationAmount, @GAssetsOperationTypeID, @GKalaID)
    SELECT @GAssetsCreatedOfOperationID AS GAssetsCreatedOfOperationID
END
GO
-- One record in that shape: its number, Shamsi date, key and amount, with its goods.
CREATE PROCEDURE dbo.usp_AssetsCreatedOfOperationSelect
    @GAssetsCreatedOfOperationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.AssetsCreatedOfOperationNo AS OrderStockNo, dbo.MiladiTOShamsi(A.AssetsCreatedOfOperationDate) AS OrderStockDate,
        A.GAssetsCreatedOfOperationID AS GOrderStockItemsId, A.AssetsCreatedOfOperationAmount AS Quantityv1,
        K.vahed1, A.GKalaID, K.KalaNo, K.KalaName, A.GAssetsOperationTypeID
    FROM dbo.AssetsCreatedOfOperation AS A
        LEFT OUTER JOIN dbo.tblKala AS K ON A.GKalaID = K.GKalaID
    WHERE A.GAssetsCreatedOfOperationID = @GAssetsCreatedOfOperationID
END
GO
-- The lines of the stock issues of one kind (tblOrderStock.OrderKindCode), from which assets are made.
CREATE PROCEDURE dbo.usp_AssetsCreatedOfOperationSelectAll
    @OrderKindCode int
AS
BEGIN
    SET NOCOUNT ON
    SELECT OS.OrderStockNo, OS.OrderStockDate, I.GOrderStockItemsId, ISNULL(I.Quantityv1, 0) AS Quantityv1,
        K.vahed1, I.GKalaID, K.KalaNo, K.KalaName
    FROM dbo.tblOrderStockItems AS I
        INNER JOIN dbo.tblOrderStock AS OS ON I.GOrderStockID = OS.GOrderStockID
        LEFT OUTER JOIN dbo.tblKala AS K ON I.GKalaID = K.GKalaID
    WHERE OS.OrderKindCode = @OrderKindCode
    ORDER BY OS.OrderStockDate, OS.OrderStockNo, I.RowId
END
GO
CREATE PROCEDURE dbo.usp_AssetsCreatedOfOperationUpdate
    @GAssetsCreatedOfOperationID uniqueidentifier, @AssetsCreatedOfOperationNo nvarchar(50),
    @AssetsCreatedOfOperationDate datetime, @AssetsCreatedOfOperationAmount decimal(18,2),
    @GAssetsOperationTypeID uniqueidentifier, @GKalaID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.AssetsCreatedOfOperation SET AssetsCreatedOfOperationNo = @AssetsCreatedOfOperationNo,
        AssetsCreatedOfOperationDate = @AssetsCreatedOfOperationDate,
        AssetsCreatedOfOperationAmount = @AssetsCreatedOfOperationAmount,
        GAssetsOperationTypeID = @GAssetsOperationTypeID, GKalaID = @GKalaID
    WHERE GAssetsCreatedOfOperationID = @GAssetsCreatedOfOperationID
END
GO
CREATE PROCEDURE dbo.usp_AssetsCreatedOfOperationDelete
    @GAssetsCreatedOfOperationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.AssetsCreatedOfOperation WHERE GAssetsCreatedOfOperationID = @GAssetsCreatedOfOperationID
END
GO
