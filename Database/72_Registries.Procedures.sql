-- Area B: procedures of the simple registries (ChangePayTypeDAL, ChattelsActDAL, ChattelsCreatTypeDAL,
-- ChattelsDivisionDAL, ChattelsPlaceDAL, ChattelsTransferableDAL, DemolTypeDAL, DocumentDAL,
-- ExitOfOrganizationDAL).
-- ChangePayTypeDAL: keyed by the code the caller sends; a code already there is rejected by the key.
CREATE PROCEDURE dbo.usp_ChangePayTypeInsert
    @ChangePayTypeCode tinyint, @ChangePayTypeName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.ChangePayType (ChangePayTypeCode, ChangePayTypeName) VALUES (@ChangePayTypeCode, @ChangePayTypeName)
END
GO
CREATE PROCEDURE dbo.usp_ChangePayTypeSelect
    @ChangePayTypeCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    SELECT ChangePayTypeCode, ChangePayTypeName FROM dbo.ChangePayType WHERE ChangePayTypeCode = @ChangePayTypeCode
END
GO
CREATE PROCEDURE dbo.usp_ChangePayTypeSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT ChangePayTypeCode, ChangePayTypeName FROM dbo.ChangePayType ORDER BY ChangePayTypeCode
END
GO
CREATE PROCEDURE dbo.usp_ChangePayTypeUpdate
    @ChangePayTypeCode tinyint, @ChangePayTypeName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChangePayType SET ChangePayTypeName = @ChangePayTypeName WHERE ChangePayTypeCode = @ChangePayTypeCode
END
GO
CREATE PROCEDURE dbo.usp_ChangePayTypeDelete
    @ChangePayTypeCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChangePayType WHERE ChangePayTypeCode = @ChangePayTypeCode
END
GO
-- ChattelsActDAL: the Guid key comes and goes as @ChattelsActID; rows are read back with the int
-- ChattelsActID (the id ChangeFact refers to) and the Guid key.
CREATE PROCEDURE dbo.usp_ChattelsActInsert
    @ChattelsActName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GChattelsActID uniqueidentifier
    SET @GChattelsActID = NEWID()
    INSERT INTO dbo.ChattelsAct (GChattelsActID, ChattelsActName) VALUES (@GChattelsActID, @ChattelsActName)
    SELECT @GChattelsActID AS GChattelsActID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsActSelect
    @ChattelsActID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT ChattelsActID, GChattelsActID, ChattelsActName FROM dbo.ChattelsAct WHERE GChattelsActID = @ChattelsActID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsActSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT ChattelsActID, GChattelsActID, ChattelsActName FROM dbo.ChattelsAct ORDER BY ChattelsActID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsActUpdate
    @ChattelsActID uniqueidentifier, @ChattelsActName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChattelsAct SET ChattelsActName = @ChattelsActName WHERE GChattelsActID = @ChattelsActID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsActDelete
    @ChattelsActID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChattelsAct WHERE GChattelsActID = @ChattelsActID
END
GO
-- ChattelsCreatTypeDAL.
CREATE PROCEDURE dbo.usp_ChattelsCreatTypeInsert
    @CreatTypeName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GCreatTypeID uniqueidentifier
    SET @GCreatTypeID = NEWID()
    INSERT INTO dbo.ChattelsCreatType (GCreatTypeID, CreatTypeName) VALUES (@GCreatTypeID, @CreatTypeName)
    SELECT @GCreatTypeID AS GCreatTypeID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsCreatTypeSelect
    @GCreatTypeID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT CreatTypeID, GCreatTypeID, CreatTypeName FROM dbo.ChattelsCreatType WHERE GCreatTypeID = @GCreatTypeID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsCreatTypeSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT CreatTypeID, GCreatTypeID, CreatTypeName FROM dbo.ChattelsCreatType ORDER BY CreatTypeID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsCreatTypeUpdate
    @GCreatTypeID uniqueidentifier, @CreatTypeName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChattelsCreatType SET CreatTypeName = @CreatTypeName WHERE GCreatTypeID = @GCreatTypeID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsCreatTypeDelete
    @GCreatTypeID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChattelsCreatType WHERE GCreatTypeID = @GCreatTypeID
