/*
 * Wraps the usp_ExitOfOrganization stored procedures for records with an integer
 * ExitOfOrganizationID, a Guid GExitOfOrganizationID and a name. Insert returns the new Guid from
 * the procedure's scalar result, and Select, Update and Delete take that Guid as their key. Each
 * method builds its command through DorsanexConnectionManager.ConfigureCommand, runs it inside
 * try, and calls CloseConnection in finally. The connection therefore closes even when the call
 * throws, unless a transaction was supplied. Rows read by Select and SelectAll are mapped by
 * ConvertDataRowToObject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class ExitOfOrganizationDAL
    {
        #region Constructors

        /// <summary>
        /// Private so the class, which has only static members, cannot be instantiated.
        /// </summary>
        private ExitOfOrganizationDAL()
        {
        }

        #endregion //Constructors

        #region Helper Methods

        /// <summary>
        /// Columns are looked up by name, so the procedures must return ExitOfOrganizationID,
        /// GExitOfOrganizationID and ExitOfOrganizationName. A NULL or non-numeric ID throws
        /// FormatException from int.Parse, and non-Guid text throws from the Guid constructor.
        /// </summary>
        static ExitOfOrganizationModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ExitOfOrganizationModel exitOfOrganizationModel = new ExitOfOrganizationModel();

            exitOfOrganizationModel.ExitOfOrganizationID = int.Parse(iDataReader["ExitOfOrganizationID"].ToString());
            exitOfOrganizationModel.GExitOfOrganizationID = new Guid(iDataReader["GExitOfOrganizationID"].ToString());
            exitOfOrganizationModel.ExitOfOrganizationName = (iDataReader["ExitOfOrganizationName"].ToString());
            
            return exitOfOrganizationModel;
        }

        #endregion //Helper Methods

        #region CRUD

        public static Guid Insert(string exitOfOrganizationName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_ExitOfOrganizationInsert";
            Cmd.CommandType = CommandType.StoredProcedure;
            
            // Only the name is sent; the procedure produces both keys.
            Cmd.Parameters.AddWithValue("@ExitOfOrganizationName",exitOfOrganizationName);
            Guid Gid;
            try
            {
                // A null scalar (no row returned) throws NullReferenceException on ToString; the
                // finally block still closes the connection.
                Gid = new Guid(Cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            return Gid;
        }

        /// <summary>
        /// Returns null when nothing matches the Guid; if the procedure returns several rows, only
        /// the first is mapped.
        /// </summary>
        public static ExitOfOrganizationModel Select(Guid GexitOfOrganizationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            ExitOfOrganizationModel exitOfOrganizationModel = null;

            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_ExitOfOrganizationSelect";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@GExitOfOrganizationID", GexitOfOrganizationID);
            
            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();

                if (iDataReader.Read())
                    exitOfOrganizationModel = ConvertDataRowToObject(iDataReader);
                // Closing here frees a connection that stays open under a transaction for the
                // caller's next command.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            return exitOfOrganizationModel;
        }

        public static List<ExitOfOrganizationModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_ExitOfOrganizationSelectAll";
			Cmd.CommandType = CommandType.StoredProcedure;

            List<ExitOfOrganizationModel> exitOfOrganizationModelList;
            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();
                // Created only after ExecuteReader succeeds; if execution throws, the exception
                // propagates and no list is returned.
                exitOfOrganizationModelList = new List<ExitOfOrganizationModel>();
                while (iDataReader.Read())
                    exitOfOrganizationModelList.Add(ConvertDataRowToObject(iDataReader));
            
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            return exitOfOrganizationModelList;
        }

        /// <summary>
        /// The Guid selects the row and the new name replaces the stored one; the affected-row
        /// count is not read, so an unknown Guid passes silently.
        /// </summary>
        public static void Update(Guid GexitOfOrganizationID, string exitOfOrganizationName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_ExitOfOrganizationUpdate";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@GExitOfOrganizationID", GexitOfOrganizationID);
            Cmd.Parameters.AddWithValue("@ExitOfOrganizationName",exitOfOrganizationName);
            
            try
            {
                Cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Nothing is read back, so a call for a Guid that does not exist completes without error.
        /// </summary>
        public static void Delete(Guid GexitOfOrganizationID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_ExitOfOrganizationDelete";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@GExitOfOrganizationID", GexitOfOrganizationID);
            
            try
            {
                Cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
        }

        #endregion //CRUD
    }
}
