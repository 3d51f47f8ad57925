/*
 * Reads and writes monthly asset depreciation: one AssetsDemolition header per year and month, the
 * AssetsDemolitionDetail amount rows under it, the YearMonthSanad link table, and the
 * View_DemolPrice view used for posting and reports. Each public method gets a command from the
 * shared connection manager, using the optional connection, transaction and database name. It
 * fills the SQL and its parameters, runs them, and hands the connection and transaction to
 * CloseConnection in a finally block, so that call is made even when execution throws. A typical
 * run calls Insert to get or create the period's header, then InsertDetail to write the rows under
 * that header ID. The CanDelete, CalculateLastMonth and DeleteByData methods check or clear a
 * period before it is recalculated.
 */
using DORSANEX.AssetsModel;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using System.Data;

namespace DORSANEX.AssetsDAL
{
    public sealed class DemolitionDAL
    {
        /// <summary>
        /// Returns the ID of the header for demol's year and month, creating it only when none
        /// exists, so calling it twice for the same period gives the same ID.
        /// </summary>
        public static Guid Insert(DemolitionModel demol, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The existence check and the final SELECT match on year and month only, so a header
            // already stored for that period is reused whatever its company column holds; if
            // several match, ExecuteScalar takes the first row.
            cmd.CommandText = @"DECLARE @gID UNIQUEIDENTIFIER
SET @gID = newid()

IF NOT EXISTS (SELECT TOP 1 1 FROM [dbo].[AssetsDemolition] WHERE [DemolYear] = @DemolYear AND [DemolMonth] = @DemolMonth)
	INSERT INTO [dbo].[AssetsDemolition] ([GDemolitionID], [DemolYear], [DemolMonth], [GCompanyID])
		VALUES (@gID, @DemolYear, @DemolMonth, @GCompanyID)
		
SELECT GDemolitionID FROM [dbo].[AssetsDemolition] WHERE [DemolYear] = @DemolYear AND [DemolMonth] = @DemolMonth";

            cmd.Parameters.AddWithValue("@DemolYear", demol.DemolYear);
            cmd.Parameters.AddWithValue("@DemolMonth", demol.DemolMonth);
            cmd.Parameters.AddWithValue("@GCompanyID", Guid.Empty);

            Guid gDemolitionId;
            try
            {
                // ExecuteScalar yields the first column of the first row; the conditional insert
                // just before the SELECT is what makes a row normally present here.
                gDemolitionId = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Runs in finally so the connection manager gets the connection and transaction
                // back even when the query or the Guid parsing throws.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return gDemolitionId;
        }

        private static string AddListParameters(SqlCommand cmd, string prefix, string values)
        {
            var names = new List<string>();

            // A null list is treated as empty, and splitting an empty string still yields one
            // element, so the IN clause always gets at least one parameter (here the empty
            // string).
            foreach (var item in (values ?? string.Empty).Split(','))
            {
                var text = item.Trim();
                // Single quotes are stripped only when both ends carry one and at least two
                // characters remain; a quoted number then stays a string instead of becoming an
                // int.
                var quoted = text.Length >= 2 && text.StartsWith("'") && text.EndsWith("'");
                if (quoted)
                    text = text.Substring(1, text.Length - 2);

                // The suffix is the count of names added so far, so the names run 0, 1, 2 in
                // order; callers pass a distinct prefix per list so names from different lists
                // never collide on the same command.
                var name = "@" + prefix + names.Count;
                Guid guid;
                int number;

                // GUID text is bound as a Guid first, so a value that parses as both GUID and int
                // is typed as a Guid. Unquoted integers come next, and everything else, including
                // empty elements from "1,,2", is bound as a string.
                if (Guid.TryParse(text, out guid))
                    cmd.Parameters.AddWithValue(name, guid);
                else if (!quoted && int.TryParse(text, out number))
                    cmd.Parameters.AddWithValue(name, number);
                else
                    cmd.Parameters.AddWithValue(name, text);

                names.Add(name);
            }

            return string.Join(", ", names);
        }

        /// <summary>
        /// Builds the per-asset depreciation report for one year and a set of months, filtered by
        /// kind and status lists, optional cost center and optional item ID, summing DemolPrice
        /// over the matching detail rows of each asset.
        /// </summary>
        public static List<DemolitionReport> SelectReportByData(string GChattelsKindId, string ChattelsActIDs,
            Guid GCostCenterID, Guid GKalaId, string Months, int Year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // Each list gets its own prefix ("kind", "act", "month"), so the three parameter
            // groups can share this command; they must be added before the SQL text that names
            // them is assembled.
            var kindIds = AddListParameters(cmd, "kind", GChattelsKindId);
            var actIds = AddListParameters(cmd, "act", ChattelsActIDs);
            var months = AddListParameters(cmd, "month", Months);

            // The WHERE clause tests columns of the outer-joined AsD and AsDD tables, so an asset
            // with no detail row in the given year and months fails the filter and is left out.
            // The month is trimmed before comparison so padded stored values still match the bound
            // months.
            cmd.CommandText = @"SELECT CK.ChattelsKindName, DT.DemolTypeName, CCT.CreatTypeName, CT.TransferableName, CI.ChattelsID, CI.GChattelsID, CI.ChattelsName, CI.PlaqueNo, 
    CI.DemolTypeCode, CI.DemolTypeYear, CI.ChattelsBuyDate AS BuyDate, CI.BuyPrice, CI.FixDemolYear, CI.FixDemolPrice, CI.MaxPrice, CI.Bime, CI.[Description], CI.TransferableCode, 
    CI.GarantyDate, CI.BarCode, CI.PayPrice, Kala.KalaName, CI.ChattelsNo, SUM(AsDD.DemolPrice) AS DemolPrice, CI.AssetsStatusCode
FROM   dbo.ChattelsInfo AS CI LEFT OUTER JOIN
    dbo.DemolType AS DT ON CI.DemolTypeCode = DT.DemolTypeCode LEFT OUTER JOIN
    dbo.ChattelsCreatType AS CCT ON CI.GCreatTypeID = CCT.GCreatTypeID LEFT OUTER JOIN
    dbo.ChattelsTransferable AS CT ON CI.TransferableCode = CT.TransferableCode LEFT OUTER JOIN
    dbo.ChattelsKind AS CK ON CK.GChattelsKindID = CI.GChattelsKindID LEFT OUTER JOIN
    dbo.AssetsDemolitionDetail AS AsDD ON CI.GChattelsID = AsDD.GChattelsID LEFT OUTER JOIN
    dbo.AssetsDemolition AS AsD ON AsDD.GDemolitionID = AsD.GDemolitionID LEFT OUTER JOIN
    dbo.tblKala AS Kala ON Kala.GKalaID = CI.GKalaID
WHERE CI.GChattelsKindID IN (" + kindIds + @") AND
	CI.AssetsStatusCode IN (" + actIds + @") AND
	LTRIM(RTRIM(AsD.DemolMonth)) IN (" + months + @") AND
	(CI.GKalaId = @GKalaId OR @GKalaId IS NULL) AND
	(AsDD.GcbID = @GcbID OR @GcbID IS NULL) AND
	AsD.DemolYear = @Year
GROUP BY CK.ChattelsKindName, DT.DemolTypeName, CCT.CreatTypeName, CT.TransferableName, CI.ChattelsID, CI.GChattelsID, CI.ChattelsName, CI.PlaqueNo, 
    CI.DemolTypeCode, CI.DemolTypeYear, CI.ChattelsBuyDate, CI.BuyPrice, CI.FixDemolYear, CI.FixDemolPrice, CI.MaxPrice, CI.Bime, CI.Description, CI.TransferableCode, 
    CI.GarantyDate, CI.BarCode, CI.PayPrice, Kala.KalaName, CI.ChattelsNo, CI.AssetsStatusCode";

            // An all-zero Guid is the "no filter" signal: binding DBNull makes "@GcbID IS NULL"
            // true, so the cost-center test passes for every row.
            if (GCostCenterID == new Guid())
                cmd.Parameters.AddWithValue("@GcbID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GcbID", GCostCenterID);

            // Same convention for the item filter: an empty Guid disables the GKalaId condition.
            if (GKalaId == new Guid())
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", GKalaId);

            cmd.Parameters.AddWithValue("@Year", Year);

            List<DemolitionReport> dl;
            try
            {
                // Rows are mapped one by one through ConvertDRToObjectReport; the reader is closed
                // before the finally block hands the connection back.
                var dr = cmd.ExecuteReader();

                dl = new List<DemolitionReport>();

                while (dr.Read())
                    dl.Add(ConvertDRToObjectReport(dr));

                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return dl;
        }

        /// <summary>
        /// Maps one grouped report row to a DemolitionReport by reading each column as text and
        /// parsing it.
        /// </summary>
        private static DemolitionReport ConvertDRToObjectReport(IDataReader iDataReader)
        {
            // DBNull turns into an empty string through ToString, so text fields from unmatched
            // left joins (kind name, type name, item name) become "". A NULL in any numeric column
            // parsed here (ChattelsID, DemolTypeCode, DemolTypeYear, Bime, TransferableCode or the
            // prices) makes Parse throw a FormatException. DemolTypeCode, DemolTypeYear, Bime and
            // TransferableCode must also fit in a byte (0 to 255) or an OverflowException follows.
            var report = new DemolitionReport
            {
                ChattelsID = int.Parse(iDataReader["ChattelsID"].ToString()),
                GChattelsID = new Guid(iDataReader["GChattelsID"].ToString()),
                ChattelsName = iDataReader["ChattelsName"].ToString(),
                PlaqueNo = iDataReader["PlaqueNo"].ToString(),
                ChattelsKindName = iDataReader["ChattelsKindName"].ToString(),
                DemolTypeCode = byte.Parse(iDataReader["DemolTypeCode"].ToString()),
                DemolTypeName = iDataReader["DemolTypeName"].ToString(),
                DemolTypeYear = byte.Parse(iDataReader["DemolTypeYear"].ToString()),
                BuyPrice = decimal.Parse(iDataReader["BuyPrice"].ToString()),
                FixDemolYear = iDataReader["FixDemolYear"].ToString(),
                FixDemolPrice = decimal.Parse(iDataReader["FixDemolPrice"].ToString()),
                MaxPrice = decimal.Parse(iDataReader["MaxPrice"].ToString()),
                Bime = byte.Parse(iDataReader["Bime"].ToString()),
                Description = iDataReader["Description"].ToString(),
                KalaName = iDataReader["KalaName"].ToString(),
                TransferableCode = byte.Parse(iDataReader["TransferableCode"].ToString()),
                TransferableName = iDataReader["TransferableName"].ToString(),
                GarantyDate = iDataReader["GarantyDate"].ToString(),
                BarCode = iDataReader["BarCode"].ToString(),
                PayPrice = decimal.Parse(iDataReader["PayPrice"].ToString()),
                DemolPrice = decimal.Parse(iDataReader["DemolPrice"].ToString())
            };

            // BuyDate is assigned only when the column has text; for NULL the model keeps its own
            // default instead of an empty string.
            if (iDataReader["BuyDate"].ToString() != string.Empty)
                report.BuyDate = iDataReader["BuyDate"].ToString();

            return report;
        }

        /// <summary>
        /// Writes one detail row per list entry under the header demolGID, each with a freshly
        /// generated detail ID and with the entry's FromDate stored as DemolDate.
        /// </summary>
        public static void InsertDetail(Guid demolGID, List<DemolitionDetailModel> list, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText =
                @"INSERT INTO [dbo].[AssetsDemolitionDetail]
(
     [GDemolitionID]
    ,[DemolPrice]
    ,[GDemolitionDetailID]
    ,[GChattelsID]
    ,[DemolDate]
    ,[GcbID]
    ,[GSubDetailID5]
    ,[GSubDetailID6]
)
VALUES (@GDemolitionID, @DemolPrice, @GDemolitionDetailID, @GChattelsID, @DemolDate, @GcbID, @GSubDetailID5, @GSubDetailID6) ";

            try
            {
                // An empty list executes nothing, but the connection is still handed back in
                // finally. If a row fails midway, rows already executed stay written unless the
                // caller's transaction is rolled back.
                foreach (var x in list)
                {
                    cmd.Parameters.AddWithValue("@GDemolitionID", demolGID);
                    cmd.Parameters.AddWithValue("@DemolPrice", x.DemolPrice);
                    // Guid.NewGuid is called per iteration, so every inserted row gets its own
                    // primary ID.
                    cmd.Parameters.AddWithValue("@GDemolitionDetailID", Guid.NewGuid());
                    cmd.Parameters.AddWithValue("@GChattelsID", x.GChattelsId);
                    cmd.Parameters.AddWithValue("@DemolDate", x.FromDate);
                    cmd.Parameters.AddWithValue("@GcbID", x.GcbID);
                    cmd.Parameters.AddWithValue("@GSubDetailID5", x.GSubDetailID5);
                    cmd.Parameters.AddWithValue("@GSubDetailID6", x.GSubDetailID6);

                    cmd.ExecuteNonQuery();

                    // The same command object is reused across iterations; clearing is required
                    // because adding @GDemolitionID again on the next pass would leave two
                    // parameters with one name.
                    cmd.Parameters.Clear();
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Loads the View_DemolPrice rows for one period as posting-detail models; year and month
        /// are bound as the strings given, so their format must match what the view holds.
        /// </summary>
        public static List<DemolitionDetailSanadModel> SelectByYearMonth(string year, string month,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText =
                @"SELECT * FROM View_DemolPrice WHERE DemolYear = @DemolYear AND DemolMonth = @DemolMonth";

            cmd.Parameters.AddWithValue("@DemolYear", year);
            cmd.Parameters.AddWithValue("@DemolMonth", month);

            List<DemolitionDetailSanadModel> dl;
            try
            {
                var dr = cmd.ExecuteReader();

                dl = new List<DemolitionDetailSanadModel>();

                while (dr.Read())
                {
                    // DemolPrice is parsed unconditionally, so a NULL amount in the view throws a
                    // FormatException; every other column below is optional.
                    var detail = new DemolitionDetailSanadModel
                    {
                        DemolPrice = decimal.Parse(dr["DemolPrice"].ToString())
                    };

                    // Each optional column is copied only when not DBNull, leaving the model's
                    // default in place otherwise. Guid columns are rebuilt from their text and the
                    // Kind columns are parsed as int.
                    if (dr["GcbID"] != DBNull.Value)
                        detail.GcbID = new Guid(dr["GcbID"].ToString());

                    if (dr["VcpSubDetailID"] != DBNull.Value)
                        detail.VcpSubDetailID = new Guid(dr["VcpSubDetailID"].ToString());

                    if (dr["GChattelsKindID"] != DBNull.Value)
                        detail.GChattelsKindID = new Guid(dr["GChattelsKindID"].ToString());

                    if (dr["GChattelsKindSubDetailId"] != DBNull.Value)
                        detail.GChattelsKindSubDetailId = new Guid(dr["GChattelsKindSubDetailId"].ToString());

                    if (dr["GDivisionID"] != DBNull.Value)
                        detail.GDivisionID = new Guid(dr["GDivisionID"].ToString());

                    if (dr["GDivisionSubDetailId"] != DBNull.Value)
                        detail.GDivisionSubDetailId = new Guid(dr["GDivisionSubDetailId"].ToString());

                    if (dr["GBranchId"] != DBNull.Value)
                        detail.GBranchId = new Guid(dr["GBranchId"].ToString());

                    if (dr["GBranchSubDetailId"] != DBNull.Value)
                        detail.GBranchSubDetailId = new Guid(dr["GBranchSubDetailId"].ToString());

                    if (dr["CostTafzil4Kind"] != DBNull.Value)
                        detail.CostTafzil4Kind = int.Parse(dr["CostTafzil4Kind"].ToString());

                    if (dr["CostTafzil5Kind"] != DBNull.Value)
                        detail.CostTafzil5Kind = int.Parse(dr["CostTafzil5Kind"].ToString());

                    if (dr["CostTafzil6Kind"] != DBNull.Value)
                        detail.CostTafzil6Kind = int.Parse(dr["CostTafzil6Kind"].ToString());

                    if (dr["CostGAccID"] != DBNull.Value)
                        detail.CostGAccID = new Guid(dr["CostGAccID"].ToString());

                    if (dr["CostTafzilID4"] != DBNull.Value)
                        detail.CostTafzilID4 = new Guid(dr["CostTafzilID4"].ToString());

                    if (dr["CostTafzilID5"] != DBNull.Value)
                        detail.CostTafzilID5 = new Guid(dr["CostTafzilID5"].ToString());

                    if (dr["CostTafzilID6"] != DBNull.Value)
                        detail.CostTafzilID6 = new Guid(dr["CostTafzilID6"].ToString());

                    if (dr["EATafzil4Kind"] != DBNull.Value)
                        detail.EATafzil4Kind = int.Parse(dr["EATafzil4Kind"].ToString());

                    if (dr["EATafzil5Kind"] != DBNull.Value)
                        detail.EATafzil5Kind = int.Parse(dr["EATafzil5Kind"].ToString());

                    if (dr["EATafzil6Kind"] != DBNull.Value)
                        detail.EATafzil6Kind = int.Parse(dr["EATafzil6Kind"].ToString());

                    if (dr["EAGAccID"] != DBNull.Value)
                        detail.EAGAccID = new Guid(dr["EAGAccID"].ToString());

                    if (dr["EATafzilID4"] != DBNull.Value)
                        detail.EATafzilID4 = new Guid(dr["EATafzilID4"].ToString());

                    if (dr["EATafzilID5"] != DBNull.Value)
                        detail.EATafzilID5 = new Guid(dr["EATafzilID5"].ToString());

                    if (dr["EATafzilID6"] != DBNull.Value)
                        detail.EATafzilID6 = new Guid(dr["EATafzilID6"].ToString());

                    if (dr["GSubDetailID5"] != DBNull.Value)
                        detail.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());

                    if (dr["GSubDetailID6"] != DBNull.Value)
                        detail.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());

                    dl.Add(detail);
                }

                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return dl;
        }

        /// <summary>
        /// Same view-to-model mapping as SelectByYearMonth, but for every period of one asset,
        /// identified by GChattelsID.
        /// </summary>
        public static List<DemolitionDetailSanadModel> SelectByChattelsIDs(Guid ChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText =
                @"SELECT * FROM View_DemolPrice WHERE GChattelsID = @GChattelsID";

            cmd.Parameters.AddWithValue("@GChattelsID", ChattelsID);

            List<DemolitionDetailSanadModel> dl;
            try
            {
                var dr = cmd.ExecuteReader();

                dl = new List<DemolitionDetailSanadModel>();

                while (dr.Read())
                {
                    var detail = new DemolitionDetailSanadModel
                    {
                        DemolPrice = decimal.Parse(dr["DemolPrice"].ToString())
                    };

                    if (dr["GcbID"] != DBNull.Value)
                        detail.GcbID = new Guid(dr["GcbID"].ToString());

                    if (dr["VcpSubDetailID"] != DBNull.Value)
                        detail.VcpSubDetailID = new Guid(dr["VcpSubDetailID"].ToString());

                    if (dr["GChattelsKindID"] != DBNull.Value)
                        detail.GChattelsKindID = new Guid(dr["GChattelsKindID"].ToString());

                    if (dr["GChattelsKindSubDetailId"] != DBNull.Value)
                        detail.GChattelsKindSubDetailId = new Guid(dr["GChattelsKindSubDetailId"].ToString());

                    if (dr["GDivisionID"] != DBNull.Value)
                        detail.GDivisionID = new Guid(dr["GDivisionID"].ToString());

                    if (dr["GDivisionSubDetailId"] != DBNull.Value)
                        detail.GDivisionSubDetailId = new Guid(dr["GDivisionSubDetailId"].ToString());

                    if (dr["GBranchId"] != DBNull.Value)
                        detail.GBranchId = new Guid(dr["GBranchId"].ToString());

                    if (dr["GBranchSubDetailId"] != DBNull.Value)
                        detail.GBranchSubDetailId = new Guid(dr["GBranchSubDetailId"].ToString());

                    if (dr["CostTafzil4Kind"] != DBNull.Value)
                        detail.CostTafzil4Kind = int.Parse(dr["CostTafzil4Kind"].ToString());

                    if (dr["CostTafzil5Kind"] != DBNull.Value)
                        detail.CostTafzil5Kind = int.Parse(dr["CostTafzil5Kind"].ToString());

                    if (dr["CostTafzil6Kind"] != DBNull.Value)
                        detail.CostTafzil6Kind = int.Parse(dr["CostTafzil6Kind"].ToString());

                    if (dr["CostGAccID"] != DBNull.Value)
                        detail.CostGAccID = new Guid(dr["CostGAccID"].ToString());

                    if (dr["CostTafzilID4"] != DBNull.Value)
                        detail.CostTafzilID4 = new Guid(dr["CostTafzilID4"].ToString());

                    if (dr["CostTafzilID5"] != DBNull.Value)
                        detail.CostTafzilID5 = new Guid(dr["CostTafzilID5"].ToString());

                    if (dr["CostTafzilID6"] != DBNull.Value)
                        detail.CostTafzilID6 = new Guid(dr["CostTafzilID6"].ToString());

                    if (dr["EATafzil4Kind"] != DBNull.Value)
                        detail.EATafzil4Kind = int.Parse(dr["EATafzil4Kind"].ToString());

                    if (dr["EATafzil5Kind"] != DBNull.Value)
                        detail.EATafzil5Kind = int.Parse(dr["EATafzil5Kind"].ToString());

                    if (dr["EATafzil6Kind"] != DBNull.Value)
                        detail.EATafzil6Kind = int.Parse(dr["EATafzil6Kind"].ToString());

                    if (dr["EAGAccID"] != DBNull.Value)
                        detail.EAGAccID = new Guid(dr["EAGAccID"].ToString());

                    if (dr["EATafzilID4"] != DBNull.Value)
                        detail.EATafzilID4 = new Guid(dr["EATafzilID4"].ToString());

                    if (dr["EATafzilID5"] != DBNull.Value)
                        detail.EATafzilID5 = new Guid(dr["EATafzilID5"].ToString());

                    if (dr["EATafzilID6"] != DBNull.Value)
                        detail.EATafzilID6 = new Guid(dr["EATafzilID6"].ToString());

                    dl.Add(detail);
                }

                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return dl;
        }

        /// <summary>
        /// Looks up the GSanadID linked to a financial year, month and link type code, returning
        /// Guid.Empty when no row matches.
        /// </summary>
        public static Guid SelectGSanadIDByYearMonth(int FinancialYear, byte Month, byte YearMonthSanadTypeCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var query = @"SELECT GSanadID FROM YearMonthSanad WHERE [FinancialYear] = @FinancialYear AND [Month] = @Month AND YearMonthSanadTypeCode = @YearMonthSanadTypeCode";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@Month", Month);
            cmd.Parameters.AddWithValue("@YearMonthSanadTypeCode", YearMonthSanadTypeCode);

            Guid gSanadId;
            try
            {
                // ExecuteScalar returns null only when no row exists; a row whose GSanadID is NULL
                // returns DBNull, whose empty text makes the Guid constructor throw.
                var result = cmd.ExecuteScalar();

                gSanadId = new Guid();

                // With several matching rows, the GSanadID of the first row returned is used.
                if (result != null)
                    gSanadId = new Guid(result.ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return gSanadId;

        }

        /// <summary>
        /// Links a GSanadID to a financial year, month and type code, doing nothing when that
        /// GSanadID is already in the table.
        /// </summary>
        public static void InsertGSanadIDByYearMonth(int FinancialYear, byte Month, byte YearMonthSanadTypeCode, Guid GSanadID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The guard matches on GSanadID alone, so a GSanadID already linked to one period is
            // not added for another period, and repeat calls are no-ops.
            var query = @"IF NOT EXISTS (SELECT TOP 1 1 FROM YearMonthSanad WHERE GSanadID = @GSanadID)
                    INSERT INTO YearMonthSanad([FinancialYear], [Month], YearMonthSanadTypeCode, GSanadID) VALUES (@FinancialYear, @Month, @YearMonthSanadTypeCode, @GSanadID)";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@Month", Month);
            cmd.Parameters.AddWithValue("@YearMonthSanadTypeCode", YearMonthSanadTypeCode);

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
        /// Removes every YearMonthSanad row for the given GSanadID, whatever its period or type; no
        /// row matching is not an error.
        /// </summary>
        public static void DeleteGSanadIDInYearMonthSanad(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var query = @"DELETE FROM YearMonthSanad WHERE GSanadID = @GSanadID";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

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
        /// Clears the detail rows of demol's year and month so the period can be recalculated,
        /// keeping the AssetsDemolition header row itself.
        /// </summary>
        public static void DeleteByData(DemolitionModel demol, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // Rows of assets whose AssetsStatusCode is 3 or 4 are kept; only the detail table is
            // touched.
            cmd.CommandText = @"DELETE FROM [dbo].[AssetsDemolitionDetail] 
WHERE GDemolitionID IN (SELECT GDemolitionID FROM AssetsDemolition WHERE DemolYear = @DemolYear AND DemolMonth = @DemolMonth)
    AND GChattelsID IN (SELECT GChattelsID FROM ChattelsInfo WHERE AssetsStatusCode <> 3 AND AssetsStatusCode <> 4)";

            cmd.Parameters.AddWithValue("@DemolYear", demol.DemolYear);
            cmd.Parameters.AddWithValue("@DemolMonth", demol.DemolMonth);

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
        /// Deletes the detail rows of one asset within demol's period, with no status-code
        /// exclusion, unlike the other overload.
        /// </summary>
        public static void DeleteByData(DemolitionModel demol, Guid GChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText = @"DELETE FROM [dbo].[AssetsDemolitionDetail] 
WHERE GDemolitionID IN (SELECT GDemolitionID FROM AssetsDemolition WHERE DemolYear = @DemolYear AND DemolMonth = @DemolMonth)
  AND GChattelsID = @GChattelsID";

            cmd.Parameters.AddWithValue("@DemolYear", demol.DemolYear);
            cmd.Parameters.AddWithValue("@DemolMonth", demol.DemolMonth);
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);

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
        /// Deletes every detail row of one asset across all periods; headers remain.
        /// </summary>
        public static void DeleteByGChattelsID(Guid GChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var query = @"DELETE FROM [dbo].[AssetsDemolitionDetail] WHERE GChattelsID = @GChattelsID";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);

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
        /// Returns true when a header row exists for the given year and month, which is the
        /// period's "already calculated" marker that Insert creates.
        /// </summary>
        public static bool CalculateLastMonth(int DemolYear, int DemolMonth, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            var query = @"SELECT TOP 1 1 From AssetsDemolition WHERE DemolYear = @DemolYear AND DemolMonth = @DemolMonth";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@DemolYear", DemolYear);
            cmd.Parameters.AddWithValue("@DemolMonth", DemolMonth);

            bool exists;
            try
            {
                var result = cmd.ExecuteScalar();

                // "SELECT TOP 1 1" yields 1 when a row exists and no row (null) otherwise, so
                // comparing the text with "1" turns the result into a bool.
                exists = result != null && result.ToString() == "1";
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return exists;

        }

        /// <summary>
        /// Returns true when the asset has at least one detail row in any period.
        /// </summary>
        public static bool SelectByChattelsID(Guid GChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var query = @"SELECT TOP 1 1 From AssetsDemolitionDetail WHERE GChattelsID = @GChattelsID";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);

            bool exists;
            try
            {
                var result = cmd.ExecuteScalar();

                exists = result != null && result.ToString() == "1";
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return exists;

        }

        /// <summary>
        /// Allows deleting a period only when no header exists for any later period, so periods can
        /// only be removed from the newest back.
        /// </summary>
        public static bool CanDelete(DemolitionModel demol, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var query = @"SELECT TOP 1 1 FROM AssetsDemolition WHERE CAST(DemolYear AS INT) * 100 + CAST(DemolMonth AS INT) > @YearMonth";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Year and month are folded into one sortable key, year × 100 + month: year 12 with
            // month 3 gives 1203, while later periods such as year 12 month 4 (1204) or year 13
            // month 1 (1301) give larger keys. Non-numeric DemolYear or DemolMonth makes int.Parse
            // throw before the query runs.
            var yearMonth = int.Parse(demol.DemolYear) * 100 + int.Parse(demol.DemolMonth);

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@YearMonth", yearMonth);

            object result;
            try
            {
                result = cmd.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            // Any later header found means the answer is false; no row gives true.
            if (result != null && result.ToString() == "1")
                return false;

            return true;
        }

        /// <summary>
        /// Builds the yearly depreciation summary per asset for Year, split into amounts from
        /// earlier years and from Year itself, returned as a DataSet with localized column aliases
        /// plus GChattelsID.
        /// </summary>
        public static DataSet SelectReportYearByData(string GChattelsKindId, string ChattelsActIDs,
            Guid GCostCenterID, Guid GKalaId, int Year, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // List parameters are bound with the same prefixes as the monthly report; this query
            // has no month list.
            var kindIds = AddListParameters(cmd, "kind", GChattelsKindId);
            var actIds = AddListParameters(cmd, "act", ChattelsActIDs);

            // The derived table unions three row sets per asset: earlier-year detail sums, Year's
            // detail sums, and zero rows for assets bought on or before @ToDate with no detail up
            // to Year. The outer GROUP BY merges them by summing. For example, with BuyPrice 1000,
            // PayPrice 900, FixDemolPrice 100, 300 earlier and 120 this year: accumulated
            // depreciation at last year's end is 100 + 300 = 400, last year's book value 900 − 300
            // = 600, accumulated at this year's end 1000 − 900 + 300 + 120 = 520, and this year's
            // book value 900 − 300 − 120 = 480.
            cmd.CommandText = @"SELECT CI.GChattelsID, CK.ChattelsKindName AS [نوع اموال], CI.ChattelsNo AS [شماره اموال], CI.ChattelsName AS [نام اموال], 
    DT.DemolTypeName AS [روش محاسبه استهلاک], CI.ChattelsBuyDate AS [تاریخ خرید], CI.BuyPrice AS [مبلغ خرید], CI.DemolTypeYear AS [درصد استهلاک], 
	CI.FixDemolPrice + SUM(SumLastPrice) AS [جمع استهلاک تا پایان سال پارسال], CI.PayPrice - SUM(SumLastPrice) AS [ارزش دفتری پایان پارسال], 
	SUM(SumYearPrice) AS [استهلاک امسال], CI.BuyPrice - CI.PayPrice + SUM(SumLastPrice) + SUM(SumYearPrice) AS [جمع استهلاک پایان امسال], 
	CI.PayPrice - SUM(SumLastPrice) - SUM(SumYearPrice) AS [ارزش دفتری امسال], CCT.CreatTypeName AS [نحوه ورود اطلاعات], CT.TransferableName AS [وضعيت حمل], 
    CI.PlaqueNo AS [پلاک اموال], Kala.KalaName AS [نام کالا]
FROM (SELECT GChattelsID, SUM(DemolPrice) AS SumLastPrice, 0 AS SumYearPrice
	FROM  dbo.AssetsDemolitionDetail INNER JOIN dbo.AssetsDemolition AS AsD ON AssetsDemolitionDetail.GDemolitionID = AsD.GDemolitionID
	WHERE (GcbID = @GcbID OR @GcbID IS NULL) AND DemolYear < @Year
	GROUP BY GChattelsID
	UNION ALL
	SELECT GChattelsID, 0 AS SumLastPrice, SUM(DemolPrice) AS SumYearPrice
	FROM   dbo.AssetsDemolitionDetail INNER JOIN dbo.AssetsDemolition AS AsD ON AssetsDemolitionDetail.GDemolitionID = AsD.GDemolitionID
	WHERE (GcbID = @GcbID OR @GcbID IS NULL) AND DemolYear = @Year
	GROUP BY GChattelsID
	UNION ALL
	SELECT GChattelsID, 0 AS SumLastPrice, 0 AS SumYearPrice
	FROM   ChattelsInfo
	WHERE (GcbID = @GcbID OR @GcbID IS NULL) AND 
		GChattelsID NOT IN (SELECT GChattelsID FROM dbo.AssetsDemolitionDetail AS Asdd INNER JOIN 
		dbo.AssetsDemolition AS AsD ON Asdd.GDemolitionID = AsD.GDemolitionID
        WHERE DemolYear <= @Year) AND
		ChattelsBuyDate <= @ToDate) AS Estehlak INNER JOIN 
		dbo.ChattelsInfo AS CI ON Estehlak.GChattelsID = CI.GChattelsID LEFT OUTER JOIN
    dbo.DemolType AS DT ON CI.DemolTypeCode = DT.DemolTypeCode LEFT OUTER JOIN
    dbo.ChattelsCreatType AS CCT ON CI.GCreatTypeID = CCT.GCreatTypeID LEFT OUTER JOIN
    dbo.ChattelsTransferable AS CT ON CI.TransferableCode = CT.TransferableCode LEFT OUTER JOIN
    dbo.ChattelsKind AS CK ON CK.GChattelsKindID = CI.GChattelsKindID LEFT OUTER JOIN
    dbo.tblKala AS Kala ON Kala.GKalaID = CI.GKalaID
WHERE CI.GChattelsKindID IN (" + kindIds + @") AND
	CI.AssetsStatusCode IN (" + actIds + @") AND
	(CI.GKalaId = @GKalaId OR @GKalaId IS NULL)
GROUP BY CI.GChattelsID, CI.ChattelsNo, CK.ChattelsKindName, DT.DemolTypeName, dbo.MiladiTOShamsi(CI.BuyDate), CI.PayPrice, CI.AssetsStatusCode,
    CI.BuyPrice, CI.DemolTypeYear, CCT.CreatTypeName, CT.TransferableName, CI.ChattelsName, CI.PlaqueNo, Kala.KalaName, FixDemolPrice, CI.ChattelsBuyDate";

            // An empty cost-center Guid disables the GcbID filter in all three union branches;
            // otherwise the first two test the detail row's GcbID and the third tests the asset's
            // own GcbID.
            if (GCostCenterID == new Guid())
                cmd.Parameters.AddWithValue("@GcbID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GcbID", GCostCenterID);

            if (GKalaId == new Guid())
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", GKalaId);

            cmd.Parameters.AddWithValue("@Year", Year);
            // ToDate is bound as a string and compared directly with ChattelsBuyDate, so it must
            // use the same format as the stored purchase dates for the comparison to order
            // correctly.
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            DataSet ds;
            try
            {
                // The connection manager fills the DataSet from this command; the connection is
                // handed back in finally afterwards.
                ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return ds;

        }

        /// <summary>
        /// Lists one asset's depreciation per period with its cost center code and name, newest
        /// period first.
        /// </summary>
        public static List<ViewDemolitionModel> SelectDemolListByChattels(Guid GChattelsID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // The inner join to tblCenterBase keeps only view rows whose GcbID matches a center.
            // Casting year and month to INT returns them without padding, so a stored "05" comes
            // back as "5".
            cmd.CommandText =
                @"SELECT CAST(v.DemolYear AS INT) AS DemolYear, CAST(v.DemolMonth AS INT) AS DemolMonth, v.DemolPrice, c.GcbID, c.cbCode, c.cbName 
FROM View_DemolPrice v Inner Join tblCenterBase c On v.GcbID = c.GcbID
WHERE GChattelsID = @GChattelsID 
ORDER BY v.DemolYear DESC, v.DemolMonth DESC";

            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);

            List<ViewDemolitionModel> dl;
            try
            {
                var dr = cmd.ExecuteReader();

                dl = new List<ViewDemolitionModel>();

                while (dr.Read())
                {
                    var model = new ViewDemolitionModel { DemolPrice = decimal.Parse(dr["DemolPrice"].ToString()) };

                    if (dr["GcbID"] != DBNull.Value)
                        model.GcbID = new Guid(dr["GcbID"].ToString());

                    // Year and month are copied as the text of the cast integers; the center name
                    // comes from the joined table.
                    model.CenterBaseName = dr["cbName"].ToString();
                    model.DemolYear = dr["DemolYear"].ToString();
                    model.DemolMonth = dr["DemolMonth"].ToString();

                    dl.Add(model);
                }

                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return dl;
        }

        /// <summary>
        /// Returns the asset's remaining value: purchase price minus the fixed amount minus every
        /// depreciation amount in View_DemolPrice, or 0 when nothing can be read.
        /// </summary>
        public static decimal SelectLastPrice(Guid GChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // OUTER APPLY keeps the asset row even when the view has no rows for it, and ISNULL
            // turns that missing sum into 0. For example, 1000 − 100 − 420 gives 480, and an asset
            // never depreciated gives 1000 − 100 = 900.
            var query = @"SELECT BuyPrice - FixDemolPrice - ISNULL(DemolPrice, 0) AS DemolPrice
FROM ChattelsInfo OUTER APPLY
	(SELECT SUM(DemolPrice) AS DemolPrice FROM View_DemolPrice WHERE GChattelsID = ChattelsInfo.GChattelsID) AS VDP
WHERE GChattelsID = @GChattelsID";

            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);

            var result = new decimal();

            try
            {
                var answer = cmd.ExecuteScalar();
                // null means the asset ID was not found, and an empty string is how a NULL result
                // (from a NULL price column) reads as text; both leave the result at 0.
                if (answer != null && answer.ToString() != "")
                    result = decimal.Parse(answer.ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return result;
        }

        /// <summary>
        /// Deletes the detail rows of the period taken from AssetsEsghat's date, limited to the
        /// assets listed under that GAssetsEsghatID in AssetsEsghatDetail.
        /// </summary>
        public static void DeleteByAssetsEsghatID(AssetsEsghatModel AssetsEsghat, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"DELETE FROM [dbo].[AssetsDemolitionDetail] 
WHERE GDemolitionID IN (SELECT GDemolitionID FROM AssetsDemolition WHERE DemolYear = @DemolYear AND DemolMonth = @DemolMonth)
  AND GChattelsID IN (SELECT GChattelsID FROM AssetsEsghatDetail WHERE GAssetsEsghatID = @GAssetsEsghatID)";

            // The date text must be shaped like yyyy/mm/…: characters 0–3 give the year and
            // characters 5–6 the month, both bound as ints. A string shorter than seven characters
            // throws ArgumentOutOfRangeException, and non-digits throw FormatException.
            cmd.Parameters.AddWithValue("@DemolYear", int.Parse(AssetsEsghat.ShamsiDateLetter.Substring(0, 4)));
            cmd.Parameters.AddWithValue("@DemolMonth", int.Parse(AssetsEsghat.ShamsiDateLetter.Substring(5, 2)));
            cmd.Parameters.AddWithValue("@GAssetsEsghatID", AssetsEsghat.GAssetsEsghatID);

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
