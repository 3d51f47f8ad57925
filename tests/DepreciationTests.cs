/*
 * Each test builds its own chattels, centres and kinds through Db and ChattelsInfoDAL.Insert,
 * writes depreciation runs with Run, and checks what DemolitionDAL's selects, reports, deletes and
 * month vouchers return for them. Write-off documents and their lines are tested through
 * AssetsEsghatDAL and AssetsEsghatDetailDAL, first alone and then together with
 * DemolitionDAL.DeleteByAssetsEsghatID inside a caller's transaction. Every chattel made by Add
 * has BuyPrice 1200 and FixDemolPrice 200, so the book values asserted below are 1200 less 200
 * less the depreciation lines the test wrote.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DORSANEX.AssetsModel;
using DORSANEX.CommonLibrary;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>
    /// Monthly depreciation runs and their lines, the reports and vouchers built on them, and
    /// write-offs. A run is keyed by its year and month alone and CanDelete looks at every run, so
    /// each test uses its own years; 1599 (DepreciationRun) is the latest of all.
    /// </summary>
    public class DepreciationTests
    {
        /// <summary>
        /// Fixed Gregorian dates shared by the write-off tests; the tests expect Letter to read
        /// back as Shamsi 1403/02/09, and one day earlier as 1403/02/08.
        /// </summary>
        static readonly DateTime Registered = new DateTime(2024, 5, 1), Letter = new DateTime(2024, 4, 28, 10, 30, 0);

        /// <summary>
        /// The detail account that Db.Center created beside the centre; a depreciation line is
        /// expected to report it as VcpSubDetailID.
        /// </summary>
        static Guid CenterDetail(Guid cb) => (Guid)Db.Scalar("SELECT GSubDetailID FROM tblCenterBase WHERE GcbID = @id", "@id", cb);

        /// <summary>
        /// Status defaults to 1 here, not to the 0 of Db.ChattelModel, because the reports below
        /// filter on status "1"; the model's price fields give the 1200 and 200 used in the worked
        /// values.
        /// </summary>
        static Guid Add(Guid kind, Guid cb, byte status = 1, decimal pay = 1000, Guid kala = default, string bought = "1402/05/10") =>
            ChattelsInfoDAL.Insert(Db.ChattelModel(kind, cb, status, pay, kala, bought));

        /// <summary>
        /// Year and month are stored as unpadded strings; SelectByYearMonth is later called with
        /// "07" and with "7" and finds the same lines.
        /// </summary>
        static DemolitionModel Period(int year, int month) => new DemolitionModel { DemolYear = year.ToString(), DemolMonth = month.ToString() };

        /// <summary>
        /// FromDate is always Registered; sd5 defaults to Guid.Empty, and sd6 is never set, so it
        /// reads back as Guid.Empty.
        /// </summary>
        static DemolitionDetailModel Line(Guid chattel, decimal price, Guid cb, Guid sd5 = default) =>
            new DemolitionDetailModel { GChattelsId = chattel, DemolPrice = price, FromDate = Registered, GcbID = cb, GSubDetailID5 = sd5 };

        /// <summary>A run of the period with the lines given.</summary>
        static Guid Run(int year, int month, params DemolitionDetailModel[] lines)
        {
            // The run header is inserted first because InsertDetail attaches the lines to the id
            // it returns.
            Guid run = DemolitionDAL.Insert(Period(year, month));
            DemolitionDAL.InsertDetail(run, lines.ToList());
            return run;
        }

        /// <summary>
        /// Sorting the prices makes the asserts independent of the order in which the DAL returns
        /// lines.
        /// </summary>
        static decimal[] Prices(IEnumerable<DemolitionDetailSanadModel> lines) => lines.Select(l => l.DemolPrice).OrderBy(p => p).ToArray();

        [Fact]
        public void DepreciationRun()
        {
            Guid kind = Db.Kind("ماشین"), cb = Db.Center("تولید " + Db.Tag()), sd5 = Db.Detail("پنج");
            Guid cost = Guid.NewGuid(), accumulated = Guid.NewGuid();
            // The kind carries the cost and EAGAccID accounts that each line of its chattels is
            // expected to report; the Guids are new values written straight onto the kind, with no
            // rows of their own.
            Db.Execute("UPDATE ChattelsKind SET CostGAccID = @c, EAGAccID = @e WHERE GChattelsKindID = @k", "@c", cost, "@e", accumulated, "@k", kind);
            Guid c1 = Add(kind, cb), c2 = Add(kind, cb);
            var july = Period(1599, 7);

            Guid run = DemolitionDAL.Insert(july);
            // A second Insert for the same year and month returns the existing run instead of
            // adding another.
            Assert.Equal(run, DemolitionDAL.Insert(july));
            DemolitionDAL.InsertDetail(run, new List<DemolitionDetailModel> { Line(c1, 300, cb, sd5), Line(c2, 200, cb) });

            // True for month 7, which now has a run; false for month 8, which has none yet.
            Assert.True(DemolitionDAL.CalculateLastMonth(1599, 7));
            Assert.False(DemolitionDAL.CalculateLastMonth(1599, 8));
            var lines = DemolitionDAL.SelectByYearMonth("1599", "07");
            Assert.Equal(new[] { 200m, 300m }, Prices(lines));
            var first = lines.Single(l => l.DemolPrice == 300);
            // The 300 line carries its centre, the centre's detail account, the kind, the kind's
            // two accounts and sd5, with GSubDetailID6 empty.
            Assert.Equal((cb, CenterDetail(cb), kind, cost, accumulated, sd5, Guid.Empty),
                (first.GcbID, first.VcpSubDetailID, first.GChattelsKindID, first.CostGAccID, first.EAGAccID, first.GSubDetailID5, first.GSubDetailID6));

            // July can be deleted while it is the latest run; once August exists only August can,
            // and because 1599 is later than every other test's year, no other run interferes.
            Assert.True(DemolitionDAL.CanDelete(july));
            var august = Period(1599, 8);
            Assert.NotEqual(run, DemolitionDAL.Insert(august));
            Assert.False(DemolitionDAL.CanDelete(july));
            Assert.True(DemolitionDAL.CanDelete(august));

            // Given a chattel, DeleteByData removes only that chattel's line in the period;
            // without one, it removes the rest of the month.
            DemolitionDAL.DeleteByData(july, c1);
            Assert.Equal(new[] { 200m }, Prices(DemolitionDAL.SelectByYearMonth("1599", "7")));
            DemolitionDAL.DeleteByData(july);
            Assert.Empty(DemolitionDAL.SelectByYearMonth("1599", "7"));
        }

        [Fact]
        public void DeletesOfDepreciationLinesKeepOtherRows()
        {
            Guid kind = Db.Kind("اثاثیه"), cb = Db.Center("اداری " + Db.Tag());
            // Status 3 marks a scrapped chattel and status 4 a sold one; Add gives the others
            // status 1.
            Guid used = Add(kind, cb), other = Add(kind, cb), scrapped = Add(kind, cb, 3), sold = Add(kind, cb, 4);
            Run(1560, 1, Line(used, 10, cb), Line(other, 20, cb), Line(scrapped, 30, cb), Line(sold, 40, cb));
            Run(1560, 2, Line(used, 11, cb), Line(other, 21, cb));

            DemolitionDAL.DeleteByData(Period(1560, 1), other);   // that chattel in that month only
            Assert.Equal(new[] { 10m, 30m, 40m }, Prices(DemolitionDAL.SelectByYearMonth("1560", "1")));
            Assert.Equal(new[] { 11m, 21m }, Prices(DemolitionDAL.SelectByYearMonth("1560", "2")));

            DemolitionDAL.DeleteByData(Period(1560, 1));          // scrapped and sold chattels keep theirs
            Assert.Equal(new[] { 30m, 40m }, Prices(DemolitionDAL.SelectByYearMonth("1560", "1")));

            DemolitionDAL.DeleteByGChattelsID(other);             // every month of one chattel
            Assert.Equal(new[] { 11m }, Prices(DemolitionDAL.SelectByYearMonth("1560", "2")));
            // SelectByChattelsID reports whether any line is left: other has lost every month,
            // while used still has its month 2 line of 11.
            Assert.False(DemolitionDAL.SelectByChattelsID(other));
            Assert.True(DemolitionDAL.SelectByChattelsID(used));
        }

        [Fact]
        public void DepreciationOfChattels()
        {
            // The centre's name is kept so that CenterBaseName can be compared with it.
            string centre = "کارگاه " + Db.Tag();
            Guid kind = Db.Kind("ابزار"), cb = Db.Center(centre);
            Guid c = Add(kind, cb), idle = Add(kind, cb);
            Run(1520, 1, Line(c, 100, cb));
            Run(1520, 2, Line(c, 150, cb));
            Run(1519, 12, Line(c, 50, Guid.NewGuid()));   // a cost centre that tblCenterBase lacks

            // SelectByChattelsIDs returns all three lines of c, including the one whose centre is
            // unknown, and each line carries the chattel's kind.
            Assert.Equal(new[] { 50m, 100m, 150m }, Prices(DemolitionDAL.SelectByChattelsIDs(c)));
            Assert.Equal(kind, DemolitionDAL.SelectByChattelsIDs(c)[0].GChattelsKindID);
            Assert.Empty(DemolitionDAL.SelectByChattelsIDs(idle));
            Assert.True(DemolitionDAL.SelectByChattelsID(c));
            Assert.False(DemolitionDAL.SelectByChattelsID(idle));

            // The list holds only the two 1520 lines, newest month first, each with its centre's
            // name; the 1519 line, whose centre is missing from tblCenterBase, does not appear.
            var list = DemolitionDAL.SelectDemolListByChattels(c);
            Assert.Equal(new[] { ("1520", "2", 150m, centre, cb), ("1520", "1", 100m, centre, cb) },
                list.Select(m => (m.DemolYear, m.DemolMonth, m.DemolPrice, m.CenterBaseName, m.GcbID)));

            Assert.Equal(1200m - 200 - 300, DemolitionDAL.SelectLastPrice(c));
            // With no lines, idle is expected to give its PayPrice of 1000, and an unknown chattel
            // gives 0.
            Assert.Equal(1000m, DemolitionDAL.SelectLastPrice(idle));
            Assert.Equal(0m, DemolitionDAL.SelectLastPrice(Guid.NewGuid()));
        }

        /// <summary>
        /// Chattels of a new kind: a (goods kala, 100 in 1529, 30 and 40 in months 7 and 8 of
        /// 1530), b (20 in month 7 on centre other), idle (no lines), sold (status 4, 10 in month
        /// 7) and late (bought after 1530, no lines).
        /// </summary>
        static (Guid kind, Guid a, Guid b, Guid idle, Guid other, Guid kala) ReportRows()
        {
            // A second centre lets the centre filter separate b from the others.
            Guid kind = Db.Kind("گزارش " + Db.Tag()), cb = Db.Center("اصلی " + Db.Tag()), other = Db.Center("فرعی " + Db.Tag());
            Guid kala = Db.Kala("میز");
            Guid a = Add(kind, cb, kala: kala), b = Add(kind, other), idle = Add(kind, cb), sold = Add(kind, cb, 4);
            // Bought on 1531/01/05, after the 1530/12/29 date passed to the yearly report, so that
            // report leaves it out.
            Add(kind, cb, bought: "1531/01/05");
            Run(1529, 12, Line(a, 100, cb));
            Run(1530, 7, Line(a, 30, cb), Line(b, 20, other), Line(sold, 10, cb));
            Run(1530, 8, Line(a, 40, cb));
            return (kind, a, b, idle, other, kala);
        }

        [Fact]
        public void DepreciationReports()
        {
            var (kind, a, b, idle, _, _) = ReportRows();

            // Kinds are passed as a quoted list, statuses as "1", which excludes sold (status 4),
            // and months as "7,8"; a sums 30 + 40 = 70 and b has 20, while idle (no lines) and a's
            // 1529 line are absent.
            var rows = DemolitionDAL.SelectReportByData($"'{kind}'", "1", Guid.Empty, Guid.Empty, "7,8", 1530);
            Assert.Equal(new[] { (a, 70m), (b, 20m) }.OrderBy(r => r.Item1), rows.Select(r => (r.GChattelsID, r.DemolPrice)).OrderBy(r => r.Item1));
            var ra = rows.Single(r => r.GChattelsID == a);
            // The row of a carries the goods name and the purchase data: BuyDate, BuyPrice 1200,
            // PayPrice 1000 and DemolTypeCode 1.
            Assert.Equal(("میز", "1402/05/10", 1200m, 1000m, (byte)1), (ra.KalaName, ra.BuyDate, ra.BuyPrice, ra.PayPrice, ra.DemolTypeCode));

            // Statuses "1,4" bring sold into the yearly report; the report returns a DataSet whose
            // first table is read by column name.
            var year = DemolitionDAL.SelectReportYearByData($"'{kind}'", "1,4", Guid.Empty, Guid.Empty, 1530, "1530/12/29").Tables[0];
            Assert.Equal(4, year.Rows.Count);   // a, b, idle and sold; late was bought after the date
            DataRow Of(Guid id) => year.Rows.Cast<DataRow>().Single(r => (Guid)r["GChattelsID"] == id);
            decimal Value(Guid id, string column) => Convert.ToDecimal(Of(id)[column]);
            // Worked values for a: before 1530, 200 + 100 = 300, so the book value is 1200 − 300 =
            // 900; 1530 adds 30 + 40 = 70, for a total of 370 and a book value of 1200 − 370 =
            // 830.
            Assert.Equal((300m, 900m, 70m, 370m, 830m),
                (Value(a, "جمع استهلاک تا پایان سال پارسال"), Value(a, "ارزش دفتری پایان پارسال"), Value(a, "استهلاک امسال"),
                 Value(a, "جمع استهلاک پایان امسال"), Value(a, "ارزش دفتری امسال")));
            // b has 20 this year, so its book value is 1200 − 200 − 20 = 980; idle has no lines,
            // so 1200 − 200 = 1000.
            Assert.Equal((20m, 980m), (Value(b, "استهلاک امسال"), Value(b, "ارزش دفتری امسال")));
            Assert.Equal((0m, 1000m), (Value(idle, "استهلاک امسال"), Value(idle, "ارزش دفتری امسال")));
        }

        [Fact]
        public void DepreciationReportFilters()
        {
            var (kind, a, b, _, other, kala) = ReportRows();
            Guid[] Ids(IEnumerable<DemolitionReport> rows) => rows.Select(r => r.GChattelsID).ToArray();

            // With month 7 alone, a counts only its 30.
            Assert.Equal(new[] { (a, 30m) }, DemolitionDAL.SelectReportByData($"'{kind}'", "1", Guid.Empty, Guid.Empty, "7", 1530)
                .Where(r => r.GChattelsID == a).Select(r => (r.GChattelsID, r.DemolPrice)));
            // Only a has a line in month 8.
            Assert.Equal(new[] { a }, Ids(DemolitionDAL.SelectReportByData($"'{kind}'", "1", Guid.Empty, Guid.Empty, "8", 1530)));
            // The centre filter gives b, the only chattel on other; the goods filter gives a, the
            // only chattel with kala.
            Assert.Equal(new[] { b }, Ids(DemolitionDAL.SelectReportByData($"'{kind}'", "1", other, Guid.Empty, "7,8", 1530)));
            Assert.Equal(new[] { a }, Ids(DemolitionDAL.SelectReportByData($"'{kind}'", "1", Guid.Empty, kala, "7,8", 1530)));
            // Statuses "1,4" with month 7 return a, b and sold.
            Assert.Equal(3, DemolitionDAL.SelectReportByData($"'{kind}'", "1,4", Guid.Empty, Guid.Empty, "7", 1530).Count);
            // In 1529, a's only line is in month 12, so months 7 and 8 return nothing.
            Assert.Empty(DemolitionDAL.SelectReportByData($"'{kind}'", "1", Guid.Empty, Guid.Empty, "7,8", 1529));

            var year = DemolitionDAL.SelectReportYearByData($"'{kind}'", "1", other, Guid.Empty, 1530, "1530/12/29").Tables[0];
            // Filtered to centre other, the yearly report has a single row, whose first column is
            // the chattel id of b.
            Assert.Equal(b, (Guid)Assert.Single(year.Rows.Cast<DataRow>()).ItemArray[0]);
        }

        [Fact]
        public void VoucherOfADepreciationMonth()
        {
            Guid sanad = Guid.NewGuid();
            // A period with no voucher gives Guid.Empty; the third argument is part of the key,
            // with month and year.
            Assert.Equal(Guid.Empty, DemolitionDAL.SelectGSanadIDByYearMonth(1540, 3, 1));

            DemolitionDAL.InsertGSanadIDByYearMonth(1540, 3, 1, sanad);
            // Inserting the same period and voucher twice still leaves one row, as the count below
            // checks.
            DemolitionDAL.InsertGSanadIDByYearMonth(1540, 3, 1, sanad);

            Assert.Equal(sanad, DemolitionDAL.SelectGSanadIDByYearMonth(1540, 3, 1));
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM YearMonthSanad WHERE GSanadID = @id", "@id", sanad)));
            // A different third argument or month does not find the voucher.
            Assert.Equal(Guid.Empty, DemolitionDAL.SelectGSanadIDByYearMonth(1540, 3, 2));
            Assert.Equal(Guid.Empty, DemolitionDAL.SelectGSanadIDByYearMonth(1540, 4, 1));
            // Deleting by voucher id clears the period's link.
            DemolitionDAL.DeleteGSanadIDInYearMonthSanad(sanad);
            Assert.Equal(Guid.Empty, DemolitionDAL.SelectGSanadIDByYearMonth(1540, 3, 1));
        }

        [Fact]
        public void WriteOffDocuments()
        {
            string u = Db.Tag();
            Guid cb = Db.Center("مرکز " + u), other = Db.Center("دیگر " + u);
            Guid site = Db.Site("انبار " + u);
            Guid sanad = Db.Voucher("S" + u);

            // The second document has no site (Guid.Empty) and is used to show that updates and
            // deletes of the first leave it alone.
            Guid id = AssetsEsghatDAL.Insert("E" + u, "L" + u, Registered, Letter, cb, site);
            Guid untouched = AssetsEsghatDAL.Insert("F" + u, "L" + u, Registered, Letter, cb, Guid.Empty);

            var read = AssetsEsghatDAL.Select(id);
            // ShamsiDateLetter is DateLetter converted to Shamsi; with no site or voucher set, the
            // names read back as empty strings.
            Assert.Equal(("E" + u, "L" + u, Registered, Letter, "1403/02/09"), (read.AssetsEsghatNo, read.AssetsEsghatLetterNo, read.DateRegister, read.DateLetter, read.ShamsiDateLetter));
            Assert.Equal((cb, "مرکز " + u, site, "انبار " + u, Guid.Empty, ""), (read.GcbID, read.cbName, read.GstID, read.stName, read.GSanadID, read.SanadNo));
            Assert.Contains(AssetsEsghatDAL.SelectAll(), e => e.GAssetsEsghatID == id && e.cbName == "مرکز " + u);

            // The voucher is set by UpdateSanad alone, and the later Update, which has no voucher
            // argument, leaves it in place.
            AssetsEsghatDAL.UpdateSanad(id, sanad);
            AssetsEsghatDAL.Update(id, "G" + u, "M" + u, Registered.AddDays(1), Letter.AddDays(-1), other, Guid.Empty);
            read = AssetsEsghatDAL.Select(id);
            // Clearing the site to Guid.Empty makes stName read back as an empty string, and the
            // one-day shift of the letter date gives 1403/02/08.
            Assert.Equal(("G" + u, "M" + u, Registered.AddDays(1), "1403/02/08", "دیگر " + u, ""), (read.AssetsEsghatNo, read.AssetsEsghatLetterNo, read.DateRegister, read.ShamsiDateLetter, read.cbName, read.stName));
            Assert.Equal((sanad, "S" + u), (read.GSanadID, read.SanadNo));
            Assert.Equal(("F" + u, Guid.Empty), (AssetsEsghatDAL.Select(untouched).AssetsEsghatNo, AssetsEsghatDAL.Select(untouched).GSanadID));

            AssetsEsghatDAL.Delete(id);
            Assert.Null(AssetsEsghatDAL.Select(id));
            Assert.NotNull(AssetsEsghatDAL.Select(untouched));
        }

        [Fact]
        public void WriteOffLines()
        {
            Guid kind = Db.Kind("نوع " + Db.Tag()), cb = Db.Center("مرکز " + Db.Tag());
            Guid kala = Db.Kala("صندلی");
            // Two documents, so that deleting the lines of one can be checked against the other.
            Guid first = AssetsEsghatDAL.Insert("E", "L", Registered, Letter, cb, Guid.Empty), second = AssetsEsghatDAL.Insert("E", "L", Registered, Letter, cb, Guid.Empty);
            Guid c1 = Add(kind, cb, kala: kala), c2 = Add(kind, cb), unknown = Guid.NewGuid();

            Guid line = AssetsEsghatDetailDAL.Insert(first, c1);
            AssetsEsghatDetailDAL.Insert(first, c2);
            AssetsEsghatDetailDAL.Insert(second, c2);
            // A line for a chattel id with no ChattelsInfo row, to see how the missing joins read
            // back.
            AssetsEsghatDetailDAL.Insert(second, unknown);

            var lines = AssetsEsghatDetailDAL.SelectAllByAssetsEsghatID(first);
            Assert.Equal(new[] { c1, c2 }.OrderBy(x => x), lines.Select(l => l.GChattelsID).OrderBy(x => x));
            var read = lines.Single(l => l.GAssetsEsghatDetailID == line);
            var chattel = ChattelsInfoDAL.Select(c1);
            // Besides its Guid, each line has a numeric id greater than zero.
            Assert.True(read.AssetsEsghatDetailID > 0);
            // The line reads the chattel's name, number and plaque, the goods name, kind and
            // centre through its chattel.
            Assert.Equal((first, chattel.ChattelsName, chattel.ChattelsNo, chattel.PlaqueNo, "صندلی", kind, cb),
                (read.GAssetsEsghatID, read.ChattelsName, read.ChattelsNo, read.PlaqueNo, read.KalaName, read.GChattelsKindID, read.GcbID));
            var orphan = AssetsEsghatDetailDAL.SelectAllByAssetsEsghatID(second).Single(l => l.GChattelsID == unknown);
            // For the unknown chattel the joined texts read back as empty strings and the centre
            // as Guid.Empty.
            Assert.Equal(("", "", Guid.Empty), (orphan.ChattelsName, orphan.KalaName, orphan.GcbID));

            // Deleting by document removes only the first document's lines; the second keeps both
            // of its own.
            AssetsEsghatDetailDAL.DeleteByAssetsEsghatID(first);
            Assert.Empty(AssetsEsghatDetailDAL.SelectAllByAssetsEsghatID(first));
            Assert.Equal(2, AssetsEsghatDetailDAL.SelectAllByAssetsEsghatID(second).Count);
        }

        [Fact]
        public void WriteOffClearsDepreciationOfItsMonthInACallersTransaction()
        {
            Guid kind = Db.Kind("نوع " + Db.Tag()), cb = Db.Center("مرکز " + Db.Tag());
            Guid scrapped = Add(kind, cb), kept = Add(kind, cb);
            Run(1550, 6, Line(scrapped, 10, cb));
            Run(1550, 7, Line(scrapped, 20, cb), Line(kept, 30, cb));

            using (var connection = Db.Open())
            {
                var tran = connection.BeginTransaction();
                // The letter date 1550/07/10 places the write-off in month 7 of 1550, the month
                // whose depreciation is cleared.
                Guid id = AssetsEsghatDAL.Insert("E", "L", Registered, AHelper.ToMiladi("1550/07/10"), cb, Guid.Empty, connection, tran);
                AssetsEsghatDetailDAL.Insert(id, scrapped, connection, tran);
                // Reads pass the same connection and transaction so that they see the rows not yet
                // committed.
                Assert.Single(AssetsEsghatDetailDAL.SelectAllByAssetsEsghatID(id, connection, tran));
                var esghat = AssetsEsghatDAL.Select(id, connection, tran);
                Assert.Contains(AssetsEsghatDAL.SelectAll(connection, tran), e => e.GAssetsEsghatID == id);
                Assert.Equal("1550/07/10", esghat.ShamsiDateLetter);

                // The scrapped chattel loses its month 7 line of 20; kept's 30 and scrapped's
                // month 6 line of 10 remain.
                DemolitionDAL.DeleteByAssetsEsghatID(esghat, connection, tran);

                Assert.Equal(new[] { 30m }, Prices(DemolitionDAL.SelectByYearMonth("1550", "7", connection, tran)));
                // The monthly report inside the transaction already shows only kept for month 7.
                Assert.Single(DemolitionDAL.SelectReportByData($"'{kind}'", "1", Guid.Empty, Guid.Empty, "7", 1550, connection, tran));
                tran.Commit();
            }
            // After the commit, a fresh connection sees the same result, and month 6 is untouched.
            Assert.Equal(new[] { 30m }, Prices(DemolitionDAL.SelectByYearMonth("1550", "7")));
            Assert.Equal(new[] { 10m }, Prices(DemolitionDAL.SelectByYearMonth("1550", "6")));
        }
    }
}
