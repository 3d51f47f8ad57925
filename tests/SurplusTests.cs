/*
 * Tests the DAL classes for surplus declarations, use of surplus and revaluations, each a header
 * with detail lines that point at chattels. Each area has a header test (insert, read with joined
 * names, list, update with a second row left untouched, delete) and a line test (insert on two
 * headers, read with chattel details, list by header, move a line to the other header, delete one
 * and delete by header). Fixtures such as centres, sites and chattels come from Db calls, with
 * names built from Db.Tag() so assertions can match them. The last test runs the same calls on one
 * connection and transaction and checks that the rollback leaves nothing.
 */
using System;
using System.Linq;
using DORSANEX.AssetsModel;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Surplus declarations, use of surplus and revaluations, with their lines.</summary>
    public class SurplusTests
    {
        /// <summary>
        /// LetterDate has a time of day, so the header tests also require that the letter date
        /// keeps its hour and minute through the round trip.
        /// </summary>
        static readonly DateTime Date = new DateTime(2024, 5, 1), LetterDate = new DateTime(2024, 4, 28, 10, 30, 0);

        /// <summary>A chattel of a new kind and goods, with the price given (null for none).</summary>
        static Guid NewChattel(string name, decimal? price = 7000) => Db.Chattel(name, Db.ChattelsNo(name), "P" + name, 1,
            Db.Kind("نوع " + name, "K"), Db.Kala("کالا " + name, "1"), price, description: "شرح " + name);

        /// <summary>
        /// A minimal use-of-surplus model: the caller's number, letter number "L", register and
        /// letter dates as text, and the centre; the branch and sub-detail keys are left at their
        /// defaults.
        /// </summary>
        static AssetsUseSurPlusModel NewUse(string no, Guid centre) => new AssetsUseSurPlusModel
        {
            AssetsUseSurPlusNo = no, AssetsUseSurPlusLetterNo = "L", DateRegister = "1403/02/11", DateLetter = "1403/02/08", GcbID = centre
        };

        [Fact]
        public void SurplusDeclarations()
        {
            string u = Db.Tag();
            // Two centres so the update can move the declaration to the other, and a site whose
            // name the read must join back.
            Guid centre = Db.Center("مرکز" + u, detail: false), other = Db.Center("دیگر " + u, detail: false), site = Db.Site("انبار" + u);

            // Header insert takes number, letter number, register date, letter date, centre and
            // site, and returns the new Guid key.
            Guid id = AssetsSurPlusDAL.Insert("S" + u, "L" + u, Date, LetterDate, centre, site);

            var read = AssetsSurPlusDAL.Select(id);
            Assert.Equal(("S" + u, "L" + u, Date, LetterDate), (read.AssetsSurPlusNo, read.AssetsSurPlusLetterNo, read.DateRegister, read.DateLetter));
            // The read joins the centre's and site's names besides their keys.
            Assert.Equal((centre, "مرکز" + u, site, "انبار" + u), (read.GcbID, read.cbName, read.GstID, read.stName));
            // The listing row must carry both the Guid key and the same numeric identity as the
            // single read.
            Assert.Contains(AssetsSurPlusDAL.SelectAll(), s => s.GAssetsSurPlusID == id && s.AssetsSurPlusID == read.AssetsSurPlusID);

            // A second header, never updated, shows that Update and Delete reach only the keyed
            // row.
            Guid untouched = AssetsSurPlusDAL.Insert("S2" + u, "L" + u, Date, LetterDate, centre, site);
            // Guid.Empty as site clears it: the read then gives Guid.Empty and an empty site name.
            AssetsSurPlusDAL.Update(id, "S3" + u, "L2", Date.AddDays(1), LetterDate, other, Guid.Empty);
            read = AssetsSurPlusDAL.Select(id);
            Assert.Equal(("S3" + u, "L2", Date.AddDays(1), "دیگر " + u, Guid.Empty, ""), (read.AssetsSurPlusNo, read.AssetsSurPlusLetterNo, read.DateRegister, read.cbName, read.GstID, read.stName));
            Assert.Equal(("S2" + u, "مرکز" + u), (AssetsSurPlusDAL.Select(untouched).AssetsSurPlusNo, AssetsSurPlusDAL.Select(untouched).cbName));

            AssetsSurPlusDAL.Delete(id);
            Assert.Null(AssetsSurPlusDAL.Select(id));
            Assert.NotNull(AssetsSurPlusDAL.Select(untouched));
        }

        [Fact]
        public void SurplusLines()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false);
            // Two headers so a line can be moved from the first to the second.
            Guid first = AssetsSurPlusDAL.Insert("S" + u, "L", Date, LetterDate, centre, Guid.Empty), second = AssetsSurPlusDAL.Insert("S2" + u, "L", Date, LetterDate, centre, Guid.Empty);
            Guid c1 = NewChattel("a" + u), c2 = NewChattel("b" + u);

            Guid line = AssetsSurPlusDetailDAL.Insert(first, c1);
            AssetsSurPlusDetailDAL.Insert(first, c2);
            // The second header gets one line of its own, which must survive every change to the
            // first header's lines.
            Guid kept = AssetsSurPlusDetailDAL.Insert(second, c2);

            var read = AssetsSurPlusDetailDAL.Select(line);
            Assert.Equal((first, c1), (read.GAssetsSurPlusID, read.GChattelsID));
            // A line read joins the chattel's name, number, plaque, kind and goods, all derived
            // from the name passed to NewChattel.
            Assert.Equal(("a" + u, Db.ChattelsNo("a" + u), "Pa" + u, "نوع a" + u, "کالا a" + u), (read.ChattelsName, read.ChattelsNo, read.PlaqueNo, read.ChattelsKindName, read.KalaName));
            // Lines of one header list in insertion order, c1 then c2.
            Assert.Equal(new[] { c1, c2 }, AssetsSurPlusDetailDAL.SelectAllByAssetsSurPlusID(first).Select(d => d.GChattelsID));
            Assert.Contains(AssetsSurPlusDetailDAL.SelectAll(), d => d.GAssetsSurPlusDetailID == kept);

            // Update can change both the header and the chattel of a line; the first header is
            // left with a single line.
            AssetsSurPlusDetailDAL.Update(line, second, c2);
            read = AssetsSurPlusDetailDAL.Select(line);
            Assert.Equal((second, c2, "b" + u), (read.GAssetsSurPlusID, read.GChattelsID, read.ChattelsName));
            Assert.Single(AssetsSurPlusDetailDAL.SelectAllByAssetsSurPlusID(first));

            AssetsSurPlusDetailDAL.Delete(line);
            Assert.Null(AssetsSurPlusDetailDAL.Select(line));
            // Removes whatever lines remain under the first header; the second header still has
            // exactly the kept line.
            AssetsSurPlusDetailDAL.DeleteByAssetsSurPlusID(first);
            Assert.Empty(AssetsSurPlusDetailDAL.SelectAllByAssetsSurPlusID(first));
            Assert.Equal(kept, Assert.Single(AssetsSurPlusDetailDAL.SelectAllByAssetsSurPlusID(second)).GAssetsSurPlusDetailID);
        }

        [Fact]
        public void UseOfSurplusNumbered()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false), other = Db.Center("دیگر " + u, detail: false);
            Guid branch = Db.Branch("شعبه " + u, "B" + u);
            Guid d4 = Db.Detail("چهار" + u, "Dچهار" + u), d5 = Db.Detail("پنج" + u, "Dپنج" + u), d6 = Db.Detail("شش" + u, "Dشش" + u);

            // The next number is a six-character numeric string; next holds its value so later
            // calls can be checked against next + 1.
            string code = AssetsUseSurPlusDAL.SelectNewCode();
            int next = int.Parse(code);
            Assert.Equal(6, code.Length);
            // The model adds a tagged letter number, a branch and sub-detail links 4 and 5; link 6
            // stays unset.
            var model = NewUse(code, centre);
            model.AssetsUseSurPlusLetterNo = "L" + u;
            model.GBranchId = branch;
            model.GSubDetailId = d4;
            model.GSubDetailID5 = d5;
            Guid id = AssetsUseSurPlusDAL.Insert(model);

            var read = AssetsUseSurPlusDAL.Select(id);
            Assert.Equal((code, "L" + u, "1403/02/11", "1403/02/08"), (read.AssetsUseSurPlusNo, read.AssetsUseSurPlusLetterNo, read.DateRegister, read.DateLetter));
            // The read joins the centre name and the branch's code and name.
            Assert.Equal((centre, "مرکز" + u, branch, "B" + u, "شعبه " + u), (read.GcbID, read.cbName, read.GBranchId, read.BranchCode, read.BranchName));
            Assert.Equal((d4, "Dچهار" + u, "چهار" + u, d5, "Dپنج" + u, "پنج" + u), (read.GSubDetailId, read.SubDetailCode, read.SubDetailName, read.GSubDetailID5, read.SubDetailCode5, read.SubDetailName5));
            // An unset sub-detail link reads back as Guid.Empty with empty code and name.
            Assert.Equal((Guid.Empty, "", ""), (read.GSubDetailID6, read.SubDetailCode6, read.SubDetailName6));
            Assert.Contains(AssetsUseSurPlusDAL.SelectAll(), s => s.GAssetsUseSurPlusID == id && s.AssetsUseSurPlusID == read.AssetsUseSurPlusID);

            // The next number follows the numeric maximum, not the text one ("1" sorts after "000042").
            Assert.Equal((next + 1).ToString("000000"), AssetsUseSurPlusDAL.SelectNewCode());
            // A header numbered "1" must not change the next number. Example: if code was
            // "000041", the next number is "000042" before and after this insert.
            Guid untouched = AssetsUseSurPlusDAL.Insert(NewUse("1", centre));
            Assert.Equal((next + 1).ToString("000000"), AssetsUseSurPlusDAL.SelectNewCode());

            // Update takes the whole model read before, so only the fields changed here differ in
            // the stored row.
            read.AssetsUseSurPlusLetterNo = "L2";
            read.DateRegister = "1403/03/01";
            read.GcbID = other;
            // Clearing link 4 empties its joined name, setting link 6 fills its name, and link 5
            // keeps its name unchanged.
            read.GSubDetailId = Guid.Empty;
            read.GSubDetailID6 = d6;
            AssetsUseSurPlusDAL.Update(read);
            read = AssetsUseSurPlusDAL.Select(id);
            Assert.Equal(("L2", "1403/03/01", "دیگر " + u, "", "شش" + u, "پنج" + u), (read.AssetsUseSurPlusLetterNo, read.DateRegister, read.cbName, read.SubDetailName, read.SubDetailName6, read.SubDetailName5));
            // The row numbered "1" keeps its number and original centre.
            Assert.Equal(("1", "مرکز" + u), (AssetsUseSurPlusDAL.Select(untouched).AssetsUseSurPlusNo, AssetsUseSurPlusDAL.Select(untouched).cbName));

            AssetsUseSurPlusDAL.Delete(id);
            Assert.Null(AssetsUseSurPlusDAL.Select(id));
            Assert.NotNull(AssetsUseSurPlusDAL.Select(untouched));
        }

        [Fact]
        public void UseOfSurplusLines()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false);
            // Each header takes a fresh number from SelectNewCode, read just before its insert.
            Guid first = AssetsUseSurPlusDAL.Insert(NewUse(AssetsUseSurPlusDAL.SelectNewCode(), centre));
            Guid second = AssetsUseSurPlusDAL.Insert(NewUse(AssetsUseSurPlusDAL.SelectNewCode(), centre));
            Guid c1 = NewChattel("a" + u), c2 = NewChattel("b" + u);

            // Lines of this kind are inserted from a model holding the header key and the chattel
            // key.
            Guid line = AssetsUseSurPlusDetailDAL.Insert(new AssetsUseSurPlusDetailModel { GAssetsUseSurPlusID = first, GChattelsID = c1 });
            AssetsUseSurPlusDetailDAL.Insert(new AssetsUseSurPlusDetailModel { GAssetsUseSurPlusID = first, GChattelsID = c2 });
            Guid kept = AssetsUseSurPlusDetailDAL.Insert(new AssetsUseSurPlusDetailModel { GAssetsUseSurPlusID = second, GChattelsID = c2 });

            var read = AssetsUseSurPlusDetailDAL.Select(line);
            // The read also joins the chattel's description.
            Assert.Equal((first, c1, "شرح a" + u), (read.GAssetsUseSurPlusID, read.GChattelsID, read.ChDescription));
            Assert.Equal(("a" + u, Db.ChattelsNo("a" + u), "Pa" + u, "نوع a" + u, "کالا a" + u), (read.ChattelsName, read.ChattelsNo, read.PlaqueNo, read.ChattelsKindName, read.KalaName));
            Assert.Equal(new[] { c1, c2 }, AssetsUseSurPlusDetailDAL.SelectAllByAssetsUseSurPlusID(first).Select(d => d.GChattelsID));
            // A key that matches no line returns null rather than throwing.
            Assert.Null(AssetsUseSurPlusDetailDAL.Select(Guid.NewGuid()));

            // Deleting by header removes both lines of the first header, including the one read
            // above, and leaves the second header's line.
            AssetsUseSurPlusDetailDAL.DeleteByAssetsUseSurPlusID(first);
            Assert.Empty(AssetsUseSurPlusDetailDAL.SelectAllByAssetsUseSurPlusID(first));
            Assert.Null(AssetsUseSurPlusDetailDAL.Select(line));
            Assert.Equal(kept, Assert.Single(AssetsUseSurPlusDetailDAL.SelectAllByAssetsUseSurPlusID(second)).GAssetsUseSurPlusDetailID);
        }

        [Fact]
        public void RevaluationDocuments()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false), other = Db.Center("دیگر " + u, detail: false), site = Db.Site("انبار" + u);

            // Same header shape as a surplus declaration: number, letter number, two dates, centre
            // and site.
            Guid id = AssetsRevaluationDAL.Insert("R" + u, "L" + u, Date, LetterDate, centre, site);

            var read = AssetsRevaluationDAL.Select(id);
            Assert.Equal(("R" + u, "L" + u, Date, LetterDate), (read.AssetsRevaluationNo, read.AssetsRevaluationLetterNo, read.DateRegister, read.DateLetter));
            Assert.Equal((centre, "مرکز" + u, site, "انبار" + u), (read.GcbID, read.cbName, read.GstID, read.stName));
            Assert.Contains(AssetsRevaluationDAL.SelectAll(), r => r.GAssetsRevaluationID == id && r.AssetsRevaluationID == read.AssetsRevaluationID);

            // A header with no site reads back with Guid.Empty and an empty site name.
            Guid untouched = AssetsRevaluationDAL.Insert("R2" + u, "L" + u, Date, LetterDate, centre, Guid.Empty);
            Assert.Equal((Guid.Empty, ""), (AssetsRevaluationDAL.Select(untouched).GstID, AssetsRevaluationDAL.Select(untouched).stName));
            // The update changes the letter date, centre and site; the check covers the new letter
            // date and the cleared site.
            AssetsRevaluationDAL.Update(id, "R3" + u, "L2", Date, LetterDate.AddDays(1), other, Guid.Empty);
            read = AssetsRevaluationDAL.Select(id);
            Assert.Equal(("R3" + u, "L2", LetterDate.AddDays(1), "دیگر " + u, Guid.Empty, ""), (read.AssetsRevaluationNo, read.AssetsRevaluationLetterNo, read.DateLetter, read.cbName, read.GstID, read.stName));
            Assert.Equal(("R2" + u, "مرکز" + u), (AssetsRevaluationDAL.Select(untouched).AssetsRevaluationNo, AssetsRevaluationDAL.Select(untouched).cbName));

            AssetsRevaluationDAL.Delete(id);
            Assert.Null(AssetsRevaluationDAL.Select(id));
            Assert.NotNull(AssetsRevaluationDAL.Select(untouched));
        }

        [Fact]
        public void RevaluationLines()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false);
            // Two headers; c2 is made without a price.
            Guid first = AssetsRevaluationDAL.Insert("R" + u, "L", Date, LetterDate, centre, Guid.Empty), second = AssetsRevaluationDAL.Insert("R2" + u, "L", Date, LetterDate, centre, Guid.Empty);
            Guid c1 = NewChattel("a" + u), c2 = NewChattel("b" + u, null);

            // Each line carries its own revaluation price, separate from the chattel's price.
            Guid line = AssetsRevaluationDetailDAL.Insert(first, c1, 9500m);
            AssetsRevaluationDetailDAL.Insert(first, c2, 1200m);
            Guid kept = AssetsRevaluationDetailDAL.Insert(second, c2, 800m);

            var read = AssetsRevaluationDetailDAL.Select(line);
            Assert.Equal((first, c1, 9500m), (read.GAssetsRevaluationID, read.GChattelsID, read.BuyPrice));
            Assert.Equal(("a" + u, Db.ChattelsNo("a" + u), "Pa" + u, "نوع a" + u, "کالا a" + u), (read.ChattelsName, read.ChattelsNo, read.PlaqueNo, read.ChattelsKindName, read.KalaName));
            // The per-document list also gives the chattel's own price, 0 for a chattel without one.
            var lines = AssetsRevaluationDetailDAL.SelectAllByAssetsRevaluationID(first);
            // Each tuple is (chattel, line price, chattel price): c1 gives 9500 against its 7000,
            // and c2, with no price, gives 1200 against 0.
            Assert.Equal(new[] { (c1, 9500m, 7000m), (c2, 1200m, 0m) }, lines.Select(d => (d.GChattelsID, d.BuyPrice, d.BuyPriceBase)));
            Assert.Contains(AssetsRevaluationDetailDAL.SelectAll(), d => d.GAssetsRevaluationDetailID == kept);

            // Moves the line to the second header and the other chattel with a new price; the kept
            // line's 800 stays as it was.
            AssetsRevaluationDetailDAL.Update(line, second, c2, 1500m);
            read = AssetsRevaluationDetailDAL.Select(line);
            Assert.Equal((second, c2, 1500m, "b" + u), (read.GAssetsRevaluationID, read.GChattelsID, read.BuyPrice, read.ChattelsName));
            Assert.Equal(800m, AssetsRevaluationDetailDAL.Select(kept).BuyPrice);

            AssetsRevaluationDetailDAL.Delete(line);
            Assert.Null(AssetsRevaluationDetailDAL.Select(line));
            // Deleting by header removes the remaining first-header line; the second header keeps
            // two lines before the delete above, then only the kept one.
            AssetsRevaluationDetailDAL.DeleteByAssetsRevaluationID(first);
            Assert.Empty(AssetsRevaluationDetailDAL.SelectAllByAssetsRevaluationID(first));
            Assert.Equal(kept, Assert.Single(AssetsRevaluationDetailDAL.SelectAllByAssetsRevaluationID(second)).GAssetsRevaluationDetailID);
        }

        [Fact]
        public void CallerTransactionCarriesReadsAndWritesUntilRollback()
        {
            string u = Db.Tag();
            // The centre and chattel are made outside the transaction and stay after the rollback.
            Guid centre = Db.Center("مرکز" + u, detail: false), chattel = NewChattel("a" + u);
            // Declared outside the using block so the keys can be checked after the connection is
            // gone.
            Guid surplus, surplusLine, use, revaluation, revaluationLine;
            using (var connection = Db.Open())
            {
                var transaction = connection.BeginTransaction();
                // Each read closes its reader, so the next command on the connection runs.
                surplus = AssetsSurPlusDAL.Insert("S" + u, "L", Date, LetterDate, centre, Guid.Empty, connection, transaction);
                Assert.NotNull(AssetsSurPlusDAL.Select(surplus, connection, transaction));
                Assert.Contains(AssetsSurPlusDAL.SelectAll(connection, transaction), s => s.GAssetsSurPlusID == surplus);
                surplusLine = AssetsSurPlusDetailDAL.Insert(surplus, chattel, connection, transaction);
                Assert.NotNull(AssetsSurPlusDetailDAL.Select(surplusLine, connection, transaction));
                Assert.Contains(AssetsSurPlusDetailDAL.SelectAll(connection, transaction), d => d.GAssetsSurPlusDetailID == surplusLine);
                Assert.Single(AssetsSurPlusDetailDAL.SelectAllByAssetsSurPlusID(surplus, connection, transaction));

                // The new number is read through the same transaction, so it sees rows already
                // inserted on it.
                use = AssetsUseSurPlusDAL.Insert(NewUse(AssetsUseSurPlusDAL.SelectNewCode(connection, transaction), centre), connection, transaction);
                Assert.NotNull(AssetsUseSurPlusDAL.Select(use, connection, transaction));
                Assert.Contains(AssetsUseSurPlusDAL.SelectAll(connection, transaction), s => s.GAssetsUseSurPlusID == use);
                // The use-of-surplus line key stays local; after the rollback the check goes by
                // its header.
                var useLine = AssetsUseSurPlusDetailDAL.Insert(new AssetsUseSurPlusDetailModel { GAssetsUseSurPlusID = use, GChattelsID = chattel }, connection, transaction);
                Assert.NotNull(AssetsUseSurPlusDetailDAL.Select(useLine, connection, transaction));
                Assert.Single(AssetsUseSurPlusDetailDAL.SelectAllByAssetsUseSurPlusID(use, connection, transaction));

                revaluation = AssetsRevaluationDAL.Insert("R" + u, "L", Date, LetterDate, centre, Guid.Empty, connection, transaction);
                Assert.NotNull(AssetsRevaluationDAL.Select(revaluation, connection, transaction));
                Assert.Contains(AssetsRevaluationDAL.SelectAll(connection, transaction), r => r.GAssetsRevaluationID == revaluation);
                revaluationLine = AssetsRevaluationDetailDAL.Insert(revaluation, chattel, 10m, connection, transaction);
                Assert.NotNull(AssetsRevaluationDetailDAL.Select(revaluationLine, connection, transaction));
                Assert.Contains(AssetsRevaluationDetailDAL.SelectAll(connection, transaction), d => d.GAssetsRevaluationDetailID == revaluationLine);
                Assert.Single(AssetsRevaluationDetailDAL.SelectAllByAssetsRevaluationID(revaluation, connection, transaction));
                // A line update on the transaction; the rollback below undoes it with the insert.
                AssetsRevaluationDetailDAL.Update(revaluationLine, revaluation, chattel, 20m, connection, transaction);
                transaction.Rollback();
            }
            // These reads run without the rolled-back transaction, so each key must find no row.
            Assert.Null(AssetsSurPlusDAL.Select(surplus));
            Assert.Null(AssetsSurPlusDetailDAL.Select(surplusLine));
            Assert.Null(AssetsUseSurPlusDAL.Select(use));
            // The header's key finds no lines after the rollback.
            Assert.Empty(AssetsUseSurPlusDetailDAL.SelectAllByAssetsUseSurPlusID(use));
            Assert.Null(AssetsRevaluationDAL.Select(revaluation));
            Assert.Null(AssetsRevaluationDetailDAL.Select(revaluationLine));
        }
    }
}
