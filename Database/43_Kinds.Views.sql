-- Area C: kinds with the codes and names of their accounts and detail accounts (read by
-- ChattelsKindDAL), divisions with their kind, and division-goods links with their goods.
CREATE VIEW dbo.View_ChattelsKind AS
SELECT CK.ChattelsKindID, CK.GChattelsKindID, CK.ChattelsKindCode, CK.ChattelsKindName,
    CK.GSubDetailId, SD.SubDetailCode, SD.SubDetailName,
    CK.CostGAccID, CC.AccCode AS CostAccCode, CC.AccName AS CostAccName,
    CK.CostTafzil4Kind, CK.CostTafzil5Kind, CK.CostTafzil6Kind,
    CK.CostTafzilID4, C4.SubDetailCode AS CostTafzilID4Code, C4.SubDetailName AS CostTafzilID4Name,
    CK.CostTafzilID5, C5.SubDetailCode AS CostTafzilID5Code, C5.SubDetailName AS CostTafzilID5Name,
    CK.CostTafzilID6, C6.SubDetailCode AS CostTafzilID6Code, C6.SubDetailName AS CostTafzilID6Name,
    CK.EAGAccID, EA.AccCode AS EAAccCode, EA.AccName AS EAAccName,
    CK.EATafzil4Kind, CK.EATafzil5Kind, CK.EATafzil6Kind,
    CK.EATafzilID4, E4.SubDetailCode AS EATafzilID4Code, E4.SubDetailName AS EATafzilID4Name,
    CK.EATafzilID5, E5.SubDetailCode AS EATafzilID5Code, E5.SubDetailName AS EATafzilID5Name,
    CK.EATafzilID6, E6.SubDetailCode AS EATafzilID6Code, E6.SubDetailName AS EATafzilID6Name,
    CK.AssetGAccID, CK.PayableGAccID
FROM dbo.ChattelsKind AS CK
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD ON CK.GSubDetailId = SD.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS CC ON CK.CostGAccID = CC.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS C4 ON CK.CostTafzilID4 = C4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS C5 ON CK.CostTafzilID5 = C5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS C6 ON CK.CostTafzilID6 = C6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS EA ON CK.EAGAccID = EA.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS E4 ON CK.EATafzilID4 = E4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS E5 ON CK.EATafzilID5 = E5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS E6 ON CK.EATafzilID6 = E6.GSubDetailID
GO
CREATE VIEW dbo.View_AssetsDivision AS
SELECT AD.AssetsDivisionID, AD.GAssetsDivisionID, AD.GChattelsKindID, CK.ChattelsKindName,
    AD.GSubDetailId, SD.SubDetailCode, SD.SubDetailName, AD.AssetsDivisionName
FROM dbo.AssetsDivision AS AD
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON AD.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD ON AD.GSubDetailId = SD.GSubDetailID
GO
CREATE VIEW dbo.View_AssetsDivisionToKala AS
SELECT ADK.AssetsDivisionToKalaID, ADK.GAssetsDivisionToKalaID, ADK.GKalaID, ADK.GAssetsDivisionID,
    K.KalaNo, K.KalaName, K.vahed1, AD.AssetsDivisionName
FROM dbo.AssetsDivisionToKala AS ADK
    LEFT OUTER JOIN dbo.tblKala AS K ON ADK.GKalaID = K.GKalaID
    LEFT OUTER JOIN dbo.AssetsDivision AS AD ON ADK.GAssetsDivisionID = AD.GAssetsDivisionID
GO
