using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Data;
using JalnovoAccModel;

namespace JalnovoAccData
{
    /// <summary>Lines (Sanadrad) of the accounting vouchers, numbered 1, 2, … within their voucher (SanadradID).</summary>
    public static class SanadradData
    {
        private const string SelectSql = "SELECT * FROM [Sanadrad] WHERE GSanadID = @GSanadID";

        /// <summary>The voucher's lines; SortExpression "PriceKind" puts them by price kind (PriceType) first, else they come in line order.</summary>
        public static List<SanadradModel> SelectAll(Guid GSanadID, string SortExpression, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Any other SortExpression, including null, gives line order.
            return SqlHelper.SelectList<SanadradModel>(SelectSql + (SortExpression == "PriceKind" ? " ORDER BY PriceType, SanadradID" : " ORDER BY SanadradID"), new { GSanadID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The voucher's lines of one price kind (PriceType, 0 for plain rial lines), in line order.</summary>
        public static List<SanadradModel> SelectByGSanadID(Guid GSanadID, byte PriceType, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<SanadradModel>(SelectSql + " AND PriceType = @PriceType ORDER BY SanadradID", new { GSanadID, PriceType }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteBySanadID(Guid GSanadID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [Sanadrad] WHERE GSanadID = @GSanadID", new { GSanadID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Writes the lines under the voucher, making GSanadradID where it is empty, and SanadradID, where it is empty, one past the highest number in the list (kept lines keep theirs).</summary>
        internal static void Insert(List<SanadradModel> LstSanadrad, Guid GSanadID, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            for (int i = 0; i < LstSanadrad.Count; i++)
            {
                SanadradModel Sanadrad = LstSanadrad[i];
                // The caller's models are changed: each is tied to this voucher and keeps the keys
                // made here.
                Sanadrad.GSanadID = GSanadID;
                if (Sanadrad.GSanadradID == Guid.Empty)
                    Sanadrad.GSanadradID = Guid.NewGuid();
                // The highest number is taken over the whole list each time, so new lines are
                // numbered on in list order: 1, 0, 2, 0 become 1, 3, 2, 4. Lines already stored
                // under the voucher but missing from the list are not counted.
                if (Sanadrad.SanadradID == 0)
                    Sanadrad.SanadradID = LstSanadrad.Max(Line => Line.SanadradID) + 1;
                // The model itself is the parameter object, so every @name must be one of its
                // properties.
                SqlHelper.Execute("INSERT INTO [Sanadrad] (GSanadradID, SanadradID, GSanadID, GCompanyID, GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GSubDetailIDVAT, Debit, Credit, DebitCurrency, CreditCurrency,"
                    + " AccKind, Description, GCurrencyTypeID, CurrencyTypeName, CurrencyPrice, CurrencyRate, PriceType, GSerialID, SerialId, MashmolKind, VatKind, ArticleTypeCode, CreatedBy, CreatedDate)"
                    + " VALUES (@GSanadradID, @SanadradID, @GSanadID, @GCompanyID, @GAccID, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @GSubDetailIDVAT, @Debit, @Credit, @DebitCurrency, @CreditCurrency,"
                    + " @AccKind, @Description, @GCurrencyTypeID, @CurrencyTypeName, @CurrencyPrice, @CurrencyRate, @PriceType, @GSerialID, @SerialId, @MashmolKind, @VatKind, @ArticleTypeCode, @CreatedBy, @CreatedDate)",
                    Sanadrad, SqlCon, SqlTran, DatabaseName);
            }
        }
    }
}
