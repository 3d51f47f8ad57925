using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using DORSANEX.AssetsModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>
    /// Rows of the wider system that the DAL only reads (accounts, users, goods ...) are made by
    /// the tests themselves through this connection, with parameters.
    /// </summary>
    static class Db
    {
        static int lastYear = Random.Shared.Next(100000, 1000000000);

        public static string ConnectionString =>
            ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString.Replace("argess_config", "");

        public static SqlConnection Open()
        {
            var connection = new SqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        static SqlCommand Command(SqlConnection connection, string sql, object[] args)
        {
            var command = new SqlCommand(sql, connection);
            for (int i = 0; i + 1 < args.Length; i += 2)
                command.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            return command;
        }

        /// <summary>Runs sql with the parameters given as name, value pairs.</summary>
        public static int Execute(string sql, params object[] args)
        {
            using var connection = Open();
            return Command(connection, sql, args).ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] args)
        {
            using var connection = Open();
            return Command(connection, sql, args).ExecuteScalar();
        }

        /// <summary>
        /// A chattel number for the text given. ChattelsInfoDAL numbers chattels by casting
        /// ChattelsNo to a number, so the numbers that tests store are numeric too.
        /// </summary>
        public static string ChattelsNo(string seed) => ((uint)seed.GetHashCode() % 1000000).ToString();

        public static DataTable Table(string sql, params object[] args)
        {
            using var connection = Open();
            var table = new DataTable();
            new SqlDataAdapter(Command(connection, sql, args)).Fill(table);
            return table;
        }

        /// <summary>Runs an insert keyed @id, a new Guid, with the other parameters given; returns the id.</summary>
        public static Guid Insert(string sql, params object[] args)
        {
            Guid id = Guid.NewGuid();
            Execute(sql, args.Concat(new object[] { "@id", id }).ToArray());
            return id;
        }

        /// <summary>A unique short text, for codes and names that must not meet another test's.</summary>
        public static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A financial year that no other test uses, so its numbers and balances start empty.</summary>
        public static int NewYear() => Interlocked.Increment(ref lastYear);

        // Rows of the wider system. The columns left out stay NULL, but for the code of an account, detail account,
        // kind or goods, which is a new one (Tag).

        public static Guid User(string name) => Insert("INSERT INTO TUA_User (GuCode, uName) VALUES (@id, @name)", "@name", name);

        public static Guid Account(string name, string code = null) =>
            Insert("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@id, @code, @name)", "@code", code ?? Tag(), "@name", name);

        public static Guid Detail(string name, string code = null) =>
            Insert("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@id, @code, @name)", "@code", code ?? Tag(), "@name", name);

        /// <summary>A cost centre, with a detail account of the same name unless detail is false.</summary>
        public static Guid Center(string name, bool detail = true, string code = null) =>
            Insert("INSERT INTO tblCenterBase (GcbID, cbCode, cbName, GSubDetailID) VALUES (@id, @code, @name, @sd)",
                "@code", code, "@name", name, "@sd", detail ? Detail(name) : (Guid?)null);

        public static Guid Site(string name) => Insert("INSERT INTO Structures (GstID, stName) VALUES (@id, @name)", "@name", name);

        public static Guid Branch(string name, string code) =>
            Insert("INSERT INTO Branches (GBranchID, BranchCode, BranchName) VALUES (@id, @code, @name)", "@code", code, "@name", name);

        public static Guid Kind(string name, string code = null) =>
            Insert("INSERT INTO ChattelsKind (GChattelsKindID, ChattelsKindCode, ChattelsKindName) VALUES (@id, @code, @name)", "@code", code ?? Tag(), "@name", name);

        public static Guid Kala(string name, string no = null, bool? serialForce = null, string unit = null, Guid? group = null) =>
            Insert("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, SerialForce, vahed1, GGroupID) VALUES (@id, @no, @name, @sf, @unit, @group)",
                "@no", no ?? Tag(), "@name", name, "@sf", serialForce, "@unit", unit, "@group", group);

        public static Guid Serial(Guid kala, string no, string date = null, string warranty = null) =>
            Insert("INSERT INTO KalaSerial (GKalaSerialID, GKalaID, SerialNo, SerialDate, WarrantyDate) VALUES (@id, @kala, @no, @date, @warranty)",
                "@kala", kala, "@no", no, "@date", date, "@warranty", warranty);

        public static Guid Inv(string name, string code = null) =>
            Insert("INSERT INTO tblInv (GInvID, InvCode, InvName) VALUES (@id, @code, @name)", "@code", code, "@name", name);

        public static Guid Voucher(string no) => Insert("INSERT INTO tblSanad (GSanadID, SanadNo) VALUES (@id, @no)", "@no", no);

        /// <summary>A stock ledger row (SanadKala, OperKind 133) of the quantities in and out given.</summary>
        public static void StockRow(Guid company, int year, Guid inv, Guid kala, decimal inQty, decimal outQty = 0, decimal? total = null) =>
            Execute(@"INSERT INTO SanadKala (GSanadKalaID, GCompanyID, GInvID, GKalaID, OperKind, FinancialYear, Varede, Sadere, TotalPrice)
                VALUES (NEWID(), @c, @i, @k, 133, @y, @in, @out, @total)", "@c", company, "@i", inv, "@k", kala, "@y", year, "@in", inQty, "@out", outQty, "@total", total);

        /// <summary>A stock order kind with the next free code; returns the code.</summary>
        public static int OrderKind(string name) => NewCode("StockOrderKind", "OrderKind", name);

        /// <summary>A stock receipt kind with the next free code; returns the code.</summary>
        public static int ReciveKind(string name) => NewCode("StockReciveKind", "ReciveKind", name);

        static int NewCode(string table, string prefix, string name)
        {
            int code = Convert.ToInt32(Scalar($"SELECT ISNULL(MAX({prefix}Code), 0) + 1 FROM {table}"));
            Execute($"INSERT INTO {table} ({prefix}Code, {prefix}Name) VALUES (@code, @name)", "@code", code, "@name", name);
            return code;
        }

        /// <summary>A chattel written as the rest of the system would, not through ChattelsInfoDAL.</summary>
        public static Guid Chattel(string name, string no = null, string plaque = null, int? status = null, Guid? kind = null, Guid? kala = null,
            decimal? buy = null, decimal? pay = null, string description = null, Guid? cb = null, Guid? site = null, Guid? receipt = null,
            Guid? sd5 = null, Guid? sd6 = null) =>
            Insert(@"INSERT INTO ChattelsInfo (GChattelsID, ChattelsName, ChattelsNo, PlaqueNo, AssetsStatusCode, GChattelsKindID, GKalaID, BuyPrice, PayPrice,
                Description, GcbID, GstID, GReceiptAssetsID, GSubDetailID5, GSubDetailID6)
                VALUES (@id, @name, @no, @plaque, @status, @kind, @kala, @buy, @pay, @description, @cb, @site, @receipt, @sd5, @sd6)",
                "@name", name, "@no", no, "@plaque", plaque, "@status", status, "@kind", kind, "@kala", kala, "@buy", buy, "@pay", pay,
                "@description", description, "@cb", cb, "@site", site, "@receipt", receipt, "@sd5", sd5, "@sd6", sd6);

        /// <summary>A chattel for ChattelsInfoDAL.Insert, bought for 1200 with 200 depreciated before the system, worth pay.</summary>
        public static ChattelsInfoModel ChattelModel(Guid kind, Guid cb, byte status = 0, decimal pay = 1000, Guid kala = default, string bought = "1402/05/10") =>
            new ChattelsInfoModel
            {
                ChattelsName = "اموال " + Tag(), PlaqueNo = "P" + Tag(), GChattelsKindID = kind, DemolTypeCode = 1, DemolTypeYear = 10,
                BuyDate = bought, BuyPrice = 1200, FixDemolYear = "1401", FixDemolPrice = 200, MaxPrice = 1500, Bime = 1,
                Description = "شرح", GarantyDate = "1403/01/01", BarCode = Tag(), PayPrice = pay, GcbID = cb, GKalaID = kala,
                ChattelsNo = ChattelsInfoDAL.SelectNewCode(), AssetsStatusCode = status, ChattelsSaleDate = "", ChattelsBuyDate = bought
            };

        /// <summary>A depreciation line of the run given.</summary>
        public static void DemolitionLine(Guid run, Guid chattel, decimal price, DateTime date) =>
            Insert(@"INSERT INTO AssetsDemolitionDetail (GDemolitionDetailID, GDemolitionID, GChattelsID, DemolPrice, DemolDate)
                VALUES (@id, @run, @c, @p, @d)", "@run", run, "@c", chattel, "@p", price, "@d", date);
    }
}
