using System;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Connections from the config, the caller's own connection and transaction, and the fallback.</summary>
    public class ConnectionTests
    {
        [Fact]
        public void ConnectionFromConfigCallerTransactionAndFallback()
        {
            // From the config, with the default and with a named database.
            using (var own = DorsanexConnectionManager.GetConnection())
                Assert.Equal(ConnectionState.Open, own.State);
            using (var named = DorsanexConnectionManager.GetConnection(null, "dorsanex"))
                Assert.Equal("dorsanex", named.Database);

            // The caller's connection and transaction: the row is gone after the rollback, and
            // CloseConnection leaves a connection with a transaction open.
            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            Guid id = AssetsTypeDAL.Insert("rolled back " + Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), connection, transaction);
            Assert.NotNull(AssetsTypeDAL.Select(id, connection, transaction));
            Assert.Equal(ConnectionState.Open, connection.State);
            transaction.Rollback();
            Assert.Null(AssetsTypeDAL.Select(id));

            var command = DorsanexConnectionManager.ConfigureCommand(connection, null);
            command.CommandText = "SELECT AssetAccKindCode FROM AssetAccKind";
            Assert.True(DorsanexConnectionManager.ExecuteDataset(command).Tables[0].Rows.Count >= 3);
            DorsanexConnectionManager.CloseConnection(connection, null);
            Assert.Equal(ConnectionState.Closed, connection.State);

            // A connection string that cannot be built falls back to AHelper.SqlCon.
            AHelper.SqlCon = new SqlConnection(Db.ConnectionString);
            using (var fallback = DorsanexConnectionManager.GetConnection("x;Not A Keyword=1"))
            {
                Assert.Same(AHelper.SqlCon, fallback);
                Assert.Equal(ConnectionState.Open, fallback.State);
            }
        }

        [Fact]
        public void UnknownDatabaseGivesNoConnection()
        {
            Assert.Null(DorsanexConnectionManager.GetConnection("no_such_database"));
        }
    }
}
