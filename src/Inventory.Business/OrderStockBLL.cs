/*
 * Saves, reloads and deletes outgoing stock orders together with their items, extra detail rows,
 * serial rows, stock-ledger rows (SanadKalaEntity) and, for some order kinds, a balanced
 * accounting voucher (SanadModel with SanadradModel rows). Each write method opens its own
 * connection and one SqlTransaction and passes both to every static DAL call, so the whole save
 * commits together or rolls back and rethrows. Items are written first and then read back inside
 * the same transaction, and the ledger rows and voucher rows are built from those stored values.
 * The code 134 tags every serial, ledger and voucher row an order owns, and the
 * delete-by-operation calls find them by that code.
 */
using DORSANEX.CommonLibrary;
using JalnovoAccData;
using JalnovoAccModel;
using BuyAndSale.Data;
using Inventory.Data;
using Inventory.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using Solrevex = Inventory.Entity.Aplus;

namespace Inventory.Business
{
    /// <summary>
    /// DataObjectAttribute from System.ComponentModel marks the class as a business object that
    /// design-time data-source tools can list.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class OrderStockBLL
    {
        /// <summary>
        /// The class holds no fields. Every method works only from its arguments and static DAL
        /// calls, so one instance can serve any number of calls.
        /// </summary>
        public OrderStockBLL()
        {

        }

        #region InsertUpdate

        /// <summary>
        /// ایجاد رکورد جدید در جدول حواله فروش
        /// </summary>
        /// <param name="OrderStock">مدل حواله فروش</param>

        /// <returns>شناسه رکورد ایجاد شده</returns>
        public System.Guid Insert(OrderStockModel OrderStock, bool OrderSanad, GlobalValueModel global, TaxVatModel TaxVat, bool IsErp, string DatabaseName = "")
        {
            // Assigned by the DAL insert. It is returned only after the commit, because the catch
            // block rethrows.
            System.Guid id;


            // Each call gets its own connection. The transaction opened next is passed to every
            // DAL call below, so the order, items, serials, ledger rows and voucher are committed
            // or rolled back as one unit.
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();

            try
            {
                // The key the DAL returns is copied onto the model at once, because every row
                // written later (extra details, items, ledger, voucher, pre-invoice link) is tied
                // to this order id.
                id = OrderStockDAL.Insert(OrderStock, SqlCon, SqlTran, DatabaseName);
                OrderStock.GOrderStockID = id;

                // These four totals are summed over the stored items and then drive the voucher
                // rows. For one item with Quantityv1 2, UnitPrice 100, VATPrice 18 and
                // DiscountPrice 10, priceVat gains 208, vatAmount gains 18, and 190 goes to
                // priceAssets or, when GroupID is 0, to priceInvestment.
                decimal vatAmount;
                vatAmount = 0;
                decimal priceAssets;
                priceAssets = 0;
                decimal priceInvestment;
                priceInvestment = 0;
                decimal priceVat;
                priceVat = 0;
                // Clears any extra-detail rows keyed by the order id before the master's own set
                // is inserted, so only one set is linked to the order.
                TakmilDetailDAL.Delete(OrderStock.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                OrderStock.MasterTakmilDetail.GOperID = OrderStock.GOrderStockID;
                TakmilDetailDAL.Insert(OrderStock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);

                List<SanadKalaEntity> lstSanadKala = new List<SanadKalaEntity>();

                // For each item the order id is set, the item row is inserted, and its generated
                // key is stored back on the item. The item's extra detail and its serials are then
                // linked to that new key.
                foreach (OrderStockItemsModel item in OrderStock.lstOrderStockItems)
                {
                    // This delete uses the item id the caller supplied. The insert below then
                    // replaces that id with the key the DAL generates.
                    TakmilDetailDAL.Delete(item.GOrderStockItemsID, SqlCon, SqlTran, DatabaseName);

                    item.GOrderStockID = OrderStock.GOrderStockID;
                    item.GOrderStockItemsID = OrderStockItemsDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GOrderStockItemsID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);

                    // Each serial is turned into a pure outflow. Varede is added into Sadere and
                    // then zeroed, so Sadere 0 and Varede 1 become Sadere 1 and Varede 0. The
                    // warehouse and date are taken from the item and the order, not from the
                    // serial as it arrived.
                    foreach (KalaSerialModel serial in item.LstSerials)
                    {
                        serial.Sadere = serial.Sadere + serial.Varede;
                        serial.GInvID = item.GInvId;
                        serial.SerialDate = OrderStock.OrderStockDate;
                        serial.Varede = 0;
                    }
                    // Serials are written under code 134 and the order id. Update and Delete
                    // remove them through DeleteByOperation with the same pair.
                    SerialDAL.InsertByKalaSerial(item.LstSerials, 134, item.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                }

                // Reloads the items from the database inside the open transaction and replaces the
                // caller's list, so GroupID, account ids, TotalPrice and prices below are the
                // stored values. The caller's model ends up holding the reloaded items.
                OrderStock.lstOrderStockItems = OrderStockItemsDAL.SelectByGOrderStockID(OrderStock.GOrderStockID, SqlCon, SqlTran, DatabaseName);


                foreach (OrderStockItemsModel item in OrderStock.lstOrderStockItems)
                {
                    // Gross amount per item: quantity times unit price, plus VAT, minus discount.
                    // The sum becomes the single debit row of the voucher.
                    priceVat += item.Quantityv1 * item.UnitPrice + item.VATPrice - item.DiscountPrice;

                    // GroupID 0 decides the credit side. Those amounts are later credited item by
                    // item to each item's own account. All other items add to one credit to the
                    // warehouse account.
                    if (item.GroupID == 0)
                        priceInvestment += item.Quantityv1 * item.UnitPrice - item.DiscountPrice;
                    else
                        priceAssets += item.Quantityv1 * item.UnitPrice - item.DiscountPrice;

                    // The total VAT is kept apart so that it can be credited to the tax accounts,
                    // split by TaxVat when one is given.
                    vatAmount += (item.VATPrice);



                    // Only items that came from a sale request touch that request's detail for the
                    // same goods, with status 7 and the item quantity. Delete calls the same
                    // method with status 3.
                    if (item.GSaleRequestMasterId != default(Guid))
                        SaleRequestDetailDAL.UpdateStatusByKala(item.GSaleRequestMasterId, item.GKalaID, 7, item.Quantityv1, SqlCon, SqlTran, DatabaseName);

                    // Items with GroupID 0 still count toward the totals and the sale-request
                    // update above, but they get no stock-ledger row, so they move no stock.
                    if (item.GroupID == 0)
                        continue;
                    // One ledger row per stock item records an outflow. Sadere is the quantity,
                    // Varede and SecUnitVarede are 0, and the row carries code 134 and the order
                    // id so that it can be deleted by operation later.
                    SanadKalaEntity tblSanadKala = new SanadKalaEntity();

                    tblSanadKala.FinancialYear = OrderStock.FinancialYear;
                    tblSanadKala.GInvID = item.GInvId;
                    tblSanadKala.GKalaID = item.GKalaID;
                    tblSanadKala.OperDate = OrderStock.OrderStockDate;
                    tblSanadKala.GOperID = OrderStock.GOrderStockID;
                    tblSanadKala.OperKind = 134;
                    tblSanadKala.OperNo = OrderStock.OrderStockNo;
                    tblSanadKala.OtherCost = 0;
                    tblSanadKala.RadyabiNo = item.RadyabiNo;
                    tblSanadKala.Sadere = item.Quantityv1;
                    tblSanadKala.SefareshNo = item.SefareshNo;
                    // The ledger value leaves out VAT. With TotalPrice 208 and VATPrice 18 the row
                    // holds 190.
                    tblSanadKala.TotalPrice = item.TotalPrice - item.VATPrice;
                    tblSanadKala.Varede = 0;
                    tblSanadKala.IsAward = item.IsAward;
                    tblSanadKala.Descript = item.KalaDescript;
                    tblSanadKala.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanadKala.SecUnitSadere = item.SecUnitQuantity;
                    tblSanadKala.SecUnitVarede = 0;
                    lstSanadKala.Add(tblSanadKala);
                }
                // All ledger rows are written in a single call after the loop. An empty list is
                // passed when every item has GroupID 0.
                SanadKalaData.InsertSanadKala_Guid(lstSanadKala, SqlCon, SqlTran, DatabaseName);



                // Links the pre-invoice to this order with flag 1. Delete makes the same call with
                // flag 2.
                PreFactorMasterDAL.UpdateOrderStockID(OrderStock.GPreFactorID, id, (byte)1, SqlCon, SqlTran, DatabaseName);
                // The sale request is moved to status 6 under the order's creator whether or not
                // any item referenced it. Delete sets it back to status 3.
                SaleRequestMasterDAL.UpdateStatus(OrderStock.GSaleRequestID, 6, OrderStock.GCreatedBy, "", SqlCon, SqlTran, DatabaseName);
                // The sale request's link to the order is written only when IsErp is true. Delete
                // follows the same rule with flag 2.
                if (IsErp)
                    SaleRequestMasterDAL.UpdateOrderStockID(OrderStock.GSaleRequestID, id, (byte)1, SqlCon, SqlTran, DatabaseName);

                // A voucher is built only for BuyReturnedStockOrder, or for
                // TransferOutCompleteOrderStock when OrderSanad is true. For any other kind no
                // voucher is written and the order's sanad id and status stay as the insert left
                // them.
                if (OrderStock.OrderKindCode == (int)OperKind.BuyReturnedStockOrder || (OrderStock.OrderKindCode == (int)OperKind.TransferOutCompleteOrderStock && OrderSanad))
                {
                    string SanadDesc;
                    // The voucher description is built from the order number, AtfNo and date. The
                    // text is switched for the transfer kind, and every voucher row reuses it.
                    SanadDesc = "برگشت از خرید شماره " + OrderStock.OrderStockNo + " عطف " + OrderStock.AtfNo + " مورخ " + OrderStock.OrderStockDate;
                    if (OrderStock.OrderKindCode == (int)OperKind.TransferOutCompleteOrderStock)
                        SanadDesc = "حواله انتقال صادره به شعبه شماره " + OrderStock.OrderStockNo + " عطف " + OrderStock.AtfNo + " مورخ " + OrderStock.OrderStockDate;
                    SanadModel sanad = new SanadModel();
                    // The order's current sanad id is carried over. Whether it is empty decides
                    // whether creation or last-update audit fields are filled below.
                    sanad.GSanadID = OrderStock.GSanadID;
                    sanad.SanadNo = "";
                    sanad.SanadDate = OrderStock.OrderStockDate;
                    sanad.SanadDesc = SanadDesc;
                    sanad.OperKind = 134;
                    sanad.GOperID = OrderStock.GOrderStockID;
                    sanad.Status = "0";
                    sanad.FinancialYear = OrderStock.FinancialYear;
                    // With no existing voucher id, the creator comes from GLastUpdatedBy and the
                    // creation date from AHelper.ToShamsi(DateTime.Now), and the update fields
                    // stay blank. Otherwise only the update fields are set.
                    if (OrderStock.GSanadID == default(Guid))
                    {
                        sanad.CreatedBy = OrderStock.GLastUpdatedBy;
                        sanad.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                        sanad.LastUpdatedBy = Guid.Empty;
                        sanad.LastUpdatedDate = "";
                    }
                    else
                    {
                        sanad.CreatedBy = default(Guid);
                        sanad.CreatedDate = "";
                        sanad.LastUpdatedBy = OrderStock.GLastUpdatedBy;
                        sanad.LastUpdatedDate = AHelper.ToShamsi(DateTime.Now);
                    }
                    sanad.OkBy = default(Guid);
                    sanad.OkDate = "";

                    #region sanadrad

                    // The first row object is created up front and used for the debit row. Every
                    // later row is a fresh instance, so no row overwrites one already in the list.
                    List<SanadradModel> lstsanadrad = new List<SanadradModel>();
                    SanadradModel sanadrad = new SanadradModel();
                    #region price
                    // The single debit goes to GReturnBuyAccID with the order's sub-detail ids. In
                    // the worked item, 208 is debited against a 190 goods credit plus 18 VAT
                    // credit, so the voucher balances when each part is positive and SumPercent
                    // equals TaxPercent plus VatPercent.
                    if (priceVat > 0)
                    {
                        sanadrad.GSanadID = sanad.GSanadID;
                        sanadrad.GAccID = OrderStock.GReturnBuyAccID;
                        sanadrad.Debit = priceVat;
                        sanadrad.Credit = 0;
                        sanadrad.AccKind = 0;
                        sanadrad.Description = SanadDesc;
                        sanadrad.GSubDetailID = OrderStock.GTafzilID;
                        sanadrad.GSubDetailID5 = OrderStock.GTafzilID5;
                        sanadrad.GSubDetailID6 = OrderStock.GTafzilID6;
                        sanadrad.GCurrencyTypeID = default(Guid);
                        sanadrad.CurrencyPrice = 0;
                        sanadrad.CurrencyRate = 0;
                        lstsanadrad.Add(sanadrad);
                    }
                    #endregion

                    #region priceAssets


                    // The total for items with a non-zero GroupID is credited in one row to the
                    // warehouse account and its sub-details. OrderStock.Inv must be loaded
                    // whenever this total is positive.
                    if (priceAssets > 0)
                    {
                        sanadrad = new SanadradModel();
                        sanadrad.GSanadID = sanad.GSanadID;
                        sanadrad.GAccID = OrderStock.Inv.GAccID;
                        sanadrad.GSubDetailID = OrderStock.Inv.GTafzilID;
                        sanadrad.GSubDetailID5 = OrderStock.Inv.GTafzilID5;
                        sanadrad.GSubDetailID6 = OrderStock.Inv.GTafzilID6;
                        sanadrad.Debit = 0;
                        sanadrad.Credit = priceAssets;

                        sanadrad.AccKind = 0;
                        sanadrad.Description = SanadDesc;
                        sanadrad.SerialId = 0;
                        sanadrad.GCurrencyTypeID = default(Guid);
                        sanadrad.CurrencyPrice = 0;
                        sanadrad.CurrencyRate = 0;
                        lstsanadrad.Add(sanadrad);
                    }

                    #endregion

                    #region investmenr

                    // Items with GroupID 0 are credited one row each, to the item's own account
                    // and sub-details. Only the group total is tested, so an item whose own amount
                    // is zero or negative still adds a row.
                    if (priceInvestment > 0)
                    {
                        foreach (OrderStockItemsModel item in OrderStock.lstOrderStockItems)
                        {
                            if (item.GroupID != 0)
                                continue;
                            sanadrad = new SanadradModel();
                            sanadrad.GSanadID = sanad.GSanadID;
                            sanadrad.GAccID = item.GAccID;
                            sanadrad.GSubDetailID = item.GSubDetailID;
                            sanadrad.GSubDetailID5 = item.GSubDetailID5;
                            sanadrad.GSubDetailID6 = item.GSubDetailID6;
                            sanadrad.Debit = 0;
                            sanadrad.Credit = item.UnitPrice * item.Quantityv1 - item.DiscountPrice;
                            sanadrad.AccKind = 0;
                            sanadrad.Description = SanadDesc;
                            sanadrad.SerialId = 0;
                            sanadrad.GCurrencyTypeID = default(Guid);
                            sanadrad.CurrencyPrice = 0;
                            sanadrad.CurrencyRate = 0;
                            lstsanadrad.Add(sanadrad);

                        }
                    }

                    #endregion
                    #region Vat

                    // VAT rows are added only when the summed VAT is positive. With TaxVat given,
                    // the amount is split by TaxPercent and VatPercent over SumPercent. For
                    // vatAmount 18, TaxPercent 6, VatPercent 3 and SumPercent 9, 12 goes to
                    // GVATAccId and 6 to GAvarezAccId. A SumPercent of 0 makes decimal division
                    // throw, which rolls the whole save back.
                    if (vatAmount > 0)
                    {
                        if (TaxVat != null)
                        {
                            if ((vatAmount * TaxVat.TaxPercent / TaxVat.SumPercent) > 0)
                            {
                                sanadrad = new SanadradModel();
                                sanadrad.GSanadID = sanad.GSanadID;
                                sanadrad.GAccID = global.GVATAccId;

                                sanadrad.Debit = 0;
                                sanadrad.Credit = vatAmount * TaxVat.TaxPercent / TaxVat.SumPercent;
                                sanadrad.AccKind = 0;
                                sanadrad.Description = SanadDesc;
                                // Each sub-detail level follows its global setting: 2 takes the
                                // order's own sub-detail, 3 leaves it empty, and any other value
                                // uses the id set in global for that account. Levels 5 and 6 below
                                // follow the same rule.
                                if (global.VATSubDetail4 == 2)
                                    sanadrad.GSubDetailID = OrderStock.GTafzilID;
                                else if (global.VATSubDetail4 == 3)
                                    sanadrad.GSubDetailID = default(Guid);
                                else
                                    sanadrad.GSubDetailID = global.GVATSubDetailID4;
                                // GSubDetailIDVAT always carries the order's GTafzilID, whatever
                                // the level-4 setting chose.
                                sanadrad.GSubDetailIDVAT = OrderStock.GTafzilID;
                                if (global.VATSubDetail5 == 2)
                                    sanadrad.GSubDetailID5 = OrderStock.GTafzilID5;
                                else if (global.VATSubDetail5 == 3)
                                    sanadrad.GSubDetailID5 = default(Guid);
                                else
                                    sanadrad.GSubDetailID5 = global.GVATSubDetailID5;
                                if (global.VATSubDetail6 == 2)
                                    sanadrad.GSubDetailID6 = OrderStock.GTafzilID6;
                                else if (global.VATSubDetail6 == 3)
                                    sanadrad.GSubDetailID6 = default(Guid);
                                else
                                    sanadrad.GSubDetailID6 = global.GVATSubDetailID6;
                                sanadrad.GCurrencyTypeID = default(Guid);
                                sanadrad.CurrencyPrice = 0;
                                sanadrad.CurrencyRate = 0;
                                lstsanadrad.Add(sanadrad);
                            }
                            // The second share of the same VAT total is credited to GAvarezAccId.
                            // Its sub-details fall back to the Avarez ids from global rather than
                            // the VAT ids.
                            if ((vatAmount * TaxVat.VatPercent / TaxVat.SumPercent) > 0)
                            {
                                sanadrad = new SanadradModel();
                                sanadrad.GSanadID = sanad.GSanadID;
                                sanadrad.GAccID = global.GAvarezAccId;

                                sanadrad.Debit = 0;
                                sanadrad.Credit = vatAmount * TaxVat.VatPercent / TaxVat.SumPercent;
                                sanadrad.AccKind = 0;
                                sanadrad.Description = SanadDesc;
                                if (global.VATSubDetail4 == 2)
                                    sanadrad.GSubDetailID = OrderStock.GTafzilID;
                                else if (global.VATSubDetail4 == 3)
                                    sanadrad.GSubDetailID = default(Guid);
                                else
                                    sanadrad.GSubDetailID = global.GAvarezSubDetailID4;
                                sanadrad.GSubDetailIDVAT = OrderStock.GTafzilID;
                                if (global.VATSubDetail5 == 2)
                                    sanadrad.GSubDetailID5 = OrderStock.GTafzilID5;
                                else if (global.VATSubDetail5 == 3)
                                    sanadrad.GSubDetailID5 = default(Guid);
                                else
                                    sanadrad.GSubDetailID5 = global.GAvarezSubDetailID5;
                                if (global.VATSubDetail6 == 2)
                                    sanadrad.GSubDetailID6 = OrderStock.GTafzilID6;
                                else if (global.VATSubDetail6 == 3)
                                    sanadrad.GSubDetailID6 = default(Guid);
                                else
                                    sanadrad.GSubDetailID6 = global.GAvarezSubDetailID6;

                                sanadrad.GCurrencyTypeID = default(Guid);
                                sanadrad.CurrencyPrice = 0;
                                sanadrad.CurrencyRate = 0;
                                lstsanadrad.Add(sanadrad);
                            }
                        }
                        else
                        {
                            // Without TaxVat the whole VAT total goes in one credit row to
                            // GVATAccId. The inner test repeats the outer one, so it always holds
                            // here.
                            if (vatAmount > 0)
                            {
                                sanadrad = new SanadradModel();
                                sanadrad.GSanadID = sanad.GSanadID;
                                sanadrad.GAccID = global.GVATAccId;

                                sanadrad.Debit = 0;
                                sanadrad.Credit = vatAmount;
                                sanadrad.AccKind = 0;
                                sanadrad.Description = SanadDesc;
                                if (global.VATSubDetail4 == 2)
                                    sanadrad.GSubDetailID = OrderStock.GTafzilID;
                                else if (global.VATSubDetail4 == 3)
                                    sanadrad.GSubDetailID = default(Guid);
                                else
                                    sanadrad.GSubDetailID = global.GVATSubDetailID4;
                                sanadrad.GSubDetailIDVAT = OrderStock.GTafzilID;
                                if (global.VATSubDetail5 == 2)
                                    sanadrad.GSubDetailID5 = OrderStock.GTafzilID5;
                                else if (global.VATSubDetail5 == 3)
                                    sanadrad.GSubDetailID5 = default(Guid);
                                else
                                    sanadrad.GSubDetailID5 = global.GVATSubDetailID5;
                                if (global.VATSubDetail6 == 2)
                                    sanadrad.GSubDetailID6 = OrderStock.GTafzilID6;
                                else if (global.VATSubDetail6 == 3)
                                    sanadrad.GSubDetailID6 = default(Guid);
                                else
                                    sanadrad.GSubDetailID6 = global.GVATSubDetailID6;

                                sanadrad.GCurrencyTypeID = default(Guid);
                                sanadrad.CurrencyPrice = 0;
                                sanadrad.CurrencyRate = 0;
                                lstsanadrad.Add(sanadrad);
                            }
                        }
                    }

                    #endregion

                    sanad.lstSanadrad = lstsanadrad;

                    #endregion

                    // The voucher is stored only when at least one row was built. When every total
                    // is zero or negative, the order gets an empty sanad id and status 4 instead.
                    if (sanad.lstSanadrad.Count > 0)
                    {
                        // CheckCredSanad runs only when AHelper.SystemType equals
                        // Solrevex.Jalnovo. It runs before the insert, so a throw there aborts the
                        // voucher and the whole order.
                        if (AHelper.SystemType == Solrevex.Jalnovo)
                            SanadData.CheckCredSanad(sanad, 1, SqlCon, SqlTran, DatabaseName);

                        // The id returned by the insert, not the one the model carried, is passed
                        // to ConvertTajmieSanadByGuid and then stored both on the model and on the
                        // order row with status FinalStatusCode.Submited.
                        sanad.GSanadID = SanadData.Insert(sanad, SqlCon, SqlTran, DatabaseName);
                        SanadData.ConvertTajmieSanadByGuid(sanad.GSanadID, SqlCon, SqlTran, DatabaseName);
                        OrderStock.GSanadID = sanad.GSanadID;
                        OrderStockDAL.UpdateSanadID(OrderStock.GOrderStockID, sanad.GSanadID, (int)FinalStatusCode.Submited, SqlCon, SqlTran, DatabaseName);
                    }
                    else
                        OrderStockDAL.UpdateSanadID(OrderStock.GOrderStockID, Guid.Empty, 4, SqlCon, SqlTran, DatabaseName);
                }




                //تراکنش با موفقیت به پایان رسیده است
                SqlTran.Commit();
                // The transaction is finished, so the variable is cleared before the connection is
                // handed back.
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                //در صورت بروز خطا، عملیات به حالت اولیه باز میگردد
                SqlTran.Rollback();
                // After the rollback the exception is rethrown unchanged, so the caller never
                // receives an id for a failed save.
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }

            // The new order key. It is also left on OrderStock.GOrderStockID, and the model now
            // holds the reloaded items and any new voucher id.
            return id;

        }

        /// <summary>
        /// حواله فروش را همراه با اقلام آن بازیابی میکند
        /// </summary>

        /// <param name="tblorderstockModel">مدل حواله فروش مورد نظر</param>
        /// <returns>مدل حواله فروش بازیابی شده</returns>
        public OrderStockModel Select(OrderStockModel tblorderstockModel, string DatabaseName = "")
        {
            // A null argument comes back as null. Only GOrderStockID is read from the argument,
            // and the result is the model the DAL returns, not the instance passed in.
            if (tblorderstockModel != null)
            {
                // Passes null connection and transaction, so this read runs on its own and not
                // inside any save.
                tblorderstockModel = OrderStockDAL.Select(tblorderstockModel.GOrderStockID, null, null, DatabaseName);

                // Items are loaded only when the order row was found. A missing order returns null
                // and nothing else is read.
                if (tblorderstockModel != null)
                    tblorderstockModel.lstOrderStockItems = OrderStockItemsDAL.SelectByGOrderStockID(tblorderstockModel.GOrderStockID, null, null, DatabaseName);
            }

            return tblorderstockModel;
        }

        /// <summary>
        /// Rebuilds an existing order in one transaction. It updates the master, then deletes and
        /// re-inserts the extra details, items, serials and ledger rows. The old voucher is removed
        /// and, for the same order kinds as Insert, a new one is built with the same totals and
        /// rules.
        /// </summary>
        public OrderStockModel Update(OrderStockModel Orderstock, bool OrderSanad, GlobalValueModel global, TaxVatModel TaxVat, bool IsErp, string DatabaseName = "")
        {
            // This is the same reference as Orderstock, not a copy, so the reloaded items and new
            // voucher id set through either name are in the returned model.
            OrderStockModel tblorderstockModel = Orderstock;
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();

            try
            {
                // The master row is updated first. Every child below is replaced rather than
                // edited in place.
                OrderStockDAL.Update(Orderstock, SqlCon, SqlTran, DatabaseName);

                TakmilDetailDAL.Delete(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);

                Orderstock.MasterTakmilDetail.GOperID = Orderstock.GOrderStockID;
                TakmilDetailDAL.Insert(Orderstock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);


                // All stored items of the order are deleted, so the re-inserted items get new keys
                // and any outside reference to an old item key is left pointing at nothing.
                OrderStockItemsDAL.DeleteByGOrderStockID(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                decimal vatAmount;
                vatAmount = 0;
                decimal priceAssets;
                priceAssets = 0;
                decimal priceInvestment;
                priceInvestment = 0;
                decimal priceVat;
                priceVat = 0;

                // Serials stored for this order under code 134 are cleared before the loop writes
                // them again, so a serial dropped from the items does not remain.
                SerialDAL.DeleteByOperation(tblorderstockModel.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);
                List<SanadKalaEntity> lstSanadKala = new List<SanadKalaEntity>();
                // Each item is inserted and linked the same way as in Insert, and its serials are
                // turned into outflows before being written.
                foreach (OrderStockItemsModel item in Orderstock.lstOrderStockItems)
                {
                    TakmilDetailDAL.Delete(item.GOrderStockItemsID, SqlCon, SqlTran, DatabaseName);

                    item.GOrderStockID = Orderstock.GOrderStockID;
                    item.GOrderStockItemsID = OrderStockItemsDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GOrderStockItemsID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);

                    foreach (KalaSerialModel serial in item.LstSerials)
                    {
                        serial.Sadere = serial.Sadere + serial.Varede;
                        serial.GInvID = item.GInvId;
                        serial.SerialDate = tblorderstockModel.OrderStockDate;
                        serial.Varede = 0;
                    }

                    SerialDAL.InsertByKalaSerial(item.LstSerials, 134, item.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                }

                // Reloads the items just written, so the totals and ledger rows use stored values
                // just as Insert does.
                Orderstock.lstOrderStockItems = OrderStockItemsDAL.SelectByGOrderStockID(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);

                // Totals, sale-request updates and ledger rows follow the same rules as Insert.
                // With Quantityv1 2, UnitPrice 100, VATPrice 18 and DiscountPrice 10, the ledger
                // row again holds 190.
                foreach (OrderStockItemsModel item in Orderstock.lstOrderStockItems)
                {
                    priceVat += item.Quantityv1 * item.UnitPrice + item.VATPrice - item.DiscountPrice;

                    if (item.GroupID == 0)
                        priceInvestment += item.Quantityv1 * item.UnitPrice - item.DiscountPrice;
                    else
                        priceAssets += item.Quantityv1 * item.UnitPrice - item.DiscountPrice;

                    vatAmount += (item.VATPrice);



                    if (item.GSaleRequestMasterId != default(Guid))
                        SaleRequestDetailDAL.UpdateStatusByKala(item.GSaleRequestMasterId, item.GKalaID, 7, item.Quantityv1, SqlCon, SqlTran, DatabaseName);

                    if (item.GroupID == 0)
                        continue;

                    SanadKalaEntity tblSanadKala = new SanadKalaEntity();

                    tblSanadKala.FinancialYear = Orderstock.FinancialYear;
                    tblSanadKala.GInvID = item.GInvId;
                    tblSanadKala.GKalaID = item.GKalaID;
                    tblSanadKala.OperDate = Orderstock.OrderStockDate;
                    tblSanadKala.GOperID = Orderstock.GOrderStockID;
                    tblSanadKala.OperKind = 134;
                    tblSanadKala.OperNo = Orderstock.OrderStockNo;
                    tblSanadKala.OtherCost = 0;
                    tblSanadKala.RadyabiNo = item.RadyabiNo;
                    tblSanadKala.Sadere = item.Quantityv1;
                    tblSanadKala.SefareshNo = item.SefareshNo;
                    tblSanadKala.TotalPrice = item.TotalPrice - item.VATPrice;
                    tblSanadKala.Varede = 0;
                    tblSanadKala.IsAward = item.IsAward;
                    tblSanadKala.Descript = item.KalaDescript;
                    tblSanadKala.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanadKala.SecUnitSadere = item.SecUnitQuantity;
                    tblSanadKala.SecUnitVarede = 0;
                    lstSanadKala.Add(tblSanadKala);
                }

                // Old ledger rows for the order are deleted just before the new list is inserted,
                // so the stock movement is replaced as a whole.
                SanadKalaData.DeleteSanadKalaByGOperID(Orderstock.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);
                SanadKalaData.InsertSanadKala_Guid(lstSanadKala, SqlCon, SqlTran, DatabaseName);

                // The pre-invoice is linked again with flag 1, using the order's existing id.
                PreFactorMasterDAL.UpdateOrderStockID(Orderstock.GPreFactorID, Orderstock.GOrderStockID, (byte)1, SqlCon, SqlTran, DatabaseName);

                // The sale request is set to status 6 again, under the order's creator rather than
                // the user making this change.
                SaleRequestMasterDAL.UpdateStatus(tblorderstockModel.GSaleRequestID, 6, tblorderstockModel.GCreatedBy, "", SqlCon, SqlTran, DatabaseName);
                if (IsErp)
                    SaleRequestMasterDAL.UpdateOrderStockID(Orderstock.GSaleRequestID, Orderstock.GOrderStockID, (byte)1, SqlCon, SqlTran, DatabaseName);

                // The existing voucher is deleted before the kind check. The branch below either
                // builds a replacement or deletes the voucher and any voucher tied to this order
                // under code 133.
                SanadData.Delete(Orderstock.GSanadID, Orderstock.GLastUpdatedBy, SqlCon, SqlTran, DatabaseName);


                // Same kind rule as Insert: buy returns always, and out-transfers only when
                // OrderSanad is true.
                if (Orderstock.OrderKindCode == (int)OperKind.BuyReturnedStockOrder || (Orderstock.OrderKindCode == (int)OperKind.TransferOutCompleteOrderStock && OrderSanad))
                {
                    string SanadDesc;
                    SanadDesc = "برگشت از خرید شماره " + Orderstock.OrderStockNo + " عطف " + Orderstock.AtfNo + " مورخ " + Orderstock.OrderStockDate;
                    if (Orderstock.OrderKindCode == (int)OperKind.TransferOutCompleteOrderStock)
                        SanadDesc = "حواله انتقال صادره به شعبه شماره " + Orderstock.OrderStockNo + " عطف " + Orderstock.AtfNo + " مورخ " + Orderstock.OrderStockDate;
                    SanadModel sanad = new SanadModel();
                    // The old voucher id is reused on the new voucher. A non-empty value selects
                    // the last-update audit fields, and the id the insert returns is the one
                    // stored afterwards.
                    sanad.GSanadID = Orderstock.GSanadID;
                    sanad.SanadNo = "";
                    sanad.SanadDate = Orderstock.OrderStockDate;
                    sanad.SanadDesc = SanadDesc;
                    sanad.OperKind = 134;
                    sanad.GOperID = Orderstock.GOrderStockID;
                    sanad.Status = "0";
                    sanad.FinancialYear = Orderstock.FinancialYear;
                    if (Orderstock.GSanadID == default(Guid))
                    {
                        sanad.CreatedBy = Orderstock.GLastUpdatedBy;
                        sanad.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                        sanad.LastUpdatedBy = Guid.Empty;
                        sanad.LastUpdatedDate = "";
                    }
                    else
                    {
                        sanad.CreatedBy = default(Guid);
                        sanad.CreatedDate = "";
                        sanad.LastUpdatedBy = Orderstock.GLastUpdatedBy;
                        sanad.LastUpdatedDate = AHelper.ToShamsi(DateTime.Now);
                    }
                    sanad.OkBy = default(Guid);
                    sanad.OkDate = "";

                    #region sanadrad

                    List<SanadradModel> lstsanadrad = new List<SanadradModel>();
                    SanadradModel sanadrad = new SanadradModel();
                    #region price
                    // Debit row for the gross total, with the same accounts and sub-details as in
                    // Insert.
                    if (priceVat > 0)
                    {
                        sanadrad.GSanadID = sanad.GSanadID;
                        sanadrad.GAccID = Orderstock.GReturnBuyAccID;
                        sanadrad.Debit = priceVat;
                        sanadrad.Credit = 0;
                        sanadrad.AccKind = 0;
                        sanadrad.Description = SanadDesc;
                        sanadrad.GSubDetailID = Orderstock.GTafzilID;
                        sanadrad.GSubDetailID5 = Orderstock.GTafzilID5;
                        sanadrad.GSubDetailID6 = Orderstock.GTafzilID6;
                        sanadrad.GCurrencyTypeID = default(Guid);
                        sanadrad.CurrencyPrice = 0;
                        sanadrad.CurrencyRate = 0;
                        lstsanadrad.Add(sanadrad);
                    }
                    #endregion

                    #region priceAssets


                    // Warehouse credit for items with a non-zero GroupID. Orderstock.Inv must be
                    // set whenever this total is positive.
                    if (priceAssets > 0)
                    {
                        sanadrad = new SanadradModel();
                        sanadrad.GSanadID = sanad.GSanadID;
                        sanadrad.GAccID = Orderstock.Inv.GAccID;
                        sanadrad.GSubDetailID = Orderstock.Inv.GTafzilID;
                        sanadrad.GSubDetailID5 = Orderstock.Inv.GTafzilID5;
                        sanadrad.GSubDetailID6 = Orderstock.Inv.GTafzilID6;
                        sanadrad.Debit = 0;
                        sanadrad.Credit = priceAssets;

                        sanadrad.AccKind = 0;
                        sanadrad.Description = SanadDesc;
                        sanadrad.SerialId = 0;
                        sanadrad.GCurrencyTypeID = default(Guid);
                        sanadrad.CurrencyPrice = 0;
                        sanadrad.CurrencyRate = 0;
                        lstsanadrad.Add(sanadrad);
                    }

                    #endregion

                    #region investmenr

                    // Per-item credits for GroupID 0 items, read from the reloaded list so each
                    // row uses the stored account.
                    if (priceInvestment > 0)
                    {
                        foreach (OrderStockItemsModel item in Orderstock.lstOrderStockItems)
                        {
                            if (item.GroupID != 0)
                                continue;
                            sanadrad = new SanadradModel();
                            sanadrad.GSanadID = sanad.GSanadID;
                            sanadrad.GAccID = item.GAccID;
                            sanadrad.GSubDetailID = item.GSubDetailID;
                            sanadrad.GSubDetailID5 = item.GSubDetailID5;
                            sanadrad.GSubDetailID6 = item.GSubDetailID6;
                            sanadrad.Debit = 0;
                            sanadrad.Credit = item.UnitPrice * item.Quantityv1 - item.DiscountPrice;
                            sanadrad.AccKind = 0;
                            sanadrad.Description = SanadDesc;
                            sanadrad.SerialId = 0;
                            sanadrad.GCurrencyTypeID = default(Guid);
                            sanadrad.CurrencyPrice = 0;
                            sanadrad.CurrencyRate = 0;
                            lstsanadrad.Add(sanadrad);

                        }
                    }

                    #endregion
                    #region Vat

                    // VAT split by TaxVat, or one VAT row when TaxVat is null. Sub-details come
                    // from tblorderstockModel, which is the same object as Orderstock.
                    if (vatAmount > 0)
                    {
                        if (TaxVat != null)
                        {
                            if ((vatAmount * TaxVat.TaxPercent / TaxVat.SumPercent) > 0)
                            {
                                sanadrad = new SanadradModel();
                                sanadrad.GSanadID = sanad.GSanadID;
                                sanadrad.GAccID = global.GVATAccId;

                                sanadrad.Debit = 0;
                                sanadrad.Credit = vatAmount * TaxVat.TaxPercent / TaxVat.SumPercent;
                                sanadrad.AccKind = 0;
                                sanadrad.Description = SanadDesc;
                                if (global.VATSubDetail4 == 2)
                                    sanadrad.GSubDetailID = tblorderstockModel.GTafzilID;
                                else if (global.VATSubDetail4 == 3)
                                    sanadrad.GSubDetailID = default(Guid);
                                else
                                    sanadrad.GSubDetailID = global.GVATSubDetailID4;
                                sanadrad.GSubDetailIDVAT = tblorderstockModel.GTafzilID;
                                if (global.VATSubDetail5 == 2)
                                    sanadrad.GSubDetailID5 = tblorderstockModel.GTafzilID5;
                                else if (global.VATSubDetail5 == 3)
                                    sanadrad.GSubDetailID5 = default(Guid);
                                else
                                    sanadrad.GSubDetailID5 = global.GVATSubDetailID5;
                                if (global.VATSubDetail6 == 2)
                                    sanadrad.GSubDetailID6 = tblorderstockModel.GTafzilID6;
                                else if (global.VATSubDetail6 == 3)
                                    sanadrad.GSubDetailID6 = default(Guid);
                                else
                                    sanadrad.GSubDetailID6 = global.GVATSubDetailID6;
                                sanadrad.GCurrencyTypeID = default(Guid);
                                sanadrad.CurrencyPrice = 0;
                                sanadrad.CurrencyRate = 0;
                                lstsanadrad.Add(sanadrad);
                            }
                            if ((vatAmount * TaxVat.VatPercent / TaxVat.SumPercent) > 0)
                            {
                                sanadrad = new SanadradModel();
                                sanadrad.GSanadID = sanad.GSanadID;
                                sanadrad.GAccID = global.GAvarezAccId;

                                sanadrad.Debit = 0;
                                sanadrad.Credit = vatAmount * TaxVat.VatPercent / TaxVat.SumPercent;
                                sanadrad.AccKind = 0;
                                sanadrad.Description = SanadDesc;
                                if (global.VATSubDetail4 == 2)
                                    sanadrad.GSubDetailID = tblorderstockModel.GTafzilID;
                                else if (global.VATSubDetail4 == 3)
                                    sanadrad.GSubDetailID = default(Guid);
                                else
                                    sanadrad.GSubDetailID = global.GAvarezSubDetailID4;

                                sanadrad.GSubDetailIDVAT = tblorderstockModel.GTafzilID;
                                if (global.VATSubDetail5 == 2)
                                    sanadrad.GSubDetailID5 = tblorderstockModel.GTafzilID5;
                                else if (global.VATSubDetail5 == 3)
                                    sanadrad.GSubDetailID5 = default(Guid);
                                else
                                    sanadrad.GSubDetailID5 = global.GAvarezSubDetailID5;
                                if (global.VATSubDetail6 == 2)
                                    sanadrad.GSubDetailID6 = tblorderstockModel.GTafzilID6;
                                else if (global.VATSubDetail6 == 3)
                                    sanadrad.GSubDetailID6 = default(Guid);
                                else
                                    sanadrad.GSubDetailID6 = global.GAvarezSubDetailID6;

                                sanadrad.GCurrencyTypeID = default(Guid);
                                sanadrad.CurrencyPrice = 0;
                                sanadrad.CurrencyRate = 0;
                                lstsanadrad.Add(sanadrad);
                            }
                        }
                        else
                        {
                            if (vatAmount > 0)
                            {
                                sanadrad = new SanadradModel();
                                sanadrad.GSanadID = sanad.GSanadID;
                                sanadrad.GAccID = global.GVATAccId;

                                sanadrad.Debit = 0;
                                sanadrad.Credit = vatAmount;
                                sanadrad.AccKind = 0;
                                sanadrad.Description = SanadDesc;
                                if (global.VATSubDetail4 == 2)
                                    sanadrad.GSubDetailID = tblorderstockModel.GTafzilID;
                                else if (global.VATSubDetail4 == 3)
                                    sanadrad.GSubDetailID = default(Guid);
                                else
                                    sanadrad.GSubDetailID = global.GVATSubDetailID4;
                                sanadrad.GSubDetailIDVAT = tblorderstockModel.GTafzilID;
                                if (global.VATSubDetail5 == 2)
                                    sanadrad.GSubDetailID5 = tblorderstockModel.GTafzilID5;
                                else if (global.VATSubDetail5 == 3)
                                    sanadrad.GSubDetailID5 = default(Guid);
                                else
                                    sanadrad.GSubDetailID5 = global.GVATSubDetailID5;
                                if (global.VATSubDetail6 == 2)
                                    sanadrad.GSubDetailID6 = tblorderstockModel.GTafzilID6;
                                else if (global.VATSubDetail6 == 3)
                                    sanadrad.GSubDetailID6 = default(Guid);
                                else
                                    sanadrad.GSubDetailID6 = global.GVATSubDetailID6;

                                sanadrad.GCurrencyTypeID = default(Guid);
                                sanadrad.CurrencyPrice = 0;
                                sanadrad.CurrencyRate = 0;
                                lstsanadrad.Add(sanadrad);
                            }
                        }
                    }

                    #endregion
                    sanad.lstSanadrad = lstsanadrad;

                    #endregion

                    // As in Insert: the voucher is saved and linked with status Submited when it
                    // has rows. Otherwise the order gets an empty sanad id and status 4.
                    if (sanad.lstSanadrad.Count > 0)
                    {
                        if (AHelper.SystemType == Solrevex.Jalnovo)
                            SanadData.CheckCredSanad(sanad, 1, SqlCon, SqlTran, DatabaseName);

                        sanad.GSanadID = SanadData.Insert(sanad, SqlCon, SqlTran, DatabaseName);
                        SanadData.ConvertTajmieSanadByGuid(sanad.GSanadID, SqlCon, SqlTran, DatabaseName);
                        Orderstock.GSanadID = sanad.GSanadID;
                        OrderStockDAL.UpdateSanadID(Orderstock.GOrderStockID, sanad.GSanadID, (int)FinalStatusCode.Submited, SqlCon, SqlTran, DatabaseName);
                    }
                    else
                        OrderStockDAL.UpdateSanadID(Orderstock.GOrderStockID, Guid.Empty, 4, SqlCon, SqlTran, DatabaseName);
                }
                else
                {
                    // For kinds that get no voucher, both the voucher under the order's sanad id
                    // and any voucher tied to the order under code 133 are removed.
                    SanadData.Delete(Orderstock.GSanadID, tblorderstockModel.GLastUpdatedBy, SqlCon, SqlTran, DatabaseName);
                    SanadData.DeleteByGOperId(Orderstock.GOrderStockID, 133, tblorderstockModel.GLastUpdatedBy, SqlCon, SqlTran, DatabaseName);
                }

                //تراکنش با موفقیت به پایان رسیده است
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                //در صورت بروز خطا، عملیات به حالت اولیه باز میگردد
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }

            // Returns the caller's own model, now holding the reloaded items and, when a voucher
            // was built, its new id.
            return tblorderstockModel;
        }


        #endregion InsertUpdate
        #region Delete
        /// <summary>
        /// حذف رکورد از جدول حواله فروش و همچنین تمامی جداول مرتبط به آن
        /// </summary>
        /// <param name="Orderstock">مدل حوله فروش جهت حذف</param>
        public void Delete(OrderStockModel Orderstock, Guid GuCode, bool IsErp, string DatabaseName = "")
        {
            // Removes an order and everything it owns in one transaction. Voucher rows and the
            // voucher go first, then extra details, serials, ledger rows, items and the master.
            // Last, the links on the pre-invoice and sale request are released.
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();

            try
            {
                //Sanad oper
                SanadradData.DeleteBySanadID(Orderstock.GSanadID, SqlCon, SqlTran, DatabaseName);
                SanadData.Delete(Orderstock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                //Delete TakmilDetails master
                TakmilDetailDAL.Delete(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);

                //Delete TakmilDetails details
                foreach (OrderStockItemsModel item in Orderstock.lstOrderStockItems)
                {
                    TakmilDetailDAL.Delete(item.GOrderStockItemsID, SqlCon, SqlTran, DatabaseName);
                    // Sale-request details referenced by an item are set back to status 3 for that
                    // goods and quantity, the opposite of the status 7 set on save.
                    if (item.GSaleRequestMasterId != default(Guid))
                        SaleRequestDetailDAL.UpdateStatusByKala(item.GSaleRequestMasterId, item.GKalaID, 3, item.Quantityv1, SqlCon, SqlTran, DatabaseName);
                }

                // Serials and ledger rows are found by the order id and code 134, the same pair
                // used when they were written.
                SerialDAL.DeleteByOperation(Orderstock.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);
                SanadKalaData.DeleteSanadKalaByGOperID(Orderstock.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);
                OrderStockItemsDAL.DeleteByGOrderStockID(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                // The master row is deleted last among the order's own rows, after every child
                // that points to it. GuCode is passed as the acting user.
                OrderStockDAL.Delete(Orderstock.GOrderStockID, GuCode, SqlCon, SqlTran, DatabaseName);

                // Flag 2 releases the pre-invoice link that flag 1 set on save. The sale request
                // goes back to status 3 with an empty user.
                PreFactorMasterDAL.UpdateOrderStockID(Orderstock.GPreFactorID, Orderstock.GOrderStockID, (byte)2, SqlCon, SqlTran, DatabaseName);
                SaleRequestMasterDAL.UpdateStatus(Orderstock.GSaleRequestID, 3, default(Guid), "", SqlCon, SqlTran, DatabaseName);
                if (IsErp)
                    SaleRequestMasterDAL.UpdateOrderStockID(Orderstock.GSaleRequestID, Orderstock.GOrderStockID, (byte)2, SqlCon, SqlTran, DatabaseName);
                //تراکنش با موفقیت به پایان رسیده است
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                //در صورت بروز خطا، عملیات به حالت اولیه باز میگردد
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        #endregion Delete
        #region Select

        internal bool SelectByGInvIDTop(InvModel Inv, string DatabaseName = "")
        {
            // True only when the DAL result prints as the integer 1. Null gives false, and a value
            // that doesn't parse as an integer throws FormatException.
            var res = OrderStockDAL.SelectByGInvIDTop(Inv.GInvID, null, null, DatabaseName);
            if (res != null && int.Parse(res.ToString()) == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The result is the inverse of the DAL answer: true when OrderStockDAL.HaveInvTransfer
        /// reports false for the year and month.
        /// </summary>
        public bool HaveInvTransfer(int year, int month, string DatabaseName = "")
        {
            if (OrderStockDAL.HaveInvTransfer(year, month, null, null, DatabaseName))
                return false;
            else
                return true;
        }
        /// <summary>
        /// Same inversion, but the DAL check is limited by the given list of selected orders.
        /// </summary>
        public bool HaveInvTransfer(int year, int month, List<OrderStockModel> LstSelectedOrders, string DatabaseName = "")
        {
            if (OrderStockDAL.HaveInvTransfer(year, month, LstSelectedOrders, null, null, DatabaseName))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Two lists come back. Orders found by OrderStockNoAmel are returned, and
        /// OrderStockNoFactor results are appended to the caller's ref list, which must not be
        /// null.
        /// </summary>
        public List<ErrorEntity> CanOtherOrderPrice(int year, string ToDate, ref List<ErrorEntity> LstEee, bool OrderSadere, string DatabaseName = "")
        {
            var LstLstOrder = OrderStockDAL.OrderStockNoAmel(year, ToDate, null, null, DatabaseName);
            LstEee.AddRange(OrderStockDAL.OrderStockNoFactor(year, ToDate, null, null, DatabaseName));
            // When OrderSadere is false, OrderStockSadereNoSanad results are added to the returned
            // list as well. When it is true they are left out.
            if (!OrderSadere)
                LstLstOrder.AddRange(OrderStockDAL.OrderStockSadereNoSanad(year, ToDate, null, null, DatabaseName));
            return LstLstOrder;
        }

        #endregion Select

        /// <summary>
        /// Replaces an order's extra-cost rows and rebuilds the cost voucher stored under code 146,
        /// all in one transaction. Each cost becomes a debit row and a credit row of equal price,
        /// so a cost of 500 debits GMoinId_D by 500 and credits GMoinId_C by 500, and the voucher
        /// always balances.
        /// </summary>
        public void Insert_OtherCostOrderStock(OrderStockModel OrderStock, List<OtherCostOrderStockModel> lstOtherCost, string DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {

                // Every stored cost row of the order is deleted before the given list is inserted,
                // so the list passed in becomes the complete set.
                OtherCostOrderStockDAL.DeleteByGOrderStockId(OrderStock.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                OtherCostOrderStockDAL.Insert(lstOtherCost, SqlCon, SqlTran, DatabaseName);

                string sanadDesc = "هزینه حواله شماره " + OrderStock.OrderStockNo + " عطف " + OrderStock.AtfNo + " مورخ " + OrderStock.OrderStockDate;

                // Looks up the voucher already tied to this order under code 146. When none exists
                // a blank model is used, and its empty id selects the creation audit fields with
                // AHelper.GuCode as creator.
                SanadModel sanad = SanadData.SelectByOperID_OperKind(OrderStock.GOrderStockID, 146, SqlCon, SqlTran, DatabaseName);
                if (sanad == null)
                    sanad = new SanadModel();
                sanad.GSanadID = sanad.GSanadID;
                sanad.SanadNo = "";
                sanad.SanadDate = OrderStock.OrderStockDate;
                sanad.SanadDesc = sanadDesc;
                sanad.OperKind = (byte)146;
                sanad.GOperID = OrderStock.GOrderStockID;
                sanad.Status = "0";
                sanad.FinancialYear = OrderStock.FinancialYear;
                if (sanad.GSanadID == Guid.Empty)
                {
                    sanad.CreatedBy = AHelper.GuCode;
                    sanad.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                    sanad.LastUpdatedBy = Guid.Empty;
                    sanad.LastUpdatedDate = "";
                }
                else
                {
                    sanad.CreatedBy = sanad.CreatedBy;
                    sanad.CreatedDate = sanad.CreatedDate;
                    sanad.LastUpdatedBy = AHelper.GuCode;
                    // An existing cost voucher keeps its creator and gets AHelper.GuCode and the
                    // current date as last updater.
                    sanad.LastUpdatedDate = AHelper.ToShamsi(DateTime.Now);
                }
                sanad.OkBy = default(Guid);
                sanad.OkDate = "";
                var lstsanadrad = new List<SanadradModel>();
                // Two rows per cost item, debit then credit, each with its own account and
                // sub-details from the _D and _C fields.
                foreach (var otherCost in lstOtherCost)
                {
                    var sanadrad = new SanadradModel();
                    sanadrad.GSanadID = sanad.GSanadID;
                    sanadrad.GAccID = otherCost.GMoinId_D;
                    sanadrad.Debit = otherCost.Price;
                    sanadrad.Credit = 0;
                    sanadrad.AccKind = 0;
                    // Only an empty string falls back to the voucher description. A null
                    // Description stays null.
                    sanadrad.Description = otherCost.Description == "" ? sanadDesc : otherCost.Description;
                    sanadrad.GSubDetailID = otherCost.GTafzilId_D;
                    sanadrad.GSubDetailID5 = otherCost.GTafzil5Id_D;
                    sanadrad.GSubDetailID6 = otherCost.GTafzil6Id_D;
                    sanadrad.GCurrencyTypeID = default(Guid);
                    sanadrad.CurrencyPrice = 0;
                    sanadrad.CurrencyRate = 0;
                    lstsanadrad.Add(sanadrad);

                    sanadrad = new SanadradModel();
                    sanadrad.GSanadID = sanad.GSanadID;
                    sanadrad.GAccID = otherCost.GMoinId_C;
                    sanadrad.Debit = 0;
                    sanadrad.Credit = otherCost.Price;
                    sanadrad.AccKind = 0;
                    sanadrad.Description = otherCost.Description==""? sanadDesc:otherCost.Description;
                    sanadrad.GSubDetailID = otherCost.GTafzilId_C;
                    sanadrad.GSubDetailID5 = otherCost.GTafzil5Id_C;
                    sanadrad.GSubDetailID6 = otherCost.GTafzil6Id_C;
                    sanadrad.GCurrencyTypeID = default(Guid);
                    sanadrad.CurrencyPrice = 0;
                    sanadrad.CurrencyRate = 0;
                    lstsanadrad.Add(sanadrad);
                }
                sanad.lstSanadrad = lstsanadrad;
                // With at least one cost the voucher is saved and passed to
                // ConvertTajmieSanadByGuid. With an empty cost list the voucher found earlier is
                // deleted.
                if (sanad.lstSanadrad.Count > 0)
                {
                    if (AHelper.SystemType == Solrevex.Jalnovo)
                        SanadData.CheckCredSanad(sanad, 1, SqlCon, SqlTran, DatabaseName);
                    // The returned voucher id is not written to the order row. The order is found
                    // again only through code 146 and its own id.
                    sanad.GSanadID = SanadData.Insert(sanad, SqlCon, SqlTran, DatabaseName);
                    SanadData.ConvertTajmieSanadByGuid(sanad.GSanadID, SqlCon, SqlTran, DatabaseName);
                }
                else
                    SanadData.Delete(sanad.GSanadID, AHelper.GuCode, SqlCon, SqlTran, DatabaseName);
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                //در صورت بروز خطا، عملیات به حالت اولیه باز میگردد
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        public List<OrderStockModel> SelectAllForTransfer(string DatabaseName = "")
        {



            // Loads every order the DAL offers for transfer. Each one is then filled with the
            // extra details, items, voucher and serials that InsertUpdate reads.
            var res = OrderStockDAL.SelectAllForTransfer(DatabaseName: DatabaseName);



            foreach (var o in res)
            {
                // Each order is filled through separate queries with no transaction: its master
                // extra detail, items and voucher, and then the extra detail and serials of every
                // item.
                o.MasterTakmilDetail = TakmilDetailDAL.SelectByGOperID(o.GOrderStockID, DatabaseName: DatabaseName);
                o.lstOrderStockItems = OrderStockItemsDAL.SelectByGOrderStockID(o.GOrderStockID, null, null, DatabaseName);
                o.Sanad = SanadData.Select(o.GSanadID, null, null, DatabaseName);
                // Voucher rows are loaded only when the voucher exists. Otherwise an empty
                // SanadModel is set, so o.Sanad is never null for the caller.
                if (o.Sanad != null)
                    o.Sanad.lstSanadrad = SanadradData.SelectByGSanadID(o.GSanadID, 0, null, null, DatabaseName);
                else
                    o.Sanad = new SanadModel();
                foreach (var OrderStockItems in o.lstOrderStockItems)
                {
                    OrderStockItems.TakmilDetail = TakmilDetailDAL.SelectByGOperID(OrderStockItems.GOrderStockItemsID, DatabaseName: DatabaseName);
                    // Serials are read for the whole order, warehouse, year and code 134, then
                    // filtered in memory to the item's own goods id.
                    var Serials = KalaSerialDAL.SelectAllByOperation(OrderStockItems.GOrderStockID, OrderStockItems.GInvId, o.FinancialYear, 134, null, null, DatabaseName);
                    OrderStockItems.LstSerials = Serials.Where(p => p.GKalaID == OrderStockItems.GKalaID).ToList();
                }
            }

            return res;
        }

        /// <summary>
        /// Saves an order received in full, together with its voucher. It inserts the order when
        /// the id is new or updates it when the id exists, replaces its items, extra details,
        /// serials and ledger rows, and writes the supplied voucher as given rather than computing
        /// one from totals.
        /// </summary>
        public bool InsertUpdate(OrderStockModel Orderstock, Guid GSubDetailId4, Guid GSubDetailId5, Guid GuCode, string DatabaseName = "")
        {
            bool result = true;
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            try
            {

                // The existence check runs inside the transaction, so the insert-or-update choice
                // and the writes that follow see the same state.
                var exOrderStock = OrderStockDAL.Select(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                if (exOrderStock == null)
                {
                    // For a new order the incoming number is kept as AtfNo, and a fresh local
                    // number is padded to ten digits. A next number of "57" becomes "0000000057".
                    // The order is also flagged offline.
                    Orderstock.AtfNo = Orderstock.OrderStockNo;
                    Orderstock.OrderStockNo = OrderStockDAL.GetNextNo(Orderstock.FinancialYear, SqlCon, SqlTran, DatabaseName).PadLeft(10, '0');
                    Orderstock.IsOffline = true;
                    // The key the DAL returns is not used. Everything that follows is keyed by
                    // Orderstock.GOrderStockID as it was supplied.
                    OrderStockDAL.Insert(Orderstock, SqlCon, SqlTran, DatabaseName);
                }
                else
                {
                    // An existing order keeps its stored AtfNo and number, so a resend does not
                    // renumber it.
                    Orderstock.AtfNo = exOrderStock.AtfNo;
                    Orderstock.OrderStockNo = exOrderStock.OrderStockNo;
                    OrderStockDAL.Update(Orderstock, SqlCon, SqlTran, DatabaseName);
                }

                TakmilDetailDAL.Delete(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);

                Orderstock.MasterTakmilDetail.GOperID = Orderstock.GOrderStockID;
                TakmilDetailDAL.Insert(Orderstock.MasterTakmilDetail, SqlCon, SqlTran, DatabaseName);

                // All stored items are removed and re-inserted from the incoming list, which gives
                // each one a new key.
                OrderStockItemsDAL.DeleteByGOrderStockID(Orderstock.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                decimal vatAmount;
                vatAmount = 0;
                decimal priceAssets;
                priceAssets = 0;
                decimal priceInvestment;
                priceInvestment = 0;
                decimal priceVat;
                priceVat = 0;
                List<SanadKalaEntity> lstSanadKala = new List<SanadKalaEntity>();
                foreach (OrderStockItemsModel item in Orderstock.lstOrderStockItems)
                {
                    TakmilDetailDAL.Delete(item.GOrderStockItemsID, SqlCon, SqlTran, DatabaseName);

                    item.GOrderStockID = Orderstock.GOrderStockID;
                    item.GOrderStockItemsID = OrderStockItemsDAL.Insert(item, SqlCon, SqlTran, DatabaseName);
                    item.TakmilDetail.GOperID = item.GOrderStockItemsID;
                    TakmilDetailDAL.Insert(item.TakmilDetail, SqlCon, SqlTran, DatabaseName);


                    priceVat += item.Quantityv1 * item.UnitPrice + item.VATPrice;

                    if (item.GroupID == 0)
                        priceInvestment += item.Quantityv1 * item.UnitPrice;
                    else
                        priceAssets += item.Quantityv1 * item.UnitPrice;

                    vatAmount += (item.VATPrice);



                    // As elsewhere, GroupID 0 items get no ledger row. Here the row's TotalPrice
                    // is item.TotalPrice unchanged, with no VAT taken off.
                    if (item.GroupID == 0)
                        continue;

                    SanadKalaEntity tblSanadKala = new SanadKalaEntity();

                    tblSanadKala.FinancialYear = Orderstock.FinancialYear;
                    tblSanadKala.GInvID = item.GInvId;
                    tblSanadKala.GKalaID = item.GKalaID;
                    tblSanadKala.OperDate = Orderstock.OrderStockDate;
                    tblSanadKala.GOperID = Orderstock.GOrderStockID;
                    tblSanadKala.OperKind = 134;
                    tblSanadKala.OperNo = Orderstock.OrderStockNo;
                    tblSanadKala.OtherCost = 0;
                    tblSanadKala.RadyabiNo = item.RadyabiNo;
                    tblSanadKala.Sadere = item.Quantityv1;
                    tblSanadKala.SefareshNo = item.SefareshNo;
                    tblSanadKala.TotalPrice = item.TotalPrice;
                    tblSanadKala.Varede = 0;
                    tblSanadKala.IsAward = item.IsAward;
                    tblSanadKala.Descript = item.KalaDescript;
                    tblSanadKala.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanadKala.SecUnitSadere = item.SecUnitQuantity;
                    tblSanadKala.SecUnitVarede = 0;
                    lstSanadKala.Add(tblSanadKala);

                }

                #region Serials
                //delete serial balance
                SerialDAL.DeleteByOperation(Orderstock.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);


                // Serials are written after every item has its order id, since InsertByKalaSerial
                // is keyed by item.GOrderStockID.
                foreach (OrderStockItemsModel item in Orderstock.lstOrderStockItems)
                {
                    foreach (KalaSerialModel serial in item.LstSerials)
                    {
                        serial.Sadere = serial.Sadere + serial.Varede;
                        serial.GInvID = item.GInvId;
                        serial.SerialDate = Orderstock.OrderStockDate;
                        serial.Varede = 0;
                    }

                    SerialDAL.InsertByKalaSerial(item.LstSerials, 134, item.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                }

                #endregion



                SanadKalaData.DeleteSanadKalaByGOperID(Orderstock.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);

                SanadKalaData.InsertSanadKala_Guid(lstSanadKala, SqlCon, SqlTran, DatabaseName);

                // Links the pre-invoice and sets the sale request to status 6, the same as Insert,
                // but there is no IsErp branch here.
                PreFactorMasterDAL.UpdateOrderStockID(Orderstock.GPreFactorID, Orderstock.GOrderStockID, (byte)1, SqlCon, SqlTran, DatabaseName);

                SaleRequestMasterDAL.UpdateStatus(Orderstock.GSaleRequestID, 6, Orderstock.GCreatedBy, "", SqlCon, SqlTran, DatabaseName);

                SanadData.Delete(Orderstock.GSanadID, Orderstock.GLastUpdatedBy, SqlCon, SqlTran, DatabaseName);

                // A non-empty id on the incoming Sanad means a voucher should exist. Its date,
                // description and year come from that Sanad rather than from the order.
                // Orderstock.Sanad and its row list must not be null.
                if (Orderstock.Sanad.GSanadID != Guid.Empty)
                {
                    SanadModel sanad = new SanadModel();
                    sanad.GSanadID = Orderstock.Sanad.GSanadID;
                    sanad.SanadNo = "";
                    sanad.SanadDate = Orderstock.Sanad.SanadDate;
                    sanad.SanadDesc = Orderstock.Sanad.SanadDesc;
                    sanad.OperKind = 134;
                    sanad.GOperID = Orderstock.GOrderStockID;
                    sanad.Status = "0";
                    sanad.FinancialYear = Orderstock.Sanad.FinancialYear;
                    if (Orderstock.GSanadID == Guid.Empty)
                    {
                        sanad.CreatedBy = Orderstock.GLastUpdatedBy;
                        sanad.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                        sanad.LastUpdatedBy = Guid.Empty;
                        sanad.LastUpdatedDate = "";
                    }
                    else
                    {
                        sanad.CreatedBy = Guid.Empty;
                        sanad.CreatedDate = "";
                        sanad.LastUpdatedBy = Orderstock.GLastUpdatedBy;
                        sanad.LastUpdatedDate = AHelper.ToShamsi(DateTime.Now);
                    }
                    sanad.OkBy = default(Guid);
                    sanad.OkDate = "";

                    sanad.lstSanadrad = new List<SanadradModel>();
                    // Every incoming row is copied into a new object with its ids, amounts,
                    // accounts and audit fields, so the voucher inserted below does not share row
                    // instances with the caller's model.
                    foreach (SanadradModel sanadrad in Orderstock.Sanad.lstSanadrad)
                    {
                        sanad.lstSanadrad.Add(new SanadradModel()
                        {
                            SanadradID = sanadrad.SanadradID,
                            Debit = sanadrad.Debit,
                            Credit = sanadrad.Credit,
                            AccKind = sanadrad.AccKind,
                            SerialId = sanadrad.SerialId,
                            Description = sanadrad.Description,
                            CurrencyPrice = sanadrad.CurrencyPrice,
                            CurrencyRate = sanadrad.CurrencyRate,
                            GSanadradID = sanadrad.GSanadradID,
                            GCompanyID = sanadrad.GCompanyID,
                            GAccID = sanadrad.GAccID,
                            GSanadID = sanadrad.GSanadID,
                            GSubDetailID = sanadrad.GSubDetailID,
                            GSubDetailID5 = sanadrad.GSubDetailID5,
                            GSubDetailID6 = sanadrad.GSubDetailID6,
                            GCurrencyTypeID = sanadrad.GCurrencyTypeID,
                            GSubDetailIDVAT = sanadrad.GSubDetailIDVAT,
                            MashmolKind = sanadrad.MashmolKind,
                            CreatedBy = sanadrad.CreatedBy,
                            CreatedDate = sanadrad.CreatedDate,
                            ArticleTypeCode = sanadrad.ArticleTypeCode
                        });
                    }

                    // The old voucher and any voucher tied to this order under code 133 are
                    // removed before the copy is inserted. The new voucher id is stored on
                    // Orderstock.Sanad.
                    SanadData.Delete(Orderstock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                    SanadData.DeleteByGOperId(Orderstock.GOrderStockID, 133, GuCode, SqlCon, SqlTran, DatabaseName);
                    Orderstock.Sanad.GSanadID = SanadData.Insert(sanad, SqlCon, SqlTran, DatabaseName);
                }
                else
                {
                    // With no incoming voucher, the same deletes run and Orderstock.Sanad.GSanadID
                    // is set to empty.
                    SanadData.Delete(Orderstock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                    SanadData.DeleteByGOperId(Orderstock.GOrderStockID, 133, GuCode, SqlCon, SqlTran, DatabaseName);
                    Orderstock.Sanad.GSanadID = Guid.Empty;
                }

                // The order row gets the voucher id decided above and the FinalStatusCode supplied
                // by the caller, not a computed status.
                OrderStockDAL.UpdateSanadID(Orderstock.GOrderStockID, Orderstock.Sanad.GSanadID, (int)Orderstock.FinalStatusCode, SqlCon, SqlTran, DatabaseName);

                //تراکنش با موفقیت به پایان رسیده است
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // The flag is set but the exception is rethrown, so a caller only ever receives
                // true. A failure arrives as the exception.
                result = false;
                //در صورت بروز خطا، عملیات به حالت اولیه باز میگردد
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Replaces one item in its own transaction. It deletes the item's extra detail and row,
        /// inserts the item again, stores the new key on mdl, and links a new extra detail to that
        /// key. Serials, ledger rows and the voucher are not touched.
        /// </summary>
        public bool InsertUpdate_Detail(OrderStockItemsModel mdl, string DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();

            bool result = true;
            try
            {
                // The extra detail is deleted by the old item key before that key is replaced by
                // the insert below.
                TakmilDetailDAL.Delete(mdl.GOrderStockItemsID, SqlCon, SqlTran, DatabaseName);
                OrderStockItemsDAL.Delete(mdl.GOrderStockItemsID, SqlCon, SqlTran, DatabaseName);
                mdl.GOrderStockItemsID = OrderStockItemsDAL.Insert(mdl, SqlCon, SqlTran, DatabaseName);
                mdl.TakmilDetail.GOperID = mdl.GOrderStockItemsID;
                TakmilDetailDAL.Insert(mdl.TakmilDetail, SqlCon, SqlTran, DatabaseName);

                //تراکنش با موفقیت به پایان رسیده است
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                // As in InsertUpdate, the flag is never returned because the exception is
                // rethrown.
                result = false;
                //در صورت بروز خطا، عملیات به حالت اولیه باز میگردد
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the ledger rows and, when needed, the voucher of a stored order from its stored
        /// items. Only the caller's sanad id, return-buy account and warehouse id are taken from
        /// the argument. Both ids must be non-empty before a voucher is touched.
        /// </summary>
        public bool InsertUpdate_SaveSanad(OrderStockModel Orderstock, Guid GSubDetailId4, Guid GSubDetailId5, Guid GuCode, string DatabaseName = "")
        {
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction SqlTran = SqlCon.BeginTransaction();
            OrderStockModel tblorderstockModel = Orderstock;

            bool result = true;
            // These two values are read before Orderstock is replaced by the stored copy just
            // below. The voucher test uses the caller's values, not the stored ones.
            Guid GSanadID = Orderstock.GSanadID;
            Guid GReturnBuyAccID = tblorderstockModel.GReturnBuyAccID;
            try
            {
                // From here on Orderstock is the row read from the database, and
                // tblorderstockModel still points to the caller's model. A missing order makes the
                // next statement throw, which rolls back.
                Orderstock = OrderStockDAL.Select(tblorderstockModel.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                Orderstock.lstOrderStockItems = OrderStockItemsDAL.SelectByGOrderStockID(tblorderstockModel.GOrderStockID, SqlCon, SqlTran, DatabaseName);
                // The warehouse is read by the caller's GInvID. Its account and sub-details feed
                // the credit row below.
                Orderstock.Inv = InvDAL.Select(tblorderstockModel.GInvID, SqlCon, SqlTran, DatabaseName);
                decimal price;
                price = 0;
                List<SanadKalaEntity> lstSanadKala = new List<SanadKalaEntity>();
                // Unlike Insert and Update, every item gets a ledger row here, including those
                // with GroupID 0, and the value is item.TotalPrice unchanged.
                foreach (OrderStockItemsModel item in Orderstock.lstOrderStockItems)
                {
                    SanadKalaEntity tblSanadKala = new SanadKalaEntity();

                    tblSanadKala.FinancialYear = Orderstock.FinancialYear;
                    tblSanadKala.GInvID = item.GInvId;
                    tblSanadKala.GKalaID = item.GKalaID;
                    tblSanadKala.OperDate = Orderstock.OrderStockDate;
                    tblSanadKala.GOperID = Orderstock.GOrderStockID;
                    tblSanadKala.OperKind = 134;
                    tblSanadKala.OperNo = Orderstock.OrderStockNo;
                    tblSanadKala.OtherCost = 0;
                    tblSanadKala.RadyabiNo = item.RadyabiNo;
                    tblSanadKala.Sadere = item.Quantityv1;
                    tblSanadKala.SefareshNo = item.SefareshNo;
                    tblSanadKala.TotalPrice = item.TotalPrice;
                    tblSanadKala.Varede = 0;
                    tblSanadKala.IsAward = item.IsAward;
                    tblSanadKala.Descript = item.KalaDescript;
                    tblSanadKala.GKalaSecUnitID = item.GKalaSecUnitID;
                    tblSanadKala.SecUnitSadere = item.SecUnitQuantity;
                    tblSanadKala.SecUnitVarede = 0;
                    lstSanadKala.Add(tblSanadKala);
                    // A plain quantity-times-price sum with no VAT or discount. Items of 3 × 50
                    // and 2 × 10 give 170, debited to GReturnBuyAccID and credited to the
                    // warehouse account.
                    price += item.Quantityv1 * item.UnitPrice;
                }

                #region Delete old serial Balance

                // Serial rows for this order and code 134 are deleted before the ledger is
                // rewritten.
                SerialDAL.DeleteByOperation(Orderstock.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);

                #endregion


                SanadKalaData.DeleteSanadKalaByGOperID(Orderstock.GOrderStockID, 134, SqlCon, SqlTran, DatabaseName);
                SanadKalaData.InsertSanadKala_Guid(lstSanadKala, SqlCon, SqlTran, DatabaseName);

                #region Sanad

                if (GSanadID != Guid.Empty && GReturnBuyAccID != Guid.Empty)
                {
                    // Both kinds get a voucher here without the OrderSanad flag that Insert and
                    // Update check. The description text for the transfer kind is shorter than
                    // theirs.
                    if (Orderstock.OrderKindCode == (int)OperKind.BuyReturnedStockOrder || Orderstock.OrderKindCode == (int)OperKind.TransferOutCompleteOrderStock)
                    {
                        string SanadDesc;
                        SanadDesc = "برگشت از خرید شماره " + Orderstock.OrderStockNo + " عطف " + Orderstock.AtfNo + " مورخ " + Orderstock.OrderStockDate;
                        if (Orderstock.OrderKindCode == (int)OperKind.TransferOutCompleteOrderStock)
                            SanadDesc = "حواله انتقال صادره " + Orderstock.OrderStockNo + " عطف " + Orderstock.AtfNo + " مورخ " + Orderstock.OrderStockDate;
                        SanadModel sanad = new SanadModel();
                        sanad.GSanadID = Orderstock.GSanadID;
                        sanad.SanadNo = "";
                        sanad.SanadDate = Orderstock.OrderStockDate;
                        sanad.SanadDesc = SanadDesc;
                        sanad.OperKind = 134;
                        sanad.GOperID = Orderstock.GOrderStockID;
                        sanad.Status = "0";
                        sanad.FinancialYear = Orderstock.FinancialYear;
                        if (Orderstock.GSanadID == Guid.Empty)
                        {
                            sanad.CreatedBy = Orderstock.GLastUpdatedBy;
                            sanad.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                            sanad.LastUpdatedBy = Guid.Empty;
                            sanad.LastUpdatedDate = "";
                        }
                        else
                        {
                            sanad.CreatedBy = Guid.Empty;
                            sanad.CreatedDate = "";
                            sanad.LastUpdatedBy = Orderstock.GLastUpdatedBy;
                            sanad.LastUpdatedDate = AHelper.ToShamsi(DateTime.Now);
                        }
                        sanad.OkBy = default(Guid);
                        sanad.OkDate = "";

                        #region sanadrad

                        List<SanadradModel> lstsanadrad = new List<SanadradModel>();
                        SanadradModel sanadrad = new SanadradModel();
                        #region price
                        // The debit row takes the stored order's return-buy account and
                        // sub-details. It leaves the currency fields at whatever the new model
                        // holds.
                        if (price > 0)
                        {
                            sanadrad.GSanadID = sanad.GSanadID;

                            sanadrad.GAccID = Orderstock.GReturnBuyAccID;

                            sanadrad.Debit = price;
                            sanadrad.Credit = 0;
                            sanadrad.AccKind = 0;
                            sanadrad.Description = SanadDesc;
                            sanadrad.GSubDetailID = Orderstock.GTafzilID;
                            sanadrad.GSubDetailID5 = Orderstock.GTafzilID5;
                            sanadrad.GSubDetailID6 = Orderstock.GTafzilID6;
                            lstsanadrad.Add(sanadrad);
                        }
                        #endregion

                        #region price


                        // The credit repeats the same price on the warehouse account, so the two
                        // rows always balance.
                        if (price > 0)
                        {
                            sanadrad = new SanadradModel();
                            sanadrad.GSanadID = sanad.GSanadID;

                            sanadrad.GAccID = Orderstock.Inv.GAccID;
                            sanadrad.GSubDetailID = Orderstock.Inv.GTafzilID;
                            sanadrad.GSubDetailID5 = Orderstock.Inv.GTafzilID5;
                            sanadrad.GSubDetailID6 = Orderstock.Inv.GTafzilID6;

                            sanadrad.Debit = 0;
                            sanadrad.Credit = price;

                            sanadrad.AccKind = 0;
                            sanadrad.Description = SanadDesc;
                            sanadrad.SerialId = 0;
                            lstsanadrad.Add(sanadrad);
                        }

                        #endregion

                        sanad.lstSanadrad = lstsanadrad;

                        #endregion

                        if (sanad.lstSanadrad.Count > 0)
                        {
                            // An empty level-4 sub-detail is filled from GSubDetailId4. Level 5 is
                            // overwritten on every row with GSubDetailId5, replacing the
                            // sub-detail taken from the order or the warehouse.
                            foreach (SanadradModel row in sanad.lstSanadrad)
                            {
                                if (row.GSubDetailID == Guid.Empty)
                                    row.GSubDetailID = GSubDetailId4;
                                row.GSubDetailID5 = GSubDetailId5;
                            }
                            // The check runs before the old voucher is deleted, so a rejected
                            // voucher leaves the stored one in place after the rollback.
                            if (AHelper.SystemType == Solrevex.Jalnovo)
                                SanadData.CheckCredSanad(sanad, 1, SqlCon, SqlTran, DatabaseName);
                            // The old voucher is removed and the new one inserted. Its id goes
                            // onto the caller's model and the order row with status Submited.
                            SanadData.Delete(Orderstock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                            sanad.GSanadID = SanadData.Insert(sanad, SqlCon, SqlTran, DatabaseName);
                            tblorderstockModel.GSanadID = sanad.GSanadID;
                            OrderStockDAL.UpdateSanadID(Orderstock.GOrderStockID, sanad.GSanadID, (int)FinalStatusCode.Submited, SqlCon, SqlTran, DatabaseName);
                        }
                        else
                            OrderStockDAL.UpdateSanadID(Orderstock.GOrderStockID, sanad.GSanadID, 4, SqlCon, SqlTran, DatabaseName);
                    }
                    else
                    {
                        // Orders of any other kind lose their voucher and any voucher tied to them
                        // under code 133.
                        SanadData.Delete(Orderstock.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
                        SanadData.DeleteByGOperId(Orderstock.GOrderStockID, 133, GuCode, SqlCon, SqlTran, DatabaseName);
                    }
                }

                #endregion

                //تراکنش با موفقیت به پایان رسیده است
                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
            }
            catch
            {
                result = false;
                //در صورت بروز خطا، عملیات به حالت اولیه باز میگردد
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            // True on success. A failure arrives as the rethrown exception rather than as false.
            return result;
        }

        public void UpdateSentStatus(OrderStockModel Orderstock, int SentStatusCode, string DatabaseName = "")
        {
            // A single DAL call with null connection and transaction, so the sent status is
            // written on its own and not as part of any order save.
            OrderStockDAL.UpdateSentStatus(Orderstock, SentStatusCode, null, null, DatabaseName);
        }
    }
}
