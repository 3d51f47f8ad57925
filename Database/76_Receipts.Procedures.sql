-- Area F: procedures of ReceiptAssetsDAL, ReceiptAssetsItemDAL and OtherCostAssetsDAL.
CREATE PROCEDURE dbo.usp_ReceiptAssetsInsert
    @ReceiptAssetsNo nvarchar(50), @ReceiptAssetsDate nvarchar(10), @ReceiptAssetsTime nvarchar(8) = NULL,
    @ReceiptAssetsDesc nvarchar(250) = NULL, @TahvilDahande nvarchar(50) = NULL, @TahvilGirande nvarchar(50) = NULL,
    @ReciveKindCode int, @RegDate nvarchar(10) = NULL, @FinancialYear int, @FinalStatusCode tinyint,
    @CreatedDate nvarchar(10) = NULL, @LastUpdatedDate nvarchar(10) = NULL, @OkDate nvarchar(10) = NULL,
    @AtfNo nvarchar(50) = NULL, @OtherCost decimal(18,2), @Discount decimal(18,2), @Tax decimal(18,2),
    @GCompanyID uniqueidentifier, @GInvID uniqueidentifier, @GCustID uniqueidentifier,
    @GCreatedBy uniqueidentifier, @GLastUpdatedBy uniqueidentifier, @GOkBy uniqueidentifier,
    @DiscountPercent decimal(18,2), @GMoinId uniqueidentifier, @GTafzil5Id uniqueidentifier, @GTafzil6Id uniqueidentifier,
    @GAccId uniqueidentifier, @GInvTafzilId uniqueidentifier, @GInvTafzilId5 uniqueidentifier, @GInvTafzilId6 uniqueidentifier,
    @GBillStockID uniqueidentifier, @GSanadID uniqueidentifier, @GCurrencyTypeID uniqueidentifier, @CurrencyRate decimal(18,2),
    @ReceiptAssetsDesc1 nvarchar(250) = NULL, @ReceiptAssetsDesc2 nvarchar(250) = NULL, @ReceiptAssetsDesc3 nvarchar(250) = NULL,
    @ReceiptAssetsDesc4 nvarchar(250) = NULL, @ReceiptAssetsDesc5 nvarchar(250) = NULL,
    @IsLegal bit, @MashmolKindCode int, @PishPardakhtPrice decimal(18,2), @GPishPardakhtAccId uniqueidentifier,
    @GPishPardakhtTafzilId uniqueidentifier, @GPishPardakhtTafzilId5 uniqueidentifier, @GPishPardakhtTafzilId6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GReceiptAssetsID uniqueidentifier
    SET @GReceiptAssetsID = NEWID()
    INSERT INTO dbo.ReceiptAssets (GReceiptAssetsID, ReceiptAssetsNo, ReceiptAssetsDate, ReceiptAssetsTime, ReceiptAssetsDesc,
        TahvilDahande, TahvilGirande, ReciveKindCode, RegDate, FinancialYear, FinalStatusCode, CreatedDate, LastUpdatedDate,
        OkDate, AtfNo, OtherCost, Discount, Tax, GCompanyID, GInvID, GCustID, GCreatedBy, GLastUpdatedBy, GOkBy,
        DiscountPercent, GMoinId, GTafzil5Id, GTafzil6Id, GAccId, GInvTafzilId, GInvTafzilId5, GInvTafzilId6,
        GBillStockID, GSanadID, GCurrencyTypeID, CurrencyRate, ReceiptAssetsDesc1, ReceiptAssetsDesc2, ReceiptAssetsDesc3,
        ReceiptAssetsDesc4, ReceiptAssetsDesc5, IsLegal, MashmolKindCode, PishPardakhtPrice, GPishPardakhtAccId,
        GPishPardakhtTafzilId, GPishPardakhtTafzilId5, GPishPardakhtTafzilId6)
    VALUES (@GReceiptAssetsID, @ReceiptAssetsNo, @ReceiptAssetsDate, @ReceiptAssetsTime, @ReceiptAssetsDesc,
        @TahvilDahande, @TahvilGirande, @ReciveKindCode, @RegDate, @FinancialYear, @FinalStatusCode, @CreatedDate, @LastUpdatedDate,
        @OkDate, @AtfNo, @OtherCost, @Discount, @Tax, @GCompanyID, @GInvID, @GCustID, @GCreatedBy, @GLastUpdatedBy, @GOkBy,
        @DiscountPercent, @GMoinId, @GTafzil5Id, @GTafzil6Id, @GAccId, @GInvTafzilId, @GInvTafzilId5, @GInvTafzilId6,
        @GBillStockID, @GSanadID, @GCurrencyTypeID, @CurrencyRate, @ReceiptAssetsDesc1, @ReceiptAssetsDesc2, @ReceiptAssetsDesc3,
        @ReceiptAssetsDesc4, @ReceiptAssetsDesc5, @IsLegal, @MashmolKindCode, @PishPardakhtPrice, @GPishPardakhtAccId,
        @GPishPardakhtTafzilId, @GPishPardakhtTafzilId5, @GPishPardakhtTafzilId6)
    SELECT @GReceiptAssetsID AS GReceiptAssetsID
