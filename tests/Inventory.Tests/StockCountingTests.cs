/*
 * Tests stock countings against a live database: the sheet types they use, the countings with
 * their stores, goods, counts and serials, and the balancing entries that post ledger rows.
 * NewStoreWield builds countings for year 1402 with a fixed date and number. Count checks how many
 * child rows remain after deletes. The tests check numbering by InsertUpdate, cascading deletes
 * that spare ledger rows of other kinds, and parsing of typed counts by UpSert. Ledger rows are
 * read through SanadKalaBLL to check quantities, totals and incoming or outgoing side.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Being in the xUnit "Database" collection keeps this class from running in parallel with
    /// other classes of that collection.
    /// </summary>
    [Collection("Database")]
    public class StockCountingTests
    {
        private const int Year = 1402;
        /// <summary>
        /// Ledger rows of a counting carry this operation kind; balancing rows carry it too, and
        /// deleting a counting removes only rows of this kind.
        /// </summary>
        private const byte Counting = 139;

        /// <summary>
        /// Table and Key go into the SQL text as given, while Id is bound as a parameter.
        /// </summary>
        private static int Count(string Table, string Key, Guid Id)
        {
            return Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM " + Table + " WHERE " + Key + " = @Id", new SqlParameter("@Id", Id)));
        }

        /// <summary>
        /// Type defaults to the empty Guid, meaning no sheet type.
        /// </summary>
        private static StoreWieldModel NewStoreWield(Guid Company, Guid Type = default(Guid))
        {
            return new StoreWieldModel { GStoreWieldID = Guid.NewGuid(), GCompanyID = Company, FinancialYear = Year, DateRegister = "1402/12/20", StoreWieldNumber = 1, GStoreWieldTypeCode = Type, CountingTypeCode = 1, StoreWieldDesc = "first" };
        }

        [Fact]
        public void SheetTypeIsAddedReadListedEditedAndDeletedOnlyWhileNoCountingUsesIt()
        {
            StoreWieldTypeBLL Bll = new StoreWieldTypeBLL();
            StoreWieldTypeModel Type = new StoreWieldTypeModel { StoreWieldTypeTitle = "full", GCompanyID = Guid.NewGuid() };
            Type.GStoreWieldTypeCode = Bll.Insert(Type);
            Assert.Contains(Bll.SelectAll(), t => t.GStoreWieldTypeCode == Type.GStoreWieldTypeCode);

            Type.StoreWieldTypeTitle = "partial";
            Bll.Update(Type);
            Assert.Equal("partial", Bll.Select(Type).StoreWieldTypeTitle);

            StoreWieldModel Used = NewStoreWield(Type.GCompanyID, Type.GStoreWieldTypeCode);
            new StoreWieldBLL().Insert(Used);
            // While a counting uses the type, Delete leaves it in place without throwing.
            Bll.Delete(Type);
            Assert.NotNull(Bll.Select(Type));

            // With the counting gone, the same Delete now removes the type.
            new StoreWieldBLL().Delete(Used);
            Bll.Delete(Type);
            Assert.Null(Bll.Select(Type));
        }

        [Fact]
        public void CountingIsAddedReadListedByCompanyAndYearEditedAndDeleted()
        {
            StoreWieldBLL Bll = new StoreWieldBLL();
            StoreWieldModel SW = NewStoreWield(Guid.NewGuid());
            SW.StoreWieldNo = "0000000007";
            // Insert returns the id the caller set rather than a new one.
            Assert.Equal(SW.GStoreWieldID, Bll.Insert(SW));
            Assert.Contains(Bll.SelectAll(SW.GCompanyID, Year), s => s.GStoreWieldID == SW.GStoreWieldID);
            // Listing filters by year as well as company, so the next year is empty.
            Assert.Empty(Bll.SelectAll(SW.GCompanyID, Year + 1));

            SW.StoreWieldDesc = "second";
            Bll.Update(SW);
            StoreWieldModel Read = Bll.Select(SW);
            Assert.Equal("second", Read.StoreWieldDesc);
            // A number set by the caller survives Update.
            Assert.Equal("0000000007", Read.StoreWieldNo);

            Bll.Delete(SW);
            Assert.Null(Bll.Select(SW));
        }

        [Fact]
        public void InsertUpdateNumbersANewCountingWithItsStoresAndKeepsTheNumberOfAnExistingOne()
        {
            StoreWieldBLL Bll = new StoreWieldBLL();
            StoreWieldModel First = NewStoreWield(Guid.NewGuid()), Second = NewStoreWield(First.GCompanyID);
            First.LstStoreWieldDetailInv.Add(new StoreWieldDetailInvModel { GStoreWieldID = First.GStoreWieldID, GInvID = Guid.NewGuid() });
            First.LstStoreWieldDetailInv.Add(new StoreWieldDetailInvModel { GStoreWieldID = First.GStoreWieldID, GInvID = Guid.NewGuid() });
            // InsertUpdate gives a new counting a ten-digit number and flags it offline; Second,
            // inserted next for the same company, gets the following number.
            Bll.InsertUpdate(First);
            Bll.InsertUpdate(Second);

            Assert.Equal(10, First.StoreWieldNo.Length);
            Assert.Equal(long.Parse(First.StoreWieldNo) + 1, long.Parse(Bll.Select(Second).StoreWieldNo));
            Assert.True(Bll.Select(First).IsOffline);

            // An existing counting sent again without a number keeps its stored one, so it still
            // sits one below Second's.
            First.StoreWieldNo = null;
            First.StoreWieldDesc = "recounted";
            Bll.InsertUpdate(First);
            StoreWieldModel Read = Bll.Select(First);
            Assert.Equal("recounted", Read.StoreWieldDesc);
            Assert.Equal(long.Parse(Read.StoreWieldNo) + 1, long.Parse(Bll.Select(Second).StoreWieldNo));

            // The transfer listing returns the counting with both of its stores.
            StoreWieldModel Sent = Assert.Single(Bll.SelectAllForTransfer(Year), s => s.GStoreWieldID == First.GStoreWieldID);
            Assert.Equal(2, Sent.LstStoreWieldDetailInv.Count);
        }

        [Fact]
        public void DeleteStoreWieldRemovesTheCountingWithItsStoresGoodsCountsSerialsAndLedgerRows()
        {
            StoreWieldBLL Bll = new StoreWieldBLL();
            StoreWieldModel SW = NewStoreWield(Guid.NewGuid());
            Guid Inv = Guid.NewGuid(), Good = Guid.NewGuid(), Other = Guid.NewGuid();
            SW.LstStoreWieldDetailInv.Add(new StoreWieldDetailInvModel { GStoreWieldID = SW.GStoreWieldID, GInvID = Inv });
            Bll.InsertUpdate(SW);
            Bll.InsertStoreWieldDetailKala(new List<StoreWieldDetailKalaModel> { new StoreWieldDetailKalaModel { GStoreWieldID = SW.GStoreWieldID, GInvID = Inv, GKalaID = Good } });
            Bll.InsertStoreWieldCounting(new List<StoreWieldCountingModel> { new StoreWieldCountingModel { GStoreWieldID = SW.GStoreWieldID, GInvID = Inv, GKalaID = Good, DecimalCounting1 = 4 } });
            Bll.InsertStoreWieldSerial(new List<StoreWieldSerialModel> { new StoreWieldSerialModel { GStoreWieldID = SW.GStoreWieldID, SerialNo = "S1" } });
            SanadKalaBLL Sanad = new SanadKalaBLL();
            // The row of kind 135 belongs to the same counting but must survive DeleteStoreWield,
            // which only removes rows of the counting kind.
            Sanad.InsertSanadKala(new List<SanadKalaEntity>
            {
                new SanadKalaEntity { GOperID = SW.GStoreWieldID, OperKind = Counting, GInvID = Inv, GKalaID = Good, FinancialYear = Year, OperDate = SW.DateRegister, Varede = 4 },
                new SanadKalaEntity { GOperID = SW.GStoreWieldID, OperKind = 135, GInvID = Inv, GKalaID = Other, FinancialYear = Year, OperDate = SW.DateRegister, Varede = 1 }
            });
            Assert.Equal(4m, Assert.Single(new StoreWieldCountingBLL().SelectAllByGStoreWieldID(SW.GStoreWieldID)).DecimalCounting1);
            Assert.Equal(1, Count("StoreWieldSerial", "GStoreWieldID", SW.GStoreWieldID));

            // Deleting clears the counting, its rows in the four detail tables and its
            // counting-kind ledger row.
            Bll.DeleteStoreWield(SW.GStoreWieldID);

            Assert.Null(Bll.Select(SW));
            foreach (string Table in new[] { "StoreWieldDetailInv", "StoreWieldDetailKala", "StoreWieldCounting", "StoreWieldSerial" })
                Assert.Equal(0, Count(Table, "GStoreWieldID", SW.GStoreWieldID));
            Assert.Equal(Other, Assert.Single(Sanad.SelectAllByGOperID(SW.GStoreWieldID)).GKalaID);
        }

        [Fact]
        public void StoresAndGoodsOfACountingAreAddedListedGivenASecondaryUnitAndStoresDeletedByIdList()
        {
            Guid SWID = Guid.NewGuid(), InvA = Guid.NewGuid(), InvB = Guid.NewGuid(), InvC = Guid.NewGuid(), Good = Guid.NewGuid(), Unit = Guid.NewGuid();
            StoreWieldDetailInvBLL Invs = new StoreWieldDetailInvBLL();
            // Only the first store's detail id is kept, to link the good to it.
            Guid DetailA = Invs.Insert(new StoreWieldDetailInvModel { GStoreWieldID = SWID, GInvID = InvA });
            foreach (Guid Inv in new[] { InvB, InvC })
                Invs.Insert(new StoreWieldDetailInvModel { GStoreWieldID = SWID, GInvID = Inv });
            StoreWieldDetailKalaBLL Goods = new StoreWieldDetailKalaBLL();
            StoreWieldDetailKalaModel Item = new StoreWieldDetailKalaModel { GStoreWieldID = SWID, GStoreWieldDetailInvID = DetailA, GInvID = InvA, GKalaID = Good, SefareshNo = "O1" };
            Item.GStoreWieldDetailKalaID = Goods.Insert(Item);

            Item.GKalaSecUnitID = Unit;
            // UpdateSecUnit sets the secondary unit and keeps the other fields, such as
            // SefareshNo.
            Goods.UpdateSecUnit(Item);
            StoreWieldDetailKalaModel Read = Assert.Single(Goods.SelectAllByGStoreWieldID(SWID));
            Assert.Equal(Unit, Read.GKalaSecUnitID);
            Assert.Equal("O1", Read.SefareshNo);

            // The list holds store ids, GInvID, joined by commas. InvA and InvB are removed and
            // InvC's row stays.
            Invs.DeleteByStoreWieldInvIDs(InvA + "," + InvB, SWID);
            Assert.Equal(1, Count("StoreWieldDetailInv", "GStoreWieldID", SWID));
            Assert.Equal(1, Count("StoreWieldDetailInv", "GInvID", InvC));
        }

        [Fact]
        public void CountsAreAddedUpdatedListedAndUpsertedFromTheTextTyped()
        {
            Guid SWID = Guid.NewGuid();
            StoreWieldCountingBLL Bll = new StoreWieldCountingBLL();
            StoreWieldCountingModel First = new StoreWieldCountingModel { GStoreWieldID = SWID, GInvID = Guid.NewGuid(), GKalaID = Guid.NewGuid(), DecimalCounting1 = 3 };
            First.GStoreWieldCountingID = Bll.Insert(First);
            First.DecimalCounting2 = 5;
            Bll.Update(First);
            Assert.Equal(5m, Assert.Single(Bll.SelectAllByGStoreWieldID(SWID)).DecimalCounting2);

            // UpSert turns the typed text into the decimal counts: "7" gives 7, an empty string 0
            // and "2.5" gives 2.5.
            First.Counting1 = "7";
            First.Counting2 = "";
            First.Counting3 = "2.5";
            StoreWieldCountingModel Second = new StoreWieldCountingModel { GStoreWieldID = SWID, GInvID = First.GInvID, GKalaID = Guid.NewGuid(), Counting1 = "1" };
            // First, which has an id, is updated in place; Second is inserted and gets its new id
            // on the model, which the check below uses.
            Assert.True(Bll.UpSert(new List<StoreWieldCountingModel> { First, Second }));

            List<StoreWieldCountingModel> Read = Bll.SelectAllByGStoreWieldID(SWID);
            Assert.Equal(2, Read.Count);
            StoreWieldCountingModel ReadFirst = Read.Single(c => c.GStoreWieldCountingID == First.GStoreWieldCountingID);
            Assert.Equal(new[] { 7m, 0m, 2.5m }, new[] { ReadFirst.DecimalCounting1, ReadFirst.DecimalCounting2, ReadFirst.DecimalCounting3 });
            Assert.Equal(1m, Read.Single(c => c.GStoreWieldCountingID == Second.GStoreWieldCountingID).DecimalCounting1);
        }

        [Fact]
        public void BalancingIsAddedWithItsLedgerRowReadListedByDateEditedAndDeletedAndZeroPricesAreFound()
        {
            StockInventoryBalancingBLL Bll = new StockInventoryBalancingBLL();
            StockInventoryBalancingModel SIB = new StockInventoryBalancingModel
            {
                StockInventoryBalancingNo = "1", DateRegister = "1391/03/10", Amount = 4, Price = 25, GCompanyID = Guid.NewGuid(), GInvID = Guid.NewGuid(), GKalaID = Guid.NewGuid(), SecUnitQuantity = 2, Description = "surplus"
            };
            // Insert also posts a ledger row: 4 at 25 gives a TotalPrice of 100, incoming, with
            // the year taken from the date.
            SIB.GStockInventoryBalancingID = Bll.Insert(SIB);
            SanadKalaBLL Sanad = new SanadKalaBLL();
            SanadKalaEntity Row = Assert.Single(Sanad.SelectAllByGOperID(SIB.GStockInventoryBalancingID));
            Assert.Equal((Counting, 1391, 4m, 0m, 100m, 2m), (Row.OperKind, Row.FinancialYear, Row.Varede, Row.Sadere, Row.TotalPrice, Row.SecUnitVarede));
            Assert.Contains(Bll.SelectAll(SIB.GCompanyID, "1391/03/01", "1391/03/31"), s => s.GStockInventoryBalancingID == SIB.GStockInventoryBalancingID);
            Assert.Empty(Bll.SelectAll(SIB.GCompanyID, "1391/04/01", "1391/04/31"));
            // A price of 25 leaves no zero-priced balancing in March.
            Assert.False(Bll.HaveZiroPrice("1391/03/01", "1391/03/31"));

            SIB = Bll.Select(SIB);
            // A negative amount moves the ledger row to the outgoing side: 3 out and 1 secondary
            // unit out.
            SIB.Amount = -3;
            SIB.SecUnitQuantity = -1;
            SIB.Price = 0;
            Bll.Update(SIB);
            Assert.Equal(-3m, Bll.Select(SIB).Amount);
            Row = Assert.Single(Sanad.SelectAllByGOperID(SIB.GStockInventoryBalancingID));
            // The same ledger row is updated in place, keeping the GSanadKalaID stored on the
            // balancing.
            Assert.Equal((0m, 3m, 1m, SIB.GSanadKalaID), (Row.Varede, Row.Sadere, Row.SecUnitSadere, Row.GSanadKalaID));
            // The price of 0 set above now shows up as a zero-priced balancing.
            Assert.True(Bll.HaveZiroPrice("1391/03/01", "1391/03/31"));

            // Deleting the balancing removes its ledger row too.
            Bll.Delete(SIB);
            Assert.Null(Bll.Select(SIB));
            Assert.Empty(Sanad.SelectAllByGOperID(SIB.GStockInventoryBalancingID));
        }
    }
}
