using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    /// <summary>A barcode print batch and its lines (the goods and how many labels of each).</summary>
    public class BarcodePrintMasterModel
    {
        public Guid GBarcodePrintMasterID { get; set; }
        public Guid GStatementPriceMainID { get; set; }
        public string PrintDate { get; set; }
        public int PrintCount { get; set; }
        public string Descrioption { get; set; }
        public Guid GCompanyID { get; set; }
        public List<BarcodePrintDetailModel> lstBarcodePrintDetail { get; set; } = new List<BarcodePrintDetailModel>();
    }
}
