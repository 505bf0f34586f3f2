using System;

namespace Inventory.Entity
{
    /// <summary>A link from an issue order to a line (GSanadradID) of a voucher (GSanadID) made for it.</summary>
    public class OrderStockToSanadradModel
    {
        public Guid GOrderStockToSanadradID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GOrderStockID { get; set; }
        public Guid GSanadID { get; set; }
        public Guid GSanadradID { get; set; }
    }
}
