-- Area F: receipts. OtherCostAssetsDAL names the receipt table tblReceiptAssets: the same table.
CREATE VIEW dbo.tblReceiptAssets AS
SELECT * FROM dbo.ReceiptAssets
GO
-- Stores and goods as the receipt queries read them.
CREATE VIEW dbo.View_Inv AS
SELECT GInvID, InvCode, InvName FROM dbo.tblInv
GO
CREATE VIEW dbo.View_KalaService AS
SELECT GKalaID, KalaNo, KalaName, vahed1, SerialForce FROM dbo.tblKala
GO
-- The goods with their group (a subgroup, code4/name4) and the groups above it: group (3),
-- head group (2) and class (1).
CREATE VIEW dbo.View_KalaServiceWithGroup AS
SELECT K.GKalaID, K.KalaNo, K.KalaName, K.vahed1, K.KalaDesc, K.KalaDesc2, K.KalaDesc3, K.KalaDesc4,
    K.barCode, K.SerialForce, G4.GroupName,
    G1.GroupCode AS code1, G1.GroupName AS name1, G2.GroupCode AS code2, G2.GroupName AS name2,
    G3.GroupCode AS code3, G3.GroupName AS name3, G4.GroupCode AS code4, G4.GroupName AS name4
FROM dbo.tblKala AS K
    LEFT OUTER JOIN dbo.tblKalaGroup AS G4 ON K.GGroupID = G4.GGroupID
    LEFT OUTER JOIN dbo.tblKalaGroup AS G3 ON G4.GParentID = G3.GGroupID
    LEFT OUTER JOIN dbo.tblKalaGroup AS G2 ON G3.GParentID = G2.GGroupID
    LEFT OUTER JOIN dbo.tblKalaGroup AS G1 ON G2.GParentID = G1.GGroupID
GO
-- A receipt with the codes and names of its store, customer, accounts, voucher, currency, kind
-- and users.
CREATE VIEW dbo.View_ReceiptAssets AS
SELECT RA.ReceiptAssetsID, RA.GReceiptAssetsID, RA.GCompanyID, RA.ReceiptAssetsNo, RA.ReceiptAssetsDate,
    RA.ReceiptAssetsTime, RA.ReceiptAssetsDesc, RA.ReceiptAssetsDesc1, RA.ReceiptAssetsDesc2, RA.ReceiptAssetsDesc3,
    RA.ReceiptAssetsDesc4, RA.ReceiptAssetsDesc5, RA.TahvilDahande, RA.TahvilGirande,
    RA.ReciveKindCode, RK.ReciveKindName, RA.RegDate, RA.FinancialYear, RA.FinalStatusCode, FS.Title AS FinalStatusTitle,
    RA.AtfNo, RA.OtherCost, RA.Discount, RA.DiscountPercent, RA.Tax,
    RA.GInvID, Inv.InvCode, Inv.InvName,
    RA.GCustID, Cust.SubDetailCode AS CustomerNo, Cust.SubDetailName AS CustName,
    RA.GMoinId, Moin.AccCode AS MoinCode, Moin.AccName AS MoinName,
    RA.GTafzil5Id, T5.SubDetailCode AS Tafzil5Code, T5.SubDetailName AS Tafzil5Name,
    RA.GTafzil6Id, T6.SubDetailCode AS Tafzil6Code, T6.SubDetailName AS Tafzil6Name,
    RA.GAccId, RA.GInvTafzilId, RA.GInvTafzilId5, RA.GInvTafzilId6, RA.GBillStockID,
    RA.GSanadID, S.SanadNo, RA.GPardakhtID,
    RA.GCurrencyTypeID, CT.CurrencyTypeName, CT.CurrencyTypeEName, RA.CurrencyRate,
    RA.IsLegal, RA.MashmolKindCode, RA.PishPardakhtPrice, RA.GPishPardakhtAccId,
    RA.GPishPardakhtTafzilId, RA.GPishPardakhtTafzilId5, RA.GPishPardakhtTafzilId6, RA.SentStatusCode,
    RA.GCreatedBy, UC.uName AS CreatedByName, RA.CreatedDate,
    RA.GLastUpdatedBy, UL.uName AS LastUpdatedByName, RA.LastUpdatedDate,
    RA.GOkBy, UO.uName AS OkByName, RA.OkDate
