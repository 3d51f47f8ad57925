/*
 * Reads every row of the AssetAccKind table into a list of AssetAccKindModel objects, using a
 * command from DorsanexConnectionManager and handing its connection back to that manager once
 * reading ends or fails.
 */
#region

using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

#endregion

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetAccKindDAL
    {
        private static AssetAccKindModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var assetAccKind = new AssetAccKindModel();
            // A NULL code leaves the model's default in place; the name needs no check because
            // DBNull.ToString() yields an empty string.
            if (iDataReader["AssetAccKindCode"] != System.DBNull.Value)
                assetAccKind.AssetAccKindCode = int.Parse(iDataReader["AssetAccKindCode"].ToString());

            assetAccKind.AssetAccKindName = iDataReader["AssetAccKindName"].ToString();
            return assetAccKind;
        }

        public static List<AssetAccKindModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCommand.CommandText = "SELECT * FROM AssetAccKind";
            List<AssetAccKindModel> listOfAssets;
            try
            {
                IDataReader irdr = sqlCommand.ExecuteReader();
                listOfAssets = new List<AssetAccKindModel>();

                while (irdr.Read())
                {
                    listOfAssets.Add(ConvertDataRowToObject(irdr));
                }
                irdr.Close();
            }
            finally
            {
                // This runs in finally, so the connection reaches CloseConnection even when
                // ExecuteReader or a row conversion throws.
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return listOfAssets;
        }
    }
}
