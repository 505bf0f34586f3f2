/*
 * Carries one voucher line to and from the Sanadrad table; SanadData reads, merges and rewrites
 * lines through these fields.
 */
using System;

namespace JalnovoAccModel
{
    /// <summary>One line (Sanadrad) of an accounting voucher: an account with its detail accounts, debit or credit.</summary>
    public class SanadradModel
    {
        public Guid GSanadradID { get; set; }
        /// <summary>
        /// ConvertTajmieSanadByGuid sets this to 0 on each merged line before the lines are written
        /// again.
        /// </summary>
        public int SanadradID { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GCompanyID { get; set; }
        /// <summary>
        /// GAccID, the three GSubDetailID fields and AccKind, together with the side, are the key
        /// by which ConvertTajmieSanadByGuid merges lines.
        /// </summary>
        public Guid GAccID { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public Guid GSubDetailIDVAT { get; set; }
        /// <summary>
        /// A line with a nonzero Debit is grouped as debit and any other as credit; merging two
        /// debit lines of 100 and 50 gives one line of 150.
        /// </summary>
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal DebitCurrency { get; set; }
        public decimal CreditCurrency { get; set; }
        public byte AccKind { get; set; }
        public string Description { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public string CurrencyTypeName { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        public byte PriceType { get; set; }
        public Guid GSerialID { get; set; }
        public int SerialId { get; set; }
        public byte MashmolKind { get; set; }
        public byte VatKind { get; set; }
        public byte ArticleTypeCode { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedDate { get; set; }
    }
}
