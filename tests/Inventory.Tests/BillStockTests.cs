/*
 * Tests the stock bill and bill other-cost business classes against the shared test database. Each
 * test writes through the BLL, reads the result back both through the BLL and through raw SQL via
 * DatabaseFixture.Scalar, edits it, then deletes it and checks that the rows are gone. The bill
 * test also writes a ReceiptStock row that points at the bill, to show that delete refuses while
 * that row exists. It removes the receipt again before the real delete.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BuyAndSale.Entity;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Joins the Database collection so these tests share the one fixture database and do not run
    /// in parallel with the other classes in it.
    /// </summary>
    [Collection("Database")]
    public class BillStockTests
    {
        private static int Count(string Sql, Guid Id)
        {
            return Convert.ToInt32(DatabaseFixture.Scalar(Sql, new SqlParameter("@Id", Id)));
        }

        /// <summary>
        /// The detail text is derived from Descript, so Item("b") carries "detail b", which the
        /// first test finds by the item's key.
        /// </summary>
        private static BillStockItemModel Item(string Descript)
        {
            return new BillStockItemModel { Descript = Descript, TakmilDetail = new TakmilDetailModel { Description = "detail " + Descript } };
        }

        [Fact]
        public void BillIsAddedReadListedEditedAndDeletedButNotWhileAReceiptUsesIt()
        {
            BillStockBLL Bll = new BillStockBLL();
            Guid Company = Guid.NewGuid();
            // A fresh company key confines the SelectAll results to this bill, since every test
            // class writes to the same database.
            BillStockModel Bill = new BillStockModel { GCompanyID = Company, FinancialYear = 1403, FinalStatusCode = 1, BillStockNo = "7",
                MasterTakmilDetail = new TakmilDetailModel { Description = "bill" }, LstBillStockItem = new List<BillStockItemModel> { Item("a"), Item("b") } };
            // Insert returns the bill key, and the test later reads GBillStockItemID from the item
            // objects, so Insert is expected to fill those keys on the models passed in.
            Guid Id = Bll.Insert(Bill);

            Assert.Equal("7", Bll.Select(Bill).BillStockNo);
            Assert.Equal(2, Count("SELECT COUNT(*) FROM BillStockItem WHERE GBillStockID = @Id", Id));
            // Item details are stored in TakmilDetail with the item's key as GOperID; the bill's
            // own detail uses the bill key.
            Assert.Equal("detail b", DatabaseFixture.Scalar("SELECT Description FROM TakmilDetail WHERE GOperID = @Id", new SqlParameter("@Id", Bill.LstBillStockItem[1].GBillStockItemID)));
            // SelectAll filters by year, company and status code: the bill is still at 1, so
            // asking for 6 finds nothing.
            Assert.Equal(Id, Bll.SelectAll(1403, Company, 1).Single().GBillStockID);
            Assert.Empty(Bll.SelectAll(1403, Company, 6));

            Bill.FinalStatusCode = 6;
            Bill.MasterTakmilDetail = new TakmilDetailModel { Description = "bill 2" };
            // The whole item list is replaced, and afterwards only "c" remains, so Update drops a
            // and b rather than merging.
            Bill.LstBillStockItem = new List<BillStockItemModel> { Item("c") };
            Bll.Update(Bill);
            Assert.Equal(Id, Bll.SelectAll(1403, Company, 6).Single().GBillStockID);
            Assert.Equal("c", DatabaseFixture.Scalar("SELECT Descript FROM BillStockItem WHERE GBillStockID = @Id", new SqlParameter("@Id", Id)));
            Assert.Equal("bill 2", DatabaseFixture.Scalar("SELECT Description FROM TakmilDetail WHERE GOperID = @Id", new SqlParameter("@Id", Id)));

            Guid Receipt = Guid.NewGuid();
            DatabaseFixture.Scalar("INSERT INTO ReceiptStock (GReceiptStockID, GBillStockID) VALUES (@R, @Id)", new SqlParameter("@R", Receipt), new SqlParameter("@Id", Id));
            // While a receipt refers to the bill, Delete throws, and the bill's single item row
            // stays in place.
            Assert.Throws<InvalidOperationException>(() => Bll.Delete(Bill));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM BillStockItem WHERE GBillStockID = @Id", Id));

            DatabaseFixture.Scalar("DELETE FROM ReceiptStock WHERE GReceiptStockID = @Id", new SqlParameter("@Id", Receipt));
            Bll.Delete(Bill);
            Assert.Null(Bll.Select(Bill));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM BillStockItem WHERE GBillStockID = @Id", Id));
            // After the edit LstBillStockItem[0] is item "c", so this checks that its detail row
            // went along with the bill.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM TakmilDetail WHERE GOperID = @Id", Bill.LstBillStockItem[0].GBillStockItemID));
        }

        [Fact]
        public void BillOtherCostIsAddedReadListedEditedAndDeleted()
        {
            BillStockOtherCostBLL Bll = new BillStockOtherCostBLL();
            // The linked keys are fresh random values; the test only checks that they come back as
            // stored.
            BillStockOtherCostModel Cost = new BillStockOtherCostModel { Description = "freight", Price = 120, BillStockOtherCostTypeCode = 2, GCompanyID = Guid.NewGuid(), GBillStockId = Guid.NewGuid(), GMoinId = Guid.NewGuid(), GTafzil6Id = Guid.NewGuid() };
            Cost.GBillStockOtherCostId = Bll.Insert(Cost);

            BillStockOtherCostModel Read = Bll.Select(Cost);
            Assert.Equal(("freight", 120m, 2, Cost.GBillStockId, Cost.GMoinId, Cost.GTafzil6Id), (Read.Description, Read.Price, Read.BillStockOtherCostTypeCode, Read.GBillStockId, Read.GMoinId, Read.GTafzil6Id));

            Cost.Price = 150;
            // GTafzilId is set only at edit time, so the re-read shows that Update writes it along
            // with the new Price.
            Cost.GTafzilId = Guid.NewGuid();
            Bll.Update(Cost);
            // The re-read goes through SelectAll rather than Select, so that the list query is
            // checked as well.
            Read = Bll.SelectAll().Single(c => c.GBillStockOtherCostId == Cost.GBillStockOtherCostId);
            Assert.Equal((150m, Cost.GTafzilId), (Read.Price, Read.GTafzilId));

            Bll.Delete(Cost);
            Assert.Null(Bll.Select(Cost));
        }
    }
}
