/*
 * Reads and writes AssetCodingSanad rows through the usp_AssetCodingSanad stored procedures and
 * turns each result row into an AssetCodingSanadModel. Each public method follows the same path:
 * it gets a command from DorsanexConnectionManager.ConfigureCommand with the caller's optional
 * connection and transaction, sets the procedure name and parameters, executes, and hands the
 * connection to CloseConnection in a finally block. The single-row and list readers share one row
 * mapper, ConvertDataRowToObject, so every procedure they call must return all the columns it
 * reads. Writes send only the code and id fields; the name and code text fields are read, never
 * sent.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

#endregion

namespace DORSANEX.AssetsDAL
{
    public sealed class AssetCodingSanadDAL
    {
        /// <summary>
        /// Copies one reader row into a new model. Code and id columns are set only when not
        /// DBNull, so a NULL leaves the model's default value. Text columns are copied without a
        /// check, because DBNull.ToString() returns an empty string. A column name missing from the
        /// result set makes the reader indexer throw, so a procedure must return every column named
        /// here, even ones it leaves NULL.
        /// </summary>
        private static AssetCodingSanadModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var AssetCodingSanad = new AssetCodingSanadModel();

            if (iDataReader["AssetCodingSanadId"] != System.DBNull.Value)
                AssetCodingSanad.AssetCodingSanadId = new Guid(iDataReader["AssetCodingSanadId"].ToString());

            if (iDataReader["AssetAccKindCode"] != System.DBNull.Value)
                AssetCodingSanad.AssetAccKindCode = int.Parse(iDataReader["AssetAccKindCode"].ToString());
            AssetCodingSanad.AssetAccKindName = iDataReader["AssetAccKindName"].ToString();

            if (iDataReader["AssetIntroTypeCode"] != System.DBNull.Value)
                AssetCodingSanad.AssetIntroTypeCode = int.Parse(iDataReader["AssetIntroTypeCode"].ToString());
            AssetCodingSanad.AssetIntroTypeName = iDataReader["AssetIntroTypeName"].ToString();

            if (iDataReader["GKindId"] != System.DBNull.Value)
                AssetCodingSanad.GKindId = new Guid(iDataReader["GKindId"].ToString());

            if (iDataReader["GAccId"] != System.DBNull.Value)
                AssetCodingSanad.GAccId = new Guid(iDataReader["GAccId"].ToString());
            AssetCodingSanad.AccCode = iDataReader["AccCode"].ToString();
            AssetCodingSanad.AccName = iDataReader["AccName"].ToString();

            // Each tafzil level (4, 5 and 6) follows the same pattern: the kind is an int, the id
            // is a Guid, and the id's code and name are text.
            if (iDataReader["Tafzil4Kind"] != System.DBNull.Value)
                AssetCodingSanad.Tafzil4Kind = int.Parse(iDataReader["Tafzil4Kind"].ToString());

            if (iDataReader["Tafzil5Kind"] != System.DBNull.Value)
                AssetCodingSanad.Tafzil5Kind = int.Parse(iDataReader["Tafzil5Kind"].ToString());

            if (iDataReader["Tafzil6Kind"] != System.DBNull.Value)
                AssetCodingSanad.Tafzil6Kind = int.Parse(iDataReader["Tafzil6Kind"].ToString());

            if (iDataReader["TafzilID4"] != System.DBNull.Value)
                AssetCodingSanad.TafzilID4 = new Guid(iDataReader["TafzilID4"].ToString());
            AssetCodingSanad.TafzilID4Code = iDataReader["TafzilID4Code"].ToString();
            AssetCodingSanad.TafzilID4Name = iDataReader["TafzilID4Name"].ToString();

            if (iDataReader["TafzilID5"] != System.DBNull.Value)
                AssetCodingSanad.TafzilID5 = new Guid(iDataReader["TafzilID5"].ToString());
            AssetCodingSanad.TafzilID5Code = iDataReader["TafzilID5Code"].ToString();
            AssetCodingSanad.TafzilID5Name = iDataReader["TafzilID5Name"].ToString();

            if (iDataReader["TafzilID6"] != System.DBNull.Value)
                AssetCodingSanad.TafzilID6 = new Guid(iDataReader["TafzilID6"].ToString());
            AssetCodingSanad.TafzilID6Code = iDataReader["TafzilID6Code"].ToString();
            AssetCodingSanad.TafzilID6Name = iDataReader["TafzilID6Name"].ToString();

            return AssetCodingSanad;
        }

        /// <summary>
        /// Sends the ten code and id fields to usp_AssetCodingSanadInsert and returns the new row's
        /// id, taken from the first column of the first row the procedure returns.
        /// AssetCodingSanadId on the model is neither sent nor updated, so callers must use the
        /// return value.
        /// </summary>
        public static Guid Insert(AssetCodingSanadModel AssetCodingSanad, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            // The optional connection and transaction let several DAL calls share one transaction.
            // When both are null, the choice of connection is left to ConfigureCommand.
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers each parameter's SQL type from the .NET value, so ints go as int
            // and Guids as uniqueidentifier. Changing a model property's type changes what the
            // procedure receives.
            cmd.Parameters.AddWithValue("@AssetAccKindCode", AssetCodingSanad.AssetAccKindCode);
            cmd.Parameters.AddWithValue("@AssetIntroTypeCode", AssetCodingSanad.AssetIntroTypeCode);
            cmd.Parameters.AddWithValue("@GKindId", AssetCodingSanad.GKindId);
            cmd.Parameters.AddWithValue("@GAccId", AssetCodingSanad.GAccId);
            cmd.Parameters.AddWithValue("@Tafzil4Kind", AssetCodingSanad.Tafzil4Kind);
            cmd.Parameters.AddWithValue("@Tafzil5Kind", AssetCodingSanad.Tafzil5Kind);
            cmd.Parameters.AddWithValue("@Tafzil6Kind", AssetCodingSanad.Tafzil6Kind);
            cmd.Parameters.AddWithValue("@TafzilID4", AssetCodingSanad.TafzilID4);
            cmd.Parameters.AddWithValue("@TafzilID5", AssetCodingSanad.TafzilID5);
            cmd.Parameters.AddWithValue("@TafzilID6", AssetCodingSanad.TafzilID6);
            Guid guidAssetCodingSanadId;
            try
            {
                // When the procedure returns no row, Convert.ToString turns the null scalar into
                // an empty string and new Guid then throws FormatException. The procedure must
                // therefore select the new id.
                guidAssetCodingSanadId = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return guidAssetCodingSanadId;
        }

        /// <summary>
        /// Returns null when the procedure yields no row; if it yields several, only the first is
        /// mapped.
        /// </summary>
        public static AssetCodingSanadModel Select(Guid AssetCodingSanadId, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssetCodingSanadId", AssetCodingSanadId);
            AssetCodingSanadModel AssetCodingSanad;
            try
            {
                // The reader is consumed inside the try because CloseConnection in finally would
                // leave it nothing to read afterwards.
                IDataReader irdr = cmd.ExecuteReader();
                AssetCodingSanad = null;
                if (irdr.Read())
                    AssetCodingSanad = ConvertDataRowToObject(irdr);
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetCodingSanad;
        }

        /// <summary>
        /// Filters by account kind code and intro type code inside the procedure. When nothing
        /// matches, the result is an empty list, not null.
        /// </summary>
        public static List<AssetCodingSanadModel> SelectByData(int AssetAccKindCode, int AssetIntroTypeCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadSelectByData";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssetAccKindCode", AssetAccKindCode);
            cmd.Parameters.AddWithValue("@AssetIntroTypeCode", AssetIntroTypeCode);
            List<AssetCodingSanadModel> AssetCodingSanads;
            try
            {
                IDataReader irdr = cmd.ExecuteReader();
                AssetCodingSanads = new List<AssetCodingSanadModel>();
                while (irdr.Read())
                    AssetCodingSanads.Add(ConvertDataRowToObject(irdr));
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetCodingSanads;
        }

        /// <summary>
        /// Uses the same filter as SelectByData, but through usp_AssetCodingSanadSelectForEntry.
        /// Its rows must also carry a kindName column that the shared mapper does not read.
        /// </summary>
        public static List<AssetCodingSanadModel> SelectForEntry(int AssetAccKindCode, int AssetIntroTypeCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadSelectForEntry";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssetAccKindCode", AssetAccKindCode);
            cmd.Parameters.AddWithValue("@AssetIntroTypeCode", AssetIntroTypeCode);
            List<AssetCodingSanadModel> AssetCodingSanads;
            try
            {
                IDataReader irdr = cmd.ExecuteReader();
                AssetCodingSanads = new List<AssetCodingSanadModel>();

                while (irdr.Read())
                {
                    var AssetCodingSanad = ConvertDataRowToObject(irdr);
                    // KindName is set after mapping because ConvertDataRowToObject leaves it
                    // untouched. A result set without kindName makes this indexer throw
                    // IndexOutOfRangeException.
                    AssetCodingSanad.KindName = irdr["kindName"].ToString();

                    AssetCodingSanads.Add(AssetCodingSanad);
                }
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetCodingSanads;
        }

        /// <summary>
        /// Maps every row of usp_AssetCodingSanadSelectAll; an empty result gives an empty list.
        /// </summary>
        public static List<AssetCodingSanadModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            List<AssetCodingSanadModel> AssetCodingSanads;
            try
            {
                IDataReader irdr = cmd.ExecuteReader();
                AssetCodingSanads = new List<AssetCodingSanadModel>();
                while (irdr.Read())
                    AssetCodingSanads.Add(ConvertDataRowToObject(irdr));
                irdr.Close();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return AssetCodingSanads;
        }

        /// <summary>
        /// Runs the same procedure as SelectAll but returns the result filled by
        /// DorsanexConnectionManager.ExecuteDataset instead of models. No DBNull checks or parsing
        /// from the mapper are applied.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            DataSet ds;
            try
            {
                ds = DorsanexConnectionManager.ExecuteDataset(cmd);
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return ds;
        }

        /// <summary>
        /// Finds the row by AssetCodingSanadId and sends the same ten fields as Insert. The row
        /// count from ExecuteNonQuery is discarded, so an id that matches no row gives no signal
        /// here.
        /// </summary>
        public static void Update(AssetCodingSanadModel AssetCodingSanad, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssetCodingSanadId", AssetCodingSanad.AssetCodingSanadId);
            cmd.Parameters.AddWithValue("@AssetAccKindCode", AssetCodingSanad.AssetAccKindCode);
            cmd.Parameters.AddWithValue("@AssetIntroTypeCode", AssetCodingSanad.AssetIntroTypeCode);
            cmd.Parameters.AddWithValue("@GKindId", AssetCodingSanad.GKindId);
            cmd.Parameters.AddWithValue("@GAccId", AssetCodingSanad.GAccId);
            cmd.Parameters.AddWithValue("@Tafzil4Kind", AssetCodingSanad.Tafzil4Kind);
            cmd.Parameters.AddWithValue("@Tafzil5Kind", AssetCodingSanad.Tafzil5Kind);
            cmd.Parameters.AddWithValue("@Tafzil6Kind", AssetCodingSanad.Tafzil6Kind);
            cmd.Parameters.AddWithValue("@TafzilID4", AssetCodingSanad.TafzilID4);
            cmd.Parameters.AddWithValue("@TafzilID5", AssetCodingSanad.TafzilID5);
            cmd.Parameters.AddWithValue("@TafzilID6", AssetCodingSanad.TafzilID6);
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
        /// Removes one row by id through usp_AssetCodingSanadDelete; the affected-row count is not
        /// returned.
        /// </summary>
        public static void Delete(Guid assetCodingSanadId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_AssetCodingSanadDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@AssetCodingSanadId", assetCodingSanadId);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }
    }
}
