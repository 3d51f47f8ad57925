/*
 * Reads and writes asset type rows through stored procedures, each exposed as a static method on a
 * class that cannot be instantiated. Every method gets a command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection and transaction, binds
 * named parameters and executes. It then releases the connection through CloseConnection in a
 * finally block. Rows are mapped by ConvertDataRowToObject, which reads the type name and three
 * linked Moin records, each carried as a GUID, a code and a name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// AssetsType数据访问类:提供AssetsType表的相关数据库操作方法
    /// 创建日期:2016-1-17
    /// </summary>
    public sealed class AssetsTypeDAL
	{
        /// <summary>
        /// Private, so no code outside the class can create an instance; callers use only the
        /// static methods.
        /// </summary>
        private AssetsTypeDAL()
        {
        }

        #region 内部辅助方法
        /// <summary>
        /// 将DataRow装换为Model对象
        /// </summary>
        static AssetsTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsTypeModel info = new AssetsTypeModel();
            // Five columns go through int.Parse or new Guid and throw FormatException on DBNull,
            // because DBNull's string form is empty. The seven text columns quietly become empty
            // strings instead.
            info.AssetsTypeID = int.Parse(iDataReader["AssetsTypeID"].ToString());
            info.GAssetsTypeID = new Guid(iDataReader["GAssetsTypeID"].ToString());
            info.AssetsTypeName = iDataReader["AssetsTypeName"].ToString();
            // The code and name columns beside each Moin GUID are only read here, since Insert and
            // Update send just the GUIDs. The select procedures must therefore return all three
            // columns for each Moin link.
            info.GAssetsMoinID = new Guid(iDataReader["GAssetsMoinID"].ToString());
            info.AssetsMoinCode = iDataReader["AssetsMoinCode"].ToString();
            info.AssetsMoinName = iDataReader["AssetsMoinName"].ToString();
            info.GDepreciationCostMoinID = new Guid(iDataReader["GDepreciationCostMoinID"].ToString());
            info.DepreciationCostMoinCode = iDataReader["DepreciationCostMoinCode"].ToString();
            info.DepreciationCostMoinName = iDataReader["DepreciationCostMoinName"].ToString();
            info.GDepreciationFullMoinID = new Guid(iDataReader["GDepreciationFullMoinID"].ToString());
            info.DepreciationFullMoinCode = iDataReader["DepreciationFullMoinCode"].ToString();
            info.DepreciationFullMoinName = iDataReader["DepreciationFullMoinName"].ToString();
            return info;
        }
        #endregion

        #region 数据访问方法

        /// <summary>
        /// 向数据库中添加一条新的记录。
        /// </summary>
        public static Guid Insert(string assetsTypeName, Guid GassetsMoinID, Guid GdepreciationCostMoinID, Guid GdepreciationFullMoinID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Only the name and the three Moin GUIDs are sent. Neither the numeric AssetsTypeID
            // nor the new GAssetsTypeID is passed in, so both come from the database side.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTypeInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@AssetsTypeName", assetsTypeName);
            sqlCmd.Parameters.AddWithValue("@GAssetsMoinID", GassetsMoinID);
            sqlCmd.Parameters.AddWithValue("@GDepreciationCostMoinID", GdepreciationCostMoinID);
            sqlCmd.Parameters.AddWithValue("@GDepreciationFullMoinID", GdepreciationFullMoinID);

            // The procedure must return the new category GUID as its scalar result; a null result
            // throws, and the connection is still closed.
            Guid newid;
            try
            {
                // The scalar's string form must be a valid GUID, or new Guid throws
                // FormatException after the insert has already run.
                newid = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return newid;
        }

        /// <summary>
        /// 从数据库中查询指定主键的一条记录。
        /// </summary>
        public static AssetsTypeModel Select(Guid GassetsTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Remains null when no row matches the GUID, and callers must handle that. Extra rows
            // beyond the first are ignored.
            AssetsTypeModel model = null;
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTypeSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsTypeID", GassetsTypeID);

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                if (iDataReader.Read())
                {
                    model = ConvertDataRowToObject(iDataReader);
                }
                // The reader is closed inside the try block so that a shared connection is free
                // for its next command before CloseConnection decides whether to close it.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return model;
        }

        /// <summary>
        /// 查询出所有的AssetsType。
        /// </summary>
        public static List<AssetsTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTypeSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // Returned empty, never null, when the table has no rows. Every row is loaded into
            // memory at once.
            List<AssetsTypeModel> list = new List<AssetsTypeModel>();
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
        public static void Update(Guid GassetsTypeID, string assetsTypeName, Guid GassetsMoinID, Guid GdepreciationCostMoinID, Guid GdepreciationFullMoinID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTypeUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsTypeID", GassetsTypeID);
            sqlCmd.Parameters.AddWithValue("@AssetsTypeName", assetsTypeName);
            sqlCmd.Parameters.AddWithValue("@GAssetsMoinID", GassetsMoinID);
            sqlCmd.Parameters.AddWithValue("@GDepreciationCostMoinID", GdepreciationCostMoinID);
            sqlCmd.Parameters.AddWithValue("@GDepreciationFullMoinID", GdepreciationFullMoinID);

            try
            {
                // The affected-row count is discarded, so an unmatched GAssetsTypeID is not
                // detected by this method.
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
        public static void Delete(Guid GassetsTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsTypeDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GAssetsTypeID", GassetsTypeID);

            // Any foreign-key failure from categories still in use surfaces as a SqlException, and
            // CloseConnection still runs.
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