END
GO
CREATE PROCEDURE dbo.usp_ReceiptAssetsUpdate
    @GReceiptAssetsID uniqueidentifier,
    @ReceiptAssetsNo nvarchar(50), @ReceiptAssetsDate nvarchar(10), @ReceiptAssetsTime nvarchar(8) = NULL,
    @ReceiptAssetsDesc nvarchar(250) = NULL, @TahvilDahande nvarchar(50) = NULL, @TahvilGirande nvarchar(50) = NULL,
    @ReciveKindCode int, @RegDate nvarchar(10) = NULL, @FinancialYear int, @FinalStatusCode tinyint,
    @CreatedDate nvarchar(10) = NULL, @LastUpdatedDate nvarchar(10) = NULL, @OkDate nvarchar(10) = NULL,
    @AtfNo nvarchar(50) = NULL, @OtherCost decimal(18,2), @Discount decimal(18,2), @Tax decimal(18,2),
    @GCompanyID uniqueidentifier, @GInvID uniqueidentifier, @GCustID uniqueidentifier,
    @GCreatedBy uniqueidentifier, @GLastUpdatedBy uniqueidentifier, @GOkBy uniqueidentifier,
    @DiscountPercent decimal(18,2), @GMoinId uniqueidentifier, @GTafzil5Id uniqueidentifier, @GTafzil6Id uniqueidentifier,
    @GAccId uniqueidentifier, @GInvTafzilId uniqueidentifier, @GInvTafzilId5 uniqueidentifier, @GInvTafzilId6 uniqueidentifier,
    @GBillStockID uniqueidentifier, @GSanadID uniqueidentifier, @GCurrencyTypeID uniqueidentifier, @CurrencyRate decimal(18,2),
    @ReceiptAssetsDesc1 nvarchar(250) = NULL, @ReceiptAssetsDesc2 nvarchar(250) = NULL, @ReceiptAssetsDesc3 nvarchar(250) = NULL,
    @ReceiptAssetsDesc4 nvarchar(250) = NULL, @ReceiptAssetsDesc5 nvarchar(250) = NULL,
    @IsLegal bit, @MashmolKindCode int, @PishPardakhtPrice decimal(18,2), @GPishPardakhtAccId uniqueidentifier,
    @GPishPardakhtTafzilId uniqueidentifier, @GPishPardakhtTafzilId5 uniqueidentifier, @GPishPardakhtTafzilId6 uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ReceiptAssets SET ReceiptAssetsNo = @ReceiptAssetsNo, ReceiptAssetsDate = @ReceiptAssetsDate,
        ReceiptAssetsTime = @ReceiptAssetsTime, ReceiptAssetsDesc = @ReceiptAssetsDesc, TahvilDahande = @TahvilDahande,
        TahvilGirande = @TahvilGirande, ReciveKindCode = @ReciveKindCode, RegDate = @RegDate, FinancialYear = @FinancialYear,
        FinalStatusCode = @FinalStatusCode, CreatedDate = @CreatedDate, LastUpdatedDate = @LastUpdatedDate, OkDate = @OkDate,
        AtfNo = @AtfNo, OtherCost = @OtherCost, Discount = @Discount, Tax = @Tax, GCompanyID = @GCompanyID, GInvID = @GInvID,
        GCustID = @GCustID, GCreatedBy = @GCreatedBy, GLastUpdatedBy = @GLastUpdatedBy, GOkBy = @GOkBy,
        DiscountPercent = @DiscountPercent, GMoinId = @GMoinId, GTafzil5Id = @GTafzil5Id, GTafzil6Id = @GTafzil6Id,
        GAccId = @GAccId, GInvTafzilId = @GInvTafzilId, GInvTafzilId5 = @GInvTafzilId5, GInvTafzilId6 = @GInvTafzilId6,
        GBillStockID = @GBillStockID, GSanadID = @GSanadID, GCurrencyTypeID = @GCurrencyTypeID, CurrencyRate = @CurrencyRate,
        ReceiptAssetsDesc1 = @ReceiptAssetsDesc1, ReceiptAssetsDesc2 = @ReceiptAssetsDesc2, ReceiptAssetsDesc3 = @ReceiptAssetsDesc3,
        ReceiptAssetsDesc4 = @ReceiptAssetsDesc4, ReceiptAssetsDesc5 = @ReceiptAssetsDesc5, IsLegal = @IsLegal,
        MashmolKindCode = @MashmolKindCode, PishPardakhtPrice = @PishPardakhtPrice, GPishPardakhtAccId = @GPishPardakhtAccId,
        GPishPardakhtTafzilId = @GPishPardakhtTafzilId, GPishPardakhtTafzilId5 = @GPishPardakhtTafzilId5,
        GPishPardakhtTafzilId6 = @GPishPardakhtTafzilId6
    WHERE GReceiptAssetsID = @GReceiptAssetsID
