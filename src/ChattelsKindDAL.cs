/*
 * Stores and reads chattel kind records, each linking a kind to a Cost account and an EA account,
 * plus up to three Tafzil detail entries on each side, with a Tafzil kind number for each slot and
 * an optional sub-detail. Reads go through View_ChattelsKind and one mapper that turns each row
 * into a ChattelsKindModel, filling the Guid keys and the code and name columns the view supplies
 * for each linked entry. Insert and Update send inline SQL against the ChattelsKind table with the
 * same set of named parameters, while Delete calls a stored procedure. Every method gets its
 * command from DorsanexConnectionManager and hands the connection back to it in a finally block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class ChattelsKindDAL
    {
        /// <summary>
        /// تبدیل دیتاردر به شی 
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns></returns>
        private static  ChattelsKindModel ConvertDataRowToObject(
            IDataReader iDataReader)
        {
            // Maps the row the reader is positioned on. The key, name and code columns are
            // required, because int.Parse and the Guid constructor would throw on the empty text
            // of a NULL. The optional columns are each guarded by a DBNull check, and one that is
            // NULL keeps the model's initial value.
            ChattelsKindModel chattel = new ChattelsKindModel();

            chattel.ChattelsKindID = int.Parse(iDataReader["ChattelsKindID"].ToString());

            chattel.GChattelsKindID = new Guid(iDataReader["GChattelsKindID"].ToString());

            chattel.ChattelsKindName = iDataReader["ChattelsKindName"].ToString();

            chattel.ChattelsKindCode = iDataReader["ChattelsKindCode"].ToString();

            // The sub-detail key is optional. Its code and name are copied without a check, and
            // DBNull.ToString returns an empty string, so a missing sub-detail shows up as empty
            // text rather than null.
            if (iDataReader["GSubDetailId"] != DBNull.Value)
                chattel.GSubDetailId = new Guid(iDataReader["GSubDetailId"].ToString());
            chattel.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            chattel.SubDetailName = iDataReader["SubDetailName"].ToString();

            // The three Cost kind numbers are checked one by one, so slot 4 can be set while slots
            // 5 and 6 stay at the model's initial value.
            if (iDataReader["CostTafzil4Kind"]!=DBNull.Value)
                chattel.CostTafzil4Kind = int.Parse(iDataReader["CostTafzil4Kind"].ToString());
            if (iDataReader["CostTafzil5Kind"]!=DBNull.Value)
                chattel.CostTafzil5Kind = int.Parse(iDataReader["CostTafzil5Kind"].ToString());
            if (iDataReader["CostTafzil6Kind"] != DBNull.Value)
                chattel.CostTafzil6Kind = int.Parse(iDataReader["CostTafzil6Kind"].ToString());

            if (iDataReader["CostGAccID"] != DBNull.Value)
                chattel.CostGAccID = new Guid(iDataReader["CostGAccID"].ToString());
            // The model's CostGAccCode and CostGAccName are filled from the view's CostAccCode and
            // CostAccName columns, whose names lack the G.
            chattel.CostGAccCode = iDataReader["CostAccCode"].ToString();
            chattel.CostGAccName = iDataReader["CostAccName"].ToString();

            // Each Tafzil slot follows the same rule: the Guid is parsed only when present, while
            // its code and name are always copied as text, empty when the slot is NULL.
            if (iDataReader["CostTafzilID4"] != DBNull.Value)
                chattel.CostTafzilID4 = new Guid(iDataReader["CostTafzilID4"].ToString());
            chattel.CostTafzilID4Code = iDataReader["CostTafzilID4Code"].ToString();
            chattel.CostTafzilID4Name = iDataReader["CostTafzilID4Name"].ToString();

            if (iDataReader["CostTafzilID5"] != DBNull.Value)
                chattel.CostTafzilID5 = new Guid(iDataReader["CostTafzilID5"].ToString());
            chattel.CostTafzilID5Code = iDataReader["CostTafzilID5Code"].ToString();
            chattel.CostTafzilID5Name = iDataReader["CostTafzilID5Name"].ToString();

            if (iDataReader["CostTafzilID6"] != DBNull.Value)
                chattel.CostTafzilID6 = new Guid(iDataReader["CostTafzilID6"].ToString());
            chattel.CostTafzilID6Code = iDataReader["CostTafzilID6Code"].ToString();
            chattel.CostTafzilID6Name = iDataReader["CostTafzilID6Name"].ToString();

            // The EA side repeats the Cost pattern column for column, with kind numbers first,
            // then the account, then the three Tafzil slots.
            if (iDataReader["EATafzil4Kind"] != DBNull.Value)
                chattel.EATafzil4Kind = int.Parse(iDataReader["EATafzil4Kind"].ToString());
            if (iDataReader["EATafzil5Kind"] != DBNull.Value)
                chattel.EATafzil5Kind = int.Parse(iDataReader["EATafzil5Kind"].ToString());
            if (iDataReader["EATafzil6Kind"]!=DBNull.Value )
                chattel.EATafzil6Kind = int.Parse(iDataReader["EATafzil6Kind"].ToString());

            if (iDataReader["EAGAccID"]!=DBNull.Value)
                chattel.EAGAccID = new Guid(iDataReader["EAGAccID"].ToString());
            // As on the Cost side, the EA account's code and name come from the view's EAAccCode
            // and EAAccName columns.
            chattel.EAGAccCode = iDataReader["EAAccCode"].ToString();
            chattel.EAGAccName = iDataReader["EAAccName"].ToString();

            if (iDataReader["EATafzilID4"] != DBNull.Value)
                chattel.EATafzilID4 = new Guid(iDataReader["EATafzilID4"].ToString());
            chattel.EATafzilID4Code = iDataReader["EATafzilID4Code"].ToString();
            chattel.EATafzilID4Name = iDataReader["EATafzilID4Name"].ToString();

            if (iDataReader["EATafzilID5"] != DBNull.Value)
                chattel.EATafzilID5 = new Guid(iDataReader["EATafzilID5"].ToString());
            chattel.EATafzilID5Code = iDataReader["EATafzilID5Code"].ToString();
            chattel.EATafzilID5Name = iDataReader["EATafzilID5Name"].ToString();

            if (iDataReader["EATafzilID6"] != DBNull.Value)
                chattel.EATafzilID6 = new Guid(iDataReader["EATafzilID6"].ToString());
            chattel.EATafzilID6Code = iDataReader["EATafzilID6Code"].ToString();
            chattel.EATafzilID6Name = iDataReader["EATafzilID6Name"].ToString();


            return chattel;
        }

        /// <summary>
        /// Returns only the kinds whose four account keys all resolve in tblCoding, mapped the same
        /// way as SelectAll.
        /// </summary>
        public static List<ChattelsKindModel> SelectAllForSanad(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            
            // Only ck.* is selected, so the four joins with tblCoding act purely as filters. An
            // inner join drops any kind whose CostGAccID, EAGAccID, AssetGAccID or PayableGAccID
            // is NULL or has no tblCoding row. For example, a kind with Cost and EA accounts but
            // no payable account is left out of the list. The asset and payable keys are not
            // mapped into the model. CommandType keeps its default, Text.
            sqlCommand.CommandText = "SELECT ck.*\r\n" +
                                        "FROM [dbo].[View_ChattelsKind] AS ck INNER JOIN\r\n" +
                                            "    dbo.tblCoding AS CCOST ON ck.CostGAccID = CCOST.GAccID INNER JOIN\r\n" +
                                            "    dbo.tblCoding AS CEA ON ck.EAGAccID = CEA.GAccID INNER JOIN\r\n" +
                                            "    dbo.tblCoding AS CAS ON ck.AssetGAccID = CAS.GAccID INNER JOIN\r\n" +
                                            "    dbo.tblCoding AS CPAY ON ck.PayableGAccID = CPAY.GAccID";
            List<ChattelsKindModel> chattelsKindModelList = new List<ChattelsKindModel>();
            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                while (iDataReader.Read()) chattelsKindModelList.Add(ConvertDataRowToObject(iDataReader));
                // The reader is closed before the connection is handed back, because an open
                // reader on a shared connection blocks any other command on it.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return chattelsKindModelList;
        }

        /// <summary>
        /// Inserts a kind and returns the Guid generated on the server. The model's own
        /// GChattelsKindID and ChattelsKindID are not sent.
        /// </summary>
        public static Guid Insert(ChattelsKindModel chattel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The batch creates the key with NEWID, stores it in a variable, inserts the row with
            // it, then selects that same variable as a one-row, one-column result. This lets the
            // row and the returned value carry the identical Guid.
            sqlCommand.CommandText = "DECLARE @GChattelsKindID uniqueidentifier\r\n" +
                                        "SET @GChattelsKindID = NEWID()\r\n\r\n" +
                                        "INSERT INTO [dbo].[ChattelsKind] ([GChattelsKindID], [ChattelsKindCode], [ChattelsKindName], [CostGAccID], [CostTafzilID4], \r\n" +
                                        "        [CostTafzilID5],[CostTafzilID6], [EAGAccID], [EATafzilID4], [EATafzilID5], [EATafzilID6], [CostTafzil4Kind], \r\n" +
                                        "        [CostTafzil5Kind], [CostTafzil6Kind], [EATafzil4Kind], [EATafzil5Kind], [EATafzil6Kind], [GSubDetailId])\r\n" +
                                        "VALUES (@GChattelsKindID, @ChattelsKindCode, @ChattelsKindName, @CostGAccID, @CostTafzilID4, @CostTafzilID5, \r\n" +
                                        "        @CostTafzilID6, @EAGAccID, @EATafzilID4, @EATafzilID5, @EATafzilID6, @CostTafzil4Kind, @CostTafzil5Kind, \r\n" +
                                        "        @CostTafzil6Kind, @EATafzil4Kind, @EATafzil5Kind, @EATafzil6Kind, @GSubDetailId)\r\n\r\n" +
                                        "SELECT @GChattelsKindID AS GChattelsKindID";
            // SqlClient binds text-command parameters by name, so the order they are added in does
            // not have to match the column list. Each placeholder in the SQL still needs a
            // parameter here, or SQL Server rejects the batch for an undeclared variable.
            sqlCommand.Parameters.AddWithValue("@GSubDetailId", chattel.GSubDetailId);
            sqlCommand.Parameters.AddWithValue("@ChattelsKindName", chattel.ChattelsKindName);
            sqlCommand.Parameters.AddWithValue("@ChattelsKindCode", chattel.ChattelsKindCode);
            sqlCommand.Parameters.AddWithValue("@CostGAccID", chattel.CostGAccID);
            sqlCommand.Parameters.AddWithValue("@CostTafzilID4", chattel.CostTafzilID4);
            sqlCommand.Parameters.AddWithValue("@CostTafzilID5", chattel.CostTafzilID5);
            sqlCommand.Parameters.AddWithValue("@CostTafzilID6", chattel.CostTafzilID6);
            sqlCommand.Parameters.AddWithValue("@EAGAccID", chattel.EAGAccID);
            sqlCommand.Parameters.AddWithValue("@EATafzilID4", chattel.EATafzilID4);
            sqlCommand.Parameters.AddWithValue("@EATafzilID5", chattel.EATafzilID5);
            sqlCommand.Parameters.AddWithValue("@EATafzilID6", chattel.EATafzilID6);
            sqlCommand.Parameters.AddWithValue("@CostTafzil4Kind", chattel.CostTafzil4Kind);
            sqlCommand.Parameters.AddWithValue("@CostTafzil5Kind", chattel.CostTafzil5Kind);
            sqlCommand.Parameters.AddWithValue("@CostTafzil6Kind", chattel.CostTafzil6Kind);
            sqlCommand.Parameters.AddWithValue("@EATafzil4Kind", chattel.EATafzil4Kind);
            sqlCommand.Parameters.AddWithValue("@EATafzil5Kind", chattel.EATafzil5Kind);
            sqlCommand.Parameters.AddWithValue("@EATafzil6Kind", chattel.EATafzil6Kind);
            Guid guid;
            try
            {
                // ExecuteScalar returns the selected uniqueidentifier, and its string form is
                // parsed back into a Guid for the caller.
                guid = new Guid(sqlCommand.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return guid;
        }

        /// <summary>
        /// Looks a kind up in the view by its Guid. It returns null when no row matches and
        /// otherwise maps only the first row.
        /// </summary>
        public static ChattelsKindModel Select(Guid GChattelsKindID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // No CommandType is set, so this runs as a text query with the key bound as a
            // parameter.
            command.CommandText = "SELECT * FROM [View_ChattelsKind] WHERE [GChattelsKindID] = @GChattelsKindID";
            command.Parameters.AddWithValue("@GChattelsKindID", GChattelsKindID);
            ChattelsKindModel chattelsKindModel = null;
            try
            {
                IDataReader iDataReader = command.ExecuteReader();
                if(iDataReader.Read()) 
                    chattelsKindModel = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
            }
            finally
            {
                // Placed in finally so the connection is handed back even if the reader or the
                // mapper throws.
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return chattelsKindModel;
        }

        public static List<ChattelsKindModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Reads every row of the view without the tblCoding filter that SelectAllForSanad
            // applies, so kinds with missing or unknown accounts are included.
            sqlCommand.CommandText = "SELECT * FROM [View_ChattelsKind] ";
            // The list starts empty, so an empty view gives an empty list rather than null.
            List<ChattelsKindModel> chattelsKindModelList = new List<ChattelsKindModel>();
            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                while (iDataReader.Read()) chattelsKindModelList.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return chattelsKindModelList;
        }

        /// <summary>
        /// Overwrites all seventeen data columns of the kind identified by chattel.GChattelsKindID
        /// with the model's current values. A caller changing one field must pass a fully loaded
        /// model, because any property left unset is written over the stored value.
        /// </summary>
        public static void Update(ChattelsKindModel chattel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            string sqlStr = "" +
                        "UPDATE [dbo].[ChattelsKind]\r\n" +
                        "SET [ChattelsKindName] = @ChattelsKindName\r\n" +
                        "    ,[ChattelsKindCode] = @ChattelsKindCode\r\n" +
                        "    ,[CostGAccID] = @CostGAccID\r\n" +
                        "    ,[CostTafzilID4] = @CostTafzilID4\r\n" +
                        "    ,[CostTafzilID5] = @CostTafzilID5\r\n" +
                        "    ,[CostTafzilID6] = @CostTafzilID6\r\n" +
                        "    ,[EAGAccID] = @EAGAccID\r\n" +
                        "    ,[EATafzilID4] = @EATafzilID4\r\n" +
                        "    ,[EATafzilID5] = @EATafzilID5\r\n" +
                        "    ,[EATafzilID6] = @EATafzilID6\r\n" +
                        "    ,[CostTafzil4Kind] = @CostTafzil4Kind\r\n" +
                        "    ,[CostTafzil5Kind] = @CostTafzil5Kind\r\n" +
                        "    ,[CostTafzil6Kind] = @CostTafzil6Kind\r\n" +
                        "    ,[EATafzil4Kind] = @EATafzil4Kind\r\n" +
                        "    ,[EATafzil5Kind] = @EATafzil5Kind\r\n" +
                        "    ,[EATafzil6Kind] = @EATafzil6Kind\r\n" +
                        "    ,[GSubDetailId] = @GSubDetailId\r\n" +
                        "WHERE GChattelsKindID = @GChattelsKindID ";
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            sqlCmd.CommandText = sqlStr;

            // The key comes from the model itself. If no row has that Guid, nothing changes and no
            // error is raised, since the affected-row count is discarded.
            sqlCmd.Parameters.AddWithValue("@GChattelsKindID", chattel.GChattelsKindID);
            sqlCmd.Parameters.AddWithValue("@GSubDetailId", chattel.GSubDetailId);
            sqlCmd.Parameters.AddWithValue("@ChattelsKindName", chattel.ChattelsKindName);
            sqlCmd.Parameters.AddWithValue("@ChattelsKindCode", chattel.ChattelsKindCode);
            sqlCmd.Parameters.AddWithValue("@CostGAccID", chattel.CostGAccID);
            sqlCmd.Parameters.AddWithValue("@CostTafzilID4", chattel.CostTafzilID4);
            sqlCmd.Parameters.AddWithValue("@CostTafzilID5", chattel.CostTafzilID5);
            sqlCmd.Parameters.AddWithValue("@CostTafzilID6", chattel.CostTafzilID6);
            sqlCmd.Parameters.AddWithValue("@EAGAccID", chattel.EAGAccID);
            sqlCmd.Parameters.AddWithValue("@EATafzilID4", chattel.EATafzilID4);
            sqlCmd.Parameters.AddWithValue("@EATafzilID5", chattel.EATafzilID5);
            sqlCmd.Parameters.AddWithValue("@EATafzilID6", chattel.EATafzilID6);
            sqlCmd.Parameters.AddWithValue("@CostTafzil4Kind", chattel.CostTafzil4Kind);
            sqlCmd.Parameters.AddWithValue("@CostTafzil5Kind", chattel.CostTafzil5Kind);
            sqlCmd.Parameters.AddWithValue("@CostTafzil6Kind", chattel.CostTafzil6Kind);
            sqlCmd.Parameters.AddWithValue("@EATafzil4Kind", chattel.EATafzil4Kind);
            sqlCmd.Parameters.AddWithValue("@EATafzil5Kind", chattel.EATafzil5Kind);
            sqlCmd.Parameters.AddWithValue("@EATafzil6Kind", chattel.EATafzil6Kind);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        public static void Delete(Guid GChattelsKindID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            // Unlike Insert and Update, Delete calls a stored procedure. CommandType is set to
            // StoredProcedure so the name is called as a procedure with @GChattelsKindID bound to
            // its parameter.
            sqlCmd.CommandText = "usp_ChattelsKindDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GChattelsKindID", GChattelsKindID);
            try
            {
                // As with Update, a Guid that matches no row raises no error here.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }
    }
}
