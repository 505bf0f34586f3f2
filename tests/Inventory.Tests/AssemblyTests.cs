/*
 * Tests the goods-assembly business classes (MontajBLL and KalaAssemblyBLL) against a database
 * shared through DatabaseFixture: each test builds its own goods and store, then adds, reads,
 * edits and deletes an assembly, directly or through an operation (kind 150 or 151). Results are
 * checked in three places: the stock ledger rows under the assembly's id, the lines of its
 * accounting voucher, and the errors the business calls append to the shared Errors list. Every id
 * comes from a fresh Guid, so rows left by one test never match another test's queries.
 */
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
    /// <summary>
    /// Puts the class in the xUnit collection named "Database"; xUnit does not run tests of one
    /// collection in parallel.
    /// </summary>
    [Collection("Database")]
    public class AssemblyTests
    {
        /// <summary>
        /// Financial year passed to every insert and list query; the dates written as text start
        /// with the same year.
        /// </summary>
        private const int Year = 1403;
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test starts with an empty list;
        /// calls taking it by ref append to it, so errors accumulate and later assertions index
        /// into the whole list.
        /// </summary>
        private List<ErrorEntity> Errors = new List<ErrorEntity>();

        /// <summary>A good (Product) made of another (Part, named "Part"), FormulaAmount of it to one, and a store with a stock account holding Stock of the part from the start of the year.</summary>
        private static (Guid Product, Guid Part, Guid Inv) NewGoods(decimal Stock, decimal FormulaAmount = 0)
        {
            // Fresh Guids keep each test's goods apart; KalaNo takes the Guid's first ten hex
            // digits.
            Guid Product = Guid.NewGuid(), Part = Guid.NewGuid();
            foreach ((Guid Id, string Name) in new[] { (Product, "Product"), (Part, "Part") })
                DatabaseFixture.Scalar("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, @No, @Name)", new SqlParameter("@Id", Id), new SqlParameter("@No", Id.ToString("N").Substring(0, 10)), new SqlParameter("@Name", Name));
            // The store name embeds the part's Guid, which the refusal test compares against the
            // error's EDesc.
            Guid Inv = InvDAL.Insert(new InvModel { InvName = "Store " + Part, GAccID = Guid.NewGuid() });
            // Opening stock of the part only, at unit price 100; the product starts with none.
            new SanadKalaBLL().InsertInvKala(new List<InvKalaEntity> { new InvKalaEntity { GKalaID = Part, Quantity = Stock, UnitPrice = 100 } }, Inv, Year);
            // No formula when FormulaAmount is 0. With NewGoods(10, 2), three products made from a
            // list consume 3 × 2 = 6 parts.
            if (FormulaAmount > 0)
                KalaFormulaDAL.Insert(Product, Part, Guid.Empty, FormulaAmount);
            return (Product, Part, Inv);
        }

        /// <summary>The ledger rows of the assembly, as (good, in, out), all of kind KalaConvert.</summary>
        private static void AssertLedger(Guid GOperID, params (Guid, decimal, decimal)[] Rows)
        {
            // Both sides are ordered by good id, so ledger row order does not matter; passing no
            // rows asserts that nothing is left under GOperID.
            List<SanadKalaEntity> Ledger = new SanadKalaBLL().SelectAllByGOperID(GOperID);
            Assert.All(Ledger, Row => Assert.Equal((byte)Operation.KalaConvert, Row.OperKind));
            Assert.Equal(Rows.OrderBy(r => r.Item1), Ledger.Select(Row => (Row.GKalaID, Row.Varede, Row.Sadere)).OrderBy(r => r.Item1));
        }

        /// <summary>The voucher balances at Amount; 0 when there is none.</summary>
        private static void AssertVoucher(Guid GSanadID, decimal Amount)
        {
            // An empty sort expression orders lines by SanadradID; with no lines both sums are 0,
            // which is how AssertVoucher(…, 0) checks that a voucher is gone.
            List<JalnovoAccModel.SanadradModel> Lines = SanadradData.SelectAll(GSanadID, "");
            Assert.Equal(Amount, Lines.Sum(l => l.Debit));
            Assert.Equal(Amount, Lines.Sum(l => l.Credit));
        }

        [Fact]
        public void MontajIsAddedWithItsLedgerRowsAndVoucherThenReadListedEditedAndDeleted()
        {
            // Ten parts in stock; the assembly below turns 8 of them into 2 products, both valued
            // at 800.
            var (Product, Part, Inv) = NewGoods(10);
            MontajBLL Bll = new MontajBLL();
            MontajModel Montaj = new MontajModel { FinancialYear = Year, MontajNo = "1", MontajDate = "1403/02/01" };
            Montaj.lstMontajProduct.Add(new MontajProductModel { GKalaID = Product, GInvID = Inv, Quantity = 2, TotalPrice = 800 });
            Montaj.lstMontajConsum.Add(new MontajConsumModel { GKalaID = Part, GInvID = Inv, Quantity = 8, TotalPrice = 800 });

            Guid Id = Bll.Insert(Montaj, ref Errors);
            Assert.Empty(Errors);
            // The product comes in (Varede 2) and the part goes out (Sadere 8).
            AssertLedger(Id, (Product, 2, 0), (Part, 0, 8));
            MontajModel Read = Bll.Select(new MontajModel { GMontajID = Id });
            Assert.Equal((byte)KalaConvertStatus.EnterSanad, Read.StatusCode);
            Assert.Equal("Part", Assert.Single(Read.lstMontajConsum).KalaName);
            Assert.Equal(2m, Assert.Single(Read.lstMontajProduct).Quantity);
            AssertVoucher(Read.GSanadID, 800);
            Assert.Contains(Bll.SelectAll(Year), m => m.GMontajID == Id);

            // Raising the consumption to 9 still fits the 10 in stock; the prices move to 900 so
            // the voucher follows.
            Read.lstMontajConsum[0].Quantity = 9;
            Read.lstMontajConsum[0].TotalPrice = 900;
            Read.lstMontajProduct[0].TotalPrice = 900;
            Bll.Update(Read, ref Errors);
            AssertLedger(Id, (Product, 2, 0), (Part, 0, 9));
            AssertVoucher(Read.GSanadID, 900);

            Bll.Delete(Read, ref Errors);
            Assert.Empty(Errors);
            Assert.DoesNotContain(Bll.SelectAll(Year), m => m.GMontajID == Id);
            // Deleting removes the ledger rows and the voucher row as well as the assembly.
            AssertLedger(Id);
            Assert.Null(SanadData.Select(Read.GSanadID));
        }

        [Fact]
        public void MontajMadeFromAListOfGoodsConsumesTheirFormulasAndGoesWithItsOperation()
        {
            var (Product, Part, Inv) = NewGoods(10, 2);
            Guid Oper = Guid.NewGuid();
            MontajBLL Bll = new MontajBLL();

            // Amount 3 with a formula of 2 parts per product gives 3 in and 6 out; "R-7" is stored
            // as MontajAtf.
            Guid Id = Bll.InsertMontajByKalaList(Oper, 150, "R-7", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = 3 } }, ref Errors, Guid.NewGuid(), Year);
            Assert.Empty(Errors);
            AssertLedger(Id, (Product, 3, 0), (Part, 0, 6));
            Assert.Equal("R-7", Bll.SelectAll(Year).Single(m => m.GMontajID == Id).MontajAtf);

            Bll.DeleteByOperKind(Oper, 150, ref Errors);
            Assert.Empty(Errors);
            AssertLedger(Id);
            Assert.DoesNotContain(Bll.SelectAll(Year), m => m.GMontajID == Id);
            // A second delete by the same operation finds nothing and adds no error.
            Bll.DeleteByOperKind(Oper, 150, ref Errors);
            Assert.Empty(Errors);
        }

        [Fact]
        public void MontajConsumingMoreThanTheStoreHoldsIsRefusedWithTheGoodsShort()
        {
            // Only 2 parts in stock against 3 asked for, so the insert must fail.
            var (Product, Part, Inv) = NewGoods(2);
            MontajModel Montaj = new MontajModel { FinancialYear = Year, MontajNo = "2", MontajDate = "1403/02/01" };
            Montaj.lstMontajProduct.Add(new MontajProductModel { GKalaID = Product, GInvID = Inv, Quantity = 1 });
            Montaj.lstMontajConsum.Add(new MontajConsumModel { GKalaID = Part, GInvID = Inv, Quantity = 3 });

            // Refusal returns Guid.Empty and one error naming the short good and its store.
            Assert.Equal(Guid.Empty, new MontajBLL().Insert(Montaj, ref Errors));
            ErrorEntity Error = Assert.Single(Errors);
            Assert.Equal("Part", Error.EName);
            Assert.Equal("Store " + Part, Error.EDesc);
            Assert.DoesNotContain(new MontajBLL().SelectAll(Year), m => m.GMontajID == Montaj.GMontajID);
            // Nothing is written for a refused assembly, not even the product's ledger row.
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM SanadKala WHERE GKalaID = @Id", new SqlParameter("@Id", Product))));
        }

        [Fact]
        public void KalaAssemblyWithoutVoucherGetsOneWhenEditedAndIsListedReadAndDeleted()
        {
            var (Product, Part, Inv) = NewGoods(5);
            KalaAssemblyBLL Bll = new KalaAssemblyBLL();
            // Made with IsMontaj true, this assembly gets no voucher (GSanadID stays empty).
            KalaAssemblyModel Assembly = new KalaAssemblyModel { FinancialYear = Year, KalaAssemblyNo = "3", KalaAssemblyDate = "1403/03/01", IsMontaj = true, StatusCode = 1 };
            Assembly.lstKalaAssemblyProduct.Add(new KalaAssemblyProductModel { GKalaID = Product, GInvID = Inv, Quantity = 1, TotalPrice = 500 });
            Assembly.lstKalaAssemblyConsum.Add(new KalaAssemblyConsumModel { GKalaID = Part, GInvID = Inv, Quantity = 5, TotalPrice = 500 });

            Guid Id = Bll.Insert(Assembly, ref Errors);
            AssertLedger(Id, (Product, 1, 0), (Part, 0, 5));
            KalaAssemblyModel Read = Bll.Select(new KalaAssemblyModel { GKalaAssemblyID = Id });
            Assert.Equal(Guid.Empty, Read.GSanadID);
            Assert.Equal("Product", Assert.Single(Read.lstKalaAssemblyProduct).KalaName);

            // Clearing IsMontaj and saving creates the voucher: status becomes 6 and the voucher
            // balances at 500.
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
            // Stock 20 and 4 parts per product, so 3 products need 12 parts.
            var (Product, Part, Inv) = NewGoods(20, 4);
            Guid Oper = Guid.NewGuid();
            KalaAssemblyBLL Bll = new KalaAssemblyBLL();
            Guid Make(decimal Amount) => Bll.InsertKalaAssemblyByKalaList(Oper, 151, "P-1", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = Amount } }, ref Errors, Guid.NewGuid(), Year);

            Guid Id = Make(2);
            // A second make under the same operation returns the same id and replaces the rows:
            // the ledger shows 3 in and 12 out, not 2 + 3 products.
            Assert.Equal(Id, Make(3));
            Assert.Empty(Errors);
            AssertLedger(Id, (Product, 3, 0), (Part, 0, 12));
            Assert.Equal(12m, Assert.Single(Bll.Select(new KalaAssemblyModel { GKalaAssemblyID = Id }).lstKalaAssemblyConsum).Quantity);

            Bll.DeleteByOperKind(Oper, 151, ref Errors);
            AssertLedger(Id);
            Assert.DoesNotContain(Bll.SelectAll(Year), a => a.GKalaAssemblyID == Id);
            Bll.DeleteByOperKind(Oper, 151, ref Errors);
            Assert.Empty(Errors);
        }

        [Fact]
        public void MontajWhoseProductWasUsedOrWhosePartRunsShortIsNotEditedOrDeletedByItsOperation()
        {
            // After the operation's assembly, the store holds 3 products and 4 of the 10 parts.
            var (Product, Part, Inv) = NewGoods(10, 2);
            Guid Oper = Guid.NewGuid();
            MontajBLL Bll = new MontajBLL();
            Guid Id = Bll.InsertMontajByKalaList(Oper, 150, "R-8", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = 3 } }, ref Errors, Guid.NewGuid(), Year);
            // This user assembly consumes 2 of the 3 products just made.
            MontajModel User = new MontajModel { FinancialYear = Year, MontajNo = "5", MontajDate = AHelper.ToShamsi(DateTime.Now), IsMontaj = true };
            User.lstMontajConsum.Add(new MontajConsumModel { GKalaID = Product, GInvID = Inv, Quantity = 2 });
            Bll.Insert(User, ref Errors);
            Assert.Empty(Errors);

            MontajModel Read = Bll.Select(new MontajModel { GMontajID = Id });
            // Dropping the product to 1 would leave fewer than the 2 already used, and 11 parts
            // exceed the 10 held, so the edit yields one error for each good.
            Read.lstMontajProduct[0].Quantity = 1;
            Read.lstMontajConsum[0].Quantity = 11;
            Bll.Update(Read, ref Errors);
            Assert.Equal(new[] { "Part", "Product" }, Errors.Select(e => e.EName).OrderBy(n => n));
            Bll.DeleteByOperKind(Oper, 150, ref Errors);
            // Deleting by the operation would take back all 3 products, 2 of which are used, so it
            // adds a third "Product" error; the ledger stays as first written.
            Assert.Equal("Product", Errors[2].EName);
            AssertLedger(Id, (Product, 3, 0), (Part, 0, 6));
        }

        [Fact]
        public void KalaAssemblyWhoseProductWasUsedOrWhosePartRunsShortIsNotEditedOrDeletedByItsOperation()
        {
            var (Product, Part, Inv) = NewGoods(10, 2);
            Guid Oper = Guid.NewGuid();
            KalaAssemblyBLL Bll = new KalaAssemblyBLL();
            Guid Id = Bll.InsertKalaAssemblyByKalaList(Oper, 151, "P-3", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = 3 } }, ref Errors, Guid.NewGuid(), Year);
            KalaAssemblyModel User = new KalaAssemblyModel { FinancialYear = Year, KalaAssemblyNo = "4", KalaAssemblyDate = AHelper.ToShamsi(DateTime.Now), IsMontaj = true };
            User.lstKalaAssemblyConsum.Add(new KalaAssemblyConsumModel { GKalaID = Product, GInvID = Inv, Quantity = 2 });
            Bll.Insert(User, ref Errors);
            Assert.Empty(Errors);

            KalaAssemblyModel Read = Bll.Select(new KalaAssemblyModel { GKalaAssemblyID = Id });
            Read.lstKalaAssemblyProduct[0].Quantity = 1;
            Read.lstKalaAssemblyConsum[0].Quantity = 11;
            Bll.Update(Read, ref Errors);
            Assert.Equal(new[] { "Part", "Product" }, Errors.Select(e => e.EName).OrderBy(n => n));
            Bll.DeleteByOperKind(Oper, 151, ref Errors);
            Assert.Equal("Product", Errors[2].EName);
            AssertLedger(Id, (Product, 3, 0), (Part, 0, 6));
        }

        [Fact]
        public void KalaAssemblyFromAListNeedingMoreThanTheStoreHoldsIsRefused()
        {
            var (Product, Part, Inv) = NewGoods(3, 2);

            // Two products at 2 parts each need 4 parts, but the store holds 3.
            Guid Id = new KalaAssemblyBLL().InsertKalaAssemblyByKalaList(Guid.NewGuid(), 151, "P-2", new List<KalaEntitywithInv> { new KalaEntitywithInv { GKalaID = Product, GInvID = Inv, Amount = 2 } }, ref Errors, Guid.NewGuid(), Year);
            Assert.Equal(Guid.Empty, Id);
            Assert.Equal("Part", Assert.Single(Errors).EName);
            // The refused assembly leaves no product line behind.
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM KalaAssemblyProduct WHERE GKalaID = @Id", new SqlParameter("@Id", Product))));
        }
    }
}