END
GO
CREATE PROCEDURE dbo.usp_ReceiptAssetsSelect
    @GReceiptAssetsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ReceiptAssets WHERE GReceiptAssetsID = @GReceiptAssetsID
END
GO
-- The first receipt made from a stock bill, or none.
CREATE PROCEDURE dbo.usp_ReceiptAssetsSelectByGBillStockIDTop
    @GBillStockID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 GReceiptAssetsID FROM dbo.ReceiptAssets WHERE GBillStockID = @GBillStockID ORDER BY ReceiptAssetsID
END
GO
-- The first receipt into a store, or none.
CREATE PROCEDURE dbo.usp_ReceiptAssetsSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 GReceiptAssetsID FROM dbo.ReceiptAssets WHERE GInvID = @GInvID ORDER BY ReceiptAssetsID
END
GO

-- Other-cost reports. Receipts of the financial year dated FromDate to ToDate (Shamsi text); a NULL
-- customer, goods or store is no filter. The goods filter keeps the receipts that have a line of
-- those goods (per line in the two reports per goods); the store is the receipt's (the line's).
-- SumPrice of a line is its goods price (UnitPrice * Quantityv1) plus its share of other costs.
CREATE PROCEDURE dbo.usp_OtherCostAssets_SelectRecieptKoliReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier,
    @GInvId uniqueidentifier, @FinancialYear int
AS
BEGIN
    SET NOCOUNT ON
    SELECT OC.Description, Moin.AccCode AS MoinCode, OC.GMoinId, OC.Price AS OtherCost,
        RA.ReceiptAssetsDate, RA.GReceiptAssetsID AS GReceiptAssetsId, RA.ReceiptAssetsNo,
        T.SubDetailCode AS TafzilCode, OC.GTafzilId, T5.SubDetailCode AS Tafzil5Code, OC.GTafzil5Id,
        T6.SubDetailCode AS Tafzil6Code, OC.GTafzil6Id
    FROM dbo.OtherCostAssets AS OC
        INNER JOIN dbo.ReceiptAssets AS RA ON OC.GRecieptAssetsId = RA.GReceiptAssetsID
        LEFT OUTER JOIN dbo.tblCoding AS Moin ON OC.GMoinId = Moin.GAccID
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T ON OC.GTafzilId = T.GSubDetailID
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON OC.GTafzil5Id = T5.GSubDetailID
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON OC.GTafzil6Id = T6.GSubDetailID
    WHERE RA.FinancialYear = @FinancialYear AND RA.ReceiptAssetsDate >= @FromDate AND RA.ReceiptAssetsDate <= @ToDate
        AND (@GCustId IS NULL OR RA.GCustID = @GCustId) AND (@GInvId IS NULL OR RA.GInvID = @GInvId)
        AND (@GKalaId IS NULL OR EXISTS (SELECT 1 FROM dbo.ReceiptAssetsItem AS RI
            WHERE RI.GReceiptAssetsID = RA.GReceiptAssetsID AND RI.GKalaID = @GKalaId))
    ORDER BY RA.ReceiptAssetsDate, RA.ReceiptAssetsNo, OC.Id
