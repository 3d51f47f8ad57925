/*
 * Each test writes its chattels straight into ChattelsInfo with Db.Chattel, adds acts through
 * ChattelsActDAL, and then inserts, updates, reads and deletes chattel events through
 * ChangeFactDAL, ChangePayDAL, AssetsBasicRepairDAL and AssetsCreatedOfOperationDAL. Because every
 * chattel is new, reads by chattel return only the rows the test itself made. The monthly view of
 * ChangeFactDAL is checked against worked prices made from the chattel's PayPrice and depreciation
 * lines written by Db.DemolitionLine. The last test runs every DAL in a caller's transaction and
 * rolls it back.
 */
using System;
using System.Linq;
using DORSANEX.AssetsModel;
using DORSANEX.CommonLibrary;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Chattel events and costs.</summary>
    public class EventsTests
    {
        /// <summary>
        /// Status 1 and the given PayPrice; the monthly view starts from that price.
        /// </summary>
        static Guid NewChattel(decimal pay, Guid? sd5 = null, Guid? sd6 = null) => Db.Chattel("اموال " + Db.Tag(), status: 1, pay: pay, sd5: sd5, sd6: sd6);

        /// <summary>
        /// Insert returns a Guid, but the fact methods take the numeric ChattelsActID, so it is
        /// read back through Select.
        /// </summary>
        static int NewAct(string name) => ChattelsActDAL.Select(ChattelsActDAL.Insert(name)).ChattelsActID;

        /// <summary>A depreciation line of a run that is not stored.</summary>
        static void Demolition(Guid chattel, string shamsiDate, decimal price) => Db.DemolitionLine(Guid.NewGuid(), chattel, price, AHelper.ToMiladi(shamsiDate));

        [Fact]
        public void ChangeFactsOfAChattelAndItsMonthlyView()
        {
            Guid chattel = NewChattel(1000), a = Db.Center("مرکز مبدا"), b = Db.Center("مرکز مقصد"), site = Db.Site("ساختمان");
            Guid person = Db.Detail("تحویل گیرنده"), other = Db.Detail("گیرنده دوم");
            int delivery = NewAct("تحویل"), transfer = NewAct("انتقال");

            // The arguments are: chattel, Shamsi fact date, centre, site, act, OkNo, OkDate,
            // person, description and sell price.
            Guid first = ChangeFactDAL.Insert(chattel, "1402/01/15", a, site, delivery, "N1", "1402/01/14", person, "شرح", 0);
            var read = ChangeFactDAL.Select(first);
            // MiladiFactDate is the Shamsi FactDate converted, and the centre and site names come
            // from their own rows.
            Assert.Equal((chattel, "1402/01/15", AHelper.ToMiladi("1402/01/15"), a, "مرکز مبدا", site, "ساختمان"),
                (read.GChattelsID, read.FactDate, read.MiladiFactDate, read.GCostCenterID, read.CostCenterName, read.GStructureID, read.StructureName));
            Assert.Equal((delivery, "تحویل", "N1", "1402/01/14", person, "تحویل گیرنده", "شرح", 0m),
                (read.ChattelsActID, read.ChattelsActName, read.OkNo, read.OkDate, read.GOkPers, read.OkPersName, read.Description, read.SellPrice));
            // Besides its Guid, each fact has a numeric id greater than zero.
            Assert.True(read.ChangeFactID > 0);

            Guid second = ChangeFactDAL.Insert(chattel, "1402/05/20", a, site, delivery, "N2", "1402/05/20", person, "", 0);
            // Update replaces every field of the second fact, including the act, centre, person
            // and sell price.
            ChangeFactDAL.Update(second, chattel, "1402/05/21", b, site, transfer, "N3", "1402/05/21", other, "انتقال", 50);
            read = ChangeFactDAL.Select(second);
            Assert.Equal(("1402/05/21", b, transfer, "انتقال", "N3", other, "گیرنده دوم", 50m),
                (read.FactDate, read.GCostCenterID, read.ChattelsActID, read.ChattelsActName, read.OkNo, read.GOkPers, read.OkPersName, read.SellPrice));

            // SelectAll is expected to list first, then second.
            Assert.Equal(new[] { first, second }, ChangeFactDAL.SelectAll(chattel).Select(f => f.GChangeFactID));
            var byChattel = ChangeFactDAL.SelectAllByChattelsID(chattel).OrderBy(f => f.FactDate).ToList();
            Assert.Equal(new[] { first, second }, byChattel.Select(f => f.GChangeFactID));
            Assert.Equal(("مرکز مقصد", "ساختمان", "انتقال", "گیرنده دوم"),
                (byChattel[1].CostCenterName, byChattel[1].StructureName, byChattel[1].ChattelsActName, byChattel[1].OkPersName));
            // SelectByChattelsID gives TahvilGirande, which is expected to hold the name of the
            // fact's person.
            var shown = ChangeFactDAL.SelectByChattelsID(chattel).OrderBy(f => f.FactDate).ToList();
            Assert.Equal(new[] { ("تحویل", "مرکز مبدا", "1402/01/15", "تحویل گیرنده"), ("انتقال", "مرکز مقصد", "1402/05/21", "گیرنده دوم") },
                shown.Select(f => (f.ChattelsActName, f.CostCenterName, f.FactDate, f.TahvilGirande)));

            // The first fact (1402/01/15) is before month 5, so the view opens with a row dated
            // 1402/05/01 that carries the state before the month.
            var month = ChangeFactDAL.SelectAllByChattelsIDForMonth(chattel, 1402, 5);
            Assert.Equal(2, month.Count);
            // The opening row carries the delivery act and centre a, the chattel's PayPrice of
            // 1000 (there is no depreciation) and its status 1.
            Assert.Equal((chattel, delivery, "تحویل", "1402/05/01", AHelper.ToMiladi("1402/05/01"), 1000m, a, "مرکز مبدا", 1),
                (month[0].GChattelsID, month[0].ChattelsActID, month[0].ChattelsActName, month[0].FactDate, month[0].MiladiFactDate,
                 month[0].PayPrice, month[0].GCostCenterID, month[0].CostCenterName, month[0].AssetsStatusCode));
            // The fact inside the month keeps its own date and centre, with PayPrice 0, because
            // the price is counted only on the opening row.
            Assert.Equal((transfer, "1402/05/21", b, 0m), (month[1].ChattelsActID, month[1].FactDate, month[1].GCostCenterID, month[1].PayPrice));

            // Deleting the second fact leaves the first, which SelectAll still returns.
            ChangeFactDAL.Delete(second);
            Assert.Null(ChangeFactDAL.Select(second));
            Assert.Equal(new[] { first }, ChangeFactDAL.SelectAll(chattel).Select(f => f.GChangeFactID));
        }

        [Fact]
        public void MonthlyViewOpeningRowFactsOfTheMonthAndBookValue()
        {
            // The chattel carries detail accounts 5 and 6, which the opening row is expected to
            // report with their names.
            Guid sd5 = Db.Detail("تفصیلی پنج"), sd6 = Db.Detail("تفصیلی شش");
            Guid chattel = NewChattel(1000, sd5, sd6), a = Db.Center("مرکز الف"), b = Db.Center("مرکز ب"), site = Db.Site("سایت"), p = Db.Detail("شخص");
            // high is created after low; on the tied date below, the test expects high's fact to
            // be the state carried in.
            int low = NewAct("کم"), high = NewAct("زیاد");
            Guid AddFact(string date, Guid cb, int act) => ChangeFactDAL.Insert(chattel, date, cb, site, act, "", "", p, "", 0);
            AddFact("1402/02/10", a, low);
            AddFact("1402/03/05", b, high);   // same date as the next one: the higher act is the state carried in
            AddFact("1402/03/05", a, low);
            // Two facts fall inside month 7 and one falls after it; 1402/08/01 must not appear.
            Guid inMonth1 = AddFact("1402/07/01", a, low), inMonth2 = AddFact("1402/07/30", b, low);
            AddFact("1402/08/01", a, low);
            Demolition(chattel, "1402/04/10", 150);
            // Dated inside month 7, so it is not subtracted from the opening price.
            Demolition(chattel, "1402/07/15", 100);   // inside the month: not before it

            // Worked value: the opening price is PayPrice 1000 less the 150 line of 1402/04/10,
            // giving 850.
            var month = ChangeFactDAL.SelectAllByChattelsIDForMonth(chattel, 1402, 7);

            // The opening row is dated 1402/07/01, the same as the first fact of the month, and is
            // followed by that fact and the 07/30 one.
            Assert.Equal(new[] { "1402/07/01", "1402/07/01", "1402/07/30" }, month.Select(f => f.FactDate));
            // The chattel's price counts once, whatever the number of earlier facts, less earlier depreciation.
            Assert.Equal((high, b, 850m, sd5, "تفصیلی پنج", sd6, "تفصیلی شش"),
                (month[0].ChattelsActID, month[0].GCostCenterID, month[0].PayPrice, month[0].GSubDetailID5, month[0].SubDetailName5, month[0].GSubDetailID6, month[0].SubDetailName6));
            // The in-month facts keep their own centres (a, then b), and the later one carries no
            // price.
            Assert.Equal((a, b, 0m), (month[1].GCostCenterID, month[2].GCostCenterID, month[2].PayPrice));

            // Month 1 has no fact before or inside it, so the view is empty.
            Assert.Empty(ChangeFactDAL.SelectAllByChattelsIDForMonth(chattel, 1402, 1));
            // No fact before the month: the month's earliest fact carries the value before it (none).
            var second = ChangeFactDAL.SelectAllByChattelsIDForMonth(chattel, 1402, 2);
            // A count of 1 shows that no separate opening row is made when a fact lies in the
            // month itself.
            Assert.Equal((1, "1402/02/10", 0m), (second.Count, second[0].FactDate, second[0].PayPrice));
        }

        [Fact]
        public void ChangePaymentsOfAChattel()
        {
            Guid chattel = NewChattel(500), otherChattel = NewChattel(500), person = Db.Detail("تایید کننده"), second = Db.Detail("تایید کننده دوم");
            // The arguments are: name, chattel, type code, date, price, FixDemolYear,
            // FixDemolPrice, OkNo, OkDate, person and description; the later payment is inserted
            // first so that the listing order can be checked.
            Guid later = ChangePayDAL.Insert("ارتقا", chattel, 2, "1402/06/01", 300, "1402", 20, "K2", "1402/06/02", person, "دوم");
            Guid earlier = ChangePayDAL.Insert("تعمیر", chattel, 1, "1402/03/01", 200, "1401", 10, "K1", "1402/03/02", person, "اول");
            Guid elsewhere = ChangePayDAL.Insert("دیگر", otherChattel, 1, "1402/01/01", 100, "1401", 0, "", "", person, "");

            var read = ChangePayDAL.Select(earlier);
            // The type code reads back as a byte, and the person's name is joined from its detail
            // row.
            Assert.Equal(("تعمیر", chattel, (byte)1, "1402/03/01", 200m, "1401", 10m), (read.ChangePayName, read.GChattelsID, read.ChangePayTypeCode,
                read.ChangePayDate, read.ChangePayPrice, read.FixDemolYear, read.FixDemolPrice));
            Assert.Equal(("K1", "1402/03/02", person, "تایید کننده", "اول"), (read.OkNo, read.OkDate, read.GOkPers, read.OkPersName, read.Description));
            Assert.True(read.ChangePayID > 0);
            // SelectAll returns the chattel's payments with the earlier date first, although that
            // one was inserted second.
            Assert.Equal(new[] { earlier, later }, ChangePayDAL.SelectAll(chattel).Select(x => x.GChangePayID));

            ChangePayDAL.Update(earlier, "تعمیر اساسی", chattel, 3, "1402/03/05", 250, "1402", 15, "K9", "1402/03/06", second, "اصلاح");
            read = ChangePayDAL.Select(earlier);
            Assert.Equal(("تعمیر اساسی", (byte)3, "1402/03/05", 250m, "1402", 15m, "K9", "تایید کننده دوم", "اصلاح"), (read.ChangePayName,
                read.ChangePayTypeCode, read.ChangePayDate, read.ChangePayPrice, read.FixDemolYear, read.FixDemolPrice, read.OkNo, read.OkPersName, read.Description));
            // The update of earlier leaves later as it was.
            Assert.Equal(("ارتقا", 300m), (ChangePayDAL.Select(later).ChangePayName, ChangePayDAL.Select(later).ChangePayPrice));

            ChangePayDAL.Delete(earlier);
            Assert.Null(ChangePayDAL.Select(earlier));
            Assert.Equal(new[] { later }, ChangePayDAL.SelectAll(chattel).Select(x => x.GChangePayID));
            // Payments of another chattel are neither listed nor deleted.
            Assert.Equal(new[] { elsewhere }, ChangePayDAL.SelectAll(otherChattel).Select(x => x.GChangePayID));
        }

        [Fact]
        public void MajorRepairsOfAChattel()
        {
            Guid chattel = NewChattel(800), cb = Db.Center("مرکز تعمیر"), site = Db.Site("کارگاه"), otherSite = Db.Site("انبار");
            // The name is read from the row, because Db.Chattel adds a tag to it.
            string name = (string)Db.Scalar("SELECT ChattelsName FROM ChattelsInfo WHERE GChattelsID = @c", "@c", chattel);
            string no = "R" + Db.Tag();
            // The registration time of day is expected to survive the round trip.
            var registered = new DateTime(2024, 1, 2, 10, 30, 0);
            Guid id = AssetsBasicRepairDAL.Insert(no, "L1", registered, new DateTime(2024, 1, 1), cb, site, chattel, "موتور", 1250.5m);

            var read = AssetsBasicRepairDAL.Select(id);
            Assert.True(read.AssetsBasicRepairID > 0);
            Assert.Equal((id, no, "L1", registered, new DateTime(2024, 1, 1), cb, site, chattel, "موتور", 1250.5m),
                (read.GAssetsBasicRepairID, read.AssetsBasicRepairNo, read.AssetsBasicRepairLetterNo, read.DateRegister, read.DateLetter,
                 read.GcbID, read.GstID, read.GChattelsID, read.Description, read.Cost));
            Assert.Equal(("مرکز تعمیر", "کارگاه", name), (read.cbName, read.stName, read.ChattelsName));
            Guid other = AssetsBasicRepairDAL.Insert("R" + Db.Tag(), "L2", registered, registered, cb, site, chattel, "", 10);
            var all = AssetsBasicRepairDAL.SelectAll().Select(r => r.GAssetsBasicRepairID).ToList();
            // SelectAll is expected to list id before other, which was inserted after it.
            Assert.True(all.IndexOf(id) >= 0 && all.IndexOf(id) < all.IndexOf(other));

            AssetsBasicRepairDAL.Update(id, no + "x", "L3", new DateTime(2024, 2, 3), new DateTime(2024, 2, 1), cb, otherSite, chattel, "گیربکس", 99);
            read = AssetsBasicRepairDAL.Select(id);
            Assert.Equal((no + "x", "L3", new DateTime(2024, 2, 3), "انبار", "گیربکس", 99m),
                (read.AssetsBasicRepairNo, read.AssetsBasicRepairLetterNo, read.DateRegister, read.stName, read.Description, read.Cost));
            // The update of id leaves the other repair unchanged.
            Assert.Equal(("L2", 10m), (AssetsBasicRepairDAL.Select(other).AssetsBasicRepairLetterNo, AssetsBasicRepairDAL.Select(other).Cost));

            AssetsBasicRepairDAL.Delete(id);
            Assert.Null(AssetsBasicRepairDAL.Select(id));
            Assert.NotNull(AssetsBasicRepairDAL.Select(other));
        }

        [Fact]
        public void AssetsCreatedByAnOperation()
        {
            string kalaNo = Db.Tag();
            Guid kala = Db.Kala("قطعه", kalaNo, unit: "عدد");
            Guid operation = Guid.NewGuid();
            var date = AHelper.ToMiladi("1403/02/15");
            // The date is given in Gregorian form and is read back as Shamsi (1403/02/15); the
            // returned id also reads back as GOrderStockItemsId.
            Guid id = AssetsCreatedOfOperationDAL.Insert("OP1", date, 3.5m, operation, kala);

            var read = AssetsCreatedOfOperationDAL.Select(id);
            Assert.Equal(("OP1", "1403/02/15", id, 3.5m, "عدد", kala, kalaNo, "قطعه"),
                (read.OrderStockNo, read.OrderStockDate, read.GOrderStockItemsId, read.Quantityv1, read.vahed1, read.GKalaID, read.KalaNo, read.KalaName));
            AssetsCreatedOfOperationDAL.Update(id, "OP2", AHelper.ToMiladi("1403/03/01"), 4, operation, kala);
            read = AssetsCreatedOfOperationDAL.Select(id);
            Assert.Equal(("OP2", "1403/03/01", 4m), (read.OrderStockNo, read.OrderStockDate, read.Quantityv1));

            // The stock issue lines of one order kind.
            int kind = new Random().Next(100000, 900000);
            // A stock issue row of the given order kind; OrderStockDate is stored as Shamsi text.
            Guid Issue(int orderKind, string no, string issueDate) =>
                Db.Insert("INSERT INTO tblOrderStock (GOrderStockID, OrderStockNo, OrderStockDate, OrderKindCode) VALUES (@id, @no, @d, @k)",
                    "@no", no, "@d", issueDate, "@k", orderKind);
            // A line of an issue for kala, with its row number and quantity.
            Guid Line(Guid issue, int rowId, decimal quantity) =>
                Db.Insert("INSERT INTO tblOrderStockItems (GOrderStockItemsId, GOrderStockID, RowId, GKalaID, Quantityv1) VALUES (@id, @o, @r, @k, @q)",
                    "@o", issue, "@r", rowId, "@k", kala, "@q", quantity);
            Guid issue = Issue(kind, "12", "1403/04/01");
            // Row 2 is inserted before row 1, and SelectAll is expected to return row 1 first.
            Guid line2 = Line(issue, 2, 7), line1 = Line(issue, 1, 5);
            // An issue of the next order kind, which SelectAll(kind) must leave out.
            Line(Issue(kind + 1, "13", "1403/04/01"), 1, 9);

            // SelectAll returns exactly the two lines of issues of that order kind, with the
            // issue's number and date and the goods' number, name and unit.
            var lines = AssetsCreatedOfOperationDAL.SelectAll(kind);
            Assert.Equal(new[] { line1, line2 }, lines.Select(l => l.GOrderStockItemsId));
            Assert.Equal(("12", "1403/04/01", 5m, kala, kalaNo, "قطعه", "عدد"),
                (lines[0].OrderStockNo, lines[0].OrderStockDate, lines[0].Quantityv1, lines[0].GKalaID, lines[0].KalaNo, lines[0].KalaName, lines[0].vahed1));

            AssetsCreatedOfOperationDAL.Delete(id);
            Assert.Null(AssetsCreatedOfOperationDAL.Select(id));
        }

        [Fact]
        public void EventsKeptPerChattelAndUnknownKeys()
        {
            Guid chattel = NewChattel(100), otherChattel = NewChattel(100), cb = Db.Center("مرکز"), site = Db.Site("محل"), p = Db.Detail("فرد");
            int act = NewAct("رویداد");
            Guid mine = ChangeFactDAL.Insert(chattel, "1401/01/01", cb, site, act, "", "", p, "", 0);
            Guid theirs = ChangeFactDAL.Insert(otherChattel, "1401/01/01", cb, site, act, "", "", p, "", 0);
            // Updating mine changes its date and OkNo, while theirs keeps its original values.
            ChangeFactDAL.Update(mine, chattel, "1401/02/02", cb, site, act, "U", "", p, "", 0);

            Assert.Equal(new[] { mine }, ChangeFactDAL.SelectAll(chattel).Select(f => f.GChangeFactID));
            Assert.Equal(new[] { mine }, ChangeFactDAL.SelectAllByChattelsID(chattel).Select(f => f.GChangeFactID));
            Assert.Equal(new[] { "1401/02/02" }, ChangeFactDAL.SelectByChattelsID(chattel).Select(f => f.FactDate));
            Assert.Equal(("1401/01/01", ""), (ChangeFactDAL.Select(theirs).FactDate, ChangeFactDAL.Select(theirs).OkNo));
            // An unknown chattel gives an empty list.
            Assert.Empty(ChangeFactDAL.SelectAll(Guid.NewGuid()));

            // Each single-row Select returns null for an unknown id, and SelectAll(-1) returns an
            // empty list.
            Assert.Null(ChangeFactDAL.Select(Guid.NewGuid()));
            Assert.Null(ChangePayDAL.Select(Guid.NewGuid()));
            Assert.Null(AssetsBasicRepairDAL.Select(Guid.NewGuid()));
            Assert.Null(AssetsCreatedOfOperationDAL.Select(Guid.NewGuid()));
            Assert.Empty(AssetsCreatedOfOperationDAL.SelectAll(-1));
        }

        [Fact]
        public void CallerConnectionAndTransaction()
        {
            Guid chattel = NewChattel(100), cb = Db.Center("مرکز تراکنش"), site = Db.Site("محل تراکنش"), p = Db.Detail("فرد تراکنش");
            Guid kala = Db.Kala("کالا");
            int act = NewAct("تراکنش");
            using var c = Db.Open();
            // Every call below passes c and t, so that it runs inside the open transaction and
            // sees its uncommitted rows.
            var t = c.BeginTransaction();

            Guid fact = ChangeFactDAL.Insert(chattel, "1402/01/01", cb, site, act, "", "", p, "", 0, c, t);
            Assert.NotNull(ChangeFactDAL.Select(fact, c, t));
            Assert.Single(ChangeFactDAL.SelectAll(chattel, c, t));
            ChangeFactDAL.Update(fact, chattel, "1402/01/02", cb, site, act, "", "", p, "", 0, c, t);
            Assert.Single(ChangeFactDAL.SelectAllByChattelsID(chattel, c, t));
            Assert.Single(ChangeFactDAL.SelectByChattelsID(chattel, c, t));
            // After the update the only fact is on 1402/01/02, so month 2 has just the opening
            // row, carrying PayPrice 100 with no depreciation.
            Assert.Equal(100m, ChangeFactDAL.SelectAllByChattelsIDForMonth(chattel, 1402, 2, c, t).Single().PayPrice);
            Guid pay = ChangePayDAL.Insert("پ", chattel, 1, "1402/01/01", 1, "1401", 0, "", "", p, "", c, t);
            Assert.NotNull(ChangePayDAL.Select(pay, c, t));
            Assert.Single(ChangePayDAL.SelectAll(chattel, c, t));
            ChangePayDAL.Update(pay, "پ2", chattel, 1, "1402/01/01", 2, "1401", 0, "", "", p, "", c, t);
            Guid repair = AssetsBasicRepairDAL.Insert("R", "", DateTime.Today, DateTime.Today, cb, site, chattel, "", 1, c, t);
            Assert.NotNull(AssetsBasicRepairDAL.Select(repair, c, t));
            Assert.Contains(AssetsBasicRepairDAL.SelectAll(c, t), r => r.GAssetsBasicRepairID == repair);
            AssetsBasicRepairDAL.Update(repair, "R2", "", DateTime.Today, DateTime.Today, cb, site, chattel, "", 2, c, t);
            Guid created = AssetsCreatedOfOperationDAL.Insert("O", DateTime.Today, 1, Guid.NewGuid(), kala, c, t);
            Assert.NotNull(AssetsCreatedOfOperationDAL.Select(created, c, t));
            Assert.Empty(AssetsCreatedOfOperationDAL.SelectAll(-1, c, t));
            AssetsCreatedOfOperationDAL.Update(created, "O2", DateTime.Today, 2, Guid.NewGuid(), kala, c, t);
            // All four rows are deleted inside the transaction, and the fact is then checked as
            // gone through the same connection.
            ChangeFactDAL.Delete(fact, c, t);
            ChangePayDAL.Delete(pay, c, t);
            AssetsBasicRepairDAL.Delete(repair, c, t);
            AssetsCreatedOfOperationDAL.Delete(created, c, t);
            Assert.Null(ChangeFactDAL.Select(fact, c, t));
            // A fact inserted after the deletes, so the rollback can be shown to remove it too.
            Guid kept = ChangeFactDAL.Insert(chattel, "1402/01/01", cb, site, act, "", "", p, "", 0, c, t);
            t.Rollback();

            // Outside the transaction, the rollback leaves neither that fact nor any payment of
            // the chattel.
            Assert.Null(ChangeFactDAL.Select(kept));
            Assert.Empty(ChangePayDAL.SelectAll(chattel));
        }
    }
}
