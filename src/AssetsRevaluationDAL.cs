/*
 * Stores, fetches, updates and deletes revaluation headers through stored procedures, one
 * procedure per method, and maps result rows to AssetsRevaluationModel. Every public method
 * follows the same order: it gets a command from DorsanexConnectionManager.ConfigureCommand with
 * the optional caller connection and transaction, sets the procedure name and parameters,
 * executes, and then calls CloseConnection in a finally block. Callers address rows by the GUID
 * key, while the integer ID is only read back into the model. Select and SelectAll share
 * ConvertDataRowToObject, so a column that the mapper reads must be in both procedures' result
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsRevaluationDAL
    {
        private AssetsRevaluationDAL()
        {
        }

        /// <summary>
        /// Reads each column by name, converts it to text and parses it, so every column read here
        /// must be present. A NULL in any parsed column (the integer ID, the GUIDs or the dates)
        /// becomes empty text and throws FormatException.
        /// </summary>
        private static AssetsRevaluationModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsRevaluationModel assetsRevaluationModel = new AssetsRevaluationModel();

            assetsRevaluationModel.AssetsRevaluationID = int.Parse(iDataReader["AssetsRevaluationID"].ToString());
            assetsRevaluationModel.GAssetsRevaluationID = new Guid(iDataReader["GAssetsRevaluationID"].ToString());
            assetsRevaluationModel.AssetsRevaluationNo = iDataReader["AssetsRevaluationNo"].ToString();
            assetsRevaluationModel.AssetsRevaluationLetterNo = iDataReader["AssetsRevaluationLetterNo"].ToString();
            // Going through ToString and DateTime.Parse uses the current culture both ways. The
            // default format shows only whole seconds, so fractional seconds are lost on the way
            // into the model.
            assetsRevaluationModel.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());
            assetsRevaluationModel.DateLetter = DateTime.Parse(iDataReader["DateLetter"].ToString());
            assetsRevaluationModel.GcbID = new Guid(iDataReader["GcbID"].ToString());

            // A NULL GstID arrives as DBNull, whose text is empty. That case maps to Guid.Empty
            // with an empty stName instead of reaching the Guid constructor, which would throw on
            // empty text.
            if (iDataReader["GstID"].ToString()==string.Empty)
            {
                assetsRevaluationModel.GstID = Guid.Empty;
                assetsRevaluationModel.stName = "";
            }
            else
            {
                assetsRevaluationModel.GstID = new Guid(iDataReader["GstID"].ToString());
                assetsRevaluationModel.stName = iDataReader["stName"].ToString();

            }
            assetsRevaluationModel.cbName = iDataReader["cbName"].ToString();


            return assetsRevaluationModel;
        }

        /// <summary>
        /// Adds one revaluation header and returns the GUID key that the procedure yields as the
        /// first column of its first row.
        /// </summary>
        public static Guid Insert(string assetsRevaluationNo, string assetsRevaluationLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID, Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@AssetsRevaluationNo", assetsRevaluationNo);
            sqlCmd.Parameters.AddWithValue("@AssetsRevaluationLetterNo", assetsRevaluationLetterNo);
            sqlCmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlCmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlCmd.Parameters.AddWithValue("@GcbID", GcbID);
            if (GstID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GstID", Guid.Empty);
            else
                sqlCmd.Parameters.AddWithValue("@GstID", GstID);

            Guid GassetsRevaluationID;
            try
            {
                // ExecuteScalar returns null when the procedure yields no rows, so ToString then
                // throws NullReferenceException. A value that is not GUID text throws
                // FormatException.
                GassetsRevaluationID = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return GassetsRevaluationID;
        }

        /// <summary>
        /// Returns null when no row matches the key. Only the first row is mapped if more than one
        /// comes back.
        /// </summary>
        public static AssetsRevaluationModel Select(Guid GassetsRevaluationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            AssetsRevaluationModel assetsRevaluationModel = null;

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationID", GassetsRevaluationID);

            // The reader is closed before CloseConnection, so a caller's connection can run the
            // next command.
            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                if (iDataReader.Read())
                    assetsRevaluationModel = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return assetsRevaluationModel;
        }

        /// <summary>
        /// Returns an empty list, not null, when the procedure yields no rows.
        /// </summary>
        public static List<AssetsRevaluationModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            List<AssetsRevaluationModel> theList = new List<AssetsRevaluationModel>();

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
        /// Sends every field, so callers must pass current values for fields they do not mean to
        /// change. The row count from ExecuteNonQuery is discarded, so a key that matches no row
        /// raises nothing here unless the procedure itself does.
        /// </summary>
        public static void Update(Guid GassetsRevaluationID, string assetsRevaluationNo, string assetsRevaluationLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID, Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationID", GassetsRevaluationID);
            sqlCmd.Parameters.AddWithValue("@AssetsRevaluationNo", assetsRevaluationNo);
            sqlCmd.Parameters.AddWithValue("@AssetsRevaluationLetterNo", assetsRevaluationLetterNo);
            sqlCmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlCmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlCmd.Parameters.AddWithValue("@GcbID", GcbID);
            sqlCmd.Parameters.AddWithValue("@GstID", GstID);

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
        /// Deletes only through usp_AssetsRevaluationDelete. Detail rows have their own delete in
        /// AssetsRevaluationDetailDAL.DeleteByAssetsRevaluationID, and passing the same connection
        /// and transaction to both calls keeps them in one unit of work.
        /// </summary>
        public static void Delete(Guid GassetsRevaluationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsRevaluationDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsRevaluationID", GassetsRevaluationID);

            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

    }
}