END
GO
CREATE PROCEDURE dbo.usp_OtherCostAssets_SelectKalaKoliReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier,
    @GInvId uniqueidentifier, @FinancialYear int
AS
BEGIN
    SET NOCOUNT ON
    SELECT OC.Description, Moin.AccCode AS MoinCode, OC.GMoinId, SUM(OC.Price) AS SumOtherCost,
        T.SubDetailCode AS TafzilCode, OC.GTafzilId, T5.SubDetailCode AS Tafzil5Code, OC.GTafzil5Id,
        T6.SubDetailCode AS Tafzil6Code, OC.GTafzil6Id
    FROM dbo.OtherCostAssets AS OC
        INNER JOIN dbo.ReceiptAssets AS RA ON OC.GRecieptAssetsId = RA.GReceiptAssetsID
        LEFT OUTER JOIN dbo.tblCoding AS Moin ON OC.GMoinId = Moin.GAccID
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T ON OC.GTafzilId = T.GSubDetailID
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON OC.GTafzil5Id = T5.GSubDetailID
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON OC.GTafzil6Id = T6.GSubDetailID
    WHERE RA.FinancialYear = @FinancialYear AND RA.ReceiptAssetsDate >= @FromDate AND RA.ReceiptAssetsDate <= @ToDate
        AND (@GCustId IS NULL OR RA.GCustID = @GCustId) AND (@GInvId IS NULL OR RA.GInvID = @GInvId)
        AND (@GKalaId IS NULL OR EXISTS (SELECT 1 FROM dbo.ReceiptAssetsItem AS RI
            WHERE RI.GReceiptAssetsID = RA.GReceiptAssetsID AND RI.GKalaID = @GKalaId))
    GROUP BY OC.Description, Moin.AccCode, OC.GMoinId, T.SubDetailCode, OC.GTafzilId, T5.SubDetailCode, OC.GTafzil5Id,
        T6.SubDetailCode, OC.GTafzil6Id
    ORDER BY Moin.AccCode, OC.Description
END
GO
CREATE PROCEDURE dbo.usp_OtherCostAssets_SelectRecieptTafkikReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier,
    @GInvId uniqueidentifier, @FinancialYear int
AS
BEGIN
    SET NOCOUNT ON
    SELECT K.GKalaID, K.KalaName, K.KalaNo, K.vahed1 AS Vahed1, RA.GReceiptAssetsID AS GReceiptAssetsId,
        RA.ReceiptAssetsDate, RA.ReceiptAssetsNo, Cust.SubDetailName AS CustomerName,
        ISNULL(RI.Quantityv1, 0) AS Amount, ISNULL(RI.UnitPrice, 0) AS UnitPrice, ISNULL(RI.OtherCost, 0) AS OtherCost,
        ISNULL(RI.UnitPrice * RI.Quantityv1, 0) + ISNULL(RI.OtherCost, 0) AS SumPrice
    FROM dbo.ReceiptAssetsItem AS RI
        INNER JOIN dbo.ReceiptAssets AS RA ON RI.GReceiptAssetsID = RA.GReceiptAssetsID
        INNER JOIN dbo.tblKala AS K ON RI.GKalaID = K.GKalaID
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS Cust ON RA.GCustID = Cust.GSubDetailID
    WHERE RA.FinancialYear = @FinancialYear AND RA.ReceiptAssetsDate >= @FromDate AND RA.ReceiptAssetsDate <= @ToDate
        AND (@GCustId IS NULL OR RA.GCustID = @GCustId) AND (@GInvId IS NULL OR RI.GInvId = @GInvId)
        AND (@GKalaId IS NULL OR RI.GKalaID = @GKalaId)
    ORDER BY RA.ReceiptAssetsDate, RA.ReceiptAssetsNo, RI.ReceiptAssetsItemID
