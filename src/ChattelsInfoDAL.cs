/*
 * Reads and writes rows of the ChattelsInfo table and its View_ChattelsInfo view through ADO.NET.
 * The basic create, read, update and delete calls go through stored procedures, while reports,
 * status changes and depreciation queries use inline parameterized SQL. Every public method takes
 * an optional connection and transaction and builds its command with
 * DorsanexConnectionManager.ConfigureCommand. It runs the command and then calls CloseConnection
 * in a finally block, passing the transaction it was given. Rows in the full model shape become
 * ChattelsInfoModel through ConvertDataRowToObject, and report rows go through the stricter
 * ConvertDRToObjectReport. Several optional Guid arguments are sent as SQL NULL when left at their
 * default, and the queries read that as "no filter".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Holds only static members and no state, so any call can be made on its own. The connection
    /// and transaction arguments are the only context shared between calls.
    /// </summary>
    public sealed class ChattelsInfoDAL
    {
        /// <summary>
        /// Maps the current reader row to a ChattelsInfoModel by column name, so every source
        /// feeding it must return every column read here. SqlDataReader throws
        /// IndexOutOfRangeException for a missing name. Numeric, Guid and date columns are parsed
        /// from their string form. Plain text columns are copied as strings, with NULL becoming an
        /// empty string.
        /// </summary>
        private static ChattelsInfoModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChattelsInfoModel temp = new ChattelsInfoModel();

            // DBNull.ToString() yields an empty string, so this test skips NULL columns and leaves
            // the model's default in place rather than letting int.Parse throw.
            if (iDataReader["ChattelsID"].ToString() != string.Empty)
                temp.ChattelsID = int.Parse(iDataReader["ChattelsID"].ToString());
            if (iDataReader["GChattelsID"].ToString() != string.Empty)
                temp.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            temp.ChattelsName = iDataReader["ChattelsName"].ToString();
            temp.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            if (iDataReader["GChattelsKindID"].ToString() != string.Empty)
                temp.GChattelsKindID = new Guid(iDataReader["GChattelsKindID"].ToString());
            temp.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            if (iDataReader["DemolTypeCode"].ToString() != string.Empty)
                temp.DemolTypeCode = byte.Parse(iDataReader["DemolTypeCode"].ToString());
            temp.DemolTypeName = iDataReader["DemolTypeName"].ToString();
            if (iDataReader["DemolTypeYear"].ToString() != string.Empty)
                temp.DemolTypeYear = byte.Parse(iDataReader["DemolTypeYear"].ToString());
            if (iDataReader["BuyDate"].ToString() != string.Empty)
                temp.BuyDate = AHelper.ToShamsi(DateTime.Parse(iDataReader["BuyDate"].ToString()));
            if (iDataReader["BuyPrice"].ToString() != string.Empty)
                temp.BuyPrice = decimal.Parse(iDataReader["BuyPrice"].ToString());
            // FixDemolYear is kept as text, unlike DemolTypeYear, so no range or format check
            // happens here.
            temp.FixDemolYear = iDataReader["FixDemolYear"].ToString();
            if (iDataReader["FixDemolPrice"].ToString() != string.Empty)
                temp.FixDemolPrice = decimal.Parse(iDataReader["FixDemolPrice"].ToString());
            if (iDataReader["MaxPrice"].ToString() != string.Empty)
                temp.MaxPrice = decimal.Parse(iDataReader["MaxPrice"].ToString());
            if (iDataReader["Bime"].ToString() != string.Empty)
                temp.Bime = byte.Parse(iDataReader["Bime"].ToString());
            temp.Description = iDataReader["Description"].ToString();
            if (iDataReader["GCreatTypeID"].ToString() != string.Empty)
                temp.GCreatTypeID = new Guid(iDataReader["GCreatTypeID"].ToString());
            if (iDataReader["GKalaID"].ToString() != string.Empty)
                temp.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            temp.KalaName = iDataReader["KalaName"].ToString();
            if (iDataReader["TransferableCode"].ToString() != string.Empty)
                temp.TransferableCode = byte.Parse(iDataReader["TransferableCode"].ToString());
            temp.TransferableName = iDataReader["TransferableName"].ToString();
            // GarantyDate, and later ChattelsSaleDate and ChattelsBuyDate, are copied as raw text
            // with no calendar conversion, unlike BuyDate.
            temp.GarantyDate = iDataReader["GarantyDate"].ToString();
            temp.BarCode = iDataReader["BarCode"].ToString();
            if (iDataReader["GDivisionID"].ToString() != string.Empty)
                temp.GDivisionID = new Guid(iDataReader["GDivisionID"].ToString());
            temp.DivisionName = iDataReader["DivisionName"].ToString();
            if (iDataReader["PayPrice"].ToString() != string.Empty)
                temp.PayPrice = decimal.Parse(iDataReader["PayPrice"].ToString());
            if (iDataReader["GcbID"].ToString() != string.Empty)
                temp.GcbID = new Guid(iDataReader["GcbID"].ToString());
            // Testing DBNull.Value directly and testing for an empty string both skip SQL NULL
            // here. Either form leaves the Guid at its default when the column has no value.
            if (iDataReader["GstID"] != DBNull.Value)
                temp.GstID = new Guid(iDataReader["GstID"].ToString());
            temp.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            temp.cbName = iDataReader["cbName"].ToString();
            temp.ChattelsSaleDate = iDataReader["ChattelsSaleDate"].ToString();
            temp.ChattelsBuyDate = iDataReader["ChattelsBuyDate"].ToString();
            if (iDataReader["AssetsStatusCode"].ToString() != string.Empty)
                temp.AssetsStatusCode = byte.Parse(iDataReader["AssetsStatusCode"].ToString());
            if (iDataReader["GReceiptAssetsID"] != DBNull.Value)
                temp.GReceiptAssetsID = new Guid(iDataReader["GReceiptAssetsID"].ToString());
            if (iDataReader["GBranchID"] != DBNull.Value)
                temp.GBranchID = new Guid(iDataReader["GBranchID"].ToString());
            temp.BranchCode = iDataReader["BranchCode"].ToString();
            temp.BranchName = iDataReader["BranchName"].ToString();
            if (iDataReader["GProjectId"] != DBNull.Value)
                temp.GProjectId = new Guid(iDataReader["GProjectId"].ToString());
            if (iDataReader["GMahalEsteghrarID"] != DBNull.Value)
                temp.GMahalEsteghrarID = new Guid(iDataReader["GMahalEsteghrarID"].ToString());
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                temp.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            temp.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            temp.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                temp.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            temp.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            temp.SubDetailName6 = iDataReader["SubDetailName6"].ToString();

            // Fields whose column was NULL keep the model's initial values, so callers cannot tell
            // a NULL from a stored default.
            return temp;
        }

        /// <summary>
        /// Returns the single row usp_ChattelsInfoSelect yields for the key, or null when the
        /// procedure returns no row.
        /// </summary>
        public static ChattelsInfoModel Select(Guid GchattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);

            ChattelsInfoModel RetVal;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                RetVal = null;
                // Only the first row is read; any further rows are ignored. RetVal was set to null
                // just before, so an empty result returns null.
                if (dr.Read())
                    RetVal = ConvertDataRowToObject(dr);
                dr.Close();
            }
            finally
            {
                // Runs whether the reader succeeded or threw, handing CloseConnection the
                // command's connection together with the caller's transaction.
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return RetVal;
        }
        /// <summary>
        /// Returns every row of usp_ChattelsInfoSelectAll as models. An empty result yields an
        /// empty list, never null.
        /// </summary>
        public static List<ChattelsInfoModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<ChattelsInfoModel> RetVal;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                RetVal = new List<ChattelsInfoModel>();
                while (dr.Read())
                    RetVal.Add(ConvertDataRowToObject(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return RetVal;
        }
        /// <summary>
        /// Same pattern as SelectAll, filtered by usp_ChattelsInfoSelectAllBycbID on the GcbID
        /// value. The Guid is sent as given, even when it is the default.
        /// </summary>
        public static List<ChattelsInfoModel> SelectAllBycbID(Guid GcbID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoSelectAllBycbID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GcbID", GcbID);
            List<ChattelsInfoModel> RetVal;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                RetVal = new List<ChattelsInfoModel>();
                while (dr.Read())
                    RetVal.Add(ConvertDataRowToObject(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return RetVal;
        }
        /// <summary>
        /// Inserts a record through usp_ChattelsInfoInsert and returns the key the procedure
        /// reports. GChattelsID and ChattelsID are not sent, so the procedure or table supplies
        /// them.
        /// </summary>
        public static Guid Insert(ChattelsInfoModel Item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ChattelsName", Item.ChattelsName);
            cmd.Parameters.AddWithValue("@PlaqueNo", Item.PlaqueNo);
            cmd.Parameters.AddWithValue("@GChattelsKindID", Item.GChattelsKindID);
            cmd.Parameters.AddWithValue("@DemolTypeCode", Item.DemolTypeCode);
            cmd.Parameters.AddWithValue("@DemolTypeYear", Item.DemolTypeYear);
            // The model carries BuyDate in the form ConvertDataRowToObject produced with
            // AHelper.ToShamsi. AHelper.ToMiladi turns it into the value the procedure receives.
            cmd.Parameters.AddWithValue("@BuyDate", AHelper.ToMiladi(Item.BuyDate));
            cmd.Parameters.AddWithValue("@BuyPrice", Item.BuyPrice);
            cmd.Parameters.AddWithValue("@FixDemolYear", Item.FixDemolYear);
            cmd.Parameters.AddWithValue("@FixDemolPrice", Item.FixDemolPrice);
            cmd.Parameters.AddWithValue("@MaxPrice", Item.MaxPrice);
            cmd.Parameters.AddWithValue("@Bime", Item.Bime);
            cmd.Parameters.AddWithValue("@Description", Item.Description);
            cmd.Parameters.AddWithValue("@GCreatTypeID", Item.GCreatTypeID);
            cmd.Parameters.AddWithValue("@GKalaID", Item.GKalaID);
            cmd.Parameters.AddWithValue("@TransferableCode", Item.TransferableCode);
            cmd.Parameters.AddWithValue("@GarantyDate", Item.GarantyDate);
            cmd.Parameters.AddWithValue("@BarCode", Item.BarCode);
            cmd.Parameters.AddWithValue("@GDivisionID", Item.GDivisionID);
            cmd.Parameters.AddWithValue("@PayPrice", Item.PayPrice);
            cmd.Parameters.AddWithValue("@GcbID", Item.GcbID);
            cmd.Parameters.AddWithValue("@GstID", Item.GstID);
            cmd.Parameters.AddWithValue("@ChattelsNo", Item.ChattelsNo);
            // AssetsStatusCode is written on insert only; Update does not send it. Later status
            // changes go through ChangeStatusCode or ReturnFromEsghat.
            cmd.Parameters.AddWithValue("@AssetsStatusCode", Item.AssetsStatusCode);
            cmd.Parameters.AddWithValue("@ChattelsSaleDate", Item.ChattelsSaleDate);
            cmd.Parameters.AddWithValue("@ChattelsBuyDate", Item.ChattelsBuyDate);
            cmd.Parameters.AddWithValue("@GBranchID", Item.GBranchID);
            // Only GProjectId turns its default Guid into SQL NULL. The other Guid fields, such as
            // GstID or GSubDetailID5, are sent as their Guid value even when unset.
            if (Item.GProjectId == default(Guid))
                cmd.Parameters.AddWithValue("@GProjectId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GProjectId", Item.GProjectId);
            cmd.Parameters.AddWithValue("@GMahalEsteghrarID", Item.GMahalEsteghrarID);
            cmd.Parameters.AddWithValue("@GReceiptAssetsID", Item.GReceiptAssetsID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", Item.GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", Item.GSubDetailID6);
            Guid RetVal;
            try
            {
                // The procedure must return the new key as the first column of its first row. The
                // value is read back through its string form, so any type whose text parses as a
                // Guid works.
                RetVal = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return RetVal;
        }
        /// <summary>
        /// Overwrites every editable column of the row identified by Item.GChattelsID via
        /// usp_ChattelsInfoUpdate. Fields the caller left unset are written with their defaults.
        /// </summary>
        public static void Update(ChattelsInfoModel Item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            // GChattelsID is the key the procedure matches on. A model that was never loaded or
            // inserted has a default key and updates no intended row.
            cmd.Parameters.AddWithValue("@GChattelsID", Item.GChattelsID);
            cmd.Parameters.AddWithValue("@ChattelsName", Item.ChattelsName);
            cmd.Parameters.AddWithValue("@PlaqueNo", Item.PlaqueNo);
            cmd.Parameters.AddWithValue("@GChattelsKindID", Item.GChattelsKindID);
            cmd.Parameters.AddWithValue("@DemolTypeCode", Item.DemolTypeCode);
            cmd.Parameters.AddWithValue("@DemolTypeYear", Item.DemolTypeYear);
            cmd.Parameters.AddWithValue("@BuyDate", AHelper.ToMiladi(Item.BuyDate));
            cmd.Parameters.AddWithValue("@BuyPrice", Item.BuyPrice);
            cmd.Parameters.AddWithValue("@FixDemolYear", Item.FixDemolYear);
            cmd.Parameters.AddWithValue("@FixDemolPrice", Item.FixDemolPrice);
            cmd.Parameters.AddWithValue("@MaxPrice", Item.MaxPrice);
            cmd.Parameters.AddWithValue("@Bime", Item.Bime);
            cmd.Parameters.AddWithValue("@Description", Item.Description);
            cmd.Parameters.AddWithValue("@GCreatTypeID", Item.GCreatTypeID);
            cmd.Parameters.AddWithValue("@GKalaID", Item.GKalaID);
            cmd.Parameters.AddWithValue("@TransferableCode", Item.TransferableCode);
            cmd.Parameters.AddWithValue("@GarantyDate", Item.GarantyDate);
            cmd.Parameters.AddWithValue("@BarCode", Item.BarCode);
            cmd.Parameters.AddWithValue("@GDivisionID", Item.GDivisionID);
            cmd.Parameters.AddWithValue("@PayPrice", Item.PayPrice);
            cmd.Parameters.AddWithValue("@GcbID", Item.GcbID);
            cmd.Parameters.AddWithValue("@GstID", Item.GstID);
            cmd.Parameters.AddWithValue("@ChattelsNo", Item.ChattelsNo);
            cmd.Parameters.AddWithValue("@ChattelsSaleDate", Item.ChattelsSaleDate);
            cmd.Parameters.AddWithValue("@ChattelsBuyDate", Item.ChattelsBuyDate);
            cmd.Parameters.AddWithValue("@GBranchID", Item.GBranchID);
            // Mirrors Insert: an unset project is stored as NULL rather than as a Guid value.
            if (Item.GProjectId == default(Guid))
                cmd.Parameters.AddWithValue("@GProjectId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GProjectId", Item.GProjectId);
            cmd.Parameters.AddWithValue("@GMahalEsteghrarID", Item.GMahalEsteghrarID);
            cmd.Parameters.AddWithValue("@GReceiptAssetsID", Item.GReceiptAssetsID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", Item.GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", Item.GSubDetailID6);
            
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
        /// Removes one record by key through usp_ChattelsInfoDelete; the caller gets no row count
        /// back.
        /// </summary>
        public static void Delete(Guid GchattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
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
        /// Lists records of one kind via usp_ChattelsInfoSelectByKind, mapped with the full model
        /// converter.
        /// </summary>
        public static List<ChattelsInfoModel> SelectByKind(Guid GchattelsKindID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoSelectByKind";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GChattelsKindID", GchattelsKindID);
            List<ChattelsInfoModel> RetVal;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                RetVal = new List<ChattelsInfoModel>();
                while (dr.Read())
                    RetVal.Add(ConvertDataRowToObject(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return RetVal;
        }

        private static string AddListParameters(SqlCommand cmd, string prefix, string values)
        {
            List<string> names = new List<string>();
            if (values != null)
            {
                // Example: values " 'a1', 'b2' ,, " splits into four pieces. After trimming, two
                // values remain, "a1" and "b2", and the two empty pieces are skipped.
                foreach (string item in values.Split(','))
                {
                    // Trims spaces, then single quotes, then spaces again, so callers may pass a
                    // quoted list such as 'x','y' as well as a bare one.
                    string value = item.Trim().Trim('\'').Trim();
                    if (value == string.Empty)
                        continue;
                    // Names use the count of parameters added so far, so skipped empty pieces
                    // leave no gaps: @KindId0, @KindId1 and so on. Each value is sent as a string,
                    // and the server compares it with the view column.
                    string name = "@" + prefix + names.Count;
                    cmd.Parameters.AddWithValue(name, value);
                    names.Add(name);
                }
            }
            // With no usable value the IN list becomes IN (NULL). That predicate is never true in
            // SQL, so a null or empty list makes the report return no rows instead of dropping the
            // filter.
            return names.Count == 0 ? "NULL" : string.Join(", ", names);
        }

        /// <summary>
        /// Report over View_ChattelsInfo filtered by a kind list, a status list, an optional cost
        /// center and an optional item. Both lists must hold at least one value for any row to come
        /// back. The two Guid filters are skipped when left at their default.
        /// </summary>
        public static List<ChattelsReport> SelectReportByData(string ChattelsKindId, string ChattelsActIds, Guid GCostCenterID, Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The two lists use different prefixes so their generated parameter names cannot
            // collide on the same command. For example, kinds become @KindId0 and statuses become
            // @ActId0.
            string KindParams = AddListParameters(cmd, "KindId", ChattelsKindId);
            string ActParams = AddListParameters(cmd, "ActId", ChattelsActIds);

            // Only generated parameter names are concatenated into the text. Each optional filter
            // has the form "column = @p OR @p IS NULL", so a NULL parameter disables that
            // condition.
            string SQL = @"SELECT * FROM dbo.View_ChattelsInfo AS ChattelsInfo
WHERE
	ChattelsInfo.GChattelsKindID IN (" + KindParams + @")
	AND
	(ChattelsInfo.AssetsStatusCode IN (" + ActParams + @"))
	AND
	(ChattelsInfo.GcbID = @GCostCenterID OR @GCostCenterID IS NULL)
	AND
	(ChattelsInfo.GKalaId = @GKalaId OR @GKalaId IS NULL)";

            cmd.CommandText = SQL;
            // A default Guid is sent as DBNull, making "@GCostCenterID IS NULL" true and matching
            // every cost center. The same holds for @GKalaId below.
            if (GCostCenterID == default(Guid))
                cmd.Parameters.AddWithValue("@GCostCenterID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCostCenterID", GCostCenterID);
            if (GKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", GKalaId);
            List<ChattelsReport> RetVal;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                RetVal = new List<ChattelsReport>();
                while (dr.Read())
                    RetVal.Add(ConvertDRToObjectReport(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return RetVal;
        }
        /// <summary>
        /// Lists chattels together with the recipient from each chattel's most recent fact.
        /// Optionally it keeps only those whose latest recipient matches GSubDetailID.
        /// </summary>
        public static List<ChattelsReport> SelectReportByTahvilGirande(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // OUTER APPLY picks one fact per chattel, the one with the greatest FactDate, and
            // yields NULL columns for chattels without facts. With no filter those chattels are
            // still returned. With a filter only chattels whose latest fact names that recipient
            // remain, so an earlier recipient does not count.
            string SQL = @"SELECT * FROM dbo.View_ChattelsInfo AS CI OUTER APPLY 
	(SELECT TOP 1 TahvilGirande, GTahvilGirandeID FROM View_ChattelsFact vf WHERE vf.GChattelsID = CI.GChattelsID ORDER BY FactDate DESC) as tsdg
WHERE tsdg.GTahvilGirandeID = @GSubDetailID OR @GSubDetailID IS NULL";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = SQL;
            // A default Guid becomes NULL, which switches the recipient filter off and returns
            // every chattel.
            if (GSubDetailID == default(Guid))
                cmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            List<ChattelsReport> RetVal;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                RetVal = new List<ChattelsReport>();
                while (dr.Read())
                {
                    ChattelsReport TMP = new ChattelsReport();
                    TMP = ConvertDRToObjectReport(dr);
                    // TahvilGirande comes from the applied fact row. It is an empty string for
                    // chattels with no fact, because DBNull.ToString() is empty.
                    TMP.TahvilGirande = dr["TahvilGirande"].ToString();
                    RetVal.Add(TMP);
                }
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return RetVal;
        }
        /// <summary>
        /// Maps a View_ChattelsInfo row to ChattelsReport. Unlike ConvertDataRowToObject, only
        /// BuyDate is checked for NULL. Every other parsed column must hold a value, because int,
        /// byte and decimal parsing and the Guid constructor throw FormatException on an empty
        /// string.
        /// </summary>
        private static ChattelsReport ConvertDRToObjectReport(IDataReader iDataReader)
        {
            ChattelsReport temp = new ChattelsReport();

            temp.AssetsStatusCode = byte.Parse(iDataReader["AssetsStatusCode"].ToString());
            temp.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            temp.ChattelsName = iDataReader["ChattelsName"].ToString();
            temp.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            temp.GChattelsKindID = new Guid(iDataReader["GChattelsKindID"].ToString());
            temp.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            temp.DemolTypeCode = byte.Parse(iDataReader["DemolTypeCode"].ToString());
            temp.DemolTypeName = iDataReader["DemolTypeName"].ToString();
            temp.DemolTypeYear = byte.Parse(iDataReader["DemolTypeYear"].ToString());
            // BuyDate goes through the same ToShamsi conversion as in ConvertDataRowToObject, so
            // both converters present it in the same form.
            if (iDataReader["BuyDate"].ToString() != string.Empty)
                temp.BuyDate = AHelper.ToShamsi(DateTime.Parse(iDataReader["BuyDate"].ToString()));
            // ChattelsBuyDate stays as stored text beside the converted BuyDate.
            temp.ChattelsBuyDate = iDataReader["ChattelsBuyDate"].ToString();
            temp.BuyPrice = decimal.Parse(iDataReader["BuyPrice"].ToString());
            temp.FixDemolYear = iDataReader["FixDemolYear"].ToString();
            temp.FixDemolPrice = decimal.Parse(iDataReader["FixDemolPrice"].ToString());
            temp.MaxPrice = decimal.Parse(iDataReader["MaxPrice"].ToString());
            temp.Bime = byte.Parse(iDataReader["Bime"].ToString());
            temp.Description = iDataReader["Description"].ToString();
            temp.GCreatTypeID = new Guid(iDataReader["GCreatTypeID"].ToString());
            temp.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            temp.KalaName = iDataReader["KalaName"].ToString();
            temp.TransferableCode = byte.Parse(iDataReader["TransferableCode"].ToString());
            temp.TransferableName = iDataReader["TransferableName"].ToString();
            temp.GarantyDate = iDataReader["GarantyDate"].ToString();
            temp.BarCode = iDataReader["BarCode"].ToString();
            temp.GDivisionID = new Guid(iDataReader["GDivisionID"].ToString());
            temp.PayPrice = decimal.Parse(iDataReader["PayPrice"].ToString());
            temp.GcbID = new Guid(iDataReader["GcbID"].ToString());
            temp.ChattelsNo = iDataReader["ChattelsNo"].ToString();

            return temp;
        }

        /// <summary>
        /// Produces the next ChattelsNo as a six-digit, zero-padded string, one above the largest
        /// number currently stored.
        /// </summary>
        public static string SelectNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // ChattelsNo is cast to BIGINT so "10" sorts above "9". Every stored ChattelsNo must
            // convert, or the server raises a conversion error. ISNULL makes an empty table yield
            // 0 + 1.
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(ChattelsNo AS BIGINT)), 0) + 1 FROM ChattelsInfo";
            string tmp;
            try
            {
                // Example: a highest number of 41 gives "42", padded to "000042", and an empty
                // table gives "000001". PadLeft never truncates, so a seventh digit is kept, as in
                // "1000000".
                tmp = cmd.ExecuteScalar().ToString().PadLeft(6, '0');
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return tmp;
        }

        /// <summary>
        /// Sets the status and also moves the chattel to another cost center and branch in a single
        /// UPDATE. The Guids are written as given, so a default Guid is stored as that value, not
        /// as NULL.
        /// </summary>
        public static void ChangeStatusCode(Guid GChattelsID, int AssetsStatusCode, Guid GCbId, Guid GBranchId,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"UPDATE ChattelsInfo SET 
    AssetsStatusCode = @AssetsStatusCode,
    GCbId = @GCbId,
    GBranchId = @GBranchId
WHERE GChattelsID = @GChattelsID";
            cmd.Parameters.AddWithValue("@AssetsStatusCode", AssetsStatusCode);
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);
            cmd.Parameters.AddWithValue("@GCbId", GCbId);
            cmd.Parameters.AddWithValue("@GBranchId", GBranchId);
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
        /// Changes only the status code, leaving cost center and branch as they are. No row
        /// matches, and nothing changes, for an unknown key.
        /// </summary>
        public static void ChangeStatusCode(Guid GChattelsID, int AssetsStatusCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "UPDATE ChattelsInfo SET AssetsStatusCode = @AssetsStatusCode WHERE GChattelsID = @GChattelsID";
            cmd.Parameters.AddWithValue("@AssetsStatusCode", AssetsStatusCode);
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
        /// برگرداندن مجدد ارزش دارایی
        /// </summary>
        public static void ReturnPriceToBase(Guid GChattelsID, decimal BuyPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Writes only BuyPrice. PayPrice and the depreciation figures are left as they were,
            // so callers that need them in step must update them separately.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "UPDATE ChattelsInfo SET BuyPrice=@BuyPrice WHERE GChattelsID=@GChattelsID";
            cmd.Parameters.AddWithValue("@BuyPrice", BuyPrice);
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
        /// Replaces the plaque number of one chattel without touching any other column.
        /// </summary>
        public static void UpdatePlak(Guid GChattelsID, string PlaqueNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "UPDATE ChattelsInfo SET PlaqueNo=@PlaqueNo WHERE GChattelsID=@GChattelsID";
            cmd.Parameters.AddWithValue("@PlaqueNo", PlaqueNo);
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
        /// Builds the history used for depreciation of one asset. The first part is the asset's own
        /// row, with its Shamsi buy date (ChattelsBuyDate, text like the facts' FactDate) as
        /// FactDate and SellPrice 0. It is followed by one row per fact from View_ChattelsFact.
        /// Both halves must keep the same column order and count for the UNION ALL to line up.
        /// </summary>
        public static DataSet SelectAllForCalcDemol(Guid GChattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @" SELECT GChattelsID, ChattelsName, DemolTypeCode, 
                                    DemolTypeYear, ChattelsBuyDate as FactDate, 
                                    BuyPrice, FixDemolYear, FixDemolPrice, PayPrice, AssetsStatusCode, 
                                    ChattelsSaleDate, GcbID as GcbID, 0 as SellPrice
                                From ChattelsInfo
                                Where GChattelsID = @GChattelsID
                               Union All
                               Select GChattelsID, ChattelsName, DemolTypeCode, 
                                    DemolTypeYear, FactDate as FactDate, 
                                    BuyPrice, FixDemolYear, FixDemolPrice, PayPrice, AssetsStatusCode, 
                                    ChattelsSaleDate, GCostCenterID as GcbID, SellPrice
                                From View_ChattelsFact 
                                Where GChattelsID = @GChattelsID ";
            // The single parameter is used by both halves of the UNION ALL, so both the asset row
            // and its facts are restricted to the same chattel. The query has no ORDER BY, so a
            // caller that needs the rows in FactDate order must sort them itself.
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);
            DataSet retVal;
            try
            {
                // The rows are returned as a DataSet from ExecuteDataset instead of being mapped
                // to models, keeping the aliased FactDate, GcbID and SellPrice columns available
                // by name.
                retVal = DorsanexConnectionManager.ExecuteDataset(cmd);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return retVal;
        }

        /// <summary>
        /// Lists chattels whose status is below 2 and ordered by BarCode, optionally for one cost
        /// center. A status argument of 3 acts as "any of 0 and 1". 0 or 1 selects that status
        /// alone. Any other value, such as 2, returns nothing, because "AssetsStatusCode &lt; 2"
        /// already excludes it.
        /// </summary>
        public static List<ChattelsInfoModel> SelectAllByAssetsStatusCode(Guid GCBID, byte AssetsStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"SELECT * FROM dbo.View_ChattelsInfo AS CI
WHERE CI.AssetsStatusCode < 2 AND 
    (CI.AssetsStatusCode = @AssetsStatusCode OR @AssetsStatusCode = 3) AND 
    (CI.GcbID = @GCBID OR @GCBID IS NULL)
ORDER BY CI.BarCode";
            // AssetsStatusCode is always sent, since the value 3, not NULL, is what switches its
            // filter off. The cost center uses NULL for the same purpose.
            cmd.Parameters.AddWithValue("@AssetsStatusCode", AssetsStatusCode);
            if (GCBID == default(Guid))
                cmd.Parameters.AddWithValue("@GCBID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCBID", GCBID);
            List<ChattelsInfoModel> lst = new List<ChattelsInfoModel>();
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                    lst.Add(ConvertDataRowToObject(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return lst;
        }
        /// <summary>
        /// Cost-center variant with no status argument: it returns every status except 2. Rows
        /// whose status is NULL are also left out, because "NULL &lt;&gt; 2" is not true in SQL.
        /// </summary>
        public static List<ChattelsInfoModel> SelectAllByAssetsStatusCode(Guid GCBID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"SELECT * FROM dbo.View_ChattelsInfo AS CI
WHERE (CI.AssetsStatusCode <> 2 ) AND 
    (CI.GcbID = @GCBID OR @GCBID IS NULL)
ORDER BY CI.BarCode";
            if (GCBID == default(Guid))
                cmd.Parameters.AddWithValue("@GCBID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCBID", GCBID);
            List<ChattelsInfoModel> lst = new List<ChattelsInfoModel>();
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                    lst.Add(ConvertDataRowToObject(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return lst;
        }

        /// <summary>
        /// Reads View_CenterProjects into CenterProjectModel objects. Kind, GID and GSubDetailID
        /// are parsed without NULL checks, so every row must carry them.
        /// </summary>
        public static List<CenterProjectModel> SelectAllCenterProject(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "SELECT * FROM View_CenterProjects";
            List<CenterProjectModel> lst;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                lst = new List<CenterProjectModel>();
                while (dr.Read())
                {
                    CenterProjectModel tmp = new CenterProjectModel();
                    tmp.Kind = int.Parse(dr["Kind"].ToString());
                    tmp.GID = new Guid(dr["GID"].ToString());
                    tmp.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                    tmp.SubDetailCode = dr["SubDetailCode"].ToString();
                    tmp.SubDetailName = dr["SubDetailName"].ToString();
                    lst.Add(tmp);
                }
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return lst;
        }

        /// <summary>
        /// Lists the chattels that still have value left to depreciate before a given year and
        /// month. The result is mapped with the full model converter and sorted by BarCode.
        /// </summary>
        public static List<ChattelsInfoModel> SelectAllForCalcDemol(int FinancialYear, int MonthCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The first statement totals DemolPrice per chattel over all depreciation runs
            // strictly before @YearMonth into #Tmp. The second keeps chattels whose PayPrice minus
            // that total is above 1 and whose status is neither 3 nor 4. The LEFT JOIN and ISNULL
            // treat a chattel with no earlier runs as having 0 depreciation.
            cmd.CommandText = @"SELECT SUM(ADL.DemolPrice) AS EstehlakPrice, ADL.GChattelsID
INTO #Tmp
FROM  dbo.AssetsDemolition AS AD INNER JOIN dbo.AssetsDemolitionDetail AS ADL ON AD.GDemolitionID = ADL.GDemolitionID
WHERE  CAST(AD.DemolYear AS int) * 100 + CAST(AD.DemolMonth AS int) < @YearMonth
GROUP BY ADL.GChattelsID

SELECT * FROM dbo.View_ChattelsInfo AS CI LEFT OUTER JOIN
    #Tmp ON CI.GChattelsID = #Tmp.GChattelsID 
WHERE CI.PayPrice - ISNULL(EstehlakPrice, 0) > 1 AND CI.AssetsStatusCode <> 3 AND CI.AssetsStatusCode <> 4
ORDER BY CI.BarCode";
            // Year and month are folded into one sortable number, for example 1402 and 5 give
            // 140205. The filter then takes every run up to month 140204. MonthCode must stay
            // below 100 for the numbers to keep year order.
            cmd.Parameters.AddWithValue("@YearMonth", FinancialYear * 100 + MonthCode);
            List<ChattelsInfoModel> lst;
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                lst = new List<ChattelsInfoModel>();
                while (dr.Read())
                    lst.Add(ConvertDataRowToObject(dr));
                dr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return lst;
        }
        /// <summary>
        /// Runs the same procedure as SelectAll but returns the raw DataSet, keeping every column
        /// the procedure yields instead of the model's subset.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_ChattelsInfoSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            DataSet retVal;
            try
            {
                retVal = DorsanexConnectionManager.ExecuteDataset(cmd);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return retVal;
        }

        /// <summary>
        /// Returns a model holding only PlaqueNo and ChattelsNo of the row with the largest numeric
        /// ChattelsNo. Every other field is left at its default.
        /// </summary>
        public static ChattelsInfoModel SelectLast(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 [PlaqueNo], [ChattelsNo] FROM [ChattelsInfo] ORDER BY CAST([ChattelsNo] AS bigint) DESC";
            // Both fields start as "0". That is the result when the table is empty, and also when
            // the query throws, because the catch below discards the exception.
            ChattelsInfoModel r = new ChattelsInfoModel();
            r.PlaqueNo = "0";
            r.ChattelsNo = "0";
            try
            {
                IDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    r.PlaqueNo = dr["PlaqueNo"].ToString();
                    r.ChattelsNo = dr["ChattelsNo"].ToString();
                }
                dr.Close();
            }
            catch { }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return r;
        }

        /// <summary>
        /// Deletes every chattel linked to the given receipt. ISNULL substitutes the literal GUID
        /// for a missing link, so passing that same GUID value also removes rows whose link is
        /// NULL.
        /// </summary>
        public static void DeleteByGReceiptAssetsID(Guid GReceiptAssetsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM [ChattelsInfo] WHERE ISNULL(GReceiptAssetsID, '00000000-0000-0000-0000-000000000000') = @GReceiptAssetsID";
            cmd.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);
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
        /// Overwrites the stored PayPrice of one chattel with the given figure; no other column
        /// changes.
        /// </summary>
        public static void UpdatePayPrice(Guid GChattelsID, decimal PayPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE ChattelsInfo SET PayPrice = @PayPrice WHERE GChattelsID = @GChattelsID";
            cmd.Parameters.AddWithValue("@GChattelsID", GChattelsID);
            cmd.Parameters.AddWithValue("@PayPrice", PayPrice);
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
        /// Reverses a write-off for all chattels listed under the given record in
        /// AssetsEsghatDetail. It resets their status to 0 and recomputes PayPrice from the stored
        /// prices.
        /// </summary>
        public static void ReturnFromEsghat(Guid GAssetsEsghatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // PayPrice is rebuilt as BuyPrice minus FixDemolPrice, for example 1000 - 100 = 900.
            // If either column is NULL the result is NULL. Every listed chattel is updated in one
            // statement.
            cmd.CommandText = @"UPDATE ChattelsInfo SET PayPrice = BuyPrice - FixDemolPrice, AssetsStatusCode = 0
FROM ChattelsInfo 
WHERE GChattelsID IN (SELECT GChattelsID FROM AssetsEsghatDetail WHERE GAssetsEsghatID = @GAssetsEsghatID)";
            cmd.Parameters.AddWithValue("@GAssetsEsghatID", GAssetsEsghatID);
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
