using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A change of serial numbers, with the serials changed.</summary>
    public class ChangeSerialModel
    {
        public Guid GChangeSerialID { get; set; }
        public string ChangeSerialDate { get; set; }
        public List<ChangeSerialDetailModel> LstSerials { get; set; } = new List<ChangeSerialDetailModel>();
    }
}