END
GO
CREATE PROCEDURE dbo.usp_OtherCostAssets_SelectKalaTafkikReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier,
    @GInvId uniqueidentifier, @FinancialYear int
AS
BEGIN
    SET NOCOUNT ON
    SELECT K.GKalaID, K.KalaName, K.KalaNo, K.vahed1 AS Vahed1,
        SUM(ISNULL(RI.Quantityv1, 0)) AS SumAmount, SUM(ISNULL(RI.OtherCost, 0)) AS SumOtherCost,
        SUM(ISNULL(RI.UnitPrice * RI.Quantityv1, 0) + ISNULL(RI.OtherCost, 0)) AS SumPrice
    FROM dbo.ReceiptAssetsItem AS RI
        INNER JOIN dbo.ReceiptAssets AS RA ON RI.GReceiptAssetsID = RA.GReceiptAssetsID
        INNER JOIN dbo.tblKala AS K ON RI.GKalaID = K.GKalaID
    WHERE RA.FinancialYear = @FinancialYear AND RA.ReceiptAssetsDate >= @FromDate AND RA.ReceiptAssetsDate <= @ToDate
        AND (@GCustId IS NULL OR RA.GCustID = @GCustId) AND (@GInvId IS NULL OR RI.GInvId = @GInvId)
        AND (@GKalaId IS NULL OR RI.GKalaID = @GKalaId)
    GROUP BY K.GKalaID, K.KalaName, K.KalaNo, K.vahed1
    ORDER BY K.KalaNo
END
GO

-- Spreadsheet import: turns the staged sheet (ReceiptAssetsExcel, one row per receipt line, and
-- ReceiptAssetsExcelOtherCost, matched by receipt number) into receipts of the financial year,
-- made by @GuCode. A staged receipt whose GReceiptAssetsID names an existing receipt (exported by
-- SelectForExcel) updates that receipt; any other becomes a new receipt, one per receipt number.
-- As in SelectFromExcel, rows whose store or customer code is unknown are left out, and so are
-- lines with an unknown goods or store code and cost lines with an unknown account code. The lines
-- and cost lines of every imported receipt are replaced by the staged ones; a line's discount and
-- other cost, which the sheet does not carry, are 0. Returns (as the
-- count of rows) the rows written.
CREATE PROCEDURE dbo.usp_ReceiptAssetsExcel
    @FinancialYear int, @GuCode uniqueidentifier
