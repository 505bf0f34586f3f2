/*
 * Carries a voucher header and its lines between the inventory operations and SanadData, which
 * reads and writes the Sanad table with it.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    /// <summary>An accounting voucher (Sanad) written by an operation (GOperID, OperKind), with its lines. Status "0" is a draft.</summary>
    public class SanadModel
    {
        public Guid GSanadID { get; set; }
        /// <summary>
        /// SanadData.Insert keeps the stored SanadID when GSanadID is already stored, and sets it
        /// to the largest SanadID plus one when it is still 0.
        /// </summary>
        public int SanadID { get; set; }
        /// <summary>
        /// When empty or "0", Insert takes the stored number, else SanadID as text (SanadID 57
        /// gives "57").
        /// </summary>
        public string SanadNo { get; set; }
        public string SanadDate { get; set; }
        public string SanadTime { get; set; }
        public string SanadDesc { get; set; }
        public string SanadNote1 { get; set; }
        public string SanadNote2 { get; set; }
        public string SanadNote3 { get; set; }
        public Guid GCompanyID { get; set; }
        public int FinancialYear { get; set; }
        public Guid GOperID { get; set; }
        public byte OperKind { get; set; }
        public string OperNo { get; set; }
        /// <summary>
        /// SanadData.CheckCredSanad lets a stored voucher change only while this is "0" or "9".
        /// </summary>
        public string Status { get; set; }
        public int Count { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid OkBy { get; set; }
        public string OkDate { get; set; }
        /// <summary>
        /// Written after the header by SanadradData.Insert, under the voucher's GSanadID.
        /// </summary>
        public List<SanadradModel> lstSanadrad { get; set; } = new List<SanadradModel>();
    }
}
