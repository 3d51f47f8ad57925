/*
 * Reads and writes the ChattelsInfoForExcel staging table through static methods that keep no
 * state between calls. CreateExcelTable builds the table when it is absent, so it must run before
 * the other methods on a database that lacks it. Insert writes one row per call under a batch GID.
 * SelectAllByGID reads a batch back, joined to lookup tables for display names, and maps each row
 * through ConvertDataRowToObject. DeleteByGID clears a whole batch, and Delete removes a single
 * row. Each method builds its own command with ConfigureCommand and hands the connection to
 * CloseConnection in a finally block, even when the command throws.
 */
using DORSANEX.AssetsModel;
using DORSANEX.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Data access for the ChattelsInfoForExcel staging table. Rows imported together share one
    /// batch GID, and each row has its own GChattelsInfoID. Every method takes an optional
    /// connection and transaction and passes both to DorsanexConnectionManager.
    /// </summary>
    public sealed class ChattelsInfoForExcelDAL
    {
        /// <summary>
        /// Maps the reader's current row onto a new model. It never calls Read, so the caller must
        /// position the reader first. Every column named here must be in the result set, because
        /// the indexer throws on an unknown name; the select in SelectAllByGID supplies each of
        /// them.
        /// </summary>
        static ChattelsInfoForExcelModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChattelsInfoForExcelModel o = new ChattelsInfoForExcelModel();

            // A nullable column goes through a DBNull check, and a NULL leaves the model's
            // default. Otherwise the value is turned into text and parsed back: a uniqueidentifier
            // prints in its standard text form, which both Guid.Parse and new Guid(string) accept.
            if (iDataReader["GChattelsInfoID"] != DBNull.Value) o.GChattelsInfoID = Guid.Parse(iDataReader["GChattelsInfoID"].ToString());
            if (iDataReader["GChattelsID"] != DBNull.Value) o.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            // Text columns skip the DBNull check because DBNull.ToString() returns an empty
            // string. A NULL value, or a lookup name with no joined row, therefore arrives as an
            // empty string rather than null.
            o.ChattelsName = iDataReader["ChattelsName"].ToString();
            o.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            if (iDataReader["GChattelsKindID"] != DBNull.Value) o.GChattelsKindID = new Guid(iDataReader["GChattelsKindID"].ToString());
            o.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            // tinyint columns parse into byte, so the stored range 0..255 fits exactly; for
            // example, a DemolTypeYear of 10 prints as "10" and parses back to 10.
            if (iDataReader["DemolTypeCode"] != DBNull.Value) o.DemolTypeCode = byte.Parse(iDataReader["DemolTypeCode"].ToString());
            o.DemolTypeName = iDataReader["DemolTypeName"].ToString();

            if (iDataReader["DemolTypeYear"] != DBNull.Value) o.DemolTypeYear = byte.Parse(iDataReader["DemolTypeYear"].ToString());
            // The datetime is printed and reparsed under the current culture; the default format
            // shows whole seconds, so any fraction of a second is lost. AHelper.ToShamsi then
            // produces the model's BuyDate, and Insert sends it back through AHelper.ToMiladi.
            if (iDataReader["BuyDate"] != DBNull.Value) o.BuyDate = AHelper.ToShamsi(DateTime.Parse(iDataReader["BuyDate"].ToString()));
            // numeric(18,0) has no fractional part, so the text holds digits only; for example,
            // "2500000" parses to 2500000m. The other money columns are read the same way.
            if (iDataReader["BuyPrice"] != DBNull.Value) o.BuyPrice = decimal.Parse(iDataReader["BuyPrice"].ToString());
            o.FixDemolYear = iDataReader["FixDemolYear"].ToString();
            if (iDataReader["FixDemolPrice"] != DBNull.Value) o.FixDemolPrice = decimal.Parse(iDataReader["FixDemolPrice"].ToString());
            if (iDataReader["MaxPrice"] != DBNull.Value) o.MaxPrice = decimal.Parse(iDataReader["MaxPrice"].ToString());
            if (iDataReader["Bime"] != DBNull.Value) o.Bime = byte.Parse(iDataReader["Bime"].ToString());
            o.Description = iDataReader["Description"].ToString();
            if (iDataReader["GCreatTypeID"] != DBNull.Value) o.GCreatTypeID = new Guid(iDataReader["GCreatTypeID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value) o.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            o.KalaName = iDataReader["KalaName"].ToString();

            if (iDataReader["TransferableCode"] != DBNull.Value) o.TransferableCode = byte.Parse(iDataReader["TransferableCode"].ToString());
            o.TransferableName = iDataReader["TransferableName"].ToString();
            // GarantyDate, ChattelsSaleDate and ChattelsBuyDate pass through as text with no date
            // parsing. GarantyDate and BarCode are char columns, so a shorter value comes back
            // right-padded with spaces to 10 or 20 characters.
            o.GarantyDate = iDataReader["GarantyDate"].ToString();
            o.BarCode = iDataReader["BarCode"].ToString();
            if (iDataReader["GDivisionID"] != DBNull.Value) o.GDivisionID = new Guid(iDataReader["GDivisionID"].ToString());
            o.DivisionName = iDataReader["DivisionName"].ToString();

            if (iDataReader["PayPrice"] != DBNull.Value) o.PayPrice = decimal.Parse(iDataReader["PayPrice"].ToString());           
            if (iDataReader["GcbID"] != DBNull.Value) o.GcbID = new Guid(iDataReader["GcbID"].ToString());
            if (iDataReader["GstID"] != DBNull.Value) o.GstID = new Guid(iDataReader["GstID"].ToString());
            o.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            o.cbName = iDataReader["cbName"].ToString();

            o.ChattelsSaleDate = iDataReader["ChattelsSaleDate"].ToString();
            o.ChattelsBuyDate = iDataReader["ChattelsBuyDate"].ToString();
            if (iDataReader["AssetsStatusCode"] != DBNull.Value) o.AssetsStatusCode = byte.Parse(iDataReader["AssetsStatusCode"].ToString());
            if (iDataReader["GReceiptAssetsID"] != DBNull.Value) o.GReceiptAssetsID = new Guid(iDataReader["GReceiptAssetsID"].ToString());
            if (iDataReader["GBranchID"] != DBNull.Value) o.GBranchID = new Guid(iDataReader["GBranchID"].ToString());
            o.BranchCode = iDataReader["BranchCode"].ToString();
            o.BranchName = iDataReader["BranchName"].ToString();
            if (iDataReader["GProjectId"] != DBNull.Value) o.GProjectId = new Guid(iDataReader["GProjectId"].ToString());
            if (iDataReader["GMahalEsteghrarID"] != DBNull.Value) o.GMahalEsteghrarID = new Guid(iDataReader["GMahalEsteghrarID"].ToString());

            return o;
        }
        /// <summary>
        /// Returns every staging row of one batch, sorted by BarCode. Every join is LEFT OUTER, so
        /// a row whose code or id matches no lookup row, or is NULL, still appears, with that name
        /// empty. An unknown GID yields an empty list, not null.
        /// </summary>
        public static List<ChattelsInfoForExcelModel> SelectAllByGID(Guid GID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            // DivisionName and cbName are aliases because ConvertDataRowToObject reads those names
            // and not the source column names AssetsDivisionName and SubDetailName.
            cmd.CommandText = @"SELECT dbo.ChattelsKind.ChattelsKindName, dbo.DemolType.DemolTypeName, dbo.ChattelsCreatType.CreatTypeName, dbo.ChattelsTransferable.TransferableName, GReceiptAssetsID,
     ChattelsInfoForExcel.GChattelsID,ChattelsInfoForExcel.GChattelsInfoID, ChattelsInfoForExcel.ChattelsName, ChattelsInfoForExcel.PlaqueNo, ChattelsInfoForExcel.GChattelsKindID, ChattelsInfoForExcel.DemolTypeCode, 
    ChattelsInfoForExcel.DemolTypeYear, ChattelsInfoForExcel.BuyDate, ChattelsInfoForExcel.BuyPrice, ChattelsInfoForExcel.FixDemolYear, ChattelsInfoForExcel.FixDemolPrice, 
    ChattelsInfoForExcel.MaxPrice, ChattelsInfoForExcel.Bime, ChattelsInfoForExcel.Description, ChattelsInfoForExcel.GCreatTypeID, ChattelsInfoForExcel.GKalaID, GMahalEsteghrarID, 
    ChattelsInfoForExcel.TransferableCode, ChattelsInfoForExcel.GarantyDate, ChattelsInfoForExcel.BarCode, ChattelsInfoForExcel.GDivisionID, ChattelsInfoForExcel.PayPrice, 
    dbo.AssetsDivision.AssetsDivisionName AS DivisionName, dbo.tblKala.KalaName, ChattelsInfoForExcel.GcbID, ChattelsInfoForExcel.GstID, ChattelsInfoForExcel.ChattelsNo, 
    View_CenterProjects.SubDetailName AS cbName, dbo.Structures.stName, ChattelsInfoForExcel.AssetsStatusCode, ChattelsInfoForExcel.ChattelsBuyDate, ChattelsInfoForExcel.ChattelsSaleDate, 
    ChattelsInfoForExcel.GProjectId, ChattelsInfoForExcel.GBranchID, dbo.Branches.BranchCode, dbo.Branches.BranchName, ProjectInfo.ProjectInfoName
FROM  dbo.ChattelsInfoForExcel LEFT OUTER JOIN
    dbo.ChattelsTransferable ON ChattelsInfoForExcel.TransferableCode = dbo.ChattelsTransferable.TransferableCode LEFT OUTER JOIN
    dbo.ChattelsCreatType ON ChattelsInfoForExcel.GCreatTypeID = dbo.ChattelsCreatType.GCreatTypeID LEFT OUTER JOIN
    dbo.DemolType ON ChattelsInfoForExcel.DemolTypeCode = dbo.DemolType.DemolTypeCode LEFT OUTER JOIN
    dbo.ChattelsKind ON ChattelsInfoForExcel.GChattelsKindID = dbo.ChattelsKind.GChattelsKindID LEFT OUTER JOIN
    dbo.AssetsDivision ON ChattelsInfoForExcel.GDivisionID = dbo.AssetsDivision.GAssetsDivisionID LEFT OUTER JOIN
    dbo.Structures ON ChattelsInfoForExcel.GstID = dbo.Structures.GstID LEFT OUTER JOIN
    View_CenterProjects ON ChattelsInfoForExcel.GcbID = View_CenterProjects.GID LEFT OUTER JOIN
    dbo.tblKala ON ChattelsInfoForExcel.GKalaID = dbo.tblKala.GKalaID LEFT OUTER JOIN
    dbo.ProjectInfo ON ChattelsInfoForExcel.GProjectId = dbo.ProjectInfo.GProjectInfoID LEFT OUTER JOIN  
    dbo.Branches ON dbo.Branches.GBranchID = ChattelsInfoForExcel.GBranchID
WHERE ChattelsInfoForExcel.GID = @GID
ORDER BY ChattelsInfoForExcel.BarCode ";

            // Insert stores NULL in GID when given an empty batch id. The comparison "GID = @GID"
            // never matches NULL, so such rows are not returned here.
            cmd.Parameters.AddWithValue("@GID", GID);

            List<ChattelsInfoForExcelModel> Result;
            try
            {
                // The list is created only after ExecuteReader succeeds. If the query throws, the
                // exception leaves the method after the finally block has run.
                IDataReader iDataReader = cmd.ExecuteReader();
                Result = new List<ChattelsInfoForExcelModel>();

                while (iDataReader.Read()) Result.Add(ConvertDataRowToObject(iDataReader));
                // The reader is closed here, before the finally block hands the connection to
                // CloseConnection.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return Result;
        }
        /// <summary>
        /// Creates the staging table only when no user table of that name exists, so repeat calls
        /// do nothing. An existing table keeps its current columns even if they differ from this
        /// definition.
        /// </summary>
        public static void CreateExcelTable(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            // Every column is nullable, so Insert may leave any of them NULL. The type 'u' check
            // limits the lookup to user tables.
            cmd.CommandText = @"IF NOT Exists (Select top 1 1 from sys.objects where type = 'u' and name =  'ChattelsInfoForExcel')
BEGIN
CREATE TABLE [dbo].[ChattelsInfoForExcel](
	[ChattelsName] [nvarchar](50) NULL,
	[PlaqueNo] [nvarchar](20) NULL,
	[ChattelsKindID] [int] NULL,
	[DemolTypeCode] [tinyint]  NULL,
	[DemolTypeYear] [tinyint]  NULL,
	[BuyDate] [datetime] NULL,
	[BuyPrice] [numeric](18, 0)  NULL,
	[FixDemolYear] [char](4)  NULL,
	[FixDemolPrice] [numeric](18, 0)  NULL,
	[MaxPrice] [numeric](18, 0)  NULL,
	[Bime] [tinyint]  NULL,
	[Description] [nvarchar](250)  NULL,
	[CreatTypeID] [int] NULL,
	[KalaID] [int] NULL,
	[TransferableCode] [tinyint]  NULL,
	[GarantyDate] [char](10)  NULL,
	[BarCode] [char](20)  NULL,
	[DivisionID] [int] NULL,
	[PayPrice] [numeric](18, 0)  NULL,
	[cbID] [int] NULL,
	[stID] [int] NULL,
	[ChattelsNo] [nvarchar](10)  NULL,
	[AssetsStatusCode] [tinyint] NULL,
	[GChattelsInfoID] [uniqueidentifier] NULL,
	[GCompanyID] [uniqueidentifier] NULL,
	[ChattelsBuyDate] [nvarchar](10) NULL,
	[ChattelsSaleDate] [nvarchar](10) NULL,
	[GcbID] [uniqueidentifier] NULL,
	[GID] [uniqueidentifier] NULL,
	[GChattelsKindID] [uniqueidentifier] NULL,
	[GCreatTypeID] [uniqueidentifier] NULL,
	[GDivisionID] [uniqueidentifier] NULL,
	[GChattelsID] [uniqueidentifier] NULL,
	[GKalaID] [uniqueidentifier] NULL,
	[GProjectId] [uniqueidentifier] NULL,
	[GstID] [uniqueidentifier] NULL,
	[GMahalEsteghrarID] [uniqueidentifier] NULL,
	[GReceiptAssetsID] [uniqueidentifier] NULL,
	[GBranchID] [uniqueidentifier] NULL)
END";
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Adds one row to batch gID. GChattelsInfoID comes from NEWID() on the server, so any id
        /// set in Item is ignored and the new id is not returned. A caller that needs it must read
        /// the batch back with SelectAllByGID.
        /// </summary>
        public static void Insert(ChattelsInfoForExcelModel Item, Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = @"Insert Into [dbo].[ChattelsInfoForExcel](
	[GChattelsInfoID],
    [ChattelsName],
	[PlaqueNo],
	[DemolTypeCode],
	[DemolTypeYear],
	[BuyDate],
	[BuyPrice],
	[FixDemolYear],
	[FixDemolPrice],
	[MaxPrice],
	[Bime],
	[Description],
	[TransferableCode],
	[GarantyDate],
	[BarCode],
	[PayPrice],
	[ChattelsNo],
	[AssetsStatusCode],
	[ChattelsBuyDate],
	[ChattelsSaleDate],
	[GcbID],
	[GID],
	[GChattelsKindID],
	[GCreatTypeID],
	[GDivisionID],
	[GKalaID],
	[GProjectId],
	[GstID],
	[GMahalEsteghrarID],
	[GReceiptAssetsID],
	[GBranchID]) 
	VALUES
(
    NEWID(),
    @ChattelsName,
	@PlaqueNo,
	@DemolTypeCode,
	@DemolTypeYear,
	@BuyDate,
	@BuyPrice,
	@FixDemolYear,
	@FixDemolPrice,
	@MaxPrice,
	@Bime,
	@Description,
	@TransferableCode,
	@GarantyDate,
	@BarCode,
	@PayPrice,
	@ChattelsNo,
	@AssetsStatusCode,
	@ChattelsBuyDate,
	@ChattelsSaleDate,
	@GcbID,
	@GID,
	@GChattelsKindID,
	@GCreatTypeID,
	@GDivisionID,
	@GKalaID,
	@GProjectId,
	@GstID,
	@GMahalEsteghrarID,
	@GReceiptAssetsID,
	@GBranchID)";
            // A text field left null (an empty cell of the sheet) is stored as NULL; a null value
            // would count as a parameter not supplied.
            cmd.Parameters.AddWithValue("@ChattelsName", (object)Item.ChattelsName ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@PlaqueNo", (object)Item.PlaqueNo ?? DBNull.Value);
            // byte and decimal fields are value types, so they are always sent as values: an unset
            // one is stored as 0, never as NULL.
            cmd.Parameters.AddWithValue("@DemolTypeCode", Item.DemolTypeCode);
            cmd.Parameters.AddWithValue("@DemolTypeYear", Item.DemolTypeYear);
            // BuyDate is converted with AHelper.ToMiladi before it goes into the datetime column,
            // the reverse direction of the ToShamsi call used when reading.
            cmd.Parameters.AddWithValue("@BuyDate", AHelper.ToMiladi(Item.BuyDate));
            cmd.Parameters.AddWithValue("@BuyPrice", Item.BuyPrice);
            cmd.Parameters.AddWithValue("@FixDemolYear", (object)Item.FixDemolYear ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FixDemolPrice", Item.FixDemolPrice);
            cmd.Parameters.AddWithValue("@MaxPrice", Item.MaxPrice);
            cmd.Parameters.AddWithValue("@Bime", Item.Bime);
            cmd.Parameters.AddWithValue("@Description", (object)Item.Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@TransferableCode", Item.TransferableCode);
            cmd.Parameters.AddWithValue("@GarantyDate", (object)Item.GarantyDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@BarCode", (object)Item.BarCode ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@PayPrice", Item.PayPrice);
            cmd.Parameters.AddWithValue("@ChattelsNo", (object)Item.ChattelsNo ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@AssetsStatusCode", Item.AssetsStatusCode);
            cmd.Parameters.AddWithValue("@ChattelsSaleDate", (object)Item.ChattelsSaleDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@ChattelsBuyDate", (object)Item.ChattelsBuyDate ?? DBNull.Value);

            // A Guid left at Guid.Empty is sent as NULL rather than as that value, so each
            // reference column holds either a set id or NULL. SelectAllByGID's outer joins then
            // return an empty name for that reference.
            if (Item.GKalaID == Guid.Empty) cmd.Parameters.AddWithValue("@GKalaID", DBNull.Value); else cmd.Parameters.AddWithValue("@GKalaID", Item.GKalaID);
            // The batch id follows the same rule. With an empty gID the row is stored with a NULL
            // GID, and SelectAllByGID and DeleteByGID, which both match on GID = @GID, cannot
            // reach it.
            if (gID == Guid.Empty) cmd.Parameters.AddWithValue("@GID", DBNull.Value); else cmd.Parameters.AddWithValue("@GID", gID);
            if (Item.GChattelsKindID == Guid.Empty) cmd.Parameters.AddWithValue("@GChattelsKindID", DBNull.Value); else cmd.Parameters.AddWithValue("@GChattelsKindID", Item.GChattelsKindID);
            if (Item.GCreatTypeID == Guid.Empty) cmd.Parameters.AddWithValue("@GCreatTypeID", DBNull.Value); else cmd.Parameters.AddWithValue("@GCreatTypeID", Item.GCreatTypeID);
            if (Item.GDivisionID == Guid.Empty) cmd.Parameters.AddWithValue("@GDivisionID", DBNull.Value); else cmd.Parameters.AddWithValue("@GDivisionID", Item.GDivisionID);
            if (Item.GcbID == Guid.Empty) cmd.Parameters.AddWithValue("@GcbID", DBNull.Value); else cmd.Parameters.AddWithValue("@GcbID", Item.GcbID);
            if (Item.GstID == Guid.Empty) cmd.Parameters.AddWithValue("@GstID", DBNull.Value); else cmd.Parameters.AddWithValue("@GstID", Item.GstID);
            if (Item.GBranchID == Guid.Empty) cmd.Parameters.AddWithValue("@GBranchID", DBNull.Value); else cmd.Parameters.AddWithValue("@GBranchID", Item.GBranchID);
            if (Item.GProjectId == Guid.Empty) cmd.Parameters.AddWithValue("@GProjectId", DBNull.Value); else cmd.Parameters.AddWithValue("@GProjectId", Item.GProjectId);
            if (Item.GMahalEsteghrarID == Guid.Empty) cmd.Parameters.AddWithValue("@GMahalEsteghrarID", DBNull.Value); else cmd.Parameters.AddWithValue("@GMahalEsteghrarID", Item.GMahalEsteghrarID);
            if (Item.GReceiptAssetsID == Guid.Empty) cmd.Parameters.AddWithValue("@GReceiptAssetsID", DBNull.Value); else cmd.Parameters.AddWithValue("@GReceiptAssetsID", Item.GReceiptAssetsID);

            try
            {
                // The affected-row count is not checked. A failing insert, such as a value longer
                // than its column (ChattelsName allows 50 characters, Description 250), surfaces
                // as a SqlException after the finally block runs.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes all rows of one batch in one statement. A GID that matches nothing deletes zero
        /// rows without error, since the affected count is ignored.
        /// </summary>
        public static void DeleteByGID(Guid GID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = @"Delete from ChattelsInfoForExcel WHERE GID = @GID";
            cmd.Parameters.AddWithValue("@GID", GID);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes one staging row by its per-row id. Each row written by Insert gets its own
        /// NEWID() value, so this reaches that row alone and leaves the rest of its batch in place.
        /// </summary>
        public static void Delete(Guid GChattelsInfoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = @"Delete from ChattelsInfoForExcel WHERE GChattelsInfoID = @GChattelsInfoID";
            cmd.Parameters.AddWithValue("@GChattelsInfoID", GChattelsInfoID);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

    }
}
