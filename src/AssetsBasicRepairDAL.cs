/*
 * Stores and loads AssetsBasicRepair records through the usp_AssetsBasicRepair stored procedures,
 * with rows keyed by the GUID GAssetsBasicRepairID. Insert and Update take each field as a
 * separate argument rather than a model, while Select and SelectAll turn result rows into
 * AssetsBasicRepairModel objects through ConvertDataRowToObject. Each public method builds its
 * command with DorsanexConnectionManager.ConfigureCommand from the caller's optional connection
 * and transaction. It returns the connection through CloseConnection in a finally block, whether
 * execution succeeds or throws.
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
    public sealed class AssetsBasicRepairDAL
    {
        /// <summary>
        /// No column is checked for DBNull. A NULL in any id, GUID, date or Cost column becomes an
        /// empty string, and the parse then throws FormatException, so the procedures must return
        /// values there; only the text columns tolerate NULL. The row also carries stName, cbName
        /// and ChattelsName, which Insert and Update never send.
        /// </summary>
        private static AssetsBasicRepairModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var AssetsBasicRepair = new AssetsBasicRepairModel();

            AssetsBasicRepair.AssetsBasicRepairID = int.Parse(iDataReader["AssetsBasicRepairID"].ToString());
            AssetsBasicRepair.GAssetsBasicRepairID = new Guid(iDataReader["GAssetsBasicRepairID"].ToString());
            AssetsBasicRepair.AssetsBasicRepairNo = iDataReader["AssetsBasicRepairNo"].ToString();
            AssetsBasicRepair.AssetsBasicRepairLetterNo = iDataReader["AssetsBasicRepairLetterNo"].ToString();
            // Dates and Cost go through ToString and back through Parse, both under the current
            // culture. The round trip depends on that culture being the same for both calls.
            AssetsBasicRepair.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());
            AssetsBasicRepair.DateLetter = DateTime.Parse(iDataReader["DateLetter"].ToString());
            AssetsBasicRepair.GcbID = new Guid(iDataReader["GcbID"].ToString());
            AssetsBasicRepair.GstID = new Guid(iDataReader["GstID"].ToString());
            AssetsBasicRepair.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            AssetsBasicRepair.Description = iDataReader["Description"].ToString();
            AssetsBasicRepair.Cost = decimal.Parse(iDataReader["Cost"].ToString());
            AssetsBasicRepair.stName = iDataReader["stName"].ToString();
            AssetsBasicRepair.cbName = iDataReader["cbName"].ToString();
            AssetsBasicRepair.ChattelsName = iDataReader["ChattelsName"].ToString();
            return AssetsBasicRepair;
        }

        /// <summary>
        /// Sends the nine fields to usp_AssetsBasicRepairInsert and returns the GUID the procedure
        /// selects as its first value. The int AssetsBasicRepairID that the mapper reads back is
        /// not a parameter here.
        /// </summary>
        public static Guid Insert(string assetsBasicRepairNo, string assetsBasicRepairLetterNo, DateTime dateRegister,
            DateTime dateLetter, Guid GcbID, Guid GstID, Guid GchattelsID, string description, decimal cost,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsBasicRepairInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssetsBasicRepairNo", assetsBasicRepairNo);
            cmd.Parameters.AddWithValue("@AssetsBasicRepairLetterNo", assetsBasicRepairLetterNo);
            cmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            cmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            cmd.Parameters.AddWithValue("@GcbID", GcbID);
            cmd.Parameters.AddWithValue("@GstID", GstID);
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@Cost", cost);

            Guid result;
            try
            {
                // If the procedure returns no row, ExecuteScalar gives null and the ToString call
                // throws NullReferenceException. A value that is not a GUID throws
                // FormatException.
                result = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Looks up one record by GUID. The result stays null when no row comes back, and only the
        /// first row is mapped.
        /// </summary>
        public static AssetsBasicRepairModel Select(Guid GassetsBasicRepairID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            AssetsBasicRepairModel AssetsBasicRepair = null;
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsBasicRepairSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAssetsBasicRepairID", GassetsBasicRepairID);

            try
            {
                IDataReader irdr = cmd.ExecuteReader();
                if (irdr.Read())
                    AssetsBasicRepair = ConvertDataRowToObject(irdr);
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetsBasicRepair;
        }

        public static List<AssetsBasicRepairModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsBasicRepairSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            // The list exists before the query runs, so an empty result set returns an empty list.
            var AssetsBasicRepairs = new List<AssetsBasicRepairModel>();
            try
            {
                IDataReader irdr = cmd.ExecuteReader();
                while (irdr.Read())
                    AssetsBasicRepairs.Add(ConvertDataRowToObject(irdr));
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetsBasicRepairs;
        }

        /// <summary>
        /// Overwrites the record named by GassetsBasicRepairID with all nine fields. Every field
        /// must be supplied, since each one is sent as a parameter.
        /// </summary>
        public static void Update(Guid GassetsBasicRepairID, string assetsBasicRepairNo, string assetsBasicRepairLetterNo,
            DateTime dateRegister, DateTime dateLetter, Guid GcbID, Guid GstID, Guid GchattelsID, string description,
            decimal cost, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsBasicRepairUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAssetsBasicRepairID", GassetsBasicRepairID);
            cmd.Parameters.AddWithValue("@AssetsBasicRepairNo", assetsBasicRepairNo);
            cmd.Parameters.AddWithValue("@AssetsBasicRepairLetterNo", assetsBasicRepairLetterNo);
            cmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            cmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            cmd.Parameters.AddWithValue("@GcbID", GcbID);
            cmd.Parameters.AddWithValue("@GstID", GstID);
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@Cost", cost);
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
        /// Deletes by GUID. The row count is not checked, so an id that matches no row passes
        /// without error.
        /// </summary>
        public static void Delete(Guid GassetsBasicRepairID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetsBasicRepairDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAssetsBasicRepairID", GassetsBasicRepairID);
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
