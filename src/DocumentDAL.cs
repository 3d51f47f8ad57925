/*
 * Wraps the usp_Document stored procedures for documents with an integer DocumentID, a Guid
 * GDocumentID and a DocumentName. Insert returns the Guid produced by the procedure, and Select,
 * Update and Delete take that Guid as the key. Every method builds its command through
 * DorsanexConnectionManager.ConfigureCommand and releases it through CloseConnection in a finally
 * block. A connection passed without a transaction is therefore closed after each call; only a
 * transaction keeps it open across calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class DocumentDAL
    {
        #region Constructors
        /// <summary>
        /// Private so the all-static class cannot be instantiated.
        /// </summary>
        private DocumentDAL()
        {
        }
        #endregion //Constructors

        #region Helper Methods

        /// <summary>
        /// Both keys are parsed from text: int.Parse throws FormatException on a NULL or
        /// non-numeric DocumentID, and the Guid constructor throws on text that is not a Guid.
        /// </summary>
        static DocumentModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DocumentModel documentModel = new DocumentModel();

            documentModel.DocumentID = int.Parse(iDataReader["DocumentID"].ToString());
            documentModel.GDocumentID = new Guid(iDataReader["GDocumentID"].ToString());
            documentModel.DocumentName = (iDataReader["DocumentName"].ToString());  
            
            return documentModel;
        }

        #endregion //Helper Methods

        #region CRUD

        /// <summary>
        /// The procedure must return the new row's GUID as its first scalar. A null result throws
        /// on ToString; the connection is still closed.
        /// </summary>
        public static Guid Insert(string documentName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // ConfigureCommand builds a new connection only when sqlcon is null; a passed
            // connection that is closed is opened first.
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DocumentInsert";
            Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@DocumentName",documentName);
           
            Guid Gid;
            try
            {
                // ExecuteScalar gives the first column of the first row; going through ToString
                // lets that value be either a uniqueidentifier or Guid text.
                Gid = new Guid(Cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            return Gid;                      
        }

        /// <summary>
        /// Returns null when no document has this Guid; only the first returned row is mapped.
        /// </summary>
        public static DocumentModel Select(Guid GdocumentID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            DocumentModel documentModel = null;

            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DocumentSelect";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@GDocumentID", GdocumentID);
            
            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();

                if (iDataReader.Read())
                    documentModel = ConvertDataRowToObject(iDataReader);
                // Closed before the finally block so an open connection under a transaction can
                // run the caller's next command.
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            return documentModel;
        }

        public static List<DocumentModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DocumentSelectAll";
            Cmd.CommandType = CommandType.StoredProcedure;
			
            // Made before the try, so no rows yields an empty list.
            List<DocumentModel> documentModelList = new List<DocumentModel>();

            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();
                while (iDataReader.Read())
                    documentModelList.Add(ConvertDataRowToObject(iDataReader));
                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            return documentModelList;
        }

        /// <summary>
        /// The Guid selects the row and only the name is sent; the affected-row count is not read.
        /// </summary>
        public static void Update(Guid GdocumentID, string documentName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DocumentUpdate";
            Cmd.CommandType = CommandType.StoredProcedure;
			
            Cmd.Parameters.AddWithValue("@GDocumentID", GdocumentID);
            Cmd.Parameters.AddWithValue("@DocumentName",documentName);
            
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
        /// No result is read, so deleting a Guid that does not exist is not reported.
        /// </summary>
        public static void Delete(Guid GdocumentID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_DocumentDelete";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@GDocumentID", GdocumentID);
            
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
