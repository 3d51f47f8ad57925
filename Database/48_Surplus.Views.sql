-- Area H: surplus declarations, use of surplus and revaluations with the names of what they refer
-- to. The centre names (cbName) come from tblCenterBase, the site names (stName) from Structures.
CREATE VIEW dbo.View_AssetsSurPlus AS
SELECT S.AssetsSurPlusID, S.GAssetsSurPlusID, S.AssetsSurPlusNo, S.AssetsSurPlusLetterNo, S.DateRegister, S.DateLetter,
    S.GcbID, CB.cbName, S.GstID, ST.stName
FROM dbo.AssetsSurPlus AS S
    LEFT OUTER JOIN dbo.tblCenterBase AS CB ON S.GcbID = CB.GcbID
    LEFT OUTER JOIN dbo.Structures AS ST ON S.GstID = ST.GstID
GO
CREATE VIEW dbo.View_AssetsSurPlusDetail AS
SELECT D.AssetsSurPlusDetailID, D.GAssetsSurPlusDetailID, D.GAssetsSurPlusID, D.GChattelsID,
    CI.ChattelsName, CI.ChattelsNo, CK.ChattelsKindName, CI.PlaqueNo, K.KalaName
FROM dbo.AssetsSurPlusDetail AS D
    LEFT OUTER JOIN dbo.ChattelsInfo AS CI ON D.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblKala AS K ON CI.GKalaID = K.GKalaID
GO
-- AssetsUseSurPlusDAL reads it with SELECT *. The dates are stored as Shamsi text and read back as
-- ShDateRegister and ShDateLetter; branch and detail accounts with their codes and names.
CREATE VIEW dbo.View_AssetsUseSurPlus AS
SELECT U.AssetsUseSurPlusID, U.GAssetsUseSurPlusID, U.AssetsUseSurPlusNo, U.AssetsUseSurPlusLetterNo,
    U.DateRegister, U.DateLetter, U.DateRegister AS ShDateRegister, U.DateLetter AS ShDateLetter,
    U.GcbID, CB.cbName, U.GBranchId, B.BranchCode, B.BranchName,
    U.GSubDetailId, S4.SubDetailCode, S4.SubDetailName,
    U.GSubDetailID5, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    U.GSubDetailID6, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6
FROM dbo.AssetsUseSurPlus AS U
    LEFT OUTER JOIN dbo.tblCenterBase AS CB ON U.GcbID = CB.GcbID
    LEFT OUTER JOIN dbo.Branches AS B ON U.GBranchId = B.GBranchID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS S4 ON U.GSubDetailId = S4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS S5 ON U.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS S6 ON U.GSubDetailID6 = S6.GSubDetailID
GO
-- Description is the chattel's own.
CREATE VIEW dbo.View_AssetsUseSurPlusDetail AS
SELECT D.AssetsUseSurPlusDetailID, D.GAssetsUseSurPlusDetailID, D.GAssetsUseSurPlusID, D.GChattelsID,
    CI.ChattelsName, CI.ChattelsNo, CK.ChattelsKindName, CI.PlaqueNo, K.KalaName, CI.Description
FROM dbo.AssetsUseSurPlusDetail AS D
    LEFT OUTER JOIN dbo.ChattelsInfo AS CI ON D.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblKala AS K ON CI.GKalaID = K.GKalaID
GO
CREATE VIEW dbo.View_AssetsRevaluation AS
SELECT R.AssetsRevaluationID, R.GAssetsRevaluationID, R.AssetsRevaluationNo, R.AssetsRevaluationLetterNo,
    R.DateRegister, R.DateLetter, R.GcbID, CB.cbName, R.GstID, ST.stName
FROM dbo.AssetsRevaluation AS R
    LEFT OUTER JOIN dbo.tblCenterBase AS CB ON R.GcbID = CB.GcbID
    LEFT OUTER JOIN dbo.Structures AS ST ON R.GstID = ST.GstID
GO
-- BuyPrice is the line's new price; BuyPriceBase the chattel's own price (0 where it has none).
CREATE VIEW dbo.View_AssetsRevaluationDetail AS
SELECT D.AssetsRevaluationDetailID, D.GAssetsRevaluationDetailID, D.GAssetsRevaluationID, D.GChattelsID, D.BuyPrice,
    CI.ChattelsName, CI.ChattelsNo, CK.ChattelsKindName, CI.PlaqueNo, K.KalaName, ISNULL(CI.BuyPrice, 0) AS BuyPriceBase
FROM dbo.AssetsRevaluationDetail AS D
    LEFT OUTER JOIN dbo.ChattelsInfo AS CI ON D.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblKala AS K ON CI.GKalaID = K.GKalaID
GO
