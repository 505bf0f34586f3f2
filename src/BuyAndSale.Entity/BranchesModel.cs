using System;

namespace BuyAndSale.Entity
{
    /// <summary>A branch of the organisation, with its detail account (GSubDetailID).</summary>
    public class BranchesModel
    {
        public Guid GBranchId { get; set; }
        public string BranchName { get; set; }
        public Guid GSubDetailID { get; set; }
    }
}