END
GO
-- ChattelsDivisionDAL.
CREATE PROCEDURE dbo.usp_ChattelsDivisionInsert
    @DivisionName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GDivisionID uniqueidentifier
    SET @GDivisionID = NEWID()
    INSERT INTO dbo.ChattelsDivision (GDivisionID, DivisionName) VALUES (@GDivisionID, @DivisionName)
    SELECT @GDivisionID AS GDivisionID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsDivisionSelect
    @GDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT DivisionID, GDivisionID, DivisionName FROM dbo.ChattelsDivision WHERE GDivisionID = @GDivisionID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsDivisionSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT DivisionID, GDivisionID, DivisionName FROM dbo.ChattelsDivision ORDER BY DivisionID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsDivisionUpdate
    @GDivisionID uniqueidentifier, @DivisionName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChattelsDivision SET DivisionName = @DivisionName WHERE GDivisionID = @GDivisionID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsDivisionDelete
    @GDivisionID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChattelsDivision WHERE GDivisionID = @GDivisionID
END
GO
-- ChattelsPlaceDAL: a tree of locations. Insert sends the parent as @GChattelsPlaceParentID, Update as
-- @ChattelsPlaceParentID; both go to ChattelsPlaceParentID (Guid.Empty for a top location).
CREATE PROCEDURE dbo.usp_ChattelsPlaceInsert
    @ChattelsPlaceName nvarchar(50), @ChattelsPlaceCode nvarchar(50), @GChattelsPlaceParentID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GChattelsPlaceID uniqueidentifier
    SET @GChattelsPlaceID = NEWID()
    INSERT INTO dbo.ChattelsPlace (GChattelsPlaceID, ChattelsPlaceName, ChattelsPlaceCode, ChattelsPlaceParentID)
    VALUES (@GChattelsPlaceID, @ChattelsPlaceName, @ChattelsPlaceCode, @GChattelsPlaceParentID)
    SELECT @GChattelsPlaceID AS GChattelsPlaceID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsPlaceSelect
    @GChattelsPlaceID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT ChattelsPlaceID, GChattelsPlaceID, ChattelsPlaceName, ChattelsPlaceCode, ChattelsPlaceParentID FROM dbo.ChattelsPlace WHERE GChattelsPlaceID = @GChattelsPlaceID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsPlaceSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT ChattelsPlaceID, GChattelsPlaceID, ChattelsPlaceName, ChattelsPlaceCode, ChattelsPlaceParentID FROM dbo.ChattelsPlace ORDER BY ChattelsPlaceCode
END
GO
CREATE PROCEDURE dbo.usp_ChattelsPlaceUpdate
    @GChattelsPlaceID uniqueidentifier, @ChattelsPlaceName nvarchar(50), @ChattelsPlaceCode nvarchar(50),
    @ChattelsPlaceParentID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChattelsPlace SET ChattelsPlaceName = @ChattelsPlaceName, ChattelsPlaceCode = @ChattelsPlaceCode,
        ChattelsPlaceParentID = @ChattelsPlaceParentID
    WHERE GChattelsPlaceID = @GChattelsPlaceID
END
GO
CREATE PROCEDURE dbo.usp_ChattelsPlaceDelete
    @GChattelsPlaceID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChattelsPlace WHERE GChattelsPlaceID = @GChattelsPlaceID
END
GO
-- ChattelsTransferableDAL: keyed by the code the caller sends.
CREATE PROCEDURE dbo.usp_ChattelsTransferableInsert
    @TransferableCode tinyint, @TransferableName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.ChattelsTransferable (TransferableCode, TransferableName) VALUES (@TransferableCode, @TransferableName)
END
GO
CREATE PROCEDURE dbo.usp_ChattelsTransferableSelect
    @TransferableCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    SELECT TransferableCode, TransferableName FROM dbo.ChattelsTransferable WHERE TransferableCode = @TransferableCode
END
GO
CREATE PROCEDURE dbo.usp_ChattelsTransferableSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT TransferableCode, TransferableName FROM dbo.ChattelsTransferable ORDER BY TransferableCode
END
GO
CREATE PROCEDURE dbo.usp_ChattelsTransferableUpdate
    @TransferableCode tinyint, @TransferableName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ChattelsTransferable SET TransferableName = @TransferableName WHERE TransferableCode = @TransferableCode
