using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A request to bring goods into a store (GToInvID) from the stores named on its items; approved through FinalStatusCode.</summary>
    public class TransferRequestModel : BaseEntity
    {
        public Guid GTransferRequestID { get; set; }
        public string TransferRequestNo { get; set; }
        public int FinancialYear { get; set; }
        public Guid GToInvID { get; set; }
        public string Description { get; set; }
        public byte FinalStatusCode { get; set; }
        public Guid GCreatedBy { get; set; }
        public Guid GSaleRequestID { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public Guid MasrafUnitId { get; set; }
        public List<TransferRequestItemsModel> LstTransferRequestItem { get; set; } = new List<TransferRequestItemsModel>();
    }
}
