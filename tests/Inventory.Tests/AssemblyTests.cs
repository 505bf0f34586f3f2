using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DORSANEX.CommonLibrary;
using Inventory.Business;
using Inventory.Data;
using Inventory.Entity;
using JalnovoAccData;
using Xunit;

namespace Inventory.Tests
{
    [Collection("Database")]
    public class AssemblyTests
    {
        private const int Year = 1403;
        private const byte KalaConvert = 140;

        private static Guid NewKala(string KalaName)
        {
            Guid GKalaID = Guid.NewGuid();
            DatabaseFixture.Scalar("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, @No, @Name)",
                new SqlParameter("@Id", GKalaID), new SqlParameter("@No", GKalaID.ToString("N").Substring(0, 10)), new SqlParameter("@Name", KalaName));
            return GKalaID;
        }

        /// <summary>A store with a stock account, holding Quantity of the good from the start of the year.</summary>
        private static Guid NewInv(Guid GKalaID, decimal Quantity)
        {
            Guid GInvID = InvDAL.Insert(new InvModel { InvName = "Store " + GKalaID, GAccID = Guid.NewGuid() });
            new SanadKalaBLL().InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = GKalaID, Quantity = Quantity, UnitPrice = 100 } }, GInvID, Year);
            return GInvID;
        }

        /// <summary>The ledger rows of the assembly, as (good, in, out), all of kind KalaConvert.</summary>
        private static void AssertLedger(Guid GOperID, params (Guid, decimal, decimal)[] Rows)
        {
            List<SanadKalaEntity> Ledger = new SanadKalaBLL().SelectAllByGOperID(GOperID);
            Assert.All(Ledger, Row => Assert.Equal(KalaConvert, Row.OperKind));
            Assert.Equal(Rows.OrderBy(r => r.Item1), Ledger.Select(Row => (Row.GKalaID, Row.Varede, Row.Sadere)).OrderBy(r => r.Item1));
        }

        /// <summary>The voucher balances at Amount; 0 when there is none.</summary>
        private static void AssertVoucher(Guid GSanadID, decimal Amount)
        {
            List<JalnovoAccModel.SanadradModel> Lines = SanadradData.SelectAll(GSanadID, "");
            Assert.Equal(Amount, Lines.Sum(l => l.Debit));
            Assert.Equal(Amount, Lines.Sum(l => l.Credit));
        }

        [Fact]
        public void MontajIsAddedWithItsLedgerRowsAndVoucherThenReadListedEditedAndDeleted()
        {
            Guid Product = NewKala("Table"), Part = NewKala("Leg"), Inv = NewInv(Part, 10);
            MontajBLL Bll = new MontajBLL();
            List<ErrorEntity> Errors = new List<ErrorEntity>();
            MontajModel Montaj = new MontajModel { FinancialYear = Year, MontajNo = "1", MontajDate = "1403/02/01", OperKind = KalaConvert };
            Montaj.lstMontajProduct.Add(new MontajProductModel { GKalaID = Product, GInvID = Inv, Quantity = 2, TotalPrice = 800 });
            Montaj.lstMontajConsum.Add(new MontajConsumModel { GKalaID = Part, GInvID = Inv, Quantity = 8, TotalPrice = 800 });

            Guid Id = Bll.Insert(Montaj, ref Errors);
            Assert.Empty(Errors);
            AssertLedger(Id, (Product, 2, 0), (Part, 0, 8));
            MontajModel Read = Bll.Select(new MontajModel { GMontajID = Id });
            Assert.Equal((byte)KalaConvertStatus.EnterSanad, Read.StatusCode);
            Assert.Equal("Leg", Assert.Single(Read.lstMontajConsum).KalaName);
            Assert.Equal(2m, Assert.Single(Read.lstMontajProduct).Quantity);
            AssertVoucher(Read.GSanadID, 800);
            Assert.Contains(Bll.SelectAll(Year), m => m.GMontajID == Id);

            Read.lstMontajConsum[0].Quantity = 9;
            Read.lstMontajConsum[0].TotalPrice = 900;
            Read.lstMontajProduct[0].TotalPrice = 900;
            Bll.Update(Read, ref Errors);
            AssertLedger(Id, (Product, 2, 0), (Part, 0, 9));
            AssertVoucher(Read.GSanadID, 900);

            Bll.Delete(Read, ref Errors);
            Assert.Empty(Errors);
            Assert.DoesNotContain(Bll.SelectAll(Year), m => m.GMontajID == Id);
            AssertLedger(Id);
            Assert.Null(SanadData.Select(Read.GSanadID));
        }

        [Fact]
        public void MontajMadeFromAListOfGoodsConsumesTheirFormulasAndGoesWithItsOperation()
        {
            Guid Product = NewKala("Chair"), Part = NewKala("Seat"), Inv = NewInv(Part, 10), Oper = Guid.NewGuid();
            KalaFormulaDAL.Insert(Product, Part, Guid.Empty, 2);
            MontajBLL Bll = new MontajBLL();
            List<ErrorEntity> Errors = new List<ErrorEntity>();

            Guid Id = Bll.InsertMontajByKalaList(Oper, 150, "R-7", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = 3 } }, ref Errors, Guid.NewGuid(), Year);
            Assert.Empty(Errors);
            AssertLedger(Id, (Product, 3, 0), (Part, 0, 6));
            Assert.Equal("R-7", Bll.SelectAll(Year).Single(m => m.GMontajID == Id).MontajAtf);

            Bll.DeleteByOperKind(Oper, 150, ref Errors);
            Assert.Empty(Errors);
            AssertLedger(Id);
            Assert.DoesNotContain(Bll.SelectAll(Year), m => m.GMontajID == Id);
        }

        [Fact]
        public void MontajConsumingMoreThanTheStoreHoldsIsRefusedWithTheGoodsShort()
        {
            Guid Product = NewKala("Lamp"), Part = NewKala("Bulb"), Inv = NewInv(Part, 2);
            MontajModel Montaj = new MontajModel { FinancialYear = Year, MontajNo = "2", MontajDate = "1403/02/01" };
            Montaj.lstMontajProduct.Add(new MontajProductModel { GKalaID = Product, GInvID = Inv, Quantity = 1 });
            Montaj.lstMontajConsum.Add(new MontajConsumModel { GKalaID = Part, GInvID = Inv, Quantity = 3 });
            List<ErrorEntity> Errors = new List<ErrorEntity>();

            Assert.Equal(Guid.Empty, new MontajBLL().Insert(Montaj, ref Errors));
            ErrorEntity Error = Assert.Single(Errors);
            Assert.Equal("Bulb", Error.EName);
            Assert.Equal("Store " + Part, Error.EDesc);
            Assert.DoesNotContain(new MontajBLL().SelectAll(Year), m => m.GMontajID == Montaj.GMontajID);
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM SanadKala WHERE GKalaID = @Id", new SqlParameter("@Id", Product))));
        }

        [Fact]
        public void KalaAssemblyWithoutVoucherGetsOneWhenEditedAndIsListedReadAndDeleted()
        {
            Guid Product = NewKala("Desk"), Part = NewKala("Board"), Inv = NewInv(Part, 5);
            KalaAssemblyBLL Bll = new KalaAssemblyBLL();
            List<ErrorEntity> Errors = new List<ErrorEntity>();
            KalaAssemblyModel Assembly = new KalaAssemblyModel { FinancialYear = Year, KalaAssemblyNo = "3", KalaAssemblyDate = "1403/03/01", IsMontaj = true, StatusCode = 1 };
            Assembly.lstKalaAssemblyProduct.Add(new KalaAssemblyProductModel { GKalaID = Product, GInvID = Inv, Quantity = 1, TotalPrice = 500 });
            Assembly.lstKalaAssemblyConsum.Add(new KalaAssemblyConsumModel { GKalaID = Part, GInvID = Inv, Quantity = 5, TotalPrice = 500 });

            Guid Id = Bll.Insert(Assembly, ref Errors);
            AssertLedger(Id, (Product, 1, 0), (Part, 0, 5));
            KalaAssemblyModel Read = Bll.Select(new KalaAssemblyModel { GKalaAssemblyID = Id });
            Assert.Equal(Guid.Empty, Read.GSanadID);
            Assert.Equal("Desk", Assert.Single(Read.lstKalaAssemblyProduct).KalaName);

            Read.IsMontaj = false;
            Bll.Update(Read, ref Errors);
            Read = Bll.Select(Read);
            Assert.Equal((byte)6, Read.StatusCode);
            AssertVoucher(Read.GSanadID, 500);
            Assert.Equal("3", Bll.SelectAll(Year).Single(a => a.GKalaAssemblyID == Id).KalaAssemblyNo);

            Bll.Delete(Read, ref Errors);
            Assert.Empty(Errors);
            AssertLedger(Id);
            AssertVoucher(Read.GSanadID, 0);
            Assert.DoesNotContain(Bll.SelectAll(Year), a => a.GKalaAssemblyID == Id);
        }

        [Fact]
        public void KalaAssemblyMadeAgainByItsOperationIsRewrittenNotAddedToAndGoesWithIt()
        {
            Guid Product = NewKala("Shelf"), Part = NewKala("Bracket"), Inv = NewInv(Part, 20), Oper = Guid.NewGuid();
            KalaFormulaDAL.Insert(Product, Part, Guid.Empty, 4);
            KalaAssemblyBLL Bll = new KalaAssemblyBLL();
            List<ErrorEntity> Errors = new List<ErrorEntity>();
            Guid Make(decimal Amount) => Bll.InsertKalaAssemblyByKalaList(Oper, 151, "P-1", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = Amount } }, ref Errors, Guid.NewGuid(), Year);

            Guid Id = Make(2);
            Assert.Equal(Id, Make(3));
            Assert.Empty(Errors);
            AssertLedger(Id, (Product, 3, 0), (Part, 0, 12));
            Assert.Equal(12m, Assert.Single(Bll.Select(new KalaAssemblyModel { GKalaAssemblyID = Id }).lstKalaAssemblyConsum).Quantity);

            Bll.DeleteByOperKind(Oper, 151, ref Errors);
            AssertLedger(Id);
            Assert.DoesNotContain(Bll.SelectAll(Year), a => a.GKalaAssemblyID == Id);
        }

        [Fact]
        public void KalaAssemblyFromAListNeedingMoreThanTheStoreHoldsIsRefused()
        {
            Guid Product = NewKala("Bike"), Part = NewKala("Wheel"), Inv = NewInv(Part, 3);
            KalaFormulaDAL.Insert(Product, Part, Guid.Empty, 2);
            List<ErrorEntity> Errors = new List<ErrorEntity>();

            Guid Id = new KalaAssemblyBLL().InsertKalaAssemblyByKalaList(Guid.NewGuid(), 151, "P-2", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = 2 } }, ref Errors, Guid.NewGuid(), Year);
            Assert.Equal(Guid.Empty, Id);
            Assert.Equal("Wheel", Assert.Single(Errors).EName);
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM KalaAssemblyProduct WHERE GKalaID = @Id", new SqlParameter("@Id", Product))));
        }
    }
}
