namespace Inventory.Entity
{
    /// <summary>
    /// Kinds of operation written in the stock ledger (SanadKala.OperKind); opening stock is 132.
    /// The order codes (OperKindCode of an issue order, 134) share this type: 1 sale, 2 return to the seller, 6 returned sale, 8 service invoice, 10 goods in transit.
    /// </summary>
    public enum OperKind
    {
        ReceiptStock = 135,
        SaleOrderStock = 1,
        BuyReturnedStockOrder = 2,
        RetSaleOrderStock = 6,
        FactService = 8,
        TransferOutCompleteOrderStock = 10
    }
}
