/*
 * Wraps the usp_DemolType stored procedures for rows keyed by a one-byte DemolTypeCode with a
 * DemolTypeName. Each method gets a command from DorsanexConnectionManager.ConfigureCommand, sets
 * the procedure and parameters, and executes it. In a finally block it hands the connection to
 * CloseConnection, which closes it only when no transaction was given. Reads go through
 * ConvertDataRowToObject, one reader row per model.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class DemolTypeDAL
    {
        /// <summary>
        /// The code is read as text and parsed, so a NULL code (empty text) throws FormatException
        /// and a value above 255 throws OverflowException.
        /// </summary>
        static DemolTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DemolTypeModel demolTypeModel = new DemolTypeModel();

            demolTypeModel.DemolTypeCode = byte.Parse(iDataReader["DemolTypeCode"].ToString());
            demolTypeModel.DemolTypeName = (iDataReader["DemolTypeName"].ToString());
            return demolTypeModel;
        }

        #region CRUD

        /// <summary>
        /// The caller chooses the code; it is passed to the procedure without any check here.
        /// </summary>
        public static void Insert(byte demolTypeCode, string demolTypeName , SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DemolTypeInsert";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@DemolTypeCode", demolTypeCode);
            Cmd.Parameters.AddWithValue("@DemolTypeName", demolTypeName);
            
            try
            {
                Cmd.ExecuteNonQuery();
            }
            finally
            {
                // A connection the caller passed in is closed here too, as long as no transaction
                // came with it.
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Returns null when no row matches; if several rows come back, only the first is read.
        /// </summary>
        public static DemolTypeModel Select(byte demolTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            DemolTypeModel demolTypeModel = null;

            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DemolTypeSelect";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@DemolTypeCode", demolTypeCode);
            
            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();

                if (iDataReader.Read())
                    demolTypeModel = ConvertDataRowToObject(iDataReader);

                // Closed before CloseConnection so that, under a transaction, the still-open
                // connection is free for the caller's next command.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            
            return demolTypeModel;
        }

        public static List<DemolTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DemolTypeSelectAll";
			Cmd.CommandType = CommandType.StoredProcedure;
			
            // Created before the try, so a procedure that returns no rows yields an empty list
            // rather than null.
            List<DemolTypeModel> demolTypeModelList = new List<DemolTypeModel>();
            
            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();
                while (iDataReader.Read())
                    demolTypeModelList.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            
            return demolTypeModelList;
        }

        /// <summary>
        /// Both values are sent as given and the affected-row count is not read, so an unknown code
        /// returns without error.
        /// </summary>
        public static void Update(byte demolTypeCode, string demolTypeName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DemolTypeUpdate";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@DemolTypeCode", demolTypeCode);
            Cmd.Parameters.AddWithValue("@DemolTypeName", demolTypeName);
            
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
        /// As with Update, nothing reports whether a row was actually removed.
        /// </summary>
        public static void Delete(byte demolTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DemolTypeDelete";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@DemolTypeCode", demolTypeCode);
            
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
