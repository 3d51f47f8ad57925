-- Area A: the coding rows and asset types with the names of their accounts.
CREATE VIEW dbo.View_AssetCodingSanad AS
SELECT ACS.AssetCodingSanadId, ACS.AssetAccKindCode, AAK.AssetAccKindName,
    ACS.AssetIntroTypeCode, AIT.AssetIntroTypeName, ACS.GKindId, CK.ChattelsKindName AS KindName,
    ACS.GAccId, C.AccCode, C.AccName, ACS.Tafzil4Kind, ACS.Tafzil5Kind, ACS.Tafzil6Kind,
    ACS.TafzilID4, T4.SubDetailCode AS TafzilID4Code, T4.SubDetailName AS TafzilID4Name,
    ACS.TafzilID5, T5.SubDetailCode AS TafzilID5Code, T5.SubDetailName AS TafzilID5Name,
    ACS.TafzilID6, T6.SubDetailCode AS TafzilID6Code, T6.SubDetailName AS TafzilID6Name
FROM dbo.AssetCodingSanad AS ACS
    LEFT OUTER JOIN dbo.AssetAccKind AS AAK ON ACS.AssetAccKindCode = AAK.AssetAccKindCode
    LEFT OUTER JOIN dbo.AssetIntroType AS AIT ON ACS.AssetIntroTypeCode = AIT.AssetIntroTypeCode
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON ACS.GKindId = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.tblCoding AS C ON ACS.GAccId = C.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T4 ON ACS.TafzilID4 = T4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T5 ON ACS.TafzilID5 = T5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS T6 ON ACS.TafzilID6 = T6.GSubDetailID
GO
CREATE VIEW dbo.View_AssetsType AS
SELECT AT.AssetsTypeID, AT.GAssetsTypeID, AT.AssetsTypeName,
    AT.GAssetsMoinID, M.AccCode AS AssetsMoinCode, M.AccName AS AssetsMoinName,
    AT.GDepreciationCostMoinID, DC.AccCode AS DepreciationCostMoinCode, DC.AccName AS DepreciationCostMoinName,
    AT.GDepreciationFullMoinID, DF.AccCode AS DepreciationFullMoinCode, DF.AccName AS DepreciationFullMoinName
FROM dbo.AssetsType AS AT
    LEFT OUTER JOIN dbo.tblCoding AS M ON AT.GAssetsMoinID = M.GAccID
    LEFT OUTER JOIN dbo.tblCoding AS DC ON AT.GDepreciationCostMoinID = DC.GAccID
    LEFT OUTER JOIN dbo.tblCoding AS DF ON AT.GDepreciationFullMoinID = DF.GAccID
GO
