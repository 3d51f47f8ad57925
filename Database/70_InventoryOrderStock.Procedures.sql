-- Inventory module: stock-issue documents (tblOrderStock) and their lines (tblOrderStockItems), as
-- the maintenance workflows post them (MaintenancePartInstallationOperationDAL,
-- MaintenanceScrapOperationDAL, MaintenanceUsedPartOperationDAL) inside the caller's transaction.
-- The caller makes the header key; the line procedure returns the new line key.
CREATE PROCEDURE dbo.usp_tblOrderStockInsert
    @GOrderStockID uniqueidentifier, @OrderStockNo nvarchar(10), @AtfNo nvarchar(10),
    @OrderStockDate nvarchar(10), @OrderStockTime nvarchar(5), @OrderStockDesc nvarchar(500),
    @RegDate nvarchar(10), @FinancialYear int, @CreatedDate nvarchar(10), @LastUpdatedDate nvarchar(10),
    @OkDate nvarchar(10), @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier, @GTafzilID uniqueidentifier,
    @GInvID uniqueidentifier, @GSanadID uniqueidentifier, @GBillStockId uniqueidentifier, @GInvAccId uniqueidentifier,
    @GInvTafzil4ID uniqueidentifier, @GInvTafzil5ID uniqueidentifier, @GInvTafzil6ID uniqueidentifier,
    @OrderKindCode int, @GCreatedBy uniqueidentifier, @GLastUpdatedBy uniqueidentifier, @GOkBy uniqueidentifier,
    @FinalStatusCode tinyint, @OrderStockDesc1 nvarchar(500), @TahvilGirande nvarchar(200), @CreateBySaleFactor bit
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.tblOrderStock (GOrderStockID, OrderStockNo, AtfNo, OrderStockDate, OrderStockTime, OrderStockDesc,
        OrderStockDesc1, RegDate, FinancialYear, OrderKindCode, FinalStatusCode, TahvilGirande, CreateBySaleFactor,
        GInvID, GSanadID, GBillStockId, GTafzilID, GTafzilID5, GTafzilID6, GInvAccId, GInvTafzil4ID, GInvTafzil5ID,
        GInvTafzil6ID, GCreatedBy, CreatedDate, GLastUpdatedBy, LastUpdatedDate, GOkBy, OkDate)
    VALUES (@GOrderStockID, @OrderStockNo, @AtfNo, @OrderStockDate, @OrderStockTime, @OrderStockDesc,
        @OrderStockDesc1, @RegDate, @FinancialYear, @OrderKindCode, @FinalStatusCode, @TahvilGirande, @CreateBySaleFactor,
        @GInvID, @GSanadID, @GBillStockId, @GTafzilID, @GTafzilID5, @GTafzilID6, @GInvAccId, @GInvTafzil4ID, @GInvTafzil5ID,
        @GInvTafzil6ID, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)
    SELECT @GOrderStockID AS GOrderStockID
END
GO
CREATE PROCEDURE dbo.usp_tblOrderStockItemsInsert
    @GOrderStockID uniqueidentifier, @UniqueId uniqueidentifier, @RowId int, @Quantityv1 decimal(20,8),
    @UnitPrice decimal(18,0), @QualityCode tinyint, @RadyabiNo nvarchar(20), @SefareshNo nvarchar(20),
    @GCompanyID uniqueidentifier, @GKalaID uniqueidentifier, @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier, @GAccID uniqueidentifier,
    @GKalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(20,8), @IsAward bit, @GInvId uniqueidentifier,
    @KalaDescript nvarchar(500), @FromSerial nvarchar(50), @ToSerial nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GOrderStockItemsId uniqueidentifier
    SET @GOrderStockItemsId = NEWID()
    INSERT INTO dbo.tblOrderStockItems (GOrderStockItemsId, GOrderStockID, UniqueId, RowId, GCompanyID, GInvId, GKalaID,
        Quantityv1, UnitPrice, QualityCode, RadyabiNo, SefareshNo, GSubDetailID, GSubDetailID5, GSubDetailID6, GAccID,
        GKalaSecUnitID, SecUnitQuantity, IsAward, KalaDescript, FromSerial, ToSerial)
    VALUES (@GOrderStockItemsId, @GOrderStockID, @UniqueId, @RowId, @GCompanyID, @GInvId, @GKalaID,
        @Quantityv1, @UnitPrice, @QualityCode, @RadyabiNo, @SefareshNo, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @GAccID,
        @GKalaSecUnitID, @SecUnitQuantity, @IsAward, @KalaDescript, @FromSerial, @ToSerial)
    SELECT @GOrderStockItemsId AS GOrderStockItemsId
END
GO
