using System;
using System.Linq;
using Inventory.Business;
using Inventory.Data;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    [Collection("Database")]
    public class ReceiptStockTests
    {
        [Fact]
        public void OtherCostOfAReceiptIsAdded()
        {
            Guid Receipt = Guid.NewGuid();
            Guid Id = new OtherCostStockBLL().Insert(new OtherCostStockModel { GRecieptStockId = Receipt, OtherCostTypeCode = (int)OtherCostEnum.RecieptStock, SupplierPayment = true, Price = 40 });

            OtherCostStockModel Read = OtherCostStockDAL.SelectByGRecieptStockId_OtherCostTypeCode(Receipt, (byte)OtherCostEnum.RecieptStock).Single();
            Assert.Equal((Id, true, 40m), (Read.GOtherCostStockId, Read.SupplierPayment, Read.Price));
        }
    }
}
