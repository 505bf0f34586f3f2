/*
 * Tests stock transfers between stores, transfer requests, transfer lists, transfer vouchers, and
 * carrying stock into the next year. Goods are seeded with opening stock through InsertInvKala,
 * and movements are written by the BLL classes. Results are checked by summing Varede minus Sadere
 * in SanadKala directly. Each test instance has its own User key, so lists filtered by creator
 * show only that test's transfers and requests.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Business;
using Inventory.Entity;
using JalnovoAccModel;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Runs one at a time with the other classes in the xUnit Database collection.
    /// </summary>
    [Collection("Database")]
    public class TransferTests
    {
        private const int Year = 1403;
        /// <summary>
        /// Kind passed when deleting transfers and to the stock check; transfer Serial rows are
        /// counted under the same value.
        /// </summary>
        private const byte IntraTransfer = 147;
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own User.
        /// </summary>
        private readonly Guid User = Guid.NewGuid();

        /// <summary>A new good with an opening stock of Quantity at UnitPrice in the store.</summary>
        private static Guid NewKalaIn(Guid Inv, decimal Quantity, decimal UnitPrice = 100)
        {
            Guid Kala = Guid.NewGuid();
            // KalaNo is the first eight hex digits of the key.
            DatabaseFixture.Scalar("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, @No, 'kala')", new SqlParameter("@Id", Kala), new SqlParameter("@No", Kala.ToString("N").Substring(0, 8)));
            // Written as opening stock of Year in the store at UnitPrice; a price of 0 gives a
            // good with no price.
            new SanadKalaBLL().InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = Kala, Quantity = Quantity, UnitPrice = UnitPrice } }, Inv, Year);
            return Kala;
        }

        /// <summary>
        /// Sums Varede − Sadere for one store, good and year. Kind is appended to the SQL as given:
        /// the default "OperKind" compares the column with itself and matches every row whose
        /// OperKind is not null, while "132" keeps only opening rows.
        /// </summary>
        private static decimal Stock(Guid Inv, Guid Kala, int FinancialYear = Year, string Kind = "OperKind")
        {
            return Convert.ToDecimal(DatabaseFixture.Scalar("SELECT COALESCE(SUM(Varede - Sadere), 0) FROM SanadKala WHERE GInvID = @Inv AND GKalaID = @Kala AND FinancialYear = @Year AND OperKind = " + Kind,
                new SqlParameter("@Inv", Inv), new SqlParameter("@Kala", Kala), new SqlParameter("@Year", FinancialYear)));
        }

        /// <summary>
        /// A one-item transfer dated in the second month of Year and created by this instance's
        /// User.
        /// </summary>
        private TransferModel NewTransfer(Guid From, Guid To, Guid Kala, decimal Quantity)
        {
            return new TransferModel { FinancialYear = Year, GFromInvID = From, GToInvID = To, TransferNo = "7", TransferDate = "1403/02/10", GCreatedBy = User,
                lstTransferItemsM = { new TransferItemsModel { GKalaID = Kala, Quantityv1 = Quantity } } };
        }

        [Fact]
        public void TransferMovesStockBetweenStoresAndIsListedEditedApprovedAndDeleted()
        {
            Guid A = Guid.NewGuid(), B = Guid.NewGuid(), K = NewKalaIn(A, 10);
            TransferBLL Bll = new TransferBLL();
            TransferModel Transfer = NewTransfer(A, B, K, 3);
            // TransferID is copied onto the ledger rows' OperID, checked after the update.
            Transfer.TransferID = 12;
            Transfer.lstTransferItemsM[0].LstSerials.Add(new KalaSerialModel { GKalaSerialID = Guid.NewGuid(), GKalaID = K, SerialDate = "1403/02/10", Varede = 1 });
            // Moving 3 takes A from 10 to 7 and B from 0 to 3.
            Guid Id = Bll.Insert(Transfer);
            Assert.Equal(7m, Stock(A, K));
            Assert.Equal(3m, Stock(B, K));
            // The single serial on the item yields two Serial rows under the transfer's key and
            // kind.
            Assert.Equal(2, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM Serial WHERE GOperID = @Id AND OperKind = 147", new SqlParameter("@Id", Id))));
            Assert.Equal(3m, Bll.Select(new TransferModel { GTransferID = Id }).lstTransferItemsM.Single().Quantityv1);
            Assert.Equal(10m, Bll.Select_Vije(new TransferModel { GTransferID = Id }).lstTransferItemsM.Single().KalaMojodi);
            Assert.Contains(Bll.SelectAll(), t => t.GTransferID == Id);
            // Matches the month of TransferDate, the second, and not the third.
            Assert.Contains(Bll.SelectAllByMonth(Year, 2), t => t.GTransferID == Id);
            Assert.DoesNotContain(Bll.SelectAllByMonth(Year, 3), t => t.GTransferID == Id);
            Assert.Equal(Id, Bll.SelectAllByFinancialYear(Year, User).Single().GTransferID);

            // Update rewrites the movement instead of adding to it: with 5, A is 10 − 5 = 5 and B
            // is 5.
            Transfer.lstTransferItemsM[0].Quantityv1 = 5;
            Transfer.lstTransferItemsM[0].LstSerials.Clear();
            Bll.Update(Transfer);
            Assert.Equal(5m, Stock(A, K));
            Assert.Equal(5m, Stock(B, K));
            Assert.Equal(new[] { 12, 12 }, new SanadKalaBLL().SelectAllByGOperID(Id).Select(r => r.OperID));
            // The approval fields are written, and FinalStatusCode reads back as given.
            Bll.UpdateForOK(new TransferModel { GTransferID = Id, GOkBy = User, OkDate = "1403/02/11", FinalStatusCode = 6 });
            Assert.Equal(6, Bll.Select(new TransferModel { GTransferID = Id }).FinalStatusCode);

            TransferModel Given = NewTransfer(A, B, K, 1);
            Given.GTransferID = Guid.NewGuid();
            // InsertWithId keeps and returns the caller's key, and B rises by 1 to 6.
            Assert.Equal(Given.GTransferID, Bll.InsertWithId(Given));
            Assert.Equal(6m, Stock(B, K));

            // Deleting the first transfer removes its ledger rows: A returns to 10 − 1 = 9, with
            // the second transfer's one unit still out.
            Bll.Delete(Bll.Select(new TransferModel { GTransferID = Id }), IntraTransfer);
            Assert.Equal(9m, Stock(A, K));
            Assert.DoesNotContain(Bll.SelectAll(), t => t.GTransferID == Id);

            // The front end's stock check refuses a transfer of more than the source store holds.
            List<ErrorEntity> Hoshdar = new List<ErrorEntity>();
            // A Sadere of 10 from A, which holds 9, gives one error.
            List<SanadKalaEntity> Rows = new List<SanadKalaEntity> { new SanadKalaEntity { GInvID = A, GKalaID = K, Sadere = 10 }, new SanadKalaEntity { GInvID = B, GKalaID = K, Varede = 10 } };
            Assert.Single(new Kala().CheckVirtualMojoodi(new List<SanadKalaEntity>(), Rows, Year, Guid.Empty, IntraTransfer, 0, ref Hoshdar));
        }

        [Fact]
        public void TransferRequestIsAddedReadListedEditedApprovedAndDeleted()
        {
            TransferRequestBLL Bll = new TransferRequestBLL();
            Guid From = Guid.NewGuid(), K1 = Guid.NewGuid(), K2 = Guid.NewGuid();
            // GInvId on each item is its source store; the request itself names only the
            // destination.
            TransferRequestModel Request = new TransferRequestModel { TransferRequestNo = "1", FinancialYear = Year, GToInvID = Guid.NewGuid(), GCreatedBy = User,
                LstTransferRequestItem = { new TransferRequestItemsModel { GInvId = From, GKalaID = K1, ApproveAmount = 2 } } };
            Guid Id = Bll.Insert(Request);
            Assert.Equal(K1, Bll.Select(new TransferRequestModel { GTransferRequestID = Id }).LstTransferRequestItem.Single().GKalaID);
            Assert.Equal(Id, Bll.SelectAll(Year, User).Single().GTransferRequestID);

            Request.Description = "edited";
            // Update replaces the item list, so only K2 remains.
            Request.LstTransferRequestItem = new List<TransferRequestItemsModel> { new TransferRequestItemsModel { GInvId = From, GKalaID = K2, ApproveAmount = 4 } };
            Bll.Update(Request);
            TransferRequestModel Read = Bll.Select(new TransferRequestModel { GTransferRequestID = Id });
            Assert.Equal("edited", Read.Description);
            Assert.Equal(K2, Read.LstTransferRequestItem.Single().GKalaID);

            Read.FinalStatusCode = 2;
            Bll.UpdateForOK(Read);
            Assert.Equal(2, Bll.Select(Read).FinalStatusCode);

            // The items go with the request, checked directly in TransferRequestItems.
            Bll.Delete(Read);
            Assert.Empty(Bll.SelectAll(Year, User));
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM TransferRequestItems WHERE GTransferRequestID = @Id", new SqlParameter("@Id", Id))));
        }

        [Fact]
        public void ApprovedRequestBecomesOneTransferPerSourceStore()
        {
            Guid A = Guid.NewGuid(), C = Guid.NewGuid(), To = Guid.NewGuid(), K1 = NewKalaIn(A, 10), K2 = NewKalaIn(C, 5);
            TransferRequestBLL Requests = new TransferRequestBLL();
            // K1 is requested from A twice, 3 and 1, with 2 of K2 from C between them.
            TransferRequestModel Entered = new TransferRequestModel { TransferRequestNo = "2", FinancialYear = Year, GToInvID = To, FinalStatusCode = 2, LstTransferRequestItem =
            {
                new TransferRequestItemsModel { GInvId = A, GKalaID = K1, ApproveAmount = 3 },
                new TransferRequestItemsModel { GInvId = C, GKalaID = K2, ApproveAmount = 2 },
                new TransferRequestItemsModel { GInvId = A, GKalaID = K1, ApproveAmount = 1 }
            } };
            Guid Id = Requests.Insert(Entered);
            TransferBLL Bll = new TransferBLL();
            // False until a transfer has been made from the request.
            Assert.False(Bll.SelectByGTransferRequestID(Id));

            TransferRequestModel Request = Requests.Select(new TransferRequestModel { GTransferRequestID = Id });
            // One transfer per source store is made from the request as read, with A's two K1
            // lines together moving 4.
            Assert.True(Bll.InsertByGTransferRequestID(Request, Year, User));
            Assert.True(Bll.InsertByGTransferRequestID(Entered, Year, User));   // again, from the request as entered, its stores interleaved: still one transfer from A
            Assert.True(Bll.SelectByGTransferRequestID(Id));
            List<TransferModel> Made = Bll.SelectAllByFinancialYear(Year, User);
            // Only two transfers exist for User after both calls, one from A and one from C, so
            // the second call added none.
            Assert.Equal(new[] { A, C }.OrderBy(g => g), Made.Select(t => t.GFromInvID).OrderBy(g => g));
            // A holds 10 − 3 − 1 = 6, C holds 5 − 2 = 3, and the destination receives 2 of K2.
            Assert.Equal(6m, Stock(A, K1));
            Assert.Equal(3m, Stock(C, K2));
            Assert.Equal(2m, Stock(To, K2));
        }

        [Fact]
        public void TransferListsAndOrderTransferListsAreAddedReadListedAndEdited()
        {
            TransfersBLL Transfers = new TransfersBLL();
            TransfersModel List = new TransfersModel { Description = "receipts", LstTransfersDetail = { new TransfersDetailModel { GReceiptStockID = Guid.NewGuid() } } };
            // Insert writes the list with its detail rows and returns its key.
            Guid Id = Transfers.Insert(List);
            Assert.Equal("receipts", Transfers.Select(new TransfersModel { GTransfersID = Id }).Description);
            Assert.Contains(Transfers.SelectAll(), t => t.GTransfersID == Id);
            List.Description = "edited";
            List.LstTransfersDetail.Add(new TransfersDetailModel { GReceiptStockID = Guid.NewGuid() });
            // Update rewrites the details from the list: two after the add.
            Transfers.Update(List);
            Assert.Equal("edited", Transfers.Select(List).Description);
            Assert.Equal(2, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM TransfersDetail WHERE GTransfersID = @Id", new SqlParameter("@Id", Id))));

            OrderTransfersBLL Orders = new OrderTransfersBLL();
            OrderTransfersModel OrderList = new OrderTransfersModel { Description = "orders", LstOrderTransfersDetail = { new OrderTransfersDetailModel { GOrderStockID = Guid.NewGuid() } } };
            Guid OrderId = Orders.Insert(OrderList);
            OrderList.LstOrderTransfersDetail.Clear();
            // Clearing the details and updating leaves none, while the description is kept.
            Orders.Update(OrderList);
            Assert.Equal("orders", Orders.Select(new OrderTransfersModel { GOrderTransfersID = OrderId }).Description);
            Assert.Contains(Orders.SelectAll(), t => t.GOrderTransfersID == OrderId);
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM OrderTransfersDetail WHERE GOrderTransfersID = @Id", new SqlParameter("@Id", OrderId))));
        }

        [Fact]
        public void TransferVouchersAreWrittenListedMergedAndDeleted()
        {
            Guid A = Guid.NewGuid(), K = NewKalaIn(A, 10);
            // A real transfer supplies the GOperID the voucher is tied to.
            Guid TransferId = new TransferBLL().Insert(NewTransfer(A, Guid.NewGuid(), K, 1));
            TransferToSanadradBLL Bll = new TransferToSanadradBLL();
            Guid Acc = Guid.NewGuid();
            // Debits of 40 and 60 on one account balance the credit of 100.
            Guid SanadId = Bll.InsertSanad(new SanadModel { GOperID = TransferId, OperKind = IntraTransfer, FinancialYear = Year, SanadDate = "1403/02/10", Status = "0", lstSanadrad =
            {
                new SanadradModel { SanadradID = 1, GAccID = Acc, Debit = 40 }, new SanadradModel { SanadradID = 3, GAccID = Acc, Debit = 60 }, new SanadradModel { GAccID = Guid.NewGuid(), Credit = 100 }
            } });
            // Lines 1 and 3 kept from an edit, the new line numbered after them.
            Assert.Equal(3, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(DISTINCT SanadradID) FROM Sanadrad WHERE GSanadID = @Id", new SqlParameter("@Id", SanadId))));
            // Two entries for the same transfer still give one voucher.
            List<TransferToSanadradModel> LstOsts = new List<TransferToSanadradModel> { new TransferToSanadradModel { GTransferID = TransferId }, new TransferToSanadradModel { GTransferID = TransferId } };
            Assert.Equal(SanadId, Bll.SelectDistinctSanad(LstOsts).Single().GSanadID);

            // TajmiSanad merges the two debit lines on Acc into one of 40 + 60 = 100.
            Bll.TajmiSanad(SanadId);
            Assert.Equal(100m, Convert.ToDecimal(DatabaseFixture.Scalar("SELECT Debit FROM Sanadrad WHERE GSanadID = @Id AND Debit > 0", new SqlParameter("@Id", SanadId))));
            // After this call the voucher's transfer reads FinalStatusCode 6.
            Bll.UpdateTransferStatus();
            Assert.Equal(6, new TransferBLL().Select(new TransferModel { GTransferID = TransferId }).FinalStatusCode);

            // Removes the voucher found through the listed transfers.
            Bll.DeleteAll(LstOsts);
            Assert.Empty(Bll.SelectDistinctSanad(LstOsts));
        }

        [Fact]
        public void YearEndLocksStoresAndCarriesClosingStockIntoTheNextYear()
        {
            // K has 10 in A; Unpriced has 4 in C at price 0 and must be reported at year end.
            Guid A = Guid.NewGuid(), B = Guid.NewGuid(), C = Guid.NewGuid(), K = NewKalaIn(A, 10), Unpriced = NewKalaIn(C, 4, 0);
            TransferToNewYearBLL Bll = new TransferToNewYearBLL();
            Guid W = Guid.NewGuid(), Washer = NewKalaIn(W, 2, 10);
            // This second opening for W replaces the one NewKalaIn wrote, leaving 2 at 10 and 1 at
            // 11, so W holds 3, not 5.
            new SanadKalaBLL().InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = Washer, Quantity = 2, UnitPrice = 10 }, new InvKalaEntity { GKalaID = Washer, Quantity = 1, UnitPrice = 11 } }, W, Year);
            List<InvModel> Stores = new List<InvModel> { new InvModel { GInvID = A }, new InvModel { GInvID = B }, new InvModel { GInvID = C }, new InvModel { GInvID = W } };
            // Counts lock rows of store A for Year.
            Func<int> Locked = () => Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM InvStatus WHERE GInvID = @A AND FinancialYear = 1403", new SqlParameter("@A", A)));
            // True writes A's lock row and false removes it, so the stores are unlocked again
            // before the carry-over.
            Assert.True(Bll.UpdateInvStatus(Stores, Year, "1", true));
            Assert.Equal(1, Locked());
            Assert.True(Bll.UpdateInvStatus(Stores, Year, "1", false));
            Assert.Equal(0, Locked());

            TransferModel Transfer = NewTransfer(A, B, K, 3);
            new TransferBLL().Insert(Transfer);
            // Prices the transfer rows at A's average of 100, so B's 3 units carry a price into
            // the next year.
            Assert.Empty(new Kala().SetTransferPrice(Transfer, IntraTransfer));

            // Closing stock is written as kind 132 rows in Year + 1: A carries 10 − 3 = 7 and B
            // carries 3.
            List<ErrorEntity> Errors = Bll.TransferInvToNewYear(Stores, Year);
            Assert.Equal(7m, Stock(A, K, Year + 1, "132"));
            Assert.Equal(3m, Stock(B, K, Year + 1, "132"));
            Assert.Equal(0m, Stock(C, Unpriced, Year + 1, "132"));
            // C's good has no price, so nothing is carried for it and the single error names store
            // C in ECode1.
            Assert.Equal(C.ToString(), Errors.Single().ECode1);
            // 2 at 10 and 1 at 11 open the next year at the average price, 10.3333 (not 10, as whole-number division gave); the row's value is 3 times the stored price.
            Func<string, decimal> Opening = Column => Convert.ToDecimal(DatabaseFixture.Scalar("SELECT " + Column + " FROM SanadKala WHERE GInvID = @W AND FinancialYear = @Year AND OperKind = 132",
                new SqlParameter("@W", W), new SqlParameter("@Year", Year + 1)));
            Assert.Equal((3m, 10.3333m, 30.9999m), (Stock(W, Washer, Year + 1, "132"), Opening("UnitPrice"), Opening("TotalPrice")));
        }
    }
}
