-- Inventory module: store-to-store transfers, as posted by MaintenanceWorkshopDispatchDAL,
-- MaintenanceWorkshopReceiveDAL and MaintenanceFinalInspectionDAL (the caller writes SanadKala and Serial).
CREATE PROCEDURE dbo.usp_tblTransferInsertWithId
    @GTransferID uniqueidentifier, @TransferNo nchar(10), @TransferDate nchar(10), @Description nvarchar(250),
    @RegDate nchar(10), @CreatedDate char(10), @LastUpdatedDate char(10), @OkDate char(10),
    @FinalStatusCode tinyint, @FinancialYear int, @AtfNo nvarchar(10), @GCompanyID uniqueidentifier,
    @GFromInvID uniqueidentifier, @GToInvID uniqueidentifier, @GSanadID uniqueidentifier,
    @GCreatedBy uniqueidentifier, @GLastUpDatedBy uniqueidentifier, @GOkBy uniqueidentifier,
    @SRFromInv bit, @SRToInv bit, @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier, @GTransferRequestID uniqueidentifier,
    @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.tblTransfer (GTransferID, TransferNo, TransferDate, Description, RegDate, AtfNo, FinancialYear,
        FinalStatusCode, GCompanyID, GFromInvID, GToInvID, SRFromInv, SRToInv, GSanadID, GSaleRequestID,
        CenterProjectId1, CenterProjectId2, MasrafUnitId, GTransferRequestID, GTafzilID, GTafzilID5, GTafzilID6,
        GCreatedBy, CreatedDate, GLastUpdatedBy, LastUpdatedDate, GOkBy, OkDate)
    VALUES (@GTransferID, @TransferNo, @TransferDate, @Description, @RegDate, @AtfNo, @FinancialYear,
        @FinalStatusCode, @GCompanyID, @GFromInvID, @GToInvID, @SRFromInv, @SRToInv, @GSanadID, @GSaleRequestID,
        @CenterProjectId1, @CenterProjectId2, @MasrafUnitId, @GTransferRequestID, @GTafzilID, @GTafzilID5, @GTafzilID6,
        @GCreatedBy, @CreatedDate, @GLastUpDatedBy, @LastUpdatedDate, @GOkBy, @OkDate)
    SELECT @GTransferID AS GTransferID
END
GO
CREATE PROCEDURE dbo.usp_tblTransferItemsInsert
    @Quantityv1 decimal(20,8), @UnitPrice decimal(18,0), @QualityCode tinyint, @RadyabiNo nvarchar(20),
    @SefareshNo nvarchar(20), @GCompanyID uniqueidentifier, @GTransferID uniqueidentifier, @GKalaID uniqueidentifier,
    @GKalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(20,8), @TransferItemsDesc nvarchar(500),
    @KalaMojodi decimal(20,8), @ProductionOrderNo nvarchar(50), @GRequestKalaDetailID uniqueidentifier,
    @RequestKalaRemain decimal(20,8), @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier, @GBasisTransferID uniqueidentifier,
    @BasisTransferCode nvarchar(50), @BasisTransferType int
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GTransferItemsID uniqueidentifier
    SET @GTransferItemsID = NEWID()
    INSERT INTO dbo.tblTransferItems (GTransferItemsID, GTransferID, GCompanyID, GKalaID, Quantityv1, UnitPrice,
        QualityCode, RadyabiNo, SefareshNo, GKalaSecUnitID, SecUnitQuantity, TransferItemsDesc, KalaMojodi,
        ProductionOrderNo, GRequestKalaDetailID, RequestKalaRemain, GSaleRequestID, CenterProjectId1, CenterProjectId2,
        MasrafUnitId, GBasisTransferID, BasisTransferCode, BasisTransferType)
    VALUES (@GTransferItemsID, @GTransferID, @GCompanyID, @GKalaID, @Quantityv1, @UnitPrice,
        @QualityCode, @RadyabiNo, @SefareshNo, @GKalaSecUnitID, @SecUnitQuantity, @TransferItemsDesc, @KalaMojodi,
        @ProductionOrderNo, @GRequestKalaDetailID, @RequestKalaRemain, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2,
        @MasrafUnitId, @GBasisTransferID, @BasisTransferCode, @BasisTransferType)
    SELECT @GTransferItemsID AS GTransferItemsID
END
GO
