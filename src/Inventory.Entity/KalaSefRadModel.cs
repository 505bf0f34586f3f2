using System;

namespace Inventory.Entity
{
    /// <summary>An order number (SefareshNo) and tracking number (RadyabiNo) kept for a good.</summary>
    public class KalaSefRadModel
    {
        public Guid GKalaId { get; set; }
        public string SefareshNo { get; set; }
        public string RadyabiNo { get; set; }
    }
}
