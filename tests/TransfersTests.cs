/*
 * Tests the DAL classes for asset transfers, exits from the organisation and sales, each a header
 * with detail lines that point at chattels. Header tests cover insert, read with joined names,
 * list, update and delete, and for transfers and exits also the status change, which rewrites the
 * location or status of the header's own chattels in ChattelsInfo; Place reads those columns back.
 * Line tests insert on two headers, move one line and delete by line and by header. The last test
 * runs transfers, exits and sales on one connection and transaction and checks that the rollback
 * also undoes the chattel move.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>Transfers, exits from the organisation and sales, with their lines.</summary>
    public class TransfersTests
    {
        /// <summary>
        /// LetterDate has a time of day, so the header round trips also require that the letter
        /// date keeps it.
        /// </summary>
        static readonly DateTime Date = new DateTime(2024, 5, 1), LetterDate = new DateTime(2024, 4, 28, 10, 30, 0);

        /// <summary>A chattel of a new kind and goods, at the centre and site given, in status 1; its receipt key is its kind's.</summary>
        static Guid NewChattel(string name, Guid centre, Guid site)
        {
            // The same kind key is passed as the receipt key, which lets ExitLines expect the two
            // to be equal.
            Guid kind = Db.Kind("نوع " + name, "K");
            // Price 7000 and status 1; the centre and site set the chattel's starting place.
            return Db.Chattel(name, Db.ChattelsNo(name), "P" + name, 1, kind, Db.Kala("کالا " + name, "1"), 7000, cb: centre, site: site, receipt: kind);
        }

        /// <summary>Where a chattel is and its status, read from ChattelsInfo.</summary>
        static (Guid, Guid, int) Place(Guid chattel)
        {
            // Reads the centre, site and status columns of the chattel's ChattelsInfo row.
            var row = Db.Table("SELECT GcbID, GstID, AssetsStatusCode FROM ChattelsInfo WHERE GChattelsID = @id", "@id", chattel).Rows[0];
            // Convert.ToInt32 accepts any integral column type for the status code, so the tuple
            // compares against plain ints such as 1 or 3.
            return ((Guid)row["GcbID"], (Guid)row["GstID"], Convert.ToInt32(row["AssetsStatusCode"]));
        }

        /// <summary>
        /// A transfer between two centres with tagged number, no sites, status 1 and no sub-detail
        /// links; the optional connection and transaction let the rollback test reuse it.
        /// </summary>
        static Guid NewTransfer(Guid from, Guid to, SqlConnection connection = null, SqlTransaction transaction = null) =>
            AssetsTransferDAL.Insert("T" + Db.Tag(), "L", Date, LetterDate, from, to, Guid.Empty, Guid.Empty, 1, Guid.Empty, Guid.Empty, connection, transaction);

        /// <summary>
        /// An exit from the given centre with tagged number, status 1, no site or destination, not
        /// for sale, every account and detail link Guid.Empty, and financial year 1403.
        /// </summary>
        static Guid NewExit(Guid centre, SqlConnection connection = null, SqlTransaction transaction = null) =>
            AssetsExitFromOrganDAL.Insert("E" + Db.Tag(), "L", Date, LetterDate, centre, Guid.Empty, 1, Guid.Empty, false,
                Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 1403, connection, transaction);

        [Fact]
        public void TransferDocumentsAndMovingTheChattels()
        {
            string u = Db.Tag();
            Guid from = Db.Center("مبدا " + u, detail: false), to = Db.Center("مقصد " + u, detail: false), site = Db.Site("انبار" + u), toSite = Db.Site("سالن " + u);
            Guid d5 = Db.Detail("پنج" + u, "Dپنج" + u), d6 = Db.Detail("شش" + u, "Dشش" + u);
            // Three chattels at the source centre and site; only c1 and c2 go onto the transfer
            // whose status changes.
            Guid c1 = NewChattel("a" + u, from, site), c2 = NewChattel("b" + u, from, site), other = NewChattel("c" + u, from, site);

            // Sites on both ends, status 1, sub-detail 5 set and sub-detail 6 left empty.
            Guid id = AssetsTransferDAL.Insert("T" + u, "L" + u, Date, LetterDate, from, to, site, toSite, 1, d5, Guid.Empty);

            var read = AssetsTransferDAL.Select(id);
            Assert.Equal(("T" + u, "L" + u, Date, LetterDate, (byte)1), (read.AssetsTransferNo, read.AssetsTransferLetterNo, read.Date, read.DateLetter, read.TransferStatusCode));
            // The read joins the names of both centres and both sites.
            Assert.Equal(("مبدا " + u, "مقصد " + u, "انبار" + u, "سالن " + u), (read.cbName, read.TocbName, read.stName, read.TostName));
            Assert.Equal((d5, "Dپنج" + u, "پنج" + u, Guid.Empty, ""), (read.GSubDetailID5, read.SubDetailCode5, read.SubDetailName5, read.GSubDetailID6, read.SubDetailName6));
            Assert.Contains(AssetsTransferDAL.SelectAll(), t => t.GAssetsTransferID == id);

            // The update clears the source site and sets sub-detail 6.
            AssetsTransferDAL.Update(id, "T" + u, "L2", Date, LetterDate, from, to, Guid.Empty, toSite, 1, d5, d6);
            read = AssetsTransferDAL.Select(id);
            Assert.Equal(("L2", Guid.Empty, "", "شش" + u), (read.AssetsTransferLetterNo, read.GstID, read.stName, read.SubDetailName6));

            // The status moves this transfer's chattels to the destination, and no others.
            AssetsTransferDetailDAL.Insert(id, c1, "P1");
            AssetsTransferDetailDAL.Insert(id, c2, "P2");
            // A second transfer at status 1 owns the other chattel, so the status change below
            // must leave it alone.
            Guid second = NewTransfer(from, to);
            AssetsTransferDetailDAL.Insert(second, other, "P3");
            // UpdateStatus takes the model read after the update, so the destination centre and
            // site it moves to are to and toSite.
            AssetsTransferDAL.UpdateStatus(read, 2);
            Assert.Equal((byte)2, AssetsTransferDAL.Select(id).TransferStatusCode);
            Assert.Equal((byte)1, AssetsTransferDAL.Select(second).TransferStatusCode);
            // Moved chattels take the destination centre and site while their status stays 1.
            Assert.Equal((to, toSite, 1), Place(c1));
            Assert.Equal((to, toSite, 1), Place(c2));
            Assert.Equal((from, site, 1), Place(other));

            // Only the header goes; its lines are the detail DAL's to delete.
            AssetsTransferDAL.Delete(id);
            Assert.Null(AssetsTransferDAL.Select(id));
            Assert.NotNull(AssetsTransferDAL.Select(second));
            // Both lines still list under the deleted header's key.
            Assert.Equal(2, AssetsTransferDetailDAL.SelectAllByAssetsTransferID(id).Count);
        }

        [Fact]
        public void TransferLines()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false), site = Db.Site("انبار" + u);
            // Both transfers go from the centre to itself; only their lines matter here.
            Guid first = NewTransfer(centre, centre), second = NewTransfer(centre, centre);
            Guid c1 = NewChattel("a" + u, centre, site), c2 = NewChattel("b" + u, centre, site);

            // A transfer line carries its own plaque number, set at insert and rewritten by
            // Update.
            Guid line = AssetsTransferDetailDAL.Insert(first, c1, "P1" + u);
            AssetsTransferDetailDAL.Insert(first, c2, "P2" + u);
            Guid kept = AssetsTransferDetailDAL.Insert(second, c2, "P3" + u);

            var read = AssetsTransferDetailDAL.Select(line);
            Assert.Equal((first, c1, "P1" + u), (read.GAssetsTransferID, read.GChattelsID, read.PlaqueNo));
            // The read joins the chattel's name, number, kind and goods; the plaque checked here
            // is the line's own.
            Assert.Equal(("a" + u, Db.ChattelsNo("a" + u), "نوع a" + u, "کالا a" + u), (read.ChattelsName, read.ChattelsNo, read.ChattelsKindName, read.KalaName));
            Assert.Equal(new[] { c1, c2 }, AssetsTransferDetailDAL.SelectAllByAssetsTransferID(first).Select(d => d.GChattelsID));
            Assert.Contains(AssetsTransferDetailDAL.SelectAll(), d => d.GAssetsTransferDetailID == kept);

            // Moves the line to the second transfer and the other chattel with a new plaque; the
            // first transfer keeps one line.
            AssetsTransferDetailDAL.Update(line, second, c2, "P4" + u);
            read = AssetsTransferDetailDAL.Select(line);
            Assert.Equal((second, c2, "P4" + u, "b" + u), (read.GAssetsTransferID, read.GChattelsID, read.PlaqueNo, read.ChattelsName));
            Assert.Single(AssetsTransferDetailDAL.SelectAllByAssetsTransferID(first));

            AssetsTransferDetailDAL.Delete(line);
            Assert.Null(AssetsTransferDetailDAL.Select(line));
            // Deleting by header empties the first transfer and leaves the second one's kept line.
            AssetsTransferDetailDAL.DeleteByAssetsTransferID(first);
            Assert.Empty(AssetsTransferDetailDAL.SelectAllByAssetsTransferID(first));
            Assert.Equal(kept, Assert.Single(AssetsTransferDetailDAL.SelectAllByAssetsTransferID(second)).GAssetsTransferDetailID);
        }

        [Fact]
        public void ExitFromOrganDocumentsStatusAndVoucher()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false), site = Db.Site("انبار" + u);
            // The exit destination is inserted with plain SQL so its name can be checked through
            // the exit's join.
            Guid exitTo = Db.Insert("INSERT INTO ExitOfOrganization (GExitOfOrganizationID, ExitOfOrganizationName) VALUES (@id, @name)", "@name", "تعمیرگاه " + u);
            // Account and detail rows, one pair for the main side and one for the counter side.
            Guid account = Db.Account("حساب" + u, "Aحساب" + u), detail = Db.Detail("تفصیلی" + u, "Dتفصیلی" + u), accountCb = Db.Account("مقابل" + u, "Aمقابل" + u), detail6Cb = Db.Detail("شش" + u, "Dشش" + u);

            // Status 1, for sale, year 1403, main account and detail, counter account and counter
            // detail 6; the other links are Guid.Empty.
            Guid id = AssetsExitFromOrganDAL.Insert("E" + u, "L" + u, Date, LetterDate, centre, site, 1, exitTo, true,
                account, detail, Guid.Empty, Guid.Empty, accountCb, Guid.Empty, Guid.Empty, detail6Cb, Guid.Empty, 1403);

            var read = AssetsExitFromOrganDAL.Select(id);
            Assert.Equal(("E" + u, "L" + u, Date, LetterDate, (byte)1, 1403, true), (read.AssetsExitFromOrganNo, read.AssetsExitFromOrganLetterNo, read.DateRegister, read.DateLetter, read.ExitStatusCode, read.FinancialYear, read.ForSale));
            Assert.Equal(("مرکز" + u, "انبار" + u, exitTo, "تعمیرگاه " + u), (read.cbName, read.stName, read.GExitOfOrganizationID, read.ExitOfOrganization));
            // The read joins codes and names of the linked account and details; unset links read
            // back as Guid.Empty and an empty name.
            Assert.Equal(("Aحساب" + u, "حساب" + u, "Dتفصیلی" + u, "تفصیلی" + u, Guid.Empty, ""), (read.AccCode, read.AccName, read.TafzilCode, read.TafzilName, read.GTafzil5Id, read.TafzilName5));
            // No voucher is set yet, so GSanadID reads Guid.Empty.
            Assert.Equal((accountCb, "مقابل" + u, detail6Cb, "Dشش" + u, Guid.Empty), (read.GAccIDCB, read.AccNameCB, read.GTafzil6IdCB, read.TafzilCode6CB, read.GSanadID));
            Assert.Contains(AssetsExitFromOrganDAL.SelectAll(), e => e.GAssetsExitFromOrganID == id);

            // Guid.Empty clears an account link; the other exit fields are rewritten too.
            AssetsExitFromOrganDAL.Update(id, "E" + u, "L2", Date, LetterDate, centre, site, 1, Guid.Empty, false,
                Guid.Empty, detail, Guid.Empty, Guid.Empty, accountCb, Guid.Empty, Guid.Empty, detail6Cb, Guid.Empty, 1404);
            read = AssetsExitFromOrganDAL.Select(id);
            // Clearing the destination empties its joined name, and ForSale and the financial year
            // take their new values.
            Assert.Equal(("L2", false, 1404, Guid.Empty, "", Guid.Empty, ""), (read.AssetsExitFromOrganLetterNo, read.ForSale, read.FinancialYear, read.GAccID, read.AccName, read.GExitOfOrganizationID, read.ExitOfOrganization));
            // The stored column is NULL, not an all-zero Guid, while the model above reads it back
            // as Guid.Empty.
            Assert.Equal(DBNull.Value, Db.Scalar("SELECT GAccID FROM AssetsExitFromOrgan WHERE GAssetsExitFromOrganID = @id", "@id", id));

            // The status marks this exit's chattels as out of the organisation, and no others.
            Guid c1 = NewChattel("a" + u, centre, site), c2 = NewChattel("b" + u, centre, site), other = NewChattel("c" + u, centre, site);
            AssetsExitFromOrganDetailDAL.Insert(id, c1, 10);
            AssetsExitFromOrganDetailDAL.Insert(id, c2, 20);
            // A second exit at status 1 owns the other chattel, so the status change must leave it
            // alone.
            Guid second = NewExit(centre);
            AssetsExitFromOrganDetailDAL.Insert(second, other, 30);
            AssetsExitFromOrganDAL.UpdateStatus(read, 2);
            Assert.Equal((byte)2, AssetsExitFromOrganDAL.Select(id).ExitStatusCode);
            Assert.Equal((byte)1, AssetsExitFromOrganDAL.Select(second).ExitStatusCode);
            // c1 and c2 move from status 1 to 3, while the chattel on the other exit stays at 1.
            Assert.Equal(new[] { 3, 3, 1 }, new[] { c1, c2, other }.Select(c => Place(c).Item3));

            // The voucher is set on the caller's connection and transaction.
            Guid voucher = Guid.NewGuid();
            // The voucher update runs on its own connection and transaction and becomes visible
            // outside only after the commit.
            using (var connection = Db.Open())
            {
                var transaction = connection.BeginTransaction();
                read.GSanadID = voucher;
                AssetsExitFromOrganDAL.UpdateSanad(read, connection, transaction, "");
                Assert.Equal(voucher, AssetsExitFromOrganDAL.Select(id, connection, transaction).GSanadID);
                transaction.Commit();
            }
            Assert.Equal(voucher, AssetsExitFromOrganDAL.Select(id).GSanadID);
            // The second exit still has no voucher.
            Assert.Equal(Guid.Empty, AssetsExitFromOrganDAL.Select(second).GSanadID);

            AssetsExitFromOrganDAL.Delete(id);
            Assert.Null(AssetsExitFromOrganDAL.Select(id));
            Assert.NotNull(AssetsExitFromOrganDAL.Select(second));
        }

        [Fact]
        public void ExitLines()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false), site = Db.Site("انبار" + u);
            // Two exits from the same centre, each with the defaults of NewExit.
            Guid first = NewExit(centre), second = NewExit(centre);
            Guid c1 = NewChattel("a" + u, centre, site), c2 = NewChattel("b" + u, centre, site);

            // Each line carries its own exit price; 0 is accepted like any other amount.
            Guid line = AssetsExitFromOrganDetailDAL.Insert(first, c1, 1250.5m);
            AssetsExitFromOrganDetailDAL.Insert(first, c2, 0m);
            Guid kept = AssetsExitFromOrganDetailDAL.Insert(second, c2, 99m);

            var read = AssetsExitFromOrganDetailDAL.Select(line);
            Assert.Equal((first, c1, 1250.5m), (read.GAssetsExitFromOrganID, read.GChattelsID, read.AssetsExitPrice));
            Assert.Equal(("a" + u, Db.ChattelsNo("a" + u), "Pa" + u, "نوع a" + u, "کالا a" + u), (read.ChattelsName, read.ChattelsNo, read.PlaqueNo, read.ChattelsKindName, read.KalaName));
            var lines = AssetsExitFromOrganDetailDAL.SelectAllByAssetsExitFromOrganID(first);
            Assert.Equal(new[] { c1, c2 }, lines.Select(d => d.GChattelsID));
            var kind = (Guid)Db.Scalar("SELECT GChattelsKindID FROM ChattelsInfo WHERE GChattelsID = @id", "@id", c1);
            // The per-exit list also gives the chattel's 7000 price and its kind key, which equals
            // the receipt key because NewChattel passes the kind for both.
            Assert.Equal((7000m, kind, kind), (lines[0].BuyPrice, lines[0].GChattelsKindID, lines[0].GReceiptAssetsID));
            Assert.Contains(AssetsExitFromOrganDetailDAL.SelectAll(), d => d.GAssetsExitFromOrganDetailID == kept);

            // Moves the line to the second exit and the other chattel with a new price; the kept
            // line's 99 stays.
            AssetsExitFromOrganDetailDAL.Update(line, second, c2, 75m);
            read = AssetsExitFromOrganDetailDAL.Select(line);
            Assert.Equal((second, c2, 75m), (read.GAssetsExitFromOrganID, read.GChattelsID, read.AssetsExitPrice));
            Assert.Equal(99m, AssetsExitFromOrganDetailDAL.Select(kept).AssetsExitPrice);

            AssetsExitFromOrganDetailDAL.Delete(line);
            Assert.Null(AssetsExitFromOrganDetailDAL.Select(line));
            // Deleting by header empties the first exit and leaves the second one's kept line.
            AssetsExitFromOrganDetailDAL.DeleteByAssetsExitFromOrganID(first);
            Assert.Empty(AssetsExitFromOrganDetailDAL.SelectAllByAssetsExitFromOrganID(first));
            Assert.Equal(kept, Assert.Single(AssetsExitFromOrganDetailDAL.SelectAllByAssetsExitFromOrganID(second)).GAssetsExitFromOrganDetailID);
        }

        [Fact]
        public void SaleDocuments()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false), other = Db.Center("دیگر " + u, detail: false), site = Db.Site("انبار" + u);

            // Same header shape as a revaluation: number, letter number, two dates, centre and
            // site.
            Guid id = AssetsSellingDAL.Insert("S" + u, "L" + u, Date, LetterDate, centre, site);

            var read = AssetsSellingDAL.Select(id);
            Assert.Equal(("S" + u, "L" + u, Date, LetterDate), (read.AssetsSellingNo, read.AssetsSellingLetterNo, read.DateRegister, read.DateLetter));
            Assert.Equal((centre, "مرکز" + u, site, "انبار" + u), (read.GcbID, read.cbName, read.GstID, read.stName));
            Assert.Contains(AssetsSellingDAL.SelectAll(), s => s.GAssetsSellingID == id);

            Guid untouched = AssetsSellingDAL.Insert("S2" + u, "L" + u, Date, LetterDate, centre, site);
            // The update changes the letter number and register date, moves to the other centre
            // and clears the site.
            AssetsSellingDAL.Update(id, "S" + u, "L2", Date.AddDays(1), LetterDate, other, Guid.Empty);
            read = AssetsSellingDAL.Select(id);
            Assert.Equal(("L2", Date.AddDays(1), "دیگر " + u, Guid.Empty, ""), (read.AssetsSellingLetterNo, read.DateRegister, read.cbName, read.GstID, read.stName));
            // The untouched sale keeps its original centre.
            Assert.Equal("مرکز" + u, AssetsSellingDAL.Select(untouched).cbName);

            AssetsSellingDAL.Delete(id);
            Assert.Null(AssetsSellingDAL.Select(id));
            Assert.NotNull(AssetsSellingDAL.Select(untouched));
        }

        [Fact]
        public void SaleLines()
        {
            string u = Db.Tag();
            Guid centre = Db.Center("مرکز" + u, detail: false), site = Db.Site("انبار" + u);
            Guid first = AssetsSellingDAL.Insert("S" + u, "L", Date, LetterDate, centre, site), second = AssetsSellingDAL.Insert("S2" + u, "L", Date, LetterDate, centre, site);
            Guid c1 = NewChattel("a" + u, centre, site), c2 = NewChattel("b" + u, centre, site);
            // Sale lines expose the chattel's numeric ChattelsID rather than its Guid, so the
            // expected values come from ChattelsInfo.
            int chattelsId(Guid c) => (int)Db.Scalar("SELECT ChattelsID FROM ChattelsInfo WHERE GChattelsID = @id", "@id", c);

            // Insert takes the chattel's Guid; the read returns the matching numeric identity.
            Guid line = AssetsSellingDetailDAL.Insert(first, c1);
            AssetsSellingDetailDAL.Insert(first, c2);
            Guid kept = AssetsSellingDetailDAL.Insert(second, c2);

            var read = AssetsSellingDetailDAL.Select(line);
            Assert.Equal((first, chattelsId(c1)), (read.GAssetsSellingID, read.ChattelsID));
            Assert.Equal(("a" + u, Db.ChattelsNo("a" + u), "Pa" + u, "نوع a" + u, "کالا a" + u), (read.ChattelsName, read.ChattelsNo, read.PlaqueNo, read.ChattelsKindName, read.KalaName));
            Assert.Equal(new[] { chattelsId(c1), chattelsId(c2) }, AssetsSellingDetailDAL.SelectAllByAssetsSellingID(first).Select(d => d.ChattelsID));
            Assert.Contains(AssetsSellingDetailDAL.SelectAll(), d => d.GAssetsSellingDetailID == kept);

            // Moves the line to the second sale and the other chattel; the read then joins the
            // other chattel's name.
            AssetsSellingDetailDAL.Update(line, second, c2);
            read = AssetsSellingDetailDAL.Select(line);
            Assert.Equal((second, chattelsId(c2), "b" + u), (read.GAssetsSellingID, read.ChattelsID, read.ChattelsName));

            AssetsSellingDetailDAL.Delete(line);
            Assert.Null(AssetsSellingDetailDAL.Select(line));
            // Deleting by header empties the first sale and leaves the second one's kept line.
            AssetsSellingDetailDAL.DeleteByAssetsSellingID(first);
            Assert.Empty(AssetsSellingDetailDAL.SelectAllByAssetsSellingID(first));
            Assert.Equal(kept, Assert.Single(AssetsSellingDetailDAL.SelectAllByAssetsSellingID(second)).GAssetsSellingDetailID);
        }

        [Fact]
        public void CallerTransactionCarriesReadsWritesAndTheMoveUntilRollback()
        {
            string u = Db.Tag();
            Guid from = Db.Center("مبدا " + u, detail: false), to = Db.Center("مقصد " + u, detail: false), site = Db.Site("انبار" + u);
            // The chattel starts at the source centre and site with status 1, made outside the
            // transaction.
            Guid chattel = NewChattel("a" + u, from, site);
            // Declared outside the using block so the keys can be checked after the connection is
            // gone.
            Guid transfer, exit, sale;
            using (var connection = Db.Open())
            {
                var transaction = connection.BeginTransaction();
                // Each read closes its reader, so the next command on the connection runs.
                transfer = NewTransfer(from, to, connection, transaction);
                // The model read on the transaction is the one UpdateStatus needs below.
                var model = AssetsTransferDAL.Select(transfer, connection, transaction);
                Assert.Contains(AssetsTransferDAL.SelectAll(connection, transaction), t => t.GAssetsTransferID == transfer);
                Guid line = AssetsTransferDetailDAL.Insert(transfer, chattel, "P", connection, transaction);
                Assert.NotNull(AssetsTransferDetailDAL.Select(line, connection, transaction));
                Assert.Contains(AssetsTransferDetailDAL.SelectAll(connection, transaction), d => d.GAssetsTransferDetailID == line);
                Assert.Single(AssetsTransferDetailDAL.SelectAllByAssetsTransferID(transfer, connection, transaction));
                // The move runs on the transaction, so the chattel's new centre is visible only
                // through it.
                AssetsTransferDAL.UpdateStatus(model, 2, connection, transaction);
                    // A command on a connection with an open transaction must be given that
                    // transaction, or SqlClient refuses to run it.
                    var place = new SqlCommand("SELECT GcbID FROM ChattelsInfo WHERE GChattelsID = @id", connection, transaction);
                place.Parameters.AddWithValue("@id", chattel);
                Assert.Equal(to, place.ExecuteScalar());

                // The exit and the sale join the same transaction after the move.
                exit = NewExit(from, connection, transaction);
                Assert.NotNull(AssetsExitFromOrganDAL.Select(exit, connection, transaction));
                Assert.Contains(AssetsExitFromOrganDAL.SelectAll(connection, transaction), e => e.GAssetsExitFromOrganID == exit);
                sale = AssetsSellingDAL.Insert("S" + u, "L", Date, LetterDate, from, site, connection, transaction);
                Assert.NotNull(AssetsSellingDAL.Select(sale, connection, transaction));
                Assert.Contains(AssetsSellingDAL.SelectAll(connection, transaction), s => s.GAssetsSellingID == sale);
                transaction.Rollback();
            }
            // These reads run without the rolled-back transaction, so each header and the
            // transfer's lines must be gone.
            Assert.Null(AssetsTransferDAL.Select(transfer));
            Assert.Empty(AssetsTransferDetailDAL.SelectAllByAssetsTransferID(transfer));
            Assert.Null(AssetsExitFromOrganDAL.Select(exit));
            Assert.Null(AssetsSellingDAL.Select(sale));
            // The rollback also undoes the move: the chattel is back at its source centre and site
            // with status 1.
            Assert.Equal((from, site, 1), Place(chattel));
        }
    }
}
