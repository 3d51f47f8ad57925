/*
 * Stores, fetches, updates and deletes asset selling headers through one stored procedure per
 * method and maps rows to AssetsSellingModel. Each call gets its command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection and transaction, adds
 * parameters named as the procedure expects, executes, and calls CloseConnection in finally.
 * Records are addressed by their GUID key: Insert returns it, and Select, Update and Delete take
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsSellingDAL
    {
        private AssetsSellingDAL()
        {
        }

        /// <summary>
        /// Parses the IDs, GUIDs and dates from their text, so a NULL in any of those columns
        /// throws FormatException. Dates go through the default format, which drops fractional
        /// seconds.
        /// </summary>
        private static AssetsSellingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsSellingModel assetsSellingModel = new AssetsSellingModel();

            assetsSellingModel.AssetsSellingID = int.Parse(iDataReader["AssetsSellingID"].ToString());
            assetsSellingModel.GAssetsSellingID = new Guid(iDataReader["GAssetsSellingID"].ToString());
            assetsSellingModel.AssetsSellingNo = iDataReader["AssetsSellingNo"].ToString();
            assetsSellingModel.AssetsSellingLetterNo = iDataReader["AssetsSellingLetterNo"].ToString();
            assetsSellingModel.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());
            assetsSellingModel.DateLetter = DateTime.Parse(iDataReader["DateLetter"].ToString());
            assetsSellingModel.GcbID = new Guid(iDataReader["GcbID"].ToString());
            // DBNull's text is empty, so a NULL GstID becomes Guid.Empty with an empty stName.
            // stName is read only when GstID is present.
            if (iDataReader["GstID"].ToString()==string.Empty)
            {
                assetsSellingModel.GstID = Guid.Empty;
                assetsSellingModel.stName = "";
            }
            else
            {
                assetsSellingModel.GstID = new Guid(iDataReader["GstID"].ToString());
                assetsSellingModel.stName = iDataReader["stName"].ToString();

            }
            assetsSellingModel.cbName = iDataReader["cbName"].ToString();


            return assetsSellingModel;
        }

        /// <summary>
        /// Sends GstID as given, including Guid.Empty, and returns the new GUID from the first
        /// column of the first row. With no rows, ExecuteScalar returns null and ToString throws
        /// NullReferenceException.
        /// </summary>
        public static Guid Insert(string assetsSellingNo, string assetsSellingLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID, Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsSellingInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // Parameter names must match the procedure's declared parameters exactly. AddWithValue
            // infers each SQL type from the .NET value.
            sqlCmd.Parameters.AddWithValue("@AssetsSellingNo", assetsSellingNo);
            sqlCmd.Parameters.AddWithValue("@AssetsSellingLetterNo", assetsSellingLetterNo);
            sqlCmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlCmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlCmd.Parameters.AddWithValue("@GcbID", GcbID);
            sqlCmd.Parameters.AddWithValue("@GstID", GstID);

            Guid GassetsSellingID;
            try
            {
                // Parsing the scalar's text into a Guid throws FormatException if the procedure
                // returns anything other than GUID text.
                GassetsSellingID = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return GassetsSellingID;
        }

        /// <summary>
        /// Returns null if no row matches. Any rows past the first are ignored.
        /// </summary>
        public static AssetsSellingModel Select(Guid GassetsSellingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            AssetsSellingModel assetsSellingModel = null;

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsSellingSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsSellingID", GassetsSellingID);

            // The reader is closed before CloseConnection, so a shared connection can run the
            // next command.
            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                if (iDataReader.Read())
                    assetsSellingModel = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return assetsSellingModel;
        }

        /// <summary>
        /// Returns every selling header, or an empty list when there are none.
        /// </summary>
        public static List<AssetsSellingModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsSellingSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            List<AssetsSellingModel> theList = new List<AssetsSellingModel>();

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
        /// change. The affected row count is discarded.
        /// </summary>
        public static void Update(Guid GassetsSellingID, string assetsSellingNo, string assetsSellingLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID, Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsSellingUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsSellingID", GassetsSellingID);
            sqlCmd.Parameters.AddWithValue("@AssetsSellingNo", assetsSellingNo);
            sqlCmd.Parameters.AddWithValue("@AssetsSellingLetterNo", assetsSellingLetterNo);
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
        /// Deletes one header by its GUID. Like Update, it does not check how many rows were
        /// affected.
        /// </summary>
        public static void Delete(Guid GassetsSellingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsSellingDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsSellingID", GassetsSellingID);

            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                // Reached even when the procedure raises an error, so the connection and the
                // caller's transaction always go back to DorsanexConnectionManager.
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

    }
}
