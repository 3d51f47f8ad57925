/*
 * Maintains records of the transferable kind, each keyed by a byte code that the caller chooses
 * and carrying a name. All five operations call stored procedures and take the caller's optional
 * connection and transaction through DorsanexConnectionManager, handing the connection back to it
 * in a finally block. Reads pass each row through one mapper into ChattelsTransferableModel.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class ChattelsTransferableDAL
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated, so it is used only
        /// through its static methods.
        /// </summary>
        private ChattelsTransferableDAL(){ }

        /// <summary>
        /// تبدیل دیتاردر به شی 
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns></returns>
        private static ChattelsTransferableModel ConvertDataRowToObject(
            IDataReader iDataReader)
        {
            // Maps the row the reader is positioned on. byte.Parse accepts only 0 to 255, so a
            // stored code such as 300 throws OverflowException, and a NULL code gives empty text
            // that throws FormatException.
            ChattelsTransferableModel oTransferable = new ChattelsTransferableModel();

            oTransferable.TransferableCode
                            = byte.Parse(iDataReader["TransferableCode"].ToString());

            oTransferable.TransferableName
                            = iDataReader["TransferableName"].ToString();

            return oTransferable;
        }

        /// <summary>
        /// اضافه کردن قابلیت انتقال
        /// </summary>
        public static void Insert(
           byte transferableCode, string transferableName,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // The key is supplied by the caller rather than generated, so Insert returns nothing.
            // The caller already holds the code to use for later lookups.
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");
            sqlCmd.CommandText = "usp_ChattelsTransferableInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure ;

            // Passing a byte makes AddWithValue infer TinyInt for the parameter, which matches the
            // 0 to 255 range the mapper expects.
            sqlCmd.Parameters.AddWithValue("@TransferableCode", transferableCode);
            sqlCmd.Parameters.AddWithValue("@TransferableName", transferableName);

            try
            {
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                // Placed in finally so the connection is handed back whether the insert succeeds
                // or throws.
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// انتخاب یک قابلیت انتقال از روی کد
        /// </summary>
        public static ChattelsTransferableModel Select(byte transferableCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Stays null unless a row is read, so callers get null for an unknown code.
            ChattelsTransferableModel oTransferable = null;

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");
            sqlCmd.CommandText = "usp_ChattelsTransferableSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@TransferableCode", transferableCode);

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();

                // Only the first row is mapped, and any further rows are ignored.
                if (iDataReader.Read())
                    oTransferable = ConvertDataRowToObject(iDataReader);

                // The reader is closed before the connection is handed back, because an open
                // reader on a shared connection blocks any other command on it.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return oTransferable;
        }

        /// <summary>
        /// /انتخاب تمامی قابلیت های انتقال
        /// <returns></returns>
        public static List<ChattelsTransferableModel> SelectAll(
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");

            sqlCmd.CommandText = "usp_ChattelsTransferableSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            // The list starts empty, so a procedure that returns no rows gives an empty list
            // rather than null.
            List<ChattelsTransferableModel> listChattelsTransferable =
                            new List<ChattelsTransferableModel>();

            try
            {
                IDataReader iDataReader = sqlCmd.ExecuteReader();

                while (iDataReader.Read())
                    listChattelsTransferable.Add(ConvertDataRowToObject(iDataReader)) ;

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }

            return listChattelsTransferable;
        }

        /// <summary>
        /// اصلاح قابلیت انتقال
        /// </summary>
        public static void Update(byte transferableCode, string transferableName, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,"");

            sqlCmd.CommandText = "usp_ChattelsTransferableUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure ;

            // Update sends the same two values as Insert, and the code is the only identifying
            // value in this class.
            sqlCmd.Parameters.AddWithValue("@TransferableCode", transferableCode);
            sqlCmd.Parameters.AddWithValue("@TransferableName", transferableName);

            try
            {
                // The affected-row count is discarded, so updating a code that matches no row
                // finishes without an error.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// حذف قابلیت انتقال
        /// </summary>
        public static void Delete(byte transferableCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            sqlCmd.CommandText = "usp_ChattelsTransferableDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@TransferableCode", transferableCode);

            try
            {
                // Deleting a code that matches no row also raises no error, since the row count is
                // not checked.
                sqlCmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            }
        }

    }
}
