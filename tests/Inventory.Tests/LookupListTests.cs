/*
 * Exercises the business classes behind small lookup lists against a live database, one test per
 * list. Most tests follow the same cycle: insert through the class, read back with Select or
 * SelectAll, update, then delete and confirm the row is gone. Keys returned by Insert are reused
 * to find the row again, and some tests compare a second row to show an edit or delete touched
 * only its target. Names and company ids get a new Guid where a test needs its own values, and one
 * test relies on fixed rows already in the database.
 */
using System;
using System.Data;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// xUnit runs test classes of the same collection one after another, so these tests never
    /// interleave with other database tests in the collection.
    /// </summary>
    [Collection("Database")]
    public class LookupListTests
    {
        [Fact]
        public void KalaUnitIsAddedListedRenamedAndDeleted()
        {
            KalaUnit Bll = new KalaUnit();
            // Insert returns the new row's long key. A second row is added so that later asserts
            // can show the update and delete reached only the first row.
            long Id = Bll.Insert(new KalaUnitEntity { KalaUnitName = "Kg" });
            long Other = Bll.Insert(new KalaUnitEntity { KalaUnitName = "Box" });
            Assert.NotEqual(Id, Other);

            // Update finds the row by ID. Single also fails if SelectAll lists the id twice, so
            // the rename must not duplicate the row.
            Bll.Update(new KalaUnitEntity { ID = Id, KalaUnitName = "Kilogram" });
            Assert.Equal("Kilogram", Bll.SelectAll().Single(u => u.ID == Id).KalaUnitName);

            Bll.Delete(Id);
            Assert.DoesNotContain(Bll.SelectAll(), u => u.ID == Id);
            // The untouched row still reads "Box", so neither the rename nor the delete spilled
            // over onto it.
            Assert.Equal("Box", Bll.SelectAll().Single(u => u.ID == Other).KalaUnitName);
        }

        [Fact]
        public void OrganizationUnitIsAddedListedRenamedAndDeleted()
        {
            OrganizationUnits Bll = new OrganizationUnits();
            // This is the same cycle as the unit test above, but this class returns int keys.
            int Id = Bll.Insert(new OrganizationUnitsEntity { OrganizationUnitsName = "Sales" });
            int Other = Bll.Insert(new OrganizationUnitsEntity { OrganizationUnitsName = "Store" });
            Assert.NotEqual(Id, Other);

            Bll.Update(new OrganizationUnitsEntity { ID = Id, OrganizationUnitsName = "Marketing" });
            Assert.Equal("Marketing", Bll.SelectAll().Single(u => u.ID == Id).OrganizationUnitsName);

            Bll.Delete(Id);
            Assert.DoesNotContain(Bll.SelectAll(), u => u.ID == Id);
            // Only presence is checked here: the surviving row's name is not compared.
            Assert.Contains(Bll.SelectAll(), u => u.ID == Other);
        }

        [Fact]
        public void VarietyIsAddedReadListedRenamedAndDeletedOnlyWhenNoGoodUsesIt()
        {
            VarietyBLL Bll = new VarietyBLL();
            // A new Guid in the name gives each run a name of its own. The Guid.Empty check shows
            // Insert produced a key.
            Guid Id = Bll.Insert(new VarietyModel { VarietyName = "Variety " + Guid.NewGuid() });
            Assert.NotEqual(Guid.Empty, Id);

            Bll.Update(new VarietyModel { GVarietyId = Id, VarietyName = "Renamed" });
            Assert.Equal("Renamed", Bll.Select(new VarietyModel { GVarietyId = Id }).VarietyName);
            Assert.Contains(Bll.SelectAll(), v => v.GVarietyId == Id);
            // SelectAllByDataSet must return the row in its first table, with a GVarietyId column
            // that unboxes to Guid; a column of any other type makes the cast throw.
            Assert.Contains(Bll.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["GVarietyId"] == Id);

            // A good is inserted that refers to the variety. While it exists, Delete returns false
            // and the variety can still be read.
            Guid GKalaID = new KalaBLL().Insert(new KalaModel { KalaName = "k", GVarietyId = Id });
            Assert.False(Bll.Delete(new VarietyModel { GVarietyId = Id }));
            Assert.NotNull(Bll.Select(new VarietyModel { GVarietyId = Id }));

            // Once the referring good is deleted, Delete returns true and Select returns null for
            // that key.
            new KalaBLL().Delete(new KalaModel { GKalaID = GKalaID });
            Assert.True(Bll.Delete(new VarietyModel { GVarietyId = Id }));
            Assert.Null(Bll.Select(new VarietyModel { GVarietyId = Id }));
        }

        [Fact]
        public void KalaQualityIsAddedReadListedEditedAndDeleted()
        {
            KalaQualityBLL Bll = new KalaQualityBLL();
            Guid Company = Guid.NewGuid();
            // The company Guid is kept so the read-back can be compared against the value that was
            // written.
            Guid Id = Bll.Insert(new KalaQualityModel { QualityDesc = "Grade A", GCompanyID = Company });

            KalaQualityModel Read = Bll.Select(new KalaQualityModel { GQualityCode = Id });
            Assert.Equal("Grade A", Read.QualityDesc);
            Assert.Equal(Company, Read.GCompanyID);

            Bll.Update(new KalaQualityModel { GQualityCode = Id, QualityDesc = "Grade B", GCompanyID = Company });
            Assert.Equal("Grade B", Bll.SelectAll().Single(q => q.GQualityCode == Id).QualityDesc);

            Bll.Delete(new KalaQualityModel { GQualityCode = Id });
            // Select returns null for a deleted key rather than throwing.
            Assert.Null(Bll.Select(new KalaQualityModel { GQualityCode = Id }));
        }

        [Fact]
        public void ServiceInfoIsAddedReadListedEditedAndDeleted()
        {
            ServiceInfoBLL Bll = new ServiceInfoBLL();
            ServiceInfoModel Service = new ServiceInfoModel { GCompanyID = Guid.NewGuid(), GSubDetailID = Guid.NewGuid(), ServiceCode = "S1",
                ServiceName = "Repair", vahed1 = "Hour", Price = 1250.5m, ServiceDesc = "On site" };
            // The returned key is written into the same model, so that one object then drives
            // Select, Update and Delete.
            Service.GServiceID = Bll.Insert(Service);

            ServiceInfoModel Read = Bll.Select(Service);
            Assert.Equal(Service.GSubDetailID, Read.GSubDetailID);
            // The tuple compares all five fields in one assert. Its 1250.5m entry checks that the
            // fractional part of the price survives the round trip.
            Assert.Equal(("S1", "Repair", "Hour", 1250.5m, "On site"), (Read.ServiceCode, Read.ServiceName, Read.vahed1, Read.Price, Read.ServiceDesc));

            Service.ServiceName = "Install";
            Service.Price = 300m;
            // Only the name and price change before this Update; the read-back checks just those
            // two fields.
            Bll.Update(Service);
            Read = Bll.SelectAll().Single(s => s.GServiceID == Service.GServiceID);
            Assert.Equal(("Install", 300m), (Read.ServiceName, Read.Price));

            Bll.Delete(Service);
            Assert.Null(Bll.Select(Service));
        }

        [Fact]
        public void TaxVatRateIsAddedReadListedEditedAndDeleted()
        {
            TaxVatBLL Bll = new TaxVatBLL();
            // The sums passed in match their parts (3 + 6 = 9 here, 4 + 5.5 = 9.5 on update). The
            // test therefore cannot tell whether SumPercent is stored as given or computed.
            TaxVatModel Rate = new TaxVatModel { TaxPercent = 3m, VatPercent = 6m, SumPercent = 9m };
            Guid Id = Bll.Insert(Rate);
            Assert.Equal(9m, Bll.Select(new TaxVatModel { GInvTaxVatId = Id }).SumPercent);

            Bll.Update(new TaxVatModel { GInvTaxVatId = Id, TaxPercent = 4m, VatPercent = 5.5m, SumPercent = 9.5m });
            TaxVatModel Read = Bll.SelectAll().Single(t => t.GInvTaxVatId == Id);
            Assert.Equal((4m, 5.5m, 9.5m), (Read.TaxPercent, Read.VatPercent, Read.SumPercent));

            Bll.Delete(new TaxVatModel { GInvTaxVatId = Id });
            Assert.Null(Bll.Select(new TaxVatModel { GInvTaxVatId = Id }));
        }

        [Fact]
        public void CountingTypeIsAddedAndListed()
        {
            CountingTypeBLL Bll = new CountingTypeBLL();
            string Title = "Yearly " + Guid.NewGuid();
            // This list is only inserted and listed; no delete runs, so each run leaves its row
            // behind. The new Guid in the title keeps each run's title distinct.
            Guid Id = Bll.Insert(new CountingTypeModel { CountingTypeCode = 3, CountingTypeTitle = Title, GCompanyID = Guid.NewGuid() });

            CountingTypeModel Read = Bll.SelectAll().Single(c => c.GCountingTypeID == Id);
            Assert.Equal((3, Title), (Read.CountingTypeCode, Read.CountingTypeTitle));
        }

        [Fact]
        public void StockOrderKindIsAddedReadAndListed()
        {
            StockOrderKindBLL Bll = new StockOrderKindBLL();
            Guid GAccID = Guid.NewGuid();
            Guid Id = Bll.Insert(new StockOrderKindModel { OrderKindName = "Consumption", GCompanyID = Guid.NewGuid(), GAccID = GAccID });

            // The key of a stock order kind is OrderKindCode, and Select needs only that field
            // set.
            StockOrderKindModel Read = Bll.Select(new StockOrderKindModel { OrderKindCode = Id });
            Assert.Equal(("Consumption", GAccID), (Read.OrderKindName, Read.GAccID));
            Assert.Contains(Bll.SelectAll(), k => k.OrderKindCode == Id);
        }

        [Fact]
        public void StockRecOrd2DetailIsAddedReadListedEditedAndDeleted()
        {
            StockRecOrd2DetailBLL Bll = new StockRecOrd2DetailBLL();
            StockRecOrd2DetailModel Link = new StockRecOrd2DetailModel { GCompanyID = Guid.NewGuid(), GDetailID = Guid.NewGuid(),
                GOrderKindCode = Guid.NewGuid(), GAccID = Guid.NewGuid(), RecOrdKind = 2, OrderKindCode = 10 };
            // Insert's key goes into GStockRecOrd2DetailID, which Select, Update and Delete then
            // use.
            Link.GStockRecOrd2DetailID = Bll.Insert(Link);

            StockRecOrd2DetailModel Read = Bll.Select(Link);
            // The (byte)2 cast makes the expected tuple's element types match RecOrdKind's byte.
            // Without it, an int element would make the two tuples different types and
            // Assert.Equal would not match them.
            Assert.Equal((Link.GDetailID, Link.GOrderKindCode, Link.GAccID, (byte)2, 10), (Read.GDetailID, Read.GOrderKindCode, Read.GAccID, Read.RecOrdKind, Read.OrderKindCode));

            Link.RecOrdKind = 1;
            Link.OrderKindCode = 0;
            Link.ReciveKindCode = 7;
            Link.GReciveKindCode = Guid.NewGuid();
            // RecOrdKind moves from 2 to 1 and the receive-side codes are filled. Only RecOrdKind
            // and those receive fields are checked after the update.
            Bll.Update(Link);
            Read = Bll.SelectAll().Single(l => l.GStockRecOrd2DetailID == Link.GStockRecOrd2DetailID);
            Assert.Equal(((byte)1, 7, Link.GReciveKindCode), (Read.RecOrdKind, Read.ReciveKindCode, Read.GReciveKindCode));

            Bll.Delete(Link);
            Assert.Null(Bll.Select(Link));
        }

        [Fact]
        public void FixedListsOfReceiveKindsFinalStatusesAndBillTypesAreListed()
        {
            // These lists are only read: the test expects a receive kind with code 7 and a final
            // status with code 6 to exist already in the database.
            Assert.Contains(new StockReciveKindBLL().SelectAll(), k => k.ReciveKindCode == 7);
            Assert.Contains(new FinalStatusBLL().SelectAll(), s => s.Code == 6);
            // FinalStatusBLL.Select finds a row by Code, and that row's name must not be empty.
            Assert.NotEmpty(new FinalStatusBLL().Select(new FinalStatusModel { Code = 6 }).FinalStatusName);
            Assert.NotEmpty(new BillStockTypeBLL().SelectAll());
        }

        [Fact]
        public void GroupKalaLenghtIsInsertedReadListedAndUpdated()
        {
            GroupKalaLenghtBLL Bll = new GroupKalaLenghtBLL();
            GroupKalaLenghtModel Layout = new GroupKalaLenghtModel { GroupKala1 = 2, GroupKala2 = 3, GroupKala3 = 2, SerialLength = 4,
                BarcodeLenght = 13, BarcodeType = 1, SerialStandard = true, KalaSerialCount = 5, KalaNameGroup = true, KalaName1 = true, GCompanyID = Guid.NewGuid() };
            // GroupKala4 and LeftKalaSerial are left at their defaults (0 and false), and the
            // read-back confirms those defaults are stored.
            Layout.Id = Bll.Insert(Layout);

            GroupKalaLenghtModel Read = Bll.Select(Layout);
            // The expected array is byte[], compared element by element in this order: GroupKala1
            // to GroupKala4, then SerialLength, then BarcodeLenght.
            Assert.Equal(new byte[] { 2, 3, 2, 0, 4, 13 }, new[] { Read.GroupKala1, Read.GroupKala2, Read.GroupKala3, Read.GroupKala4, Read.SerialLength, Read.BarcodeLenght });
            Assert.Equal((true, true, true, false, Layout.GCompanyID), (Read.SerialStandard, Read.KalaNameGroup, Read.KalaName1, Read.LeftKalaSerial, Read.GCompanyID));

            Layout.GroupKala4 = 3;
            Layout.LeftKalaSerial = true;
            Layout.KalaName1 = false;
            // The update sets the fourth group length and flips two flags, and the read-back
            // checks all three.
            Bll.Update(Layout);
            Read = Bll.SelectAll().Single(g => g.Id == Layout.Id);
            Assert.Equal(((byte)3, true, false), (Read.GroupKala4, Read.LeftKalaSerial, Read.KalaName1));
        }
    }
}
