/*
 * Tests goods (Kala) and their companions: goods groups, barcode print batches, attribute export
 * and lookups by good number. Goods are written through KalaBLL with unique codes from NewCode and
 * the class-wide Company. Uses such as opening stock, group users and document rows are added
 * either through their own BLLs or with raw SQL. The tests check full read-back of a good's lists,
 * what edits replace or keep, the per-use message of CanDelete, and cascading deletes of child
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Shares the fixture database and runs serially with the other Database collection classes.
    /// </summary>
    [Collection("Database")]
    public class KalaTests
    {
        private const int Year = 1403;
        /// <summary>
        /// Static, so every test in the class uses the same company key.
        /// </summary>
        private static readonly Guid Company = Guid.NewGuid();

        /// <summary>
        /// "K" followed by the first 10 hex digits of a new Guid, 11 characters in all, unique
        /// enough for goods and group codes in the shared database.
        /// </summary>
        private static string NewCode()
        {
            return "K" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Table and Column are pasted into the SQL text; only the value is a parameter.
        /// </summary>
        private static int Count(string Table, string Column, Guid Value)
        {
            return Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM " + Table + " WHERE " + Column + " = @Value", new SqlParameter("@Value", Value)));
        }

        /// <summary>Writes a good through KalaBLL, as the goods screen would, and reads it back (with its KalaID).</summary>
        private static KalaModel NewKala(Guid GGroupID = default(Guid))
        {
            KalaBLL Bll = new KalaBLL();
            // Reading the good back after insert fills database-made fields such as KalaID, which
            // some tests need.
            return Bll.Select(new KalaModel { GKalaID = Bll.Insert(new KalaModel { KalaNo = NewCode(), KalaName = "kala", GGroupID = GGroupID, GCompanyID = Company }) });
        }

        private static KalaGroupModel NewGroup(Guid GParentGroupID = default(Guid))
        {
            KalaGroupModel Group = new KalaGroupModel { GParentGroupID = GParentGroupID, GroupCode = NewCode(), GroupName = "group" };
            // The returned key is stored on the model so that later Update, Select and Delete
            // calls can find the group.
            Group.GGroupID = new KalaGroupBLL().Insert(Group);
            return Group;
        }

        private static void GiveUser(Guid GGroupID, Guid GUserID)
        {
            DatabaseFixture.Scalar("INSERT INTO KalaGroupUser (GGroupID, GUserID) VALUES (@Group, @User)", new SqlParameter("@Group", GGroupID), new SqlParameter("@User", GUserID));
        }

        /// <summary>
        /// Records 1 unit at unit price 10 in the given store for Year. It serves both as a use
        /// that blocks deletion and as stock for the lookup test.
        /// </summary>
        private static void OpeningStock(Guid GKalaID, Guid GInvID)
        {
            new SanadKalaBLL().InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = GKalaID, Quantity = 1, UnitPrice = 10 } }, GInvID, Year);
        }

        [Fact]
        public void KalaIsAddedWithItsListsReadBackWholeEditedListedAndDeleted()
        {
            KalaBLL Bll = new KalaBLL();
            KalaModel Similar = NewKala();
            // A real second group row, so the link can be read back by its key.
            Guid SecondGroup = new SecondKalaGroupBLL().Insert(new SecondKalaGroupModel { SecondKalaGroupCode = NewCode(), SecondKalaGroupName = "second", GCompanyID = Company });
            Guid Inv = Guid.NewGuid(), Attribute = Guid.NewGuid();
            KalaModel Kala = new KalaModel
            {
                KalaNo = NewCode(), KalaName = "kala", GCompanyID = Company, kImage = new byte[] { 1, 2, 3 },
                lstSimilarKala = { new SimilarKalaModel { GKalaID = Similar.GKalaID } },
                lstSecondaryUnits = { new SecondaryUnitsModel { GSecUnitID = Guid.NewGuid(), SecUnitName = "box", SecUnitAmt = 1, MainUnitAmt = 12 } },
                LstSecondKalaGroup = { new SecondKalaGroupModel { GSecondKalaGroupID = SecondGroup } },
                lstInvOrderPoint = { new InvOrderPointModel { GInvID = Inv, OrderPoint = 5, MaxInventory = 50, AutoOrder = true, OrderAmountFixed = 10, BuyDeadLine = 3 } },
                lstAttribute2TblKala = { new Attribute2TblKalaModel { GAttributeID = Attribute, GAttributeDetailID = Guid.NewGuid(), AttributeID = 7 } },
                lstKalaLabel = { new KalaLabelModel { LabelName = "fragile" } },
                lstKalaFormula = { new KalaFormulaModel { GKalaID = Similar.GKalaID, GCompanyID = Company, Amount = 2 } },
                lstKalaBarcode = { new KalaBarcodeModel { Barcode = "111" }, new KalaBarcodeModel { Barcode = "222" } },
                lstKalaSefRad = { new KalaSefRadModel { SefareshNo = "S1", RadyabiNo = "R1" } },
                lstKalaDetail = { new KalaDetailModel { KalaDetailName = "part" } }
            };
            // Every child list is filled so that a single Select can show each one round-trips.
            Guid Id = Bll.Insert(Kala);

            KalaModel Read = Bll.Select(new KalaModel { GKalaID = Id });
            Assert.Equal(Kala.KalaNo, Read.KalaNo);
            Assert.Equal(new byte[] { 1, 2, 3 }, Read.kImage);
            // KalaID is a number assigned on insert; the good inserted later gets the higher one.
            Assert.True(Read.KalaID > Similar.KalaID);
            // The similar-good link reads back the linked good's name, "kala".
            Assert.Equal("kala", Read.lstSimilarKala.Single().KalaName);
            Assert.Equal(12m, Read.lstSecondaryUnits.Single().MainUnitAmt);
            Assert.Equal(SecondGroup, Read.LstSecondKalaGroup.Single().GSecondKalaGroupID);
            Assert.Equal(Inv, Read.lstInvOrderPoint.Single().GInvID);
            // Picked by attribute key, since the list may hold other attribute rows besides this
            // one.
            Assert.Equal(7, Read.lstAttribute2TblKala.Single(a => a.GAttributeID == Attribute).AttributeID);
            Assert.Equal(2m, Read.lstKalaFormula.Single().Amount);
            Assert.Equal(new[] { "111", "222" }, Read.lstKalaBarcode.Select(b => b.Barcode));
            Assert.Equal("R1", Read.lstKalaSefRad.Single().RadyabiNo);
            Assert.Equal("part", Read.lstKalaDetail.Single().KalaDetailName);
            // Labels are checked by row count in KalaLabel rather than through the read-back
            // model.
            Assert.Equal(1, Count("KalaLabel", "GKalaId", Id));

            Read.KalaName = "renamed";
            // A null image, a cleared similar list and a replaced barcode list test three
            // different edit paths.
            Read.kImage = null;
            Read.lstSimilarKala.Clear();
            Read.lstKalaBarcode = new List<KalaBarcodeModel> { new KalaBarcodeModel { Barcode = "333" } };
            Bll.Update(Read);
            KalaModel Edited = Bll.Select(Read);
            Assert.Equal("renamed", Edited.KalaName);
            // Setting kImage to null leaves the stored image as it was, while the cleared and
            // replaced lists do replace the stored rows.
            Assert.Equal(new byte[] { 1, 2, 3 }, Edited.kImage);
            Assert.Empty(Edited.lstSimilarKala);
            Assert.Equal("333", Edited.lstKalaBarcode.Single().Barcode);
            // Lists the edit did not touch keep their rows.
            Assert.Single(Edited.lstSecondaryUnits);
            Assert.Single(Edited.lstInvOrderPoint);
            // After this Update no KalaLabel rows remain for the good.
            Assert.Equal(0, Count("KalaLabel", "GKalaId", Id));
            Assert.Contains(Bll.SelectAll(), k => k.GKalaID == Id && k.KalaName == "renamed");

            // A label is added back before the delete, so the cascade check below covers KalaLabel
            // with a row present.
            Edited.lstKalaLabel.Add(new KalaLabelModel { LabelName = "fragile" });
            Bll.Update(Edited);
            Bll.Delete(Edited);
            Assert.DoesNotContain(Bll.SelectAll(), k => k.GKalaID == Id);
            // Each child table is counted by GKalaID, so none keeps a row for the deleted good.
            foreach (string Table in new[] { "SecondaryUnits", "SecondKalaGroupToKala", "KalaOrderPoint", "Attribute2TblKala", "KalaBarcode", "KalaSefRad", "KalaDetail", "KalaLabel" })
                Assert.Equal(0, Count(Table, "GKalaID", Id));
        }

        [Fact]
        public void CanDeleteNamesEachUseOfTheGood()
        {
            KalaBLL Bll = new KalaBLL();
            KalaModel Kala = NewKala();
            // With no uses, CanDelete returns an empty string.
            Assert.Equal("", Bll.CanDelete(Kala));

            // Four uses are made through their own BLLs or helpers; their expected labels are the
            // first five strings in the check below.
            new BarcodePrintMasterBLL().Insert(new BarcodePrintMasterModel { lstBarcodePrintDetail = { new BarcodePrintDetailModel { GKalaID = Kala.GKalaID, BarcodePrintCount = 1 } } });
            new KalaStandardPriceBLL().Insert(new List<KalaStandardPriceModel> { new KalaStandardPriceModel { GKalaID = Kala.GKalaID, GInvId = Guid.NewGuid(), FinancialYear = Year, Price = 5 } });
            new KalaToAttributeBLL().Insert(new KalaToAttributeModel { GKalaID = Kala.GKalaID, GAttributeID = Guid.NewGuid() });
            OpeningStock(Kala.GKalaID, Guid.NewGuid());
            // Each row gives a table, its key column and the label the message is expected to
            // carry for that table.
            string[][] Rows =
            {
                new[] { "StockInventoryBalancing", "GStockInventoryBalancingID", "تعدیل موجودی انبار" }, new[] { "StoreWieldCounting", "GStoreWieldCountingID", "شمارش کالا در انبار" },
                new[] { "StoreWieldDetailKala", "GStoreWieldDetailKalaID", "برگه شمارش کالا" }, new[] { "TransferItems", "GTransferItemID", "انتقال کالا بین انبارها" },
                new[] { "TransferRequestItems", "GTransferRequestItemID", "درخواست انتقال کالا بین انبارها" }, new[] { "ReceiptStockItem", "GReceiptStockItemID", "رسید انبار" },
                new[] { "OrderStockItems", "GOrderStockItemsID", "حواله انبار" }, new[] { "InternalSaleItems", "GInternalSaleItemId", "فروش داخلی" }
            };
            foreach (string[] Row in Rows)
                DatabaseFixture.Scalar("INSERT INTO " + Row[0] + " (" + Row[1] + ", GKalaID) VALUES (@Id, @Kala)", new SqlParameter("@Id", Guid.NewGuid()), new SqlParameter("@Kala", Kala.GKalaID));
            string Error = Bll.CanDelete(Kala);
            // Every label must appear after a line break, so the message lists each use on its own
            // line.
            foreach (string Use in new[] { "پرینت بارکد", "قیمت استاندارد کالا", "خصوصیات کالا", "کاردکس کالا", "موجودی اول دوره" }.Concat(Rows.Select(r => r[2])))
                Assert.Contains(Environment.NewLine + Use, Error);
        }

        [Fact]
        public void KalaIsFoundByItsNumberInAStoreWhereItHasStockForAUserOfItsGroup()
        {
            Guid User = Guid.NewGuid(), Inv = Guid.NewGuid();
            KalaGroupModel Group = NewGroup();
            // The user is granted the good's group, the good is placed in it, and it is given
            // stock in Inv; the lookup is expected to find it under all three conditions.
            GiveUser(Group.GGroupID, User);
            KalaModel Kala = NewKala(Group.GGroupID);
            OpeningStock(Kala.GKalaID, Inv);

            KalaModel Found = new KalaBLL().SelectByKalaNoAndInv(Kala.KalaNo, Inv, Year, User);
            Assert.Equal(Kala.GKalaID, Found.GKalaID);
            Assert.Equal(Kala.KalaName, Found.KalaName);
        }

        [Fact]
        public void BuyAndSaleInvoiceLookUpsFindTheGoodByItsNumber()
        {
            KalaBLL Bll = new KalaBLL();
            int KalaID = NewKala().KalaID;
            // Kept in the same order as Tables, so index i pairs each method with its table.
            Func<int, bool>[] LookUps = { k => Bll.SelecttblBuyFactorItemsByKalaID(k), k => Bll.SelecttbltblSelFactorItemsByKalaID(k),
                k => Bll.SelecttblRetBuyFactorItemsByKalaID(k), k => Bll.SelecttblRetSelFactorItemsByKalaID(k) };
            string[] Tables = { "BuyFactorItems", "SelFactorItems", "RetBuyFactorItems", "RetSelFactorItems" };
            for (int i = 0; i < Tables.Length; i++)
            {
                // Each lookup is false until a row with this KalaID exists in its table.
                Assert.False(LookUps[i](KalaID));
                // For BuyFactorItems this writes tblBuyFactorItems with key GBuyFactorItemsID;
                // rows are linked by the numeric KalaID, not by the Guid.
                DatabaseFixture.Scalar("INSERT INTO tbl" + Tables[i] + " (G" + Tables[i] + "ID, KalaID) VALUES (@Id, @KalaID)", new SqlParameter("@Id", Guid.NewGuid()), new SqlParameter("@KalaID", KalaID));
                Assert.True(LookUps[i](KalaID));
            }
        }

        [Fact]
        public void ExportListsTheGoodsAskedForWithTheirOwnAndTheirGroupsAttributes()
        {
            // Colour carries one detail value, "red"; its key is stored so that the detail can be
            // linked to the good below.
            AttributeModel Colour = new AttributeModel { AttributeName = "Colour", GCompanyID = Company, lstAttributeDetail = { new AttributeDetailModel { AttributeDetailValue = "red" } } };
            Colour.GAttributeID = new AttributeBLL().Insert(Colour);
            Guid Size = new AttributeBLL().Insert(new AttributeModel { AttributeName = "Size", GCompanyID = Company });
            KalaGroupModel Group = NewGroup();
            // Size has no detail values and is tied to the group with the value "large", so goods
            // in that group inherit it.
            new Attribute2KalaGroupBLL().Insert(new Attribute2KalaGroupModel { GGroupID = Group.GGroupID, GAttributeID = Size, Value = "large" });
            // Kala is in the group, Plain is in no group, and Other is never asked for in the
            // export.
            KalaModel Kala = NewKala(Group.GGroupID), Plain = NewKala(), Other = NewKala();
            Kala.lstAttribute2TblKala.Add(new Attribute2TblKalaModel { GAttributeID = Colour.GAttributeID, GAttributeDetailID = Colour.lstAttributeDetail[0].GAttributeDetailID });
            // Colour reaches Kala's attribute list only through this Update.
            new KalaBLL().Update(Kala);

            // The keys of the goods wanted are passed as one comma-separated string.
            DataRow[] Rows = new KalaBLL().SelectForExcel(Kala.GKalaID + "," + Plain.GKalaID).Tables[0].Rows.Cast<DataRow>().ToArray();
            // Kala gives one row per attribute, its own Colour=red and then its group's
            // Size=large, in that order.
            Assert.Equal(new[] { "Colour=red", "Size=large" }, Rows.Where(r => r["KalaNo"].Equals(Kala.KalaNo)).Select(r => r["AttributeName"] + "=" + r["AttributeValue"]));
            // A good with no attributes still appears once, with a DBNull attribute name.
            Assert.Equal(DBNull.Value, Rows.Single(r => r["KalaNo"].Equals(Plain.KalaNo))["AttributeName"]);
            Assert.DoesNotContain(Rows, r => r["KalaNo"].Equals(Other.KalaNo));
        }

        [Fact]
        public void KalaGroupIsAddedWithItsParentsUsersReadListedEditedAndDeleted()
        {
            KalaGroupBLL Bll = new KalaGroupBLL();
            Guid User = Guid.NewGuid();
            KalaGroupModel Parent = NewGroup();
            GiveUser(Parent.GGroupID, User);
            KalaGroupModel Child = NewGroup(Parent.GGroupID);
            // Inserting the child copies its parent's users, so User is linked to the child's
            // group as well.
            Assert.Equal(1, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM KalaGroupUser WHERE GGroupID = @Group AND GUserID = @User",
                new SqlParameter("@Group", Child.GGroupID), new SqlParameter("@User", User))));

            Child.GroupName = "renamed";
            Bll.Update(Child);
            Assert.Equal("renamed", Bll.Select(Child).GroupName);
            Assert.Equal(Parent.GGroupID, Bll.SelectAll().Single(g => g.GGroupID == Child.GGroupID).GParentGroupID);
            // SelectChildrenByGroupCode looks up the parent by its code and returns only its
            // direct child here.
            Assert.Equal(new[] { Child.GGroupID }, Bll.SelectChildrenByGroupCode(Parent.GroupCode).Select(g => g.GGroupID));

            Bll.Delete(Child);
            Assert.Null(Bll.Select(Child));
            Assert.Empty(Bll.SelectChildrenByGroupCode(Parent.GroupCode));
        }

        [Fact]
        public void KalaGroupIsNotDeletedWhileGoodsOrAttributesUseIt()
        {
            KalaGroupBLL Bll = new KalaGroupBLL();
            KalaGroupModel Group = NewGroup();
            KalaModel Kala = NewKala(Group.GGroupID);
            // Delete is refused while a good belongs to the group; the refusal shows only as the
            // row still being there.
            Bll.Delete(Group);
            Assert.NotNull(Bll.Select(Group));

            new KalaBLL().Delete(Kala);
            // With the good gone, an attribute link to the group blocks deletion as well.
            Guid Link = new Attribute2KalaGroupBLL().Insert(new Attribute2KalaGroupModel { GGroupID = Group.GGroupID, GAttributeID = Guid.NewGuid(), Value = "v" });
            Bll.Delete(Group);
            Assert.NotNull(Bll.Select(Group));

            new Attribute2KalaGroupBLL().Delete(new Attribute2KalaGroupModel { GAttribute2KalaGroupID = Link });
            // Only once both uses are gone does Delete remove the group.
            Bll.Delete(Group);
            Assert.Null(Bll.Select(Group));
        }

        [Fact]
        public void BarcodePrintBatchIsAddedReadListedEditedAndDeletedAndALineOnItsOwn()
        {
            BarcodePrintMasterBLL Bll = new BarcodePrintMasterBLL();
            Guid K1 = Guid.NewGuid(), K2 = Guid.NewGuid();
            // Descrioption is the property name as it stands; two lines are for K1 and K2.
            BarcodePrintMasterModel Batch = new BarcodePrintMasterModel { GStatementPriceMainID = Guid.NewGuid(), PrintDate = "1403/02/01", PrintCount = 3, Descrioption = "labels", GCompanyID = Company,
                lstBarcodePrintDetail = { new BarcodePrintDetailModel { GKalaID = K1, BarcodePrintCount = 2 }, new BarcodePrintDetailModel { GKalaID = K2, BarcodePrintCount = 1 } } };
            Batch.GBarcodePrintMasterID = Bll.Insert(Batch);

            BarcodePrintMasterModel Read = Bll.Select(Batch);
            Assert.Equal("labels", Read.Descrioption);
            Assert.Equal(2, Read.lstBarcodePrintDetail.Single(d => d.GKalaID == K1).BarcodePrintCount);
            Assert.Contains(Bll.SelectAll(), b => b.GBarcodePrintMasterID == Batch.GBarcodePrintMasterID && b.PrintCount == 3);

            Batch.PrintCount = 4;
            // Dropping K2's line before Update shows that Update replaces the stored lines with
            // the model's list.
            Batch.lstBarcodePrintDetail.RemoveAt(1);
            Bll.Update(Batch);
            Read = Bll.Select(Batch);
            Assert.Equal(4, Read.PrintCount);
            Assert.Equal(K1, Read.lstBarcodePrintDetail.Single().GKalaID);

            BarcodePrintDetailBLL Detail = new BarcodePrintDetailBLL();
            // Lines can also be added and removed one at a time, and the master's Select reflects
            // each change.
            Guid Line = Detail.Insert(new BarcodePrintDetailModel { GBarcodePrintMasterID = Batch.GBarcodePrintMasterID, GKalaID = K2, BarcodePrintCount = 5 });
            Assert.Equal(5, Bll.Select(Batch).lstBarcodePrintDetail.Single(d => d.GKalaID == K2).BarcodePrintCount);
            Detail.Delete(new BarcodePrintDetailModel { GBarcodePrintDetailID = Line });
            Assert.Equal(K1, Bll.Select(Batch).lstBarcodePrintDetail.Single().GKalaID);

            Bll.Delete(Batch);
            Assert.DoesNotContain(Bll.SelectAll(), b => b.GBarcodePrintMasterID == Batch.GBarcodePrintMasterID);
            // Deleting the batch also removes all of its lines.
            Assert.Equal(0, Count("BarcodePrintDetail", "GBarcodePrintMasterID", Batch.GBarcodePrintMasterID));
        }
    }
}
