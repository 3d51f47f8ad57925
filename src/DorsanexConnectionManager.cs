/*
 * Creates and opens the SqlConnection behind every DAL call, wraps it in a configured SqlCommand,
 * and closes it afterwards unless a transaction is active. The connection string is the "SQLCON"
 * entry passed through Decript. Without that entry, it is the "SQLCOM" entry with "argess_config"
 * replaced by DatabaseName. If reading configuration throws, AHelper.SqlCon is used.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using DORSANEX.CommonLibrary;

namespace DORSANEX.AssetsDAL
{
	public class DorsanexConnectionManager
	{
		/// <summary>
		/// The sqlcon argument is overwritten before use; null is returned when opening fails.
		/// </summary>
		public static SqlConnection GetConnection(SqlConnection sqlcon , string DatabaseName = "")
		{
			try
			{
				if (ConfigurationManager.ConnectionStrings["SQLCON"] == null)
					sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString.Replace("argess_config", DatabaseName));
				else
					sqlcon = new SqlConnection(Decript(ConfigurationManager.ConnectionStrings["SQLCON"].ConnectionString));
			}
			catch
			{
				sqlcon = AHelper.SqlCon;
			}

			try
			{
				if (sqlcon.State == ConnectionState.Closed)
					sqlcon.Open();
			}
			catch
			{
				sqlcon = null;
			}
			return sqlcon;
		}

		public static SqlConnection GetConnection(string DatabaseName = "")
		{
			SqlConnection sqlcon;
			try
			{
				if (ConfigurationManager.ConnectionStrings["SQLCON"] == null)

					sqlcon = new SqlConnection(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString.Replace("argess_config", DatabaseName));
				else
					sqlcon = new SqlConnection(Decript(ConfigurationManager.ConnectionStrings["SQLCON"].ConnectionString));
			}
			catch
			{
				sqlcon = AHelper.SqlCon;
			}
			try
			{
				if (sqlcon.State == ConnectionState.Closed)
					sqlcon.Open();
			}
			catch
			{
				sqlcon = null;
			}
			return sqlcon;
		}

		public static SqlCommand ConfigureCommand(SqlConnection sqlcon, SqlTransaction sqlTran , string DatabaseName = "")
		{
			// A connection made here is reachable only through the command, which is why callers
			// close Cmd.Connection instead of their own sqlcon argument.
			if (sqlcon == null)
				sqlcon = GetConnection(sqlcon, DatabaseName);

			if (sqlcon.State != ConnectionState.Open)
				sqlcon.Open();

			SqlCommand sqlCmd = sqlcon.CreateCommand();
			if (sqlTran != null)
				sqlCmd.Transaction = sqlTran;
			// Int32.MaxValue seconds replaces the default 30, so slow queries are not cut off.
			sqlCmd.CommandTimeout = Int32.MaxValue;
			return sqlCmd;
		}

		public static string Decript(string Pass)
		{
			string PassString = "";
			int iASC = 1;
			string InP = Pass;
			foreach (char Ch in InP)
			{
				// Integer division by the 1-based position: a character with code 77 at position 3
				// becomes (77 − 12) / 3 = 21.
				char TMPCH = (char)((Ch - 12) / iASC);
				PassString = PassString + TMPCH;
				iASC = iASC + 1;
			}
			return PassString;
		}

		public static void CloseConnection(SqlConnection sqlcon, SqlTransaction sqlTran)
		{
			// With a transaction the caller owns the connection and must commit or roll back and
			// close it.
			if (sqlTran == null)
				if (sqlcon != null)sqlcon.Close();
		}

		public static DataSet ExecuteDataset(SqlCommand cmd)
		{
			SqlDataAdapter oAdp = new SqlDataAdapter();
			oAdp.SelectCommand = cmd;
			DataSet oDset = new DataSet();
			oAdp.Fill(oDset);
			return oDset;
		}
	}
}
