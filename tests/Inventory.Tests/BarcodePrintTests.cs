using System;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    [Collection("Database")]
    public class BarcodePrintTests
    {
        [Fact]
        public void BarcodePrintBatchIsAddedReadListedEditedAndDeletedAndALineOnItsOwn()
        {
            BarcodePrintMasterBLL Bll = new BarcodePrintMasterBLL();
            Guid K1 = Guid.NewGuid(), K2 = Guid.NewGuid();
            BarcodePrintMasterModel Batch = new BarcodePrintMasterModel { GStatementPriceMainID = Guid.NewGuid(), PrintDate = "1403/02/01", PrintCount = 3, Descrioption = "labels", GCompanyID = Guid.NewGuid(),
                lstBarcodePrintDetail = { new BarcodePrintDetailModel { GKalaID = K1, BarcodePrintCount = 2 }, new BarcodePrintDetailModel { GKalaID = K2, BarcodePrintCount = 1 } } };
            Batch.GBarcodePrintMasterID = Bll.Insert(Batch);

            BarcodePrintMasterModel Read = Bll.Select(Batch);
            Assert.Equal("labels", Read.Descrioption);
            Assert.Equal(2, Read.lstBarcodePrintDetail.Single(d => d.GKalaID == K1).BarcodePrintCount);
            Assert.Contains(Bll.SelectAll(), b => b.GBarcodePrintMasterID == Batch.GBarcodePrintMasterID && b.PrintCount == 3);

            Batch.PrintCount = 4;
            Batch.lstBarcodePrintDetail.RemoveAt(1);
            Bll.Update(Batch);
            Read = Bll.Select(Batch);
            Assert.Equal(4, Read.PrintCount);
            Assert.Equal(K1, Read.lstBarcodePrintDetail.Single().GKalaID);

            BarcodePrintDetailBLL Detail = new BarcodePrintDetailBLL();
            Guid Line = Detail.Insert(new BarcodePrintDetailModel { GBarcodePrintMasterID = Batch.GBarcodePrintMasterID, GKalaID = K2, BarcodePrintCount = 5 });
            Assert.Equal(5, Bll.Select(Batch).lstBarcodePrintDetail.Single(d => d.GKalaID == K2).BarcodePrintCount);
            Detail.Delete(new BarcodePrintDetailModel { GBarcodePrintDetailID = Line });
            Assert.Equal(K1, Bll.Select(Batch).lstBarcodePrintDetail.Single().GKalaID);

            Bll.Delete(Batch);
            Assert.DoesNotContain(Bll.SelectAll(), b => b.GBarcodePrintMasterID == Batch.GBarcodePrintMasterID);
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM BarcodePrintDetail WHERE GBarcodePrintMasterID = @Id", new SqlParameter("@Id", Batch.GBarcodePrintMasterID))));
        }
    }
}
