/*
 * Stores and reads surplus-asset records through the usp_AssetsSurPlus* stored procedures, and
 * ConvertDataRowToObject maps each row to an AssetsSurPlusModel. Each public method gets a command
 * from DorsanexConnectionManager for the optional connection and transaction, then runs one
 * procedure inside try. In finally it passes the connection and transaction to CloseConnection.
 * Reads give one model, null or a possibly empty list. Writes report nothing back except the Guid
 * that Insert takes from the procedure's first result column.
 */
using System;
using System.Collections.Generic;
using DORSANEX.AssetsModel;
using System.Data;
using System.Data.SqlClient;

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsSurPlusDAL
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated; every member is static.
        /// </summary>
        private AssetsSurPlusDAL()
        {
        }

        /// <summary>
        /// The ID, number, dates and GcbID columns are parsed from text, so a NULL in the ID, date
        /// or GcbID columns throws FormatException. When GstID is NULL, the branch below sets GstID
        /// to Guid.Empty and stName to an empty string without reading the stName column. So stName
        /// is taken from the row only when a GstID is present.
        /// </summary>
        private static DORSANEX.AssetsModel.AssetsSurPlusModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DORSANEX.AssetsModel.AssetsSurPlusModel model = new DORSANEX.AssetsModel.AssetsSurPlusModel();
            model.AssetsSurPlusID = int.Parse(iDataReader["AssetsSurPlusID"].ToString());
            model.GAssetsSurPlusID = new Guid(iDataReader["GAssetsSurPlusID"].ToString());
            model.AssetsSurPlusNo = iDataReader["AssetsSurPlusNo"].ToString();
            model.AssetsSurPlusLetterNo = iDataReader["AssetsSurPlusLetterNo"].ToString();
            model.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());
            model.DateLetter = DateTime.Parse(iDataReader["DateLetter"].ToString());
            model.GcbID = new Guid(iDataReader["GcbID"].ToString());
            if (iDataReader["GstID"].ToString() == string.Empty)
            {
                model.GstID = Guid.Empty;
                model.stName = "";
            }
            else
            {
                model.GstID = new Guid(iDataReader["GstID"].ToString());
                model.stName = iDataReader["stName"].ToString();
            }
            
            // cbName is read in both branches, with no NULL check beyond ToString.
            model.cbName = iDataReader["cbName"].ToString();

            return model;
        }

        /// <summary>
        /// Returns the new record's Guid from the first column of the first row the procedure
        /// returns. If no row comes back, ExecuteScalar gives null and ToString throws, and the
        /// finally block still runs.
        /// </summary>
        public static Guid Insert(string assetsSurPlusNo, string assetsSurPlusLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID, Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSurPlusInsert";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@AssetsSurPlusNo", assetsSurPlusNo);
            sqlComm.Parameters.AddWithValue("@AssetsSurPlusLetterNo", assetsSurPlusLetterNo);
            sqlComm.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlComm.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlComm.Parameters.AddWithValue("@GcbID", GcbID);
            sqlComm.Parameters.AddWithValue("@GstID", GstID);

            Guid Gid;
            try
            {
                Gid = new Guid(sqlComm.ExecuteScalar().ToString());
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return Gid;
        }

        /// <summary>
        /// Returns null when the procedure yields no row; otherwise only the first row is mapped.
        /// </summary>
        public static AssetsSurPlusModel Select(Guid GassetsSurPlusID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            AssetsSurPlusModel model = null;
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSurPlusSelect";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSurPlusID", GassetsSurPlusID);

            try
            {
                using (IDataReader iDataReader = sqlComm.ExecuteReader())
                {
                    if (iDataReader.Read())
                    {
                        model = ConvertDataRowToObject(iDataReader);
                    }
                }
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// Sends no parameters and maps every returned row. No rows gives an empty list.
        /// </summary>
        public static List<AssetsSurPlusModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSurPlusSelectAll";
            sqlComm.CommandType = CommandType.StoredProcedure;
            List<AssetsSurPlusModel> results = new List<AssetsSurPlusModel>();

            try
            {
                using (IDataReader iDataReader = sqlComm.ExecuteReader())
                {
                    while (iDataReader.Read())
                    {
                        results.Add(ConvertDataRowToObject(iDataReader));
                    }
                }
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return results;
        }

        /// <summary>
        /// Overwrites all fields of the record, GstID included. The affected-row count is ignored,
        /// so an unknown ID passes without error.
        /// </summary>
        public static void Update(Guid GassetsSurPlusID, string assetsSurPlusNo, string assetsSurPlusLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID,Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSurPlusUpdate";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSurPlusID", GassetsSurPlusID);
            sqlComm.Parameters.AddWithValue("@AssetsSurPlusNo", assetsSurPlusNo);
            sqlComm.Parameters.AddWithValue("@AssetsSurPlusLetterNo", assetsSurPlusLetterNo);
            sqlComm.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlComm.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlComm.Parameters.AddWithValue("@GcbID", GcbID);
            sqlComm.Parameters.AddWithValue("@GstID", GstID);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Removes the record with the given Guid; an unknown ID also passes silently.
        /// </summary>
        public static void Delete(Guid GassetsSurPlusID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlComm.CommandText = "usp_AssetsSurPlusDelete";
            sqlComm.CommandType = CommandType.StoredProcedure;

            sqlComm.Parameters.AddWithValue("@GAssetsSurPlusID", GassetsSurPlusID);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }

    }
}
