/*
 * Wraps five stored procedures for one lookup table as static calls: insert, select by key, select
 * all, update and delete. Each method gets a command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection and transaction, sets
 * the procedure name and parameters, and runs it. A finally block then hands the command's
 * connection and the same transaction to DorsanexConnectionManager.CloseConnection. Both read
 * methods map rows through ConvertDataRowToObject, so the columns both select procedures return
 * must carry the names it reads. The class holds no state, so anything shared between calls comes
 * only through the connection and transaction the caller passes.
 */
using System.Collections.Generic;
using System;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class ChattelsActDAL
    {
        /// <summary>
        /// Private, so the class is used only through its static methods.
        /// </summary>
        private ChattelsActDAL() { }

        #region private utility methods and constructors
        /// <summary>
        /// Convert DataReader to ChattelsActModel.
        /// </summary>
        private static ChattelsActModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChattelsActModel chattelsAct = new ChattelsActModel();

            // The value is read through its text form and int.Parse, so a NULL column (empty text)
            // or a non-integer value throws FormatException; a stored 7 gives ChattelsActID 7.
            chattelsAct.ChattelsActID = int.Parse(iDataReader["ChattelsActID"].ToString());
            chattelsAct.ChattelsActName = iDataReader["ChattelsActName"].ToString();

            return chattelsAct;
        }

        #endregion

        #region public methods
        /// <summary>
        /// insert
        /// </summary>
        public static Guid Insert(string chattelsActName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Both optional arguments go to the connection manager unchanged; the same sqlTran is
            // later passed to CloseConnection with the command's connection.
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            Mysqlcmd.CommandText = "usp_ChattelsActInsert";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // AddWithValue infers the parameter type from the .NET string value.
            Mysqlcmd.Parameters.AddWithValue("@ChattelsActName", chattelsActName);

            // The procedure's first returned value is parsed as a Guid; an empty result or a
            // non-Guid value throws; the connection is still closed in finally.
            Guid inity;
            try
            {
                inity = new Guid(Mysqlcmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }

            return inity;
        }

        /// <summary>
        /// select
        /// </summary>
        public static ChattelsActModel Select(Guid ChattelsActID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {

            // Stays null when the procedure returns no row, so callers must check the result for
            // null.
            ChattelsActModel chattelsAct = null;

            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsActSelect";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // AddWithValue maps the Guid to a uniqueidentifier parameter.
            Mysqlcmd.Parameters.AddWithValue("@ChattelsActID", ChattelsActID);

            try
            {
                IDataReader iDataReader = Mysqlcmd.ExecuteReader();
                // Only the first row is mapped; any further rows are ignored.
                if (iDataReader.Read())
                    chattelsAct = ConvertDataRowToObject(iDataReader);

                // An exception while reading skips this close, leaving the reader to the caller or
                // finalizer; the connection is still closed in finally.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }

            return chattelsAct;
        }

        /// <summary>
        /// Retrieve list of objects.
        /// </summary>
        public static List<ChattelsActModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsActSelectAll";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // Created before the query runs, so a result with no rows returns an empty list rather
            // than null.
            List<ChattelsActModel> chattelsActList = new List<ChattelsActModel>();

            try
            {
                IDataReader iDataReader = Mysqlcmd.ExecuteReader();
                // Rows are added in the order the procedure returns them.
                while (iDataReader.Read())
                    chattelsActList.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }

            return chattelsActList;
        }

        /// <summary>
        /// Update this object to the database
        /// </summary>
        public static void Update(Guid ChattelsActID, string chattelsActName, SqlConnection sqlcon = null
            , SqlTransaction sqlTran = null)
        {
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsActUpdate";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            Mysqlcmd.Parameters.AddWithValue("@ChattelsActID", ChattelsActID);

            Mysqlcmd.Parameters.AddWithValue("@ChattelsActName", chattelsActName);

            try
            {
                // The affected-row count is discarded, so an ID that matches no row raises no
                // error here unless the procedure itself raises one.
                Mysqlcmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Delete this object from the database
        /// </summary>
        public static void Delete(Guid ChattelsActID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsActDelete";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            Mysqlcmd.Parameters.AddWithValue("@ChattelsActID", ChattelsActID);

            try
            {
                // As in Update, the row count is ignored, so deleting an ID that does not exist
                // passes silently from this method's side.
                Mysqlcmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }
        }
        #endregion
    }

}
