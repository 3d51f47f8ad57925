/*
 * Manages revaluation detail rows through one stored procedure per method; each row links a header
 * by GAssetsRevaluationID to a chattel by GChattelsID and carries a buy price. There are two
 * mappers. ConvertDataRowToObjectNew also reads BuyPriceBase and is used only by
 * SelectAllByAssetsRevaluationID, while Select and SelectAll use ConvertDataRowToObject and never
 * set BuyPriceBase. Each method gets its command from DorsanexConnectionManager.ConfigureCommand
 * with the optional connection and transaction, and calls CloseConnection in finally.
 * DeleteByAssetsRevaluationID removes all details of one header in a single call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsRevaluationDetailDAL
    {
        private AssetsRevaluationDetailDAL()
        {
        }

        /// <summary>
        /// Maps the keys, the price and the display columns ChattelsKindName, ChattelsName,
        /// ChattelsNo, KalaName and PlaqueNo, so all of them must be in every result set this
        /// mapper reads.
        /// </summary>
        private static AssetsRevaluationDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsRevaluationDetailModel assetsRevaluationDetailModel = new AssetsRevaluationDetailModel();

            // The integer ID is parsed from text. DBNull gives empty text, on which int.Parse
            // throws FormatException.
            assetsRevaluationDetailModel.AssetsRevaluationDetailID = int.Parse(iDataReader["AssetsRevaluationDetailID"].ToString());
            assetsRevaluationDetailModel.GAssetsRevaluationDetailID = new Guid(iDataReader["GAssetsRevaluationDetailID"].ToString());
            assetsRevaluationDetailModel.GAssetsRevaluationID = new Guid(iDataReader["GAssetsRevaluationID"].ToString());
            assetsRevaluationDetailModel.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            // Decimal.Parse reads text that ToString wrote under the same current culture, so the
            // decimal separator matches. A NULL price gives empty text and throws FormatException.
            assetsRevaluationDetailModel.BuyPrice = Decimal.Parse(iDataReader["BuyPrice"].ToString());
            assetsRevaluationDetailModel.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            assetsRevaluationDetailModel.ChattelsName = iDataReader["ChattelsName"].ToString();
            assetsRevaluationDetailModel.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            assetsRevaluationDetailModel.KalaName = iDataReader["KalaName"].ToString();
            assetsRevaluationDetailModel.PlaqueNo = iDataReader["PlaqueNo"].ToString();

            return assetsRevaluationDetailModel;
        }
        /// <summary>
        /// Does the same mapping plus BuyPriceBase, so it needs a result set with that extra
        /// column. A NULL BuyPriceBase throws FormatException.
        /// </summary>
        private static AssetsRevaluationDetailModel ConvertDataRowToObjectNew(IDataReader iDataReader)
        {
            AssetsRevaluationDetailModel assetsRevaluationDetailModel = new AssetsRevaluationDetailModel();

            assetsRevaluationDetailModel.AssetsRevaluationDetailID = int.Parse(iDataReader["AssetsRevaluationDetailID"].ToString());
            assetsRevaluationDetailModel.GAssetsRevaluationDetailID = new Guid(iDataReader["GAssetsRevaluationDetailID"].ToString());
            assetsRevaluationDetailModel.GAssetsRevaluationID = new Guid(iDataReader["GAssetsRevaluationID"].ToString());
            assetsRevaluationDetailModel.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            assetsRevaluationDetailModel.BuyPrice = Decimal.Parse(iDataReader["BuyPrice"].ToString());
            assetsRevaluationDetailModel.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            assetsRevaluationDetailModel.ChattelsName = iDataReader["ChattelsName"].ToString();
            assetsRevaluationDetailModel.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            assetsRevaluationDetailModel.KalaName = iDataReader["KalaName"].ToString();
            assetsRevaluationDetailModel.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            assetsRevaluationDetailModel.BuyPriceBase = Decimal.Parse(iDataReader["BuyPriceBase"].ToString());

            return assetsRevaluationDetailModel;
        }

        /// <summary>
        /// Adds one detail under a header and returns the new row's GUID from the procedure's first
        /// column. If no rows come back, ExecuteScalar gives null and ToString throws
        /// NullReferenceException.
        /// </summary>
        public static Guid Insert(Guid GassetsRevaluationID, Guid GchattelsID, decimal buyPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDetailInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationID", GassetsRevaluationID);
            sqlCmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            // AddWithValue infers the SQL type from the decimal value, so the parameter's
            // precision and scale follow the value passed.
            sqlCmd.Parameters.AddWithValue("@BuyPrice", buyPrice);

            Guid GassetsRevaluationDetailID;
            try
            {
                GassetsRevaluationDetailID = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return GassetsRevaluationDetailID;
        }

        /// <summary>
        /// Returns null when no detail has this key. BuyPriceBase is not set on the result because
        /// the plain mapper is used.
        /// </summary>
        public static AssetsRevaluationDetailModel Select(Guid GassetsRevaluationDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            AssetsRevaluationDetailModel assetsRevaluationDetailModel = null;

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDetailSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationDetailID", GassetsRevaluationDetailID);

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                if (iDataReader.Read())
                    assetsRevaluationDetailModel = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return assetsRevaluationDetailModel;
        }

        /// <summary>
        /// Lists the details of one header with BuyPriceBase filled in. A header key with no
        /// details gives an empty list.
        /// </summary>
        public static List<AssetsRevaluationDetailModel> SelectAllByAssetsRevaluationID(Guid GassetsRevaluationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDetailSelectAllByAssetsRevaluationID";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            List<AssetsRevaluationDetailModel> theList = new List<AssetsRevaluationDetailModel>();

            //Parameters
            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationID", GassetsRevaluationID);

            // The reader is closed before CloseConnection, so a shared connection can run the
            // next command.
            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                while (iDataReader.Read())
                    theList.Add(ConvertDataRowToObjectNew(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return theList;
        }

        /// <summary>
        /// Lists every detail of every header without BuyPriceBase. If there are no rows, the
        /// result is an empty list.
        /// </summary>
        public static List<AssetsRevaluationDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDetailSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            List<AssetsRevaluationDetailModel> theList = new List<AssetsRevaluationDetailModel>();

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                while (iDataReader.Read())
                    theList.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return theList;
        }

        /// <summary>
        /// Sends the header and chattel keys along with the price, so all three must be supplied
        /// even when only the price changes.
        /// </summary>
        public static void Update(Guid GassetsRevaluationDetailID, Guid GassetsRevaluationID, Guid GchattelsID, decimal buyPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDetailUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationDetailID", GassetsRevaluationDetailID);
            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationID", GassetsRevaluationID);
            sqlCmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            sqlCmd.Parameters.AddWithValue("@BuyPrice", buyPrice);

            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Deletes one detail by its own GUID, not by the header key.
        /// </summary>
        public static void Delete(Guid GassetsRevaluationDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDetailDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationDetailID", GassetsRevaluationDetailID);

            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }
        /// <summary>
        /// Deletes all details that share the header GUID in one command. Run it with the same
        /// connection and transaction as AssetsRevaluationDAL.Delete, before the header delete, so
        /// that both succeed or fail together.
        /// </summary>
        public static void DeleteByAssetsRevaluationID(Guid GassetsRevaluationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDetailDeleteByAssetsRevaluationID";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationID", GassetsRevaluationID);

            try
            {
                // The row count is discarded, so a header with no details raises nothing here
                // unless the procedure does.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }
    }
}