AS
BEGIN
    DECLARE @LastID int
    SELECT @LastID = ISNULL(MAX(ReceiptAssetsID), 0) FROM dbo.ReceiptAssets

    INSERT INTO dbo.ReceiptAssets (ReceiptAssetsNo, ReceiptAssetsDate, ReceiptAssetsTime, ReceiptAssetsDesc, AtfNo,
        ReciveKindCode, GInvID, GCustID, GMoinId, GTafzil5Id, GTafzil6Id, ReceiptAssetsDesc1, ReceiptAssetsDesc2,
        ReceiptAssetsDesc3, ReceiptAssetsDesc4, ReceiptAssetsDesc5, TahvilGirande, TahvilDahande, CurrencyRate,
        MashmolKindCode, FinancialYear, FinalStatusCode, GCreatedBy)
    SELECT H.No, H.Dt, H.Tm, H.Descr, H.Atf, H.Kind, Inv.GInvID, Cust.GSubDetailID, Moin.GAccID, T5.GSubDetailID,
        T6.GSubDetailID, H.D1, H.D2, H.D3, H.D4, H.D5, H.Girande, H.Dahande, H.Rate, H.Mashmol, @FinancialYear, 1, @GuCode
    FROM (SELECT [شماره] AS No, MAX([تاریخ]) AS Dt, MAX([ساعت]) AS Tm, MAX([شرح]) AS Descr, MAX([عطف]) AS Atf,
            MAX([کد نوع رسید انبار]) AS Kind, MAX([کد انبار]) AS InvCode, MAX([کد مشتری]) AS CustCode,
            MAX([کد معین طرف حساب]) AS MoinCode, MAX([کد سطح پنجم]) AS Code5, MAX([کد سطح ششم]) AS Code6,
            MAX([شرح 1]) AS D1, MAX([شرح 2]) AS D2, MAX([شرح 3]) AS D3, MAX([شرح 4]) AS D4, MAX([شرح 5]) AS D5,
            MAX([تحویل گیرنده]) AS Girande, MAX([تحویل دهنده]) AS Dahande, MAX([نرخ ارز]) AS Rate,
            MAX([کد مشمول مالیات]) AS Mashmol
        FROM dbo.ReceiptAssetsExcel
        WHERE ISNULL(GReceiptAssetsID, '00000000-0000-0000-0000-000000000000') NOT IN (SELECT GReceiptAssetsID FROM dbo.ReceiptAssets)
        GROUP BY [شماره]) AS H
        INNER JOIN dbo.tblInv AS Inv ON H.InvCode = Inv.InvCode
        INNER JOIN dbo.tblSubDetailGroup AS Cust ON H.CustCode = Cust.SubDetailCode
        LEFT OUTER JOIN dbo.tblCoding AS Moin ON H.MoinCode = Moin.AccCode
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON H.Code5 = T5.SubDetailCode
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON H.Code6 = T6.SubDetailCode

    -- The staged rows of the new receipts get their keys.
    UPDATE rse SET GReceiptAssetsID = RA.GReceiptAssetsID
    FROM dbo.ReceiptAssetsExcel AS rse
        INNER JOIN dbo.ReceiptAssets AS RA ON rse.[شماره] = RA.ReceiptAssetsNo
    WHERE RA.ReceiptAssetsID > @LastID AND RA.GCreatedBy = @GuCode AND RA.FinancialYear = @FinancialYear
        AND ISNULL(rse.GReceiptAssetsID, '00000000-0000-0000-0000-000000000000') NOT IN (SELECT GReceiptAssetsID FROM dbo.ReceiptAssets)

    -- The receipts that existed before take the staged values.
    UPDATE RA SET ReceiptAssetsNo = rse.[شماره], ReceiptAssetsDate = rse.[تاریخ], ReceiptAssetsTime = rse.[ساعت],
        ReceiptAssetsDesc = rse.[شرح], AtfNo = rse.[عطف], ReciveKindCode = rse.[کد نوع رسید انبار], GInvID = Inv.GInvID,
        GCustID = Cust.GSubDetailID, GMoinId = Moin.GAccID, GTafzil5Id = T5.GSubDetailID, GTafzil6Id = T6.GSubDetailID,
        ReceiptAssetsDesc1 = rse.[شرح 1], ReceiptAssetsDesc2 = rse.[شرح 2], ReceiptAssetsDesc3 = rse.[شرح 3],
        ReceiptAssetsDesc4 = rse.[شرح 4], ReceiptAssetsDesc5 = rse.[شرح 5], TahvilGirande = rse.[تحویل گیرنده],
        TahvilDahande = rse.[تحویل دهنده], CurrencyRate = rse.[نرخ ارز], MashmolKindCode = rse.[کد مشمول مالیات],
        GLastUpdatedBy = @GuCode
    FROM dbo.ReceiptAssets AS RA
        INNER JOIN dbo.ReceiptAssetsExcel AS rse ON RA.GReceiptAssetsID = rse.GReceiptAssetsID
        INNER JOIN dbo.tblInv AS Inv ON rse.[کد انبار] = Inv.InvCode
        INNER JOIN dbo.tblSubDetailGroup AS Cust ON rse.[کد مشتری] = Cust.SubDetailCode
        LEFT OUTER JOIN dbo.tblCoding AS Moin ON rse.[کد معین طرف حساب] = Moin.AccCode
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON rse.[کد سطح پنجم] = T5.SubDetailCode
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON rse.[کد سطح ششم] = T6.SubDetailCode
    WHERE RA.ReceiptAssetsID <= @LastID

    DELETE FROM dbo.ReceiptAssetsItem WHERE GReceiptAssetsID IN (SELECT GReceiptAssetsID FROM dbo.ReceiptAssetsExcel)
    INSERT INTO dbo.ReceiptAssetsItem (GReceiptAssetsID, GInvId, GKalaID, Quantityv1, UnitPrice, RadyabiNo, SefareshNo,
        Descript, VATOption, VATPrice, RowCostPercent, RowCostPrice, DiscountPrice, OtherCost)
    SELECT rse.GReceiptAssetsID, Inv.GInvID, kla.GKalaID, rse.[مقدار], rse.[مبلغ واحد], rse.[شماره ردیابی],
        rse.[شماره سفارش], rse.[شرح کالا], rse.VatOption, rse.[مبلغ VAT], rse.[درصد اضافات], rse.[مبلغ اضافات], 0, 0
    FROM dbo.ReceiptAssetsExcel AS rse
        INNER JOIN dbo.ReceiptAssets AS RA ON rse.GReceiptAssetsID = RA.GReceiptAssetsID
        INNER JOIN dbo.View_KalaService AS kla ON rse.[کد کالا] = kla.KalaNo
        INNER JOIN dbo.tblInv AS Inv ON rse.[کد انبار کالا] = Inv.InvCode

    DELETE FROM dbo.OtherCostAssets WHERE GRecieptAssetsId IN (SELECT GReceiptAssetsID FROM dbo.ReceiptAssetsExcel)
    INSERT INTO dbo.OtherCostAssets (GRecieptAssetsId, Description, Price, PardakhtTypeCode, GOtherCostStockTypeID,
        GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id)
    SELECT R.GReceiptAssetsID, rso.[توضیحات], rso.[مبلغ], rso.[کد نوع پرداخت], osc.GOtherCostStockTypeID,
        Codn.GAccID, T.GSubDetailID, T5.GSubDetailID, T6.GSubDetailID
    FROM dbo.ReceiptAssetsExcelOtherCost AS rso
        INNER JOIN (SELECT DISTINCT rse.[شماره] AS No, rse.GReceiptAssetsID FROM dbo.ReceiptAssetsExcel AS rse
            INNER JOIN dbo.ReceiptAssets AS RA ON rse.GReceiptAssetsID = RA.GReceiptAssetsID) AS R ON rso.[شماره رسید] = R.No
        INNER JOIN dbo.tblCoding AS Codn ON rso.[کد معین] = Codn.AccCode
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T ON rso.[کد تفصیل] = T.SubDetailCode
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON rso.[کد سطح 5] = T5.SubDetailCode
        LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON rso.[کد سطح 6] = T6.SubDetailCode
        LEFT OUTER JOIN dbo.OtherCostStockType AS osc ON rso.[کد نوع هزینه] = osc.OtherCostStockTypeCode
