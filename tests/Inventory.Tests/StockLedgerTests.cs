/*
 * Tests the stock ledger business classes against a shared database. The areas covered are opening
 * stock, ledger rows, average and last buy prices, transfer pricing, virtual stock checks, group
 * names, serials, serial changes, standard prices and order points. Each test makes its own goods,
 * stores and operations with fresh Guids, so its rows can be told apart from data left by other
 * tests. Writes go through the BLL classes. Results are read back through those classes or checked
 * with direct SQL through DatabaseFixture.Scalar. The price assertions depend on the TotalPrice
 * rule in Row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Tests in the xUnit collection named Database run one at a time with the other classes in
    /// that collection, which share the same database.
    /// </summary>
    [Collection("Database")]
    public class StockLedgerTests
    {
        /// <summary>
        /// Every row and call in this class uses this year, and the asserted opening stock date is
        /// the first day of it.
        /// </summary>
        private const int Year = 1403;
        /// <summary>
        /// Kind written on the Varede rows that prices are taken from; serial operations and the
        /// exclusion argument of GetAveragePrice pass it too.
        /// </summary>
        private const byte Receipt = 135;

        /// <summary>Writes a good, as the goods screen would, and returns its key; its KalaNo is returned in KalaNo.</summary>
        private static Guid NewKala(out string KalaNo)
        {
            Guid Id = Guid.NewGuid();
            // KalaNo is "K" plus the first eight hex digits of the new key, so tests can match it
            // against the ECode of returned errors.
            KalaNo = "K" + Id.ToString("N").Substring(0, 8);
            // Only GKalaID, KalaNo and KalaName are set, written straight to the Kala table.
            DatabaseFixture.Scalar("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, @No, 'kala')", new SqlParameter("@Id", Id), new SqlParameter("@No", KalaNo));
            return Id;
        }

        /// <summary>
        /// For tests that never look at the KalaNo.
        /// </summary>
        private static Guid NewKala()
        {
            return NewKala(out _);
        }

        /// <summary>
        /// Builds an unsaved ledger row with OperNo "1" and FinancialYear Year; TotalPrice is
        /// UnitPrice times the moved quantity, so 3 Varede at 25 gives 75, and a row without a
        /// price totals 0.
        /// </summary>
        private static SanadKalaEntity Row(Guid Good, Guid Inv, Guid Oper, byte Kind, string Date, decimal Varede, decimal Sadere, decimal UnitPrice = 0)
        {
            return new SanadKalaEntity { GKalaID = Good, GInvID = Inv, GOperID = Oper, OperKind = Kind, OperDate = Date, FinancialYear = Year, OperNo = "1",
                Varede = Varede, Sadere = Sadere, UnitPrice = UnitPrice, TotalPrice = UnitPrice * (Varede + Sadere) };
        }

        private static int Count(string Sql, Guid Id)
        {
            return Convert.ToInt32(DatabaseFixture.Scalar(Sql, new SqlParameter("@Id", Id)));
        }

        [Fact]
        public void OpeningStockIsWrittenWithLedgerRowsAndSerialsUpdatedListedAndDeleted()
        {
            Guid Inv = Guid.NewGuid(), K1 = NewKala(), K2 = NewKala(), K3 = NewKala();
            SanadKalaBLL Sanad = new SanadKalaBLL();
            InvKalaBLL Bll = new InvKalaBLL();
            // The first call writes 9 at 1 for K1 and the second call for the same store replaces
            // it: the ledger below holds two rows and K1's Varede is 2, not 9 or 11.
            Sanad.InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = K1, Quantity = 9, UnitPrice = 1 } }, Inv, Year);
            Sanad.InsertInvKala(new List<InvKalaEntity>
            {
                new InvKalaEntity { GKalaID = K1, Quantity = 2, UnitPrice = 100, LstSerials = { new KalaSerialModel { SerialNo = "S1" }, new KalaSerialModel { SerialNo = "S2" } } },
                new InvKalaEntity { GKalaID = K2, Quantity = 5, UnitPrice = 10 }
            }, Inv, Year);

            // Opening rows are read with the store key, since InsertInvKala writes them with the
            // store as their GOperID.
            List<SanadKalaEntity> Ledger = Sanad.SelectAllByGOperID(Inv);
            Assert.Equal(2, Ledger.Count);
            SanadKalaEntity First = Ledger.Single(r => r.GKalaID == K1);
            // Opening stock is written as kind 132 dated the first day of Year, and its TotalPrice
            // is Quantity times UnitPrice: 2 × 100 = 200.
            Assert.Equal(132, (int)First.OperKind);
            Assert.Equal("1403/01/01", First.OperDate);
            Assert.Equal(2m, First.Varede);
            Assert.Equal(200m, First.TotalPrice);

            // SelectAllForTransfer lists opening rows of every store for the year, so the result
            // is filtered to this test's store.
            List<InvKalaEntity> Listed = Bll.SelectAllForTransfer(Year).Where(i => i.GInvID == Inv).ToList();
            Assert.Equal(2, Listed.Count);
            // Serials attached through LstSerials come back on the listed row; K2, given none, has
            // SerialCount 0.
            Assert.Equal(new[] { "S1", "S2" }, Listed.Single(i => i.GKalaID == K1).LstSerials.Select(s => s.SerialNo).OrderBy(s => s));
            Assert.Equal(0, Listed.Single(i => i.GKalaID == K2).SerialCount);

            // InsertUpdateInvKala updates K2 in place from 5 to 7 and adds K3 with one serial,
            // while K1, absent from the list, is kept, giving three rows.
            Bll.InsertUpdateInvKala(new List<InvKalaEntity>
            {
                new InvKalaEntity { GInvID = Inv, GKalaID = K2, FinancialYear = Year, Quantity = 7, UnitPrice = 10 },
                new InvKalaEntity { GInvID = Inv, GKalaID = K3, FinancialYear = Year, Quantity = 1, UnitPrice = 50, LstSerials = { new KalaSerialModel { SerialNo = "S3" } } }
            });
            Listed = Bll.SelectAllForTransfer(Year).Where(i => i.GInvID == Inv).ToList();
            Assert.Equal(3, Listed.Count);
            Assert.Equal(7m, Listed.Single(i => i.GKalaID == K2).Quantity);
            Assert.Equal(1, Listed.Single(i => i.GKalaID == K3).SerialCount);
            // True once the store has opening rows.
            Assert.True(Bll.SelectByGInvIDTop(new InvModel { GInvID = Inv }));

            // Clears the store's opening rows, its ledger rows and both serial tables, the last
            // two checked directly by SQL.
            Bll.DeleteInvKala(Inv, Year);
            Assert.DoesNotContain(Bll.SelectAllForTransfer(Year), i => i.GInvID == Inv);
            Assert.Empty(Sanad.SelectAllByGOperID(Inv));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM KalaSerial WHERE GInvID = @Id", Inv));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM Serial WHERE GInvID = @Id", Inv));
        }

        [Fact]
        public void LedgerRowsAreWrittenAndReadByOperation()
        {
            Guid Good = NewKala(), Inv = Guid.NewGuid(), Oper = Guid.NewGuid();
            SanadKalaBLL Bll = new SanadKalaBLL();
            // The second row shares good and store but has another operation key and no price, so
            // reading by Oper must return only the first.
            Bll.InsertSanadKala(new List<SanadKalaEntity> { Row(Good, Inv, Oper, Receipt, "1403/02/01", 3, 0, 25), Row(Good, Inv, Guid.NewGuid(), Receipt, "1403/02/01", 1, 0) });

            SanadKalaEntity Read = Assert.Single(Bll.SelectAllByGOperID(Oper));
            // Row never sets GSanadKalaID, so a non-empty key shows the insert assigned one.
            Assert.NotEqual(Guid.Empty, Read.GSanadKalaID);
            Assert.Equal(Inv, Read.GInvID);
            Assert.Equal(3m, Read.Varede);
            Assert.Equal(25m, Read.UnitPrice);
            Assert.Equal(75m, Read.TotalPrice);
            Assert.Equal("1403/02/01", Read.OperDate);
        }

        [Fact]
        public void AveragePriceIsTheInPricesOverTheInQuantitiesUpToTheDate()
        {
            Guid Good = NewKala(), InvA = Guid.NewGuid(), InvB = Guid.NewGuid(), Oper2 = Guid.NewGuid();
            // By Row the totals are 200, 450, 1000, 10000 and 999. The 10-unit row dated after the
            // query date and the Sadere-only row with its 999 must both be left out, or the store
            // average would not be 130.
            new SanadKalaBLL().InsertSanadKala(new List<SanadKalaEntity>
            {
                Row(Good, InvA, Guid.NewGuid(), Receipt, "1403/01/10", 2, 0, 100),
                Row(Good, InvA, Oper2, Receipt, "1403/02/10", 3, 0, 150),
                Row(Good, InvB, Guid.NewGuid(), Receipt, "1403/01/15", 5, 0, 200),
                Row(Good, InvA, Guid.NewGuid(), Receipt, "1403/05/01", 10, 0, 1000),
                Row(Good, InvA, Guid.NewGuid(), 134, "1403/02/20", 0, 1, 999)
            });
            Kala Bll = new Kala();

            Assert.Equal(130m, Bll.GetAveragePrice(Good, InvA, "1403/03/01", Guid.Empty, 0, Year));   // (200 + 450) / 5
            Assert.Equal(165m, Bll.GetAveragePrice(Good, "1403/03/01", Guid.Empty, 0, Year));         // (200 + 450 + 1000) / 10
            Assert.Equal(100m, Bll.GetAveragePrice(Good, InvA, "1403/03/01", Oper2, Receipt, Year));  // the operation priced left out
            // A query date before any receipt finds no Varede, and the average comes back as 0.
            Assert.Equal(0m, Bll.GetAveragePrice(Good, InvA, "1403/01/01", Guid.Empty, 0, Year));
        }

        [Fact]
        public void LastBuyPriceIsTheLastReceiptUpToTheDate()
        {
            Guid Good = NewKala(), Inv = Guid.NewGuid();
            // Up to the query date the latest row is the 130 one, but it carries only Sadere with
            // kind 134, so the answer is the 120 receipt; the 150 receipt lies after the date.
            new SanadKalaBLL().InsertSanadKala(new List<SanadKalaEntity>
            {
                Row(Good, Inv, Guid.NewGuid(), Receipt, "1403/01/10", 1, 0, 100),
                Row(Good, Inv, Guid.NewGuid(), Receipt, "1403/03/10", 1, 0, 120),
                Row(Good, Inv, Guid.NewGuid(), 134, "1403/03/20", 0, 1, 130),
                Row(Good, Inv, Guid.NewGuid(), Receipt, "1403/06/01", 1, 0, 150)
            });
            Kala Bll = new Kala();

            // Values come back as strings keyed by column name, so UnitPrice is parsed before
            // comparing; with no receipt up to the date the dictionary is empty.
            Dictionary<string, string> Last = Bll.GetLastBuyPrice(Good, "1403/04/01");
            Assert.Equal(120m, decimal.Parse(Last["UnitPrice"]));
            Assert.Equal("1403/03/10", Last["OperDate"]);
            Assert.Empty(Bll.GetLastBuyPrice(Good, "1403/01/01"));
        }

        [Fact]
        public void TransferIsPricedAtTheSourceAverageAndGoodsWithoutPriceAreReported()
        {
            // Unpriced keeps its KalaNo because the error for it is identified by ECode.
            Guid Priced = NewKala(), Unpriced = NewKala(out string UnpricedNo), InvA = Guid.NewGuid(), InvB = Guid.NewGuid(), Transfer = Guid.NewGuid();
            const byte TransferKind = 133;
            SanadKalaBLL Sanad = new SanadKalaBLL();
            // Priced has a receipt of 4 at 100 in InvA, so its source average is 100; Unpriced has
            // no receipt anywhere, so its average is 0. Each good moves as a Sadere row in InvA
            // and a Varede row in InvB under the same operation key.
            Sanad.InsertSanadKala(new List<SanadKalaEntity>
            {
                Row(Priced, InvA, Guid.NewGuid(), Receipt, "1403/01/10", 4, 0, 100),
                Row(Priced, InvA, Transfer, TransferKind, "1403/02/01", 0, 2), Row(Priced, InvB, Transfer, TransferKind, "1403/02/01", 2, 0),
                Row(Unpriced, InvA, Transfer, TransferKind, "1403/02/01", 0, 1), Row(Unpriced, InvB, Transfer, TransferKind, "1403/02/01", 1, 0)
            });

            // Both rows of each good get the source store's average, 2 × 100 = 200 for Priced; a
            // good averaging 0 stays unpriced and is returned as an error whose ECode is its
            // KalaNo.
            List<ErrorEntity> Errors = new Kala().SetTransferPrice(new TransferModel { GTransferID = Transfer, FinancialYear = Year }, TransferKind);

            Assert.Equal(UnpricedNo, Assert.Single(Errors).ECode);
            List<SanadKalaEntity> Rows = Sanad.SelectAllByGOperID(Transfer);
            Assert.All(Rows.Where(r => r.GKalaID == Priced), r => { Assert.Equal(100m, r.UnitPrice); Assert.Equal(200m, r.TotalPrice); });
            Assert.All(Rows.Where(r => r.GKalaID == Unpriced), r => Assert.Equal(0m, r.UnitPrice));
        }

        [Fact]
        public void VirtualStockCheckReportsEachMovementThatWouldMakeStockNegative()
        {
            Guid Good = NewKala(out string KalaNo), Other = NewKala(), Inv = Guid.NewGuid();
            // Kept in a variable so the last check can pass it as a deleted row.
            SanadKalaEntity In = Row(Good, Inv, Guid.NewGuid(), Receipt, "1403/01/10", 5, 0, 10);
            new SanadKalaBLL().InsertSanadKala(new List<SanadKalaEntity> { In, Row(Other, Inv, Guid.NewGuid(), Receipt, "1403/01/10", 1, 0, 10) });
            Kala Bll = new Kala();
            List<ErrorEntity> Warnings = new List<ErrorEntity>();
            List<SanadKalaEntity> None = new List<SanadKalaEntity>();

            // Stock is 5, so a Sadere of 3 leaves 2 and nothing is reported.
            Assert.Empty(Bll.CheckVirtualMojoodi(None, new List<SanadKalaEntity> { Row(Good, Inv, Guid.NewGuid(), 134, "1403/02/01", 0, 3) }, Year, Guid.Empty, 134, 0, ref Warnings));

            // The Sadere rows are applied in turn, 5 − 4 = 1 and then 1 − 4 = −3, so only the
            // second movement goes negative and its EDesc carries the 3. Other, with 1 in and 1
            // out, ends at 0 and is not reported.
            List<ErrorEntity> Errors = Bll.CheckVirtualMojoodi(None, new List<SanadKalaEntity>
            {
                Row(Good, Inv, Guid.NewGuid(), 134, "1403/02/01", 0, 4), Row(Good, Inv, Guid.NewGuid(), 134, "1403/02/02", 0, 4),
                Row(Other, Inv, Guid.NewGuid(), 134, "1403/02/01", 0, 1)
            }, Year, Guid.Empty, 134, 0, ref Warnings);
            ErrorEntity Error = Assert.Single(Errors);
            Assert.Equal(KalaNo, Error.ECode);
            Assert.Contains("3", Error.EDesc);

            // deleting the receipt leaves no stock for the issue; with negative stock allowed (Kind 1) that is a warning
            Assert.Empty(Bll.CheckVirtualMojoodi(new List<SanadKalaEntity> { In }, new List<SanadKalaEntity> { Row(Good, Inv, Guid.NewGuid(), 134, "1403/02/01", 0, 1) }, Year, Guid.Empty, 134, 1, ref Warnings));
            // The first two checks added nothing to Warnings, since after the third it holds
            // exactly one entry, for Good's KalaNo.
            Assert.Equal(KalaNo, Assert.Single(Warnings).ECode);
        }

        [Fact]
        public void TopGroupNameJoinsTheNamesOfTheLevelsOfTheCode()
        {
            // GroupKalaLenght gives how many digits each group level adds. A row with 2, 3 and 3
            // is written only when the table is empty, and the test then uses whatever row
            // SelectAll returns first.
            if (Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM GroupKalaLenght")) == 0)
                DatabaseFixture.Scalar("INSERT INTO GroupKalaLenght (Id, GroupKala1, GroupKala2, GroupKala3, GroupKala4, GroupKala5, GroupKala6) VALUES (@Id, 2, 3, 3, 0, 0, 0)", new SqlParameter("@Id", Guid.NewGuid()));
            GroupKalaLenghtModel Lengths = Inventory.Data.GroupKalaLenghtDAL.SelectAll()[0];
            Random Random = new Random();
            // Random digits make a clash with group codes left by earlier runs unlikely.
            string Digits(int Length) => string.Concat(Enumerable.Range(0, Length).Select(_ => Random.Next(10)));
            // Code2 extends Code1 by the second level's length, so Code1 is its top level; with
            // lengths 2 and 3 a pair could be "47" and "47305".
            string Code1 = Digits(Lengths.GroupKala1), Code2 = Code1 + Digits(Lengths.GroupKala2);
            foreach (var Group in new[] { (Code1, "Top"), (Code2, "Sub") })
                DatabaseFixture.Scalar("INSERT INTO KalaGroup (GGroupID, GroupCode, GroupName) VALUES (@Id, @Code, @Name)",
                    new SqlParameter("@Id", Guid.NewGuid()), new SqlParameter("@Code", Group.Item1), new SqlParameter("@Name", Group.Item2));

            // GetTopGroupName finds the group for each level prefix of the code and joins their
            // names with " - ", top level first.
            Assert.Equal("Top - Sub", new Kala().GetTopGroupName(Code2));
        }

        [Fact]
        public void SerialsAreAddedReadUpdatedAndDeletedOnlyWhileNoOtherOperationUsesThem()
        {
            Guid Good = NewKala(out string KalaNo), Inv = Guid.NewGuid(), Oper = Guid.NewGuid();
            KalaSerialBLL Bll = new KalaSerialBLL();
            // Builds an unsaved Varede serial of 1 for this test's good, store and operation.
            KalaSerialModel NewSerial(string No) => new KalaSerialModel { GKalaID = Good, GInvID = Inv, SerialNo = No, SerialDate = "1403/02/01", Varede = 1, GOperID = Oper, OperKind = Receipt };
            // Both serials are written under operation Oper with kind Receipt.
            Bll.Insert(new List<KalaSerialModel> { NewSerial("A1"), NewSerial("A2") }, Receipt, Oper);
            Assert.Equal(2, Bll.SelectAll().Count(s => s.GKalaID == Good));

            KalaSerialModel Serial = NewSerial("B1");
            // Update replaces the operation's serials with the list given, so only B1 remains for
            // the good; the call fills in Serial.GKalaSerialID, which the next lines read by.
            Bll.Update(new List<KalaSerialModel> { Serial }, Receipt, Oper);
            KalaSerialModel Read = Assert.Single(Bll.SelectAll(), s => s.GKalaID == Good);
            Assert.Equal("B1", Bll.Select(new KalaSerialModel { GKalaSerialID = Serial.GKalaSerialID }).SerialNo);
            // KalaNo on the read serial comes from the Kala row written by NewKala.
            Assert.Equal(KalaNo, Read.KalaNo);
            Assert.Empty(Bll.SelectSerialWithoutMojodi(new List<KalaSerialModel> { Serial }));

            // an issue order takes the serial out of the store: it has no stock left, and can't be deleted
            Guid Usage = Guid.NewGuid();
            // A Sadere of 1 for the serial under another operation, written directly to Serial,
            // leaves it with stock 0 and in use outside Oper.
            DatabaseFixture.Scalar("INSERT INTO Serial (GSerialID, GKalaSerialID, GKalaID, GInvID, GOperID, OperKind, SerialDate, Varede, Sadere) VALUES (@Id, @Serial, @Good, @Inv, @Oper, 134, '1403/03/01', 0, 1)",
                new SqlParameter("@Id", Usage), new SqlParameter("@Serial", Serial.GKalaSerialID), new SqlParameter("@Good", Good), new SqlParameter("@Inv", Inv), new SqlParameter("@Oper", Guid.NewGuid()));
            // Two entries now come back, and the second carries the serial number in ECode1.
            List<ErrorEntity> Used = Bll.SelectSerialWithoutMojodi(new List<KalaSerialModel> { Serial });
            Assert.Equal(2, Used.Count);
            Assert.Equal("B1", Used[1].ECode1);
            // Delete returns false and leaves the serial in place while another operation's row
            // refers to it.
            Assert.False(Bll.Delete(Serial.GKalaSerialID));
            Assert.NotNull(Bll.Select(Serial));

            // Once the usage row is removed Delete succeeds, and the serial's own Serial rows go
            // with it.
            DatabaseFixture.Scalar("DELETE FROM Serial WHERE GSerialID = @Id", new SqlParameter("@Id", Usage));
            Assert.True(Bll.Delete(Serial.GKalaSerialID));
            Assert.Null(Bll.Select(Serial));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM Serial WHERE GKalaSerialID = @Id", Serial.GKalaSerialID));

            // DeleteByGKalaID removes every serial of the good and their Serial rows in one call.
            Bll.Insert(new List<KalaSerialModel> { NewSerial("C1"), NewSerial("C2") }, Receipt, Oper);
            Assert.True(Bll.DeleteByGKalaID(Good));
            Assert.DoesNotContain(Bll.SelectAll(), s => s.GKalaID == Good);
            Assert.Equal(0, Count("SELECT COUNT(*) FROM Serial WHERE GKalaID = @Id", Good));
        }

        [Fact]
        public void SerialChangeRenumbersItsSerialsUntilUpdatedOrDeleted()
        {
            Guid Good = NewKala(), Oper = Guid.NewGuid();
            // The key stays empty until Insert fills it in; the change detail below reads it after
            // the insert.
            KalaSerialModel Serial = new KalaSerialModel { GKalaID = Good, GInvID = Guid.NewGuid(), SerialNo = "OLD", SerialDate = "1403/02/01", Varede = 1 };
            KalaSerialBLL Serials = new KalaSerialBLL();
            Serials.Insert(new List<KalaSerialModel> { Serial }, Receipt, Oper);
            ChangeSerialBLL Bll = new ChangeSerialBLL();
            ChangeSerialModel Change = new ChangeSerialModel { ChangeSerialDate = "1399/07/15", LstSerials = { new ChangeSerialDetailModel { GKalaSerialID = Serial.GKalaSerialID, NewSerialNo = "NEW" } } };

            // Insert renames the serial at once, stores its previous number on the detail and
            // returns the change key.
            Guid Id = Bll.Insert(Change);
            Assert.Equal("NEW", Serials.Select(Serial).SerialNo);
            ChangeSerialDetailModel Detail = Assert.Single(Bll.Select(new ChangeSerialModel { GChangeSerialID = Id }).LstSerials);
            Assert.Equal("OLD", Detail.OldSerialNo);
            // SelectAll filters by a date range: the change is found in the month holding its date
            // and not in the next.
            Assert.Contains(Bll.SelectAll(Guid.Empty, "1399/07/01", "1399/07/30"), c => c.GChangeSerialID == Id);
            Assert.DoesNotContain(Bll.SelectAll(Guid.Empty, "1399/08/01", "1399/08/30"), c => c.GChangeSerialID == Id);

            // Editing renames the serial again, but OldSerialNo stays the number from before the
            // change was first made, not the NEW it replaced.
            Change.LstSerials[0].NewSerialNo = "NEWER";
            Bll.Update(Change);
            Assert.Equal("NEWER", Serials.Select(Serial).SerialNo);
            Assert.Equal("OLD", Assert.Single(Bll.Select(Change).LstSerials).OldSerialNo);

            // Delete restores OldSerialNo on the serial and removes the change record.
            Bll.Delete(Change);
            Assert.Equal("OLD", Serials.Select(Serial).SerialNo);
            Assert.Null(Bll.Select(Change));
        }

        [Fact]
        public void SerialChangeWhoseEditFailsKeepsItsRecordAndTheNewNumbers()
        {
            KalaSerialModel Serial = new KalaSerialModel { GKalaID = NewKala(), GInvID = Guid.NewGuid(), SerialNo = "OLD", SerialDate = "1403/02/01", Varede = 1 };
            KalaSerialBLL Serials = new KalaSerialBLL();
            Serials.Insert(new List<KalaSerialModel> { Serial }, Receipt, Guid.NewGuid());
            ChangeSerialBLL Bll = new ChangeSerialBLL();
            ChangeSerialModel Change = new ChangeSerialModel { ChangeSerialDate = "1399/07/15", LstSerials = { new ChangeSerialDetailModel { GKalaSerialID = Serial.GKalaSerialID, NewSerialNo = "NEW" } } };
            Bll.Insert(Change);

            // The same detail twice makes Update throw SqlException. Afterwards the serial still
            // reads NEW and the record keeps one detail, so Update's deletes and writes are undone
            // together when it fails.
            Change.LstSerials.Add(Change.LstSerials[0]);
            Assert.Throws<SqlException>(() => Bll.Update(Change));
            Assert.Equal("NEW", Serials.Select(Serial).SerialNo);
            Assert.Single(Bll.Select(Change).LstSerials);
        }

        [Fact]
        public void StandardPricesAreWrittenReplacedAndDeletedByStoreAndYear()
        {
            Guid Inv = Guid.NewGuid(), K1 = NewKala(), K2 = NewKala();
            KalaStandardPriceBLL Bll = new KalaStandardPriceBLL();
            // Tells whether the store already has standard prices for the year: false before the
            // insert, true after, and false for the next year.
            Assert.False(Bll.IsDuplicateFinancialYear(Year, Inv));

            Bll.Insert(new List<KalaStandardPriceModel> { new KalaStandardPriceModel { GInvId = Inv, GKalaID = K1, FinancialYear = Year, Price = 100 }, new KalaStandardPriceModel { GInvId = Inv, GKalaID = K2, FinancialYear = Year, Price = 200 } });
            Assert.True(Bll.IsDuplicateFinancialYear(Year, Inv));
            Assert.False(Bll.IsDuplicateFinancialYear(Year + 1, Inv));
            // True for a good that has a standard price row.
            Assert.True(Bll.SelectByGKalaIDTop(new KalaModel { GKalaID = K2 }));

            // Update replaces the store's rows with the list given: K2's row is dropped and K1
            // moves to 150, leaving one row.
            Bll.Update(new List<KalaStandardPriceModel> { new KalaStandardPriceModel { GInvId = Inv, GKalaID = K1, FinancialYear = Year, Price = 150 } });
            Assert.Equal(1, Count("SELECT COUNT(*) FROM KalaStandardPrice WHERE GInvId = @Id", Inv));
            Assert.Equal(150m, Convert.ToDecimal(DatabaseFixture.Scalar("SELECT Price FROM KalaStandardPrice WHERE GInvId = @Id", new SqlParameter("@Id", Inv))));

            // Delete is keyed by store and year, so GKalaID is not set.
            Bll.Delete(new KalaStandardPriceModel { GInvId = Inv, FinancialYear = Year });
            Assert.False(Bll.IsDuplicateFinancialYear(Year, Inv));
        }

        [Fact]
        public void OrderPointsAreAddedAddedAsAGroupUpdatedAndDeleted()
        {
            Guid Inv = Guid.NewGuid(), Good = NewKala();
            KalaOrderPointBLL Bll = new KalaOrderPointBLL();
            KalaOrderPointModel Point = new KalaOrderPointModel { GInvID = Inv, GKalaID = Good, OrderPoint = 5, MaxInventory = 50, AutoOrder = true, BuyDeadLine = 3 };
            // Insert returns the new key, kept on Point so Update and Delete can find the row.
            Point.GKalaOrderPointId = Bll.Insert(Point);
            // Each grouped point has its own good, giving three points for the store.
            Bll.InsertGroup(new List<KalaOrderPointModel> { new KalaOrderPointModel { GInvID = Inv, GKalaID = NewKala(), OrderPoint = 1 }, new KalaOrderPointModel { GInvID = Inv, GKalaID = NewKala(), OrderPoint = 2 } });
            Assert.Equal(3, Count("SELECT COUNT(*) FROM KalaOrderPoint WHERE GInvID = @Id", Inv));

            Point.OrderPoint = 9;
            Point.MaxInventory = 90;
            Bll.Update(Point);
            Assert.Equal(9m, Convert.ToDecimal(DatabaseFixture.Scalar("SELECT OrderPoint FROM KalaOrderPoint WHERE GKalaOrderPointId = @Id", new SqlParameter("@Id", Point.GKalaOrderPointId))));
            Assert.Equal(90m, Convert.ToDecimal(DatabaseFixture.Scalar("SELECT MaxInventory FROM KalaOrderPoint WHERE GKalaOrderPointId = @Id", new SqlParameter("@Id", Point.GKalaOrderPointId))));

            // Only Point's row goes; the two grouped rows stay.
            Bll.Delete(Point);
            Assert.Equal(2, Count("SELECT COUNT(*) FROM KalaOrderPoint WHERE GInvID = @Id", Inv));
        }
    }
}
