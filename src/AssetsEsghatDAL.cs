/*
 * Reads and writes rows of the AssetsEsghat table with inline parameterized SQL, and
 * ConvertDataRowToObject turns each result row into an AssetsEsghatModel. Every public method gets
 * a command from DorsanexConnectionManager.ConfigureCommand, built from the optional connection,
 * transaction and database name. It then runs one statement and, in a finally block, hands the
 * command's connection and the transaction to CloseConnection, so the same cleanup follows success
 * or an exception. Insert, Update and Delete cover the registration fields, while the GSanadId
 * link is written only by UpdateSanad. A row is therefore created without that link and linked
 * later.
 */
using System;
using System.Collections.Generic;
using DORSANEX.AssetsModel;
using DORSANEX.CommonLibrary;
using System.Data;
using System.Data.SqlClient;

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetsEsghatDAL
    {
        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read. Required
        /// columns (GAssetsEsghatID, both dates, GcbID) are parsed from their text form. A NULL in
        /// any of them becomes an empty string, which the Guid constructor or DateTime.Parse
        /// rejects with FormatException.
        /// </summary>
        private static DORSANEX.AssetsModel.AssetsEsghatModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DORSANEX.AssetsModel.AssetsEsghatModel model = new DORSANEX.AssetsModel.AssetsEsghatModel();
            model.GAssetsEsghatID = new Guid(iDataReader["GAssetsEsghatID"].ToString());
            model.AssetsEsghatNo = iDataReader["AssetsEsghatNo"].ToString();
            model.AssetsEsghatLetterNo = iDataReader["AssetsEsghatLetterNo"].ToString();
            // The date goes to text and back again, and both conversions use the current culture.
            model.DateRegister = DateTime.Parse(iDataReader["DateRegister"].ToString());
            model.DateLetter = DateTime.Parse(iDataReader["DateLetter"].ToString());
            // The letter date in Shamsi form, for DemolitionDAL.DeleteByAssetsEsghatID.
            model.ShamsiDateLetter = AHelper.ToShamsi(model.DateLetter);
            model.GcbID = new Guid(iDataReader["GcbID"].ToString());

            // GstID may be NULL in AssetsEsghat. DBNull.ToString() gives an empty string, so this
            // check leaves GstID at the model's default instead of letting the Guid constructor
            // throw.
            if (iDataReader["GstID"].ToString() != string.Empty)
                model.GstID = new Guid(iDataReader["GstID"].ToString());

            // stName is empty when the LEFT OUTER JOIN finds no Structures row for GstID.
            model.stName = iDataReader["stName"].ToString();
            model.cbName = iDataReader["cbName"].ToString();

            // GSanadId stays NULL until UpdateSanad sets it, so the same empty-string check
            // applies. In that case SanadNo is also empty, because the tblSanad join finds no row.
            if (iDataReader["GSanadID"].ToString() != string.Empty)
                model.GSanadID = new Guid(iDataReader["GSanadID"].ToString());

            model.SanadNo = iDataReader["SanadNo"].ToString();

            return model;
        }

        /// <summary>
        /// Returns the new row's key, which the server generates, so the caller never supplies an
        /// ID. GSanadId is left out of the insert.
        /// </summary>
        public static Guid Insert(string AssetsEsghatNo, string AssetsEsghatLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID, Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // NEWID(), the INSERT and the final SELECT run as one batch, so the value selected is
            // the key of the row just inserted. ExecuteScalar returns it from the first column of
            // the single result row.
            sqlComm.CommandText =
                "DECLARE @GAssetsEsghatID uniqueidentifier \r\n" +
                "SET @GAssetsEsghatID = NEWID(); \r\n" +
                "INSERT INTO [AssetsEsghat] ([GAssetsEsghatID],[AssetsEsghatNo],[AssetsEsghatLetterNo],[DateRegister],[DateLetter],[GcbID],[GstID]) \r\n" +
                "VALUES (@GAssetsEsghatID, @AssetsEsghatNo, @AssetsEsghatLetterNo, @DateRegister, @DateLetter, @GcbID, @GstID) \r\n" +
                "SELECT @GAssetsEsghatID AS GAssetsEsghatID ";

            sqlComm.Parameters.AddWithValue("@AssetsEsghatNo", AssetsEsghatNo);
            sqlComm.Parameters.AddWithValue("@AssetsEsghatLetterNo", AssetsEsghatLetterNo);
            sqlComm.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlComm.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlComm.Parameters.AddWithValue("@GcbID", GcbID);
            sqlComm.Parameters.AddWithValue("@GstID", GstID);

            Guid Gid;
            try
            {
                Gid = new Guid(sqlComm.ExecuteScalar().ToString());
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return Gid;
        }

        /// <summary>
        /// Returns null when no row matches. View_CenterProjects is joined with INNER JOIN, so a
        /// row whose GcbID has no match in that view is not found either. A missing Structures or
        /// tblSanad row only leaves those columns NULL.
        /// </summary>
        public static AssetsEsghatModel Select(Guid GAssetsEsghatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "SELECT dbo.AssetsEsghat.GAssetsEsghatID, dbo.AssetsEsghat.AssetsEsghatNo, dbo.AssetsEsghat.AssetsEsghatLetterNo, \r\n" +
"    dbo.AssetsEsghat.DateRegister, dbo.AssetsEsghat.AssetsEsghatID, dbo.AssetsEsghat.DateLetter, dbo.AssetsEsghat.GcbID, dbo.AssetsEsghat.GstID, \r\n" +
"    View_CenterProjects.SubDetailName AS cbName, dbo.Structures.stName, dbo.AssetsEsghat.GSanadId, tblSanad.SanadNo\r\n" +
"FROM dbo.AssetsEsghat INNER JOIN View_CenterProjects ON dbo.AssetsEsghat.GcbID = View_CenterProjects.GID LEFT OUTER JOIN \r\n" +
"    dbo.Structures ON dbo.AssetsEsghat.GstID = dbo.Structures.GstID LEFT OUTER JOIN \r\n" +
"    dbo.tblSanad ON dbo.AssetsEsghat.GSanadId = tblSanad.GSanadId \r\n" +
"WHERE [GAssetsEsghatID] = @GAssetsEsghatID";

            sqlComm.Parameters.AddWithValue("@GAssetsEsghatID", GAssetsEsghatID);

            // The reader is closed before CloseConnection, so a caller-supplied transaction can run
            // the next command on that connection.
            AssetsEsghatModel model = null;
            try
            {
                IDataReader iDataReader = sqlComm.ExecuteReader();
                if (iDataReader.Read())
                {
                    model = ConvertDataRowToObject(iDataReader);
                }
                iDataReader.Close();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return model;
        }

        public static List<AssetsEsghatModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Uses the same joins as Select without the WHERE clause, so rows whose GcbID has no
            // match in View_CenterProjects are left out of the list too. There is no ORDER BY, so
            // the row order is whatever the server returns. An empty table gives an empty list,
            // not null.
            sqlComm.CommandText = "SELECT dbo.AssetsEsghat.GAssetsEsghatID, dbo.AssetsEsghat.AssetsEsghatNo, dbo.AssetsEsghat.AssetsEsghatLetterNo, \r\n" +
"    dbo.AssetsEsghat.DateRegister, dbo.AssetsEsghat.AssetsEsghatID, dbo.AssetsEsghat.DateLetter, dbo.AssetsEsghat.GcbID, dbo.AssetsEsghat.GstID, \r\n" +
"    View_CenterProjects.SubDetailName AS cbName, dbo.Structures.stName, dbo.AssetsEsghat.GSanadId, tblSanad.SanadNo\r\n" +
"FROM dbo.AssetsEsghat INNER JOIN View_CenterProjects ON dbo.AssetsEsghat.GcbID = View_CenterProjects.GID LEFT OUTER JOIN \r\n" +
"    dbo.Structures ON dbo.AssetsEsghat.GstID = dbo.Structures.GstID LEFT OUTER JOIN \r\n" +
"    dbo.tblSanad ON dbo.AssetsEsghat.GSanadId = tblSanad.GSanadId ";

            List<AssetsEsghatModel> results = new List<AssetsEsghatModel>();
            try
            {
                IDataReader iDataReader = sqlComm.ExecuteReader();
                while (iDataReader.Read())
                {
                    results.Add(ConvertDataRowToObject(iDataReader));
                }
                iDataReader.Close();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
            return results;
        }

        /// <summary>
        /// Overwrites every registration field of the row, GstID included, but leaves GSanadId as
        /// it is. The count from ExecuteNonQuery is discarded, so an ID that matches no row changes
        /// nothing and raises no error.
        /// </summary>
        public static void Update(Guid GAssetsEsghatID, string AssetsEsghatNo, string AssetsEsghatLetterNo, DateTime dateRegister, DateTime dateLetter, Guid GcbID,Guid GstID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "UPDATE [AssetsEsghat] SET [AssetsEsghatNo] = @AssetsEsghatNo,\r\n" +
                                    "                                    [AssetsEsghatLetterNo] = @AssetsEsghatLetterNo, [DateRegister] = @DateRegister,\r\n" +
                                    "                                    [DateLetter] = @DateLetter, [GcbID] = @GcbID,[GstID] = @GstID WHERE [GAssetsEsghatID] = @GAssetsEsghatID";

            sqlComm.Parameters.AddWithValue("@GAssetsEsghatID", GAssetsEsghatID);
            sqlComm.Parameters.AddWithValue("@AssetsEsghatNo", AssetsEsghatNo);
            sqlComm.Parameters.AddWithValue("@AssetsEsghatLetterNo", AssetsEsghatLetterNo);
            sqlComm.Parameters.AddWithValue("@DateRegister", dateRegister);
            sqlComm.Parameters.AddWithValue("@DateLetter", dateLetter);
            sqlComm.Parameters.AddWithValue("@GcbID", GcbID);
            sqlComm.Parameters.AddWithValue("@GstID", GstID);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }

        /// <summary>
        /// As in Update, an ID that matches no row deletes nothing and passes silently.
        /// </summary>
        public static void Delete(Guid GAssetsEsghatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "DELETE FROM [AssetsEsghat] WHERE [GAssetsEsghatID] = @GAssetsEsghatID";

            sqlComm.Parameters.AddWithValue("@GAssetsEsghatID", GAssetsEsghatID);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }
        /// <summary>
        /// Writes only the GSanadId link and leaves the fields set by Insert and Update untouched.
        /// Select and SelectAll then resolve the link to SanadNo through the tblSanad join.
        /// </summary>
        public static void UpdateSanad(Guid GAssetsEsghatID, Guid GSanadId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DORSANEX.AssetsDAL.DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "UPDATE [AssetsEsghat] SET [GSanadId] = @GSanadId WHERE [GAssetsEsghatID] = @GAssetsEsghatID";

            sqlComm.Parameters.AddWithValue("@GAssetsEsghatID", GAssetsEsghatID);
            sqlComm.Parameters.AddWithValue("@GSanadId", GSanadId);

            try
            {
                sqlComm.ExecuteNonQuery();
            }
            finally
            {
                DORSANEX.AssetsDAL.DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            }
        }
    }
}
