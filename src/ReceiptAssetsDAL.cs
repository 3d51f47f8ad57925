/*
 * Moves receipt-of-assets records between SQL Server and ReceiptAssetsModel objects. It also
 * covers status changes, staging-table imports, Excel and print exports, and several report
 * queries. Every public method follows the same path: DorsanexConnectionManager.ConfigureCommand
 * builds a SqlCommand from the optional connection, transaction and database name; values are
 * bound as named parameters; the command runs; and a finally block hands the command's connection
 * and the transaction to CloseConnection whether execution succeeds or throws. Full rows from
 * View_ReceiptAssets become models through ConvertDataRowToObject, while the reports, Excel
 * readers and print queries use their own mappers or return DataSets. Methods are tied together
 * through shared columns: FinalStatusCode and GSanadID are written by the status and document
 * methods and read back as filters by the list queries, and SentStatusCode links UpdateSentStatus
 * with SelectAllForTransfer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;
using System.Data.Common;
using DORSANEX.CommonLibrary;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Holder of static data-access methods with no fields, so nothing is shared between calls
    /// except the connection and transaction a caller passes in. Passing the same sqlcon and
    /// sqlTran to several methods lets them run on one connection inside the caller's transaction.
    /// </summary>
    public sealed class ReceiptAssetsDAL
    {
        #region Init

        /// <summary>
        /// Copies the reader's current row into a new model, so the caller must already have called
        /// Read and got true. Every column named below must exist in the result set, or the reader
        /// indexer throws. That is why all callers (Select, SelectByGCustID and the SelectAll
        /// variants) select * from View_ReceiptAssets or a join that contains it. SelectFromExcel
        /// is the one model-returning method that maps its own narrower row instead.
        /// </summary>
        static ReceiptAssetsModel ConvertDataRowToObject( IDataReader iDataReader )
        {
            // Fields whose column is NULL are never assigned, so they keep whatever value a
            // freshly constructed model has.
            ReceiptAssetsModel ReceiptAssets = new ReceiptAssetsModel();
	     // Nullable GUID, numeric and bool columns are checked for DBNull before converting. The
	     // value goes through its text form: an int column holding 42 becomes "42", and int.Parse
	     // gives 42 back; a uniqueidentifier becomes its hyphenated text, which the Guid
	     // constructor accepts.
	     if( ! (iDataReader["ReceiptAssetsID"] == DBNull.Value))
            		ReceiptAssets.ReceiptAssetsID = int.Parse(iDataReader["ReceiptAssetsID"].ToString());
	     if( ! (iDataReader["GReceiptAssetsID"] == DBNull.Value))
            		ReceiptAssets.GReceiptAssetsID = new Guid(iDataReader["GReceiptAssetsID"].ToString());
            // GPardakhtID is read here, but Insert and Update do not send it; only UpdatePardakht
            // writes it.
            if (!(iDataReader["GPardakhtID"] == DBNull.Value))
                ReceiptAssets.GPardakhtID = new Guid(iDataReader["GPardakhtID"].ToString());
            // String columns are not guarded. A NULL goes through DBNull's ToString and arrives as
            // empty text rather than null, so callers see an empty string for missing numbers,
            // dates and descriptions.
            ReceiptAssets.ReceiptAssetsNo = iDataReader["ReceiptAssetsNo"].ToString();
            // Dates and times stay strings on the model, exactly as the view returns them. Any
            // later filtering on them, such as in SelectAllByKindCode, is a text comparison.
            ReceiptAssets.ReceiptAssetsDate = iDataReader["ReceiptAssetsDate"].ToString();
            ReceiptAssets.ReceiptAssetsTime = iDataReader["ReceiptAssetsTime"].ToString();
            if (!(iDataReader["GCustID"] == DBNull.Value))
                ReceiptAssets.GCustID = new Guid(iDataReader["GCustID"].ToString());
            if (!(iDataReader["GInvID"] == DBNull.Value))
                ReceiptAssets.GInvID = new Guid(iDataReader["GInvID"].ToString());
            ReceiptAssets.ReceiptAssetsDesc = iDataReader["ReceiptAssetsDesc"].ToString();
            ReceiptAssets.TahvilDahande = iDataReader["TahvilDahande"].ToString();
            ReceiptAssets.TahvilGirande = iDataReader["TahvilGirande"].ToString();
            ReceiptAssets.RegDate = iDataReader["RegDate"].ToString();
	     // FinancialYear is the column most list queries below filter on. A NULL here leaves the
	     // model's default year.
	     if( ! (iDataReader["FinancialYear"] == DBNull.Value))
            		ReceiptAssets.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
	     if( ! (iDataReader["GCreatedBy"] == DBNull.Value))
            		ReceiptAssets.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            ReceiptAssets.CreatedDate = iDataReader["CreatedDate"].ToString();
             if (!(iDataReader["GLastUpdatedBy"] == DBNull.Value))
                 ReceiptAssets.GLastUpdatedBy = new Guid(iDataReader["GLastUpdatedBy"].ToString());
             // The property and column names differ here: LastUpdateByName is filled from
             // LastUpdatedByName. Renaming the view column without changing this string makes the
             // indexer throw for every row.
             ReceiptAssets.LastUpdateByName = iDataReader["LastUpdatedByName"].ToString();
            ReceiptAssets.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            if (!(iDataReader["GOkBy"] == DBNull.Value))
                ReceiptAssets.GOkBy = new Guid(iDataReader["GOkBy"].ToString());
            ReceiptAssets.OkDate = iDataReader["OkDate"].ToString();
            ReceiptAssets.OkByName = iDataReader["OkByName"].ToString();
	     // FinalStatusCode is parsed as a byte, so a stored value above 255 or below 0 would make
	     // byte.Parse throw an OverflowException. The writers in this class store 1, 2, 5 or a
	     // caller-supplied byte.
	     if( ! (iDataReader["FinalStatusCode"] == DBNull.Value))
            		ReceiptAssets.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());
            ReceiptAssets.AtfNo = iDataReader["AtfNo"].ToString();
            if (!(iDataReader["GMoinId"] == DBNull.Value))
                ReceiptAssets.GMoinId = new Guid(iDataReader["GMoinId"].ToString());
            if (!(iDataReader["GTafzil5Id"] == DBNull.Value))
                ReceiptAssets.GTafzil5Id = new Guid(iDataReader["GTafzil5Id"].ToString());
            if (!(iDataReader["GTafzil6Id"] == DBNull.Value))
                ReceiptAssets.GTafzil6Id = new Guid(iDataReader["GTafzil6Id"].ToString());
            if (!(iDataReader["GAccId"] == DBNull.Value))
                ReceiptAssets.GAccId = new Guid(iDataReader["GAccId"].ToString());
            if (!(iDataReader["GInvTafzilId"] == DBNull.Value))
                ReceiptAssets.GInvTafzilId = new Guid(iDataReader["GInvTafzilId"].ToString());
            if (!(iDataReader["GInvTafzilId5"] == DBNull.Value))
                ReceiptAssets.GInvTafzilId5 = new Guid(iDataReader["GInvTafzilId5"].ToString());
            if (!(iDataReader["GInvTafzilId6"] == DBNull.Value))
                ReceiptAssets.GInvTafzilId6 = new Guid(iDataReader["GInvTafzilId6"].ToString());
            // Amounts are decimals parsed from ToString output. Both conversions use the current
            // culture, so a value like 1250.50 round-trips unchanged within one process.
            if (!(iDataReader["OtherCost"] == DBNull.Value))
                ReceiptAssets.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());
             if (!(iDataReader["Discount"] == DBNull.Value))
                 ReceiptAssets.Discount = decimal.Parse(iDataReader["Discount"].ToString());
             if (!(iDataReader["DiscountPercent"] == DBNull.Value))
                 ReceiptAssets.DiscountPercent = decimal.Parse(iDataReader["DiscountPercent"].ToString());
             if (!(iDataReader["Tax"] == DBNull.Value))
                 ReceiptAssets.Tax = decimal.Parse(iDataReader["Tax"].ToString());
             if (!(iDataReader["GCompanyID"] == DBNull.Value))
                 ReceiptAssets.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
             if (!(iDataReader["ReciveKindCode"] == DBNull.Value))
                 ReceiptAssets.ReciveKindCode = int.Parse(iDataReader["ReciveKindCode"].ToString());
             if (!(iDataReader["GBillStockID"] == DBNull.Value))
                 ReceiptAssets.GBillStockID = new Guid(iDataReader["GBillStockID"].ToString());
             // CreateByName comes from CreatedByName, and CustNo (below) comes from CustomerNo.
             // These, like the Moin, Inv and Tafzil names that follow, are display columns of the
             // view; Insert and Update never write them back.
             ReceiptAssets.CreateByName = iDataReader["CreatedByName"].ToString();
            ReceiptAssets.MoinCode = iDataReader["MoinCode"].ToString();
            ReceiptAssets.MoinName = iDataReader["MoinName"].ToString();
            ReceiptAssets.InvName = iDataReader["InvName"].ToString();
            ReceiptAssets.CustNo = iDataReader["CustomerNo"].ToString();
            ReceiptAssets.CustName = iDataReader["CustName"].ToString();
            ReceiptAssets.InvCode = iDataReader["InvCode"].ToString();
            // GSanadID is set through Insert, Update or UpdateSanad and set back to NULL by
            // ReturnOk and DeleteGSanadID. A NULL here leaves the model's default.
            if (!(iDataReader["GSanadID"] == DBNull.Value))
                ReceiptAssets.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            ReceiptAssets.SanadNo = iDataReader["SanadNo"].ToString();
            ReceiptAssets.ReceiptAssetsDesc1 = iDataReader["ReceiptAssetsDesc1"].ToString();
             ReceiptAssets.ReceiptAssetsDesc2 = iDataReader["ReceiptAssetsDesc2"].ToString();
             ReceiptAssets.ReceiptAssetsDesc3 = iDataReader["ReceiptAssetsDesc3"].ToString();
             ReceiptAssets.ReceiptAssetsDesc4 = iDataReader["ReceiptAssetsDesc4"].ToString();
             ReceiptAssets.ReceiptAssetsDesc5 = iDataReader["ReceiptAssetsDesc5"].ToString();
            ReceiptAssets.Tafzil5Code = iDataReader["Tafzil5Code"].ToString();
            ReceiptAssets.Tafzil5Name = iDataReader["Tafzil5Name"].ToString();
            ReceiptAssets.Tafzil6Code = iDataReader["Tafzil6Code"].ToString();
            ReceiptAssets.Tafzil6Name = iDataReader["Tafzil6Name"].ToString();
            if (!(iDataReader["GCurrencyTypeID"] == DBNull.Value))
                ReceiptAssets.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            ReceiptAssets.CurrencyTypeEName = iDataReader["CurrencyTypeEName"].ToString();
            ReceiptAssets.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            if (!(iDataReader["CurrencyRate"] == DBNull.Value))
                ReceiptAssets.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
            // IsLegal comes from a bit column, whose ToString is True or False; bool.Parse accepts
            // both.
            if (!(iDataReader["IsLegal"] == DBNull.Value))
                ReceiptAssets.IsLegal = bool.Parse(iDataReader["IsLegal"].ToString());
            if (!(iDataReader["MashmolKindCode"] == DBNull.Value))
                ReceiptAssets.MashmolKindCode = int.Parse(iDataReader["MashmolKindCode"].ToString());
            if (!(iDataReader["PishPardakhtPrice"] == DBNull.Value))
                ReceiptAssets.PishPardakhtPrice = decimal.Parse(iDataReader["PishPardakhtPrice"].ToString());
            if (!(iDataReader["GPishPardakhtAccId"] == DBNull.Value))
                ReceiptAssets.GPishPardakhtAccId = new Guid(iDataReader["GPishPardakhtAccId"].ToString());
            if (!(iDataReader["GPishPardakhtTafzilId"] == DBNull.Value))
                ReceiptAssets.GPishPardakhtTafzilId = new Guid(iDataReader["GPishPardakhtTafzilId"].ToString());
            if (!(iDataReader["GPishPardakhtTafzilId5"] == DBNull.Value))
                ReceiptAssets.GPishPardakhtTafzilId5 = new Guid(iDataReader["GPishPardakhtTafzilId5"].ToString());
            if (!(iDataReader["GPishPardakhtTafzilId6"] == DBNull.Value))
                ReceiptAssets.GPishPardakhtTafzilId6 = new Guid(iDataReader["GPishPardakhtTafzilId6"].ToString());
            // A new instance is built for every row, so lists built from repeated calls hold
            // independent objects.
            return ReceiptAssets;
        }

        /// <summary>
        /// Builds a list of validated GUID literals from a comma separated ID list
        /// </summary>
        static string ToGuidList(string ID)
        {
            // Collects only the parts that parse as GUIDs, each re-emitted in its canonical quoted
            // form. The joined result is spliced into the IN (...) lists of SelectForExcel and
            // SelectTakmilForExcel, so that text never contains anything but quoted GUIDs or NULL.
            List<string> ids = new List<string>();
            if (!string.IsNullOrEmpty(ID))
            {
                // Splits on commas only. Blank entries, such as the one between two adjacent
                // commas, fail TryParse below and are skipped without error.
                foreach (string part in ID.Split(','))
                {
                    Guid id;
                    // Each part is trimmed, then loses a leading N or n, then loses surrounding
                    // single quotes. Example: the part " N'<guid>' " becomes N'<guid>' after Trim,
                    // '<guid>' after TrimStart, and <guid> after Trim('\''), which TryParse
                    // accepts. The added entry is '<guid>' in lowercase hyphenated form. A part
                    // such as abc fails and is dropped.
                    if (Guid.TryParse(part.Trim().TrimStart('N', 'n').Trim('\''), out id))
                        ids.Add("'" + id.ToString() + "'");
                }
            }
            // Two valid parts give '<a>', '<b>'. If ID is null, empty or contains no valid GUID,
            // the literal NULL is returned, making the query read IN (NULL). Because a comparison
            // with NULL is never true, the export returns no rows instead of failing on an empty
            // list.
            return ids.Count > 0 ? string.Join(", ", ids) : "NULL";
        }

        #endregion

        #region Insert

        /// <summary>
        ///  	Insert a new record Custom
        /// </summary>
        public static Guid Insert(ReceiptAssetsModel ReceiptAssets, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create SQL command
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Runs usp_ReceiptAssetsInsert with named parameters. Their order here does not
            // matter, but each name must exist on the procedure, and every procedure parameter
            // without a default must be supplied.
            comm.CommandText = "usp_ReceiptAssetsInsert";
            comm.CommandType = System.Data.CommandType.StoredProcedure;
            // GReceiptAssetsID is not sent; the new key comes back as the procedure's scalar
            // result. GPardakhtID is also absent and is set later through UpdatePardakht.
            comm.Parameters.AddWithValue("@ReceiptAssetsNo", ReceiptAssets.ReceiptAssetsNo);
            comm.Parameters.AddWithValue("@ReceiptAssetsDate", ReceiptAssets.ReceiptAssetsDate);
            comm.Parameters.AddWithValue("@ReceiptAssetsTime", ReceiptAssets.ReceiptAssetsTime);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc", ReceiptAssets.ReceiptAssetsDesc);
            comm.Parameters.AddWithValue("@TahvilDahande", ReceiptAssets.TahvilDahande);
            comm.Parameters.AddWithValue("@TahvilGirande", ReceiptAssets.TahvilGirande);
            // AddWithValue infers the SQL type from each CLR value. Strings go as nvarchar,
            // decimals as decimal, GUIDs as uniqueidentifier. A null string property produces a
            // parameter with no value, which SqlClient treats as not supplied rather than as SQL
            // NULL.
            comm.Parameters.AddWithValue("@ReciveKindCode", ReceiptAssets.ReciveKindCode);
            comm.Parameters.AddWithValue("@RegDate", ReceiptAssets.RegDate);
            comm.Parameters.AddWithValue("@FinancialYear", ReceiptAssets.FinancialYear);
            // FinalStatusCode is stored as the model holds it. UpdateOk, ReturnOk, UpdateStatus
            // and DeleteGSanadID change it afterwards without touching the other columns.
            comm.Parameters.AddWithValue("@FinalStatusCode", ReceiptAssets.FinalStatusCode);
            comm.Parameters.AddWithValue("@CreatedDate", ReceiptAssets.CreatedDate);
            comm.Parameters.AddWithValue("@LastUpdatedDate", ReceiptAssets.LastUpdatedDate);
            comm.Parameters.AddWithValue("@OkDate", ReceiptAssets.OkDate);
            comm.Parameters.AddWithValue("@AtfNo", ReceiptAssets.AtfNo);
            comm.Parameters.AddWithValue("@OtherCost", ReceiptAssets.OtherCost);
            comm.Parameters.AddWithValue("@Discount", ReceiptAssets.Discount);
            comm.Parameters.AddWithValue("@Tax", ReceiptAssets.Tax);
            comm.Parameters.AddWithValue("@GCompanyID", ReceiptAssets.GCompanyID);
            comm.Parameters.AddWithValue("@GInvID", ReceiptAssets.GInvID);
            comm.Parameters.AddWithValue("@GCustID", ReceiptAssets.GCustID);
            comm.Parameters.AddWithValue("@GCreatedBy", ReceiptAssets.GCreatedBy);
            comm.Parameters.AddWithValue("@GLastUpdatedBy", ReceiptAssets.GLastUpdatedBy);
            comm.Parameters.AddWithValue("@GOkBy", ReceiptAssets.GOkBy);
            comm.Parameters.AddWithValue("@DiscountPercent", ReceiptAssets.DiscountPercent);
            comm.Parameters.AddWithValue("@GMoinId", ReceiptAssets.GMoinId);
            comm.Parameters.AddWithValue("@GTafzil5Id", ReceiptAssets.GTafzil5Id);
            comm.Parameters.AddWithValue("@GTafzil6Id", ReceiptAssets.GTafzil6Id);
            comm.Parameters.AddWithValue("@GAccId", ReceiptAssets.GAccId);
            comm.Parameters.AddWithValue("@GInvTafzilId", ReceiptAssets.GInvTafzilId);
            comm.Parameters.AddWithValue("@GInvTafzilId5", ReceiptAssets.GInvTafzilId5);
            comm.Parameters.AddWithValue("@GInvTafzilId6", ReceiptAssets.GInvTafzilId6);
            comm.Parameters.AddWithValue("@GBillStockID", ReceiptAssets.GBillStockID);
            comm.Parameters.AddWithValue("@GSanadID", ReceiptAssets.GSanadID);
            comm.Parameters.AddWithValue("@GCurrencyTypeID", ReceiptAssets.GCurrencyTypeID);
            comm.Parameters.AddWithValue("@CurrencyRate", ReceiptAssets.CurrencyRate);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc1", ReceiptAssets.ReceiptAssetsDesc1);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc2", ReceiptAssets.ReceiptAssetsDesc2);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc3", ReceiptAssets.ReceiptAssetsDesc3);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc4", ReceiptAssets.ReceiptAssetsDesc4);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc5", ReceiptAssets.ReceiptAssetsDesc5);
            comm.Parameters.AddWithValue("@IsLegal", ReceiptAssets.IsLegal);
            comm.Parameters.AddWithValue("@MashmolKindCode", ReceiptAssets.MashmolKindCode);
            comm.Parameters.AddWithValue("@PishPardakhtPrice", ReceiptAssets.PishPardakhtPrice);
            comm.Parameters.AddWithValue("@GPishPardakhtAccId", ReceiptAssets.GPishPardakhtAccId);
            comm.Parameters.AddWithValue("@GPishPardakhtTafzilId", ReceiptAssets.GPishPardakhtTafzilId);
            comm.Parameters.AddWithValue("@GPishPardakhtTafzilId5", ReceiptAssets.GPishPardakhtTafzilId5);
            comm.Parameters.AddWithValue("@GPishPardakhtTafzilId6", ReceiptAssets.GPishPardakhtTafzilId6);
            // Execute the command
            Guid Result;
            // ExecuteScalar yields the first column of the first row the procedure selects, which
            // is parsed as the new Guid key. If the procedure selects no row, the scalar is null,
            // its text cannot be parsed, and the Guid constructor throws FormatException. So a
            // call ends either with a usable key or with an exception.
            try
            {
                Result = new Guid(Convert.ToString(comm.ExecuteScalar()));
            }
            finally
            {
                // Runs whether the procedure succeeds or throws, passing the command's connection
                // together with sqlTran. Every method in the class ends with this same call.
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return Result;
        }


        #endregion

        #region Select

        /// <summary>
        ///  	Returns a ReceiptAssets row
        /// </summary>
        public static ReceiptAssetsModel Select(Guid gReceiptAssetsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Looks the row up by the GUID key GReceiptAssetsID, not by the integer
            // ReceiptAssetsID that the mapper also reads.
            comm.CommandText = "usp_ReceiptAssetsSelect";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@GReceiptAssetsID", gReceiptAssetsID);
            ReceiptAssetsModel ReceiptAssets;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                // Starts as null so that a key with no matching row returns null. Callers must
                // test for null before using the result.
                ReceiptAssets = null;
                // Only the first row is mapped; any further rows the procedure returns are
                // ignored.
                if (reader.Read())
                    ReceiptAssets = ConvertDataRowToObject(reader);
                // The reader is closed before the connection is handed back. A connection with an
                // open reader cannot run another command, which matters when a caller reuses
                // sqlcon for its next call.
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssets;
        }

        #endregion

        #region Select Custom

        /// <summary>
        /// Select By GCustID
        /// </summary>
        public static ReceiptAssetsModel SelectByGCustID(Guid GReceiptAssetsID, Guid GCustID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Plain SQL against the view with both values bound as parameters. A row is returned
            // only if the receipt has the given key and also belongs to the given GCustID, so a
            // receipt of another customer yields null exactly as a missing key does.
            comm.CommandText = @"SELECT * 
FROM [View_ReceiptAssets]
WHERE [GReceiptAssetsID] = @GReceiptAssetsID AND GCustID = @GCustID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);
            comm.Parameters.AddWithValue("@GCustID", GCustID);
            // Execute the command
            ReceiptAssetsModel ReceiptAssets = null;
            try
            {
                IDataReader reader = comm.ExecuteReader();
                // At most one row is mapped, so the result is either that receipt or the null set
                // above.
                if (reader.Read())
                    ReceiptAssets = ConvertDataRowToObject(reader);
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssets;
        }

        /// <summary>
        /// Select By GBillStockID - Top(1)
        /// </summary>
        public static object SelectByGBillStockIDTop(Guid GBillStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            comm.CommandText = "usp_ReceiptAssetsSelectByGBillStockIDTop";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@GBillStockID", GBillStockID);
            // Execute the command
            object Result;
            try
            {
                // Returns the raw scalar: null when the procedure selects no row, DBNull.Value
                // when the first column is NULL, and otherwise the boxed value. Callers must
                // handle all three before converting.
                Result = comm.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return Result;
        }

        /// <summary>
        /// Select By GInvID - Top(1)
        /// </summary>
        public static object SelectByGInvIDTop(Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Same shape as SelectByGBillStockIDTop, keyed by the inventory GUID instead. The
            // returned object is left unconverted.
            comm.CommandText = "usp_ReceiptAssetsSelectByGInvIDTop";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@GInvID", gInvID);
            // Execute the command
            object Result;
            try
            {
                Result = comm.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return Result;
        }

        /// <summary>
        ///  	Returns all ReceiptAssets rows - Full
        /// </summary>
        public static List<ReceiptAssetsModel> SelectAllFull(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Limits the list to one financial year and to receipts whose GCreatedBy appears in
            // TUA_ChildUser under the given parent GuCode. If that user has no child rows, the
            // subquery is empty and so is the list. ReceiptAssetsNo is sorted as text; because
            // GetNextNo pads numbers to six digits, 000099 sorts before 000100 just as the numbers
            // do, and descending order lists the highest number first.
            comm.CommandText =
                @"SELECT * FROM View_ReceiptAssets 
WHERE FinancialYear = @FinancialYear 
    AND GCreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode)
ORDER BY ReceiptAssetsNo DESC";
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The method's GuCode argument is bound under the SQL name @ParentGuCode, which is the
            // name the query text uses.
            comm.Parameters.AddWithValue("@ParentGuCode", GuCode);
            List<ReceiptAssetsModel> ReceiptAssetss;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                // The list exists before the loop starts, so a year with no receipts returns an
                // empty list, never null.
                ReceiptAssetss = new List<ReceiptAssetsModel>();
                while (reader.Read())
                    ReceiptAssetss.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssetss;
        }


        /// <summary>
        ///  	Returns all ReceiptAssets rows - Full
        /// </summary>
        public static List<ReceiptAssetsModel> SelectAll(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Same query as SelectAllFull without the creator filter, so every receipt of the year
            // is returned, highest number first.
            comm.CommandText =
                @"SELECT * FROM View_ReceiptAssets 
WHERE FinancialYear = @FinancialYear 
ORDER BY ReceiptAssetsNo DESC";
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            List<ReceiptAssetsModel> ReceiptAssetss;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                ReceiptAssetss = new List<ReceiptAssetsModel>();
                while (reader.Read())
                    ReceiptAssetss.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssetss;
        }
        #endregion

        #region Update

        /// <summary>
        /// Writes only GSanadID for the receipt named by the model's GReceiptAssetsID, leaving
        /// FinalStatusCode and every other column untouched. If no row has that key, the statement
        /// affects nothing and no error is raised.
        /// </summary>
        public static void UpdateSanad(ReceiptAssetsModel ReceiptAssets, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            comm.CommandText =
                @"UPDATE ReceiptAssets SET GSanadID = @GSanadID WHERE GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", ReceiptAssets.GReceiptAssetsID);
            comm.Parameters.AddWithValue("@GSanadID", ReceiptAssets.GSanadID);
            try
            {
                // The affected-row count is discarded, so callers cannot tell from this method
                // whether a row matched.
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        /// <summary>
        ///  	Update an existing record
        /// </summary>
        public static void Update(ReceiptAssetsModel ReceiptAssets, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create SQL command
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Sends the same parameter set as Insert plus the key. Every listed column is taken
            // from the model, so a partly filled model sends its unset fields as well; load the
            // receipt with Select first when changing only some values.
            comm.CommandText = "usp_ReceiptAssetsUpdate";
            comm.CommandType = System.Data.CommandType.StoredProcedure;
	     // GReceiptAssetsID selects the row to change and is the only parameter Insert does not
	     // also send.
	     comm.Parameters.AddWithValue("@GReceiptAssetsID", ReceiptAssets.GReceiptAssetsID);
            comm.Parameters.AddWithValue("@ReceiptAssetsNo", ReceiptAssets.ReceiptAssetsNo);
            comm.Parameters.AddWithValue("@ReceiptAssetsDate", ReceiptAssets.ReceiptAssetsDate);
            comm.Parameters.AddWithValue("@ReceiptAssetsTime", ReceiptAssets.ReceiptAssetsTime);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc", ReceiptAssets.ReceiptAssetsDesc);
            comm.Parameters.AddWithValue("@TahvilDahande", ReceiptAssets.TahvilDahande);
            comm.Parameters.AddWithValue("@TahvilGirande", ReceiptAssets.TahvilGirande);
            comm.Parameters.AddWithValue("@ReciveKindCode", ReceiptAssets.ReciveKindCode);
            comm.Parameters.AddWithValue("@RegDate", ReceiptAssets.RegDate);
            comm.Parameters.AddWithValue("@FinancialYear", ReceiptAssets.FinancialYear);
            comm.Parameters.AddWithValue("@FinalStatusCode", ReceiptAssets.FinalStatusCode);
            comm.Parameters.AddWithValue("@CreatedDate", ReceiptAssets.CreatedDate);
            comm.Parameters.AddWithValue("@LastUpdatedDate", ReceiptAssets.LastUpdatedDate);
            comm.Parameters.AddWithValue("@OkDate", ReceiptAssets.OkDate);
            comm.Parameters.AddWithValue("@AtfNo", ReceiptAssets.AtfNo);
            comm.Parameters.AddWithValue("@OtherCost", ReceiptAssets.OtherCost);
            comm.Parameters.AddWithValue("@Discount", ReceiptAssets.Discount);
            comm.Parameters.AddWithValue("@Tax", ReceiptAssets.Tax);
            comm.Parameters.AddWithValue("@GCompanyID", ReceiptAssets.GCompanyID);
            comm.Parameters.AddWithValue("@GInvID", ReceiptAssets.GInvID);
            comm.Parameters.AddWithValue("@GCustID", ReceiptAssets.GCustID);
            comm.Parameters.AddWithValue("@GCreatedBy", ReceiptAssets.GCreatedBy);
            comm.Parameters.AddWithValue("@GLastUpdatedBy", ReceiptAssets.GLastUpdatedBy);
            comm.Parameters.AddWithValue("@GOkBy", ReceiptAssets.GOkBy);
            comm.Parameters.AddWithValue("@DiscountPercent", ReceiptAssets.DiscountPercent);
            comm.Parameters.AddWithValue("@GMoinId", ReceiptAssets.GMoinId);
            comm.Parameters.AddWithValue("@GTafzil5Id", ReceiptAssets.GTafzil5Id);
            comm.Parameters.AddWithValue("@GTafzil6Id", ReceiptAssets.GTafzil6Id);
            comm.Parameters.AddWithValue("@GAccId", ReceiptAssets.GAccId);
            comm.Parameters.AddWithValue("@GInvTafzilId", ReceiptAssets.GInvTafzilId);
            comm.Parameters.AddWithValue("@GInvTafzilId5", ReceiptAssets.GInvTafzilId5);
            comm.Parameters.AddWithValue("@GInvTafzilId6", ReceiptAssets.GInvTafzilId6);
            comm.Parameters.AddWithValue("@GBillStockID", ReceiptAssets.GBillStockID);
            comm.Parameters.AddWithValue("@GSanadID", ReceiptAssets.GSanadID);
            comm.Parameters.AddWithValue("@GCurrencyTypeID", ReceiptAssets.GCurrencyTypeID);
            comm.Parameters.AddWithValue("@CurrencyRate", ReceiptAssets.CurrencyRate);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc1", ReceiptAssets.ReceiptAssetsDesc1);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc2", ReceiptAssets.ReceiptAssetsDesc2);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc3", ReceiptAssets.ReceiptAssetsDesc3);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc4", ReceiptAssets.ReceiptAssetsDesc4);
            comm.Parameters.AddWithValue("@ReceiptAssetsDesc5", ReceiptAssets.ReceiptAssetsDesc5);
            comm.Parameters.AddWithValue("@IsLegal", ReceiptAssets.IsLegal);
            comm.Parameters.AddWithValue("@MashmolKindCode", ReceiptAssets.MashmolKindCode);
            comm.Parameters.AddWithValue("@PishPardakhtPrice", ReceiptAssets.PishPardakhtPrice);
            comm.Parameters.AddWithValue("@GPishPardakhtAccId", ReceiptAssets.GPishPardakhtAccId);
            comm.Parameters.AddWithValue("@GPishPardakhtTafzilId", ReceiptAssets.GPishPardakhtTafzilId);
            comm.Parameters.AddWithValue("@GPishPardakhtTafzilId5", ReceiptAssets.GPishPardakhtTafzilId5);
            comm.Parameters.AddWithValue("@GPishPardakhtTafzilId6", ReceiptAssets.GPishPardakhtTafzilId6);
            try
            {
                // Execute the command
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        #endregion

        #region Delete

        /// <summary>
        ///  	Delete a record according to its Primary Key
        /// </summary>
        public static void Delete(Guid gReceiptAssetsID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // One batch of two statements, both keyed by GReceiptAssetsID. The first stamps
            // DeletedBy and DeletedDate on the row; the second deletes that same row. If the key
            // matches nothing, both statements affect no rows and no error is raised.
            comm.CommandText =
                @"UPDATE ReceiptAssets SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE [GReceiptAssetsID] = @GReceiptAssetsID
                                DELETE FROM [ReceiptAssets] WHERE [GReceiptAssetsID] = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", gReceiptAssetsID);
            comm.Parameters.AddWithValue("@GuCode", GuCode);
            // DeletedDate is the current local time in whatever text form AHelper.ToShamsi
            // returns, matching the string-typed date columns used elsewhere in this table.
            comm.Parameters.AddWithValue("@DeletedDate", AHelper.ToShamsi(DateTime.Now));
            try
            {
                // Execute the command
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        #endregion

        #region MISC

        /// <summary>
        ///  	Returns the next receipt number of the financial year
        /// </summary>
        public static string GetNextNo(int year , SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Casts every ReceiptAssetsNo of the year to INT, takes the maximum and adds one.
            // ISNULL turns the result for a year with no rows into 0, so the first number is 1.
            // Example: existing numbers 000040 and 000041 give 41 + 1 = 42. A receipt number in
            // that year that is not numeric makes the CAST raise a conversion error, and the call
            // throws.
            comm.CommandText = "SELECT ISNULL(MAX(CAST(ReceiptAssetsNo AS INT)), 0) + 1 AS MaxNo From ReceiptAssets WHERE FinancialYear = @year";
            comm.Parameters.AddWithValue("@year", year);
            // Execute the command
            object nextNo;
            try
            {
                nextNo = comm.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            // ISNULL guarantees a non-null scalar here. PadLeft only adds zeros up to six
            // characters: 42 becomes 000042, while 1234567 stays seven characters long and is not
            // cut.
            return nextNo.ToString().PadLeft( 6, '0' );
        }

        /// <summary>
        ///  	گزارش رسیدهای انبار کل
        /// </summary>
        public static List<OtherCostAssetsRecieptKoliEntity> SelectRecieptKoliReport(string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Runs the report procedure with a text date range, the financial year and three
            // optional GUID filters. Each row is mapped by ConvertDataRowToObject_RecieptKoli.
            comm.CommandText = "usp_OtherCostAssets_SelectRecieptKoliReport";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@FromDate", FromDate);
            comm.Parameters.AddWithValue("@ToDate", ToDate);
            // A default, unset Guid for customer, item or inventory is sent as DBNull.Value, so
            // the procedure receives NULL for that filter. Any other value is sent as given. The
            // same three-way pattern repeats in all four report methods below.
            if (gCustId == new Guid())
            {
                comm.Parameters.AddWithValue("@GCustId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GCustId", gCustId);
            }
            if (gKalaId == new Guid())
            {
                comm.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GKalaId", gKalaId);
            }
            if (gInvId == new Guid())
            {
                comm.Parameters.AddWithValue("@GInvId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GInvId", gInvId);
            }
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Execute the command
            List<OtherCostAssetsRecieptKoliEntity> list = new List<OtherCostAssetsRecieptKoliEntity>();
            try
            {
                IDataReader reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(ConvertDataRowToObject_RecieptKoli(reader));
                }
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Maps one receipt-level cost row. The GUID columns and OtherCost are guarded against
        /// NULL; code, text and date columns are copied as text. Column names must match the
        /// procedure's result exactly, including the casing GReceiptAssetsId and GTafzilId, or the
        /// indexer throws.
        /// </summary>
        static OtherCostAssetsRecieptKoliEntity ConvertDataRowToObject_RecieptKoli(IDataReader dr)
        {
            OtherCostAssetsRecieptKoliEntity entity = new OtherCostAssetsRecieptKoliEntity();
            entity.Description = dr["Description"].ToString();
            entity.MoinCode = dr["MoinCode"].ToString();
            if (dr["GMoinId"] != DBNull.Value)
                entity.GMoinId = new Guid(dr["GMoinId"].ToString());
            if (dr["OtherCost"] != DBNull.Value)
                entity.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
            entity.ReceiptAssetsDate = dr["ReceiptAssetsDate"].ToString();
            if (dr["GReceiptAssetsId"] != DBNull.Value)
                entity.GReceiptAssetsId = new Guid(dr["GReceiptAssetsId"].ToString());
            entity.ReceiptAssetsNo = dr["ReceiptAssetsNo"].ToString();
            entity.Tafzil5Code = dr["Tafzil5Code"].ToString();
            if (dr["GTafzil5Id"] != DBNull.Value)
                entity.GTafzil5Id = new Guid(dr["GTafzil5Id"].ToString());
            entity.Tafzil6Code = dr["Tafzil6Code"].ToString();
            if (dr["GTafzil6Id"] != DBNull.Value)
                entity.GTafzil6Id = new Guid(dr["GTafzil6Id"].ToString());
            entity.TafzilCode = dr["TafzilCode"].ToString();
            if (dr["GTafzilId"] != DBNull.Value)
                entity.GTafzilId = new Guid(dr["GTafzilId"].ToString());
            return entity;
        }


        /// <summary>
        ///  	گزارش رسیدهای انبار ریز کالا
        /// </summary>
        public static List<OtherCostAssetsKalaKoliEntity> SelectKalaKoliReport(string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Same parameters and NULL handling as SelectRecieptKoliReport, but runs
            // usp_OtherCostAssets_SelectKalaKoliReport and maps rows with
            // ConvertDataRowToObject_KalaKoli.
            comm.CommandText = "usp_OtherCostAssets_SelectKalaKoliReport";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@FromDate", FromDate);
            comm.Parameters.AddWithValue("@ToDate", ToDate);
            if (gCustId == new Guid())
            {
                comm.Parameters.AddWithValue("@GCustId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GCustId", gCustId);
            }
            if (gKalaId == new Guid())
            {
                comm.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GKalaId", gKalaId);
            }
            if (gInvId == new Guid())
            {
                comm.Parameters.AddWithValue("@GInvId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GInvId", gInvId);
            }
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Execute the command
            List<OtherCostAssetsKalaKoliEntity> list = new List<OtherCostAssetsKalaKoliEntity>();
            try
            {
                IDataReader reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(ConvertDataRowToObject_KalaKoli(reader));
                }
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Reads SumOtherCost rather than OtherCost and has no receipt number, date or receipt
        /// GUID. The GUID and sum columns are guarded against NULL; the codes are taken as text.
        /// </summary>
        static OtherCostAssetsKalaKoliEntity ConvertDataRowToObject_KalaKoli(IDataReader dr)
        {
            OtherCostAssetsKalaKoliEntity entity = new OtherCostAssetsKalaKoliEntity();
            entity.Description = dr["Description"].ToString();
            entity.MoinCode = dr["MoinCode"].ToString();
            if (dr["GMoinId"] != DBNull.Value)
                entity.GMoinId = new Guid(dr["GMoinId"].ToString());
            if (dr["SumOtherCost"] != DBNull.Value)
                entity.SumOtherCost = decimal.Parse(dr["SumOtherCost"].ToString());
            entity.Tafzil5Code = dr["Tafzil5Code"].ToString();
            if (dr["GTafzil5Id"] != DBNull.Value)
                entity.GTafzil5Id = new Guid(dr["GTafzil5Id"].ToString());
            entity.Tafzil6Code = dr["Tafzil6Code"].ToString();
            if (dr["GTafzil6Id"] != DBNull.Value)
                entity.GTafzil6Id = new Guid(dr["GTafzil6Id"].ToString());
            entity.TafzilCode = dr["TafzilCode"].ToString();
            if (dr["GTafzilId"] != DBNull.Value)
                entity.GTafzilId = new Guid(dr["GTafzilId"].ToString());
            return entity;
        }


        /// <summary>
        ///  	گزارش رسیدهای انبار تفکیک رسید
        /// </summary>
        public static List<OtherCostAssetsRecieptTafkikEntity> SelectRecieptTafkikReport(string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Same parameters and NULL handling as the other reports. Rows are mapped by
            // ConvertDataRowToObject_RecieptTafkik, which has no NULL guards.
            comm.CommandText = "usp_OtherCostAssets_SelectRecieptTafkikReport";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@FromDate", FromDate);
            comm.Parameters.AddWithValue("@ToDate", ToDate);
            if (gCustId == new Guid())
            {
                comm.Parameters.AddWithValue("@GCustId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GCustId", gCustId);
            }
            if (gKalaId == new Guid())
            {
                comm.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GKalaId", gKalaId);
            }
            if (gInvId == new Guid())
            {
                comm.Parameters.AddWithValue("@GInvId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GInvId", gInvId);
            }
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Execute the command
            List<OtherCostAssetsRecieptTafkikEntity> list = new List<OtherCostAssetsRecieptTafkikEntity>();
            try
            {
                IDataReader reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(ConvertDataRowToObject_RecieptTafkik(reader));
                }
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// None of these columns is checked for DBNull. A NULL in GKalaID or GReceiptAssetsId makes
        /// the Guid constructor throw, and a NULL in Amount, OtherCost, SumPrice or UnitPrice makes
        /// decimal.Parse throw, ending the whole report call with an exception.
        /// </summary>
        static OtherCostAssetsRecieptTafkikEntity ConvertDataRowToObject_RecieptTafkik(IDataReader dr)
        {
            OtherCostAssetsRecieptTafkikEntity entity = new OtherCostAssetsRecieptTafkikEntity();
            entity.GKalaId = new Guid(dr["GKalaID"].ToString());
            entity.KalaName = dr["KalaName"].ToString();
            entity.KalaNo = dr["KalaNo"].ToString();
            entity.GReceiptAssetsId = new Guid(dr["GReceiptAssetsId"].ToString());
            entity.ReceiptAssetsDate = dr["ReceiptAssetsDate"].ToString();
            entity.ReceiptAssetsNo = dr["ReceiptAssetsNo"].ToString();
            entity.CustomerName = dr["CustomerName"].ToString();
            entity.Amount = decimal.Parse(dr["Amount"].ToString());
            entity.OtherCost = decimal.Parse(dr["OtherCost"].ToString());
            entity.SumPrice = decimal.Parse(dr["SumPrice"].ToString());
            entity.Vahed1 = dr["Vahed1"].ToString();
            entity.UnitPrice = decimal.Parse(dr["UnitPrice"].ToString());
            return entity;
        }

        /// <summary>
        ///  	گزارش رسیدهای انبار تفکیک کالا
        /// </summary>
        public static List<OtherCostAssetsKalaTafkikEntity> SelectKalaTafkikReport(string FromDate, string ToDate, Guid gCustId, Guid gKalaId, Guid gInvId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Same parameters and NULL handling as the other reports; rows are mapped by
            // ConvertDataRowToObject_KalaTafkik.
            comm.CommandText = "usp_OtherCostAssets_SelectKalaTafkikReport";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@FromDate", FromDate);
            comm.Parameters.AddWithValue("@ToDate", ToDate);
            if (gCustId == new Guid())
            {
                comm.Parameters.AddWithValue("@GCustId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GCustId", gCustId);
            }
            if (gKalaId == new Guid())
            {
                comm.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GKalaId", gKalaId);
            }
            if (gInvId == new Guid())
            {
                comm.Parameters.AddWithValue("@GInvId", DBNull.Value);
            }
            else
            {
                comm.Parameters.AddWithValue("@GInvId", gInvId);
            }
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Execute the command
            List<OtherCostAssetsKalaTafkikEntity> list = new List<OtherCostAssetsKalaTafkikEntity>();
            try
            {
                IDataReader reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(ConvertDataRowToObject_KalaTafkik(reader));
                }
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Like the receipt-level mapper above, this one parses GKalaID and the three sums without
        /// NULL checks, so any NULL among them throws FormatException.
        /// </summary>
        static OtherCostAssetsKalaTafkikEntity ConvertDataRowToObject_KalaTafkik(IDataReader dr)
        {
            OtherCostAssetsKalaTafkikEntity entity = new OtherCostAssetsKalaTafkikEntity();
            entity.GKalaID = new Guid(dr["GKalaID"].ToString());
            entity.KalaName = dr["KalaName"].ToString();
            entity.KalaNo = dr["KalaNo"].ToString();
            entity.SumAmount = decimal.Parse(dr["SumAmount"].ToString());
            entity.SumOtherCost = decimal.Parse(dr["SumOtherCost"].ToString());
            entity.SumPrice = decimal.Parse(dr["SumPrice"].ToString());
            entity.Vahed1 = dr["Vahed1"].ToString();
            return entity;
        }


        /// <summary>
        ///  	تائید سند حسابداری
        /// </summary>
        public static void UpdateOk(Guid gReceiptAssetsID, Guid gOkBy, string OkDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Sets the approver, the approval date text and FinalStatusCode 2 in one statement for
            // one receipt. The other columns, including GSanadID, are left unchanged.
            comm.CommandText = @"Update ReceiptAssets Set GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = 2 Where GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", gReceiptAssetsID);
            comm.Parameters.AddWithValue("@GOkBy", gOkBy);
            comm.Parameters.AddWithValue("@OkDate", OkDate);
            try
            {
                // Execute the command
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        /// <summary>
        ///  	برگشت از صدور سند حسابداری
        /// </summary>
        public static void ReturnOk(Guid gReceiptAssetsID, Guid gSanadId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Deletes the TblSanadrad rows, then the TblSanad row, that carry gSanadId, and
            // finally sets the receipt to FinalStatusCode 1 with GSanadID NULL. The deletes use
            // the gSanadId argument, not the GSanadID stored on the receipt, so the caller must
            // pass the matching value. A mismatched value deletes another document's rows while
            // still clearing this receipt's link.
            comm.CommandText =
                @"DELETE FROM TblSanadrad WHERE GSanadId = @GSanadId
                    DELETE FROM TblSanad   WHERE GSanadId = @GSanadId
                    UPDATE ReceiptAssets SET FinalStatusCode = 1, GSanadID = NULL WHERE GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", gReceiptAssetsID);
            comm.Parameters.AddWithValue("@GSanadId", gSanadId);
            try
            {
                // Execute the command
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        /// <summary>
        /// بررسی اینکه آیا به این سند فاکتور خروج وصل شده یا خیر
        /// </summary>
        public static bool CheckSaleReturnFactor(Guid GReceiptAssetsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Stays false unless a row is read. If the query throws, the exception propagates and
            // this value is never returned.
            bool flag = false;
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The column in SaleReturnFactorMaster is spelled GRecieptAssetsID, unlike the
            // GReceiptAssetsID used in this class's own tables.
            comm.CommandText = "SELECT * FROM SaleReturnFactorMaster WHERE GRecieptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                // Read returns true as soon as one linked row exists, so the number of linked rows
                // does not matter.
                flag = reader.Read();
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return flag;
        }

        /// <summary>
        /// دریافت فاکتورهای خروج برای نوع رسید خاصی
        /// </summary>
        public static List<ReceiptAssetsModel> SelectAllFullByRecieveKind(int FinancialYear, byte RecieveKind, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Joins InvUser so that only receipts in inventories assigned to GuCode appear, then
            // filters by year and ReciveKindCode and drops receipts already referenced by a
            // SaleReturnFactorMaster row. The IS NOT NULL inside the subquery matters: a NOT IN
            // list containing any NULL makes the test unknown for every row, and the query would
            // return nothing.
            comm.CommandText =
                @"SELECT * FROM [View_ReceiptAssets] INNER JOIN InvUser ON InvUser.GInvID = View_ReceiptAssets.GInvID
WHERE FinancialYear = @FinancialYear 
		AND ReciveKindCode = @RecieveKind 
        AND InvUser.GuCode = @GuCode 
        AND GReceiptAssetsID NOT IN (SELECT GRecieptAssetsId FROM SaleReturnFactorMaster WHERE GRecieptAssetsId IS NOT NULL)
ORDER BY ReceiptAssetsNo DESC";
            // SELECT * over the join also returns InvUser's columns. The mapper reads by name, and
            // both GInvID columns hold the same value because of the join condition.
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // RecieveKind is a byte here while SelectAllByKindCode takes an int for the same
            // column; both are bound by value and compared numerically.
            comm.Parameters.AddWithValue("@RecieveKind", RecieveKind);
            comm.Parameters.AddWithValue("@GuCode", GuCode);
            List<ReceiptAssetsModel> ReceiptAssetss;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                ReceiptAssetss = new List<ReceiptAssetsModel>();
                while (reader.Read())
                    ReceiptAssetss.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssetss;
        }

        /// <summary>
        /// دریافت فاکتورهای خرید بدون قیمت برای ویرایش
        /// </summary>
        public static List<ReceiptAssetsModel> SelectAllKharidWithoutPrice(int FinancialYear, Guid GReceiptAssetsID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Lists ReciveKindCode 1 receipts of the year in the user's inventories whose
            // FinalStatusCode is below 3, plus the receipt named by GReceiptAssetsID whatever its
            // status. Example: a receipt being edited with status 4 still appears alongside the
            // status 0–2 receipts. The OR is parenthesized, so that receipt must still match the
            // year, kind and inventory filters. A key that matches nothing simply adds no row.
            comm.CommandText =
                @"SELECT * FROM [View_ReceiptAssets] INNER JOIN 
    InvUser ON InvUser.GInvID = View_ReceiptAssets.GInvID
WHERE FinancialYear = @FinancialYear AND ReciveKindCode = 1 AND
    InvUser.GuCode = @GuCode AND (FinalStatusCode < 3 OR GReceiptAssetsID = @GReceiptAssetsID)
ORDER BY ReceiptAssetsNo DESC";
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            comm.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);
            comm.Parameters.AddWithValue("@GuCode", GuCode);
            List<ReceiptAssetsModel> ReceiptAssetss;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                ReceiptAssetss = new List<ReceiptAssetsModel>();
                while (reader.Read())
                    ReceiptAssetss.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssetss;
        }

        /// <summary>
        /// تغییر تعیین تکلیف فاکتور خرید
        /// </summary>
        public static void UpdateStatus(Guid GReceiptAssetsID, byte FinalStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create SQL command
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Stores the caller's byte as FinalStatusCode and touches nothing else.
            // SelectAllWithoutSanad later picks up receipts at 5, and SelectAllKharidWithoutPrice
            // lists those below 3.
            comm.CommandText = "UPDATE ReceiptAssets SET FinalStatusCode = @FinalStatusCode WHERE GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@FinalStatusCode", FinalStatusCode);
            comm.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);
            try
            {
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        /// <summary>
        /// دریافت فاکتورهای خرید برای درج سند حسابداری
        /// </summary>
        public static List<ReceiptAssetsModel> SelectAllWithoutSanad(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Lists ReciveKindCode 1 receipts of the year at FinalStatusCode 5 in the inventories
            // assigned to GuCode, highest number first. DeleteGSanadID sets a receipt to exactly
            // this status, so it reappears here.
            comm.CommandText =
                @"SELECT * FROM View_ReceiptAssets INNER JOIN 
    InvUser ON InvUser.GInvID = View_ReceiptAssets.GInvID
WHERE FinancialYear = @FinancialYear
    AND   ReciveKindCode = 1
    AND   FinalStatusCode = 5
    AND   InvUser.GuCode = @GuCode
ORDER BY ReceiptAssetsNo DESC";
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            comm.Parameters.AddWithValue("@GuCode", GuCode);
            List<ReceiptAssetsModel> ReceiptAssetss;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                ReceiptAssetss = new List<ReceiptAssetsModel>();
                while (reader.Read())
                    ReceiptAssetss.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssetss;
        }

        /// <summary>
        /// برداشتن عملیات تعیین تکلیف و حذف سند حسابداری
        /// </summary>
        public static void DeleteGSanadID(ReceiptAssetsModel MasterReceiptAssets, Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The first statement returns the receipt to FinalStatusCode 5 and clears GSanadID,
            // which makes it eligible again for SelectAllWithoutSanad.
            comm.CommandText = @"Update ReceiptAssets Set FinalStatusCode = 5 , GSanadID = NULL WHERE GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", MasterReceiptAssets.GReceiptAssetsID);
            comm.Parameters.AddWithValue("@GSanadID", GSanadID);
            try
            {
                // The statements run in sequence on the same command. If this one throws, the
                // RecieveSanad delete never runs; if the delete throws, this update has already
                // executed, unless a caller's transaction is rolled back.
                comm.ExecuteNonQuery();

                // The command object is reused for a second statement, so its parameters are
                // cleared and only the one the DELETE needs is bound again.
                comm.Parameters.Clear();
                // Removes the RecieveSanad rows for the GSanadID argument. This table differs from
                // the TblSanad and TblSanadrad tables that ReturnOk clears.
                comm.CommandText = @"DELETE FROM RecieveSanad WHERE [GSanadID] = @GSanadID";
                comm.Parameters.AddWithValue("@GSanadID", GSanadID);
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        /// <summary>
        ///  	Selects rows to Print
        /// </summary>
        public static DataSet SelectForPrint(Guid GReceiptAssetsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Builds the print row for one receipt: its own columns under display aliases, plus
            // codes and names from accounts, inventory, sub-detail groups, users, status and the
            // TakmilDetail columns C0001–C0026. Every join is LEFT OUTER, so a missing lookup only
            // leaves NULLs and never removes the receipt row. tblCoding, tblSubDetailGroup and
            // TUA_User are joined several times under different aliases because the receipt refers
            // to each through more than one column.
            comm.CommandText =
                @"SELECT dbo.ReceiptAssets.ReceiptAssetsID, dbo.ReceiptAssets.ReceiptAssetsNo AS شماره, dbo.ReceiptAssets.ReceiptAssetsDate AS تاریخ, 
    dbo.ReceiptAssets.ReceiptAssetsDesc AS شرح, dbo.ReceiptAssets.RegDate AS [تاریخ ثبت], dbo.ReceiptAssets.CreatedDate AS [تاریخ ایجاد], 
    dbo.ReceiptAssets.LastUpdatedDate AS [تاریخ ویرایش], dbo.ReceiptAssets.OkDate AS [تاریخ تائید], dbo.ReceiptAssets.AtfNo AS [شماره عطف], 
    dbo.ReceiptAssets.OtherCost AS اضافات, dbo.ReceiptAssets.Discount AS کسور, dbo.ReceiptAssets.Tax AS مالیات, dbo.ReceiptAssets.GReceiptAssetsID, 
    dbo.ReceiptAssets.ReceiptAssetsTime AS ساعت, dbo.tblCoding.AccCode AS [کد معین], dbo.tblCoding.AccName AS [نام معین], tblCoding_1.AccCode AS [کد حساب], 
    tblCoding_1.AccName AS [نام حساب], dbo.View_Inv.InvCode AS [کد انبار], dbo.View_Inv.InvName AS [نام انبار], tblSubDetailGroup_1.SubDetailCode AS [کد تفصیل], 
    tblSubDetailGroup_1.SubDetailName AS [نام تفصیل], dbo.tblSanad.SanadNo AS [شماره سند], dbo.tblSanad.SanadDate AS [تاریخ سند], 
    TUA_User_2.uName AS [ویرایش کننده], TUA_User_1.uName AS [تائید کننده], dbo.tblSanad.SanadDesc AS [شرح سند], dbo.FinalStatus.Title AS وضعیت, 
    dbo.TUA_User.uName AS [ایجاد کننده], dbo.tblSubDetailGroup.SubDetailCode AS [سطح 5], 
    dbo.tblSubDetailGroup.SubDetailName AS [عنوان سطح 5], tblSubDetailGroup_2.SubDetailCode AS [سطح 6], tblSubDetailGroup_2.SubDetailName AS [عنوان سطح 6], 
    dbo.ReceiptAssets.ReceiptAssetsDesc1 AS [شرح 1], dbo.ReceiptAssets.ReceiptAssetsDesc2 AS [شرح 2], dbo.ReceiptAssets.ReceiptAssetsDesc3 AS [شرح 3], 
    dbo.ReceiptAssets.ReceiptAssetsDesc4 AS [شرح 4], dbo.ReceiptAssets.ReceiptAssetsDesc5 AS [شرح 5], dbo.ReceiptAssets.TahvilGirande AS [تحویل گیرنده], 
    dbo.ReceiptAssets.TahvilDahande AS [تحویل دهنده], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], 
    TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], 
    TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], 
    TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], 
    TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26]
FROM dbo.ReceiptAssets LEFT OUTER JOIN
    dbo.TakmilDetail AS TD ON dbo.ReceiptAssets.GReceiptAssetsID = TD.GOperID LEFT OUTER JOIN
    dbo.FinalStatus ON dbo.ReceiptAssets.FinalStatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_2 ON dbo.ReceiptAssets.GTafzil6Id = tblSubDetailGroup_2.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup ON dbo.ReceiptAssets.GTafzil5Id = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
    dbo.TUA_User ON dbo.ReceiptAssets.GCreatedBy = dbo.TUA_User.GuCode LEFT OUTER JOIN
    dbo.View_Inv ON dbo.ReceiptAssets.GInvID = dbo.View_Inv.GInvID LEFT OUTER JOIN
    dbo.tblCoding ON dbo.ReceiptAssets.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON dbo.ReceiptAssets.GCustID = tblSubDetailGroup_1.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding AS tblCoding_1 ON dbo.ReceiptAssets.GAccId = tblCoding_1.GAccID LEFT OUTER JOIN
    dbo.tblSanad ON dbo.ReceiptAssets.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_2 ON dbo.ReceiptAssets.GLastUpdatedBy = TUA_User_2.GuCode LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_1 ON dbo.ReceiptAssets.GOkBy = TUA_User_1.GuCode 
WHERE dbo.ReceiptAssets.GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);
            DataSet ds;
            try
            {
                // ExecuteDataset fills a DataSet whose first table uses the aliases above as
                // column names, so renaming an alias changes what consumers must look up.
                ds = DorsanexConnectionManager.ExecuteDataset(comm);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ds;
        }

        /// <summary>
        /// Selects rows to Excel
        /// </summary>
        public static DataSet SelectForExcel(string ID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Exports one row per receipt item: the INNER JOIN to View_ReceiptAssetsItem leaves
            // out receipts with no items and repeats the header columns for each item. Numeric
            // values are cast to nvarchar, so every exported value is text. The IN list comes from
            // ToGuidList, which contains only re-formatted GUIDs, or NULL, in which case there are
            // no rows. Rows are ordered by the number alias.
            comm.CommandText =
                @"SELECT Rec.GRECEIPTAssetsID, Rec.ReceiptAssetsNo AS شماره, Rec.AtfNo AS عطف, Rec.ReceiptAssetsDate AS تاریخ, Rec.ReceiptAssetsDesc AS شرح, 
    CAST(Rec.ReceiptAssetsTime AS nvarchar(5)) AS ساعت, Rec.GCUSTID, Rec.CustomerNo AS [کد مشتری], Rec.CustName AS [نام مشتری], Rec.GMOINID, 
	Rec.MoinCode AS [کد معین طرف حساب], Rec.MoinName AS [عنوان معین], Rec.GTAFZIL5ID, Rec.Tafzil5Code AS [کد سطح پنجم], Rec.Tafzil5Name AS [عنوان سطح پنجم], 
	Rec.GTAFZIL6ID, Rec.Tafzil6Code AS [کد سطح ششم], Rec.Tafzil6Name AS [عنوان سطح ششم], Rec.GINVID, Rec.InvCode AS [کد انبار], Rec.InvName AS [نام انبار], 
    CAST(Rec.ReciveKindCode AS nvarchar(10)) AS [کد نوع رسید انبار], Rec.ReciveKindName AS [عنوان نوع رسید], Rec.ReceiptAssetsDesc1 AS [شرح 1], Rec.ReceiptAssetsDesc2 AS [شرح 2], 
    Rec.ReceiptAssetsDesc3 AS [شرح 3], Rec.ReceiptAssetsDesc4 AS [شرح 4], Rec.ReceiptAssetsDesc5 AS [شرح 5], Rec.TahvilGirande AS [تحویل گیرنده], 
    Rec.TahvilDahande AS [تحویل دهنده], Rec.GCURRENCYTYPEID, Rec.CurrencyTypeName AS [نوع ارز], CAST(Rec.CurrencyRate AS nvarchar(50)) AS [نرخ ارز], 
    CAST(Rec.MashmolKindCode AS nvarchar(50)) AS [کد مشمول مالیات], recItem.GInvId AS GINVIDDETAIL, recItem.InvCode AS [کد انبار کالا], recItem.InvName AS [نام انبار کالا], 
	recItem.GKALAID, recItem.KalaNo AS [کد کالا], recItem.KalaName AS [نام کالا], recItem.vahed1 AS [واحد شمارش], CAST(recItem.Quantityv1 AS nvarchar(50)) AS مقدار, 
	CAST(recItem.UnitPrice AS nvarchar(50)) AS [مبلغ واحد], recItem.RadyabiNo AS [شماره ردیابی], recItem.SefareshNo AS [شماره سفارش], 
	CAST(recItem.CurrencyPrice AS nvarchar(50)) AS [مبلغ ارز], CAST(recItem.QualityCode AS nvarchar(50)) AS [کیفیت محصول], CAST(recItem.DiscountPercent AS nvarchar(50)) AS [درصد تخفیف], 
	CAST(recItem.DiscountPrice AS nvarchar(50)) AS [مبلغ تخفیف], recItem.GKALASECUNITID, recItem.SecUnitName AS [واحد دوم], CAST(recItem.SecUnitQuantity AS nvarchar(50)) AS [مقدار واحد 2], 
	CAST(recItem.RowCostPercent AS nvarchar(50)) AS [درصد اضافات], CAST(recItem.RowCostPrice AS nvarchar(50)) AS [مبلغ اضافات], 
	CAST(recItem.VATOPTION AS nvarchar(50)) AS VATOPTION, CAST(recItem.VATPrice AS nvarchar(50)) AS [مبلغ VAT], recItem.Descript AS [شرح کالا]
FROM   dbo.View_ReceiptAssets AS Rec INNER JOIN dbo.View_ReceiptAssetsItem AS recItem ON Rec.GReceiptAssetsID = recItem.GReceiptAssetsID
WHERE Rec.GReceiptAssetsID IN (" + ToGuidList(ID) +
@")
ORDER BY شماره";
            DataSet ds;
            try
            {
                // The result is a DataSet rather than models, so the column aliases above are the
                // only contract with the consumer.
                ds = DorsanexConnectionManager.ExecuteDataset(comm);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ds;
        }

        /// <summary>
        /// پاک کردن جداول موقت آپلود اکسل
        /// </summary>
        public static void EmptyReceiptAssetsExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Empties the three staging tables read by the Import From Excel methods: the Takmil
            // and OtherCost tables first, ReceiptAssetsExcel last. There is no WHERE clause, so
            // every staged row is removed, whoever uploaded it.
            comm.CommandText =
                @"DELETE FROM [dbo].[ReceiptAssetsExcelTakmil]
                                    DELETE FROM [dbo].[ReceiptAssetsExcelOtherCost]
                                    DELETE FROM [dbo].[ReceiptAssetsExcel]";
            try
            {
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Runs usp_ReceiptAssetsExcel for the given year and user. It returns ExecuteNonQuery's
        /// count: the number of rows the procedure affected, or -1 if the procedure turns counting
        /// off with SET NOCOUNT ON.
        /// </summary>
        public static int FillDataFromReceiptAssetsExcel(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            comm.CommandText = "[dbo].[usp_ReceiptAssetsExcel]";
            comm.CommandType = CommandType.StoredProcedure;
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            comm.Parameters.AddWithValue("@GuCode", GuCode);
            // Execute the command
            int ret;
            try
            {
                // The count is returned as is; a value of 0 or -1 does not by itself mean the
                // procedure failed.
                ret = comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ret;
        }
        /// <summary>
        /// Selects rows to Excel
        /// </summary>
        public static DataSet SelectTakmilForExcel(string ID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Exports the TakmilDetail columns C0001–C0026 of the selected receipts, matched by
            // GOperID = GReceiptAssetsID, with the receipt number as the first column. The INNER
            // JOIN leaves out receipts without a TakmilDetail row, and an empty or invalid ID list
            // yields IN (NULL) and no rows.
            comm.CommandText =
                @"SELECT dbo.ReceiptAssets.ReceiptAssetsNo AS [شماره فاکتور], dbo.TakmilDetail.OPERKINDCODE, dbo.TakmilDetail.C0001, dbo.TakmilDetail.C0002, dbo.TakmilDetail.C0003, 
                                        dbo.TakmilDetail.C0004, dbo.TakmilDetail.C0005, dbo.TakmilDetail.C0006, dbo.TakmilDetail.C0007, dbo.TakmilDetail.C0008, dbo.TakmilDetail.C0009, 
                                        dbo.TakmilDetail.C0010, dbo.TakmilDetail.C0011, dbo.TakmilDetail.C0012, dbo.TakmilDetail.C0013, dbo.TakmilDetail.C0014, dbo.TakmilDetail.C0015, 
                                        dbo.TakmilDetail.C0016, dbo.TakmilDetail.C0017, dbo.TakmilDetail.C0018, dbo.TakmilDetail.C0019, dbo.TakmilDetail.C0020, dbo.TakmilDetail.C0021, 
                                        dbo.TakmilDetail.C0022, dbo.TakmilDetail.C0023, dbo.TakmilDetail.C0024, dbo.TakmilDetail.C0025, dbo.TakmilDetail.C0026
                                FROM  dbo.TakmilDetail INNER JOIN dbo.ReceiptAssets ON dbo.TakmilDetail.GOperID = dbo.ReceiptAssets.GReceiptAssetsID
                                WHERE dbo.ReceiptAssets.GReceiptAssetsID IN (" + ToGuidList(ID) +
                                @")
                                ORDER BY [شماره فاکتور]";
            DataSet ds;
            try
            {
                // The DataSet's column names are the raw TakmilDetail names plus the
                // receipt-number alias used for ordering.
                ds = DorsanexConnectionManager.ExecuteDataset(comm);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ds;
        }

        /// <summary>
        ///  	Returns all ReceiptAssets rows - Full By ReciveKindCode
        /// </summary>
        public static List<ReceiptAssetsModel> SelectAllByKindCode(int FinancialYear, int ReciveKindCode, string FromDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ReceiptAssetsDate and FromDate are both strings, so >= compares text. That matches
            // date order only when every stored date and the argument share one fixed-width,
            // year-first format. There is no ORDER BY, so row order is whatever the server
            // returns.
            comm.CommandText = "SELECT * FROM [View_ReceiptAssets] WHERE ReciveKindCode = @ReciveKindCode AND FinancialYear = @FinancialYear AND ReceiptAssetsDate >= @ReceiptAssetsDate";
            comm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            comm.Parameters.AddWithValue("@ReciveKindCode", ReciveKindCode);
            comm.Parameters.AddWithValue("@ReceiptAssetsDate", FromDate);
            List<ReceiptAssetsModel> ReceiptAssetss;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                ReceiptAssetss = new List<ReceiptAssetsModel>();
                // The list exists before the loop, so no match gives an empty list.
                while (reader.Read())
                    ReceiptAssetss.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssetss;
        }


        public static List<ReceiptAssetsModel> SelectAllForTransfer(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Takes every receipt of every year whose SentStatusCode is still NULL and whose
            // ReciveKindCode is not 6. A receipt whose ReciveKindCode is NULL is also excluded,
            // because NULL <> 6 is not true.
            comm.CommandText = "SELECT * FROM View_ReceiptAssets WHERE SentStatusCode IS NULL AND ReciveKindCode <> 6";
            List<ReceiptAssetsModel> ReceiptAssetss;
            try
            {
                // Execute the command
                IDataReader reader = comm.ExecuteReader();
                ReceiptAssetss = new List<ReceiptAssetsModel>();
                // Each mapped model carries the GReceiptAssetsID that UpdateSentStatus needs to
                // mark it afterwards.
                while (reader.Read())
                    ReceiptAssetss.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return ReceiptAssetss;
        }

        /// <summary>
        /// Update content in SentStatus
        /// </summary>
        public static void UpdateSentStatus(ReceiptAssetsModel ReceiptAssets, int SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Stores the given code for one receipt. Any value, including 0, makes SentStatusCode
            // non-NULL, so the receipt no longer appears in SelectAllForTransfer.
            comm.CommandText =
                @"UPDATE ReceiptAssets SET SentStatusCode = @SentStatusCode WHERE GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", ReceiptAssets.GReceiptAssetsID);
            comm.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);
            try
            {
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Update content in Pardakht
        /// </summary>
        public static void UpdatePardakht(ReceiptAssetsModel ReceiptAssets, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Writes only GPardakhtID, a column that Insert and Update never send, for the receipt
            // identified by the model's key.
            comm.CommandText =
                @"UPDATE ReceiptAssets SET GPardakhtID = @GPardakhtID WHERE GReceiptAssetsID = @GReceiptAssetsID";
            comm.Parameters.AddWithValue("@GPardakhtID", ReceiptAssets.GPardakhtID);
            comm.Parameters.AddWithValue("@GReceiptAssetsID", ReceiptAssets.GReceiptAssetsID);
            try
            {
                comm.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
        }

        #endregion

        #region Import From Excel

        /// <summary>
        /// Excelدریافت اطلاعات از جدول
        /// </summary>
        public static List<ReceiptAssetsModel> SelectFromExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Reads receipt headers from the ReceiptAssetsExcel staging table in two halves joined
            // by UNION ALL. The first half sets ForCreate to 1 for staged rows whose
            // GReceiptAssetsID is not in ReceiptAssets. The second half sets ForCreate to 0 for
            // staged rows that join to an existing receipt. In both halves, the INNER JOINs on
            // inventory code and customer code drop staged rows whose codes match nothing. The
            // account, Tafzil5, Tafzil6 and receive-kind lookups are LEFT joins that only leave
            // NULLs.
            comm.CommandText =
                @"SELECT DISTINCT CAST(1 AS BIT) AS ForCreate, rse.شماره AS [ReceiptAssetsNo], rse.تاریخ AS [ReceiptAssetsDate], rse.شرح AS [ReceiptAssetsDesc], 
		rse.عطف AS [AtfNo], rse.[کد نوع رسید انبار] AS [ReciveKindCode], dbo.tblInv.InvName, SDtl4.SubDetailCode AS CustNo, 
		SDtl4.SubDetailName AS CustName, tc.AccCode, tc.AccName, SDtl5.SubDetailCode AS Tafzil5Code, SDtl6.SubDetailCode AS Tafzil6Code, 
		rse.[شرح 1] AS [ReceiptAssetsDesc1], rse.[شرح 2] AS [ReceiptAssetsDesc2], rse.[شرح 3] AS [ReceiptAssetsDesc3], rse.[شرح 4] AS [ReceiptAssetsDesc4], 
		rse.[شرح 5] AS [ReceiptAssetsDesc5], rse.[تحویل گیرنده] AS [TahvilGirande], rse.[تحویل دهنده] AS [TahvilDahande], rse.ساعت AS [ReceiptAssetsTime], 
		rse.[نرخ ارز] AS [CurrencyRate], rse.[کد مشمول مالیات] AS [MashmolKindCode], srk.ReciveKindName
FROM  dbo.ReceiptAssetsExcel AS rse INNER JOIN
		dbo.tblInv ON rse.[کد انبار] = dbo.tblInv.InvCode INNER JOIN
		dbo.tblSubDetailGroup AS SDtl4 ON rse.[کد مشتری] = SDtl4.SubDetailCode LEFT OUTER JOIN
		dbo.tblCoding AS tc ON rse.[کد معین طرف حساب] = tc.AccCode LEFT OUTER JOIN
		dbo.tblSubDetailGroup AS SDtl6 ON rse.[کد سطح ششم] = SDtl6.SubDetailCode LEFT OUTER JOIN
		dbo.tblSubDetailGroup AS SDtl5 ON rse.[کد سطح پنجم] = SDtl5.SubDetailCode LEFT OUTER JOIN
		dbo.AssetsReciveKind AS srk ON rse.[کد نوع رسید انبار] = srk.ReciveKindCode
WHERE ISNULL(GReceiptAssetsID, '00000000-0000-0000-0000-000000000000') NOT IN (SELECT GReceiptAssetsID FROM ReceiptAssets)
UNION ALL 
SELECT DISTINCT CAST(0 AS BIT) AS ForCreate, rse.شماره AS [ReceiptAssetsNo], rse.تاریخ AS [ReceiptAssetsDate], rse.شرح AS [ReceiptAssetsDesc], 
		rse.عطف AS [AtfNo], rse.[کد نوع رسید انبار] AS [ReciveKindCode], dbo.tblInv.InvName, SDtl4.SubDetailCode AS CustNo, 
		SDtl4.SubDetailName AS CustName, tc.AccCode, tc.AccName, SDtl5.SubDetailCode AS Tafzil5Code, SDtl6.SubDetailCode AS Tafzil6Code, 
		rse.[شرح 1] AS [ReceiptAssetsDesc1], rse.[شرح 2] AS [ReceiptAssetsDesc2], rse.[شرح 3] AS [ReceiptAssetsDesc4], rse.[شرح 4] AS [ReceiptAssetsDesc4], 
		rse.[شرح 5] AS [ReceiptAssetsDesc5], rse.[تحویل گیرنده] AS [TahvilGirande], rse.[تحویل دهنده] AS [TahvilDahande], rse.ساعت AS [ReceiptAssetsTime], 
		rse.[نرخ ارز] AS [CurrencyRate], rse.[کد مشمول مالیات] AS [MashmolKindCode], srk.ReciveKindName
FROM  dbo.ReceiptAssetsExcel AS rse INNER JOIN
		dbo.tblInv ON rse.[کد انبار] = dbo.tblInv.InvCode INNER JOIN
		dbo.tblSubDetailGroup AS Sdtl4 ON rse.[کد مشتری] = Sdtl4.SubDetailCode INNER JOIN
		dbo.ReceiptAssets ON rse.GReceiptAssetsID = dbo.ReceiptAssets.GReceiptAssetsID LEFT OUTER JOIN
		dbo.tblCoding AS tc ON rse.[کد معین طرف حساب] = tc.AccCode LEFT OUTER JOIN
		dbo.tblSubDetailGroup AS Sdtl6 ON rse.[کد سطح ششم] = Sdtl6.SubDetailCode LEFT OUTER JOIN
		dbo.tblSubDetailGroup AS Sdtl5 ON rse.[کد سطح پنجم] = Sdtl5.SubDetailCode LEFT OUTER JOIN
		dbo.AssetsReciveKind AS srk ON rse.[کد نوع رسید انبار] = srk.ReciveKindCode";
            // In the first half, ISNULL gives a staged row without a key a non-NULL value before
            // the NOT IN test. A bare NULL would make that test unknown and silently drop the row.
            // DISTINCT within each half collapses staged lines that repeat the same header values
            // into one model.
            List<ReceiptAssetsModel> list;
            try
            {
                IDataReader dr = comm.ExecuteReader();
                list = new List<ReceiptAssetsModel>();
                while (dr.Read())
                {
                    ReceiptAssetsModel model = new ReceiptAssetsModel();
                    // ForCreate is a bit cast in SQL, so its text is True or False, which
                    // bool.Parse reads. It is the one field that tells the two halves apart.
                    model.ForCreate = bool.Parse(dr["ForCreate"].ToString());
                    model.ReceiptAssetsNo = dr["ReceiptAssetsNo"].ToString();
                    model.ReceiptAssetsDate = dr["ReceiptAssetsDate"].ToString();
                    model.ReceiptAssetsTime = dr["ReceiptAssetsTime"].ToString();
                    model.ReceiptAssetsDesc = dr["ReceiptAssetsDesc"].ToString();
                    model.TahvilDahande = dr["TahvilDahande"].ToString();
                    model.TahvilGirande = dr["TahvilGirande"].ToString();
                    model.AtfNo = dr["AtfNo"].ToString();
                    // MoinCode and MoinName come from tblCoding's AccCode and AccName through the
                    // LEFT join, so they are empty text when the staged account code matches no
                    // account.
                    model.MoinCode = dr["AccCode"].ToString();
                    model.MoinName = dr["AccName"].ToString();
                    model.InvName = dr["InvName"].ToString();
                    model.CustNo = dr["CustNo"].ToString();
                    model.CustName = dr["CustName"].ToString();
                    model.ReciveKindName = dr["ReciveKindName"].ToString();
                    model.ReceiptAssetsDesc1 = dr["ReceiptAssetsDesc1"].ToString();
                    model.ReceiptAssetsDesc2 = dr["ReceiptAssetsDesc2"].ToString();
                    model.ReceiptAssetsDesc3 = dr["ReceiptAssetsDesc3"].ToString();
                    model.ReceiptAssetsDesc4 = dr["ReceiptAssetsDesc4"].ToString();
                    model.ReceiptAssetsDesc5 = dr["ReceiptAssetsDesc5"].ToString();
                    model.Tafzil5Code = dr["Tafzil5Code"].ToString();
                    model.Tafzil6Code = dr["Tafzil6Code"].ToString();
                    // Only the two numeric fields are guarded, and no GUIDs are set. The models
                    // carry codes and names as text rather than keys.
                    if (dr["MashmolKindCode"] != DBNull.Value)
                        model.MashmolKindCode = int.Parse(dr["MashmolKindCode"].ToString());
                    if (dr["CurrencyRate"] != DBNull.Value)
                        model.CurrencyRate = decimal.Parse(dr["CurrencyRate"].ToString());
                    list.Add(model);
                }
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Excelدریافت اطلاعات جزئیات از جدول
        /// </summary>
        public static List<ReceiptAssetsItemModel> SelectFromExcel_Detail(string ReceiptAssetsNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Reads the staged item lines for one receipt number. The INNER JOINs on item code and
            // item inventory code drop staged lines whose codes match no View_KalaService or
            // tblInv row. Every line is read from the single ReceiptAssetsExcel table, the same
            // one SelectFromExcel reads for headers.
            comm.CommandText = @"SELECT  kla.KalaNo, kla.KalaName, kla.vahed1, rse.مقدار AS Quantity, rse.[مبلغ واحد] AS UnitPrice, rse.[شماره ردیابی] AS RadyabiNo, 
	                                rse.[شماره سفارش] AS SefareshNo, rse.[شرح کالا] AS [Descript], InvCode, InvName, VatOption, [مبلغ VAT] AS VatPrice, 
	                                [درصد اضافات] AS RowCostPercent, [مبلغ اضافات] AS RowCostPrice
                                FROM   dbo.ReceiptAssetsExcel AS rse INNER JOIN dbo.View_KalaService kla ON rse.[کد کالا] = kla.KalaNo INNER JOIN
	                                dbo.tblInv ON rse.[کد انبار کالا] = dbo.tblInv.InvCode
                                WHERE شماره = @ReceiptAssetsNo";
            comm.Parameters.AddWithValue("@ReceiptAssetsNo", ReceiptAssetsNo);
            List<ReceiptAssetsItemModel> list;
            try
            {
                IDataReader dr = comm.ExecuteReader();
                list = new List<ReceiptAssetsItemModel>();
                while (dr.Read())
                {
                    ReceiptAssetsItemModel model = new ReceiptAssetsItemModel();
                    model.InvCode = dr["InvCode"].ToString();
                    model.InvName = dr["InvName"].ToString();
                    model.KalaName = dr["KalaName"].ToString();
                    model.KalaNo = dr["KalaNo"].ToString();
                    model.Vahed1 = dr["Vahed1"].ToString();
                    // Each numeric field is parsed only when not NULL, so a blank staged cell
                    // leaves the model's default value.
                    if (dr["Quantity"] != DBNull.Value)
                        model.Quantityv1 = decimal.Parse(dr["Quantity"].ToString());
                    if (dr["UnitPrice"] != DBNull.Value)
                        model.UnitPrice = decimal.Parse(dr["UnitPrice"].ToString());
                    if (dr["VATOption"] != DBNull.Value)
                        model.VATOption = int.Parse(dr["VATOption"].ToString());
                    if (dr["VATPrice"] != DBNull.Value)
                        model.VATPrice = int.Parse(dr["VATPrice"].ToString());

                    if (dr["RowCostPercent"] != DBNull.Value)
                        model.RowCostPercent = decimal.Parse(dr["RowCostPercent"].ToString());
                    if (dr["RowCostPrice"] != DBNull.Value)
                        model.RowCostPrice = decimal.Parse(dr["RowCostPrice"].ToString());

                    // Text fields are copied without checks; a NULL becomes empty text.
                    model.RadyabiNo = dr["RadyabiNo"].ToString();
                    model.SefareshNo = dr["SefareshNo"].ToString();
                    model.Descript = dr["Descript"].ToString();
                    list.Add(model);
                }
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// Excelدریافت سرفصل های هزینه از جدول
        /// </summary>
        public static List<OtherCostAssetsModel> SelectFromExcel_OtherCost(string ReceiptAssetsNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Create instance of Connection and Command Object
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Reads the staged cost lines for one receipt number. The INNER JOIN on tblCoding
            // drops lines whose account code is unknown, while the sub-detail, Tafzil5, Tafzil6
            // and cost-type lookups are LEFT joins.
            comm.CommandText = @"SELECT  rso.توضیحات AS [Description], rso.مبلغ AS [Price], rso.[کد نوع پرداخت] AS [PardakhtTypeCode], osc.OtherCostStockTypeName,
		                                    Codn.AccCode, Codn.AccName, Sdtl4.SubDetailCode AS TafzilCode, Sdtl4.SubDetailName, Sdtl5.SubDetailCode AS Tafzil5Code, Sdtl6.SubDetailCode AS Tafzil6Code
                                    FROM dbo.ReceiptAssetsExcelOtherCost rso INNER JOIN
		                                    dbo.tblCoding		  AS Codn ON rso.[کد معین] = Codn.AccCode LEFT OUTER JOIN
		                                    dbo.tblSubDetailGroup AS Sdtl5 ON rso.[کد سطح 5] = Sdtl5.SubDetailCode LEFT OUTER JOIN
		                                    dbo.tblSubDetailGroup AS Sdtl6 ON rso.[کد سطح 6] = Sdtl6.SubDetailCode LEFT OUTER JOIN
		                                    dbo.tblSubDetailGroup AS Sdtl4 ON rso.[کد تفصیل] = Sdtl4.SubDetailCode LEFT OUTER JOIN
		                                    dbo.OtherCostStockType AS osc ON rso.[کد نوع هزینه] = osc.OtherCostStockTypeCode
                                    WHERE [شماره رسید] = @ReceiptAssetsNo";
            comm.Parameters.AddWithValue("@ReceiptAssetsNo", ReceiptAssetsNo);
            List<OtherCostAssetsModel> list;
            try
            {
                IDataReader dr = comm.ExecuteReader();
                list = new List<OtherCostAssetsModel>();
                while (dr.Read())
                {
                    OtherCostAssetsModel model = new OtherCostAssetsModel();
                    model.Description = dr["Description"].ToString();
                    // Price is parsed without a NULL check, so a staged line with no amount makes
                    // decimal.Parse throw and the whole read fails.
                    model.Price = decimal.Parse(dr["Price"].ToString());
                    model.MoinCode = dr["AccCode"].ToString();
                    model.MoinName = dr["AccName"].ToString();
                    model.TafzilCode = dr["TafzilCode"].ToString();
                    model.Tafzil5Code = dr["Tafzil5Code"].ToString();
                    model.Tafzil6Code = dr["Tafzil6Code"].ToString();
                    model.TafzilName = dr["SubDetailName"].ToString();
                    model.OtherCostStockTypeName = dr["OtherCostStockTypeName"].ToString();
                    // PardakhtTypeCode is parsed as a byte only when present; a value outside
                    // 0–255 would throw an OverflowException.
                    if (dr["PardakhtTypeCode"] != DBNull.Value)
                        model.PardakhtTypeCode = byte.Parse(dr["PardakhtTypeCode"].ToString());
                    list.Add(model);
                }
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            return list;
        }
        #endregion

        /// <summary>
        /// بررسی امکان ویرایش فاکتور - اگر حواله انبار ایجاد شده باشد دیگر امکان ویرایش فاکتور در دیگر قسمت ها وجود ندارد
        /// </summary>
        /// <returns></returns>
        public static bool CanEdit(Guid GReceiptAssetsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // An empty database name is passed to ConfigureCommand here, unlike the other methods,
            // which forward the caller's DatabaseName.
            SqlCommand comm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // TOP 1 1 yields the single value 1 when any View_ChattelsFact row belongs to a
            // ChattelsInfo entry linked to this receipt, and no row otherwise.
            comm.CommandText = "SELECT TOP 1 1 FROM View_ChattelsFact \r\n" +
                               "WHERE GChattelsID IN (SELECT GChattelsID FROM ChattelsInfo WHERE GReceiptAssetsID IS NOT NULL AND GReceiptAssetsID = @GReceiptAssetsID)";
            comm.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);
            object cnt;
            try
            {
                cnt = comm.ExecuteScalar();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(comm.Connection, sqlTran);
            }
            // Example: a linked row makes ExecuteScalar return 1, whose text is "1", so the method
            // returns false. With no linked row the scalar is null and the method returns true.
            if (cnt != null && cnt.ToString() == "1")
                return false;
            return true;
        }

    }
}
