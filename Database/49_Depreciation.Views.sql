-- Area I: the depreciation lines (DemolitionDAL), one row per AssetsDemolitionDetail line with the
-- period of its run and what a voucher posts it to: the line's cost centre or project and its detail
-- account (VcpSubDetailID, from View_CenterProjects), the chattel's kind, division and branch with
-- their detail accounts, and the kind's cost (Cost*) and accumulated depreciation (EA*) accounts.
CREATE VIEW dbo.View_DemolPrice AS
SELECT AD.GDemolitionID, AD.DemolYear, AD.DemolMonth, ADL.GDemolitionDetailID, ADL.GChattelsID,
    ADL.DemolPrice, ADL.DemolDate, ADL.GcbID, CP.GSubDetailID AS VcpSubDetailID,
    CI.GChattelsKindID, CK.GSubDetailId AS GChattelsKindSubDetailId,
    CI.GDivisionID, DV.GSubDetailId AS GDivisionSubDetailId,
    CI.GBranchID AS GBranchId, B.GSubDetailId AS GBranchSubDetailId,
    CK.CostTafzil4Kind, CK.CostTafzil5Kind, CK.CostTafzil6Kind,
    CK.CostGAccID, CK.CostTafzilID4, CK.CostTafzilID5, CK.CostTafzilID6,
    CK.EATafzil4Kind, CK.EATafzil5Kind, CK.EATafzil6Kind,
    CK.EAGAccID, CK.EATafzilID4, CK.EATafzilID5, CK.EATafzilID6,
    ADL.GSubDetailID5, ADL.GSubDetailID6
FROM dbo.AssetsDemolitionDetail AS ADL
    INNER JOIN dbo.AssetsDemolition AS AD ON ADL.GDemolitionID = AD.GDemolitionID
    LEFT OUTER JOIN dbo.View_CenterProjects AS CP ON ADL.GcbID = CP.GID
    LEFT OUTER JOIN dbo.ChattelsInfo AS CI ON ADL.GChattelsID = CI.GChattelsID
    LEFT OUTER JOIN dbo.ChattelsKind AS CK ON CI.GChattelsKindID = CK.GChattelsKindID
    LEFT OUTER JOIN dbo.AssetsDivision AS DV ON CI.GDivisionID = DV.GAssetsDivisionID
    LEFT OUTER JOIN dbo.Branches AS B ON CI.GBranchID = B.GBranchID
GO
