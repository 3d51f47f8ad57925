/*
 * Tests the maintenance repair data-access classes: orders, their items, repair attempts, status
 * history and attachments. All of them are filtered by a company Guid, and most tests use a fresh
 * Guid.NewGuid() company, so the company-wide lists hold only that test's rows. Order numbers
 * continue from the highest numeric tail for the same company, year and prefix. Attempt numbers
 * continue from the highest number for the same company and item, and both counters see
 * uncommitted rows in a caller's transaction. The tests also pin the joined display fields, the
 * order each list query returns, and the Guid.Empty, "" and 0 read back for unset values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;
using Orders = DORSANEX.AssetsDAL.MaintenanceRepairOrderDAL;
using Items = DORSANEX.AssetsDAL.MaintenanceRepairOrderItemDAL;
using Attempts = DORSANEX.AssetsDAL.MaintenanceRepairAttemptDAL;
using History = DORSANEX.AssetsDAL.MaintenanceStatusHistoryDAL;
using Files = DORSANEX.AssetsDAL.MaintenanceAttachmentDAL;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Repair orders, their items, attempts, status history and attachments.</summary>
    public class MaintenanceOrdersTests
    {
        /// <summary>
        /// Seeds a status title for a company, status type and code. Items and orders show this
        /// title only when all three match.
        /// </summary>
        static void NewStatus(Guid company, byte type, int code, string title) =>
            Db.Execute(@"INSERT INTO ast.MaintenanceStatus (GCompanyID, StatusTypeCode, StatusCode, StatusTitle, DisplayOrder, IsFinal, IsActive)
                VALUES (@c, @type, @code, @title, 1, 0, 1)", "@c", company, "@type", type, "@code", code, "@title", title);

        /// <summary>
        /// Inserts a failure type for the company. Items store the returned Guid, and their joined
        /// FailureTypeTitle comes from this row.
        /// </summary>
        static Guid NewFailureType(Guid company, string title) => Db.Insert(@"INSERT INTO ast.MaintenanceFailureType
            (GMaintenanceFailureTypeID, GCompanyID, FailureTypeCode, FailureTypeTitle, DisplayOrder, IsActive) VALUES (@id, @c, N'F1', @t, 1, 1)", "@c", company, "@t", title);

        /// <summary>
        /// Creates a serial for a goods with two date strings, which read back as SerialDate and
        /// WarrantyDate.
        /// </summary>
        static Guid NewSerial(Guid kala, string no) => Db.Serial(kala, no, "1403/01/10", "1405/01/10");

        /// <summary>
        /// Inserts a minimal order with status 10. Tests pass another company or year to build
        /// numbering neighbours.
        /// </summary>
        static Guid NewOrder(Guid company, string no, int year = 1403) => Orders.Insert(new MaintenanceRepairOrderModel
            { GCompanyID = company, RepairOrderNo = no, RepairOrderDate = "1403/05/01", FinancialYear = year, StatusCode = 10 });

        /// <summary>
        /// Builds an item without saving it. The default status 20 is the code the tests seed
        /// titles for.
        /// </summary>
        static MaintenanceRepairOrderItemModel Item(Guid company, Guid order, int status = 20) => new MaintenanceRepairOrderItemModel
            { GCompanyID = company, GMaintenanceRepairOrderID = order, MaintenanceSubjectTypeCode = 1, Quantity = 1, CurrentStatusCode = status };

        /// <summary>
        /// Writes the new key back into the model, so later Update calls on the same object hit
        /// that row.
        /// </summary>
        static Guid NewItem(MaintenanceRepairOrderItemModel m) => m.GMaintenanceRepairOrderItemID = Items.Insert(m);

        static Guid[] Ids(IEnumerable<MaintenanceRepairOrderItemModel> l) => l.Select(x => x.GMaintenanceRepairOrderItemID).ToArray();

        /// <summary>
        /// Inserts an attempt with a given number. Numbering tests use it to place attempts out of
        /// order.
        /// </summary>
        static Guid NewAttempt(Guid company, Guid item, int no) => Attempts.Insert(new MaintenanceRepairAttemptModel
            { GCompanyID = company, GMaintenanceRepairOrderItemID = item, AttemptNo = no, StatusCode = 50, RepairLocationTypeCode = 1 });

        [Fact]
        public void RepairOrdersNumbered()
        {
            Guid company = Guid.NewGuid(), user = Db.User("مهدی رضایی");
            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            // A company with no orders yet starts at the prefix followed by a six-digit,
            // zero-padded 1.
            string no = Orders.GetNextRepairOrderNo(company, 1403, "RO", connection, transaction);
            Assert.Equal("RO000001", no);
            var m = new MaintenanceRepairOrderModel
            {
                GCompanyID = company, RepairOrderNo = no, RepairOrderDate = "1403/05/01", FinancialYear = 1403, StatusCode = 10, PriorityCode = 2,
                RequestDescription = "صدای غیرعادی", GRequestedBy = user, RequestDate = "1403/04/30", CreatedDate = "1403/05/01"
            };
            // The order is inserted on the same connection and transaction.
            m.GMaintenanceRepairOrderID = Orders.Insert(m, connection, transaction);
            // Passing Guid.Empty as the excluded id makes ExistsRepairOrderNo check against every
            // order.
            Assert.True(Orders.ExistsRepairOrderNo(company, 1403, no, Guid.Empty, connection, transaction));
            // The uncommitted order is visible inside the transaction, so the next number is
            // already 2.
            Assert.Equal("RO000002", Orders.GetNextRepairOrderNo(company, 1403, "RO", connection, transaction));
            transaction.Commit();

            var read = Orders.Select(m.GMaintenanceRepairOrderID);
            Assert.True(read.MaintenanceRepairOrderID > 0);
            // RequestedByName is joined from the user row that GRequestedBy references.
            Assert.Equal((company, no, 1403, 10, (byte)2, "صدای غیرعادی", "مهدی رضایی", "1403/04/30"),
                (read.GCompanyID, read.RepairOrderNo, read.FinancialYear, read.StatusCode, read.PriorityCode, read.RequestDescription, read.RequestedByName, read.RequestDate));
            // Unset texts read as "", and the status title is "" because this company has no
            // status rows.
            Assert.Equal(("", "", "", Guid.Empty), (read.Description, read.SubjectSummary, read.CurrentStatusTitle, read.GOkBy));

            // CreatedDate is changed here, but the assert below shows that Update keeps the
            // creation date stored at insert.
            m.StatusCode = 30; m.Description = "تایید شد"; m.GOkBy = user; m.CreatedDate = "1400/01/01";
            Orders.Update(m);
            // SelectAll for the fresh company holds just this order.
            read = Assert.Single(Orders.SelectAll(company));
            Assert.Equal((30, "تایید شد", user, "1403/05/01"), (read.StatusCode, read.Description, read.GOkBy, read.CreatedDate));

            Orders.Delete(m.GMaintenanceRepairOrderID);
            Assert.Null(Orders.Select(m.GMaintenanceRepairOrderID));
        }

        [Fact]
        public void RepairOrderNumberFollowsTheHighestOfItsCompanyYearAndPrefix()
        {
            Guid company = Guid.NewGuid();
            // Neighbour rows that must not count: a non-numeric tail, a number without the prefix,
            // another year and another company.
            Guid edited = NewOrder(company, "RO000041");
            NewOrder(company, "RO9X");                // tail not numeric
            NewOrder(company, "000123");              // no prefix
            NewOrder(company, "RO000099", 1404);      // another year
            NewOrder(Guid.NewGuid(), "RO000500");     // another company

            // The highest numeric tail for this company, year and prefix is 41, so the next number
            // is RO000042. RO9X is skipped because 9X is not a number.
            Assert.Equal("RO000042", Orders.GetNextRepairOrderNo(company, 1403, "RO"));
            // The other year holds only RO000099, so its next number is RO000100.
            Assert.Equal("RO000100", Orders.GetNextRepairOrderNo(company, 1404, "RO"));
            // No order uses the RP prefix, so it starts again at 000001.
            Assert.Equal("RP000001", Orders.GetNextRepairOrderNo(company, 1403, "RP"));
            // With a null prefix, 000123 is the highest all-digit number in the year, giving
            // 000124.
            Assert.Equal("000124", Orders.GetNextRepairOrderNo(company, 1403, null));

            // The number is taken when the excluded id belongs to some other order.
            Assert.True(Orders.ExistsRepairOrderNo(company, 1403, "RO000041", Guid.NewGuid()));
            // Excluding the order's own id lets an edit keep its number.
            Assert.False(Orders.ExistsRepairOrderNo(company, 1403, "RO000041", edited));
            // The year and the company are part of the uniqueness check, so a matching number
            // under another year or company does not count.
            Assert.False(Orders.ExistsRepairOrderNo(company, 1403, "RO000099", Guid.Empty));
            Assert.False(Orders.ExistsRepairOrderNo(company, 1403, "RO000500", Guid.Empty));
        }

        [Fact]
        public void OrderSummaryDescribesItsFirstItem()
        {
            Guid company = Guid.NewGuid(), kala = Db.Kala("پمپ آب", "K-7", true), car = Db.Chattel("خودرو", "901", "12ب345");
            // Only the first title matches this company and status type 1. The next two seed the
            // same code under another type and a title for another company.
            NewStatus(company, 1, 20, "در انتظار بازرسی");
            NewStatus(company, 2, 20, "وضعیت اعزام");       // another status type
            NewStatus(Guid.NewGuid(), 1, 99, "شرکت دیگر");  // another company

            Guid partOrder = NewOrder(company, "RO000001"), assetOrder = NewOrder(company, "RO000002");
            // The part item carries goods, serial text and a failure type.
            var part = Item(company, partOrder); part.GKalaID = kala; part.SerialNo = "SN-9"; part.GMaintenanceFailureTypeID = NewFailureType(company, "نشتی");
            // The second item on the same order has an asset subject. The summary below shows it
            // is ignored.
            var second = Item(company, partOrder, 30); second.MaintenanceSubjectTypeCode = 2; second.GChattelsID = car;
            // Status 99 exists only under another company, so this item gets no title.
            var asset = Item(company, assetOrder, 99); asset.MaintenanceSubjectTypeCode = 2; asset.GChattelsID = car;
            foreach (var x in new[] { part, second, asset }) NewItem(x);

            var list = Orders.SelectAll(company);
            // The order inserted later is listed first.
            Assert.Equal(new[] { assetOrder, partOrder }, list.Select(o => o.GMaintenanceRepairOrderID));
            // The summary uses the order's first item: goods code, dash, name, then the serial
            // label and number. The first item's failure type and status title are joined as well.
            Assert.Equal(("K-7 - پمپ آب / سریال: SN-9", "نشتی", "در انتظار بازرسی"), (list[1].SubjectSummary, list[1].FailureTypeTitle, list[1].CurrentStatusTitle));
            // An asset summary uses the chattel number, dash, name, then the plaque label. Without
            // a failure type or a matching status, both titles are "".
            Assert.Equal(("901 - خودرو / پلاک: 12ب345", "", ""), (list[0].SubjectSummary, list[0].FailureTypeTitle, list[0].CurrentStatusTitle));
        }

        [Fact]
        public void RepairOrderItemsAndTheirLookups()
        {
            // The third Db.Kala argument reads back as SerialForce true. The source chattel is the
            // asset the part came from.
            Guid company = Guid.NewGuid(), kala = Db.Kala("گیربکس", "K-7", true), serial = NewSerial(kala, "GB-1"), source = Db.Chattel("لودر", "907", "55د111");
            NewStatus(company, 1, 20, "ثبت شده");
            Guid order = NewOrder(company, "RO000001");
            var m = Item(company, order);
            // Decimal quantity and counter values, 1.5 and 1234.5, must round-trip exactly.
            m.GKalaID = kala; m.GKalaSerialID = serial; m.SerialNo = "GB-1"; m.GSourceChattelsID = source; m.Quantity = 1.5m; m.FailureAssetCounter = 1234.5m;
            m.GMaintenanceFailureTypeID = NewFailureType(company, "شکستگی"); m.FailureDescription = "دنده شکسته"; m.EstimatedCost = 2500000; m.CreatedDate = "1403/05/01";
            NewItem(m);

            var read = Items.Select(m.GMaintenanceRepairOrderItemID);
            Assert.True(read.MaintenanceRepairOrderItemID > 0);
            // No target chattel was set, so GChattelsID reads Guid.Empty and its joined number
            // reads "".
            Assert.Equal((order, company, kala, serial, "GB-1", source, Guid.Empty), (read.GMaintenanceRepairOrderID, read.GCompanyID, read.GKalaID, read.GKalaSerialID, read.SerialNo, read.GSourceChattelsID, read.GChattelsID));
            Assert.Equal((1.5m, 1234.5m, 2500000m, 0m, "دنده شکسته"), (read.Quantity, read.FailureAssetCounter, read.EstimatedCost, read.ActualCost, read.FailureDescription));
            Assert.Equal(("گیربکس", true, "907", "لودر", "55د111", "", "شکستگی", "ثبت شده"),
                (read.KalaName, read.SerialForce, read.SourceChattelsNo, read.SourceChattelsName, read.SourcePlaqueNo, read.ChattelsNo, read.FailureTypeTitle, read.CurrentStatusTitle));
            // SelectByChattels finds this item through its source chattel alone.
            Assert.Equal(m.GMaintenanceRepairOrderItemID, Assert.Single(Items.SelectByChattels(company, source)).GMaintenanceRepairOrderItemID);

            // The company and the creation date are also changed here. The assert shows Update
            // leaves both as stored, and code 40 has no title.
            m.CurrentStatusCode = 40; m.ActualCost = 3000000; m.DecisionCode = 2; m.CreatedDate = "1400/01/01"; m.GCompanyID = Guid.NewGuid();
            Items.Update(m);
            read = Items.Select(m.GMaintenanceRepairOrderItemID);
            Assert.Equal((40, 3000000m, 2, "1403/05/01", company, ""), (read.CurrentStatusCode, read.ActualCost, read.DecisionCode, read.CreatedDate, read.GCompanyID, read.CurrentStatusTitle));

            Items.Delete(m.GMaintenanceRepairOrderItemID);
            Assert.Null(Items.Select(m.GMaintenanceRepairOrderItemID));
        }

        [Fact]
        public void ItemListsFilterByCompanyOrderStatusAssetAndSerial()
        {
            Guid company = Guid.NewGuid(), serial = NewSerial(Db.Kala("موتور", "K-7", true), "M-1");
            Guid truck = Db.Chattel("کامیون", "902", ""), crane = Db.Chattel("جرثقیل", "903", "");
            Guid order = NewOrder(company, "RO000001");
            // Item a has the serial, with the truck as both source and target. Item b has status
            // 30, the serial text only and the crane as target. Item c is on a second order with
            // the crane as source. Item d belongs to another company.
            var a = Item(company, order); a.GKalaSerialID = serial; a.SerialNo = "M-1"; a.GSourceChattelsID = truck; a.GChattelsID = truck;
            var b = Item(company, order, 30); b.SerialNo = "M-1"; b.GChattelsID = crane;
            var c = Item(company, NewOrder(company, "RO000002")); c.GSourceChattelsID = crane;
            var d = Item(Guid.NewGuid(), order); d.GKalaSerialID = serial; d.SerialNo = "M-1"; d.GChattelsID = truck; // another company
            Guid ia = NewItem(a), ib = NewItem(b), ic = NewItem(c);
            NewItem(d);

            // SelectAll lists the newest item first.
            Assert.Equal(new[] { ic, ib, ia }, Ids(Items.SelectAll(company)));
            // SelectByRepairOrder lists the order's items in insertion order, and c on the other
            // order is excluded.
            Assert.Equal(new[] { ia, ib }, Ids(Items.SelectByRepairOrder(company, order)));
            // Only a and c have status 20, and the newest comes first.
            Assert.Equal(new[] { ic, ia }, Ids(Items.SelectByCurrentStatus(company, 20)));
            // A match on either the source or the target chattel counts. For the truck that is a
            // only, because d belongs to another company.
            Assert.Equal(new[] { ia }, Ids(Items.SelectByChattels(company, truck)));
            // The crane is b's target and c's source, so both match, newest first.
            Assert.Equal(new[] { ic, ib }, Ids(Items.SelectByChattels(company, crane)));
            // Lookup by serial Guid skips b, which has only the serial text.
            Assert.Equal(new[] { ia }, Ids(Items.SelectBySerial(company, serial)));
            // Lookup by serial text finds both a and b, newest first.
            Assert.Equal(new[] { ib, ia }, Ids(Items.SelectBySerialNo(company, "M-1")));
            // The text must match exactly; a prefix finds nothing.
            Assert.Empty(Items.SelectBySerialNo(company, "M-"));

            // An update touches its own row only.
            b.FailureDescription = "تغییر";
            Items.Update(b);
            // Only b's description changed, and a keeps "".
            Assert.Equal(new[] { "", "تغییر" }, Items.SelectByRepairOrder(company, order).Select(x => x.FailureDescription));
        }

        [Fact]
        public void SerialsOfAPartWithTheirCurrentAsset()
        {
            Guid company = Guid.NewGuid(), kala = Db.Kala("باتری", "K-7", true);
            // Serial B-2 is created before A-1, so the expected order below is not insertion
            // order.
            Guid b = NewSerial(kala, "B-2"), a = NewSerial(kala, "A-1");
            // A serial of another goods that must not appear.
            NewSerial(Db.Kala("تایر", "K-7", true), "A-0");
            Guid old = Db.Chattel("بیل", "904", "11"), now = Db.Chattel("غلتک", "905", "22ج333");
            // Serial B-2 is installed three times, and only the installation on the second asset
            // is current.
            foreach (var (chattels, current) in new[] { (old, false), (now, true), (old, false) })
                Db.Execute(@"INSERT INTO ast.MaintenanceAssetPartInstallation (GCompanyID, GChattelsID, GKalaID, GKalaSerialID, InstallDate, IsCurrent)
                    VALUES (@c, @ch, @k, @s, N'1403/01/01', @cur)", "@c", company, "@ch", chattels, "@k", kala, "@s", b, "@cur", current);

            var list = Items.SelectSerialsForKala(kala);
            // The serials come back by serial text, A-1 before B-2.
            Assert.Equal(new[] { a, b }, list.Select(s => s.GKalaSerialID));
            // A serial with no current installation reads empty asset fields.
            Assert.Equal((Guid.Empty, "", "", ""), (list[0].GCurrentChattelsID, list[0].CurrentChattelsNo, list[0].CurrentChattelsName, list[0].CurrentPlaqueNo));
            // Only the installation flagged IsCurrent supplies the asset. The serial's goods and
            // both dates come back with it.
            Assert.Equal((now, "905", "غلتک", "22ج333", kala, "B-2", "1403/01/10", "1405/01/10"), (list[1].GCurrentChattelsID, list[1].CurrentChattelsNo,
                list[1].CurrentChattelsName, list[1].CurrentPlaqueNo, list[1].GKalaID, list[1].SerialNo, list[1].SerialDate, list[1].WarrantyDate));
        }

        [Fact]
        public void RepairAttemptsNumbered()
        {
            Guid company = Guid.NewGuid(), workshop = Guid.NewGuid();
            Guid item = NewItem(Item(company, NewOrder(company, "RO000001")));
            // An item with no attempts starts at 1.
            Assert.Equal(1, Attempts.GetNextAttemptNo(company, item));
            var m = new MaintenanceRepairAttemptModel
            {
                GCompanyID = company, GMaintenanceRepairOrderItemID = item, AttemptNo = 1, StatusCode = 50, RepairLocationTypeCode = 2,
                SendDate = "1403/05/03", RepairRequest = "تعویض یاتاقان", WarrantyDays = 90, EstimatedCost = 1200000
            };
            m.GMaintenanceRepairAttemptID = Attempts.Insert(m);

            var read = Attempts.Select(m.GMaintenanceRepairAttemptID);
            Assert.True(read.MaintenanceRepairAttemptID > 0);
            // No workshop is set yet, so it reads Guid.Empty.
            Assert.Equal((company, item, Guid.Empty, 1, 50, (byte)2), (read.GCompanyID, read.GMaintenanceRepairOrderItemID, read.GMaintenanceWorkshopID, read.AttemptNo, read.StatusCode, read.RepairLocationTypeCode));
            // No ReturnDate was given, so it reads "".
            Assert.Equal(("1403/05/03", "", "تعویض یاتاقان", 90, 1200000m), (read.SendDate, read.ReturnDate, read.RepairRequest, read.WarrantyDays, read.EstimatedCost));
            // The next number is the highest number plus 1, so 2 here.
            Assert.Equal(2, Attempts.GetNextAttemptNo(company, item));

            m.GMaintenanceWorkshopID = workshop; m.StatusCode = 70; m.WorkshopResult = "تعمیر کامل"; m.ActualCost = 1100000;
            Attempts.Update(m);
            read = Attempts.Select(m.GMaintenanceRepairAttemptID);
            Assert.Equal((workshop, 70, "تعمیر کامل", 1100000m), (read.GMaintenanceWorkshopID, read.StatusCode, read.WorkshopResult, read.ActualCost));

            Attempts.Delete(m.GMaintenanceRepairAttemptID);
            Assert.Null(Attempts.Select(m.GMaintenanceRepairAttemptID));
        }

        [Fact]
        public void AttemptNumberFollowsTheHighestOfItsItemInsideTheCallersTransaction()
        {
            Guid company = Guid.NewGuid(), order = NewOrder(company, "RO000001");
            Guid item = NewItem(Item(company, order)), otherItem = NewItem(Item(company, order));
            // Numbers are inserted out of order, so the counter must use the highest one, not the
            // count or the last one inserted.
            foreach (int no in new[] { 4, 1, 2 }) NewAttempt(company, item, no);
            NewAttempt(company, otherItem, 7);
            // Attempt 9 under another company must be ignored.
            NewAttempt(Guid.NewGuid(), item, 9); // another company

            // The highest number for this company and item is 4, so the next is 5. The other
            // item's 7 does not count.
            Assert.Equal(5, Attempts.GetNextAttemptNo(company, item));
            // Per-item lists are sorted by AttemptNo.
            Assert.Equal(new[] { 1, 2, 4 }, Attempts.SelectByRepairOrderItem(company, item).Select(a => a.AttemptNo));
            // The company-wide list keeps insertion order and includes the other item's attempt.
            Assert.Equal(new[] { 4, 1, 2, 7 }, Attempts.SelectAll(company).Select(a => a.AttemptNo));

            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            var m = new MaintenanceRepairAttemptModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, StatusCode = 50, RepairLocationTypeCode = 1 };
            // Inside the transaction the counter gives 5, and right after the insert it sees the
            // uncommitted 5 and gives 6.
            m.AttemptNo = Attempts.GetNextAttemptNo(company, item, connection, transaction);
            Guid id = Attempts.Insert(m, connection, transaction);
            Assert.Equal(6, Attempts.GetNextAttemptNo(company, item, connection, transaction));
            Assert.Equal(5, Attempts.Select(id, connection, transaction).AttemptNo);
            // After the rollback the attempt is gone, and the counter is back to 5.
            transaction.Rollback();
            Assert.Null(Attempts.Select(id));
            Assert.Equal(5, Attempts.GetNextAttemptNo(company, item));
        }

        [Fact]
        public void StatusHistory()
        {
            Guid company = Guid.NewGuid(), user = Guid.NewGuid(), order = NewOrder(company, "RO000001");
            Guid item = NewItem(Item(company, order)), attempt = NewAttempt(company, item, 1);
            // The first entry is for the order only, with an operation code and a time later than
            // the second entry's.
            Guid first = History.Insert(new MaintenanceStatusHistoryModel
            {
                GCompanyID = company, GMaintenanceRepairOrderID = order, StatusTypeCode = 1, NewStatusCode = 10, OperationCode = 1,
                OperationDateTime = new DateTime(2024, 7, 22, 9, 15, 30), GUserID = user, Description = "ثبت سفارش"
            });
            // The second entry references the item and the attempt and records both the old and
            // the new status.
            Guid second = History.Insert(new MaintenanceStatusHistoryModel
            {
                GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt,
                StatusTypeCode = 2, OldStatusCode = 10, NewStatusCode = 50, OperationDateTime = new DateTime(2024, 7, 21, 8, 0, 0)
            });
            // The third entry belongs to another order of the same company.
            Guid third = History.Insert(new MaintenanceStatusHistoryModel
                { GCompanyID = company, GMaintenanceRepairOrderID = NewOrder(company, "RO000002"), StatusTypeCode = 1, NewStatusCode = 10, OperationDateTime = DateTime.Now });

            var read = History.Select(first);
            Assert.True(read.MaintenanceStatusHistoryID > 0);
            // No item was set on the first entry, so it reads Guid.Empty.
            Assert.Equal((company, order, Guid.Empty, (byte)1, 10, 1), (read.GCompanyID, read.GMaintenanceRepairOrderID, read.GMaintenanceRepairOrderItemID, read.StatusTypeCode, read.NewStatusCode, read.OperationCode));
            // OperationDateTime round-trips to the second.
            Assert.Equal((new DateTime(2024, 7, 22, 9, 15, 30), user, "ثبت سفارش"), (read.OperationDateTime, read.GUserID, read.Description));
            read = History.Select(second);
            Assert.Equal((item, attempt, 10, 50, ""), (read.GMaintenanceRepairOrderItemID, read.GMaintenanceRepairAttemptID, read.OldStatusCode, read.NewStatusCode, read.Description));

            // SelectAll keeps insertion order.
            Assert.Equal(new[] { first, second, third }, History.SelectAll(company).Select(h => h.GMaintenanceStatusHistoryID));
            // The second entry, whose OperationDateTime is earlier, is listed before the first.
            Assert.Equal(new[] { second, first }, History.SelectByRepairOrder(company, order).Select(h => h.GMaintenanceStatusHistoryID));
            // Only entries that reference the item are returned.
            Assert.Equal(new[] { second }, History.SelectByRepairOrderItem(company, item).Select(h => h.GMaintenanceStatusHistoryID));
            Assert.Null(History.Select(Guid.NewGuid()));
        }

        [Fact]
        public void Attachments()
        {
            Guid company = Guid.NewGuid(), order = NewOrder(company, "RO000001");
            Guid item = NewItem(Item(company, order)), attempt = NewAttempt(company, item, 1);
            // Passing Guid.Empty for the item or the attempt means the file hangs on the order
            // alone, or on the item without an attempt.
            MaintenanceAttachmentModel Attach(Guid i, Guid a, string file)
            {
                var m = new MaintenanceAttachmentModel { GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = i,
                    GMaintenanceRepairAttemptID = a, AttachmentTypeCode = 3, FileName = file, FilePath = @"\\files\" + file };
                m.GMaintenanceAttachmentID = Files.Insert(m);
                return m;
            }
            Guid onOrder = Attach(Guid.Empty, Guid.Empty, "request.pdf").GMaintenanceAttachmentID, onAttempt = Attach(item, attempt, "invoice.pdf").GMaintenanceAttachmentID;
            var onItem = Attach(item, Guid.Empty, "photo.jpg");
            Guid[] Ids(List<MaintenanceAttachmentModel> l) => l.Select(x => x.GMaintenanceAttachmentID).ToArray();

            var read = Files.Select(onAttempt);
            Assert.True(read.MaintenanceAttachmentID > 0);
            Assert.Equal((company, order, item, attempt, 3, "invoice.pdf", @"\\files\invoice.pdf", ""),
                (read.GCompanyID, read.GMaintenanceRepairOrderID, read.GMaintenanceRepairOrderItemID, read.GMaintenanceRepairAttemptID, read.AttachmentTypeCode, read.FileName, read.FilePath, read.Description));
            // Company-wide and per-order lists keep insertion order.
            Assert.Equal(new[] { onOrder, onAttempt, onItem.GMaintenanceAttachmentID }, Ids(Files.SelectAll(company)));
            Assert.Equal(new[] { onOrder, onAttempt, onItem.GMaintenanceAttachmentID }, Ids(Files.SelectByRepairOrder(company, order)));
            // The attempt's file also carries the item, so the item filter returns it as well.
            Assert.Equal(new[] { onAttempt, onItem.GMaintenanceAttachmentID }, Ids(Files.SelectByRepairOrderItem(company, item)));
            Assert.Equal(new[] { onAttempt }, Ids(Files.SelectByAttempt(company, attempt)));
            // The company filter applies even when the order matches.
            Assert.Empty(Files.SelectByRepairOrder(Guid.NewGuid(), order));

            // Unlinking the item stores NULL.
            onItem.GMaintenanceRepairOrderItemID = Guid.Empty; onItem.Description = "عکس خرابی";
            Files.Update(onItem);
            read = Files.Select(onItem.GMaintenanceAttachmentID);
            // The unlinked item reads back as Guid.Empty.
            Assert.Equal((Guid.Empty, "عکس خرابی"), (read.GMaintenanceRepairOrderItemID, read.Description));
            Assert.Equal(new[] { onAttempt }, Ids(Files.SelectByRepairOrderItem(company, item)));
            // Asking for Guid.Empty does not match the unlinked rows, because Guid.Empty is stored
            // as NULL.
            Assert.Empty(Files.SelectByRepairOrderItem(company, Guid.Empty));

            Files.Delete(onItem.GMaintenanceAttachmentID);
            Assert.Null(Files.Select(onItem.GMaintenanceAttachmentID));
        }
    }
}
