-- Tables of the wider system (accounting, users, organisation, inventory) that the DAL only reads,
-- joins or posts to. Only the columns that src/ uses.

-- Accounting
CREATE TABLE dbo.tblCoding (
    GAccID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    AccCode nvarchar(50) NULL,
    AccName nvarchar(50) NULL
)
GO
CREATE TABLE dbo.tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(50) NULL
)
GO
-- Vouchers (AsnadAssetsDAL, AssetsEsghatDAL, ReceiptAssetsDAL). OperKind 252 = asset vouchers.
CREATE TABLE dbo.tblSanad (
    GSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SanadNo nvarchar(50) NULL,
    SanadDate nvarchar(10) NULL,
    SanadDesc nvarchar(250) NULL,
    OperKind int NULL,
    FinancialYear int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    OkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO
CREATE TABLE dbo.tblSanadrad (
    GSanadID uniqueidentifier NULL,
    Debit decimal(18,2) NULL,
    Credit decimal(18,2) NULL
)
GO
CREATE TABLE dbo.RecieveSanad (
    GSanadID uniqueidentifier NULL
)
GO
-- AsnadAssetsDAL joins SUBSTRING(SanadDate, 6, 2) = MonthCode.
CREATE TABLE dbo.[Month] (
    MonthCode nchar(2) NOT NULL PRIMARY KEY,
    MonthName nvarchar(20) NOT NULL
)
GO
INSERT INTO dbo.[Month] (MonthCode, MonthName) VALUES
    (N'01', N'فروردین'),
    (N'02', N'اردیبهشت'),
    (N'03', N'خرداد'),
    (N'04', N'تیر'),
    (N'05', N'مرداد'),
    (N'06', N'شهریور'),
    (N'07', N'مهر'),
    (N'08', N'آبان'),
    (N'09', N'آذر'),
    (N'10', N'دی'),
    (N'11', N'بهمن'),
    (N'12', N'اسفند')
GO

-- Users
CREATE TABLE dbo.TUA_User (
    GuCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    uName nvarchar(50) NULL
)
GO
-- ReceiptAssetsDAL.SelectAllFull: the users under a parent user.
CREATE TABLE dbo.TUA_ChildUser (
    GuCode uniqueidentifier NULL,
    ParentGuCode uniqueidentifier NULL
)
GO

-- Organisation. GSubDetailID / GSubDetailId link a centre, project or branch to its detail account
-- for View_CenterProjects (GSubDetailID, SubDetailName AS cbName) and View_DemolPrice (GBranchSubDetailId).
CREATE TABLE dbo.tblCenterBase (
    GcbID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    cbCode nvarchar(50) NULL,
    cbName nvarchar(50) NULL,
    GSubDetailID uniqueidentifier NULL
)
GO
CREATE TABLE dbo.ProjectInfo (
    GProjectInfoID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ProjectInfoName nvarchar(50) NULL,
    GSubDetailID uniqueidentifier NULL
)
GO
CREATE TABLE dbo.Structures (
    GstID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    stName nvarchar(50) NULL
)
GO
CREATE TABLE dbo.Branches (
    GBranchID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BranchCode nvarchar(50) NULL,
    BranchName nvarchar(50) NULL,
    GSubDetailId uniqueidentifier NULL
)
GO
CREATE TABLE dbo.CurrencyType (
    GCurrencyTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CurrencyTypeName nvarchar(50) NULL,
    CurrencyTypeEName nvarchar(50) NULL
)
GO
-- MaintenanceAssetMachineLinkDAL.
CREATE TABLE dbo.Machine (
    GMachineId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    MachineCode nvarchar(50) NULL,
    MachineName nvarchar(50) NULL
)
GO

-- Receipts side (ReceiptAssetsDAL, ReceiptAssetsItemDAL)
CREATE TABLE dbo.SaleReturnFactorMaster (
    GRecieptAssetsId uniqueidentifier NULL
)
GO
CREATE TABLE dbo.tblSecondaryUnits (
    GSecUnitID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SecUnitName nvarchar(50) NULL
)
GO
-- Supplementary fields of a receipt (GOperID = GReceiptAssetsID) or of a receipt line
-- (GOperID = GReceiptAssetsItemID); more than one row per GOperID is possible.
CREATE TABLE dbo.TakmilDetail (
    GOperID uniqueidentifier NULL,
    OPERKINDCODE int NULL,
    C0001 nvarchar(250) NULL,
    C0002 nvarchar(250) NULL,
    C0003 nvarchar(250) NULL,
    C0004 nvarchar(250) NULL,
    C0005 nvarchar(250) NULL,
    C0006 nvarchar(250) NULL,
    C0007 nvarchar(250) NULL,
    C0008 nvarchar(250) NULL,
    C0009 nvarchar(250) NULL,
    C0010 nvarchar(250) NULL,
    C0011 nvarchar(250) NULL,
    C0012 nvarchar(250) NULL,
    C0013 nvarchar(250) NULL,
    C0014 nvarchar(250) NULL,
    C0015 nvarchar(250) NULL,
    C0016 nvarchar(250) NULL,
    C0017 nvarchar(250) NULL,
    C0018 nvarchar(250) NULL,
    C0019 nvarchar(250) NULL,
    C0020 nvarchar(250) NULL,
    C0021 nvarchar(250) NULL,
    C0022 nvarchar(250) NULL,
    C0023 nvarchar(250) NULL,
    C0024 nvarchar(250) NULL,
    C0025 nvarchar(250) NULL,
    C0026 nvarchar(250) NULL
)
GO

-- Inventory module: stores, their users, kinds, serials and the documents and ledgers that the
-- Maintenance* workflow files post (OperKind 133 removed-part receipt, 134 issue, 135 transfer).
CREATE TABLE dbo.tblInv (
    GInvID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    InvCode nvarchar(50) NULL,
    InvName nvarchar(50) NULL
)
GO
-- A user may be linked to the same store more than once (MaintenanceUsedPartOperationDAL uses DISTINCT).
CREATE TABLE dbo.InvUser (
    GInvID uniqueidentifier NULL,
    GuCode uniqueidentifier NULL
)
GO
CREATE TABLE dbo.StockOrderKind (
    OrderKindCode int NOT NULL PRIMARY KEY,
    OrderKindName nvarchar(50) NULL
)
GO
CREATE TABLE dbo.StockReciveKind (
    ReciveKindCode tinyint NOT NULL PRIMARY KEY,
    ReciveKindName nvarchar(50) NULL
)
GO
CREATE TABLE dbo.KalaSerial (
    GKalaSerialID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NULL,
    SerialNo nvarchar(50) NULL,
    SerialDate nvarchar(10) NULL,
    WarrantyDate nvarchar(10) NULL
)
GO
-- Stock ledger, one row per movement; GOperID is the receipt, issue or transfer id.
CREATE TABLE dbo.SanadKala (
    GSanadKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GOperID uniqueidentifier NULL,
    OperDate nvarchar(10) NULL,
    OperKind int NULL,
    OperNo nvarchar(10) NULL,
    FinancialYear int NULL,
    Varede decimal(20,8) NULL,
    Sadere decimal(20,8) NULL,
    UnitPrice decimal(18,6) NULL,
    TotalPrice decimal(18,0) NULL,
    OtherCost decimal(18,2) NULL,
    RadyabiNo nvarchar(20) NULL,
    SefareshNo nvarchar(20) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitVarede decimal(20,8) NULL,
    SecUnitSadere decimal(20,8) NULL,
    IsAward bit NULL,
    Descript nvarchar(250) NULL
)
GO
-- Serial ledger, one row per serial movement.
CREATE TABLE dbo.Serial (
    GSerialID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaSerialID uniqueidentifier NULL,
    OperKind int NULL,
    GOperID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    SerialNo nvarchar(50) NULL,
    Varede decimal(20,8) NULL,
    Sadere decimal(20,8) NULL,
    GSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(20,8) NULL,
    OperationDate nvarchar(10) NULL,
    FinancialYear int NULL
)
GO
-- Issue documents, written through usp_tblOrderStockInsert (the caller sends the key).
CREATE TABLE dbo.tblOrderStock (
    GOrderStockID uniqueidentifier NOT NULL PRIMARY KEY,
    OrderStockNo nvarchar(10) NULL,
    AtfNo nvarchar(10) NULL,
    OrderStockDate nvarchar(10) NULL,
    OrderStockTime nvarchar(5) NULL,
    OrderStockDesc nvarchar(500) NULL,
    OrderStockDesc1 nvarchar(500) NULL,
    RegDate nvarchar(10) NULL,
    FinancialYear int NULL,
    OrderKindCode int NULL,
    FinalStatusCode tinyint NULL,
    TahvilGirande nvarchar(200) NULL,
    CreateBySaleFactor bit NULL,
    GInvID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GBillStockId uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GInvAccId uniqueidentifier NULL,
    GInvTafzil4ID uniqueidentifier NULL,
    GInvTafzil5ID uniqueidentifier NULL,
    GInvTafzil6ID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO
-- Issue lines, written through usp_tblOrderStockItemsInsert, which returns the new key
-- (read back as GOrderStockItemsId by AssetsCreatedOfOperationDAL).
CREATE TABLE dbo.tblOrderStockItems (
    GOrderStockItemsId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderStockID uniqueidentifier NULL,
    UniqueId uniqueidentifier NULL,
    RowId int NULL,
    GCompanyID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantityv1 decimal(20,8) NULL,
    UnitPrice decimal(18,0) NULL,
    QualityCode tinyint NULL,
    RadyabiNo nvarchar(20) NULL,
    SefareshNo nvarchar(20) NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(20,8) NULL,
    IsAward bit NULL,
    KalaDescript nvarchar(500) NULL,
    FromSerial nvarchar(50) NULL,
    ToSerial nvarchar(50) NULL
)
GO
-- Store-to-store transfers, written through usp_tblTransferInsertWithId (the caller sends the key).
CREATE TABLE dbo.tblTransfer (
    GTransferID uniqueidentifier NOT NULL PRIMARY KEY,
    TransferNo nchar(10) NULL,
    TransferDate nchar(10) NULL,
    Description nvarchar(250) NULL,
    RegDate nchar(10) NULL,
    AtfNo nvarchar(10) NULL,
    FinancialYear int NULL,
    FinalStatusCode tinyint NULL,
    GCompanyID uniqueidentifier NULL,
    GFromInvID uniqueidentifier NULL,
    GToInvID uniqueidentifier NULL,
    SRFromInv bit NULL,
    SRToInv bit NULL,
    GSanadID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GTransferRequestID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate char(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate char(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate char(10) NULL
)
GO
-- Transfer lines, written through usp_tblTransferItemsInsert, which returns the new key.
CREATE TABLE dbo.tblTransferItems (
    GTransferItemsID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTransferID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantityv1 decimal(20,8) NULL,
    UnitPrice decimal(18,0) NULL,
    QualityCode tinyint NULL,
    RadyabiNo nvarchar(20) NULL,
    SefareshNo nvarchar(20) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(20,8) NULL,
    TransferItemsDesc nvarchar(500) NULL,
    KalaMojodi decimal(20,8) NULL,
    ProductionOrderNo nvarchar(50) NULL,
    GRequestKalaDetailID uniqueidentifier NULL,
    RequestKalaRemain decimal(20,8) NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GBasisTransferID uniqueidentifier NULL,
    BasisTransferCode nvarchar(50) NULL,
    BasisTransferType int NULL
)
GO
-- Store receipts, written inline by MaintenanceStockOperationDAL (all 59 columns of its INSERT;
-- the ones it fills only with NULL/0/N'' are typed after their siblings in tblOrderStock/tblTransfer).
CREATE TABLE dbo.tblReceiptStock (
    GReceiptStockID uniqueidentifier NOT NULL PRIMARY KEY,
    CreateBySaleRetFactor bit NULL,
    ReceiptStockNo nvarchar(10) NULL,
    ReceiptStockDate nvarchar(10) NULL,
    ReceiptStockTime nvarchar(5) NULL,
    ReceiptStockDesc nvarchar(500) NULL,
    RegDate nvarchar(10) NULL,
    FinancialYear int NULL,
    FinalStatusCode tinyint NULL,
    CreatedDate nvarchar(10) NULL,
    LastUpdatedDate nvarchar(10) NULL,
    OkDate nvarchar(10) NULL,
    AtfNo nvarchar(10) NULL,
    OtherCost decimal(18,2) NULL,
    Discount decimal(18,2) NULL,
    DiscountPercent decimal(18,2) NULL,
    Tax decimal(18,2) NULL,
    GCompanyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GCustID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    GOkBy uniqueidentifier NULL,
    GFinalStatusCode uniqueidentifier NULL,
    GTransferId uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    GAccId uniqueidentifier NULL,
    GInvTafzilId uniqueidentifier NULL,
    GInvTafzilId5 uniqueidentifier NULL,
    GInvTafzilId6 uniqueidentifier NULL,
    GBillStockID uniqueidentifier NULL,
    ReciveKindCode tinyint NULL,
    GSanadID uniqueidentifier NULL,
    ReceiptStockDesc1 nvarchar(500) NULL,
    ReceiptStockDesc2 nvarchar(500) NULL,
    ReceiptStockDesc3 nvarchar(500) NULL,
    ReceiptStockDesc4 nvarchar(500) NULL,
    ReceiptStockDesc5 nvarchar(500) NULL,
    TahvilGirande nvarchar(200) NULL,
    TahvilDahande nvarchar(200) NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyRate decimal(18,2) NULL,
    GOrderStockID uniqueidentifier NULL,
    IsLegal bit NULL,
    MashmolKindCode int NULL,
    PishPardakhtPrice decimal(18,2) NULL,
    GPishPardakhtAccId uniqueidentifier NULL,
    GPishPardakhtTafzilId uniqueidentifier NULL,
    GPishPardakhtTafzilId5 uniqueidentifier NULL,
    GPishPardakhtTafzilId6 uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GBuyRequestId uniqueidentifier NULL,
    GBranchId uniqueidentifier NULL,
    IsOffline bit NULL
)
GO
CREATE TABLE dbo.tblReceiptStockItem (
    GReceiptStockItemID uniqueidentifier NOT NULL PRIMARY KEY,
    GReceiptStockID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    QualityCode tinyint NULL,
    Quantityv1 decimal(20,8) NULL,
    UnitPrice decimal(18,0) NULL,
    OtherCost decimal(18,2) NULL,
    OtherCostVAT decimal(18,2) NULL,
    RadyabiNo nvarchar(20) NULL,
    SefareshNo nvarchar(20) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(20,8) NULL,
    VATOption int NULL,
    VATPrice decimal(18,2) NULL,
    Descript nvarchar(150) NULL,
    DiscountPercent decimal(18,2) NULL,
    DiscountPrice decimal(18,2) NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    IsAward bit NULL,
    CurrencyPrice decimal(18,2) NULL,
    RowCostPercent decimal(18,2) NULL,
    RowCostPrice decimal(18,2) NULL,
    FromSerial nvarchar(50) NULL,
    ToSerial nvarchar(50) NULL,
    BrokenAmount decimal(18,2) NULL,
    SumBroken decimal(18,2) NULL,
    BrokenDate nvarchar(10) NULL
)
GO
