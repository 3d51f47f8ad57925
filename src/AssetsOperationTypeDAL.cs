/*
 * Reads every operation type through the usp_AssetsOperationTypeSelectAll stored procedure and
 * maps each returned row to an AssetsOperationTypeModel. The class only has static members and a
 * private constructor. Each call gets its command from DorsanexConnectionManager and hands the
 * connection back to it when done.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsOperationTypeDAL
    {
        private AssetsOperationTypeDAL()
        {
        }

        private static AssetsOperationTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsOperationTypeModel assetsOperationTypeModel = new AssetsOperationTypeModel();

            // The ID is read as text and then parsed. A NULL comes back as DBNull, whose text is
            // empty, so int.Parse throws FormatException, as it does for any non-numeric value.
            assetsOperationTypeModel.AssetsOperationTypeID = int.Parse(iDataReader["AssetsOperationTypeID"].ToString());
            assetsOperationTypeModel.AssetsOperationTypeName = iDataReader["AssetsOperationTypeName"].ToString();

            return assetsOperationTypeModel;
        }

        public static List<AssetsOperationTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCmd.CommandText = "usp_AssetsOperationTypeSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            List<AssetsOperationTypeModel> theList = new List<AssetsOperationTypeModel>();

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();
                while (iDataReader.Read())
                    theList.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                // This runs in finally, so CloseConnection is reached even when ExecuteReader or
                // the mapping throws. The caller's transaction is passed along with the
                // connection.
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return theList;
        }

    }
}
