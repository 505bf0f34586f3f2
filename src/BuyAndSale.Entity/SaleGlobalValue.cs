using System;

namespace BuyAndSale.Entity
{
    /// <summary>
    /// The sale settings that the pricing vouchers post to: the cost of goods sold (MNetAmount), service invoices (FactServiceCost),
    /// awards and goods in transit; a SubDetail setting of 1 takes the detail account given here, 2 that of the operation.
    /// </summary>
    public class SaleGlobalValue
    {
        public Guid GMNetAmountAccCodeID { get; set; }
        public int MNetAmountSubDetail4 { get; set; }
        public int MNetAmountSubDetail5 { get; set; }
        public int MNetAmountSubDetail6 { get; set; }
        public Guid GMNetAmountSubDetailId { get; set; }
        public Guid GMNetAmountSubDetailId5 { get; set; }
        public Guid GMNetAmountSubDetailId6 { get; set; }
        public Guid GFactServiceCostAccID { get; set; }
        public int FactServiceCostSubDetail4 { get; set; }
        public int FactServiceCostSubDetail5 { get; set; }
        public int FactServiceCostSubDetail6 { get; set; }
        public Guid GFactServiceCostSubDetailID { get; set; }
        public Guid GFactServiceCostSubDetailId5 { get; set; }
        public Guid GFactServiceCostSubDetailId6 { get; set; }
        public Guid GAwardAccID { get; set; }
        public int AwardSubDetail4 { get; set; }
        public int AwardSubDetail5 { get; set; }
        public int AwardSubDetail6 { get; set; }
        public Guid GAwardSubDetailId { get; set; }
        public Guid GAwardSubDetailId5 { get; set; }
        public Guid GAwardSubDetailId6 { get; set; }
        public Guid GKalaInWayAccID { get; set; }
    }
}
