using System;
using System.Globalization;

namespace DORSANEX.CommonLibrary
{
    public static class AHelper
    {
        /// <summary>The Persian (Solar Hijri) date of Date, as yyyy/MM/dd.</summary>
        public static string ToShamsi(DateTime Date)
        {
            PersianCalendar Calendar = new PersianCalendar();
            return Calendar.GetYear(Date).ToString("0000") + "/" + Calendar.GetMonth(Date).ToString("00") + "/" + Calendar.GetDayOfMonth(Date).ToString("00");
        }
    }
}
