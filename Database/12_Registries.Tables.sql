-- ChangePayTypeDAL: the caller sends the code.
CREATE TABLE dbo.ChangePayType (
    ChangePayTypeCode tinyint NOT NULL PRIMARY KEY,
    ChangePayTypeName nvarchar(50) NOT NULL
)
GO

-- ChattelsActDAL reads the int id (ChangeFact.ChattelsActID refers to it) but sends and gets back
-- the Guid key as @ChattelsActID.
CREATE TABLE dbo.ChattelsAct (
    ChattelsActID int IDENTITY(1,1) NOT NULL,
    GChattelsActID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ChattelsActName nvarchar(50) NOT NULL
)
GO

-- ChattelsCreatTypeDAL; joined by ChattelsInfoForExcelDAL and DemolitionDAL.
CREATE TABLE dbo.ChattelsCreatType (
    CreatTypeID int IDENTITY(1,1) NOT NULL,
    GCreatTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CreatTypeName nvarchar(50) NOT NULL
)
GO

CREATE TABLE dbo.ChattelsDivision (
    DivisionID int IDENTITY(1,1) NOT NULL,
    GDivisionID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    DivisionName nvarchar(50) NOT NULL
)
GO

-- A tree: Insert sends the parent as @GChattelsPlaceParentID, Update as @ChattelsPlaceParentID;
-- it is read back unchecked as ChattelsPlaceParentID.
CREATE TABLE dbo.ChattelsPlace (
    ChattelsPlaceID int IDENTITY(1,1) NOT NULL,
    GChattelsPlaceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ChattelsPlaceName nvarchar(50) NOT NULL,
    ChattelsPlaceCode nvarchar(50) NOT NULL,
    ChattelsPlaceParentID uniqueidentifier NOT NULL
)
GO

-- ChattelsTransferableDAL: the caller sends the code.
CREATE TABLE dbo.ChattelsTransferable (
    TransferableCode tinyint NOT NULL PRIMARY KEY,
    TransferableName nvarchar(50) NOT NULL
)
GO

-- DemolTypeDAL: the caller sends the code.
CREATE TABLE dbo.DemolType (
    DemolTypeCode tinyint NOT NULL PRIMARY KEY,
    DemolTypeName nvarchar(50) NOT NULL
)
GO

CREATE TABLE dbo.Document (
    DocumentID int IDENTITY(1,1) NOT NULL,
    GDocumentID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    DocumentName nvarchar(50) NOT NULL
)
GO

-- ExitOfOrganizationDAL; AssetsExitFromOrgan refers to it by GExitOfOrganizationID.
CREATE TABLE dbo.ExitOfOrganization (
    ExitOfOrganizationID int IDENTITY(1,1) NOT NULL,
    GExitOfOrganizationID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ExitOfOrganizationName nvarchar(50) NOT NULL
)
GO
