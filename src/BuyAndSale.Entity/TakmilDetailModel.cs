using System;

namespace BuyAndSale.Entity
{
    /// <summary>Supplementary details of an operation or of one of its lines (GOperID is that record's key).</summary>
    public class TakmilDetailModel
    {
        public Guid GTakmilDetailID { get; set; }
        public Guid GOperID { get; set; }
        public string Description { get; set; }
    }
}
