using System;

namespace Inventory.Entity
{
    /// <summary>One good of a transfer request, with the store it is to come from (GInvId) and the amount approved.</summary>
    public class TransferRequestItemsModel : BaseEntity
    {
        public Guid GTransferRequestItemID { get; set; }
        public Guid GTransferRequestID { get; set; }
        public Guid GInvId { get; set; }
        public Guid GKalaID { get; set; }
        public decimal ApproveAmount { get; set; }
        public string QuantityDesc { get; set; }
        public Guid QualityCode { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
        public string TransferItemsDesc { get; set; }
        public Guid GSaleRequestID { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public Guid MasrafUnitId { get; set; }
    }
}
