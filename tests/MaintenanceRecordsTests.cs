/*
 * Tests the data-access classes for the records attached to a repair order item: inspections,
 * costs, used parts, stock links, asset-operation links and part installations. Each test builds
 * its parent order, item and attempt through the repair-order DALs, then runs insert, select, the
 * keyed lookups, update and delete against one record type. Every test makes a fresh company id,
 * so company-wide lists hold only that test's rows and can be compared as exact, ordered id
 * arrays. NewItem, OneOfEach and most DAL calls take an optional connection and transaction, which
 * the last test passes everywhere so that the whole chain rolls back together.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;
using Inspections = DORSANEX.AssetsDAL.MaintenanceInspectionDAL;
using Costs = DORSANEX.AssetsDAL.MaintenanceRepairCostDAL;
using UsedParts = DORSANEX.AssetsDAL.MaintenanceRepairUsedPartDAL;
using StockLinks = DORSANEX.AssetsDAL.MaintenanceStockLinkDAL;
using OperationLinks = DORSANEX.AssetsDAL.MaintenanceAssetOperationLinkDAL;
using Installations = DORSANEX.AssetsDAL.MaintenanceAssetPartInstallationDAL;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Records of repair items: inspections, costs, used parts, stock and asset-operation links, part installations.</summary>
    public class MaintenanceRecordsTests
    {
        // Parent rows through area K's DALs, as a caller makes them.
        static (Guid order, Guid item) NewItem(Guid company, SqlConnection con = null, SqlTransaction tr = null)
        {
            // The order is inserted first because the item points to it through
            // GMaintenanceRepairOrderID. The same con and tr go to both inserts, so inside a
            // transaction both parent rows exist only there and disappear on rollback.
            Guid order = MaintenanceRepairOrderDAL.Insert(new MaintenanceRepairOrderModel
                { GCompanyID = company, RepairOrderNo = Db.Tag(), RepairOrderDate = "1403/05/01", FinancialYear = 1403, StatusCode = 10 }, con, tr);
            return (order, MaintenanceRepairOrderItemDAL.Insert(new MaintenanceRepairOrderItemModel
                { GMaintenanceRepairOrderID = order, GCompanyID = company, MaintenanceSubjectTypeCode = 1, Quantity = 1, CurrentStatusCode = 100 }, con, tr));
        }

        /// <summary>
        /// Unlike NewItem, this takes no connection or transaction, so the attempt is always
        /// written outside any caller's transaction. The workshop defaults to Guid.Empty, and only
        /// MaintenanceRepairUsedParts passes a real workshop, so that it can check the joined
        /// workshop name.
        /// </summary>
        static Guid NewAttempt(Guid company, Guid item, int no, Guid workshop = default) =>
            MaintenanceRepairAttemptDAL.Insert(new MaintenanceRepairAttemptModel
                { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceWorkshopID = workshop, AttemptNo = no, StatusCode = 1, RepairLocationTypeCode = 2 });

        [Fact]
        public void MaintenanceInspections()
        {
            // Fresh ids in each test keep SelectAll(company) limited to the rows made here. This
            // is why the asserts below can compare whole ordered arrays rather than checking for
            // membership.
            Guid company = Guid.NewGuid(), inspector = Guid.NewGuid(), user = Guid.NewGuid();
            var (_, item) = NewItem(company);
            Guid attempt = NewAttempt(company, item, 1);
            // Every column is filled, so the tuple read back below checks that each field survives
            // the round trip.
            var m = new MaintenanceInspectionModel
            {
                GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt, InspectionTypeCode = 1, InspectionDate = "1403/05/02",
                InspectionResultCode = 2, GInspectorUserID = inspector, Description = "بازرسی فنی", AssetCounter = 1234.56m, GCreatedBy = user, CreatedDate = "1403/05/02"
            };
            // The new id is written back into the model so that Update(m) later targets this same
            // row.
            Guid a = m.GMaintenanceInspectionID = Inspections.Insert(m);
            // The second inspection has no attempt, so it must appear in the item lookup but not
            // in the attempt lookup.
            Guid b = Inspections.Insert(new MaintenanceInspectionModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, InspectionTypeCode = 2, InspectionDate = "1403/05/03", InspectionResultCode = 1 });

            var r = Inspections.Select(a);
            // InspectionTypeCode comes back as a byte, hence the cast. Comparing two tuples checks
            // all eleven fields in one assert and shows every mismatch together.
            Assert.Equal((company, item, attempt, (byte)1, "1403/05/02", 2, inspector, "بازرسی فنی", 1234.56m, user, "1403/05/02"),
                (r.GCompanyID, r.GMaintenanceRepairOrderItemID, r.GMaintenanceRepairAttemptID, r.InspectionTypeCode, r.InspectionDate, r.InspectionResultCode, r.GInspectorUserID, r.Description, r.AssetCounter, r.GCreatedBy, r.CreatedDate));
            // The expected order is the insertion order, a before b. The list holds exactly these
            // two rows because the company and the item are both new.
            Assert.Equal(new[] { a, b }, Inspections.SelectAll(company).Select(x => x.GMaintenanceInspectionID));
            Assert.Equal(new[] { a, b }, Inspections.SelectByRepairOrderItem(company, item).Select(x => x.GMaintenanceInspectionID));
            // Only a carries the attempt id, so the attempt lookup must return a single row.
            Assert.Equal(a, Assert.Single(Inspections.SelectByAttempt(company, attempt)).GMaintenanceInspectionID);

            // Setting the attempt to Guid.Empty detaches the inspection from its attempt, and the
            // empty attempt lookup below confirms it. GOkBy and OkDate are first given values
            // here, through the update.
            m.InspectionResultCode = 3; m.Description = "رد شد"; m.GMaintenanceRepairAttemptID = Guid.Empty; m.GOkBy = user; m.OkDate = "1403/05/04";
            Inspections.Update(m);
            r = Inspections.Select(a);
            Assert.Equal((3, "رد شد", Guid.Empty, user, "1403/05/04", user), (r.InspectionResultCode, r.Description, r.GMaintenanceRepairAttemptID, r.GOkBy, r.OkDate, r.GCreatedBy));
            Assert.Empty(Inspections.SelectByAttempt(company, attempt));
            // Row b still has result code 1, which shows that Update changed only the row with m's
            // id.
            Assert.Equal(1, Inspections.Select(b).InspectionResultCode);

            // After the delete, Select returns null rather than throwing, and b is the only row
            // left for the company.
            Inspections.Delete(a);
            Assert.Null(Inspections.Select(a));
            Assert.Equal(b, Assert.Single(Inspections.SelectAll(company)).GMaintenanceInspectionID);
        }

        [Fact]
        public void MaintenanceRepairCosts()
        {
            Guid company = Guid.NewGuid(), detail = Guid.NewGuid();
            var (_, item) = NewItem(company);
            Guid attempt = NewAttempt(company, item, 1);
            var m = new MaintenanceRepairCostModel
            {
                GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt, CostDate = "1403/06/01",
                CostTypeCode = 2, Amount = 2500000m, InvoiceNo = "F-12", GSubDetailID = detail, IsCapitalExpenditure = true, Description = "دستمزد"
            };
            // The id is written back into the model so that the later Update hits this row.
            Guid a = m.GMaintenanceRepairCostID = Costs.Insert(m);
            // The second cost has no attempt, invoice or sub-detail, and an amount of 400.
            Guid b = Costs.Insert(new MaintenanceRepairCostModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, CostDate = "1403/06/02", CostTypeCode = 1, Amount = 400m });

            var r = Costs.Select(a);
            Assert.Equal((company, item, attempt, "1403/06/01", (byte)2, 2500000m, "F-12", detail, true, "دستمزد"),
                (r.GCompanyID, r.GMaintenanceRepairOrderItemID, r.GMaintenanceRepairAttemptID, r.CostDate, r.CostTypeCode, r.Amount, r.InvoiceNo, r.GSubDetailID, r.IsCapitalExpenditure, r.Description));
            Assert.Equal(new[] { a, b }, Costs.SelectAll(company).Select(x => x.GMaintenanceRepairCostID));
            // This sums both costs of the item: 2500000 + 400 = 2500400. It passes only if the
            // item lookup returns both rows with their amounts intact.
            Assert.Equal(2500400m, Costs.SelectByRepairOrderItem(company, item).Sum(x => x.Amount));
            Assert.Equal(a, Assert.Single(Costs.SelectByAttempt(company, attempt)).GMaintenanceRepairCostID);

            // The invoice number is set to null to check how a missing text value comes back after
            // an update.
            m.Amount = 3000000m; m.IsCapitalExpenditure = false; m.InvoiceNo = null;
            Costs.Update(m);
            r = Costs.Select(a);
            // A null invoice number reads back as an empty string, not null, so a caller that
            // tests for null would miss it.
            Assert.Equal((3000000m, false, ""), (r.Amount, r.IsCapitalExpenditure, r.InvoiceNo));
            Assert.Equal(400m, Costs.Select(b).Amount);

            Costs.Delete(a);
            Assert.Null(Costs.Select(a));
            // Once a is deleted, only b is left under the item.
            Assert.Single(Costs.SelectByRepairOrderItem(company, item));
        }

        [Fact]
        public void MaintenanceRepairUsedParts()
        {
            Guid company = Guid.NewGuid(), user = Guid.NewGuid();
            var (_, item) = NewItem(company);
            // The same string serves as the goods number, the workshop code and part of the
            // workshop name and the serial number. That lets the joined values asserted below be
            // predicted exactly.
            string kalaNo = Db.Tag(), workshopName = "کارگاه " + kalaNo;
            // The workshop row is written with raw SQL, and the attempt below points at it so the
            // used part's WorkshopName can be checked.
            Guid workshop = Db.Insert(@"INSERT INTO ast.MaintenanceWorkshop (GMaintenanceWorkshopID, GCompanyID, WorkshopCode, WorkshopName, WorkshopTypeCode, IsActive)
                VALUES (@id, @company, @code, @name, 1, 1)", "@company", company, "@code", kalaNo, "@name", workshopName);
            // Attempt number 2 is the value that AttemptNo must show when read back through the
            // attempt.
            Guid attempt = NewAttempt(company, item, 2, workshop);
            Guid kala = Db.Kala("بلبرینگ", kalaNo, true);
            Guid serial = Db.Serial(kala, "S-" + kalaNo);
            Guid inv = Db.Inv("انبار قطعات", "12");
            // The issue row is written with raw SQL so that the used part's OrderStockNo, InvCode
            // and InvName can be read back through the issue and its store.
            Guid issue = Db.Insert("INSERT INTO tblOrderStock (GOrderStockID, OrderStockNo, GInvID) VALUES (@id, N'000045', @inv)", "@inv", inv);
            // Issued from stock with the serial of KalaSerial; and bought, with its own serial and no attempt or issue.
            var m = new MaintenanceRepairUsedPartModel
            {
                GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt, GKalaID = kala, GKalaSerialID = serial,
                Quantity = 1.5m, UnitPrice = 120000m, SourceTypeCode = 1, GOrderStockID = issue, Description = "از انبار", GCreatedBy = user, CreatedDate = "1403/06/10"
            };
            Guid a = m.GMaintenanceRepairUsedPartID = UsedParts.Insert(m);
            // This part has no GKalaSerialID, so the SerialNo given directly is the only serial
            // number it has.
            Guid b = UsedParts.Insert(new MaintenanceRepairUsedPartModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GKalaID = kala, SerialNo = "OWN-1", Quantity = 2m, SourceTypeCode = 2 });

            // Part a was inserted without a SerialNo, yet the assert expects the serial row's
            // number, so the value comes from the linked serial.
            var r = UsedParts.Select(a);
            Assert.Equal((company, item, attempt, kala, serial, "S-" + kalaNo, 1.5m, 120000m, (byte)1, issue, "از انبار", user, "1403/06/10"),
                (r.GCompanyID, r.GMaintenanceRepairOrderItemID, r.GMaintenanceRepairAttemptID, r.GKalaID, r.GKalaSerialID, r.SerialNo, r.Quantity, r.UnitPrice, r.SourceTypeCode, r.GOrderStockID, r.Description, r.GCreatedBy, r.CreatedDate));
            // None of these fields are in the used-part row itself. They are read through the
            // goods, attempt, workshop, issue and store rows that the part points at.
            Assert.Equal((kalaNo, "بلبرینگ", true, 2, workshopName, "000045", "12", "انبار قطعات"), (r.KalaNo, r.KalaName, r.SerialForce, r.AttemptNo, r.WorkshopName, r.OrderStockNo, r.InvCode, r.InvName));
            r = UsedParts.Select(b);
            // With no price, attempt or issue set, UnitPrice reads back as 0, AttemptNo as 0, and
            // the joined names as empty strings rather than null.
            Assert.Equal(("OWN-1", 0m, 0, "", "", ""), (r.SerialNo, r.UnitPrice, r.AttemptNo, r.WorkshopName, r.OrderStockNo, r.InvName));
            Assert.Equal(new[] { a, b }, UsedParts.SelectAll(company).Select(x => x.GMaintenanceRepairUsedPartID));
            Assert.Equal(new[] { a, b }, UsedParts.SelectByRepairOrderItem(company, item).Select(x => x.GMaintenanceRepairUsedPartID));
            Assert.Equal(a, Assert.Single(UsedParts.SelectByAttempt(company, attempt)).GMaintenanceRepairUsedPartID);

            // The company is kept, whatever the model says.
            m.Quantity = 3m; m.SerialNo = "S-NEW"; m.GLastUpdatedBy = user; m.LastUpdatedDate = "1403/06/11"; m.GCompanyID = Guid.NewGuid();
            // The update also sets SerialNo directly. The read-back then shows the stored S-NEW
            // rather than the linked serial's number, even though GKalaSerialID is unchanged.
            UsedParts.Update(m);
            r = UsedParts.Select(a);
            Assert.Equal((3m, "S-NEW", user, "1403/06/11", company), (r.Quantity, r.SerialNo, r.GLastUpdatedBy, r.LastUpdatedDate, r.GCompanyID));
            Assert.Equal(2m, UsedParts.Select(b).Quantity);

            UsedParts.Delete(a);
            Assert.Null(UsedParts.Select(a));
            // Deleting a leaves no row under the attempt, because b never had one.
            Assert.Empty(UsedParts.SelectByAttempt(company, attempt));
        }

        [Fact]
        public void MaintenanceStockLinks()
        {
            // The receipt, receipt-item and transfer ids are fresh Guids with no rows behind them,
            // and the test expects the links to store them as given.
            Guid company = Guid.NewGuid(), receipt = Guid.NewGuid(), receiptItem = Guid.NewGuid(), transfer = Guid.NewGuid();
            var (order, item) = NewItem(company);
            Guid attempt = NewAttempt(company, item, 1);
            // A link of the item (part received into the removed-part store) and one of the order only.
            var m = new MaintenanceStockLinkModel
            {
                GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt,
                StockOperationTypeCode = 1, GReceiptStockID = receipt, GReceiptStockItemID = receiptItem, Description = "رسید قطعه"
            };
            // The id is written back so that Update(m) below targets link a.
            Guid a = m.GMaintenanceStockLinkID = StockLinks.Insert(m);
            // Link b has the order but no item, so the order lookup must return both links and the
            // item lookup only a.
            Guid b = StockLinks.Insert(new MaintenanceStockLinkModel { GCompanyID = company, GMaintenanceRepairOrderID = order, StockOperationTypeCode = 3, GTransferID = transfer });

            var r = StockLinks.Select(a);
            // The issue and transfer ids were never set on a, so they read back as Guid.Empty.
            Assert.Equal((company, order, item, attempt, (byte)1, receipt, receiptItem, Guid.Empty, Guid.Empty, "رسید قطعه"),
                (r.GCompanyID, r.GMaintenanceRepairOrderID, r.GMaintenanceRepairOrderItemID, r.GMaintenanceRepairAttemptID, r.StockOperationTypeCode, r.GReceiptStockID, r.GReceiptStockItemID, r.GOrderStockID, r.GTransferID, r.Description));
            Assert.Equal(new[] { a, b }, StockLinks.SelectAll(company).Select(x => x.GMaintenanceStockLinkID));
            Assert.Equal(new[] { a, b }, StockLinks.SelectByRepairOrder(company, order).Select(x => x.GMaintenanceStockLinkID));
            Assert.Equal(a, Assert.Single(StockLinks.SelectByRepairOrderItem(company, item)).GMaintenanceStockLinkID);

            Guid issue = Guid.NewGuid();
            // This switches the link from a receipt to an issue and clears the receipt id. The
            // read-back shows that Update writes the cleared Guid.Empty rather than keeping the
            // old value.
            m.StockOperationTypeCode = 5; m.GOrderStockID = issue; m.GReceiptStockID = Guid.Empty;
            StockLinks.Update(m);
            r = StockLinks.Select(a);
            Assert.Equal(((byte)5, issue, Guid.Empty), (r.StockOperationTypeCode, r.GOrderStockID, r.GReceiptStockID));
            // Link b keeps operation type 3, so the update touched only a.
            Assert.Equal((byte)3, StockLinks.Select(b).StockOperationTypeCode);

            StockLinks.Delete(a);
            Assert.Null(StockLinks.Select(a));
            Assert.Empty(StockLinks.SelectByRepairOrderItem(company, item));
        }

        [Fact]
        public void MaintenanceAssetOperationLinks()
        {
            Guid company = Guid.NewGuid(), chattels = Guid.NewGuid(), exit = Guid.NewGuid(), repair = Guid.NewGuid();
            var (order, item) = NewItem(company);
            // A second order and item keep link b apart from a, so each order or item lookup below
            // must return exactly one link.
            var (order2, item2) = NewItem(company);
            Guid attempt = NewAttempt(company, item, 1);
            var m = new MaintenanceAssetOperationLinkModel
            {
                GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt,
                GChattelsID = chattels, AssetOperationTypeCode = 1, GAssetOperationID = exit, Description = "خروج برای تعمیر"
            };
            Guid a = m.GMaintenanceAssetOperationLinkID = OperationLinks.Insert(m);
            // Link b has no attempt or description and is keyed only by order2 and item2.
            Guid b = OperationLinks.Insert(new MaintenanceAssetOperationLinkModel
                { GCompanyID = company, GMaintenanceRepairOrderID = order2, GMaintenanceRepairOrderItemID = item2, GChattelsID = chattels, AssetOperationTypeCode = 3, GAssetOperationID = repair });

            var r = OperationLinks.Select(a);
            Assert.Equal((company, order, item, attempt, chattels, (byte)1, exit, "خروج برای تعمیر"),
                (r.GCompanyID, r.GMaintenanceRepairOrderID, r.GMaintenanceRepairOrderItemID, r.GMaintenanceRepairAttemptID, r.GChattelsID, r.AssetOperationTypeCode, r.GAssetOperationID, r.Description));
            Assert.Equal(new[] { a, b }, OperationLinks.SelectAll(company).Select(x => x.GMaintenanceAssetOperationLinkID));
            // Looking up order returns only a, and looking up item2 returns only b. Together these
            // show that each lookup matches on its own key and not on the shared chattels id.
            Assert.Equal(a, Assert.Single(OperationLinks.SelectByRepairOrder(company, order)).GMaintenanceAssetOperationLinkID);
            Assert.Equal(b, Assert.Single(OperationLinks.SelectByRepairOrderItem(company, item2)).GMaintenanceAssetOperationLinkID);

            // LastUpdatedDate is given a value only at this point, and the read-back shows that
            // Update stores it.
            m.AssetOperationTypeCode = 2; m.GAssetOperationID = repair; m.LastUpdatedDate = "1403/07/01";
            OperationLinks.Update(m);
            r = OperationLinks.Select(a);
            Assert.Equal(((byte)2, repair, "1403/07/01"), (r.AssetOperationTypeCode, r.GAssetOperationID, r.LastUpdatedDate));
            Assert.Equal((byte)3, OperationLinks.Select(b).AssetOperationTypeCode);

            // After the delete, order has no links left, while b under order2 is not affected.
            OperationLinks.Delete(a);
            Assert.Null(OperationLinks.Select(a));
            Assert.Empty(OperationLinks.SelectByRepairOrder(company, order));
        }

        [Fact]
        public void MaintenanceAssetPartInstallations()
        {
            // The truck and loader ids are the two assets one serialized part moves between. The
            // issue and receipt ids are fresh Guids stored as the install and removal documents.
            Guid company = Guid.NewGuid(), truck = Guid.NewGuid(), loader = Guid.NewGuid(), issue = Guid.NewGuid(), receipt = Guid.NewGuid();
            string serialNo = "M-" + Db.Tag();
            Guid kala = Db.Kala("موتور", serialForce: true);
            Guid serial = Db.Serial(kala, serialNo);
            var (_, item) = NewItem(company);
            var m = new MaintenanceAssetPartInstallationModel
            {
                GCompanyID = company, GChattelsID = truck, GKalaID = kala, GKalaSerialID = serial, SerialNo = serialNo, InstallDate = "1402/01/10",
                InstallAssetCounter = 15000.5m, GInstallOrderStockID = issue, IsCurrent = true, Description = "نصب اولیه"
            };
            // The id is written back so that the later Update records the removal on this same
            // row.
            Guid first = m.GMaintenanceAssetPartInstallationID = Installations.Insert(m);

            var r = Installations.Select(first);
            // Fields not given on insert come back as defaults: RemoveDate as an empty string,
            // RemoveAssetCounter as 0 and the repair order item as Guid.Empty.
            Assert.Equal((company, truck, kala, serial, serialNo, "1402/01/10", 15000.5m, "", 0m, issue, Guid.Empty, true, "نصب اولیه"),
                (r.GCompanyID, r.GChattelsID, r.GKalaID, r.GKalaSerialID, r.SerialNo, r.InstallDate, r.InstallAssetCounter, r.RemoveDate, r.RemoveAssetCounter, r.GInstallOrderStockID, r.GMaintenanceRepairOrderItemID, r.IsCurrent, r.Description));
            // While IsCurrent is true, the serial's current lookup finds this installation.
            Assert.Equal(first, Installations.SelectCurrentBySerial(company, serial).GMaintenanceAssetPartInstallationID);

            // Removed from the truck for repair, then fitted to the loader next to another part.
            m.RemoveDate = "1403/02/01"; m.RemoveAssetCounter = 22000m; m.GRemoveReceiptStockID = receipt; m.IsCurrent = false; m.GMaintenanceRepairOrderItemID = item;
            // The update records the removal and sets IsCurrent to false. Both current lookups
            // must then come up empty, so neither one sees a row that is no longer current.
            Installations.Update(m);
            r = Installations.Select(first);
            Assert.Equal(("1403/02/01", 22000m, receipt, item, false), (r.RemoveDate, r.RemoveAssetCounter, r.GRemoveReceiptStockID, r.GMaintenanceRepairOrderItemID, r.IsCurrent));
            Assert.Null(Installations.SelectCurrentBySerial(company, serial));
            Assert.Empty(Installations.SelectCurrentByChattels(company, truck));

            // The part's next fitting is a new row, not an update of first, so first remains as
            // history.
            Guid second = Installations.Insert(new MaintenanceAssetPartInstallationModel
                { GCompanyID = company, GChattelsID = loader, GKalaID = kala, GKalaSerialID = serial, SerialNo = serialNo, InstallDate = "1403/03/01", IsCurrent = true });
            // Row other has no serial, so it appears among the loader's current parts but in no
            // serial history.
            Guid other = Installations.Insert(new MaintenanceAssetPartInstallationModel { GCompanyID = company, GChattelsID = loader, GKalaID = kala, InstallDate = "1403/03/01", IsCurrent = true });

            Assert.Equal(new[] { first, second, other }, Installations.SelectAll(company).Select(x => x.GMaintenanceAssetPartInstallationID));
            // Both current rows on the loader are returned, in the order they were inserted.
            Assert.Equal(new[] { second, other }, Installations.SelectCurrentByChattels(company, loader).Select(x => x.GMaintenanceAssetPartInstallationID));
            // The history puts the later installation first, so second comes before first. Looking
            // up by serial id or by serial number text gives the same list.
            Assert.Equal(new[] { second, first }, Installations.SelectHistoryBySerial(company, serial).Select(x => x.GMaintenanceAssetPartInstallationID));
            Assert.Equal(new[] { second, first }, Installations.SelectHistoryBySerialNo(company, serialNo).Select(x => x.GMaintenanceAssetPartInstallationID));
            Assert.Equal(loader, Installations.SelectCurrentBySerial(company, serial).GChattelsID);

            // Deleting the current row does not make first current again, so the serial has no
            // current installation and only first remains in its history.
            Installations.Delete(second);
            Assert.Null(Installations.Select(second));
            Assert.Null(Installations.SelectCurrentBySerial(company, serial));
            Assert.Single(Installations.SelectHistoryBySerial(company, serial));
        }

        // One record of each kind, with the fewest values.
        static Guid[] OneOfEach(Guid company, Guid order, Guid item, Guid attempt, Guid chattels, Guid serial, SqlConnection con = null, SqlTransaction tr = null) => new[]
        {
            Inspections.Insert(new MaintenanceInspectionModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt, InspectionDate = "1403/01/01" }, con, tr),
            Costs.Insert(new MaintenanceRepairCostModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt, CostDate = "1403/01/01" }, con, tr),
            UsedParts.Insert(new MaintenanceRepairUsedPartModel { GCompanyID = company, GMaintenanceRepairOrderItemID = item, GMaintenanceRepairAttemptID = attempt, GKalaID = Guid.NewGuid(), Quantity = 1 }, con, tr),
            StockLinks.Insert(new MaintenanceStockLinkModel { GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item }, con, tr),
            OperationLinks.Insert(new MaintenanceAssetOperationLinkModel { GCompanyID = company, GMaintenanceRepairOrderID = order, GMaintenanceRepairOrderItemID = item, GChattelsID = chattels, GAssetOperationID = Guid.NewGuid() }, con, tr),
            Installations.Insert(new MaintenanceAssetPartInstallationModel { GCompanyID = company, GChattelsID = chattels, GKalaID = Guid.NewGuid(), GKalaSerialID = serial, SerialNo = "X1", InstallDate = "1403/01/01", IsCurrent = true }, con, tr)
        };

        /// <summary>
        /// One row of each kind is built under company, then every lookup is asked with a different
        /// company id but the same keys. Each result must be empty or null, so each lookup filters
        /// on the company as well as on its key.
        /// </summary>
        [Fact]
        public void AnotherCompanyFindsNothing()
        {
            Guid company = Guid.NewGuid(), other = Guid.NewGuid(), serial = Guid.NewGuid(), chattels = Guid.NewGuid();
            var (order, item) = NewItem(company);
            Guid attempt = NewAttempt(company, item, 1);
            // The returned ids are not needed here, only that the rows exist under company.
            OneOfEach(company, order, item, attempt, chattels, serial);

            Assert.Empty(Inspections.SelectByRepairOrderItem(other, item));
            Assert.Empty(Costs.SelectByAttempt(other, attempt));
            Assert.Empty(UsedParts.SelectByAttempt(other, attempt));
            Assert.Empty(StockLinks.SelectByRepairOrderItem(other, item));
            Assert.Empty(OperationLinks.SelectByRepairOrder(other, order));
            Assert.Empty(Installations.SelectCurrentByChattels(other, chattels));
            Assert.Empty(Installations.SelectHistoryBySerialNo(other, "X1"));
            // SelectCurrentBySerial returns one row or null rather than a list, hence the Null
            // assert.
            Assert.Null(Installations.SelectCurrentBySerial(other, serial));
        }

        [Fact]
        public void RecordsInTheCallersTransaction()
        {
            Guid company = Guid.NewGuid(), serial = Guid.NewGuid();
            // The using declaration disposes con when the test ends. tr is begun on it, and every
            // call below gets both.
            using var con = Db.Open();
            var tr = con.BeginTransaction();
            var (order, item) = NewItem(company, con, tr);
            // The attempt is Guid.Empty because NewAttempt cannot take part in the transaction.
            // The array's fixed order, from inspection to installation, gives the indexes used
            // below.
            Guid[] ids = OneOfEach(company, order, item, Guid.Empty, Guid.NewGuid(), serial, con, tr);
            // These reads pass con and tr so that they run on the same connection and transaction
            // as the inserts.
            Assert.NotNull(Inspections.Select(ids[0], con, tr));
            Assert.NotNull(Costs.Select(ids[1], con, tr));
            Assert.Single(UsedParts.SelectByRepairOrderItem(company, item, con, tr));
            Assert.Single(StockLinks.SelectByRepairOrder(company, order, con, tr));
            Assert.NotNull(OperationLinks.Select(ids[4], con, tr));
            Assert.NotNull(Installations.SelectCurrentBySerial(company, serial, con, tr));
            // The rollback undoes the six records together with the parent order and item.
            tr.Rollback();

            // Reads without con and tr now find none of the six rows, which shows that each Insert
            // ran inside the caller's transaction and not on a connection of its own.
            Assert.Null(Inspections.Select(ids[0]));
            Assert.Null(Costs.Select(ids[1]));
            Assert.Null(UsedParts.Select(ids[2]));
            Assert.Null(StockLinks.Select(ids[3]));
            Assert.Null(OperationLinks.Select(ids[4]));
            Assert.Null(Installations.Select(ids[5]));
        }
    }
}
