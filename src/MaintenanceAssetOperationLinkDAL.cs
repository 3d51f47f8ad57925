/*
 * Reads and writes rows of the [ast].[MaintenanceAssetOperationLink] table through static methods
 * that each build one parameterized SQL command. Every public method gets its command from
 * DorsanexConnectionManager.ConfigureCommand, passing the caller's optional connection and
 * transaction, and runs the command. It then passes the connection and transaction to
 * DorsanexConnectionManager.CloseConnection in a finally block, so that call happens whether the
 * query succeeds or throws. The four read methods share ConvertDataRowToObject to turn each result
 * row into a MaintenanceAssetOperationLinkModel, and Update takes its parameter list from
 * AddUpdateParameters. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
	/// <summary>
	/// Holds only static members, so callers never create an instance and no data survives from one
	/// call to the next.
	/// </summary>
	public sealed class MaintenanceAssetOperationLinkDAL
	{
		#region private

		/// <summary>
		/// Builds one model from the reader's current row, so the caller must have called Read and
		/// got true first. Columns are looked up by name, so the SELECT lists can order them
		/// freely, but each name used here must appear in every query that feeds this method.
		/// </summary>
		static MaintenanceAssetOperationLinkModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			MaintenanceAssetOperationLinkModel mCmd = new MaintenanceAssetOperationLinkModel();
			// The integer MaintenanceAssetOperationLinkID is read back here but never written by
			// Insert or Update; the list queries use it only as their sort key.
			mCmd.MaintenanceAssetOperationLinkID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceAssetOperationLinkID");
			mCmd.GMaintenanceAssetOperationLinkID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceAssetOperationLinkID");
			mCmd.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
			mCmd.GMaintenanceRepairOrderID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderID");
			mCmd.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID");
			mCmd.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairAttemptID");
			mCmd.GChattelsID = MaintenanceDalCommon.GetGuid(iDataReader, "GChattelsID");
			mCmd.AssetOperationTypeCode = MaintenanceDalCommon.GetByte(iDataReader, "AssetOperationTypeCode");
			mCmd.GAssetOperationID = MaintenanceDalCommon.GetGuid(iDataReader, "GAssetOperationID");
			mCmd.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
			mCmd.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
			// CreatedDate, LastUpdatedDate and OkDate travel as strings in both directions, so the
			// model carries them as text rather than as date values.
			mCmd.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
			mCmd.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
			mCmd.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
			mCmd.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
			mCmd.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");
			return mCmd;
		}

		/// <summary>
		/// Supplies Update's parameters. It leaves out GCompanyID, GCreatedBy and CreatedDate,
		/// whose columns are also absent from Update's SET list, so those keep the values written
		/// by Insert.
		/// </summary>
		static void AddUpdateParameters(SqlCommand cmd, MaintenanceAssetOperationLinkModel model)
		{
			// This key feeds only the WHERE clause of Update, never the SET list, so an update can
			// change a row's other columns but not its guid key.
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAssetOperationLinkID", model.GMaintenanceAssetOperationLinkID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", model.GMaintenanceRepairOrderID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
			MaintenanceDalCommon.AddParameter(cmd, "@GChattelsID", model.GChattelsID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@AssetOperationTypeCode", model.AssetOperationTypeCode, false);	//special case: byte is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GAssetOperationID", model.GAssetOperationID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
			MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
			MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
			MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
			MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
			return;
		}
		#endregion

		/// <summary>
		/// This method takes a MaintenanceAssetOperationLinkModel model as a parameter,
		/// then inserts its contents into the database as a new row
		/// </summary>
		/// <param name="model">The MaintenanceAssetOperationLinkModel to insert into the database</param>
		/// <returns>The new guid key assigned to the row</returns>
		public static Guid Insert(MaintenanceAssetOperationLinkModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			// The caller's connection and transaction, null when omitted, go to the shared helper,
			// which returns the command this method fills in.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
			// Neither the guid key nor the integer ID is in the column list; the table supplies
			// both, and OUTPUT INSERTED hands the new guid key back as the single result value.
			cmd.CommandText = "INSERT INTO [ast].[MaintenanceAssetOperationLink] ([GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [GChattelsID], [AssetOperationTypeCode], [GAssetOperationID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])\nOUTPUT INSERTED.[GMaintenanceAssetOperationLinkID]\nVALUES (@GCompanyID, @GMaintenanceRepairOrderID, @GMaintenanceRepairOrderItemID, @GMaintenanceRepairAttemptID, @GChattelsID, @AssetOperationTypeCode, @GAssetOperationID, @Description, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
			cmd.CommandType = CommandType.Text;
			// GCompanyID is written only here; Update never sets it, so a link stays with the
			// company it was inserted under.
			MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID,false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", model.GMaintenanceRepairOrderID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
			MaintenanceDalCommon.AddParameter(cmd, "@GChattelsID", model.GChattelsID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@AssetOperationTypeCode", model.AssetOperationTypeCode, false);	//special case: byte is not null
			MaintenanceDalCommon.AddParameter(cmd, "@GAssetOperationID", model.GAssetOperationID, false);	//special case: guid is not null
			MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
			// GCreatedBy and CreatedDate are likewise set only at insert time, since Update's SET
			// list omits them.
			MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
			MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
			MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
			MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
			MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
			MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
			// ExecuteScalar returns the first column of the first row, which is the OUTPUT key. If
			// no row comes back it returns null, and ToString throws here.
			Guid id;
			try
			{
				// For a uniqueidentifier column ExecuteScalar yields a boxed Guid; ToString turns
				// it into text and the Guid constructor parses that text back into the key value.
				id = new Guid(cmd.ExecuteScalar().ToString());
			}
			finally
			{
				// This runs even when ExecuteScalar or the parse throws; the exception then
				// propagates, so the return below is reached only once id holds a value.
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
			return id;
		}

		/// <summary>
		/// This method selects a MaintenanceAssetOperationLink from the database using its unique identifier
		/// then converts the resulting row to a MaintenanceAssetOperationLinkModel and returns a reference to it
		/// </summary>
		/// <param name="GMaintenanceAssetOperationLinkID">Primary key of the desired row</param>
		/// <returns>A reference to a MaintenanceAssetOperationLinkModel that represents the desired row</returns>
		public static MaintenanceAssetOperationLinkModel Select(Guid GMaintenanceAssetOperationLinkID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			// Stays null when no row has the given key, so callers must check for null instead of
			// expecting an exception.
			MaintenanceAssetOperationLinkModel model = null;
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
			cmd.CommandText = "SELECT [MaintenanceAssetOperationLinkID], [GMaintenanceAssetOperationLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [GChattelsID], [AssetOperationTypeCode], [GAssetOperationID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetOperationLink] WHERE [GMaintenanceAssetOperationLinkID] = @GMaintenanceAssetOperationLinkID";
			cmd.CommandType = CommandType.Text;
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAssetOperationLinkID", GMaintenanceAssetOperationLinkID,false);	//special case: guid is not null
			try
			{
				IDataReader iDataReader = cmd.ExecuteReader();
				// Only the first row is read; a match on the guid key is expected to be a single
				// row, and any further rows would be ignored.
				if(iDataReader.Read())
					model = ConvertDataRowToObject(iDataReader);
				// The reader is closed before the finally block passes the connection to
				// CloseConnection.
				iDataReader.Close();
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
			return model;
		}

		/// <summary>
		/// Returns every link belonging to one company, in ascending order of the integer ID. When
		/// the company has no links the result is an empty list, never null.
		/// </summary>
		public static List<MaintenanceAssetOperationLinkModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
			cmd.CommandText = "SELECT [MaintenanceAssetOperationLinkID], [GMaintenanceAssetOperationLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [GChattelsID], [AssetOperationTypeCode], [GAssetOperationID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetOperationLink] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceAssetOperationLinkID]";
			cmd.CommandType = CommandType.Text;
			MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
			List<MaintenanceAssetOperationLinkModel> retVal = new List<MaintenanceAssetOperationLinkModel>();
			try
			{
				IDataReader iDataReader = cmd.ExecuteReader();
				while(iDataReader.Read())
					retVal.Add(ConvertDataRowToObject(iDataReader));
				iDataReader.Close();
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
			return retVal;
		}

		/// <summary>
		/// Overwrites the row whose guid key matches model.GMaintenanceAssetOperationLinkID with
		/// the model's values for the columns in the SET list.
		/// </summary>
		public static void Update(MaintenanceAssetOperationLinkModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
			cmd.CommandText = "UPDATE [ast].[MaintenanceAssetOperationLink] SET [GMaintenanceRepairOrderID] = @GMaintenanceRepairOrderID, [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID, [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID, [GChattelsID] = @GChattelsID, [AssetOperationTypeCode] = @AssetOperationTypeCode, [GAssetOperationID] = @GAssetOperationID, [Description] = @Description, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceAssetOperationLinkID] = @GMaintenanceAssetOperationLinkID";
			cmd.CommandType = CommandType.Text;
			AddUpdateParameters(cmd, model);
			try
			{
				// The affected-row count is discarded, so an update whose key matches no row
				// finishes without any error.
				cmd.ExecuteNonQuery();
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
		}

		/// <summary>
		/// This method deletes the row specified in the primary key paramater
		/// </summary>
		/// <param name="GMaintenanceAssetOperationLinkID">Primary key of the row to delete</param>
		public static void Delete(Guid GMaintenanceAssetOperationLinkID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			// Removes the row with the given guid key. As with Update, a key that matches nothing
			// deletes zero rows and raises no error.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
			cmd.CommandText = "DELETE FROM [ast].[MaintenanceAssetOperationLink] WHERE [GMaintenanceAssetOperationLinkID] = @GMaintenanceAssetOperationLinkID";
			cmd.CommandType = CommandType.Text;
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceAssetOperationLinkID", GMaintenanceAssetOperationLinkID,false);	//special case: guid is not null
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
		/// Filters on both the company and the repair order. A repair order ID paired with a
		/// different company's ID therefore returns an empty list. Results come back in ascending
		/// integer-ID order.
		/// </summary>
		public static List<MaintenanceAssetOperationLinkModel> SelectByRepairOrder(Guid GCompanyID, Guid GMaintenanceRepairOrderID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			// The list is created before the query runs, so the method returns an empty list
			// rather than null when nothing matches.
			List<MaintenanceAssetOperationLinkModel> retVal = new List<MaintenanceAssetOperationLinkModel>();
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
			cmd.CommandText = "SELECT [MaintenanceAssetOperationLinkID], [GMaintenanceAssetOperationLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [GChattelsID], [AssetOperationTypeCode], [GAssetOperationID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetOperationLink] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderID] = @GMaintenanceRepairOrderID ORDER BY [MaintenanceAssetOperationLinkID]";
			cmd.CommandType = CommandType.Text;
			MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderID", GMaintenanceRepairOrderID, false);
			try
			{
				IDataReader iDataReader = cmd.ExecuteReader();
				while(iDataReader.Read())
					retVal.Add(ConvertDataRowToObject(iDataReader));
				iDataReader.Close();
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
			return retVal;
		}

		/// <summary>
		/// Works the same way as SelectByRepairOrder, but matches on GMaintenanceRepairOrderItemID.
		/// It still requires the company ID as well, and it returns an empty list when no link
		/// matches both values.
		/// </summary>
		public static List<MaintenanceAssetOperationLinkModel> SelectByRepairOrderItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
		{
			List<MaintenanceAssetOperationLinkModel> retVal = new List<MaintenanceAssetOperationLinkModel>();
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
			cmd.CommandText = "SELECT [MaintenanceAssetOperationLinkID], [GMaintenanceAssetOperationLinkID], [GCompanyID], [GMaintenanceRepairOrderID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [GChattelsID], [AssetOperationTypeCode], [GAssetOperationID], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceAssetOperationLink] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID ORDER BY [MaintenanceAssetOperationLinkID]";
			cmd.CommandType = CommandType.Text;
			MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
			MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", GMaintenanceRepairOrderItemID, false);
			try
			{
				IDataReader iDataReader = cmd.ExecuteReader();
				while(iDataReader.Read())
					retVal.Add(ConvertDataRowToObject(iDataReader));
				iDataReader.Close();
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
			return retVal;
		}
	}
}
