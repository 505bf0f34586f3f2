/*
 * Tests system transfer definitions, their per-table items, and the loading of delimited text
 * files into the tables those items name. Definitions and items are written through the BLL
 * classes with fresh keys. For file loading, the test writes files to a temporary folder, calls
 * ReadFile and checks the rows through the ShippingToMC and ReceiveFromMC business classes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Runs one at a time with the other classes in the xUnit Database collection.
    /// </summary>
    [Collection("Database")]
    public class SystemTransferTests
    {
        /// <summary>
        /// Names the key column G + table + ID and the date column table + Date, fixes TableType
        /// and TableDateType at 1, and inserts the item at once.
        /// </summary>
        private static SystemTransferItemModel NewItem(Guid GSystemTransferID, int Priority, string Table, string File)
        {
            SystemTransferItemModel Item = new SystemTransferItemModel { GSystemTransferItemID = Guid.NewGuid(), GSystemTransferID = GSystemTransferID, TransferTablePriority = Priority,
                TransferTableName = Table, PKFieldName = "G" + Table + "ID", TableFileName = File, TableType = 1, TableDateName = Table + "Date", TableDateType = 1 };
            new SystemTransferItemBLL().Insert(Item);
            return Item;
        }

        private static SystemTransferModel NewTransfer()
        {
            // SystemTransferCode is 7 for every transfer made here.
            SystemTransferModel Transfer = new SystemTransferModel { GSystemTransferID = Guid.NewGuid(), SystemTransferCode = 7, SystemTransferName = "to branch" };
            new SystemTransferBLL().Insert(Transfer);
            return Transfer;
        }

        [Fact]
        public void TransferAndItsItemsAreAddedReadListedEditedAndDeletedTheTransferOnlyWhenItHasNoItems()
        {
            SystemTransferBLL Bll = new SystemTransferBLL();
            SystemTransferItemBLL Items = new SystemTransferItemBLL();
            SystemTransferModel Transfer = NewTransfer();
            Transfer.SystemTransferName = "to head office";
            Bll.Update(Transfer);
            Assert.Equal("to head office", Bll.Select(Transfer).SystemTransferName);
            Assert.Contains(Bll.SelectAll(), t => t.GSystemTransferID == Transfer.GSystemTransferID);

            SystemTransferItemModel Master = NewItem(Transfer.GSystemTransferID, 1, "ShippingToMC", "m.txt");
            SystemTransferItemModel Detail = NewItem(Transfer.GSystemTransferID, 2, "ShippingToMCDetail", "d.txt");
            Detail.ParentTransferTableName = "ShippingToMC";
            Items.Update(Detail);
            Assert.Equal("ShippingToMC", Items.Select(Detail).ParentTransferTableName);
            // SelectByGSystemTransferID returns items by ascending priority and
            // SelectByGSystemTransferID2 in reverse: m.txt has priority 1 and d.txt priority 2.
            Assert.Equal(new[] { "m.txt", "d.txt" }, Items.SelectByGSystemTransferID(Transfer.GSystemTransferID).Select(i => i.TableFileName));
            Assert.Equal(new[] { "d.txt", "m.txt" }, Items.SelectByGSystemTransferID2(Transfer.GSystemTransferID).Select(i => i.TableFileName));
            Assert.Equal(2, Items.SelectAll().Count(i => i.GSystemTransferID == Transfer.GSystemTransferID));

            // Deleting a transfer that still has items leaves it in place without an exception;
            // only after both items are gone does the second Delete remove it.
            Bll.Delete(Transfer);
            Assert.NotNull(Bll.Select(Transfer));
            Items.Delete(Master);
            Items.Delete(Detail);
            Assert.Null(Items.Select(Master));
            Bll.Delete(Transfer);
            Assert.Null(Bll.Select(Transfer));
        }

        [Fact]
        public void FilesAreReadIntoTheirTablesInOneTransactionAfterTheOldRowsOfTheDatesAreDeleted()
        {
            ShippingToMCBLL Shipping = new ShippingToMCBLL();
            ReceiveFromMCBLL Receiving = new ReceiveFromMCBLL();
            SystemTransferDataBLL Bll = new SystemTransferDataBLL();
            SystemTransferModel Transfer = NewTransfer();
            // ShippingToMC has priority 1 and ReceiveFromMC 2; at first only the ShippingToMC file
            // exists.
            List<SystemTransferItemModel> Chosen = new List<SystemTransferItemModel> { NewItem(Transfer.GSystemTransferID, 1, "ShippingToMC", "s.txt"), NewItem(Transfer.GSystemTransferID, 2, "ReceiveFromMC", "r.txt") };
            // Old is dated inside the range given to ReadFile and Kept outside it; the file row
            // for Kept's key moves it into the range.
            ShippingToMCModel Old = new ShippingToMCModel { ShippingToMCDate = "1390/02/01" }, Kept = new ShippingToMCModel { ShippingToMCDate = "1391/01/05" };
            Shipping.Insert(Old);
            Shipping.Insert(Kept);
            Guid Received = Guid.NewGuid();
            string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            try
            {
                // Each file starts with a header naming its columns, split by the given delimiter,
                // in any order: this file puts the date first and r.txt the key first.
                File.WriteAllLines(Path.Combine(Folder, "s.txt"), new[] { "ShippingToMCDate;GShippingToMCID", "1390/05/05;" + Kept.GShippingToMCID });
                // With r.txt missing, ReadFile throws and nothing changes: Old survives and Kept
                // keeps its date, so the deletes and loads for all chosen items share one
                // transaction.
                Assert.Throws<FileNotFoundException>(() => Bll.ReadFile("1390/01/01", "1390/12/29", true, Transfer, Chosen, ";", Folder));
                Assert.NotNull(Shipping.Select(Old));
                Assert.Equal("1391/01/05", Shipping.Select(Kept).ShippingToMCDate);

                File.WriteAllLines(Path.Combine(Folder, "r.txt"), new[] { "GReceiveFromMCID;ReceiveFromMCDate", Received + ";1390/06/06" });
                Bll.ReadFile("1390/01/01", "1390/12/29", true, Transfer, Chosen, ";", Folder);
            }
            finally
            {
                // The temporary folder is removed even when an assertion fails.
                Directory.Delete(Folder, true);
            }
            // After the full load, Old, dated inside the range and absent from the files, is gone,
            // and Kept has the file's date.
            Assert.Null(Shipping.Select(Old));
            Assert.Equal("1390/05/05", Shipping.Select(Kept).ShippingToMCDate);
            Assert.Equal("1390/06/06", Receiving.Select(new ReceiveFromMCModel { GReceiveFromMCID = Received }).ReceiveFromMCDate);

            // GetTableInfo reads the item's table between two dates, and only Kept falls in that
            // month.
            DataTable Rows = Bll.GetTableInfo(Chosen[0], "1390/05/01", "1390/05/31").Tables[0];
            Assert.Equal(new[] { Kept.GShippingToMCID }, Rows.Rows.Cast<DataRow>().Select(r => new Guid(r["GShippingToMCID"].ToString())));
        }
    }
}
