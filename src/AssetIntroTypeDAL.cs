/*
 * Reads every row of the AssetIntroType table into a list of AssetIntroTypeModel objects. The
 * command comes from DorsanexConnectionManager, and its connection goes back through
 * CloseConnection once reading finishes or fails.
 */
#region

using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

#endregion

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetIntroTypeDAL
    {
        private static AssetIntroTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var assetIntroType = new AssetIntroTypeModel();
            // Only the code is guarded against NULL, since int.Parse on the empty text DBNull
            // gives would throw FormatException. A NULL name simply becomes an empty string.
            if (iDataReader["AssetIntroTypeCode"] != System.DBNull.Value)
                assetIntroType.AssetIntroTypeCode = int.Parse(iDataReader["AssetIntroTypeCode"].ToString());

            assetIntroType.AssetIntroTypeName = iDataReader["AssetIntroTypeName"].ToString();
            return assetIntroType;
        }

        public static List<AssetIntroTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCommand.CommandText = "SELECT * FROM AssetIntroType";
            List<AssetIntroTypeModel> listOfAssets;
            try
            {
                IDataReader irdr = sqlCommand.ExecuteReader();
                // With no rows the loop never runs and the caller gets an empty list, not null.
                listOfAssets = new List<AssetIntroTypeModel>();

                while (irdr.Read())
                {
                    listOfAssets.Add(ConvertDataRowToObject(irdr));
                }
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return listOfAssets;
        }
    }
}
