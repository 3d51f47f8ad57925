/*
 * Reads and writes change-pay records, each tied to a chattel by Guid, through stored procedures.
 * Every public method builds a command with DorsanexConnectionManager.ConfigureCommand from the
 * optional connection and transaction, and runs it. It then passes the command's connection and
 * the transaction to CloseConnection in a finally block, so the release also happens when the
 * database call throws. Select and SelectAll share ConvertDataRowToObject to turn reader rows into
 * ChangePayModel objects. Insert returns the new record's Guid, which is the key the Select,
 * Update and Delete calls take.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class ChangePayDAL
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated; all of its members are
        /// static.
        /// </summary>
        private ChangePayDAL()
        { }
        /// <summary>
        /// converting datareader row to changePay object
        /// </summary>
        private static ChangePayModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChangePayModel changePay = new ChangePayModel();


            // ChangePayID and GChangePayID are parsed without a DBNull check, so they must hold
            // values. The optional Guid, code and price columns below are parsed only when present
            // and otherwise keep the model's defaults.
            changePay.ChangePayID = int.Parse(iDataReader["ChangePayID"].ToString());
            changePay.GChangePayID = new Guid(iDataReader["GChangePayID"].ToString());
            changePay.ChangePayName = iDataReader["ChangePayName"].ToString();
            if (iDataReader["GChattelsID"] != DBNull.Value)
                changePay.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            if (iDataReader["ChangePayTypeCode"] != DBNull.Value)
                changePay.ChangePayTypeCode = byte.Parse(iDataReader["ChangePayTypeCode"].ToString());
            changePay.ChangePayDate = iDataReader["ChangePayDate"].ToString();
            if (iDataReader["ChangePayPrice"] != DBNull.Value)
                changePay.ChangePayPrice = decimal.Parse(iDataReader["ChangePayPrice"].ToString());
            changePay.FixDemolYear = iDataReader["FixDemolYear"].ToString();
            if (iDataReader["FixDemolPrice"] != DBNull.Value)
                changePay.FixDemolPrice = decimal.Parse(iDataReader["FixDemolPrice"].ToString());
            changePay.OkNo = iDataReader["OkNo"].ToString();
            changePay.OkDate = iDataReader["OkDate"].ToString();
            if (iDataReader["GOkPers"] != DBNull.Value)
                changePay.GOkPers = new Guid(iDataReader["GOkPers"].ToString());
            // The approver's name is read from a column called PersonName, so the selecting
            // procedures must return it under that name.
            changePay.OkPersName = iDataReader["PersonName"].ToString();
            changePay.Description = iDataReader["Description"].ToString();

            return changePay;
        }
        /// <summary>
        /// Passes every field except the key to usp_ChangePayInsert, which must produce the new
        /// GChangePayID as its scalar result.
        /// </summary>
        public static Guid Insert(string changePayName, Guid GchattelsID, byte changePayTypeCode, string changePayDate, decimal changePayPrice,
            string fixDemolYear, decimal fixDemolPrice, string okNo, string okDate, Guid GOkPers, string Description, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ChangePayName", changePayName);
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            cmd.Parameters.AddWithValue("@ChangePayTypeCode", changePayTypeCode);
            cmd.Parameters.AddWithValue("@ChangePayDate", changePayDate);
            cmd.Parameters.AddWithValue("@ChangePayPrice", changePayPrice);
            cmd.Parameters.AddWithValue("@FixDemolYear", fixDemolYear);
            cmd.Parameters.AddWithValue("@FixDemolPrice", fixDemolPrice);
            cmd.Parameters.AddWithValue("@OkNo", okNo);
            cmd.Parameters.AddWithValue("@OkDate", okDate);
            cmd.Parameters.AddWithValue("@GOkPers", GOkPers);
            cmd.Parameters.AddWithValue("@Description", Description);

            // The insert procedure must return the new Guid. A missing result makes the call fail,
            // and the connection is still released on that path.
            Guid GchangePayID;
            try
            {
                GchangePayID = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return GchangePayID;
        }
        /// <summary>
        /// Returns null when no row matches the Guid; only the first row is mapped.
        /// </summary>
        public static ChangePayModel Select(Guid GchangePayID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            ChangePayModel changePay = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePaySelect";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GChangePayID", GchangePayID);

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                if (iDataReader.Read())
                    changePay = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return changePay;
        }
        /// <summary>
        /// Filters by a chattels-info Guid and returns an empty list, not null, when nothing
        /// matches.
        /// </summary>
        public static List<ChangePayModel> SelectAll(Guid GchattelsInfoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePaySelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<ChangePayModel> changePays = new List<ChangePayModel>();

            cmd.Parameters.AddWithValue("@GChattelsInfoID", GchattelsInfoID);

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                    changePays.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return changePays;
        }
        /// <summary>
        /// Replaces every field of the record with the given values. The affected-row count is
        /// discarded, so an unknown GchangePayID goes unreported.
        /// </summary>
        public static void Update(Guid GchangePayID, string changePayName, Guid GchattelsID, byte changePayTypeCode, string changePayDate, decimal changePayPrice,
            string fixDemolYear, decimal fixDemolPrice, string okNo, string okDate, Guid GOkPers, string Description, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GChangePayID", GchangePayID);
            cmd.Parameters.AddWithValue("@ChangePayName", changePayName);
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            cmd.Parameters.AddWithValue("@ChangePayTypeCode", changePayTypeCode);
            cmd.Parameters.AddWithValue("@ChangePayDate", changePayDate);
            cmd.Parameters.AddWithValue("@ChangePayPrice", changePayPrice);
            cmd.Parameters.AddWithValue("@FixDemolYear", fixDemolYear);
            cmd.Parameters.AddWithValue("@FixDemolPrice", fixDemolPrice);
            cmd.Parameters.AddWithValue("@OkNo", okNo);
            cmd.Parameters.AddWithValue("@OkDate", okDate);
            cmd.Parameters.AddWithValue("@GOkPers", GOkPers);
            cmd.Parameters.AddWithValue("@Description", Description);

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
        /// Deletes one record by its Guid, with the same connection release in finally as the other
        /// methods.
        /// </summary>
        public static void Delete(Guid GchangePayID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangePayDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GChangePayID", GchangePayID);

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
