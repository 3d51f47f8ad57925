/*
 * Lists the sanad rows of one financial year with OperKind 252 through a single SQL query. Each
 * row comes back with its debit and credit totals, month name, and creator and approver names, and
 * is mapped into an all-string AsnadAssetsModel. The connection is closed afterwards unless a
 * transaction was passed.
 */
using DORSANEX.AssetsModel;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DORSANEX.AssetsDAL
{
    public class AsnadAssetsDAL
    {
        /// <summary>
        /// DatabaseName is used only when sqlcon is null and a new connection has to be built.
        /// </summary>
        public static List<AsnadAssetsModel> SelectAll(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The month code is characters 6–7 of SanadDate. OUTER APPLY sums every tblSanadrad
            // line of the same GSanadID, so a sanad without lines still appears with NULL sums and
            // Remain. LEFT JOINs keep unmatched creators, approvers and months, and NULL MonthCode
            // sorts first.
            Cmd.CommandText = @"
SELECT SUBSTRING(SanadDate, 6, 2) AS MontCode, Mn.[MonthName], SanadDate, SanadNo, SanadDesc, SumDebit, SumCredit, 
	SumDebit - SumCredit AS Remain, Cr.uName AS CreatedByName, CreatedDate, OO.uName AS OkByName, OkDate
FROM tblSanad LEFT OUTER JOIN 
	TUA_User AS Cr ON tblSanad.CreatedBy = Cr.GuCode LEFT OUTER JOIN 
	[Month] AS Mn ON SUBSTRING(SanadDate, 6, 2) = Mn.MonthCode LEFT OUTER JOIN 
	TUA_User AS OO ON tblSanad.OkBy = OO.GuCode OUTER APPLY
	(SELECT SUM(Debit) AS SumDebit, SUM(Credit) AS SumCredit FROM tblSanadrad WHERE tblSanad.GSanadID = tblSanadrad.GSanadID) AS Srad
WHERE OperKind = 252
	AND FinancialYear = @FinancialYear
ORDER BY MonthCode";
            Cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<AsnadAssetsModel> AsnadModelList;
            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();
                AsnadModelList = new List<AsnadAssetsModel>();
                while (iDataReader.Read())
                    AsnadModelList.Add(ConvertDataRowToObject(iDataReader));

                // Under a transaction the connection stays open, and an unclosed reader would
                // block the caller's next command on it.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }

            return AsnadModelList;
        }

        static AsnadAssetsModel ConvertDataRowToObject(IDataReader dr)
        {
            AsnadAssetsModel AsnadModel = new AsnadAssetsModel();
            // DBNull.ToString() yields an empty string, so NULL columns become "" instead of
            // throwing.
            AsnadModel.SanadNo = dr["SanadNo"].ToString();
            AsnadModel.MontCode = dr["MontCode"].ToString();
            AsnadModel.MonthName = dr["MonthName"].ToString();
            AsnadModel.SanadDate = dr["SanadDate"].ToString();
            AsnadModel.SanadDesc = dr["SanadDesc"].ToString();
            AsnadModel.SumDebit = dr["SumDebit"].ToString();
            AsnadModel.SumCredit = dr["SumCredit"].ToString();
            AsnadModel.Remain = dr["Remain"].ToString();
            AsnadModel.CreatedByName = dr["CreatedByName"].ToString();
            AsnadModel.CreatedDate = dr["CreatedDate"].ToString();
            AsnadModel.OkByName = dr["OkByName"].ToString();
            AsnadModel.OkDate = dr["OkDate"].ToString();
            return AsnadModel;
        }
    }
}
