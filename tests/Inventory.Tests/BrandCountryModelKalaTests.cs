/*
 * Tests the brand, country and goods-model lookups. For each one it adds a row, renames it, and
 * reads it through Select, SelectAll and SelectAllByDataSet. It then shows that Delete is refused
 * while a good refers to the row and succeeds once that good is gone. The goods are written
 * through KalaBLL, with the referring column set by name, and removed with raw SQL.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Shares the fixture database with the other Database collection classes, without parallel
    /// runs among them.
    /// </summary>
    [Collection("Database")]
    public class BrandCountryModelKalaTests
    {
        /// <summary>Writes a good that refers to Value in Column, as the goods screen would.</summary>
        private static void InsertKalaUsing(string Column, Guid Value)
        {
            KalaModel Kala = new KalaModel { KalaName = "k" };
            // Reflection sets the property named by Column, so Column must be a Guid property of
            // KalaModel. The same name is used as the table column in DeleteKalaUsing.
            typeof(KalaModel).GetProperty(Column).SetValue(Kala, Value);
            new KalaBLL().Insert(Kala);
        }

        private static void DeleteKalaUsing(string Column, Guid Value)
        {
            // Column is pasted into the SQL text while the value goes in as a parameter, so Column
            // must be a real column of Kala.
            DatabaseFixture.Scalar("DELETE FROM Kala WHERE " + Column + " = @Value", new SqlParameter("@Value", Value));
        }

        [Fact]
        public void BrandIsAddedReadListedRenamedAndDeletedOnlyWhenNoGoodUsesIt()
        {
            BrandBLL Bll = new BrandBLL();
            // The Guid suffix keeps each name distinct from the rows that other tests leave in the
            // shared database.
            Guid Id = Bll.Insert(new BrandModel { BrandName = "Brand " + Guid.NewGuid() });
            // A second brand shows that a delete removes only the brand it names.
            Guid Other = Bll.Insert(new BrandModel { BrandName = "Other " + Guid.NewGuid() });
            Assert.NotEqual(Guid.Empty, Id);

            Bll.Update(new BrandModel { GBrandId = Id, BrandName = "Renamed" });
            Assert.Equal("Renamed", Bll.Select(new BrandModel { GBrandId = Id }).BrandName);
            Assert.Equal("Renamed", Bll.SelectAll().Single(b => b.GBrandId == Id).BrandName);
            // The DataSet's first table carries a GBrandId column holding Guid values.
            Assert.Contains(Bll.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (Guid)r["GBrandId"] == Other);

            InsertKalaUsing("GBrandId", Id);
            // Delete reports through its bool: it returns false while a good refers to the brand,
            // and the brand stays listed.
            Assert.False(Bll.Delete(new BrandModel { GBrandId = Id }));
            Assert.Contains(Bll.SelectAll(), b => b.GBrandId == Id);

            DeleteKalaUsing("GBrandId", Id);
            // Once the referring good is gone, Delete returns true and only this brand leaves the
            // list.
            Assert.True(Bll.Delete(new BrandModel { GBrandId = Id }));
            Assert.DoesNotContain(Bll.SelectAll(), b => b.GBrandId == Id);
            Assert.Contains(Bll.SelectAll(), b => b.GBrandId == Other);
        }

        [Fact]
        public void CountryIsAddedReadListedRenamedAndDeletedOnlyWhenNoGoodUsesIt()
        {
            CountryBLL Bll = new CountryBLL();
            // Follows the brand pattern, but checks removal through Select, which returns null
            // once the country is deleted.
            Guid Id = Bll.Insert(new CountryModel { CountryName = "Country " + Guid.NewGuid() });

            Bll.Update(new CountryModel { GCountryId = Id, CountryName = "Renamed" });
            Assert.Equal("Renamed", Bll.Select(new CountryModel { GCountryId = Id }).CountryName);
            Assert.Contains(Bll.SelectAll(), c => c.GCountryId == Id);
            Assert.Contains(Bll.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (Guid)r["GCountryId"] == Id);

            InsertKalaUsing("GCountryId", Id);
            Assert.False(Bll.Delete(new CountryModel { GCountryId = Id }));
            Assert.NotNull(Bll.Select(new CountryModel { GCountryId = Id }));

            DeleteKalaUsing("GCountryId", Id);
            Assert.True(Bll.Delete(new CountryModel { GCountryId = Id }));
            Assert.Null(Bll.Select(new CountryModel { GCountryId = Id }));
        }

        [Fact]
        public void ModelKalaIsAddedReadListedRenamedAndDeletedOnlyWhenNoGoodUsesIt()
        {
            ModelKalaBLL Bll = new ModelKalaBLL();
            // Same pattern again for the goods model, with presence judged by Select being null or
            // not.
            Guid Id = Bll.Insert(new ModelKalaModel { ModelKalaName = "Model " + Guid.NewGuid() });

            Bll.Update(new ModelKalaModel { GModelKalaId = Id, ModelKalaName = "Renamed" });
            Assert.Equal("Renamed", Bll.Select(new ModelKalaModel { GModelKalaId = Id }).ModelKalaName);
            Assert.Contains(Bll.SelectAll(), m => m.GModelKalaId == Id);
            Assert.Contains(Bll.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (Guid)r["GModelKalaId"] == Id);

            InsertKalaUsing("GModelKalaId", Id);
            Assert.False(Bll.Delete(new ModelKalaModel { GModelKalaId = Id }));
            Assert.NotNull(Bll.Select(new ModelKalaModel { GModelKalaId = Id }));

            DeleteKalaUsing("GModelKalaId", Id);
            Assert.True(Bll.Delete(new ModelKalaModel { GModelKalaId = Id }));
            Assert.Null(Bll.Select(new ModelKalaModel { GModelKalaId = Id }));
        }
    }
}
