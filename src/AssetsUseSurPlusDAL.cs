/*
 * Reads and writes rows of the AssetsUseSurPlus header table. Inserts, updates and deletes go
 * through stored procedures, while single and full reads query View_AssetsUseSurPlus and map each
 * row with ConvertDataRowToObject. SelectNewCode proposes the next six-digit AssetsUseSurPlusNo,
 * which a caller can set on the model before calling Insert. Every public method takes an optional
 * connection and transaction and hands them to DorsanexConnectionManager.ConfigureCommand to get
 * its command. Each then calls CloseConnection with the command's connection and the same
 * transaction in a finally block, so that call runs whether the database work succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DORSANEX;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// All members are static and the class has no fields, so each call works only through the
    /// connection and transaction it is given.
    /// </summary>
    public sealed class AssetsUseSurPlusDAL
    {
        /// <summary>
        /// Maps the reader's current row to a new model. Integer and Guid columns are parsed only
        /// when they are not DBNull, so the model keeps its defaults for null keys. Text columns
        /// are copied with ToString, which yields an empty string for DBNull. Every named column
        /// must be present in the result set, or the indexer throws.
        /// </summary>
        private static AssetsUseSurPlusModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsUseSurPlusModel retVal = new AssetsUseSurPlusModel();

            if (iDataReader["AssetsUseSurPlusID"] != DBNull.Value)
                retVal.AssetsUseSurPlusID = int.Parse(iDataReader["AssetsUseSurPlusID"].ToString());
            if (iDataReader["GAssetsUseSurPlusID"] != DBNull.Value)
                retVal.GAssetsUseSurPlusID = Guid.Parse(iDataReader["GAssetsUseSurPlusID"].ToString());
            retVal.AssetsUseSurPlusNo = iDataReader["AssetsUseSurPlusNo"].ToString();
            retVal.AssetsUseSurPlusLetterNo = iDataReader["AssetsUseSurPlusLetterNo"].ToString();
            // The dates come from the view's ShDateRegister and ShDateLetter columns as text, not
            // from columns named like the model properties.
            retVal.DateRegister = iDataReader["ShDateRegister"].ToString();
            retVal.DateLetter = iDataReader["ShDateLetter"].ToString();
            if (iDataReader["GcbID"] != DBNull.Value)
                retVal.GcbID = Guid.Parse(iDataReader["GcbID"].ToString());
            retVal.cbName = iDataReader["cbName"].ToString();
            if (iDataReader["GBranchId"] != DBNull.Value)
                retVal.GBranchId = Guid.Parse(iDataReader["GBranchId"].ToString());
            retVal.BranchCode = iDataReader["BranchCode"].ToString();
            retVal.BranchName = iDataReader["BranchName"].ToString();
            if (iDataReader["GSubDetailId"] != DBNull.Value)
                retVal.GSubDetailId = Guid.Parse(iDataReader["GSubDetailId"].ToString());
            retVal.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            retVal.SubDetailName = iDataReader["SubDetailName"].ToString();
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                retVal.GSubDetailID5 = Guid.Parse(iDataReader["GSubDetailID5"].ToString());
            retVal.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            retVal.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                retVal.GSubDetailID6 = Guid.Parse(iDataReader["GSubDetailID6"].ToString());
            retVal.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            retVal.SubDetailName6 = iDataReader["SubDetailName6"].ToString();

            return retVal;
        }
        /// <summary>
        /// Returns the highest existing AssetsUseSurPlusNo plus one, padded with zeros to six
        /// characters. The numbers are compared as integers rather than as text, so "10" ranks
        /// above "000009". For example, a largest number of 41 gives 42 and then "000042". An empty
        /// table makes ISNULL supply 0, giving "000001". A result longer than six digits is
        /// returned without padding.
        /// </summary>
        public static string SelectNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "SELECT ISNULL(MAX(CAST(AssetsUseSurPlusNo AS int)), 0) + 1 FROM AssetsUseSurPlus";
            string iCode;
            try
            {
                iCode = cmd.ExecuteScalar().ToString().PadLeft(6, '0');
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return iCode;
        }
        /// <summary>
        /// Creates a header row through usp_AssetsUseSurPlusInsert and returns the Guid that the
        /// procedure gives back as its first result value. Neither id property of the model is
        /// sent, so the new key comes from the procedure. If the procedure returns no value,
        /// ExecuteScalar yields null and the ToString call throws.
        /// </summary>
        public static Guid Insert(AssetsUseSurPlusModel AssetsUseSurPlus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "usp_AssetsUseSurPlusInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@AssetsUseSurPlusLetterNo", AssetsUseSurPlus.AssetsUseSurPlusLetterNo);
            cmd.Parameters.AddWithValue("@AssetsUseSurPlusNo", AssetsUseSurPlus.AssetsUseSurPlusNo);
            cmd.Parameters.AddWithValue("@DateRegister", AssetsUseSurPlus.DateRegister);
            cmd.Parameters.AddWithValue("@DateLetter", AssetsUseSurPlus.DateLetter);
            cmd.Parameters.AddWithValue("@GBranchId", AssetsUseSurPlus.GBranchId);
            cmd.Parameters.AddWithValue("@GSubDetailId", AssetsUseSurPlus.GSubDetailId);
            cmd.Parameters.AddWithValue("@GcbID", AssetsUseSurPlus.GcbID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", AssetsUseSurPlus.GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", AssetsUseSurPlus.GSubDetailID6);

            Guid retVal;
            try
            {
                retVal = Guid.Parse(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return retVal;
        }
        /// <summary>
        /// Returns the header with the given Guid from View_AssetsUseSurPlus, or null when no row
        /// matches. Only the first row read is mapped.
        /// </summary>
        public static AssetsUseSurPlusModel Select(Guid GAssetsUseSurPlusID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "SELECT * FROM View_AssetsUseSurPlus WHERE GAssetsUseSurPlusID = @GAssetsUseSurPlusID";
            cmd.Parameters.AddWithValue("@GAssetsUseSurPlusID", GAssetsUseSurPlusID);

            AssetsUseSurPlusModel retVal;
            try
            {
                IDataReader reader = cmd.ExecuteReader();
                // Preset to null so that an empty result leaves null as the return value.
                retVal = null;

                if (reader.Read())
                    retVal = ConvertDataRowToObject(reader);
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return retVal;
        }
        /// <summary>
        /// Returns every row of View_AssetsUseSurPlus, mapped in reader order. An empty view gives
        /// an empty list, not null.
        /// </summary>
        public static List<AssetsUseSurPlusModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "SELECT * FROM View_AssetsUseSurPlus";

            List<AssetsUseSurPlusModel> retVal;
            try
            {
                IDataReader reader = cmd.ExecuteReader();
                retVal = new List<AssetsUseSurPlusModel>();

                while (reader.Read())
                    retVal.Add(ConvertDataRowToObject(reader));
                reader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return retVal;
        }
        /// <summary>
        /// Sends every editable field to usp_AssetsUseSurPlusUpdate, together with
        /// GAssetsUseSurPlusID, which picks the row to change. The method returns nothing and does
        /// not check the affected row count, so a key that matches no row goes unreported here.
        /// </summary>
        public static void Update(AssetsUseSurPlusModel AssetsUseSurPlus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "usp_AssetsUseSurPlusUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@AssetsUseSurPlusLetterNo", AssetsUseSurPlus.AssetsUseSurPlusLetterNo);
            cmd.Parameters.AddWithValue("@GAssetsUseSurPlusID", AssetsUseSurPlus.GAssetsUseSurPlusID);
            cmd.Parameters.AddWithValue("@AssetsUseSurPlusNo", AssetsUseSurPlus.AssetsUseSurPlusNo);
            cmd.Parameters.AddWithValue("@DateRegister", AssetsUseSurPlus.DateRegister);
            cmd.Parameters.AddWithValue("@DateLetter", AssetsUseSurPlus.DateLetter);
            cmd.Parameters.AddWithValue("@GBranchId", AssetsUseSurPlus.GBranchId);
            cmd.Parameters.AddWithValue("@GSubDetailId", AssetsUseSurPlus.GSubDetailId);
            cmd.Parameters.AddWithValue("@GcbID", AssetsUseSurPlus.GcbID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", AssetsUseSurPlus.GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", AssetsUseSurPlus.GSubDetailID6);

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
        /// Removes the header with the given Guid through usp_AssetsUseSurPlusDelete. Lines that
        /// carry this Guid are removed separately by
        /// AssetsUseSurPlusDetailDAL.DeleteByAssetsUseSurPlusID.
        /// </summary>
        public static void Delete(Guid GAssetsUseSurPlusID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            cmd.CommandText = "usp_AssetsUseSurPlusDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GAssetsUseSurPlusID", GAssetsUseSurPlusID);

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
