-- Area D: the chattels register as the DAL reads it.
-- Cost centres (Kind 1) and projects (Kind 2) with their detail account; GID is the GcbID or
-- GProjectInfoID that other tables hold (ChattelsInfo.GcbID, ChangeFact.GCostCenterID ...).
-- Only those with a detail account: SelectAllCenterProject parses GSubDetailID without a check.
CREATE VIEW dbo.View_CenterProjects AS
SELECT 1 AS Kind, CB.GcbID AS GID, CB.GSubDetailID, SD.SubDetailCode, SD.SubDetailName
FROM dbo.tblCenterBase AS CB
    INNER JOIN dbo.tblSubDetailGroup AS SD ON CB.GSubDetailID = SD.GSubDetailID
UNION ALL
SELECT 2 AS Kind, P.GProjectInfoID AS GID, P.GSubDetailID, SD.SubDetailCode, SD.SubDetailName
FROM dbo.ProjectInfo AS P
    INNER JOIN dbo.tblSubDetailGroup AS SD ON P.GSubDetailID = SD.GSubDetailID
GO
-- Every chattel with the names of what it refers to. BuyDate stays Gregorian (the DAL shows it
-- Shamsi); GDivisionID is an AssetsDivision, as ChattelsInfoForExcelDAL joins it.
CREATE VIEW dbo.View_ChattelsInfo AS
SELECT CI.ChattelsID, CI.GChattelsID, CI.ChattelsNo, CI.ChattelsName, CI.PlaqueNo, CI.BarCode,
    CI.GChattelsKindID, CK.ChattelsKindName, CI.GKalaID, K.KalaNo, K.KalaName,
    CI.GDivisionID, AD.AssetsDivisionName AS DivisionName, CI.GCreatTypeID, CCT.CreatTypeName,
    CI.TransferableCode, CT.TransferableName, CI.DemolTypeCode, DT.DemolTypeName, CI.DemolTypeYear,
    CI.BuyDate, CI.ChattelsBuyDate, CI.ChattelsSaleDate, CI.BuyPrice, CI.FixDemolYear, CI.FixDemolPrice,
    CI.MaxPrice, CI.PayPrice, CI.Bime, CI.Description, CI.GarantyDate, CI.AssetsStatusCode,
    CI.GcbID, CP.SubDetailName AS cbName, CI.GstID, S.stName, CI.GBranchID, B.BranchCode, B.BranchName,
    CI.GProjectId, P.ProjectInfoName, CI.GMahalEsteghrarID, CI.GReceiptAssetsID,
    CI.GSubDetailID5, SD5.SubDetailCode AS SubDetailCode5, SD5.SubDetailName AS SubDetailName5,
    CI.GSubDetailID6, SD6.SubDetailCode AS SubDetailCode6, SD6.SubDetailName AS SubDetailName6
FROM dbo.ChattelsInfo AS CI
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblKala AS K ON CI.GKalaID = K.GKalaID
    LEFT OUTER JOIN dbo.AssetsDivision AS AD ON CI.GDivisionID = AD.GAssetsDivisionID
    LEFT OUTER JOIN dbo.ChattelsCreatType AS CCT ON CI.GCreatTypeID = CCT.GCreatTypeID
    LEFT OUTER JOIN dbo.ChattelsTransferable AS CT ON CI.TransferableCode = CT.TransferableCode
    LEFT OUTER JOIN dbo.DemolType AS DT ON CI.DemolTypeCode = DT.DemolTypeCode
    LEFT OUTER JOIN dbo.View_CenterProjects AS CP ON CI.GcbID = CP.GID
    LEFT OUTER JOIN dbo.Structures AS S ON CI.GstID = S.GstID
    LEFT OUTER JOIN dbo.Branches AS B ON CI.GBranchID = B.GBranchID
    LEFT OUTER JOIN dbo.ProjectInfo AS P ON CI.GProjectId = P.GProjectInfoID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD5 ON CI.GSubDetailID5 = SD5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD6 ON CI.GSubDetailID6 = SD6.GSubDetailID
GO
-- The change facts of each chattel (ChangeFact), with the chattel's own values beside each fact.
-- FactDate is the fact's Shamsi text. The receiver (TahvilGirande) of a fact is its approving
-- person GOkPers, a detail account. PayPrice is what a fact brings to the chattel's value: the
-- chattel's PayPrice on its first fact (by FactDate, then entry), 0 on later ones, so that a sum over
-- the facts before a date (ChangeFactDAL's opening book value) counts the chattel once.
CREATE VIEW dbo.View_ChattelsFact AS
SELECT CF.ChangeFactID, CF.GChangeFactID, CF.GChattelsID, CI.ChattelsNo, CI.ChattelsName, CI.PlaqueNo,
    CI.DemolTypeCode, CI.DemolTypeYear, CI.BuyPrice, CI.FixDemolYear, CI.FixDemolPrice,
    CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.ChangeFact AS E WHERE E.GChattelsID = CF.GChattelsID
        AND (E.FactDate < CF.FactDate OR E.FactDate = CF.FactDate AND E.ChangeFactID < CF.ChangeFactID))
        THEN CI.PayPrice ELSE 0 END AS PayPrice,
    CI.AssetsStatusCode, CI.ChattelsSaleDate, CI.GSubDetailID5, CI.GSubDetailID6,
    CF.FactDate, CF.GCostCenterID, CP.SubDetailName AS CostCenterName, CF.GStructureID, S.stName AS StructureName,
    CF.ChattelsActID, CA.ChattelsActName, CF.OkNo, CF.OkDate, CF.GOkPers,
    CF.GOkPers AS GTahvilGirandeID, TG.SubDetailName AS TahvilGirande, CF.Description, CF.SellPrice
FROM dbo.ChangeFact AS CF
    INNER JOIN dbo.ChattelsInfo AS CI ON CF.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.View_CenterProjects AS CP ON CF.GCostCenterID = CP.GID
    LEFT OUTER JOIN dbo.Structures AS S ON CF.GStructureID = S.GstID
    LEFT OUTER JOIN dbo.ChattelsAct AS CA ON CF.ChattelsActID = CA.ChattelsActID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS TG ON CF.GOkPers = TG.GSubDetailID
GO
