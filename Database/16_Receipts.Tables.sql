-- ReceiptAssetsDAL (procedures and inline SQL). OtherCostAssetsDAL names the same table
-- dbo.tblReceiptAssets (GReceiptAssetsID, ReceiptAssetsNo): a view of it (46_Receipts.Views.sql).
-- GCompanyID here, in ReceiptAssetsItem and in OtherCostAssets is NULL for the rows that the
-- spreadsheet import (usp_ReceiptAssetsExcel) writes: the sheet names no company.
CREATE TABLE dbo.ReceiptAssets (
    ReceiptAssetsID int IDENTITY(1,1) NOT NULL,
    GReceiptAssetsID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    ReceiptAssetsNo nvarchar(50) NOT NULL,
    ReceiptAssetsDate nvarchar(10) NOT NULL,
    ReceiptAssetsTime nvarchar(8) NULL,
    ReceiptAssetsDesc nvarchar(250) NULL,
    ReceiptAssetsDesc1 nvarchar(250) NULL,
    ReceiptAssetsDesc2 nvarchar(250) NULL,
    ReceiptAssetsDesc3 nvarchar(250) NULL,
    ReceiptAssetsDesc4 nvarchar(250) NULL,
    ReceiptAssetsDesc5 nvarchar(250) NULL,
    TahvilDahande nvarchar(50) NULL,
    TahvilGirande nvarchar(50) NULL,
    ReciveKindCode int NULL,
    RegDate nvarchar(10) NULL,
    FinancialYear int NULL,
    FinalStatusCode tinyint NULL,
    AtfNo nvarchar(50) NULL,
    OtherCost decimal(18,2) NULL,
    Discount decimal(18,2) NULL,
    DiscountPercent decimal(18,2) NULL,
    Tax decimal(18,2) NULL,
    GInvID uniqueidentifier NULL,
    GCustID uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    GAccId uniqueidentifier NULL,
    GInvTafzilId uniqueidentifier NULL,
    GInvTafzilId5 uniqueidentifier NULL,
    GInvTafzilId6 uniqueidentifier NULL,
    GBillStockID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GPardakhtID uniqueidentifier NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyRate decimal(18,2) NULL,
    IsLegal bit NULL,
    MashmolKindCode int NULL,
    PishPardakhtPrice decimal(18,2) NULL,
    GPishPardakhtAccId uniqueidentifier NULL,
    GPishPardakhtTafzilId uniqueidentifier NULL,
    GPishPardakhtTafzilId5 uniqueidentifier NULL,
    GPishPardakhtTafzilId6 uniqueidentifier NULL,
    -- NULL until UpdateSentStatus; SelectAllForTransfer picks the NULL rows.
    SentStatusCode int NULL,
    -- Stamped by Delete just before the row is deleted.
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(10) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
)
GO

-- ReceiptAssetsItemDAL. KalaName is sent by usp_ReceiptAssetsItemInsert.
CREATE TABLE dbo.ReceiptAssetsItem (
    ReceiptAssetsItemID int IDENTITY(1,1) NOT NULL,
    GReceiptAssetsItemID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GReceiptAssetsID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    KalaName nvarchar(250) NULL,
    GAttachFileId uniqueidentifier NULL,
    QualityCode tinyint NULL,
    Quantityv1 decimal(18,2) NULL,
    UnitPrice decimal(18,2) NULL,
    VATOption int NULL,
    VATPrice decimal(18,2) NULL,
    RowCostPercent decimal(18,2) NULL,
    RowCostPrice decimal(18,2) NULL,
    OtherCost decimal(18,2) NULL,
    CurrencyPrice decimal(18,2) NULL,
    DiscountPercent decimal(18,2) NULL,
    DiscountPrice decimal(18,2) NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    Descript nvarchar(250) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18,2) NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GFOPayKalaID uniqueidentifier NULL,
    GFOPayMahmolehID uniqueidentifier NULL,
    GKalaOrderID uniqueidentifier NULL,
    GMuPayKalaID uniqueidentifier NULL,
    GMuPayMahmooleID uniqueidentifier NULL,
    GMuOrderID uniqueidentifier NULL,
    IsAward bit NULL,
    GChattelsKindID uniqueidentifier NULL,
    GBranchID uniqueidentifier NULL,
    DemolTypeCode tinyint NULL,
    DemolTypeYear tinyint NULL,
    GDivisionID uniqueidentifier NULL
)
GO

-- OtherCostAssetsDAL: cost lines of a receipt (GRecieptAssetsId = ReceiptAssets.GReceiptAssetsID).
CREATE TABLE dbo.OtherCostAssets (
    Id bigint IDENTITY(1,1) NOT NULL,
    GId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GRecieptAssetsId uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzilId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    Description nvarchar(250) NULL,
    Price decimal(18,2) NOT NULL,
    GOtherCostStockTypeID uniqueidentifier NULL,
    PardakhtTypeCode tinyint NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18,2) NULL,
    CurrencyRate decimal(18,2) NULL,
    -- Filter of SelectByGRecieptAssetsIdForExcel; usp_OtherCostAssetsInsert does not send it.
    OtherCostTypeCode tinyint NULL DEFAULT 0
)
GO

