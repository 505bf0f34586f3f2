using System;

namespace Inventory.Entity
{
    /// <summary>
    /// What an assembly (Montaj) and a goods assembly (KalaAssembly) have in common: a conversion of goods (operation KalaConvert)
    /// that takes consumed goods out of their stores and puts the products in, with its voucher (GSanadID) unless IsMontaj.
    /// GOperID and OperKind are the operation that made it, when it was made from a list of goods.
    /// </summary>
    public class KalaConvertModel : BaseEntity
    {
        public int FinancialYear { get; set; }
        public Guid GOperID { get; set; }
        public byte OperKind { get; set; }
        public Guid GSanadID { get; set; }
        public bool IsMontaj { get; set; }
        public byte StatusCode { get; set; }
        public string StatusName { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
