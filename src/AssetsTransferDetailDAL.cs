/*
 * Reads and writes rows of the asset transfer detail table through stored procedures, with one
 * public static method per procedure. Every method gets its command from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection and transaction. It
 * then binds named parameters, executes, and hands the connection to CloseConnection in a finally
 * block. The read methods map each row with ConvertDataRowToObject, so every select procedure must
 * return the nine columns it indexes by name. Insert returns the GUID the procedure produces,
 * while Update and both deletes return nothing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// AssetsTransferDetail数据访问类:提供AssetsTransferDetail表的相关数据库操作方法
    /// 创建日期:2016-1-17
    /// </summary>
    public sealed class AssetsTransferDetailDAL
    {
        /// <summary>
        /// Public but stateless: every member is static, so an instance has nothing of its own to
        /// offer.
        /// </summary>
        public AssetsTransferDetailDAL()
        {
        }

        #region 内部辅助方法
        /// <summary>
        /// 将DataRow装换为Model对象
        /// </summary>
        static AssetsTransferDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Maps only the reader's current row, so the caller must already have called Read and
            // got true. Each column is looked up by name, and a column missing from the result set
            // throws IndexOutOfRangeException.
            AssetsTransferDetailModel info = new AssetsTransferDetailModel();
            // Each value is converted through its string form. A DBNull gives an empty string,
            // which makes int.Parse and new Guid throw FormatException, so these four columns must
            // never be null.
            info.AssetsTransferDetailID = int.Parse(iDataReader["AssetsTransferDetailID"].ToString());
            info.GAssetsTransferDetailID = new Guid(iDataReader["GAssetsTransferDetailID"].ToString());
            info.GAssetsTransferID = new Guid(iDataReader["GAssetsTransferID"].ToString());
            info.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            // For the text columns a DBNull becomes an empty string rather than null, so the model
            // cannot tell a database null from an empty value.
            info.PlaqueNo = iDataReader["PlaqueNo"].ToString();
            info.ChattelsName = iDataReader["ChattelsName"].ToString();
            info.ChattelsNo = iDataReader["ChattelsNo"].ToString();
            info.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();
            info.KalaName = iDataReader["KalaName"].ToString();
            return info;
        }
        #endregion

        #region 数据访问方法

        /// <summary>
        /// 向数据库中添加一条新的记录。
        /// </summary>
        public static Guid Insert(Guid GassetsTransferID, Guid GchattelsID, string plaqueNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The command is built from the caller's connection and transaction, either of which
            // may be null. This method only sets the procedure name, the command type and the
            // parameters on it.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTransferDetailInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // Parameter names must match the procedure's declared names. AddWithValue infers the
            // SQL type from the .NET value, so a Guid goes as uniqueidentifier and a string as
            // nvarchar.
            sqlCmd.Parameters.AddWithValue("@GAssetsTransferID", GassetsTransferID);
            sqlCmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            // If plaqueNo is null, the parameter has no value and SQL Server treats it as not
            // supplied. That fails unless the procedure declares a default.
            sqlCmd.Parameters.AddWithValue("@PlaqueNo", plaqueNo);


            // The procedure must return the new detail GUID as the first column of the first row;
            // a null result makes ToString throw.
            Guid newid;
            try
            {
                // ExecuteScalar reads the first column of the first row. A uniqueidentifier
                // arrives as a Guid, whose ToString form of 32 hex digits grouped 8-4-4-4-12 new
                // Guid parses back. Any result not in a GUID format throws FormatException.
                newid = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Passing sqlTran lets the manager leave a caller's transactional connection open; this
                // also runs when ExecuteScalar throws.
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return newid;
        }

        /// <summary>
        /// 从数据库中查询指定主键的一条记录。
        /// </summary>
        public static AssetsTransferDetailModel Select(Guid GassetsTransferDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Stays null when the procedure returns no row, so callers must check for null. If
            // several rows come back, only the first is mapped.
            AssetsTransferDetailModel model = null;
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTransferDetailSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsTransferDetailID", GassetsTransferDetailID);

            // The reader is closed before CloseConnection, so a shared connection can run the
            // next command.
            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                if (iDataReader.Read())
                {
                    model = ConvertDataRowToObject(iDataReader);
                }
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// 查询出主单id对应的所有记录。
        /// </summary>
        public static List<AssetsTransferDetailModel> SelectAllByAssetsTransferID(Guid GassetsTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTransferDetailSelectAllByAssetsTransferID";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // Created before execution and returned empty, never null, when the transfer has no
            // detail rows. Rows keep the order in which the procedure returns them.
            List<AssetsTransferDetailModel> list = new List<AssetsTransferDetailModel>();
            sqlCmd.Parameters.AddWithValue("@GAssetsTransferID", GassetsTransferID);
            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    list.Add(ConvertDataRowToObject(iDataReader));
                }
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// 查询出所有的AssetsTransferDetail。
        /// </summary>
        public static List<AssetsTransferDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Takes no filter, so every detail row is loaded into one in-memory list. It uses the
            // same read loop and the same close order as SelectAllByAssetsTransferID.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTransferDetailSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            List<AssetsTransferDetailModel> list = new List<AssetsTransferDetailModel>();
            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    list.Add(ConvertDataRowToObject(iDataReader));
                }
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return list;
        }

        /// <summary>
        /// 向数据库中修改一条记录。
        /// </summary>
        public static void Update(Guid GassetsTransferDetailID, Guid GassetsTransferID, Guid GchattelsID, string plaqueNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTransferDetailUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsTransferDetailID", GassetsTransferDetailID);
            sqlCmd.Parameters.AddWithValue("@GAssetsTransferID", GassetsTransferID);
            sqlCmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            sqlCmd.Parameters.AddWithValue("@PlaqueNo", plaqueNo);

            try
            {
                // The affected-row count is discarded, so this method does not report whether any
                // row matched the detail GUID.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// 从数据库中删除指定的一条记录。
        /// </summary>
        public static void Delete(Guid GassetsTransferDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTransferDetailDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsTransferDetailID", GassetsTransferDetailID);

            try
            {
                // As with Update, a normal return does not show that a row with this GUID existed.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }
        /// <summary>
        /// 从数据库中删除主单id对应的记录。
        /// </summary>
        public static void DeleteByAssetsTransferID(Guid GassetsTransferID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Deletes by the transfer GUID rather than a detail GUID, so one call may remove many
            // rows or none. Passing a connection and transaction lets it run in the same unit of
            // work as other calls made on that connection.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTransferDetailDeleteByAssetsTransferID";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsTransferID", GassetsTransferID);

            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        #endregion
    }
}
