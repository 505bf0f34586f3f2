using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using Inventory.Entity;

namespace DORSANEX.CommonLibrary
{
    public static class AHelper
    {
        /// <summary>The user signed in, written as the author of the vouchers the inventory makes.</summary>
        public static Guid GuCode { get; set; }

        /// <summary>The kind of installation; a plain installation is General.</summary>
        public static Aplus SystemType { get; set; } = Aplus.General;

        /// <summary>The Persian (Solar Hijri) date of Date, as yyyy/MM/dd.</summary>
        public static string ToShamsi(DateTime Date)
        {
            PersianCalendar Calendar = new PersianCalendar();
            return Calendar.GetYear(Date).ToString("0000") + "/" + Calendar.GetMonth(Date).ToString("00") + "/" + Calendar.GetDayOfMonth(Date).ToString("00");
        }

        /// <summary>The items as one table, a column per public property.</summary>
        public static DataSet ToDataSet<T>(List<T> Items)
        {
            DataTable Table = new DataTable(typeof(T).Name);
            PropertyInfo[] Properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo Property in Properties)
                Table.Columns.Add(Property.Name, Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType);
            foreach (T Item in Items)
            {
                DataRow Row = Table.NewRow();
                foreach (PropertyInfo Property in Properties)
                    Row[Property.Name] = Property.GetValue(Item) ?? DBNull.Value;
                Table.Rows.Add(Row);
            }
            DataSet Result = new DataSet();
            Result.Tables.Add(Table);
            return Result;
        }
    }
}