FROM dbo.ReceiptAssets AS RA
    LEFT OUTER JOIN dbo.AssetsReciveKind AS RK ON RA.ReciveKindCode = RK.ReciveKindCode
    LEFT OUTER JOIN dbo.FinalStatus AS FS ON RA.FinalStatusCode = FS.Code
    LEFT OUTER JOIN dbo.tblInv AS Inv ON RA.GInvID = Inv.GInvID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Cust ON RA.GCustID = Cust.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS Moin ON RA.GMoinId = Moin.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON RA.GTafzil5Id = T5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON RA.GTafzil6Id = T6.GSubDetailID
    LEFT OUTER JOIN dbo.tblSanad AS S ON RA.GSanadID = S.GSanadID
    LEFT OUTER JOIN dbo.CurrencyType AS CT ON RA.GCurrencyTypeID = CT.GCurrencyTypeID
    LEFT OUTER JOIN dbo.TUA_User AS UC ON RA.GCreatedBy = UC.GuCode
    LEFT OUTER JOIN dbo.TUA_User AS UL ON RA.GLastUpdatedBy = UL.GuCode
    LEFT OUTER JOIN dbo.TUA_User AS UO ON RA.GOkBy = UO.GuCode
GO
-- A receipt line with its store, goods, second unit, account, branch, chattels kind, division and
-- depreciation type. KalaName is the line's own name, else the goods' name.
CREATE VIEW dbo.View_ReceiptAssetsItem AS
SELECT RI.ReceiptAssetsItemID, RI.GReceiptAssetsItemID, RI.GReceiptAssetsID, RI.GCompanyID,
    RI.GInvId, Inv.InvCode, Inv.InvName,
    RI.GKalaID, K.KalaNo, ISNULL(RI.KalaName, K.KalaName) AS KalaName, K.vahed1, RI.GAttachFileId,
    RI.QualityCode, RI.Quantityv1, RI.UnitPrice, RI.VATOption, RI.VATPrice, RI.RowCostPercent, RI.RowCostPrice,
    RI.OtherCost, RI.CurrencyPrice, RI.DiscountPercent, RI.DiscountPrice, RI.RadyabiNo, RI.SefareshNo, RI.Descript,
    RI.GKalaSecUnitID, SU.SecUnitName, RI.SecUnitQuantity,
    RI.GAccID, Acc.AccCode, Acc.AccName, RI.GSubDetailID, RI.GSubDetailID5, RI.GSubDetailID6,
    RI.GBranchID, B.BranchCode, B.BranchName,
    RI.GChattelsKindID, CK.ChattelsKindName, RI.GDivisionID, AD.AssetsDivisionName,
    RI.DemolTypeCode, DT.DemolTypeName, RI.DemolTypeYear, RI.IsAward,
    RI.GFOPayKalaID, RI.GFOPayMahmolehID, RI.GKalaOrderID, RI.GMuPayKalaID, RI.GMuPayMahmooleID, RI.GMuOrderID
FROM dbo.ReceiptAssetsItem AS RI
    LEFT OUTER JOIN dbo.tblInv AS Inv ON RI.GInvId = Inv.GInvID
    LEFT OUTER JOIN dbo.tblKala AS K ON RI.GKalaID = K.GKalaID
    LEFT OUTER JOIN dbo.tblSecondaryUnits AS SU ON RI.GKalaSecUnitID = SU.GSecUnitID
    LEFT OUTER JOIN dbo.tblCoding AS Acc ON RI.GAccID = Acc.GAccID
    LEFT OUTER JOIN dbo.Branches AS B ON RI.GBranchID = B.GBranchID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON RI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.AssetsDivision AS AD ON RI.GDivisionID = AD.GAssetsDivisionID
    LEFT OUTER JOIN dbo.DemolType AS DT ON RI.DemolTypeCode = DT.DemolTypeCode
GO
