/*
 * Reads and writes the other-cost rows linked to an asset receipt in SQL Server. Insert and delete
 * call stored procedures, while the reads use inline SQL that left-joins each row to its account
 * coding, three sub-detail group levels, cost-stock type and, in one query, currency. Every public
 * method builds its command through ConfigureCommand from an optional connection, transaction and
 * database name, runs it, and then passes the command's connection and the same transaction to
 * CloseConnection in a finally block. One read maps rows to models through ConvertDataRowToObject.
 * The Excel and print reads return DataSets whose columns carry localized aliases for display.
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
    /// Only static members and a private constructor, so the class is never instantiated and
    /// carries no state between calls.
    /// </summary>
    public sealed class OtherCostAssetsDAL
    {
        private OtherCostAssetsDAL()
        { }

        #region CRUD
        /// <summary>
        /// Returns the GUID that the insert procedure yields as its scalar result. Id and GId are
        /// not sent, so the caller learns the new key only from this return value.
        /// </summary>
        public static Guid Insert(OtherCostAssetsModel OtherCostAssets, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Parameters are matched to the procedure by name, so each AddWithValue name below
            // must match a parameter declared by usp_OtherCostAssetsInsert.
            cmd.CommandText = "usp_OtherCostAssetsInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Description", OtherCostAssets.Description);
            cmd.Parameters.AddWithValue("@Price", OtherCostAssets.Price);
            cmd.Parameters.AddWithValue("@GRecieptAssetsId", OtherCostAssets.GRecieptAssetsId);
            cmd.Parameters.AddWithValue("@GCompanyID", OtherCostAssets.GCompanyID);
            cmd.Parameters.AddWithValue("@GMoinId", OtherCostAssets.GMoinId);
            cmd.Parameters.AddWithValue("@GTafzilId", OtherCostAssets.GTafzilId);
            cmd.Parameters.AddWithValue("@GTafzil5Id", OtherCostAssets.GTafzil5Id);
            cmd.Parameters.AddWithValue("@GTafzil6Id", OtherCostAssets.GTafzil6Id);
            cmd.Parameters.AddWithValue("@GOtherCostStockTypeID", OtherCostAssets.GOtherCostStockTypeID);
            cmd.Parameters.AddWithValue("@PardakhtTypeCode", OtherCostAssets.PardakhtTypeCode);
            cmd.Parameters.AddWithValue("@GCurrencyTypeID", OtherCostAssets.GCurrencyTypeID);
            cmd.Parameters.AddWithValue("@CurrencyPrice", OtherCostAssets.CurrencyPrice);
            cmd.Parameters.AddWithValue("@CurrencyRate", OtherCostAssets.CurrencyRate);
            // The scalar result is converted through a string, so the procedure must return a
            // value that parses as a GUID; a null or empty result throws here and the connection
            // is still closed.
            Guid OtherCostAssetsID;
            try
            {
                OtherCostAssetsID = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return OtherCostAssetsID;
        }

        /// <summary>
        /// Removes every other-cost row of one receipt in a single call. The affected-row count is
        /// discarded, so a receipt with no rows is not treated as an error.
        /// </summary>
        public static void DeleteByGRecieptAssetsId(Guid gRecieptAssetsId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string CommandText = "usp_OtherCostAssetsDeleteByGRecieptAssetsId";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = CommandText;
            cmd.CommandType = CommandType.StoredProcedure; 
            cmd.Parameters.AddWithValue("@GRecieptAssetsId", gRecieptAssetsId);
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
        /// Rows are filtered by receipt id alone. Because every join is a LEFT OUTER JOIN, a row
        /// whose account, sub-detail, cost type or currency has no match is still returned, with
        /// nulls in the looked-up columns.
        /// </summary>
        public static List<OtherCostAssetsModel> SelectByGRecieptAssetsId_OtherCostTypeCode(Guid gRecieptAssetsId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The aliases MoinCode, TafzilCode, Tafzil5Code, Tafzil6Code and TafzilName are the
            // names ConvertDataRowToObject reads. Renaming an alias here makes the reader throw on
            // the missing column.
            string CommandText = @"SELECT OCST.Id, OCST.GId, OCST.GRecieptAssetsId, OCST.GMoinId, OCST.GTafzilId, OCST.GTafzil5Id, OCST.GTafzil6Id, OCST.Description, OCST.Price, 
	dbo.tblCoding.AccCode AS MoinCode,  dbo.tblCoding.AccName, OCST.GOtherCostStockTypeID, OCST.PardakhtTypeCode, OCSTT.OtherCostStockTypeCode, 
	OCSTT.OtherCostStockTypeName, OCST.GCurrencyTypeID, OCST.CurrencyPrice, OCST.CurrencyRate, CT.CurrencyTypeName, CT.CurrencyTypeEName, 
	SDG.SubDetailCode AS TafzilCode, SDG.SubDetailName AS TafzilName, OCST.GCompanyID, SDG5.SubDetailCode AS Tafzil5Code, SDG5.SubDetailName AS Tafzil5Name, 
    SDG6.SubDetailCode AS Tafzil6Code, SDG6.SubDetailName AS Tafzil6Name
FROM  dbo.OtherCostAssets AS OCST LEFT OUTER JOIN
    dbo.CurrencyType AS CT ON OCST.GCurrencyTypeID = CT.GCurrencyTypeID LEFT OUTER JOIN
    dbo.OtherCostStockType AS OCSTT ON OCST.GOtherCostStockTypeID = OCSTT.GOtherCostStockTypeID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG6 ON OCST.GTafzil6Id = SDG6.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG5 ON OCST.GTafzil5Id = SDG5.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding ON OCST.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SDG ON OCST.GTafzilId = SDG.GSubDetailID
WHERE  OCST.GRecieptAssetsId = @GRecieptAssetsId";
            // No CommandType is set, so the command runs as plain text, unlike the
            // stored-procedure calls above.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CommandText;
            cmd.Parameters.AddWithValue("@GRecieptAssetsId", gRecieptAssetsId);
            // The reader is read to the end before the connection is closed; an exception while
            // mapping leaves the reader open, but the connection is still closed.
            List<OtherCostAssetsModel> OtherCostAssetsModelCollection;
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                OtherCostAssetsModelCollection = new List<OtherCostAssetsModel>();
                while (iDataReader.Read())
                    OtherCostAssetsModelCollection.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return OtherCostAssetsModelCollection;
        }

        public static DataSet SelectByGRecieptAssetsIdForExcel(string GRecieptAssetsIds, byte OtherCostTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // A null id list is treated as empty, and empty pieces such as a trailing comma are
            // dropped. No ids give "IN (NULL)", which matches no rows.
            string[] idValues = (GRecieptAssetsIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> idParameterNames = new List<string>();
            List<string> idParameterValues = new List<string>();
            for (int i = 0; i < idValues.Length; i++)
            {
                // Trims spaces, strips single quotes, then trims again, so quoted lists such as
                // "'x', 'y'" give bare values. A piece like "''" becomes empty and is skipped on
                // the next line.
                string idValue = idValues[i].Trim().Trim('\'').Trim();
                if (idValue.Length == 0) continue;
                // The suffix is the count of ids accepted so far, not the loop index, so parameter
                // names stay consecutive when pieces are skipped.
                idParameterNames.Add("@GRecieptAssetsId" + idParameterNames.Count);
                idParameterValues.Add(idValue);
            }

            // This query uses an INNER JOIN to tblReceiptAssets to get the receipt number, so an
            // other-cost row without a matching receipt is left out here, although the other reads
            // would return it.
            string CommandText = @"SELECT  dbo.OtherCostAssets.GRECIEPTAssetsID, dbo.tblReceiptAssets.ReceiptAssetsNo AS [شماره رسید], dbo.OtherCostAssets.GMOINID, 
        dbo.tblCoding.AccCode AS [کد معین], dbo.tblCoding.AccName AS [نام حساب], dbo.OtherCostAssets.GTAFZILID, tblSubDetailGroup_2.SubDetailCode AS [کد تفصیل], 
        tblSubDetailGroup_2.SubDetailName AS [عنوان تفصیل], dbo.OtherCostAssets.GTAFZIL5ID, dbo.tblSubDetailGroup.SubDetailCode AS [کد سطح 5], 
        dbo.OtherCostAssets.GTAFZIL6ID, tblSubDetailGroup_1.SubDetailCode AS [کد سطح 6], dbo.OtherCostAssets.Description AS شرح, dbo.OtherCostAssets.Price AS مبلغ, 
        dbo.OtherCostAssets.PardakhtTypeCode AS [کد نوع پرداخت], dbo.OtherCostStockType.OtherCostStockTypeCode AS [کد نوع هزینه], dbo.OtherCostStockType.OtherCostStockTypeName AS [عنوان نوع هزینه]
FROM  dbo.OtherCostAssets INNER JOIN
        dbo.tblReceiptAssets ON dbo.OtherCostAssets.GRecieptAssetsId = dbo.tblReceiptAssets.GReceiptAssetsID LEFT OUTER JOIN
        dbo.OtherCostStockType ON dbo.OtherCostAssets.GOtherCostStockTypeID = dbo.OtherCostStockType.GOtherCostStockTypeID LEFT OUTER JOIN
        dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON dbo.OtherCostAssets.GTafzil6Id = tblSubDetailGroup_1.GSubDetailID LEFT OUTER JOIN
        dbo.tblSubDetailGroup ON dbo.OtherCostAssets.GTafzil5Id = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
        dbo.tblCoding ON dbo.OtherCostAssets.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN
        dbo.tblSubDetailGroup AS tblSubDetailGroup_2 ON dbo.OtherCostAssets.GTafzilId = tblSubDetailGroup_2.GSubDetailID
WHERE (dbo.OtherCostAssets.GRecieptAssetsId IN (" + (idParameterNames.Count > 0 ? string.Join(", ", idParameterNames) : "NULL") + ")) AND (dbo.OtherCostAssets.OtherCostTypeCode = @OtherCostTypeCode)";
           
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CommandText;
            for (int i = 0; i < idParameterNames.Count; i++)
                cmd.Parameters.AddWithValue(idParameterNames[i], idParameterValues[i]);
            // This second filter limits the export to one cost type code, in addition to the
            // receipt list.
            cmd.Parameters.AddWithValue("@OtherCostTypeCode", OtherCostTypeCode);
            DataSet dataSet1;
            try
            {
                dataSet1 = DorsanexConnectionManager.ExecuteDataset(cmd);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return dataSet1;
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Maps the current reader row onto a new model. Id, GRecieptAssetsId and Price are parsed
        /// with no DBNull check, so a null in any of them throws a FormatException. Columns that
        /// can be null are checked first and otherwise keep the model's defaults. Text columns use
        /// ToString, which turns a database null into an empty string.
        /// </summary>
        private static OtherCostAssetsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            OtherCostAssetsModel obj = new OtherCostAssetsModel();
            obj.Id = long.Parse(iDataReader["Id"].ToString());
            if (iDataReader["GId"] != DBNull.Value) obj.GId = new Guid(iDataReader["GId"].ToString());
            obj.GRecieptAssetsId = new Guid(iDataReader["GRecieptAssetsId"].ToString());
            if (iDataReader["GMoinId"] != DBNull.Value) obj.GMoinId = new Guid(iDataReader["GMoinId"].ToString());
            if (iDataReader["GTafzilId"] != DBNull.Value) obj.GTafzilId = new Guid(iDataReader["GTafzilId"].ToString());
            if (iDataReader["GTafzil5Id"] != DBNull.Value) obj.GTafzil5Id = new Guid(iDataReader["GTafzil5Id"].ToString());
            if (iDataReader["GTafzil6Id"] != DBNull.Value) obj.GTafzil6Id = new Guid(iDataReader["GTafzil6Id"].ToString());
            obj.Description = iDataReader["Description"].ToString();
            // The value goes through ToString and decimal.Parse, both under the current culture,
            // so it reads back to the same number.
            obj.Price = decimal.Parse(iDataReader["Price"].ToString());

            obj.MoinCode = iDataReader["MoinCode"].ToString();
            obj.MoinName = iDataReader["AccName"].ToString();
            obj.TafzilCode = iDataReader["TafzilCode"].ToString();
            obj.Tafzil5Code = iDataReader["Tafzil5Code"].ToString();
            obj.Tafzil6Code = iDataReader["Tafzil6Code"].ToString();
            obj.TafzilName = iDataReader["TafzilName"].ToString();
            if (iDataReader["GOtherCostStockTypeID"] != DBNull.Value) obj.GOtherCostStockTypeID = new Guid(iDataReader["GOtherCostStockTypeID"].ToString());
            if (iDataReader["PardakhtTypeCode"] != DBNull.Value) obj.PardakhtTypeCode = byte.Parse(iDataReader["PardakhtTypeCode"].ToString());
            if (iDataReader["GCurrencyTypeID"] != DBNull.Value) obj.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            obj.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            if (iDataReader["CurrencyPrice"] != DBNull.Value) obj.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["CurrencyRate"] != DBNull.Value) obj.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
            obj.OtherCostStockTypeName = iDataReader["OtherCostStockTypeName"].ToString();
            return obj;
        }

        #endregion

        #region Reports
        /// <summary>
        /// Returns the other-cost rows of one receipt for printing, with display-ready column
        /// aliases. Every join is a LEFT OUTER JOIN and there is no cost-type filter, so all rows
        /// of the receipt appear.
        /// </summary>
        public static DataSet SelectForPrint(Guid GReceiptAssetsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string CommandText = @"SELECT dbo.OtherCostAssets.Id, dbo.OtherCostAssets.GId, dbo.OtherCostAssets.GRecieptAssetsId, dbo.OtherCostAssets.Description AS شرح, dbo.OtherCostAssets.Price AS مبلغ, 
    dbo.tblCoding.AccCode AS [کد حساب], tblSubDetailGroup_2.SubDetailCode AS [کد تفصیل], tblSubDetailGroup_2.SubDetailName AS [نام تفصیل], 
    dbo.tblSubDetailGroup.SubDetailCode AS [سطح 5], tblSubDetailGroup_1.SubDetailCode AS [سطح 6], dbo.tblCoding.AccName AS [عنوان حساب], 
    dbo.OtherCostStockType.OtherCostStockTypeName AS [نوع هزینه]
FROM  dbo.OtherCostAssets LEFT OUTER JOIN
    dbo.OtherCostStockType ON dbo.OtherCostAssets.GOtherCostStockTypeID = dbo.OtherCostStockType.GOtherCostStockTypeID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON dbo.OtherCostAssets.GTafzil6Id = tblSubDetailGroup_1.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup ON dbo.OtherCostAssets.GTafzil5Id = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding ON dbo.OtherCostAssets.GMoinId = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_2 ON dbo.OtherCostAssets.GTafzilId = tblSubDetailGroup_2.GSubDetailID
WHERE dbo.OtherCostAssets.GRecieptAssetsId = @GRecieptAssetsId";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CommandText;
            // The parameter name must match @GRecieptAssetsId in the query text, including its
            // spelling, even though the method argument is spelled differently.
            cmd.Parameters.AddWithValue("@GRecieptAssetsId", GReceiptAssetsID);

            DataSet dataSet1;
            try
            {
                dataSet1 = DorsanexConnectionManager.ExecuteDataset(cmd);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return dataSet1;
        }

        #endregion
    }
}
