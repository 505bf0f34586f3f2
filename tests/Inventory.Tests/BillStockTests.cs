using System;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    [Collection("Database")]
    public class BillStockTests
    {
        [Fact]
        public void BillOtherCostIsAddedReadListedEditedAndDeleted()
        {
            BillStockOtherCostBLL Bll = new BillStockOtherCostBLL();
            BillStockOtherCostModel Cost = new BillStockOtherCostModel { Description = "freight", Price = 120, BillStockOtherCostTypeCode = 2, GCompanyID = Guid.NewGuid(), GBillStockId = Guid.NewGuid(), GMoinId = Guid.NewGuid(), GTafzil6Id = Guid.NewGuid() };
            Cost.GBillStockOtherCostId = Bll.Insert(Cost);

            BillStockOtherCostModel Read = Bll.Select(Cost);
            Assert.Equal(("freight", 120m, 2, Cost.GBillStockId, Cost.GMoinId, Cost.GTafzil6Id), (Read.Description, Read.Price, Read.BillStockOtherCostTypeCode, Read.GBillStockId, Read.GMoinId, Read.GTafzil6Id));

            Cost.Price = 150;
            Cost.GTafzilId = Guid.NewGuid();
            Bll.Update(Cost);
            Read = Bll.SelectAll().Single(c => c.GBillStockOtherCostId == Cost.GBillStockOtherCostId);
            Assert.Equal((150m, Cost.GTafzilId), (Read.Price, Read.GTafzilId));

            Bll.Delete(Cost);
            Assert.Null(Bll.Select(Cost));
        }
    }
}
