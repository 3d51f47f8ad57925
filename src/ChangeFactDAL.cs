/*
 * Reads and writes change facts for chattels in SQL Server. Insert, Select, SelectAll, Update and
 * Delete each build a stored-procedure command with DorsanexConnectionManager.ConfigureCommand
 * from the optional connection and transaction, and run it. Each then hands the command's
 * connection and the transaction to CloseConnection in a finally block, so that step runs on
 * success and on exceptions. Select, SelectAll and SelectAllByChattelsID map rows through
 * ConvertDataRowToObject. SelectAllByChattelsIDForMonth instead runs three text queries in order
 * on one command to build a monthly statement: an opening entry, the month's facts and a
 * carried-in price total.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DORSANEX.AssetsModel;
using DORSANEX.CommonLibrary;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Every method is static and takes an optional connection and transaction, both defaulting to
    /// null, and forwards them unchanged to ConfigureCommand and CloseConnection.
    /// </summary>
    public sealed class ChangeFactDAL
    {
        /// <summary>
        /// Maps the current reader row to a ChangeFactModel without any DBNull checks. The ID,
        /// Guid, ChattelsActID and SellPrice columns must therefore hold values: a null column
        /// becomes an empty string through ToString, and int.Parse, decimal.Parse and the Guid
        /// constructor reject that with a FormatException. Null text columns simply become empty
        /// strings.
        /// </summary>
        private static ChangeFactModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChangeFactModel changeFact = new ChangeFactModel();

            changeFact.ChangeFactID = int.Parse(iDataReader["ChangeFactID"].ToString());
            changeFact.GChangeFactID = new Guid(iDataReader["GChangeFactID"].ToString());
            changeFact.GChattelsID = new Guid(iDataReader["GChattelsID"].ToString());
            changeFact.FactDate = iDataReader["FactDate"].ToString();
            // When FactDate is empty, MiladiFactDate keeps its default, because the conversion
            // through AHelper.ToMiladi runs only on a non-empty date string.
            if (!string.IsNullOrEmpty(changeFact.FactDate))
                changeFact.MiladiFactDate = AHelper.ToMiladi(changeFact.FactDate);
            changeFact.GCostCenterID = new Guid(iDataReader["GCostCenterID"].ToString());
            changeFact.CostCenterName = iDataReader["CostCenterName"].ToString();
            changeFact.GStructureID = new Guid(iDataReader["GStructureID"].ToString());
            changeFact.StructureName = iDataReader["StructureName"].ToString();
            changeFact.ChattelsActID = int.Parse(iDataReader["ChattelsActID"].ToString());
            changeFact.ChattelsActName = iDataReader["ChattelsActName"].ToString();
            changeFact.OkNo = iDataReader["OkNo"].ToString();
            changeFact.OkDate = iDataReader["OkDate"].ToString();
            changeFact.GOkPers = new Guid(iDataReader["GOkPers"].ToString());
            changeFact.OkPersName = iDataReader["OkPersName"].ToString();
            changeFact.Description = iDataReader["Description"].ToString();
            changeFact.SellPrice = decimal.Parse(iDataReader["SellPrice"].ToString());
            
            return changeFact;
        }

        /// <summary>
        /// Sends every field except the key to usp_ChangeFactInsert and returns the Guid the
        /// procedure yields as its scalar result. The scalar is turned into text and parsed, so a
        /// missing result or a value that is not a Guid makes the call throw, after the finally
        /// block has released the connection.
        /// </summary>
        public static Guid Insert(Guid GchattelsID, string factDate, Guid GcostCenterID,
            Guid GstructureID, int chattelsActID, string okNo, string okDate, Guid GOkPers,
            string description, decimal sellPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangeFactInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            cmd.Parameters.AddWithValue("@FactDate", factDate);
            cmd.Parameters.AddWithValue("@GCostCenterID", GcostCenterID);
            cmd.Parameters.AddWithValue("@GStructureID", GstructureID);
            cmd.Parameters.AddWithValue("@ChattelsActID", chattelsActID);
            cmd.Parameters.AddWithValue("@OkNo", okNo);
            cmd.Parameters.AddWithValue("@OkDate", okDate);
            cmd.Parameters.AddWithValue("@OkPers", GOkPers);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@SellPrice", sellPrice);

            Guid GchangeFactID;
            try
            {
                GchangeFactID = new Guid(cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return GchangeFactID;
        }

        /// <summary>
        /// Returns the fact whose GChangeFactID matches, or null when the procedure yields no row;
        /// only the first row is read even if more come back.
        /// </summary>
        public static ChangeFactModel Select(Guid GchangeFactID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            ChangeFactModel changeFact = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangeFactSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GChangeFactID", GchangeFactID);

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                if (iDataReader.Read())
                    changeFact = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return changeFact;
        }

        /// <summary>
        /// The filter is a chattels-info Guid, not a chattel Guid. The method returns an empty
        /// list, never null, when no rows match.
        /// </summary>
        public static List<ChangeFactModel> SelectAll(Guid GchattelsInfoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangeFactSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<ChangeFactModel> changeFacts = new List<ChangeFactModel>();

            cmd.Parameters.AddWithValue("@GChattelsInfoID", GchattelsInfoID);

            try
            {
                IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                    changeFacts.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return changeFacts;
        }

        /// <summary>
        /// Overwrites every field of the fact identified by GchangeFactID through
        /// usp_ChangeFactUpdate. The row count from ExecuteNonQuery is ignored, so a key that
        /// matches no row is not reported here.
        /// </summary>
        public static void Update(Guid GchangeFactID, Guid GchattelsID, string factDate, Guid GcostCenterID,
            Guid GstructureID, int chattelsActID, string okNo, string okDate, Guid GOkPers, string description, 
            decimal sellPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangeFactUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GChangeFactID", GchangeFactID);
            cmd.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            cmd.Parameters.AddWithValue("@FactDate", factDate);
            cmd.Parameters.AddWithValue("@GCostCenterID", GcostCenterID);
            cmd.Parameters.AddWithValue("@GStructureID", GstructureID);
            cmd.Parameters.AddWithValue("@ChattelsActID", chattelsActID);
            cmd.Parameters.AddWithValue("@OkNo", okNo);
            cmd.Parameters.AddWithValue("@OkDate", okDate);
            cmd.Parameters.AddWithValue("@GOkPers", GOkPers);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@SellPrice", sellPrice);
            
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
        /// Removes one fact by its Guid; as with Update, the affected-row count is ignored.
        /// </summary>
        public static void Delete(Guid GchangeFactID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_ChangeFactDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GChangeFactID", GchangeFactID);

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
        /// Lists every fact of one chattel from View_ChangeFact as plain SQL text with the Guid
        /// bound as a parameter. No ORDER BY is given, so rows come back in whatever order the view
        /// yields.
        /// </summary>
        public static List<ChangeFactModel> SelectAllByChattelsID(Guid GchattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The row converter also reads the name columns CostCenterName, StructureName,
            // ChattelsActName and OkPersName, which the view joins to each fact.
            com.CommandText = @"SELECT * FROM View_ChangeFact WHERE GChattelsID = @GChattelsID";
            com.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            List<ChangeFactModel> changeFacts;
            try
            {
                IDataReader dataReader = com.ExecuteReader();
                changeFacts = new List<ChangeFactModel>();
                while (dataReader.Read())
                    changeFacts.Add(ConvertDataRowToObject(dataReader));
                dataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return changeFacts;
        }

        /// <summary>
        /// Builds one month's statement for a chattel. The year and month numbers become
        /// zero-padded text bounds that are compared as strings against FactDate, so FactDate must
        /// use the same year/month/day text form for those comparisons to follow date order. The
        /// list starts with at most one opening entry, followed by the month's facts in date order.
        /// The first entry's PayPrice is then replaced with the total carried in from before the
        /// month.
        /// </summary>
        public static List<ChangeFactModel> SelectAllByChattelsIDForMonth(Guid GchattelsID, int ThisYear, int ThisMonth,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // For ThisMonth 8 the start bound is yyyy/08/01. PadLeft keeps months 1 to 9 at two
            // digits, so yyyy/09/.. sorts before yyyy/10/.. when compared as text.
            string FromDate = ThisYear.ToString() + "/" + ThisMonth.ToString().PadLeft(2, '0') + "/01";
            // The end day is 31 for months 1 to 6, 30 for months 7 to 11 and 29 for month 12. For
            // example, ThisMonth 8 gives yyyy/08/30 and ThisMonth 12 gives yyyy/12/29.
            string ToDate = ThisYear.ToString() + "/" + ThisMonth.ToString().PadLeft(2, '0') + (ThisMonth <= 6 ? "/31" : ThisMonth < 12 ? "/30" : "/29");
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // Finds the latest fact strictly before the month; among facts on the same date, the
            // one with the highest ChattelsActID wins. The two left joins keep the fact even when
            // a sub-detail Guid has no matching group, and the name for that group is then null.
            com.CommandText = @"SELECT TOP 1 cf.*, Sdtl5.SubDetailName AS SubDetailName5, Sdtl6.SubDetailName AS SubDetailName6
FROM View_ChattelsFact cf LEFT OUTER JOIN 
	tblSubDetailGroup AS Sdtl5 ON cf.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN 
	tblSubDetailGroup AS Sdtl6 ON cf.GSubDetailID6 = Sdtl6.GSubDetailID
WHERE (GChattelsID = @GChattelsID) AND (FactDate < @FromDate)
ORDER BY FactDate DESC, ChattelsActID DESC";
            com.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            com.Parameters.AddWithValue("@FromDate", FromDate);

            IDataReader dataReader;
            List<ChangeFactModel> changeFacts;
            try
            {
                dataReader = com.ExecuteReader();
                changeFacts = new List<ChangeFactModel>();
                if (dataReader.Read())
                {
                    ChangeFactModel changeFact = new ChangeFactModel();
                    // Unlike ConvertDataRowToObject, this mapping checks DBNull before parsing
                    // each Guid and number, so missing values leave the model's defaults in place.
                    if (dataReader["GChattelsID"] != DBNull.Value)
                        changeFact.GChattelsID = new Guid(dataReader["GChattelsID"].ToString());
                    if (dataReader["ChattelsActID"] != DBNull.Value)
                        changeFact.ChattelsActID = int.Parse(dataReader["ChattelsActID"].ToString());
                    changeFact.ChattelsActName = dataReader["ChattelsActName"].ToString();
                    // The opening entry is dated at the first day of the month rather than at its
                    // own FactDate, so it stands for the state carried into the month.
                    changeFact.FactDate = FromDate;
                    if (!string.IsNullOrEmpty(FromDate))
                        changeFact.MiladiFactDate = AHelper.ToMiladi(FromDate);
                    if (dataReader["PayPrice"] != DBNull.Value)
                        changeFact.PayPrice = decimal.Parse(dataReader["PayPrice"].ToString());
                    if (dataReader["GCostCenterID"] != DBNull.Value)
                        changeFact.GCostCenterID = new Guid(dataReader["GCostCenterID"].ToString());
                    changeFact.CostCenterName = dataReader["CostCenterName"].ToString();
                    if (dataReader["AssetsStatusCode"] != DBNull.Value)
                        changeFact.AssetsStatusCode = int.Parse(dataReader["AssetsStatusCode"].ToString());
                    if (dataReader["GSubDetailID5"] != DBNull.Value)
                        changeFact.GSubDetailID5 = new Guid(dataReader["GSubDetailID5"].ToString());
                    changeFact.SubDetailName5 = dataReader["SubDetailName5"].ToString();
                    if (dataReader["GSubDetailID6"] != DBNull.Value)
                        changeFact.GSubDetailID6 = new Guid(dataReader["GSubDetailID6"].ToString());
                    changeFact.SubDetailName6 = dataReader["SubDetailName6"].ToString();
                    changeFacts.Add(changeFact);
                }
                // The first reader must be closed before the next ExecuteReader on the same
                // connection. A SqlConnection allows only one open reader at a time unless
                // multiple active result sets are enabled.
                dataReader.Close();

                // Between is inclusive at both ends, so facts dated on the first day and on the
                // computed last day are both included.
                com.CommandText = @"SELECT cf.*, Sdtl5.SubDetailName AS SubDetailName5, Sdtl6.SubDetailName AS SubDetailName6
FROM View_ChattelsFact cf LEFT OUTER JOIN 
	tblSubDetailGroup AS Sdtl5 ON cf.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN 
	tblSubDetailGroup AS Sdtl6 ON cf.GSubDetailID6 = Sdtl6.GSubDetailID
WHERE (GChattelsID = @GChattelsID) AND (FactDate Between @FromDate and @ToDate)
ORDER BY FactDate";
                // The command is reused, so Clear removes the earlier parameters before they are
                // added again; otherwise each name would be sent twice.
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@GChattelsID", GchattelsID);
                com.Parameters.AddWithValue("@FromDate", FromDate);
                com.Parameters.AddWithValue("@ToDate", ToDate);
            
                dataReader = com.ExecuteReader();
                while (dataReader.Read())
                {
                    ChangeFactModel changeFact = new ChangeFactModel();
                    if (dataReader["GChattelsID"] != DBNull.Value)
                        changeFact.GChattelsID = new Guid(dataReader["GChattelsID"].ToString());
                    if (dataReader["ChattelsActID"] != DBNull.Value)
                        changeFact.ChattelsActID = int.Parse(dataReader["ChattelsActID"].ToString());
                    changeFact.ChattelsActName = dataReader["ChattelsActName"].ToString();
                    changeFact.FactDate = dataReader["FactDate"].ToString();
                    if (!string.IsNullOrEmpty(changeFact.FactDate))
                        changeFact.MiladiFactDate = AHelper.ToMiladi(changeFact.FactDate);
                    if (dataReader["PayPrice"] != DBNull.Value)
                        changeFact.PayPrice = decimal.Parse(dataReader["PayPrice"].ToString());
                    if (dataReader["GCostCenterID"] != DBNull.Value)
                        changeFact.GCostCenterID = new Guid(dataReader["GCostCenterID"].ToString());
                    changeFact.CostCenterName = dataReader["CostCenterName"].ToString();
                    if (dataReader["AssetsStatusCode"] != DBNull.Value)
                        changeFact.AssetsStatusCode = int.Parse(dataReader["AssetsStatusCode"].ToString());
                    if (dataReader["GSubDetailID5"] != DBNull.Value)
                        changeFact.GSubDetailID5 = new Guid(dataReader["GSubDetailID5"].ToString());
                    changeFact.SubDetailName5 = dataReader["SubDetailName5"].ToString();
                    if (dataReader["GSubDetailID6"] != DBNull.Value)
                        changeFact.GSubDetailID6 = new Guid(dataReader["GSubDetailID6"].ToString());
                    changeFact.SubDetailName6 = dataReader["SubDetailName6"].ToString();
                    changeFacts.Add(changeFact);
                }
                dataReader.Close();

                // Computes the value carried into the month: all PayPrice amounts before the first
                // day, minus all demolition amounts dated before it. Demolition dates go through
                // dbo.MiladiTOShamsi so they can be compared with the text bound. For example,
                // earlier facts paying 1000 and 200 and one earlier demolition of 300 give 900.
                // ISNULL turns an empty side into 0.
                com.CommandText = @"SELECT ISNULL(SUM(PayPrice),0) - ISNULL(SUM([DemolPrice]),0) AS PayPrice
FROM (SELECT PayPrice, 0 AS [DemolPrice] FROM View_ChattelsFact 
	  WHERE View_ChattelsFact.GChattelsID = @GChattelsID
			AND View_ChattelsFact.FactDate < @FirstDate

UNION ALL 

SELECT 0 AS PayPrice, DemolPrice FROM [AssetsDemolitionDetail] 
WHERE [AssetsDemolitionDetail].GChattelsID = @GChattelsID 
	AND dbo.MiladiTOShamsi(DemolDate) < @FirstDate
) T1";
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@GChattelsID", GchattelsID);
                com.Parameters.AddWithValue("@FirstDate", FromDate);
                object scalarObj = com.ExecuteScalar();
                // The total is written to the first list entry. That is the opening entry when the
                // first query found one, and otherwise the earliest fact of the month. With an
                // empty list nothing is set, and a null scalar sets zero.
                if (scalarObj != null)
                {
                    if (changeFacts.Count > 0)
                        changeFacts[0].PayPrice = decimal.Parse(scalarObj.ToString());
                }
                else
                {
                    if (changeFacts.Count > 0)
                        changeFacts[0].PayPrice = decimal.Zero;
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return changeFacts;
        }

        /// <summary>
        /// Returns a lighter ViewChangeFactModel for each row of View_ChattelsFact for the chattel,
        /// copying only four text columns. Null values in those columns become empty strings
        /// through ToString.
        /// </summary>
        public static List<ViewChangeFactModel> SelectByChattelsID(Guid GchattelsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = @"SELECT * FROM View_ChattelsFact WHERE GChattelsID = @GChattelsID";
            com.Parameters.AddWithValue("@GChattelsID", GchattelsID);
            List<ViewChangeFactModel> changeFacts;
            try
            {
                IDataReader dataReader = com.ExecuteReader();
                changeFacts = new List<ViewChangeFactModel>();
                while (dataReader.Read())
                {
                    ViewChangeFactModel changeFact = new ViewChangeFactModel();
                    changeFact.ChattelsActName = dataReader["ChattelsActName"].ToString();
                    changeFact.CostCenterName = dataReader["CostCenterName"].ToString();
                    changeFact.FactDate = dataReader["FactDate"].ToString();
                    changeFact.TahvilGirande = dataReader["TahvilGirande"].ToString();
                    changeFacts.Add(changeFact);
                }
                dataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return changeFacts;
        }
                
    }
}
