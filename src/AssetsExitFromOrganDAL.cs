/*
 * Reads and writes asset-exit records through stored procedures and two inline SQL statements,
 * turning each result row into an AssetsExitFromOrganModel with one shared mapper. Insert and
 * Update build the same parameter set. Both send each optional GAccID, GTafzil, CB-suffixed and
 * GSanadID link as SQL NULL when the caller passes Guid.Empty. Select and SelectAll both rely on
 * the mapper, so their procedures must return the same joined column set. UpdateStatus also marks
 * every chattel listed in the record's detail rows, which AssetsExitFromOrganDetailDAL manages,
 * while UpdateSanad writes GSanadID alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DORSANEX.AssetsModel;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;

namespace DORSANEX.AssetsDAL
{
    /// <summary>
    /// Data access for asset exits from the organisation. Every method takes an optional connection
    /// and transaction, hands them to DorsanexConnectionManager.ConfigureCommand, and ends by
    /// passing sqlTran to CloseConnection, so a caller that enlists several calls in one
    /// transaction passes the same pair to each.
    /// </summary>
    public sealed class AssetsExitFromOrganDAL
    {
        /// <summary>
        /// Maps the current row of an open reader to a model. Columns are addressed by name, so the
        /// reader must expose every column used here, including the joined name and code columns; a
        /// missing column makes the indexer throw. Columns tested against DBNull keep the model's
        /// default when NULL. Text columns read without a test turn NULL into an empty string,
        /// because DBNull converts to an empty string.
        /// </summary>
        private static AssetsExitFromOrganModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AssetsExitFromOrganModel model = new AssetsExitFromOrganModel();
            // The integer key, GUID key, both dates, GcbID and ExitStatusCode are parsed without a
            // NULL test. A NULL in any of them becomes an empty string, the parse throws
            // FormatException, and the whole read fails. An ExitStatusCode above 255 throws
            // OverflowException in byte.Parse.
            model.AssetsExitFromOrganID = int.Parse(iDataReader["AssetsExitFromOrganID"].ToString());
            model.GAssetsExitFromOrganID = new Guid(iDataReader["GAssetsExitFromOrganID"].ToString());
            model.AssetsExitFromOrganNo = iDataReader["AssetsExitFromOrganNo"].ToString();
            model.AssetsExitFromOrganLetterNo = iDataReader["AssetsExitFromOrganLetterNo"].ToString();
            // Dates pass through their default text form and back. For a DateTime column both
            // steps use the current culture, so the value round-trips, but that text form drops
            // fractional seconds.
            model.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());
            model.DateLetter = DateTime.Parse(iDataReader["DateLetter"].ToString());
            model.GcbID = new Guid(iDataReader["GcbID"].ToString());
            model.ExitStatusCode = byte.Parse(iDataReader["ExitStatusCode"].ToString());

            // GstID is checked by its text rather than against DBNull, which still catches NULL.
            // stName is taken only when GstID is present, so a row that has stName but no GstID
            // still yields an empty name.
            if (iDataReader["GstID"].ToString() == string.Empty)
            {
                model.GstID = Guid.Empty;
                model.stName = "";
            }
            else
            {
                model.GstID = new Guid(iDataReader["GstID"].ToString());
                model.stName = iDataReader["stName"].ToString();
            }
            // ExitOfOrganizationName is read only together with its GUID. Without the link the
            // name keeps the model's default rather than becoming an empty string.
            if (iDataReader["GExitOfOrganizationID"] != DBNull.Value)
            {
                model.GExitOfOrganizationID = iDataReader["GExitOfOrganizationID"].ToString().ToGuid(Guid.Empty);
                model.ExitOfOrganization = iDataReader["ExitOfOrganizationName"].ToString();
            }
            if (iDataReader["GAccID"] != DBNull.Value)
                model.GAccID = iDataReader["GAccID"].ToString().ToGuid(Guid.Empty);
            // AccName and AccCode, like every Tafzil and CB text pair below, are read whether or
            // not their GUID was NULL, so an unlinked row gets empty strings here.
            model.AccName = iDataReader["AccName"].ToString();
            model.AccCode = iDataReader["AccCode"].ToString();
            if (iDataReader["GTafzilId"] != DBNull.Value)
                model.GTafzilId = iDataReader["GTafzilId"].ToString().ToGuid(Guid.Empty);
            model.TafzilCode = iDataReader["TafzilCode"].ToString();
            model.TafzilName = iDataReader["TafzilName"].ToString();
            if (iDataReader["GTafzil5Id"] != DBNull.Value)
                model.GTafzil5Id = iDataReader["GTafzil5Id"].ToString().ToGuid(Guid.Empty);
            model.TafzilCode5 = iDataReader["TafzilCode5"].ToString();
            model.TafzilName5 = iDataReader["TafzilName5"].ToString();
            if (iDataReader["GTafzil6Id"] != DBNull.Value)
                model.GTafzil6Id = iDataReader["GTafzil6Id"].ToString().ToGuid(Guid.Empty);
            model.TafzilCode6 = iDataReader["TafzilCode6"].ToString();
            model.TafzilName6 = iDataReader["TafzilName6"].ToString();
            if (iDataReader["GAccIDCB"] != DBNull.Value)
                model.GAccIDCB = iDataReader["GAccIDCB"].ToString().ToGuid(Guid.Empty);
            model.AccNameCB = iDataReader["AccNameCB"].ToString();
            model.AccCodeCB = iDataReader["AccCodeCB"].ToString();
            if (iDataReader["GTafzilIdCB"] != DBNull.Value)
                model.GTafzilIdCB = iDataReader["GTafzilIdCB"].ToString().ToGuid(Guid.Empty);
            model.TafzilCodeCB = iDataReader["TafzilCodeCB"].ToString();
            model.TafzilNameCB = iDataReader["TafzilNameCB"].ToString();
            if (iDataReader["GTafzil5IdCB"] != DBNull.Value)
                model.GTafzil5IdCB = iDataReader["GTafzil5IdCB"].ToString().ToGuid(Guid.Empty);
            model.TafzilCode5CB = iDataReader["TafzilCode5CB"].ToString();
            model.TafzilName5CB = iDataReader["TafzilName5CB"].ToString();
            if (iDataReader["GTafzil6IdCB"] != DBNull.Value)
                model.GTafzil6IdCB = iDataReader["GTafzil6IdCB"].ToString().ToGuid(Guid.Empty);
            model.TafzilCode6CB = iDataReader["TafzilCode6CB"].ToString();
            model.TafzilName6CB = iDataReader["TafzilName6CB"].ToString();
            // GSanadID, FinancialYear and ForSale are assigned only when non-NULL; otherwise the
            // model's defaults stand.
            if (iDataReader["GSanadID"] != DBNull.Value)
                model.GSanadID = iDataReader["GSanadID"].ToString().ToGuid(Guid.Empty);
            if (iDataReader["FinancialYear"] != DBNull.Value)
                model.FinancialYear = iDataReader["FinancialYear"].ToString().ToInt(0);
            if (iDataReader["ForSale"] != DBNull.Value)
                model.ForSale = iDataReader["ForSale"].ToString().ToBool(false);
            model.cbName = iDataReader["cbName"].ToString();
            return model;
        }

        /// <summary>
        /// Adds a record through usp_AssetsExitFromOrganInsert and returns the GUID the procedure
        /// gives back as its scalar result. The two texts, both dates, GcbID, GstID,
        /// GExitOfOrganizationID, forSale, ExitStatusCode and FinancialYear are sent as given. Only
        /// the nine links from GAccID through GSanadID can become NULL.
        /// </summary>
        public static Guid Insert(string assetsExitFromOrganNo, string assetsExitFromOrganLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID,
            Guid GstID, byte exitStatusCode, Guid GExitOfOrganizationID, bool forSale,
            Guid GAccID, Guid GTafzilId, Guid GTafzil5Id, Guid GTafzil6Id, Guid GAccIDCB, Guid GTafzilIdCB, Guid GTafzil5IdCB,
            Guid GTafzil6IdCB, Guid GSanadID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@AssetsExitFromOrganNo", assetsExitFromOrganNo);
            sqlCmd.Parameters.AddWithValue("@AssetsExitFromOrganLetterNo", assetsExitFromOrganLetterNo);
            sqlCmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlCmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlCmd.Parameters.AddWithValue("@GcbID", GcbID);
            sqlCmd.Parameters.AddWithValue("@GstID", GstID);
            // Guid.Empty marks a link as not set and is sent as DBNull, so the column stores NULL
            // and ConvertDataRowToObject skips it on read. All nine blocks repeat this pattern, so
            // a new optional link needs its own pair of branches.
            if (GAccID != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GAccID", GAccID);
            else
                sqlCmd.Parameters.AddWithValue("@GAccID", DBNull.Value);
            if (GTafzilId != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzilId", GTafzilId);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzilId", DBNull.Value);
            if (GTafzil5Id != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil5Id", GTafzil5Id);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            if (GTafzil6Id != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil6Id", GTafzil6Id);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            if (GAccIDCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GAccIDCB", GAccIDCB);
            else
                sqlCmd.Parameters.AddWithValue("@GAccIDCB", DBNull.Value);
            if (GTafzilIdCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzilIdCB", GTafzilIdCB);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzilIdCB", DBNull.Value);
            if (GTafzil5IdCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil5IdCB", GTafzil5IdCB);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil5IdCB", DBNull.Value);
            if (GTafzil6IdCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil6IdCB", GTafzil6IdCB);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil6IdCB", DBNull.Value);
            if (GSanadID != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            else
                sqlCmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@GExitOfOrganizationID", GExitOfOrganizationID);
            sqlCmd.Parameters.AddWithValue("@forSale", forSale);
            sqlCmd.Parameters.AddWithValue("@ExitStatusCode", exitStatusCode);
            Guid result;
            try
            {
                // ExecuteScalar returns the first column of the first row, and its text must form
                // a GUID. If the procedure returns no row, the result is null and ToString throws
                // NullReferenceException. Either way the finally block runs before the exception
                // leaves the method.
                result = new Guid(sqlCmd.ExecuteScalar().ToString());
            }
            finally
            {
                // Runs on success and on failure. sqlCmd.Connection is passed instead of sqlcon
                // because sqlcon may be null.
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Fetches one record by its GUID. It returns null when the procedure yields no row and
        /// maps only the first row if it yields several.
        /// </summary>
        public static AssetsExitFromOrganModel Select(Guid GAssetsExitFromOrganID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            AssetsExitFromOrganModel result = null;
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", GAssetsExitFromOrganID);
            try
            {
                IDataReader dataReader = sqlCmd.ExecuteReader();
                if (dataReader.Read())
                    result = ConvertDataRowToObject(dataReader);
                // If mapping throws, this line is skipped and only the finally block runs.
                dataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
            return result;
        }

        /// <summary>
        /// Returns the rows of usp_AssetsExitFromOrganSelectAll in reader order, or an empty list
        /// when there are none. A row that fails to map aborts the call, so no partial list comes
        /// back.
        /// </summary>
        public static List<AssetsExitFromOrganModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            List<AssetsExitFromOrganModel> list = new List<AssetsExitFromOrganModel>();
            try
            {
                IDataReader dataReader = sqlCmd.ExecuteReader();
                while (dataReader.Read())
                { list.Add(ConvertDataRowToObject(dataReader)); }
                dataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return list;
        }


        /// <summary>
        /// Rewrites a whole record by its GUID through usp_AssetsExitFromOrganUpdate, with the same
        /// parameter set and Empty-to-NULL rule as Insert. Passing Guid.Empty for a link therefore
        /// clears it rather than keeping the stored value. The affected-row count from
        /// ExecuteNonQuery is ignored.
        /// </summary>
        public static void Update(Guid GassetsExitFromOrganID, string assetsExitFromOrganNo, string assetsExitFromOrganLetterNo, DateTime dateRegister,
            DateTime dateLetter, Guid GcbID, Guid GstID, byte exitStatusCode, Guid GExitOfOrganizationID, bool forSale,   
           Guid GAccID, Guid GTafzilId, Guid GTafzil5Id, Guid GTafzil6Id, Guid GAccIDCB, Guid GTafzilIdCB, Guid GTafzil5IdCB,
            Guid GTafzil6IdCB, Guid GSanadID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", GassetsExitFromOrganID);
            sqlCmd.Parameters.AddWithValue("@AssetsExitFromOrganNo", assetsExitFromOrganNo);
            sqlCmd.Parameters.AddWithValue("@AssetsExitFromOrganLetterNo", assetsExitFromOrganLetterNo);
            sqlCmd.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlCmd.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlCmd.Parameters.AddWithValue("@GcbID", GcbID);
            sqlCmd.Parameters.AddWithValue("@GstID", GstID);
            if (GAccID != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GAccID", GAccID);
            else
                sqlCmd.Parameters.AddWithValue("@GAccID", DBNull.Value);
            if (GTafzilId != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzilId", GTafzilId);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzilId", DBNull.Value);
            if (GTafzil5Id != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil5Id", GTafzil5Id);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            if (GTafzil6Id != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil6Id", GTafzil6Id);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            if (GAccIDCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GAccIDCB", GAccIDCB);
            else
                sqlCmd.Parameters.AddWithValue("@GAccIDCB", DBNull.Value);
            if (GTafzilIdCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzilIdCB", GTafzilIdCB);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzilIdCB", DBNull.Value);
            if (GTafzil5IdCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil5IdCB", GTafzil5IdCB);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil5IdCB", DBNull.Value);
            if (GTafzil6IdCB != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GTafzil6IdCB", GTafzil6IdCB);
            else
                sqlCmd.Parameters.AddWithValue("@GTafzil6IdCB", DBNull.Value);
            if (GSanadID != Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            else
                sqlCmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@GExitOfOrganizationID", GExitOfOrganizationID);
            sqlCmd.Parameters.AddWithValue("@forSale", forSale);
            sqlCmd.Parameters.AddWithValue("@ExitStatusCode", exitStatusCode);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }


        /// <summary>
        /// Removes a record through usp_AssetsExitFromOrganDelete and ignores the affected-row
        /// count. AssetsExitFromOrganDetailDAL.DeleteByAssetsExitFromOrganID removes detail rows
        /// separately. When both must commit together, pass the same connection and transaction to
        /// both calls.
        /// </summary>
        public static void Delete(Guid GassetsExitFromOrganID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = "usp_AssetsExitFromOrganDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", GassetsExitFromOrganID);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Sets a new ExitStatusCode and, in the same batch, sets AssetsStatusCode to 3 on each
        /// ChattelsInfo row joined through this record's detail rows. Only GAssetsExitFromOrganID
        /// is read from the model. Its ExitStatusCode property is not changed in memory, so a
        /// caller still holding the model must update it there.
        /// </summary>
        public static void UpdateStatus(AssetsExitFromOrganModel CurrentAssetsExitFromOrgan, byte exitStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Plain SQL text, so CommandType stays at its default of Text. The chattel update runs
            // for whatever exitStatusCode is passed, and it changes nothing when the record has no
            // detail rows.
            string query = @"Update AssetsExitFromOrgan Set ExitStatusCode = @ExitStatusCode Where GAssetsExitFromOrganID = @GAssetsExitFromOrganID ;
                                    Update dbo.ChattelsInfo Set AssetsStatusCode = 3  
                                            FROM  dbo.AssetsExitFromOrganDetail INNER JOIN
                                                    dbo.ChattelsInfo ON dbo.AssetsExitFromOrganDetail.GChattelsID = dbo.ChattelsInfo.GChattelsID
                                    Where dbo.AssetsExitFromOrganDetail.GAssetsExitFromOrganID = @GAssetsExitFromOrganID";
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            sqlCmd.CommandText = query;
            // Both statements share this one parameter, so a single value ties the header update
            // and the chattel join to the same record.
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", CurrentAssetsExitFromOrgan.GAssetsExitFromOrganID);
            sqlCmd.Parameters.AddWithValue("@ExitStatusCode", exitStatusCode);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Writes only GSanadID for one record and leaves every other column alone. Unlike Insert
        /// and Update, it sends Guid.Empty as that value, not as NULL. The connection and
        /// transaction have no defaults here, and databaseName goes to the three-argument
        /// ConfigureCommand overload.
        /// </summary>
        public static void UpdateSanad(AssetsExitFromOrganModel assetsExitFrom, SqlConnection sqlCon, SqlTransaction sqlTran, string databaseName)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlCon, sqlTran, databaseName);
            sqlCmd.CommandText = "UPDATE AssetsExitFromOrgan SET GSanadID = @GSanadID WHERE GAssetsExitFromOrganID = @GAssetsExitFromOrganID";
            sqlCmd.Parameters.AddWithValue("@GAssetsExitFromOrganID", assetsExitFrom.GAssetsExitFromOrganID);
            sqlCmd.Parameters.AddWithValue("@GSanadID", assetsExitFrom.GSanadID);
            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }
    }
}
