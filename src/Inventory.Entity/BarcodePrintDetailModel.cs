/*
 * One line of a barcode print batch: the good, the batch key, the company and a BarcodePrintCount.
 */
using System;

namespace Inventory.Entity
{
    public class BarcodePrintDetailModel
    {
        public Guid GBarcodePrintDetailID { get; set; }
        public Guid GBarcodePrintMasterID { get; set; }
        public Guid GKalaID { get; set; }
        public int BarcodePrintCount { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
