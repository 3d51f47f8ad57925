/*
 * Reads and writes receipt-asset item rows in SQL Server, mostly through stored procedures and,
 * for printing, through inline SQL. Every public method builds its command with
 * DorsanexConnectionManager.ConfigureCommand from the caller's optional connection, transaction
 * and database name. It then runs the command and, in a finally, passes the command's connection
 * and the same transaction to CloseConnection. SelectByGReceiptAssetsID and SelectAll map each row
 * with ConvertDataRowToObject, so their procedures must return every column it reads. Insert
 * returns the new item's Guid, SelectByGKalaIDTop returns a raw scalar, and SelectForPrint returns
 * a DataSet whose columns depend on whether prices are requested.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;


namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// All members are static and the class holds no fields, so calls share nothing except the
    /// connection and transaction the caller passes in.
    /// </summary>
    public sealed class ReceiptAssetsItemDAL
    {

        #region " Private Function ... "

        /// <summary>
        /// ConvertDataRowToObject
        /// تبدیل داده به شئ
        /// </summary>
        private static ReceiptAssetsItemModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Builds one model from the reader's current row, so the caller must already have
            // advanced the reader with Read. Each column is read by name, so a result set that
            // lacks any column named below makes the indexer throw, and the whole list being built
            // is lost.
            ReceiptAssetsItemModel oReceiptAssetsItem = new ReceiptAssetsItemModel();

            // Nullable columns are checked against DBNull first and left at the model's default
            // when NULL. Values are turned into text with ToString and parsed back, so new Guid
            // needs a value in Guid format.
            if (iDataReader["GReceiptAssetsItemID"] != DBNull.Value)
                oReceiptAssetsItem.GReceiptAssetsItemID = new Guid(iDataReader["GReceiptAssetsItemID"].ToString());
            if (iDataReader["GReceiptAssetsID"] != DBNull.Value)
                oReceiptAssetsItem.GReceiptAssetsID = new Guid(iDataReader["GReceiptAssetsID"].ToString());
            if (iDataReader["GInvId"] != DBNull.Value)
                oReceiptAssetsItem.GInvId = new Guid(iDataReader["GInvId"].ToString());
            // String columns are not checked: a NULL comes through DBNull's ToString as an empty
            // string, never as null.
            oReceiptAssetsItem.InvCode = iDataReader["InvCode"].ToString();
            oReceiptAssetsItem.InvName = iDataReader["InvName"].ToString();
            if (iDataReader["GKalaID"] != DBNull.Value)
                oReceiptAssetsItem.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            oReceiptAssetsItem.KalaName = iDataReader["KalaName"].ToString();
            if (iDataReader["GAttachFileId"] != DBNull.Value)
                oReceiptAssetsItem.GAttachFileId = new Guid(iDataReader["GAttachFileId"].ToString());
            oReceiptAssetsItem.KalaName = iDataReader["KalaName"].ToString();
            oReceiptAssetsItem.KalaNo = iDataReader["KalaNo"].ToString();
            oReceiptAssetsItem.Vahed1 = iDataReader["Vahed1"].ToString();
            // byte.Parse throws OverflowException for a stored value above 255 or below 0, which
            // ends the whole read.
            if (iDataReader["QualityCode"] != DBNull.Value)
                oReceiptAssetsItem.QualityCode = byte.Parse(iDataReader["QualityCode"].ToString());
            // Decimal columns go through ToString and decimal.Parse, and both use the current
            // culture, so the decimal separator that is written is the one that is parsed back.
            if (iDataReader["Quantityv1"] != DBNull.Value)
                oReceiptAssetsItem.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value)
                oReceiptAssetsItem.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["VATOption"] != DBNull.Value)
                oReceiptAssetsItem.VATOption = int.Parse(iDataReader["VATOption"].ToString());
            if (iDataReader["RowCostPercent"] != DBNull.Value)
                oReceiptAssetsItem.RowCostPercent = decimal.Parse(iDataReader["RowCostPercent"].ToString());
            if (iDataReader["RowCostPrice"] != DBNull.Value)
                oReceiptAssetsItem.RowCostPrice = decimal.Parse(iDataReader["RowCostPrice"].ToString());
            if (iDataReader["CurrencyPrice"] != DBNull.Value)
                oReceiptAssetsItem.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["OtherCost"] != DBNull.Value)
                oReceiptAssetsItem.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());
            oReceiptAssetsItem.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            oReceiptAssetsItem.SefareshNo = iDataReader["SefareshNo"].ToString();
            oReceiptAssetsItem.Descript = iDataReader["Descript"].ToString();
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                oReceiptAssetsItem.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                oReceiptAssetsItem.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            oReceiptAssetsItem.SecUnitName = iDataReader["SecUnitName"].ToString();
            if (iDataReader["VATPrice"] != DBNull.Value)
                oReceiptAssetsItem.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());
            if (iDataReader["DiscountPercent"] != DBNull.Value)
                oReceiptAssetsItem.DiscountPercent = decimal.Parse(iDataReader["DiscountPercent"].ToString());
            if (iDataReader["DiscountPrice"] != DBNull.Value)
                oReceiptAssetsItem.DiscountPrice = decimal.Parse(iDataReader["DiscountPrice"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value)
                oReceiptAssetsItem.GAccID = new Guid(iDataReader["GAccID"].ToString());
            oReceiptAssetsItem.AccCode = iDataReader["AccCode"].ToString();
            oReceiptAssetsItem.AccName = iDataReader["AccName"].ToString();
            if (iDataReader["GBranchID"] != DBNull.Value)
                oReceiptAssetsItem.GBranchID = new Guid(iDataReader["GBranchID"].ToString());
            oReceiptAssetsItem.BranchCode = iDataReader["BranchCode"].ToString();
            oReceiptAssetsItem.BranchName = iDataReader["BranchName"].ToString();
            if (iDataReader["GChattelsKindID"] != DBNull.Value)
                oReceiptAssetsItem.GChattelsKindID = new Guid(iDataReader["GChattelsKindID"].ToString());
            oReceiptAssetsItem.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            if (iDataReader["GDivisionID"] != DBNull.Value)
                oReceiptAssetsItem.GDivisionID = new Guid(iDataReader["GDivisionID"].ToString());
            // The property and column names differ here: DivisionName is filled from
            // AssetsDivisionName, so the select procedures must return the column under that
            // alias.
            oReceiptAssetsItem.DivisionName = iDataReader["AssetsDivisionName"].ToString();
            if (iDataReader["DemolTypeCode"] != DBNull.Value)
                oReceiptAssetsItem.DemolTypeCode = byte.Parse(iDataReader["DemolTypeCode"].ToString());            
            oReceiptAssetsItem.DemolTypeName = iDataReader["DemolTypeName"].ToString();
            // Like QualityCode, this column is parsed as a byte, so any value over 255 throws.
            if (iDataReader["DemolTypeYear"] != DBNull.Value)
                oReceiptAssetsItem.DemolTypeYear = byte.Parse(iDataReader["DemolTypeYear"].ToString());
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                oReceiptAssetsItem.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                oReceiptAssetsItem.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                oReceiptAssetsItem.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());

            // bool.Parse accepts the True/False text that a bit column gives through ToString; a
            // column that returns 0 or 1 as a number would throw FormatException here.
            if (iDataReader["IsAward"] != DBNull.Value)
                oReceiptAssetsItem.IsAward = bool.Parse(iDataReader["IsAward"].ToString());
            if (iDataReader["GFOPayKalaID"] != DBNull.Value)
                oReceiptAssetsItem.GFOPayKalaID = new Guid(iDataReader["GFOPayKalaID"].ToString());
            if (iDataReader["GFOPayMahmolehID"] != DBNull.Value)
                oReceiptAssetsItem.GFOPayMahmolehID = new Guid(iDataReader["GFOPayMahmolehID"].ToString());
            if (iDataReader["GKalaOrderID"] != DBNull.Value)
                oReceiptAssetsItem.GKalaOrderID = new Guid(iDataReader["GKalaOrderID"].ToString());
            if (iDataReader["GMuPayKalaID"] != DBNull.Value)
                oReceiptAssetsItem.GMuPayKalaID = new Guid(iDataReader["GMuPayKalaID"].ToString());
            if (iDataReader["GMuPayMahmooleID"] != DBNull.Value)
                oReceiptAssetsItem.GMuPayMahmooleID = new Guid(iDataReader["GMuPayMahmooleID"].ToString());
            if (iDataReader["GMuOrderID"] != DBNull.Value)
                oReceiptAssetsItem.GMuOrderID = new Guid(iDataReader["GMuOrderID"].ToString());
 
            return oReceiptAssetsItem;
        }

        #endregion

        #region " Public Function ... "

        /// <summary>
        /// Insert
        /// درج
        /// </summary>
        public static Guid Insert(
            ReceiptAssetsItemModel ReceiptAssetsItem, 
            SqlConnection sqlcon = null,
            System.Data.SqlClient.SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // No GReceiptAssetsItemID parameter is sent; the new key comes back from the procedure
            // as the scalar read below.
            System.Data.SqlClient.SqlCommand myCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName); myCommand.CommandText = "usp_ReceiptAssetsItemInsert";
            myCommand.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers each SQL type from the .NET value. Guid.Empty and zero values
            // are sent as real values, not as NULL, unlike SelectByGKalaIDTop, which swaps an
            // empty Guid for DBNull.
            myCommand.Parameters.AddWithValue("@GReceiptAssetsID", ReceiptAssetsItem.GReceiptAssetsID);
            myCommand.Parameters.AddWithValue("@GInvId", ReceiptAssetsItem.GInvId);
            myCommand.Parameters.AddWithValue("@GKalaID", ReceiptAssetsItem.GKalaID);
            // Of the text fields the mapper reads, only KalaName, RadyabiNo, SefareshNo and
            // Descript are sent. Codes and names such as InvCode, AccName, BranchName or
            // DivisionName are not parameters, so setting them on the model has no effect on the
            // insert.
            myCommand.Parameters.AddWithValue("@KalaName", ReceiptAssetsItem.KalaName);
            myCommand.Parameters.AddWithValue("@GAttachFileId", ReceiptAssetsItem.GAttachFileId);
            myCommand.Parameters.AddWithValue("@QualityCode", ReceiptAssetsItem.QualityCode);
            myCommand.Parameters.AddWithValue("@Quantityv1", ReceiptAssetsItem.Quantityv1);
            myCommand.Parameters.AddWithValue("@UnitPrice", ReceiptAssetsItem.UnitPrice);
            myCommand.Parameters.AddWithValue("@VATOption", ReceiptAssetsItem.VATOption);
            myCommand.Parameters.AddWithValue("@RowCostPrice", ReceiptAssetsItem.RowCostPrice);
            myCommand.Parameters.AddWithValue("@RowCostPercent", ReceiptAssetsItem.RowCostPercent);
            myCommand.Parameters.AddWithValue("@OtherCost", ReceiptAssetsItem.OtherCost);
            myCommand.Parameters.AddWithValue("@RadyabiNo", ReceiptAssetsItem.RadyabiNo);
            myCommand.Parameters.AddWithValue("@SefareshNo", ReceiptAssetsItem.SefareshNo);
            // GCompanyID is sent but is never read back by ConvertDataRowToObject, so items loaded
            // by the select methods keep its default value.
            myCommand.Parameters.AddWithValue("@GCompanyID", ReceiptAssetsItem.GCompanyID);
            myCommand.Parameters.AddWithValue("@GkalaSecUnitID", ReceiptAssetsItem.GKalaSecUnitID);
            myCommand.Parameters.AddWithValue("@SecUnitQuantity", ReceiptAssetsItem.SecUnitQuantity);
            myCommand.Parameters.AddWithValue("@CurrencyPrice", ReceiptAssetsItem.CurrencyPrice);
            myCommand.Parameters.AddWithValue("@VATPrice", ReceiptAssetsItem.VATPrice);
            myCommand.Parameters.AddWithValue("@Descript", ReceiptAssetsItem.Descript);
            myCommand.Parameters.AddWithValue("@DiscountPercent", ReceiptAssetsItem.DiscountPercent);
            myCommand.Parameters.AddWithValue("@DiscountPrice", ReceiptAssetsItem.DiscountPrice);
            myCommand.Parameters.AddWithValue("@GAccID", ReceiptAssetsItem.GAccID);
            myCommand.Parameters.AddWithValue("@GSubDetailID", ReceiptAssetsItem.GSubDetailID);
            myCommand.Parameters.AddWithValue("@GSubDetailID5", ReceiptAssetsItem.GSubDetailID5);
            myCommand.Parameters.AddWithValue("@GSubDetailID6", ReceiptAssetsItem.GSubDetailID6);
            myCommand.Parameters.AddWithValue("@GFOPayKalaID", ReceiptAssetsItem.GFOPayKalaID);
            myCommand.Parameters.AddWithValue("@GFOPayMahmolehID", ReceiptAssetsItem.GFOPayMahmolehID);
            myCommand.Parameters.AddWithValue("@GKalaOrderID", ReceiptAssetsItem.GKalaOrderID);
            myCommand.Parameters.AddWithValue("@GMuPayKalaID", ReceiptAssetsItem.GMuPayKalaID);
            myCommand.Parameters.AddWithValue("@GMuPayMahmooleID", ReceiptAssetsItem.GMuPayMahmooleID);
            myCommand.Parameters.AddWithValue("@GMuOrderID", ReceiptAssetsItem.GMuOrderID);
            myCommand.Parameters.AddWithValue("@IsAward", ReceiptAssetsItem.IsAward);
            myCommand.Parameters.AddWithValue("@GChattelsKindID", ReceiptAssetsItem.GChattelsKindID);
            myCommand.Parameters.AddWithValue("@GBranchID", ReceiptAssetsItem.GBranchID);
            myCommand.Parameters.AddWithValue("@DemolTypeCode", ReceiptAssetsItem.DemolTypeCode);
            myCommand.Parameters.AddWithValue("@DemolTypeYear", ReceiptAssetsItem.DemolTypeYear);
            myCommand.Parameters.AddWithValue("@GDivisionID", ReceiptAssetsItem.GDivisionID);

            // The procedure must return the new item's key as its first column; a NULL or non-Guid
            // result makes new Guid throw a FormatException, and the finally still closes the
            // connection on that path.
            Guid GReceiptAssetsItemID;
            try
            {
                // ExecuteScalar takes the first column of the first row, and any further rows or
                // columns the procedure returns are ignored. Convert.ToString turns that value
                // into text before new Guid parses it.
                GReceiptAssetsItemID = new Guid(Convert.ToString(myCommand.ExecuteScalar()));
            }
            finally
            {
                // Runs whether or not the insert succeeded. sqlTran is passed along so
                // CloseConnection gets the same transaction the command was configured with.
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
            }

            return GReceiptAssetsItemID;
        }

        /// <summary>
        /// SelectByGReceiptAssetsID
        /// </summary>
        public static List<ReceiptAssetsItemModel> SelectByGReceiptAssetsID(
            Guid gReceiptAssetsID, 
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Loads every item of one receipt through the mapper, so this procedure's result must
            // carry all the columns ConvertDataRowToObject reads.
            System.Data.SqlClient.SqlCommand myCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName); myCommand.CommandText = "usp_ReceiptAssetsItemSelectByGReceiptAssetsID";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@GReceiptAssetsID", gReceiptAssetsID);

            // The reader must be closed before CloseConnection; an exception while mapping rows
            // skips the reader's Close, but the finally still runs CloseConnection.
            List<ReceiptAssetsItemModel> ReceiptAssetsItemList;
            try
            {
                IDataReader dataReader = myCommand.ExecuteReader();
                // The list is created only after ExecuteReader succeeds; a receipt with no items
                // yields an empty list, not null.
                ReceiptAssetsItemList = new List<ReceiptAssetsItemModel>();
                while (dataReader.Read())
                {
                    // Rows are added in the order the procedure returns them, and this method adds
                    // no sorting of its own.
                    ReceiptAssetsItemList.Add(ConvertDataRowToObject(dataReader));
                }
                dataReader.Close();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
            }

            return ReceiptAssetsItemList;
        }

        /// <summary>
        /// Returns the first column of the first row of usp_ReceiptAssetsItemSelectByGKalaIDTop
        /// without a type. The result is null when the procedure returns no rows and DBNull.Value
        /// when that cell is NULL; otherwise it is the database value. Callers must check for both
        /// null and DBNull.Value before casting.
        /// </summary>
        public static object SelectByGKalaIDTop(
            Guid gKalaID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand myCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            myCommand.CommandText = "usp_ReceiptAssetsItemSelectByGKalaIDTop";
            myCommand.CommandType = CommandType.StoredProcedure;

            // An all-zero Guid is sent as SQL NULL rather than as a key: for example, a call with
            // new Guid() or Guid.Empty reaches the procedure with @GKalaID = NULL, while any other
            // Guid is sent unchanged.
            if (gKalaID == new Guid())
                myCommand.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@GKalaID", gKalaID);


            object Result;
            try
            {
                Result = myCommand.ExecuteScalar();
            }
            finally
            {
                // Closes through the connection manager even when ExecuteScalar throws, so a
                // failed lookup does not leave the connection open.
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
            }

            return Result;
        }

        /// <summary>
        /// Uses the same read-and-map loop as SelectByGReceiptAssetsID but with no filter, so every
        /// row the procedure returns is loaded into memory at once. An exception while mapping any
        /// row discards the partial list.
        /// </summary>
        public static List<ReceiptAssetsItemModel> SelectAll(
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand myCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName); myCommand.CommandText = "usp_ReceiptAssetsItemSelectAll";
            myCommand.CommandType = CommandType.StoredProcedure;
 
            List<ReceiptAssetsItemModel> ReceiptAssetsItemList;
            try
            {
                // The reader is opened without CommandBehavior.CloseConnection, so closing it does
                // not close the connection; that is left to CloseConnection in the finally.
                IDataReader dataReader = myCommand.ExecuteReader();
                ReceiptAssetsItemList = new List<ReceiptAssetsItemModel>();
                while (dataReader.Read())
                {
                    ReceiptAssetsItemList.Add(ConvertDataRowToObject(dataReader));
                }
                dataReader.Close();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
            }

            return ReceiptAssetsItemList;
        }

        /// <summary>
        /// Runs the delete procedure for one receipt's Guid and discards the affected-row count, so
        /// deleting a receipt that has no items returns exactly like a delete that removed rows.
        /// </summary>
        public static void DeleteByGReceiptAssetsID(
            Guid gReceiptAssetsID, 
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand myCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            myCommand.CommandText = "usp_ReceiptAssetsItemDeleteByGReceiptAssetsID";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@GReceiptAssetsID", gReceiptAssetsID);
            try
            {
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
            }
        }
        
        /// <summary>
        /// Builds a DataSet for printing one receipt's items from inline SQL instead of a
        /// procedure. IsPrice chooses between a query without prices and one that adds price,
        /// discount, cost, VAT, account and sub-detail columns.
        /// </summary>
        public static DataSet SelectForPrint(
            Guid GReceiptAssetsID, 
            bool IsPrice, 
            SqlConnection sqlcon = null,
            System.Data.SqlClient.SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // In the priced query, the goods amount is UnitPrice * Quantityv1 and the discounted
            // amount subtracts DiscountPrice. The row total then adds OtherCost, RowCostPrice and
            // VATPrice: for example, 1000 * 3 = 3000, minus 200 = 2800, plus 50 + 30 + 100 = 2980.
            // A NULL in any of these operands makes that computed column NULL. A VATOption of 2
            // selects the first label, and any other value, NULL included, selects the second.
            string cmdStr = "";

            // Without prices, the warehouse table is joined with INNER JOIN, so an item whose
            // GInvId matches no warehouse row is left out. The priced query uses LEFT OUTER JOIN
            // and keeps such an item with empty warehouse columns. Both queries end with ORDER BY
            // ReceiptAssetsItemID.
            if (!IsPrice)
                cmdStr = "SELECT  Rsi.ReceiptAssetsItemID, Rsi.Quantityv1 AS مقدار, Rsi.RadyabiNo AS ردیابی, Rsi.SefareshNo AS سفارش, Rsi.GReceiptAssetsItemID, Rsi.GReceiptAssetsID, \r\n    Kala.GroupName AS [گروه کالا], Rsi.IsAward AS جایزه, Kala.KalaNo AS [کد کالا], Kala.KalaName AS [نام کالا], Kala.vahed1 AS واحد, \r\n    Kala.KalaDesc AS [شرح کالا], Kala.KalaDesc2 AS [شرح کالا 2], Kala.KalaDesc3 AS [شرح کالا 3], Kala.KalaDesc4 AS [شرح کالا 4], Kala.barCode AS بارکد, \r\n    Kala.code1 AS [کد کلاس], Kala.name1 AS [عنوان کلاس], Kala.code2 AS [کد سرگروه], Kala.name2 AS [عنوان سرگروه], Kala.code3 AS [کد گروه], \r\n\tKala.name3 AS [عنوان گروه], Kala.code4 AS [کد زیرگروه], Kala.name4 AS [عنوان زیرگروه], Rsi.SecUnitQuantity AS مقدار2, Su.SecUnitName AS [واحد 2], \r\n    Rsi.Descript AS شرح, Kala.SerialForce AS [سریال اجباری], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], \r\n    TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], \r\n    TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], \r\n    TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], \r\n    TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], Iv.InvCode AS [کد انبار], Iv.InvName AS [نام انبار]\r\nFROM  dbo.ReceiptAssetsItem AS Rsi INNER JOIN\r\n    dbo.tblInv AS Iv ON Rsi.GInvId = Iv.GInvID LEFT OUTER JOIN\r\n    dbo.TakmilDetail AS TD ON Rsi.GReceiptAssetsItemID = TD.GOperID LEFT OUTER JOIN\r\n    dbo.tblSecondaryUnits AS Su ON Rsi.GKalaSecUnitID = Su.GSecUnitID LEFT OUTER JOIN\r\n    dbo.View_KalaServiceWithGroup AS Kala ON Rsi.GKalaID = Kala.GKalaID\r\nWHERE Rsi.GReceiptAssetsID = @GReceiptAssetsID\r\nORDER BY Rsi.ReceiptAssetsItemID";
            else
                cmdStr = "SELECT reci.ReceiptAssetsItemID, Inv.InvCode AS [کد انبار], Inv.InvName AS [نام انبار], Kala.KalaNo AS [کد کالا], Kala.KalaName AS [نام کالا], \r\n\tKala.vahed1 AS واحد, reci.UnitPrice AS فـــی, reci.Quantityv1 AS مقدار, reci.UnitPrice * reci.Quantityv1 AS [مبلغ کالا], CurrencyPrice AS [مبلغ ارز],\r\n\treci.DiscountPercent AS [درصد کسور], reci.DiscountPrice AS [مبلغ کسور], reci.UnitPrice * reci.Quantityv1 - reci.DiscountPrice AS [مبلغ کالا پس از کسر تخفیف], \r\n\treci.OtherCost AS اضافات, reci.RowCostPercent AS [درصد اضافات کالا], reci.RowCostPrice AS [مبلغ اضافات کالا], \r\n\tCASE reci.VATOption WHEN 2 THEN N'دارد' ELSE N'ندارد' END AS [ارزش افزوده], reci.VATPrice AS [مبلغ VAT], \r\n\treci.UnitPrice * reci.Quantityv1 - reci.DiscountPrice + reci.OtherCost + reci.RowCostPrice + reci.VATPrice AS [مبلغ کل کالا],\r\n\treci.RadyabiNo AS ردیابی, reci.SefareshNo AS سفارش, reci.GReceiptAssetsItemID, reci.GReceiptAssetsID, Kala.GroupName AS [گروه کالا], reci.IsAward AS جایزه, \r\n    Kala.KalaDesc AS [شرح کالا], Kala.KalaDesc2 AS [شرح کالا 2], Kala.KalaDesc3 AS [شرح کالا 3], Kala.KalaDesc4 AS [شرح کالا 4], \r\n\tKala.barCode AS بارکد, Kala.code1 AS [کد کلاس], Kala.name1 AS [عنوان کلاس], Kala.code2 AS [کد سرگروه], Kala.name2 AS [عنوان سرگروه], \r\n    Kala.code3 AS [کد گروه], Kala.name3 AS [عنوان گروه], Kala.code4 AS [کد زیرگروه], Kala.name4 AS [عنوان زیرگروه], reci.SecUnitQuantity AS مقدار2, \r\n    Secu.SecUnitName AS [واحد 2], reci.Descript AS شرح, dbo.tblCoding.AccCode AS [کد حساب], dbo.tblCoding.AccName AS [عنوان حساب], \r\n\tSDtl4.SubDetailCode AS [کد تفصیل], SDtl4.SubDetailName AS [عنوان تفصیل], SDtl5.SubDetailCode AS [کد سطح 5], SDtl5.SubDetailName AS [عنوان سطح 5], \r\n    Kala.SerialForce AS [سریال اجباری], SDtl6.SubDetailCode AS [کد سطح 6], SDtl6.SubDetailName AS [عنوان سطح 6], TD.C0001 AS [تکمیلی 1], \r\n    TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], \r\n    TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], \r\n    TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], \r\n    TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], \r\n    TD.C0026 AS [تکمیلی 26]\r\nFROM  dbo.ReceiptAssetsItem AS reci LEFT OUTER JOIN\r\n    dbo.tblInv AS Inv ON reci.GInvId = Inv.GInvID LEFT OUTER JOIN\r\n    dbo.TakmilDetail AS TD ON reci.GReceiptAssetsItemID = TD.GOperID LEFT OUTER JOIN\r\n    dbo.tblSubDetailGroup AS SDtl6 ON reci.GSubDetailID6 = SDtl6.GSubDetailID LEFT OUTER JOIN\r\n    dbo.tblSubDetailGroup AS SDtl5 ON reci.GSubDetailID5 = SDtl5.GSubDetailID LEFT OUTER JOIN\r\n    dbo.tblSubDetailGroup AS SDtl4 ON reci.GSubDetailID = SDtl4.GSubDetailID LEFT OUTER JOIN\r\n    dbo.tblCoding ON reci.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN\r\n    dbo.tblSecondaryUnits AS Secu ON reci.GKalaSecUnitID = Secu.GSecUnitID LEFT OUTER JOIN\r\n    dbo.View_KalaServiceWithGroup AS Kala ON reci.GKalaID = Kala.GKalaID\r\nWHERE  reci.GReceiptAssetsID = @GReceiptAssetsID\r\nORDER BY reci.ReceiptAssetsItemID";

            // cmdStr is plain SQL text with the single parameter @GReceiptAssetsID bound below.
            // Its column aliases become the DataSet's column names, so any caller that reads
            // columns by name depends on those aliases staying unchanged.
            System.Data.SqlClient.SqlCommand myCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName); myCommand.CommandText = cmdStr;
            myCommand.Parameters.AddWithValue("@GReceiptAssetsID", GReceiptAssetsID);

            DataSet ResultDataset;
            try
            {
                // ExecuteDataset fills the DataSet from the command, and the finally closes the
                // connection whether or not that succeeds.
                ResultDataset = DorsanexConnectionManager.ExecuteDataset(myCommand);
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
            }

            return ResultDataset;
        }
        #endregion
    }
}
