/*
 * Reads and writes division records through five stored procedures, one per operation, and turns
 * each result row into a ChattelsDivisionModel with one shared mapper. Every public method follows
 * the same sequence: get a command from DorsanexConnectionManager using the caller's optional
 * connection and transaction, set the procedure name and parameters, execute, then hand the
 * command's connection back to the manager in a finally block. Because each method accepts an
 * optional connection and transaction, several calls can share one of each. Callers address a
 * division by its Guid, while the int DivisionID is only read back.
 */
namespace DORSANEX.AssetsDAL
{
    using DORSANEX.AssetsModel;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public sealed class ChattelsDivisionDAL
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated, so it is used only
        /// through its static methods.
        /// </summary>
        private ChattelsDivisionDAL()
        {
        }

        /// <summary>
        /// Maps the row the reader is positioned on, so Read must have returned true first. Each
        /// column is converted through its string form, so every row must hold an integer
        /// DivisionID and a Guid-formatted GDivisionID.
        /// </summary>
        private static ChattelsDivisionModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            return new ChattelsDivisionModel() { 
                DivisionID = int.Parse(iDataReader["DivisionID"].ToString()),
                GDivisionID = new Guid(iDataReader["GDivisionID"].ToString()),
                DivisionName = iDataReader["DivisionName"].ToString()
            };
        }

        /// <summary>
        /// Returns the new division's Guid, taken from the first column of the first row the insert
        /// procedure returns. If the procedure returns no row, ExecuteScalar yields null and the
        /// ToString call throws before any Guid is built.
        /// </summary>
        public static Guid Insert(string divisionName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText = "usp_ChattelsDivisionInsert";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@DivisionName", divisionName);
            Guid guid;
            try
            {
                guid = new Guid(command.ExecuteScalar().ToString());
            }
            finally
            {
                // Placed in finally so the connection goes back to the manager whether the insert
                // succeeds or throws; the caller's transaction is passed along with it.
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return guid;
        }

        public static ChattelsDivisionModel Select(Guid GdivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            ChattelsDivisionModel chattelsDivisionModel = null;
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText = "usp_ChattelsDivisionSelect";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GDivisionID", GdivisionID);
            try
            {
                IDataReader iDataReader = command.ExecuteReader();
                // Only the first row is mapped. With no match the method returns null, and any
                // further rows are ignored.
                if (iDataReader.Read()) chattelsDivisionModel = ConvertDataRowToObject(iDataReader);
                // The reader is closed before the connection is handed back, because an open
                // reader on a shared connection blocks any other command on it.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            return chattelsDivisionModel;
        }

        public static List<ChattelsDivisionModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlCommand.CommandText = "usp_ChattelsDivisionSelectAll";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // The list starts empty, so a procedure that returns no rows gives an empty list
            // rather than null.
            var chattelsDivisionModelList = new List<ChattelsDivisionModel>();
            try
            {
                IDataReader iDataReader = sqlCommand.ExecuteReader();
                while (iDataReader.Read()) chattelsDivisionModelList.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            }
            return chattelsDivisionModelList;
        }

        public static void Update(Guid GdivisionID, string divisionName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText = "usp_ChattelsDivisionUpdate";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GDivisionID", GdivisionID);
            command.Parameters.AddWithValue("@DivisionName", divisionName);
            try
            {
                // The affected-row count is discarded, so updating a Guid that matches no row
                // finishes without an error.
                command.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
        }

        public static void Delete(Guid GdivisionID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText = "usp_ChattelsDivisionDelete";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GDivisionID", GdivisionID);
            try
            {
                // As with Update, deleting a Guid that matches no row raises no error, since the
                // row count is not checked.
                command.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
        }
    }
}
