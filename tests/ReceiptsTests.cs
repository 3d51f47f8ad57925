/*
 * Exercises ReceiptAssetsDAL, ReceiptAssetsItemDAL, OtherCostAssetsDAL and OtherCostAssetsTypeDAL
 * against a live database. Most facts take a new financial year from Db.NewYear and a Tag code, so
 * receipt numbering and the year's lists start empty, and the stores, customers, accounts and
 * goods they use are their own. Receipt, Add, Line and Cost write receipts, goods lines and other
 * costs, all under one Company per run. Names are checked after the DAL's joins, and report totals
 * are traced back to the quantities and prices written. The spreadsheet import stages its rows
 * with plain SQL before the DAL turns them into receipts and lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Receipts, their lines and other costs, reports, print, export and import.</summary>
    public class ReceiptsTests
    {
        /// <summary>
        /// One company per run, set on every receipt, line and cost made here.
        /// </summary>
        static readonly Guid Company = Guid.NewGuid();
        /// <summary>
        /// A date range spanning year 1403, which holds every receipt date used below.
        /// </summary>
        const string From = "1403/01/01", To = "1403/12/29";

        // Rows with the code c and a name made from it.
        static Guid NewInv(string c) => Db.Inv("Inv " + c, c);
        static Guid NewDetail(string c) => Db.Detail("Det " + c, c);
        static Guid NewAccount(string c) => Db.Account("Acc " + c, c);
        /// <summary>
        /// Goods whose number is no, with the unit "pc" and an optional group.
        /// </summary>
        static Guid NewKala(string no, Guid group = default) => Db.Kala("Kala " + no, no, unit: "pc", group: group);

        /// <summary>
        /// Builds an unsaved receipt. Kind 1 and status 1 are the defaults, and the default date
        /// falls inside From..To.
        /// </summary>
        static ReceiptAssetsModel Receipt(int year, string no, Guid inv, Guid cust, int kind = 1, byte status = 1, string date = "1403/05/10") =>
            new ReceiptAssetsModel { ReceiptAssetsNo = no, ReceiptAssetsDate = date, FinancialYear = year, GInvID = inv, GCustID = cust,
                ReciveKindCode = kind, FinalStatusCode = status, GCompanyID = Company };

        static Guid Add(int year, string no, Guid inv, Guid cust, int kind = 1, byte status = 1, string date = "1403/05/10") =>
            ReceiptAssetsDAL.Insert(Receipt(year, no, inv, cust, kind, status, date));

        /// <summary>
        /// Adds a goods line. Quantity times price plus otherCost is the figure that the line
        /// reports below add up.
        /// </summary>
        static Guid Line(Guid receipt, Guid inv, Guid kala, decimal quantity, decimal price, decimal otherCost) =>
            ReceiptAssetsItemDAL.Insert(new ReceiptAssetsItemModel { GReceiptAssetsID = receipt, GInvId = inv, GKalaID = kala,
                Quantityv1 = quantity, UnitPrice = price, OtherCost = otherCost, GCompanyID = Company });

        /// <summary>
        /// Adds an other cost to the receipt, booked to the account moin.
        /// </summary>
        static Guid Cost(Guid receipt, decimal price, Guid moin, string description = "fare") =>
            OtherCostAssetsDAL.Insert(new OtherCostAssetsModel { GRecieptAssetsId = receipt, Price = price, GMoinId = moin, Description = description, GCompanyID = Company });

        static Guid[] Ids(IEnumerable<ReceiptAssetsModel> list) => list.Select(r => r.GReceiptAssetsID).ToArray();

        /// <summary>
        /// The first table of a DataSet as a list, for the print and export results.
        /// </summary>
        static List<DataRow> Rows(DataSet ds) => ds.Tables[0].Rows.Cast<DataRow>().ToList();

        [Fact]
        public void RecordAssetReceipts()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            Guid clerk = Db.User("clerk"), boss = Db.User("boss"), inv = NewInv(c), cust = NewDetail(c);
            // Makes clerk a user under boss, which SelectAllFull reads.
            Db.Execute("INSERT INTO TUA_ChildUser (GuCode, ParentGuCode) VALUES (@u, @p)", "@u", clerk, "@p", boss);
            var m = Receipt(year, "000041", inv, cust);
            (m.GCreatedBy, m.GMoinId, m.GTafzil5Id, m.IsLegal, m.OtherCost, m.Tax) = (clerk, NewAccount(c), NewDetail(c + "5"), true, 12.5m, 9m);
            // Insert returns the new key. It is stored on m so that the Update below targets the
            // same row.
            m.GReceiptAssetsID = ReceiptAssetsDAL.Insert(m);
            Guid other = Add(year, "000007", inv, cust);

            var read = ReceiptAssetsDAL.Select(m.GReceiptAssetsID);
            Assert.Equal(("000041", year, (byte)1, true, 12.5m), (read.ReceiptAssetsNo, read.FinancialYear, read.FinalStatusCode, read.IsLegal, read.OtherCost));
            // Read back, so that an Update of the loaded receipt keeps them.
            Assert.Equal((9m, Company), (read.Tax, read.GCompanyID));
            Assert.Equal((c, "Det " + c, "Acc " + c, c + "5", "clerk"), (read.InvCode, read.CustName, read.MoinName, read.Tafzil5Code, read.CreateByName));
            // GetNextNo is the year's highest number plus one, kept to six digits: "000041" beats
            // "000007" and gives "000042".
            Assert.Equal("000042", ReceiptAssetsDAL.GetNextNo(year));
            // A year with no receipts starts at "000001".
            Assert.Equal("000001", ReceiptAssetsDAL.GetNextNo(Db.NewYear()));
            // Both receipts of the year are listed, m first, then other.
            Assert.Equal(new[] { m.GReceiptAssetsID, other }, Ids(ReceiptAssetsDAL.SelectAll(year)));
            // SelectAllFull lists the receipts made by the users under the given one.
            Assert.Equal(new[] { m.GReceiptAssetsID }, Ids(ReceiptAssetsDAL.SelectAllFull(year, boss)));
            // No user sits under clerk, so nothing is listed. other has no creator and appears
            // under neither user.
            Assert.Empty(ReceiptAssetsDAL.SelectAllFull(year, clerk));

            (m.ReceiptAssetsDesc, m.GLastUpdatedBy, m.OtherCost) = ("edited", boss, 20m);
            // Update writes the description, the last editor and the other cost, and keeps the
            // number.
            ReceiptAssetsDAL.Update(m);
            read = ReceiptAssetsDAL.Select(m.GReceiptAssetsID);
            Assert.Equal(("edited", "boss", 20m, "000041"), (read.ReceiptAssetsDesc, read.LastUpdateByName, read.OtherCost, read.ReceiptAssetsNo));
            // The unset description of the other receipt reads back as an empty string, not null.
            Assert.Equal("", ReceiptAssetsDAL.Select(other).ReceiptAssetsDesc);

            // Delete takes the acting user and removes only the given receipt.
            ReceiptAssetsDAL.Delete(m.GReceiptAssetsID, boss);
            Assert.Null(ReceiptAssetsDAL.Select(m.GReceiptAssetsID));
            Assert.NotNull(ReceiptAssetsDAL.Select(other));
        }

        [Fact]
        public void ReceiptCanBeEditedUntilAChattelOfItHasAFact()
        {
            string c = Db.Tag();
            Guid receipt = Add(Db.NewYear(), "1", NewInv(c), NewDetail(c));
            // A receipt with no chattels can be edited.
            Assert.True(ReceiptAssetsDAL.CanEdit(receipt));
            Guid chattel = Db.Chattel("desk", Db.ChattelsNo(c), receipt: receipt);
            // A chattel alone, with no fact, still leaves the receipt editable.
            Assert.True(ReceiptAssetsDAL.CanEdit(receipt));

            // A new act row. The fact below takes its ChattelsActID by selecting on this Guid.
            Guid act = Db.Insert("INSERT INTO ChattelsAct (GChattelsActID, ChattelsActName) VALUES (@id, 'sale')");
            Db.Execute(@"INSERT INTO ChangeFact (GChattelsID, FactDate, GCostCenterID, GStructureID, ChattelsActID, GOkPers, SellPrice)
                SELECT @c, '1403/06/01', @cb, @st, ChattelsActID, @u, 0 FROM ChattelsAct WHERE GChattelsActID = @a", "@c", chattel, "@a", act, "@u", Db.User("keeper"),
                "@cb", Db.Center("center", detail: false, code: c), "@st", Db.Site("st"));
            // One ChangeFact on a chattel of the receipt is enough to lock it.
            Assert.False(ReceiptAssetsDAL.CanEdit(receipt));
        }

        [Fact]
        public void FindReceipts()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            Guid user = Db.User("user"), inv = NewInv(c), otherInv = NewInv(c + "x"), cust = NewDetail(c), bill = Guid.NewGuid();
            // The user may use store inv only, and the user-filtered lists below honour that.
            Db.Execute("INSERT INTO InvUser (GInvID, GuCode) VALUES (@i, @u)", "@i", inv, "@u", user);
            var first = Receipt(year, "1", inv, cust, date: "1403/02/01");
            first.GBillStockID = bill;
            // purchase is status 1, dated 1403/02/01, with a bill key; priced is status 5, dated
            // 1403/06/01. Both are in the user's store.
            Guid purchase = ReceiptAssetsDAL.Insert(first), priced = Add(year, "2", inv, cust, status: 5, date: "1403/06/01");
            // returned is kind 6 and is named by a sale return below; elsewhere is in a store the
            // user cannot use.
            Guid returned = Add(year, "3", inv, cust, kind: 6), elsewhere = Add(year, "4", otherInv, cust);
            Db.Execute("INSERT INTO SaleReturnFactorMaster (GRecieptAssetsId) VALUES (@r)", "@r", returned);

            // The receipt comes back only when the customer matches too.
            Assert.Equal(purchase, ReceiptAssetsDAL.SelectByGCustID(purchase, cust).GReceiptAssetsID);
            Assert.Null(ReceiptAssetsDAL.SelectByGCustID(purchase, Guid.NewGuid()));
            // Looking up by bill key returns the receipt's key, and an unknown bill gives null.
            Assert.Equal(purchase, ReceiptAssetsDAL.SelectByGBillStockIDTop(bill));
            Assert.Null(ReceiptAssetsDAL.SelectByGBillStockIDTop(Guid.NewGuid()));
            // otherInv holds only elsewhere, so its key is the one found.
            Assert.Equal(elsewhere, ReceiptAssetsDAL.SelectByGInvIDTop(otherInv));

            // Only the stores of the user; receipts that a sale return names are left out.
            Assert.Equal(new[] { priced, purchase }, Ids(ReceiptAssetsDAL.SelectAllFullByRecieveKind(year, 1, user)));
            // Kind 6 gives nothing: its one receipt is named by a sale return.
            Assert.Empty(ReceiptAssetsDAL.SelectAllFullByRecieveKind(year, 6, user));
            // Without a key, only status-1 purchases come back. Passing a key adds that receipt
            // too, so priced at status 5 joins, listed first.
            Assert.Equal(new[] { purchase }, Ids(ReceiptAssetsDAL.SelectAllKharidWithoutPrice(year, Guid.Empty, user)));
            Assert.Equal(new[] { priced, purchase }, Ids(ReceiptAssetsDAL.SelectAllKharidWithoutPrice(year, priced, user)));
            // Only priced, at status 5, is listed as lacking a voucher; purchase at status 1 is
            // not.
            Assert.Equal(new[] { priced }, Ids(ReceiptAssetsDAL.SelectAllWithoutSanad(year, user)));
            // Kind 1 from 1403/03/01 on, with no user filter: purchase (1403/02/01) is too early,
            // returned is kind 6, and elsewhere counts although its store is another.
            Assert.Equal(new[] { priced, elsewhere }, Ids(ReceiptAssetsDAL.SelectAllByKindCode(year, 1, "1403/03/01").OrderBy(r => r.ReceiptAssetsNo)));
            var toSend = Ids(ReceiptAssetsDAL.SelectAllForTransfer());
            // All three kind-1 receipts await transfer. Rows of other facts may be listed too,
            // hence the Intersect.
            Assert.Equal(3, new[] { purchase, priced, elsewhere }.Intersect(toSend).Count());
            Assert.DoesNotContain(returned, toSend);
            // Only a receipt named by a SaleReturnFactorMaster row reports true.
            Assert.True(ReceiptAssetsDAL.CheckSaleReturnFactor(returned));
            Assert.False(ReceiptAssetsDAL.CheckSaleReturnFactor(purchase));
        }

        [Fact]
        public void ApprovePayAndPostReceipts()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            Guid inv = NewInv(c), cust = NewDetail(c), id = Add(year, "1", inv, cust), other = Add(year, "2", inv, cust);
            // A model holding just the key is enough for the voucher, payment and sent updates.
            var receipt = new ReceiptAssetsModel { GReceiptAssetsID = id };

            // Approval sets status 2 along with the approver and the date.
            ReceiptAssetsDAL.UpdateOk(id, Db.User("approver"), "1403/05/11");
            var read = ReceiptAssetsDAL.Select(id);
            Assert.Equal(((byte)2, "approver", "1403/05/11"), (read.FinalStatusCode, read.OkByName, read.OkDate));

            Guid sanad = Db.Voucher("77");
            // A voucher with balanced rows (10 debit, 10 credit) and a RecieveSanad row, so their
            // removal can be checked later.
            Db.Execute("INSERT INTO tblSanadrad (GSanadID, Debit, Credit) VALUES (@s, 10, 0), (@s, 0, 10); INSERT INTO RecieveSanad (GSanadID) VALUES (@s)", "@s", sanad);
            receipt.GSanadID = sanad;
            // UpdateSanad links the voucher, and Select reads its number through the join.
            ReceiptAssetsDAL.UpdateSanad(receipt);
            Assert.Equal("77", ReceiptAssetsDAL.Select(id).SanadNo);
            receipt.GPardakhtID = Guid.NewGuid();
            ReceiptAssetsDAL.UpdatePardakht(receipt);
            Assert.Equal(receipt.GPardakhtID, ReceiptAssetsDAL.Select(id).GPardakhtID);
            // Once marked as sent, the receipt leaves the transfer list.
            ReceiptAssetsDAL.UpdateSentStatus(receipt, 1);
            Assert.DoesNotContain(id, Ids(ReceiptAssetsDAL.SelectAllForTransfer()));

            ReceiptAssetsDAL.UpdateStatus(id, 3);
            Assert.Equal(3, ReceiptAssetsDAL.Select(id).FinalStatusCode);
            // DeleteGSanadID drops the link, sets status 5 and deletes the RecieveSanad row; the
            // voucher itself stays until ReturnOk.
            ReceiptAssetsDAL.DeleteGSanadID(receipt, sanad);
            read = ReceiptAssetsDAL.Select(id);
            Assert.Equal(((byte)5, Guid.Empty), (read.FinalStatusCode, read.GSanadID));
            Assert.Equal(0, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM RecieveSanad WHERE GSanadID = @s", "@s", sanad)));

            ReceiptAssetsDAL.UpdateSanad(receipt);
            // After relinking, ReturnOk sends the receipt back to status 1, clears its voucher and
            // deletes the voucher along with its rows.
            ReceiptAssetsDAL.ReturnOk(id, sanad);
            read = ReceiptAssetsDAL.Select(id);
            Assert.Equal(((byte)1, Guid.Empty, ""), (read.FinalStatusCode, read.GSanadID, read.SanadNo));
            Assert.Equal(0, Convert.ToInt32(Db.Scalar("SELECT (SELECT COUNT(*) FROM tblSanad WHERE GSanadID = @s) + (SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @s)", "@s", sanad)));

            // The second receipt still has status 1, no approval date and no payment.
            read = ReceiptAssetsDAL.Select(other);
            Assert.Equal(((byte)1, "", Guid.Empty), (read.FinalStatusCode, read.OkDate, read.GPardakhtID));
        }

        [Fact]
        public void ReceiptJobsRunInTheCallersTransaction()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            using var connection = Db.Open();
            var tx = connection.BeginTransaction();
            Guid id = ReceiptAssetsDAL.Insert(Receipt(year, "1", NewInv(c), NewDetail(c)), connection, tx);
            // Each list leaves the connection ready for the next command of the transaction.
            Assert.Single(ReceiptAssetsDAL.SelectAll(year, connection, tx));
            Assert.False(ReceiptAssetsDAL.CheckSaleReturnFactor(id, connection, tx));
            Assert.Single(ReceiptAssetsDAL.SelectAllByKindCode(year, 1, From, connection, tx));
            // No lines were written, so the goods report is empty.
            Assert.Empty(ReceiptAssetsDAL.SelectKalaTafkikReport(From, To, Guid.Empty, Guid.Empty, Guid.Empty, year, connection, tx));
            OtherCostAssetsDAL.Insert(new OtherCostAssetsModel { GRecieptAssetsId = id, Price = 5m }, connection, tx);
            Assert.Single(OtherCostAssetsDAL.SelectByGRecieptAssetsId_OtherCostTypeCode(id, connection, tx));
            // Runs only to show that the list works inside the transaction.
            OtherCostAssetsTypeDAL.SelectAll(connection, tx);
            Assert.Null(OtherCostAssetsTypeDAL.Select(Guid.NewGuid(), connection, tx));
            ReceiptAssetsDAL.UpdateStatus(id, 2, connection, tx);
            // Select in the same transaction sees the new status.
            Assert.Equal(2, ReceiptAssetsDAL.Select(id, connection, tx).FinalStatusCode);
            tx.Rollback();
            // After the rollback the receipt is gone.
            Assert.Null(ReceiptAssetsDAL.Select(id));
        }

        [Fact]
        public void OtherCostReportsOfReceipts()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            Guid inv = NewInv(c), cust = NewDetail(c), otherCust = NewDetail(c + "x"), moin = NewAccount(c), a = NewKala(c + "A"), b = NewKala(c + "B"), none = Guid.Empty;
            // r1 (customer, 1403/02/10) and r2 (otherCust, 1403/04/10), both in the same store.
            Guid r1 = Add(year, "1", inv, cust, date: "1403/02/10"), r2 = Add(year, "2", inv, otherCust, date: "1403/04/10");
            // r1 has goods a at 2 × 100 with 10 other cost and goods b at 1 × 50 with 5; r2 has
            // goods a at 3 × 100 with 30.
            Line(r1, inv, a, 2, 100, 10);
            Line(r1, inv, b, 1, 50, 5);
            Line(r2, inv, a, 3, 100, 30);
            // Receipt-level costs: 15 on r1 and 30 on r2.
            Cost(r1, 15, moin);
            Cost(r2, 30, moin);

            var koli = ReceiptAssetsDAL.SelectRecieptKoliReport(From, To, none, none, none, year);
            // One row per receipt, with 15 and 30 as its other cost.
            Assert.Equal(new[] { (r1, "1", 15m), (r2, "2", 30m) }, koli.Select(k => (k.GReceiptAssetsId, k.ReceiptAssetsNo, k.OtherCost)));
            // Filters: goods of a line, customer, date range with store.
            Assert.Equal(r1, Assert.Single(ReceiptAssetsDAL.SelectRecieptKoliReport(From, To, none, b, none, year)).GReceiptAssetsId);
            Assert.Equal(r2, Assert.Single(ReceiptAssetsDAL.SelectRecieptKoliReport(From, To, otherCust, none, none, year)).GReceiptAssetsId);
            // The range ends at 1403/03/01, so only r1 (1403/02/10) remains.
            Assert.Equal(r1, Assert.Single(ReceiptAssetsDAL.SelectRecieptKoliReport(From, "1403/03/01", none, none, inv, year)).GReceiptAssetsId);

            // A single row whose other cost totals 45, that is 15 + 30.
            Assert.Equal(45m, Assert.Single(ReceiptAssetsDAL.SelectKalaKoliReport(From, To, none, none, none, year)).SumOtherCost);

            var lines = ReceiptAssetsDAL.SelectRecieptTafkikReport(From, To, none, none, none, year);
            // One row per line, in the order written.
            Assert.Equal(new[] { a, b, a }, lines.Select(l => l.GKalaId));
            var x = lines[0];
            // SumPrice is quantity × price plus other cost: 2 × 100 + 10 = 210.
            Assert.Equal((r1, "Det " + c, 2m, 100m, 10m, 210m), (x.GReceiptAssetsId, x.CustomerName, x.Amount, x.UnitPrice, x.OtherCost, x.SumPrice));

            var goods = ReceiptAssetsDAL.SelectKalaTafkikReport(From, To, none, none, none, year);
            // Per goods item: a sums 2 + 3 = 5 units, 10 + 30 = 40 of other cost and 200 + 300 +
            // 40 = 540; b gives 1 unit, 5, and 50 + 5 = 55.
            Assert.Equal(new[] { (a, 5m, 40m, 540m), (b, 1m, 5m, 55m) }, goods.Select(g => (g.GKalaID, g.SumAmount, g.SumOtherCost, g.SumPrice)));
            // The customer filter keeps only r2's 3 units of a.
            Assert.Equal(3m, Assert.Single(ReceiptAssetsDAL.SelectKalaTafkikReport(From, To, otherCust, none, none, year)).SumAmount);
        }

        [Fact]
        public void PrintAndExportReceipts()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            Guid inv = NewInv(c), cust = NewDetail(c), kala = NewKala(c);
            var m = Receipt(year, "9", inv, cust, status: 2);
            m.GCreatedBy = Db.User("maker");
            // r1 has status 2 and a creator; r2 keeps the defaults.
            Guid r1 = ReceiptAssetsDAL.Insert(m), r2 = Add(year, "10", inv, cust);
            Line(r1, inv, kala, 2, 100, 0);
            Line(r1, inv, kala, 1, 100, 0);
            Line(r2, inv, kala, 4, 100, 0);
            // A supplementary row of OPERKINDCODE 1 for r1, which prints as its first extra
            // column.
            Db.Execute("INSERT INTO TakmilDetail (GOperID, OPERKINDCODE, C0001) VALUES (@r, 1, 'more')", "@r", r1);

            // Print gives one header row for r1 even though it has two lines, and status 2 prints
            // as its label.
            var row = Assert.Single(Rows(ReceiptAssetsDAL.SelectForPrint(r1)));
            Assert.Equal(new object[] { "9", "تائید شده", "Inv " + c, "maker", "more" }, new[] { row["شماره"], row["وضعیت"], row["نام انبار"], row["ایجاد کننده"], row["تکمیلی 1"] });
            Assert.Empty(Rows(ReceiptAssetsDAL.SelectForPrint(Guid.NewGuid())));

            // The id list may mix bare Guids and N'...' quoted ones, and a stray item such as x
            // adds nothing. One row comes back per line, r2's first.
            var excel = Rows(ReceiptAssetsDAL.SelectForExcel(r1 + ", N'" + r2 + "', x"));
            Assert.Equal(new[] { "10", "9", "9" }, excel.Select(r => (string)r["شماره"]));
            // Quantity comes back as text with two decimals, so 4 gives "4.00", and kind 1 shows
            // its title.
            Assert.Equal(new object[] { c, "Det " + c, "خرید", "4.00" }, new[] { excel[0]["کد کالا"], excel[0]["نام مشتری"], excel[0]["عنوان نوع رسید"], excel[0]["مقدار"] });
            // An empty list gives no rows.
            Assert.Empty(Rows(ReceiptAssetsDAL.SelectForExcel("")));

            // Only r1 has a supplementary row, so one row comes back, carrying the receipt number.
            var takmil = Assert.Single(Rows(ReceiptAssetsDAL.SelectTakmilForExcel(r1 + "," + r2)));
            Assert.Equal(new object[] { "9", "more" }, new[] { takmil["شماره فاکتور"], takmil["C0001"] });
        }

        [Fact]
        public void ImportReceiptsFromSpreadsheet()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            Guid inv = NewInv(c), cust = NewDetail(c), kala = NewKala(c), moin = NewAccount(c), existing = Add(year, "500", inv, cust);
            // existing starts with one 9-unit line, which the import replaces.
            Line(existing, inv, kala, 9, 9, 0);

            // The import starts from an empty staging table.
            ReceiptAssetsDAL.EmptyReceiptAssetsExcel();
            // Each staged row is one line. Customer, account, sixth-level detail, goods and line
            // store all take code c, and the store takes @inv. Unit price is 10, VAT 3 and
            // additions 4.
            const string stage = @"INSERT INTO ReceiptAssetsExcel (GReceiptAssetsID, [شماره], [تاریخ], [شرح], [کد نوع رسید انبار], [کد انبار], [کد مشتری],
                [کد معین طرف حساب], [کد سطح ششم], [کد کالا], [کد انبار کالا], [مقدار], [مبلغ واحد], [مبلغ VAT], [مبلغ اضافات]) VALUES (@id, @no, '1403/07/01', @d, 1, @inv, @c, @c, @c, @c, @c, @q, 10, 3, 4)";
            // Two lines for the new 501 (2 and 1 units); one for existing 500, carrying its key, a
            // new description and 5 units; and 502 with a store code that matches none.
            foreach (var (id, no, desc, invCode, q) in new (object, string, string, string, int)[] { (DBNull.Value, "501", "new", c, 2), (DBNull.Value, "501", "new", c, 1), (existing, "500", "edited", c, 5), (DBNull.Value, "502", "bad store", "?" + c, 1) })
                Db.Execute(stage, "@id", id, "@no", no, "@d", desc, "@inv", invCode, "@c", c, "@q", q);
            // 501 gets a fare of 7 on account c, and a cost of 8 on an account code that matches
            // none.
            Db.Execute("INSERT INTO ReceiptAssetsExcelOtherCost ([شماره رسید], [توضیحات], [مبلغ], [کد معین]) VALUES ('501', 'fare', 7, @c), ('501', 'no account', 8, '?')", "@c", c);

            // Rows with an unknown store are not offered; a staged key of a receipt means an update.
            var staged = ReceiptAssetsDAL.SelectFromExcel();
            // Rows are grouped by number. 500 carries a key and so is an update, 501 is a
            // creation, and 502 is dropped.
            Assert.Equal(new[] { ("500", false), ("501", true) }, staged.Select(s => (s.ReceiptAssetsNo, s.ForCreate)).OrderBy(s => s.Item1));
            Assert.Equal((c, c), (staged[0].CustNo, staged[0].Tafzil6Code));
            var detail = ReceiptAssetsDAL.SelectFromExcel_Detail("501");
            Assert.Equal(new[] { 2m, 1m }, detail.Select(d => d.Quantityv1).OrderByDescending(q => q));
            Assert.Equal((c, 3m), (detail[0].KalaNo, detail[0].VATPrice));
            // The cost with the unknown account is not offered.
            Assert.Equal(7m, Assert.Single(ReceiptAssetsDAL.SelectFromExcel_OtherCost("501")).Price);

            // Imports the staged receipts into the year under the given user and returns a
            // positive count.
            Assert.True(ReceiptAssetsDAL.FillDataFromReceiptAssetsExcel(year, Db.User("importer")) > 0);

            var made = ReceiptAssetsDAL.SelectAll(year).Single(r => r.ReceiptAssetsNo == "501");
            // The new receipt takes its store, customer and account from their codes, with the
            // importer as creator.
            Assert.Equal(("new", inv, cust, moin, "importer"), (made.ReceiptAssetsDesc, made.GInvID, made.GCustID, made.GMoinId, made.CreateByName));
            Assert.Equal(new[] { 1m, 2m }, ReceiptAssetsItemDAL.SelectByGReceiptAssetsID(made.GReceiptAssetsID).Select(i => i.Quantityv1).OrderBy(q => q));
            Assert.Equal(7m, Assert.Single(OtherCostAssetsDAL.SelectByGRecieptAssetsId_OtherCostTypeCode(made.GReceiptAssetsID)).Price);
            // The existing receipt's description is replaced, and its 9-unit line gives way to the
            // staged 5 units.
            Assert.Equal(("edited", 5m), (ReceiptAssetsDAL.Select(existing).ReceiptAssetsDesc, Assert.Single(ReceiptAssetsItemDAL.SelectByGReceiptAssetsID(existing)).Quantityv1));
            // The sheet carries no discount or other cost: an imported line prints its totals.
            var printed = Assert.Single(Rows(ReceiptAssetsItemDAL.SelectForPrint(existing, true)));
            // 5 × 10 = 50 for the goods; the total of 57 matches 50 plus VAT 3 plus additions 4.
            Assert.Equal(new object[] { 50m, 57m }, new[] { printed["مبلغ کالا پس از کسر تخفیف"], printed["مبلغ کل کالا"] });
            // After the import, every staged receipt reads as an update.
            Assert.All(ReceiptAssetsDAL.SelectFromExcel(), s => Assert.False(s.ForCreate));

            ReceiptAssetsDAL.EmptyReceiptAssetsExcel();
            Assert.Empty(ReceiptAssetsDAL.SelectFromExcel());
        }

        [Fact]
        public void ReceiptLines()
        {
            string c = Db.Tag();
            Guid inv = NewInv(c), receipt = Add(Db.NewYear(), "1", inv, NewDetail(c)), group = Guid.Empty;
            // Four group levels, each under the previous one, with code and name equal to the
            // level.
            foreach (var level in new[] { "class", "head", "group", "sub" })
                group = Db.Insert("INSERT INTO tblKalaGroup (GGroupID, GroupCode, GroupName, GParentID) VALUES (@id, @n, @n, @p)", "@n", level, "@p", group == Guid.Empty ? (object)DBNull.Value : group);
            // Goods in the lowest group, and a secondary unit named box.
            Guid kala = NewKala(c, group), unit = Db.Insert("INSERT INTO tblSecondaryUnits (GSecUnitID, SecUnitName) VALUES (@id, 'box')");
            var item = new ReceiptAssetsItemModel
            {
                GReceiptAssetsID = receipt, GInvId = inv, GKalaID = kala, Quantityv1 = 2, UnitPrice = 100, DiscountPrice = 20, OtherCost = 5,
                RowCostPrice = 3, VATOption = 2, VATPrice = 9, GKalaSecUnitID = unit, GAccID = NewAccount(c),
                GDivisionID = Db.Insert("INSERT INTO AssetsDivision (GAssetsDivisionID, AssetsDivisionName) VALUES (@id, 'desks')"), IsAward = true, GCompanyID = Company
            };
            Guid first = ReceiptAssetsItemDAL.Insert(item);
            // A line with no goods, only a name.
            Guid service = ReceiptAssetsItemDAL.Insert(new ReceiptAssetsItemModel { GReceiptAssetsID = receipt, GInvId = inv, KalaName = "setup", GCompanyID = Company });

            var lines = ReceiptAssetsItemDAL.SelectByGReceiptAssetsID(receipt);
            // The lines come back in the order written.
            Assert.Equal(new[] { first, service }, lines.Select(i => i.GReceiptAssetsItemID));
            var l = lines[0];
            Assert.Equal((c, "Kala " + c, "pc", c, "box", c, "desks", true), (l.KalaNo, l.KalaName, l.Vahed1, l.InvCode, l.SecUnitName, l.AccCode, l.DivisionName, l.IsAward));
            Assert.Equal("setup", lines[1].KalaName);
            Assert.Contains(ReceiptAssetsItemDAL.SelectAll(), i => i.GReceiptAssetsItemID == service);
            // SelectByGKalaIDTop returns a line key for the goods, and unknown goods give null.
            Assert.Equal(first, ReceiptAssetsItemDAL.SelectByGKalaIDTop(kala));
            Assert.Null(ReceiptAssetsItemDAL.SelectByGKalaIDTop(Guid.NewGuid()));
            // Guid.Empty still finds a line, such as one without goods.
            Assert.NotNull(ReceiptAssetsItemDAL.SelectByGKalaIDTop(Guid.Empty));

            var print = Rows(ReceiptAssetsItemDAL.SelectForPrint(receipt, false));
            Assert.Equal(2, print.Count);
            // Print walks the group chain upward (class, head, group, sub) and gives the sub
            // group's code and the second unit.
            Assert.Equal(new object[] { "class", "head", "group", "sub", "sub", "box" },
                new[] { print[0]["عنوان کلاس"], print[0]["عنوان سرگروه"], print[0]["عنوان گروه"], print[0]["گروه کالا"], print[0]["کد زیرگروه"], print[0]["واحد 2"] });
            var priced = Rows(ReceiptAssetsItemDAL.SelectForPrint(receipt, true))[0];
            // 200 = 2 × 100, and 197 matches 200 − 20 discount + 5 other cost + 3 row cost + 9
            // VAT. VATOption 2 prints as its label.
            Assert.Equal(new object[] { 200m, 197m, "دارد" }, new[] { priced["مبلغ کالا"], priced["مبلغ کل کالا"], priced["ارزش افزوده"] });

            ReceiptAssetsItemDAL.DeleteByGReceiptAssetsID(receipt);
            Assert.Empty(ReceiptAssetsItemDAL.SelectByGReceiptAssetsID(receipt));
        }

        [Fact]
        public void OtherCostsOfAReceipt()
        {
            int year = Db.NewYear();
            string c = Db.Tag();
            Guid inv = NewInv(c), cust = NewDetail(c), moin = NewAccount(c), r1 = Add(year, "1", inv, cust), r2 = Add(year, "2", inv, cust);
            // Every optional key is set so that the joined names can be checked.
            var model = new OtherCostAssetsModel
            {
                GRecieptAssetsId = r1, Description = "fare", Price = 1500, GMoinId = moin, GTafzilId = NewDetail(c + "t"), GTafzil5Id = NewDetail(c + "5"),
                GOtherCostStockTypeID = Db.Insert("INSERT INTO OtherCostStockType (GOtherCostStockTypeID, OtherCostStockTypeName) VALUES (@id, 'haulage')"),
                GCurrencyTypeID = Db.Insert("INSERT INTO CurrencyType (GCurrencyTypeID, CurrencyTypeName) VALUES (@id, 'EUR')"), GCompanyID = Company
            };
            Guid id = OtherCostAssetsDAL.Insert(model);
            Cost(r1, 200, moin, "insurance");
            Cost(r2, 70, moin);

            // Lowest Id first, which is the cost inserted from model.
            var k = OtherCostAssetsDAL.SelectByGRecieptAssetsId_OtherCostTypeCode(r1).OrderBy(x => x.Id).First();
            // Tafzil6Code is empty because no sixth-level detail was set.
            Assert.Equal((id, c, "Det " + c + "t", c + "5", "", "haulage", "EUR"), (k.GId, k.MoinCode, k.TafzilName, k.Tafzil5Code, k.Tafzil6Code, k.OtherCostStockTypeName, k.CurrencyTypeName));

            // The lines that the insert writes have cost type code 0; no ids give no rows.
            var excel = Rows(OtherCostAssetsDAL.SelectByGRecieptAssetsIdForExcel(r1 + ",'" + r2 + "',", 0));
            // r1's two costs and r2's one. Bare and quoted ids and a trailing comma are all
            // accepted.
            Assert.Equal(new[] { "1", "1", "2" }, excel.Select(r => (string)r["شماره رسید"]).OrderBy(n => n));
            // Cost type 1 has no rows.
            Assert.Empty(Rows(OtherCostAssetsDAL.SelectByGRecieptAssetsIdForExcel(r1.ToString(), 1)));
            Assert.Empty(Rows(OtherCostAssetsDAL.SelectByGRecieptAssetsIdForExcel(null, 0)));
            // Print shows the cost type's name beside the amount.
            Assert.Contains(Rows(OtherCostAssetsDAL.SelectForPrint(r1)), r => (string)r["نوع هزینه"] == "haulage" && (decimal)r["مبلغ"] == 1500m);

            Assert.Equal(2, OtherCostAssetsDAL.SelectByGRecieptAssetsId_OtherCostTypeCode(r1).Count);
            // Deletes r1's costs only.
            OtherCostAssetsDAL.DeleteByGRecieptAssetsId(r1);
            Assert.Empty(OtherCostAssetsDAL.SelectByGRecieptAssetsId_OtherCostTypeCode(r1));
            Assert.Single(OtherCostAssetsDAL.SelectByGRecieptAssetsId_OtherCostTypeCode(r2));
        }

        [Fact]
        public void OtherCostTypes()
        {
            // GetNewCode gives the next free code, as four digits.
            string code = OtherCostAssetsTypeDAL.GetNewCode(), name = "cost " + Db.Tag();
            OtherCostAssetsTypeDAL.Insert(new OtherCostAssetsTypeModel { OtherCostAssetsTypeCode = code, OtherCostAssetsTypeName = name });
            var read = OtherCostAssetsTypeDAL.SelectAll().Single(t => t.OtherCostAssetsTypeName == name);
            // The numeric id is assigned on insert and is positive.
            Assert.True(read.OtherCostAssetsTypeID > 0);
            Assert.Equal(code, read.OtherCostAssetsTypeCode);
            // After the insert, the next code is code + 1 padded to four digits, so "0007" gives
            // "0008".
            Assert.Equal((int.Parse(code) + 1).ToString("0000"), OtherCostAssetsTypeDAL.GetNewCode());
            Assert.Equal(name, OtherCostAssetsTypeDAL.Select(read.GOtherCostAssetsTypeID).OtherCostAssetsTypeName);

            read.OtherCostAssetsTypeName = name + "x";
            OtherCostAssetsTypeDAL.Update(read);
            Assert.Equal(name + "x", OtherCostAssetsTypeDAL.Select(read.GOtherCostAssetsTypeID).OtherCostAssetsTypeName);

            OtherCostAssetsTypeDAL.Delete(read.GOtherCostAssetsTypeID);
            // After Delete, Select of the key gives null.
            Assert.Null(OtherCostAssetsTypeDAL.Select(read.GOtherCostAssetsTypeID));
        }
    }
}
