/*
 * Prices inventory operations over a date range and then builds one Sanad per period from the
 * priced amounts. It first calls DeleteSanad, then walks the list of operation dates twice; for
 * each date it repeats the per-operation pass INDEX times, sending each operation by its OperKind
 * to a matching CalcCostDAL pricing routine and keeping each distinct error. Pending results are
 * then moved over and a year-end step runs up to toDate. For each period from SpilitSanadDate,
 * Sanadrad debit and credit rows are assembled from sale, receipt, transfer, assembly, count and
 * production data, rounded, brought closer to balance, inserted and registered by month. The data
 * calls receive one shared SqlCon and SqlTra, and the FinalSave flag decides which message a
 * failure reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORSANEX.CommonLibrary;
using System.Data.SqlClient;
using Inventory.Data;
using CalculateCostDAL = Inventory.Data.CalcCostDAL;
using JalnovoAccModel;
using JalnovoAccData;
using System.Threading;
using Inventory.Entity;
using System.Data;

namespace Inventory.Business
{
    public partial class AutoInvPricingBLL
    {
        /// <summary>
        /// Returns only the distinct pricing errors; a failure while building or inserting a Sanad
        /// surfaces as a thrown exception instead. INDEX sets how many times each date's operations
        /// are repriced, so zero or a negative value skips pricing entirely while the Sanad phase
        /// still runs. SanadType sets the period start: 0 gives the first day of the period date's
        /// month, 2 the first day of its year, and any other value uses the period date itself.
        /// BTKindCode 3 switches sale debits to prebuilt rows, and OrderOK adds a final status
        /// update over the range.
        /// </summary>
        public List<ErrorEntity> CalculateInvPricing_New(bool DeleteOldPricing,string fromDate,
            string toDate, int FinancialYear, string YearDate, Guid GuCode,
            BuyAndSale.Entity.SaleGlobalValue GV, int BTKindCode, byte SanadType, bool OrderSadere,bool SimplePricing,
            bool SefRad,int INDEX,bool OrderOK,string DatabaseName = "")
        {
            // Nothing in this method assigns SqlTra after this, so the same null value goes to
            // every data call below, including DeleteSanad, which receives it by value and cannot
            // change this variable.
            SqlTransaction SqlTra = null;
            // The connection is opened once for the whole run and released in the finally block,
            // whether the method returns or throws; DatabaseName passes through to every call that
            // takes it.
            SqlConnection SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            // Holds one entry per distinct ECode and ECode1 pair reported by the pricing routines,
            // and becomes the return value when no exception is thrown.
            List<ErrorEntity> Errors = new List<ErrorEntity>();
            // These locals are declared outside the try so the catch block can read them; each
            // item overwrites them, so after a failure they still hold the fields of the last
            // operation reached, which the error message then lists.
            Guid GKalaId = Guid.Empty;
            Guid GSanadKalaId = Guid.Empty;
            Guid GInvId = Guid.Empty;
            Guid GOperId = Guid.Empty;
            int OperKindCode = 0;
            int OperKind = 0;
            int Filo;
            string OperNo = "";
            string Sefaresh = "";
            string Radyabi = "";
            string OperDate = "";
            string KalaNo = "";
            string KalaName = "";
            string InvName = "";
            string OperKindName = "";
            decimal Tedad;
            string Desc;
            decimal Remain;
            // False while pricing runs and reset at the start of each date; it turns true only
            // after the pending results have been moved over, which makes the catch report a Sanad
            // failure rather than item context.
            bool FinalSave = false;
            // Keeps the incoming fromDate so it can be written back before the Sanad phase and the
            // OrderOK update.
            string dt1 = fromDate;
            try
            {
                // Runs before any pricing, with the year, range, user and both flags, so whatever
                // DeleteSanad does is already in place when the date list is read.
                DeleteSanad( DeleteOldPricing, FinancialYear, fromDate, toDate, OrderSadere, GuCode, SqlCon, SqlTra, DatabaseName);
                // Pass counter for the do-while below; the full walk over all dates runs exactly
                // twice, even if the first pass priced nothing.
                int z = 0;
                do
                {
                // The date list is fetched anew at the start of each pass and each date is handled
                // in the order returned.
                List<string> PricingDatesList = CalculateCostDAL.SelectOperDateList(fromDate, toDate, FinancialYear, SqlCon, SqlTra,DatabaseName );
                foreach (string PriceDate in PricingDatesList)
                {
                  // Reset per date so that any failure inside the pricing loop is reported with
                  // the last item's details.
                  FinalSave = false;
                  // Loads the operations of one date filtered by year, OrderSadere and SefRad; an
                  // empty list moves straight to the next date without entering the INDEX loop.
                  List<SanadKalaPricingEntity> SelectOperationByDateList = CalculateCostDAL.SelectOperationByDate(PriceDate, FinancialYear, OrderSadere, SefRad, SqlCon, SqlTra,DatabaseName);
                  if (SelectOperationByDateList.Count == 0)
                  {
                    continue;
                  }

                  // Update Expenses Operations
                  for (int i = 0; i < INDEX; i++)
                  {
                    foreach (SanadKalaPricingEntity item in SelectOperationByDateList)
                      {
                        // A new ErrorEntity per item means branches that call a routine without
                        // keeping its result (148, 150, 151, and any Filo or code guard that
                        // fails) leave this untouched object for the error check at the end.
                        ErrorEntity Error = new ErrorEntity();

                        // Copies the item into the method-level locals; besides feeding the calls
                        // below, these values become the context text of the exception message if
                        // a later call throws.
                        GKalaId = item.GKalaID;
                        GSanadKalaId = item.GSanadKalaID;
                        GInvId = item.GInvID;
                        GOperId = item.GOperID;
                        OperKindCode = item.OperKindCode;
                        OperKind = item.OperKind;
                        Filo = item.Filo;
                        OperNo = item.OperNo;
                        Sefaresh = item.SefareshNo;
                        Radyabi = item.RadyabiNo;
                        // The operation date used in the error message is the loop date, not a
                        // field of the item.
                        OperDate = PriceDate;
                        KalaNo = item.KalaNo;
                        KalaName = item.KalaName;
                        InvName = item.InvName;
                        OperKindName = item.OperKindName;
                        Tedad = item.Quantity;
                        Desc = item.Descript;
                        Remain = item.KRemain;

                        // OperKind 135 = Transfer
                        if (OperKind == 135)
                        {
                            // Only Filo values below 10 are priced for a transfer, so the Filo
                            // values 10 and above add no pricing call and leave Error untouched.
                            if (Filo < 10 )
                            {
                                // The Inv id for the transfer comes from SelectSInv for the
                                // operation and replaces the item's GInvID in the UpdateUnitPrice
                                // call; the other arguments are the item's own.
                                Guid GSInvId = CalculateCostDAL.SelectSInv(GOperId,SqlCon, SqlTra, DatabaseName);
                                Error = CalculateCostDAL.UpdateUnitPrice(GSanadKalaId, GKalaId, GSInvId, FinancialYear,
                                  PriceDate, GOperId, OperKind, Filo, OperKindCode,
                                  SimplePricing, SefRad,Sefaresh, Radyabi, Tedad, Desc, Remain ,SqlCon, SqlTra,DatabaseName);
                            }
                        }
                        // OperKind 140 = Kala Assembly
                        else if (OperKind == 140)
                        {
                            // Assembly is priced per operation through GOperId rather than per
                            // item, and only when both Filo and OperKindCode are below 10.
                            if (Filo < 10 && OperKindCode < 10)
                              Error = CalculateCostDAL.UpdateUnitPrice_KalaAssembly(GOperId,
                                  SimplePricing, SefRad, PriceDate, FinancialYear, SqlCon, SqlTra,DatabaseName);
                            // With no error code the item skips the duplicate check and the loop
                            // goes to the next item; a non-empty code falls through to the check
                            // below like the other branches.
                            if (string.IsNullOrEmpty(Error.ECode))
                                continue;
                        }
                        // OperKind 147 = Send to contractor
                        else if (OperKind == 147)
                        {
                            // Sends to contractor need Filo below 10; the Inv id comes from
                            // SelectBSInv for the operation and Kala, and the description argument
                            // is an empty string instead of the item's Descript.
                            if (Filo < 10)
                            {
                              // GBSInvId, not the item's GInvID, is the Inv id passed to
                              // UpdateUnitPrice below.
                              Guid GBSInvId = CalculateCostDAL.SelectBSInv(GOperId,  GKalaId, SqlCon, SqlTra,DatabaseName);
                              Error = CalculateCostDAL.UpdateUnitPrice(GSanadKalaId, GKalaId, GBSInvId, FinancialYear,
                                  PriceDate, GOperId, OperKind, Filo, OperKindCode,
                                  SimplePricing, SefRad,Sefaresh, Radyabi, Tedad, "", Remain,SqlCon, SqlTra,DatabaseName);
                            }
                        }
                        // OperKind 148 = Kharid Az Borooni
                        else if (OperKind == 148)
                        {
                            // Priced only when Filo is below 10 and OperKindCode is exactly 1; the
                            // routine's result is not kept, so this branch adds nothing to Errors.
                            if (Filo < 10 && OperKindCode == 1)
                              CalculateCostDAL.UpdateUnitPrice_BoroonSepari(GOperId,
                                  FinancialYear, PriceDate, SimplePricing, SefRad, GuCode,SqlCon, SqlTra,DatabaseName);
                        }
                        // OperKind 150 = Production
                        else if (OperKind == 150)
                        {
                          // Same guard as 148. The month is cut from PriceDate with Substring(5,
                          // 2): for a value shaped yyyy/MM/dd, characters 5 and 6 are the MM part,
                          // so '07' parses to 7. A date shorter than seven characters throws, and
                          // a non-numeric slice makes int.Parse fail.
                          if (Filo < 10 && OperKindCode == 1)
                          {
                            CalculateCostDAL.UpdateUnitPrice_Production(GOperId, GKalaId, GInvId, FinancialYear, int.Parse(PriceDate.Substring(5, 2)),
                              SimplePricing, SefRad, GuCode, PriceDate,SqlCon, SqlTra,DatabaseName);
                          }
                        }
                        // OperKind 151 = Inv_ToolProduct
                        else if (OperKind == 151)
                        {
                            // This branch needs Filo above 10, unlike the 135, 140, 147, 148 and
                            // 150 branches, which need it below 10; so Filo exactly 10 is priced
                            // by none of the Filo-guarded branches. The month comes from PriceDate
                            // as in the 150 branch.
                            if (Filo > 10 && OperKindCode == 1)
                            {
                              CalculateCostDAL.UpdateUnitPrice_PinpProduct(GOperId, GKalaId, GInvId, FinancialYear,
                                   int.Parse(PriceDate.Substring(5, 2)), SimplePricing, SefRad, PriceDate,SqlCon, SqlTra,DatabaseName);
                            }
                        }
                        // OperKind 133 = Receipt
                        else if (OperKind == 133 && OperKindCode == 10)
                        {
                            // Receipts with OperKindCode 10 use their own routine; receipts (133)
                            // with any other code do not match this test and reach the generic
                            // UpdateUnitPrice in the else branch.
                            Error = CalculateCostDAL.UpdateUnitPrice_Reciept_Enteghal(GSanadKalaId, GOperId, GKalaId, GInvId, FinancialYear,SimplePricing, 
                                Tedad, Remain,SqlCon, SqlTra,DatabaseName);
                        }
                        else
                        {
                          // Every OperKind not listed above, and 133 receipts whose code is not
                          // 10, are priced with the item's own Inv id, description, quantity and
                          // remainder.
                          Error = CalculateCostDAL.UpdateUnitPrice(GSanadKalaId, GKalaId, GInvId, FinancialYear,
                              PriceDate, GOperId, OperKind, Filo, OperKindCode,
                              SimplePricing, SefRad, Sefaresh, Radyabi, Tedad, Desc, Remain,SqlCon, SqlTra,DatabaseName);
                        }

                        // Only errors carrying a non-empty ECode are recorded.
                        if ( !string.IsNullOrEmpty(Error.ECode))
                        {
                            // Errors are kept once per ECode and ECode1 pair. If two items both
                            // return ECode 'A' with ECode1 'B', only the first is added; a later
                            // 'A' with ECode1 'C' is added as a second entry. The scan is linear
                            // over the list collected so far.
                            bool HasPassed = false;
                            foreach (ErrorEntity item1 in Errors)
                            {
                                if (Error.ECode == item1.ECode && Error.ECode1 == item1.ECode1)
                                {
                                    HasPassed = true;
                                    break;
                                }
                            }
                            if (!HasPassed) Errors.Add(Error);
                        }
                      }
                  }
              }
                // Counted after each full date walk; with the test z < 2 the walk happens exactly
                // twice.
                z++;
                } while (z < 2);

                //تغییر تاریخ 
                fromDate = dt1;

                
                // تخلیه داده های موقت
                CalculateCostDAL.UpdateSanadKalaFromTemp(SqlCon, SqlTra,DatabaseName);
                // Runs after the SanadKala update and before the SanadKalaFix10R call, so that
                // call and the Sanad queries below read the updated data.
                CalculateCostDAL.UpdateOperationsFromTemp(SqlCon, SqlTra,DatabaseName);

                //  hazf dahroee
                CalculateCostDAL.SanadKalaFix10R(FinancialYear, toDate, SqlCon, SqlTra,DatabaseName);

                // From here on pricing counts as complete, and any exception is reported with the
                // fixed Sanad-failure text instead of item details.
                FinalSave = true;

                #region Insert Sanad

                // SpilitSanadDate turns the range into period dates; each entry produces at most
                // one Sanad and serves both as its SanadDate and as the upper bound of the period
                // queries.
                List<string> MohlatsaziList = SpilitSanadDate(fromDate, toDate, FinancialYear, YearDate, SanadType, false, SqlCon, SqlTra,DatabaseName);
                foreach (string Mohlatsazi in MohlatsaziList)
                {
                    string MohlatsaziSH = Mohlatsazi;
                    string FirstOfMonth = Mohlatsazi;
                    // FirstOfMonth is the period's lower bound. With SanadType 0 the first eight
                    // characters of a yyyy/MM/dd value, 'yyyy/MM/', get '01' appended, giving the
                    // first day of that month; with 2 the first five, 'yyyy/', get '01/01', giving
                    // the first day of the year; any other type uses the single period date as
                    // both bounds.
                    if (SanadType == 0)
                        FirstOfMonth = Mohlatsazi.Substring(0, 8) + "01";
                    else if (SanadType == 2)
                        FirstOfMonth = Mohlatsazi.Substring(0, 5) + "01/01";
                 // The first table of this DataSet drives the per-operation Sanadrad rows below;
                 // OperKind and OperKindCode are read as text and parsed, so a non-numeric value
                 // throws and sends the method to the catch.
                 System.Data.DataSet ds = Inventory.Data.CalcCostDAL.SelectOperationForSanad(FirstOfMonth, MohlatsaziSH,
                      OrderSadere, SqlCon, SqlTra,DatabaseName);

                  // MonthName is appended to the Sanad description and to every Sanadrad
                  // description built in this period.
                  string MonthName = GetMonthName(Mohlatsazi,SanadType);
                  // One Sanad header is built per period; Sanadrad rows are appended to
                  // lstSanadrad as the data is read, and the header is inserted only if at least
                  // one row was added.
                  JalnovoAccModel.SanadModel SanadMaster = new JalnovoAccModel.SanadModel();
                    // SanadID 0 and an empty GSanadID mark a header with no stored identity yet;
                    // GSanadID is filled in from the value SanadData.Insert returns further down.
                    SanadMaster.SanadID = 0;
                    SanadMaster.GSanadID = Guid.Empty;
                    SanadMaster.Count = 1;
                    SanadMaster.CreatedBy = GuCode;
                    // CreatedDate is the current time converted by AHelper.ToShamsi, while
                    // LastUpdatedDate and OkDate start as empty strings.
                    SanadMaster.CreatedDate = AHelper.ToShamsi(System.DateTime.Now);
                    SanadMaster.LastUpdatedDate = "";
                    SanadMaster.OkDate = "";
                    SanadMaster.FinancialYear = FinancialYear;
                    SanadMaster.GOperID = Guid.Empty;
                    // OperKind is the Operation.OperationSptinv value cast to byte; SanadNo,
                    // Status and OperNo start as the text '0'.
                    SanadMaster.OperKind = (byte)Operation.OperationSptinv;
                    SanadMaster.SanadNo = "0";
                    SanadMaster.Status = "0";
                    SanadMaster.OperNo = "0";
                  SanadMaster.SanadDate = MohlatsaziSH;
                  SanadMaster.SanadDesc = "قیمت تمام شده انبار، " + MonthName;

                    // The Inv list is loaded once per period and searched linearly for each row;
                    // the matching InvModel supplies the GAccID and GTafzilID fields used on the
                    // Inv side of each Sanadrad row.
                    List<Inventory.Entity.InvModel> llInv = Inventory.Data.InvDAL.SelectAll(Guid.Empty,SqlCon, SqlTra, DatabaseName);

                  // Inv starts as an empty model and is reassigned only when an Inv id matches, so
                  // a row whose GInvID is not in llInv reuses whatever Inv held from an earlier
                  // lookup.
                  Inventory.Entity.InvModel Inv = new Inventory.Entity.InvModel();
                    // Each row of this table is one operation of the period; the OperKind chain
                    // below handles 133, 134, 135, 147, 140 and 139, and rows of other kinds add
                    // nothing.
                    System.Data.DataTable dtOper = ds.Tables[0];
                    foreach (System.Data.DataRow dr1 in dtOper.Rows)
                    {
                        //حواله برگشت از خرید
                        if (int.Parse(dr1["OperKind"].ToString()) == 133)
                        {
                            // OperKindCode 6 of OperKind 133: the operation's summed price for
                            // this Inv is debited to the Inv account and credited to
                            // GV.GMNetAmountAccCodeID; a sum of zero or less adds neither row.
                            if (int.Parse(dr1["OperKindCode"].ToString()) == 6)
                            {
                                foreach (Inventory.Entity.InvModel inv in llInv)
                                {
                                    if (inv.GInvID == new Guid(dr1["GInvID"].ToString()))
                                    {
                                        Inv = inv;
                                        break;
                                    }
                                }
                                // GetSumPrice is keyed by the operation and the Inv id just found,
                                // so the lookup above must run first.
                                decimal SumPrice = Inventory.Data.CalcCostDAL.GetSumPrice(new Guid(dr1["GOperID"].ToString()),
                                    Inv.GInvID,SqlCon, SqlTra, DatabaseName);
                                if (SumPrice > 0)
                                {
                                    SanadradModel Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = Inv.GAccID;
                                    Sanadrad.GSubDetailID = Inv.GTafzilID;
                                    Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                    Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                    Sanadrad.Credit = 0;
                                    Sanadrad.Debit = SumPrice;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);

                                    Sanadrad = new SanadradModel();
                                    // Subdetail levels start as Guid.Empty and then follow the GV
                                    // switches: 1 takes GV's fixed id, 2 takes the row's
                                    // GSubDetailID, any other value leaves Guid.Empty. For example
                                    // MNetAmountSubDetail4 = 2 with MNetAmountSubDetail5 = 1 puts
                                    // the row's GSubDetailID in level 4 and
                                    // GMNetAmountSubDetailId5 in level 5.
                                    Sanadrad.GAccID = GV.GMNetAmountAccCodeID;
                                    Sanadrad.GSerialID = Guid.Empty;
                                    Sanadrad.GSubDetailID = Guid.Empty;
                                    Sanadrad.GSubDetailID5 = Guid.Empty;
                                    Sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (GV.MNetAmountSubDetail4 == 1) Sanadrad.GSubDetailID = GV.GMNetAmountSubDetailId;
                                    else if (GV.MNetAmountSubDetail4 == 2) Sanadrad.GSubDetailID = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.MNetAmountSubDetail5 == 1) Sanadrad.GSubDetailID5 = GV.GMNetAmountSubDetailId5;
                                    else if (GV.MNetAmountSubDetail5 == 2) Sanadrad.GSubDetailID5 = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.MNetAmountSubDetail6 == 1) Sanadrad.GSubDetailID6 = GV.GMNetAmountSubDetailId6;
                                    else if (GV.MNetAmountSubDetail6 == 2) Sanadrad.GSubDetailID6 = new Guid(dr1["GSubDetailID"].ToString());
                                    Sanadrad.Credit = SumPrice;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده رسید برگشت از فروش " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }
                            }
                            // OperKindCode 99 of OperKind 133 is tested separately from code 6;
                            // the receipt is loaded first and a FinalStatusCode of 6 skips the
                            // whole row, while a null receipt does not skip and the row is still
                            // posted.
                            if (int.Parse(dr1["OperKindCode"].ToString()) == 99)
                            {
                                Inventory.Entity.ReceiptStockModel rcp = Inventory.Data.ReceiptStockDAL.Select(new System.Guid(dr1["GOperID"].ToString()),SqlCon,SqlTra,DatabaseName);
                                if (rcp != null && rcp.FinalStatusCode == 6)
                                    continue;
                                foreach (Inventory.Entity.InvModel inv in llInv)
                                {
                                    if (inv.GInvID == new Guid(dr1["GInvID"].ToString()))
                                    {
                                        Inv = inv;
                                        break;
                                    }
                                }
                                decimal SumPrice = Inventory.Data.CalcCostDAL.GetSumPrice(new Guid(dr1["GOperID"].ToString()),
                                    Inv.GInvID, SqlCon, SqlTra,DatabaseName);
                                // A positive sum is debited to the Inv account and credited to
                                // GV.GAwardAccID; zero or less adds nothing.
                                if (SumPrice > 0)
                                {
                                    SanadradModel Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = Inv.GAccID;
                                    Sanadrad.GSubDetailID = Inv.GTafzilID;
                                    Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                    Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                    Sanadrad.Credit = 0;
                                    Sanadrad.Debit = SumPrice;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);

                                    Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = GV.GAwardAccID;
                                    Sanadrad.GSerialID = Guid.Empty;
                                    Sanadrad.GSubDetailID = Guid.Empty;
                                    Sanadrad.GSubDetailID5 = Guid.Empty;
                                    Sanadrad.GSubDetailID6 = Guid.Empty;
                                    // Same 1/2 switch as for the GMNetAmount account, driven by
                                    // the AwardSubDetail4, 5 and 6 settings, with Guid.Empty kept
                                    // for any other value.
                                    if (GV.AwardSubDetail4 == 1) Sanadrad.GSubDetailID = GV.GAwardSubDetailId;
                                    else if (GV.AwardSubDetail4 == 2) Sanadrad.GSubDetailID = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.AwardSubDetail5 == 1) Sanadrad.GSubDetailID5 = GV.GAwardSubDetailId5;
                                    else if (GV.AwardSubDetail5 == 2) Sanadrad.GSubDetailID5 = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.AwardSubDetail6 == 1) Sanadrad.GSubDetailID6 = GV.GAwardSubDetailId6;
                                    else if (GV.AwardSubDetail6 == 2) Sanadrad.GSubDetailID6 = new Guid(dr1["GSubDetailID"].ToString());
                                    Sanadrad.Credit = SumPrice;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده رسید سایر " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }
                            }
                        }
                        //حواله فروش
                        else if (int.Parse(dr1["OperKind"].ToString()) == 134)
                        {
                            // OperKind 134 resolves the Inv before the OperKindCode split so every
                            // sub-case below can credit that Inv's account.
                            foreach (Inventory.Entity.InvModel inv in llInv)
                            {
                                if (inv.GInvID == new Guid(dr1["GInvID"].ToString()))
                                {
                                    Inv = inv;
                                    break;
                                }
                            }
                            // Shared by the sub-cases below; codes 10 and the final else add item
                            // prices to it starting from zero, while codes 1 and 8 overwrite it
                            // with GetSumPrice results.
                            decimal SellPriceNotZero = 0;
                            #region Sell OK
                            // OperKindCode 1: the summed price (GetSumPrice with false) is taken
                            // before the debit side is chosen, and the Inv credit after the debit
                            // block uses this same figure.
                            if (int.Parse(dr1["OperKindCode"].ToString()) == 1)
                            {
                                //مبلغ محاسبه شده حواله فروش
                                SellPriceNotZero = Inventory.Data.CalcCostDAL.GetSumPrice(new Guid(dr1["GOperID"].ToString()),
                                    Inv.GInvID,false,SqlCon,SqlTra,DatabaseName);

                                // With BTKindCode 3 the debit side comes as ready-made rows from
                                // GetBTSanadradDebit; with any other value a single debit to
                                // GV.GMNetAmountAccCodeID is added, and only when the summed price
                                // is positive.
                                SanadradModel Sanadrad = new SanadradModel();
                                if (BTKindCode == 3)
                                {
                                    List<SanadradModel> BTSanadradList = Inventory.Data.CalcCostDAL.GetBTSanadradDebit(new Guid(dr1["GOperID"].ToString()),
                                        Inv.GInvID, false, MonthName, SqlCon, SqlTra, DatabaseName);
                                    foreach (SanadradModel BTSanadrad in BTSanadradList)
                                    {
                                        // Only rows that arrive without an account are redirected
                                        // to GV.GMNetAmountAccCodeID and given subdetails by the
                                        // 1/2 switches; rows with their own account are added
                                        // exactly as returned.
                                        if (BTSanadrad.GAccID == Guid.Empty)
                                        {
                                            BTSanadrad.GAccID = GV.GMNetAmountAccCodeID;
                                            if (GV.MNetAmountSubDetail4 == 1) BTSanadrad.GSubDetailID = GV.GMNetAmountSubDetailId;
                                            else if (GV.MNetAmountSubDetail4 == 2) BTSanadrad.GSubDetailID = new Guid(dr1["GSubDetailID"].ToString());
                                            if (GV.MNetAmountSubDetail5 == 1) BTSanadrad.GSubDetailID5 = GV.GMNetAmountSubDetailId5;
                                            else if (GV.MNetAmountSubDetail5 == 2) BTSanadrad.GSubDetailID5 = new Guid(dr1["GSubDetailID"].ToString());
                                            if (GV.MNetAmountSubDetail6 == 1) BTSanadrad.GSubDetailID6 = GV.GMNetAmountSubDetailId6;
                                            else if (GV.MNetAmountSubDetail6 == 2) BTSanadrad.GSubDetailID6 = new Guid(dr1["GSubDetailID"].ToString());
                                        }
                                        SanadMaster.lstSanadrad.Add(BTSanadrad);
                                    }
                                }
                                else if (SellPriceNotZero > 0)
                                {
                                    Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = GV.GMNetAmountAccCodeID;
                                    // Levels whose switch is neither 1 nor 2 are not assigned here
                                    // and keep whatever a new SanadradModel holds.
                                    if (GV.MNetAmountSubDetail4 == 1) Sanadrad.GSubDetailID = GV.GMNetAmountSubDetailId;
                                    else if (GV.MNetAmountSubDetail4 == 2) Sanadrad.GSubDetailID = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.MNetAmountSubDetail5 == 1) Sanadrad.GSubDetailID5 = GV.GMNetAmountSubDetailId5;
                                    else if (GV.MNetAmountSubDetail5 == 2) Sanadrad.GSubDetailID5 = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.MNetAmountSubDetail6 == 1) Sanadrad.GSubDetailID6 = GV.GMNetAmountSubDetailId6;
                                    else if (GV.MNetAmountSubDetail6 == 2) Sanadrad.GSubDetailID6 = new Guid(dr1["GSubDetailID"].ToString());
                                    Sanadrad.GSerialID = Guid.Empty;
                                    Sanadrad.Credit = 0;
                                    Sanadrad.Debit = SellPriceNotZero;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }

                                // The Inv credit for the summed price is added in both debit modes
                                // and even when the sum is zero, so every code-1 row yields at
                                // least this Sanadrad row.
                                Sanadrad = new SanadradModel();
                                Sanadrad.GAccID = Inv.GAccID;
                                Sanadrad.GSubDetailID = Inv.GTafzilID;
                                Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                Sanadrad.Credit = SellPriceNotZero;
                                Sanadrad.Debit = 0;
                                Sanadrad.CurrencyPrice = 0;
                                Sanadrad.CurrencyRate = 0;
                                Sanadrad.GCurrencyTypeID = Guid.Empty;
                                Sanadrad.CurrencyTypeName = "";
                                Sanadrad.Description = "قیمت تمام شده کالای فروش رفته " + MonthName;
                                Sanadrad.PriceType = 0;
                                Sanadrad.GSanadID = Guid.Empty;
                                SanadMaster.lstSanadrad.Add(Sanadrad);

                                //مبلغ محاسبه شده حواله جایزه
                                SellPriceNotZero = Inventory.Data.CalcCostDAL.GetSumPrice(new Guid(dr1["GOperID"].ToString()),
                                    Inv.GInvID, true, SqlCon, SqlTra,DatabaseName);
                                // The second GetSumPrice call, with true, reuses the variable for
                                // the award amount; when positive it is debited to GV.GAwardAccID
                                // and credited to the Inv account as a matching pair.
                                if (SellPriceNotZero > 0)
                                {

                                    Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = GV.GAwardAccID;
                                    Sanadrad.GSerialID = Guid.Empty;
                                    Sanadrad.GSubDetailID =Guid.Empty;
                                    Sanadrad.GSubDetailID5 = Guid.Empty;
                                    Sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (GV.AwardSubDetail4 == 1) Sanadrad.GSubDetailID = GV.GAwardSubDetailId;
                                    else if (GV.AwardSubDetail4 == 2) Sanadrad.GSubDetailID = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.AwardSubDetail5 == 1) Sanadrad.GSubDetailID5 = GV.GAwardSubDetailId5;
                                    else if (GV.AwardSubDetail5 == 2) Sanadrad.GSubDetailID5 = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.AwardSubDetail6 == 1) Sanadrad.GSubDetailID6 = GV.GAwardSubDetailId6;
                                    else if (GV.AwardSubDetail6 == 2) Sanadrad.GSubDetailID6 = new Guid(dr1["GSubDetailID"].ToString());
                                    Sanadrad.Credit = 0;
                                    Sanadrad.Debit = SellPriceNotZero;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);

                                    Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = Inv.GAccID;
                                    Sanadrad.GSubDetailID = Inv.GTafzilID;
                                    Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                    Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                    Sanadrad.Credit = SellPriceNotZero;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده جوایز " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }
                            }
                            #endregion
                            #region Sell Service
                            else if (int.Parse(dr1["OperKindCode"].ToString()) == 8)
                            {
                                //مبلغ محاسبه شده حواله فاکتور سرویس
                                SellPriceNotZero = Inventory.Data.CalcCostDAL.GetSumPrice(new Guid(dr1["GOperID"].ToString()),
                                    Inv.GInvID, false, SqlCon, SqlTra,DatabaseName);
                                 
                                // OperKindCode 8: a positive summed price is debited to
                                // GV.GFactServiceCostAccID, with subdetails from the
                                // FactServiceCost switches, and credited to the Inv account.
                                if (SellPriceNotZero > 0)
                                {

                                    SanadradModel Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = GV.GFactServiceCostAccID;
                                    Sanadrad.GSerialID = Guid.Empty;
                                    Sanadrad.GSubDetailID = Guid.Empty;
                                    Sanadrad.GSubDetailID5 = Guid.Empty;
                                    Sanadrad.GSubDetailID6 = Guid.Empty;
                                    if (GV.FactServiceCostSubDetail4 == 1) Sanadrad.GSubDetailID = GV.GFactServiceCostSubDetailID;
                                    else if (GV.FactServiceCostSubDetail4 == 2) Sanadrad.GSubDetailID = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.FactServiceCostSubDetail5 == 1) Sanadrad.GSubDetailID5 = GV.GFactServiceCostSubDetailId5;
                                    else if (GV.FactServiceCostSubDetail5 == 2) Sanadrad.GSubDetailID5 = new Guid(dr1["GSubDetailID"].ToString());
                                    if (GV.FactServiceCostSubDetail6 == 1) Sanadrad.GSubDetailID6 = GV.GFactServiceCostSubDetailId6;
                                    else if (GV.FactServiceCostSubDetail6 == 2) Sanadrad.GSubDetailID6 = new Guid(dr1["GSubDetailID"].ToString());
                                    Sanadrad.Credit = 0;
                                    Sanadrad.Debit = SellPriceNotZero;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);


                                    Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = Inv.GAccID;
                                    Sanadrad.GSubDetailID = Inv.GTafzilID;
                                    Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                    Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                    Sanadrad.Credit = SellPriceNotZero;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده کالای فاکتور سرویس " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }
                            }
                            #endregion
                            #region Havale Enteghal
                            else if (int.Parse(dr1["OperKindCode"].ToString()) == 10)
                            {
                              //مبلغ محاسبه شده حواله انتقالی
                              if (OrderSadere)
                              {
                                // Code 10 rows are posted only when OrderSadere is true; otherwise
                                // a code-10 row adds nothing. The item rows come from
                                // SelectOrderStockItems for the operation and Inv.
                                System.Data.IDataReader Dr = Inventory.Data.CalcCostDAL.SelectOrderStockItems(new Guid(dr1["GOperID"].ToString()),
                                      new Guid(dr1["GInvID"].ToString()),SqlCon,SqlTra,DatabaseName);
                                
                                SanadradModel Sanadrad1 = new SanadradModel();
                                // Each item with a QfiPrice of at least 1 gets its own debit and
                                // adds to the total; an item priced 0.5 is skipped, so amounts
                                // below one unit do not reach the Sanad here.
                                while (Dr.Read())
                                {
                                  decimal QfiPrice = decimal.Parse(Dr["QfiPrice"].ToString());
                                  if (QfiPrice < 1)
                                  {
                                    continue;
                                  }
                                  SellPriceNotZero += QfiPrice;;

                                  Sanadrad1 = new SanadradModel();
                                  // The account written on each debit row is GV.GKalaInWayAccID,
                                  // not the item's own GAccID column.
                                  if (Dr["GAccID"] != null)
                                    Sanadrad1.GAccID = GV.GKalaInWayAccID;
                                  Sanadrad1.GSerialID = Guid.Empty;
                                  // Level 4 falls back to the item's GTafzilID when GSubDetailID4
                                  // is DBNull; levels 5 and 6 are assigned only when present.
                                  if (Dr["GSubDetailID4"] != DBNull.Value)
                                    Sanadrad1.GSubDetailID = new Guid(Dr["GSubDetailID4"].ToString());
                                  else Sanadrad1.GSubDetailID = new Guid(Dr["GTafzilID"].ToString());
                                  if (Dr["GSubDetailID5"] != DBNull.Value)
                                    Sanadrad1.GSubDetailID5 = new Guid(Dr["GSubDetailID5"].ToString());
                                  if (Dr["GSubDetailID6"] != DBNull.Value)
                                    Sanadrad1.GSubDetailID6 = new Guid(Dr["GSubDetailID6"].ToString());
                                  Sanadrad1.Credit = 0;
                                  Sanadrad1.Debit = QfiPrice;
                                  Sanadrad1.CurrencyPrice = 0;
                                  Sanadrad1.CurrencyRate = 0;
                                  Sanadrad1.GCurrencyTypeID = Guid.Empty;
                                  Sanadrad1.CurrencyTypeName = "";
                                  Sanadrad1.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                  Sanadrad1.PriceType = 0;
                                  Sanadrad1.GSanadID = Guid.Empty;
                                  SanadMaster.lstSanadrad.Add(Sanadrad1);

                                }
                                // The reader is closed before the next query on the shared
                                // connection; an open reader on the same SqlConnection blocks
                                // further commands unless multiple active result sets are enabled.
                                Dr.Close();

                                // One Inv credit balances the item debits just added: items of 400
                                // and 250 give a credit of 650, and no credit is added when every
                                // item was skipped.
                                if (SellPriceNotZero > 0)
                                {
                                  Sanadrad1 = new SanadradModel();
                                  Sanadrad1.GAccID = Inv.GAccID;
                                  Sanadrad1.GSubDetailID = Inv.GTafzilID;
                                  Sanadrad1.GSubDetailID5 = Inv.GTafzilID5;
                                  Sanadrad1.GSubDetailID6 = Inv.GTafzilID6;
                                  Sanadrad1.Credit = SellPriceNotZero;
                                  Sanadrad1.Debit = 0;
                                  Sanadrad1.CurrencyPrice = 0;
                                  Sanadrad1.CurrencyRate = 0;
                                  Sanadrad1.GCurrencyTypeID = Guid.Empty;
                                  Sanadrad1.CurrencyTypeName = "";
                                  Sanadrad1.Description = "قیمت تمام شده حواله (انتقال صادره) " + MonthName;
                                  Sanadrad1.PriceType = 0;
                                  Sanadrad1.GSanadID = Guid.Empty;
                                  SanadMaster.lstSanadrad.Add(Sanadrad1);
                                }
                              }
                            }
                            #endregion

                            #region Havale OK
                            else if (int.Parse(dr1["OperKindCode"].ToString()) == 2)
                            {
                                // OperKindCode 2 adds no Sanadrad rows. Only the first reader row
                                // is used: when MasterQFiPrice and QfiPrice differ,
                                // ChangeRetBuySanad receives both; with no row both stay 0 and the
                                // call is skipped.
                                System.Data.IDataReader Dr = Inventory.Data.CalcCostDAL.SelectOrderStockItems_RetBuy(new Guid(dr1["GOperID"].ToString()), SqlCon, SqlTra,DatabaseName);
                                decimal sprice = 0;
                                decimal vprice=0;
                                
                                if (Dr.Read())
                                {
                                    sprice = decimal.Parse(Dr["MasterQFiPrice"].ToString());
                                    vprice = decimal.Parse(Dr["QfiPrice"].ToString());
                                }
                                Dr.Close();
                                if (sprice!=vprice)
                                Inventory.Data.OrderStockDAL.ChangeRetBuySanad(new Guid(dr1["GOperID"].ToString()),sprice,vprice,  SqlCon, SqlTra,DatabaseName);
                            }
                            else
                            {
                                // Any other sales code posts one debit per item priced at 1 or
                                // more, using the item's own GAccID and subdetail columns when
                                // they are not DBNull, then one Inv credit for the total of those
                                // items.
                                System.Data.IDataReader Dr = Inventory.Data.CalcCostDAL.SelectOrderStockItems(new Guid(dr1["GOperID"].ToString()),
                                     new Guid(dr1["GInvID"].ToString()),SqlCon,SqlTra,DatabaseName);
                                
                                SanadradModel Sanadrad = new SanadradModel();
                                //حواله عادی
                                while (Dr.Read())
                                {
                                    decimal QfiPrice = decimal.Parse(Dr["QfiPrice"].ToString());
                                    if (QfiPrice < 1)
                                    {
                                        continue;
                                    }
                                    SellPriceNotZero += QfiPrice; 

                                    Sanadrad = new SanadradModel();
                                    if (Dr["GAccID"] != DBNull.Value)
                                      Sanadrad.GAccID = new Guid(Dr["GAccID"].ToString());
                                    Sanadrad.GSerialID = Guid.Empty;
                                    if (Dr["GSubDetailID4"] != DBNull.Value)
                                      Sanadrad.GSubDetailID = new Guid(Dr["GSubDetailID4"].ToString());
                                    if (Dr["GSubDetailID5"] != DBNull.Value)
                                      Sanadrad.GSubDetailID5 = new Guid(Dr["GSubDetailID5"].ToString());
                                    if (Dr["GSubDetailID6"] != DBNull.Value)
                                      Sanadrad.GSubDetailID6 = new Guid(Dr["GSubDetailID6"].ToString());
                                    Sanadrad.Credit = 0;
                                    Sanadrad.Debit = QfiPrice;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده حواله " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }
                                Dr.Close();

                                if (SellPriceNotZero > 0)
                                {
                                    Sanadrad = new SanadradModel();
                                    Sanadrad.GAccID = Inv.GAccID;
                                    Sanadrad.GSubDetailID = Inv.GTafzilID;
                                    Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                    Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                    Sanadrad.Credit = SellPriceNotZero;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "قیمت تمام شده حواله " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }
                            }
                          #endregion
                        }
                        //حواله انتقال موجودی بین انبار
                        else if (int.Parse(dr1["OperKind"].ToString()) == 135)
                        {
                            // For each price row of an OperKind 135 transfer, vp wins when
                            // positive and is debited to the Inv account; otherwise sp is taken
                            // and, when positive, credited. A row with vp 300 and sp 200 debits
                            // 300 only, vp 0 with sp 200 credits 200, and both zero adds nothing.
                            decimal _sp = 0;
                            bool isVP = true; ;
                            // GetTransferPrice returns the vp and sp figures per row for this
                            // operation and Inv; the same call feeds the 147, 140 and 139
                            // branches.
                            System.Data.DataSet ds2 = Inventory.Data.CalcCostDAL.GetTransferPrice(new Guid(dr1["GOperID"].ToString())
                                , new Guid(dr1["GInvID"].ToString()),SqlCon,SqlTra,DatabaseName);
                            if (ds2 != null || ds2.Tables.Count > 0)
                            {
                                System.Data.DataTable dt2 = ds2.Tables[0];
                                
                                foreach (System.Data.DataRow dr2 in dt2.Rows)
                                {
                                    if (decimal.Parse(dr2["vp"].ToString()) > 0)
                                    {
                                        isVP = true;
                                        _sp = decimal.Parse(dr2["vp"].ToString());
                                    }
                                    else
                                    {
                                        isVP = false;
                                        _sp = decimal.Parse(dr2["sp"].ToString());
                                    }
                                    // The lookup runs once per price row but always with the outer
                                    // row's GInvID, so each pass finds the same Inv.
                                    foreach (Inventory.Entity.InvModel inv in llInv)
                                    {
                                        if (inv.GInvID == new Guid(dr1["GInvID"].ToString()))
                                        {
                                            Inv = inv;
                                            break;
                                        }
                                    }
                                    // Only one of the two guards below can pass for a row, because
                                    // isVP and _sp were just set from a single choice.
                                    if (isVP && _sp>0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = _sp;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده انتقال بین انبار " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                    if(!isVP && _sp > 0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = _sp;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده انتقال بین انبار " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                }
                            }
                        }
                        //حواله ارسال به پیمانکار
                        else if (int.Parse(dr1["OperKind"].ToString()) == 147)
                        {
                            // OperKind 147 follows the same vp-or-sp rule as 135, with its own
                            // description text; no counter row is added in either branch.
                            decimal _sp = 0;
                            bool isVP = true; ;
                            System.Data.DataSet ds2 = Inventory.Data.CalcCostDAL.GetTransferPrice(new Guid(dr1["GOperID"].ToString())
                                , new Guid(dr1["GInvID"].ToString()), SqlCon, SqlTra,DatabaseName);
                            if (ds2 != null || ds2.Tables.Count > 0)
                            {
                                System.Data.DataTable dt2 = ds2.Tables[0];

                                foreach (System.Data.DataRow dr2 in dt2.Rows)
                                {
                                    if (decimal.Parse(dr2["vp"].ToString()) > 0)
                                    {
                                        isVP = true;
                                        _sp = decimal.Parse(dr2["vp"].ToString());
                                    }
                                    else
                                    {
                                        isVP = false;
                                        _sp = decimal.Parse(dr2["sp"].ToString());
                                    }
                                    foreach (Inventory.Entity.InvModel inv in llInv)
                                    {
                                        if (inv.GInvID == new Guid(dr1["GInvID"].ToString()))
                                        {
                                            Inv = inv;
                                            break;
                                        }
                                    }
                                    if (isVP && _sp>0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = _sp;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                    if(!isVP && _sp>0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = _sp;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده ارسال کالا به پیمانکار " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                }
                            }
                        }
                        //حواله مونتاژ
                        else if (int.Parse(dr1["OperKind"].ToString()) == 140)
                        {
                            // In OperKind 140 vp and sp are independent: a row with both positive
                            // produces a debit and a credit on the same Inv account.
                            decimal _vp = 0, _sp=0;
                            System.Data.DataSet ds2 = Inventory.Data.CalcCostDAL.GetTransferPrice(new Guid(dr1["GOperID"].ToString())
                                , new Guid(dr1["GInvID"].ToString()), SqlCon, SqlTra,DatabaseName);
                            if(ds2!=null || ds2.Tables.Count >0)
                            {
                                System.Data.DataTable dt2 = ds2.Tables[0];
                                
                                foreach (System.Data.DataRow dr2 in dt2.Rows)
                                {
                                    foreach (Inventory.Entity.InvModel inv in llInv)
                                    {
                                        if (inv.GInvID == new Guid(dr1["GInvID"].ToString()))
                                        {
                                            Inv = inv;
                                            break;
                                        }
                                    }
                                    if(decimal.Parse(dr2["vp"].ToString())>0)
                                    {
                                        _vp = decimal.Parse(dr2["vp"].ToString());

                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = _vp;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                    if ( decimal.Parse(dr2["sp"].ToString()) > 0)
                                    {
                                        _sp = decimal.Parse(dr2["sp"].ToString());

                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = _sp;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده مونتاژ و برش " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                }
                            }
                        }
                        //انبارگردانی
                        else if (int.Parse(dr1["OperKind"].ToString()) == 139)
                        {
                            // OperKind 139 posts each side as a balanced pair against the Inv's
                            // GKasrAccID: positive vp debits the Inv account and credits
                            // GKasrAccID; positive sp debits GKasrAccID and credits the Inv
                            // account. A row with vp 120 and sp 0 adds the two 120 rows.
                            decimal _vp, _sp=0;
                            System.Data.DataSet ds2 = Inventory.Data.CalcCostDAL.GetTransferPrice(new Guid(dr1["GOperID"].ToString())
                                , new Guid(dr1["GInvID"].ToString()), SqlCon, SqlTra,DatabaseName);
                            if (ds2 != null|| ds2.Tables.Count >0)
                            {
                                System.Data.DataTable dt2 = ds2.Tables[0];

                                foreach (System.Data.DataRow dr2 in dt2.Rows)
                                {
                                    _vp = decimal.Parse(dr2["vp"].ToString());
                                    _sp = decimal.Parse(dr2["sp"].ToString());
                                    foreach (Inventory.Entity.InvModel inv in llInv)
                                    {
                                        if (inv.GInvID == new Guid(dr1["GInvID"].ToString()))
                                        {
                                            Inv = inv;
                                            break;
                                        }
                                    }

                                    if(_vp>0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = _vp;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GKasrAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GKasrTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GKasrTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GKasrTafzilID6;
                                        Sanadrad.Credit = _vp;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                    
                                    if(_sp>0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GKasrAccID;
                                        Sanadrad.GSubDetailID = Inv.GKasrTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GKasrTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GKasrTafzilID6;
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = _sp;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = _sp;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده انبار گردانی " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                }
                            }
                        }
                    }

                    // The assembly row for the period is added only when it carries an account; an
                    // empty GAccID means GetKalaAssemblyArticle had nothing to post.
                    SanadradModel sanadrad1 = GetKalaAssemblyArticle(FinancialYear, FirstOfMonth, 
                      MohlatsaziSH, MonthName, SqlCon, SqlTra,DatabaseName);
                    if (sanadrad1.GAccID != Guid.Empty)
                        SanadMaster.lstSanadrad.Add(sanadrad1);

                    // Every row returned for contractor returns in the period is added without any
                    // filter.
                    List<SanadradModel> lstSanadrad1 = GetKalaFromPymankarArticle(FirstOfMonth,
                        MohlatsaziSH, MonthName,SqlCon, SqlTra,DatabaseName);
                    foreach (SanadradModel sanadrad in lstSanadrad1)
                        SanadMaster.lstSanadrad.Add(sanadrad);

                    #region Tolid
                    // Production operations of the period; each row is split by its IsKala column,
                    // which bool.Parse requires to read as True or False text.
                    System.Data.DataSet ds4 = Inventory.Data.CalcCostDAL.SelectForSanadProduction(FirstOfMonth, MohlatsaziSH, SqlCon, SqlTra,DatabaseName);
                    System.Data.DataTable dt3 = ds4.Tables[0];
                    foreach (System.Data.DataRow dr2 in dt3.Rows)
                    {
                        decimal _vp, _sp=0;
                        if(bool.Parse(dr2["IsKala"].ToString()))
                        {
                            // For IsKala rows, each price row's vp is debited and sp credited on
                            // the Inv account of that price row's own GInvID, independently of
                            // each other.
                            System.Data.DataSet ds2 = Inventory.Data.CalcCostDAL.GetProductionPrice(
                                new Guid(dr2["GOperID"].ToString()),SqlCon,SqlTra,DatabaseName);
                            if (ds2 != null || ds2.Tables.Count > 0)
                            {
                                System.Data.DataTable dt2 = ds2.Tables[0];
                               
                                foreach (System.Data.DataRow dr3 in dt2.Rows)
                                {
                                    _vp = decimal.Parse(dr3["vp"].ToString());
                                    _sp = decimal.Parse(dr3["sp"].ToString());
                                    foreach (Inventory.Entity.InvModel inv in llInv)
                                    {
                                        if (inv.GInvID == new Guid(dr3["GInvID"].ToString()))
                                        {
                                            Inv = inv;
                                            break;
                                        }
                                    }
                                    if (_vp > 0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = _vp;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                    if ( _sp > 0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = _sp;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                }
                                // These values are filled by CalculatePaymentForProduct through
                                // ref; starting them at zero means any amount the routine leaves
                                // untouched adds no Sanadrad row.
                                decimal PymankarSoodOSarbarPrice = 0;
                                decimal SarbarPrice = 0;
                                decimal PymankarPrice = 0;
                                bool ChargeInInv = false;
                                decimal MaterialsPrice = Inventory.Data.CalcCostDAL.GetSumMaterialsForProduct(
                                    new Guid(dr2["GOperID"].ToString()),SqlCon,SqlTra,DatabaseName);

                                // The month argument is taken from FirstOfMonth, the period start,
                                // not from the operation's own date.
                                Inventory.Data.CalcCostDAL.CalculatePaymentForProduct(new Guid(dr2["GOperID"].ToString()),
                                    ref PymankarPrice,ref SarbarPrice, ref ChargeInInv,ref PymankarSoodOSarbarPrice,
                                    FinancialYear ,int.Parse(FirstOfMonth.Substring(5, 2)), SqlCon, SqlTra,DatabaseName);

                                // The settings row supplies the accounts for absorbed contractor
                                // pay, payment, overhead and materials; if Read returns false none
                                // of these rows is posted, and DBNull columns leave the new row's
                                // defaults in place.
                                System.Data.IDataReader IndR = Inventory.Data.CalcCostDAL.SelectIndustrySanadSetting( SqlCon,SqlTra,DatabaseName);
                                if (IndR.Read())
                                {
                                    // In the IsKala branch each absorbed amount is posted whenever
                                    // positive, with no ChargeInInv check, and no balancing row is
                                    // added afterwards.
                                    if (PymankarSoodOSarbarPrice > 0)
                                    {
                                      SanadradModel Sanadrad = new SanadradModel();
                                      if (IndR["GAbsPaymankarAccId"] != DBNull.Value)
                                          Sanadrad.GAccID = new Guid(IndR["GAbsPaymankarAccId"].ToString());
                                      if (IndR["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                          Sanadrad.GSubDetailID = new Guid(IndR["GAbsPaymankarSubDetailId4"].ToString());
                                      if (IndR["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                          Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsPaymankarSubDetailId5"].ToString());
                                      if (IndR["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                          Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsPaymankarSubDetailId6"].ToString());
                                      Sanadrad.Credit = PymankarSoodOSarbarPrice;
                                      Sanadrad.Debit = 0;
                                      Sanadrad.CurrencyPrice = 0;
                                      Sanadrad.CurrencyRate = 0;
                                      Sanadrad.GCurrencyTypeID = Guid.Empty;
                                      Sanadrad.CurrencyTypeName = "";
                                      Sanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + MonthName;
                                      Sanadrad.PriceType = 0;
                                      Sanadrad.GSanadID = Guid.Empty;
                                      SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }

                                    if (PymankarPrice > 0)
                                    {
                                      SanadradModel Sanadrad = new SanadradModel();
                                      if (IndR["GAbsPaymentAccId"] != DBNull.Value)
                                          Sanadrad.GAccID = new Guid(IndR["GAbsPaymentAccId"].ToString());
                                      if (IndR["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                          Sanadrad.GSubDetailID = new Guid(IndR["GAbsPaymentSubDetailId4"].ToString());
                                      if (IndR["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                          Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsPaymentSubDetailId5"].ToString());
                                      if (IndR["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                          Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsPaymentSubDetailId6"].ToString());
                                      Sanadrad.Credit = PymankarPrice;
                                      Sanadrad.Debit = 0;
                                      Sanadrad.CurrencyPrice = 0;
                                      Sanadrad.CurrencyRate = 0;
                                      Sanadrad.GCurrencyTypeID = Guid.Empty;
                                      Sanadrad.CurrencyTypeName = "";
                                      Sanadrad.Description = "دستمزد جذب شده در تولید " + MonthName;
                                      Sanadrad.PriceType = 0;
                                      Sanadrad.GSanadID = Guid.Empty;
                                      SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }

                                    if (SarbarPrice > 0)
                                    {
                                      SanadradModel Sanadrad = new SanadradModel();
                                      if (IndR["GAbsHeadAccId"] != DBNull.Value)
                                          Sanadrad.GAccID = new Guid(IndR["GAbsHeadAccId"].ToString());
                                      if (IndR["GAbsHeadSubDetailId4"] != DBNull.Value)
                                          Sanadrad.GSubDetailID = new Guid(IndR["GAbsHeadSubDetailId4"].ToString());
                                      if (IndR["GAbsHeadSubDetailId5"] != DBNull.Value)
                                          Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsHeadSubDetailId5"].ToString());
                                      if (IndR["GAbsHeadSubDetailId6"] != DBNull.Value)
                                          Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsHeadSubDetailId6"].ToString());
                                      Sanadrad.Credit = SarbarPrice;
                                      Sanadrad.Debit = 0;
                                      Sanadrad.CurrencyPrice = 0;
                                      Sanadrad.CurrencyRate = 0;
                                      Sanadrad.GCurrencyTypeID = Guid.Empty;
                                      Sanadrad.CurrencyTypeName = "";
                                      Sanadrad.Description = "سربار جذب شده در تولید " + MonthName;
                                      Sanadrad.PriceType = 0;
                                      Sanadrad.GSanadID = Guid.Empty;
                                      SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }

                                    // Materials form a balanced pair: the amount is debited to
                                    // GIngCostAccId and credited to GAbsMaterialAccId.
                                    if (MaterialsPrice > 0)
                                    {
                                      SanadradModel Sanadrad = new SanadradModel();
                                      if (IndR["GIngCostAccId"] != DBNull.Value)
                                          Sanadrad.GAccID = (new Guid(IndR["GIngCostAccId"].ToString()));
                                      if (IndR["GIngCostSubDetailId4"] != DBNull.Value)
                                          Sanadrad.GSubDetailID = new Guid(IndR["GIngCostSubDetailId4"].ToString());
                                      if (IndR["GIngCostSubDetailId5"] != DBNull.Value)
                                          Sanadrad.GSubDetailID5 = new Guid(IndR["GIngCostSubDetailId5"].ToString());
                                      if (IndR["GIngCostSubDetailId6"] != DBNull.Value)
                                          Sanadrad.GSubDetailID6 = new Guid(IndR["GIngCostSubDetailId6"].ToString());
                                      Sanadrad.Credit = 0;
                                      Sanadrad.Debit = MaterialsPrice;
                                      Sanadrad.CurrencyPrice = 0;
                                      Sanadrad.CurrencyRate = 0;
                                      Sanadrad.GCurrencyTypeID = Guid.Empty;
                                      Sanadrad.CurrencyTypeName = "";
                                      Sanadrad.Description = "هزینه مواد مصرفی در تولید " + MonthName;
                                      Sanadrad.PriceType = 0;
                                      Sanadrad.GSanadID = Guid.Empty;
                                      SanadMaster.lstSanadrad.Add(Sanadrad);

                                      Sanadrad = new SanadradModel();
                                      if (IndR["GAbsMaterialAccId"] != DBNull.Value)
                                          Sanadrad.GAccID = new Guid(IndR["GAbsMaterialAccId"].ToString());
                                      if (IndR["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                          Sanadrad.GSubDetailID = new Guid(IndR["GAbsMaterialSubDetailId4"].ToString());
                                      if (IndR["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                          Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsMaterialSubDetailId5"].ToString());
                                      if (IndR["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                          Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsMaterialSubDetailId6"].ToString());
                                      Sanadrad.Credit = MaterialsPrice;
                                      Sanadrad.Debit = 0;
                                      Sanadrad.CurrencyPrice = 0;
                                      Sanadrad.CurrencyRate = 0;
                                      Sanadrad.GCurrencyTypeID = Guid.Empty;
                                      Sanadrad.CurrencyTypeName = "";
                                      Sanadrad.Description = "مواد جذب شده در تولید " + MonthName;
                                      Sanadrad.PriceType = 0;
                                      Sanadrad.GSanadID = Guid.Empty;
                                      SanadMaster.lstSanadrad.Add(Sanadrad);
                                    }
                                }
                                // Closed after the settings are used so the shared connection is
                                // free for the next production row's queries.
                                IndR.Close();
                            }
                        }
                        else
                        {
                            // Rows that are not IsKala post the same price and absorption rows,
                            // but every debit and credit is also summed so the row can be balanced
                            // against its own account at the end.
                            System.Data.DataSet ds2 = Inventory.Data.CalcCostDAL.GetProductionPrice(
                                new Guid(dr2["GOperID"].ToString()), SqlCon, SqlTra,DatabaseName);
                            if (ds2 != null || ds2.Tables.Count > 0)
                            {
                                // Running totals for this production row only; they start at zero
                                // for each row of the production table.
                                decimal Bedehkaran = 0, BestankaranPeriod = 0;
                                System.Data.DataTable dt2 = ds2.Tables[0];

                                foreach (System.Data.DataRow dr3 in dt2.Rows)
                                {
                                    _vp = decimal.Parse(dr3["vp"].ToString());
                                    _sp= decimal.Parse(dr3["sp"].ToString());
                                    foreach (Inventory.Entity.InvModel inv in llInv)
                                    {
                                        if (inv.GInvID == new Guid(dr3["GInvID"].ToString()))
                                        {
                                            Inv = inv;
                                            break;
                                        }
                                    }
                                    if (_vp > 0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSerialID = Guid.Empty;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = _vp;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Bedehkaran += Sanadrad.Debit;
                                        BestankaranPeriod += Sanadrad.Credit;
                                    }
                                    if ( _sp > 0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        Sanadrad.GAccID = Inv.GAccID;
                                        Sanadrad.GSubDetailID = Inv.GTafzilID;
                                        Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                        Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                        Sanadrad.Credit = _sp;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "قیمت تمام شده تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Bedehkaran += Sanadrad.Debit;
                                        BestankaranPeriod += Sanadrad.Credit;
                                    }
                                }
                                decimal PymankarSoodOSarbarPrice = 0;
                                decimal SarbarPrice = 0;
                                decimal PymankarPrice = 0;
                                bool ChargeInInv = false;
                                decimal MaterialsPrice = Inventory.Data.CalcCostDAL.GetSumMaterialsForProduct(
                                    new Guid(dr2["GOperID"].ToString()), SqlCon, SqlTra,DatabaseName);

                                Inventory.Data.CalcCostDAL.CalculatePaymentForProduct(new Guid(dr2["GOperID"].ToString()),
                                    ref PymankarPrice,ref SarbarPrice, ref ChargeInInv, ref PymankarSoodOSarbarPrice,
                                    FinancialYear, int.Parse(FirstOfMonth.Substring(5, 2)), SqlCon, SqlTra,DatabaseName);

                                System.Data.IDataReader IndR = Inventory.Data.CalcCostDAL.SelectIndustrySanadSetting( SqlCon, SqlTra,DatabaseName);
                                if (IndR.Read())
                                {
                                    // The contractor share is posted whenever positive, whatever
                                    // ChargeInInv holds.
                                    if (PymankarSoodOSarbarPrice > 0)
                                        if(PymankarSoodOSarbarPrice > 0)
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        if (IndR["GAbsPaymankarAccId"] != DBNull.Value)
                                            Sanadrad.GAccID = new Guid(IndR["GAbsPaymankarAccId"].ToString());
                                        if (IndR["GAbsPaymankarSubDetailId4"] != DBNull.Value)
                                            Sanadrad.GSubDetailID = new Guid(IndR["GAbsPaymankarSubDetailId4"].ToString());
                                        if (IndR["GAbsPaymankarSubDetailId5"] != DBNull.Value)
                                            Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsPaymankarSubDetailId5"].ToString());
                                        if (IndR["GAbsPaymankarSubDetailId6"] != DBNull.Value)
                                            Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsPaymankarSubDetailId6"].ToString());
                                        Sanadrad.Credit = PymankarSoodOSarbarPrice;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "دستمزد جذب شده پیمانکار در تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Bedehkaran += Sanadrad.Debit;
                                        BestankaranPeriod += Sanadrad.Credit;
                                    }

                                    // Payment and overhead are posted only when ChargeInInv is
                                    // false, unlike the IsKala branch, which posts them whenever
                                    // positive.
                                    if (!ChargeInInv && PymankarPrice > 0 )
                                        if (!ChargeInInv && PymankarPrice > 0 )
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        if (IndR["GAbsPaymentAccId"] != DBNull.Value)
                                            Sanadrad.GAccID = new Guid(IndR["GAbsPaymentAccId"].ToString());
                                        if (IndR["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                            Sanadrad.GSubDetailID = new Guid(IndR["GAbsPaymentSubDetailId4"].ToString());
                                        if (IndR["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                            Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsPaymentSubDetailId5"].ToString());
                                        if (IndR["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                            Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsPaymentSubDetailId6"].ToString());
                                        Sanadrad.Credit = PymankarPrice;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "دستمزد جذب شده در تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Bedehkaran += Sanadrad.Debit;
                                        BestankaranPeriod += Sanadrad.Credit;
                                    }

                                    if (!ChargeInInv && SarbarPrice > 0 )
                                        if (!ChargeInInv && SarbarPrice > 0 )
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        if (IndR["GAbsHeadAccId"] != DBNull.Value)
                                            Sanadrad.GAccID = (new Guid(IndR["GAbsHeadAccId"].ToString()));
                                        if (IndR["GAbsHeadSubDetailId4"] != DBNull.Value)
                                            Sanadrad.GSubDetailID = new Guid(IndR["GAbsHeadSubDetailId4"].ToString());
                                        if (IndR["GAbsHeadSubDetailId5"] != DBNull.Value)
                                            Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsHeadSubDetailId5"].ToString());
                                        if (IndR["GAbsHeadSubDetailId6"] != DBNull.Value)
                                            Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsHeadSubDetailId6"].ToString());
                                        Sanadrad.Credit = SarbarPrice;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "سربار جذب شده در تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Bedehkaran += Sanadrad.Debit;
                                        BestankaranPeriod += Sanadrad.Credit;
                                    }

                                    // The materials pair adds the same amount to both totals, so
                                    // it does not change the difference balanced below.
                                    if (MaterialsPrice > 0 )
                                    {
                                        SanadradModel Sanadrad = new SanadradModel();
                                        if (IndR["GIngCostAccId"] != DBNull.Value)
                                            Sanadrad.GAccID = new Guid(IndR["GIngCostAccId"].ToString());
                                        if (IndR["GIngCostSubDetailId4"] != DBNull.Value)
                                            Sanadrad.GSubDetailID = new Guid(IndR["GIngCostSubDetailId4"].ToString());
                                        if (IndR["GIngCostSubDetailId5"] != DBNull.Value)
                                            Sanadrad.GSubDetailID5 = new Guid(IndR["GIngCostSubDetailId5"].ToString());
                                        if (IndR["GIngCostSubDetailId6"] != DBNull.Value)
                                            Sanadrad.GSubDetailID6 = new Guid(IndR["GIngCostSubDetailId6"].ToString());
                                        Sanadrad.Credit = 0;
                                        Sanadrad.Debit = MaterialsPrice;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "هزینه مواد مصرفی در تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Bedehkaran += Sanadrad.Debit;
                                        BestankaranPeriod += Sanadrad.Credit;

                                        Sanadrad = new SanadradModel();
                                        if (IndR["GAbsMaterialAccId"] != DBNull.Value)
                                            Sanadrad.GAccID = new Guid(IndR["GAbsMaterialAccId"].ToString());
                                        if (IndR["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                            Sanadrad.GSubDetailID = new Guid(IndR["GAbsMaterialSubDetailId4"].ToString());
                                        if (IndR["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                            Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsMaterialSubDetailId5"].ToString());
                                        if (IndR["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                            Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsMaterialSubDetailId6"].ToString());
                                        Sanadrad.Credit = MaterialsPrice;
                                        Sanadrad.Debit = 0;
                                        Sanadrad.CurrencyPrice = 0;
                                        Sanadrad.CurrencyRate = 0;
                                        Sanadrad.GCurrencyTypeID = Guid.Empty;
                                        Sanadrad.CurrencyTypeName = "";
                                        Sanadrad.Description = "مواد جذب شده در تولید " + MonthName;
                                        Sanadrad.PriceType = 0;
                                        Sanadrad.GSanadID = Guid.Empty;
                                        SanadMaster.lstSanadrad.Add(Sanadrad);

                                        Bedehkaran += Sanadrad.Debit;
                                        BestankaranPeriod += Sanadrad.Credit;
                                    }
                                }
                                IndR.Close();

                                // Any difference is closed against the row's own GAccId and
                                // subdetail columns. With debits 800 and credits 300,
                                // BestankaranPeriod - Bedehkaran is -500, so Credit becomes 500
                                // and Debit 0; with debits 300 and credits 800 the row instead
                                // debits 500. Equal totals add nothing.
                                if ((Bedehkaran - BestankaranPeriod) != 0)
                                {
                                    SanadradModel Sanadrad1 = new SanadradModel();
                                    // These columns must hold Guid text; a DBNull or empty value
                                    // makes the Guid constructor throw and sends the method to the
                                    // catch.
                                    Sanadrad1.GAccID = new Guid(dr2["GAccId"].ToString());
                                    Sanadrad1.GSerialID = Guid.Empty;
                                    Sanadrad1.GSubDetailID = new Guid(dr2["GSubDetailId"].ToString());
                                    Sanadrad1.GSubDetailID5 = new Guid(dr2["GSubDetailId5"].ToString());
                                    Sanadrad1.GSubDetailID6 = new Guid(dr2["GSubDetailId6"].ToString());
                                    Sanadrad1.Credit = (BestankaranPeriod - Bedehkaran < 0) ? Math.Abs(BestankaranPeriod - Bedehkaran) : 0;
                                    Sanadrad1.Debit = (Bedehkaran - BestankaranPeriod < 0) ? Math.Abs(Bedehkaran - BestankaranPeriod) : 0;
                                    Sanadrad1.CurrencyPrice = 0;
                                    Sanadrad1.CurrencyRate = 0;
                                    Sanadrad1.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad1.CurrencyTypeName = "";
                                    Sanadrad1.Description = "قیمت تمام شده خدمات تولید " + MonthName;
                                    Sanadrad1.PriceType = 0;
                                    Sanadrad1.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad1);

                                    // After this step the row's debit and credit totals are equal.
                                    Bedehkaran += Sanadrad1.Debit;
                                    BestankaranPeriod += Sanadrad1.Credit;
                                }

                            }
                        }
                    }
                    #endregion

                    #region TelidPinp
                    // Product-completion operations use the vp and sp columns independently, like
                    // assembly and production; contractor pay and overhead come back through ref
                    // from GetSumPriceForPinpProduct, whose return value is the materials amount.
                    // No balancing row is added for these operations.
                    System.Data.DataSet ds5 = Inventory.Data.CalcCostDAL.SelectForSanadPinpProduct(FirstOfMonth, MohlatsaziSH, SqlCon, SqlTra,DatabaseName);
                    System.Data.DataTable dt4 = ds5.Tables[0];
                    foreach (System.Data.DataRow dr2 in dt4.Rows)
                    {
                        decimal _sp=0;
                        System.Data.DataSet ds2 = Inventory.Data.CalcCostDAL.GetProductionPrice(
                            new Guid(dr2["GOperID"].ToString()), SqlCon, SqlTra,DatabaseName);
                        // Each price row's vp is debited and sp credited on the Inv account
                        // matching that price row's GInvID.
                        if (ds2 != null|| ds2.Tables.Count >0)
                        {
                          decimal _vp;
                          System.Data.DataTable dt2 = ds2.Tables[0];

                          foreach (System.Data.DataRow dr3 in dt2.Rows)
                          {
                              _vp = decimal.Parse(dr3["vp"].ToString());
                              _sp = decimal.Parse(dr3["sp"].ToString());
                              foreach (Inventory.Entity.InvModel inv in llInv)
                              {
                                  if (inv.GInvID == new Guid(dr3["GInvID"].ToString()))
                                  {
                                      Inv = inv;
                                      break;
                                  }
                              }
                              if (_vp > 0)
                              {
                                  SanadradModel Sanadrad = new SanadradModel();
                                  Sanadrad.GAccID = Inv.GAccID;
                                  Sanadrad.GSerialID = Guid.Empty;
                                  Sanadrad.GSubDetailID = Inv.GTafzilID;
                                  Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                  Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                  Sanadrad.Credit = 0;
                                  Sanadrad.Debit = _vp;
                                  Sanadrad.CurrencyPrice = 0;
                                  Sanadrad.CurrencyRate = 0;
                                  Sanadrad.GCurrencyTypeID = Guid.Empty;
                                  Sanadrad.CurrencyTypeName = "";
                                  Sanadrad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                  Sanadrad.PriceType = 0;
                                  Sanadrad.GSanadID = Guid.Empty;

                                  SanadMaster.lstSanadrad.Add(Sanadrad);
                              }
                              if ( _sp > 0)
                              {
                                  SanadradModel Sanadrad = new SanadradModel();
                                  Sanadrad.GAccID = Inv.GAccID;
                                  Sanadrad.GSubDetailID = Inv.GTafzilID;
                                  Sanadrad.GSubDetailID5 = Inv.GTafzilID5;
                                  Sanadrad.GSubDetailID6 = Inv.GTafzilID6;
                                  Sanadrad.Credit = _sp;
                                  Sanadrad.Debit = 0;
                                  Sanadrad.CurrencyPrice = 0;
                                  Sanadrad.CurrencyRate = 0;
                                  Sanadrad.GCurrencyTypeID = Guid.Empty;
                                  Sanadrad.CurrencyTypeName = "";
                                  Sanadrad.Description = "قیمت تمام شده تکمیل محصول " + MonthName;
                                  Sanadrad.PriceType = 0;
                                  Sanadrad.GSanadID = Guid.Empty;

                                  SanadMaster.lstSanadrad.Add(Sanadrad);

                              }
                          }
                            // Both amounts start at zero and are set by GetSumPriceForPinpProduct
                            // through ref.
                            decimal PymankarPrice = 0, SarbarPrice = 0;
                            decimal MaterialsPrice = Inventory.Data.CalcCostDAL.GetSumPriceForPinpProduct(new Guid(dr2["GOperID"].ToString()),
                                ref PymankarPrice, ref SarbarPrice, SqlCon, SqlTra,DatabaseName);
                            // The same settings row supplies the accounts; if Read returns false
                            // only the vp and sp rows above remain for this operation.
                            System.Data.IDataReader IndR = Inventory.Data.CalcCostDAL.SelectIndustrySanadSetting( SqlCon, SqlTra,DatabaseName);
                            
                            if (IndR.Read())
                            {
                                if (PymankarPrice > 0)
                                {
                                    SanadradModel Sanadrad = new SanadradModel();
                                    if (IndR["GAbsPaymentAccId"] != DBNull.Value)
                                        Sanadrad.GAccID = new Guid(IndR["GAbsPaymentAccId"].ToString());
                                    if (IndR["GAbsPaymentSubDetailId4"] != DBNull.Value)
                                        Sanadrad.GSubDetailID = new Guid(IndR["GAbsPaymentSubDetailId4"].ToString());
                                    if (IndR["GAbsPaymentSubDetailId5"] != DBNull.Value)
                                        Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsPaymentSubDetailId5"].ToString());
                                    if (IndR["GAbsPaymentSubDetailId6"] != DBNull.Value)
                                        Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsPaymentSubDetailId6"].ToString());
                                    Sanadrad.Credit = PymankarPrice;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "دستمزد جذب شده در تکمیل محصول " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;

                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }

                                if (SarbarPrice > 0)
                                {
                                    SanadradModel Sanadrad = new SanadradModel();
                                    if (IndR["GAbsHeadAccId"] != DBNull.Value)
                                        Sanadrad.GAccID = new Guid(IndR["GAbsHeadAccId"].ToString());
                                    if (IndR["GAbsHeadSubDetailId4"] != DBNull.Value)
                                        Sanadrad.GSubDetailID = new Guid(IndR["GAbsHeadSubDetailId4"].ToString());
                                    if (IndR["GAbsHeadSubDetailId5"] != DBNull.Value)
                                        Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsHeadSubDetailId5"].ToString());
                                    if (IndR["GAbsHeadSubDetailId6"] != DBNull.Value)
                                        Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsHeadSubDetailId6"].ToString());
                                    Sanadrad.Credit = SarbarPrice;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "سربار جذب شده در تکمیل محصول " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;
                                    SanadMaster.lstSanadrad.Add(Sanadrad);
                                }

                                // Materials are posted as a pair, debited to GIngCostAccId and
                                // credited to GAbsMaterialAccId.
                                if (MaterialsPrice > 0)
                                {
                                    SanadradModel Sanadrad = new SanadradModel();
                                    if (IndR["GIngCostAccId"] != DBNull.Value)
                                        Sanadrad.GAccID = new Guid(IndR["GIngCostAccId"].ToString());
                                    if (IndR["GIngCostSubDetailId4"] != DBNull.Value)
                                        Sanadrad.GSubDetailID = new Guid(IndR["GIngCostSubDetailId4"].ToString());
                                    if (IndR["GIngCostSubDetailId5"] != DBNull.Value)
                                        Sanadrad.GSubDetailID5 = new Guid(IndR["GIngCostSubDetailId5"].ToString());
                                    if (IndR["GIngCostSubDetailId6"] != DBNull.Value)
                                        Sanadrad.GSubDetailID6 = new Guid(IndR["GIngCostSubDetailId6"].ToString());
                                    Sanadrad.Credit = 0;
                                    Sanadrad.Debit = MaterialsPrice;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "هزینه مواد مصرفی در تکمیل محصول " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;

                                    SanadMaster.lstSanadrad.Add(Sanadrad);

                                    Sanadrad = new SanadradModel();
                                    if (IndR["GAbsMaterialAccId"] != DBNull.Value)
                                        Sanadrad.GAccID = new Guid(IndR["GAbsMaterialAccId"].ToString());
                                    if (IndR["GAbsMaterialSubDetailId4"] != DBNull.Value)
                                        Sanadrad.GSubDetailID = new Guid(IndR["GAbsMaterialSubDetailId4"].ToString());
                                    if (IndR["GAbsMaterialSubDetailId5"] != DBNull.Value)
                                        Sanadrad.GSubDetailID5 = new Guid(IndR["GAbsMaterialSubDetailId5"].ToString());
                                    if (IndR["GAbsMaterialSubDetailId6"] != DBNull.Value)
                                        Sanadrad.GSubDetailID6 = new Guid(IndR["GAbsMaterialSubDetailId6"].ToString());
                                    Sanadrad.Credit = MaterialsPrice;
                                    Sanadrad.Debit = 0;
                                    Sanadrad.CurrencyPrice = 0;
                                    Sanadrad.CurrencyRate = 0;
                                    Sanadrad.GCurrencyTypeID = Guid.Empty;
                                    Sanadrad.CurrencyTypeName = "";
                                    Sanadrad.Description = "مواد جذب شده در تکمیل محصول " + MonthName;
                                    Sanadrad.PriceType = 0;
                                    Sanadrad.GSanadID = Guid.Empty;

                                    SanadMaster.lstSanadrad.Add(Sanadrad);

                                }
                            }
                            // Closed per operation so the next completion row can query the shared
                            // connection.
                            IndR.Close();
                        }
                    }
                    #endregion

                    // Insert Record(s) in IN_Sanad and Post Sanad
                    if (SanadMaster.lstSanadrad.Count > 0)
                    {
                        // Reached only when at least one Sanadrad row was collected. Every row is
                        // rounded with Math.Round, whose default midpoint rule rounds to even:
                        // 1234.5 becomes 1234 and 1235.5 becomes 1236. Totals are summed after
                        // rounding.
                        decimal Bestankar1 = 0;
                        decimal Bedehkar1 = 0;
                        foreach (SanadradModel Sanadrad in SanadMaster.lstSanadrad)
                        {
                            Sanadrad.Credit = Math.Round(Sanadrad.Credit);
                            Sanadrad.Debit = Math.Round(Sanadrad.Debit);
                            Bestankar1 += Sanadrad.Credit;
                            Bedehkar1 += Sanadrad.Debit; 
                        }
                        // Tafazol is total debit minus total credit. When its size is under 1000,
                        // the first GV.GMNetAmountAccCodeID row whose debit exceeds Tafazol
                        // absorbs it: debits 10,300 and credits 10,000 give 300, and a 5,000 debit
                        // becomes 4,700; a Tafazol of -200 raises it to 5,200.
                        decimal Tafazol = Bedehkar1 - Bestankar1;
                        if (Math.Abs(Tafazol) < 1000)
                        {
                            foreach (SanadradModel Sanadrad in SanadMaster.lstSanadrad)
                            {
                                // A difference of 1000 or more, or no qualifying row, leaves the
                                // amounts as rounded; only one row is ever adjusted because of the
                                // break.
                                if (Sanadrad.GAccID == GV.GMNetAmountAccCodeID)
                                {
                                    if (Sanadrad.Debit > Tafazol)
                                    {
                                        //مغایرت به خرج بهای تمام شده تعدیل می گردد
                                        Sanadrad.Debit = Sanadrad.Debit - Tafazol;
                                        break;
                                    }
                                }
                            }
                        }

                        // The credit check runs only when AHelper.SystemType equals Aplus.General,
                        // and before the insert.
                        if (AHelper.SystemType == Aplus.General)
                          SanadData.CheckCredSanad(SanadMaster, 1, SqlCon, SqlTra,DatabaseName);
                        // Insert returns the new Sanad id, which the conversion call and the
                        // YearMonthSanad record below both use.
                        SanadMaster.GSanadID = SanadData.Insert(SanadMaster, SqlCon, SqlTra, DatabaseName);
                    // Runs on the freshly inserted Sanad; the thread then pauses for one second
                    // before the month record is written.
                    SanadData.ConvertTajmieSanadByGuid(SanadMaster.GSanadID, SqlCon, SqlTra,DatabaseName);
                      Thread.Sleep(1000);
                        // Records the Sanad under the year and the month cut from characters 5 and
                        // 6 of FirstOfMonth, with type code 1; for a start shaped yyyy/MM/01 the
                        // month is MM, and text outside 0 to 255 makes byte.Parse fail.
                        Inventory.Entity.YearMonthSanadModel YearMonthSanadEntity = new Inventory.Entity.YearMonthSanadModel();
                        YearMonthSanadEntity.FinancialYear = FinancialYear;
                        YearMonthSanadEntity.GSanadID = SanadMaster.GSanadID;
                        YearMonthSanadEntity.Month = byte.Parse(FirstOfMonth.Substring(5, 2));
                        YearMonthSanadEntity.YearMonthSanadTypeCode = 1;
                        YearMonthSanadEntity.SanadDate = MohlatsaziSH;
                        CalcCostDAL.InsertYearMonthSanad(YearMonthSanadEntity,SqlCon, SqlTra,DatabaseName);
                    }
                    // Runs for every period, whether or not a Sanad was inserted for it.
                    InternalSaleDAL.ChaneSanadByKardex(FirstOfMonth, MohlatsaziSH,SqlCon, SqlTra,DatabaseName);
                }
                #endregion

                // When OrderOK is true the status update covers the whole requested range, using
                // the fromDate restored from dt1.
                if (OrderOK)
                    CalcCostDAL.Update_Resid_Havale_Status( fromDate,
                        toDate, FinancialYear, SqlCon, SqlTra,DatabaseName);
            }
            catch (Exception ex)
            {
                // Before FinalSave the message lists OperDate, KalaNo, KalaName, InvName,
                // OperKindName, GOperId, OperNo, Sefaresh and Radyabi from the last item reached;
                // an exception thrown before any item was read shows their initial empty or zero
                // values.
                string ExMessage;
                if (!FinalSave)
                    ExMessage = "تاریخ = '" + OperDate +
                        "'\r\nکد کالا = '" + KalaNo +
                        "'\r\nنام کالا = '" + KalaName +
                        "'\r\nانبار = '" + InvName +
                        "'\r\nعملیات = " + OperKindName +
                        "\r\nGOperID = '" + GOperId +
                        "'\r\nشماره عملیات = '" + OperNo +
                        "'\r\nسفارش = '" + Sefaresh +
                        "'\r\nردیابی = '" + Radyabi + "'";
                else
                    ExMessage = "قیمت گذاری با موفقیت انجام شد، اما ثبت سند با مشکل مواجه شده است.";
                // Only ex.Message is carried into the new exception; the original exception object
                // is not attached as its inner exception, so its type and stack trace are lost to
                // callers.
                throw new Exception(ExMessage + "\r\n" + ex.Message);
            }
            finally
            {
                // Runs on both the normal and the exception path, so the connection is released
                // even when the rethrow above leaves the method.
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTra);
            }
            // Reached only when both phases finished without an exception; the list may be empty.
            return Errors;
        }

    }
}