END
GO

-- ReceiptAssetsItemDAL
CREATE PROCEDURE dbo.usp_ReceiptAssetsItemInsert
    @GReceiptAssetsID uniqueidentifier, @GInvId uniqueidentifier, @GKalaID uniqueidentifier, @KalaName nvarchar(250) = NULL,
    @GAttachFileId uniqueidentifier, @QualityCode tinyint, @Quantityv1 decimal(18,2), @UnitPrice decimal(18,2),
    @VATOption int, @RowCostPrice decimal(18,2), @RowCostPercent decimal(18,2), @OtherCost decimal(18,2),
    @RadyabiNo nvarchar(50) = NULL, @SefareshNo nvarchar(50) = NULL, @GCompanyID uniqueidentifier,
    @GKalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18,2), @CurrencyPrice decimal(18,2), @VATPrice decimal(18,2),
    @Descript nvarchar(250) = NULL, @DiscountPercent decimal(18,2), @DiscountPrice decimal(18,2),
    @GAccID uniqueidentifier, @GSubDetailID uniqueidentifier, @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier,
    @GFOPayKalaID uniqueidentifier, @GFOPayMahmolehID uniqueidentifier, @GKalaOrderID uniqueidentifier,
    @GMuPayKalaID uniqueidentifier, @GMuPayMahmooleID uniqueidentifier, @GMuOrderID uniqueidentifier, @IsAward bit,
    @GChattelsKindID uniqueidentifier, @GBranchID uniqueidentifier, @DemolTypeCode tinyint, @DemolTypeYear tinyint,
    @GDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GReceiptAssetsItemID uniqueidentifier
    SET @GReceiptAssetsItemID = NEWID()
    INSERT INTO dbo.ReceiptAssetsItem (GReceiptAssetsItemID, GReceiptAssetsID, GInvId, GKalaID, KalaName, GAttachFileId,
        QualityCode, Quantityv1, UnitPrice, VATOption, RowCostPrice, RowCostPercent, OtherCost, RadyabiNo, SefareshNo,
        GCompanyID, GKalaSecUnitID, SecUnitQuantity, CurrencyPrice, VATPrice, Descript, DiscountPercent, DiscountPrice,
        GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GFOPayKalaID, GFOPayMahmolehID, GKalaOrderID, GMuPayKalaID,
        GMuPayMahmooleID, GMuOrderID, IsAward, GChattelsKindID, GBranchID, DemolTypeCode, DemolTypeYear, GDivisionID)
    VALUES (@GReceiptAssetsItemID, @GReceiptAssetsID, @GInvId, @GKalaID, @KalaName, @GAttachFileId,
        @QualityCode, @Quantityv1, @UnitPrice, @VATOption, @RowCostPrice, @RowCostPercent, @OtherCost, @RadyabiNo, @SefareshNo,
        @GCompanyID, @GKalaSecUnitID, @SecUnitQuantity, @CurrencyPrice, @VATPrice, @Descript, @DiscountPercent, @DiscountPrice,
        @GAccID, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @GFOPayKalaID, @GFOPayMahmolehID, @GKalaOrderID, @GMuPayKalaID,
        @GMuPayMahmooleID, @GMuOrderID, @IsAward, @GChattelsKindID, @GBranchID, @DemolTypeCode, @DemolTypeYear, @GDivisionID)
    SELECT @GReceiptAssetsItemID AS GReceiptAssetsItemID
