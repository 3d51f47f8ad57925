/*
 * Exercises ChattelsInfoDAL and ChattelsInfoForExcelDAL against a live database. Each fact builds
 * its own kinds, centres, goods and detail accounts through Db, writes chattels through the DAL,
 * and reads them back by id, by list, by report and by depreciation query. Names are new and codes
 * come from Tag, and many lists are narrowed to the fact's own ids with Ids and Intersect, so rows
 * left by other facts do not disturb the counts. Db.ChattelModel supplies the fixed figures that
 * many assertions compare with: bought 1200, depreciated 200 in 1401, maximum 1500 and pay 1000.
 * The last fact repeats the calls on a caller's connection and transaction and then rolls back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>The chattels register.</summary>
    public class ChattelsTests
    {
        /// <summary>
        /// Writes a chattel of the given kind, centre, status and pay price through
        /// ChattelsInfoDAL.Insert and returns its new GChattelsID. Every other field is
        /// Db.ChattelModel's, so each call also asks SelectNewCode for the next number.
        /// </summary>
        static Guid Add(Guid kind, Guid cb, byte status, decimal pay = 1000) => ChattelsInfoDAL.Insert(Db.ChattelModel(kind, cb, status, pay));

        static void Fact(Guid chattel, string date, Guid cb, Guid person, decimal sellPrice = 0) =>
            Db.Insert(@"INSERT INTO ChangeFact (GChangeFactID, GChattelsID, FactDate, GCostCenterID, GStructureID, ChattelsActID, GOkPers, SellPrice)
                VALUES (@id, @c, @date, @cb, @id, 1, @p, @sell)", "@c", chattel, "@date", date, "@cb", cb, "@p", person, "@sell", sellPrice);

        /// <summary>
        /// A staging row for ChattelsInfoForExcelDAL. Name and plaque derive from barCode, so "B1"
        /// gives "ردیف B1" and "XB1". Buy and pay price are 900, and the blank dates are empty
        /// strings.
        /// </summary>
        static ChattelsInfoForExcelModel ExcelItem(Guid kind, Guid cb, string barCode) => new ChattelsInfoForExcelModel
        {
            ChattelsName = "ردیف " + barCode, PlaqueNo = "X" + barCode, GChattelsKindID = kind, DemolTypeCode = 1, DemolTypeYear = 5,
            BuyDate = "1401/02/03", BuyPrice = 900, FixDemolYear = "1400", FixDemolPrice = 0, MaxPrice = 0, Bime = 0, Description = "",
            GarantyDate = "", BarCode = barCode, PayPrice = 900, GcbID = cb, ChattelsNo = "7", AssetsStatusCode = 0,
            ChattelsSaleDate = "", ChattelsBuyDate = "1401/02/03"
        };

        /// <summary>
        /// Keeps only the keys, so a DAL list can be compared with the ids a fact made.
        /// </summary>
        static IEnumerable<Guid> Ids(IEnumerable<ChattelsInfoModel> list) => list.Select(c => c.GChattelsID);

        /// <summary>
        /// Orders the ids the way the status lists are expected to return them: by each chattel's
        /// stored BarCode, compared ordinally. Each id costs one Select.
        /// </summary>
        static IEnumerable<Guid> ByBarCode(params Guid[] ids) => ids.OrderBy(x => ChattelsInfoDAL.Select(x).BarCode, StringComparer.Ordinal);

        [Fact]
        public void ChattelsRegistry()
        {
            Guid kind = Db.Kind("رایانه"), cb = Db.Center("مرکز اداری"), sd5 = Db.Detail("تفصیلی پنج"), sd6 = Db.Detail("تفصیلی شش");
            Guid kala = Db.Kala("لپ تاپ");
            Guid division = Db.Insert("INSERT INTO AssetsDivision (GAssetsDivisionID, GChattelsKindID, AssetsDivisionName) VALUES (@id, @k, N'قسمت')", "@k", kind);
            Guid creat = Guid.NewGuid(), st = Guid.NewGuid();
            Guid branch = Db.Branch("شعبه", "B1");
            // DemolType is keyed by a byte code that other tests may use too: take the row's name.
            byte demol = (byte)new Random().Next(100, 256);
            // The NOT EXISTS guard makes an already taken code a no-op rather than a key clash, so
            // the stored name may belong to another fact.
            Db.Execute("INSERT INTO DemolType (DemolTypeCode, DemolTypeName) SELECT @c, @n WHERE NOT EXISTS (SELECT 1 FROM DemolType WHERE DemolTypeCode = @c)", "@c", (int)demol, "@n", Db.Tag());
            string demolName = (string)Db.Scalar("SELECT DemolTypeName FROM DemolType WHERE DemolTypeCode = @c", "@c", (int)demol);
            Guid receipt = Guid.NewGuid();
            // Status 1. Every optional key is filled so that Select's joins can be checked; creat,
            // st, receipt and the project and place ids match no row, so only the ids themselves
            // are compared.
            var model = Db.ChattelModel(kind, cb, 1);
            (model.GKalaID, model.GDivisionID, model.GCreatTypeID, model.GstID, model.GBranchID) = (kala, division, creat, st, branch);
            (model.DemolTypeCode, model.GSubDetailID5, model.GSubDetailID6, model.GReceiptAssetsID) = (demol, sd5, sd6, receipt);
            (model.GProjectId, model.GMahalEsteghrarID) = (Guid.NewGuid(), Guid.NewGuid());

            Guid id = ChattelsInfoDAL.Insert(model);

            var read = ChattelsInfoDAL.Select(id);
            Assert.True(read.ChattelsID > 0);
            // Select returns BarCode padded with spaces to 20 characters, so the 8-character Tag
            // compares as model.BarCode.PadRight(20). Both dates are ChattelModel's default
            // "1402/05/10".
            Assert.Equal((model.ChattelsName, model.PlaqueNo, model.ChattelsNo, model.BarCode.PadRight(20), "1402/05/10", "1402/05/10", (byte)1),
                (read.ChattelsName, read.PlaqueNo, read.ChattelsNo, read.BarCode, read.BuyDate, read.ChattelsBuyDate, read.AssetsStatusCode));
            // Names come back through joins on kind, goods, division, centre, branch and
            // depreciation type.
            Assert.Equal(("رایانه", "لپ تاپ", "قسمت", "مرکز اداری", "B1", "شعبه", demolName),
                (read.ChattelsKindName, read.KalaName, read.DivisionName, read.cbName, read.BranchCode, read.BranchName, read.DemolTypeName));
            // Figures exactly as ChattelModel set them: bought 1200, 200 depreciated in 1401,
            // maximum 1500, pay 1000, with a 10-year DemolTypeYear.
            Assert.Equal((1200m, 200m, 1500m, 1000m, "1401", (byte)10, receipt, st), (read.BuyPrice, read.FixDemolPrice, read.MaxPrice, read.PayPrice, read.FixDemolYear, read.DemolTypeYear, read.GReceiptAssetsID, read.GstID));
            Assert.Equal(creat, read.GCreatTypeID);
            Assert.Equal((sd5, "تفصیلی پنج", sd6, "تفصیلی شش"), (read.GSubDetailID5, read.SubDetailName5, read.GSubDetailID6, read.SubDetailName6));
            Assert.Contains(id, Ids(ChattelsInfoDAL.SelectAll()));
            // The DataSet overload lists the same rows untyped, found here by the GChattelsID
            // column.
            Assert.Contains(ChattelsInfoDAL.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["GChattelsID"] == id);
            // SelectLast is the chattel with the highest number. The new row holds the newest
            // SelectNewCode value, so it is the last one here.
            var last = ChattelsInfoDAL.SelectLast();
            Assert.Equal((model.PlaqueNo, model.ChattelsNo), (last.PlaqueNo, last.ChattelsNo));
            // SelectNewCode is the highest number plus one, zero-padded to six digits: a stored
            // "000042" parses to 42 and gives "000043".
            Assert.Equal((int.Parse(model.ChattelsNo) + 1).ToString("000000"), ChattelsInfoDAL.SelectNewCode());

            read.ChattelsName = "نام تازه";
            read.BuyDate = "1401/12/29";
            read.AssetsStatusCode = 2;
            // Update writes the name and the buy date but leaves AssetsStatusCode as stored, so
            // the 2 set above reads back as 1.
            ChattelsInfoDAL.Update(read);
            var updated = ChattelsInfoDAL.Select(id);
            Assert.Equal(("نام تازه", "1401/12/29", (byte)1, kala), (updated.ChattelsName, updated.BuyDate, updated.AssetsStatusCode, updated.GKalaID));
            // Update also keeps the project and place ids that Insert stored.
            Assert.Equal((model.GProjectId, model.GMahalEsteghrarID), (updated.GProjectId, updated.GMahalEsteghrarID));

            // After Delete, Select of the same id gives null rather than throwing.
            ChattelsInfoDAL.Delete(id);
            Assert.Null(ChattelsInfoDAL.Select(id));
        }

        [Fact]
        public void NumberingAndDeletingTheChattelsOfAReceipt()
        {
            Guid kind = Db.Kind("ابزار"), cb = Db.Center("کارگاه");
            // Numbers rank as numbers ("99" below "120"), and a row without a number (written by
            // another part of the system) is not the last one.
            Guid unnumbered = Db.Chattel("بی شماره");
            var high = Db.ChattelModel(kind, cb);
            // ChattelModel's number comes from SelectNewCode, so it tops every stored number.
            // Multiplied by ten, and at least 100, it stays highest as a number but sorts below
            // "99" as text. For "000042": max(42, 10) * 10 = 420.
            high.ChattelsNo = (Math.Max(int.Parse(high.ChattelsNo), 10) * 10).ToString();
            var nineties = Db.ChattelModel(kind, cb);
            nineties.ChattelsNo = "99";
            ChattelsInfoDAL.Insert(high);
            ChattelsInfoDAL.Insert(nineties);
            // SelectLast ranks numerically, so 420 beats 99. The unnumbered row written by
            // Db.Chattel is passed over.
            Assert.Equal(high.PlaqueNo, ChattelsInfoDAL.SelectLast().PlaqueNo);
            // The next code follows the highest number: 420 gives "000421".
            Assert.Equal((int.Parse(high.ChattelsNo) + 1).ToString("000000"), ChattelsInfoDAL.SelectNewCode());
            // Delete also removes a chattel that ChattelsInfoDAL did not write.
            ChattelsInfoDAL.Delete(unnumbered);

            Guid receipt = Guid.NewGuid(), otherReceipt = Guid.NewGuid();
            var a = Db.ChattelModel(kind, cb); a.GReceiptAssetsID = receipt;
            var b = Db.ChattelModel(kind, cb); b.GReceiptAssetsID = receipt;
            var c = Db.ChattelModel(kind, cb); c.GReceiptAssetsID = otherReceipt;
            Guid[] ids = { ChattelsInfoDAL.Insert(a), ChattelsInfoDAL.Insert(b), ChattelsInfoDAL.Insert(c) };
            // Only the chattels of that receipt go: a and b are deleted, while c of the other
            // receipt stays, as the kind's list shows.
            ChattelsInfoDAL.DeleteByGReceiptAssetsID(receipt);
            Assert.Equal(new[] { ids[2] }, Ids(ChattelsInfoDAL.SelectByKind(kind)).Intersect(ids));
            // An id with no row gives null.
            Assert.Null(ChattelsInfoDAL.Select(Guid.NewGuid()));
        }

        [Fact]
        public void FindChattels()
        {
            Guid kind = Db.Kind("مبلمان"), otherKind = Db.Kind("خودرو"), a = Db.Center("مرکز الف"), b = Db.Center("مرکز ب");
            // Three chattels in centre a with statuses 0, 1 and 2, and one chattel of another kind
            // in centre b with status 0.
            Guid c0 = Add(kind, a, 0), c1 = Add(kind, a, 1), c2 = Add(kind, a, 2), d0 = Add(otherKind, b, 0);

            // Kind and centre are new, so these lists hold exactly this fact's rows, in the order
            // they were added.
            Assert.Equal(new[] { c0, c1, c2 }, Ids(ChattelsInfoDAL.SelectAllBycbID(a)));
            Assert.Equal(new[] { c0, c1, c2 }, Ids(ChattelsInfoDAL.SelectByKind(kind)));
            Assert.Equal(new[] { c0 }, Ids(ChattelsInfoDAL.SelectAllByAssetsStatusCode(a, 0)));
            Assert.Equal(new[] { c1 }, Ids(ChattelsInfoDAL.SelectAllByAssetsStatusCode(a, 1)));
            // Status 3 yields the status-0 and status-1 chattels together, ordered by bar code.
            // Passing 2 yields none even though c2 has status 2, and the overload without a status
            // gives the same rows as 3.
            Assert.Equal(ByBarCode(c0, c1), Ids(ChattelsInfoDAL.SelectAllByAssetsStatusCode(a, 3)));
            Assert.Empty(ChattelsInfoDAL.SelectAllByAssetsStatusCode(a, 2));
            Assert.Equal(ByBarCode(c0, c1), Ids(ChattelsInfoDAL.SelectAllByAssetsStatusCode(a)));
            // Guid.Empty drops the centre filter. Of c0, c2 and d0, only the status-0 rows c0 and
            // d0 come back, from both centres.
            var all = Ids(ChattelsInfoDAL.SelectAllByAssetsStatusCode(Guid.Empty)).Intersect(new[] { c0, c2, d0 });
            Assert.Equal(new[] { c0, d0 }.ToHashSet(), all.ToHashSet());
            Assert.Contains(d0, Ids(ChattelsInfoDAL.SelectAllByAssetsStatusCode(Guid.Empty, 0)));

            Guid projectDetail = Db.Detail("پروژه سد");
            Guid project = Db.Insert("INSERT INTO ProjectInfo (GProjectInfoID, ProjectInfoName, GSubDetailID) VALUES (@id, N'سد', @sd)", "@sd", projectDetail);
            // A centre with no detail account.
            Guid bare = Db.Center("بی حساب", detail: false);
            // SelectAllCenterProject merges centres (Kind 1) and projects (Kind 2), each with its
            // detail account's id, code and name. A centre without a detail account is left out.
            var centers = ChattelsInfoDAL.SelectAllCenterProject();
            Assert.Contains(centers, x => x.Kind == 1 && x.GID == a && x.SubDetailName == "مرکز الف" && x.SubDetailCode != "");
            Assert.Contains(centers, x => x.Kind == 2 && x.GID == project && x.GSubDetailID == projectDetail && x.SubDetailName == "پروژه سد");
            Assert.DoesNotContain(centers, x => x.GID == bare);
        }

        [Fact]
        public void ChattelReports()
        {
            Guid k1 = Db.Kind("نوع یک"), k2 = Db.Kind("نوع دو"), a = Db.Center("مرکز گزارش"), b = Db.Center("مرکز دیگر");
            Guid kala = Db.Kala("میز");
            var m1 = Db.ChattelModel(k1, a, 0); m1.GKalaID = kala;
            // c1 is kind k1, centre a, status 0, with goods; c2 is k2, a, status 1; c3 is k1, b,
            // status 0; c4 is k1, a, status 2.
            Guid c1 = ChattelsInfoDAL.Insert(m1), c2 = Add(k2, a, 1), c3 = Add(k1, b, 0), c4 = Add(k1, a, 2);
            // SelectReportByData takes the kinds as a ready SQL list of quoted Guids.
            string kinds = $"'{k1}', '{k2}'";

            HashSet<Guid> Report(string kindList, string acts, Guid cb, Guid kalaId) =>
                ChattelsInfoDAL.SelectReportByData(kindList, acts, cb, kalaId).Select(r => r.GChattelsID).ToHashSet();
            // Statuses come as comma text. With centre a, c3 (centre b) and c4 (status 2) drop
            // out.
            Assert.Equal(new HashSet<Guid> { c1, c2 }, Report(kinds, "0,1", a, Guid.Empty));
            // Guid.Empty for centre or goods means no filter, and a space after the comma is
            // accepted, so c3 joins.
            Assert.Equal(new HashSet<Guid> { c1, c2, c3 }, Report(kinds, "0, 1", Guid.Empty, Guid.Empty));
            // With k1 alone and status 2 allowed, c4 joins and c2 (kind k2) drops out.
            Assert.Equal(new HashSet<Guid> { c1, c3, c4 }, Report($"'{k1}'", "0,1,2", Guid.Empty, Guid.Empty));
            Assert.Equal(new HashSet<Guid> { c1 }, Report(kinds, "0", Guid.Empty, kala));
            // An empty kind list gives no rows, and so does a null status list.
            Assert.Empty(Report("", "0,1", Guid.Empty, Guid.Empty));
            Assert.Empty(Report(kinds, null, Guid.Empty, Guid.Empty));
            var row = ChattelsInfoDAL.SelectReportByData($"'{k1}'", "0", a, kala).Single();
            Assert.Equal(("نوع یک", "میز", "1402/05/10", 1000m), (row.ChattelsKindName, row.KalaName, row.BuyDate, row.PayPrice));

            Guid first = Db.Detail("تحویل گیرنده اول"), second = Db.Detail("تحویل گیرنده دوم");
            // c1 passes to first, then on 1402/06/01 to second; c2 goes to first on 1402/03/01.
            Fact(c1, "1402/01/01", a, first);
            Fact(c1, "1402/06/01", b, second);
            Fact(c2, "1402/03/01", a, first);
            // Only a chattel's latest fact counts: c1's newest receiver is second, so first holds
            // c2 alone, with the receiver's detail name as TahvilGirande.
            var ofFirst = Assert.Single(ChattelsInfoDAL.SelectReportByTahvilGirande(first));
            Assert.Equal((c2, "تحویل گیرنده اول"), (ofFirst.GChattelsID, ofFirst.TahvilGirande));
            Assert.Equal(c1, Assert.Single(ChattelsInfoDAL.SelectReportByTahvilGirande(second)).GChattelsID);
        }

        [Fact]
        public void ChangeAChattel()
        {
            Guid kind = Db.Kind("تجهیزات"), a = Db.Center("مرکز یک"), b = Db.Center("مرکز دو"), branch = Guid.NewGuid();
            // other, at status 3 and pay 400, shows at the end that the calls below leave a second
            // chattel alone.
            Guid c = Add(kind, a, 0), other = Add(kind, a, 3, 400);

            // The two-argument ChangeStatusCode sets only the status; the centre stays a.
            ChattelsInfoDAL.ChangeStatusCode(c, 1);
            var read = ChattelsInfoDAL.Select(c);
            Assert.Equal(((byte)1, a), (read.AssetsStatusCode, read.GcbID));
            // The four-argument form also moves the chattel to centre b and the given branch.
            ChattelsInfoDAL.ChangeStatusCode(c, 2, b, branch);
            read = ChattelsInfoDAL.Select(c);
            Assert.Equal(((byte)2, b, branch), (read.AssetsStatusCode, read.GcbID, read.GBranchID));
            ChattelsInfoDAL.UpdatePlak(c, "PLQ-9");
            ChattelsInfoDAL.UpdatePayPrice(c, 750);
            // ReturnPriceToBase writes BuyPrice, not PayPrice: 1300 lands in BuyPrice and PayPrice
            // keeps 750.
            ChattelsInfoDAL.ReturnPriceToBase(c, 1300);
            read = ChattelsInfoDAL.Select(c);
            Assert.Equal(("PLQ-9", 750m, 1300m), (read.PlaqueNo, read.PayPrice, read.BuyPrice));

            Guid esghat = Guid.NewGuid();
            ChattelsInfoDAL.ReturnFromEsghat(esghat);   // no lines: nothing changes
            Assert.Equal(750m, ChattelsInfoDAL.Select(c).PayPrice);
            // One write-off line ties c to the write-off.
            Db.Execute("INSERT INTO AssetsEsghatDetail (GAssetsEsghatID, GChattelsID) VALUES (@e, @c)", "@e", esghat, "@c", c);
            // With c on the write-off, the status returns to 0 and PayPrice to 1100, which matches
            // the new BuyPrice 1300 less ChattelModel's FixDemolPrice 200. The centre stays b.
            ChattelsInfoDAL.ReturnFromEsghat(esghat);
            read = ChattelsInfoDAL.Select(c);
            Assert.Equal((1100m, (byte)0, b), (read.PayPrice, read.AssetsStatusCode, read.GcbID));

            var untouched = ChattelsInfoDAL.Select(other);
            Assert.Equal(((byte)3, 400m, 1200m, a), (untouched.AssetsStatusCode, untouched.PayPrice, untouched.BuyPrice, untouched.GcbID));
        }

        [Fact]
        public void ChattelsDueForDepreciation()
        {
            Guid kind = Db.Kind("ماشین"), a = Db.Center("تولید"), b = Db.Center("انبار");
            // c has status 0 and pay 1000; spent has status 1 and pay 500; scrapped (status 3) and
            // sold (status 4) keep pay 1000.
            Guid c = Add(kind, a, 0, 1000), spent = Add(kind, a, 1, 500), scrapped = Add(kind, a, 3), sold = Add(kind, a, 4);
            // One fact moves c to centre b on 1402/07/01 with a sell price of 50.
            Fact(c, "1402/07/01", b, Guid.NewGuid(), 50);

            // The history is the chattel's own purchase row first (buy date, first centre, sell
            // price 0), then its fact.
            var history = ChattelsInfoDAL.SelectAllForCalcDemol(c).Tables[0].Rows.Cast<DataRow>().ToList();
            Assert.Equal(2, history.Count);
            Assert.Equal(("1402/05/10", a, 0m), ((string)history[0]["FactDate"], (Guid)history[0]["GcbID"], Convert.ToDecimal(history[0]["SellPrice"])));
            Assert.Equal(("1402/07/01", b, 50m), ((string)history[1]["FactDate"], (Guid)history[1]["GcbID"], Convert.ToDecimal(history[1]["SellPrice"])));

            Guid company = Guid.NewGuid();
            void Demolition(int year, int month, Guid chattel, decimal price)
            {
                // Each call makes its own depreciation run for the year and month, under one
                // company, with a single line for the chattel.
                Guid run = Db.Insert("INSERT INTO AssetsDemolition (GDemolitionID, DemolYear, DemolMonth, GCompanyID) VALUES (@id, @y, @m, @co)", "@y", year, "@m", month, "@co", company);
                Db.DemolitionLine(run, chattel, price, DateTime.Today);
            }
            Demolition(1402, 3, c, 400);
            Demolition(1402, 5, c, 300);
            Demolition(1401, 12, spent, 500);

            // Results are narrowed to the four chattels of this fact. Scrapped and sold never
            // appear in any result below.
            HashSet<Guid> Due(int year, int month) => Ids(ChattelsInfoDAL.SelectAllForCalcDemol(year, month)).Intersect(new[] { c, spent, scrapped, sold }).ToHashSet();
            // spent's 500 written off in 1401/12 is not deducted when asking for 1401/12, so spent
            // is still due.
            Assert.Equal(new HashSet<Guid> { c, spent }, Due(1401, 12));   // the month itself is not counted
            // From 1402/1, spent's 500 written off against its pay of 500 leaves nothing. c's runs
            // fall later, so nothing is deducted from it yet.
            Assert.Equal(new HashSet<Guid> { c }, Due(1402, 1));
            // By 1402/6, c has 400 + 300 = 700 deducted of 1000, leaving 300.
            Assert.Equal(new HashSet<Guid> { c }, Due(1402, 6));
            // A run of 299 in month 6 brings c's total to 999 before month 7.
            Demolition(1402, 6, c, 299);
            Assert.Empty(Due(1402, 7));   // 1000 - 999 is not above 1
        }

        [Fact]
        public void ImportChattelsFromASpreadsheet()
        {
            // A second CreateExcelTable on the existing table does not throw.
            ChattelsInfoForExcelDAL.CreateExcelTable();
            ChattelsInfoForExcelDAL.CreateExcelTable();
            Guid kind = Db.Kind("وارداتی"), cb = Db.Center("مرکز اکسل");
            Guid kala = Db.Kala("صندلی");
            Guid branch = Db.Branch("شعبه هفت", "B7"), project = Guid.NewGuid(), place = Guid.NewGuid();
            ChattelsInfoForExcelModel Item(string barCode)
            {
                var item = ExcelItem(kind, cb, barCode);
                (item.GKalaID, item.GBranchID, item.GProjectId, item.GMahalEsteghrarID) = (kala, branch, project, place);
                return item;
            }
            Guid batch = Guid.NewGuid(), other = Guid.NewGuid();
            // B2 is staged before B1, so the order of the list below does not follow insertion.
            ChattelsInfoForExcelDAL.Insert(Item("B2"), batch);
            ChattelsInfoForExcelDAL.Insert(Item("B1"), batch);
            // A sheet's empty text cells come as null and are stored as NULL.
            var bare = Item("B3");
            (bare.PlaqueNo, bare.Description, bare.GarantyDate, bare.ChattelsSaleDate) = (null, null, null, null);
            ChattelsInfoForExcelDAL.Insert(bare, other);

            // SelectAllByGID returns one batch only, and B1 comes first though it was staged
            // second.
            var rows = ChattelsInfoForExcelDAL.SelectAllByGID(batch);
            Assert.Equal(new[] { "ردیف B1", "ردیف B2" }, rows.Select(r => r.ChattelsName));
            var r1 = rows[0];
            // Each staged row gets its own key, which Delete uses.
            Assert.NotEqual(Guid.Empty, r1.GChattelsInfoID);
            // Names come from joins on kind, goods, centre and branch. The receipt key was never
            // set and reads as Guid.Empty.
            Assert.Equal(("وارداتی", "صندلی", "مرکز اکسل", "B7", "شعبه هفت", "1401/02/03", 900m, Guid.Empty),
                (r1.ChattelsKindName, r1.KalaName, r1.cbName, r1.BranchCode, r1.BranchName, r1.BuyDate, r1.BuyPrice, r1.GReceiptAssetsID));
            Assert.Equal((project, place), (r1.GProjectId, r1.GMahalEsteghrarID));

            ChattelsInfoForExcelDAL.Delete(r1.GChattelsInfoID);
            Assert.Equal("ردیف B2", Assert.Single(ChattelsInfoForExcelDAL.SelectAllByGID(batch)).ChattelsName);
            // DeleteByGID clears the batch and leaves the other batch's row.
            ChattelsInfoForExcelDAL.DeleteByGID(batch);
            Assert.Empty(ChattelsInfoForExcelDAL.SelectAllByGID(batch));
            var staged = Assert.Single(ChattelsInfoForExcelDAL.SelectAllByGID(other));
            // The NULLs stored for bare read back as empty strings.
            Assert.Equal(("", ""), (staged.PlaqueNo, staged.Description));
        }

        [Fact]
        public void CallerConnectionAndTransaction()
        {
            // Kind, centre and the model's SelectNewCode run on Db's own connections and commit at
            // once; only the DAL calls below join the transaction.
            Guid kind = Db.Kind("تراکنش"), cb = Db.Center("مرکز تراکنش");
            var model = Db.ChattelModel(kind, cb);
            using var connection = Db.Open();
            var tran = connection.BeginTransaction();

            // Each DAL call takes the connection and the transaction, so it sees the uncommitted
            // insert.
            Guid id = ChattelsInfoDAL.Insert(model, connection, tran);
            Assert.NotNull(ChattelsInfoDAL.Select(id, connection, tran));
            Assert.Contains(id, Ids(ChattelsInfoDAL.SelectAll(connection, tran)));
            // Kind and centre are new, so exactly one row matches inside the transaction.
            Assert.Single(ChattelsInfoDAL.SelectAllBycbID(cb, connection, tran));
            Assert.Single(ChattelsInfoDAL.SelectByKind(kind, connection, tran));
            Assert.Single(ChattelsInfoDAL.SelectAllByAssetsStatusCode(cb, 0, connection, tran));
            Assert.Single(ChattelsInfoDAL.SelectAllByAssetsStatusCode(cb, connection, tran));
            Assert.Single(ChattelsInfoDAL.SelectReportByData($"'{kind}'", "0", cb, Guid.Empty, connection, tran));
            Assert.Empty(ChattelsInfoDAL.SelectReportByTahvilGirande(Guid.NewGuid(), connection, tran));
            // The centre made at the top is already committed, so the list has rows.
            Assert.NotEmpty(ChattelsInfoDAL.SelectAllCenterProject(connection, tran));
            // No facts have been written yet, so the history holds only the purchase row.
            Assert.Single(ChattelsInfoDAL.SelectAllForCalcDemol(id, connection, tran).Tables[0].Rows);
            Assert.Contains(id, Ids(ChattelsInfoDAL.SelectAllForCalcDemol(1300, 1, connection, tran)));
            ChattelsInfoDAL.UpdatePlak(id, "TX", connection, tran);
            // SelectLast sees the uncommitted plaque, because the new row holds the newest number.
            Assert.Equal("TX", ChattelsInfoDAL.SelectLast(connection, tran).PlaqueNo);
            Assert.Equal((int.Parse(model.ChattelsNo) + 1).ToString("000000"), ChattelsInfoDAL.SelectNewCode(connection, tran));
            ChattelsInfoForExcelDAL.CreateExcelTable(connection, tran);
            Guid batch = Guid.NewGuid();
            ChattelsInfoForExcelDAL.Insert(ExcelItem(kind, cb, "T1"), batch, connection, tran);
            Assert.Single(ChattelsInfoForExcelDAL.SelectAllByGID(batch, connection, tran));
            ChattelsInfoForExcelDAL.DeleteByGID(batch, connection, tran);
            // The rollback removes the chattel and the staged row; the kind and centre made
            // through Db remain.
            tran.Rollback();

            Assert.Null(ChattelsInfoDAL.Select(id));
        }
    }
}
