/*
 * Helpers for the cost-pricing run: they turn a document's date range into the list of period-end
 * dates or labels that costing works through, and they delete earlier costing results.
 * GetMonthName and SpilitSanadDate both expect dates laid out as "yyyy/MM/dd" and branch on
 * SanadType (0 = monthly, 2 = yearly, anything else = dates from the data layer). DeleteSanad
 * removes stored costing records and their accounting documents, then optionally the item pricing
 * rows. Each data call receives the same SqlCon/SqlTran, so a caller can run every step inside one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalnovoAccData;
using JalnovoAccModel;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    public partial class AutoInvPricingBLL
    {
        /// <summary>
        /// بروز رسانی قیمت فروش در تعریف کالا ها
        /// </summary>
        public void UpdateUnitPrice(string DatabaseName = "")
        {
            // Passes null for both the connection and the transaction, so this update does not
            // join any transaction the caller holds.
            SanadKalaData.UpdateUnitPrice(null, null, DatabaseName);
        }

        List<SanadradModel> GetKalaFromPymankarArticle(string FromDate, string ToDate, string MonthName, 
            SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return CalcCostDAL.GetKalaFromPymankar(FromDate, ToDate, MonthName, SqlCon, SqlTran, DatabaseName);
        }

        SanadradModel GetKalaAssemblyArticle(int year, string FromDate, string ToDate, string MonthName,
            SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            SanadradModel PymankarSanadrad = new SanadradModel();

            return PymankarSanadrad;
        }
        
        /// <summary>
        /// ایجاد نام ماه بر اساس تاریخ
        /// </summary>
        /// <param name="item">تاریخ که در رشته قبل از تبدیل</param>
        /// <param name="SanadType">نوع سند</param>
        /// <returns></returns>
        string GetMonthName(string item, byte SanadType)
        {
            if (SanadType == 0)
            {
                // Characters 5–6 hold the month and 0–3 the year, so "1402/03/15" gives month 3
                // and the third month's name followed by " 1402". A month outside 1–12 matches no
                // case and returns an empty string.
                int month = int.Parse(item.Substring(5, 2));
                string month_name = "";
                switch (month)
                {
                    case 1: month_name = "فروردین ماه " + item.Substring(0, 4); break;
                    case 2: month_name = "اردیبهشت ماه " + item.Substring(0, 4); break;
                    case 3: month_name = "خرداد ماه " + item.Substring(0, 4); break;
                    case 4: month_name = "تیر ماه " + item.Substring(0, 4); break;
                    case 5: month_name = "مرداد ماه " + item.Substring(0, 4); break;
                    case 6: month_name = "شهریور ماه " + item.Substring(0, 4); break;
                    case 7: month_name = "مهر ماه " + item.Substring(0, 4); break;
                    case 8: month_name = "آبان ماه " + item.Substring(0, 4); break;
                    case 9: month_name = "آذر ماه " + item.Substring(0, 4); break;
                    case 10: month_name = "دی ماه " + item.Substring(0, 4); break;
                    case 11: month_name = "بهمن ماه " + item.Substring(0, 4); break;
                    case 12: month_name = "اسفند ماه " + item.Substring(0, 4); break;
                };
                return month_name;
            }
            else if (SanadType == 2)
                return "سال " + item.Substring(0, 4);
            else return item;
        }

        /// <summary>
        /// جدا کردن محاسبات قیمت تمام شده در سند توسط ماه ها
        /// </summary>
        /// <returns>لیست اسامی ماه های موجود در سند را برگشت می دهد</returns>
        List<string> SpilitSanadDate(string fromDate, string toDate, int year, string YearDate, byte SanadType, bool FromSilent, 
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // ایجاد لیست 
            // ایجاد حلقه روی بازه تاریخ سند
            if (SanadType == 0)
            {
                List<string> lst = new List<string>();
                // Drops the day and the slash to get a yyyyMM number, e.g. "1402/11/05" becomes
                // 140211, so months can be stepped through as integers.
                int FirstMonth = int.Parse(fromDate.Substring(0, 7).Replace("/", ""));
                int LastMonth = int.Parse(toDate.Substring(0, 7).Replace("/", ""));
                String DaySuffix;

                // The counter goes up by one, so crossing a year passes through values such as
                // 140213…140300; the MM check below skips these.
                for (int i = FirstMonth; i <= LastMonth; i++)
                {
                    DaySuffix = "/31";

                    int MM = int.Parse(i.ToString().Substring(4, 2));
                    if (MM == 0 || MM > 12)
                        continue;

                    // Months 1–6 end on day 31 and months 7–11 on day 30. Month 12 takes its "/dd"
                    // from characters 7–9 of YearDate, e.g. "/29" from "1402/12/29". For example,
                    // i = 140207 gives "1402/07/30".
                    if (MM > 6) DaySuffix = "/30";
                    if (MM == 12) DaySuffix = YearDate.Substring(7, 3);

                    string MonthEnd = i.ToString().Substring(0, 4) + "/" + i.ToString().Substring(4, 2) + DaySuffix;

                    // When FromSilent is true, only the month end equal to toDate is kept, so at
                    // most one date is returned. Otherwise every month end in the range is kept.
                    if (toDate == MonthEnd || !FromSilent)
                        lst.Add(MonthEnd);
                }

                return lst;
            }
            else if (SanadType == 2)
            {
                List<string> lst = new List<string>();

                // For yearly costing, the list holds YearDate only when the range ends exactly on
                // it. Otherwise the list is empty.
                if (toDate == YearDate)
                    lst.Add(YearDate);

                return lst;
            }
            else
                return CalcCostDAL.SelectOperDateList(fromDate, toDate, year, SqlCon, SqlTran, DatabaseName);
        }
        
        /// <summary>
        /// پاک کردن سند محاسبه قیمت تمام شده و سند حسابداری مربوط به آن
        /// </summary>
        public void DeleteSanad(bool DeleteOldPricing, int year, string FromDate, string ToDate, bool OrderSadere, Guid GuCode, 
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // حذف سند محاسبه قیمت تمام شده
            List<YearMonthSanadModel> Modellist = CalcCostDAL.SelectYearMonthSanadByDate(year, FromDate, ToDate, (byte)1, SqlCon, SqlTran, DatabaseName);
            // Only records selected with type 1 in the range are removed. Each costing record is
            // deleted before the accounting document its GSanadID refers to.
            foreach (YearMonthSanadModel Model in Modellist)
            {
                // حذف رکورد سند قیمت تمام شده
                CalcCostDAL.DeleteYearMonthSanad(Model, SqlCon, SqlTran, DatabaseName);
                // حذف سند حسابداری مربوط به قیمت تمام شده
                SanadData.Delete(Model.GSanadID,GuCode, SqlCon, SqlTran, DatabaseName);
            }

            // Pricing rows are removed only on request, after the documents, using the same range
            // and OrderSadere filter.
            if (DeleteOldPricing)
                SanadKalaData.DeletePricing(year, FromDate, ToDate, OrderSadere, SqlCon, SqlTran, DatabaseName);
        }
    }
}
