/*
 * Sets up a database and runs one pass through the inventory business classes against it, printing
 * results to the console. Main starts the server SqlServerStandIn.StandIn runs, publishes the
 * connection string in the environment and creates the tables from Schema.sql; only then does it
 * call the BLL classes. The brand steps each print the full list, so every change shows up. The
 * stock steps chain keys: the store and good keys go into two receipts and an issue, and the
 * issue's key then selects the priced voucher lines.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Inventory.Business;
using Inventory.Entity;

namespace Example
{
    /// <summary>
    /// Starts the SQL Server stand-in, applies Schema.sql, then adds, lists, renames and deletes brands;
    /// then adds a store and a good, receives the good twice, issues some and prices the issue.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Start returns the port the server listens on, and the connection string is built
            // from it on the loopback address.
            int Port = SqlServerStandIn.StandIn.Start();
            string ConnectionString = "Data Source=127.0.0.1," + Port + ";Initial Catalog=Inventory;User ID=sa;Password=sa;Encrypt=false";
            // Settings.ConnectionString reads this variable and throws InvalidOperationException
            // while it is unset or empty, so it must be set before any code asks for the
            // connection.
            Environment.SetEnvironmentVariable("DORSANEX_CONNECTION", ConnectionString);
            using (SqlConnection SqlCon = new SqlConnection(ConnectionString))
            using (SqlCommand Cmd = new SqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")), SqlCon))
            {
                SqlCon.Open();
                // The whole of Schema.sql goes to the server as one batch, so the tables exist
                // before the first BLL call below.
                Cmd.ExecuteNonQuery();
            }

            BrandBLL Brands = new BrandBLL();
            // Insert returns the new brand's key; the later update and delete address rows only by
            // these keys.
            Guid First = Brands.Insert(new BrandModel { BrandName = "Pars" });
            Guid Second = Brands.Insert(new BrandModel { BrandName = "Arya" });
            Print("Two brands added:", Brands);

            Brands.Update(new BrandModel { GBrandId = First, BrandName = "Pars Khodro" });
            Print("First renamed:", Brands);

            // Only the key is filled in, which is all a delete needs here.
            Brands.Delete(new BrandModel { GBrandId = Second });
            Print("Second deleted:", Brands);

            // Receipts of 10 at 100 and 10 at 200, a sale of 5, then the month priced: the moving average gives 150.
            Guid Store = new InvBLL().Insert(new InvModel { InvName = "Main store", GAccID = Guid.NewGuid() });
            // Select is given a model holding just the key and returns the stored row, whose name
            // is printed.
            Console.WriteLine("Store added: " + new InvBLL().Select(new InvModel { GInvID = Store }).InvName);
            Guid Good = new KalaBLL().Insert(new KalaModel { KalaNo = "1001", KalaName = "Bolt" });
            Console.WriteLine("Good added: " + new KalaBLL().Select(new KalaModel { GKalaID = Good }).KalaName);
            // Each pass makes one receipt numbered "R" plus the price (R100, then R200) with one
            // line of 10 units; 10 × 100 + 10 × 200 = 3000 over 20 units is where the average of
            // 150 comes from.
            foreach (decimal Price in new[] { 100m, 200m })
                new ReceiptStockBLL().Insert(new ReceiptStockModel { ReceiptStockNo = "R" + Price, ReceiptStockDate = "1403/02/05", FinancialYear = 1403, GInvID = Store, ReciveKindCode = 1,
                    lstReceiptStockItem = { new ReceiptStockItemModel { GKalaID = Good, GInvId = Store, GroupID = 1, Quantityv1 = 10, UnitPrice = Price } } });
            // The nested initializer adds the line to the list the new model already holds rather
            // than assigning a new list; the returned key is later used to find this issue's
            // priced lines.
            Guid Order = new OrderStockBLL().Insert(new OrderStockModel { OrderStockNo = "1", OrderStockDate = "1403/02/10", FinancialYear = 1403, GInvID = Store, OrderKindCode = 1,
                lstOrderStockItems = { new OrderStockItemsModel { GKalaID = Good, GInvId = Store, GroupID = 1, Quantityv1 = 5 } } }, false, null, null, false);
            // E is only a short name for Guid.Empty, which fills the many key arguments below.
            Guid E = Guid.Empty;
            new AutoInvPricingBLL().CalculateInvPricing(true, "1403/02/01", "1403/02/31", 1403, "1403/12/30", E, Guid.NewGuid(), 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, 1, false);
            // The voucher lines are looked up by the issue's key, and their amounts are printed
            // rounded to whole numbers by the "0" format.
            foreach (SanadKalaEntity Row in new SanadKalaBLL().SelectAllByGOperID(Order))
                Console.WriteLine("Issue of " + Row.Sadere.ToString("0") + " priced at " + Row.UnitPrice.ToString("0") + ", total " + Row.TotalPrice.ToString("0"));
        }

        /// <summary>
        /// Prints the title and then every brand that SelectAll returns, one key and name per
        /// indented line.
        /// </summary>
        private static void Print(string Title, BrandBLL Brands)
        {
            Console.WriteLine(Title);
            foreach (BrandModel Brand in Brands.SelectAll())
                Console.WriteLine("  " + Brand.GBrandId + "  " + Brand.BrandName);
        }
    }
}
