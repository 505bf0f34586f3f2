/*
 * Tests the stock order business class against the database, covering ledger rows in SanadKala,
 * the voucher rows in Sanad and Sanadrad, and the rows an order updates elsewhere. Small helpers
 * insert raw rows through DatabaseFixture.Scalar, sum a good's stock, and list a voucher's lines
 * as text. NewOrder builds a one-line order with new inventory and account Guids, so voucher lines
 * can be matched by account. The tests cover issuing, editing and deleting orders, other costs,
 * transfer to another installation, voucher links, and the checks run before pricing. Some tests
 * pick a random financial year so that their month and year queries see only their own orders.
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
    [Collection("Database")]
    public class OrderStockTests
    {
        /// <summary>
        /// Year is the financial year for most orders here. Order is the OperKind given to the
        /// hand-built ledger row passed to the stock check.
        /// </summary>
        private const int Year = 1403;
        private const byte Order = 134;

        /// <summary>Writes a row keyed @Id (a new Guid), @Other another new Guid, and returns the key.</summary>
        private static Guid NewRow(string Sql, params SqlParameter[] More)
        {
            Guid Id = Guid.NewGuid();
            // Both @Id and @Other are always bound, whether or not the SQL uses them, after any
            // parameters the caller passes.
            DatabaseFixture.Scalar(Sql, More.Append(new SqlParameter("@Id", Id)).Append(new SqlParameter("@Other", Guid.NewGuid())).ToArray());
            return Id;
        }

        private static Guid NewKala()
        {
            // Each call adds a minimal good row under a new key.
            return NewRow("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, 'K', 'kala')");
        }

        private static object Scalar(string Sql, Guid Id)
        {
            return DatabaseFixture.Scalar(Sql, new SqlParameter("@Id", Id));
        }

        private static decimal Stock(Guid Good)
        {
            // Stock is the sum of Varede - Sadere over every ledger row of the good. For example,
            // a receipt of 10 followed by an order of 4 gives 6.
            return Convert.ToDecimal(Scalar("SELECT SUM(Varede - Sadere) FROM SanadKala WHERE GKalaID = @Id", Good));
        }

        /// <summary>The voucher's lines, as "account debit credit", debits first.</summary>
        private static List<string> Lines(Guid GSanadID)
        {
            List<string> Result = new List<string>();
            // The helper opens its own connection from the environment's connection string and
            // does not go through the fixture.
            using (SqlConnection SqlCon = new SqlConnection(Environment.GetEnvironmentVariable("DORSANEX_CONNECTION")))
            using (SqlCommand Cmd = new SqlCommand("SELECT GAccID, Debit, Credit FROM Sanadrad WHERE GSanadID = @Id ORDER BY Credit, Debit", SqlCon))
            {
                SqlCon.Open();
                Cmd.Parameters.AddWithValue("@Id", GSanadID);
                using (SqlDataReader Reader = Cmd.ExecuteReader())
                    while (Reader.Read())
                        Result.Add(Reader.GetGuid(0) + " " + Convert.ToDecimal(Reader[1]).ToString("0") + " " + Convert.ToDecimal(Reader[2]).ToString("0"));
            }
            return Result;
        }

        private static OrderStockItemsModel Item(Guid Good, Guid Inv, decimal Quantity, decimal UnitPrice = 100)
        {
            // Goods lines here carry GroupID 1. TotalPrice is quantity times price, so 4 at the
            // default 100 gives 400.
            return new OrderStockItemsModel { GKalaID = Good, GInvId = Inv, GroupID = 1, Quantityv1 = Quantity, UnitPrice = UnitPrice, TotalPrice = Quantity * UnitPrice };
        }

        /// <summary>An order of one line, as the order screen fills it: a return to the seller (kind 2) unless Kind says otherwise.</summary>
        private static OrderStockModel NewOrder(Guid Good, decimal Quantity, int Kind = 2, string Date = "1403/02/10", int FinancialYear = Year)
        {
            Guid Inv = Guid.NewGuid();
            // The same inventory Guid fills the order, its Inv and the line. Inv.GAccID and
            // GReturnBuyAccID are new Guids, so the two voucher lines can be told apart by
            // account.
            return new OrderStockModel { OrderStockNo = "7", OrderStockDate = Date, FinancialYear = FinancialYear, GInvID = Inv, OrderKindCode = Kind, GReturnBuyAccID = Guid.NewGuid(),
                Inv = new InvModel { GInvID = Inv, GAccID = Guid.NewGuid() }, lstOrderStockItems = { Item(Good, Inv, Quantity) } };
        }

        [Fact]
        public void IssueOrderTakesGoodsOutWithItsVoucherIsEditedAndDeletedAndIsRefusedBeyondTheStock()
        {
            // The serial, prefactor and sale request rows are written directly so the test can
            // watch the order link to them and unlink again.
            Guid Good = NewKala(), Serial = NewRow("INSERT INTO KalaSerial (GKalaSerialID, SerialNo) VALUES (@Id, 'S1')");
            Guid PreFactor = NewRow("INSERT INTO PreFactorMaster (GPreFactorID) VALUES (@Id)"), Request = NewRow("INSERT INTO SaleRequestMaster (GSaleRequestID, Status) VALUES (@Id, 3)");
            NewRow("INSERT INTO SaleRequestDetail (GSaleRequestDetailID, GSaleRequestMasterId, GKalaID, Status) VALUES (@Id, @Request, @Good, 3)", new SqlParameter("@Request", Request), new SqlParameter("@Good", Good));
            OrderStockModel Model = NewOrder(Good, 4);
            Model.GPreFactorID = PreFactor;
            Model.GSaleRequestID = Request;
            Model.lstOrderStockItems[0].GSaleRequestMasterId = Request;
            Model.lstOrderStockItems[0].LstSerials.Add(new KalaSerialModel { GKalaSerialID = Serial, GKalaID = Good, Sadere = 1 });
            // A receipt of 10 units at 100 comes first, so the order of 4 leaves 6 in stock.
            new ReceiptStockBLL().Insert(new ReceiptStockModel { FinancialYear = Year, ReceiptStockNo = "1", ReceiptStockDate = "1403/01/20", GInvID = Model.GInvID, ReciveKindCode = 1,
                lstReceiptStockItem = { new ReceiptStockItemModel { GKalaID = Good, GroupID = 1, Quantityv1 = 10, UnitPrice = 100 } } });
            OrderStockBLL Bll = new OrderStockBLL();

            Guid Id = Bll.Insert(Model, false, null, null, true);
            Assert.Equal(6m, Stock(Good));
            OrderStockModel Read = Bll.Select(new OrderStockModel { GOrderStockID = Id });
            Assert.Equal(FinalStatusCode.Submited, Read.FinalStatusCode);
            Assert.Equal(4m, Assert.Single(Read.lstOrderStockItems).Quantityv1);
            // The voucher debits GReturnBuyAccID and credits the inventory account with 4 × 100 =
            // 400.
            Assert.Equal(new[] { Model.GReturnBuyAccID + " 400 0", Model.Inv.GAccID + " 0 400" }, Lines(Read.GSanadID));
            Assert.Equal(1m, Convert.ToDecimal(Scalar("SELECT Sadere FROM Serial WHERE GKalaSerialID = @Id", Serial)));
            Assert.Equal(Id, Scalar("SELECT GOrderStockID FROM PreFactorMaster WHERE GPreFactorID = @Id", PreFactor));
            Assert.Equal(Id, Scalar("SELECT GOrderStockID FROM SaleRequestMaster WHERE GSaleRequestID = @Id", Request));
            // After the order is saved, the sale request detail with status 7 carries the ordered
            // quantity of 4.
            Assert.Equal(4m, Convert.ToDecimal(Scalar("SELECT OrderQuantity FROM SaleRequestDetail WHERE GSaleRequestMasterId = @Id AND Status = 7", Request)));

            // Before saving an edit to 11 the order screen checks the stock: 10 in, so 1 short.
            List<ErrorEntity> Warnings = new List<ErrorEntity>();
            SanadKalaEntity Edited = new SanadKalaEntity { GKalaID = Good, GInvID = Model.GInvID, GOperID = Id, OperKind = Order, FinancialYear = Year, Sadere = 11 };
            // CheckVirtualMojoodi receives the order's current ledger rows and the edited row with
            // Sadere 11, and returns exactly one error.
            ErrorEntity Shortfall = Assert.Single(new Kala().CheckVirtualMojoodi(new SanadKalaBLL().SelectAllByGOperID(Id), new List<SanadKalaEntity> { Edited }, Year, Id, Order, 0, ref Warnings));
            // The pattern accepts 1 with or without trailing decimal zeros, so the assert does not
            // depend on the scale of the decimal in the message.
            Assert.Matches(@"^کسری موجودی: 1(\.0+)?$", Shortfall.EDesc);

            // Inv is copied onto the read model before Update, since the expected credit line is
            // on Model.Inv.GAccID.
            Read.Inv = Model.Inv;
            Read.lstOrderStockItems[0].Quantityv1 = 5;
            Bll.Update(Read, false, null, null, true);
            // At quantity 5, the stock is 10 - 5 = 5 and both voucher lines become 500.
            Assert.Equal(5m, Stock(Good));
            Assert.Equal(new[] { Model.GReturnBuyAccID + " 500 0", Model.Inv.GAccID + " 0 500" }, Lines(Bll.Select(Read).GSanadID));

            Bll.Delete(Read, Guid.Empty, true);
            Assert.Null(Bll.Select(Read));
            Assert.Equal(10m, Stock(Good));
            Assert.Empty(Lines(Read.GSanadID));
            // The prefactor row remains with its link cleared to DBNull, and the sale request
            // status goes back to 3.
            Assert.Equal(DBNull.Value, Scalar("SELECT GOrderStockID FROM PreFactorMaster WHERE GPreFactorID = @Id", PreFactor));
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT Status FROM SaleRequestMaster WHERE GSaleRequestID = @Id", Request)));
            // This is null, not DBNull: after the delete, no Serial row is found for the serial at
            // all.
            Assert.Null(Scalar("SELECT Sadere FROM Serial WHERE GKalaSerialID = @Id", Serial));
        }

        [Fact]
        public void ReturnVoucherCreditsADiscountedInvestmentLineNetAndAnEditKeepsTheAwardMark()
        {
            Guid Good = NewKala(), Investment = Guid.NewGuid();
            OrderStockModel Model = NewOrder(Good, 2);
            Model.lstOrderStockItems[0].IsAward = true;
            // A GroupID 0 line carries an account instead of a good: 300 less a discount of 50
            // gives a TotalPrice of 250.
            Model.lstOrderStockItems.Add(new OrderStockItemsModel { GroupID = 0, GAccID = Investment, Quantityv1 = 1, UnitPrice = 300, DiscountPrice = 50, TotalPrice = 250 });
            OrderStockBLL Bll = new OrderStockBLL();
            Guid Id = Bll.Insert(Model, false, null, null, false);
            // The award goods line is credited at 2 × 100 = 200 and the account line at its net
            // 250, and the debit is their sum, 450.
            string[] Balanced = { Model.GReturnBuyAccID + " 450 0", Model.Inv.GAccID + " 0 200", Investment + " 0 250" };
            Assert.Equal(Balanced, Lines(Bll.Select(Model).GSanadID));

            OrderStockModel Read = Bll.Select(new OrderStockModel { GOrderStockID = Id });
            Read.Inv = Model.Inv;
            Bll.Update(Read, false, null, null, false);
            Assert.Equal(Balanced, Lines(Bll.Select(Read).GSanadID));
            // The update rebuilds the same voucher, and the order's single ledger row still has
            // IsAward set.
            Assert.True(Assert.Single(new SanadKalaBLL().SelectAllByGOperID(Id)).IsAward);
        }

        [Fact]
        public void OtherCostsAreSpreadOverTheOrderGoodsWithTheirVoucher()
        {
            Guid Good1 = NewKala(), Good2 = NewKala(), Debit = Guid.NewGuid(), Credit = Guid.NewGuid();
            OrderStockModel Model = NewOrder(Good1, 1, Kind: 1);
            Model.lstOrderStockItems.Add(Item(Good2, Model.GInvID, 2));
            OrderStockBLL Bll = new OrderStockBLL();
            Bll.Insert(Model, false, null, null, false);

            // A cost of 100 is spread over goods of quantity 1 and 2, which total 100 and 200.
            // Either way the ratio is 1:2, giving 33.3333 and 66.6667.
            Bll.Insert_OtherCostOrderStock(Model, new List<OtherCostOrderStockModel> { new OtherCostOrderStockModel { GOrderStockId = Model.GOrderStockID, Price = 100, Description = "", GMoinId_D = Debit, GMoinId_C = Credit } });
            Assert.Equal(33.3333m, Convert.ToDecimal(Scalar("SELECT OtherCost FROM SanadKala WHERE GKalaID = @Id", Good1)));
            Assert.Equal(66.6667m, Convert.ToDecimal(Scalar("SELECT OtherCost FROM SanadKala WHERE GKalaID = @Id", Good2)));
            // The cost voucher is the Sanad row of kind 146 under the order's id. It debits
            // GMoinId_D and credits GMoinId_C with 100.
            Guid Sanad = (Guid)Scalar("SELECT GSanadID FROM Sanad WHERE GOperID = @Id AND OperKind = 146", Model.GOrderStockID);
            Assert.Equal(new[] { Debit + " 100 0", Credit + " 0 100" }, Lines(Sanad));

            // Saving an empty cost list puts the spread costs back to 0 and removes the kind-146
            // voucher.
            Bll.Insert_OtherCostOrderStock(Model, new List<OtherCostOrderStockModel>());
            Assert.Equal(0m, Convert.ToDecimal(Scalar("SELECT OtherCost FROM SanadKala WHERE GKalaID = @Id", Good2)));
            Assert.Null(Scalar("SELECT GSanadID FROM Sanad WHERE GOperID = @Id AND OperKind = 146", Model.GOrderStockID));
        }

        [Fact]
        public void PricingChecksFindTransfersOfTheMonthAndOrdersLackingStatusFactorOrVoucher()
        {
            // The random year, from 2000 to 6999, keeps other orders out of this test's month and
            // year queries.
            int FinancialYear = 2000 + new Random().Next(5000);
            string Date = FinancialYear + "/03/05";
            OrderStockModel Transfer = NewOrder(NewKala(), 1, 10, Date, FinancialYear), Sale = NewOrder(NewKala(), 1, 1, Date, FinancialYear);
            Sale.FinalStatusCode = (FinalStatusCode)1;
            OrderStockBLL Bll = new OrderStockBLL();
            Bll.Insert(Transfer, false, null, null, false);
            Bll.Insert(Sale, false, null, null, false);

            // For the month of the orders (3), HaveInvTransfer is false with no list, true when
            // the list holds the transfer, and false when it holds only the sale. For month 4 it
            // is true with no list.
            Assert.False(Bll.HaveInvTransfer(FinancialYear, 3));
            Assert.True(Bll.HaveInvTransfer(FinancialYear, 4));
            Assert.True(Bll.HaveInvTransfer(FinancialYear, 3, new List<OrderStockModel> { Transfer }));
            Assert.False(Bll.HaveInvTransfer(FinancialYear, 3, new List<OrderStockModel> { Sale }));

            List<ErrorEntity> NoFactor = new List<ErrorEntity>();
            // Up to year end, the sale is reported with one message and the transfer with another.
            // ECode carries each order's number.
            List<ErrorEntity> Blocking = Bll.CanOtherOrderPrice(FinancialYear, FinancialYear + "/12/29", ref NoFactor, false);
            Assert.Equal(new[] { "حواله ثبت موقت " + Sale.OrderStockNo, "حواله بدون سند " + Transfer.OrderStockNo }.OrderBy(s => s), Blocking.Select(e => e.EDesc + " " + e.ECode).OrderBy(s => s));
            // NoFactor is filled through ref with a single entry, whose EName is the orders' date.
            Assert.Equal(Date, Assert.Single(NoFactor).EName);
            // With the last argument true, only one blocking error remains.
            Assert.Single(Bll.CanOtherOrderPrice(FinancialYear, FinancialYear + "/12/29", ref NoFactor, true));
            // An end date the day before the orders reports no blocking errors.
            Assert.Empty(Bll.CanOtherOrderPrice(FinancialYear, FinancialYear + "/03/04", ref NoFactor, false));
        }

        [Fact]
        public void OrdersAreSentToAndReceivedFromAnotherInstallation()
        {
            Guid Good = NewKala(), Serial = NewRow("INSERT INTO KalaSerial (GKalaSerialID, GKalaID, SerialNo) VALUES (@Id, @Good, 'S9')", new SqlParameter("@Good", Good));
            OrderStockModel Model = NewOrder(Good, 2, Kind: 10);
            Model.lstOrderStockItems[0].IsAward = true;
            Model.lstOrderStockItems[0].LstSerials.Add(new KalaSerialModel { GKalaSerialID = Serial, GKalaID = Good, Sadere = 1 });
            OrderStockBLL Bll = new OrderStockBLL();
            Bll.Insert(Model, false, null, null, false);

            // SelectAllForTransfer lists the order with its serial numbers and MasterTakmilDetail
            // filled in. After UpdateSentStatus with 1, the order is no longer listed.
            OrderStockModel Sent = Assert.Single(Bll.SelectAllForTransfer(), o => o.GOrderStockID == Model.GOrderStockID);
            Assert.Equal("S9", Assert.Single(Assert.Single(Sent.lstOrderStockItems).LstSerials).SerialNo);
            Assert.NotNull(Sent.MasterTakmilDetail);
            Bll.UpdateSentStatus(Sent, 1);
            Assert.DoesNotContain(Bll.SelectAllForTransfer(), o => o.GOrderStockID == Model.GOrderStockID);

            // Received by an installation that lacks it, sent without a voucher: numbered anew, the sender's number kept as AtfNo, its stock moves made.
            Bll.Delete(Sent, Guid.Empty, false);
            // The receiving side needs its own Inv row. Both the order and its line are pointed at
            // it before InsertUpdate.
            Guid Inv = NewRow("INSERT INTO Inv (GInvID, GAccID) VALUES (@Id, @Other)");
            Sent.GInvID = Inv;
            Sent.lstOrderStockItems[0].GInvId = Inv;
            Assert.True(Bll.InsertUpdate(Sent, Guid.Empty, Guid.Empty, Guid.Empty));
            OrderStockModel Received = Bll.Select(Sent);
            Assert.Equal(Model.OrderStockNo, Received.AtfNo);
            Assert.Equal(10, Received.OrderStockNo.Length);
            Assert.True(Received.IsOffline);
            // With no voucher received, GSanadID stays empty, but the ledger rows for the 2 units
            // are still written, keeping their award flag.
            Assert.Equal((Guid.Empty, 2m), (Received.GSanadID, new SanadKalaBLL().SelectAllByGOperID(Sent.GOrderStockID).Sum(r => r.Sadere)));
            Assert.True(new SanadKalaBLL().SelectAllByGOperID(Sent.GOrderStockID).Single().IsAward);
            // Received again, now with the sender's voucher.
            Sent.Sanad = new SanadModel { GSanadID = Guid.NewGuid(), SanadDate = Sent.OrderStockDate, FinancialYear = Year, lstSanadrad = { new SanadradModel { GAccID = Sent.GReturnBuyAccID, Debit = 9 } } };
            Assert.True(Bll.InsertUpdate(Sent, Guid.Empty, Guid.Empty, Guid.Empty));
            // A repeat InsertUpdate keeps the number given on first receipt and stores the voucher
            // lines exactly as sent.
            Assert.Equal(Received.OrderStockNo, Bll.Select(Sent).OrderStockNo);
            Assert.Equal(new[] { Sent.GReturnBuyAccID + " 9 0" }, Lines(Bll.Select(Sent).GSanadID));

            // A line written again (quantity 2, then 1) is replaced.
            OrderStockItemsModel Line = new OrderStockItemsModel { GOrderStockID = Sent.GOrderStockID, GKalaID = Good, GInvId = Inv, GroupID = 1, Quantityv1 = 2, UnitPrice = 50, TotalPrice = 100 };
            Assert.True(Bll.InsertUpdate_Detail(Line));
            (Line.Quantityv1, Line.TotalPrice) = (1, 50);
            Assert.True(Bll.InsertUpdate_Detail(Line));
            Guid Tafzil4 = Guid.NewGuid();
            Received = Bll.Select(Sent);
            // InsertUpdate_SaveSanad takes Tafzil4, and the test expects it as GSubDetailID on the
            // GReturnBuyAccID voucher line.
            Assert.True(Bll.InsertUpdate_SaveSanad(Received, Tafzil4, Guid.Empty, Guid.Empty));
            // Stock out is 3: the award line's 2 plus the replaced line's 1, not 2 + 2 + 1.
            Assert.Equal(3m, new SanadKalaBLL().SelectAllByGOperID(Sent.GOrderStockID).Sum(r => r.Sadere));
            Assert.Equal(2m, new SanadKalaBLL().SelectAllByGOperID(Sent.GOrderStockID).Where(r => r.IsAward).Sum(r => r.Sadere));
            // The first voucher line debits 2 × 100 + 1 × 50 = 250.
            Assert.Equal(Sent.GReturnBuyAccID + " 250 0", Lines(Received.GSanadID)[0]);
            Assert.Equal(Tafzil4, Scalar("SELECT GSubDetailID FROM Sanadrad WHERE GAccID = @Id", Sent.GReturnBuyAccID));
            // After the voucher is saved, the order's FinalStatusCode reads 6.
            Assert.Equal(6, Convert.ToInt32(Scalar("SELECT FinalStatusCode FROM OrderStock WHERE GOrderStockID = @Id", Sent.GOrderStockID)));
        }

        [Fact]
        public void VoucherLinesOfOrdersAreLinkedListedMergedAndDeleted()
        {
            OrderStockModel Model = NewOrder(NewKala(), 1, Kind: 1);
            new OrderStockBLL().Insert(Model, false, null, null, false);
            Guid Acc = Guid.NewGuid(), Sanad = Guid.NewGuid(), Other = Guid.NewGuid();
            // A voucher of two lines on one account, as received from another installation (not merged).
            Model.Sanad = new SanadModel { GSanadID = Sanad, lstSanadrad = { new SanadradModel { GSanadradID = Guid.NewGuid(), GAccID = Acc, Debit = 3 }, new SanadradModel { GSanadradID = Guid.NewGuid(), GAccID = Acc, Debit = 4 } } };
            new OrderStockBLL().InsertUpdate(Model, Guid.Empty, Guid.Empty, Guid.Empty);
            OrderStockToSanadradBLL Bll = new OrderStockToSanadradBLL();
            // One link is made per voucher line. OtherLink sets only an order and a voucher, under
            // new ids.
            List<OrderStockToSanadradModel> Links = Model.Sanad.lstSanadrad.Select(l => new OrderStockToSanadradModel { GOrderStockID = Model.GOrderStockID, GSanadID = Sanad, GSanadradID = l.GSanadradID }).ToList();
            Links.ForEach(l => Bll.Insert(l));
            OrderStockToSanadradModel OtherLink = new OrderStockToSanadradModel { GOrderStockID = Guid.NewGuid(), GSanadID = Other };
            Bll.Insert(OtherLink);

            Assert.Equal(Links[1].GSanadradID, Bll.Select(Links[1]).GSanadradID);
            Assert.Equal(3, Bll.SelectAll().Count(l => l.GSanadID == Sanad || l.GSanadID == Other));
            OtherLink.GSanadradID = Guid.NewGuid();
            Bll.Update(OtherLink);
            Assert.Equal(OtherLink.GSanadradID, Bll.Select(OtherLink).GSanadradID);
            // SelectDistinctSanad reduces the three links to one per voucher, so only Sanad and
            // Other remain.
            Assert.Equal(new[] { Sanad, Other }.OrderBy(g => g), Bll.SelectDistinctSanad(Links.Append(OtherLink).ToList()).Select(l => l.GSanadID).OrderBy(g => g));

            Bll.UpdateOrderStockStatus();
            // UpdateOrderStockStatus sets the linked order's FinalStatusCode to 6.
            Assert.Equal(6, Convert.ToInt32(Scalar("SELECT FinalStatusCode FROM OrderStock WHERE GOrderStockID = @Id", Model.GOrderStockID)));

            // TajmiSanad merges the two lines on Acc into one line of 3 + 4 = 7. The second line's
            // link is moved to the first line's id.
            Bll.TajmiSanad(Sanad);
            Assert.Equal(new[] { Acc + " 7 0" }, Lines(Sanad));
            Assert.Equal(Links[0].GSanadradID, Bll.Select(Links[1]).GSanadradID);

            Bll.Delete(OtherLink);
            Assert.Null(Bll.Select(OtherLink));
            // DeleteAll removes every link of the order in one call.
            Bll.DeleteAll(Links);
            Assert.DoesNotContain(Bll.SelectAll(), l => l.GOrderStockID == Model.GOrderStockID);
        }

        [Fact]
        public void MonthVoucherCanBeSavedOnlyWhenEveryGoodsLineOfTheMonthOrdersIsPriced()
        {
            int FinancialYear = 2000 + new Random().Next(5000);
            OrderStockModel Priced = NewOrder(NewKala(), 1, 1, FinancialYear + "/05/01", FinancialYear), Unpriced = NewOrder(NewKala(), 1, 1, FinancialYear + "/06/01", FinancialYear);
            // The extra GroupID 0 line has neither a good nor a price, and month 5 can still be
            // saved.
            Priced.lstOrderStockItems.Add(new OrderStockItemsModel { GroupID = 0, Quantityv1 = 1 });
            // Only UnitPrice is set to 0; the TotalPrice of 100 set by Item is left as it was.
            Unpriced.lstOrderStockItems[0].UnitPrice = 0;
            new OrderStockBLL().Insert(Priced, false, null, null, false);
            new OrderStockBLL().Insert(Unpriced, false, null, null, false);

            OrderStockItemsBLL Bll = new OrderStockItemsBLL();
            Assert.True(Bll.CanSaveSanad(FinancialYear, 5));
            // The goods line priced at 0 in month 6 blocks that month's voucher.
            Assert.False(Bll.CanSaveSanad(FinancialYear, 6));
        }
    }
}
