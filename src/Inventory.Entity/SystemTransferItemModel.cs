using System;

namespace Inventory.Entity
{
    /// <summary>One table of a system transfer: the table, its transfer file, its key column and the date column that picks its rows by date.</summary>
    public class SystemTransferItemModel
    {
        public Guid GSystemTransferItemID { get; set; }
        public Guid GSystemTransferID { get; set; }
        public int TransferTablePriority { get; set; }
        public string TransferTableName { get; set; }
        public string PKFieldName { get; set; }
        public string ParentTransferTableName { get; set; }
        public string TableFileName { get; set; }
        public int TableType { get; set; }
        public string TableDateName { get; set; }
        public int TableDateType { get; set; }
    }
}
