/*
 * Tests for the maintenance data-access classes that run against a real database through the Db
 * helper. Each test builds a fresh Shop, which is a company with maintenance settings, three
 * stores, a workshop and one part. It then seeds repair orders, items and attempts, and calls the
 * listing, locking and posting methods inside InTransaction. Afterwards it checks stock and serial
 * balances, document numbers and status codes. Postings take the caller's connection and
 * transaction, so several tests read on that transaction and then roll back to show that nothing
 * remains. The part moves from the removed-part store to the workshop store and back, and after
 * final inspection on to the repaired store.
 */
using System;
using System.Data.SqlClient;
using DORSANEX.AssetsModel;
using Xunit;
using Stock = DORSANEX.AssetsDAL.MaintenanceStockOperationDAL;
using Dispatch = DORSANEX.AssetsDAL.MaintenanceWorkshopDispatchDAL;
using Receive = DORSANEX.AssetsDAL.MaintenanceWorkshopReceiveDAL;
using Final = DORSANEX.AssetsDAL.MaintenanceFinalInspectionDAL;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>The workshop round trip of a removed part (receipt, dispatch, return, final inspection).</summary>
    public class WorkshopTests
    {
        /// <summary>An asset out of the organisation (status 3).</summary>
        static Guid Chattels(string name) => Db.Chattel(name, Db.ChattelsNo(Db.Tag()), status: 3);

        /// <summary>
        /// Inserts an exit-from-organisation record under the number no, filling the other values
        /// with fixed or empty arguments. The optional connection and transaction let the insert
        /// join a caller's transaction, so it can be rolled back with it.
        /// </summary>
        static Guid Exit(string no, SqlConnection c = null, SqlTransaction t = null) => AssetsExitFromOrganDAL.Insert(no, "L", DateTime.Today, DateTime.Today,
            Guid.NewGuid(), Guid.Empty, 1, Guid.Empty, false, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 1403, c, t);

        /// <summary>A status read on the caller's transaction when given, else committed.</summary>
        static int Status(string sql, Guid id, SqlConnection c, SqlTransaction t) => Convert.ToInt32(c == null ? Db.Scalar(sql, "@id", id)
            : new SqlCommand(sql, c, t) { Parameters = { new SqlParameter("@id", id) } }.ExecuteScalar());

        /// <summary>
        /// Reads the exit's ExitStatusCode; CloseAssetReturn is expected to move this from 1 to 2.
        /// </summary>
        static int ExitStatus(Guid exit, SqlConnection c = null, SqlTransaction t = null) =>
            Status("SELECT ExitStatusCode FROM AssetsExitFromOrgan WHERE GAssetsExitFromOrganID=@id", exit, c, t);

        /// <summary>
        /// Reads the asset's AssetsStatusCode; the tests expect 3 while the asset is out and 0 once
        /// it is back in service.
        /// </summary>
        static int AssetStatus(Guid chattels, SqlConnection c = null, SqlTransaction t = null) =>
            Status("SELECT AssetsStatusCode FROM ChattelsInfo WHERE GChattelsID=@id", chattels, c, t);

        /// <summary>Runs work in a caller's transaction, committed or rolled back.</summary>
        static void InTransaction(Action<SqlConnection, SqlTransaction> work, bool commit = true)
        {
            // The using closes the connection even when work throws, and closing it ends the
            // transaction without a commit.
            using var connection = Db.Open();
            // The transaction is passed to work, so every DAL call made inside shares it and sees
            // the rows written earlier in the same work.
            var transaction = connection.BeginTransaction();
            // If work throws, neither Commit nor Rollback below runs, and the exception reaches
            // the test.
            work(connection, transaction);
            // With commit false, everything the work wrote is discarded, so reads made afterwards
            // on a new connection show the earlier state.
            if (commit) transaction.Commit(); else transaction.Rollback();
        }

        /// <summary>A company with its stores, settings, workshop and one serialised part.</summary>
        sealed class Shop
        {
            /// <summary>
            /// Field initialisers run before the constructor body, so the stores and the source
            /// asset already exist when the settings row is inserted. Kala, Serial and WorkshopID
            /// are assigned in the constructor.
            /// </summary>
            public readonly Guid Company = Guid.NewGuid(), User = Guid.NewGuid(), Removed = Db.Inv("انبار قرنطینه", "I1"), Workshop = Db.Inv("انبار تعمیرگاه", "I1"),
                Repaired = Db.Inv("انبار تعمیرشده", "I1"), Kala, Serial, WorkshopID, Source = Chattels("لودر");
            /// <summary>
            /// A new financial year for each Shop gives the tests their own document numbering, so
            /// the first receipt gets "1" and the first transfer gets "000001".
            /// </summary>
            public readonly int Year = Db.NewYear(), Kind = Db.ReciveKind("برگشت از تعمیر");

            /// <summary>
            /// With serialForce false, Serial stays Guid.Empty, and the item, receipt and transfer
            /// models carry that empty serial id.
            /// </summary>
            public Shop(bool serialForce = true)
            {
                // These settings tie the company to its removed-part, workshop and repaired-part
                // stores and to its receive kind. The listing queries return these stores and
                // their names.
                MaintenanceSettingDAL.Insert(new MaintenanceSettingModel { GCompanyID = Company, GRemovedPartInvID = Removed, GWorkshopInvID = Workshop,
                    GRepairedPartInvID = Repaired, RemovedPartReciveKindCode = Kind, RepairOrderPrefix = "RO" });
                Kala = Db.Kala("پمپ هیدرولیک", "K-1", serialForce);
                // Only goods created as serialised get a serial row, named "SN-1".
                if (serialForce) Serial = Db.Serial(Kala, "SN-1");
                WorkshopID = MaintenanceWorkshopDAL.Insert(new MaintenanceWorkshopModel { GCompanyID = Company, WorkshopCode = "W1", WorkshopName = "تعمیرگاه مرکزی",
                    WorkshopTypeCode = 2, DefaultWarrantyDays = 90, IsActive = true });
            }

            /// <summary>
            /// Each call creates a new repair order, always numbered RO000001, holding a single
            /// item of the Shop's part. The status, decision and subject arguments decide which
            /// listing query picks the item up. The defaults, decision 2 and subject 1, are the
            /// values the listed items use.
            /// </summary>
            public Guid Item(int status, int decision = 2, byte subject = 1)
            {
                // A repair order is inserted for every item, so items created by separate calls do
                // not share an order.
                Guid order = MaintenanceRepairOrderDAL.Insert(new MaintenanceRepairOrderModel { GCompanyID = Company, RepairOrderNo = "RO000001",
                    RepairOrderDate = "1403/05/01", FinancialYear = Year, StatusCode = 10 });
                return MaintenanceRepairOrderItemDAL.Insert(new MaintenanceRepairOrderItemModel { GCompanyID = Company, GMaintenanceRepairOrderID = order,
                    MaintenanceSubjectTypeCode = subject, GKalaID = Kala, GKalaSerialID = Serial, SerialNo = "SN-1", GSourceChattelsID = Source, Quantity = 1,
                    CurrentStatusCode = status, DecisionCode = decision });
            }

            /// <summary>
            /// An attempt with no returnDate counts as open; HasOpenAttempt and SelectAtWorkshop
            /// rely on that. An attempt with a returnDate is treated as back from the workshop.
            /// </summary>
            public Guid Attempt(Guid item, int no, int status, string returnDate = null) => MaintenanceRepairAttemptDAL.Insert(new MaintenanceRepairAttemptModel
                { GCompanyID = Company, GMaintenanceRepairOrderItemID = item, GMaintenanceWorkshopID = WorkshopID, AttemptNo = no, StatusCode = status,
                  RepairLocationTypeCode = 2, SendDate = "1403/06/02", ReturnDate = returnDate, RepairDescription = "تعویض آب‌بند", WorkshopResult = "سالم" });

            /// <summary>Books the part into the removed-part store (the receipt's posting).</summary>
            public void Receive(string no) => InTransaction((c, t) => Stock.CreateRemovedPartReceipt(new MaintenancePartRemovalModel { GCompanyID = Company,
                GKalaID = Kala, GKalaSerialID = Serial, SerialNo = "SN-1", GRemovedPartInvID = Removed, RemovedPartReciveKindCode = Kind,
                RepairOrderNo = "RO000001", ReceiptStockNo = no, RemovalDate = "1403/06/01" }, Year, User, c, t));

            /// <summary>
            /// Only builds the dispatch model from the removed-part store to the workshop store;
            /// posting is left to the test.
            /// </summary>
            public MaintenanceWorkshopDispatchModel Send(string no) => new MaintenanceWorkshopDispatchModel { GCompanyID = Company, GKalaID = Kala, GKalaSerialID = Serial,
                SerialNo = "SN-1", GRemovedPartInvID = Removed, GWorkshopInvID = Workshop, TransferNo = no, SendDate = "1403/06/02" };

            /// <summary>
            /// Only builds the return model from the workshop store back to the removed-part store.
            /// </summary>
            public MaintenanceWorkshopReceiveModel Back(string no) => new MaintenanceWorkshopReceiveModel { GCompanyID = Company, GKalaID = Kala, GKalaSerialID = Serial,
                SerialNo = "SN-1", GRemovedPartInvID = Removed, GWorkshopInvID = Workshop, TransferNo = no, ReturnDate = "1403/07/01" };

            public decimal Balance(Guid inv) => Dispatch.GetStockBalance(Company, Year, inv, Kala);

            public decimal SerialBalance(Guid inv) => Dispatch.GetSerialBalance(Serial, inv, Year);

            /// <summary>
            /// Returns, in order: the goods balance of the removed-part store, the goods balance of
            /// inv, the serial balance in the removed-part store, and the serial balance in inv.
            /// </summary>
            public (decimal, decimal, decimal, decimal) Balances(Guid inv) => (Balance(Removed), Balance(inv), SerialBalance(Removed), SerialBalance(inv));
        }

        [Fact]
        public void RemovedPartReceiptIntoStock()
        {
            var s = new Shop();
            Guid item = s.Item(20);
            // Decoys: the status 30 item and the subject 2 item must not be listed, which is why
            // Assert.Single below expects exactly the status 20 item.
            s.Item(30); s.Item(20, subject: 2);
            // Without this status row for code 20, the listing would have no CurrentStatusTitle to
            // return.
            MaintenanceStatusDAL.Insert(new MaintenanceStatusModel { GCompanyID = s.Company, StatusTypeCode = 1, StatusCode = 20, StatusTitle = "در انتظار باز کردن", IsActive = true });

            var w = Assert.Single(Stock.SelectWaitingForRemoval(s.Company));
            Assert.Equal((item, s.Kala, s.Serial, "SN-1", true, s.Source, "لودر", "در انتظار باز کردن"),
                (w.GMaintenanceRepairOrderItemID, w.GKalaID, w.GKalaSerialID, w.SerialNo, w.SerialForce, w.GSourceChattelsID, w.SourceChattelsName, w.CurrentStatusTitle));
            Assert.Equal((s.Removed, "انبار قرنطینه", s.Kind, "برگشت از تعمیر"), (w.GRemovedPartInvID, w.RemovedPartInvName, w.RemovedPartReciveKindCode, w.RemovedPartReciveKindName));
            // The serial holds no stock before its receipt.
            Assert.Equal(0m, Stock.GetSerialStockBalance(s.Serial));

            w.ReceiptStockNo = Stock.GetNextReceiptStockNo(s.Company, s.Year);
            w.RemovalDate = "1403/06/01";
            // Numbering starts at "1" for a year that has no receipts yet.
            Assert.Equal("1", w.ReceiptStockNo);
            InTransaction((c, t) => Stock.CreateRemovedPartReceipt(w, s.Year, s.User, c, t));

            // After the receipt, one unit is in the removed-part store, counted both as goods and
            // against the serial.
            Assert.Equal((1m, 1m, 1m), (Stock.GetSerialStockBalance(s.Serial), s.Balance(s.Removed), s.SerialBalance(s.Removed)));
            Assert.True(Stock.ReceiptStockNoExists(s.Company, s.Year, "1"));
            // A different company still gets "2", so receipt numbers follow the year and not the
            // company.
            Assert.Equal("2", Stock.GetNextReceiptStockNo(Guid.NewGuid(), s.Year));
            var receipt = Db.Table(@"SELECT R.ReceiptStockDesc, R.ReciveKindCode, I.GReceiptStockItemID FROM tblReceiptStock R
                JOIN tblReceiptStockItem I ON I.GReceiptStockID=R.GReceiptStockID WHERE R.GReceiptStockID=@r", "@r", w.GReceiptStockID).Rows[0];
            // The receipt header's description carries the repair order number, and the item id is
            // written back onto w.
            Assert.Equal(("دریافت قطعه بازشده بابت تعمیر - درخواست RO000001", s.Kind, w.GReceiptStockItemID), (receipt[0], Convert.ToInt32(receipt[1]), (Guid)receipt[2]));

            // A posting rolled back by its caller leaves no receipt, stock or serial row.
            w.ReceiptStockNo = "2";
            InTransaction((c, t) =>
            {
                Stock.CreateRemovedPartReceipt(w, s.Year, s.User, c, t);
                // Read on the same transaction, the uncommitted second receipt is already visible
                // as a serial balance of 2.
                Assert.Equal(2m, Stock.GetSerialStockBalance(s.Serial, c, t));
            }, commit: false);
            Assert.Equal((1m, 1m), (Stock.GetSerialStockBalance(s.Serial), s.Balance(s.Removed)));
            Assert.False(Stock.ReceiptStockNoExists(s.Company, s.Year, "2"));
        }

        [Fact]
        public void DispatchToWorkshop()
        {
            var s = new Shop();
            Guid item = s.Item(50);
            // Decoys: decision 1 and status 40 keep these items out of the ready-for-dispatch
            // list.
            s.Item(50, decision: 1); s.Item(40);
            // The dispatch draws from the removed-part store, so the part is received first; a
            // later test shows that the posting is refused without this stock.
            s.Receive("1");

            var d = Assert.Single(Dispatch.SelectReadyForDispatch(s.Company));
            Assert.Equal((item, 2, s.Source, "لودر", s.Removed, s.Workshop, "انبار تعمیرگاه"),
                (d.GMaintenanceRepairOrderItemID, d.DecisionCode, d.GSourceChattelsID, d.ChattelsName, d.GRemovedPartInvID, d.GWorkshopInvID, d.WorkshopInvName));
            InTransaction((c, t) =>
            {
                // Reads the item with a lock taken on this transaction; for another company it
                // returns null.
                var locked = Dispatch.SelectItemForUpdate(s.Company, item, c, t);
                Assert.Equal((s.Kala, s.Serial, true, 50), (locked.GKalaID, locked.GKalaSerialID, locked.SerialForce, locked.CurrentStatusCode));
                Assert.Null(Dispatch.SelectItemForUpdate(Guid.NewGuid(), item, c, t));
                Assert.False(Dispatch.HasOpenAttempt(s.Company, item, c, t));
                // The number is taken on the same transaction as the posting that uses it.
                d.TransferNo = Dispatch.GetNextTransferNo(s.Company, s.Year, c, t);
                d.SendDate = "1403/06/02";
                d.WorkshopName = "تعمیرگاه مرکزی";
                Dispatch.CreatePartTransfer(d, s.Year, s.User, c, t);
            });
            // The attempt has no return date, so after it is added HasOpenAttempt turns true.
            s.Attempt(item, 1, 70);

            Assert.Equal("000001", d.TransferNo);
            Assert.True(Dispatch.HasOpenAttempt(s.Company, item));
            // The unit has left the removed-part store and now sits in the workshop store, counted
            // both as goods and against the serial.
            Assert.Equal((0m, 1m, 0m, 1m), s.Balances(s.Workshop));
            Assert.True(Dispatch.TransferNoExists(s.Company, s.Year, "000001"));
            Assert.Equal("000002", Dispatch.GetNextTransferNo(s.Company, s.Year));
            // The transfer header runs from the removed-part store to the workshop store, and its
            // item has KalaMojodi=1.
            Assert.Equal(d.GTransferItemID, Db.Scalar(@"SELECT I.GTransferItemsID FROM tblTransfer T JOIN tblTransferItems I ON I.GTransferID=T.GTransferID
                WHERE T.GTransferID=@t AND T.GFromInvID=@f AND T.GToInvID=@w AND I.KalaMojodi=1", "@t", d.GTransferID, "@f", s.Removed, "@w", s.Workshop));

            // Exit numbers run over the whole table; the rows are rolled back.
            InTransaction((c, t) =>
            {
                // Exit numbers are not scoped by company or year. After "9999999" the next number
                // is "10000000", with no fixed width. The rollback keeps this high number out of
                // the table.
                Exit("9999999", c, t);
                Assert.Equal("10000000", Dispatch.GetNextAssetsExitFromOrganNo(c, t));
            }, commit: false);
        }

        [Fact]
        public void ReceiveBackFromWorkshop()
        {
            var s = new Shop();
            Guid item = s.Item(70);
            s.Receive("1");
            InTransaction((c, t) => Dispatch.CreatePartTransfer(s.Send("000001"), s.Year, s.User, c, t));
            // Attempt 1 has a return date and attempt 2 has none, so attempt 2 is the open attempt
            // the listing reports.
            Guid returned = s.Attempt(item, 1, 70, "1403/06/20"), open = s.Attempt(item, 2, 70);
            Guid oldExit = Exit("0001"), exit = Exit("0002");
            // Both exits are linked to the open attempt; the listing reports the one numbered
            // "0002".
            foreach (var e in new[] { oldExit, exit })
                MaintenanceAssetOperationLinkDAL.Insert(new MaintenanceAssetOperationLinkModel { GCompanyID = s.Company, GMaintenanceRepairOrderID = Guid.NewGuid(),
                    GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = open, GChattelsID = s.Source, AssetOperationTypeCode = 1, GAssetOperationID = e });
            // These costs sum to 3,500,000, which GetTotalRepairCost returns below.
            foreach (var amount in new[] { 2000000m, 1500000m })
                MaintenanceRepairCostDAL.Insert(new MaintenanceRepairCostModel { GCompanyID = s.Company, GMaintenanceRepairOrderItemID = item, CostDate = "1403/06/25", CostTypeCode = 1, Amount = amount });

            var r = Assert.Single(Receive.SelectAtWorkshop(s.Company));
            Assert.Equal((open, 2, s.WorkshopID, "W1", "تعمیرگاه مرکزی", 90, s.Workshop, s.Removed, exit, "0002"), (r.GMaintenanceRepairAttemptID, r.AttemptNo,
                r.GMaintenanceWorkshopID, r.WorkshopCode, r.WorkshopName, r.DefaultWarrantyDays, r.GWorkshopInvID, r.GRemovedPartInvID, r.GAssetsExitFromOrganID, r.AssetsExitFromOrganNo));
            InTransaction((c, t) =>
            {
                Assert.Equal(item, Receive.LockItem(s.Company, item, c, t).GMaintenanceRepairOrderItemID);
                Assert.Equal(2, Receive.LockOpenAttempt(s.Company, open, c, t).AttemptNo);
                // An attempt that already has a return date cannot be locked as open, so this
                // returns null.
                Assert.Null(Receive.LockOpenAttempt(s.Company, returned, c, t));
                // This gives "000002", because the dispatch already used "000001" this year.
                r.TransferNo = Dispatch.GetNextTransferNo(s.Company, s.Year, c, t);
                r.ReturnDate = "1403/07/01";
                Receive.CreatePartReturnTransfer(r, s.Year, s.User, c, t);
                Assert.Equal(3500000m, Receive.GetTotalRepairCost(s.Company, item, c, t));
                Assert.Equal(0m, Receive.GetTotalRepairCost(Guid.NewGuid(), item, c, t));
            });
            Assert.Equal("000002", r.TransferNo);
            // The return moves the unit back from the workshop store to the removed-part store.
            Assert.Equal((1m, 0m, 1m, 0m), s.Balances(s.Workshop));
            Assert.NotEqual(Guid.Empty, r.GReturnTransferItemID);

            // An asset back from the workshop closes its exit document and returns to service.
            Guid car = Chattels("خودرو"), assetExit = Exit("0003");
            AssetsExitFromOrganDetailDAL.Insert(assetExit, car, 0m);
            // The car is on the exit's detail rows, so closing succeeds: the exit moves to status
            // 2 and the asset to 0.
            InTransaction((c, t) => Receive.CloseAssetReturn(assetExit, car, c, t));
            Assert.Equal((2, 0), (ExitStatus(assetExit), AssetStatus(car)));
        }

        [Fact]
        public void FinalInspectionAndApprovedPartTransfer()
        {
            var s = new Shop();
            Guid item = s.Item(90);
            // A decoy item with status 80, which the final-inspection list leaves out.
            s.Item(80);
            s.Attempt(item, 1, 90, "1403/06/20");
            // The list reports attempt 2: it has status 90 and a return date. Attempt 1 is older,
            // and attempt 3 has status 80 and no return date.
            Guid latest = s.Attempt(item, 2, 90, "1403/07/01");
            s.Attempt(item, 3, 80);
            // The approved transfer draws from the removed-part store, so the part must be
            // received there first.
            s.Receive("1");

            var f = Assert.Single(Final.SelectWaiting(s.Company));
            Assert.Equal((item, latest, 2, "تعمیرگاه مرکزی", "1403/07/01", "سالم", s.Removed, s.Repaired, "انبار تعمیرشده"), (f.GMaintenanceRepairOrderItemID,
                f.GMaintenanceRepairAttemptID, f.AttemptNo, f.WorkshopName, f.ReturnDate, f.WorkshopResult, f.GRemovedPartInvID, f.GRepairedPartInvID, f.RepairedPartInvName));
            InTransaction((c, t) =>
            {
                Assert.Equal(90, Final.LockItem(s.Company, item, c, t).CurrentStatusCode);
                Assert.Null(Final.LockItem(Guid.NewGuid(), item, c, t));
                Assert.Equal("تعویض آب‌بند", Final.LockAttempt(s.Company, latest, c, t).RepairDescription);
                Assert.Null(Final.LockAttempt(s.Company, Guid.NewGuid(), c, t));
                // A fixed number fits here because no transfer exists yet in this Shop's year.
                f.TransferNo = "000001";
                f.InspectionDate = "1403/07/05";
                Final.CreateApprovedPartTransfer(f, s.Year, s.User, c, t);
            });
            // The approved part has moved from the removed-part store to the repaired-part store.
            Assert.Equal((0m, 1m, 0m, 1m), s.Balances(s.Repaired));
            Assert.True(Dispatch.TransferNoExists(s.Company, s.Year, "000001"));
            Assert.Equal(f.GApprovedTransferID, Db.Scalar("SELECT GTransferID FROM tblTransferItems WHERE GTransferItemsID=@i", "@i", f.GApprovedTransferItemID));
        }

        [Fact]
        public void PartTransfersRefuseStockTheStoreDoesNotHold()
        {
            var s = new Shop();
            var send = s.Send("000001");
            // The repaired store is set to the removed-part store itself, which is the first
            // refused case below.
            var approve = new MaintenanceFinalInspectionModel { GCompanyID = s.Company, GKalaID = s.Kala, GKalaSerialID = s.Serial, GRemovedPartInvID = s.Removed,
                GRepairedPartInvID = s.Removed, TransferNo = "000001", InspectionDate = "1403/06/04" };
            InTransaction((c, t) =>
            {
                // No receipt has been posted, so the removed-part store holds nothing to dispatch.
                Assert.Throws<InvalidOperationException>(() => Dispatch.CreatePartTransfer(send, s.Year, s.User, c, t));
                // The workshop store holds nothing to send back.
                Assert.Throws<InvalidOperationException>(() => Receive.CreatePartReturnTransfer(s.Back("000001"), s.Year, s.User, c, t));
                // Stock of the goods without this serial in the store is not enough for a serialised part.
                Db.StockRow(s.Company, s.Year, s.Removed, s.Kala, 1);
                Assert.Throws<InvalidOperationException>(() => Dispatch.CreatePartTransfer(send, s.Year, s.User, c, t));
                // The approval is refused when the source and target stores are the same.
                Assert.Throws<InvalidOperationException>(() => Final.CreateApprovedPartTransfer(approve, s.Year, s.User, c, t));
                approve.GRepairedPartInvID = Guid.Empty;
                // The approval is refused when no repaired-part store is given.
                Assert.Throws<InvalidOperationException>(() => Final.CreateApprovedPartTransfer(approve, s.Year, s.User, c, t));
                approve.GRepairedPartInvID = s.Repaired;
                // The approval is refused even with a proper target store, because the serial
                // itself is not in the removed-part store.
                Assert.Throws<InvalidOperationException>(() => Final.CreateApprovedPartTransfer(approve, s.Year, s.User, c, t));
            });
            // None of the refused postings wrote a transfer.
            Assert.False(Dispatch.TransferNoExists(s.Company, s.Year, "000001"));
            // Only the goods row added by Db.StockRow remains, with nothing against the serial and
            // nothing in the workshop store.
            Assert.Equal((1m, 0m, 0m, 0m), s.Balances(s.Workshop));

            // Once the serial has come in, a second copy of it in the workshop store stops the dispatch.
            s.Receive("1");
            InTransaction((c, t) =>
            {
                // This first dispatch succeeds, so the serial is now in the workshop store.
                Dispatch.CreatePartTransfer(send, s.Year, s.User, c, t);
                // The second receipt commits on its own connection, which puts the same serial
                // back into the removed-part store.
                s.Receive("2");
                Assert.Throws<InvalidOperationException>(() => Dispatch.CreatePartTransfer(send, s.Year, s.User, c, t));
            }, commit: false);
        }

        [Fact]
        public void TransfersCarryTheStoresMovingAverageCost()
        {
            // The goods are not serialised, so no serial is needed and no serial rows are written.
            var s = new Shop(serialForce: false);
            // The removed-part store has 3 in and 1 out for a net total of 1,000,000 minus
            // 200,000, so 800,000 over 2 units. The workshop store holds 1 unit worth 50.
            foreach (var (inv, inQty, outQty, total) in new[] { (s.Removed, 3m, 0m, 1000000m), (s.Removed, 0m, 1m, 200000m), (s.Workshop, 1m, 0m, 50m) })
                Db.StockRow(s.Company, s.Year, inv, s.Kala, inQty, outQty, total);
            var send = s.Send("000001");
            InTransaction((c, t) => Dispatch.CreatePartTransfer(send, s.Year, s.User, c, t));

            // (1,000,000 - 200,000) / 2 a unit out of the quarantine store; no serial rows for goods without a serial.
            var rows = Db.Table("SELECT GInvID, UnitPrice, TotalPrice, Varede, Sadere FROM SanadKala WHERE GOperID=@t ORDER BY Varede", "@t", send.GTransferID).Rows;
            // The rows are ordered by Varede, so the outgoing removed-store row (Sadere 1) comes
            // first. It is priced at 800,000 / 2 = 400,000.
            Assert.Equal((s.Removed, 400000m, 400000m, 1m), ((Guid)rows[0][0], (decimal)rows[0][1], (decimal)rows[0][2], (decimal)rows[0][4]));
            // The incoming workshop row takes the same 400,000 total.
            Assert.Equal((s.Workshop, 400000m, 1m), ((Guid)rows[1][0], (decimal)rows[1][2], (decimal)rows[1][3]));
            Assert.Equal(0, Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM Serial WHERE GOperID=@t", "@t", send.GTransferID)));
            // The removed-part store goes from 2 to 1 unit, and the workshop store from 1 to 2.
            Assert.Equal((1m, 2m), (s.Balance(s.Removed), s.Balance(s.Workshop)));

            // The way back takes the workshop store's average: (50 + 400,000) / 2.
            var back = s.Back("000002");
            InTransaction((c, t) => Receive.CreatePartReturnTransfer(back, s.Year, s.User, c, t));
            // The workshop store now holds 400,050 over 2 units, so one unit returns at 200,025.
            Assert.Equal(200025m, Db.Scalar("SELECT TotalPrice FROM SanadKala WHERE GOperID=@t AND Varede=1", "@t", back.GReturnTransferID));
        }

        [Fact]
        public void DocumentNumbersFollowTheHighestNumericOfTheYear()
        {
            int year = Db.NewYear(), other = Db.NewYear();
            // Transfer numbers: "X9" is not numeric and is ignored, and "000099" belongs to
            // another year.
            foreach (var (no, y) in new[] { ("000041", year), ("X9", year), ("000099", other) })
                Db.Execute("INSERT INTO tblTransfer (GTransferID, TransferNo, FinancialYear) VALUES (NEWID(), @no, @y)", "@no", no, "@y", y);
            // For receipts, "A3" and "1.5" do not count as numbers, which leaves 12 as the
            // highest.
            foreach (var no in new[] { "12", "A3", "1.5" })
                Db.Execute("INSERT INTO tblReceiptStock (GReceiptStockID, ReceiptStockNo, FinancialYear) VALUES (NEWID(), @no, @y)", "@no", no, "@y", year);

            // The highest numeric transfer number of the year plus one, padded to six digits: 41
            // gives "000042" and 99 gives "000100".
            Assert.Equal(("000042", "000100"), (Dispatch.GetNextTransferNo(Guid.Empty, year), Dispatch.GetNextTransferNo(Guid.Empty, other)));
            // Existence is an exact string match within the year, so "41" does not match "000041",
            // and the other year does not match either.
            Assert.Equal((true, false, false), (Dispatch.TransferNoExists(Guid.Empty, year, "000041"), Dispatch.TransferNoExists(Guid.Empty, year, "41"),
                Dispatch.TransferNoExists(Guid.Empty, other, "000041")));
            // Receipt numbers are not padded, and a year with no receipts starts at "1".
            Assert.Equal(("13", "1"), (Stock.GetNextReceiptStockNo(Guid.Empty, year), Stock.GetNextReceiptStockNo(Guid.Empty, other)));
            // The non-numeric "A3" is still found as an existing number.
            Assert.Equal((true, false), (Stock.ReceiptStockNoExists(Guid.Empty, year, "A3"), Stock.ReceiptStockNoExists(Guid.Empty, other, "12")));
        }

        [Fact]
        public void CloseAssetReturnRefusesAnAssetNotOnTheExit()
        {
            Guid car = Chattels("خودرو"), other = Chattels("جرثقیل"), exit = Exit("0005");
            AssetsExitFromOrganDetailDAL.Insert(exit, other, 0m);
            InTransaction((c, t) =>
            {
                // The car is not on this exit's detail rows, so the database raises an error.
                Assert.Throws<SqlException>(() => Receive.CloseAssetReturn(exit, car, c, t));
                // Read on the same transaction, nothing has changed: the exit is still 1 and the
                // car still 3.
                Assert.Equal((1, 3), (ExitStatus(exit, c, t), AssetStatus(car, c, t)));
            });

            // Only an exit still at status 1 moves to 2; its asset is set back in service all the same.
            Db.Execute("UPDATE AssetsExitFromOrgan SET ExitStatusCode=3 WHERE GAssetsExitFromOrganID=@e", "@e", exit);
            InTransaction((c, t) => Receive.CloseAssetReturn(exit, other, c, t));
            // The exit stays at 3, the car it does not list stays at 3, and only the listed asset
            // becomes 0.
            Assert.Equal((3, 3, 0), (ExitStatus(exit), AssetStatus(car), AssetStatus(other)));
        }
    }
}
