/*
 * Exercises the simple lookup registries' data-access calls against the database. Two generic
 * helpers run an insert, read, list, rename and delete round trip: one for registries whose insert
 * returns a Guid key, one for registries keyed by a byte code that the test picks with FreeCode.
 * Most [Fact] methods only bind one registry's DAL methods into a helper through lambdas, while
 * the place registry, with its parent link, gets its own test. Two more tests check that inserting
 * a taken code throws SqlException and that the registries' calls join a caller's connection and
 * transaction and disappear on rollback.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace DORSANEX.AssetsDAL.Tests
{
    /// <summary>The simple registries.</summary>
    public class RegistriesTests
    {
        /// <summary>
        /// Joins the given text and Db.Tag() with a space; the round trips compare read-back names
        /// against this value, and a rename appends "x" to it.
        /// </summary>
        static string Unique(string name) => name + " " + Db.Tag();

        /// <summary>A code from 1 to 255 that no row of the registry has yet.</summary>
        static byte FreeCode(IEnumerable<byte> used)
        {
            // Range(1, 255) yields 1 through 255, so 0 is never offered, and Except removes every
            // used code, repeats included. Example: used {1, 2, 5} leaves 252 candidates. If all
            // 255 codes are taken, free is empty, Next(0) returns 0 and free[0] throws
            // ArgumentOutOfRangeException.
            var free = Enumerable.Range(1, 255).Select(c => (byte)c).Except(used).ToList();
            // The pick is random over the free codes and is not reserved, so a caller that needs
            // two codes must insert the first before asking again, as CodeRegistry does.
            return free[new Random().Next(free.Count)];
        }

        /// <summary>
        /// A registry keyed by a Guid that the procedure makes: two rows, the first is read,
        /// listed, renamed and deleted; the second is left as it was.
        /// </summary>
        static void GuidRegistry<T>(Func<string, Guid> insert, Func<Guid, T> select, Func<List<T>> selectAll,
            Action<Guid, string> update, Action<Guid> delete, Func<T, (int Id, string Name)> read, Func<T, Guid> keyOf = null) where T : class
        {
            // Two rows with different names; the second is never changed and shows that update and
            // delete reach only the keyed row.
            string name = Unique("نام"), other = Unique("دیگر");
            // The insert lambda returns the key that the procedure made, so the test has no say in
            // it; the two keys must differ.
            Guid key = insert(name), otherKey = insert(other);
            Assert.NotEqual(key, otherKey);

            // read projects a model to (identity, name); the identity is a database-assigned
            // number, hence the check for a positive value.
            var row = read(select(key));
            Assert.True(row.Id > 0);
            Assert.Equal(name, row.Name);
            // Only registries whose model exposes its Guid pass keyOf; for the others this key
            // round trip is skipped.
            if (keyOf != null) Assert.Equal(key, keyOf(select(key)));
            // The listing must hold a row equal to the single read, compared by tuple equality on
            // both identity and name.
            Assert.Contains(selectAll().Select(read), r => r == row);

            update(key, name + "x");
            // Comparing the whole tuple proves the rename kept the same identity, so Update
            // rewrites the row in place rather than replacing it.
            Assert.Equal((row.Id, name + "x"), read(select(key)));
            // The untouched row still carries its own name after the rename.
            Assert.Equal(other, read(select(otherKey)).Name);

            // After the delete, select must return null; read is not called on that result, since
            // it would receive null.
            delete(key);
            Assert.Null(select(key));
            // Matched on the identity taken before the delete, since the key row can no longer be
            // read.
            Assert.DoesNotContain(selectAll().Select(read), r => r.Id == row.Id);
            Assert.Equal(other, read(select(otherKey)).Name);
            // Removes the second row so the test leaves neither of its rows behind when every
            // assertion passes.
            delete(otherKey);
        }

        /// <summary>A registry keyed by a byte code that the caller chooses.</summary>
        static void CodeRegistry<T>(Action<byte, string> insert, Func<byte, T> select, Func<List<T>> selectAll,
            Action<byte, string> update, Action<byte> delete, Func<T, (byte Code, string Name)> read) where T : class
        {
            // Codes are chosen from what SelectAll returns at this moment, projected through read
            // to their byte code.
            byte code = FreeCode(selectAll().Select(r => read(r).Code));
            string name = Unique("نام");
            insert(code, name);
            // Asked after the first insert, so the code just used is in the used set and otherCode
            // cannot equal code.
            byte otherCode = FreeCode(selectAll().Select(r => read(r).Code));
            // The second row's name has no tag; it is only compared back to itself after the first
            // row changes.
            insert(otherCode, "دیگر");

            // Select by the chosen code must return exactly the pair that was inserted, code and
            // name together.
            Assert.Equal((code, name), read(select(code)));
            Assert.Contains(selectAll().Select(read), r => r == (code, name));

            // A rename keyed by code; the second row must keep its name, so the update touches
            // only one code.
            update(code, name + "x");
            Assert.Equal(name + "x", read(select(code)).Name);
            Assert.Equal("دیگر", read(select(otherCode)).Name);

            // After the delete, select returns null for code while otherCode is still readable;
            // the last call removes it.
            delete(code);
            Assert.Null(select(code));
            // Checks the listing by code through read, since the deleted row has no model left to
            // compare.
            Assert.DoesNotContain(selectAll(), r => read(r).Code == code);
            Assert.NotNull(select(otherCode));
            delete(otherCode);
        }

        /// <summary>
        /// Binds the pay-type change DAL into the byte-code round trip, projecting each row to
        /// (code, name).
        /// </summary>
        [Fact]
        public void ChangePayTypeRegistry() =>
            CodeRegistry((c, n) => ChangePayTypeDAL.Insert(c, n), c => ChangePayTypeDAL.Select(c), () => ChangePayTypeDAL.SelectAll(),
                (c, n) => ChangePayTypeDAL.Update(c, n), c => ChangePayTypeDAL.Delete(c), r => (r.ChangePayTypeCode, r.ChangePayTypeName));

        /// <summary>
        /// Passes no keyOf, so the Guid key check of the helper is skipped for this registry.
        /// </summary>
        [Fact]
        public void ChattelsActRegistry() =>
            GuidRegistry(n => ChattelsActDAL.Insert(n), k => ChattelsActDAL.Select(k), () => ChattelsActDAL.SelectAll(),
                (k, n) => ChattelsActDAL.Update(k, n), k => ChattelsActDAL.Delete(k), r => (r.ChattelsActID, r.ChattelsActName));

        /// <summary>
        /// Passes GCreatTypeID as keyOf, so the round trip also checks that the model carries the
        /// key the insert returned.
        /// </summary>
        [Fact]
        public void ChattelsCreatTypeRegistry() =>
            GuidRegistry(n => ChattelsCreatTypeDAL.Insert(n), k => ChattelsCreatTypeDAL.Select(k), () => ChattelsCreatTypeDAL.SelectAll(),
                (k, n) => ChattelsCreatTypeDAL.Update(k, n), k => ChattelsCreatTypeDAL.Delete(k), r => (r.CreatTypeID, r.CreatTypeName), r => r.GCreatTypeID);

        [Fact]
        public void ChattelsDivisionRegistry() =>
            GuidRegistry(n => ChattelsDivisionDAL.Insert(n), k => ChattelsDivisionDAL.Select(k), () => ChattelsDivisionDAL.SelectAll(),
                (k, n) => ChattelsDivisionDAL.Update(k, n), k => ChattelsDivisionDAL.Delete(k), r => (r.DivisionID, r.DivisionName), r => r.GDivisionID);

        [Fact]
        public void ChattelsPlaceRegistry()
        {
            // The first 10 hex digits of a new Guid in "N" form, which has no hyphens; the room's
            // code extends it, so a StartsWith filter finds exactly the two places this test made.
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            // Guid.Empty as parent makes the building a top-level place; the room is then inserted
            // under the building's key.
            Guid building = ChattelsPlaceDAL.Insert(Unique("ساختمان"), code, Guid.Empty);
            Guid room = ChattelsPlaceDAL.Insert(Unique("اتاق"), code + "01", building);

            var read = ChattelsPlaceDAL.Select(room);
            Assert.True(read.ChattelsPlaceID > 0);
            Assert.Equal((room, code + "01", building), (read.GChattelsPlaceID, read.ChattelsPlaceCode, read.GChattelsPlaceParentID));
            // A top-level place reads back with Guid.Empty as its parent.
            Assert.Equal(Guid.Empty, ChattelsPlaceDAL.Select(building).GChattelsPlaceParentID);
            var all = ChattelsPlaceDAL.SelectAll().Where(p => p.ChattelsPlaceCode.StartsWith(code)).ToList();
            // The filtered listing must return the building before the room, so this also pins the
            // order in which SelectAll returns these two rows.
            Assert.Equal(new[] { building, room }, all.Select(p => p.GChattelsPlaceID));
            // The room's name in the listing must match the name from the single select.
            Assert.Equal(read.ChattelsPlaceName, all[1].ChattelsPlaceName);

            // Update sends the parent under its own name: the room moves to the top.
            ChattelsPlaceDAL.Update(room, "انبار", code + "02", Guid.Empty);
            read = ChattelsPlaceDAL.Select(room);
            Assert.Equal(("انبار", code + "02", Guid.Empty), (read.ChattelsPlaceName, read.ChattelsPlaceCode, read.GChattelsPlaceParentID));
            // Updating the room leaves its former parent's code as it was.
            Assert.Equal(code, ChattelsPlaceDAL.Select(building).ChattelsPlaceCode);

            ChattelsPlaceDAL.Delete(room);
            Assert.Null(ChattelsPlaceDAL.Select(room));
            // Deleting the room removes only that row; the building is deleted last so nothing of
            // this test remains.
            Assert.NotNull(ChattelsPlaceDAL.Select(building));
            ChattelsPlaceDAL.Delete(building);
        }

        [Fact]
        public void ChattelsTransferableRegistry() =>
            CodeRegistry((c, n) => ChattelsTransferableDAL.Insert(c, n), c => ChattelsTransferableDAL.Select(c), () => ChattelsTransferableDAL.SelectAll(),
                (c, n) => ChattelsTransferableDAL.Update(c, n), c => ChattelsTransferableDAL.Delete(c), r => (r.TransferableCode, r.TransferableName));

        [Fact]
        public void DemolTypeRegistry() =>
            CodeRegistry((c, n) => DemolTypeDAL.Insert(c, n), c => DemolTypeDAL.Select(c), () => DemolTypeDAL.SelectAll(),
                (c, n) => DemolTypeDAL.Update(c, n), c => DemolTypeDAL.Delete(c), r => (r.DemolTypeCode, r.DemolTypeName));

        [Fact]
        public void DocumentRegistry() =>
            GuidRegistry(n => DocumentDAL.Insert(n), k => DocumentDAL.Select(k), () => DocumentDAL.SelectAll(),
                (k, n) => DocumentDAL.Update(k, n), k => DocumentDAL.Delete(k), r => (r.DocumentID, r.DocumentName), r => r.GDocumentID);

        [Fact]
        public void ExitOfOrganizationRegistry() =>
            GuidRegistry(n => ExitOfOrganizationDAL.Insert(n), k => ExitOfOrganizationDAL.Select(k), () => ExitOfOrganizationDAL.SelectAll(),
                (k, n) => ExitOfOrganizationDAL.Update(k, n), k => ExitOfOrganizationDAL.Delete(k), r => (r.ExitOfOrganizationID, r.ExitOfOrganizationName), r => r.GExitOfOrganizationID);

        [Fact]
        public void CodeThatIsTakenIsRejectedAndKeepsItsName()
        {
            // The same pattern runs for each of the three byte-code registries: take a free code,
            // insert, try the same code again, then delete.
            byte pay = FreeCode(ChangePayTypeDAL.SelectAll().Select(r => r.ChangePayTypeCode));
            ChangePayTypeDAL.Insert(pay, "اول");
            // The second insert with a taken code must fail at the database with SqlException.
            Assert.Throws<SqlException>(() => ChangePayTypeDAL.Insert(pay, "دوم"));
            // Only for the pay-type registry, the name read back shows the failed insert did not
            // overwrite the first row.
            Assert.Equal("اول", ChangePayTypeDAL.Select(pay).ChangePayTypeName);
            ChangePayTypeDAL.Delete(pay);

            byte transferable = FreeCode(ChattelsTransferableDAL.SelectAll().Select(r => r.TransferableCode));
            ChattelsTransferableDAL.Insert(transferable, "اول");
            Assert.Throws<SqlException>(() => ChattelsTransferableDAL.Insert(transferable, "دوم"));
            ChattelsTransferableDAL.Delete(transferable);

            byte demol = FreeCode(DemolTypeDAL.SelectAll().Select(r => r.DemolTypeCode));
            DemolTypeDAL.Insert(demol, "اول");
            Assert.Throws<SqlException>(() => DemolTypeDAL.Insert(demol, "دوم"));
            DemolTypeDAL.Delete(demol);
        }

        /// <summary>
        /// Every job on the caller's connection and transaction: a select leaves the connection
        /// usable for the next command, and the rollback takes every row back.
        /// </summary>
        [Fact]
        public void CallerTransactionCarriesEveryRegistryAndRollsBack()
        {
            // Free codes are picked before the connection opens, through calls that take no
            // connection, so the transaction holds only the rows inserted below.
            byte pay = FreeCode(ChangePayTypeDAL.SelectAll().Select(r => r.ChangePayTypeCode));
            byte transferable = FreeCode(ChattelsTransferableDAL.SelectAll().Select(r => r.TransferableCode));
            byte demol = FreeCode(DemolTypeDAL.SelectAll().Select(r => r.DemolTypeCode));
            // The using declaration disposes the connection when the method ends, after the
            // rollback and the checks that follow it.
            using var c = Db.Open();
            var t = c.BeginTransaction();

            // Every call here takes the connection and transaction; a read followed by more
            // commands on the same connection shows that each read finishes before the next
            // command starts.
            ChangePayTypeDAL.Insert(pay, "پ", c, t);
            Assert.NotNull(ChangePayTypeDAL.Select(pay, c, t));
            Assert.NotEmpty(ChangePayTypeDAL.SelectAll(c, t));
            ChangePayTypeDAL.Update(pay, "پ2", c, t);
            ChattelsTransferableDAL.Insert(transferable, "ت", c, t);
            Assert.NotNull(ChattelsTransferableDAL.Select(transferable, c, t));
            Assert.NotEmpty(ChattelsTransferableDAL.SelectAll(c, t));
            ChattelsTransferableDAL.Update(transferable, "ت2", c, t);
            DemolTypeDAL.Insert(demol, "د", c, t);
            Assert.NotNull(DemolTypeDAL.Select(demol, c, t));
            Assert.NotEmpty(DemolTypeDAL.SelectAll(c, t));
            DemolTypeDAL.Update(demol, "د2", c, t);

            Guid act = ChattelsActDAL.Insert("ع", c, t);
            Assert.NotNull(ChattelsActDAL.Select(act, c, t));
            Assert.NotEmpty(ChattelsActDAL.SelectAll(c, t));
            ChattelsActDAL.Update(act, "ع2", c, t);
            Guid creat = ChattelsCreatTypeDAL.Insert("ا", c, t);
            Assert.NotNull(ChattelsCreatTypeDAL.Select(creat, c, t));
            Assert.NotEmpty(ChattelsCreatTypeDAL.SelectAll(c, t));
            ChattelsCreatTypeDAL.Update(creat, "ا2", c, t);
            Guid division = ChattelsDivisionDAL.Insert("ب", c, t);
            Assert.NotNull(ChattelsDivisionDAL.Select(division, c, t));
            Assert.NotEmpty(ChattelsDivisionDAL.SelectAll(c, t));
            ChattelsDivisionDAL.Update(division, "ب2", c, t);
            // The place code is tagged so it does not collide with existing codes; the update then
            // rewrites it to "P" within the transaction.
            Guid place = ChattelsPlaceDAL.Insert("م", "P" + Db.Tag(), Guid.Empty, c, t);
            Assert.NotNull(ChattelsPlaceDAL.Select(place, c, t));
            Assert.NotEmpty(ChattelsPlaceDAL.SelectAll(c, t));
            ChattelsPlaceDAL.Update(place, "م2", "P", Guid.Empty, c, t);
            Guid document = DocumentDAL.Insert("س", c, t);
            Assert.NotNull(DocumentDAL.Select(document, c, t));
            Assert.NotEmpty(DocumentDAL.SelectAll(c, t));
            DocumentDAL.Update(document, "س2", c, t);
            Guid exit = ExitOfOrganizationDAL.Insert("خ", c, t);
            Assert.NotNull(ExitOfOrganizationDAL.Select(exit, c, t));
            Assert.NotEmpty(ExitOfOrganizationDAL.SelectAll(c, t));
            ExitOfOrganizationDAL.Update(exit, "خ2", c, t);
            // The exit row is inserted and deleted within the transaction, so its select returns
            // null before the rollback.
            ExitOfOrganizationDAL.Delete(exit, c, t);
            Assert.Null(ExitOfOrganizationDAL.Select(exit, c, t));

            // The rollback undoes every insert, update and delete made on t.
            t.Rollback();
            // These selects take no connection argument and run outside the rolled-back
            // transaction, so each inserted key must now find no row.
            Assert.Null(ChangePayTypeDAL.Select(pay));
            Assert.Null(ChattelsTransferableDAL.Select(transferable));
            Assert.Null(DemolTypeDAL.Select(demol));
            Assert.Null(ChattelsActDAL.Select(act));
            Assert.Null(ChattelsCreatTypeDAL.Select(creat));
            Assert.Null(ChattelsDivisionDAL.Select(division));
            Assert.Null(ChattelsPlaceDAL.Select(place));
            Assert.Null(DocumentDAL.Select(document));
        }
    }
}
