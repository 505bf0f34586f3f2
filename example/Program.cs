using System;
using System.Data.SqlClient;
using System.IO;
using Inventory.Business;
using Inventory.Entity;

namespace Example
{
    /// <summary>
    /// Starts the SQL Server stand-in, applies Schema.sql, then adds, lists, renames and deletes brands.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            int Port = SqlServerStandIn.StandIn.Start();
            string ConnectionString = "Data Source=127.0.0.1," + Port + ";Initial Catalog=Inventory;User ID=sa;Password=sa;Encrypt=false";
            Environment.SetEnvironmentVariable("DORSANEX_CONNECTION", ConnectionString);
            using (SqlConnection SqlCon = new SqlConnection(ConnectionString))
            using (SqlCommand Cmd = new SqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")), SqlCon))
            {
                SqlCon.Open();
                Cmd.ExecuteNonQuery();
            }

            BrandBLL Brands = new BrandBLL();
            Guid First = Brands.Insert(new BrandModel { BrandName = "Pars" });
            Guid Second = Brands.Insert(new BrandModel { BrandName = "Arya" });
            Print("Two brands added:", Brands);

            Brands.Update(new BrandModel { GBrandId = First, BrandName = "Pars Khodro" });
            Print("First renamed:", Brands);

            Brands.Delete(new BrandModel { GBrandId = Second });
            Print("Second deleted:", Brands);
        }

        private static void Print(string Title, BrandBLL Brands)
        {
            Console.WriteLine(Title);
            foreach (BrandModel Brand in Brands.SelectAll())
                Console.WriteLine("  " + Brand.GBrandId + "  " + Brand.BrandName);
        }
    }
}
