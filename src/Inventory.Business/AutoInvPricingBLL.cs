/*
 * Prices warehouse operations one date at a time and records which dates are finished.
 * ClaculatePrice reads the earliest pending date for a GID from AutoInvPriceLog, runs
 * CalculateInvPricingByDate on it, and builds the voucher through CalculateInvPricingSanad. It
 * then marks that log row as done and can also update receipt and issue status.
 * CalculateInvPricingByDate walks that date's operation rows in one transaction, sends each row to
 * a CalcCostDAL pricing routine chosen by operation kind, and collects the distinct errors.
 * InsertOperDateList prepares a date range by calling DeleteSanad before it inserts dates.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Data;
using Inventory.Business;
using DORSANEX.CommonLibrary;
using JalnovoAccModel;
using JalnovoAccData;
using BuyAndSale.Entity;

namespace Inventory.Business
{
    /// <summary>
    /// این فایل مسئول ایجاد و ویرایش حوالی حسابداری و قیمت گذاری حواله های انبار و همچنین کنترل صحت و محاسبه قیمت هر کالای مربوط به هر حواله انبار است
    /// در حال حاضر و در این نسخه سعی بر این بوده که کدنویسی دقیقا به صورت تخت باشد و نیازی به درک متدها و توابع دیگر نباشد و حتی الامکان سعی بر این بوده که یک صفحه چشمی کل عملیات امکان پذیر باشد
    /// </summary>
    /// 


    [System.ComponentModel.DataObject]
    public partial class AutoInvPricingBLL
    {
        /// <summary>
        /// Each AutoInvPricingBLL instance starts with its own empty list of SanadradModel entries.
        /// </summary>
        List<SanadradModel> LstSnd = new List<SanadradModel>();
        public AutoInvPricingBLL()
        {
        }
        /// <summary>
        /// این متد هر بار که شروع به قیمت گذاری می کند مدت زمانی که سند فرضی قیمت گذاری تشکیل شده است را ایجاد می کند 
        /// </summary>
        /// <param name="GuCode">کد سازمان</param>
        /// <returns></returns>
        /// 
        public int InsertOperDateList(Guid AutoInvPrice, string fromDate, string toDate, int year, Guid GuCode, int IsMonth, string DatabaseName = "")
        {
            // DeleteSanad runs before any dates are inserted and uses the same range, year,
            // organisation and database, so the new date list is built after that cleanup.
            DeleteSanad(true, year, fromDate, toDate, true, GuCode, null, null, DatabaseName);
            // Only this call's count is returned, so rows written by InsertSanadDates are not
            // counted.
            int insertedCount = Inventory.Data.CalcCostDAL.InsertOperDateList(AutoInvPrice, fromDate, toDate, year, GuCode, null, null, DatabaseName);
            // IsMonth is compared only with zero, so any nonzero value skips InsertSanadDates.
            if (IsMonth == 0)
                Inventory.Data.CalcCostDAL.InsertSanadDates(AutoInvPrice, fromDate, toDate, year, GuCode, null, null, DatabaseName);//////////////
            return insertedCount;
        }

        /// <summary>
        /// Handles one pending date per call: the earliest AutoPriceDate still at PriceStatus 0 for
        /// GID. Calling it again moves on to the next date, because a successful run sets that
        /// date's status to 1. The account, sub-detail and SanadType arguments are only passed on
        /// to CalculateInvPricingSanad.
        /// </summary>
        public void ClaculatePrice(Guid GID, Guid GuCode, int year, string YearDate,
            Guid GMNetAmountAccCodeID, int MNetSub4, int MNetSub5, int MNetSub6, Guid GMNetAmountSubDetailId, Guid GMNetAmountSubDetailId5, Guid GMNetAmountSubDetailId6,
            Guid GFactServiceCostAccID, int FactServiceCostSubDetail4, int FactServiceCostSubDetail5, int FactServiceCostSubDetail6, Guid GFactServiceCostSubDetailID, Guid GFactServiceCostSubDetailId5, Guid GFactServiceCostSubDetailId6,
            Guid GAwardAccID, int AWSub4, int AWSub5, int AWSub6, Guid GAwardSubDetailId, Guid GAwardSubDetailId5, Guid GAwardSubDetailId6,
            Guid GKalaInWayAccID, byte SanadType, bool OrderSadere, bool SimplePricing, bool SefRad, bool OrderOkay, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlCommand command = connection.CreateCommand();
            // The connection is closed right after this read, so the read, the pricing passes and
            // the final update each run on their own connection and not in one shared transaction.
            command.CommandText = "SELECT TOP 1 AutoPriceDate AS OperDate From [AutoInvPriceLog] WHERE GID = @GID And PriceStatus = 0 Order By OperDate";
            command.Parameters.AddWithValue("@GID", GID);
            object dtedate = command.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(command.Connection, null);

            // ExecuteScalar returns null when no row matches, so a GID with no pending date does
            // nothing.
            if (dtedate == null) return;

            // The pricing pass for the date runs twice with the same arguments before the voucher
            // step, and the error lists these passes return are not kept here.
            CalculateInvPricingByDate(year, dtedate.ToString(), GID, GuCode, OrderSadere, SimplePricing, SefRad, DatabaseName);
            CalculateInvPricingByDate(year, dtedate.ToString(), GID, GuCode, OrderSadere, SimplePricing, SefRad, DatabaseName);

            CalculateInvPricingSanad(year, dtedate.ToString(), YearDate, GID, GuCode,
            GMNetAmountAccCodeID, MNetSub4, MNetSub5, MNetSub6, GMNetAmountSubDetailId, GMNetAmountSubDetailId5, GMNetAmountSubDetailId6,
            GFactServiceCostAccID, FactServiceCostSubDetail4, FactServiceCostSubDetail5, FactServiceCostSubDetail6, GFactServiceCostSubDetailID, GFactServiceCostSubDetailId5, GFactServiceCostSubDetailId6,
            GAwardAccID, AWSub4, AWSub5, AWSub6, GAwardSubDetailId, GAwardSubDetailId5, GAwardSubDetailId6,
            GKalaInWayAccID, SanadType, OrderSadere, SimplePricing, SefRad, DatabaseName);

            // Only a 10-character date string marks the log row as done. A shorter value, such as
            // the empty string that a database null gives, leaves PriceStatus at 0, so the same
            // date is picked again on the next call.
            if (dtedate != null && dtedate.ToString().Length == 10)
            {
                connection = DorsanexConnectionManager.GetConnection(DatabaseName);
                command = connection.CreateCommand();
                // PriceEndDate takes the database server's clock, and the row is matched on both
                // GID and the date that was priced.
                command.CommandText = "UPDATE [AutoInvPriceLog] SET PriceEndDate = GetDate(), PriceStatus = 1 WHERE GID = @GID And AutoPriceDate = @OperDate";
                command.Parameters.AddWithValue("@GID", GID);
                command.Parameters.AddWithValue("@OperDate", dtedate.ToString());
                command.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(command.Connection, null);
            }

            // With OrderOkay set, the status update covers exactly the priced date, which is
            // passed as both the start and the end of the range. It runs whether or not the log
            // row was marked.
            if (OrderOkay)
                Inventory.Data.CalcCostDAL.Update_Resid_Havale_Status(dtedate.ToString(), dtedate.ToString(), year, null, null, DatabaseName);
        }

        /// <summary>
        /// Prices every operation row of one date inside a single transaction and returns the
        /// distinct errors found. Either all rows of the date are committed, or on any exception
        /// all are rolled back and the exception is rethrown.
        /// </summary>
        public List<ErrorEntity> CalculateInvPricingByDate(int FinancialYear, string calcOperDate, Guid GID, Guid GuCode, bool OrderSadere, bool SimplePricing, bool SefRad, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            List<ErrorEntity> lst = new List<ErrorEntity>();
            try
            {
                // انتخاب حواله های انباز برای محاسبه و فهمیدن اینکه قیمت تک تک حواله های مربوط به اسناد رسیدی که در بین این حواله ها وجود دارد به چه قیمتی محاسبه شده اند
                string OperDate = calcOperDate;
                // OrderSadere and SefRad are passed to the selection, so they decide which
                // operation rows of the date get priced.
                List<SanadKalaPricingEntity> OperList = CalcCostDAL.SelectOperationByDate(OperDate, FinancialYear, OrderSadere, SefRad, connection, transaction, DatabaseName);
                // With no rows nothing has been written, so the transaction is rolled back and an
                // empty list is returned.
                if (OperList.Count == 0)
                {
                    transaction.Rollback();
                    transaction = null;
                    DorsanexConnectionManager.CloseConnection(connection, transaction);
                    return lst;
                }
                foreach (SanadKalaPricingEntity sndKala in OperList)
                {
                    ErrorEntity result = new ErrorEntity();
                    Guid GSanadKalaID = sndKala.GSanadKalaID;
                    Guid GKalaID = sndKala.GKalaID;
                    Guid GInvID = sndKala.GInvID;
                    Guid GOperID = sndKala.GOperID;

                    int OperKindCode = sndKala.OperKindCode;
                    int OperKind = sndKala.OperKind;
                    int Filo = sndKala.Filo;
                    string OperNo = sndKala.OperNo;
                    string SefareshNo = sndKala.SefareshNo;
                    string RadyabiNo = sndKala.RadyabiNo;

                    string OperDateString = OperDate;
                    string KalaNo = sndKala.KalaNo;
                    string KalaName = sndKala.KalaName;
                    string InvName = sndKala.InvName;
                    string OperKindName = sndKala.OperKindName;
                    decimal Quantity = sndKala.Quantity;
                    string Descript = sndKala.Descript;
                    decimal KRemain = sndKala.KRemain;
                    // The branches form one else-if chain on OperKind, so a row runs at most one
                    // pricing routine. A kind whose own condition fails, such as a receipt with
                    // Filo of 10 or more, is left unpriced and does not fall through to the
                    // general case.
                    if (OperKind == 135) // رسید 
                    {
                        if (Filo < 10)                              // برای رسید خرید پسند قیمت محاسبه می شود
                        {


                            // Receipts are priced against the inventory that SelectSInv finds from
                            // the operation, not against the row's own GInvID.
                            Guid GRecInvID = CalcCostDAL.SelectSInv(GOperID, connection, transaction, DatabaseName);
                            result = CalcCostDAL.UpdateUnitPrice(GSanadKalaID, GKalaID, GRecInvID, FinancialYear, OperDate, GOperID, OperKind, Filo, OperKindCode,
                                SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, "", KRemain, connection, transaction, DatabaseName);
                        }
                    }
                    else
                        if (OperKind == 140)
                    {

                        // A row that produces no error code skips the error collection and moves
                        // straight to the next row.
                        if (Filo < 10 && OperKindCode < 10)
                            result = CalcCostDAL.UpdateUnitPrice_KalaAssembly(GOperID, SimplePricing, SefRad, OperDate, FinancialYear, connection, transaction, DatabaseName);
                        if (string.IsNullOrEmpty(result.ECode))
                            continue;
                    }
                    else
                            if (OperKind == 147)  // فاکتور فروش 
                    {

                        if (Filo < 10)
                        {
                            // Sales invoices find their inventory from both the operation and the
                            // item through SelectBSInv.
                            Guid GSaleInvID = CalcCostDAL.SelectBSInv(GOperID, GKalaID, connection, transaction, DatabaseName);
                            result = CalcCostDAL.UpdateUnitPrice(GSanadKalaID, GKalaID, GSaleInvID, FinancialYear, OperDate, GOperID, OperKind, Filo, OperKindCode,
                                SimplePricing, SefRad, SefareshNo, RadyabiNo, Quantity, "", KRemain, connection, transaction, DatabaseName);
                        }

                    }
                    #region سند آماده سازی انبار
                    else
                                            if (OperKind == 148)
                    {
                        // This routine's return value, like those for kinds 150 and 151, is not
                        // assigned to result, so no error from it reaches the returned list.
                        if (Filo < 10 && OperKindCode == 1)
                            CalcCostDAL.UpdateUnitPrice_BoroonSepari(GOperID, FinancialYear, OperDate, SimplePricing, SefRad, GuCode, connection, transaction, DatabaseName);

                    }
                    #endregion
                    #region سند تولید مرغداری

                    else
                                            if (OperKind == 150)
                    {
                        // The int argument comes from the two characters at index 5 of the date
                        // string; for a date written as a four-digit year, a separator and a
                        // two-digit month, those are the month digits. A date shorter than 7
                        // characters, or one with non-digits there, makes Substring or int.Parse
                        // throw, and that rolls back the whole date.
                        if (Filo < 10 && OperKindCode == 1)
                            CalcCostDAL.UpdateUnitPrice_Production(GOperID, GKalaID, GInvID, FinancialYear, int.Parse(OperDateString.Substring(5, 2)), SimplePricing, SefRad, GuCode, OperDateString, connection, transaction, DatabaseName);

                    }
                    #endregion
                    #region سند فرآوری
                    else
                                            if (OperKind == 151)
                    {
                        // This kind needs Filo above 10, while the other kinds need it below 10,
                        // so a Filo of exactly 10 matches none of these conditions.
                        if (Filo > 10 && OperKindCode == 1)
                            CalcCostDAL.UpdateUnitPrice_PinpProduct(GOperID, GKalaID, GInvID, FinancialYear, int.Parse(OperDateString.Substring(5, 2)), SimplePricing, SefRad, OperDateString, connection, transaction, DatabaseName);

                    }
                    #region صدور حواله انتقالی
                    else if (OperKind == 133 && OperKindCode == 10) // صدور حواله انتقالی
                    {
                        // Kind 133 is handled here only with OperKindCode 10; with any other code
                        // it falls to the general UpdateUnitPrice branch.
                        result = CalcCostDAL.UpdateUnitPrice_Reciept_Enteghal(GSanadKalaID, GOperID, GKalaID, GInvID, FinancialYear, SimplePricing, Quantity, KRemain, connection, transaction, DatabaseName);

                    }
                    #endregion
                    #endregion
                    else
                    {
                        // The general case uses the row's own inventory and is the only call that
                        // passes the row's description; the receipt and sale branches pass an
                        // empty string instead.
                        result = CalcCostDAL.UpdateUnitPrice(GSanadKalaID, GKalaID, GInvID, FinancialYear, OperDate, GOperID, OperKind, Filo, OperKindCode, SimplePricing, SefRad,
                            SefareshNo, RadyabiNo, Quantity, Descript, KRemain, connection, transaction, DatabaseName);
                    }

                    // Errors are deduplicated on the ECode and ECode1 pair. If rows give A/B, A/B
                    // and A/C, the list holds A/B and A/C once each, in the order first seen.
                    if (!string.IsNullOrEmpty(result.ECode))
                    {
                        bool Exist = false;
                        foreach (ErrorEntity err in lst)
                        {
                            if (result.ECode == err.ECode && result.ECode1 == err.ECode1)
                            {
                                Exist = true;
                                break;
                            }
                        }
                        if (!Exist) lst.Add(result);

                    }
                }
                // The commit comes only after every row is priced, so all rows of the date share
                // the one transaction's uncommitted writes.
                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch (Exception)
            {
                // A failure on any row, including inside the DAL calls, undoes all pricing for the
                // date before the exception moves on. ClaculatePrice then does not reach its log
                // update, so the date stays pending.
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }

            return lst;
        }
    }
}
