/*
 * Reads and writes rows of the [ast].[MaintenanceRepairCost] table as MaintenanceRepairCostModel
 * objects through static insert, select, update and delete methods. Each public method gets a
 * command from DorsanexConnectionManager.ConfigureCommand with the optional connection and
 * transaction, sets parameterized SQL text, binds values through MaintenanceDalCommon, executes,
 * and then passes the connection and transaction to CloseConnection in a finally block. Every read
 * sends its rows through ConvertDataRowToObject, and Update binds through AddUpdateParameters. The
 * SQL column lists, the parameter names and the mapped column names therefore have to be changed
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;

namespace DORSANEX.AssetsDAL
{
  /// <summary>
  /// Holds no state, and every member is static, so calls share nothing except the connection and
  /// transaction a caller passes in.
  /// </summary>
  public sealed class MaintenanceRepairCostDAL
  {
    /// <summary>
    /// Copies the reader's current row into a new model by column name, so it must only be called
    /// after Read has returned true. Every column it reads must appear in the SELECT list of the
    /// calling query. The dates come back as strings and CostTypeCode as a byte, matching the types
    /// used when binding.
    /// </summary>
    private static MaintenanceRepairCostModel ConvertDataRowToObject(IDataReader iDataReader)
    {
      MaintenanceRepairCostModel model = new MaintenanceRepairCostModel();
      model.MaintenanceRepairCostID = MaintenanceDalCommon.GetInt32(iDataReader, "MaintenanceRepairCostID");
      model.GMaintenanceRepairCostID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairCostID");
      model.GCompanyID = MaintenanceDalCommon.GetGuid(iDataReader, "GCompanyID");
      model.GMaintenanceRepairOrderItemID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairOrderItemID");
      model.GMaintenanceRepairAttemptID = MaintenanceDalCommon.GetGuid(iDataReader, "GMaintenanceRepairAttemptID");
      model.CostDate = MaintenanceDalCommon.GetString(iDataReader, "CostDate");
      model.CostTypeCode = MaintenanceDalCommon.GetByte(iDataReader, "CostTypeCode");
      model.Amount = MaintenanceDalCommon.GetDecimal(iDataReader, "Amount");
      model.InvoiceNo = MaintenanceDalCommon.GetString(iDataReader, "InvoiceNo");
      model.GSubDetailID = MaintenanceDalCommon.GetGuid(iDataReader, "GSubDetailID");
      model.IsCapitalExpenditure = MaintenanceDalCommon.GetBoolean(iDataReader, "IsCapitalExpenditure");
      model.Description = MaintenanceDalCommon.GetString(iDataReader, "Description");
      model.GCreatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GCreatedBy");
      model.CreatedDate = MaintenanceDalCommon.GetString(iDataReader, "CreatedDate");
      model.GLastUpdatedBy = MaintenanceDalCommon.GetGuid(iDataReader, "GLastUpdatedBy");
      model.LastUpdatedDate = MaintenanceDalCommon.GetString(iDataReader, "LastUpdatedDate");
      model.GOkBy = MaintenanceDalCommon.GetGuid(iDataReader, "GOkBy");
      model.OkDate = MaintenanceDalCommon.GetString(iDataReader, "OkDate");
      return model;
    }

    private static void AddUpdateParameters(SqlCommand cmd, MaintenanceRepairCostModel model)
    {
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairCostID", model.GMaintenanceRepairCostID, false);
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, false);
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
      // Date values are bound as strings with a length of 10; InvoiceNo and Description use 50 and
      // 1000 below.
      MaintenanceDalCommon.AddParameter(cmd, "@CostDate", model.CostDate, 10, false);
      MaintenanceDalCommon.AddParameter(cmd, "@CostTypeCode", model.CostTypeCode, false);
      MaintenanceDalCommon.AddDecimalParameter(cmd, "@Amount", model.Amount, 18, 0, false);
      MaintenanceDalCommon.AddParameter(cmd, "@InvoiceNo", model.InvoiceNo, 50, true);
      MaintenanceDalCommon.AddParameter(cmd, "@GSubDetailID", model.GSubDetailID, true);
      MaintenanceDalCommon.AddParameter(cmd, "@IsCapitalExpenditure", model.IsCapitalExpenditure, false);
      MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
      MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
      MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
      MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
      MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
    }

    /// <summary>
    /// Adds one row and returns the GMaintenanceRepairCostID the database assigned. The model's own
    /// GMaintenanceRepairCostID and MaintenanceRepairCostID are not sent, because neither appears
    /// in the INSERT column list. The OUTPUT INSERTED clause returns the generated key in the same
    /// round trip.
    /// </summary>
    public static Guid Insert(MaintenanceRepairCostModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
    {
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
      cmd.CommandText = "INSERT INTO [ast].[MaintenanceRepairCost] ([GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [CostDate], [CostTypeCode], [Amount], [InvoiceNo], [GSubDetailID], [IsCapitalExpenditure], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate])\nOUTPUT INSERTED.[GMaintenanceRepairCostID]\nVALUES (@GCompanyID, @GMaintenanceRepairOrderItemID, @GMaintenanceRepairAttemptID, @CostDate, @CostTypeCode, @Amount, @InvoiceNo, @GSubDetailID, @IsCapitalExpenditure, @Description, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)";
      cmd.CommandType = CommandType.Text;
      // Unlike Update, Insert binds GCompanyID and the creation fields, which are written only at
      // this point.
      MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", model.GCompanyID, false);
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", model.GMaintenanceRepairOrderItemID, false);
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", model.GMaintenanceRepairAttemptID, true);
      MaintenanceDalCommon.AddParameter(cmd, "@CostDate", model.CostDate, 10, false);
      MaintenanceDalCommon.AddParameter(cmd, "@CostTypeCode", model.CostTypeCode, false);
      MaintenanceDalCommon.AddDecimalParameter(cmd, "@Amount", model.Amount, 18, 0, false);
      MaintenanceDalCommon.AddParameter(cmd, "@InvoiceNo", model.InvoiceNo, 50, true);
      MaintenanceDalCommon.AddParameter(cmd, "@GSubDetailID", model.GSubDetailID, true);
      MaintenanceDalCommon.AddParameter(cmd, "@IsCapitalExpenditure", model.IsCapitalExpenditure, false);
      MaintenanceDalCommon.AddParameter(cmd, "@Description", model.Description, 1000, true);
      MaintenanceDalCommon.AddParameter(cmd, "@GCreatedBy", model.GCreatedBy, true);
      MaintenanceDalCommon.AddParameter(cmd, "@CreatedDate", model.CreatedDate, 10, true);
      MaintenanceDalCommon.AddParameter(cmd, "@GLastUpdatedBy", model.GLastUpdatedBy, true);
      MaintenanceDalCommon.AddParameter(cmd, "@LastUpdatedDate", model.LastUpdatedDate, 10, true);
      MaintenanceDalCommon.AddParameter(cmd, "@GOkBy", model.GOkBy, true);
      MaintenanceDalCommon.AddParameter(cmd, "@OkDate", model.OkDate, 10, true);
      Guid result;
      try
      {
        // ExecuteScalar returns the first column of the first row, which here is the OUTPUT key.
        // Its string form is then parsed back into a Guid. If the statement produced no row,
        // ExecuteScalar would return null and the ToString call would throw.
        result = new Guid(cmd.ExecuteScalar().ToString());
      }
      finally
      {
        // Runs whether execution succeeds or throws, and any exception still propagates to the
        // caller after it.
        DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
      }
      return result;
    }

    /// <summary>
    /// Fetches one cost row by its Guid key. It returns null when no row matches, so callers must
    /// check for null before using the result.
    /// </summary>
    public static MaintenanceRepairCostModel Select(Guid GMaintenanceRepairCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
    {
      MaintenanceRepairCostModel model = null;
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
      cmd.CommandText = "SELECT [MaintenanceRepairCostID], [GMaintenanceRepairCostID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [CostDate], [CostTypeCode], [Amount], [InvoiceNo], [GSubDetailID], [IsCapitalExpenditure], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairCost] WHERE [GMaintenanceRepairCostID] = @GMaintenanceRepairCostID";
      cmd.CommandType = CommandType.Text;
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairCostID", GMaintenanceRepairCostID, false);
      try
      {
        IDataReader iDataReader = cmd.ExecuteReader();
        // Only the first row is mapped. Any further rows with the same key would be ignored.
        if (iDataReader.Read()) model = ConvertDataRowToObject(iDataReader);
        // The reader is closed inside the try block on the normal path, before CloseConnection
        // runs in the finally block.
        iDataReader.Close();
      }
      finally
      {
        DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
      }
      return model;
    }

    /// <summary>
    /// Returns every cost row for one company, ordered by MaintenanceRepairCostID ascending. The
    /// list is created before execution, so it is empty rather than null when the company has no
    /// rows.
    /// </summary>
    public static List<MaintenanceRepairCostModel> SelectAll(Guid GCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
    {
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
      cmd.CommandText = "SELECT [MaintenanceRepairCostID], [GMaintenanceRepairCostID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [CostDate], [CostTypeCode], [Amount], [InvoiceNo], [GSubDetailID], [IsCapitalExpenditure], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairCost] WHERE [GCompanyID] = @GCompanyID ORDER BY [MaintenanceRepairCostID]";
      cmd.CommandType = CommandType.Text;
      MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
      List<MaintenanceRepairCostModel> list = new List<MaintenanceRepairCostModel>();
      try
      {
        IDataReader iDataReader = cmd.ExecuteReader();
        while (iDataReader.Read()) list.Add(ConvertDataRowToObject(iDataReader));
        iDataReader.Close();
      }
      finally
      {
        DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
      }
      return list;
    }

    /// <summary>
    /// Overwrites the editable columns of the row whose GMaintenanceRepairCostID matches
    /// model.GMaintenanceRepairCostID. The affected-row count from ExecuteNonQuery is discarded. An
    /// ID with no matching row therefore changes nothing and raises no error.
    /// </summary>
    public static void Update(MaintenanceRepairCostModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
    {
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
      cmd.CommandText = "UPDATE [ast].[MaintenanceRepairCost] SET [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID, [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID, [CostDate] = @CostDate, [CostTypeCode] = @CostTypeCode, [Amount] = @Amount, [InvoiceNo] = @InvoiceNo, [GSubDetailID] = @GSubDetailID, [IsCapitalExpenditure] = @IsCapitalExpenditure, [Description] = @Description, [GLastUpdatedBy] = @GLastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GOkBy] = @GOkBy, [OkDate] = @OkDate WHERE [GMaintenanceRepairCostID] = @GMaintenanceRepairCostID";
      cmd.CommandType = CommandType.Text;
      AddUpdateParameters(cmd, model);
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
    /// Removes the row with the given key. A key that matches nothing deletes zero rows without an
    /// error, because the count returned by ExecuteNonQuery is ignored.
    /// </summary>
    public static void Delete(Guid GMaintenanceRepairCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
    {
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
      cmd.CommandText = "DELETE FROM [ast].[MaintenanceRepairCost] WHERE [GMaintenanceRepairCostID] = @GMaintenanceRepairCostID";
      cmd.CommandType = CommandType.Text;
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairCostID", GMaintenanceRepairCostID, false);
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
    /// Returns the cost rows for one repair order item, ordered by MaintenanceRepairCostID. The
    /// filter requires both keys to match. For example, passing company A together with an order
    /// item whose rows belong to company B returns an empty list, not B's rows.
    /// </summary>
    public static List<MaintenanceRepairCostModel> SelectByRepairOrderItem(Guid GCompanyID, Guid GMaintenanceRepairOrderItemID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
    {
      List<MaintenanceRepairCostModel> list = new List<MaintenanceRepairCostModel>();
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
      cmd.CommandText = "SELECT [MaintenanceRepairCostID], [GMaintenanceRepairCostID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [CostDate], [CostTypeCode], [Amount], [InvoiceNo], [GSubDetailID], [IsCapitalExpenditure], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairCost] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairOrderItemID] = @GMaintenanceRepairOrderItemID ORDER BY [MaintenanceRepairCostID]";
      cmd.CommandType = CommandType.Text;
      MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairOrderItemID", GMaintenanceRepairOrderItemID, false);
      try
      {
        IDataReader iDataReader = cmd.ExecuteReader();
        while (iDataReader.Read()) list.Add(ConvertDataRowToObject(iDataReader));
        iDataReader.Close();
      }
      finally
      {
        DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
      }
      return list;
    }

    /// <summary>
    /// Returns the cost rows linked to one repair attempt within a company, ordered by
    /// MaintenanceRepairCostID. Insert binds GMaintenanceRepairAttemptID with a true flag, unlike
    /// the order item key. With the = comparison in SQL, rows whose attempt column is NULL never
    /// match. This method also takes a non-nullable Guid, so it cannot select cost rows that have
    /// no attempt.
    /// </summary>
    public static List<MaintenanceRepairCostModel> SelectByAttempt(Guid GCompanyID, Guid GMaintenanceRepairAttemptID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
    {
      List<MaintenanceRepairCostModel> list = new List<MaintenanceRepairCostModel>();
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
      cmd.CommandText = "SELECT [MaintenanceRepairCostID], [GMaintenanceRepairCostID], [GCompanyID], [GMaintenanceRepairOrderItemID], [GMaintenanceRepairAttemptID], [CostDate], [CostTypeCode], [Amount], [InvoiceNo], [GSubDetailID], [IsCapitalExpenditure], [Description], [GCreatedBy], [CreatedDate], [GLastUpdatedBy], [LastUpdatedDate], [GOkBy], [OkDate] FROM [ast].[MaintenanceRepairCost] WHERE [GCompanyID] = @GCompanyID AND [GMaintenanceRepairAttemptID] = @GMaintenanceRepairAttemptID ORDER BY [MaintenanceRepairCostID]";
      cmd.CommandType = CommandType.Text;
      MaintenanceDalCommon.AddParameter(cmd, "@GCompanyID", GCompanyID, false);
      MaintenanceDalCommon.AddParameter(cmd, "@GMaintenanceRepairAttemptID", GMaintenanceRepairAttemptID, false);
      try
      {
        IDataReader iDataReader = cmd.ExecuteReader();
        while (iDataReader.Read()) list.Add(ConvertDataRowToObject(iDataReader));
        // Closing the reader ends the result set before CloseConnection receives the connection in
        // the finally block below.
        iDataReader.Close();
      }
      finally
      {
        DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
      }
      return list;
    }
  }
}
