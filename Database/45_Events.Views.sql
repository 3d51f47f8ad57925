-- Area E: chattel events and costs with the names of what they refer to.
-- A change fact with its names: the cost centre or project (View_CenterProjects), the site, the act
-- and the approving person GOkPers (a detail account). ChangeFactDAL's converter reads these.
CREATE VIEW dbo.View_ChangeFact AS
SELECT CF.ChangeFactID, CF.GChangeFactID, CF.GChattelsID, CF.FactDate,
    CF.GCostCenterID, CP.SubDetailName AS CostCenterName, CF.GStructureID, S.stName AS StructureName,
    CF.ChattelsActID, CA.ChattelsActName, CF.OkNo, CF.OkDate, CF.GOkPers, OP.SubDetailName AS OkPersName,
    CF.Description, CF.SellPrice
FROM dbo.ChangeFact AS CF
    LEFT OUTER JOIN dbo.View_CenterProjects AS CP ON CF.GCostCenterID = CP.GID
    LEFT OUTER JOIN dbo.Structures AS S ON CF.GStructureID = S.GstID
    LEFT OUTER JOIN dbo.ChattelsAct AS CA ON CF.ChattelsActID = CA.ChattelsActID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS OP ON CF.GOkPers = OP.GSubDetailID
GO
-- A change payment with its type and the approving person's name (PersonName, a detail account).
CREATE VIEW dbo.View_ChangePay AS
SELECT P.ChangePayID, P.GChangePayID, P.ChangePayName, P.GChattelsID, P.ChangePayTypeCode, T.ChangePayTypeName,
    P.ChangePayDate, P.ChangePayPrice, P.FixDemolYear, P.FixDemolPrice, P.OkNo, P.OkDate,
    P.GOkPers, OP.SubDetailName AS PersonName, P.Description
FROM dbo.ChangePay AS P
    LEFT OUTER JOIN dbo.ChangePayType AS T ON P.ChangePayTypeCode = T.ChangePayTypeCode
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS OP ON P.GOkPers = OP.GSubDetailID
GO
-- A major repair with its centre (tblCenterBase), site and chattel names.
CREATE VIEW dbo.View_AssetsBasicRepair AS
SELECT R.AssetsBasicRepairID, R.GAssetsBasicRepairID, R.AssetsBasicRepairNo, R.AssetsBasicRepairLetterNo,
    R.DateRegister, R.DateLetter, R.GcbID, CB.cbName, R.GstID, ST.stName, R.GChattelsID, CI.ChattelsName,
    R.Description, R.Cost
FROM dbo.AssetsBasicRepair AS R
    LEFT OUTER JOIN dbo.tblCenterBase AS CB ON R.GcbID = CB.GcbID
    LEFT OUTER JOIN dbo.Structures AS ST ON R.GstID = ST.GstID
    LEFT OUTER JOIN dbo.ChattelsInfo AS CI ON R.GChattelsID = CI.GChattelsID
GO
