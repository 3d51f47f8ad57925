/*
 * Tests the maintenance setup data-access classes against the database reached through the Db
 * helper. Each entity fact inserts a row under a fresh company Guid, reads it back through Select
 * and the narrower lookups, updates it, then deletes it and expects Select to return null.
 * Filtering by a new company keeps counts such as Assert.Single free of other rows already in the
 * tables. The later facts check rules that cut across entities: active filters and sort order,
 * exact matching of transitions, reads when joined rows are missing, the scope of update and
 * delete, and passing one caller connection and transaction through several calls before rolling
 * back. The private helpers build assets, machines and transition models shared by several facts.
 */
using System;
using System.Data;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Maintenance setup (settings, statuses, transitions, failure and repair types, workshops, goods settings, machine links).</summary>
    public class MaintenanceSetupTests
    {
        /// <summary>
        /// Creates an asset with a fixed name, the given number and the plaque "P-" plus that
        /// number, linked to the given goods; the link test reads back exactly these three values.
        /// </summary>
        static Guid Chattels(string no, Guid kala) => Db.Chattel("لیفتراک", no, "P-" + no, kala: kala);

        static Guid Machine(string code, string name) =>
            Db.Insert("INSERT INTO Machine (GMachineId, MachineCode, MachineName) VALUES (@id, @code, @name)", "@code", code, "@name", name);

        /// <summary>
        /// Status type is fixed at 1; callers vary only company, source, target, operation and the
        /// active flag.
        /// </summary>
        static MaintenanceStatusTransitionModel Transition(Guid company, int from, int to, int operation, bool active) =>
            new MaintenanceStatusTransitionModel { GCompanyID = company, StatusTypeCode = 1, FromStatusCode = from, ToStatusCode = to, OperationCode = operation, IsActive = active };

        /// <summary>
        /// Compares ToString forms so a Guid or int argument matches whatever type the DataTable
        /// column holds; Single throws if the key is missing or appears twice.
        /// </summary>
        static object DisplayName(DataTable table, string key, object value) =>
            table.Rows.Cast<DataRow>().Single(r => r[key].ToString() == value.ToString())["DisplayName"];

        [Fact]
        public void CompanyMaintenanceSettingsAndTheirPickers()
        {
            Guid company = Guid.NewGuid();
            // Db.Tag makes the code unique, so the display text of this store in the lookup can be
            // asserted exactly.
            string invCode = "I" + Db.Tag();
            // The workshop store is created without a code, and its display name is then the bare
            // name with no "code - " prefix.
            Guid removed = Db.Inv("انبار قطعات", invCode), workshop = Db.Inv("انبار کارگاه");
            // The receive kind gets no title, so its lookup text ends in " - " with nothing after
            // it.
            int reciveKind = Db.ReciveKind(null), orderKind = Db.OrderKind("حواله مصرف");
            // Scrap store, install and scrap order kinds, the direct-send and install flags, and
            // OkDate are left unset so the read-back can check their defaults.
            var model = new MaintenanceSettingModel
            {
                GCompanyID = company, GRemovedPartInvID = removed, GWorkshopInvID = workshop, RemovedPartReciveKindCode = reciveKind,
                RepairConsumeOrderKindCode = orderKind, RepairOrderPrefix = "RO", RequireFinalInspection = true,
                AllowScrapWithoutInspection = true, CreatedDate = "1403/01/15"
            };

            // The returned Guid is written back into the model because Update and Delete below key
            // on it.
            model.GMaintenanceSettingID = MaintenanceSettingDAL.Insert(model);

            var read = MaintenanceSettingDAL.Select(model.GMaintenanceSettingID);
            // Besides the Guid key, each row carries an integer id, which the read must fill with
            // a positive value.
            Assert.True(read.MaintenanceSettingID > 0);
            // An unset Guid column reads back as Guid.Empty, not as an error.
            Assert.Equal((company, removed, workshop, Guid.Empty), (read.GCompanyID, read.GRemovedPartInvID, read.GWorkshopInvID, read.GScrapInvID));
            // Unset nullable kind codes stay null rather than becoming zero.
            Assert.Equal((reciveKind, null, orderKind, null), (read.RemovedPartReciveKindCode, read.InstallOrderKindCode, read.RepairConsumeOrderKindCode, read.ScrapOrderKindCode));
            // Unset flags read false, and the unset OkDate reads as an empty string, not null.
            Assert.Equal(("RO", true, false, false, true, "1403/01/15", ""), (read.RepairOrderPrefix, read.RequireFinalInspection, read.AllowDirectWorkshopSend,
                read.AllowInstallWithoutInspection, read.AllowScrapWithoutInspection, read.CreatedDate, read.OkDate));
            Assert.Single(MaintenanceSettingDAL.SelectAll(company));

            // Update must write cleared values too: one kind code goes from set to null, the
            // workshop store goes to Guid.Empty, and the scrap kind goes from null to set.
            model.RemovedPartReciveKindCode = null;
            model.ScrapOrderKindCode = orderKind;
            model.GWorkshopInvID = Guid.Empty;
            model.RepairOrderPrefix = "MR";
            MaintenanceSettingDAL.Update(model);
            // SelectByCompany returns a single model for the company, not a list.
            read = MaintenanceSettingDAL.SelectByCompany(company);
            Assert.Equal((null, orderKind, Guid.Empty, "MR"), (read.RemovedPartReciveKindCode, read.ScrapOrderKindCode, read.GWorkshopInvID, read.RepairOrderPrefix));

            // The inventory lookup is a DataTable whose DisplayName is "code - name", or the bare
            // name when the store has no code.
            var stores = MaintenanceSettingDAL.SelectInventoryLookup();
            Assert.Equal(invCode + " - انبار قطعات", DisplayName(stores, "GInvID", removed));
            Assert.Equal("انبار کارگاه", DisplayName(stores, "GInvID", workshop));
            // For an untitled kind with code 5 the text would be "5 - ".
            Assert.Equal(reciveKind + " - ", DisplayName(MaintenanceSettingDAL.SelectReciveKindLookup(), "ReciveKindCode", reciveKind));
            Assert.Equal(orderKind + " - حواله مصرف", DisplayName(MaintenanceSettingDAL.SelectOrderKindLookup(), "OrderKindCode", orderKind));

            // Select on a deleted key returns null instead of throwing.
            MaintenanceSettingDAL.Delete(model.GMaintenanceSettingID);
            Assert.Null(MaintenanceSettingDAL.Select(model.GMaintenanceSettingID));
        }

        [Fact]
        public void Statuses()
        {
            Guid company = Guid.NewGuid();
            // IsFinal is not set, so the read should give false.
            var model = new MaintenanceStatusModel { GCompanyID = company, StatusTypeCode = 1, StatusCode = 10, StatusTitle = "در انتظار بازرسی", DisplayOrder = 2, IsActive = true };

            model.GMaintenanceStatusID = MaintenanceStatusDAL.Insert(model);

            var read = MaintenanceStatusDAL.Select(model.GMaintenanceStatusID);
            Assert.True(read.MaintenanceStatusID > 0);
            // StatusTypeCode reads back as a byte, so the expected tuple casts 1 to byte to make
            // both tuple types equal.
            Assert.Equal((company, (byte)1, 10, "در انتظار بازرسی", 2, false, true),
                (read.GCompanyID, read.StatusTypeCode, read.StatusCode, read.StatusTitle, read.DisplayOrder, read.IsFinal, read.IsActive));
            Assert.Single(MaintenanceStatusDAL.SelectAll(company));
            Assert.Single(MaintenanceStatusDAL.SelectByStatusType(company, 1));

            // Changing the type moves the row into type 2's list, which shows that Update also
            // writes StatusTypeCode.
            model.StatusTypeCode = 2;
            model.StatusTitle = "اسقاط";
            model.IsFinal = true;
            MaintenanceStatusDAL.Update(model);
            // Assert.Single returns the one element, which is then reused as the read model.
            read = Assert.Single(MaintenanceStatusDAL.SelectByStatusType(company, 2));
            Assert.Equal(("اسقاط", true), (read.StatusTitle, read.IsFinal));

            MaintenanceStatusDAL.Delete(model.GMaintenanceStatusID);
            Assert.Null(MaintenanceStatusDAL.Select(model.GMaintenanceStatusID));
        }

        [Fact]
        public void AllowedStatusTransitions()
        {
            Guid company = Guid.NewGuid();
            var model = Transition(company, 10, 20, 3, true);

            model.GMaintenanceStatusTransitionID = MaintenanceStatusTransitionDAL.Insert(model);

            var read = MaintenanceStatusTransitionDAL.Select(model.GMaintenanceStatusTransitionID);
            Assert.True(read.MaintenanceStatusTransitionID > 0);
            Assert.Equal((company, (byte)1, 10, 20, 3, true), (read.GCompanyID, read.StatusTypeCode, read.FromStatusCode, read.ToStatusCode, read.OperationCode, read.IsActive));
            Assert.Single(MaintenanceStatusTransitionDAL.SelectAll(company));
            // SelectFromStatus takes company, status type and source status, and lists the allowed
            // targets.
            Assert.Equal(20, Assert.Single(MaintenanceStatusTransitionDAL.SelectFromStatus(company, 1, 10)).ToStatusCode);
            // All five values (company, type, from, to, operation) must match the stored row.
            Assert.True(MaintenanceStatusTransitionDAL.IsTransitionAllowed(company, 1, 10, 20, 3));

            // Only the target changes; the read confirms Update writes ToStatusCode.
            model.ToStatusCode = 30;
            MaintenanceStatusTransitionDAL.Update(model);
            Assert.Equal(30, MaintenanceStatusTransitionDAL.Select(model.GMaintenanceStatusTransitionID).ToStatusCode);

            MaintenanceStatusTransitionDAL.Delete(model.GMaintenanceStatusTransitionID);
            Assert.Null(MaintenanceStatusTransitionDAL.Select(model.GMaintenanceStatusTransitionID));
        }

        [Fact]
        public void FailureTypes()
        {
            Guid company = Guid.NewGuid();
            var model = new MaintenanceFailureTypeModel { GCompanyID = company, FailureTypeCode = "F1", FailureTypeTitle = "خرابی برق", Description = "اتصالی", DisplayOrder = 1, IsActive = true };

            model.GMaintenanceFailureTypeID = MaintenanceFailureTypeDAL.Insert(model);

            var read = MaintenanceFailureTypeDAL.Select(model.GMaintenanceFailureTypeID);
            Assert.True(read.MaintenanceFailureTypeID > 0);
            Assert.Equal((company, "F1", "خرابی برق", "اتصالی", 1, true), (read.GCompanyID, read.FailureTypeCode, read.FailureTypeTitle, read.Description, read.DisplayOrder, read.IsActive));
            // SelectAllActive is filtered by company and the active flag.
            Assert.Single(MaintenanceFailureTypeDAL.SelectAllActive(company));

            model.FailureTypeTitle = "خرابی مکانیکی";
            // Setting Description to null and updating it shows that a null is read back as an
            // empty string.
            model.Description = null;
            MaintenanceFailureTypeDAL.Update(model);
            read = MaintenanceFailureTypeDAL.Select(model.GMaintenanceFailureTypeID);
            Assert.Equal(("خرابی مکانیکی", ""), (read.FailureTypeTitle, read.Description));

            MaintenanceFailureTypeDAL.Delete(model.GMaintenanceFailureTypeID);
            Assert.Null(MaintenanceFailureTypeDAL.Select(model.GMaintenanceFailureTypeID));
        }

        [Fact]
        public void RepairTypes()
        {
            Guid company = Guid.NewGuid();
            // Description is left unset and is expected back as an empty string;
            // RepairCategoryCode is stored and read as a byte.
            var model = new MaintenanceRepairTypeModel { GCompanyID = company, RepairTypeCode = "R1", RepairTypeTitle = "تعمیر داخلی", RepairCategoryCode = 2, DisplayOrder = 1, IsActive = true };

            model.GMaintenanceRepairTypeID = MaintenanceRepairTypeDAL.Insert(model);

            var read = MaintenanceRepairTypeDAL.Select(model.GMaintenanceRepairTypeID);
            Assert.True(read.MaintenanceRepairTypeID > 0);
            Assert.Equal((company, "R1", "تعمیر داخلی", (byte)2, "", true), (read.GCompanyID, read.RepairTypeCode, read.RepairTypeTitle, read.RepairCategoryCode, read.Description, read.IsActive));
            Assert.Single(MaintenanceRepairTypeDAL.SelectAll(company));

            model.RepairCategoryCode = 3;
            model.Description = "برون سپاری";
            MaintenanceRepairTypeDAL.Update(model);
            read = MaintenanceRepairTypeDAL.Select(model.GMaintenanceRepairTypeID);
            Assert.Equal(((byte)3, "برون سپاری"), (read.RepairCategoryCode, read.Description));

            MaintenanceRepairTypeDAL.Delete(model.GMaintenanceRepairTypeID);
            Assert.Null(MaintenanceRepairTypeDAL.Select(model.GMaintenanceRepairTypeID));
        }

        [Fact]
        public void Workshops()
        {
            Guid company = Guid.NewGuid();
            // Db.Detail creates a sub-detail row from a name and a code; both come back on the
            // workshop read through its GSubDetailID.
            Guid detail = Db.Detail("تعمیرگاه البرز", "5001");
            var model = new MaintenanceWorkshopModel
            {
                GCompanyID = company, WorkshopCode = "W1", WorkshopName = "کارگاه مرکزی", WorkshopTypeCode = 2, GSubDetailID = detail,
                ContactPerson = "رضایی", Phone = "021-555", DefaultRepairDays = 7, DefaultWarrantyDays = 90, IsActive = true
            };

            model.GMaintenanceWorkshopID = MaintenanceWorkshopDAL.Insert(model);

            var read = MaintenanceWorkshopDAL.Select(model.GMaintenanceWorkshopID);
            Assert.True(read.MaintenanceWorkshopID > 0);
            // SubDetailCode and SubDetailName come from the linked sub-detail row, not from the
            // workshop model.
            Assert.Equal((company, "W1", "کارگاه مرکزی", (byte)2, detail, "5001", "تعمیرگاه البرز"),
                (read.GCompanyID, read.WorkshopCode, read.WorkshopName, read.WorkshopTypeCode, read.GSubDetailID, read.SubDetailCode, read.SubDetailName));
            // Description was not set, so it reads as an empty string.
            Assert.Equal(("رضایی", "021-555", 7, 90, ""), (read.ContactPerson, read.Phone, read.DefaultRepairDays, read.DefaultWarrantyDays, read.Description));
            Assert.Single(MaintenanceWorkshopDAL.SelectAllActive(company));

            // Clearing the link to Guid.Empty must still return the workshop, now with an empty
            // SubDetailName, instead of dropping the row.
            model.GSubDetailID = Guid.Empty;
            model.WorkshopName = "کارگاه بیرونی";
            MaintenanceWorkshopDAL.Update(model);
            read = MaintenanceWorkshopDAL.Select(model.GMaintenanceWorkshopID);
            Assert.Equal(("کارگاه بیرونی", Guid.Empty, ""), (read.WorkshopName, read.GSubDetailID, read.SubDetailName));

            MaintenanceWorkshopDAL.Delete(model.GMaintenanceWorkshopID);
            Assert.Null(MaintenanceWorkshopDAL.Select(model.GMaintenanceWorkshopID));
        }

        [Fact]
        public void RepairSettingsOfGoods()
        {
            // Only the first goods row is created with the third argument true, and the reads show
            // it as SerialForce true, while the other shows false.
            Guid company = Guid.NewGuid(), kala = Db.Kala("پمپ", "K" + Db.Tag(), true), other = Db.Kala("شیر", "K" + Db.Tag());
            var model = new MaintenanceKalaSettingModel { GCompanyID = company, GKalaID = kala, MaxRepairCount = 3, MaxRepairCost = 25000000m, DefaultWarrantyDays = 30, NeedFinalInspection = true, IsActive = true };

            model.GMaintenanceKalaSettingID = MaintenanceKalaSettingDAL.Insert(model);

            var read = MaintenanceKalaSettingDAL.Select(model.GMaintenanceKalaSettingID);
            Assert.True(read.MaintenanceKalaSettingID > 0);
            Assert.Equal((company, kala, 3, 25000000m, 30, true, true), (read.GCompanyID, read.GKalaID, read.MaxRepairCount, read.MaxRepairCost, read.DefaultWarrantyDays, read.NeedFinalInspection, read.IsActive));
            // KalaName and SerialForce are copied from the goods row.
            Assert.Equal(("پمپ", true), (read.KalaName, read.SerialForce));
            Assert.Single(MaintenanceKalaSettingDAL.SelectAll(company));
            Assert.Equal(model.GMaintenanceKalaSettingID, MaintenanceKalaSettingDAL.SelectByKala(company, kala).GMaintenanceKalaSettingID);

            // Moving the setting to other goods makes SelectByKala find it under the new goods and
            // return null for the old goods.
            model.GKalaID = other;
            model.MaxRepairCost = 1000m;
            MaintenanceKalaSettingDAL.Update(model);
            read = MaintenanceKalaSettingDAL.SelectByKala(company, other);
            Assert.Equal(("شیر", false, 1000m), (read.KalaName, read.SerialForce, read.MaxRepairCost));
            Assert.Null(MaintenanceKalaSettingDAL.SelectByKala(company, kala));

            MaintenanceKalaSettingDAL.Delete(model.GMaintenanceKalaSettingID);
            Assert.Null(MaintenanceKalaSettingDAL.Select(model.GMaintenanceKalaSettingID));
        }

        [Fact]
        public void AssetToMachineLinks()
        {
            Guid company = Guid.NewGuid();
            // A unique asset number and machine code keep the joined values distinct from rows
            // left by other runs.
            string no = Db.ChattelsNo(Db.Tag()), code = "M" + Db.Tag();
            // Two machines are created so the update below can move the link from one to the
            // other.
            Guid chattels = Chattels(no, Db.Kala("لیفتراک برقی", "K" + no)), machine = Machine(code, "خط تولید"), other = Machine("M" + Db.Tag(), "خط بسته بندی");
            var model = new MaintenanceAssetMachineLinkModel { GCompanyID = company, GChattelsID = chattels, GMachineID = machine, IsActive = true, Description = "نصب" };

            model.GMaintenanceAssetMachineLinkID = MaintenanceAssetMachineLinkDAL.Insert(model);

            var read = MaintenanceAssetMachineLinkDAL.Select(model.GMaintenanceAssetMachineLinkID);
            Assert.True(read.MaintenanceAssetMachineLinkID > 0);
            Assert.Equal((company, chattels, machine, true, "نصب"), (read.GCompanyID, read.GChattelsID, read.GMachineID, read.IsActive, read.Description));
            // These six values come from the linked asset, its goods and the machine.
            Assert.Equal((no, "لیفتراک", "P-" + no, "لیفتراک برقی", code, "خط تولید"), (read.ChattelsNo, read.ChattelsName, read.PlaqueNo, read.KalaName, read.MachineCode, read.MachineName));
            Assert.Single(MaintenanceAssetMachineLinkDAL.SelectAll(company));
            // The link can be looked up from either side, by asset or by machine, within the
            // company.
            Assert.Equal(machine, MaintenanceAssetMachineLinkDAL.SelectByChattels(company, chattels).GMachineID);
            Assert.Equal(chattels, MaintenanceAssetMachineLinkDAL.SelectByMachine(company, machine).GChattelsID);
            // SelectMachines takes no company argument and lists every machine, so the test picks
            // its own machine by id.
            var listed = MaintenanceAssetMachineLinkDAL.SelectMachines().Single(m => m.GMachineID == machine);
            Assert.Equal((code, "خط تولید"), (listed.MachineCode, listed.MachineName));

            model.GMachineID = other;
            MaintenanceAssetMachineLinkDAL.Update(model);
            Assert.Equal("خط بسته بندی", MaintenanceAssetMachineLinkDAL.Select(model.GMaintenanceAssetMachineLinkID).MachineName);
            // After the link moves, the old machine no longer finds it.
            Assert.Null(MaintenanceAssetMachineLinkDAL.SelectByMachine(company, machine));

            MaintenanceAssetMachineLinkDAL.Delete(model.GMaintenanceAssetMachineLinkID);
            Assert.Null(MaintenanceAssetMachineLinkDAL.Select(model.GMaintenanceAssetMachineLinkID));
        }

        [Fact]
        public void ActiveListsLeaveOutInactiveRowsAndOtherCompaniesAndKeepTheirOrder()
        {
            // Rows of the stranger company must never show up in the first company's lists.
            Guid company = Guid.NewGuid(), stranger = Guid.NewGuid();
            // Each tuple is company, status type, status code, display order and active.
            foreach (var (c, type, code, order, active) in new[] { (company, 1, 30, 1, true), (company, 1, 20, 2, true), (company, 1, 10, 2, true), (company, 1, 40, 0, false), (company, 2, 50, 0, true), (stranger, 1, 60, 0, true) })
                MaintenanceStatusDAL.Insert(new MaintenanceStatusModel { GCompanyID = c, StatusTypeCode = (byte)type, StatusCode = code, StatusTitle = "s", DisplayOrder = order, IsActive = active });
            // Only active type-1 rows of the company: 30 comes first with order 1, then 20 and 10
            // tie at order 2 and come back as 10, 20, so ties go to the lower status code.
            Assert.Equal(new[] { 30, 10, 20 }, MaintenanceStatusDAL.SelectByStatusType(company, 1).Select(s => s.StatusCode));
            // SelectAll keeps inactive and type-2 rows but comes back here in insert order, not
            // DisplayOrder: 40 and 50 have order 0 yet are last.
            Assert.Equal(new[] { 30, 20, 10, 40, 50 }, MaintenanceStatusDAL.SelectAll(company).Select(s => s.StatusCode));

            // From status 1 to targets 3, 2 and 4 (inactive), then 2 to 5, plus a stranger row
            // from 1 to 6.
            foreach (var t in new[] { Transition(company, 1, 3, 1, true), Transition(company, 1, 2, 1, true), Transition(company, 1, 4, 1, false), Transition(company, 2, 5, 1, true), Transition(stranger, 1, 6, 1, true) })
                MaintenanceStatusTransitionDAL.Insert(t);
            // Only the active targets from status 1 come back, ascending (2, 3), even though 3 was
            // inserted first.
            Assert.Equal(new[] { 2, 3 }, MaintenanceStatusTransitionDAL.SelectFromStatus(company, 1, 1).Select(t => t.ToStatusCode));

            // B and A tie at order 1; C is inactive with order 0.
            foreach (var (code, order, active) in new[] { ("B", 1, true), ("A", 1, true), ("C", 0, false) })
            {
                MaintenanceFailureTypeDAL.Insert(new MaintenanceFailureTypeModel { GCompanyID = company, FailureTypeCode = code, FailureTypeTitle = code, DisplayOrder = order, IsActive = active });
                MaintenanceRepairTypeDAL.Insert(new MaintenanceRepairTypeModel { GCompanyID = company, RepairTypeCode = code, RepairTypeTitle = code, DisplayOrder = order, IsActive = active });
                // Workshops get no display order, yet their active list also comes back in code
                // order.
                MaintenanceWorkshopDAL.Insert(new MaintenanceWorkshopModel { GCompanyID = company, WorkshopCode = code, WorkshopName = code, IsActive = active });
            }
            // The order tie is broken by code, so A precedes B though B was inserted first.
            Assert.Equal(new[] { "A", "B" }, MaintenanceFailureTypeDAL.SelectAllActive(company).Select(f => f.FailureTypeCode));
            // SelectAll includes the inactive C and keeps insert order, even though C has the
            // lowest display order.
            Assert.Equal(new[] { "B", "A", "C" }, MaintenanceFailureTypeDAL.SelectAll(company).Select(f => f.FailureTypeCode));
            Assert.Equal(new[] { "A", "B" }, MaintenanceRepairTypeDAL.SelectAllActive(company).Select(f => f.RepairTypeCode));
            Assert.Equal(new[] { "A", "B" }, MaintenanceWorkshopDAL.SelectAllActive(company).Select(f => f.WorkshopCode));

            string prefix = Db.Tag();
            // Goods are created out of code order (2, 1, 3) so the setting lists must sort them
            // rather than follow insert order.
            Guid k2 = Db.Kala("ب", prefix + "2"), k1 = Db.Kala("الف", prefix + "1"), k3 = Db.Kala("ج", prefix + "3");
            foreach (var (kala, active) in new[] { (k2, true), (k1, true), (k3, false) })
                MaintenanceKalaSettingDAL.Insert(new MaintenanceKalaSettingModel { GCompanyID = company, GKalaID = kala, IsActive = active });
            // Active settings follow goods order k1, k2 although k2's setting was inserted first.
            Assert.Equal(new[] { k1, k2 }, MaintenanceKalaSettingDAL.SelectAllActive(company).Select(s => s.GKalaID));
            // Unlike the status list, SelectAll here is sorted the same way and also includes the
            // inactive k3.
            Assert.Equal(new[] { k1, k2, k3 }, MaintenanceKalaSettingDAL.SelectAll(company).Select(s => s.GKalaID));

            Guid chattels = Chattels(Db.ChattelsNo(Db.Tag()), k1), machine = Machine("M" + Db.Tag(), "ماشین");
            // The link is stored inactive.
            MaintenanceAssetMachineLinkDAL.Insert(new MaintenanceAssetMachineLinkModel { GCompanyID = company, GChattelsID = chattels, GMachineID = machine, IsActive = false });
            // SelectByChattels skips inactive links, while SelectByMachine below still returns the
            // same row; the two lookups differ on the active filter.
            Assert.Null(MaintenanceAssetMachineLinkDAL.SelectByChattels(company, chattels));
            Assert.NotNull(MaintenanceAssetMachineLinkDAL.SelectByMachine(company, machine));
            // SelectByMachine is still limited to the company.
            Assert.Null(MaintenanceAssetMachineLinkDAL.SelectByMachine(stranger, machine));
        }

        [Fact]
        public void TransitionIsAllowedOnlyForAnActiveExactMatchOfTheCompany()
        {
            Guid company = Guid.NewGuid();
            // One active row from 1 to 2 and one inactive row from 2 to 3, both under operation 7.
            MaintenanceStatusTransitionDAL.Insert(Transition(company, 1, 2, 7, true));
            MaintenanceStatusTransitionDAL.Insert(Transition(company, 2, 3, 7, false));

            // A local function keeps each case below to one short line.
            bool Allowed(Guid c, byte type, int from, int to, int operation) => MaintenanceStatusTransitionDAL.IsTransitionAllowed(c, type, from, to, operation);
            Assert.True(Allowed(company, 1, 1, 2, 7));
            // other operation, other status type, reverse direction, inactive, other company
            Assert.False(Allowed(company, 1, 1, 2, 8));
            Assert.False(Allowed(company, 2, 1, 2, 7));
            Assert.False(Allowed(company, 1, 2, 1, 7));
            // This row exists with exactly these values but is inactive, so the answer is false.
            Assert.False(Allowed(company, 1, 2, 3, 7));
            Assert.False(Allowed(Guid.NewGuid(), 1, 1, 2, 7));
        }

        [Fact]
        public void MissingJoinedRows()
        {
            // A goods setting whose goods row is missing is not found through the inner join.
            Guid company = Guid.NewGuid();
            // Insert does not reject a goods id that matches no goods row.
            Guid setting = MaintenanceKalaSettingDAL.Insert(new MaintenanceKalaSettingModel { GCompanyID = company, GKalaID = Guid.NewGuid(), IsActive = true });
            // Select returns null for this row and SelectAll leaves it out, even though the row
            // was inserted.
            Assert.Null(MaintenanceKalaSettingDAL.Select(setting));
            Assert.Empty(MaintenanceKalaSettingDAL.SelectAll(company));

            // A machine link still comes back when its asset and machine are missing.
            Guid link = MaintenanceAssetMachineLinkDAL.Insert(new MaintenanceAssetMachineLinkModel { GCompanyID = company, GChattelsID = Guid.NewGuid(), GMachineID = Guid.NewGuid(), IsActive = true });
            var read = MaintenanceAssetMachineLinkDAL.Select(link);
            // The missing asset, goods and machine fields read as empty strings, and so does the
            // unset Description.
            Assert.Equal(("", "", "", ""), (read.ChattelsNo, read.KalaName, read.MachineCode, read.Description));
        }

        [Fact]
        public void UpdateAndDeleteTouchOnlyTheirRow()
        {
            Guid company = Guid.NewGuid();
            // Only this row gets a creation date; the second row's reads as an empty string.
            var setting = new MaintenanceSettingModel { GCompanyID = company, RepairOrderPrefix = "A", CreatedDate = "1403/01/01" };
            setting.GMaintenanceSettingID = MaintenanceSettingDAL.Insert(setting);
            Guid other = MaintenanceSettingDAL.Insert(new MaintenanceSettingModel { GCompanyID = company, RepairOrderPrefix = "B" });

            // An update never moves the row to another company nor rewrites its creation date.
            setting.GCompanyID = Guid.NewGuid();
            setting.CreatedDate = "1404/01/01";
            setting.RepairOrderPrefix = "C";
            MaintenanceSettingDAL.Update(setting);
            // The row is still listed under the original company with its first creation date but
            // the new prefix, and the other row is unchanged.
            Assert.Equal(new[] { ("C", "1403/01/01"), ("B", "") }, MaintenanceSettingDAL.SelectAll(company).Select(s => (s.RepairOrderPrefix, s.CreatedDate)));

            MaintenanceSettingDAL.Delete(setting.GMaintenanceSettingID);
            // Delete removes only its own key, so exactly the second row remains.
            Assert.Equal(other, Assert.Single(MaintenanceSettingDAL.SelectAll(company)).GMaintenanceSettingID);
        }

        [Fact]
        public void CallerTransactionCarriesSeveralCallsAndRollsBack()
        {
            Guid company = Guid.NewGuid();
            // The using declaration disposes the connection when the fact ends.
            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            // Each DAL method has an overload taking the caller's connection and transaction, so
            // all of these calls share one unit of work.
            Guid status = MaintenanceStatusDAL.Insert(new MaintenanceStatusModel { GCompanyID = company, StatusTypeCode = 1, StatusCode = 1, StatusTitle = "باز", IsActive = true }, connection, transaction);
            MaintenanceStatusTransitionDAL.Insert(Transition(company, 1, 2, 1, true), connection, transaction);
            // A read inside the same transaction sees the uncommitted insert.
            Assert.NotNull(MaintenanceStatusDAL.Select(status, connection, transaction));
            Assert.True(MaintenanceStatusTransitionDAL.IsTransitionAllowed(company, 1, 1, 2, 1, connection, transaction));
            // The lookup results are not used; these calls check that the lookups accept the
            // transaction and do not close the connection.
            MaintenanceSettingDAL.SelectInventoryLookup(connection, transaction);
            MaintenanceAssetMachineLinkDAL.SelectMachines(connection, transaction);
            // None of the calls closed the connection they were given.
            Assert.Equal(ConnectionState.Open, connection.State);

            transaction.Rollback();

            // Calls without connection arguments do not use the caller's transaction; after the
            // rollback neither the status nor the transaction row can be found.
            Assert.Null(MaintenanceStatusDAL.Select(status));
            Assert.False(MaintenanceStatusTransitionDAL.IsTransitionAllowed(company, 1, 1, 2, 1));
        }
    }
}