END
GO
CREATE PROCEDURE dbo.usp_ReceiptAssetsItemSelectByGReceiptAssetsID
    @GReceiptAssetsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ReceiptAssetsItem WHERE GReceiptAssetsID = @GReceiptAssetsID ORDER BY ReceiptAssetsItemID
END
GO
CREATE PROCEDURE dbo.usp_ReceiptAssetsItemSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.View_ReceiptAssetsItem ORDER BY ReceiptAssetsItemID
END
GO
-- The first receipt line of the goods (of any goods for a NULL key), or none.
CREATE PROCEDURE dbo.usp_ReceiptAssetsItemSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 GReceiptAssetsItemID FROM dbo.ReceiptAssetsItem
    WHERE @GKalaID IS NULL OR GKalaID = @GKalaID
    ORDER BY ReceiptAssetsItemID
END
GO
CREATE PROCEDURE dbo.usp_ReceiptAssetsItemDeleteByGReceiptAssetsID
    @GReceiptAssetsID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ReceiptAssetsItem WHERE GReceiptAssetsID = @GReceiptAssetsID
END
GO

-- OtherCostAssetsDAL
CREATE PROCEDURE dbo.usp_OtherCostAssetsInsert
    @Description nvarchar(250) = NULL, @Price decimal(18,2), @GRecieptAssetsId uniqueidentifier, @GCompanyID uniqueidentifier,
    @GMoinId uniqueidentifier, @GTafzilId uniqueidentifier, @GTafzil5Id uniqueidentifier, @GTafzil6Id uniqueidentifier,
    @GOtherCostStockTypeID uniqueidentifier, @PardakhtTypeCode tinyint, @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18,2), @CurrencyRate decimal(18,2)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GId uniqueidentifier
    SET @GId = NEWID()
    INSERT INTO dbo.OtherCostAssets (GId, Description, Price, GRecieptAssetsId, GCompanyID, GMoinId, GTafzilId, GTafzil5Id,
        GTafzil6Id, GOtherCostStockTypeID, PardakhtTypeCode, GCurrencyTypeID, CurrencyPrice, CurrencyRate)
    VALUES (@GId, @Description, @Price, @GRecieptAssetsId, @GCompanyID, @GMoinId, @GTafzilId, @GTafzil5Id,
        @GTafzil6Id, @GOtherCostStockTypeID, @PardakhtTypeCode, @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate)
    SELECT @GId AS GId
END
GO
CREATE PROCEDURE dbo.usp_OtherCostAssetsDeleteByGRecieptAssetsId
    @GRecieptAssetsId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.OtherCostAssets WHERE GRecieptAssetsId = @GRecieptAssetsId
END
GO
