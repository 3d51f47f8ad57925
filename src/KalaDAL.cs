/*
 * Wraps the usp_tblKala stored procedures for item records. Records are keyed by a Guid GKalaID
 * and can also be found by their KalaNo text. Insert and Update send every field as a parameter,
 * and Insert returns the Guid produced by the procedure. Select, SelectAll and SelectByKalaNo pass
 * reader rows to ConvertDataRowToObject. Every method takes its command from
 * DorsanexConnectionManager.ConfigureCommand and releases it with CloseConnection in finally. A
 * connection passed without a transaction is therefore closed after each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
    public sealed class KalaDAL
    {
        #region Constructors

        /// <summary>
        /// Private so the class, which has only static members, cannot be instantiated.
        /// </summary>
        private KalaDAL()
        {
        }
        #endregion //Constructors

        #region Helper Methods

        /// <summary>
        /// Every result set passed here must contain all the named columns; a missing column makes
        /// the reader indexer throw.
        /// </summary>
        static KalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaModel kalaModel = new KalaModel();

            // A NULL or non-numeric KalaID throws FormatException; a GKalaID that is not Guid text
            // throws from the Guid constructor.
            kalaModel.KalaID = int.Parse(iDataReader["KalaID"].ToString());
            kalaModel.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            kalaModel.KalaNo = (iDataReader["KalaNo"].ToString());
            kalaModel.KalaName = (iDataReader["KalaName"].ToString());
            
			// GGroupID may be NULL, which reads as empty text, so the Guid is parsed only when
			// text is present; otherwise the model keeps its default value.
			if (iDataReader["GGroupID"].ToString() != string.Empty)
				kalaModel.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            // These columns stay text: NULL becomes "" and nothing is parsed, so Length, High,
            // Width and Weight are not checked as numbers.
            kalaModel.vahed1 = (iDataReader["vahed1"].ToString());
            kalaModel.MojodiCtrl = (iDataReader["MojodiCtrl"].ToString());
            kalaModel.FaniNo = (iDataReader["FaniNo"].ToString());
            kalaModel.PeygiriNo = (iDataReader["PeygiriNo"].ToString());
            kalaModel.Length = (iDataReader["Length"].ToString());
            kalaModel.High = (iDataReader["High"].ToString());
            kalaModel.Width = (iDataReader["Width"].ToString());
            kalaModel.Weight = (iDataReader["Weight"].ToString());
            kalaModel.KalaStatus = (iDataReader["KalaStatus"].ToString());
			// HEIGHT, SCALE and barCode are optional integers, so empty text is skipped to avoid
			// int.Parse("") throwing. Non-empty text that is not an integer, or is out of int
			// range, still throws. HEIGHT is a column separate from High.
			if (iDataReader["HEIGHT"].ToString() != string.Empty)
				kalaModel.HEIGHT = int.Parse(iDataReader["HEIGHT"].ToString());
			if (iDataReader["SCALE"].ToString() != string.Empty)
				kalaModel.SCALE = int.Parse(iDataReader["SCALE"].ToString());
			if (iDataReader["barCode"].ToString() != string.Empty)
				kalaModel.barCode = int.Parse(iDataReader["barCode"].ToString());

            // kImage and KalaDesc are written by Insert and Update but are not read into the model
            // here.
            return kalaModel;
        }

        #endregion //Helper Methods

        #region CRUD

        /// <summary>
        /// AddWithValue takes each SQL type from the .NET type: byte[] goes as varbinary, Guid as
        /// uniqueidentifier, int as int and string as nvarchar. GgroupID is a non-nullable Guid, so
        /// a group value is always sent.
        /// </summary>
        public static Guid Insert(string kalaNo, string kalaName, Guid GgroupID, string vahed1, string mojodiCtrl, string faniNo, string peygiriNo, string length, string high, string width, string weight, string kalaStatus,byte[] kImage,int hEIGHT,int sCALE ,int barCode, string kalaDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_tblKalaInsert";
			Cmd.CommandType = CommandType.StoredProcedure;
            
			Cmd.Parameters.AddWithValue("@KalaNo", kalaNo);
			Cmd.Parameters.AddWithValue("@KalaName", kalaName);
			Cmd.Parameters.AddWithValue("@GGroupID", GgroupID);
			Cmd.Parameters.AddWithValue("@vahed1", vahed1);
            Cmd.Parameters.AddWithValue("@MojodiCtrl", mojodiCtrl);
            Cmd.Parameters.AddWithValue("@FaniNo", faniNo);
            Cmd.Parameters.AddWithValue("@PeygiriNo", peygiriNo);
            Cmd.Parameters.AddWithValue("@Length", length);
            Cmd.Parameters.AddWithValue("@High", high);
            Cmd.Parameters.AddWithValue("@Width", width);
            Cmd.Parameters.AddWithValue("@Weight", weight);
            Cmd.Parameters.AddWithValue("@KalaStatus", kalaStatus);
			Cmd.Parameters.AddWithValue("@kImage", kImage);
			Cmd.Parameters.AddWithValue("@HEIGHT", hEIGHT);
			Cmd.Parameters.AddWithValue("@SCALE", sCALE);
			Cmd.Parameters.AddWithValue("@barCode", barCode);
			Cmd.Parameters.AddWithValue("@KalaDesc", kalaDesc);

            Guid Gid;
            try
            {
                // The procedure's first scalar is converted to text and parsed as the new GKalaID;
                // a null scalar throws on ToString, and the finally block still closes the
                // connection.
                Gid = new Guid(Cmd.ExecuteScalar().ToString());
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            return Gid;            
        }

		/// <summary>
		/// Returns null when no item has this Guid; only the first returned row is mapped.
		/// </summary>
		public static KalaModel Select(Guid GkalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			KalaModel kalaModel = null;

			SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
			Cmd.CommandText = "usp_tblKalaSelect";
			Cmd.CommandType = CommandType.StoredProcedure;

			Cmd.Parameters.AddWithValue("@GKalaID", GkalaID);

			try
			{
				IDataReader iDataReader = Cmd.ExecuteReader();

				if (iDataReader.Read())
					kalaModel = ConvertDataRowToObject(iDataReader);

				// Closed before the finally block so a connection kept open by a transaction can
				// run the caller's next command.
				iDataReader.Close();
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
			}

			return kalaModel;
		}

        public static List<KalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_tblKalaSelectAll";
			Cmd.CommandType = CommandType.StoredProcedure;
			
            // Made before the try, so an empty result gives an empty list rather than null.
            List<KalaModel> kalaModelList = new List<KalaModel>();

            try
            {
                IDataReader iDataReader = Cmd.ExecuteReader();
                while (iDataReader.Read())
                    kalaModelList.Add(ConvertDataRowToObject(iDataReader));

                iDataReader.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
            }
            
			return kalaModelList;
        }

        /// <summary>
        /// The key and all field values are sent together, not only the changed ones; the
        /// affected-row count is not read, so an unknown GKalaID returns silently.
        /// </summary>
        public static void Update(Guid GkalaID, string kalaNo, string kalaName, Guid GgroupID, string vahed1, string mojodiCtrl, string faniNo, string peygiriNo, string length, string high, string width, string weight, string kalaStatus,byte[] kImage ,int hEIGHT,int sCALE ,int barCode, string kalaDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_tblKalaUpdate";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@GKalaID", GkalaID);
            Cmd.Parameters.AddWithValue("@KalaNo", kalaNo);
            Cmd.Parameters.AddWithValue("@KalaName", kalaName);
			Cmd.Parameters.AddWithValue("@GGroupID", GgroupID);
			Cmd.Parameters.AddWithValue("@vahed1", vahed1);
			Cmd.Parameters.AddWithValue("@MojodiCtrl", mojodiCtrl);
			Cmd.Parameters.AddWithValue("@FaniNo", faniNo);
			Cmd.Parameters.AddWithValue("@PeygiriNo", peygiriNo);
			Cmd.Parameters.AddWithValue("@Length", length);
			Cmd.Parameters.AddWithValue("@High", high);
			Cmd.Parameters.AddWithValue("@Width", width);
			Cmd.Parameters.AddWithValue("@Weight", weight);
			Cmd.Parameters.AddWithValue("@KalaStatus", kalaStatus);
			Cmd.Parameters.AddWithValue("@kImage", kImage);
			Cmd.Parameters.AddWithValue("@HEIGHT", hEIGHT);
			Cmd.Parameters.AddWithValue("@SCALE", sCALE);
			Cmd.Parameters.AddWithValue("@barCode", barCode);
			Cmd.Parameters.AddWithValue("@KalaDesc", kalaDesc);
			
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
        /// No result is read, so deleting a missing item is not reported.
        /// </summary>
        public static void Delete(Guid GkalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            Cmd.CommandText = "usp_tblKalaDelete";
			Cmd.CommandType = CommandType.StoredProcedure;
            
            Cmd.Parameters.AddWithValue("@GKalaID", GkalaID);
            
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
		/// Looks an item up by its KalaNo text instead of its Guid and returns null when none
		/// matches. If several rows share the number, only the first row the procedure returns is
		/// mapped.
		/// </summary>
		public static KalaModel SelectByKalaNo(string KalaNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			KalaModel kalaModel = null;

			SqlCommand Cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran);
			Cmd.CommandText = "usp_tblKalaSelectByKalaNo";
			Cmd.CommandType = CommandType.StoredProcedure;

			Cmd.Parameters.AddWithValue("@KalaNo", KalaNo);

			try
			{
				IDataReader iDataReader = Cmd.ExecuteReader();

				if (iDataReader.Read())
					kalaModel = ConvertDataRowToObject(iDataReader);

				// Closed before CloseConnection so that, under a transaction, the open connection
				// can take further commands.
				iDataReader.Close();
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(Cmd.Connection, sqlTran);
			}

			return kalaModel;
		}

		#endregion //CRUD
	}
}
