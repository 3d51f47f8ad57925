/*
 * Keeps the OtherCostAssetsType lookup table through inline SQL: insert, single and full reads,
 * update, delete, and generation of the next code. Each method configures its command from an
 * optional connection, transaction and database name and passes the command's connection and
 * transaction to CloseConnection in a finally block. Both reads map rows through
 * ConvertDataRowToObject. Update and Delete find the row by GOtherCostAssetsTypeID, while
 * GetNewCode derives a zero-padded code from the numeric maximum of the existing codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Static members only. The private constructor prevents instances.
    /// </summary>
    public sealed class OtherCostAssetsTypeDAL
    {
        private OtherCostAssetsTypeDAL()
        { }

        #region Utility Methods
        /// <summary>
        /// Reads columns by name, so any query feeding it must return all four columns. Code and
        /// name use ToString, which turns a database null into an empty string. The two keys are
        /// set only when they are not null.
        /// </summary>
        private static OtherCostAssetsTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            OtherCostAssetsTypeModel objOtherCostAssetsType = new OtherCostAssetsTypeModel();
            objOtherCostAssetsType.OtherCostAssetsTypeCode = iDataReader["OtherCostAssetsTypeCode"].ToString();
            objOtherCostAssetsType.OtherCostAssetsTypeName = iDataReader["OtherCostAssetsTypeName"].ToString();
            if (iDataReader["GOtherCostAssetsTypeID"] != DBNull.Value) objOtherCostAssetsType.GOtherCostAssetsTypeID = new Guid(iDataReader["GOtherCostAssetsTypeID"].ToString());
            if (iDataReader["OtherCostAssetsTypeID"] != DBNull.Value) objOtherCostAssetsType.OtherCostAssetsTypeID = int.Parse(iDataReader["OtherCostAssetsTypeID"].ToString());

            return objOtherCostAssetsType;
        }
        #endregion

        #region CRUD
        /// <summary>
        /// Sends only the code and the name and returns nothing, so a caller that needs the new
        /// row's GUID has to read it back afterwards.
        /// </summary>
        public static void Insert(OtherCostAssetsTypeModel OtherCostAssetsType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string CommandText = "INSERT INTO OtherCostAssetsType (OtherCostAssetsTypeCode, OtherCostAssetsTypeName) " +
                                                              "VALUES (@OtherCostAssetsTypeCode, @OtherCostAssetsTypeName)";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CommandText;
            cmd.Parameters.AddWithValue("@OtherCostAssetsTypeCode", OtherCostAssetsType.OtherCostAssetsTypeCode);
            cmd.Parameters.AddWithValue("@OtherCostAssetsTypeName", OtherCostAssetsType.OtherCostAssetsTypeName);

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
        /// Returns null when no row has the given GUID.
        /// </summary>
        public static OtherCostAssetsTypeModel Select(Guid GOtherCostAssetsTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            OtherCostAssetsTypeModel objOtherCostAssetsType = null;
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM OtherCostAssetsType WHERE GOtherCostAssetsTypeID = @GOtherCostAssetsTypeID";
            cmd.Parameters.AddWithValue("@GOtherCostAssetsTypeID", GOtherCostAssetsTypeID);
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                // Only the first row is read.
                if (iDataReader.Read()) objOtherCostAssetsType = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return objOtherCostAssetsType;
        }

        /// <summary>
        /// The query has no ORDER BY, so the order of the returned list is whatever the server
        /// gives.
        /// </summary>
        public static List<OtherCostAssetsTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM OtherCostAssetsType";
            List<OtherCostAssetsTypeModel> OtherCostAssetsTypeCollection = new List<OtherCostAssetsTypeModel>();
            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read()) OtherCostAssetsTypeCollection.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return OtherCostAssetsTypeCollection;
        }

        /// <summary>
        /// The row is found by its GUID. If no row matches, nothing changes, and since the
        /// affected-row count is discarded the caller is not told.
        /// </summary>
        public static void Update(OtherCostAssetsTypeModel OtherCostAssetsType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string CommandText = "UPDATE OtherCostAssetsType SET OtherCostAssetsTypeCode = @OtherCostAssetsTypeCode, OtherCostAssetsTypeName = @OtherCostAssetsTypeName " +
                                "WHERE GOtherCostAssetsTypeID = @GOtherCostAssetsTypeID";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CommandText;
            cmd.Parameters.AddWithValue("@GOtherCostAssetsTypeID", OtherCostAssetsType.GOtherCostAssetsTypeID);
            cmd.Parameters.AddWithValue("@OtherCostAssetsTypeCode", OtherCostAssetsType.OtherCostAssetsTypeCode);
            cmd.Parameters.AddWithValue("@OtherCostAssetsTypeName", OtherCostAssetsType.OtherCostAssetsTypeName);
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
        /// Deleting a GUID that does not exist is not reported, because the affected-row count is
        /// discarded.
        /// </summary>
        public static void Delete(Guid GOtherCostAssetsTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string CommandText = "DELETE FROM OtherCostAssetsType WHERE GOtherCostAssetsTypeID = @GOtherCostAssetsTypeID";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CommandText;
            cmd.Parameters.AddWithValue("@GOtherCostAssetsTypeID", GOtherCostAssetsTypeID);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Example: existing codes "0007" and "0012" cast to 7 and 12, so the maximum plus one is
        /// 13, which is padded to "0013". On an empty table ISNULL gives 0, so the result is
        /// "0001". Any code that cannot be cast to INT makes the query fail.
        /// </summary>
        public static string GetNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(OtherCostAssetsTypeCode AS INT)), 0) + 1 FROM OtherCostAssetsType";
            List<OtherCostAssetsTypeModel> OtherCostAssetsTypeCollection = new List<OtherCostAssetsTypeModel>();
            string newCode;
            try
            {
                // An aggregate with no GROUP BY always returns one row, so the scalar is never
                // missing. PadLeft only adds zeros and never cuts digits, so 10000 stays "10000".
                newCode = cmd.ExecuteScalar().ToString().PadLeft(4, '0');
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return newCode;
        }
        #endregion
    }
}