-- OtherCostAssetsTypeDAL (inline SQL); the code is text, numbered by GetNewCode.
CREATE TABLE dbo.OtherCostAssetsType (
    OtherCostAssetsTypeID int IDENTITY(1,1) NOT NULL,
    GOtherCostAssetsTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    OtherCostAssetsTypeCode nvarchar(50) NOT NULL,
    OtherCostAssetsTypeName nvarchar(50) NOT NULL
)
GO

-- The cost types that OtherCostAssets and the Excel import join.
CREATE TABLE dbo.OtherCostStockType (
    GOtherCostStockTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    OtherCostStockTypeCode nvarchar(50) NULL,
    OtherCostStockTypeName nvarchar(50) NULL
)
GO

-- Receipt kinds (ReceiptAssets.ReciveKindCode), joined by the Excel import and View_ReceiptAssets.
-- No DAL job writes them; the code relies on kind 1 (purchase).
CREATE TABLE dbo.AssetsReciveKind (
    ReciveKindCode int NOT NULL PRIMARY KEY,
    ReciveKindName nvarchar(50) NULL
)
GO
INSERT INTO dbo.AssetsReciveKind (ReciveKindCode, ReciveKindName) VALUES (1, N'خرید')
GO

-- Receipt statuses (ReceiptAssets.FinalStatusCode), joined by SelectForPrint. No DAL job writes
-- them; the code sets 1 (ReturnOk), 2 (UpdateOk) and 5 (DeleteGSanadID; SelectAllWithoutSanad).
CREATE TABLE dbo.FinalStatus (
    Code tinyint NOT NULL PRIMARY KEY,
    Title nvarchar(50) NULL
)
GO
INSERT INTO dbo.FinalStatus (Code, Title) VALUES
    (1, N'ثبت شده'),
    (2, N'تائید شده'),
    (5, N'تعیین تکلیف شده')
GO

-- The four-level tree of goods groups (class, head group, group, subgroup) that
-- View_KalaServiceWithGroup shows for tblKala.GGroupID (a subgroup).
CREATE TABLE dbo.tblKalaGroup (
    GGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GroupCode nvarchar(50) NULL,
    GroupName nvarchar(50) NULL,
    GParentID uniqueidentifier NULL
)
GO

-- Excel staging of receipts and their items, read by SelectFromExcel and SelectFromExcel_Detail.
-- The codes compare with tblInv.InvCode, tblSubDetailGroup.SubDetailCode, tblCoding.AccCode,
-- View_KalaService.KalaNo and AssetsReciveKind.ReciveKindCode.
CREATE TABLE dbo.ReceiptAssetsExcel (
    GReceiptAssetsID uniqueidentifier NULL,
    [شماره] nvarchar(50) NULL,
    [تاریخ] nvarchar(10) NULL,
    [ساعت] nvarchar(8) NULL,
    [شرح] nvarchar(250) NULL,
    [عطف] nvarchar(50) NULL,
    [کد نوع رسید انبار] int NULL,
    [کد انبار] nvarchar(50) NULL,
    [کد مشتری] nvarchar(50) NULL,
    [کد معین طرف حساب] nvarchar(50) NULL,
    [کد سطح پنجم] nvarchar(50) NULL,
    [کد سطح ششم] nvarchar(50) NULL,
    [شرح 1] nvarchar(250) NULL,
    [شرح 2] nvarchar(250) NULL,
    [شرح 3] nvarchar(250) NULL,
    [شرح 4] nvarchar(250) NULL,
    [شرح 5] nvarchar(250) NULL,
    [تحویل گیرنده] nvarchar(50) NULL,
    [تحویل دهنده] nvarchar(50) NULL,
    [نرخ ارز] decimal(18,2) NULL,
    [کد مشمول مالیات] int NULL,
    [کد کالا] nvarchar(50) NULL,
    [کد انبار کالا] nvarchar(50) NULL,
    [مقدار] decimal(18,2) NULL,
    [مبلغ واحد] decimal(18,2) NULL,
    [شماره ردیابی] nvarchar(50) NULL,
    [شماره سفارش] nvarchar(50) NULL,
    [شرح کالا] nvarchar(250) NULL,
    VatOption int NULL,
    -- read with int.Parse
    [مبلغ VAT] decimal(18,0) NULL,
    [درصد اضافات] decimal(18,2) NULL,
    [مبلغ اضافات] decimal(18,2) NULL
)
GO

-- Excel staging of receipt cost lines, read by SelectFromExcel_OtherCost.
CREATE TABLE dbo.ReceiptAssetsExcelOtherCost (
    [شماره رسید] nvarchar(50) NULL,
    [توضیحات] nvarchar(250) NULL,
    [مبلغ] decimal(18,2) NULL,
    [کد نوع پرداخت] tinyint NULL,
    [کد نوع هزینه] nvarchar(50) NULL,
    [کد معین] nvarchar(50) NULL,
    [کد تفصیل] nvarchar(50) NULL,
    [کد سطح 5] nvarchar(50) NULL,
    [کد سطح 6] nvarchar(50) NULL
)
GO

-- Excel staging of receipt supplementary fields; the DAL only empties it, so it holds just the
-- receipt number that a staged row belongs to.
CREATE TABLE dbo.ReceiptAssetsExcelTakmil (
    [شماره فاکتور] nvarchar(50) NULL
)
GO
