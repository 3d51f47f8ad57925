/*
 * Tests run the asset-accounting DAL against the database: voucher lists per financial year with
 * debit and credit totals, the three lookup tables, account coding records, and asset types with
 * three ledger accounts. Each test seeds its own rows through the Db helpers or a DAL insert, then
 * reads them back through the DAL and compares the fields as tuples. The coding and asset-type
 * tests insert, read, update and delete in that order, and end by checking that Select returns
 * null.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Accounting setup and lookups.</summary>
    public class AccountingTests
    {
        static Guid NewVoucher(int year, int operKind, string date, string no, Guid user) =>
            Db.Insert(@"INSERT INTO tblSanad (GSanadID, SanadNo, SanadDate, SanadDesc, OperKind, FinancialYear, CreatedBy, CreatedDate, OkBy, OkDate)
                VALUES (@id, @no, @date, N'sanad', @kind, @year, @user, @date, @user, @date)", "@no", no, "@date", date, "@kind", operKind, "@year", year, "@user", user);

        [Fact]
        public void VoucherListOfAFinancialYear()
        {
            // Next's upper bound is exclusive, so the year falls in 5000–8999. A random year makes
            // it unlikely that vouchers from earlier runs share it.
            int year = new Random().Next(5000, 9000);
            Guid user = Db.User("کاربر");
            Guid withLines = NewVoucher(year, 252, "1403/07/15", "12", user);
            // A single multi-row VALUES adds two lines to the same voucher, giving debit 1000 +
            // 500 and credit 0 + 400.
            Db.Execute("INSERT INTO tblSanadrad (GSanadID, Debit, Credit) VALUES (@id, 1000, 0), (@id, 500, 400)", "@id", withLines);
            // These three vouchers test the filter. Only the one for the same year and operation
            // kind 252 should appear, and it has no lines.
            NewVoucher(year, 252, "1403/02/01", "5", user);      // no lines
            NewVoucher(year, 100, "1403/01/01", "1", user);      // another operation kind
            NewVoucher(year + 1, 252, "1404/01/01", "1", user);  // another year

            var list = AsnadAssetsDAL.SelectAll(year);

            // Expected order is by month code, so the "02" voucher comes before the "07" one.
            Assert.Equal(new[] { "02", "07" }, list.Select(x => x.MontCode));
            var july = list[1];
            Assert.Equal(("مهر", "12", "1403/07/15"), (july.MonthName, july.SanadNo, july.SanadDate));
            // Worked totals: debit 1500, credit 400, remain 1500 − 400 = 1100.
            Assert.Equal(1500m, decimal.Parse(july.SumDebit));
            Assert.Equal(400m, decimal.Parse(july.SumCredit));
            Assert.Equal(1100m, decimal.Parse(july.Remain));
            Assert.Equal(("کاربر", "کاربر"), (july.CreatedByName, july.OkByName));
            // A voucher with no lines yields empty strings for its totals, not zero.
            Assert.Equal(("", ""), (list[0].SumDebit, list[0].Remain));
        }

        [Fact]
        public void LookupsOfAccountKindsIntroTypesAndOperationTypes()
        {
            // Each lookup must already hold code 1 with a non-empty name; the test seeds none.
            Assert.Contains(AssetAccKindDAL.SelectAll(), k => k.AssetAccKindCode == 1 && k.AssetAccKindName != "");
            Assert.Contains(AssetIntroTypeDAL.SelectAll(), t => t.AssetIntroTypeCode == 1 && t.AssetIntroTypeName != "");
            Assert.Contains(AssetsOperationTypeDAL.SelectAll(), t => t.AssetsOperationTypeID == 1 && t.AssetsOperationTypeName != "");
        }

        [Fact]
        public void AccountCodingPerKindAndIntroType()
        {
            Guid kind = Db.Kind("وسایل نقلیه", "K1");
            Guid account = Db.Account("اموال", "1101");
            Guid detail = Db.Detail("مرکز یک", "4001");
            var model = new AssetCodingSanadModel
            {
                AssetAccKindCode = 2, AssetIntroTypeCode = 3, GKindId = kind, GAccId = account,
                Tafzil4Kind = 1, Tafzil5Kind = 2, Tafzil6Kind = 3, TafzilID4 = detail
            };
            foreach (var old in AssetCodingSanadDAL.SelectByData(2, 3)) AssetCodingSanadDAL.Delete(old.AssetCodingSanadId);

            model.AssetCodingSanadId = AssetCodingSanadDAL.Insert(model);

            var read = AssetCodingSanadDAL.Select(model.AssetCodingSanadId);
            Assert.Equal((2, 3, kind, account, "1101", "اموال"), (read.AssetAccKindCode, read.AssetIntroTypeCode, read.GKindId, read.GAccId, read.AccCode, read.AccName));
            Assert.Equal((1, 2, 3), (read.Tafzil4Kind, read.Tafzil5Kind, read.Tafzil6Kind));
            // TafzilID5 was never set, so it reads back as Guid.Empty with an empty name.
            Assert.Equal((detail, "4001", "مرکز یک", Guid.Empty, ""), (read.TafzilID4, read.TafzilID4Code, read.TafzilID4Name, read.TafzilID5, read.TafzilID5Name));
            Assert.Equal(("حساب استهلاک انباشته", "ساخت داخلی"), (read.AssetAccKindName, read.AssetIntroTypeName));
            Assert.Equal(model.AssetCodingSanadId, Assert.Single(AssetCodingSanadDAL.SelectByData(2, 3)).AssetCodingSanadId);
            Assert.Equal("وسایل نقلیه", Assert.Single(AssetCodingSanadDAL.SelectForEntry(2, 3)).KindName);
            Assert.Contains(AssetCodingSanadDAL.SelectAll(), c => c.AssetCodingSanadId == model.AssetCodingSanadId);
            Assert.Contains(AssetCodingSanadDAL.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(),
                r => (Guid)r["AssetCodingSanadId"] == model.AssetCodingSanadId);

            // Moving the intro type to 4 and clearing TafzilID4 checks that Update rewrites key
            // fields: SelectByData(2, 3) must then be empty, and the cleared detail must read back
            // with an empty code.
            model.AssetIntroTypeCode = 4;
            model.TafzilID4 = Guid.Empty;
            AssetCodingSanadDAL.Update(model);
            Assert.Empty(AssetCodingSanadDAL.SelectByData(2, 3));
            Assert.Equal(("انتقال از واحد دیگر", ""), (AssetCodingSanadDAL.Select(model.AssetCodingSanadId).AssetIntroTypeName, AssetCodingSanadDAL.Select(model.AssetCodingSanadId).TafzilID4Code));

            AssetCodingSanadDAL.Delete(model.AssetCodingSanadId);
            // After Delete, Select returns null rather than throwing.
            Assert.Null(AssetCodingSanadDAL.Select(model.AssetCodingSanadId));
        }

        [Fact]
        public void AssetTypesWithTheirThreeLedgerAccounts()
        {
            Guid asset = Db.Account("ماشین آلات", "1201"), cost = Db.Account("هزینه استهلاک", "8101"), full = Db.Account("استهلاک انباشته", "1291");
            string name = "نوع " + Db.Tag();

            Guid id = AssetsTypeDAL.Insert(name, asset, cost, full);

            var read = AssetsTypeDAL.Select(id);
            Assert.True(read.AssetsTypeID > 0);
            Assert.Equal((name, "1201", "ماشین آلات", "8101", "هزینه استهلاک", "1291", "استهلاک انباشته"),
                (read.AssetsTypeName, read.AssetsMoinCode, read.AssetsMoinName, read.DepreciationCostMoinCode, read.DepreciationCostMoinName, read.DepreciationFullMoinCode, read.DepreciationFullMoinName));
            Assert.Contains(AssetsTypeDAL.SelectAll(), t => t.GAssetsTypeID == id);

            AssetsTypeDAL.Update(id, name + "x", full, asset, cost);
            read = AssetsTypeDAL.Select(id);
            Assert.Equal((name + "x", full, asset, cost), (read.AssetsTypeName, read.GAssetsMoinID, read.GDepreciationCostMoinID, read.GDepreciationFullMoinID));

            AssetsTypeDAL.Delete(id);
            Assert.Null(AssetsTypeDAL.Select(id));
        }

        [Fact]
        public void FailingStatementSurfacesAsSqlException()
        {
            // AssetsTypeName is NOT NULL: the insert fails in the database, not in the DAL.
            Assert.Throws<SqlException>(() => AssetsTypeDAL.Insert(null, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()));
        }
    }
}
