/*
 * Pairs a good's id with one barcode; KalaModel keeps a list of these.
 */
using System;

namespace Inventory.Entity
{
    public class KalaBarcodeModel
    {
        public Guid GKalaId { get; set; }
        public string Barcode { get; set; }
    }
}
