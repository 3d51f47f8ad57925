/*
 * Tests the maintenance DAL classes that post parts out of stores against a live database:
 * installation, scrap and repair-consumption issues, the technical-inspection queue and the repair
 * case file. Each test first builds its rows through the static helpers at the top of the class.
 * It then calls the DAL the way a posting screen would: it locks the item, checks balances and
 * links, takes the next issue number, posts the issue, then writes links or status changes before
 * committing. The results are checked through balance queries, the Issue row reader and the DAL's
 * own select methods.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using DORSANEX.AssetsModel;
using Xunit;
using Install = DORSANEX.AssetsDAL.MaintenancePartInstallationOperationDAL;
using Scrap = DORSANEX.AssetsDAL.MaintenanceScrapOperationDAL;
using Consume = DORSANEX.AssetsDAL.MaintenanceUsedPartOperationDAL;
using Items = DORSANEX.AssetsDAL.MaintenanceRepairOrderItemDAL;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Installation, scrap and consumption issues, the inspection queue, the repair case file.
    /// Each test posts in its own company and financial year, so its balances and issue numbers start empty.</summary>
    public class PartOutflowsTests
    {
        /// <summary>
        /// Every part gets the same code "Q-1". Passing serialForce true makes a part that the
        /// posting code treats as serial-tracked, with SerialForce reported as true.
        /// </summary>
        static Guid Kala(string name, bool serialForce = false) => Db.Kala(name, "Q-1", serialForce);
        /// <summary>
        /// status is passed through unchanged. PartInstallationIssue uses status 1 for an asset
        /// that IsTargetAssetInService reports as out of service.
        /// </summary>
        static Guid Chattels(string name, int status = 0) => Db.Chattel(name, status: status);

        /// <summary>A receipt into a store: its stock ledger row and, for a serial, its serial ledger row.</summary>
        static void StockIn(Guid company, int fy, Guid inv, Guid kala, decimal qty, decimal total, Guid serial = default)
        {
            // The ledger row carries the quantity and the total value. The unit prices checked
            // later come from these values, for example 900 over 3 units gives 300.
            Db.StockRow(company, fy, inv, kala, qty, 0, total);
            // A serial row is written only when a serial is given, with Varede 1 and Sadere 0, so
            // each call adds one unit to that serial's balance in the store. Calling it twice for
            // the same serial leaves a balance of 2.
            if (serial != Guid.Empty)
                Db.Execute("INSERT INTO Serial (GSerialID, GKalaSerialID, GInvID, Varede, Sadere, FinancialYear) VALUES (NEWID(), @s, @i, 1, 0, @fy)", "@s", serial, "@i", inv, "@fy", fy);
        }

        /// <summary>
        /// The callback runs after the fixed prefix is set and before Insert, so whatever the test
        /// assigns, such as stores or order kind codes, is saved with the setting row.
        /// </summary>
        static MaintenanceSettingModel Setting(Guid company, Action<MaintenanceSettingModel> set)
        {
            var s = new MaintenanceSettingModel { GCompanyID = company, RepairOrderPrefix = "RO" };
            set(s);
            MaintenanceSettingDAL.Insert(s);
            return s;
        }

        /// <summary>
        /// Adds an active status of type 1, so the waiting and case-file queries can show a title
        /// for that status code.
        /// </summary>
        static void Status(Guid company, int code, string title) => MaintenanceStatusDAL.Insert(new MaintenanceStatusModel
            { GCompanyID = company, StatusTypeCode = 1, StatusCode = code, StatusTitle = title, DisplayOrder = 1, IsActive = true });

        /// <summary>
        /// Every order gets the same number, year and status 10, and one test adds two orders to a
        /// company. The user given goes into both the requester and the creator, so both names come
        /// back the same in the case file.
        /// </summary>
        static Guid Order(Guid company, byte priority = 1, Guid user = default) => MaintenanceRepairOrderDAL.Insert(new MaintenanceRepairOrderModel { GCompanyID = company,
            RepairOrderNo = "RO000001", RepairOrderDate = "1403/05/01", FinancialYear = 1403, StatusCode = 10, PriorityCode = priority, GRequestedBy = user, GCreatedBy = user });

        /// <summary>
        /// SerialNo is filled only when a serial is passed. The callback runs last, so it can
        /// override any default, for example the serial number "P-1" or a quantity of 0.
        /// </summary>
        static Guid Item(Guid company, Guid order, int status, Guid kala = default, Guid serial = default, Action<MaintenanceRepairOrderItemModel> set = null)
        {
            var m = new MaintenanceRepairOrderItemModel { GCompanyID = company, GMaintenanceRepairOrderID = order, MaintenanceSubjectTypeCode = 1, Quantity = 1,
                CurrentStatusCode = status, GKalaID = kala, GKalaSerialID = serial, SerialNo = serial == Guid.Empty ? null : "S-1" };
            set?.Invoke(m);
            return Items.Insert(m);
        }

        /// <summary>
        /// Each attempt has status 70 and location type 2. The workshop is empty unless one is
        /// given, so a listing of that attempt shows an empty workshop name.
        /// </summary>
        static Guid Attempt(Guid company, Guid item, int no, Guid workshop = default) => MaintenanceRepairAttemptDAL.Insert(new MaintenanceRepairAttemptModel
            { GCompanyID = company, GMaintenanceRepairOrderItemID = item, AttemptNo = no, StatusCode = 70, RepairLocationTypeCode = 2, GMaintenanceWorkshopID = workshop });

        /// <summary>
        /// The connection and transaction are optional, so the link can be written inside the
        /// caller's posting transaction, as the installation test does with its type 5 link.
        /// </summary>
        static void Link(Guid company, Guid order, Guid item, byte type, Guid receipt = default, Guid transfer = default, Guid issue = default, SqlConnection c = null, SqlTransaction t = null) =>
            MaintenanceStockLinkDAL.Insert(new MaintenanceStockLinkModel { GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item,
                StockOperationTypeCode = type, GReceiptStockID = receipt, GTransferID = transfer, GOrderStockID = issue }, c, t);

        /// <summary>
        /// The attempt may be left empty. RepairPartConsumption adds costs without an attempt, and
        /// these still count towards the item's actual cost.
        /// </summary>
        static void Cost(Guid company, Guid item, Guid attempt, decimal amount, SqlConnection c = null, SqlTransaction t = null) => MaintenanceRepairCostDAL.Insert(new MaintenanceRepairCostModel
            { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt, CostDate = "1403/06/01", CostTypeCode = 1, Amount = amount }, c, t);

        /// <summary>
        /// The unit price and the issue id are passed in, so a used-part row can point at an issue
        /// posted in the same transaction.
        /// </summary>
        static void UsedPart(Guid company, Guid item, Guid attempt, Guid kala, decimal qty, decimal price, Guid issue, SqlConnection c = null, SqlTransaction t = null) =>
            MaintenanceRepairUsedPartDAL.Insert(new MaintenanceRepairUsedPartModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt,
                GKalaID = kala, Quantity = qty, UnitPrice = price, SourceTypeCode = 1, GOrderStockID = issue }, c, t);

        /// <summary>The issue document, its line and its ledger row.</summary>
        static object[] Issue(Guid id) => Db.Table(@"SELECT O.OrderStockNo, O.OrderKindCode, O.FinalStatusCode, O.AtfNo, O.TahvilGirande, O.GInvID,
            I.GOrderStockItemsId, I.UnitPrice, ISNULL(I.FromSerial, N''), S.Sadere, S.TotalPrice FROM tblOrderStock O
            JOIN tblOrderStockItems I ON I.GOrderStockID = O.GOrderStockID JOIN SanadKala S ON S.GOperID = O.GOrderStockID AND S.OperKind = 134
            WHERE O.GOrderStockID = @id", "@id", id).Rows[0].ItemArray;

        /// <summary>
        /// Installation flow. The source store is resolved from the stock links, balances are
        /// checked, and the issue is posted inside a transaction and then linked with type 5. Stock
        /// in the repaired store is 3 units worth 900, so the issue leaves 2 units and a serial
        /// balance of 0.
        /// </summary>
        [Fact]
        public void PartInstallationIssue()
        {
            // kind is the order kind that the setting assigns to installation issues, and the
            // waiting row reports it with its name.
            Guid company = Guid.NewGuid(), user = Guid.NewGuid(); int fy = Db.NewYear(), kind = Db.OrderKind("حواله");
            Guid kala = Kala("پمپ", true), serial = Db.Serial(kala, "S-1"), removed = Db.Inv("قرنطینه"), repaired = Db.Inv("تعمیری"), source = Chattels("لودر"), target = Chattels("بیل");
            var setting = Setting(company, s => { s.GRemovedPartInvID = removed; s.GRepairedPartInvID = repaired; s.InstallOrderKindCode = kind; });
            Status(company, 120, "آماده نصب");
            Guid order = Order(company), item = Item(company, order, 120, kala, serial, i => i.GSourceChattelsID = source), attempt = Attempt(company, item, 1);
            // A second item at status 110 has no status title added. Only the status-120 item
            // comes back from SelectWaiting below.
            Item(company, order, 110, kala);
            Link(company, order, item, 1);
            // The repaired store gets 3 units worth 900 together with the serial. The removed-part
            // store holds nothing yet.
            StockIn(company, fy, repaired, kala, 3, 900, serial);

            using var connection = Db.Open();
            // Without a link from the repaired-part store (code 4) the part is sought in the removed-part store, where there is none.
            Assert.Equal(removed, Install.ResolveSourceInventory(company, item, setting, connection, null));
            // The single waiting row is posted from the removed-part store, which holds none of
            // the part, so the issue is refused.
            Assert.Throws<InvalidOperationException>(() => Install.CreateInstallationIssue(Assert.Single(Install.SelectWaiting(company)), fy, user, connection, null));
            // A serial received twice into the store does not balance to one and is refused as well.
            StockIn(company, fy, removed, kala, 1, 0, serial); StockIn(company, fy, removed, kala, 0, 0, serial);
            // The serial's balance in the removed-part store is now 2, so the post is still
            // refused.
            Assert.Throws<InvalidOperationException>(() => Install.CreateInstallationIssue(Assert.Single(Install.SelectWaiting(company)), fy, user, connection, null));
            // An asset created with status 1 is reported as not in service.
            Assert.False(Install.IsTargetAssetInService(Chattels("انبار شده", 1), connection, null));
            // A lock under an unknown company finds no item and returns null rather than throwing.
            Assert.Null(Install.LockItem(Guid.NewGuid(), item, connection, null));
            // With the type 4 link added, the repaired-part store becomes the source. A type 2
            // link is inserted after it to show that it does not change the result.
            Link(company, order, item, 4); Link(company, order, item, 2);
            var m = Assert.Single(Install.SelectWaiting(company));
            // The waiting row joins the attempt, the serial flag, the source asset's name and the
            // status title.
            Assert.Equal((item, attempt, "S-1", true, "لودر", "آماده نصب"), (m.GMaintenanceRepairOrderItemID, m.GMaintenanceRepairAttemptID, m.SerialNo, m.SerialForce, m.SourceChattelsName, m.CurrentStatusTitle));
            // The last stock operation is reported as type 4, even though a type 2 link was
            // inserted after it. The source store and the order kind name follow from that.
            Assert.Equal(((byte)4, repaired, "تعمیری", kind, "حواله"), (m.LastStockOperationTypeCode, m.GSourceInvID, m.SourceInvName, m.InstallOrderKindCode, m.InstallOrderKindName));

            // The checks from here to the commit run in one transaction, following the order a
            // posting screen needs: lock, read the attempt, check links, store and balances, take
            // a number, then post.
            var transaction = connection.BeginTransaction();
            var locked = Install.LockItem(company, item, connection, transaction);
            // The locked row returns the serial, its SerialForce flag and status 120, which the
            // posting path reads before issuing.
            Assert.Equal((serial, true, 120), (locked.GKalaSerialID, locked.SerialForce, locked.CurrentStatusCode));
            Assert.Equal(attempt, Install.GetLatestAttemptID(company, item, connection, transaction));
            // No type 5 link exists yet, so the item has not been installed before.
            Assert.False(Install.HasInstallationStockLink(company, item, connection, transaction));
            Assert.Equal(repaired, Install.ResolveSourceInventory(company, item, setting, connection, transaction));
            Assert.True(Install.IsTargetAssetInService(target, connection, transaction));
            // 3 units and a serial balance of 1 in the repaired store, which is the one serial row
            // added above.
            Assert.Equal((3m, 1m), (Install.GetStockBalance(company, fy, repaired, kala, connection, transaction), Install.GetSerialBalance(serial, repaired, fy, connection, transaction)));
            // The number is read inside the transaction that will post it, so it is checked and
            // used under the same transaction.
            m.OrderStockNo = Install.GetNextOrderStockNo(fy, connection, transaction);
            Assert.False(Install.OrderStockNoExists(fy, m.OrderStockNo, connection, transaction));
            m.InstallDate = "1403/06/01"; m.TargetChattelsName = "بیل";
            // The issue takes the model's number, date and target asset name. The test then reads
            // back the new GOrderStockID and GOrderStockItemID from the model.
            Install.CreateInstallationIssue(m, fy, user, connection, transaction);
            // The installation link is written in the same transaction, so a rollback would undo
            // it together with the issue.
            Link(company, order, item, 5, issue: m.GOrderStockID, c: connection, t: transaction);
            transaction.Commit();

            // One unit left, 3 − 1 = 2, and the serial's balance in the repaired store dropped
            // from 1 to 0.
            Assert.Equal((2m, 0m), (Install.GetStockBalance(company, fy, repaired, kala, connection, null), Install.GetSerialBalance(serial, repaired, fy, connection, null)));
            Assert.True(Install.HasInstallationStockLink(company, item, connection, null));
            // The overloads without a connection see the committed issue number 1 and offer 2
            // next.
            Assert.Equal((true, "2"), (Install.OrderStockNoExists(fy, "1"), Install.GetNextOrderStockNo(fy)));
            // A number with a decimal point is not a whole number: it counts as 0.
            Db.Execute("INSERT INTO tblOrderStock (GOrderStockID, OrderStockNo, FinancialYear) VALUES (NEWID(), @no, @y)", "@no", "1.5", "@y", fy);
            // The next number is still 2, not based on "1.5".
            Assert.Equal("2", Install.GetNextOrderStockNo(fy));
            // The issue row: number 1, the installation kind, final status 2, an empty AtfNo, the
            // target asset's name as TahvilGirande, and the repaired store. The unit price is 900
            // / 3 = 300, the line carries serial S-1, and Sadere 1 at a total of 300.
            Assert.Equal(new object[] { "1", kind, (short)2, "", "بیل", repaired, m.GOrderStockItemID, 300m, "S-1", 1m, 300m }, Issue(m.GOrderStockID));
        }

        /// <summary>
        /// Scrap flow. A serial part waits in the quarantine store, which holds 2 units worth 1000.
        /// It is issued at 500 and the item is marked scrapped, after which it leaves the waiting
        /// list.
        /// </summary>
        [Fact]
        public void PartScrapping()
        {
            Guid company = Guid.NewGuid(), user = Guid.NewGuid(); int fy = Db.NewYear(), kind = Db.OrderKind("حواله");
            Guid kala = Kala("گیربکس", true), serial = Db.Serial(kala, "S-1"), quarantine = Db.Inv("قرنطینه"), chattels = Chattels("کامیون");
            // Gives the asset a center and a structure, which the waiting row reports as
            // CenterName and StructureName.
            Db.Execute(@"INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailName) VALUES (@c, N'مرکز'); INSERT INTO tblCenterBase (GcbID, GSubDetailID) VALUES (@c, @c);
                INSERT INTO Structures (GstID, stName) VALUES (@c, N'کارگاه'); UPDATE ChattelsInfo SET GcbID = @c, GstID = @c WHERE GChattelsID = @id", "@c", Guid.NewGuid(), "@id", chattels);
            Setting(company, s => { s.GRemovedPartInvID = quarantine; s.ScrapOrderKindCode = kind; });
            // The item is saved with quantity 0. The waiting row and the locked row below both
            // report quantity 1.
            Guid item = Item(company, Order(company), 140, kala, serial, i => { i.GChattelsID = chattels; i.Quantity = 0; }), attempt = Attempt(company, item, 1);
            // 2 units worth 1000 into quarantine, so each unit is valued at 500.
            StockIn(company, fy, quarantine, kala, 2, 1000, serial);

            var m = Assert.Single(Scrap.SelectWaiting(company));
            Assert.Equal((item, attempt, 1m, "کامیون", "مرکز", "کارگاه"), (m.GMaintenanceRepairOrderItemID, m.GMaintenanceRepairAttemptID, m.Quantity, m.ChattelsName, m.CenterName, m.StructureName));
            // The source store is the setting's removed-part store, and the order kind name is
            // looked up from the scrap kind code.
            Assert.Equal((quarantine, "قرنطینه", kind, "حواله", true), (m.GSourceInvID, m.SourceInvName, m.ScrapOrderKindCode, m.ScrapOrderKindName, m.SerialForce));

            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            var locked = Scrap.LockItem(company, item, connection, transaction);
            Assert.Equal((140, 1m, serial), (locked.CurrentStatusCode, locked.Quantity, locked.GKalaSerialID));
            Assert.Equal(attempt, Scrap.GetLatestAttempt(company, item, connection, transaction));
            // The serial has no current installation, so the scrap can go ahead.
            Assert.False(Scrap.HasCurrentInstallation(company, serial, connection, transaction));
            // The stock balance is 2 and the serial balance is 1. Note that GetSerialBalance here
            // takes the year before the store, unlike the installation and consumption DALs.
            Assert.Equal((2m, 1m), (Scrap.GetStockBalance(company, fy, quarantine, kala, connection, transaction), Scrap.GetSerialBalance(serial, fy, quarantine, connection, transaction)));
            m.OrderStockNo = Scrap.GetNextOrderStockNo(fy, connection, transaction);
            Assert.False(Scrap.OrderStockNoExists(fy, m.OrderStockNo, connection, transaction));
            m.AuthorizationNo = "A-7"; m.ScrapDate = "1403/07/01";
            // AuthorizationNo becomes the issue's AtfNo, as the row check below shows.
            Scrap.CreatePartScrapIssue(m, fy, user, connection, transaction);
            // The status change is written in the same transaction as the issue.
            Scrap.MarkScrapped(company, item, user, "1403/07/01", "اسقاط شد", connection, transaction);
            transaction.Commit();

            // 2 − 1 = 1 unit left, and the serial is out of the store.
            Assert.Equal((1m, 0m), (Scrap.GetStockBalance(company, fy, quarantine, kala, connection, null), Scrap.GetSerialBalance(serial, fy, quarantine, connection, null)));
            Assert.True(Scrap.OrderStockNoExists(fy, "1"));
            // The issue row: TahvilGirande holds a fixed scrap text, the unit price is 1000 / 2 =
            // 500, and Sadere 1 at a total of 500.
            Assert.Equal(new object[] { "1", kind, (short)2, "A-7", "اسقاط/خروج از چرخه", quarantine, m.GOrderStockItemID, 500m, "S-1", 1m, 500m }, Issue(m.GOrderStockID));
            var read = Items.Select(item);
            // The item moves to status 150 with decision code 4, and the given text, user and date
            // are stored as the final description and approval.
            Assert.Equal((150, 4, "اسقاط شد", user, "1403/07/01"), (read.CurrentStatusCode, read.DecisionCode, read.FinalDescription, read.GOkBy, read.OkDate));
            // Once at status 150, the item no longer waits for scrap.
            Assert.Empty(Scrap.SelectWaiting(company));
        }

        /// <summary>
        /// Each refusal is hit in turn by changing one model field at a time: missing serial,
        /// serial not in store, serial still fitted, and quantity beyond balance. A non-serial part
        /// is then issued for its full quantity, priced at 600 / 3 = 200.
        /// </summary>
        [Fact]
        public void ScrapRefusesAFittedOrMissingSerialAndIssuesTheWholeQuantity()
        {
            Guid company = Guid.NewGuid(); int fy = Db.NewYear();
            Guid kala = Kala("سیلندر", true), serial = Db.Serial(kala, "S-1"), inv = Db.Inv("قرنطینه"), oil = Kala("روغن");
            StockIn(company, fy, inv, kala, 1, 100, serial);
            StockIn(company, fy, inv, oil, 3, 600);
            using var connection = Db.Open();
            // The model is built directly, with no repair item, so only the posting checks of
            // CreatePartScrapIssue are exercised.
            var m = new MaintenanceScrapOperationModel { GCompanyID = company, GKalaID = kala, SerialForce = true, GSourceInvID = inv, OrderStockNo = "1", ScrapDate = "1403/07/01" };
            // Posts with a new user each time, outside any transaction.
            void Post() => Scrap.CreatePartScrapIssue(m, fy, Guid.NewGuid(), connection, null);
            Assert.Throws<InvalidOperationException>(Post);                  // no serial
            m.GKalaSerialID = Db.Serial(kala, "S-2");
            Assert.Throws<InvalidOperationException>(Post);                  // a serial that is not in the store
            m.GKalaSerialID = serial;
            MaintenanceAssetPartInstallationDAL.Insert(new MaintenanceAssetPartInstallationModel
                { GCompanyID = company, GChattelsID = Guid.NewGuid(), GKalaID = kala, GKalaSerialID = serial, InstallDate = "1403/01/01", IsCurrent = true });
            // An installation row with IsCurrent true makes the serial count as fitted to an
            // asset.
            Assert.True(Scrap.HasCurrentInstallation(company, serial, connection, null));
            Assert.Throws<InvalidOperationException>(Post);                  // still fitted to an asset
            // Switches to the non-serial part. The store holds 3 units of it, so 4 is refused.
            m.GKalaID = oil; m.GKalaSerialID = Guid.Empty; m.SerialForce = false; m.Quantity = 4;
            Assert.Throws<InvalidOperationException>(Post);                  // more than the store holds
            // None of the refused posts left an issue numbered 1 behind.
            Assert.False(Scrap.OrderStockNoExists(fy, "1"));
            m.Quantity = 2;
            Post();
            // 3 − 2 = 1 unit left.
            Assert.Equal(1m, Scrap.GetStockBalance(company, fy, inv, oil, connection, null));
            // The kind is 0 because the model never set ScrapOrderKindCode. The serial is empty
            // for a part without a serial, and the line is 2 units at 200 for a total of 400.
            Assert.Equal(new object[] { "1", 0, (short)2, "", "اسقاط/خروج از چرخه", inv, m.GOrderStockItemID, 200m, "", 2m, 400m }, Issue(m.GOrderStockID));
        }

        /// <summary>
        /// The asset scrap number is read and the number is inserted alongside a Z-prefixed copy of
        /// it. The next number is the inserted one plus 1 in four digits, so the Z row is not taken
        /// as the highest. The rollback removes both rows.
        /// </summary>
        [Fact]
        public void AssetsEsghatNumberFollowsTheHighestNumericNumber()
        {
            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            string next = Scrap.GetNextAssetsEsghatNo(connection, transaction);
            // The second row carries a leading "Z", so it is not numeric.
            new SqlCommand(@"INSERT INTO AssetsEsghat (AssetsEsghatNo, AssetsEsghatLetterNo, DateRegister, DateLetter, GcbID) VALUES (@no, N'', '2024-01-01', '2024-01-01', NEWID()),
                (N'Z' + @no, N'', '2024-01-01', '2024-01-01', NEWID())", connection, transaction) { Parameters = { new SqlParameter("@no", next) } }.ExecuteNonQuery();
            Assert.True(Scrap.AssetsEsghatNoExists(next, connection, transaction));
            // For example, if next is "0007", the following number is "0008".
            Assert.Equal((int.Parse(next) + 1).ToString("0000"), Scrap.GetNextAssetsEsghatNo(connection, transaction));
            transaction.Rollback();
            // Outside the rolled-back transaction the number no longer exists.
            Assert.False(Scrap.AssetsEsghatNoExists(next));
        }

        /// <summary>
        /// Consumption flow. 4 units of a part worth 10 for 1000 are issued at 100 each to the
        /// current attempt, and the item's actual cost is recalculated to 400 + 250 = 650. A
        /// rolled-back serial post then shows that nothing is left behind.
        /// </summary>
        [Fact]
        public void RepairPartConsumption()
        {
            Guid company = Guid.NewGuid(), user = Guid.NewGuid(); int fy = Db.NewYear(), kind = Db.OrderKind("حواله");
            Guid oil = Kala("روغن"), filter = Kala("فیلتر", true), serial = Db.Serial(filter, "S-1"), inv = Db.Inv("مصرفی");
            // The user is granted the store twice. SelectAllowedInventories still returns a single
            // row.
            Db.Execute("INSERT INTO InvUser (GInvID, GuCode) VALUES (@i, @u), (@i, @u)", "@i", inv, "@u", user);
            Setting(company, s => s.RepairConsumeOrderKindCode = kind);
            Guid workshop = MaintenanceWorkshopDAL.Insert(new MaintenanceWorkshopModel { GCompanyID = company, WorkshopCode = "W", WorkshopName = "تعمیرگاه", WorkshopTypeCode = 1, IsActive = true });
            // other is at status 90 and item at status 70. Both are listed as active contexts,
            // while the status-50 item added below is not.
            Guid order = Order(company), item = Item(company, order, 70, Kala("پمپ"), set: i => i.SerialNo = "P-1"), other = Item(company, order, 90);
            Attempt(company, item, 1); Attempt(company, other, 1);
            // The item's second attempt has the workshop, and the context reports this attempt,
            // not attempt 1.
            Guid attempt = Attempt(company, item, 2, workshop);
            Item(company, order, 50);
            // A cost on the other item, which the later recalculation of item leaves out: other's
            // ActualCost stays 0.
            Cost(company, other, default, 70);
            StockIn(company, fy, inv, oil, 10, 1000);
            StockIn(company, fy, inv, filter, 1, 80, serial);

            var contexts = Consume.SelectActiveContexts(company);
            // Exactly these two items are listed, in this order. The status-50 item is left out.
            Assert.Equal(new[] { other, item }, contexts.Select(c => c.GMaintenanceRepairOrderItemID));
            var m = contexts[1];
            // The context carries the attempt number, the workshop, a subject title built from the
            // part's code, name and serial number, the consume order kind with its name, and no
            // used parts yet.
            Assert.Equal((attempt, 2, "تعمیرگاه", (byte)1, "Q-1 - پمپ / سریال: P-1", kind, "حواله", 0), (m.GMaintenanceRepairAttemptID, m.AttemptNo,
                m.WorkshopName, m.WorkshopTypeCode, m.SubjectTitle, m.RepairConsumeOrderKindCode, m.RepairConsumeOrderKindName, m.UsedPartCount));
            Assert.Equal(inv, Assert.Single(Consume.SelectAllowedInventories(user)).GInvID);

            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            Consume.LockAndValidateContext(m, connection, transaction);
            m.GSourceInvID = inv; m.GKalaID = oil; m.Quantity = 4; m.UsageDate = "1403/06/10";
            m.OrderStockNo = Consume.GetNextOrderStockNo(fy, connection, transaction);
            Assert.False(Consume.OrderStockNoExists(fy, m.OrderStockNo, connection, transaction));
            // 1000 / 10 = 100 per unit.
            Assert.Equal(100m, Consume.GetCurrentUnitCost(company, fy, inv, oil, connection, transaction));
            // The issue fills in m.UnitPrice and m.GOrderStockID, which the used-part row below
            // reuses.
            Consume.CreateConsumptionIssue(m, fy, user, connection, transaction);
            UsedPart(company, item, attempt, oil, 4, m.UnitPrice, m.GOrderStockID, connection, transaction);
            Cost(company, item, default, 250, connection, transaction);
            // Run after the used part and cost rows are written, so the recalculation includes
            // both: 4 × 100 + 250 = 650.
            Consume.RecalculateItemActualCost(company, item, user, "1403/06/10", connection, transaction);
            transaction.Commit();

            // 10 − 4 = 6 units are left, and the unit cost stays at 600 / 6 = 100.
            Assert.Equal((6m, 100m), (Consume.GetStockBalance(company, fy, inv, oil), Consume.GetCurrentUnitCost(company, fy, inv, oil)));
            // The receiver name on the issue is the attempt's workshop name. The line is 4 units
            // at 100 for a total of 400.
            Assert.Equal(new object[] { "1", kind, (short)2, "", "تعمیرگاه", inv, m.GOrderStockItemID, 100m, "", 4m, 400m }, Issue(m.GOrderStockID));
            // The item's context now counts one used part worth 400.
            Assert.Equal((1, 400m), Consume.SelectActiveContexts(company).Select(c => (c.UsedPartCount, c.UsedPartTotal)).Last());
            // The recalculation also records the user as the last updater of the item.
            Assert.Equal((650m, user, 0m), (Items.Select(item).ActualCost, Items.Select(item).GLastUpdatedBy, Items.Select(other).ActualCost));

            // A posting that the caller rolls back leaves no document, stock or serial movement.
            transaction = connection.BeginTransaction();
            var use = new MaintenanceUsedPartOperationModel { GCompanyID = company, GSourceInvID = inv, GKalaID = filter, GKalaSerialID = serial, SerialNo = "S-1", SerialForce = true, Quantity = 1, UsageDate = "1403/06/11", OrderStockNo = "2" };
            // The serial part is posted with a number chosen by the test, inside a transaction
            // that is later rolled back.
            Consume.CreateConsumptionIssue(use, fy, user, connection, transaction);
            // Inside the transaction both the stock balance and the serial balance are 0.
            Assert.Equal((0m, 0m), (Consume.GetStockBalance(company, fy, inv, filter, connection, transaction), Consume.GetSerialBalance(serial, inv, fy, connection, transaction)));
            transaction.Rollback();
            // After the rollback the unit and the serial are back in the store, and number 2 was
            // never kept.
            Assert.Equal((1m, 1m, false), (Consume.GetStockBalance(company, fy, inv, filter), Consume.GetSerialBalance(serial, inv, fy), Consume.OrderStockNoExists(fy, "2")));
        }

        /// <summary>
        /// Context checks need the item's latest attempt. Posting checks need enough stock, one
        /// unit per serial row, and the serial present in the chosen store.
        /// </summary>
        [Fact]
        public void ConsumptionNeedsTheCurrentAttemptAndThePartInTheStore()
        {
            Guid company = Guid.NewGuid(); int fy = Db.NewYear();
            Guid order = Order(company), item = Item(company, order, 90), waiting = Item(company, order, 50);
            // Two attempts on the same item: only the later one, current, passes the validation.
            Guid old = Attempt(company, item, 1), current = Attempt(company, item, 2);
            using var connection = Db.Open();
            void Validate(Guid i, Guid a) => Consume.LockAndValidateContext(new MaintenanceUsedPartOperationModel { GCompanyID = company, GMaintenanceRepairOrderItemID = i, GMaintenanceRepairAttemptID = a }, connection, null);
            Validate(item, current);
            Assert.Throws<InvalidOperationException>(() => Validate(item, old));
            // An item at status 50 without an attempt is refused.
            Assert.Throws<InvalidOperationException>(() => Validate(waiting, Guid.Empty));
            Assert.Throws<InvalidOperationException>(() => Validate(Guid.NewGuid(), current));

            Guid filter = Kala("فیلتر", true), a = Db.Serial(filter, "S-A"), inv = Db.Inv("انبار");
            // The store holds 2 units of the serial part but no serial rows. The only serial, a,
            // sits in another store.
            StockIn(company, fy, inv, filter, 2, 50);
            StockIn(company, fy, Db.Inv("دیگر"), filter, 1, 50, a);
            var m = new MaintenanceUsedPartOperationModel { GCompanyID = company, GSourceInvID = inv, GKalaID = filter, SerialForce = true, Quantity = 3, UsageDate = "1403/06/10", OrderStockNo = "1" };
            void Post() => Consume.CreateConsumptionIssue(m, fy, Guid.NewGuid(), connection, null);
            Assert.Throws<InvalidOperationException>(Post);                  // more than the store holds
            m.Quantity = 2; m.GKalaSerialID = a;
            // A post that names a serial must move exactly one unit, so 2 is refused.
            Assert.Throws<InvalidOperationException>(Post);                  // a serial row moves one unit
            m.Quantity = 1;
            // With 1 unit, serial a is refused because it is held in the other store, not in inv.
            Assert.Throws<InvalidOperationException>(Post);                  // the serial is in another store
            Assert.False(Consume.OrderStockNoExists(fy, "1"));
            // A store that holds no stock gives a unit cost of 0.
            Assert.Equal(0m, Consume.GetCurrentUnitCost(company, fy, Db.Inv("خالی"), filter));
        }

        /// <summary>
        /// Serial balances for one part: IN-A is received into store 1 this year, IN-B into store
        /// 2, and IN-C never. IN-D is received a year earlier and issued from store 1 this year.
        /// </summary>
        [Fact]
        public void SerialsOfAPartWithTheirBalanceInOneStoreOrInAll()
        {
            Guid company = Guid.NewGuid(); int fy = Db.NewYear();
            Guid kala = Kala("انژکتور", true), inv = Db.Inv("انبار ۱"), a = Db.Serial(kala, "IN-A"), b = Db.Serial(kala, "IN-B"), d = Db.Serial(kala, "IN-D");
            Db.Serial(kala, "IN-C");
            StockIn(company, fy, inv, kala, 1, 10, a);
            StockIn(company, fy, Db.Inv("انبار ۲"), kala, 1, 10, b);
            StockIn(company, fy - 1, inv, kala, 1, 10, d);
            // A serial row with Varede 0 and Sadere 1 takes IN-D out of store 1 in this year, with
            // no receipt in the same year.
            Db.Execute("INSERT INTO Serial (GSerialID, GKalaSerialID, GInvID, Varede, Sadere, FinancialYear) VALUES (NEWID(), @s, @i, 0, 1, @fy)", "@s", d, "@i", inv, "@fy", fy);
            (string, decimal)[] Serials(Guid store, bool requireStock) =>
                Consume.SelectSerials(company, fy, store, kala, requireStock).Select(s => (s.SerialNo, s.StockBalance)).ToArray();

            // In store 1, IN-B and IN-C show 0, and IN-D shows −1 because only this year's issue
            // counts.
            Assert.Equal(new[] { ("IN-A", 1m), ("IN-B", 0m), ("IN-C", 0m), ("IN-D", -1m) }, Serials(inv, false));
            // Asking for stock keeps only the serials with a positive balance in the store.
            Assert.Equal(new[] { ("IN-A", 1m) }, Serials(inv, true));
            // The all-zero store stands for every store.
            Assert.Equal(new[] { ("IN-A", 1m), ("IN-B", 1m), ("IN-C", 0m), ("IN-D", -1m) }, Serials(Guid.Empty, false));
            // IN-B now counts through store 2. IN-C and IN-D still drop out.
            Assert.Equal(new[] { ("IN-A", 1m), ("IN-B", 1m) }, Serials(Guid.Empty, true));
        }

        /// <summary>
        /// Inspection queue for status 30 in one company. Items at other statuses or in other
        /// companies are left out, and per-item inspection counts and the last result come back
        /// with each row.
        /// </summary>
        [Fact]
        public void TechnicalInspectionQueue()
        {
            Guid company = Guid.NewGuid(), low = Order(company, 1), high = Order(company, 3);
            Status(company, 30, "بازدید فنی");
            Guid a = Item(company, low, 30, Kala("دینام"), set: i => { i.FailureDescription = "صدا"; i.GSourceChattelsID = Chattels("جرثقیل"); });
            Guid b = Item(company, high, 30), c = Item(company, low, 30);
            // Neither of these two items is listed: one is at status 40, the other belongs to
            // another company.
            Item(company, low, 40); Item(Guid.NewGuid(), low, 30);
            // Three inspections of item a: types 1, 2 and 1, the type-2 one dated between the two
            // type-1 ones.
            foreach (var (type, date, result) in new[] { (1, "1403/05/02", 2), (2, "1403/05/03", 9), (1, "1403/05/04", 3) })
                MaintenanceInspectionDAL.Insert(new MaintenanceInspectionModel { GCompanyID = company, GMaintenanceRepairOrderItemID = a, InspectionTypeCode = (byte)type, InspectionDate = date, InspectionResultCode = result });

            var list = MaintenanceTechnicalInspectionDAL.SelectWaitingForInspection(company, 30);
            // b, from the order with priority 3, comes first, then c and a from the priority-1
            // order.
            Assert.Equal(new[] { b, c, a }, list.Select(x => x.GMaintenanceRepairOrderItemID));
            var x = list[2];
            // The expected count of 2 matches the two type-1 rows. The last inspection reported is
            // the latest type-1 row, with result 3, and the type-2 row's result 9 does not appear.
            Assert.Equal((2, "1403/05/04", 3, "دینام", "جرثقیل", "صدا", "بازدید فنی"), (x.InspectionCount, x.LastInspectionDate, x.LastInspectionResultCode, x.KalaName, x.SourceChattelsName, x.FailureDescription, x.CurrentStatusTitle));
            // An item without inspections gets a count of 0, an empty date and result 0.
            Assert.Equal((0, "", 0, (byte)3), (list[0].InspectionCount, list[0].LastInspectionDate, list[0].LastInspectionResultCode, list[0].PriorityCode));

            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            MaintenanceTechnicalInspectionDAL.LockRepairOrderItem(a, connection, transaction);
            // An unknown item makes the lock throw instead of returning null.
            Assert.Throws<InvalidOperationException>(() => MaintenanceTechnicalInspectionDAL.LockRepairOrderItem(Guid.NewGuid(), connection, transaction));
            transaction.Commit();
            // Locking needs a transaction. Without one, it throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => MaintenanceTechnicalInspectionDAL.LockRepairOrderItem(a, connection, null));
        }

        /// <summary>
        /// Two connections lock the same item. The second lock blocks while the first transaction
        /// is open and completes once it commits.
        /// </summary>
        [Fact]
        public void ALockedRepairItemWaitsUntilTheTransactionHoldingItEnds()
        {
            Guid company = Guid.NewGuid(), item = Item(company, Order(company), 30);
            using var first = Db.Open();
            var holding = first.BeginTransaction();
            MaintenanceTechnicalInspectionDAL.LockRepairOrderItem(item, first, holding);

            using var other = Db.Open();
            var waiting = other.BeginTransaction();
            var second = Task.Run(() => MaintenanceTechnicalInspectionDAL.LockRepairOrderItem(item, other, waiting));
            // One second later the second lock still has not returned.
            Assert.False(second.Wait(1000));
            holding.Commit();
            // The commit releases the first lock, so the waiting call finishes within ten seconds.
            Assert.True(second.Wait(10000));
            waiting.Commit();
        }

        /// <summary>
        /// Case file for one item, built from attempts, inspections, costs, used parts, stock and
        /// asset links, an installation, status history and attachments. Actual cost is set to 500
        /// + 2 × 150 = 800 by the recalculation at the end of the setup.
        /// </summary>
        [Fact]
        public void RepairCaseFile()
        {
            Guid company = Guid.NewGuid(), user = Db.User("علی"), kala = Kala("کمپرسور"), chattels = Chattels("ژنراتور"), inv = Db.Inv("قطعات"), issue = Guid.NewGuid(), receipt = Guid.NewGuid(), transfer = Guid.NewGuid();
            // The issue, receipt and transfer documents that the stock links and the used part
            // point at. Their numbers and dates come back in the case file.
            Db.Execute(@"INSERT INTO tblOrderStock (GOrderStockID, OrderStockNo, OrderStockDate, GInvID) VALUES (@o, N'17', N'1403/05/06', @i);
                INSERT INTO tblReceiptStock (GReceiptStockID, ReceiptStockNo, ReceiptStockDate, GInvID) VALUES (@r, N'8', N'1403/05/02', @i);
                INSERT INTO tblTransfer (GTransferID, TransferNo, TransferDate, GFromInvID, GToInvID) VALUES (@t, N'5', N'1403/05/03', @i, @to)",
                "@o", issue, "@r", receipt, "@t", transfer, "@i", inv, "@to", Db.Inv("کارگاه"));
            Guid exit = Db.Insert(@"INSERT INTO AssetsExitFromOrgan (GAssetsExitFromOrganID, AssetsExitFromOrganNo, AssetsExitFromOrganLetterNo, DateRegister, DateLetter, GcbID, ExitStatusCode)
                VALUES (@id, N'X-31', N'', '2024-07-01', '2024-07-01', NEWID(), 1)");
            Guid esghat = Db.Insert(@"INSERT INTO AssetsEsghat (GAssetsEsghatID, AssetsEsghatNo, AssetsEsghatLetterNo, DateRegister, DateLetter, GcbID)
                VALUES (@id, N'E-4', N'', '2024-07-01', '2024-07-01', NEWID())");
            Status(company, 70, "نزد تعمیرگاه");
            Guid workshop = MaintenanceWorkshopDAL.Insert(new MaintenanceWorkshopModel { GCompanyID = company, WorkshopCode = "W", WorkshopName = "تعمیرگاه", IsActive = true });
            // bare is at status 20 with no attempts, costs or links, and is used as the empty
            // case.
            Guid order = Order(company, 1, user), item = Item(company, order, 70, kala, set: i => { i.GChattelsID = chattels; i.EstimatedCost = 900; }), bare = Item(company, order, 20);
            Guid a1 = Attempt(company, item, 1), a2 = Attempt(company, item, 2, workshop);
            MaintenanceInspectionDAL.Insert(new MaintenanceInspectionModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = a1,
                InspectionTypeCode = 1, InspectionDate = "1403/05/02", InspectionResultCode = 2, GInspectorUserID = user });
            // The cost and the used part below both belong to attempt 2, so both report AttemptNo
            // 2.
            Cost(company, item, a2, 500);
            UsedPart(company, item, a2, kala, 2, 150, issue);
            Link(company, order, item, 1, receipt: receipt); Link(company, order, item, 2, transfer: transfer); Link(company, order, item, 3, issue: issue);
            // The scrap record is linked twice, as types 4 and 3. Only the type-4 link returns its
            // number.
            foreach (var (type, op) in new[] { (1, exit), (4, esghat), (3, esghat) })
                MaintenanceAssetOperationLinkDAL.Insert(new MaintenanceAssetOperationLinkModel { GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item,
                    GChattelsID = chattels, AssetOperationTypeCode = (byte)type, GAssetOperationID = op });
            MaintenanceAssetPartInstallationDAL.Insert(new MaintenanceAssetPartInstallationModel { GCompanyID = company, GChattelsID = chattels, GKalaID = kala,
                InstallDate = "1403/05/08", GInstallOrderStockID = issue, GRemoveReceiptStockID = receipt, GMaintenanceRepairOrderItemID = item, IsCurrent = true });
            MaintenanceStatusHistoryDAL.Insert(new MaintenanceStatusHistoryModel { GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item,
                GMaintenanceRepairAttemptID = a2, StatusTypeCode = 1, OldStatusCode = 20, NewStatusCode = 70, OperationDateTime = new DateTime(2024, 7, 23, 10, 0, 0), GUserID = user });
            foreach (var (on, name) in new[] { (item, "photo.jpg"), (Guid.Empty, "order.pdf"), (bare, "other.pdf") })
                MaintenanceAttachmentDAL.Insert(new MaintenanceAttachmentModel { GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = on,
                    AttachmentTypeCode = 1, FileName = name, FilePath = "/f/" + name, GCreatedBy = user });
            // Run with no transaction, to fill ActualCost before the case is read.
            using (var connection = Db.Open()) Consume.RecalculateItemActualCost(company, item, user, "1403/05/09", connection, null);

            var list = MaintenanceRepairCaseDAL.SelectAll(company);
            // Both items of the company are listed, bare first.
            Assert.Equal(new[] { bare, item }, list.Select(x => x.GMaintenanceRepairOrderItemID));
            // An item without attempts shows a count of 0, no workshop and a fixed floor date as
            // its last activity.
            Assert.Equal((0, "", new DateTime(1900, 1, 1)), (list[0].AttemptCount, list[0].LastWorkshopName, list[0].LastActivityDateTime));
            Assert.Empty(MaintenanceRepairCaseDAL.SelectAll(Guid.NewGuid()));
            // The item must belong to the given order. A wrong order id returns null.
            Assert.Null(MaintenanceRepairCaseDAL.Select(company, Guid.NewGuid(), item));

            var m = MaintenanceRepairCaseDAL.Select(company, order, item);
            // Last activity is the time of the status history row. Actual cost is 500 + 2 × 150 =
            // 800, next to an estimate of 900.
            Assert.Equal((2, "تعمیرگاه", new DateTime(2024, 7, 23, 10, 0, 0), "نزد تعمیرگاه", "ژنراتور", 900m, 800m, 500m, 300m, "علی", "علی"), (m.AttemptCount, m.LastWorkshopName,
                m.LastActivityDateTime, m.CurrentStatusTitle, m.ChattelsName, m.EstimatedCost, m.ActualCost, m.RepairCostTotal, m.UsedPartTotal, m.RequestedByName, m.CreatedByName));
            // Attempt 1 has no workshop, so its name is empty.
            Assert.Equal(new[] { (1, ""), (2, "تعمیرگاه") }, m.Attempts.Select(x => (x.AttemptNo, x.WorkshopName)));
            Assert.Equal((1, "علی", 2), m.Inspections.Select(x => (x.AttemptNo, x.InspectorName, x.InspectionResultCode)).Single());
            Assert.Equal((2, "", 500m), m.Costs.Select(x => (x.AttemptNo, x.SubDetailName, x.Amount)).Single());
            Assert.Equal((2, "کمپرسور", 2m, 150m, "17"), m.UsedParts.Select(x => (x.AttemptNo, x.KalaName, x.Quantity, x.UnitPrice, x.OrderStockNo)).Single());
            // Receipt, transfer and issue are listed in that order. The transfer's title joins its
            // two stores' names, and the other documents show their own store.
            Assert.Equal(new[] { ("8", "1403/05/02", "قطعات"), ("5", "1403/05/03", "از قطعات به کارگاه"), ("17", "1403/05/06", "قطعات") },
                m.StockLinks.Select(x => (x.DocumentNo.Trim(), x.DocumentDate, x.InventoryTitle)));
            // The exit and type-4 scrap links give their numbers, while the type-3 link gives an
            // empty number.
            Assert.Equal(new[] { "X-31", "E-4", "" }, m.AssetOperations.Select(x => x.OperationNo));
            // The installation shows the issue number it was installed with and the receipt number
            // it was removed with.
            Assert.Equal(("ژنراتور", "17", "8", true), m.Installations.Select(x => (x.ChattelsName, x.InstallOrderStockNo, x.RemoveReceiptStockNo, x.IsCurrent)).Single());
            // Old status 20 has no title in this company, so OldStatusTitle is empty.
            Assert.Equal((2, "", "نزد تعمیرگاه", "علی"), m.StatusHistory.Select(x => (x.AttemptNo, x.OldStatusTitle, x.NewStatusTitle, x.UserName)).Single());
            // The item's own attachment and the order-level one with no item are listed. The
            // attachment on bare is not.
            Assert.Equal(new[] { ("photo.jpg", "علی"), ("order.pdf", "علی") }, m.Attachments.Select(x => (x.FileName, x.CreatedByName)));
        }
    }
}
