/*
 * Recomputes unit prices of stock operations over a date range, then posts the resulting cost
 * entries as at most one Sanad per date returned by SpilitSanadDate. CalculateInvPricing first
 * calls DeleteSanad. It then walks every operation date repeatedly and hands each operation to a
 * CalcCostDAL pricing routine chosen by OperKind, collecting distinct error entities. In a second
 * phase it reads the priced operations, production and PinpProduct records of each period and
 * turns their values into debit and credit SanadradModel lines held in one SanadModel. That Sanad
 * is rounded, nudged toward balance, inserted and linked through a YearMonthSanad row. One
 * connection opened at the start serves every data call and is closed in the finally block, and
 * the transaction variable passed with it stays null throughout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Data;
using JalnovoAccModel;
using JalnovoAccData;
using Inventory.Entity;
using DORSANEX.ForeignOrderDAL;

namespace Inventory.Business
{
    public partial class AutoInvPricingBLL
    {
        /// <summary>
        /// Returns the distinct pricing errors found in the first phase; posting failures are
        /// thrown, not returned. Each Sub4, Sub5 and Sub6 integer (MNetSub*,
        /// FactServiceCostSubDetail*, AWSub*) decides how one sub-detail level of a generated line
        /// is filled. A value of 1 takes the matching Guid parameter, 2 takes the GSubDetailID
        /// column of the current data row, and anything else leaves Guid.Empty. INDEX sets how many
        /// pricing passes run, SanadType sets where each period starts, and DatabaseName is
        /// forwarded unchanged to every data call.
        /// </summary>
        public List<ErrorEntity> CalculateInvPricing(
            bool DeleteOldPricing,
            string fromDate,
            string toDate,
            Int32 FinancialYear,
            String YearDate,
            Guid GuCode,
            Guid GMNetAmountAccCodeID,
            Int32 MNetSub4,
            Int32 MNetSub5,
            Int32 MNetSub6,
            Guid GMNetAmountSubDetailId,
            Guid GMNetAmountSubDetailId5,
            Guid GMNetAmountSubDetailId6,
            Guid GFactServiceCostAccID,
            Int32 FactServiceCostSubDetail4,
            Int32 FactServiceCostSubDetail5,
            Int32 FactServiceCostSubDetail6,
            Guid GFactServiceCostSubDetailID,
            Guid GFactServiceCostSubDetailId5,
            Guid GFactServiceCostSubDetailId6,
            Guid GAwardAccID,
            Int32 AWSub4,
            Int32 AWSub5,
            Int32 AWSub6,
            Guid GAwardSubDetailId,
            Guid GAwardSubDetailId5,
            Guid GAwardSubDetailId6,
            Guid GKalaInWayAccID,
            Byte SanadType,
            Boolean OrderSadere,
            Boolean SimplePricing,
            Boolean SefRad,
            Int32 INDEX,
            Boolean OrderOK,
            string DatabaseName = "")
        {
            // tr is never assigned in this method; the same null value is forwarded to every data
            // call and to CloseConnection in the finally block.
            SqlTransaction tr = null;
            // One connection for the whole run, chosen by DatabaseName (empty by default) and
            // released only in the finally block, so every call below, including those inside the
            // nested loops, reuses it.
            SqlConnection con = DorsanexConnectionManager.GetConnection(DatabaseName);
            // Accumulates the pricing errors returned to the caller; an entity is added only if no
            // entry with the same ECode and ECode1 is already present.
            List<ErrorEntity> lst = new List<ErrorEntity>();
            // These B-prefixed variables live outside the try block so the catch block can still
            // read the last operation copied in when it builds its message. Each is overwritten
            // for every operation in the first phase and left as is during posting.
            Guid GBGoodID = new Guid();
            Guid GBGoodSID = new Guid();
            Guid GBInvID = new Guid();
            Guid GBOPERID = new Guid();
            Int32 BOperKindCode = 0;
            Int32 BOperKind = 0;
            Int32 BFilo;
            string BOperNo = "";
            string BSefarshNo = "";
            string BRadyabiNo = "";
            string BOperDate = "";
            string BKalaNo = "";
            string BKalaName = "";
            string BInvName = "";
            string BOperKindName = "";
            // Tells the catch block which phase failed. It is false while operations are priced
            // and set to true once posting begins, so the message either lists the last
            // operation's details or says pricing finished and posting failed.
            Boolean IsNewFinancialTrans = false;
            
            try
            {
                // Runs before any pricing, with DeleteOldPricing, the range, FinancialYear,
                // OrderSadere and GuCode passed as given. If it throws, the catch block still
                // takes the pricing branch, with every B-prefixed string empty and GBOPERID at its
                // default Guid.
                DeleteSanad(DeleteOldPricing, FinancialYear, fromDate, toDate, OrderSadere, GuCode, con, tr, DatabaseName);
                // The outer pass count is INDEX. Each pass re-reads the date list, and the inner
                // loop below repeats each date's operations INDEX times again, so every operation
                // is priced INDEX × INDEX times. With INDEX = 3 that is 9 calls per operation;
                // with INDEX = 0 no pricing runs and the method goes straight to posting.
                for(Int32 LoopIndex = 0; LoopIndex <INDEX ; LoopIndex++)
                {
                    // Re-read on every outer pass rather than once, with the same range and
                    // FinancialYear each time.
                    List<string> OperDateList = CalcCostDAL.SelectOperDateList(fromDate, toDate,FinancialYear, con, tr, DatabaseName);
                    foreach (string BDate in OperDateList)
                    {
                        // Already false here; the flag only changes after all pricing loops end,
                        // so this assignment does not alter which catch message is built.
                        IsNewFinancialTrans = false;
                        // Operations of one date, filtered by OrderSadere and SefRad. An empty
                        // result skips the date without touching the B-prefixed fields, so they
                        // still describe the last operation of an earlier date.
                        List<SanadKalaPricingEntity> lstBFK = CalcCostDAL.SelectOperationByDate(BDate, FinancialYear, OrderSadere, SefRad, con, tr, DatabaseName);
                        if (lstBFK.Count == 0)
                            continue;
                        // Repeats the same list INDEX times without re-reading it, so every
                        // repetition passes the same entity values to the pricing calls, including
                        // the Quantity and KRemain read when the list was fetched.
                        for(Int32 tempLoopIndex = 0; tempLoopIndex < INDEX; tempLoopIndex++)
                            foreach (SanadKalaPricingEntity BFK in lstBFK)
                            {
                                // A fresh error entity per operation. Branches that call a routine
                                // without capturing a result (148, 150, 151), or whose condition
                                // fails, leave this entity in place, and the ECode test at the
                                // bottom decides whether it is recorded.
                                ErrorEntity BErrorEntity = new ErrorEntity();
                                // Copying into the outer B-prefixed fields is what lets the catch
                                // block name the operation that failed; BOperDate takes the loop
                                // date rather than a field of the entity.
                                GBGoodID = BFK.GKalaID;
                                GBGoodSID = BFK.GSanadKalaID;
                                GBInvID = BFK.GInvID;
                                GBOPERID = BFK.GOperID;
                                BOperKindCode = BFK.OperKindCode;
                                BOperKind = BFK.OperKind;
                                // BFilo feeds the branch conditions below but, unlike the other
                                // B-prefixed fields, is not part of the error message.
                                BFilo = BFK.Filo;
                                BOperNo = BFK.OperNo;
                                BSefarshNo = BFK.SefareshNo;
                                BRadyabiNo = BFK.RadyabiNo;
                                BOperDate = BDate;
                                BKalaNo = BFK.KalaNo;
                                BKalaName = BFK.KalaName;
                                BInvName = BFK.InvName;
                                BOperKindName = BFK.OperKindName;
                                // Quantity, description and remaining amount stay local because
                                // only the pricing calls use them, not the error message.
                                decimal BOpQnt = BFK.Quantity;
                                string BDescript = BFK.Descript;
                                decimal BKRemain = BFK.KRemain;
                                // Dispatch on OperKind picks the pricing routine and only the
                                // first matching branch runs. The final else covers every OperKind
                                // not listed, including 133 with an OperKindCode other than 10.
                                if (BOperKind == 135)
                                {
                                    // Only rows with Filo below 10 are priced for this kind; other
                                    // rows keep the fresh entity.
                                    if(BFilo<10)
                                    {
                                        // For this kind the inventory handed to UpdateUnitPrice is
                                        // the one SelectSInv returns for the operation, not the
                                        // row's own GInvID.
                                        Guid SInv = CalcCostDAL.SelectSInv(GBOPERID, con, tr,DatabaseName);
                                        BErrorEntity = CalcCostDAL.UpdateUnitPrice(GBGoodSID, GBGoodID, SInv, FinancialYear, BDate, GBOPERID, BOperKind, BFilo, BOperKindCode, SimplePricing, SefRad, BSefarshNo,
                                        BRadyabiNo, BOpQnt, BDescript, BKRemain, con, tr,DatabaseName);
                                    }
                                }
                                else if (BOperKind == 140)
                                {
                                    // Needs both Filo and OperKindCode below 10; for example Filo
                                    // 12, or OperKindCode 10, skips the call and keeps the fresh
                                    // entity.
                                    if (BFilo < 10 && BOperKindCode < 10)
                                        BErrorEntity = CalcCostDAL.UpdateUnitPrice_KalaAssembly(GBOPERID, SimplePricing, SefRad, BDate, FinancialYear, con, tr,DatabaseName);
                                    // An entity without ECode ends the iteration here and skips
                                    // the check at the bottom. That check ignores an empty ECode
                                    // anyway, so only entities with an ECode can reach the list
                                    // either way.
                                    if (String.IsNullOrEmpty(BErrorEntity.ECode))
                                        continue;
                                }
                                else if (BOperKind == 147)
                                {
                                    if (BFilo < 10)
                                    {
                                        // The inventory comes from SelectBSInv, keyed by both the
                                        // operation and the good, and an empty string is passed in
                                        // place of BDescript.
                                        Guid BSInv = CalcCostDAL.SelectBSInv(GBOPERID, GBGoodID, con, tr,DatabaseName);
                                        BErrorEntity = CalcCostDAL.UpdateUnitPrice(GBGoodSID, GBGoodID, BSInv, FinancialYear, BDate, GBOPERID, BOperKind, BFilo, BOperKindCode, SimplePricing, SefRad, BSefarshNo,
                                        BRadyabiNo, BOpQnt, "", BKRemain, con, tr,DatabaseName);
                                    }
                                }
                                else if (BOperKind == 148)
                                {
                                    // Priced only when OperKindCode equals 1. The routine's result
                                    // is not captured, so nothing from it can reach lst.
                                    if (BFilo < 10 && BOperKindCode == 1)
                                        CalcCostDAL.UpdateUnitPrice_BoroonSepari(GBOPERID, FinancialYear, BDate, SimplePricing, SefRad, GuCode, con, tr,DatabaseName);
                                }
                                else if (BOperKind == 150)
                                {
                                    // Also requires OperKindCode 1. The month argument is the two
                                    // characters at positions 5 and 6 of BDate. For a date written
                                    // as four-digit year, slash, two-digit month, slash, two-digit
                                    // day these are the month digits, so a month written 07 is
                                    // passed as 7.
                                    if (BFilo < 10 && BOperKindCode == 1)
                                        CalcCostDAL.UpdateUnitPrice_Production(GBOPERID, GBGoodID, GBInvID, FinancialYear, Convert.ToInt32(BDate.Substring(5,2) ), SimplePricing, SefRad, GuCode, BDate, con, tr,DatabaseName);
                                }
                                else if (BOperKind == 151)
                                {
                                    // Priced only when Filo is greater than 10, the opposite test
                                    // from the other kinds, so a Filo of exactly 10 is priced by
                                    // none of them. The month is taken from BDate as for 150.
                                    if (BFilo > 10 && BOperKindCode == 1)
                                        CalcCostDAL.UpdateUnitPrice_PinpProduct(GBOPERID, GBGoodID, GBInvID, FinancialYear, Convert.ToInt32(BDate.Substring(5, 2)), SimplePricing, SefRad, BDate,  con, tr,DatabaseName);
                                }
                                else if (BOperKind == 133 && BOperKindCode == 10)
                                {
                                    // Only OperKind 133 with OperKindCode 10 gets this routine. It
                                    // takes the operation's own inventory, quantity and KRemain,
                                    // and unlike UpdateUnitPrice no date, SefRad or description.
                                    BErrorEntity = CalcCostDAL.UpdateUnitPrice_Reciept_Enteghal(GBGoodSID, GBOPERID, GBGoodID, GBInvID, FinancialYear, SimplePricing, BOpQnt, BKRemain, con, tr,DatabaseName);
                                }
                                else
                                {
                                    // Default path for every remaining kind and code, pricing
                                    // against the row's own GInvID with the full set of operation
                                    // fields.
                                    BErrorEntity = CalcCostDAL.UpdateUnitPrice(GBGoodSID, GBGoodID, GBInvID,
                                                                               FinancialYear,
                                                                               BDate, GBOPERID, BOperKind, BFilo,
                                                                               BOperKindCode, SimplePricing,
                                                                               SefRad,
                                                                               BSefarshNo, BRadyabiNo, BOpQnt, BDescript,
                                                                               BKRemain,
                                                                               con, tr,DatabaseName);
                                }

                                // Errors are deduplicated on the pair ECode and ECode1, so a later
                                // entity with the same pair is dropped even if its other fields
                                // differ. Because each operation runs INDEX × INDEX times, this
                                // keeps one entry per pair instead of up to that many copies. The
                                // scan of lst is linear.
                                if (!String.IsNullOrEmpty(BErrorEntity.ECode))
                                {
                                    Boolean Exist = false;
                                    foreach (ErrorEntity err in lst)
                                    {
                                        if (BErrorEntity.ECode == err.ECode && BErrorEntity.ECode1 == err.ECode1)
                                        {
                                            Exist = true;
                                            break;
                                        }
                                    }
                                    if(!Exist)
                                        lst.Add(BErrorEntity);
                                }
                            }
                    }
                }

                // From here on a failure is reported as a posting failure, without operation
                // details.
                IsNewFinancialTrans = true;

                // Splits the range into the dates that each get their own Sanad, using YearDate
                // and SanadType; the false argument is passed as is. Each returned date is treated
                // as the last date of its period.
                List<String> DateList = SpilitSanadDate(fromDate, toDate, FinancialYear, YearDate, SanadType, false, con, tr,DatabaseName);
                foreach (string date in DateList)
                {
                    // BLastDate is the date itself and BFirstDate is moved back according to
                    // SanadType. With SanadType 0 the first eight characters keep year and month
                    // and the day becomes 01. With SanadType 2 the first five characters keep the
                    // year and month and day become 01/01. Any other value makes the period a
                    // single day.
                    string BLastDate = date;
                    string BFirstDate = date;
                    if (SanadType == 0)
                        BFirstDate = string.Concat(date.Substring(0, 8), "01");
                    else if (SanadType == 2)
                        BFirstDate = string.Concat(date.Substring(0, 5), "01/01");
                    // Rows whose OperKind, OperKindCode, GOperID, GInvID and GSubDetailID columns
                    // drive the per-operation lines below; OrderSadere is passed through.
                    DataSet BDTS = CalcCostDAL.SelectOperationForSanad(BFirstDate, BLastDate,  OrderSadere, con, tr,DatabaseName);

                    // Monthname is appended to the Sanad description and to every line description
                    // built in this period.
                    string Monthname = GetMonthName(date, SanadType);
                    OrderStockToSanadradBLL BRetBuyToSan = new OrderStockToSanadradBLL();

                    // One Sanad collects every line of this period and is inserted only if at
                    // least one line was added. Its numeric and Guid identifiers start empty, and
                    // GSanadID is filled from Insert.
                    SanadModel sanad = new SanadModel();
                    sanad.SanadID = 0;
                    sanad.GSanadID = Guid.Empty;
                    sanad.Count = 1;
                    // CreatedBy is GuCode, the same Guid passed to DeleteSanad and to the 148 and
                    // 150 pricing routines.
                    sanad.CreatedBy = GuCode;
                    // The creation date is the current time converted with AHelper.ToShamsi, while
                    // SanadDate below is the period's last date.
                    sanad.CreatedDate = AHelper.ToShamsi(DateTime.Now);
                    sanad.LastUpdatedDate = "";
                    sanad.OkDate = "";
                    sanad.FinancialYear = FinancialYear;
                    sanad.GOperID = Guid.Empty;
                    // OperKind is the byte value of Operation.OperationSptinv.
                    sanad.OperKind = (byte)Operation.OperationSptinv;
                    // SanadNo, Status and OperNo start as the string 0; SanadDesc is a fixed text
                    // followed by Monthname.
                    sanad.SanadNo = "0";
                    sanad.Status = "0";
                    sanad.OperNo = "0";
                    sanad.SanadDate = BLastDate;
                    sanad.SanadDesc = "قیمت تمام شده انبار، " + Monthname;

                    
                    // All inventories are loaded once per period and searched linearly for each
                    // row. The shared inv variable is only replaced on a match. A row whose GInvID
                    // is missing from the list reuses the previous match, or an empty InvModel for
                    // the first row, and its account and sub-detail values go into the lines.
                    List<InvModel> BInv = InvDAL.SelectAll(Guid.Empty, con, tr, DatabaseName);
                    InvModel inv = new InvModel();
                    // Only the first table of the result set is read.
                    DataTable BDT = BDTS.Tables[0];
                            
                    foreach (DataRow BDataRow in BDT.Rows)
                    {
                        // OperKind and OperKindCode are read as strings and converted. A DBNull
                        // there becomes an empty string, Convert.ToInt32 throws FormatException,
                        // and the catch block reports a posting failure.
                        if (Convert.ToInt32(BDataRow["OperKind"].ToString()) == 133)
                        {
                            // OperKindCode 6 produces a balanced pair from GetSumPrice: a debit to
                            // the inventory's account and sub-details, and an equal credit to
                            // GMNetAmountAccCodeID. Nothing is added when the sum is zero or
                            // negative.
                            if (Convert.ToInt32(BDataRow["OperKindCode"].ToString()) == 6)
                            {
                                // Same linear search as every other kind; without a match inv
                                // keeps its previous value.
                                foreach (InvModel BInvTemp in BInv)
                                {
                                    if (BInvTemp.GInvID == new Guid(BDataRow["GInvID"].ToString()))
                                    {
                                        inv = BInvTemp;
                                        break;
                                    }
                                }
                                // This GetSumPrice overload takes only the operation and the
                                // inventory just found; the overload with an extra bool is used
                                // for OperKind 134.
                                decimal UnitPrice = CalcCostDAL.GetSumPrice(new Guid(BDataRow["GOperID"].ToString()), inv.GInvID, con, tr,DatabaseName);
                                if (UnitPrice > 0)
                                {
                                    // Debit side: the inventory's own GAccID with GTafzilID,
                                    // GTafzilID5 and GTafzilID6 become the account and the three
                                    // sub-detail levels.
                                    SanadradModel sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = UnitPrice;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);

                                    // Credit side. GSerialID and all sub-details start empty and
                                    // are then filled per level from MNetSub4, MNetSub5 and
                                    // MNetSub6. With MNetSub4 = 1, MNetSub5 = 2 and MNetSub6 = 0
                                    // the line gets GMNetAmountSubDetailId, the row's GSubDetailID
                                    // and Guid.Empty. Mode 2 reads the same row column for all
                                    // three levels.
                                    sanadrad = new SanadradModel();
                                    sanadrad.GAccID = GMNetAmountAccCodeID;
                                    sanadrad.GSerialID = Guid.Empty;
                                    sanadrad.GSubDetailID = Guid.Empty;
                                    sanadrad.GSubDetailID5 = Guid.Empty;
                                    sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (MNetSub4 == 1)
                                        sanadrad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        sanadrad.GSubDetailID = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (MNetSub5 == 1)
                                        sanadrad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        sanadrad.GSubDetailID5 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (MNetSub6 == 1)
                                        sanadrad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        sanadrad.GSubDetailID6 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    sanadrad.Credit = UnitPrice;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                            }
                            // A separate if rather than else-if. OperKindCode cannot be 6 and 99
                            // at once, so at most one of the two blocks runs for a row.
                            if (Convert.ToInt32(BDataRow["OperKindCode"].ToString()) == 99)
                            {
                                // A receipt already at FinalStatusCode.Submited is skipped:
                                // continue moves to the next data row, so no lines are added for
                                // it. A null receipt is not skipped and goes on to pricing.
                                var receipt = ReceiptStockDAL.Select(new Guid(BDataRow["GOperID"].ToString()),con, tr, DatabaseName);
                                if(receipt!=null && receipt.FinalStatusCode == (int)FinalStatusCode.Submited)
                                    continue;
                                foreach (InvModel BInvTemp in BInv)
                                {
                                    if (BInvTemp.GInvID == new Guid(BDataRow["GInvID"].ToString()))
                                    {
                                        inv = BInvTemp;
                                        break;
                                    }
                                }
                                // Same pair shape as code 6, but the credit goes to GAwardAccID
                                // with sub-details chosen by AWSub4, AWSub5 and AWSub6.
                                decimal UnitPrice = CalcCostDAL.GetSumPrice(new Guid(BDataRow["GOperID"].ToString()), inv.GInvID, con, tr,DatabaseName);
                                if (UnitPrice > 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = UnitPrice;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده رسید سایر " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);

                                    sanadrad = new SanadradModel();
                                    sanadrad.GAccID = GAwardAccID;
                                    sanadrad.GSerialID = Guid.Empty;
                                    sanadrad.GSubDetailID = Guid.Empty;
                                    sanadrad.GSubDetailID5 = Guid.Empty;
                                    sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (AWSub4 == 1)
                                        sanadrad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        sanadrad.GSubDetailID = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (AWSub5 == 1)
                                        sanadrad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        sanadrad.GSubDetailID5 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (AWSub6 == 1)
                                        sanadrad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        sanadrad.GSubDetailID6 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    sanadrad.Credit = UnitPrice;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده رسید سایر " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                            }
                        }
                        else if (Convert.ToInt32(BDataRow["OperKind"].ToString()) == 134)
                        {
                            // For this kind the inventory is found once, before the code-specific
                            // branches, and every branch below uses it.
                            foreach (InvModel BInvTemp in BInv)
                            {
                                if (BInvTemp.GInvID == new Guid(BDataRow["GInvID"].ToString()))
                                {
                                    inv = BInvTemp;
                                    break;
                                }
                            }

                            // UnitPrice starts at zero. It holds one GetSumPrice result in codes 1
                            // and 8, and a running total in the item-by-item branches.
                            decimal UnitPrice = 0;
                            // OperKindCode 1 can add two pairs. GetSumPrice with false gives the
                            // amount debited to GMNetAmountAccCodeID and credited to the
                            // inventory; GetSumPrice with true gives the amount debited to
                            // GAwardAccID and credited to the inventory. Each pair is skipped on
                            // its own when its amount is not positive, so a row yields zero, two
                            // or four lines.
                            if (Convert.ToInt32(BDataRow["OperKindCode"].ToString()) == 1)
                            {
                                UnitPrice = CalcCostDAL.GetSumPrice(new Guid(BDataRow["GOperID"].ToString()), inv.GInvID, false, con, tr,DatabaseName);
                                if (UnitPrice > 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    sanadrad.GAccID = GMNetAmountAccCodeID;
                                    sanadrad.GSerialID = Guid.Empty;
                                    sanadrad.GSubDetailID = Guid.Empty;
                                    sanadrad.GSubDetailID5 = Guid.Empty;
                                    sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (MNetSub4 == 1)
                                        sanadrad.GSubDetailID = GMNetAmountSubDetailId;
                                    else if (MNetSub4 == 2)
                                        sanadrad.GSubDetailID = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (MNetSub5 == 1)
                                        sanadrad.GSubDetailID5 = GMNetAmountSubDetailId5;
                                    else if (MNetSub5 == 2)
                                        sanadrad.GSubDetailID5 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (MNetSub6 == 1)
                                        sanadrad.GSubDetailID6 = GMNetAmountSubDetailId6;
                                    else if (MNetSub6 == 2)
                                        sanadrad.GSubDetailID6 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = UnitPrice;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده کالای فروش رفته " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);

                                    sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = UnitPrice;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده کالای فروش رفته " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }

                                // Overwrites UnitPrice with the second query; the first amount is
                                // already written into its lines.
                                UnitPrice = CalcCostDAL.GetSumPrice(new Guid(BDataRow["GOperID"].ToString()), inv.GInvID, true, con, tr,DatabaseName);
                                if (UnitPrice > 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    sanadrad.GAccID = GAwardAccID;
                                    sanadrad.GSerialID = Guid.Empty;
                                    sanadrad.GSubDetailID = Guid.Empty;
                                    sanadrad.GSubDetailID5 = Guid.Empty;
                                    sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (AWSub4 == 1)
                                        sanadrad.GSubDetailID = GAwardSubDetailId;
                                    else if (AWSub4 == 2)
                                        sanadrad.GSubDetailID = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (AWSub5 == 1)
                                        sanadrad.GSubDetailID5 = GAwardSubDetailId5;
                                    else if (AWSub5 == 2)
                                        sanadrad.GSubDetailID5 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (AWSub6 == 1)
                                        sanadrad.GSubDetailID6 = GAwardSubDetailId6;
                                    else if (AWSub6 == 2)
                                        sanadrad.GSubDetailID6 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = UnitPrice;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده جوایز " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);

                                    sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = UnitPrice;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده جوایز " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                            }
                            else if (Convert.ToInt32(BDataRow["OperKindCode"].ToString()) == 8)
                            {
                                // OperKindCode 8 debits GFactServiceCostAccID, with sub-details
                                // chosen by the FactServiceCostSubDetail flags, and credits the
                                // inventory by the same amount.
                                UnitPrice = CalcCostDAL.GetSumPrice(new Guid(BDataRow["GOperID"].ToString()), inv.GInvID, false, con, tr,DatabaseName);
                                if (UnitPrice > 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    sanadrad.GAccID = GFactServiceCostAccID;
                                    sanadrad.GSerialID = Guid.Empty;
                                    sanadrad.GSubDetailID = Guid.Empty;
                                    sanadrad.GSubDetailID5 = Guid.Empty;
                                    sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (FactServiceCostSubDetail4 == 1)
                                        sanadrad.GSubDetailID = GFactServiceCostSubDetailID;
                                    else if (FactServiceCostSubDetail4 == 2)
                                        sanadrad.GSubDetailID = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (FactServiceCostSubDetail5 == 1)
                                        sanadrad.GSubDetailID5 = GFactServiceCostSubDetailId5;
                                    else if (FactServiceCostSubDetail5 == 2)
                                        sanadrad.GSubDetailID5 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    if (FactServiceCostSubDetail6 == 1)
                                        sanadrad.GSubDetailID6 = GFactServiceCostSubDetailId6;
                                    else if (FactServiceCostSubDetail6 == 2)
                                        sanadrad.GSubDetailID6 = new Guid(BDataRow["GSubDetailID"].ToString());
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = UnitPrice;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);

                                    sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = UnitPrice;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                            }
                            else if (Convert.ToInt32(BDataRow["OperKindCode"].ToString()) == 10)
                            {
                                // OperKindCode 10 posts only when OrderSadere is true; otherwise
                                // the row adds nothing.
                                if (OrderSadere)
                                {
                                    // One debit line per item read from SelectOrderStockItems,
                                    // followed by one credit to the inventory for their total.
                                    IDataReader READER = CalcCostDAL.SelectOrderStockItems(new Guid(BDataRow["GOperID"].ToString()), new Guid(BDataRow["GInvID"].ToString()), con, tr, DatabaseName);
                                    SanadradModel sanadrad = new SanadradModel();
                                    while (READER.Read())
                                    {
                                        // Items whose QfiPrice is below 1 are skipped and not
                                        // counted. For items 250.5, 0.4 and 1000 the second is
                                        // skipped, debit lines of 250.5 and 1000 are added, and
                                        // UnitPrice ends at 1250.5, which becomes the inventory
                                        // credit.
                                        decimal QfiPrice = decimal.Parse(READER["QfiPrice"].ToString());
                                        if (QfiPrice < Decimal.One)
                                            continue;
                                        UnitPrice += QfiPrice;

                                        sanadrad = new SanadradModel();
                                        // When this condition holds the line's account is
                                        // GKalaInWayAccID, not the value in the item's GAccID
                                        // column; the comparison is against null.
                                        if (READER["GAccID"] != null)
                                            sanadrad.GAccID = GKalaInWayAccID;
                                        sanadrad.GSerialID = Guid.Empty;
                                        // Level 4 falls back to the item's GTafzilID when
                                        // GSubDetailID4 is DBNull. Levels 5 and 6 have no fallback
                                        // and keep the model's default when their columns are
                                        // DBNull.
                                        if (READER["GSubDetailID4"] != DBNull.Value) sanadrad.GSubDetailID = new Guid(READER["GSubDetailID4"].ToString());
                                        else
                                            sanadrad.GSubDetailID = new Guid(READER["GTafzilID"].ToString());
                                        if (READER["GSubDetailID5"] != DBNull.Value) sanadrad.GSubDetailID5 = new Guid(READER["GSubDetailID5"].ToString());
                                        if (READER["GSubDetailID6"] != DBNull.Value) sanadrad.GSubDetailID6 = new Guid(READER["GSubDetailID6"].ToString());
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = QfiPrice;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده حواله (انتقال صادره) " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                    // Closed once all items are read, before the inventory line is
                                    // built.
                                    READER.Close();

                                    // The credit is added only when at least one item counted, and
                                    // it equals the sum of the debits just added, so this block
                                    // balances on its own.
                                    if (UnitPrice > decimal.Zero)
                                    {
                                        sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = UnitPrice;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده حواله (انتقال صادره) " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                }
                            }
                            else if (Convert.ToInt32(BDataRow["OperKindCode"].ToString()) == 2)
                            {
                                // OperKindCode 2 adds no lines. Only the first row of
                                // SelectOrderStockItems_RetBuy is read, and when MasterQFiPrice
                                // and QfiPrice differ both are handed to ChangeRetBuySanad for the
                                // operation. With no rows both stay 0 and nothing changes.
                                IDataReader READER = CalcCostDAL.SelectOrderStockItems_RetBuy(new Guid(BDataRow["GOperID"].ToString()), con, tr, DatabaseName);
                                decimal MasterQfiPrice = 0;
                                decimal QfiPrice = 0;
                                if (READER.Read())
                                {
                                    MasterQfiPrice = decimal.Parse(READER["MasterQFiPrice"].ToString());
                                    QfiPrice = decimal.Parse(READER["QfiPrice"].ToString());
                                }
                                READER.Close();
                                if (MasterQfiPrice != QfiPrice)
                                    Inventory.Data.OrderStockDAL.ChangeRetBuySanad(new Guid(BDataRow["GOperID"].ToString()), MasterQfiPrice, QfiPrice,  con, tr, DatabaseName);
                            }
                            else
                            {
                                // Every other code of this kind follows the item-by-item pattern
                                // of code 10, but without the OrderSadere condition. Each item
                                // line uses the item's own GAccID when it is not DBNull, and level
                                // 4 has no GTafzilID fallback.
                                IDataReader READER = CalcCostDAL.SelectOrderStockItems(new Guid(BDataRow["GOperID"].ToString()), new Guid(BDataRow["GInvID"].ToString()), con, tr,DatabaseName);
                                SanadradModel sanadrad = new SanadradModel();
                                while (READER.Read())
                                {
                                    decimal QfiPrice = decimal.Parse(READER["QfiPrice"].ToString());
                                    // The same below-1 filter applies: an item priced 0.99 is
                                    // neither posted nor added to the total.
                                    if (QfiPrice < Decimal.One)
                                        continue;
                                    UnitPrice += QfiPrice;

                                    sanadrad = new SanadradModel();
                                    if (READER["GAccID"] != DBNull.Value)
                                        sanadrad.GAccID =
                                        new Guid(READER["GAccID"].ToString());
                                    sanadrad.GSerialID = Guid.Empty;
                                    if (READER["GSubDetailID4"] != DBNull.Value) sanadrad.GSubDetailID = new Guid(READER["GSubDetailID4"].ToString());
                                    if (READER["GSubDetailID5"] != DBNull.Value) sanadrad.GSubDetailID5 = new Guid(READER["GSubDetailID5"].ToString());
                                    if (READER["GSubDetailID6"] != DBNull.Value) sanadrad.GSubDetailID6 = new Guid(READER["GSubDetailID6"].ToString());
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = QfiPrice;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده حواله " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                                READER.Close();
                                // The inventory credit equals the total of the item debits posted
                                // above, so the block balances.
                                if (UnitPrice > decimal.Zero)
                                {
                                    sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = UnitPrice;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده حواله " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                            }
                        }
                        else if (Convert.ToInt32(BDataRow["OperKind"].ToString()) == 135)
                        {
                            // For OperKind 135 each GetTransferPrice row adds at most one line, on
                            // the inventory account, so lines from this block are not paired
                            // within a row.
                            decimal UnitPrice = 0;
                            bool vp = true;
                            // Keyed by the operation and the row's inventory; the vp and sp
                            // columns of its rows decide the lines.
                            DataSet TDS = CalcCostDAL.GetTransferPrice(new Guid(BDataRow["GOperID"].ToString()), new Guid(BDataRow["GInvID"].ToString()), con, tr, DatabaseName);
                            if (TDS != null || TDS.Tables.Count > 0)
                            {
                                // Only the first table is used, and its rows are processed in the
                                // order returned.
                                DataTable TDT = TDS.Tables[0];
                                foreach (DataRow TDataRow in TDT.Rows)
                                {
                                    // vp wins when positive. vp 500 with sp 300 gives a debit of
                                    // 500 and sp is ignored; vp 0 with sp 300 gives a credit of
                                    // 300. vp 0 with sp 0 adds nothing, because UnitPrice must
                                    // also be positive, and a negative vp also falls to the sp
                                    // branch. Decimal.Parse throws if either column is DBNull.
                                    if (Decimal.Parse(TDataRow["vp"].ToString()) > Decimal.Zero)
                                    {
                                        vp = true;
                                        UnitPrice = Decimal.Parse(TDataRow["vp"].ToString());
                                    }
                                    else
                                    {
                                        vp = false;
                                        UnitPrice = Decimal.Parse(TDataRow["sp"].ToString());
                                    }
                                    // The lookup sits inside the price-row loop but uses the outer
                                    // row's GInvID, so it finds the same inventory on every pass.
                                    foreach (InvModel BInvTemp in BInv)
                                    {
                                        if (BInvTemp.GInvID == new Guid(BDataRow["GInvID"].ToString()))
                                        {
                                            inv = BInvTemp;
                                            break;
                                        }
                                    }

                                    // The vp and !vp tests are exclusive, so each transfer row
                                    // gives either one debit or one credit line.
                                    if(vp)
                                    {
                                        if(UnitPrice > Decimal.Zero)
                                        {
                                            SanadradModel sanadrad = new SanadradModel();
                                            sanadrad.GAccID = inv.GAccID;
                                            sanadrad.GSerialID = Guid.Empty;
                                            sanadrad.GSubDetailID = inv.GTafzilID;
                                            sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                            sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                            sanadrad.Credit = 0;
                                            sanadrad.Debit = UnitPrice;
                                            sanadrad.CurrencyPrice = decimal.Zero;
                                            sanadrad.CurrencyRate = decimal.Zero;
                                            sanadrad.GCurrencyTypeID = Guid.Empty;
                                            sanadrad.CurrencyTypeName = "";
                                            sanadrad.Description = "قیمت تمام شده انتقال بین انبار " + Monthname;
                                            sanadrad.PriceType = 0;
                                            sanadrad.GSanadID = Guid.Empty;
                                            sanad.lstSanadrad.Add(sanadrad);
                                        }
                                    }
                                    if(!vp)
                                    {
                                        if(UnitPrice > Decimal.Zero)
                                        {
                                            SanadradModel sanadrad = new SanadradModel();
                                            sanadrad.GAccID = inv.GAccID;
                                            sanadrad.GSubDetailID = inv.GTafzilID;
                                            sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                            sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                            sanadrad.Credit = UnitPrice;
                                            sanadrad.Debit = 0;
                                            sanadrad.CurrencyPrice = decimal.Zero;
                                            sanadrad.CurrencyRate = decimal.Zero;
                                            sanadrad.GCurrencyTypeID = Guid.Empty;
                                            sanadrad.CurrencyTypeName = "";
                                            sanadrad.Description = "قیمت تمام شده انتقال بین انبار " + Monthname;
                                            sanadrad.PriceType = 0;
                                            sanadrad.GSanadID = Guid.Empty;
                                            sanad.lstSanadrad.Add(sanadrad);
                                        }
                                    }

                                }
                            }
                        }
                        else if (Convert.ToInt32(BDataRow["OperKind"].ToString()) == 147)
                        {
                            // OperKind 147 repeats the 135 logic with a different description: a
                            // positive vp is debited, otherwise a positive sp is credited, on the
                            // inventory found for the row.
                            decimal UnitPrice = 0;
                            bool vp = true;
                            DataSet TDS = CalcCostDAL.GetTransferPrice(new Guid(BDataRow["GOperID"].ToString()), new Guid(BDataRow["GInvID"].ToString()), con, tr, DatabaseName);
                            if (TDS != null || TDS.Tables.Count > 0)
                            {
                                DataTable TDT = TDS.Tables[0];
                                foreach (DataRow TDataRow in TDT.Rows)
                                {
                                    if (Decimal.Parse(TDataRow["vp"].ToString()) > Decimal.Zero)
                                    {
                                        vp = true;
                                        UnitPrice = Decimal.Parse(TDataRow["vp"].ToString());
                                    }
                                    else
                                    {
                                        vp = false;
                                        UnitPrice = Decimal.Parse(TDataRow["sp"].ToString());
                                    }
                                    foreach (InvModel BInvTemp in BInv)
                                    {
                                        if (BInvTemp.GInvID == new Guid(BDataRow["GInvID"].ToString()))
                                        {
                                            inv = BInvTemp;
                                            break;
                                        }
                                    }

                                    if (vp)
                                    {
                                        if (UnitPrice > Decimal.Zero)
                                        {
                                            SanadradModel sanadrad = new SanadradModel();
                                            sanadrad.GAccID = inv.GAccID;
                                            sanadrad.GSerialID = Guid.Empty;
                                            sanadrad.GSubDetailID = inv.GTafzilID;
                                            sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                            sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                            sanadrad.Credit = 0;
                                            sanadrad.Debit = UnitPrice;
                                            sanadrad.CurrencyPrice = decimal.Zero;
                                            sanadrad.CurrencyRate = decimal.Zero;
                                            sanadrad.GCurrencyTypeID = Guid.Empty;
                                            sanadrad.CurrencyTypeName = "";
                                            sanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + Monthname;
                                            sanadrad.PriceType = 0;
                                            sanadrad.GSanadID = Guid.Empty;
                                            sanad.lstSanadrad.Add(sanadrad);
                                        }
                                    }
                                    if (!vp)
                                    {
                                        if (UnitPrice > Decimal.Zero)
                                        {
                                            SanadradModel sanadrad = new SanadradModel();
                                            sanadrad.GAccID = inv.GAccID;
                                            sanadrad.GSubDetailID = inv.GTafzilID;
                                            sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                            sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                            sanadrad.Credit = UnitPrice;
                                            sanadrad.Debit = 0;
                                            sanadrad.CurrencyPrice = decimal.Zero;
                                            sanadrad.CurrencyRate = decimal.Zero;
                                            sanadrad.GCurrencyTypeID = Guid.Empty;
                                            sanadrad.CurrencyTypeName = "";
                                            sanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + Monthname;
                                            sanadrad.PriceType = 0;
                                            sanadrad.GSanadID = Guid.Empty;
                                            sanad.lstSanadrad.Add(sanadrad);
                                        }
                                    }

                                }
                            }
                        }
                        else if (Convert.ToInt32(BDataRow["OperKind"].ToString()) == 140)
                        {
                            // For OperKind 140 the two columns are independent. A row with vp 800
                            // and sp 800 adds a debit of 800 and a credit of 800 on the same
                            // inventory account; a row with only sp positive adds only the credit.
                            decimal UnitPriceV = 0;
                            decimal UnitPriceS = 0;
                            // OperKindCode 2 only swaps the description text; amounts and accounts
                            // do not depend on the code.
                            string BDesc = "قیمت تمام شده مونتاژ و برش " + Monthname;
                            if(Convert.ToInt32(BDataRow["OperKindCode"].ToString()) == 2)
                                BDesc = "قیمت تمام شده برش همگن " + Monthname;
                            DataSet TDS = CalcCostDAL.GetTransferPrice(new Guid(BDataRow["GOperID"].ToString()), new Guid(BDataRow["GInvID"].ToString()), con, tr, DatabaseName);
                            if (TDS != null || TDS.Tables.Count > 0)
                            {
                                DataTable TDT = TDS.Tables[0];
                                foreach (DataRow TDataRow in TDT.Rows)
                                {
                                    foreach (InvModel BInvTemp in BInv)
                                    {
                                        if (BInvTemp.GInvID == new Guid(BDataRow["GInvID"].ToString()))
                                        {
                                            inv = BInvTemp;
                                            break;
                                        }
                                    }

                                    if (decimal.Parse(TDataRow["vp"].ToString()) > Decimal.Zero)
                                    {
                                        UnitPriceV = Decimal.Parse(TDataRow["vp"].ToString());
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSerialID = Guid.Empty;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = UnitPriceV;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = BDesc;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                    if (decimal.Parse(TDataRow["sp"].ToString()) > Decimal.Zero)
                                    {
                                        UnitPriceS = Decimal.Parse(TDataRow["sp"].ToString());
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = UnitPriceS;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = BDesc;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToInt32(BDataRow["OperKind"].ToString()) == 139)
                        {
                            // For OperKind 139 each positive value yields a balanced pair between
                            // the inventory account and the inventory's GKasrAccID with its
                            // GKasrTafzil sub-details. vp debits the inventory and credits
                            // GKasrAccID; sp debits GKasrAccID and credits the inventory. vp 200
                            // and sp 50 give four lines totalling 250 on each side.
                            decimal vp = 0;
                            decimal vs = 0;
                            DataSet TDS = CalcCostDAL.GetTransferPrice(new Guid(BDataRow["GOperID"].ToString()), new Guid(BDataRow["GInvID"].ToString()), con, tr, DatabaseName);
                            if (TDS != null || TDS.Tables.Count > 0)
                            {
                                DataTable TDT = TDS.Tables[0];
                                foreach (DataRow TDataRow in TDT.Rows)
                                {
                                    vp = Decimal.Parse(TDataRow["vp"].ToString());
                                    vs = Decimal.Parse(TDataRow["sp"].ToString());
                                    foreach (InvModel BInvTemp in BInv)
                                    {
                                        if (BInvTemp.GInvID == new Guid(BDataRow["GInvID"].ToString()))
                                        {
                                            inv = BInvTemp;
                                            break;
                                        }
                                    }

                                    if (vp > Decimal.Zero)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSerialID = Guid.Empty;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = vp;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده انبار گردانی " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GKasrAccID;
                                        sanadrad.GSerialID = Guid.Empty;
                                        sanadrad.GSubDetailID = inv.GKasrTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GKasrTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GKasrTafzilID6;
                                        sanadrad.Credit = vp;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده انبار گردانی " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                    if (vs > Decimal.Zero)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GKasrAccID;
                                        sanadrad.GSubDetailID = inv.GKasrTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GKasrTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GKasrTafzilID6;
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = vs;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده انبار گردانی " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = vs;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده انبار گردانی " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                }
                            }
                        }
                    }

                    //ADD FINANCIAL ARTICLE
                    SanadradModel KM = GetKalaAssemblyArticle(FinancialYear, BFirstDate, BLastDate, Monthname,  con, tr, DatabaseName);
                    // The article from GetKalaAssemblyArticle for the same period is added only
                    // when it carries an account; an empty GAccID leaves it out.
                    if(KM.GAccID != Guid.Empty)
                        sanad.lstSanadrad.Add(KM);
                    // Every article returned by GetKalaFromPymankarArticle for the period is added
                    // as is, with no amount or account check here.
                    List<SanadradModel> lstk = GetKalaFromPymankarArticle(BFirstDate, BLastDate, Monthname, con, tr, DatabaseName);
                    foreach (var v in lstk)
                        sanad.lstSanadrad.Add(v);

                    // Production operations of the period. Each row takes one of two
                    // near-identical branches chosen by IsKala; only the non-IsKala branch tracks
                    // totals and adds a closing line on the row's own account.
                    DataSet BDST = CalcCostDAL.SelectForSanadProduction(BFirstDate, BLastDate, con, tr,DatabaseName);
                    DataTable BDTT = BDST.Tables[0];
                    foreach (DataRow BDataRow in BDTT.Rows)
                    {
                        decimal vp;
                        decimal vs =  0;
                        // IsKala is read as a string and converted with Convert.ToBoolean, so the
                        // column must hold text that parses as True or False.
                        if (Convert.ToBoolean(BDataRow["IsKala"].ToString()))
                        {
                            // GetProductionPrice rows carry their own GInvID, so unlike the
                            // transfer kinds the inventory is looked up per price row.
                            DataSet PDS = CalcCostDAL.GetProductionPrice(new Guid(BDataRow["GOperID"].ToString()), con, tr, DatabaseName);
                            if (PDS != null || PDS.Tables.Count > 0)
                            {
                                DataTable PDT = PDS.Tables[0];
                                foreach (DataRow TDataRow in PDT.Rows)
                                {
                                    vp = Decimal.Parse(TDataRow["vp"].ToString());
                                    vs = Decimal.Parse(TDataRow["sp"].ToString());
                                    foreach (InvModel BInvTemp in BInv)
                                    {
                                        if (BInvTemp.GInvID == new Guid(TDataRow["GInvID"].ToString()))
                                        {
                                            inv = BInvTemp;
                                            break;
                                        }
                                    }
                                    // A positive vp debits and a positive sp credits the inventory
                                    // of the price row; both can appear for the same row.
                                    if (vp > Decimal.Zero)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSerialID = Guid.Empty;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = vp;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                    if (vs > Decimal.Zero)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = vs;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                }
                                // The payment amounts start at zero and are filled by
                                // CalculatePaymentForProduct through ref. MVKala comes from
                                // GetSumMaterialsForProduct for the same operation.
                                decimal PayPymankar = 0;
                                decimal PayTAnkhah = 0;
                                decimal PyByOthers = 0;
                                bool HasPyByOthers = false;
                                decimal MVKala = CalcCostDAL.GetSumMaterialsForProduct(new Guid(BDataRow["GOperID"].ToString()), con, tr, DatabaseName);
                                // The month comes from BFirstDate, not from the operation. Under
                                // SanadType 2 BFirstDate ends in 01/01, so 1 is passed for every
                                // period; under SanadType 0 it is the month of the period.
                                CalcCostDAL.CalculatePaymentForProduct(new Guid(BDataRow["GOperID"].ToString()), ref PayPymankar, ref PayTAnkhah, ref HasPyByOthers, ref PyByOthers,
                                    FinancialYear, Convert.ToInt32(BFirstDate.Substring(5, 2)), con, tr,DatabaseName);


                                // The settings are read again for every production row, and only
                                // the reader's first row is used. When it has none, no payment or
                                // material lines are added, though the price lines above remain.
                                // Each account and sub-detail is copied only when its column is
                                // not DBNull; otherwise the line keeps the model's default.
                                IDataReader READ = CalcCostDAL.SelectIndustrySanadSetting(con, tr, DatabaseName);
                                if (READ.Read())
                                {
                                    // PyByOthers is credited whenever it is positive, whatever
                                    // HasPyByOthers says.
                                    if (PyByOthers > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GAbsPaymankarAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsPaymankarAccId"].ToString());
                                        if (READ["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsPaymankarSubDetailId4"].ToString());
                                        if (READ["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsPaymankarSubDetailId5"].ToString());
                                        if (READ["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsPaymankarSubDetailId6"].ToString());
                                        sanadrad.Credit = PyByOthers;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                    // Once HasPyByOthers is true the PayPymankar and PayTAnkhah
                                    // credits are both left out. With PyByOthers 400,
                                    // HasPyByOthers true and PayPymankar 300, only the 400 credit
                                    // is added.
                                    if (!HasPyByOthers && PayPymankar > 0)
                                    if (!HasPyByOthers && PayPymankar > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GAbsPaymentAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsPaymentAccId"].ToString());
                                        if (READ["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsPaymentSubDetailId4"].ToString());
                                        if (READ["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsPaymentSubDetailId5"].ToString());
                                        if (READ["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsPaymentSubDetailId6"].ToString());
                                        sanadrad.Credit = PayPymankar;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "دستمزد جذب شده در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                    if (!HasPyByOthers && PayTAnkhah > 0)
                                    if (!HasPyByOthers && PayTAnkhah > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GAbsHeadAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsHeadAccId"].ToString());
                                        if (READ["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsHeadSubDetailId4"].ToString());
                                        if (READ["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsHeadSubDetailId5"].ToString());
                                        if (READ["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsHeadSubDetailId6"].ToString());
                                        sanadrad.Credit = PayTAnkhah;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "سربار جذب شده در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                    // Materials give a balanced pair, MVKala debited to the
                                    // GIngCost account and credited to the GAbsMaterial account,
                                    // so they do not change the Sanad's net balance.
                                    if (MVKala > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GIngCostAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GIngCostAccId"].ToString());
                                        if (READ["GIngCostSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GIngCostSubDetailId4"].ToString());
                                        if (READ["GIngCostSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GIngCostSubDetailId5"].ToString());
                                        if (READ["GIngCostSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GIngCostSubDetailId6"].ToString());
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = MVKala;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "هزینه مواد مصرفی در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        sanadrad = new SanadradModel();
                                        if (READ["GAbsMaterialAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsMaterialAccId"].ToString());
                                        if (READ["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsMaterialSubDetailId4"].ToString());
                                        if (READ["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsMaterialSubDetailId5"].ToString());
                                        if (READ["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsMaterialSubDetailId6"].ToString());
                                        sanadrad.Credit = MVKala;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "مواد جذب شده در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);
                                    }
                                }
                                // Closed after this row's lines are built; the next production row
                                // opens a new reader.
                                READ.Close();
                            }
                        }
                        else
                        {
                            // Non-IsKala rows build the same lines as the IsKala branch, but every
                            // debit and credit they add also goes into DebitSide and CreditSide.
                            DataSet PDS = CalcCostDAL.GetProductionPrice(new Guid(BDataRow["GOperID"].ToString()), con, tr, DatabaseName);
                            if (PDS != null || PDS.Tables.Count > 0)
                            {
                                // Running totals for this production row only; they start at zero
                                // for each row.
                                decimal DebitSide = 0;
                                decimal CreditSide = 0;
                                DataTable PDT = PDS.Tables[0];
                                foreach (DataRow TDataRow in PDT.Rows)
                                {
                                    vp = Decimal.Parse(TDataRow["vp"].ToString());
                                    vs = Decimal.Parse(TDataRow["sp"].ToString());
                                    foreach (InvModel BInvTemp in BInv)
                                    {
                                        if (BInvTemp.GInvID == new Guid(TDataRow["GInvID"].ToString()))
                                        {
                                            inv = BInvTemp;
                                            break;
                                        }
                                    }
                                    // Price lines are built as in the IsKala branch, and their
                                    // amounts go into the running totals.
                                    if (vp > Decimal.Zero)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSerialID = Guid.Empty;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = vp;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        DebitSide += sanadrad.Debit;
                                        CreditSide += sanadrad.Credit;
                                    }
                                    if (vs > Decimal.Zero)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        sanadrad.GAccID = inv.GAccID;
                                        sanadrad.GSubDetailID = inv.GTafzilID;
                                        sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                        sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                        sanadrad.Credit = vs;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "قیمت تمام شده تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        DebitSide += sanadrad.Debit;
                                        CreditSide += sanadrad.Credit;
                                    }
                                }
                                decimal PayPymankar = 0;
                                decimal PayTAnkhah = 0;
                                decimal PyByOthers = 0;
                                bool HasPyByOthers = false;
                                // Same payment and material sources as the IsKala branch,
                                // including the month taken from BFirstDate.
                                decimal MVKala = CalcCostDAL.GetSumMaterialsForProduct(new Guid(BDataRow["GOperID"].ToString()), con, tr, DatabaseName);
                                CalcCostDAL.CalculatePaymentForProduct(new Guid(BDataRow["GOperID"].ToString()), ref PayPymankar, ref PayTAnkhah, 
                                    ref HasPyByOthers, ref PyByOthers, FinancialYear, Convert.ToInt32(BFirstDate.Substring(5, 2) ), con, tr, DatabaseName);

                                // Each line built from these settings is also summed into
                                // DebitSide or CreditSide so the closing line can balance the row.
                                IDataReader READ = CalcCostDAL.SelectIndustrySanadSetting(con, tr, DatabaseName);
                                if (READ.Read())
                                {
                                    if (PyByOthers > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GAbsPaymankarAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsPaymankarAccId"].ToString());
                                        if (READ["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsPaymankarSubDetailId4"].ToString());
                                        if (READ["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsPaymankarSubDetailId5"].ToString());
                                        if (READ["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsPaymankarSubDetailId6"].ToString());
                                        sanadrad.Credit = PyByOthers;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        DebitSide += sanadrad.Debit;
                                        CreditSide += sanadrad.Credit;
                                    }
                                    // As in the IsKala branch, HasPyByOthers suppresses the
                                    // PayPymankar and PayTAnkhah credits.
                                    if (!HasPyByOthers && PayPymankar > 0)
                                    if (!HasPyByOthers && PayPymankar > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GAbsPaymentAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsPaymentAccId"].ToString());
                                        if (READ["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsPaymentSubDetailId4"].ToString());
                                        if (READ["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsPaymentSubDetailId5"].ToString());
                                        if (READ["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsPaymentSubDetailId6"].ToString());
                                        sanadrad.Credit = PayPymankar;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "دستمزد جذب شده در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        DebitSide += sanadrad.Debit;
                                        CreditSide += sanadrad.Credit;
                                    }
                                    if (!HasPyByOthers && PayTAnkhah > 0)
                                    if (!HasPyByOthers && PayTAnkhah > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GAbsHeadAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsHeadAccId"].ToString());
                                        if (READ["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsHeadSubDetailId4"].ToString());
                                        if (READ["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsHeadSubDetailId5"].ToString());
                                        if (READ["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsHeadSubDetailId6"].ToString());
                                        sanadrad.Credit = PayTAnkhah;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "سربار جذب شده در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        DebitSide += sanadrad.Debit;
                                        CreditSide += sanadrad.Credit;
                                    }
                                    // The materials pair adds MVKala to both sides, so DebitSide −
                                    // CreditSide is unchanged by it.
                                    if (MVKala > 0)
                                    {
                                        SanadradModel sanadrad = new SanadradModel();
                                        if (READ["GIngCostAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GIngCostAccId"].ToString());
                                        if (READ["GIngCostSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GIngCostSubDetailId4"].ToString());
                                        if (READ["GIngCostSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GIngCostSubDetailId5"].ToString());
                                        if (READ["GIngCostSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GIngCostSubDetailId6"].ToString());
                                        sanadrad.Credit = decimal.Zero;
                                        sanadrad.Debit = MVKala;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "هزینه مواد مصرفی در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        DebitSide += sanadrad.Debit;
                                        CreditSide += sanadrad.Credit;

                                        sanadrad = new SanadradModel();
                                        if (READ["GAbsMaterialAccId"] != DBNull.Value)
                                            sanadrad.GAccID = new Guid(READ["GAbsMaterialAccId"].ToString());
                                        if (READ["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            sanadrad.GSubDetailID = new Guid(READ["GAbsMaterialSubDetailId4"].ToString());
                                        if (READ["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            sanadrad.GSubDetailID5 = new Guid(READ["GAbsMaterialSubDetailId5"].ToString());
                                        if (READ["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            sanadrad.GSubDetailID6 = new Guid(READ["GAbsMaterialSubDetailId6"].ToString());
                                        sanadrad.Credit = MVKala;
                                        sanadrad.Debit = decimal.Zero;
                                        sanadrad.CurrencyPrice = decimal.Zero;
                                        sanadrad.CurrencyRate = decimal.Zero;
                                        sanadrad.GCurrencyTypeID = Guid.Empty;
                                        sanadrad.CurrencyTypeName = "";
                                        sanadrad.Description = "مواد جذب شده در تولید " + Monthname;
                                        sanadrad.PriceType = 0;
                                        sanadrad.GSanadID = Guid.Empty;
                                        sanad.lstSanadrad.Add(sanadrad);

                                        DebitSide += sanadrad.Debit;
                                        CreditSide += sanadrad.Credit;
                                    }
                                }
                                READ.Close();
                                // When this row's lines do not balance, one line on the row's own
                                // GAccId and sub-details absorbs the gap. vp 1000 debited against
                                // PayPymankar 300 and PayTAnkhah 200 credited gives DebitSide 1000
                                // and CreditSide 500. CreditSide − DebitSide is −500, so the line
                                // credits 500 and debits 0, leaving both sides at 1000. An excess
                                // of credits is debited instead.
                                if(DebitSide-CreditSide != 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    // All four Guid columns of the row are parsed without a DBNull
                                    // check; an empty value makes new Guid throw and the run is
                                    // reported as a posting failure.
                                    sanadrad.GAccID = new Guid(BDataRow["GAccId"].ToString());
                                    sanadrad.GSerialID = Guid.Empty;
                                    sanadrad.GSubDetailID = new Guid(BDataRow["GSubDetailId"].ToString());
                                    sanadrad.GSubDetailID5 = new Guid(BDataRow["GSubDetailId5"].ToString());
                                    sanadrad.GSubDetailID6 = new Guid(BDataRow["GSubDetailId6"].ToString());
                                    // At most one of Credit and Debit is non-zero: each takes the
                                    // absolute difference only when its own side is the smaller
                                    // one.
                                    sanadrad.Credit = CreditSide-DebitSide < 0 ? Math.Abs(CreditSide - DebitSide):0;
                                    sanadrad.Debit = DebitSide - CreditSide < 0? Math.Abs(DebitSide - CreditSide): 0;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده خدمات تولید " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);

                                    DebitSide += sanadrad.Debit;
                                    CreditSide += sanadrad.Credit;
                                }
                            }
                        }
                    }

                    //======================================================================== PinpProduct ==============================
                    DataSet PinpProductDS = CalcCostDAL.SelectForSanadPinpProduct(BFirstDate, BLastDate, con, tr, DatabaseName);
                    // PinpProduct operations of the period, priced through GetProductionPrice like
                    // production rows but with their own payment split.
                    DataTable PinpProductDT = PinpProductDS.Tables[0];
                    foreach (DataRow BDataRow in PinpProductDT.Rows)
                    {
                        decimal UnitPrice;
                        decimal vs = 0;
                        DataSet PDS = CalcCostDAL.GetProductionPrice(new Guid(BDataRow["GOperID"].ToString()), con, tr, DatabaseName);
                        if (PDS != null || PDS.Tables.Count > 0)
                        {
                            DataTable PDT = PDS.Tables[0];
                            foreach (DataRow TDataRow in PDT.Rows)
                            {
                                UnitPrice = Decimal.Parse(TDataRow["vp"].ToString());
                                vs = Decimal.Parse(TDataRow["sp"].ToString());
                                foreach (InvModel BInvTemp in BInv)
                                {
                                    // The inventory comes from the price row's GInvID, as for
                                    // production.
                                    if (BInvTemp.GInvID == new Guid(TDataRow["GInvID"].ToString()))
                                    {
                                        inv = BInvTemp;
                                        break;
                                    }
                                }
                                // A positive vp debits and a positive sp credits the inventory;
                                // both can appear for one price row.
                                if (UnitPrice > Decimal.Zero)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSerialID = Guid.Empty;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = UnitPrice;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده تکمیل محصول " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                                if (vs > Decimal.Zero)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    sanadrad.GAccID = inv.GAccID;
                                    sanadrad.GSubDetailID = inv.GTafzilID;
                                    sanadrad.GSubDetailID5 = inv.GTafzilID5;
                                    sanadrad.GSubDetailID6 = inv.GTafzilID6;
                                    sanadrad.Credit = vs;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "قیمت تمام شده تکمیل محصول " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                            }
                            decimal Pay = 0;
                            decimal Self = 0;
                            // GetSumPriceForPinpProduct returns the materials value and fills Pay
                            // and Self through ref. Pay is credited to the GAbsPayment account,
                            // Self to the GAbsHead account, and MVKala becomes a balanced IngCost
                            // and Material pair. No closing line is added here, so any gap between
                            // these lines stays in the Sanad until the adjustment after rounding.
                            decimal MVKala = CalcCostDAL.GetSumPriceForPinpProduct(new Guid(BDataRow["GOperID"].ToString()), ref Pay, ref Self, con, tr, DatabaseName);
                            // Settings are read once per PinpProduct row, first reader row only;
                            // without a row only the price lines are kept.
                            IDataReader READ = CalcCostDAL.SelectIndustrySanadSetting(con, tr, DatabaseName);
                            if (READ.Read())
                            {
                                if (Pay > 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    if (READ["GAbsPaymentAccId"] != DBNull.Value)
                                        sanadrad.GAccID = new Guid(READ["GAbsPaymentAccId"].ToString());
                                    if (READ["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                        sanadrad.GSubDetailID = new Guid(READ["GAbsPaymentSubDetailId4"].ToString());
                                    if (READ["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                        sanadrad.GSubDetailID5 = new Guid(READ["GAbsPaymentSubDetailId5"].ToString());
                                    if (READ["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                        sanadrad.GSubDetailID6 = new Guid(READ["GAbsPaymentSubDetailId6"].ToString());
                                    sanadrad.Credit = Pay;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "دستمزد جذب شده در تکمیل محصول " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                                // Self is credited whenever positive; no HasPyByOthers-style
                                // condition applies to PinpProduct.
                                if (Self > 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    if (READ["GAbsHeadAccId"] != DBNull.Value)
                                        sanadrad.GAccID = new Guid(READ["GAbsHeadAccId"].ToString());
                                    if (READ["GAbsHeadSubDetailId4"] != DBNull.Value)
                                        sanadrad.GSubDetailID = new Guid(READ["GAbsHeadSubDetailId4"].ToString());
                                    if (READ["GAbsHeadSubDetailId5"] != DBNull.Value)
                                        sanadrad.GSubDetailID5 = new Guid(READ["GAbsHeadSubDetailId5"].ToString());
                                    if (READ["GAbsHeadSubDetailId6"] != DBNull.Value)
                                        sanadrad.GSubDetailID6 = new Guid(READ["GAbsHeadSubDetailId6"].ToString());
                                    sanadrad.Credit = Self;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "سربار جذب شده در تکمیل محصول " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                                // Materials pair as in production, balanced on its own.
                                if (MVKala > 0)
                                {
                                    SanadradModel sanadrad = new SanadradModel();
                                    if (READ["GIngCostAccId"] != DBNull.Value)
                                        sanadrad.GAccID = new Guid(READ["GIngCostAccId"].ToString());
                                    if (READ["GIngCostSubDetailId4"] != DBNull.Value)
                                        sanadrad.GSubDetailID = new Guid(READ["GIngCostSubDetailId4"].ToString());
                                    if (READ["GIngCostSubDetailId5"] != DBNull.Value)
                                        sanadrad.GSubDetailID5 = new Guid(READ["GIngCostSubDetailId5"].ToString());
                                    if (READ["GIngCostSubDetailId6"] != DBNull.Value)
                                        sanadrad.GSubDetailID6 = new Guid(READ["GIngCostSubDetailId6"].ToString());
                                    sanadrad.Credit = decimal.Zero;
                                    sanadrad.Debit = MVKala;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "هزینه مواد مصرفی در تکمیل محصول " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);

                                    sanadrad = new SanadradModel();
                                    if (READ["GAbsMaterialAccId"] != DBNull.Value)
                                        sanadrad.GAccID = new Guid(READ["GAbsMaterialAccId"].ToString());
                                    if (READ["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                        sanadrad.GSubDetailID = new Guid(READ["GAbsMaterialSubDetailId4"].ToString());
                                    if (READ["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                        sanadrad.GSubDetailID5 = new Guid(READ["GAbsMaterialSubDetailId5"].ToString());
                                    if (READ["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                        sanadrad.GSubDetailID6 = new Guid(READ["GAbsMaterialSubDetailId6"].ToString());
                                    sanadrad.Credit = MVKala;
                                    sanadrad.Debit = decimal.Zero;
                                    sanadrad.CurrencyPrice = decimal.Zero;
                                    sanadrad.CurrencyRate = decimal.Zero;
                                    sanadrad.GCurrencyTypeID = Guid.Empty;
                                    sanadrad.CurrencyTypeName = "";
                                    sanadrad.Description = "مواد جذب شده در تکمیل محصول " + Monthname;
                                    sanadrad.PriceType = 0;
                                    sanadrad.GSanadID = Guid.Empty;
                                    sanad.lstSanadrad.Add(sanadrad);
                                }
                            }
                            // Closed for each row once its lines are built.
                            READ.Close();
                        }
                    }
                    
                    // The Sanad is saved only when some line was added; a period without lines
                    // still reaches the internal-sale call below.
                    if (sanad.lstSanadrad.Count > 0)
                    {
                        decimal CredSum = 0;
                        decimal DebSum = 0;
                        foreach (SanadradModel sndrd in sanad.lstSanadrad)
                        {
                            // Each amount is rounded to a whole number before summing, using
                            // Math.Round's default banker's rounding for decimal, so 2.5 becomes 2
                            // and 3.5 becomes 4. The sums below reflect the rounded lines.
                            sndrd.Credit = Math.Round(sndrd.Credit);
                            sndrd.Debit = Math.Round(sndrd.Debit);
                            CredSum += sndrd.Credit;
                            DebSum += sndrd.Debit;
                        }
                        // A positive diff means debits exceed credits. With DebSum 10,005 and
                        // CredSum 10,000 diff is 5. If the first GMNetAmountAccCodeID line in list
                        // order has Debit 2,000, it becomes 1,995 and the sides match.
                        decimal diff = DebSum - CredSum;
                        // Only gaps smaller than 1000 in either direction are corrected, and only
                        // on a single line. A gap of 1000 or more, or no qualifying line, leaves
                        // the Sanad as built.
                        if(Math.Abs(diff) < 1000)
                        {
                            foreach (SanadradModel sr in sanad.lstSanadrad)
                            {
                                // With a negative diff the test Debit > diff also accepts a
                                // GMNetAmountAccCodeID line whose Debit is 0, such as the credit
                                // line from OperKind 133 code 6. With diff −3 that line's Debit
                                // becomes 3 alongside its credit. The loop stops at the first line
                                // it changes.
                                if (sr.GAccID == GMNetAmountAccCodeID && sr.Debit > diff)
                                {
                                    sr.Debit -= diff;
                                    break;
                                }
                            }
                        }

                        // CheckCredSanad runs with argument 1 before the insert, only when
                        // AHelper.SystemType equals Aplus.Factory.
                        if(AHelper.SystemType == Aplus.Factory)
                            SanadData.CheckCredSanad(sanad, 1, con, tr, DatabaseName);
                        // Insert returns the new Sanad's Guid, which is stored on the model and
                        // used by the calls that follow.
                        sanad.GSanadID = SanadData.Insert(sanad, con, tr, DatabaseName);
                        // ConvertTajmieSanadByGuid runs right after insertion, on the same Guid.
                        SanadData.ConvertTajmieSanadByGuid(sanad.GSanadID, con, tr,DatabaseName);
                        // Blocks the thread for one second per inserted Sanad, so a run that posts
                        // twelve monthly Sanads spends at least twelve seconds here.
                        System.Threading.Thread.Sleep(1000);
                        // Links the Sanad to its year and month. Month is the month digits of
                        // BFirstDate (1 for every period under SanadType 2),
                        // YearMonthSanadTypeCode is 1, and SanadDate is the period's date.
                        YearMonthSanadModel InEntity = new YearMonthSanadModel();
                        InEntity.FinancialYear = FinancialYear;
                        InEntity.GSanadID = sanad.GSanadID;
                        InEntity.Month = Convert.ToByte(BFirstDate.Substring(5, 2));
                        InEntity.YearMonthSanadTypeCode = 1;
                        InEntity.SanadDate = date;
                        CalcCostDAL.InsertYearMonthSanad(InEntity, con, tr, DatabaseName);
                    }

                    //=====================INTERNAL SALE ============================
                    InternalSaleDAL.ChaneSanadByKardex(BFirstDate, BLastDate, con, tr, DatabaseName);
                }

                // Runs once, after all periods, over the full fromDate to toDate range and only
                // when OrderOK is true; a failure here is reported as a posting failure.
                if(OrderOK)
                    CalcCostDAL.Update_Resid_Havale_Status(fromDate, toDate, FinancialYear, con, tr, DatabaseName);
            }
            catch (Exception ex)
            {
                // Before posting began, the message lists the values last copied into the
                // B-prefixed fields (BOperDate, BKalaNo, BKalaName, BInvName, BOperKindName,
                // GBOPERID, BOperNo, BSefarshNo, BRadyabiNo), each after a fixed label. After that
                // point a single fixed text is used instead.
                string m = "";
                if(!IsNewFinancialTrans)
                    m = string.Concat("تاریخ = '", BOperDate, "'\r\nکد کالا = '", BKalaNo, "'\r\nنام کالا = '", BKalaName
                                                   , "'\r\nانبار = '", BInvName, "'\r\nعملیات = ", BOperKindName
                                                   , "\r\nGOperID = '", GBOPERID.ToString(), "'\r\nشماره عملیات = '", BOperNo
                                                   , "'\r\nسفارش = '", BSefarshNo, "'\r\nردیابی = '", BRadyabiNo, "'");
                else
                    m = "قیمت گذاری با موفقیت انجام شد، اما ثبت سند با مشکل مواجه شده است.";

                // A new Exception replaces the original, with the context text, a line break and
                // ex.Message as its message. No inner exception is attached, so the original type
                // and stack trace do not reach the caller, and lst is not returned.
                throw new Exception(string.Concat(m, "\r\n", ex.Message));
            }
            finally
            {
                // Runs on success and on failure, with the same connection and the null tr.
                DorsanexConnectionManager.CloseConnection(con, tr);
            }
            // Reached only when nothing threw. The list holds one entity per distinct ECode and
            // ECode1 pair, and is empty when no pricing call reported an ECode.
            return lst;
        }
    }
}
