/*
 * Exercises the data-access classes for chattel kinds, asset divisions, division-to-goods links
 * and goods against a live database through the shared Db helper. Each test creates its own rows,
 * with codes taken from Db.Tag(). Most tests follow a pattern: insert, read back, update, read
 * again, then delete. They check that joined lookup columns, such as account and detail codes and
 * names, come back with the row. They also check that unset Guid, text and number fields read as
 * Guid.Empty, "" and 0. The last test passes a caller's connection and transaction to every call
 * and shows that a rollback removes all of the work.
 */
using System;
using System.Data;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Chattel kinds, asset divisions, goods of a division, goods.</summary>
    public class KindsTests
    {
        /// <summary>
        /// Sets the asset and payable account columns with raw SQL on a kind that already exists.
        /// The voucher-readiness checks below depend on these two columns being filled this way.
        /// </summary>
        static void SetVoucherAccounts(Guid kind, Guid asset, Guid payable) =>
            Db.Execute("UPDATE ChattelsKind SET AssetGAccID = @a, PayableGAccID = @p WHERE GChattelsKindID = @id", "@a", asset, "@p", payable, "@id", kind);

        /// <summary>
        /// Inserts a kind with only a code and a name, so every account and detail reference keeps
        /// its default value.
        /// </summary>
        static Guid NewKind(string name) =>
            ChattelsKindDAL.Insert(new ChattelsKindModel { ChattelsKindCode = Db.Tag(), ChattelsKindName = name });

        /// <summary>
        /// Inserts a goods row with no group (Guid.Empty), the stock-control flag "1" and no image.
        /// Every optional text is null and every number is zero. The arguments are positional in
        /// the same order that GoodsWithImage spells out in full.
        /// </summary>
        static Guid NewGoods(string no, string name, string unit = "عدد") =>
            KalaDAL.Insert(no, name, Guid.Empty, unit, "1", null, null, null, null, null, null, null, null, 0, 0, 0, null);

        [Fact]
        public void ChattelKindsWithTheirAccountsAndTheKindsReadyForAVoucher()
        {
            // The tag is appended to the name so the read-back can match this kind exactly, even
            // when other runs have left rows behind.
            string code = Db.Tag(), name = "اثاثیه " + code;
            // Db.Account creates each account with a name and a code, and the joined read columns
            // are expected to echo them. The same center detail is used for both the cost slot and
            // the accumulated slot.
            Guid cost = Db.Account("هزینه استهلاک", "8201"), ea = Db.Account("استهلاک انباشته", "1391");
            Guid sub = Db.Detail("اداری", "3001"), center = Db.Detail("مرکز یک", "4101");
            var kind = new ChattelsKindModel
            {
                ChattelsKindCode = code, ChattelsKindName = name, GSubDetailId = sub,
                CostGAccID = cost, CostTafzilID4 = center, CostTafzil4Kind = 1, EAGAccID = ea, EATafzilID6 = center, EATafzil6Kind = 3
            };

            // Insert returns the Guid key. ChattelsKindID is a separate integer key, and the next
            // check only requires it to be positive.
            Guid id = ChattelsKindDAL.Insert(kind);

            var read = ChattelsKindDAL.Select(id);
            Assert.True(read.ChattelsKindID > 0);
            // Select resolves GSubDetailId into its code and name, so one call returns the display
            // text together with the reference.
            Assert.Equal((id, code, name, sub, "3001", "اداری"), (read.GChattelsKindID, read.ChattelsKindCode, read.ChattelsKindName, read.GSubDetailId, read.SubDetailCode, read.SubDetailName));
            Assert.Equal((cost, "8201", "هزینه استهلاک", center, "4101", "مرکز یک", 1), (read.CostGAccID, read.CostGAccCode, read.CostGAccName, read.CostTafzilID4, read.CostTafzilID4Code, read.CostTafzilID4Name, read.CostTafzil4Kind));
            Assert.Equal((ea, "1391", "استهلاک انباشته", center, "مرکز یک", 3), (read.EAGAccID, read.EAGAccCode, read.EAGAccName, read.EATafzilID6, read.EATafzilID6Name, read.EATafzil6Kind));
            // Unfilled references read as Guid.Empty with a joined code of "", and an unfilled
            // kind field reads as 0. Callers therefore get these defaults instead of nulls.
            Assert.Equal((Guid.Empty, "", 0), (read.CostTafzilID5, read.CostTafzilID5Code, read.EATafzil4Kind));
            // SelectAll carries the same joined account codes as Select.
            Assert.Contains(ChattelsKindDAL.SelectAll(), k => k.GChattelsKindID == id && k.EAGAccCode == "1391");

            // Ready for a voucher once its asset and payable accounts (not written by the DAL) are set.
            Assert.DoesNotContain(ChattelsKindDAL.SelectAllForSanad(), k => k.GChattelsKindID == id);
            // Once both accounts point at real accounts, the kind appears exactly once in
            // SelectAllForSanad, and that list still carries the joined cost code.
            SetVoucherAccounts(id, Db.Account("اثاثیه", "1201"), Db.Account("حساب پرداختنی", "3101"));
            Assert.Equal("8201", Assert.Single(ChattelsKindDAL.SelectAllForSanad(), k => k.GChattelsKindID == id).CostGAccCode);

            // Update rewrites the name, clears the cost detail by passing Guid.Empty, and points
            // the accumulated account at the cost account. The code and the kind numbers are left
            // as they were read.
            read.ChattelsKindName = name + "x";
            read.CostTafzilID4 = Guid.Empty;
            read.EAGAccID = cost;
            ChattelsKindDAL.Update(read);
            read = ChattelsKindDAL.Select(id);
            // The cleared detail's joined code is now "". EAGAccCode reads "8201" because EAGAccID
            // now references the cost account, and CostTafzil4Kind stays 1 because it was not
            // changed.
            Assert.Equal((name + "x", code, "", "8201", 1), (read.ChattelsKindName, read.ChattelsKindCode, read.CostTafzilID4Code, read.EAGAccCode, read.CostTafzil4Kind));

            ChattelsKindDAL.Delete(id);
            // Select gives null for a deleted or unknown id rather than throwing. SelectAll drops
            // the row as well.
            Assert.Null(ChattelsKindDAL.Select(id));
            Assert.DoesNotContain(ChattelsKindDAL.SelectAll(), k => k.GChattelsKindID == id);
        }

        [Fact]
        public void OnlyKindsWithAllFourAccountsInTheCodingAreReadyForAVoucher()
        {
            // Four real accounts, one for each slot that SelectAllForSanad inspects.
            Guid cost = Db.Account("هزینه", "8202"), ea = Db.Account("انباشته", "1392"), asset = Db.Account("دارایی", "1202"), payable = Db.Account("پرداختنی", "3102");
            // Local helper that fills the cost and accumulated accounts through the model and the
            // other two through raw SQL, so any combination of the four can be built.
            Guid Kind(Guid costId, Guid eaId, Guid assetId, Guid payableId)
            {
                Guid id = ChattelsKindDAL.Insert(new ChattelsKindModel { ChattelsKindCode = Db.Tag(), ChattelsKindName = "نوع", CostGAccID = costId, EAGAccID = eaId });
                SetVoucherAccounts(id, assetId, payableId);
                return id;
            }
            Guid ready = Kind(cost, ea, asset, payable);
            // Each of these kinds lacks exactly one account. The cost account is left as
            // Guid.Empty, while each of the other three holds a random Guid that names no account.
            // SelectAllForSanad must therefore check that each account exists in the coding, not
            // just that the column is non-empty.
            var notReady = new[]
            {
                Kind(Guid.Empty, ea, asset, payable), Kind(cost, Guid.NewGuid(), asset, payable),
                Kind(cost, ea, Guid.NewGuid(), payable), Kind(cost, ea, asset, Guid.NewGuid())
            };

            var forSanad = ChattelsKindDAL.SelectAllForSanad().Select(k => k.GChattelsKindID).ToList();

            Assert.Contains(ready, forSanad);
            Assert.Empty(forSanad.Intersect(notReady));
            // All five kinds still appear in SelectAll. Only the voucher list filters on the
            // accounts.
            Assert.Equal(5, ChattelsKindDAL.SelectAll().Count(k => k.GChattelsKindID == ready || notReady.Contains(k.GChattelsKindID)));
        }

        [Fact]
        public void AssetDivisionsOfAKind()
        {
            string kindName = "ماشین آلات " + Db.Tag(), name = "بخش " + Db.Tag();
            // A second kind is created so the update below can move the division from one kind to
            // another.
            Guid kind = NewKind(kindName), other = NewKind("ابزار"), sub = Db.Detail("تولید", "3002");

            Guid id = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = name, GChattelsKindID = kind, GSubDetailId = sub });

            var read = AssetsDivisionDAL.Select(id);
            Assert.True(read.AssetsDivisionID > 0);
            // Select joins the kind's name and the sub-detail's code and name onto the division
            // row.
            Assert.Equal((id, name, kind, kindName, sub, "3002", "تولید"), (read.GAssetsDivisionID, read.AssetsDivisionName, read.GChattelsKindID, read.ChattelsKindName, read.GSubDetailId, read.SubDetailCode, read.SubDetailName));
            Assert.Contains(AssetsDivisionDAL.SelectAll(), d => d.GAssetsDivisionID == id);
            // SelectByKindId returns only the divisions of the given kind; here that is the single
            // division just inserted.
            Assert.Equal(id, Assert.Single(AssetsDivisionDAL.SelectByKindId(kind)).GAssetsDivisionID);

            read.AssetsDivisionName = name + "x";
            // Moving the division to the other kind must remove it from the first kind's list and
            // add it to the second kind's list, which carries the new kind name.
            read.GChattelsKindID = other;
            AssetsDivisionDAL.Update(read);
            Assert.Empty(AssetsDivisionDAL.SelectByKindId(kind));
            Assert.Equal((name + "x", "ابزار"), (AssetsDivisionDAL.Select(id).AssetsDivisionName, Assert.Single(AssetsDivisionDAL.SelectByKindId(other)).ChattelsKindName));

            AssetsDivisionDAL.Delete(id);
            Assert.Null(AssetsDivisionDAL.Select(id));
        }

        [Fact]
        public void DivisionUpdateAndDeleteTouchOnlyTheirRow()
        {
            Guid kind = NewKind("نوع");
            // Two divisions under one kind, so the update and the delete can each be shown to
            // leave the sibling row alone.
            Guid first = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = "اول", GChattelsKindID = kind });
            Guid second = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = "دوم", GChattelsKindID = kind });

            // The update model has no sub-detail, so the division is stored with none.
            AssetsDivisionDAL.Update(new AssetsDivisionModel { GAssetsDivisionID = first, AssetsDivisionName = "سوم", GChattelsKindID = kind });
            // The expected order lists the updated first division before the second, so the rename
            // does not change its place in SelectByKindId.
            Assert.Equal(new[] { "سوم", "دوم" }, AssetsDivisionDAL.SelectByKindId(kind).Select(d => d.AssetsDivisionName));
            // A division without a sub-detail reads Guid.Empty and a joined code of "".
            Assert.Equal(("", Guid.Empty), (AssetsDivisionDAL.Select(first).SubDetailCode, AssetsDivisionDAL.Select(first).GSubDetailId));

            AssetsDivisionDAL.Delete(first);
            Assert.Equal(second, Assert.Single(AssetsDivisionDAL.SelectByKindId(kind)).GAssetsDivisionID);
            // An unknown Guid gives null.
            Assert.Null(AssetsDivisionDAL.Select(Guid.NewGuid()));
        }

        [Fact]
        public void GoodsOfADivision()
        {
            string no = Db.Tag();
            // The two goods carry different units. The second one uses NewGoods's default unit,
            // which is what lets the unit column be told apart after the update.
            Guid goods = NewGoods(no, "میز " + no, "دستگاه"), otherGoods = NewGoods(Db.Tag(), "صندلی");
            Guid kind = NewKind("اثاثیه");
            Guid division = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = "اداری", GChattelsKindID = kind });
            Guid otherDivision = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = "انبار", GChattelsKindID = kind });

            // Arguments are goods first, then division. The return value is the link's Guid.
            Guid id = AssetsDivisionToKalaDAL.Insert(goods, division);

            var read = AssetsDivisionToKalaDAL.Select(id);
            Assert.True(read.AssetsDivisionToKalaID > 0);
            // Select joins the goods row: its number comes back as KalaCode, along with its name
            // and unit (vahed).
            Assert.Equal((id, goods, division, no, "میز " + no, "دستگاه"), (read.GAssetsDivisionToKalaID, read.GKalaID, read.GAssetsDivisionID, read.KalaCode, read.KalaName, read.vahed));
            Assert.Contains(AssetsDivisionToKalaDAL.SelectAll(), l => l.GAssetsDivisionToKalaID == id);
            Assert.Equal(id, Assert.Single(AssetsDivisionToKalaDAL.SelectAllByAssetsDivisionID(division)).GAssetsDivisionToKalaID);
            // SelectByAssetsDivisionID returns a DataSet instead of models. The first table holds
            // raw columns such as GKalaID and KalaNo, read here by name and cast.
            DataRow row = Assert.Single(AssetsDivisionToKalaDAL.SelectByAssetsDivisionID(division).Tables[0].Rows.Cast<DataRow>());
            Assert.Equal((goods, no), ((Guid)row["GKalaID"], (string)row["KalaNo"]));
            // SelectByAssetsDivisionIDTop returns only the link Guid of the division's first link.
            Assert.Equal(id, AssetsDivisionToKalaDAL.SelectByAssetsDivisionIDTop(division));

            // Update takes the link id, then the goods, then the division, so one call repoints
            // both ends of the link.
            AssetsDivisionToKalaDAL.Update(id, otherGoods, otherDivision);
            Assert.Empty(AssetsDivisionToKalaDAL.SelectAllByAssetsDivisionID(division));
            Assert.Equal("صندلی", Assert.Single(AssetsDivisionToKalaDAL.SelectAllByAssetsDivisionID(otherDivision)).KalaName);

            AssetsDivisionToKalaDAL.Delete(id);
            Assert.Null(AssetsDivisionToKalaDAL.Select(id));

            // Two fresh links to the same division, so that DeleteByAssetsDivisionID is shown to
            // remove all of them in one call.
            AssetsDivisionToKalaDAL.Insert(goods, division);
            AssetsDivisionToKalaDAL.Insert(otherGoods, division);
            AssetsDivisionToKalaDAL.DeleteByAssetsDivisionID(division);
            Assert.Empty(AssetsDivisionToKalaDAL.SelectAllByAssetsDivisionID(division));
        }

        [Fact]
        public void LinksAreKeptPerDivision()
        {
            Guid kind = NewKind("نوع");
            Guid division = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = "یک", GChattelsKindID = kind });
            Guid other = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = "دو", GChattelsKindID = kind });
            Guid goods = NewGoods(Db.Tag(), "کالا"), second = NewGoods(Db.Tag(), "کالای دوم");
            // The same goods is linked to two divisions, so per-division queries and deletes can
            // be checked for leaking across divisions.
            Guid first = AssetsDivisionToKalaDAL.Insert(goods, division);
            AssetsDivisionToKalaDAL.Insert(second, division);
            Guid kept = AssetsDivisionToKalaDAL.Insert(goods, other);

            // The first link of a division; none (null) for a division without goods.
            Assert.Equal(first, AssetsDivisionToKalaDAL.SelectByAssetsDivisionIDTop(division));
            Assert.Null(AssetsDivisionToKalaDAL.SelectByAssetsDivisionIDTop(Guid.NewGuid()));
            // SelectAllByAssetsDivisionID lists the division's links with the goods in the order
            // they were linked.
            Assert.Equal(new[] { goods, second }, AssetsDivisionToKalaDAL.SelectAllByAssetsDivisionID(division).Select(l => l.GKalaID));
            // The DataSet variant gives an empty first table, not a missing one, for an unknown
            // division.
            Assert.Empty(AssetsDivisionToKalaDAL.SelectByAssetsDivisionID(Guid.NewGuid()).Tables[0].Rows);

            AssetsDivisionToKalaDAL.DeleteByAssetsDivisionID(division);
            Assert.Null(AssetsDivisionToKalaDAL.SelectByAssetsDivisionIDTop(division));
            // Deleting the first division's links leaves the other division's link to the same
            // goods untouched.
            Assert.Equal(kept, Assert.Single(AssetsDivisionToKalaDAL.SelectAllByAssetsDivisionID(other)).GAssetsDivisionToKalaID);
        }

        [Fact]
        public void GoodsWithImage()
        {
            string no = Db.Tag(), name = "رایانه " + no;
            Guid group = Guid.NewGuid();
            // Byte i is i*7 truncated to a byte, so the content varies along the 20,000 bytes and
            // the byte-by-byte comparison below is meaningful.
            byte[] image = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();

            // Positional order, as the asserts show: number, name, group, unit, stock control,
            // FaniNo, PeygiriNo, Length, High, Width, Weight, status, image, HEIGHT, SCALE,
            // barCode, description.
            Guid id = KalaDAL.Insert(no, name, group, "دستگاه", "1", "F1", "P1", "40", "بلند", "30", "5", "فعال", image, 120, 2, 778899, "شرح");

            var read = KalaDAL.Select(id);
            Assert.True(read.KalaID > 0);
            Assert.Equal((id, no, name, group, "دستگاه", "1", "F1", "P1"), (read.GKalaID, read.KalaNo, read.KalaName, read.GGroupID, read.vahed1, read.MojodiCtrl, read.FaniNo, read.PeygiriNo));
            Assert.Equal(("40", "بلند", "30", "5", "فعال", 120, 2, 778899), (read.Length, read.High, read.Width, read.Weight, read.KalaStatus, read.HEIGHT, read.SCALE, read.barCode));
            // The model read does not check the image, so it is read straight from tblKala.kImage
            // and compared byte by byte.
            Assert.Equal(image, (byte[])Db.Scalar("SELECT kImage FROM tblKala WHERE GKalaID = @id", "@id", id));
            Assert.Equal(id, KalaDAL.SelectByKalaNo(no).GKalaID);
            Assert.Contains(KalaDAL.SelectAll(), k => k.GKalaID == id);

            byte[] small = { 1, 2, 3 };
            // The update replaces the large image with a three-byte one and changes most fields.
            // The goods number is kept, so SelectByKalaNo still finds the row.
            KalaDAL.Update(id, no, name + "x", group, "عدد", "0", "F2", "P2", "41", "کوتاه", "31", "6", "غیرفعال", small, 90, 3, 1, "شرح ۲");
            read = KalaDAL.Select(id);
            Assert.Equal((name + "x", "عدد", "کوتاه", 90, 3, 1), (read.KalaName, read.vahed1, read.High, read.HEIGHT, read.SCALE, read.barCode));
            Assert.Equal(small, (byte[])Db.Scalar("SELECT kImage FROM tblKala WHERE GKalaID = @id", "@id", id));

            KalaDAL.Delete(id);
            Assert.Null(KalaDAL.Select(id));
            // After the delete, both lookups, by id and by goods number, give null.
            Assert.Null(KalaDAL.SelectByKalaNo(no));
        }

        [Fact]
        public void GoodsWithoutImageOrOptionalFields()
        {
            string no = Db.Tag();
            Guid id = NewGoods(no, "پیچ");
            // A null image argument is stored as a database NULL, which the scalar query returns
            // as DBNull.Value.
            Assert.Equal(DBNull.Value, Db.Scalar("SELECT kImage FROM tblKala WHERE GKalaID = @id", "@id", id));
            var read = KalaDAL.SelectByKalaNo(no);
            // The row was stored without a group and with null texts and a zero HEIGHT, and reads
            // back as Guid.Empty, "" and 0.
            Assert.Equal((Guid.Empty, "", "", 0), (read.GGroupID, read.FaniNo, read.High, read.HEIGHT));

            // An update without an image clears the stored one.
            KalaDAL.Update(id, no, "پیچ", Guid.Empty, "عدد", "1", null, null, null, null, null, null, null, new byte[] { 9 }, 0, 0, 0, null);
            // The one-byte image stored by the call above is exactly what this null-image call
            // must remove.
            KalaDAL.Update(id, no, "پیچ", Guid.Empty, "عدد", "1", null, null, null, null, null, null, null, null, 0, 0, 0, null);
            Assert.Equal(DBNull.Value, Db.Scalar("SELECT kImage FROM tblKala WHERE GKalaID = @id", "@id", id));
        }

        [Fact]
        public void GoodsAndTheirDivisionInACallersTransaction()
        {
            string no = Db.Tag();
            // Db.Open hands back an open connection, and every DAL call below receives it together
            // with the transaction as trailing arguments.
            using var connection = Db.Open();
            var transaction = connection.BeginTransaction();
            Guid goods = KalaDAL.Insert(no, "قفسه", Guid.Empty, "عدد", "1", null, null, null, null, null, null, null, null, 0, 0, 0, null, connection, transaction);
            Assert.Equal("قفسه", KalaDAL.Select(goods, connection, transaction).KalaName);
            Assert.Equal(goods, KalaDAL.SelectByKalaNo(no, connection, transaction).GKalaID);
            Assert.Contains(KalaDAL.SelectAll(connection, transaction), k => k.GKalaID == goods);
            // A division with no kind, created inside the transaction and then linked to the
            // uncommitted goods.
            Guid division = AssetsDivisionDAL.Insert(new AssetsDivisionModel { AssetsDivisionName = "موقت" }, connection, transaction);
            Guid link = AssetsDivisionToKalaDAL.Insert(goods, division, connection, transaction);
            Assert.Equal(no, AssetsDivisionToKalaDAL.Select(link, connection, transaction).KalaCode);
            Assert.Single(AssetsDivisionToKalaDAL.SelectAllByAssetsDivisionID(division, connection, transaction));
            Assert.Contains(AssetsDivisionToKalaDAL.SelectAll(connection, transaction), l => l.GAssetsDivisionToKalaID == link);
            Assert.Equal(link, AssetsDivisionToKalaDAL.SelectByAssetsDivisionIDTop(division, connection, transaction));
            // The DAL calls that used the caller's connection leave it open.
            Assert.Equal(ConnectionState.Open, connection.State);

            // After the rollback, the overloads without a connection see none of the three rows.
            transaction.Rollback();
            Assert.Null(KalaDAL.Select(goods));
            Assert.Null(AssetsDivisionDAL.Select(division));
            Assert.Null(AssetsDivisionToKalaDAL.Select(link));
        }
    }
}
