/*
 * Writes AssetsCreatedOfOperation records through the usp_AssetsCreatedOfOperation stored
 * procedures and reads results back into AssetsCreatedOfOperationModel objects. The two sides use
 * different shapes. Insert and Update send a number, a date, an amount, an operation type GUID and
 * a kala GUID, while ConvertDataRowToObject expects order stock columns such as OrderStockNo,
 * GOrderStockItemsId, Quantityv1 and KalaNo. Each public method takes an optional connection and
 * transaction, builds its command through DorsanexConnectionManager and returns the connection
 * through CloseConnection in finally.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

#endregion

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsCreatedOfOperationDAL
    {
        /// <summary>
        /// No column is checked for DBNull, so a NULL in GOrderStockItemsId, GKalaID or Quantityv1
        /// makes the parse throw FormatException. OrderStockDate is kept as the reader's text form,
        /// not parsed into a DateTime.
        /// </summary>
        private static AssetsCreatedOfOperationModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var AssetsCreatedOfOperation = new AssetsCreatedOfOperationModel();
            AssetsCreatedOfOperation.OrderStockNo = iDataReader["OrderStockNo"].ToString();
            AssetsCreatedOfOperation.OrderStockDate = iDataReader["OrderStockDate"].ToString();
            AssetsCreatedOfOperation.GOrderStockItemsId = new Guid(iDataReader["GOrderStockItemsId"].ToString());
            AssetsCreatedOfOperation.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());
            AssetsCreatedOfOperation.vahed1 = iDataReader["vahed1"].ToString();
            AssetsCreatedOfOperation.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            AssetsCreatedOfOperation.KalaNo = iDataReader["KalaNo"].ToString();
            AssetsCreatedOfOperation.KalaName = iDataReader["KalaName"].ToString();
            return AssetsCreatedOfOperation;
        }

        /// <summary>
        /// Returns the GUID the insert procedure selects. The caller supplies the number, date,
        /// amount, operation type and kala directly, without a model.
        /// </summary>
        public static Guid Insert(string assetsCreatedOfOperationNo, DateTime assetsCreatedOfOperationDate,
            decimal assetsCreatedOfOperationAmount, Guid GassetsOperationTypeID, Guid GkalaID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsCreatedOfOperationInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssetsCreatedOfOperationNo", assetsCreatedOfOperationNo);
            // The date goes as a DateTime parameter, so no string formatting happens on the write
            // side.
            cmd.Parameters.AddWithValue("@AssetsCreatedOfOperationDate", assetsCreatedOfOperationDate);
            cmd.Parameters.AddWithValue("@AssetsCreatedOfOperationAmount", assetsCreatedOfOperationAmount);
            cmd.Parameters.AddWithValue("@GAssetsOperationTypeID", GassetsOperationTypeID);
            cmd.Parameters.AddWithValue("@GKalaID", GkalaID);
            Guid result;
            try
            {
                // A procedure that returns no row leaves ExecuteScalar null, and ToString then
                // throws NullReferenceException before any GUID is built.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Fetches one record by GassetsCreatedOfOperationID. It returns null when there is no row
        /// and maps only the first row otherwise. The procedure must still return every order stock
        /// column the mapper reads.
        /// </summary>
        public static AssetsCreatedOfOperationModel Select(Guid GassetsCreatedOfOperationID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            AssetsCreatedOfOperationModel AssetsCreatedOfOperation = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsCreatedOfOperationSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAssetsCreatedOfOperationID", GassetsCreatedOfOperationID);

            try
            {
                IDataReader irdr = cmd.ExecuteReader();
                if (irdr.Read())
                    AssetsCreatedOfOperation = ConvertDataRowToObject(irdr);
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetsCreatedOfOperation;
        }

        public static List<AssetsCreatedOfOperationModel> SelectAll(int orderKindCode, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsCreatedOfOperationSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OrderKindCode", orderKindCode);
            var AssetsCreatedOfOperations = new List<AssetsCreatedOfOperationModel>();
            try
            {
                IDataReader irdr = cmd.ExecuteReader();
                while (irdr.Read())
                    AssetsCreatedOfOperations.Add(ConvertDataRowToObject(irdr));
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetsCreatedOfOperations;
        }

        /// <summary>
        /// Replaces all five fields of the record identified by GassetsCreatedOfOperationID. The
        /// affected-row count from ExecuteNonQuery is discarded.
        /// </summary>
        public static void Update(Guid GassetsCreatedOfOperationID, string assetsCreatedOfOperationNo,
            DateTime assetsCreatedOfOperationDate, decimal assetsCreatedOfOperationAmount, Guid GassetsOperationTypeID,
            Guid GkalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsCreatedOfOperationUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAssetsCreatedOfOperationID", GassetsCreatedOfOperationID);
            cmd.Parameters.AddWithValue("@AssetsCreatedOfOperationNo", assetsCreatedOfOperationNo);
            cmd.Parameters.AddWithValue("@AssetsCreatedOfOperationDate", assetsCreatedOfOperationDate);
            cmd.Parameters.AddWithValue("@AssetsCreatedOfOperationAmount", assetsCreatedOfOperationAmount);
            cmd.Parameters.AddWithValue("@GAssetsOperationTypeID", GassetsOperationTypeID);
            cmd.Parameters.AddWithValue("@GKalaID", GkalaID);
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
        /// Removes one record by GUID through usp_AssetsCreatedOfOperationDelete; nothing reports
        /// whether a row was found.
        /// </summary>
        public static void Delete(Guid GassetsCreatedOfOperationID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsCreatedOfOperationDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAssetsCreatedOfOperationID", GassetsCreatedOfOperationID);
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
