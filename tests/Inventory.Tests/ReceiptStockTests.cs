/*
 * Tests receipts of goods into stock against a live database: adding, reading, editing and
 * deleting them with items, serials and ledger rows, and posting them to accounting. Each test
 * builds its own goods, store and company through the helpers, so its rows do not collide with
 * other tests' rows. Receipts that need accounting first load year settings and a tax rate through
 * Settings. The voucher checks go through BalancedVoucher, which matches lines by the store's
 * stock account. The transfer test then takes a receipt in as another installation would and
 * compares the rebuilt voucher with the first one.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BuyAndSale.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Business;
using Inventory.Data;
using Inventory.Entity;
using JalnovoAccData;
using JalnovoAccModel;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Being in the xUnit "Database" collection keeps this class from running in parallel with
    /// other classes of that collection.
    /// </summary>
    [Collection("Database")]
    public class ReceiptStockTests
    {
        /// <summary>
        /// Ledger rows and vouchers of a receipt carry this operation kind; the tests compare
        /// OperKind with it and look vouchers up by it.
        /// </summary>
        private const byte Receipt = (byte)OperationKind.RecieptStock;
        /// <summary>
        /// Supplier and Entezam are handed to InsertForAccounting as accounts, and voucher lines
        /// are later found by these ids in GAccID.
        /// </summary>
        private static readonly Guid Supplier = Guid.NewGuid(), Entezam = Guid.NewGuid(), User = Guid.NewGuid();
        private readonly ReceiptStockBLL Bll = new ReceiptStockBLL();

        private static object Scalar(string Sql, Guid Id)
        {
            return DatabaseFixture.Scalar(Sql, new SqlParameter("@Id", Id));
        }

        /// <summary>
        /// Stores a good with the given code, which the price listings return as ECode1.
        /// </summary>
        private static Guid NewKala(string KalaNo)
        {
            Guid Id = Guid.NewGuid();
            DatabaseFixture.Scalar("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, @No, 'kala')", new SqlParameter("@Id", Id), new SqlParameter("@No", KalaNo));
            return Id;
        }

        /// <summary>
        /// Every serial gets Varede 1 and the item's good; NewReceipt fills in their store and date
        /// later.
        /// </summary>
        private static ReceiptStockItemModel Item(Guid Kala, decimal Quantity, decimal UnitPrice, params string[] Serials)
        {
            ReceiptStockItemModel Item = new ReceiptStockItemModel { GKalaID = Kala, GroupID = 1, Quantityv1 = Quantity, UnitPrice = UnitPrice, TakmilDetail = new TakmilDetailModel { Description = "item" } };
            Item.LstSerials = Serials.Select(s => new KalaSerialModel { GKalaID = Kala, SerialNo = s, Varede = 1 }).ToList();
            return Item;
        }

        /// <summary>A receipt of Year into a new store (stock account GAccID) of Date, kind 1, with the items given.</summary>
        private static ReceiptStockModel NewReceipt(int Year, string Date, params ReceiptStockItemModel[] Items)
        {
            // Each receipt gets a new store whose stock account is a fresh id, so
            // BalancedVoucher's lookup by that account finds only this receipt's line.
            Guid Inv = InvDAL.Insert(new InvModel { InvName = "store", GAccID = Guid.NewGuid(), GTafzilID = Guid.NewGuid() });
            // Serials need the receipt's store and date, which Item cannot know.
            foreach (KalaSerialModel Serial in Items.SelectMany(i => i.LstSerials))
                (Serial.GInvID, Serial.SerialDate) = (Inv, Date);
            // Kind 1 is the plain receipt; a test sets 2 to make a return.
            return new ReceiptStockModel { GCompanyID = Guid.NewGuid(), FinancialYear = Year, ReceiptStockNo = "1", ReceiptStockDate = Date, GInvID = Inv, ReciveKindCode = 1, GCreatedBy = User,
                MasterTakmilDetail = new TakmilDetailModel { Description = "master" }, lstReceiptStockItem = Items.ToList() };
        }

        /// <summary>The settings of Year, and a tax rate of 6% plus a 3% levy.</summary>
        private static GlobalValueModel Settings(int Year, out TaxVatModel TaxVat)
        {
            // NOT EXISTS makes only the first call for a year insert; later calls for that year
            // keep its first accounts.
            DatabaseFixture.Scalar("INSERT INTO GlobalValue (FinancialYear, GVATAccId, GAvarezAccId, VATSubDetail4) SELECT @Y, @V, @A, 2 WHERE NOT EXISTS (SELECT 1 FROM GlobalValue WHERE FinancialYear = @Y)",
                new SqlParameter("@Y", Year), new SqlParameter("@V", Guid.NewGuid()), new SqlParameter("@A", Guid.NewGuid()));
            // SumPercent is the sum of the two rates, 6 + 3. On 195 the tests expect 12 and 6, and
            // on 150 they expect 9 and 4, so amounts are whole numbers and 4.5 becomes 4.
            TaxVat = new TaxVatModel { TaxPercent = 6, VatPercent = 3, SumPercent = 9 };
            new TaxVatBLL().Insert(TaxVat);
            return ReceiptStockDAL.GetGlobalValue(Year);
        }

        /// <summary>Checks that the voucher balances and debits the store's stock account with Value; returns its lines.</summary>
        private static List<SanadradModel> BalancedVoucher(Guid GSanadID, Guid Inv, decimal Value)
        {
            List<SanadradModel> Lines = SanadradData.SelectAll(GSanadID, "");
            // A voucher must balance: total debit equals total credit.
            Assert.Equal(Lines.Sum(l => l.Debit), Lines.Sum(l => l.Credit));
            // Single also requires exactly one line on the store's stock account.
            Assert.Equal(Value, Lines.Single(l => l.GAccID == InvDAL.Select(Inv).GAccID).Debit);
            return Lines;
        }

        [Fact]
        public void ReceiptIsAddedWithItemsSerialsDetailsAndLedgerRowsReadEditedAndDeleted()
        {
            // PayKala is only inserted into FOPayKala later, just before the edit that links to
            // it.
            Guid K1 = NewKala("R1"), K2 = NewKala("R2"), PayKala = Guid.NewGuid();
            ReceiptStockModel R = NewReceipt(1403, "1403/03/01", Item(K1, 2, 100, "RS1", "RS2"), Item(K2, 1, 50));
            // With the second item's group set to 0, only the first item's ledger row is expected
            // below.
            R.lstReceiptStockItem[1].GroupID = 0;
            Guid Id = Bll.Insert(R);

            ReceiptStockModel Read = Bll.Select(new ReceiptStockModel { GReceiptStockID = Id });
            Assert.Equal((R.GInvID, "1403/03/01", 2), (Read.GInvID, Read.ReceiptStockDate, Read.lstReceiptStockItem.Count));
            SanadKalaEntity Row = Assert.Single(new SanadKalaBLL().SelectAllByGOperID(Id));
            // 2 units at 100 give a TotalPrice of 200.
            Assert.Equal((K1, 2m, 200m, Receipt), (Row.GKalaID, Row.Varede, Row.TotalPrice, Row.OperKind));
            Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM Serial WHERE GOperID = @Id", Id)));
            Assert.Equal("master", Scalar("SELECT Description FROM TakmilDetail WHERE GOperID = @Id", Id));

            // The edited item must point at an existing FOPayKala row; after the update that row
            // should hold the item's quantity and this receipt's id.
            DatabaseFixture.Scalar("INSERT INTO FOPayKala (GFOPayKalaID) VALUES (@Id)", new SqlParameter("@Id", PayKala));
            Read.MasterTakmilDetail = new TakmilDetailModel { Description = "edited" };
            // The whole item list is replaced, so after Update only the row of K2 should remain: 4
            // at 10 gives 40.
            Read.lstReceiptStockItem = new List<ReceiptStockItemModel> { Item(K2, 4, 10, "RS3") };
            Read.lstReceiptStockItem[0].GFOPayKalaID = PayKala;
            // Item leaves the new serial without a store, and only NewReceipt fills it.
            Read.lstReceiptStockItem[0].LstSerials[0].GInvID = R.GInvID;
            Bll.Update(Read, User);
            Row = Assert.Single(new SanadKalaBLL().SelectAllByGOperID(Id));
            Assert.Equal((K2, 4m, 40m), (Row.GKalaID, Row.Varede, Row.TotalPrice));
            Assert.Equal("RS3", Scalar("SELECT SerialNo FROM KalaSerial WHERE GOperID = @Id", Id));
            Assert.Equal(4m, Convert.ToDecimal(Scalar("SELECT ReceiptQuantity FROM FOPayKala WHERE GReceiptStockID = @Id", Id)));

            // Deleting takes the header, ledger rows, items and serials with it.
            Bll.Delete(Read, User);
            Assert.Null(ReceiptStockDAL.Select(Id));
            Assert.Empty(new SanadKalaBLL().SelectAllByGOperID(Id));
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM ReceiptStockItem WHERE GReceiptStockID = @Id", Id)));
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM KalaSerial WHERE GOperID = @Id", Id)));
        }

        [Fact]
        public void ReceiptForAccountingPostsABalancedVoucherOrPassesWithoutOneAndIsDeletedWithIt()
        {
            GlobalValueModel Global = Settings(1451, out TaxVatModel TaxVat);
            ReceiptStockModel R = NewReceipt(1451, "1451/02/01", Item(NewKala("A1"), 2, 100));
            // Goods value is 2 × 100 − 10 + 5 = 195, the amount the supplier is credited with
            // before taxes.
            R.lstReceiptStockItem[0].DiscountPrice = 10;
            R.lstReceiptStockItem[0].RowCostPrice = 5;
            R.lstOtherCostStock.Add(new OtherCostStockModel { Price = 30 });
            R.lstOtherCostStock2.Add(new OtherCostStockModel { Price = 20 });
            // With the fourth argument true a voucher is posted. The call also writes ids back
            // into R, which later tests read from the model.
            Guid Id = Bll.InsertForAccounting(R, Global, false, true, TaxVat, User, Supplier, Entezam);

            ReceiptStockModel Read = Bll.Select(new ReceiptStockModel { GReceiptStockID = Id });
            Assert.Equal((30m, 20m), (Read.lstOtherCostStock.Single().Price, Read.lstOtherCostStock2.Single().Price));
            // The store is debited with the goods plus both kinds of other cost: 195 + 30 + 20 =
            // 245. The credits are 233 to the supplier and 30 to Entezam, and the debits 245 + 12
            // + 6 give the same total.
            List<SanadradModel> Lines = BalancedVoucher(Read.GSanadID, R.GInvID, 195 + 30 + 20);
            Assert.Equal(195m + 12 + 6 + 20, Lines.Single(l => l.GAccID == Supplier).Credit);   // goods, 6% tax and 3% levy of 195, costs paid to the supplier
            Assert.Equal(30m, Lines.Single(l => l.GAccID == Entezam).Credit);
            Assert.Equal(12m, Lines.Single(l => l.GAccID == Global.GVATAccId).Debit);

            // With status '1' the voucher is no longer temporary. Passing it to accounting again
            // must then fail with the checked message, and the voucher must stay.
            DatabaseFixture.Scalar("UPDATE Sanad SET Status = '1' WHERE GSanadID = @Id", new SqlParameter("@Id", Read.GSanadID));
            Assert.Contains("موقت نیست", Assert.ThrowsAny<Exception>(() => Bll.InsertForAccounting(Read, Global, false, false, TaxVat, User, Supplier, Entezam)).Message);
            Assert.NotNull(SanadData.Select(Read.GSanadID));
            // Status 0 is put back so the next call may change the voucher.
            DatabaseFixture.Scalar("UPDATE Sanad SET Status = '0' WHERE GSanadID = @Id", new SqlParameter("@Id", Read.GSanadID));

            // With the post flag false, the voucher is removed, the receipt's voucher id is
            // cleared and it is marked PassedAccounted.
            Bll.InsertForAccounting(Read, Global, false, false, TaxVat, User, Supplier, Entezam);
            Assert.Null(SanadData.SelectByOperID_OperKind(Id, Receipt));
            Assert.Equal((long)ReceiptStatus.PassedAccounted, Convert.ToInt64(Scalar("SELECT ReceiptStatusCode FROM ReceiptStock WHERE GReceiptStockID = @Id", Id)));
            Assert.Equal(Guid.Empty, ReceiptStockDAL.Select(Id).GSanadID);

            Bll.InsertForAccounting(Read, Global, false, true, TaxVat, User, Supplier, Entezam);
            Guid Sanad = ReceiptStockDAL.Select(Id).GSanadID;
            Assert.NotNull(SanadData.Select(Sanad));
            // The receipt is read again because Read still holds the voucher id from before the
            // last posting.
            Bll.Delete(Bll.Select(Read), User);
            Assert.Null(SanadData.Select(Sanad));
            Assert.Null(ReceiptStockDAL.Select(Id));
        }

        [Fact]
        public void ReceiptWithAGivenIdIsAddedAndEditedKeepingTheCostsPaidToTheSupplier()
        {
            ReceiptStockModel R = NewReceipt(1403, "1403/04/01", Item(NewKala("W1"), 3, 7));
            // InsertWithId keeps this caller-chosen id, so the test reads the receipt back through
            // R.
            R.GReceiptStockID = Guid.NewGuid();
            R.lstOtherCostStock.Add(new OtherCostStockModel { Price = 30 });
            R.lstOtherCostStock2.Add(new OtherCostStockModel { Price = 20 });
            Bll.InsertWithId(R, User);

            ReceiptStockModel Read = Bll.Select(R);
            Assert.Equal(R.GInvID, Read.GInvID);
            // 3 × 7 = 21.
            Assert.Equal(21m, Assert.Single(new SanadKalaBLL().SelectAllByGOperID(R.GReceiptStockID)).TotalPrice);
            Assert.Equal((30m, 20m), (Read.lstOtherCostStock.Single().Price, Read.lstOtherCostStock2.Single().Price));

            // Only the second cost list changes; the first must keep its 30 after Update.
            Read.lstOtherCostStock2[0].Price = 25;
            Bll.Update(Read, User);
            Read = Bll.Select(R);
            Assert.Equal((30m, 25m), (Read.lstOtherCostStock.Single().Price, Read.lstOtherCostStock2.Single().Price));
        }

        [Fact]
        public void ReceiptsWithoutPriceAreListedUpToTheDateAndReturnsApart()
        {
            // All goods are priceless; Later falls after the cutoff date used below.
            ReceiptStockModel Bought = NewReceipt(1462, "1462/02/01", Item(NewKala("P1"), 1, 0)), Later = NewReceipt(1462, "1462/09/01", Item(NewKala("P2"), 1, 0));
            ReceiptStockModel Returned = NewReceipt(1462, "1462/02/02", Item(NewKala("P3"), 1, 0), Item(NewKala("P4"), 1, 5));
            // Kind 2 sends this receipt to the return listing instead of the receipt listing.
            Returned.ReciveKindCode = 2;
            foreach (ReceiptStockModel R in new[] { Bought, Later, Returned })
                Bll.Insert(R);

            // Only P1 is listed. P2 is dated after 1462/06/31, P3 belongs to a return and P4 has a
            // price.
            Assert.Equal(new[] { "P1" }, Bll.CanReceiptStockPrice(1462, "1462/06/31").Select(e => e.ECode1));
            Assert.Equal(new[] { "P3" }, Bll.CanReceiptReturnPrice(1462, "1462/06/31").Select(e => e.ECode1));
        }

        [Fact]
        public void ReturnOkTakesBackThePassingToAccounting()
        {
            GlobalValueModel Global = Settings(1452, out TaxVatModel TaxVat);
            ReceiptStockModel R = NewReceipt(1452, "1452/02/01", Item(NewKala("O1"), 1, 80));
            Bll.InsertForAccounting(R, Global, false, true, TaxVat, User, Supplier, Entezam);

            // ReturnOk removes the voucher, clears its id on the receipt and sets the status back
            // to 0. It relies on R carrying the ids that InsertForAccounting wrote into it.
            Bll.ReturnOk(R, User);
            Assert.Null(SanadData.Select(R.GSanadID));
            Assert.Equal(Guid.Empty, ReceiptStockDAL.Select(R.GReceiptStockID).GSanadID);
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT ReceiptStatusCode FROM ReceiptStock WHERE GReceiptStockID = @Id", R.GReceiptStockID)));
        }

        [Fact]
        public void ReceiptsAreSentAndTakenInNewOrReplacedWithTheirVoucherRebuilt()
        {
            GlobalValueModel Global = Settings(1471, out TaxVatModel TaxVat);
            ReceiptStockModel R = NewReceipt(1471, "1471/02/01", Item(NewKala("T1"), 2, 50));
            R.ReceiptStockNo = "5";
            R.lstOtherCostStock.Add(new OtherCostStockModel { Price = 30 });
            R.lstOtherCostStock2.Add(new OtherCostStockModel { Price = 20 });
            Bll.InsertForAccounting(R, Global, false, true, TaxVat, User, Supplier, Entezam);
            // Lines are sorted as (account, debit, credit) tuples, so two vouchers compare equal
            // regardless of line order.
            List<(Guid, decimal, decimal)> Lines(Guid GSanadID) => SanadradData.SelectAll(GSanadID, "").Select(l => (l.GAccID, l.Debit, l.Credit)).OrderBy(l => l).ToList();

            ReceiptStockModel Sent = Bll.SelectAllForTransfer().Single(r => r.GReceiptStockID == R.GReceiptStockID);
            Assert.Equal(("master", 1), (Sent.MasterTakmilDetail.Description, Sent.lstReceiptStockItem.Count));
            // The supplier holds the largest credit: 100 + 6 + 3 + 20 = 129, against 30 for
            // Entezam.
            Assert.Equal(Supplier, Sent.Sanad.lstSanadrad.OrderBy(l => l.Credit).Last().GAccID);

            Guid Branch4 = Guid.NewGuid(), Branch5 = Guid.NewGuid();
            Sent.GReceiptStockID = Guid.NewGuid();   // as another installation would take it in
            Sent.GSanadID = Sent.Sanad.GSanadID = Guid.NewGuid();
            // Cleared detail ids make InsertUpdate insert these rows as new ones rather than look
            // for existing ones.
            Sent.MasterTakmilDetail.GTakmilDetailID = Guid.Empty;
            Sent.lstReceiptStockItem.ForEach(i => (i.GReceiptStockItemID, i.TakmilDetail.GTakmilDetailID) = (Guid.Empty, Guid.Empty));
            Sent.lstOtherCostStock.ForEach(c => c.GOtherCostStockId = Guid.Empty);
            // Branch4 and Branch5 end up on the supplier line as GSubDetailID and GSubDetailID5.
            Bll.InsertUpdate(Sent, Branch4, Branch5, User);
            ReceiptStockModel Taken = ReceiptStockDAL.Select(Sent.GReceiptStockID);
            // The sender's number "5" is kept in AtfNo; the taken-in receipt is numbered "6" and
            // flagged offline.
            Assert.Equal(("5", "6", true), (Taken.AtfNo, Taken.ReceiptStockNo, Taken.IsOffline));
            SanadradModel Credit = BalancedVoucher(Taken.GSanadID, R.GInvID, 150).Single(l => l.GAccID == Supplier);
            Assert.Equal((100m + 6 + 3 + 20, Branch4, Branch5), (Credit.Credit, Credit.GSubDetailID, Credit.GSubDetailID5));
            // Only account, debit and credit are compared, so the rebuilt voucher may differ in
            // sub-details such as the branch ids.
            Assert.Equal(Lines(R.GSanadID), Lines(Taken.GSanadID));

            // Sending the same receipt again replaces it: the number stays "6", and the voucher is
            // rebuilt for 3 × 50 = 150 of goods, so the store is debited with 150 + 30 + 20 = 200.
            Sent.lstReceiptStockItem.ForEach(i => i.Quantityv1 = 3);
            Bll.InsertUpdate(Sent, Branch4, Branch5, User);
            Assert.Equal("6", ReceiptStockDAL.Select(Sent.GReceiptStockID).ReceiptStockNo);
            List<SanadradModel> Replaced = BalancedVoucher(Taken.GSanadID, R.GInvID, 200);
            Assert.Equal((150m + 9 + 4 + 20, 30m), (Replaced.Single(l => l.GAccID == Supplier).Credit, Replaced.Single(l => l.GAccID == Entezam).Credit));

            // Once marked as sent, the receipt no longer appears among receipts to transfer.
            Bll.UpdateSentStatus(R, 1);
            Assert.DoesNotContain(Bll.SelectAllForTransfer(), r => r.GReceiptStockID == R.GReceiptStockID);
        }

        [Fact]
        public void OtherCostOfAReceiptIsAdded()
        {
            Guid Owner = Guid.NewGuid();
            // The owner id matches no receipt; the cost is still stored and found by owner and
            // type code.
            Guid Id = new OtherCostStockBLL().Insert(new OtherCostStockModel { GRecieptStockId = Owner, OtherCostTypeCode = (int)OtherCostEnum.RecieptStock, SupplierPayment = true, Price = 40 });

            OtherCostStockModel Read = OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(Owner, (byte)OtherCostEnum.RecieptStock).Single();
            Assert.Equal((Id, true, 40m), (Read.GOtherCostStockId, Read.SupplierPayment, Read.Price));
        }
    }
}
