/*
 * Builds and posts the inventory pricing vouchers for one run. The period list from
 * SpilitSanadDate is walked in order. For each period, the operation, production and Pinp product
 * rows in its date range become SanadradModel debit and credit lines on one SanadModel. The lines
 * use each InvModel's own accounts, the sale accounts and SubDetail selectors passed in as
 * parameters (the same groups SaleGlobalValue holds), or the first row of the industry sanad
 * setting for wages, overhead and materials. Each period's voucher, if it has any lines, is
 * rounded, nudged toward balance, inserted through SanadData and recorded as a year-month voucher.
 * All periods share one connection and one transaction, committed after the last period or rolled
 * back as a whole on any exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Inventory.Data;
using System.Data.SqlClient;
using System.Data;
using DORSANEX.CommonLibrary;
using JalnovoAccData;
using JalnovoAccModel;
using Inventory.Entity;
using Solrevex = Inventory.Entity.Aplus;
#pragma warning disable 363
namespace Inventory.Business
{
    public partial class AutoInvPricingBLL
    {

        #region Methods :

        /// <summary>
        /// Parameters come in groups that mirror SaleGlobalValue. The cost of goods sold, service
        /// invoices and awards each get an account, three SubDetail selectors (levels 4, 5 and 6)
        /// and three fixed detail IDs, and GKalaInWayAccID follows for the OrderSadere transfer
        /// lines. A selector of 1 takes the fixed ID passed here, 2 takes the operation row's
        /// GSubDetailID, and any other value leaves that level as Guid.Empty. SanadType sets the
        /// period length, OrderSadere goes to the operation query and gates the transfer lines, and
        /// GuCode is written as the voucher's author.
        /// </summary>
        public void CalculateInvPricingSanad(int year, string calcOperDate,string YearDate, Guid GID, Guid GuCode
                                                     , Guid GMNetAmountAccCodeID, int MNetSub4, int MNetSub5, int MNetSub6, Guid GMNetAmountSubDetailId, Guid GMNetAmountSubDetailId5, Guid GMNetAmountSubDetailId6
                                                     , Guid GFactServiceCostAccID, int FactServiceCostSubDetail4, int FactServiceCostSubDetail5, int FactServiceCostSubDetail6, Guid GFactServiceCostSubDetailID, Guid GFactServiceCostSubDetailId5, Guid GFactServiceCostSubDetailId6
                                                     , Guid GAwardAccID, int AWSub4, int AWSub5, int AWSub6, Guid GAwardSubDetailId, Guid GAwardSubDetailId5, Guid GAwardSubDetailId6
                                                     , Guid GKalaInWayAccID
                                                     , byte SanadType, bool OrderSadere, bool SimplePricing, bool SefRad, string DatabaseName = "")
        {
            // BeginTransaction on the next line needs an open SqlConnection, so GetConnection has
            // to return one already open for DatabaseName. Every DAL call below that is given
            // Connection and Transaction runs inside this single transaction.
            SqlConnection Connection = Inventory.Data.DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction begins before the try block and spans every period of the run. A
            // failure in a later period therefore also undoes the vouchers, year-month records and
            // updates already written for earlier periods.
            SqlTransaction Transaction = Connection.BeginTransaction();
            List<SanadradModel> lstArtircleLast = new List<SanadradModel>();

            // The period list is computed from calcOperDate alone, passed as both start and end,
            // and the year is read from its first four characters. calcOperDate must therefore
            // begin with a four-digit year, in the yyyy/MM/dd form that AHelper.ToShamsi writes.
            // The connection and transaction arguments are null, so this call is not part of the
            // pricing transaction.
            List<string> CheckPeriod = SpilitSanadDate(calcOperDate, calcOperDate, int.Parse(calcOperDate.Substring(0, 4)), YearDate, SanadType, true, null, null, DatabaseName);

            try
            {
                // Each string in the list is treated as one period ending on that date. The loop
                // builds at most one voucher per period. A period that yields no lines inserts
                // nothing, but still reaches InternalSaleDAL.ChaneSanadByKardex at the end of the
                // iteration.
                foreach (string CalcWorkDate in CheckPeriod)
                {
                    // The list entry itself is the period's last day. It bounds the operation
                    // query and becomes SanadDate.
                    string endDate = CalcWorkDate;

                    // The period start is cut from the end date's text. SanadType 0 keeps the
                    // first eight characters and adds 01, so an end of yyyy/MM/dd starts at
                    // yyyy/MM/01 (month to date). SanadType 2 keeps the first five characters and
                    // adds 01/01, giving yyyy/01/01 (year to date). Any other SanadType leaves
                    // start equal to end, so the period is a single day.
                    string startDate = CalcWorkDate;
                    if (SanadType == 0)
                        startDate = CalcWorkDate.Substring(0, 8) + "01";
                    else if (SanadType == 2)
                        startDate = CalcWorkDate.Substring(0, 5) + "01/01";

                    // Operations in the range are read with null connection and transaction, so
                    // this query runs outside the pricing transaction. OrderSadere is passed
                    // through to it, and only Tables[0] of the result is used below.
                    DataSet res = CalcCostDAL.SelectOperationForSanad(startDate, endDate, OrderSadere, null, null, DatabaseName);
                    // MonthName is appended to the voucher description and to every line
                    // description below. All lines of one period's voucher therefore carry the
                    // same period label from GetMonthName.
                    string MonthName = GetMonthName(CalcWorkDate, SanadType);

                    OrderStockToSanadradBLL acBLL = new OrderStockToSanadradBLL();

                    // A fresh SanadModel is made for each period and collects every line of that
                    // period in lstSanadrad. The code calls Add on lstSanadrad without creating
                    // it, so SanadModel has to initialise that list itself. Nothing is written to
                    // the database until the balancing step near the end of the iteration.
                    SanadModel SanadEntity = new SanadModel();
                    // SanadID, Count, SanadNo, Status and OperNo get fixed values here. Later
                    // steps link the voucher only through the GSanadID that the insert returns.
                    SanadEntity.SanadID = 0;
                    // GSanadID and GOperID start as Guid.Empty. GSanadID is replaced by the value
                    // SanadData.Insert returns, and that value is what ConvertTajmieSanadByGuid
                    // and the year-month record use.
                    SanadEntity.GSanadID = new Guid();
                    SanadEntity.Count = 1;
                    SanadEntity.CreatedBy = GuCode;
                    // CreatedDate is the local clock's current day as a Solar Hijri yyyy/MM/dd
                    // string, while SanadDate is the period's end date. A run made for an earlier
                    // period still carries the day of the run as its creation date.
                    SanadEntity.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                    SanadEntity.LastUpdatedDate = "";
                    SanadEntity.OkDate = "";
                    // FinancialYear comes from the year argument, not from the period dates. The
                    // year-month record written after the insert takes its year from startDate
                    // instead.
                    SanadEntity.FinancialYear = year;
                    SanadEntity.GOperID = new Guid();
                    // OperKind is fixed to Operation.OperationSptinv for every voucher this method
                    // inserts, whatever the SanadType or the operations priced.
                    SanadEntity.OperKind = (byte)Operation.OperationSptinv;
                    SanadEntity.SanadNo = "0";
                    SanadEntity.Status = "0";
                    SanadEntity.OperNo = "0";
                    // SanadDate is the period end, so a month-to-date or year-to-date voucher is
                    // dated on the last day of the range it covers.
                    SanadEntity.SanadDate = endDate;
                    SanadEntity.SanadDesc = "قیمت تمام شده انبار، " +  MonthName;

                    // The InvModel list is reloaded inside the transaction once per period and
                    // searched linearly for every row below. SelectedInv is declared once per
                    // period and reassigned only on a match, so each lookup depends on the row's
                    // GInvID being present in lsInv.
                    List<InvModel> lsInv = InvDAL.SelectAll(new Guid(), Connection, Transaction, DatabaseName);
                    InvModel SelectedInv = new InvModel();
                    DataTable dtOper = res.Tables[0];
                    // Rows are dispatched first on OperKind (133, 134, 135 or 147, 140, 139) and
                    // then, inside 133 and 134, on OperKindCode. A row with any other OperKind
                    // adds no lines. OperKind is parsed from text at each comparison, so a
                    // non-numeric value throws FormatException and rolls back the whole run.
                    foreach (DataRow drOper in dtOper.Rows)
                    {
                        //عملیات ورود + کالا
                        if (int.Parse(drOper["OperKind"].ToString()) == 133)
                        {
                            //اصلاح رسید برگشت
                            if (int.Parse(drOper["OperKindCode"].ToString()) == (int)OperKind.RetSaleOrderStock)
                            {
                                decimal ArtirclePrice =0;
                                //قیمت ردیف های عملیات
                                foreach (InvModel itemInv in lsInv)
                                {
                                    // The row's GInvID is parsed with new Guid(string), which
                                    // throws on an empty or malformed value. A DBNull GInvID,
                                    // whose ToString is empty, therefore fails the run instead of
                                    // skipping the row.
                                    if (itemInv.GInvID == new Guid(drOper["GInvID"].ToString()))
                                    {
                                        SelectedInv = itemInv;
                                        break;
                                    }
                                }
                                // GetSumPrice, called without the award flag, totals this
                                // operation's priced lines for the found InvModel. The amount
                                // becomes both sides of one pair: a debit on the InvModel's
                                // account and a credit on the cost of goods sold account. That
                                // pair nets to zero in the voucher totals.
                                ArtirclePrice = CalcCostDAL.GetSumPrice(new Guid(drOper["GOperID"].ToString()), SelectedInv.GInvID
                                                                       , Connection, Transaction, DatabaseName);

                                // A zero or negative total adds nothing, so no line with a
                                // non-positive amount reaches the voucher from this branch.
                                if (ArtirclePrice > 0)
                                {

                                    //ستاد
                                    SanadradModel ArticleSetad = new SanadradModel();
                                    // The debit line takes the InvModel's own account and its
                                    // three detail levels (GTafzilID, GTafzilID5, GTafzilID6) as
                                    // they are, with no selector, unlike the counter line below.
                                    ArticleSetad.GAccID = SelectedInv.GAccID;
                                    ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                    ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                    ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                    ArticleSetad.Credit = 0;
                                    ArticleSetad.Debit = ArtirclePrice;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);

                                    //حساب موجودیه
                                    ArticleSetad = new SanadradModel();
                                    // The counter line starts with all three detail levels as
                                    // Guid.Empty, then fills each one by its selector. For
                                    // example, MNetSub4 = 1, MNetSub5 = 2 and MNetSub6 = 0 give
                                    // level 4 the configured GMNetAmountSubDetailId and level 5
                                    // the operation row's GSubDetailID, and leave level 6 empty.
                                    // All three levels read the same GSubDetailID column when
                                    // their selector is 2.
                                    ArticleSetad.GAccID = GMNetAmountAccCodeID;
                                    ArticleSetad.GSerialID = new Guid();
                                    ArticleSetad.GSubDetailID = new Guid();
                                    ArticleSetad.GSubDetailID5 = new Guid();
                                    ArticleSetad.GSubDetailID6 = new Guid();
                                    if (MNetSub4 == 1)
                                        ArticleSetad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        ArticleSetad.GSubDetailID = new Guid(drOper["GSubDetailID"].ToString());
                                    if (MNetSub5 == 1)
                                        ArticleSetad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        ArticleSetad.GSubDetailID5 = new Guid(drOper["GSubDetailID"].ToString());
                                    if (MNetSub6 == 1)
                                        ArticleSetad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        ArticleSetad.GSubDetailID6 = new Guid(drOper["GSubDetailID"].ToString());

                                    // The credit equals the debit on the InvModel line just added,
                                    // so this return receipt leaves the voucher's
                                    // debit-minus-credit difference unchanged.
                                    ArticleSetad.Credit = ArtirclePrice;
                                    ArticleSetad.Debit = 0;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);
                                }
                            }
                            //رسید سایر - شروع
                            if (int.Parse(drOper["OperKindCode"].ToString()) == (int)OperKind.ReceiptStock)
                            {
                                // This ReceiptStock test is a separate if rather than an else-if,
                                // so every OperKind 133 row is checked against both codes, and a
                                // code can match only one. The receipt header is read inside the
                                // transaction. When it comes back null, the row is still priced.
                                ReceiptStockModel receipt = ReceiptStockDAL.Select(new Guid(drOper["GOperID"].ToString()), Connection, Transaction, DatabaseName);
                                // A receipt whose FinalStatusCode is 6 sends the loop straight to
                                // the next operation row, so none of its value reaches the voucher
                                // and no InvModel lookup is made for it.
                                if (receipt != null && receipt.FinalStatusCode == 6)
                                {
                                    //ابطال شده است - قیمتی لحاظ نمی شود
                                    continue;
                                }
                                decimal ArtirclePrice = 0;
                                //قیمت ردیف های عملیات
                                foreach (InvModel itemInv in lsInv)
                                {
                                    if (itemInv.GInvID == new Guid(drOper["GInvID"].ToString()))
                                    {
                                        SelectedInv = itemInv;
                                        break;
                                    }
                                }
                                // The total is taken the same way as in the return-receipt case,
                                // here for a ReceiptStock operation and the InvModel just found.
                                ArtirclePrice = CalcCostDAL.GetSumPrice(new Guid(drOper["GOperID"].ToString()), SelectedInv.GInvID
                                                                       , Connection, Transaction, DatabaseName);
                                
                                if (ArtirclePrice > 0)
                                {
                                    //ستاد
                                    SanadradModel ArticleSetad = new SanadradModel();
                                    ArticleSetad.GAccID = SelectedInv.GAccID;
                                    ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                    ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                    ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                    ArticleSetad.Credit = 0;
                                    ArticleSetad.Debit = ArtirclePrice;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);

                                    //حساب موجودیه
                                    ArticleSetad = new SanadradModel();
                                    // The counter line of this receipt posts to GAwardAccID and
                                    // sets its detail levels with the AWSub selectors, by the same
                                    // rule as MNetSub. A selector of 1 takes GAwardSubDetailId,
                                    // GAwardSubDetailId5 or GAwardSubDetailId6, 2 takes the row's
                                    // GSubDetailID, and anything else leaves Guid.Empty.
                                    ArticleSetad.GAccID = GAwardAccID;
                                    ArticleSetad.GSerialID = new Guid();
                                    ArticleSetad.GSubDetailID = new Guid();
                                    ArticleSetad.GSubDetailID5 = new Guid();
                                    ArticleSetad.GSubDetailID6 = new Guid();
                                    if (AWSub4 == 1)
                                        ArticleSetad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        ArticleSetad.GSubDetailID = new Guid(drOper["GSubDetailID"].ToString());
                                    if (AWSub5 == 1)
                                        ArticleSetad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        ArticleSetad.GSubDetailID5 = new Guid(drOper["GSubDetailID"].ToString());
                                    if (AWSub6 == 1)
                                        ArticleSetad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        ArticleSetad.GSubDetailID6 = new Guid(drOper["GSubDetailID"].ToString());

                                    // The credit matches the debit on the InvModel line above, so
                                    // this pair also nets to zero.
                                    ArticleSetad.Credit = ArtirclePrice;
                                    ArticleSetad.Debit = 0;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);
                                }

                            }
                            //رسید سایر - پایان


                        }
                        //عملیات خروج + کالا
                        else if (int.Parse(drOper["OperKind"].ToString()) == 134)
                        {
                            // For OperKind 134 the InvModel is found before the OperKindCode is
                            // examined, so every sub-branch below uses the same SelectedInv.
                            // ArtirclePrice is set to zero right after, because the transfer
                            // branches add item prices into it instead of assigning a total.
                            decimal ArtirclePrice;
                            //قیمت ردیف های عملیات
                            foreach (InvModel itemInv in lsInv)
                            {
                                if (itemInv.GInvID == new Guid(drOper["GInvID"].ToString()))
                                {
                                    SelectedInv = itemInv;
                                    break;
                                }
                            }
                            ArtirclePrice = 0;

                            //حواله فروش
                            if (int.Parse(drOper["OperKindCode"].ToString()) == (int)OperKind.SaleOrderStock)
                            {
                                //کالای فروخته شده
                                ArtirclePrice = CalcCostDAL.GetSumPrice(new Guid(drOper["GOperID"].ToString()), SelectedInv.GInvID, false
                                                                       , Connection, Transaction, DatabaseName);

                                if (ArtirclePrice > 0)
                                {
                                    //حساب موجودیه
                                    SanadradModel ArticleSetad = new SanadradModel();
                                    // Here the cost of goods sold account is debited with the
                                    // MNetSub detail levels and the InvModel account is credited.
                                    // This is the reverse of the return-receipt pair under
                                    // OperKind 133.
                                    ArticleSetad.GAccID = GMNetAmountAccCodeID;
                                    ArticleSetad.GSerialID = new Guid();
                                    ArticleSetad.GSubDetailID = new Guid();
                                    ArticleSetad.GSubDetailID5 = new Guid();
                                    ArticleSetad.GSubDetailID6 = new Guid();
                                    if (MNetSub4 == 1)
                                        ArticleSetad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        ArticleSetad.GSubDetailID = new Guid(drOper["GSubDetailID"].ToString());
                                    if (MNetSub5 == 1)
                                        ArticleSetad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        ArticleSetad.GSubDetailID5 = new Guid(drOper["GSubDetailID"].ToString());
                                    if (MNetSub6 == 1)
                                        ArticleSetad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        ArticleSetad.GSubDetailID6 = new Guid(drOper["GSubDetailID"].ToString());
                                    ArticleSetad.Credit = 0;
                                    ArticleSetad.Debit = ArtirclePrice;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);

                                    //ستاد
                                    ArticleSetad = new SanadradModel();
                                    ArticleSetad.GAccID = SelectedInv.GAccID;
                                    ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                    ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                    ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                    // The credit mirrors the debit above, keeping the sold-goods
                                    // pair balanced.
                                    ArticleSetad.Credit = ArtirclePrice;
                                    ArticleSetad.Debit = 0;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);
                                }

                                //کالای جوایز
                                ArtirclePrice = CalcCostDAL.GetSumPrice(new Guid(drOper["GOperID"].ToString()), SelectedInv.GInvID, true
                                                                        , Connection, Transaction, DatabaseName);

                                if (ArtirclePrice > 0)
                                {
                                    //حساب جوایز
                                    SanadradModel ArticleSetad = new SanadradModel();
                                    // Award lines use GAwardAccID with the AWSub selectors, the
                                    // same account and detail rule the ReceiptStock branch uses
                                    // for its counter line.
                                    ArticleSetad.GAccID = GAwardAccID;
                                    ArticleSetad.GSerialID = new Guid();
                                    ArticleSetad.GSubDetailID = new Guid();
                                    ArticleSetad.GSubDetailID5 = new Guid();
                                    ArticleSetad.GSubDetailID6 = new Guid();
                                    if (AWSub4 == 1)
                                        ArticleSetad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        ArticleSetad.GSubDetailID = new Guid(drOper["GSubDetailID"].ToString());
                                    if (AWSub5 == 1)
                                        ArticleSetad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        ArticleSetad.GSubDetailID5 = new Guid(drOper["GSubDetailID"].ToString());
                                    if (AWSub6 == 1)
                                        ArticleSetad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        ArticleSetad.GSubDetailID6 = new Guid(drOper["GSubDetailID"].ToString());
                                    ArticleSetad.Credit = 0;
                                    ArticleSetad.Debit = ArtirclePrice;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);

                                    //ستاد
                                    ArticleSetad = new SanadradModel();
                                    ArticleSetad.GAccID = SelectedInv.GAccID;
                                    ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                    ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                    ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                    // The InvModel account is credited with the award total,
                                    // matching the award debit above.
                                    ArticleSetad.Credit = ArtirclePrice;
                                    ArticleSetad.Debit = 0;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();


                                    SanadEntity.lstSanadrad.Add(ArticleSetad);
                                }
                            }

                            //فاکتور سرویس
                            else if (int.Parse(drOper["OperKindCode"].ToString()) == (int)OperKind.FactService)
                            {
                                // Service invoices use the non-award total and post to
                                // GFactServiceCostAccID with the FactServiceCostSubDetail
                                // selectors. The pairing follows the sold-goods case: a debit on
                                // the service cost account and a credit on the InvModel account.
                                ArtirclePrice = CalcCostDAL.GetSumPrice(new Guid(drOper["GOperID"].ToString()), SelectedInv.GInvID, false
                                                                       , Connection, Transaction, DatabaseName);

                                if (ArtirclePrice > 0)
                                {
                                    //حساب موجودیه
                                    SanadradModel ArticleSetad = new SanadradModel();
                                    ArticleSetad.GAccID = GFactServiceCostAccID;
                                    ArticleSetad.GSerialID = new Guid();
                                    ArticleSetad.GSubDetailID = new Guid();
                                    ArticleSetad.GSubDetailID5 = new Guid();
                                    ArticleSetad.GSubDetailID6 = new Guid();
                                    if (FactServiceCostSubDetail4 == 1)
                                        ArticleSetad.GSubDetailID = GFactServiceCostSubDetailID;
                                    else if (FactServiceCostSubDetail4 == 2)
                                        ArticleSetad.GSubDetailID = new Guid(drOper["GSubDetailID"].ToString());
                                    if (FactServiceCostSubDetail5 == 1)
                                        ArticleSetad.GSubDetailID5 = GFactServiceCostSubDetailId5;
                                    else if (FactServiceCostSubDetail5 == 2)
                                        ArticleSetad.GSubDetailID5 = new Guid(drOper["GSubDetailID"].ToString());
                                    if (FactServiceCostSubDetail6 == 1)
                                        ArticleSetad.GSubDetailID6 = GFactServiceCostSubDetailId6;
                                    else if (FactServiceCostSubDetail6 == 2)
                                        ArticleSetad.GSubDetailID6 = new Guid(drOper["GSubDetailID"].ToString());
                                    ArticleSetad.Credit = 0;
                                    ArticleSetad.Debit = ArtirclePrice;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);

                                    //ستاد
                                    ArticleSetad = new SanadradModel();
                                    ArticleSetad.GAccID = SelectedInv.GAccID;
                                    ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                    ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                    ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                    // The credit equals the service cost debit above, so the
                                    // service invoice nets to zero.
                                    ArticleSetad.Credit = ArtirclePrice;
                                    ArticleSetad.Debit = 0;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);
                                }

                            }
                            //حواله در راه
                            else if (int.Parse(drOper["OperKindCode"].ToString()) == (int)OperKind.TransferOutCompleteOrderStock)
                            {
                                // Lines for this OperKindCode are written only when OrderSadere is
                                // true. Otherwise the row adds nothing to the voucher.
                                if (OrderSadere)
                                {
                                    // SelectOrderStockItems returns the operation's items for the
                                    // row's GInvID through an IDataReader on the shared
                                    // connection. The reader is closed before the counter line is
                                    // built and before the next DAL call.
                                    IDataReader ReaderItems = CalcCostDAL.SelectOrderStockItems(new Guid(drOper["GOperID"].ToString()), new Guid(drOper["GInvID"].ToString()), Connection, Transaction, DatabaseName);
                                    SanadradModel ArticleSetad = new SanadradModel();
                                    while (ReaderItems.Read())
                                    {
                                        // Each item's QfiPrice is parsed from its text form, and
                                        // items under 1 are skipped. An item priced 0.6 adds
                                        // neither a line nor anything to the total, while items of
                                        // 1 and above are posted.
                                        decimal ItemPrice = decimal.Parse(ReaderItems["QfiPrice"].ToString());
                                        if (ItemPrice < 1)
                                            continue;
                                        // The running total becomes the single credit on the
                                        // InvModel account after the loop, so the per-item debits
                                        // and that credit are equal by construction.
                                        ArtirclePrice += ItemPrice;
                                        ArticleSetad = new SanadradModel();
                                        //ستاد
                                        if (ReaderItems["GAccID"] != null)
                                            ArticleSetad.GAccID = GKalaInWayAccID;
                                        ArticleSetad.GSerialID = new Guid();
                                        // Level 4 falls back to the item's GTafzilID when
                                        // GSubDetailID4 is DBNull. Levels 5 and 6 have no fallback
                                        // and keep whatever a new SanadradModel holds when their
                                        // columns are DBNull.
                                        if (ReaderItems["GSubDetailID4"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID = new Guid(ReaderItems["GSubDetailID4"].ToString());
                                        else
                                            ArticleSetad.GSubDetailID = new Guid(ReaderItems["GTafzilID"].ToString());
                                        if (ReaderItems["GSubDetailID5"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID5 = new Guid(ReaderItems["GSubDetailID5"].ToString());
                                        if (ReaderItems["GSubDetailID6"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID6 = new Guid(ReaderItems["GSubDetailID6"].ToString());
                                        ArticleSetad.Credit = 0;
                                        ArticleSetad.Debit = ItemPrice;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();

                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                    // The reader is closed after its last row, so the shared
                                    // connection is free for the counter line's work and for the
                                    // next operation row's queries.
                                    ReaderItems.Close();
                                    // The counter line on the InvModel is added only when at least
                                    // one item passed the price test. If every item was below 1,
                                    // the operation leaves no lines at all.
                                    if (ArtirclePrice > 0)
                                    {
                                        //حساب موجودیه
                                        ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = ArtirclePrice;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }

                                }
                            }
                            //حواله دریافت
                            else if (int.Parse(drOper["OperKindCode"].ToString()) == (int)OperKind.BuyReturnedStockOrder)
                            {
                                // For this OperKindCode only the first row of
                                // SelectOrderStockItems_RetBuy is read. Any further rows are
                                // ignored.
                                IDataReader ReaderItems = CalcCostDAL.SelectOrderStockItems_RetBuy(new Guid(drOper["GOperID"].ToString()), Connection, Transaction, DatabaseName);
                                decimal MasterQfiPrice = 0;
                                decimal QfiPrice = 0;
                                // With no row, both values stay 0, they compare equal, and
                                // ChangeRetBuySanad is not called.
                                if (ReaderItems.Read())
                                {
                                    MasterQfiPrice = decimal.Parse(ReaderItems["MasterQFiPrice"].ToString());
                                    QfiPrice = decimal.Parse(ReaderItems["QfiPrice"].ToString());
                                }
                                ReaderItems.Close();
                                // When the two values differ, ChangeRetBuySanad is called inside
                                // the transaction with both of them, and this branch adds no line
                                // to the pricing voucher itself. For example, a MasterQFiPrice of
                                // 5,000 against a QfiPrice of 4,800 triggers the call, while 5,000
                                // against 5,000 does not.
                                if (MasterQfiPrice != QfiPrice)
                                    OrderStockDAL.ChangeRetBuySanad(new Guid(drOper["GOperID"].ToString()), MasterQfiPrice, QfiPrice, Connection, Transaction, DatabaseName);
                            }
                            else
                            {
                                // Every other OperKindCode under OperKind 134 follows the transfer
                                // pattern with two changes. Each item's debit goes to the item's
                                // own GAccID and detail columns instead of GKalaInWayAccID, and
                                // there is no GTafzilID fallback for level 4. This branch also
                                // runs whatever the value of OrderSadere.
                                IDataReader ReaderItems = CalcCostDAL.SelectOrderStockItems(new Guid(drOper["GOperID"].ToString()), new Guid(drOper["GInvID"].ToString()), Connection, Transaction, DatabaseName);
                                SanadradModel ArticleSetad = new SanadradModel();
                                while (ReaderItems.Read())
                                {
                                    decimal ItemPrice = decimal.Parse(ReaderItems["QfiPrice"].ToString());


                                    // The same under-1 cutoff as the transfer branch applies. A
                                    // skipped item contributes neither a line nor any amount to
                                    // the total credited below.
                                    if (ItemPrice < 1)
                                        continue;
                                    

                                    ArtirclePrice += ItemPrice;

                                    // A new line is made for each item that passes. Its GAccID and
                                    // each detail level are set only when the reader's column is
                                    // not DBNull; otherwise they remain as the new SanadradModel
                                    // holds them.
                                    ArticleSetad = new SanadradModel();
                                    //ستاد
                                    if (ReaderItems["GAccID"] != DBNull.Value)
                                        ArticleSetad.GAccID = new Guid(ReaderItems["GAccID"].ToString());
                                    ArticleSetad.GSerialID = new Guid();
                                    if (ReaderItems["GSubDetailID4"] != DBNull.Value)
                                        ArticleSetad.GSubDetailID = new Guid(ReaderItems["GSubDetailID4"].ToString());
                                    if (ReaderItems["GSubDetailID5"] != DBNull.Value)
                                        ArticleSetad.GSubDetailID5 = new Guid(ReaderItems["GSubDetailID5"].ToString());
                                    if (ReaderItems["GSubDetailID6"] != DBNull.Value)
                                        ArticleSetad.GSubDetailID6 = new Guid(ReaderItems["GSubDetailID6"].ToString());
                                    ArticleSetad.Credit = 0;
                                    ArticleSetad.Debit = ItemPrice;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده حواله " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();

                                    SanadEntity.lstSanadrad.Add(ArticleSetad);
                                }

                                ReaderItems.Close();
                                // A single credit of the summed item prices on the InvModel
                                // account closes out the per-item debits. For items of 1,200, 800
                                // and 0.5, two debits of 1,200 and 800 are written and the credit
                                // is 2,000.
                                if (ArtirclePrice > 0)
                                {
                                    //حساب موجودیه
                                    ArticleSetad = new SanadradModel();
                                    ArticleSetad.GAccID = SelectedInv.GAccID;
                                    ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                    ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                    ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                    ArticleSetad.Credit = ArtirclePrice;
                                    ArticleSetad.Debit = 0;
                                    ArticleSetad.CurrencyPrice = 0;
                                    ArticleSetad.CurrencyRate = 0;
                                    ArticleSetad.GCurrencyTypeID = new Guid();
                                    ArticleSetad.CurrencyTypeName = "";
                                    ArticleSetad.Description = "قیمت تمام شده حواله " + MonthName;
                                    ArticleSetad.PriceType = 0;
                                    ArticleSetad.GSanadID = new Guid();
                                    SanadEntity.lstSanadrad.Add(ArticleSetad);
                                }
                            }


                        }
                        //انتقال بین انبار -  پیمانکار
                        else if (int.Parse(drOper["OperKind"].ToString()) == 135  
                                || int.Parse(drOper["OperKind"].ToString()) == 147)
                        {
                            // OperKind 135 and 147 share this branch, and only the description
                            // text depends on which of the two the row has.
                            decimal CarriageRage = 0;
                            bool IsVP = true;
                            string TransferDesc = int.Parse(drOper["OperKind"].ToString()) == 147
                                                    ? "قیمت تمام شده ارسال کالا به پیمانکار "
                                                    : "قیمت تمام شده انتقال بین انبار ";
                            // GetTransferPrice returns price rows for this operation and the row's
                            // GInvID inside the transaction. Only Tables[0] is read.
                            DataSet Res = CalcCostDAL.GetTransferPrice(new Guid(drOper["GOperID"].ToString()),
                                                        new Guid(drOper["GInvID"].ToString()), Connection,
                                                        Transaction, DatabaseName);
                            if (Res != null || Res.Tables.Count > 0)
                            {
                                DataTable dtOperPrices = Res.Tables[0];
                                foreach (DataRow drOperPrice in dtOperPrices.Rows)
                                {
                                    //قیمت ردیف های عملیات
                                    foreach (InvModel itemInv in lsInv)
                                    {
                                        // The match uses the operation row's GInvID, not a price
                                        // row's, so every price row of this operation posts to the
                                        // same InvModel account.
                                        if (itemInv.GInvID == new Guid(drOper["GInvID"].ToString()))
                                        {
                                            SelectedInv = itemInv;
                                            break;
                                        }
                                    }

                                    // Each price row gives at most one line. A positive vp becomes
                                    // a debit on the InvModel account, and sp is then not looked
                                    // at; otherwise a positive sp becomes a credit. vp 0 with sp
                                    // 500 credits 500, vp 300 with sp 500 debits 300 only, and
                                    // both at 0 write nothing.
                                    if (decimal.Parse(drOperPrice["vp"].ToString()) > 0)
                                    {
                                        IsVP = true;
                                        CarriageRage = decimal.Parse(drOperPrice["vp"].ToString());
                                    }
                                    else
                                    {
                                        IsVP = false;
                                        CarriageRage = decimal.Parse(drOperPrice["sp"].ToString());
                                    }

                                    // No counter line is written in this branch, so each of these
                                    // lines stands alone in the voucher's debit and credit totals.
                                    if (IsVP && CarriageRage > 0)
                                    {//وارده
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSerialID = new Guid();
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = 0;
                                        ArticleSetad.Debit = CarriageRage;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = TransferDesc + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();

                                        SanadEntity.lstSanadrad.Add(ArticleSetad);

                                    }
                                    if (!IsVP && CarriageRage > 0)
                                    {//صادره
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = CarriageRage;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = TransferDesc + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();

                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                }
                            }
                        }
                        //مونتاژ -  برش
                        else if (int.Parse(drOper["OperKind"].ToString()) == 140)
                        {
                            // OperKind 140 rows test vp and sp independently, so one price row can
                            // write both a debit and a credit. vp 300 with sp 200 gives a debit of
                            // 300 and a credit of 200 on the same InvModel account.
                            decimal CarriageRageVP = 0;
                            decimal CarriageRageSP = 0;
                            DataSet Res = CalcCostDAL.GetTransferPrice(new Guid(drOper["GOperID"].ToString()),
                                                        new Guid(drOper["GInvID"].ToString()), Connection,
                                                        Transaction, DatabaseName);
                            if (Res != null || Res.Tables.Count > 0)
                            {
                                DataTable dtOperPrices = Res.Tables[0];
                                foreach (DataRow drOperPrice in dtOperPrices.Rows)
                                {
                                    //قیمت ردیف های عملیات
                                    foreach (InvModel itemInv in lsInv)
                                    {
                                        // As in the transfer branch, the InvModel comes from the
                                        // operation row's GInvID and is shared by all of its price
                                        // rows.
                                        if (itemInv.GInvID == new Guid(drOper["GInvID"].ToString()))
                                        {
                                            SelectedInv = itemInv;
                                            break;
                                        }
                                    }

                                    if (decimal.Parse(drOperPrice["vp"].ToString()) > 0)
                                    {
                                        CarriageRageVP = decimal.Parse(drOperPrice["vp"].ToString());
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSerialID = new Guid();
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = 0;
                                        ArticleSetad.Debit = CarriageRageVP;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();

                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                    // The sp test is a separate if, so it runs whether or not vp
                                    // was positive.
                                    if (decimal.Parse(drOperPrice["sp"].ToString()) > 0)
                                    {
                                        CarriageRageSP = decimal.Parse(drOperPrice["sp"].ToString());
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = CarriageRageSP;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();

                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                }
                            }
                        }
                        //انبارگرددانی
                        else if (int.Parse(drOper["OperKind"].ToString()) == 139)
                        {
                            // For OperKind 139 each price row can give two balanced pairs between
                            // the InvModel account and its GKasrAccID account. A positive vp
                            // debits the InvModel account and credits GKasrAccID, and a positive
                            // sp does the reverse. vp 400 with sp 150 writes four lines, 400 each
                            // way and 150 each way, leaving the voucher difference unchanged.
                            decimal StockPriceVP, StockPrice;
                            StockPrice = 0;
                            DataSet Res = CalcCostDAL.GetTransferPrice(new Guid(drOper["GOperID"].ToString()),
                                                       new Guid(drOper["GInvID"].ToString()), Connection,
                                                       Transaction, DatabaseName);
                            if (Res != null || Res.Tables.Count > 0)
                            {
                                DataTable dtOperPrices = Res.Tables[0];
                                foreach (DataRow drOperPrice in dtOperPrices.Rows)
                                {
                                    // Both values are parsed before the InvModel lookup. A DBNull
                                    // in either column gives an empty string, which decimal.Parse
                                    // rejects, and the whole run rolls back.
                                    StockPriceVP = decimal.Parse(drOperPrice["vp"].ToString());
                                    StockPrice = decimal.Parse(drOperPrice["sp"].ToString());
                                    //قیمت ردیف های عملیات
                                    foreach (InvModel itemInv in lsInv)
                                    {
                                        if (itemInv.GInvID == new Guid(drOper["GInvID"].ToString()))
                                        {
                                            SelectedInv = itemInv;
                                            break;
                                        }
                                    }

                                    if (StockPriceVP > 0)
                                    {
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSerialID = new Guid();
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = 0;
                                        ArticleSetad.Debit = StockPriceVP;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);

                                        ArticleSetad = new SanadradModel();
                                        // The counter side takes the InvModel's GKasrAccID with
                                        // GKasrTafzilID, GKasrTafzilID5 and GKasrTafzilID6 as they
                                        // are, with no selector.
                                        ArticleSetad.GAccID = SelectedInv.GKasrAccID;
                                        ArticleSetad.GSerialID = new Guid();
                                        ArticleSetad.GSubDetailID = SelectedInv.GKasrTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GKasrTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GKasrTafzilID6;
                                        ArticleSetad.Credit = StockPriceVP;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }

                                    // The sp pair runs the other way from the vp pair: debit
                                    // GKasrAccID, credit the InvModel account, both for the same
                                    // amount.
                                    if (StockPrice > 0)
                                    {
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GKasrAccID;
                                        ArticleSetad.GSubDetailID = SelectedInv.GKasrTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GKasrTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GKasrTafzilID6;
                                        ArticleSetad.Credit = 0;
                                        ArticleSetad.Debit = StockPrice;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);

                                        ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = StockPrice;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                }
                            }
                        }
                    }
                    // After the operation rows, GetKalaAssemblyArticle returns one further line
                    // for the period from startDate to endDate. It is added only when its GAccID
                    // is not Guid.Empty, which is how an empty result is told apart here.
                    SanadradModel lineRevalue = GetKalaAssemblyArticle(year, startDate,
                                                                       endDate, MonthName, Connection, Transaction, DatabaseName);

                    if (lineRevalue.GAccID != Guid.Empty)
                        SanadEntity.lstSanadrad.Add(lineRevalue);



                    // GetKalaFromPymankarArticle returns a list for the same range. Every line it
                    // returns is added as is, and an empty list adds nothing.
                    List<SanadradModel> lineFFPymankar = GetKalaFromPymankarArticle(startDate,
                                                                       endDate, MonthName, Connection, Transaction, DatabaseName);

                    foreach (SanadradModel eachFFPymankar in lineFFPymankar)
                        SanadEntity.lstSanadrad.Add(eachFFPymankar);

                        #region محاسبه قیمت تولید
                        // Despite the indentation, the production and Pinp product regions are
                        // still inside the period loop. They run once per period with that
                        // period's startDate and endDate and add their lines to the same
                        // SanadEntity.
                        DataSet resp = CalcCostDAL.SelectForSanadProduction(startDate, endDate, Connection, Transaction, DatabaseName);
                    DataTable dtprod = resp.Tables[0];
                    //محاسبه قیمت محصولات
                    bool PinpProduct = false;
                    // Each production row is priced either by the IsKala branch or by the other
                    // branch, which also writes a closing line. IsKala is read with bool.Parse, so
                    // the column's text must parse as true or false, and a DBNull there fails the
                    // run.
                    foreach (DataRow drOper in dtprod.Rows)
                    {
                        decimal ProdPrice, SPProdPrice;
                        SPProdPrice = 0;

                        //تولید اصلی
                            if (bool.Parse(drOper["IsKala"].ToString()))
                            {
                                // GetProductionPrice is keyed by the production operation only.
                                // Its price rows carry their own GInvID, which the lookup below
                                // uses, so one production can post to more than one InvModel
                                // account.
                                DataSet Res = CalcCostDAL.GetProductionPrice(new Guid(drOper["GOperID"].ToString()),
                                                     Connection, Transaction, DatabaseName);
                                if (Res != null || Res.Tables.Count > 0)
                                {
                                    DataTable dtOperPrices = Res.Tables[0];
                                    foreach (DataRow drOperPrice in dtOperPrices.Rows)
                                    {
                                        ProdPrice = decimal.Parse(drOperPrice["vp"].ToString());
                                        SPProdPrice = decimal.Parse(drOperPrice["sp"].ToString());

                                        //قیمت ردیف های عملیات
                                        foreach (InvModel itemInv in lsInv)
                                        {
                                            if (itemInv.GInvID == new Guid(drOperPrice["GInvID"].ToString()))
                                            {
                                                SelectedInv = itemInv;
                                                break;
                                            }
                                        }

                                        // A positive vp is debited and a positive sp credited on
                                        // that price row's InvModel account, each as its own line.
                                        // In this branch the two amounts are not checked against
                                        // each other.
                                        if (ProdPrice > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            ArticleSetad.GAccID = SelectedInv.GAccID;
                                            ArticleSetad.GSerialID = new Guid();
                                            ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                            ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                            ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                            ArticleSetad.Credit = 0;
                                            ArticleSetad.Debit = ProdPrice;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "قیمت تمام شده تولید "  + MonthName; 
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();
                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }

                                        if (SPProdPrice > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            ArticleSetad.GAccID = SelectedInv.GAccID;
                                            ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                            ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                            ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                            ArticleSetad.Credit = SPProdPrice;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "قیمت تمام شده تولید " + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();
                                            SanadEntity.lstSanadrad.Add(ArticleSetad);

                                        }
                                    }
                                    // The four outputs are zeroed for each production row and
                                    // filled through ref by CalculatePaymentForProduct.
                                    decimal AbsPaymencker = 0, AbsPayment = 0, AbsHead = 0;
                                    bool IsPiecework = false;

                                    // SumMOPrday is this production's materials total. Below it
                                    // becomes both a debit on GIngCostAccId and an equal credit on
                                    // GAbsMaterialAccId, so it never changes the voucher
                                    // difference.
                                    decimal SumMOPrday = CalcCostDAL.GetSumMaterialsForProduct(new Guid(drOper["GOperID"].ToString()),
                                             Connection, Transaction, DatabaseName);
                                    // The month passed is the MM part of startDate. For SanadType
                                    // 0 that is the period's own month, while for SanadType 2,
                                    // whose start is yyyy/01/01, it is always 1.
                                    CalcCostDAL.CalculatePaymentForProduct(new Guid(drOper["GOperID"].ToString()),
                                        ref AbsPayment, ref AbsHead, ref IsPiecework, ref AbsPaymencker, year, int.Parse(startDate.Substring(5, 2)),
                                        Connection, Transaction, DatabaseName);

                                    // بر اساس قرارداد - دستمزد ساعتی   و بر اساس قرارداد دستمزد تولید 
                                    IDataReader DRindstsetting = CalcCostDAL.SelectIndustrySanadSetting(Connection, Transaction, DatabaseName);
                                    // The industry sanad setting is read fresh for every
                                    // production row, and only its first row is used. With no row,
                                    // none of the wage, overhead or material lines are written,
                                    // but the vp and sp lines above stay in the voucher.
                                    if (DRindstsetting.Read())
                                    {
                                        //دستمزد جذب شده پیمانکار 
                                        if (AbsPaymencker > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            // Each account and detail level is taken from the
                                            // setting only when its column is not DBNull. A
                                            // missing value leaves that field as the new
                                            // SanadradModel holds it, and the line is still added.
                                            if (DRindstsetting["GAbsPaymankarAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsPaymankarAccId"].ToString());
                                            if (DRindstsetting["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsPaymankarSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsPaymankarSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsPaymankarSubDetailId6"].ToString());
                                            // Contractor wages are credited whenever they are
                                            // positive, regardless of IsPiecework. The absorbed
                                            // wage and overhead lines that follow are written only
                                            // when IsPiecework is false.
                                            ArticleSetad.Credit = AbsPaymencker;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "دستمزد جذب شده پیمانکار در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();
                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                        //دستمزد جذب شده 
                                        if (!IsPiecework && AbsPayment > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GAbsPaymentAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsPaymentAccId"].ToString());
                                            if (DRindstsetting["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsPaymentSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsPaymentSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsPaymentSubDetailId6"].ToString());
                                            // The absorbed wage credit goes to the GAbsPayment
                                            // account from the setting. With IsPiecework true,
                                            // both this line and the overhead line are dropped
                                            // even when their amounts are positive.
                                            ArticleSetad.Credit = AbsPayment;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "دستمزد جذب شده در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();
                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                        //سربار جذب شده
                                        if (!IsPiecework && AbsHead > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GAbsHeadAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsHeadAccId"].ToString());
                                            if (DRindstsetting["GAbsHeadSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsHeadSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsHeadSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsHeadSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsHeadSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsHeadSubDetailId6"].ToString());
                                            ArticleSetad.Credit = AbsHead;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "سربار جذب شده در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();
                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                        //بهای تمام شده مواد مصرفی
                                        if (SumMOPrday > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            // Materials are posted as a pair of equal amounts: a
                                            // debit on GIngCostAccId and a credit on
                                            // GAbsMaterialAccId, each with its own detail columns
                                            // from the setting.
                                            if (DRindstsetting["GIngCostAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GIngCostAccId"].ToString());
                                            if (DRindstsetting["GIngCostSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GIngCostSubDetailId4"].ToString());
                                            if (DRindstsetting["GIngCostSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GIngCostSubDetailId5"].ToString());
                                            if (DRindstsetting["GIngCostSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GIngCostSubDetailId6"].ToString());
                                            ArticleSetad.Credit = 0;
                                            ArticleSetad.Debit = SumMOPrday;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "هزینه مواد مصرفی در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();
                                            SanadEntity.lstSanadrad.Add(ArticleSetad);

                                            //ابزار و مواد جذب شده
                                            ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GAbsMaterialAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsMaterialAccId"].ToString());
                                            if (DRindstsetting["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsMaterialSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsMaterialSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsMaterialSubDetailId6"].ToString());
                                            ArticleSetad.Credit = SumMOPrday;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "مواد جذب شده در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();
                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                    }
                                    // The setting reader is closed after each production row,
                                    // whether or not Read found a row, before the next query on
                                    // the shared connection.
                                    DRindstsetting.Close();
                                    

                                }
                            }
                            //خدمات تولید یا تصادفی
                            else
                            {
                                // Rows where IsKala is false get the same lines as the IsKala
                                // branch. Here every amount is also added to CalculatePaySanad
                                // (debits) and CalculatePaySanaded (credits), so the branch can
                                // close any difference with one extra line.
                                DataSet Res = CalcCostDAL.GetProductionPrice(new Guid(drOper["GOperID"].ToString()),
                                                     Connection, Transaction, DatabaseName);
                                if (Res != null || Res.Tables.Count > 0)
                                {
                                    // Both running totals start at zero for each production row,
                                    // so the closing line balances that row's own lines only.
                                    decimal CalculatePaySanad = 0, CalculatePaySanaded = 0;
                                    DataTable dtOperPrices = Res.Tables[0];
                                    foreach (DataRow drOperPrice in dtOperPrices.Rows)
                                    {
                                        ProdPrice = decimal.Parse(drOperPrice["vp"].ToString());
                                        SPProdPrice = decimal.Parse(drOperPrice["sp"].ToString());

                                        //قیمت ردیف های عملیات
                                        foreach (InvModel itemInv in lsInv)
                                        {
                                            if (itemInv.GInvID == new Guid(drOperPrice["GInvID"].ToString()))
                                            {
                                                SelectedInv = itemInv;
                                                break;
                                            }
                                        }

                                        if (ProdPrice > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            ArticleSetad.GAccID = SelectedInv.GAccID;
                                            ArticleSetad.GSerialID = new Guid();
                                            ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                            ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                            ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                            ArticleSetad.Credit = 0;
                                            ArticleSetad.Debit = ProdPrice;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "قیمت تمام شده تولید "  + MonthName ; 
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();

                                            // Both Debit and Credit are added to the tallies for
                                            // every line, which keeps them correct whichever side
                                            // the line uses. Here the Credit added is zero.
                                            CalculatePaySanad += ArticleSetad.Debit;
                                            CalculatePaySanaded += ArticleSetad.Credit;

                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                        if (SPProdPrice > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            ArticleSetad.GAccID = SelectedInv.GAccID;
                                            ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                            ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                            ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                            ArticleSetad.Credit = SPProdPrice;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "قیمت تمام شده تولید " + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();

                                            CalculatePaySanad += ArticleSetad.Debit;
                                            CalculatePaySanaded += ArticleSetad.Credit;

                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }

                                    }

                                    // The outputs are zeroed for each row and filled through ref,
                                    // exactly as in the IsKala branch.
                                    decimal AbsPaymencker = 0, AbsPayment = 0
                                        , AbsHead = 0;
                                    bool IsPiecework = false;

                                    decimal SumMOPrday = CalcCostDAL.GetSumMaterialsForProduct(new Guid(drOper["GOperID"].ToString()),
                                             Connection, Transaction, DatabaseName);
                                    // This is the same call with the same month rule as the IsKala
                                    // branch: the month is the MM part of startDate.
                                    CalcCostDAL.CalculatePaymentForProduct(new Guid(drOper["GOperID"].ToString()),
                                        ref AbsPayment, ref AbsHead, ref IsPiecework, ref AbsPaymencker, year, int.Parse(startDate.Substring(5, 2)),
                                        Connection, Transaction, DatabaseName);


                                    // بر اساس قرارداد - دستمزد ساعتی   و بر اساس قراداد دستمزد تولید 
                                    IDataReader DRindstsetting = CalcCostDAL.SelectIndustrySanadSetting(Connection, Transaction, DatabaseName);
                                    if (DRindstsetting.Read())
                                    {
                                        //دستمزد جذب شده پیمانکار 
                                        if (AbsPaymencker > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GAbsPaymankarAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsPaymankarAccId"].ToString());
                                            if (DRindstsetting["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsPaymankarSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsPaymankarSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsPaymankarSubDetailId6"].ToString());
                                            ArticleSetad.Credit = AbsPaymencker;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "دستمزد جذب شده پیمانکار در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();

                                            // Each setting-based line is tallied like the price
                                            // lines, so the closing line also accounts for wages
                                            // and overhead.
                                            CalculatePaySanad += ArticleSetad.Debit;
                                            CalculatePaySanaded += ArticleSetad.Credit;

                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                        //دستمزد جذب شده 
                                        if (!IsPiecework && AbsPayment > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GAbsPaymentAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsPaymentAccId"].ToString());
                                            if (DRindstsetting["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsPaymentSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsPaymentSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsPaymentSubDetailId6"].ToString());
                                            ArticleSetad.Credit = AbsPayment;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "دستمزد جذب شده در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();

                                            CalculatePaySanad += ArticleSetad.Debit;
                                            CalculatePaySanaded += ArticleSetad.Credit;

                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                        //سربار جذب شده
                                        if (!IsPiecework && AbsHead > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GAbsHeadAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsHeadAccId"].ToString());
                                            if (DRindstsetting["GAbsHeadSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsHeadSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsHeadSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsHeadSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsHeadSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsHeadSubDetailId6"].ToString());
                                            ArticleSetad.Credit = AbsHead;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "سربار جذب شده در تولید " + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();

                                            CalculatePaySanad += ArticleSetad.Debit;
                                            CalculatePaySanaded += ArticleSetad.Credit;

                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                        //بهای تمام شده مواد مصرفی
                                        if (SumMOPrday > 0)
                                        {
                                            //ستاد
                                            SanadradModel ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GIngCostAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GIngCostAccId"].ToString());
                                            if (DRindstsetting["GIngCostSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GIngCostSubDetailId4"].ToString());
                                            if (DRindstsetting["GIngCostSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GIngCostSubDetailId5"].ToString());
                                            if (DRindstsetting["GIngCostSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GIngCostSubDetailId6"].ToString());
                                            ArticleSetad.Credit = 0;
                                            ArticleSetad.Debit = SumMOPrday;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "هزینه مواد مصرفی در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();

                                            SanadEntity.lstSanadrad.Add(ArticleSetad);

                                            // The materials debit is tallied once it is added to
                                            // the voucher, and the matching credit below is
                                            // tallied too, so the pair leaves the row's difference
                                            // unchanged.
                                            CalculatePaySanad += ArticleSetad.Debit;
                                            CalculatePaySanaded += ArticleSetad.Credit;

                                            //ابزار و مواد جذب شده
                                            ArticleSetad = new SanadradModel();
                                            if (DRindstsetting["GAbsMaterialAccId"] != DBNull.Value)
                                                ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsMaterialAccId"].ToString());
                                            if (DRindstsetting["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsMaterialSubDetailId4"].ToString());
                                            if (DRindstsetting["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsMaterialSubDetailId5"].ToString());
                                            if (DRindstsetting["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                                ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsMaterialSubDetailId6"].ToString());
                                            ArticleSetad.Credit = SumMOPrday;
                                            ArticleSetad.Debit = 0;
                                            ArticleSetad.CurrencyPrice = 0;
                                            ArticleSetad.CurrencyRate = 0;
                                            ArticleSetad.GCurrencyTypeID = new Guid();
                                            ArticleSetad.CurrencyTypeName = "";
                                            ArticleSetad.Description = "مواد جذب شده در تولید "  + MonthName;
                                            ArticleSetad.PriceType = 0;
                                            ArticleSetad.GSanadID = new Guid();

                                            CalculatePaySanad += ArticleSetad.Debit;
                                            CalculatePaySanaded += ArticleSetad.Credit;

                                            SanadEntity.lstSanadrad.Add(ArticleSetad);
                                        }
                                    }

                                    DRindstsetting.Close();

                                    //درج قطی های هماهنگ نکرده بدهکار و بستانکاری در سند
                                    if (CalculatePaySanad - CalculatePaySanaded != 0)
                                    {
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        // The closing line posts the difference to the production
                                        // row's own GAccId and detail columns. new Guid(string)
                                        // needs all four to hold GUIDs, so a DBNull in any of them
                                        // throws and rolls back the run.
                                        ArticleSetad.GAccID = new Guid(drOper["GAccId"].ToString());
                                        ArticleSetad.GSerialID = new Guid();
                                        ArticleSetad.GSubDetailID = new Guid(drOper["GSubDetailId"].ToString());
                                        ArticleSetad.GSubDetailID5 = new Guid(drOper["GSubDetailId5"].ToString());
                                        ArticleSetad.GSubDetailID6 = new Guid(drOper["GSubDetailId6"].ToString());
                                        // Exactly one side receives the absolute difference. For a
                                        // row with a vp debit of 1,000, wages credited 300 and
                                        // materials of 200 each way, debits total 1,200 and
                                        // credits 500. CalculatePaySanaded minus CalculatePaySanad
                                        // is -700, so Credit becomes 700 and Debit 0, and the
                                        // row's lines then net to zero. If credits exceed debits,
                                        // Debit takes the difference instead.
                                        ArticleSetad.Credit = CalculatePaySanaded - CalculatePaySanad < 0 ? Math.Abs(CalculatePaySanaded - CalculatePaySanad) : 0;
                                        ArticleSetad.Debit = CalculatePaySanad - CalculatePaySanaded < 0 ? Math.Abs(CalculatePaySanad - CalculatePaySanaded) : 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده خدمات تولید "  + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);

                                        // The tallies are updated after the closing line, but they
                                        // go out of scope with this row and start again at zero
                                        // for the next one.
                                        CalculatePaySanad += ArticleSetad.Debit;
                                        CalculatePaySanaded += ArticleSetad.Credit;
                                    }
                                }
                            }
                        }
                        #endregion

                        #region پین پروداکت
                        // Pinp product rows for the period are read inside the transaction, and
                        // each is priced with GetProductionPrice, as production rows are.
                        DataSet respr = CalcCostDAL.SelectForSanadPinpProduct(startDate, endDate, Connection, Transaction, DatabaseName);
                        DataTable dtpinprod = respr.Tables[0];

                        foreach (DataRow drOper in dtpinprod.Rows)
                        {
                            decimal ProdPrice;
                            ProdPrice = 0;
                            //محصول پین پروداکت
                            //خدمات تولید
                            DataSet Res = CalcCostDAL.GetProductionPrice(new Guid(drOper["GOperID"].ToString()),
                                                 Connection, Transaction, DatabaseName);
                            if (Res != null || Res.Tables.Count > 0)
                            {
                                DataTable dtOperPrices = Res.Tables[0];
                                foreach (DataRow drOperPrice in dtOperPrices.Rows)
                                {
                                    ProdPrice = decimal.Parse(drOperPrice["vp"].ToString());
                                    decimal SPProdPrice = decimal.Parse(drOperPrice["sp"].ToString());

                                    //قیمت ردیف های عملیات
                                    foreach (InvModel itemInv in lsInv)
                                    {
                                        // The InvModel comes from each price row's own GInvID, as
                                        // in production.
                                        if (itemInv.GInvID == new Guid(drOperPrice["GInvID"].ToString()))
                                        {
                                            SelectedInv = itemInv;
                                            break;
                                        }
                                    }

                                    // The vp and sp lines follow the production pattern: a
                                    // positive vp is a debit and a positive sp a credit, both on
                                    // the InvModel account. No closing line is written in this
                                    // region.
                                    if (ProdPrice > 0)
                                    {
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSerialID = new Guid();
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = 0;
                                        ArticleSetad.Debit = ProdPrice;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                    if (SPProdPrice > 0)
                                    {
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        ArticleSetad.GAccID = SelectedInv.GAccID;
                                        ArticleSetad.GSubDetailID = SelectedInv.GTafzilID;
                                        ArticleSetad.GSubDetailID5 = SelectedInv.GTafzilID5;
                                        ArticleSetad.GSubDetailID6 = SelectedInv.GTafzilID6;
                                        ArticleSetad.Credit = SPProdPrice;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);

                                    }
                                }

                                // Here wages and overhead come through ref from
                                // GetSumPriceForPinpProduct, which also returns the materials
                                // total. There is no contractor wage and no IsPiecework test, so
                                // positive AbsPayment and AbsHead are credited whenever the
                                // setting row exists.
                                decimal AbsPayment = 0
                                        , AbsHead = 0;
                                
                                decimal SumMOPrday = CalcCostDAL.GetSumPriceForPinpProduct(new Guid(drOper["GOperID"].ToString()), ref AbsPayment,ref AbsHead
                                         ,Connection, Transaction, DatabaseName);

                                // As in production, the setting is read again for each Pinp
                                // product row, and only its first row is used.
                                IDataReader DRindstsetting = CalcCostDAL.SelectIndustrySanadSetting(Connection, Transaction, DatabaseName);
                                if (DRindstsetting.Read())
                                {
                                    //دستمزد جذب شده 
                                    if (AbsPayment > 0)
                                    {
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        if (DRindstsetting["GAbsPaymentAccId"] != DBNull.Value)
                                            ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsPaymentAccId"].ToString());
                                        if (DRindstsetting["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsPaymentSubDetailId4"].ToString());
                                        if (DRindstsetting["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsPaymentSubDetailId5"].ToString());
                                        if (DRindstsetting["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsPaymentSubDetailId6"].ToString());
                                        ArticleSetad.Credit = AbsPayment;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "دستمزد جذب شده در تکمیل محصول " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                    //سربار جذب شده
                                    if ( AbsHead > 0)
                                    {
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        if (DRindstsetting["GAbsHeadAccId"] != DBNull.Value)
                                            ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsHeadAccId"].ToString());
                                        if (DRindstsetting["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsHeadSubDetailId4"].ToString());
                                        if (DRindstsetting["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsHeadSubDetailId5"].ToString());
                                        if (DRindstsetting["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsHeadSubDetailId6"].ToString());
                                        ArticleSetad.Credit = AbsHead;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "سربار جذب شده در تکمیل محصول " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                    //بهای تمام شده مواد مصرفی
                                    if (SumMOPrday > 0)
                                    {
                                        //ستاد
                                        SanadradModel ArticleSetad = new SanadradModel();
                                        if (DRindstsetting["GIngCostAccId"] != DBNull.Value)
                                            ArticleSetad.GAccID = new Guid(DRindstsetting["GIngCostAccId"].ToString());
                                        if (DRindstsetting["GIngCostSubDetailId4"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GIngCostSubDetailId4"].ToString());
                                        if (DRindstsetting["GIngCostSubDetailId5"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GIngCostSubDetailId5"].ToString());
                                        if (DRindstsetting["GIngCostSubDetailId6"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GIngCostSubDetailId6"].ToString());
                                        ArticleSetad.Credit = 0;
                                        ArticleSetad.Debit = SumMOPrday;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "هزینه مواد مصرفی در تکمیل محصول " + MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);

                                        ArticleSetad = new SanadradModel();
                                        if (DRindstsetting["GAbsMaterialAccId"] != DBNull.Value)
                                            ArticleSetad.GAccID = new Guid(DRindstsetting["GAbsMaterialAccId"].ToString());
                                        if (DRindstsetting["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID = new Guid(DRindstsetting["GAbsMaterialSubDetailId4"].ToString());
                                        if (DRindstsetting["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID5 = new Guid(DRindstsetting["GAbsMaterialSubDetailId5"].ToString());
                                        if (DRindstsetting["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            ArticleSetad.GSubDetailID6 = new Guid(DRindstsetting["GAbsMaterialSubDetailId6"].ToString());
                                        ArticleSetad.Credit = SumMOPrday;
                                        ArticleSetad.Debit = 0;
                                        ArticleSetad.CurrencyPrice = 0;
                                        ArticleSetad.CurrencyRate = 0;
                                        ArticleSetad.GCurrencyTypeID = new Guid();
                                        ArticleSetad.CurrencyTypeName = "";
                                        ArticleSetad.Description = "مواد جذب شده در تکمیل محصول "+ MonthName;
                                        ArticleSetad.PriceType = 0;
                                        ArticleSetad.GSanadID = new Guid();
                                        SanadEntity.lstSanadrad.Add(ArticleSetad);
                                    }
                                }
                                // The reader is closed after each Pinp product row, before the
                                // next query on the shared connection.
                                DRindstsetting.Close();
                            }
                        }

                        #endregion




                    // Only a period with at least one line is rounded, checked and inserted. An
                    // empty period goes straight to ChaneSanadByKardex.
                    if (SanadEntity.lstSanadrad.Count > 0)
                    {
                        decimal TotalCred = 0, TotalDeb = 0, DifTotal = 0;
                        DataSet _dsSanadrad;
                        //جمع بدهکار و بستانکار های سند و تعدیل آنها برای رفع ارور عدم تعادل سند
                        foreach (SanadradModel SanadradDR in SanadEntity.lstSanadrad)
                        {
                            // Amounts are rounded to whole units with Math.Round's default, which
                            // sends halves to the even neighbour: 2.5 becomes 2 and 3.5 becomes 4.
                            // The rounded values are written back into the lines, so the inserted
                            // voucher carries whole amounts.
                            SanadradDR.Credit = Math.Round(SanadradDR.Credit);
                            SanadradDR.Debit = Math.Round(SanadradDR.Debit);
                            TotalCred += SanadradDR.Credit;
                            TotalDeb += SanadradDR.Debit;
                        }
                        // DifTotal is positive when the rounded debits exceed the rounded credits,
                        // and negative when credits are larger.
                        DifTotal = TotalDeb - TotalCred;
                        // Only a difference smaller than 1,000 either way is adjusted, and only on
                        // the first line whose GAccID is GMNetAmountAccCodeID and whose Debit is
                        // greater than DifTotal. With debits of 10,450 and credits of 10,000,
                        // DifTotal is 450, and a 3,200 debit on that account becomes 2,750,
                        // evening the totals. With DifTotal -300, the first line on that account
                        // qualifies even at Debit 0, and its debit rises by 300. If no line
                        // matches, or the difference is 1,000 or more, the amounts stay as they
                        // are.
                        if (Math.Abs(DifTotal) < 1000)
                        {
                            foreach (SanadradModel SanadradDR in SanadEntity.lstSanadrad)
                            {
                                if (SanadradDR.GAccID == GMNetAmountAccCodeID && SanadradDR.Debit > DifTotal)
                                {
                                    SanadradDR.Debit -= DifTotal;
                                    break;
                                }
                            }
                        }

                        // CheckCredSanad runs only when AHelper.SystemType is General. It runs
                        // before the insert and sees the lines already rounded and adjusted.
                        if (AHelper.SystemType == Solrevex.General)
                            SanadData.CheckCredSanad(SanadEntity, 1, Connection, Transaction, DatabaseName);

                        LstSnd.AddRange(SanadEntity.lstSanadrad);

                       _dsSanadrad = AHelper.ToDataSet(LstSnd);

                        // Insert writes the voucher and its lines inside the transaction. The id
                        // it returns replaces the empty GSanadID and is passed to the next call
                        // and to the year-month record.
                        SanadEntity.GSanadID = JalnovoAccData.SanadData.Insert(SanadEntity, Connection, Transaction, DatabaseName);
                        // ConvertTajmieSanadByGuid is given the id just returned, so it has to
                        // follow Insert.
                        SanadData.ConvertTajmieSanadByGuid(SanadEntity.GSanadID, Connection, Transaction, DatabaseName);

                        System.Threading.Thread.Sleep(1000);

                        // The year-month record ties the voucher to its period. FinancialYear and
                        // Month come from startDate's yyyy and MM parts, so a SanadType 2 voucher
                        // is recorded under month 1, and SanadDate is the period end CalcWorkDate.
                        YearMonthSanadModel YMSanad = new YearMonthSanadModel();
                        YMSanad.FinancialYear = int.Parse(startDate.Substring(0, 4));
                        YMSanad.GSanadID = SanadEntity.GSanadID;
                        YMSanad.Month = byte.Parse(startDate.Substring(5, 2));
                        YMSanad.YearMonthSanadTypeCode = (byte)YearMonthSanadType.ProductionCostSanad;
                        YMSanad.SanadDate = CalcWorkDate;
                        CalcCostDAL.InsertYearMonthSanad(YMSanad, Connection, Transaction, DatabaseName);
                    }
                    // ChaneSanadByKardex runs for every period, posted or not, over the same
                    // startDate to endDate range and inside the same transaction.
                    InternalSaleDAL.ChaneSanadByKardex(startDate, endDate, Connection, Transaction, DatabaseName);
                }

                // One commit covers the vouchers, year-month records and updates of every period
                // processed above.
                Transaction.Commit();

                // Transaction is set to null before the connection is closed, so CloseConnection
                // receives null in place of the committed transaction.
                Transaction = null;
                Inventory.Data.DorsanexConnectionManager.CloseConnection(Connection, Transaction);
            }
            catch (Exception ex)
            {
                // Any exception inside the try block rolls back every voucher and update of the
                // run. throw; then rethrows the original exception with its stack trace.
                Transaction.Rollback();

                // As after a commit, the rolled-back transaction is handed to CloseConnection as
                // null.
                Transaction = null;
                Inventory.Data.DorsanexConnectionManager.CloseConnection(Connection, Transaction);
                throw;
            }

        }

        #endregion

    }
}
