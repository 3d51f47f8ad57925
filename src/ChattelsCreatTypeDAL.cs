/*
 * Gives static insert, select by key, select all, update and delete calls over one type table,
 * each backed by its own stored procedure. Every method gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection and transaction, adds
 * parameters, executes, and passes the command's connection and the transaction to CloseConnection
 * in a finally block. Rows carry an int CreatTypeID and a Guid GCreatTypeID, and every keyed call
 * (select, update, delete) passes the Guid. Both read methods map rows through
 * ConvertDataRowToObject, so its three column names must match what both select procedures return.
 */
using System.Collections.Generic;
using System;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class ChattelsCreatTypeDAL
    {
        /// <summary>
        /// Private, so callers use only the static methods.
        /// </summary>
        private ChattelsCreatTypeDAL() { }

        #region private utility methods and constructors
        /// <summary>
        /// Convert DataReader to ChattelsCreatTypeModel.
        /// </summary>
        private static ChattelsCreatTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChattelsCreatTypeModel chattelsCreatType = new ChattelsCreatTypeModel();

            // Parsed from text, so a NULL or non-numeric value throws FormatException; a stored 12
            // becomes 12.
            chattelsCreatType.CreatTypeID = int.Parse(iDataReader["CreatTypeID"].ToString());
            // new Guid accepts the usual text forms of a uniqueidentifier; a NULL column gives
            // empty text and throws FormatException.
            chattelsCreatType.GCreatTypeID = new Guid(iDataReader["GCreatTypeID"].ToString());
            // A NULL name comes back as an empty string, since DBNull's text form is empty.
            chattelsCreatType.CreatTypeName = iDataReader["CreatTypeName"].ToString();

            return chattelsCreatType;
        }

        #endregion

        #region public methods
        /// <summary>
        /// insert
        /// </summary>
        public static Guid Insert(string creatTypeName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);

            Mysqlcmd.CommandText = "usp_ChattelsCreatTypeInsert";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // The name is the only input; the key comes back from the procedure.
            Mysqlcmd.Parameters.AddWithValue("@CreatTypeName", creatTypeName);

            // The first returned value must be a Guid in text form; a null result fails on
            // ToString, and the connection is still closed.
            Guid inity;
            try
            {
                inity = new Guid(Mysqlcmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Closing comes after ExecuteScalar, and also runs when a failed insert throws.
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }

            return inity;
        }

        /// <summary>
        /// select
        /// </summary>
        public static ChattelsCreatTypeModel Select(Guid GcreatTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {

            // Remains null when no row matches the Guid, which is how callers learn the key is
            // absent.
            ChattelsCreatTypeModel chattelsCreatType = null;

            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsCreatTypeSelect";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // The lookup uses the Guid column GCreatTypeID, not the int CreatTypeID.
            Mysqlcmd.Parameters.AddWithValue("@GCreatTypeID", GcreatTypeID);

            try
            {
                IDataReader iDataReader = Mysqlcmd.ExecuteReader();
                // Only the first row is read; extra rows from the procedure are ignored.
                if (iDataReader.Read())
                    chattelsCreatType = ConvertDataRowToObject(iDataReader);

                // Closing the reader before the connection is handled matters when a caller's
                // connection stays open, since by default SqlClient allows one open reader per
                // connection.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }

            return chattelsCreatType;
        }

        /// <summary>
        /// Retrieve list of objects.
        /// </summary>
        public static List<ChattelsCreatTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsCreatTypeSelectAll";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // Built before the try, so no rows yields an empty list, never null.
            List<ChattelsCreatTypeModel> chattelsCreatTypeList = new List<ChattelsCreatTypeModel>();

            try
            {
                IDataReader iDataReader = Mysqlcmd.ExecuteReader();
                // The reader is read to the end and closed, so a caller's connection is free afterwards.
                while (iDataReader.Read())
                    chattelsCreatTypeList.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Mysqlcmd.Connection, sqlTran);
            }

            return chattelsCreatTypeList;
        }

        /// <summary>
        /// Update this object to the database
        /// </summary>
        public static void Update(Guid GcreatTypeID, string creatTypeName, SqlConnection sqlcon = null
            , SqlTransaction sqlTran = null)
        {
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsCreatTypeUpdate";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // The Guid selects the row; the int CreatTypeID is not sent and cannot be changed
            // here.
            Mysqlcmd.Parameters.AddWithValue("@GCreatTypeID", GcreatTypeID);

            Mysqlcmd.Parameters.AddWithValue("@CreatTypeName", creatTypeName);

            try
            {
                // The row count is discarded, so an unknown Guid updates nothing without an error
                // from this method.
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
        public static void Delete(Guid GcreatTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Mysqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Mysqlcmd.CommandText = "usp_ChattelsCreatTypeDelete";
            Mysqlcmd.CommandType = CommandType.StoredProcedure;

            // Deletion is keyed only by the Guid.
            Mysqlcmd.Parameters.AddWithValue("@GCreatTypeID", GcreatTypeID);

            try
            {
                // As in Update, a Guid that matches no row ends without error here unless the
                // procedure raises one.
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
