/*
 * Prices stock operations date by date and then posts the resulting cost articles as accounting
 * sanads, doing all data work through the CalcCostDAL data layer. CalculateInvPricing_New handles
 * a whole range in one SQL transaction. It deletes earlier Kala sanads (and optionally old
 * pricing), repeats the per-date unit-price sweep INDEX times, then builds one sanad per date that
 * SpilitSanadDate returns and links each one in the year-month table. ClaculatePrice is the queued
 * variant: it takes the earliest pending date from AutoInvPriceLog, runs CalculateInvPricingByDate
 * twice and CalculateInvPricingSanad once, each in its own transaction, and then marks the log row
 * done. Both posting paths share GetMonthName, SpilitSanadDate, GetKalaAssemblyArticle and
 * GetKalaFromPymankarArticle, and every sanad they insert also appends its articles to the
 * instance list LstSnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;
using Inventory.Data;
using CalcCostDAL_New = Inventory.Data.CalcCostDAL;
using JalnovoAccModel;
using JalnovoAccData;

namespace Inventory.Business
{
    /// <summary>
    /// DataObjectAttribute marks the class for design-time data-source tools such as
    /// ObjectDataSource; it has no effect on how the pricing and posting methods behave at run
    /// time.
    /// </summary>
    [System.ComponentModel.DataObjectAttribute()]
    public class AutoInvPricingBLL_New
    {
        /// <summary>
        /// Instance-level list that each sanad insert appends its articles to. It is never cleared,
        /// so an object that posts several dates, or is called several times, keeps the articles of
        /// all of them, and each insert converts the whole accumulated list with AHelper.ToDataSet.
        /// </summary>
        List<SanadradModel> LstSnd = new List<SanadradModel>();

        /// <summary>
        /// Nothing is prepared here; LstSnd comes from its field initializer, and every public
        /// method obtains and closes its own connection through DorsanexConnectionManager.
        /// </summary>
        public AutoInvPricingBLL_New()
        { }

        /// <summary>
        /// Runs the full pricing and posting for fromDate..toDate and returns the distinct pricing
        /// errors. Dates are sliced by position, characters 0-3 for the year and 5-6 for the month,
        /// so they must be yyyy/MM/dd text such as "1402/07/15". The account GUIDs and their
        /// Sub4/Sub5/Sub6 modes decide where sale cost, service cost, award and in-transit amounts
        /// are posted. INDEX sets how many pricing sweeps run, and OrderOK adds a final status
        /// update for the range.
        /// </summary>
        public List<ErrorEntity> CalculateInvPricing_New(bool DeleteOldPricing, string fromDate, string toDate, int year, string YearDate,
                Guid GuCode, Guid GMNetAmountAccCodeID, int MNetSub4, int MNetSub5, int MNetSub6, Guid GMNetAmountSubDetailId, Guid GMNetAmountSubDetailId5, Guid GMNetAmountSubDetailId6, Guid GFactServiceCostAccID, int FactServiceCostSubDetail4, int FactServiceCostSubDetail5, int FactServiceCostSubDetail6, Guid GFactServiceCostSubDetailID, Guid GFactServiceCostSubDetailId5, Guid GFactServiceCostSubDetailId6, Guid GAwardAccID, int AWSub4, int AWSub5, int AWSub6, Guid GAwardSubDetailId, Guid GAwardSubDetailId5, Guid GAwardSubDetailId6, Guid GKalaInWayAccID, byte SanadType, bool OrderSadere,
                bool SimplePricing, bool SefRad, int INDEX, bool OrderOK, string DatabaseName = "")
        {
            // Every data-layer call below receives this connection and this transaction, so the
            // deletion of old sanads, all price updates and all new sanads commit or roll back as
            // one unit.
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            // Holds at most one ErrorEntity per distinct ECode/ECode1 pair reported by the price
            // updates; this list is the method's return value.
            List<ErrorEntity> lst = new List<ErrorEntity>();
            // These locals are reassigned from each operation as it is priced so that, if an
            // exception escapes, the catch block can name the date, item, inventory and operation
            // in progress; they hold only the last values assigned, not a history.
            Guid GKalaID = new Guid();
            Guid GInvID = new Guid();
            Guid OperID = new Guid();
            int OperKindCode = 0;
            int OperKind = 0;
            int Filo;
            string OperNo = "";
            string SefareshNo = "";
            string RadyabiNo = "";
            string OperDate = "";
            string KalaNo = "";
            string KalaName = "";
            string InvName = "";
            string OperKindName = "";
            // Becomes true only after every pricing sweep has finished; the catch block uses it to
            // tell a pricing-stage failure, which gets the detailed operation message, from a
            // posting-stage failure, which gets a fixed message.
            bool bIscompleatly = false;
            try
            {
                // Removes Kala sanads already linked to the range, and old pricing when
                // DeleteOldPricing is set, inside the shared transaction. The year here is parsed
                // from fromDate, e.g. "1402/01/01" gives 1402, whereas later calls receive the
                // year parameter unchanged.
                DeleteSanad_New(DeleteOldPricing, int.Parse(fromDate.Substring(0, 4)), fromDate, toDate, OrderSadere, GuCode, connection, transaction, DatabaseName);
                // Prepares the cost-calculation data for the range before any date is priced; it
                // receives the year as the four-character string cut from fromDate rather than the
                // int parameter.
                CalcCostDAL_New.PrepareCalcCost_New(fromDate.Substring(0, 4), fromDate, toDate, connection, transaction, DatabaseName);
                // ind counts completed sweeps over all operation dates; AccountCash is the byte
                // passed to SanadData.CheckCredSanad in the posting stage.
                int ind = 0;
                int AccountCash = 1;
                // Repeats the complete date sweep until ind reaches INDEX, so INDEX = 1 prices
                // every date once and INDEX = 3 prices every date three times within the same
                // transaction.
                do
                {
                    // The date list is fetched again on every sweep, through the shared
                    // transaction, so SQL Server lets it see the uncommitted changes made by
                    // earlier sweeps of this run.
                    List<string> LstOperDate = CalcCostDAL_New.SelectOperDateList(fromDate, toDate, year, connection, transaction, DatabaseName);
                    foreach (string item in LstOperDate)
                    {
                        // Reset for each date, so any exception raised while pricing is reported
                        // with operation details.
                        bIscompleatly = false;
                        // Loads the operations of one date together with their kind, code, Filo,
                        // quantity and remaining stock; OrderSadere and SefRad are passed through
                        // unchanged. A date with no operations is skipped.
                        List<SanadKalaPricingEntity> lst_operation = CalcCostDAL_New.SelectOperationByDate(item, year, OrderSadere, SefRad, connection, transaction, DatabaseName);
                        if (lst_operation.Count == 0)
                            continue;
                        // Operations are priced one at a time in the order the data layer returns
                        // them, and each update runs in the shared transaction before the next
                        // operation starts.
                        foreach (SanadKalaPricingEntity entity in lst_operation)
                        {
                            // A fresh ErrorEntity per operation; branches that don't assign err
                            // leave this one in place, and only a non-empty ECode is recorded
                            // below.
                            ErrorEntity err = new ErrorEntity();
                            GKalaID = entity.GKalaID;
                            GInvID = entity.GInvID;
                            OperID = entity.GOperID;
                            OperKindCode = entity.OperKindCode;
                            OperKind = entity.OperKind;
                            Filo = entity.Filo;
                            OperNo = entity.OperNo;
                            SefareshNo = entity.SefareshNo;
                            RadyabiNo = entity.RadyabiNo;
                            // OperDate takes the loop date rather than a value from the entity, so
                            // the error message shows the date that was being priced.
                            OperDate = item;
                            KalaNo = entity.KalaNo;
                            KalaName = entity.KalaName;
                            InvName = entity.InvName;
                            OperKindName = entity.OperKindName;
                            decimal Quantity = entity.Quantity;
                            string Descript = entity.Descript;
                            decimal KRemain = entity.KRemain;
                            // The OperKind/OperKindCode chain chooses which price update runs.
                            // Kind 135 enters this branch only with code 6 and is priced only when
                            // Filo is below 10; kind 135 with any other code fails every test and
                            // reaches the generic UpdateUnitPrice at the end of the chain.
                            if (OperKind == 135 && OperKindCode == 6)
                            {
                                if (Filo < 10)
                                {
                                    // For this kind the update targets the inventory returned by
                                    // SelectSInv for the operation instead of entity.GInvID, and
                                    // an empty description is passed in place of Descript.
                                    Guid GSInvID = CalcCostDAL_New.SelectSInv(OperID, connection, transaction, DatabaseName);
                                    err = CalcCostDAL_New.UpdateUnitPrice(GKalaID, GSInvID, item, OperID, OperKind, Filo, OperKindCode,
                                        SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, "", KRemain, connection, transaction, DatabaseName);
                                }
                            }
                            else if (OperKind == 140)
                            {
                                // Kind 140 is priced per whole operation through
                                // UpdateUnitPrice_KalaAssembly, and only when Filo and
                                // OperKindCode are both below 10; otherwise nothing runs and err
                                // keeps its fresh value.
                                if (Filo < 10 && OperKindCode < 10)
                                    err = CalcCostDAL_New.UpdateUnitPrice_KalaAssembly(OperID, SimplePricing, SefRad, OperDate, connection, transaction, DatabaseName);
                            }
                            else if (OperKind == 147)
                            {
                                if (Filo < 10)
                                {
                                    // SelectBSInv resolves an inventory from both the operation
                                    // and the item, and that inventory replaces entity.GInvID in
                                    // the generic update; the description is again passed as an
                                    // empty string.
                                    Guid GBSInvID = CalcCostDAL_New.SelectBSInv(OperID, GKalaID, connection, transaction, DatabaseName);
                                    err = CalcCostDAL_New.UpdateUnitPrice(GKalaID, GBSInvID, item, OperID, OperKind, Filo, OperKindCode,
                                        SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, "", KRemain, connection, transaction, DatabaseName);
                                }
                            }
                            else if (OperKind == 148)
                            {
                                // Kind 148 is priced only for Filo below 10 and code 1; the call's
                                // return value is not captured, so an error from this kind can
                                // never enter the returned list.
                                if (Filo < 10 && OperKindCode == 1)
                                    CalcCostDAL_New.UpdateUnitPrice_BoroonSepari(OperID, item, SimplePricing, SefRad, GuCode, connection, transaction, DatabaseName);
                            }
                            else if (OperKind == 150)
                            {
                                // Production pricing gets the month from characters 5-6 of the
                                // date, e.g. "1402/07/15" gives 7, along with the financial year,
                                // the item, the inventory and GuCode; its return value is not
                                // captured either.
                                if (Filo < 10 && OperKindCode == 1)
                                    CalcCostDAL_New.UpdateUnitPrice_Production(OperID, GKalaID, GInvID, year, int.Parse(item.Substring(5, 2)),
                                        SimplePricing, SefRad, GuCode, OperDate, connection, transaction, DatabaseName);
                            }
                            else if (OperKind == 151)
                            {
                                // Kind 151 is the only case gated on Filo above 10, so a kind-151
                                // operation with Filo exactly 10 matches neither this test nor any
                                // other special case and is not priced at all.
                                if (Filo > 10 && OperKindCode == 1)
                                    CalcCostDAL_New.UpdateUnitPrice_PinpProduct(OperID, GKalaID, GInvID, year, int.Parse(item.Substring(5, 2)),
                                        SimplePricing, SefRad, OperDate, connection, transaction, DatabaseName);
                            }
                            else if (OperKind == 133 && OperKindCode == 10)
                            {
                                // Kind 133 with code 10 uses a dedicated update that takes the
                                // quantity and remaining stock but no date; kind 133 with any
                                // other code goes to the generic update.
                                err = CalcCostDAL_New.UpdateUnitPrice_Reciept_Enteghal(OperID, GKalaID, GInvID, SimplePricing,
                                    Quantity, KRemain, connection, transaction, DatabaseName);
                            }
                            else
                            {
                                // Every operation not caught above, including kinds 135 and 133
                                // with other codes, is priced by the generic UpdateUnitPrice with
                                // its own inventory and its own description.
                                err = CalcCostDAL_New.UpdateUnitPrice(GKalaID, GInvID, item, OperID, OperKind, Filo, OperKindCode,
                                    SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, Descript, KRemain, connection, transaction, DatabaseName);
                            }
                            // Errors are de-duplicated on the pair ECode and ECode1. If the list
                            // already holds an entry with the same pair, this one is dropped and
                            // the first entry's other details are kept; e.g. three operations
                            // reporting ECode "E1" with ECode1 "K5" leave a single entry.
                            if (!string.IsNullOrEmpty(err.ECode))
                            {
                                bool IsExist = false;
                                foreach (ErrorEntity item2 in lst)
                                {
                                    if (err.ECode == item2.ECode && err.ECode1 == item2.ECode1)
                                    {
                                        IsExist = true;
                                        break;
                                    }
                                }
                                if (!IsExist)
                                    lst.Add(err);
                            }
                        }

                    }
                    // After each full sweep the counter is compared with INDEX, and only an exact
                    // match ends the loop.
                    ind++;
                    if (ind == INDEX)
                        break;
                } while (true);
                // From here on any failure is reported as a posting-stage failure with the fixed
                // message.
                bIscompleatly = true;
                List<SanadradModel> LstSanadrad = new List<SanadradModel>();
                // SpilitSanadDate yields one period end per sanad to create. FromSilent is false
                // here, so for monthly sanads every month from fromDate's month to toDate's month
                // is included, even when toDate falls mid-month.
                List<string> lstSanadDate = this.SpilitSanadDate(fromDate, toDate, year, YearDate, SanadType, false, connection, transaction, DatabaseName);
                foreach (string item in lstSanadDate)
                {
                    // operDate is the last day of the period and also the SanadDate; _OperDate_
                    // becomes its first day. With SanadType 0, "1402/07/30" becomes "1402/07/01";
                    // with SanadType 2 it becomes "1402/01/01"; with any other type both stay the
                    // same single date.
                    string operDate = item;
                    string _OperDate_ = item;
                    if (SanadType == 0)
                        _OperDate_ = item.Substring(0, 8) + "01";
                    else if (SanadType == 2)
                        _OperDate_ = item.Substring(0, 5) + "01/01";
                    // Fetches the operations between _OperDate_ and operDate that need cost
                    // articles; only Tables[0] of the result is read below.
                    DataSet ds = CalcCostDAL_New.SelectOperationForSanad(_OperDate_, operDate, OrderSadere, connection, transaction, DatabaseName);
                    // The period label, such as a month name with its year, the year alone, or the
                    // raw date, is appended to the sanad description and to every article
                    // description.
                    string MonthName = GetMonthName(item, SanadType);

                    /***********************  save OperationStockAccSanaded   ******************************/
                    OrderStockToSanadradBLL _branch = new OrderStockToSanadradBLL();
                    // The header is filled before any article is known. GSanadID starts empty and
                    // is replaced by the value SanadData.Insert returns, and CreatedDate is the
                    // current time converted with AHelper.ToShamsi.
                    SanadModel sanad = new SanadModel();
                    sanad.SanadID = 0;
                    sanad.GSanadID = new Guid();
                    sanad.Count = 1;
                    sanad.CreatedBy = GuCode;
                    sanad.CreatedDate = AHelper.ToShamsi(System.DateTime.Now);
                    sanad.LastUpdatedDate = "";
                    sanad.OkDate = "";
                    sanad.FinancialYear = year;
                    sanad.GOperID = new Guid();
                    // Every sanad built by this class carries Operation.OperationSptinv as its
                    // header kind, in both posting methods.
                    sanad.OperKind = (byte)Operation.OperationSptinv;
                    sanad.SanadNo = "0";
                    sanad.Status = "0";
                    sanad.OperNo = "0";
                    // SanadDate is the period end, e.g. "1402/07/30" for a monthly sanad, while
                    // the operations it summarizes start at _OperDate_.
                    sanad.SanadDate = operDate;
                    sanad.SanadDesc = "قیمت تمام شده انبار، " + MonthName;

                    // The inventory list is loaded once per sanad date and searched linearly for
                    // each row; it supplies the account and the three GTafzilID sub-details used
                    // on the inventory side of the articles.
                    List<InvModel> lst_inv = InvDAL.SelectAll(new Guid(), connection, transaction, DatabaseName); ;
                    // inv is shared by all rows of this date, so a row whose GInvID is missing
                    // from lst_inv reuses the inventory matched for an earlier row, or this empty
                    // model if nothing has matched yet.
                    InvModel inv = new InvModel();

                    // Each row is dispatched first on OperKind and then on OperKindCode. Branches
                    // add articles straight to sanad.lstSanadrad, and the balance of the sanad as
                    // a whole is only adjusted after every row and extra article has been added.
                    DataTable dt = ds.Tables[0];
                    foreach (DataRow row in dt.Rows)
                    {
                        /***********************  برگشت از فروش  *********************/
                        if (int.Parse(row["OperKind"].ToString()) == (int)Operation.SaleFactor)
                        {
                            // Physical sales returns restore the goods' cost: the inventory
                            // account is debited and the net-amount account credited with the same
                            // Price.
                            if (int.Parse(row["OperKindCode"].ToString()) == (int)FactorSaleTypeCode.ReturnPhysical)
                            {
                                // Linear search of lst_inv for the row's inventory; the first
                                // match wins and stops the search.
                                foreach (InvModel invItem in lst_inv)
                                {
                                    if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                    {
                                        inv = invItem;
                                        break;
                                    }
                                }
                                // GetSumPrice gives the cost total of this operation in this
                                // inventory; a zero or negative total adds no articles for the
                                // row.
                                decimal Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    // Inventory side of the return: the inventory's own account
                                    // and its GTafzilID, GTafzilID5 and GTafzilID6 receive the
                                    // debit.
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    // Counter side on the net-amount account. Each sub-detail
                                    // level starts empty and is set by its mode: 1 takes the fixed
                                    // ID passed in, 2 takes the row's GSubDetailID, and any other
                                    // value leaves it empty. E.g. MNetSub4 = 2 and MNetSub5 = 1
                                    // put the row's GSubDetailID on the first level and
                                    // GMNetAmountSubDetailId5 on the second.
                                    oSanadrad.GAccID = GMNetAmountAccCodeID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (MNetSub4 == 1)
                                        oSanadrad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (MNetSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (MNetSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    // The credit equals the inventory debit above, so the pair
                                    // balances before rounding.
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            //**************** Award Factor *******************

                            if (int.Parse(row["OperKindCode"].ToString()) == (int)FactorSaleTypeCode.AwardFactor)
                            {
                                // Award rows are tested separately from the return test above. The
                                // receipt stock record for the operation is looked up, and the row
                                // is skipped by continue only when a record exists and its
                                // FinalStatusCode equals Submited; a null record lets the award be
                                // posted.
                                ReceiptStockModel rs = ReceiptStockDAL.Select(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                                if (rs != null && rs.FinalStatusCode == (int)FinalStatusCode.Submited)
                                    continue;                                
                                // Same first-match inventory search as for returns; a missing
                                // inventory leaves inv from an earlier row.
                                foreach (InvModel invItem in lst_inv)
                                {
                                    if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                    {
                                        inv = invItem;
                                        break;
                                    }
                                }
                                // Award cost pair: the inventory account is debited and the award
                                // account credited with the operation's total, again only when the
                                // total is above zero.
                                decimal Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    // Award counter side; AWSub4, AWSub5 and AWSub6 select the
                                    // sub-details with the same rule as the net-amount account, 1
                                    // for the fixed ID, 2 for the row's GSubDetailID, anything
                                    // else empty.
                                    oSanadrad.GAccID = GAwardAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (AWSub4 == 1)
                                        oSanadrad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (AWSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (AWSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();

                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }

                        }
                        /***********************  فروش  *********************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.PNR_Sale)
                        {
                            // For internal sales the inventory is found once per row, before the
                            // OperKindCode branches, so every branch below posts against the same
                            // inv.
                            foreach (InvModel invItem in lst_inv)
                            {
                                if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                {
                                    inv = invItem;
                                    break;
                                }
                            }
                            // Price is shared by the branches: the sale branch reuses it for two
                            // separate totals, and the item-line branches add their line amounts
                            // to it starting from zero.
                            decimal Price = 0;
                            if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.Sale)
                            {
                                // GetSumPrice with false gives the first total for the operation;
                                // when positive, the net-amount account is debited and the
                                // inventory credited for it.
                                Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, false, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    // The net-amount article takes its sub-details from the
                                    // MNetSub modes exactly as in the return branch, but here it
                                    // sits on the debit side.
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = GMNetAmountAccCodeID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (MNetSub4 == 1)
                                        oSanadrad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (MNetSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (MNetSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    // Inventory credit for the same Price, which balances the
                                    // cost-of-sale debit above.
                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                // A second total for the same operation, fetched with the flag set
                                // to true, is posted as a debit to the award account against a
                                // credit to the inventory. Both totals are tested separately, so a
                                // row can add two, four or no articles.
                                Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, true, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    // Award debit with the AWSub modes; e.g. totals of 8,000 and
                                    // 500 give net-amount debit 8,000, inventory credit 8,000,
                                    // award debit 500 and inventory credit 500.
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = GAwardAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (AWSub4 == 1)
                                        oSanadrad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (AWSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (AWSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            /*********** خدمات *****************/
                            else if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.Service)
                            {
                                // Service rows use GetSumPrice with false and post the total to
                                // the service cost account, with sub-details chosen by the
                                // FactServiceCostSubDetail modes, against a credit to the
                                // inventory.
                                Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, false, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    // Service cost debit; mode 1 takes the GFactServiceCost IDs
                                    // passed in and mode 2 the row's GSubDetailID, per level.
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = GFactServiceCostAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (FactServiceCostSubDetail4 == 1)
                                        oSanadrad.GSubDetailID = GFactServiceCostSubDetailID;
                                    else if (FactServiceCostSubDetail4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (FactServiceCostSubDetail5 == 1)
                                        oSanadrad.GSubDetailID5 = GFactServiceCostSubDetailId5;
                                    else if (FactServiceCostSubDetail5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (FactServiceCostSubDetail6 == 1)
                                        oSanadrad.GSubDetailID6 = GFactServiceCostSubDetailId6;
                                    else if (FactServiceCostSubDetail6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    // Inventory credit for the service total, keeping the pair
                                    // balanced.
                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }

                            }
                            /*********** حواله صادره *****************/
                            else if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.Havalee)
                            {
                                // This code posts articles only when OrderSadere is set; otherwise
                                // the row adds nothing to the sanad.
                                if (OrderSadere)
                                {
                                    // Reads the item lines of the operation in this inventory on
                                    // the shared connection; the reader has to be closed before
                                    // the next command on that connection, which happens after the
                                    // loop.
                                    IDataReader dr = CalcCostDAL_New.SelectOrderStockItems(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()), connection,
                                        transaction, DatabaseName);
                                    // The article variable is replaced for each line and reused
                                    // for the closing credit once the reader is closed.
                                    SanadradModel oSanadrad = new SanadradModel();
                                    while (dr.Read())
                                    {
                                        // Lines with QfiPrice below 1 are skipped and never reach
                                        // the total; e.g. lines of 400, 0.5 and 600 give debits of
                                        // 400 and 600 and a single credit of 1,000 below.
                                        decimal df = decimal.Parse(dr["QfiPrice"].ToString());
                                        if (df < 1)
                                            continue;
                                        Price = Price + df;
                                        oSanadrad = new SanadradModel();
                                        //اگر کالا حساب دارد حساب انبار مجازی باید باشد.
                                        if (dr["GAccID"] != null)
                                            oSanadrad.GAccID = GKalaInWayAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        // The first sub-detail level prefers the line's
                                        // GSubDetailID4 and falls back to its GTafzilID; the
                                        // second and third levels are set only when the line holds
                                        // a value.
                                        if (dr["GSubDetailID4"] != System.DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr["GSubDetailID4"].ToString());
                                        else
                                            oSanadrad.GSubDetailID = new Guid(dr["GTafzilID"].ToString());
                                        if (dr["GSubDetailID5"] != System.DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                                        if (dr["GSubDetailID6"] != System.DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                                        oSanadrad.Credit = 0;
                                        // Each qualifying line becomes its own debit, so the sanad
                                        // keeps one article per item line on this side.
                                        oSanadrad.Debit = df;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    // Closing the reader frees the connection before the next
                                    // command.
                                    dr.Close();
                                    // One credit to the source inventory for the accumulated total
                                    // balances every debit line added in the loop.
                                    if (Price > 0)
                                    {
                                        oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = Price;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                            /*********** خرید مرجوعی *****************/
                            else if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.RetBuy)
                            {
                                // Return-to-supplier rows add no articles. The first reader row
                                // gives the master total and the item total, and ChangeRetBuySanad
                                // runs only when they differ, e.g. 1,200 against 1,150; with no
                                // row both stay 0 and nothing happens.
                                IDataReader dr = CalcCostDAL_New.SelectOrderStockItems_RetBuy(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                                decimal MRow = 0;
                                decimal SRow = 0;
                                if (dr.Read())
                                {
                                    MRow = decimal.Parse(dr["MasterQFiPrice"].ToString());
                                    SRow = decimal.Parse(dr["QfiPrice"].ToString());
                                }
                                // The reader is closed whether or not a row was found.
                                dr.Close();
                                if (MRow != SRow)
                                    OrderStockDAL.ChangeRetBuySanad(new Guid(row["GOperID"].ToString()), MRow, SRow, connection, transaction, DatabaseName);
                            }
                            /***********************  سایر  *******************************/
                            else
                            {
                                // Any other internal-sale code, without the OrderSadere gate: each
                                // item line of 1 or more is debited to the line's own account and
                                // sub-details, and the inventory is credited once with the sum.
                                IDataReader dr = CalcCostDAL_New.SelectOrderStockItems(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()), connection,
                                        transaction, DatabaseName);
                                SanadradModel oSanadrad = new SanadradModel();
                                while (dr.Read())
                                {
                                    decimal oDF = decimal.Parse(dr["QfiPrice"].ToString());
                                    if (oDF < 1)
                                        continue;
                                    Price += oDF;
                                    oSanadrad = new SanadradModel();
                                    // The account and each sub-detail are copied only when the
                                    // column is not DBNull; otherwise the field keeps the model's
                                    // default.
                                    if (dr["GAccID"] != System.DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr["GAccID"].ToString());
                                    oSanadrad.GSerialID = new Guid();
                                    if (dr["GSubDetailID4"] != System.DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr["GSubDetailID4"].ToString());
                                    if (dr["GSubDetailID5"] != System.DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                                    if (dr["GSubDetailID6"] != System.DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = oDF;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده حواله " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                dr.Close();
                                // The closing credit is added only when at least one line passed
                                // the threshold, so an operation whose lines are all below 1 adds
                                // nothing.
                                if (Price > 0)
                                {
                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده حواله " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                        }
                        /***********************  انتقال به رسید  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.Entecaal_Resid)
                        {
                            // Transfer-to-receipt rows: each row from GetTransferPrice has vp and
                            // sp. A row with vp above 0 debits the inventory with vp; otherwise sp
                            // is credited, so one row never yields both. E.g. vp 300 with sp 500
                            // gives a debit of 300, and vp 0 with sp 500 gives a credit of 500.
                            decimal VPrice = 0;
                            bool bIsV = false;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    // The side depends only on vp: sp is read solely when vp is 0
                                    // or less.
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        bIsV = true;
                                        VPrice = decimal.Parse(row1["vp"].ToString());
                                    }
                                    else
                                    {
                                        bIsV = false;
                                        VPrice = decimal.Parse(row1["sp"].ToString());
                                    }
                                    // The lookup uses the outer row's GInvID, so every
                                    // transfer-price row of the operation posts to the same
                                    // inventory.
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    // No counter-article is added in this branch; each
                                    // transfer-price row yields at most one article.
                                    if (bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = VPrice;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انتقال بین انبار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    // A row where both vp and sp are 0 adds nothing.
                                    if (!bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = VPrice;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انتقال بین انبار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                        }
                        /***********************  ارسال کالا به پیمانکار  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.ErsalBeePymankar)
                        {
                            // Sends to a contractor follow the same vp-or-sp rule as the transfer
                            // above, with their own description; e.g. vp 0 and sp 1,250 credit the
                            // inventory 1,250.
                            decimal VPrice = 0;
                            bool bIsV = false;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        bIsV = true;
                                        VPrice = decimal.Parse(row1["vp"].ToString());
                                    }
                                    else
                                    {
                                        bIsV = false;
                                        VPrice = decimal.Parse(row1["sp"].ToString());
                                    }
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    // vp-based rows are debits to the inventory's account and
                                    // GTafzilID levels.
                                    if (bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = VPrice;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    // sp-based rows are credits to the same inventory account.
                                    if (!bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = VPrice;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                        }
                        /***********************  مونتاژ و برش به کالا  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.Assembly)
                        {
                            // Assembly rows treat vp and sp independently, each positive value
                            // adding its own article, so vp 900 with sp 850 adds a debit of 900
                            // and a credit of 850 on the same inventory account.
                            decimal credit = 0;
                            decimal debit = 0;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    // The inventory comes from the outer row, as in the transfer
                                    // branches.
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        debit = decimal.Parse(row1["vp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = debit;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    if (decimal.Parse(row1["sp"].ToString()) > 0)
                                    {
                                        credit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = credit;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                        }
                        /***********************  تولید به کالا  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.ProductionToKala)
                        {
                            // Production-to-item rows: SumCredit accumulates the Debit of each
                            // added article and SumDebit the Credit, the reverse of what their
                            // names suggest.
                            decimal credit = 0;
                            decimal debit = 0;
                            decimal SumCredit = 0;
                            decimal SumDebit = 0;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    if (decimal.Parse(row1["sp"].ToString()) > 0)
                                    {
                                        credit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = credit;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (decimal.Parse(row1["SP"].ToString()) > 0)
                                    {
                                        debit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = debit;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                decimal Payment1 = 0;
                                decimal Payment2 = 0;
                                decimal PaymentPymankar = 0;
                                bool IsPaymankar = false;
                                // GetSumMaterialsForProduct gives the materials total, and
                                // CalculatePaymentForProduct fills Payment1, Payment2, IsPaymankar
                                // and PaymentPymankar through ref parameters for the year and the
                                // month of operDate, e.g. 7 for "1402/07/30".
                                decimal IsSumMatrialForProduct = CalcCostDAL_New.GetSumMaterialsForProduct(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                                CalcCostDAL_New.CalculatePaymentForProduct(new Guid(row["GOperID"].ToString()), ref Payment1, ref Payment2,
                                    ref IsPaymankar, ref PaymentPymankar, year, int.Parse(operDate.Substring(5, 2)), connection, transaction, DatabaseName);
                                // The industry settings reader supplies the accounts for the
                                // absorbed amounts below; only its first row is read, and with no
                                // row no cost articles are added for this operation.
                                IDataReader dr1 = CalcCostDAL_New.SelectIndustrySanadSetting(connection, transaction, DatabaseName);
                                if (dr1.Read())
                                {
                                    /* جذب شده پیمانکار */
                                    if (IsPaymankar && PaymentPymankar > 0)
                                    {
                                        // Contractor case: a positive PaymentPymankar is credited
                                        // to the GAbsPaymankar account. The wage and overhead
                                        // blocks below need IsPaymankar to be false, so a
                                        // contractor operation posts only this payment and the
                                        // materials.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        // Each account or sub-detail comes from the settings only
                                        // when its column isn't DBNull; otherwise the field keeps
                                        // the model's default.
                                        if (dr1["GAbsPaymankarAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymankarAccId"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymankarSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymankarSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymankarSubDetailId6"].ToString());
                                        oSanadrad.Credit = PaymentPymankar;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        // The running totals move in opposite names: this credit
                                        // increases SumDebit.
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    /* جذب شده */
                                    if (!IsPaymankar && Payment1 > 0)
                                    {
                                        // In-house production credits Payment1 to the GAbsPayment
                                        // account here and Payment2 to the GAbsHead account below,
                                        // each only when positive.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsPaymentAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymentAccId"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymentSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymentSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymentSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment1;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    // Overhead is posted only for non-contractor operations with a
                                    // positive Payment2.
                                    if (!IsPaymankar && Payment2 > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsHeadAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsHeadAccId"].ToString());
                                        if (dr1["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsHeadSubDetailId4"].ToString());
                                        if (dr1["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsHeadSubDetailId5"].ToString());
                                        if (dr1["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsHeadSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment2;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "سربار جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    // A positive materials total is posted as a pair, debit to
                                    // GIngCost and credit to GAbsMaterial for the same amount, so
                                    // it leaves the sanad's balance unchanged.
                                    if (IsSumMatrialForProduct > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GIngCostAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GIngCostAccId"].ToString());
                                        if (dr1["GIngCostSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GIngCostSubDetailId4"].ToString());
                                        if (dr1["GIngCostSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GIngCostSubDetailId5"].ToString());
                                        if (dr1["GIngCostSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GIngCostSubDetailId6"].ToString());
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = IsSumMatrialForProduct;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "هزینه مواد مصرفی در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;

                                        // Material credit side; its account and sub-details come
                                        // from the GAbsMaterial columns of the same settings row.
                                        oSanadrad = new SanadradModel();
                                        if (dr1["GAbsMaterialAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsMaterialAccId"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsMaterialSubDetailId4"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsMaterialSubDetailId5"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsMaterialSubDetailId6"].ToString());
                                        oSanadrad.Credit = IsSumMatrialForProduct;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "مواد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                // The settings reader is closed whether or not it had a row,
                                // freeing the shared connection for the next row's commands.
                                dr1.Close();
                            }
                        }
                        /***********************  خدمات تولید  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.ProductionKhadamat)
                        {
                            // Production-service rows: GetProductionPrice returns rows that carry
                            // their own GInvID, so each price row posts to its own inventory,
                            // unlike the transfer branches that use the outer row's inventory.
                            DataSet ds1 = CalcCostDAL_New.GetProductionPrice(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                // These totals are scoped to the operation and drive the closing
                                // article at the end of this branch.
                                decimal SumCredit = 0;
                                decimal SumDebit = 0;
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row1["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    // vp becomes a debit and sp a credit on that row's inventory,
                                    // and both can occur for the same row.
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        decimal credit = decimal.Parse(row1["vp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = credit;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (decimal.Parse(row1["sp"].ToString()) > 0)
                                    {
                                        decimal debit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = debit;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                // Payments and materials are fetched and posted exactly as for
                                // production-to-item, but here every article also feeds the totals
                                // used for the closing article.
                                decimal Payment1 = 0;
                                decimal Payment2 = 0;
                                decimal PaymentPymankar = 0;
                                bool IsPaymankar = false;
                                decimal IsSumMatrialForProduct = CalcCostDAL_New.GetSumMaterialsForProduct(new Guid(row["GOperID"].ToString()),
                                    connection, transaction, DatabaseName);
                                CalcCostDAL_New.CalculatePaymentForProduct(new Guid(row["GOperID"].ToString()), ref Payment1, ref Payment2,
                                    ref IsPaymankar, ref PaymentPymankar, year, int.Parse(operDate.Substring(5, 2)), connection, transaction, DatabaseName);
                                // Settings are read again for every production-service row, each
                                // through a new reader on the shared connection.
                                IDataReader dr1 = CalcCostDAL_New.SelectIndustrySanadSetting(connection, transaction, DatabaseName);
                                if (dr1.Read())
                                {
                                    /* جذب شده پیمانکار */
                                    if (IsPaymankar && PaymentPymankar > 0)
                                    {
                                        // Contractor wage credit, added only when the data layer
                                        // reports a contractor operation with a positive amount.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsPaymankarAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymankarAccId"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymankarSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymankarSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymankarSubDetailId6"].ToString());
                                        oSanadrad.Credit = PaymentPymankar;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    /* جذب شده */
                                    if (!IsPaymankar && Payment1 > 0)
                                    {
                                        // Absorbed wage credit for non-contractor operations.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsPaymentAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymentAccId"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymentSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymentSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymentSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment1;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (!IsPaymankar && Payment2 > 0)
                                    {
                                        // Absorbed overhead credit, likewise only for
                                        // non-contractor operations.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsHeadAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsHeadAccId"].ToString());
                                        if (dr1["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsHeadSubDetailId4"].ToString());
                                        if (dr1["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsHeadSubDetailId5"].ToString());
                                        if (dr1["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsHeadSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment2;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "سربار جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    // Materials pair: the debit raises SumCredit and the credit
                                    // raises SumDebit by the same amount, so it cancels out of the
                                    // closing difference.
                                    if (IsSumMatrialForProduct > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GIngCostAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GIngCostAccId"].ToString());
                                        if (dr1["GIngCostSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GIngCostSubDetailId4"].ToString());
                                        if (dr1["GIngCostSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GIngCostSubDetailId5"].ToString());
                                        if (dr1["GIngCostSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GIngCostSubDetailId6"].ToString());
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = IsSumMatrialForProduct;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "هزینه مواد مصرفی در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;

                                        oSanadrad = new SanadradModel();
                                        if (dr1["GAbsMaterialAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsMaterialAccId"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsMaterialSubDetailId4"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsMaterialSubDetailId5"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsMaterialSubDetailId6"].ToString());
                                        oSanadrad.Credit = IsSumMatrialForProduct;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "مواد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                // Closing the reader here, before the closing article is built,
                                // keeps the connection free for later rows.
                                dr1.Close();
                                // Closing article: SumCredit holds total debits and SumDebit total
                                // credits, and their difference goes to the row's own account on
                                // the side that balances. E.g. debits 1,200 and credits 1,000 give
                                // a credit of 200; debits 700 and credits 1,000 give a debit of
                                // 300; equal totals add nothing.
                                if (SumCredit - SumDebit != 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    // The account and sub-detail columns are parsed with new Guid,
                                    // so they must hold GUID text whenever an imbalance occurs;
                                    // DBNull converts to an empty string, which makes the parse
                                    // throw and rolls back the whole run.
                                    oSanadrad.GAccID = new Guid(row["GAccId"].ToString());
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid(row["GSubDetailId"].ToString());
                                    oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailId5"].ToString());
                                    oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailId6"].ToString());
                                    // Credit is set only when credits fall short of debits; Debit
                                    // only when debits fall short of credits, so exactly one side
                                    // is non-zero.
                                    oSanadrad.Credit = (SumDebit - SumCredit) < 0 ? Math.Abs(SumDebit - SumCredit) : 0;
                                    oSanadrad.Debit = (SumCredit - SumDebit) < 0 ? Math.Abs(SumCredit - SumDebit) : 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده خدمات تولید " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                    SumCredit += oSanadrad.Debit;
                                    SumDebit += oSanadrad.Credit;
                                }
                            }
                        }

                    }
                    // توسعه محصول
                    SanadradModel oSanadradAssembly = GetKalaAssemblyArticle(year, _OperDate_, operDate, MonthName, connection, transaction, DatabaseName);
                    // GetKalaAssemblyArticle returns a model with no account when the period's
                    // assembly vp and sp are equal or no data is found; the article is added only
                    // when an account was assigned.
                    if (oSanadradAssembly.GAccID != new Guid())
                        sanad.lstSanadrad.Add(oSanadradAssembly);

                    // ارسال کالا به پیمانکار جذب شد
                    List<SanadradModel> lstKalaFromPymankar = 
                        GetKalaFromPymankarArticle(_OperDate_, operDate, MonthName, connection, transaction, DatabaseName);
                    // Articles from GetKalaFromPymankarArticle come ready-made from the data layer
                    // and are appended without change.
                    foreach (SanadradModel article in lstKalaFromPymankar)
                        sanad.lstSanadrad.Add(article);

                    // تکمیل محصول
                    DataSet ds_TaKala = CalcCostDAL_New.SelectForSanadPinpProduct(_OperDate_, operDate, connection, transaction, DatabaseName);
                    // Only Tables[0] is read; each row gives a GOperID whose production prices and
                    // absorbed costs are posted below.
                    DataTable dt_Takala = ds_TaKala.Tables[0];
                    foreach (DataRow row in dt_Takala.Rows)
                    {
                        decimal debit = 0;
                        decimal credit = 0;
                        // Production prices are read per operation through the shared transaction.
                        DataSet ds1 = CalcCostDAL_New.GetProductionPrice(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                        if (ds1 != null || ds1.Tables.Count > 0)
                        {
                            DataTable dt1 = ds1.Tables[0];
                            foreach (DataRow row1 in dt1.Rows)
                            {
                                // vp is debited and sp credited to each price row's own inventory;
                                // unlike the production branches above, no running totals or
                                // closing article are kept here.
                                debit = decimal.Parse(row1["vp"].ToString());
                                credit = decimal.Parse(row1["sp"].ToString());
                                // The inventory lookup uses the price row's GInvID.
                                foreach (InvModel invItem in lst_inv)
                                {
                                    if (invItem.GInvID == new Guid(row1["GInvID"].ToString()))
                                    {
                                        inv = invItem;
                                        break;
                                    }
                                }
                                if (debit > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = debit;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                if (credit > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = credit;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            decimal Payment1 = 0;
                            decimal Payment2 = 0;
                            // GetSumPriceForPinpProduct returns the materials total and fills
                            // Payment1 and Payment2 by ref; there is no contractor case here, so
                            // both payments are posted whenever they are positive.
                            decimal IsSumMatrialForProduct = CalcCostDAL_New.GetSumPriceForPinpProduct(new Guid(row["GOperID"].ToString()), ref Payment1,
                                ref Payment2, connection, transaction, DatabaseName);
                            // A fresh settings reader per operation, closed after the articles are
                            // added.
                            IDataReader dr1 = CalcCostDAL_New.SelectIndustrySanadSetting(connection, transaction, DatabaseName);
                            if (dr1.Read())
                            {
                                // Absorbed wages for this step are credited to the GAbsPayment
                                // account.
                                if (Payment1 > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    if (dr1["GAbsPaymentAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GAbsPaymentAccId"].ToString());
                                    if (dr1["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymentSubDetailId4"].ToString());
                                    if (dr1["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymentSubDetailId5"].ToString());
                                    if (dr1["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymentSubDetailId6"].ToString());
                                    oSanadrad.Credit = Payment1;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "دستمزد جذب شده در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                // Absorbed overhead for this step is credited to the GAbsHead
                                // account.
                                if (Payment2 > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    if (dr1["GAbsHeadAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GAbsHeadAccId"].ToString());
                                    if (dr1["GAbsHeadSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GAbsHeadSubDetailId4"].ToString());
                                    if (dr1["GAbsHeadSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsHeadSubDetailId5"].ToString());
                                    if (dr1["GAbsHeadSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsHeadSubDetailId6"].ToString());
                                    oSanadrad.Credit = Payment2;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "سربار جذب شده در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                // Materials again form a balanced pair: debit GIngCost, credit
                                // GAbsMaterial.
                                if (IsSumMatrialForProduct > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    if (dr1["GIngCostAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GIngCostAccId"].ToString());
                                    if (dr1["GIngCostSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GIngCostSubDetailId4"].ToString());
                                    if (dr1["GIngCostSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GIngCostSubDetailId5"].ToString());
                                    if (dr1["GIngCostSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GIngCostSubDetailId6"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = IsSumMatrialForProduct;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "هزینه مواد مصرفی در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    if (dr1["GAbsMaterialAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GAbsMaterialAccId"].ToString());
                                    if (dr1["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GAbsMaterialSubDetailId4"].ToString());
                                    if (dr1["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsMaterialSubDetailId5"].ToString());
                                    if (dr1["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsMaterialSubDetailId6"].ToString());
                                    oSanadrad.Credit = IsSumMatrialForProduct;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "مواد جذب شده در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            // Closed for every operation so the next GetProductionPrice call can
                            // use the connection.
                            dr1.Close();
                        }
                    }
                    // A sanad is saved only when at least one article was added; a date with none
                    // still reaches ChaneSanadByKardex below.
                    if (sanad.lstSanadrad.Count > 0)
                    {
                        decimal mSumC = 0;
                        decimal mSumD = 0;
                        // Amounts are rounded to whole units with Math.Round, which for decimals
                        // rounds halves to the even neighbour (12.5 becomes 12, 13.5 becomes 14);
                        // the sums are taken after rounding.
                        foreach (SanadradModel sarad in sanad.lstSanadrad)
                        {
                            sarad.Credit = Math.Round(sarad.Credit);
                            sarad.Debit = Math.Round(sarad.Debit);
                            mSumC += sarad.Credit;
                            mSumD += sarad.Debit;
                        }
                        // SumMASSanad is total debit minus total credit. Under 1000 in magnitude,
                        // the first net-amount article whose Debit exceeds it absorbs the gap:
                        // debits 10,000,003 against credits 10,000,000 give 3, and a 5,000 debit
                        // becomes 4,997. A gap of -2 raises that debit by 2. With no such article,
                        // or a gap of 1000 or more, amounts stay as they are.
                        decimal SumMASSanad = mSumD - mSumC;
                        if (Math.Abs(SumMASSanad) < 1000)
                        {
                            foreach (SanadradModel sarad in sanad.lstSanadrad)
                            {
                                if (sarad.GAccID == GMNetAmountAccCodeID && sarad.Debit > SumMASSanad)
                                {
                                    sarad.Debit = sarad.Debit - SumMASSanad;
                                    break;
                                }
                            }
                        }
                        // The CheckCredSanad step runs only when AHelper.SystemType is
                        // Aplus.BankE; here it receives AccountCash, which is 1.
                        if (AHelper.SystemType == Aplus.BankE)
                            SanadData.CheckCredSanad(sanad, (byte)AccountCash, connection, transaction, DatabaseName);
                        // The articles are added to the instance list LstSnd before the insert,
                        // and the whole accumulated list is converted with AHelper.ToDataSet.
                        LstSnd.AddRange(sanad.lstSanadrad);
                        DataSet dsd = AHelper.ToDataSet(LstSnd);
                        // Insert returns the new GSanadID, which the conversion call and the
                        // year-month link both need, so these steps must stay in this order.
                        sanad.GSanadID = SanadData.Insert(sanad, connection, transaction, DatabaseName);
                        SanadData.ConvertTajmieSanadByGuid(sanad.GSanadID, connection, transaction, DatabaseName);
                        // Pauses the thread for one second after every saved sanad while the
                        // transaction stays open, so twelve monthly sanads add at least twelve
                        // seconds.
                        System.Threading.Thread.Sleep(1000);
                        // Links the sanad to its period with type Kala. Year and month come from
                        // _OperDate_, so a monthly sanad for "1402/07/30" is recorded as 1402,
                        // month 7, and a yearly one as month 1; DeleteSanad_New finds the sanads
                        // to remove through these records.
                        YearMonthSanadModel year_model = new YearMonthSanadModel();
                        year_model.FinancialYear = int.Parse(_OperDate_.Substring(0, 4));
                        year_model.GSanadID = sanad.GSanadID;
                        year_model.Month = byte.Parse(_OperDate_.Substring(5, 2));
                        year_model.YearMonthSanadTypeCode = (byte)YearMonthSanadType.Kala;
                        year_model.SanadDate = operDate;
                        CalcCostDAL_New.InsertYearMonthSanad(year_model, connection, transaction, DatabaseName);
                    }
                    // Runs for every sanad date over _OperDate_..operDate, whether or not a sanad
                    // was inserted for it.
                    InternalSaleDAL.ChaneSanadByKardex(_OperDate_, operDate, connection, transaction, DatabaseName);
                }
                // With OrderOK, Update_Resid_Havale_Status runs for the whole range inside the
                // same transaction, so it is undone if the commit is never reached.
                if (OrderOK)
                    CalcCostDAL_New.Update_Resid_Havale_Status(fromDate, toDate, year, connection, transaction, DatabaseName);
                // Commit happens only after both stages; the transaction is then set to null so
                // CloseConnection receives no transaction to act on.
                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch (Exception e)
            {
                // Any exception in either stage rolls everything back, including the deletion of
                // old sanads done at the start.
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                // When bIscompleatly is false the message lists the date, item number and name,
                // inventory, operation kind, GOperID, operation number, SefareshNo and RadyabiNo
                // of the last operation assigned in the pricing loop; otherwise a fixed
                // posting-stage message is used.
                string msg = bIscompleatly ? "قیمت گذاری با موفقیت انجام شد، اما ثبت سند با مشکل مواجه شده است." : "تاریخ = '" + OperDate + "'\r\n" + "کد کالا = '" + KalaNo + "'\r\n" + "نام کالا = '" + KalaName + "'\r\n" + "انبار = '" + InvName + "'\r\n" + "عملیات = " + OperKindName + "\r\n" + "GOperID = '" + OperID.ToString() + "'\r\n" + "شماره عملیات = '" + OperNo + "'\r\n" + "سفارش = '" + SefareshNo + "'\r\n" + "ردیابی = '" + RadyabiNo + "'";
                // The new exception carries only e.Message appended to this text; the original
                // exception is not attached as InnerException, so its type and stack trace are not
                // passed on.
                throw new Exception(msg + "\r\n" + e.Message);
            }

            // Reached only on success; an empty list means no price update reported an error code.
            return lst;
        }

        /// <summary>
        /// Prepares a queued run: clears linked Kala sanads and old pricing for the range, with
        /// DeleteOldPricing and OrderSadere both true, records the operation dates under
        /// AutoInvPrice, and also the sanad dates when IsMonth is 0. Returns the value
        /// InsertOperDateList gives.
        /// </summary>
        public int InsertOperDateList_New(Guid AutoInvPrice, string fromDate, string toDate, int year, Guid GuCode,
            int IsMonth, string DatabaseName = "")
        {
            // Null connection and transaction mean these calls share no transaction opened by this
            // class, so nothing here rolls back the deletion if a later call fails.
            DeleteSanad_New(true, year, fromDate, toDate, true, GuCode, null, null, DatabaseName);
            // The year parameter is passed as given here, unlike the range method that parses it
            // from fromDate.
            int val = CalcCostDAL_New.InsertOperDateList(AutoInvPrice, fromDate, toDate, year, GuCode, null, null, DatabaseName);
            // Any IsMonth other than 0 skips recording sanad dates.
            if (IsMonth == 0)
                CalcCostDAL_New.InsertSanadDates(AutoInvPrice, fromDate, toDate, year, GuCode, null, null, DatabaseName);

            return val;
        }

        /// <summary>
        /// Processes one queued date: takes the earliest pending AutoPriceDate for GID, prices it,
        /// posts its sanad and marks it done. Each call handles at most one date, so covering a
        /// range takes one call per pending date.
        /// </summary>
        public void ClaculatePrice(Guid GID, Guid GuCode, int year, string YearDate, Guid GMNetAmountAccCodeID, int MNetSub4, int MNetSub5, int MNetSub6, Guid GMNetAmountSubDetailId, Guid GMNetAmountSubDetailId5, Guid GMNetAmountSubDetailId6, Guid GFactServiceCostAccID, int FactServiceCostSubDetail4, int FactServiceCostSubDetail5, int FactServiceCostSubDetail6, Guid GFactServiceCostSubDetailID, Guid GFactServiceCostSubDetailId5, Guid GFactServiceCostSubDetailId6, Guid GAwardAccID, int AWSub4, int AWSub5, int AWSub6, Guid GAwardSubDetailId, Guid GAwardSubDetailId5, Guid GAwardSubDetailId6, Guid GKalaInWayAccID, byte SanadType, bool OrderSadere,  bool SimplePricing, bool SefRad, bool OrderOkay, string DatabaseName = "")
        {
            // This connection serves only the lookup below and is closed before any pricing
            // starts.
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlCommand cmd1 = connection.CreateCommand();
            // Pending rows have PriceStatus 0, and TOP 1 with ORDER BY OperDate picks the
            // earliest; ordering the date text this way is chronological for fixed-width
            // yyyy/MM/dd values.
            cmd1.CommandText = "SELECT TOP 1 AutoPriceDate AS OperDate From [AutoInvPriceLog] WHERE GID = @GID And PriceStatus = 0 Order By OperDate";
            cmd1.Parameters.AddWithValue("@GID", GID);
            // ExecuteScalar returns null when no row matches; the next test then ends the call
            // with nothing done.
            object operDate = cmd1.ExecuteScalar();  
            DorsanexConnectionManager.CloseConnection(cmd1.Connection, null);
            if (operDate == null)
                return;
            // The same date is priced twice, each time in its own transaction, and the second pass
            // starts only after the first has committed.
            CalculateInvPricingByDate(year, operDate.ToString(), GID, GuCode, OrderSadere, SimplePricing, SefRad, DatabaseName);
            CalculateInvPricingByDate(year, operDate.ToString(), GID, GuCode, OrderSadere, SimplePricing, SefRad, DatabaseName);
            // Posting runs in a further transaction. If it throws, the pricing committed above
            // stays, the log row keeps PriceStatus 0, and the next call picks the same date again.
            CalculateInvPricingSanad(year, operDate.ToString(), YearDate, GID, GuCode, GMNetAmountAccCodeID, MNetSub4, MNetSub5, MNetSub6, GMNetAmountSubDetailId, GMNetAmountSubDetailId5, GMNetAmountSubDetailId6, GFactServiceCostAccID, FactServiceCostSubDetail4, FactServiceCostSubDetail5, FactServiceCostSubDetail6, GFactServiceCostSubDetailID, GFactServiceCostSubDetailId5, GFactServiceCostSubDetailId6, GAwardAccID, AWSub4, AWSub5, AWSub6, GAwardSubDetailId, GAwardSubDetailId5, GAwardSubDetailId6, GKalaInWayAccID, SanadType, OrderSadere, SimplePricing, SefRad, DatabaseName);         
            // Only a ten-character date such as "1402/07/15" is marked done, with PriceStatus 1
            // and PriceEndDate set to the server time from GetDate().
            if (operDate != null && operDate.ToString().Length == 10)
            {
                // A new connection is opened for the update because the first one was already
                // closed.
                SqlConnection connection2 = DorsanexConnectionManager.GetConnection(DatabaseName);
                SqlCommand cmd = connection2.CreateCommand();
                cmd.CommandText = "UPDATE [AutoInvPriceLog] SET PriceEndDate = GetDate(), PriceStatus = 1 WHERE GID = @GID And AutoPriceDate = @OperDate";
                cmd.Parameters.AddWithValue("@GID", GID);
                cmd.Parameters.AddWithValue("@OperDate", operDate.ToString());
                cmd.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, null);                
            }
            // With OrderOkay the status update runs for this single date after the log row is
            // marked, outside every earlier transaction.
            if (OrderOkay)
                CalcCostDAL_New.Update_Resid_Havale_Status(operDate.ToString(), operDate.ToString(), year, null, null, DatabaseName);
        }

        /// <summary>
        /// Prices the operations of one date in its own transaction and returns the distinct
        /// errors. Unlike the range method it has no sweep counter, no deletion and no posting
        /// stage, and it rethrows exceptions unchanged.
        /// </summary>
        public List<ErrorEntity> CalculateInvPricingByDate(int year, string calcOperDate, Guid GID, Guid GuCode, bool OrderSadere,
            bool SimplePricing, bool SefRad, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            List<ErrorEntity> lst = new List<ErrorEntity>();
            try
            {
                string item = calcOperDate;
                // The same selection as the range method, for a single date.
                List<SanadKalaPricingEntity> lst_operation = CalcCostDAL_New.SelectOperationByDate(item, year, OrderSadere, SefRad, connection, transaction, DatabaseName);
                // A date with no operations is rolled back, the connection closed and an empty
                // list returned, so the caller can't tell it apart from a date that priced without
                // errors.
                if (lst_operation.Count == 0)
                {
                    transaction.Rollback();
                    transaction = null;
                    DorsanexConnectionManager.CloseConnection(connection, transaction);
                    return lst;
                }
                foreach (SanadKalaPricingEntity entity in lst_operation)
                {
                    ErrorEntity err = new ErrorEntity();
                    Guid GKalaID = entity.GKalaID;
                    Guid GInvID = entity.GInvID;
                    Guid OperID = entity.GOperID;
                    int OperKindCode = entity.OperKindCode;
                    int OperKind = entity.OperKind;
                    int Filo = entity.Filo;
                    string OperNo = entity.OperNo;
                    string SefareshNo = entity.SefareshNo;
                    string RadyabiNo = entity.RadyabiNo;
                    string OperDate = item;
                    string KalaNo = entity.KalaNo;
                    string KalaName = entity.KalaName;
                    string InvName = entity.InvName;
                    string OperKindName = entity.OperKindName;
                    decimal Quantity = entity.Quantity;
                    string Descript = entity.Descript;
                    decimal KRemain = entity.KRemain;
                    // Here every kind-135 operation enters this branch whatever its code, so with
                    // Filo 10 or above it isn't priced, whereas the range method sends kind 135
                    // with codes other than 6 to the generic update.
                    if (OperKind == 135)
                    {
                        if (Filo < 10)
                        {
                            // SelectSInv supplies the inventory used in place of the operation's
                            // own, as in the range method.
                            Guid GSInvID = CalcCostDAL_New.SelectSInv(OperID, connection, transaction, DatabaseName);
                            err = CalcCostDAL_New.UpdateUnitPrice(GKalaID, GSInvID, item, OperID, OperKind, Filo, OperKindCode,
                                SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, "", KRemain, connection, transaction, DatabaseName);
                        }
                    }
                    else if (OperKind == 140)
                    {
                        // Kind 140 gated as in the range method.
                        if (Filo < 10 && OperKindCode < 10)
                            err = CalcCostDAL_New.UpdateUnitPrice_KalaAssembly(OperID, SimplePricing, SefRad, OperDate, connection, transaction, DatabaseName);
                        // With no error code the loop goes straight to the next operation,
                        // skipping bookkeeping that would have had nothing to add.
                        if (string.IsNullOrEmpty(err.ECode))
                            continue;
                    }
                    else if (OperKind == 147)
                    {
                        if (Filo < 10)
                        {
                            // The item-specific inventory from SelectBSInv replaces entity.GInvID
                            // here too.
                            Guid GBSInvID = CalcCostDAL_New.SelectBSInv(OperID, GKalaID, connection, transaction, DatabaseName);
                            err = CalcCostDAL_New.UpdateUnitPrice(GKalaID, GBSInvID, item, OperID, OperKind, Filo, OperKindCode,
                                SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, "", KRemain, connection, transaction, DatabaseName);
                        }
                    }
                    else if (OperKind == 148)
                    {
                        if (Filo < 10 && OperKindCode == 1)
                            CalcCostDAL_New.UpdateUnitPrice_BoroonSepari(OperID, item, SimplePricing, SefRad, GuCode, connection, transaction, DatabaseName);
                    }
                    else if (OperKind == 150)
                    {
                        if (Filo < 10 && OperKindCode == 1)
                            CalcCostDAL_New.UpdateUnitPrice_Production(OperID, GKalaID, GInvID, year, int.Parse(item.Substring(5, 2)),
                                SimplePricing, SefRad, GuCode, OperDate, connection, transaction, DatabaseName);
                    }
                    else if (OperKind == 151)
                    {
                        // Kind 151 again requires Filo above 10 and code 1; Filo 10 leaves it
                        // unpriced.
                        if (Filo > 10 && OperKindCode == 1)
                            CalcCostDAL_New.UpdateUnitPrice_PinpProduct(OperID, GKalaID, GInvID, year, int.Parse(item.Substring(5, 2)),
                                SimplePricing, SefRad, OperDate, connection, transaction, DatabaseName);
                    }
                    else if (OperKind == 133 && OperKindCode == 10)
                    {
                        err = CalcCostDAL_New.UpdateUnitPrice_Reciept_Enteghal(OperID, GKalaID, GInvID, SimplePricing,
                            Quantity, KRemain, connection, transaction, DatabaseName);
                    }
                    else
                    {
                        err = CalcCostDAL_New.UpdateUnitPrice(GKalaID, GInvID, item, OperID, OperKind, Filo, OperKindCode,
                            SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, Descript, KRemain, connection, transaction, DatabaseName);
                    }
                    // An error is added only if no earlier entry has the same ECode and ECode1;
                    // entries that share ECode but differ in ECode1 are kept separately.
                    if (!string.IsNullOrEmpty(err.ECode))
                    {
                        bool IsExist = false;
                        foreach (ErrorEntity item2 in lst)
                        {
                            if (err.ECode == item2.ECode && err.ECode1 == item2.ECode1)
                            {
                                IsExist = true;
                                break;
                            }
                        }
                        if (!IsExist)
                            lst.Add(err);
                    }
                }
                // Commits the updates of this one date before the method returns.
                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch (Exception)
            {
                // Rollback undoes every update of this date, and the bare throw rethrows the
                // original exception with its stack trace.
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }

            return lst;
        }

        /// <summary>
        /// Builds and saves the sanad for a single date in its own transaction. It follows the
        /// posting stage of CalculateInvPricing_New with these differences: dates come from
        /// SpilitSanadDate with FromSilent true, award rows skip the receipt-status test, TaG rows
        /// are also posted, and CheckCredSanad gets AccState.All.
        /// </summary>
        public void CalculateInvPricingSanad(int year, string calcOperDate, string YearDate, Guid GID, Guid GuCode, Guid GMNetAmountAccCodeID, int MNetSub4, int MNetSub5, int MNetSub6, Guid GMNetAmountSubDetailId, Guid GMNetAmountSubDetailId5, Guid GMNetAmountSubDetailId6, Guid GFactServiceCostAccID, int FactServiceCostSubDetail4, int FactServiceCostSubDetail5, int FactServiceCostSubDetail6, Guid GFactServiceCostSubDetailID, Guid GFactServiceCostSubDetailId5, Guid GFactServiceCostSubDetailId6, Guid GAwardAccID, int AWSub4, int AWSub5, int AWSub6, Guid GAwardSubDetailId, Guid GAwardSubDetailId5, Guid GAwardSubDetailId6, Guid GKalaInWayAccID, byte SanadType, bool OrderSadere, bool SimplePricing, bool SefRad, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            List<SanadradModel> LstSanadrad = new List<SanadradModel>();
            // Called before the try and without the transaction; the year is cut from
            // calcOperDate. With FromSilent true only a period end equal to calcOperDate is kept,
            // so for monthly sanads "1402/07/30" yields that date while "1402/07/15" yields none
            // and no sanad is built.
            List<string> lstSanadDate = this.SpilitSanadDate(calcOperDate, calcOperDate, int.Parse(calcOperDate.Substring(0, 4)), YearDate, SanadType, true, null, null, DatabaseName);
            try
            {
                foreach (string item in lstSanadDate)
                {
                    string operDate = item;
                    // _OperDate_ is the first day of the period: "1402/12/29" becomes "1402/12/01"
                    // for SanadType 0 and "1402/01/01" for SanadType 2.
                    string _OperDate_ = item;
                    if (SanadType == 0)
                        _OperDate_ = item.Substring(0, 8) + "01";
                    else if (SanadType == 2)
                        _OperDate_ = item.Substring(0, 5) + "01/01";
                    // The operation list is read with a null connection and transaction, so it
                    // doesn't use the transaction opened above; every other read in this loop
                    // does.
                    DataSet ds = CalcCostDAL_New.SelectOperationForSanad(_OperDate_, operDate, OrderSadere, null, null, DatabaseName);
                    // Same period label rules as in the range method.
                    string MonthName = GetMonthName(item, SanadType);

                    /***********************  save OperationStockAccSanaded   ******************************/
                    OrderStockToSanadradBLL _branch = new OrderStockToSanadradBLL();
                    // The header fields match those of the range method, including OperationSptinv
                    // and the "0" number and status values.
                    SanadModel sanad = new SanadModel();
                    sanad.SanadID = 0;
                    sanad.GSanadID = new Guid();
                    sanad.Count = 1;
                    sanad.CreatedBy = GuCode;
                    sanad.CreatedDate = AHelper.ToShamsi(System.DateTime.Now);
                    sanad.LastUpdatedDate = "";
                    sanad.OkDate = "";
                    sanad.FinancialYear = year;
                    sanad.GOperID = new Guid();
                    sanad.OperKind = (byte)Operation.OperationSptinv;
                    sanad.SanadNo = "0";
                    sanad.Status = "0";
                    sanad.OperNo = "0";
                    sanad.SanadDate = operDate;
                    sanad.SanadDesc = "قیمت تمام شده انبار، " + MonthName;

                    // Inventories are reloaded for each date through the open transaction.
                    List<InvModel> lst_inv = InvDAL.SelectAll(new Guid(), connection, transaction, DatabaseName); ;
                    // As in the range method, one inv serves all rows of the date, so an unmatched
                    // GInvID keeps an earlier inventory.
                    InvModel inv = new InvModel();

                    DataTable dt = ds.Tables[0];
                    // Rows are dispatched on OperKind, then OperKindCode, with the same branches
                    // as the range method plus TaG.
                    foreach (DataRow row in dt.Rows)
                    {
                        /***********************  برگشت از فروش  *********************/
                        if (int.Parse(row["OperKind"].ToString()) == (int)Operation.SaleFactor)
                        {
                            // Physical returns: debit the inventory, credit the net-amount
                            // account, both for GetSumPrice of the operation.
                            if (int.Parse(row["OperKindCode"].ToString()) == (int)FactorSaleTypeCode.ReturnPhysical)
                            {
                                foreach (InvModel invItem in lst_inv)
                                {
                                    if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                    {
                                        inv = invItem;
                                        break;
                                    }
                                }
                                // A zero or negative total adds nothing for the row.
                                decimal Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    // Net-amount credit with its three sub-detail modes, 1 for the
                                    // IDs passed in and 2 for the row's GSubDetailID.
                                    oSanadrad.GAccID = GMNetAmountAccCodeID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (MNetSub4 == 1)
                                        oSanadrad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (MNetSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (MNetSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            //**************** Award Factor *******************

                            if (int.Parse(row["OperKindCode"].ToString()) == (int)FactorSaleTypeCode.AwardFactor)
                            {
                                // Award rows here get their pair without the receipt-stock status
                                // test used in the range method, so every award row with a
                                // positive total is posted.
                                foreach (InvModel invItem in lst_inv)
                                {
                                    if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                    {
                                        inv = invItem;
                                        break;
                                    }
                                }
                                // Award total for this operation in the matched inventory.
                                decimal Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    // Award account credit; e.g. AWSub4 = 1, AWSub5 = 0, AWSub6 =
                                    // 2 give GAwardSubDetailId, an empty second level, and the
                                    // row's GSubDetailID on the third.
                                    oSanadrad.GAccID = GAwardAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (AWSub4 == 1)
                                        oSanadrad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (AWSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (AWSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();

                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }

                        }
                        /***********************  فروش  *********************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.PNR_Sale)
                        {
                            // The row's inventory is matched once before the OperKindCode
                            // branches.
                            foreach (InvModel invItem in lst_inv)
                            {
                                if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                {
                                    inv = invItem;
                                    break;
                                }
                            }
                            decimal Price = 0;
                            // Sale example: GetSumPrice(false) of 8,000 and GetSumPrice(true) of
                            // 500 add four articles, net-amount debit 8,000, inventory credit
                            // 8,000, award debit 500 and inventory credit 500.
                            if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.Sale)
                            {
                                Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, false, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = GMNetAmountAccCodeID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (MNetSub4 == 1)
                                        oSanadrad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (MNetSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (MNetSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                // The award total replaces Price; the earlier total has already
                                // been posted, so nothing is lost.
                                Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, true, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = GAwardAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (AWSub4 == 1)
                                        oSanadrad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (AWSub5 == 1)
                                        oSanadrad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (AWSub6 == 1)
                                        oSanadrad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            /*********** خدمات *****************/
                            else if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.Service)
                            {
                                // Service goods go to the service cost account against the
                                // inventory, as in the range method.
                                Price = CalcCostDAL_New.GetSumPrice(new Guid(row["GOperID"].ToString()), inv.GInvID, false, connection, transaction, DatabaseName);
                                if (Price > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = GFactServiceCostAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid();
                                    oSanadrad.GSubDetailID5 = new Guid();
                                    oSanadrad.GSubDetailID6 = new Guid();
                                    //تفصیلی سوم
                                    if (FactServiceCostSubDetail4 == 1)
                                        oSanadrad.GSubDetailID = GFactServiceCostSubDetailID;
                                    else if (FactServiceCostSubDetail4 == 2)
                                        oSanadrad.GSubDetailID = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی چهارم
                                    if (FactServiceCostSubDetail5 == 1)
                                        oSanadrad.GSubDetailID5 = GFactServiceCostSubDetailId5;
                                    else if (FactServiceCostSubDetail5 == 2)
                                        oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailID"].ToString());
                                    //تفصیلی پنجم
                                    if (FactServiceCostSubDetail6 == 1)
                                        oSanadrad.GSubDetailID6 = GFactServiceCostSubDetailId6;
                                    else if (FactServiceCostSubDetail6 == 2)
                                        oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailID"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = Price;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }

                            }
                            /*********** حواله صادره *****************/
                            else if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.Havalee)
                            {
                                // Without OrderSadere this code adds nothing.
                                if (OrderSadere)
                                {
                                    IDataReader dr = CalcCostDAL_New.SelectOrderStockItems(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()), connection,
                                        transaction, DatabaseName);
                                    SanadradModel oSanadrad = new SanadradModel();
                                    while (dr.Read())
                                    {
                                        // Line amounts below 1 are skipped; e.g. 0.9 adds neither
                                        // a debit nor to the credited total.
                                        decimal df = decimal.Parse(dr["QfiPrice"].ToString());
                                        if (df < 1)
                                            continue;
                                        Price = Price + df;
                                        oSanadrad = new SanadradModel();
                                        //اگر کالا حساب دارد حساب انبار مجازی باید باشد.
                                        if (dr["GAccID"] != null)
                                            oSanadrad.GAccID = GKalaInWayAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        // First sub-detail level: GSubDetailID4 when present, else
                                        // GTafzilID; this text must parse as a GUID.
                                        if (dr["GSubDetailID4"] != System.DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr["GSubDetailID4"].ToString());
                                        else
                                            oSanadrad.GSubDetailID = new Guid(dr["GTafzilID"].ToString());
                                        if (dr["GSubDetailID5"] != System.DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                                        if (dr["GSubDetailID6"] != System.DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = df;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    // The reader is closed before the closing credit so the
                                    // connection can run further commands.
                                    dr.Close();
                                    // The single inventory credit equals the sum of the line
                                    // debits added above.
                                    if (Price > 0)
                                    {
                                        oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = Price;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                            /*********** خرید مرجوعی *****************/
                            else if (int.Parse(row["OperKindCode"].ToString()) == (int)InternalSaleEnum.RetBuy)
                            {
                                // Return-to-supplier rows only call ChangeRetBuySanad when the two
                                // totals differ; they add no articles.
                                IDataReader dr = CalcCostDAL_New.SelectOrderStockItems_RetBuy(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                                decimal MRow = 0;
                                decimal SRow = 0;
                                if (dr.Read())
                                {
                                    MRow = decimal.Parse(dr["MasterQFiPrice"].ToString());
                                    SRow = decimal.Parse(dr["QfiPrice"].ToString());
                                }
                                dr.Close();
                                if (MRow != SRow)
                                    OrderStockDAL.ChangeRetBuySanad(new Guid(row["GOperID"].ToString()), MRow, SRow, connection, transaction, DatabaseName);
                            }
                            /***********************  سایر  *******************************/
                            else
                            {
                                // Other codes: line debits to each line's own account and one
                                // inventory credit for their sum.
                                IDataReader dr = CalcCostDAL_New.SelectOrderStockItems(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()), connection,
                                        transaction, DatabaseName);
                                SanadradModel oSanadrad = new SanadradModel();
                                while (dr.Read())
                                {
                                    decimal oDF = decimal.Parse(dr["QfiPrice"].ToString());
                                    if (oDF < 1)
                                        continue;
                                    Price += oDF;
                                    oSanadrad = new SanadradModel();
                                    // Lines with DBNull accounts keep the model's default account.
                                    if (dr["GAccID"] != System.DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr["GAccID"].ToString());
                                    oSanadrad.GSerialID = new Guid();
                                    if (dr["GSubDetailID4"] != System.DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr["GSubDetailID4"].ToString());
                                    if (dr["GSubDetailID5"] != System.DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                                    if (dr["GSubDetailID6"] != System.DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = oDF;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده حواله " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                dr.Close();
                                // e.g. lines of 250 and 750 give one credit of 1,000.
                                if (Price > 0)
                                {
                                    oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = Price;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده حواله " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                        }
                        /***********************  انتقال به رسید  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.Entecaal_Resid)
                        {
                            // Transfer-to-receipt: one article per price row, a debit of vp when
                            // vp is positive, otherwise a credit of sp.
                            decimal VPrice = 0;
                            bool bIsV = false;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        bIsV = true;
                                        VPrice = decimal.Parse(row1["vp"].ToString());
                                    }
                                    else
                                    {
                                        bIsV = false;
                                        VPrice = decimal.Parse(row1["sp"].ToString());
                                    }
                                    // The outer row's GInvID selects the inventory for every price
                                    // row.
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    if (bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = VPrice;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انتقال بین انبار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    if (!bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = VPrice;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انتقال بین انبار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                        }
                        /***********************  ارسال کالا به پیمانکار  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.ErsalBeePymankar)
                        {
                            // Sends to a contractor use the same vp-or-sp choice; e.g. vp 120
                            // gives a debit of 120 whatever sp holds.
                            decimal VPrice = 0;
                            bool bIsV = false;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        bIsV = true;
                                        VPrice = decimal.Parse(row1["vp"].ToString());
                                    }
                                    else
                                    {
                                        bIsV = false;
                                        VPrice = decimal.Parse(row1["sp"].ToString());
                                    }
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    if (bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = VPrice;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    if (!bIsV && VPrice > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = VPrice;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                        }
                        /***********************  مونتاژ و برش به کالا  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.Assembly)
                        {
                            // Assembly: vp and sp are tested separately, so one row may add both a
                            // debit and a credit.
                            decimal credit = 0;
                            decimal debit = 0;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        debit = decimal.Parse(row1["vp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = debit;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    if (decimal.Parse(row1["sp"].ToString()) > 0)
                                    {
                                        credit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = credit;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                        }
                        /********** انبارگردانی  *******************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.TaG)
                        {
                            // TaG rows, posted only in this method. POVR takes vp and POOZSR takes
                            // sp; vp above 0 debits the inventory and credits its GKasrAccID
                            // account, and sp above 0 does the reverse. E.g. vp 200 and sp 0 give
                            // inventory debit 200 and GKasrAccID credit 200.
                            decimal POVR, POOZR, POOZSR;
                            POOZSR = 0;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    POVR = decimal.Parse(row1["vp"].ToString());
                                    POOZSR = decimal.Parse(row1["sp"].ToString());
                                    // The inventory comes from the outer row and supplies both the
                                    // stock account and the GKasr account with their sub-details.
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    // Each positive vp adds a balanced pair, so TaG rows leave the
                                    // sanad's balance unchanged.
                                    if (POVR > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = POVR;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);

                                        oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GKasrAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GKasrTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GKasrTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GKasrTafzilID6;
                                        oSanadrad.Credit = POVR;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                    // A positive sp adds the reverse pair: debit GKasrAccID,
                                    // credit the inventory.
                                    if (POOZSR > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GKasrAccID;
                                        oSanadrad.GSubDetailID = inv.GKasrTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GKasrTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GKasrTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = POOZSR;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);

                                        oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = POOZSR;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                    }
                                }
                            }
                        }
                        /***********************  تولید به کالا  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.ProductionToKala)
                        {
                            // Production-to-item: totals are named in reverse, SumCredit taking
                            // article debits and SumDebit article credits.
                            decimal credit = 0;
                            decimal debit = 0;
                            decimal SumCredit = 0;
                            decimal SumDebit = 0;
                            DataSet ds1 = CalcCostDAL_New.GetTransferPrice(new Guid(row["GOperID"].ToString()), new Guid(row["GInvID"].ToString()),
                                connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    
                                    if (decimal.Parse(row1["sp"].ToString()) > 0)
                                    {
                                        credit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = credit;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (decimal.Parse(row1["sp"].ToString()) > 0)
                                    {
                                        debit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = debit;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                decimal Payment1 = 0;
                                decimal Payment2 = 0;
                                decimal PaymentPymankar = 0;
                                bool IsPaymankar = false;
                                // Materials total and payment figures for the operation, using the
                                // year and the month of operDate, e.g. 12 for "1402/12/29".
                                decimal IsSumMatrialForProduct = CalcCostDAL_New.GetSumMaterialsForProduct(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                                CalcCostDAL_New.CalculatePaymentForProduct(new Guid(row["GOperID"].ToString()), ref Payment1, ref Payment2,
                                    ref IsPaymankar, ref PaymentPymankar, year, int.Parse(operDate.Substring(5, 2)),
                                    connection, transaction, DatabaseName);
                                // Settings come from the first row of SelectIndustrySanadSetting;
                                // without a row no cost articles are added.
                                IDataReader dr1 = CalcCostDAL_New.SelectIndustrySanadSetting(connection, transaction, DatabaseName);
                                if (dr1.Read())
                                {
                                    /* جذب شده پیمانکار */
                                    if (IsPaymankar && PaymentPymankar > 0)
                                    {
                                        // Contractor wages credited to GAbsPaymankar only when
                                        // IsPaymankar is set and the amount is positive.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsPaymankarAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymankarAccId"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymankarSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymankarSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymankarSubDetailId6"].ToString());
                                        oSanadrad.Credit = PaymentPymankar;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    /* جذب شده */
                                    if (!IsPaymankar && Payment1 > 0)
                                    {
                                        // Non-contractor wages credited to GAbsPayment.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsPaymentAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymentAccId"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymentSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymentSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymentSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment1;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (!IsPaymankar && Payment2 > 0)
                                    {
                                        // Non-contractor overhead credited to GAbsHead.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsHeadAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsHeadAccId"].ToString());
                                        if (dr1["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsHeadSubDetailId4"].ToString());
                                        if (dr1["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsHeadSubDetailId5"].ToString());
                                        if (dr1["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsHeadSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment2;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "سربار جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (IsSumMatrialForProduct > 0)
                                    {
                                        // Materials pair: debit GIngCost, credit GAbsMaterial for
                                        // the same amount.
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GIngCostAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GIngCostAccId"].ToString());
                                        if (dr1["GIngCostSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GIngCostSubDetailId4"].ToString());
                                        if (dr1["GIngCostSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GIngCostSubDetailId5"].ToString());
                                        if (dr1["GIngCostSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GIngCostSubDetailId6"].ToString());
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = IsSumMatrialForProduct;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "هزینه مواد مصرفی در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;

                                        oSanadrad = new SanadradModel();
                                        if (dr1["GAbsMaterialAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsMaterialAccId"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsMaterialSubDetailId4"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsMaterialSubDetailId5"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsMaterialSubDetailId6"].ToString());
                                        oSanadrad.Credit = IsSumMatrialForProduct;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "مواد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                // The reader is closed whether or not it had a row.
                                dr1.Close();
                            }
                        }
                        /***********************  خدمات تولید  ************************/
                        else if (int.Parse(row["OperKind"].ToString()) == (int)Operation.ProductionKhadamat)
                        {
                            // Production-service rows: price rows carry their own GInvID, and
                            // totals feed a closing article for the operation.
                            DataSet ds1 = CalcCostDAL_New.GetProductionPrice(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                            if (ds1 != null || ds1.Tables.Count > 0)
                            {
                                decimal SumCredit = 0;
                                decimal SumDebit = 0;
                                DataTable dt1 = ds1.Tables[0];
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    foreach (InvModel invItem in lst_inv)
                                    {
                                        if (invItem.GInvID == new Guid(row1["GInvID"].ToString()))
                                        {
                                            inv = invItem;
                                            break;
                                        }
                                    }
                                    // vp is debited to the price row's inventory.
                                    if (decimal.Parse(row1["vp"].ToString()) > 0)
                                    {
                                        decimal credit = decimal.Parse(row1["vp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSerialID = new Guid();
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = credit;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    // sp is credited to the same inventory.
                                    if (decimal.Parse(row1["sp"].ToString()) > 0)
                                    {
                                        decimal debit = decimal.Parse(row1["sp"].ToString());
                                        SanadradModel oSanadrad = new SanadradModel();
                                        oSanadrad.GAccID = inv.GAccID;
                                        oSanadrad.GSubDetailID = inv.GTafzilID;
                                        oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        oSanadrad.Credit = debit;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                decimal Payment1 = 0;
                                decimal Payment2 = 0;
                                decimal PaymentPymankar = 0;
                                bool IsPaymankar = false;
                                decimal IsSumMatrialForProduct = CalcCostDAL_New.GetSumMaterialsForProduct(new Guid(row["GOperID"].ToString()),
                                    connection, transaction, DatabaseName);
                                CalcCostDAL_New.CalculatePaymentForProduct(new Guid(row["GOperID"].ToString()), ref Payment1, ref Payment2,
                                    ref IsPaymankar, ref PaymentPymankar, year, int.Parse(operDate.Substring(5, 2)),
                                    connection, transaction, DatabaseName);
                                // A new settings reader for every production-service row.
                                IDataReader dr1 = CalcCostDAL_New.SelectIndustrySanadSetting(connection, transaction, DatabaseName);
                                if (dr1.Read())
                                {
                                    /* جذب شده پیمانکار */
                                    if (IsPaymankar && PaymentPymankar > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsPaymankarAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymankarAccId"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymankarSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymankarSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymankarSubDetailId6"].ToString());
                                        oSanadrad.Credit = PaymentPymankar;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    /* جذب شده */
                                    if (!IsPaymankar && Payment1 > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsPaymentAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsPaymentAccId"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymentSubDetailId4"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymentSubDetailId5"].ToString());
                                        if (dr1["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymentSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment1;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "دستمزد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (!IsPaymankar && Payment2 > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GAbsHeadAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsHeadAccId"].ToString());
                                        if (dr1["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsHeadSubDetailId4"].ToString());
                                        if (dr1["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsHeadSubDetailId5"].ToString());
                                        if (dr1["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsHeadSubDetailId6"].ToString());
                                        oSanadrad.Credit = Payment2;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "سربار جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                    if (IsSumMatrialForProduct > 0)
                                    {
                                        SanadradModel oSanadrad = new SanadradModel();
                                        if (dr1["GIngCostAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GIngCostAccId"].ToString());
                                        if (dr1["GIngCostSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GIngCostSubDetailId4"].ToString());
                                        if (dr1["GIngCostSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GIngCostSubDetailId5"].ToString());
                                        if (dr1["GIngCostSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GIngCostSubDetailId6"].ToString());
                                        oSanadrad.Credit = 0;
                                        oSanadrad.Debit = IsSumMatrialForProduct;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "هزینه مواد مصرفی در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;

                                        oSanadrad = new SanadradModel();
                                        if (dr1["GAbsMaterialAccId"] != DBNull.Value)
                                            oSanadrad.GAccID = new Guid(dr1["GAbsMaterialAccId"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            oSanadrad.GSubDetailID = new Guid(dr1["GAbsMaterialSubDetailId4"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsMaterialSubDetailId5"].ToString());
                                        if (dr1["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsMaterialSubDetailId6"].ToString());
                                        oSanadrad.Credit = IsSumMatrialForProduct;
                                        oSanadrad.Debit = 0;
                                        oSanadrad.CurrencyPrice = 0;
                                        oSanadrad.CurrencyRate = 0;
                                        oSanadrad.GCurrencyTypeID = new Guid();
                                        oSanadrad.CurrencyTypeName = "";
                                        oSanadrad.Description = "مواد جذب شده در تولید " + MonthName;
                                        oSanadrad.PriceType = 0;
                                        oSanadrad.GSanadID = new Guid();
                                        sanad.lstSanadrad.Add(oSanadrad);
                                        SumCredit += oSanadrad.Debit;
                                        SumDebit += oSanadrad.Credit;
                                    }
                                }
                                dr1.Close();
                                // Closing article on the row's own account: e.g. debits 900 and
                                // credits 1,500 give a debit of 600; debits 2,000 and credits
                                // 1,500 give a credit of 500.
                                if (SumCredit - SumDebit != 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    // GAccId and the sub-detail columns must hold GUID text here,
                                    // or the parse throws and the transaction is rolled back.
                                    oSanadrad.GAccID = new Guid(row["GAccId"].ToString());
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = new Guid(row["GSubDetailId"].ToString());
                                    oSanadrad.GSubDetailID5 = new Guid(row["GSubDetailId5"].ToString());
                                    oSanadrad.GSubDetailID6 = new Guid(row["GSubDetailId6"].ToString());
                                    oSanadrad.Credit = (SumDebit - SumCredit) < 0 ? Math.Abs(SumDebit - SumCredit) : 0;
                                    oSanadrad.Debit = (SumCredit - SumDebit) < 0 ? Math.Abs(SumCredit - SumDebit) : 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده خدمات تولید " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                    SumCredit += oSanadrad.Debit;
                                    SumDebit += oSanadrad.Credit;
                                }
                            }
                        }

                    }
                    // توسعه محصول
                    SanadradModel oSanadradAssembly = GetKalaAssemblyArticle(year, _OperDate_, operDate, MonthName,
                         connection, transaction, DatabaseName);
                    // The assembly difference article is added only when an account was assigned
                    // to it.
                    if (oSanadradAssembly.GAccID != new Guid())
                        sanad.lstSanadrad.Add(oSanadradAssembly);

                    // ارسال کالا به پیمانکار جذب شد
                    List<SanadradModel> lstKalaFromPymankar =
                        GetKalaFromPymankarArticle(_OperDate_, operDate, MonthName, connection, transaction, DatabaseName);
                    // Contractor articles from the data layer are appended unchanged.
                    foreach (SanadradModel article in lstKalaFromPymankar)
                        sanad.lstSanadrad.Add(article);

                    // تکمیل محصول
                    DataSet ds_TaKala = CalcCostDAL_New.SelectForSanadPinpProduct(_OperDate_, operDate,
                            connection, transaction, DatabaseName);
                    // Only Tables[0] of the selection is read.
                    DataTable dt_Takala = ds_TaKala.Tables[0];
                    foreach (DataRow row in dt_Takala.Rows)
                    {
                        decimal debit = 0;
                        decimal credit = 0;
                        DataSet ds1 = CalcCostDAL_New.GetProductionPrice(new Guid(row["GOperID"].ToString()), connection, transaction, DatabaseName);
                        if (ds1 != null || ds1.Tables.Count > 0)
                        {
                            DataTable dt1 = ds1.Tables[0];
                            foreach (DataRow row1 in dt1.Rows)
                            {
                                // vp becomes a debit and sp a credit on each price row's
                                // inventory.
                                debit = decimal.Parse(row1["vp"].ToString());
                                credit = decimal.Parse(row1["sp"].ToString());
                                foreach (InvModel invItem in lst_inv)
                                {
                                    if (invItem.GInvID == new Guid(row1["GInvID"].ToString()))
                                    {
                                        inv = invItem;
                                        break;
                                    }
                                }
                                if (debit > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSerialID = new Guid();
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = debit;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                if (credit > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    oSanadrad.GAccID = inv.GAccID;
                                    oSanadrad.GSubDetailID = inv.GTafzilID;
                                    oSanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    oSanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    oSanadrad.Credit = credit;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            decimal Payment1 = 0;
                            decimal Payment2 = 0;
                            // Materials total and both payments from the data layer; there is no
                            // contractor case here.
                            decimal IsSumMatrialForProduct = CalcCostDAL_New.GetSumPriceForPinpProduct(new Guid(row["GOperID"].ToString()), ref Payment1,
                                ref Payment2, connection, transaction, DatabaseName);
                            IDataReader dr1 = CalcCostDAL_New.SelectIndustrySanadSetting(connection, transaction, DatabaseName);
                            if (dr1.Read())
                            {
                                // Positive Payment1 is credited to GAbsPayment.
                                if (Payment1 > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    if (dr1["GAbsPaymentAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GAbsPaymentAccId"].ToString());
                                    if (dr1["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GAbsPaymentSubDetailId4"].ToString());
                                    if (dr1["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsPaymentSubDetailId5"].ToString());
                                    if (dr1["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsPaymentSubDetailId6"].ToString());
                                    oSanadrad.Credit = Payment1;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "دستمزد جذب شده در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                // Positive Payment2 is credited to GAbsHead.
                                if (Payment2 > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    if (dr1["GAbsHeadAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GAbsHeadAccId"].ToString());
                                    if (dr1["GAbsHeadSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GAbsHeadSubDetailId4"].ToString());
                                    if (dr1["GAbsHeadSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsHeadSubDetailId5"].ToString());
                                    if (dr1["GAbsHeadSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsHeadSubDetailId6"].ToString());
                                    oSanadrad.Credit = Payment2;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "سربار جذب شده در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                                // Materials pair as in the production branches.
                                if (IsSumMatrialForProduct > 0)
                                {
                                    SanadradModel oSanadrad = new SanadradModel();
                                    if (dr1["GIngCostAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GIngCostAccId"].ToString());
                                    if (dr1["GIngCostSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GIngCostSubDetailId4"].ToString());
                                    if (dr1["GIngCostSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GIngCostSubDetailId5"].ToString());
                                    if (dr1["GIngCostSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GIngCostSubDetailId6"].ToString());
                                    oSanadrad.Credit = 0;
                                    oSanadrad.Debit = IsSumMatrialForProduct;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "هزینه مواد مصرفی در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);

                                    oSanadrad = new SanadradModel();
                                    if (dr1["GAbsMaterialAccId"] != DBNull.Value)
                                        oSanadrad.GAccID = new Guid(dr1["GAbsMaterialAccId"].ToString());
                                    if (dr1["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                        oSanadrad.GSubDetailID = new Guid(dr1["GAbsMaterialSubDetailId4"].ToString());
                                    if (dr1["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                        oSanadrad.GSubDetailID5 = new Guid(dr1["GAbsMaterialSubDetailId5"].ToString());
                                    if (dr1["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                        oSanadrad.GSubDetailID6 = new Guid(dr1["GAbsMaterialSubDetailId6"].ToString());
                                    oSanadrad.Credit = IsSumMatrialForProduct;
                                    oSanadrad.Debit = 0;
                                    oSanadrad.CurrencyPrice = 0;
                                    oSanadrad.CurrencyRate = 0;
                                    oSanadrad.GCurrencyTypeID = new Guid();
                                    oSanadrad.CurrencyTypeName = "";
                                    oSanadrad.Description = "مواد جذب شده در تکمیل محصول " + MonthName;
                                    oSanadrad.PriceType = 0;
                                    oSanadrad.GSanadID = new Guid();
                                    sanad.lstSanadrad.Add(oSanadrad);
                                }
                            }
                            dr1.Close();
                        }
                    }
                    // Saved only when the date produced articles.
                    if (sanad.lstSanadrad.Count > 0)
                    {
                        decimal mSumC = 0;
                        decimal mSumD = 0;
                        foreach (SanadradModel sarad in sanad.lstSanadrad)
                        {
                            // Half-to-even rounding to whole units, e.g. 2.5 becomes 2 and 3.5
                            // becomes 4.
                            sarad.Credit = Math.Round(sarad.Credit);
                            sarad.Debit = Math.Round(sarad.Debit);
                            mSumC += sarad.Credit;
                            mSumD += sarad.Debit;
                        }
                        // A gap under 1000 is absorbed by the first net-amount article whose Debit
                        // exceeds it; e.g. a gap of 7 turns a 12,000 debit into 11,993.
                        decimal SumMASSanad = mSumD - mSumC;
                        if (Math.Abs(SumMASSanad) < 1000)
                        {
                            foreach (SanadradModel sarad in sanad.lstSanadrad)
                            {
                                if (sarad.GAccID == GMNetAmountAccCodeID && sarad.Debit > SumMASSanad)
                                {
                                    sarad.Debit -= SumMASSanad;
                                    break;
                                }
                            }
                        }


                        // Here CheckCredSanad receives (byte)AccState.All rather than the
                        // AccountCash value the range method passes.
                        if (AHelper.SystemType == Aplus.BankE)
                            SanadData.CheckCredSanad(sanad, (byte)AccState.All, connection, transaction, DatabaseName);
                        // Articles are again added to the instance list LstSnd, so one object that
                        // posts many dates keeps them all.
                        LstSnd.AddRange(sanad.lstSanadrad);
                        DataSet dsd = AHelper.ToDataSet(LstSnd);
                        // The returned GSanadID is required by the conversion call and the
                        // year-month link that follow.
                        sanad.GSanadID = SanadData.Insert(sanad, connection, transaction, DatabaseName);
                        SanadData.ConvertTajmieSanadByGuid(sanad.GSanadID, connection, transaction, DatabaseName);
                        // One-second pause after each saved sanad while the transaction is open.
                        System.Threading.Thread.Sleep(1000);
                        YearMonthSanadModel year_model = new YearMonthSanadModel();
                        // Year and month of the link come from _OperDate_, so a yearly sanad for
                        // "1402/12/29" is recorded as 1402, month 1.
                        year_model.FinancialYear = int.Parse(_OperDate_.Substring(0, 4));
                        year_model.GSanadID = sanad.GSanadID;
                        year_model.Month = byte.Parse(_OperDate_.Substring(5, 2));
                        year_model.YearMonthSanadTypeCode = (byte)YearMonthSanadType.Kala;
                        year_model.SanadDate = operDate;
                        CalcCostDAL_New.InsertYearMonthSanad(year_model, connection, transaction, DatabaseName);
                    }
                    // Runs for every period end, even when no sanad was inserted.
                    InternalSaleDAL.ChaneSanadByKardex(_OperDate_, operDate, connection, transaction, DatabaseName);
                }
                // Commit once every date in lstSanadDate is posted.
                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch (Exception e)
            {
                // A failure rolls back every sanad of this call; pricing committed by
                // CalculateInvPricingByDate is not affected.
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                // The bare throw keeps the original exception and its stack trace, unlike the
                // range method, which wraps only the message.
                throw;
            }
        }

        /// <summary>
        /// Delegates to SanadKalaData.UpdateUnitPrice with no connection or transaction from this
        /// class.
        /// </summary>
        public void UpdateUnitPrice(string DatabaseName = "")
        { SanadKalaData.UpdateUnitPrice(null, null, DatabaseName); }

        /// <summary>
        /// Thin wrapper that returns the data layer's article list for FromDate..ToDate, passing
        /// MonthName and the caller's connection and transaction through.
        /// </summary>
        private List<SanadradModel> GetKalaFromPymankarArticle(string FromDate, string ToDate, string MonthName, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return CalcCostDAL_New.GetKalaFromPymankar(FromDate, ToDate, MonthName, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Builds at most one article for the period's assembly difference. Assembly prices and the
        /// year's earned/cost settings must both be present, and only the first row of each is
        /// used. vp above sp credits the difference to GEarnedAccID; sp above vp debits it to
        /// GCostAccID; equal values return a model with no account. E.g. vp 5,000 and sp 4,200 give
        /// a credit of 800.
        /// </summary>
        private SanadradModel GetKalaAssemblyArticle(int year, string FromDate, string ToDate, string MonthName, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            SanadradModel oSanadradAssembly = new SanadradModel();
            DataSet dsass = CalcCostDAL_New.GetAssemblyPrice(year, FromDate, ToDate, SqlCon, SqlTran, DatabaseName);
            DataSet dsEarnCostGValue = CalcCostDAL_New.GetEarnCostGlobalValue(year, SqlCon, SqlTran, DatabaseName);
            // Assembly prices are checked only for having a table, while the settings must also
            // have a row.
            if (dsass != null && dsass.Tables.Count > 0 && dsEarnCostGValue != null && dsEarnCostGValue.Tables.Count > 0 && dsEarnCostGValue.Tables[0].Rows.Count > 0)
            {
                DataTable dtAss = dsass.Tables[0];
                DataRow dr1 = dtAss.Rows[0];
                DataTable dtvEarnCostGValue = dsEarnCostGValue.Tables[0];
                DataRow drvEarnCostGValue1 = dtvEarnCostGValue.Rows[0];
                // credit holds vp and debit holds sp, so the tests below compare vp with sp.
                decimal credit = decimal.Parse(dr1["vp"].ToString());
                decimal debit = decimal.Parse(dr1["sp"].ToString());
                // The difference is posted to one side only, never both.
                if (credit - debit > 0)
                {
                    // The earned account and sub-details are parsed from settings text, which must
                    // be valid GUIDs.
                    oSanadradAssembly.GAccID = new Guid(drvEarnCostGValue1["GEarnedAccID"].ToString());
                    oSanadradAssembly.GSerialID = new Guid();
                    oSanadradAssembly.GSubDetailID = new Guid(drvEarnCostGValue1["GEarnedSubDetailId"].ToString());
                    oSanadradAssembly.GSubDetailID5 = new Guid(drvEarnCostGValue1["GEarnedSubDetailId5"].ToString());
                    oSanadradAssembly.GSubDetailID6 = new Guid(drvEarnCostGValue1["GEarnedSubDetailId6"].ToString());
                    oSanadradAssembly.Credit = credit - debit;
                    oSanadradAssembly.Debit = 0;
                    oSanadradAssembly.CurrencyPrice = 0;
                    oSanadradAssembly.CurrencyRate = 0;
                    oSanadradAssembly.GCurrencyTypeID = new Guid();
                    oSanadradAssembly.CurrencyTypeName = "";
                    oSanadradAssembly.Description = "سایر درآمدهای ناشی از برش کالا " + MonthName;
                    oSanadradAssembly.PriceType = 0;
                    oSanadradAssembly.GSanadID = new Guid();
                }
                else if (debit - credit > 0)
                {
                    // The cost account is used when sp exceeds vp; e.g. vp 3,000 and sp 3,450 give
                    // a debit of 450.
                    oSanadradAssembly.GAccID = new Guid(drvEarnCostGValue1["GCostAccID"].ToString());
                    oSanadradAssembly.GSerialID = new Guid();
                    oSanadradAssembly.GSubDetailID = new Guid(drvEarnCostGValue1["GCostSubDetailId"].ToString());
                    oSanadradAssembly.GSubDetailID5 = new Guid(drvEarnCostGValue1["GCostSubDetailId5"].ToString());
                    oSanadradAssembly.GSubDetailID6 = new Guid(drvEarnCostGValue1["GCostSubDetailId6"].ToString());
                    oSanadradAssembly.Credit = 0;
                    oSanadradAssembly.Debit = debit - credit;
                    oSanadradAssembly.CurrencyPrice = 0;
                    oSanadradAssembly.CurrencyRate = 0;
                    oSanadradAssembly.GCurrencyTypeID = new Guid();
                    oSanadradAssembly.CurrencyTypeName = "";
                    oSanadradAssembly.Description = "سایر هزینه های ناشی از برش کالا " + MonthName;
                    oSanadradAssembly.PriceType = 0;
                    oSanadradAssembly.GSanadID = new Guid();
                }
            }
            // When vp equals sp the model comes back with no account, and callers skip it.
            return oSanadradAssembly;
        }
        /// <summary>
        /// Builds the period label used in descriptions. SanadType 0 gives the month name for
        /// characters 5-6 followed by the year, e.g. month 7 and 1402 from "1402/07/30"; SanadType
        /// 2 gives the year word and the year; any other type returns the date unchanged.
        /// </summary>
        private string GetMonthName(string item, byte SanadType)
        {
            if (SanadType == 0)
            {
                // The month key is parsed from characters 5-6; a value outside 1-12 matches no
                // case and yields an empty label.
                int key = int.Parse(item.Substring(5, 2));
                string itm = "";
                switch (key)
                {
                    case 1:
                        itm = "فروردین ماه " + item.Substring(0, 4);
                        break;
                    case 2:
                        itm = "اردیبهشت ماه " + item.Substring(0, 4);
                        break;
                    case 3:
                        itm = "خرداد ماه " + item.Substring(0, 4);
                        break;
                    case 4:
                        itm = "تیر ماه " + item.Substring(0, 4);
                        break;
                    case 5:
                        itm = "مرداد ماه " + item.Substring(0, 4);
                        break;
                    case 6:
                        itm = "شهریور ماه " + item.Substring(0, 4);
                        break;
                    case 7:
                        itm = "مهر ماه " + item.Substring(0, 4);
                        break;
                    case 8:
                        itm = "آبان ماه " + item.Substring(0, 4);
                        break;
                    case 9:
                        itm = "آذر ماه " + item.Substring(0, 4);
                        break;
                    case 10:
                        itm = "دی ماه " + item.Substring(0, 4);
                        break;
                    case 11:
                        itm = "بهمن ماه " + item.Substring(0, 4);
                        break;
                    case 12:
                        itm = "اسفند ماه " + item.Substring(0, 4);
                        break;
                }
                // The label is the month name and year only for monthly sanads.
                return itm;
            }
            else if (SanadType == 2)
                return "سال " + item.Substring(0, 4);
            else
                return item;
        }

        /// <summary>
        /// تاریخ های مربوط به هر سند را در روزهای اخر هر ماه بر می گرداند
        /// </summary>
        private List<string> SpilitSanadDate(string fromDate, string toDate, int year, string YearDate, byte SanadType, bool FromSilent, SqlConnection SqlCon = null,
            SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Returns the period ends to post. SanadType 0 builds month ends, SanadType 2 returns
            // YearDate at most, and any other type returns every operation date from
            // SelectOperDateList on the given connection, which is null when called from
            // CalculateInvPricingSanad.
            if (SanadType == 0)
            {
                List<string> lst = new List<string>();
                // Only the month parts of fromDate and toDate are used, and the year comes from
                // the year parameter, so a range whose end month is smaller than its start month
                // yields no dates.
                int fromMonth = int.Parse(fromDate.Substring(5, 2));
                int toMonth = int.Parse(toDate.Substring(5, 2));
                for (int i = fromMonth; i <= toMonth; i++)
                {
                    // Day 31 for months 1-6 and 30 for months 7-11.
                    string elem = "/31";
                    if (i > 6)
                        elem = "/30";
                    // For month 12 the day comes from characters 7-9 of YearDate, e.g. "/29" from
                    // "1402/12/29".
                    if (i == 12)
                        elem = YearDate.Substring(7, 3);
                    // e.g. year 1402 and month 5 give "1402/05/31".
                    string s = year.ToString() + "/" + i.ToString().PadLeft(2, '0') + elem;
                    // With FromSilent false every month end is kept; with FromSilent true only the
                    // one equal to toDate, so a mid-month toDate yields nothing.
                    if (toDate == s || !FromSilent)
                        lst.Add(s);
                }


                return lst;
            }
            else if (SanadType == 2)
            {
                List<string> lst = new List<string>();
                // The yearly date is returned only when toDate equals YearDate exactly; otherwise
                // the list is empty and no yearly sanad is built.
                if (toDate == YearDate)
                    lst.Add(YearDate);
                return lst;
            }
            else
                return CalcCostDAL_New.SelectOperDateList(fromDate, toDate, year, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Deletes every Kala-type year-month link in the range together with its sanad, then
        /// optionally the pricing. It uses the caller's connection and transaction when given, so
        /// inside CalculateInvPricing_New these deletions roll back with the rest.
        /// </summary>
        public void DeleteSanad_New(bool DeleteOldPricing, int year, string FromDate, string ToDate, bool OrderSadere, Guid GuCode,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Links are selected by year, date range and the Kala type, so sanads of other
            // year-month types are left alone.
            List<YearMonthSanadModel> lst = CalcCostDAL_New.SelectYearMonthSanadByDate(year, FromDate, ToDate, (byte)YearMonthSanadType.Kala,
                SqlCon, SqlTran, DatabaseName);
            foreach (YearMonthSanadModel item in lst)
            {
                // Each link is removed before its sanad, and GuCode is passed to SanadData.Delete.
                CalcCostDAL_New.DeleteYearMonthSanad(item, SqlCon, SqlTran, DatabaseName);
                SanadData.Delete(item.GSanadID, GuCode, SqlCon, SqlTran, DatabaseName);
            }
            // DeleteOldPricing affects only the pricing data; linked sanads are removed either
            // way.
            if (DeleteOldPricing)
                SanadKalaData.DeletePricing(year, FromDate, ToDate, OrderSadere, SqlCon, SqlTran, DatabaseName);
        }
    }
}
