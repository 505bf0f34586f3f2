/*
 * Coordinates reads and writes of a kala record together with its dependent rows. Insert, Update
 * and Delete each take a connection from DorsanexConnectionManager and open one SqlTransaction on
 * it. They pass both to every DAL call, then either commit at the end or roll back, close and
 * rethrow, so the master row and its child rows change together. Child tables are written
 * delete-then-insert by GKalaID, so the model's lists are treated as their full new contents.
 * Reads build a KalaModel from the master row plus one query per child list, and CanDelete asks
 * other business classes for rows that still reference the kala.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Inventory.Data;
using Inventory.Entity;
using BuyAndSale.Entity;

namespace Inventory.Business
{
    /// <summary>
    /// DataObject marks the class for design-time data-source tools such as ObjectDataSource. The
    /// class has no fields, so every instance behaves the same and each method stands on its own.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class KalaBLL
    {
        public KalaBLL()
        {
        }

        /// <summary>
        /// Creates the kala and all its child rows in one transaction and returns the id that
        /// KalaDAL.Insert generated. Every list on the model is iterated, so each must be non-null:
        /// similar items, secondary units, secondary groups, order points, attributes, labels,
        /// formulas, barcodes, SefRad entries and details. A null list throws inside the try, which
        /// rolls back everything already written. An empty list simply writes no rows of that kind.
        /// </summary>
        public Guid Insert(KalaModel Kala, string DatabaseName = "")
        {
            Guid KalaID = new Guid();
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction is begun before the try. A failure while getting the connection or
            // starting the transaction therefore reaches the caller directly, without the rollback
            // path.
            SqlTransaction trans = con.BeginTransaction();
            try
            {
                // The returned id keys every child row written below, and all of them share con
                // and trans with this insert.
                KalaID = KalaDAL.Insert(Kala, con, trans, DatabaseName);

                // The id must be written back here, because the formula, barcode, SefRad and
                // detail sections below read Kala.GKalaID rather than the local KalaID.
                Kala.GKalaID = KalaID;
                #region خواندن تصوير کالا
                // The image is optional; with kImage null no image is written.
                if (Kala.kImage != null)
                {
                    KalaDAL.UpdateKalaImage(KalaID, Kala.kImage, con, trans, DatabaseName);
                }
                #endregion
                #region کالاي مشابه
                // Each similar-item row links the new kala, passed first, to the kala named by
                // Item.GKalaID under the master's company.
                foreach (SimilarKalaModel Item in Kala.lstSimilarKala)
                {
                    SimilarKalaDAL.Insert(KalaID, Item.GKalaID, Kala.GCompanyID, con, trans, DatabaseName);
                }
                #endregion

                #region واحد هاي فرعي کالا
                foreach (var Item in Kala.lstSecondaryUnits)
                {
                    // The secondary unit's own id, name and its SecUnitAmt and MainUnitAmt are
                    // stored against the new kala and the master's company, not any company on the
                    // entry.
                    SecondaryUnitsDAL.Insert(KalaID, Item.GSecUnitID, Item.SecUnitName, Item.SecUnitAmt, Item.MainUnitAmt, Kala.GCompanyID, con, trans, DatabaseName);
                }
                #endregion

                #region گروه هاي فرعي کالا
                foreach (var Item in Kala.LstSecondKalaGroup)
                {
                    SecondKalaGroupToKalaDAL.Insert(Kala.GCompanyID, KalaID, Item.GSecondKalaGroupID, con, trans, DatabaseName);
                }
                #endregion

                #region حداقل و حداکثر سفارش
                // One order-point row is written per entry, keyed by the entry's GInvID and
                // GKalaUnitID. The master's company and the new id are used rather than any on the
                // entry.
                foreach (InvOrderPointModel item in Kala.lstInvOrderPoint)
                {
                    KalaOrderPointDAL.Insert(item.OrderPoint, item.MaxInventory, item.AutoOrder,
                    0, item.OrderAmountFixed, Kala.GCompanyID, item.GInvID, KalaID, item.GKalaUnitID, item.BuyDeadLine, con, trans, DatabaseName);
                }
                #endregion

                #region ویژگی های کالا
                foreach (Attribute2TblKalaModel Item in Kala.lstAttribute2TblKala)
                {
                    Attribute2TblKalaDAL.Insert(Kala.GCompanyID, KalaID, Item.GKalaGroupID, Item.GAttributeID,
                        Item.GAttributeDetailID, Item.AttributeID, con, trans, DatabaseName);
                }
                #endregion
                #region برچسب کالا
                foreach (KalaLabelModel Item in Kala.lstKalaLabel)
                {
                    // Labels, barcodes, SefRad entries and details are inserted from the model
                    // objects themselves, so their GKalaId is set first. This changes the items
                    // inside the caller's lists.
                    Item.GKalaId = KalaID;
                    KalaLabelDAL.Insert(Item, con, trans, DatabaseName);
                }
                #endregion
                #region فرمول قیمت تمام شده
                foreach (KalaFormulaModel Item in Kala.lstKalaFormula)
                {
                    // The master's id goes first and the entry's own GKalaID second, so each row
                    // links the master kala to the kala named by the entry, with its Amount.
                    // Unlike the other sections, the company id comes from the entry, not from the
                    // master.
                    KalaFormulaDAL.Insert(Kala.GKalaID, Item.GKalaID,
                        Item.GCompanyID, Item.Amount, con, trans, DatabaseName);
                }
                #endregion
                #region بارکد کالا
                // Barcodes, SefRad entries and details follow the same delete-then-insert steps as
                // Update: rows already tied to this id are cleared before the list is written. The
                // Count check only skips an empty loop; a null list throws on Count and rolls
                // back.
                KalaBarcodeDAL.Delete(Kala.GKalaID, con, trans, DatabaseName);
                if (Kala.lstKalaBarcode.Count > 0)
                {
                    foreach (KalaBarcodeModel Item in Kala.lstKalaBarcode)
                    {
                        Item.GKalaId = Kala.GKalaID;
                        KalaBarcodeDAL.Insert(Item, con, trans, DatabaseName);
                    }
                }
                #endregion

                #region سفارش و رادیابی
                KalaSefRadDAL.Delete(Kala.GKalaID, con, trans, DatabaseName);
                if (Kala.lstKalaSefRad.Count > 0)
                {
                    foreach (KalaSefRadModel Item in Kala.lstKalaSefRad)
                    {
                        Item.GKalaId = Kala.GKalaID;
                        KalaSefRadDAL.Insert(Item, con, trans, DatabaseName);
                    }
                }
                #endregion

                KalaDetailDAL.DeleteByGKalaId(Kala.GKalaID, con, trans, DatabaseName);
                if (Kala.lstKalaDetail.Count > 0)
                {
                    foreach (KalaDetailModel Item in Kala.lstKalaDetail)
                    {
                        Item.GKalaId = Kala.GKalaID;
                        KalaDetailDAL.Insert(Item, con, trans, DatabaseName);
                    }
                }

                // After the commit the transaction is finished, so a null transaction is passed to
                // CloseConnection. The same three steps close every write method in this class.
                trans.Commit();
                trans = null;
                DorsanexConnectionManager.CloseConnection(con, trans);
            }
            catch
            {
                // An exception from any step lands here. The whole insert is rolled back, the
                // connection closed, and the bare throw rethrows the original exception with its
                // stack trace.
                trans.Rollback();
                trans = null;
                DorsanexConnectionManager.CloseConnection(con, trans);
                throw;
            }

            return KalaID;
        }

        /// <summary>
        /// Replaces the stored kala and every child collection with the model's contents in one
        /// transaction. Each child section deletes all rows for kala.GKalaID and then reinserts the
        /// list, so an empty list clears that kind of row and an entry missing from a list is
        /// removed. A null list throws and rolls back the whole update, including the
        /// KalaDAL.Update already done.
        /// </summary>
        public void Update(KalaModel kala, string DatabaseName = "")
        {
            SqlConnection cn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction trn = cn.BeginTransaction();
            try
            {
                KalaDAL.Update(kala, cn, trn, DatabaseName);

                // Children are keyed by the model's existing GKalaID. Update only reads this id
                // and never assigns a new one.
                Guid GKalaID = kala.GKalaID;
                #region خواندن تصوير کالا
                // Unlike the lists, the image is not cleared when absent: a null kImage leaves the
                // stored image unchanged.
                if (kala.kImage != null)
                    KalaDAL.UpdateKalaImage(kala.GKalaID, kala.kImage, cn, trn, DatabaseName);
                #endregion
                #region کالاي مشابه
                // Example: stored similar items {A, B} and a model list {B, C} end as {B, C}. Both
                // old rows are deleted before the two new ones are inserted, so B is rewritten
                // rather than kept.
                SimilarKalaDAL.DeletebyMasterGKalaID(kala.GKalaID, cn, trn, DatabaseName);
                foreach (SimilarKalaModel Item in kala.lstSimilarKala)
                {
                    SimilarKalaDAL.Insert(GKalaID, Item.GKalaID, kala.GCompanyID, cn, trn, DatabaseName);
                }
                #endregion

                #region واحد هاي فرعي کالا
                SecondaryUnitsDAL.DeleteByGKalaID(kala.GKalaID, cn, trn, DatabaseName);
                foreach (SecondaryUnitsModel ItemSecond in kala.lstSecondaryUnits)
                {
                    SecondaryUnitsDAL.Insert(GKalaID, ItemSecond.GSecUnitID,
                    ItemSecond.SecUnitName, ItemSecond.SecUnitAmt, ItemSecond.MainUnitAmt, kala.GCompanyID, cn, trn, DatabaseName);
                }
                #endregion

                #region گروه هاي فرعي کالا
                SecondKalaGroupToKalaDAL.DeleteByGKalaID(kala.GKalaID, cn, trn, DatabaseName);
                foreach (var Item in kala.LstSecondKalaGroup)
                {
                    SecondKalaGroupToKalaDAL.Insert(kala.GCompanyID, GKalaID, Item.GSecondKalaGroupID, cn, trn, DatabaseName);
                }
                #endregion

                #region حداقل و حداکثر سفارش
                // Order points are removed by kala id across every GInvID, then rewritten from the
                // list.
                KalaOrderPointDAL.DeleteByGKalaID(kala.GKalaID, cn, trn, DatabaseName);
                foreach (InvOrderPointModel item in kala.lstInvOrderPoint)
                {
                    KalaOrderPointDAL.Insert(item.OrderPoint, item.MaxInventory, item.AutoOrder,
                    0, item.OrderAmountFixed, kala.GCompanyID, item.GInvID, GKalaID, item.GKalaUnitID, item.BuyDeadLine, cn, trn, DatabaseName);
                }
                #endregion

                #region ویژگی های کالا
                Attribute2TblKalaDAL.DeleteByGKalaID(kala.GKalaID, cn, trn, DatabaseName);
                foreach (Attribute2TblKalaModel Item in kala.lstAttribute2TblKala)
                {
                    Attribute2TblKalaDAL.Insert(kala.GCompanyID, GKalaID, Item.GKalaGroupID, Item.GAttributeID,
                        Item.GAttributeDetailID, Item.AttributeID, cn, trn, DatabaseName);
                }
                #endregion
                #region برچسب کالا
                KalaLabelDAL.DeleteByGKalaId(kala.GKalaID, cn, trn, DatabaseName);
                foreach (KalaLabelModel Item in kala.lstKalaLabel)
                {
                    Item.GKalaId = kala.GKalaID;
                    KalaLabelDAL.Insert(Item, cn, trn, DatabaseName);
                }
                #endregion
                #region فرمول قیمت تمام شده
                // Formula rows are removed by master id, matching the first argument that Insert
                // and this method use when writing them.
                KalaFormulaDAL.DeleteByGKalaMasterID(kala.GKalaID, cn, trn, DatabaseName);
                foreach (KalaFormulaModel Item in kala.lstKalaFormula)
                {
                    KalaFormulaDAL.Insert(kala.GKalaID, Item.GKalaID,
                        Item.GCompanyID, Item.Amount, cn, trn, DatabaseName);
                }
                #endregion
                #region بارکد کالا
                KalaBarcodeDAL.Delete(kala.GKalaID, cn, trn, DatabaseName);
                if (kala.lstKalaBarcode.Count > 0)
                {
                    foreach (KalaBarcodeModel Item in kala.lstKalaBarcode)
                    {
                        Item.GKalaId = kala.GKalaID;
                        KalaBarcodeDAL.Insert(Item, cn, trn, DatabaseName);
                    }
                }
                #endregion

                #region سفارش رادیابی
                KalaSefRadDAL.Delete(kala.GKalaID, cn, trn, DatabaseName);
                if (kala.lstKalaSefRad.Count > 0)
                {
                    foreach (KalaSefRadModel Item in kala.lstKalaSefRad)
                    {
                        Item.GKalaId = kala.GKalaID;
                        KalaSefRadDAL.Insert(Item, cn, trn, DatabaseName);
                    }
                }
                #endregion

                KalaDetailDAL.DeleteByGKalaId(kala.GKalaID, cn, trn, DatabaseName);
                if (kala.lstKalaDetail.Count > 0)
                {
                    foreach (KalaDetailModel Item in kala.lstKalaDetail)
                    {
                        Item.GKalaId = kala.GKalaID;
                        KalaDetailDAL.Insert(Item, cn, trn, DatabaseName);
                    }
                }

                trn.Commit();
                trn = null;
                DorsanexConnectionManager.CloseConnection(cn, trn);
            }
            catch
            {
                // A failure in any delete or insert rolls back everything, including the master
                // update. The stored kala is then not left with some collections replaced and
                // others not.
                trn.Rollback();
                trn = null;
                DorsanexConnectionManager.CloseConnection(cn, trn);
                throw;
            }

        }
        /// <summary>
        /// Loads a kala by the GKalaID of the given model and returns a new KalaModel; other fields
        /// of the argument are not read. The master row is fetched first. Each child list is then
        /// read by the id on the returned model and assigned over whatever list that model carried.
        /// Null is passed for connection and transaction, so no transaction spans these reads here.
        /// </summary>
        public KalaModel Select(KalaModel kala, string DatabaseName = "")
        {
            KalaModel kalaSelectModel = new KalaModel();
            try
            {
                kalaSelectModel = KalaDAL.Select(kala.GKalaID, null, null, DatabaseName);

                #region کالاهاي مشابه
                kalaSelectModel.lstSimilarKala = SimilarKalaDAL.SelectByGMasterKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

                #region واحدهاي فرعي کالا

                kalaSelectModel.lstSecondaryUnits = SecondaryUnitsDAL.SelectByGKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);

                #endregion

                #region  گروه هاي فرعي کالا

                List<SecondKalaGroupToKalaModel> LstSecondKalaGroupToKalaModel = new List<SecondKalaGroupToKalaModel>();
                LstSecondKalaGroupToKalaModel = SecondKalaGroupToKalaDAL.SelectByGKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);

                // Link rows become SecondKalaGroupModel objects carrying only GSecondKalaGroupID,
                // the one field Insert and Update read from LstSecondKalaGroup. They are appended,
                // so this needs that list to be non-null on the model KalaDAL.Select returned.
                foreach (var Item in LstSecondKalaGroupToKalaModel)
                {
                    SecondKalaGroupModel SecondKalaGroupModel = new SecondKalaGroupModel();
                    SecondKalaGroupModel.GSecondKalaGroupID = Item.GSecondKalaGroupID;
                    kalaSelectModel.LstSecondKalaGroup.Add(SecondKalaGroupModel);
                }

                #endregion

                #region حداقل و حداکثر سفارش
                // Order points are read through InvOrderPointDAL, while Insert and Update write
                // them through KalaOrderPointDAL; both sides use InvOrderPointModel entries.
                kalaSelectModel.lstInvOrderPoint = InvOrderPointDAL.Select(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

                #region ویژگی هاي کالا
                kalaSelectModel.lstAttribute2TblKala = Attribute2TblKalaDAL.SelectByGKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

                #region فرمول قیمت تمام شده
                kalaSelectModel.lstKalaFormula = KalaFormulaDAL.SelectByGKalaMasterID(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

                #region بارکد کالا
                kalaSelectModel.lstKalaBarcode = KalaBarcodeDAL.SelectAll(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion
                #region کالاي جزء
                kalaSelectModel.lstKalaDetail = KalaDetailDAL.SelectByGKalaId(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion
                #region سفارش و رادیابی
                kalaSelectModel.lstKalaSefRad = KalaSefRadDAL.SelectAll(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion
            }
            catch
            {
                throw;
            }
            return kalaSelectModel;
        }
        /// <summary>
        /// Returns KalaDAL's list as is; no child lists are added here.
        /// </summary>
        public List<KalaModel> SelectAll(string DatabaseName = "")
        {
            return KalaDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Checks one dependent area at a time whether any row still refers to this kala, each
        /// through another business class's SelectByGKalaIDTop. Every hit appends a newline and a
        /// label naming that area. Example: if only barcode prints and stock receipts refer to it,
        /// the result is newline, first label, newline, second label. Each check is a separate
        /// query with no shared transaction.
        /// </summary>
        public string CanDelete(KalaModel Kala, string DatabaseName = "")
        {
            string Error = "";
            BarcodePrintDetailBLL tblbarcodeprintdetailBLL = new BarcodePrintDetailBLL();
            if (tblbarcodeprintdetailBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "پرینت بارکد";
            KalaStandardPriceBLL tblkalastandardpriceBLL = new KalaStandardPriceBLL();
            if (tblkalastandardpriceBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "قیمت استاندارد کالا";
            KalaToAttributeBLL tblkalatoattributeBLL = new KalaToAttributeBLL();
            if (tblkalatoattributeBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "خصوصیات کالا";
            SanadKalaBLL tblsanadkalaBLL = new SanadKalaBLL();
            if (tblsanadkalaBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "کاردکس کالا";
            StockInventoryBalancingBLL tblstockinventorybalancingBLL = new StockInventoryBalancingBLL();
            if (tblstockinventorybalancingBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "تعدیل موجودی انبار";
            StoreWieldCountingBLL tblstorewieldcountingBLL = new StoreWieldCountingBLL();
            if (tblstorewieldcountingBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "شمارش کالا در انبار";
            StoreWieldDetailKalaBLL tblstorewielddetailkalaBLL = new StoreWieldDetailKalaBLL();
            if (tblstorewielddetailkalaBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "برگه شمارش کالا";
            InvKalaBLL tblinvkalaBLL = new InvKalaBLL();
            if (tblinvkalaBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "موجودی اول دوره";
            OrderStockItemsBLL tblorderstockitemsBLL = new OrderStockItemsBLL();
            if (tblorderstockitemsBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "حواله انبار";
            ReceiptStockItemBLL tblreceiptstockitemBLL = new ReceiptStockItemBLL();
            if (tblreceiptstockitemBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "رسید انبار";
            TransferItemsBLL tbltransferitemsBLL = new TransferItemsBLL();
            if (tbltransferitemsBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "انتقال کالا بین انبارها";
            InternalSaleItemsBLL tblinternalsaleitemsBLL = new InternalSaleItemsBLL();
            if (tblinternalsaleitemsBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "فروش داخلی";

            TransferRequestItemsBLL tbltransferrequestitemsBLL = new TransferRequestItemsBLL();
            if (tbltransferrequestitemsBLL.SelectByGKalaIDTop(Kala, DatabaseName))
                Error += System.Environment.NewLine + "درخواست انتقال کالا بین انبارها";
            // An empty string means none of the thirteen checks found a reference.
            return Error;
        }
        /// <summary>
        /// تابع حذف اطلاعات کالا
        /// </summary>
        public void Delete(KalaModel Kala, string DatabaseName = "")
        {
            // Removes the kala and its dependent rows in one transaction. References are not
            // checked here; a caller can call CanDelete first and stop on a non-empty result.
            SqlConnection cn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction trn = cn.BeginTransaction();
            try
            {
                // Child rows are deleted before the master row goes through KalaDAL.Delete, and
                // detail rows are deleted after it. The whole sequence commits or rolls back
                // together.
                KalaOrderPointDAL.DeleteByGKalaID(Kala.GKalaID, cn, trn, DatabaseName);
                SecondKalaGroupToKalaDAL.DeleteByGKalaID(Kala.GKalaID, cn, trn, DatabaseName);
                SecondaryUnitsDAL.DeleteByGKalaID(Kala.GKalaID, cn, trn, DatabaseName);
                SimilarKalaDAL.DeletebyMasterGKalaID(Kala.GKalaID, cn, trn, DatabaseName);
                Attribute2TblKalaDAL.DeleteByGKalaID(Kala.GKalaID, cn, trn, DatabaseName);
                KalaFormulaDAL.DeleteByGKalaMasterID(Kala.GKalaID, cn, trn, DatabaseName);
                KalaLabelDAL.DeleteByGKalaId(Kala.GKalaID, cn, trn, DatabaseName);
                KalaBarcodeDAL.Delete(Kala.GKalaID, cn, trn, DatabaseName);
                #region سفارش و رادیابی
                KalaSefRadDAL.Delete(Kala.GKalaID, cn, trn, DatabaseName);
                #endregion
                KalaDAL.Delete(Kala.GKalaID, cn, trn, DatabaseName);
                KalaDetailDAL.DeleteByGKalaId(Kala.GKalaID, cn, trn, DatabaseName);
                trn.Commit();
                trn = null;
                DorsanexConnectionManager.CloseConnection(cn, trn);
            }
            catch
            {
                trn.Rollback();
                trn = null;
                DorsanexConnectionManager.CloseConnection(cn, trn);
                throw;
            }
        }
        /// <summary>
        /// Returns true only when the DAL returns a non-null value whose text parses to 1; null or
        /// any other number gives false. A value whose text is not an integer makes int.Parse
        /// throw, and DBNull, whose text is empty, is one such value.
        /// </summary>
        public bool SelectByGGroupIDTop(KalaGroupModel kalagroupModel, string DatabaseName = "")
        {
            object obj = KalaDAL.SelectByGGroupIDTop(kalagroupModel.GGroupID, null, null, DatabaseName);
            if (obj != null && int.Parse(obj.ToString()) == 1)
                return true;
            else
                return false;
        }
        /// <summary>
        /// These four checks take an int kalaID, not the Guid used elsewhere in this class. They
        /// pass it straight to KalaDAL and return its answer unchanged.
        /// </summary>
        public bool SelecttblBuyFactorItemsByKalaID(int kalaID, string DatabaseName = "")
        {
            return KalaDAL.SelecttblBuyFactorItemsByKalaID(kalaID, null, null, DatabaseName);
        }
        public bool SelecttbltblSelFactorItemsByKalaID(int kalaID, string DatabaseName = "")
        {
            return KalaDAL.SelecttbltblSelFactorItemsByKalaID(kalaID, null, null, DatabaseName);
        }
        public bool SelecttblRetBuyFactorItemsByKalaID(int kalaID, string DatabaseName = "")
        {
            return KalaDAL.SelecttblRetBuyFactorItemsByKalaID(kalaID, null, null, DatabaseName);
        }
        public bool SelecttblRetSelFactorItemsByKalaID(int kalaID, string DatabaseName = "")
        {
            return KalaDAL.SelecttblRetSelFactorItemsByKalaID(kalaID, null, null, DatabaseName);
        }
        /// <summary>
        /// Passes KalaNo, GInvID, FinancialYear and GuCode to KalaDAL.SelectByKalaNoAndInv. It then
        /// fills similar items, secondary units, secondary groups, order points, attributes and
        /// formulas the same way Select does. Barcodes, details and SefRad entries are left as
        /// KalaDAL returned them.
        /// </summary>
        public KalaModel SelectByKalaNoAndInv(string KalaNo, Guid GInvID, int FinancialYear, Guid GuCode, string DatabaseName = "")
        {
            KalaModel kalaSelectModel = new KalaModel();
            try
            {
                kalaSelectModel = KalaDAL.SelectByKalaNoAndInv(KalaNo, GInvID, FinancialYear, GuCode, null, null, DatabaseName);

                #region کالاهاي مشابه
                kalaSelectModel.lstSimilarKala = SimilarKalaDAL.SelectByGMasterKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

                #region واحدهاي فرعي کالا

                kalaSelectModel.lstSecondaryUnits = SecondaryUnitsDAL.SelectByGKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);

                #endregion

                #region  گروه هاي فرعي کالا

                List<SecondKalaGroupToKalaModel> LstSecondKalaGroupToKalaModel = new List<SecondKalaGroupToKalaModel>();
                LstSecondKalaGroupToKalaModel = SecondKalaGroupToKalaDAL.SelectByGKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);

                // Same conversion as in Select: only the group id is copied, and the list on the
                // returned model must be non-null.
                foreach (var Item in LstSecondKalaGroupToKalaModel)
                {
                    SecondKalaGroupModel SecondKalaGroupModel = new SecondKalaGroupModel();
                    SecondKalaGroupModel.GSecondKalaGroupID = Item.GSecondKalaGroupID;
                    kalaSelectModel.LstSecondKalaGroup.Add(SecondKalaGroupModel);
                }

                #endregion

                #region حداقل و حداکثر سفارش
                kalaSelectModel.lstInvOrderPoint = InvOrderPointDAL.Select(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

                #region ویژگی هاي کالا
                kalaSelectModel.lstAttribute2TblKala = Attribute2TblKalaDAL.SelectByGKalaID(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

                #region فرمول قیمت تمام شده
                kalaSelectModel.lstKalaFormula = KalaFormulaDAL.SelectByGKalaMasterID(kalaSelectModel.GKalaID, null, null, DatabaseName);
                #endregion

            }
            catch
            {
                throw;
            }
            return kalaSelectModel;
        }
        /// <summary>
        /// Runs KalaDAL.ExecuteAttribute first and then SelectForExcel for the ids in GKalaIDs.
        /// Both calls use the empty DatabaseName the other methods default to, and they share no
        /// connection or transaction.
        /// </summary>
        public DataSet SelectForExcel(string GKalaIDs)
        {
            KalaDAL.ExecuteAttribute(null, null, "");
            return KalaDAL.SelectForExcel(GKalaIDs, null, null, "");
        }
    }
}