END
GO
CREATE PROCEDURE dbo.usp_ChattelsTransferableDelete
    @TransferableCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ChattelsTransferable WHERE TransferableCode = @TransferableCode
END
GO
-- DemolTypeDAL: keyed by the code the caller sends.
CREATE PROCEDURE dbo.usp_DemolTypeInsert
    @DemolTypeCode tinyint, @DemolTypeName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.DemolType (DemolTypeCode, DemolTypeName) VALUES (@DemolTypeCode, @DemolTypeName)
END
GO
CREATE PROCEDURE dbo.usp_DemolTypeSelect
    @DemolTypeCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    SELECT DemolTypeCode, DemolTypeName FROM dbo.DemolType WHERE DemolTypeCode = @DemolTypeCode
END
GO
CREATE PROCEDURE dbo.usp_DemolTypeSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT DemolTypeCode, DemolTypeName FROM dbo.DemolType ORDER BY DemolTypeCode
END
GO
CREATE PROCEDURE dbo.usp_DemolTypeUpdate
    @DemolTypeCode tinyint, @DemolTypeName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.DemolType SET DemolTypeName = @DemolTypeName WHERE DemolTypeCode = @DemolTypeCode
END
GO
CREATE PROCEDURE dbo.usp_DemolTypeDelete
    @DemolTypeCode tinyint
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.DemolType WHERE DemolTypeCode = @DemolTypeCode
END
GO
-- DocumentDAL.
CREATE PROCEDURE dbo.usp_DocumentInsert
    @DocumentName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GDocumentID uniqueidentifier
    SET @GDocumentID = NEWID()
    INSERT INTO dbo.Document (GDocumentID, DocumentName) VALUES (@GDocumentID, @DocumentName)
    SELECT @GDocumentID AS GDocumentID
END
GO
CREATE PROCEDURE dbo.usp_DocumentSelect
    @GDocumentID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT DocumentID, GDocumentID, DocumentName FROM dbo.Document WHERE GDocumentID = @GDocumentID
END
GO
CREATE PROCEDURE dbo.usp_DocumentSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT DocumentID, GDocumentID, DocumentName FROM dbo.Document ORDER BY DocumentID
END
GO
CREATE PROCEDURE dbo.usp_DocumentUpdate
    @GDocumentID uniqueidentifier, @DocumentName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.Document SET DocumentName = @DocumentName WHERE GDocumentID = @GDocumentID
END
GO
CREATE PROCEDURE dbo.usp_DocumentDelete
    @GDocumentID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.Document WHERE GDocumentID = @GDocumentID
END
GO
-- ExitOfOrganizationDAL.
CREATE PROCEDURE dbo.usp_ExitOfOrganizationInsert
    @ExitOfOrganizationName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GExitOfOrganizationID uniqueidentifier
    SET @GExitOfOrganizationID = NEWID()
    INSERT INTO dbo.ExitOfOrganization (GExitOfOrganizationID, ExitOfOrganizationName) VALUES (@GExitOfOrganizationID, @ExitOfOrganizationName)
    SELECT @GExitOfOrganizationID AS GExitOfOrganizationID
END
GO
CREATE PROCEDURE dbo.usp_ExitOfOrganizationSelect
    @GExitOfOrganizationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT ExitOfOrganizationID, GExitOfOrganizationID, ExitOfOrganizationName FROM dbo.ExitOfOrganization WHERE GExitOfOrganizationID = @GExitOfOrganizationID
END
GO
CREATE PROCEDURE dbo.usp_ExitOfOrganizationSelectAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT ExitOfOrganizationID, GExitOfOrganizationID, ExitOfOrganizationName FROM dbo.ExitOfOrganization ORDER BY ExitOfOrganizationID
END
GO
CREATE PROCEDURE dbo.usp_ExitOfOrganizationUpdate
    @GExitOfOrganizationID uniqueidentifier, @ExitOfOrganizationName nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    UPDATE dbo.ExitOfOrganization SET ExitOfOrganizationName = @ExitOfOrganizationName WHERE GExitOfOrganizationID = @GExitOfOrganizationID
END
GO
CREATE PROCEDURE dbo.usp_ExitOfOrganizationDelete
    @GExitOfOrganizationID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.ExitOfOrganization WHERE GExitOfOrganizationID = @GExitOfOrganizationID
END
GO
