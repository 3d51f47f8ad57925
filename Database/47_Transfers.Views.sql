-- Area G: transfers, exits from the organisation and sales with the names of what they refer to.
-- The centre names (cbName) come from tblCenterBase directly.
CREATE VIEW dbo.View_AssetsTransfer AS
SELECT T.AssetsTransferID, T.GAssetsTransferID, T.AssetsTransferNo, T.AssetsTransferLetterNo, T.[Date], T.DateLetter,
    T.GcbID, T.GTocbID, CB.cbName, TCB.cbName AS TocbName, T.TransferStatusCode,
    T.GstID, ST.stName, T.GTostID, TST.stName AS TostName,
    T.GSubDetailID5, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    T.GSubDetailID6, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6
FROM dbo.AssetsTransfer AS T
    LEFT OUTER JOIN dbo.tblCenterBase AS CB ON T.GcbID = CB.GcbID
    LEFT OUTER JOIN dbo.tblCenterBase AS TCB ON T.GTocbID = TCB.GcbID
    LEFT OUTER JOIN dbo.Structures AS ST ON T.GstID = ST.GstID
    LEFT OUTER JOIN dbo.Structures AS TST ON T.GTostID = TST.GstID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS S5 ON T.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS S6 ON T.GSubDetailID6 = S6.GSubDetailID
GO
-- PlaqueNo is the one stored with the line.
CREATE VIEW dbo.View_AssetsTransferDetail AS
SELECT D.AssetsTransferDetailID, D.GAssetsTransferDetailID, D.GAssetsTransferID, D.GChattelsID, D.PlaqueNo,
    CI.ChattelsName, CI.ChattelsNo, CK.ChattelsKindName, K.KalaName
FROM dbo.AssetsTransferDetail AS D
    LEFT OUTER JOIN dbo.ChattelsInfo AS CI ON D.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblKala AS K ON CI.GKalaID = K.GKalaID
GO
CREATE VIEW dbo.View_AssetsExitFromOrgan AS
SELECT E.AssetsExitFromOrganID, E.GAssetsExitFromOrganID, E.AssetsExitFromOrganNo, E.AssetsExitFromOrganLetterNo,
    E.DateRegister, E.DateLetter, E.GcbID, CB.cbName, E.ExitStatusCode, E.GstID, ST.stName,
    E.GExitOfOrganizationID, EO.ExitOfOrganizationName,
    E.GAccID, A.AccName, A.AccCode,
    E.GTafzilId, T4.SubDetailCode AS TafzilCode, T4.SubDetailName AS TafzilName,
    E.GTafzil5Id, T5.SubDetailCode AS TafzilCode5, T5.SubDetailName AS TafzilName5,
    E.GTafzil6Id, T6.SubDetailCode AS TafzilCode6, T6.SubDetailName AS TafzilName6,
    E.GAccIDCB, ACB.AccName AS AccNameCB, ACB.AccCode AS AccCodeCB,
    E.GTafzilIdCB, T4CB.SubDetailCode AS TafzilCodeCB, T4CB.SubDetailName AS TafzilNameCB,
    E.GTafzil5IdCB, T5CB.SubDetailCode AS TafzilCode5CB, T5CB.SubDetailName AS TafzilName5CB,
    E.GTafzil6IdCB, T6CB.SubDetailCode AS TafzilCode6CB, T6CB.SubDetailName AS TafzilName6CB,
    E.GSanadID, E.FinancialYear, E.ForSale
FROM dbo.AssetsExitFromOrgan AS E
    LEFT OUTER JOIN dbo.tblCenterBase AS CB ON E.GcbID = CB.GcbID
    LEFT OUTER JOIN dbo.Structures AS ST ON E.GstID = ST.GstID
    LEFT OUTER JOIN dbo.ExitOfOrganization AS EO ON E.GExitOfOrganizationID = EO.GExitOfOrganizationID
    LEFT OUTER JOIN dbo.tblCoding AS A ON E.GAccID = A.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T4 ON E.GTafzilId = T4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON E.GTafzil5Id = T5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON E.GTafzil6Id = T6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS ACB ON E.GAccIDCB = ACB.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T4CB ON E.GTafzilIdCB = T4CB.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5CB ON E.GTafzil5IdCB = T5CB.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6CB ON E.GTafzil6IdCB = T6CB.GSubDetailID
GO
-- BuyPrice, GReceiptAssetsID and GChattelsKindID are the chattel's own (read by the per-exit list).
CREATE VIEW dbo.View_AssetsExitFromOrganDetail AS
SELECT D.AssetsExitFromOrganDetailID, D.GAssetsExitFromOrganDetailID, D.GAssetsExitFromOrganID, D.GChattelsID,
    CI.ChattelsName, CI.ChattelsNo, CK.ChattelsKindName, CI.PlaqueNo, K.KalaName, D.AssetsExitPrice,
    CI.BuyPrice, CI.GReceiptAssetsID, CI.GChattelsKindID
FROM dbo.AssetsExitFromOrganDetail AS D
    LEFT OUTER JOIN dbo.ChattelsInfo AS CI ON D.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblKala AS K ON CI.GKalaID = K.GKalaID
GO
CREATE VIEW dbo.View_AssetsSelling AS
SELECT S.AssetsSellingID, S.GAssetsSellingID, S.AssetsSellingNo, S.AssetsSellingLetterNo, S.DateRegister, S.DateLetter,
    S.GcbID, CB.cbName, S.GstID, ST.stName
FROM dbo.AssetsSelling AS S
    LEFT OUTER JOIN dbo.tblCenterBase AS CB ON S.GcbID = CB.GcbID
    LEFT OUTER JOIN dbo.Structures AS ST ON S.GstID = ST.GstID
GO
-- A sale line is read back with the chattel's int ChattelsID, so only lines of existing chattels.
CREATE VIEW dbo.View_AssetsSellingDetail AS
SELECT D.AssetsSellingDetailID, D.GAssetsSellingDetailID, D.GAssetsSellingID, D.GChattelsID, CI.ChattelsID,
    CI.ChattelsName, CI.ChattelsNo, CK.ChattelsKindName, CI.PlaqueNo, K.KalaName
FROM dbo.AssetsSellingDetail AS D
    INNER JOIN dbo.ChattelsInfo AS CI ON D.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblKala AS K ON CI.GKalaID = K.GKalaID
GO
