/*
 * Tests stores: one test runs the add, read, list, edit and delete cycle through InvBLL. A theory
 * then shows that CanDelete turns false once any of the listed document tables has a row naming
 * the store, in any of its store columns.
 */
using System;
using System.Data.SqlClient;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Shares the fixture database with the other Database collection classes, without running in
    /// parallel with them.
    /// </summary>
    [Collection("Database")]
    public class InvTests
    {
        [Fact]
        public void StoreIsAddedReadListedEditedAndDeleted()
        {
            InvBLL Bll = new InvBLL();
            // A fresh company key makes SelectAll(Company) return exactly this store.
            Guid Company = Guid.NewGuid(), Acc = Guid.NewGuid();
            Guid Id = Bll.Insert(new InvModel { InvName = "Main", GCompanyID = Company, GAccID = Acc });
            InvModel Read = Bll.Select(new InvModel { GInvID = Id });
            Assert.Equal("Main", Read.InvName);
            Assert.Equal(Acc, Read.GAccID);
            Assert.Equal(new[] { Id }, Bll.SelectAll(Company).ConvertAll(i => i.GInvID));

            Read.InvName = "Spare";
            Bll.Update(Read);
            Assert.Equal("Spare", Bll.Select(Read).InvName);

            Bll.Delete(Read);
            Assert.Null(Bll.Select(Read));
        }

        /// <summary>
        /// Each case gives a table, its key column and its store column. Transfer and InternalSale
        /// appear twice because either of their two store columns must block deletion.
        /// </summary>
        [Theory]
        [InlineData("KalaOrderPoint", "GKalaOrderPointId", "GInvID")]
        [InlineData("SanadKala", "GSanadKalaID", "GInvID")]
        [InlineData("StockInventoryBalancing", "GStockInventoryBalancingID", "GInvID")]
        [InlineData("StoreWieldCounting", "GStoreWieldCountingID", "GInvID")]
        [InlineData("StoreWieldDetailInv", "GStoreWieldDetailInvID", "GInvID")]
        [InlineData("InvKala", "GInvKalaID", "GInvID")]
        [InlineData("OrderStock", "GOrderStockID", "GInvID")]
        [InlineData("ReceiptStock", "GReceiptStockID", "GInvID")]
        [InlineData("Transfer", "GTransferID", "GFromInvID")]
        [InlineData("Transfer", "GTransferID", "GToInvID")]
        [InlineData("TransferRequestItems", "GTransferRequestItemID", "GInvId")]
        [InlineData("TransferRequest", "GTransferRequestID", "GToInvID")]
        [InlineData("InternalSale", "GInternalSaleId", "GFromInvId")]
        [InlineData("InternalSale", "GInternalSaleId", "GToInvId")]
        public void StoreCannotBeDeletedOnceADocumentUsesIt(string Table, string Key, string StoreColumn)
        {
            InvBLL Bll = new InvBLL();
            InvModel Store = new InvModel { InvName = "Used" };
            Store.GInvID = Bll.Insert(Store);
            // A newly added store with no documents can be deleted.
            Assert.True(Bll.CanDelete(Store));

            // Only the key and the store column are filled; the table name is bracketed and pasted
            // into the SQL text.
            DatabaseFixture.Scalar("INSERT INTO [" + Table + "] (" + Key + ", " + StoreColumn + ") VALUES (@Id, @Inv)",
                new SqlParameter("@Id", Guid.NewGuid()), new SqlParameter("@Inv", Store.GInvID));
            Assert.False(Bll.CanDelete(Store));
        }
    }
}
