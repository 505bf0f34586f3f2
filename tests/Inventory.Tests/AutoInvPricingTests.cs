/*
 * Runs the inventory pricing of AutoInvPricingBLL and AutoInvPricingBLL_New against the database
 * and checks the cost they write on order ledger rows and the month's voucher. xUnit builds a new
 * instance per test, so each test gets its own random year, good, store, store account and cost
 * account, and the constructor stores the good and the store first. Tests receive stock and issue
 * orders through the stock business classes and run one pricing entry point. They then read the
 * ledger row with Price and the voucher with MonthVoucher, and compare the voucher with
 * CostVoucher. Most scenarios rest on receipts of 10 at 100 and 10 at 200, followed by a sale of
 * 5.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BuyAndSale.Entity;
using DORSANEX.CommonLibrary;
using DORSANEX.CommonLibrary.RegistryReader;
using Inventory.Business;
using Inventory.Entity;
using JalnovoAccData;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Sharing the Database collection keeps these tests from running at the same time as the
    /// attribute tests.
    /// </summary>
    [Collection("Database")]
    public class AutoInvPricingTests
    {
        /// <summary>A year of its own, so that the month's voucher holds only this test's operations.</summary>
        private readonly int Year = 2000 + new Random().Next(7000);
        /// <summary>
        /// Cogs is not inserted anywhere here; it is only passed to pricing as the account to
        /// debit. InvAcc is the store's account and is credited in each expected voucher.
        /// </summary>
        private readonly Guid Good = Guid.NewGuid(), Inv = Guid.NewGuid(), InvAcc = Guid.NewGuid(), Cogs = Guid.NewGuid();
        private readonly AutoInvPricingBLL Bll = new AutoInvPricingBLL();
        private readonly AutoInvPricingBLL_New BllNew = new AutoInvPricingBLL_New();

        public AutoInvPricingTests()
        {
            // The good gets the number P plus the year, and the store is named store with InvAcc
            // as its account; pricing errors report these two texts, so tests compare against
            // them.
            DatabaseFixture.Scalar("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Good, @No, 'kala'); INSERT INTO Inv (GInvID, InvName, GAccID) VALUES (@Inv, 'store', @Acc)",
                new SqlParameter("@Good", Good), new SqlParameter("@No", "P" + Year), new SqlParameter("@Inv", Inv), new SqlParameter("@Acc", InvAcc));
        }

        private string Date(string MonthDay)
        {
            // Prefixes the test's year to a month/day text, giving the form every date argument
            // below uses.
            return Year + "/" + MonthDay;
        }

        private void Receive(string MonthDay, decimal Quantity, decimal UnitPrice)
        {
            // The braces add one item of the good to the list ReceiptStockModel already holds; the
            // item's UnitPrice is the cost that pricing averages.
            new ReceiptStockBLL().Insert(new ReceiptStockModel { ReceiptStockNo = "R", ReceiptStockDate = Date(MonthDay), FinancialYear = Year, GInvID = Inv, ReciveKindCode = 1,
                lstReceiptStockItem = { new ReceiptStockItemModel { GKalaID = Good, GInvId = Inv, GroupID = 1, Quantityv1 = Quantity, UnitPrice = UnitPrice } } });
        }

        /// <summary>An order of the good, a sale (kind 1) unless told; returns its key.</summary>
        private Guid Issue(string MonthDay, decimal Quantity, int Kind = 1)
        {
            // The order's UnitPrice of 999 is its own selling price. The ledger row read by Price
            // is expected to hold the computed cost instead, so 999 never shows up in an
            // assertion.
            OrderStockModel Order = new OrderStockModel { OrderStockNo = "O", OrderStockDate = Date(MonthDay), FinancialYear = Year, GInvID = Inv, OrderKindCode = Kind,
                lstOrderStockItems = { new OrderStockItemsModel { GKalaID = Good, GInvId = Inv, GroupID = 1, Quantityv1 = Quantity, UnitPrice = 999, TotalPrice = 999 * Quantity } } };
            // The returned key is the order key that Price looks ledger rows up by.
            return new OrderStockBLL().Insert(Order, false, null, null, false);
        }

        /// <summary>The unit and total price of the order's ledger row.</summary>
        private (decimal, decimal) Price(Guid Order)
        {
            // Single throws unless the order has exactly one ledger row, so each order here must
            // produce one.
            SanadKalaEntity Row = new SanadKalaBLL().SelectAllByGOperID(Order).Single();
            return (Row.UnitPrice, Row.TotalPrice);
        }

        /// <summary>The month's pricing voucher, as "account debit credit" lines; empty when there is none.</summary>
        private string[] MonthVoucher(string MonthEnd)
        {
            // The voucher key is found by year and month-end text; no row means pricing posted
            // nothing for that month.
            object Sanad = DatabaseFixture.Scalar("SELECT GSanadID FROM YearMonthSanad WHERE FinancialYear = @Year AND SanadDate = @Date", new SqlParameter("@Year", Year), new SqlParameter("@Date", Date(MonthEnd)));
            if (Sanad == null)
                return new string[0];
            // Amounts are printed with the 0 format and the lines sorted, so the comparison
            // ignores line order and decimal places.
            return SanadradData.SelectAll((Guid)Sanad, "").Select(l => l.GAccID + " " + l.Debit.ToString("0") + " " + l.Credit.ToString("0")).OrderBy(l => l).ToArray();
        }

        private string[] CostVoucher(decimal Amount)
        {
            // Cogs is debited and the store account credited by the same amount, sorted the same
            // way as MonthVoucher. Amount uses default formatting, so callers pass whole amounts
            // to match the 0 format on the other side.
            return new[] { Cogs + " " + Amount + " 0", InvAcc + " 0 " + Amount }.OrderBy(l => l).ToArray();
        }

        /// <summary>Receipts of 10 at 100 and 10 at 200, then a sale of 5: the moving average is 150.</summary>
        private Guid ReceiveTwiceAndIssueFive()
        {
            // The average cost is (10 × 100 + 10 × 200) / 20 = 3000 / 20 = 150, so the sale of 5
            // costs 750.
            Receive("02/03", 10, 100);
            Receive("02/05", 10, 200);
            return Issue("02/10", 5);
        }

        private List<ErrorEntity> PriceRange(bool DeleteOldPricing)
        {
            Guid E = Guid.Empty;
            // Every account slot except Cogs is Guid.Empty and every numeric option 0, so the cost
            // account is the only one set; DeleteOldPricing goes in as the first argument.
            return Bll.CalculateInvPricing(DeleteOldPricing, Date("02/01"), Date("02/31"), Year, Date("12/29"), E, Cogs, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, 1, false);
        }

        private void BuildVouchers(string OperDate, string DatabaseName = "")
        {
            Guid E = Guid.Empty;
            // Used after pricing to post the month's voucher; DatabaseName, empty by default, lets
            // a test aim the call at another database.
            Bll.CalculateInvPricingSanad(Year, Date(OperDate), Date("12/29"), E, E, Cogs, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, DatabaseName);
        }

        private void BuildVouchersNew(string OperDate, string DatabaseName = "")
        {
            Guid E = Guid.Empty;
            // The same call as BuildVouchers, made on the second class.
            BllNew.CalculateInvPricingSanad(Year, Date(OperDate), Date("12/29"), E, E, Cogs, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, DatabaseName);
        }

        private List<ErrorEntity> PriceRangeNew()
        {
            Guid E = Guid.Empty;
            // Range pricing on the second class, always with the clearing flag set.
            return BllNew.CalculateInvPricing_New(true, Date("02/01"), Date("02/31"), Year, Date("12/29"), E, Cogs, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, 1, false);
        }

        private List<ErrorEntity> PriceRangeBySaleSettings()
        {
            // This overload takes its cost account from SaleGlobalValue.GMNetAmountAccCodeID
            // instead of a positional argument.
            return Bll.CalculateInvPricing_New(true, Date("02/01"), Date("02/31"), Year, Date("12/29"), Guid.Empty, new SaleGlobalValue { GMNetAmountAccCodeID = Cogs }, 0, 0, false, false, false, 1, false);
        }

        [Fact]
        public void RegisteredDatesArePricedOneAtATimeAndTheMonthEndMakesTheVoucher()
        {
            Guid Order = ReceiveTwiceAndIssueFive(), ByDay = Guid.NewGuid(), ByMonth = Guid.NewGuid(), E = Guid.Empty;
            // Both modes register three operation dates, two receipts and the sale; the mode 1
            // batch is only registered and never priced.
            Assert.Equal(3, Bll.InsertOperDateList(ByMonth, Date("02/01"), Date("02/31"), Year, E, 1));
            Assert.Equal(3, Bll.InsertOperDateList(ByDay, Date("02/01"), Date("02/31"), Year, E, 0));

            // Four calls for three registered dates: afterwards the test expects four finished log
            // rows for ByDay and the month's voucher to exist.
            for (int i = 0; i < 4; i++)
                Bll.ClaculatePrice(ByDay, E, Year, Date("12/29"), Cogs, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, false);

            Assert.Equal((150m, 750m), Price(Order));
            Assert.Equal(4, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM AutoInvPriceLog WHERE GID = @Id AND PriceStatus = 1 AND PriceEndDate IS NOT NULL", new SqlParameter("@Id", ByDay))));
            // ByMonth's three rows keep PriceStatus 0, as nothing prices them.
            Assert.Equal(3, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM AutoInvPriceLog WHERE GID = @Id AND PriceStatus = 0", new SqlParameter("@Id", ByMonth))));
            Assert.Equal(CostVoucher(750), MonthVoucher("02/31"));
        }

        [Fact]
        public void OneDateIsPricedItsVoucherBuiltAndUnitPricesFollowTheRoundedTotals()
        {
            Receive("02/03", 1, 100);
            Receive("02/05", 2, 100.5m);
            Guid Order = Issue("02/10", 2);

            // Pricing the sale's date alone reports no errors. The average is (1 × 100 + 2 ×
            // 100.5) / 3 = 301 / 3, stored as 100.3333, while the total for 2 is kept at 201.
            Assert.Empty(Bll.CalculateInvPricingByDate(Year, Date("02/10"), Guid.Empty, Guid.Empty, false, false, false));
            Assert.Equal((100.3333m, 201m), Price(Order));
            BuildVouchers("02/31");
            // The voucher carries the rounded total 201, not 2 × 100.3333.
            Assert.Equal(CostVoucher(201), MonthVoucher("02/31"));

            // UpdateUnitPrice derives the unit price from the total: 201 / 2 = 100.5.
            Bll.UpdateUnitPrice();
            Assert.Equal((100.5m, 201m), Price(Order));
        }

        [Fact]
        public void ARangeIsPricedAgainWithOrWithoutClearingAndDeleteSanadRemovesVouchersAndWhenAskedPrices()
        {
            Guid Order = ReceiveTwiceAndIssueFive();
            Assert.Empty(PriceRange(true));
            Assert.Equal((150m, 750m), Price(Order));
            Assert.Equal(CostVoucher(750), MonthVoucher("02/31"));

            // This receipt of 10 at 300 falls before the sale, so repricing without clearing gives
            // (1000 + 2000 + 3000) / 30 = 200 and a cost of 1000.
            Receive("02/07", 10, 300);
            Assert.Empty(PriceRange(false));
            Assert.Equal((200m, 1000m), Price(Order));
            // The voucher shows only 1000, so rerunning the range replaces the earlier voucher
            // instead of adding to it.
            Assert.Equal(CostVoucher(1000), MonthVoucher("02/31"));

            // With false, DeleteSanad removes the vouchers and keeps prices; with true it also
            // sets the order's unit and total price back to 0.
            Bll.DeleteSanad(false, Year, Date("02/01"), Date("02/31"), false, Guid.Empty);
            Assert.Empty(MonthVoucher("02/31"));
            Assert.Equal((200m, 1000m), Price(Order));
            Bll.DeleteSanad(true, Year, Date("02/01"), Date("02/31"), false, Guid.Empty);
            Assert.Equal((0m, 0m), Price(Order));
        }

        [Fact]
        public void TheNewPricingPricesTheRangeAndPostsToTheSaleSettings()
        {
            Guid Order = ReceiveTwiceAndIssueFive();
            SaleGlobalValue Settings = new SaleGlobalValue { GMNetAmountAccCodeID = Cogs };

            // The debit lands on Cogs through Settings, which is what CostVoucher expects.
            Assert.Empty(Bll.CalculateInvPricing_New(true, Date("02/01"), Date("02/31"), Year, Date("12/29"), Guid.Empty, Settings, 0, 0, false, false, false, 1, false));
            Assert.Equal((150m, 750m), Price(Order));
            Assert.Equal(CostVoucher(750), MonthVoucher("02/31"));
        }

        [Fact]
        public void AnIssueWithNoPricedReceiptBeforeItIsReported()
        {
            Guid Order = Issue("02/10", 5);
            // The only receipt comes after the sale, so the sale has nothing priced before it.
            Receive("02/11", 10, 100);

            ErrorEntity Error = Assert.Single(Bll.CalculateInvPricingByDate(Year, Date("02/10"), Guid.Empty, Guid.Empty, false, false, false));
            // The error names the good by its number and the store by its name, both set in the
            // constructor.
            Assert.Equal(("P" + Year, "store"), (Error.ECode, Error.ECode1));
            // The sale stays unpriced at 0.
            Assert.Equal(0m, Price(Order).Item1);
        }

        [Fact]
        public void TheSecondClassPricesRegisteredDatesOneAtATimeWithTheSamePrices()
        {
            Guid Order = ReceiveTwiceAndIssueFive(), Batch = Guid.NewGuid(), E = Guid.Empty;
            Assert.Equal(3, BllNew.InsertOperDateList_New(Batch, Date("02/01"), Date("02/31"), Year, E, 0));

            // As with the first class, four calls are made for three registered dates.
            for (int i = 0; i < 4; i++)
                BllNew.ClaculatePrice(Batch, E, Year, Date("12/29"), Cogs, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, false);

            Assert.Equal((150m, 750m), Price(Order));
            Assert.Equal(CostVoucher(750), MonthVoucher("02/31"));
        }

        [Fact]
        public void TheSecondClassPricesARangeFollowsRoundedTotalsAndDeletesItsVouchersAndPrices()
        {
            Receive("02/03", 1, 100);
            Receive("02/05", 2, 100.5m);
            Guid Order = Issue("02/10", 2), E = Guid.Empty;

            // The same rounding as the first class: 100.3333 and 201, then 100.5 after
            // UpdateUnitPrice.
            Assert.Empty(BllNew.CalculateInvPricing_New(true, Date("02/01"), Date("02/31"), Year, Date("12/29"), E, Cogs, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, 0, 0, E, E, E, E, 0, false, false, false, 1, false));
            Assert.Equal((100.3333m, 201m), Price(Order));
            Assert.Equal(CostVoucher(201), MonthVoucher("02/31"));
            BllNew.UpdateUnitPrice();
            Assert.Equal((100.5m, 201m), Price(Order));

            // With true, DeleteSanad_New removes both the voucher and the prices.
            BllNew.DeleteSanad_New(true, Year, Date("02/01"), Date("02/31"), false, E);
            Assert.Empty(MonthVoucher("02/31"));
            Assert.Equal((0m, 0m), Price(Order));
        }

        [Fact]
        public void AnAssemblyOfAGoodWithNoPricedReceiptBeforeItIsReportedByEveryPricing()
        {
            Guid Product = Guid.NewGuid(), E = Guid.Empty;
            DatabaseFixture.Scalar("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, @No, 'product')", new SqlParameter("@Id", Product), new SqlParameter("@No", "M" + Year));
            // A unit price of 0 leaves the good with no priced receipt before the assembly.
            Receive("02/03", 10, 0);
            MontajModel Montaj = new MontajModel { FinancialYear = Year, MontajNo = "M", MontajDate = Date("02/10") };
            Montaj.lstMontajProduct.Add(new MontajProductModel { GKalaID = Product, GInvID = Inv, Quantity = 1 });
            // The assembly makes one product and consumes 4 of the good from the same store.
            Montaj.lstMontajConsum.Add(new MontajConsumModel { GKalaID = Good, GInvID = Inv, Quantity = 4 });
            List<ErrorEntity> Errors = new List<ErrorEntity>();
            // Insert reports problems through the ref list, expected empty, so the errors below
            // come from pricing alone.
            new MontajBLL().Insert(Montaj, ref Errors);
            Assert.Empty(Errors);

            string[] Expected = { "P" + Year + " store" };
            // Each of the four pricing entry points must report exactly one error, naming the
            // consumed good, not the product.
            Assert.Equal(Expected, Bll.CalculateInvPricingByDate(Year, Date("02/10"), E, E, false, false, false).Select(e => e.ECode + " " + e.ECode1));
            Assert.Equal(Expected, BllNew.CalculateInvPricingByDate(Year, Date("02/10"), E, E, false, false, false).Select(e => e.ECode + " " + e.ECode1));
            Assert.Equal(Expected, PriceRange(true).Select(e => e.ECode + " " + e.ECode1));
            Assert.Equal(Expected, PriceRangeBySaleSettings().Select(e => e.ECode + " " + e.ECode1));
        }

        [Fact]
        public void AnOrderOfAKindWithNoAccountSetIsPostedWithTheAccountLeftEmptyByEveryPricing()
        {
            Receive("02/03", 10, 100);
            // The order kind is set to the year number, a kind code the test treats as having no
            // account.
            Issue("02/10", 5, Kind: Year);
            // 5 units at 100 give 500: the debit line carries Guid.Empty as its account, the
            // credit line the store account.
            string[] Expected = new[] { Guid.Empty + " 500 0", InvAcc + " 0 500" }.OrderBy(l => l).ToArray();

            // Each entry point in turn must leave exactly these two lines, including rebuilds
            // after DeleteSanad on both classes, so every rerun replaces the month's voucher.
            Assert.Empty(PriceRange(true));
            Assert.Equal(Expected, MonthVoucher("02/31"));
            Assert.Empty(PriceRangeBySaleSettings());
            Assert.Equal(Expected, MonthVoucher("02/31"));
            Bll.DeleteSanad(false, Year, Date("02/01"), Date("02/31"), false, Guid.Empty);
            BuildVouchers("02/31");
            Assert.Equal(Expected, MonthVoucher("02/31"));

            Assert.Empty(PriceRangeNew());
            Assert.Equal(Expected, MonthVoucher("02/31"));
            BllNew.DeleteSanad_New(false, Year, Date("02/01"), Date("02/31"), false, Guid.Empty);
            BuildVouchersNew("02/31");
            Assert.Equal(Expected, MonthVoucher("02/31"));
        }

        [Fact]
        public void PricingInACompanyDatabaseWithoutItsTablesFailsInsteadOfReportingNothing()
        {
            // A database name built from the year; both classes' by-date pricing and voucher
            // building must raise SqlException rather than return an empty error list.
            string NoTables = "NoTables" + Year;
            Guid E = Guid.Empty;
            Assert.ThrowsAny<SqlException>(() => Bll.CalculateInvPricingByDate(Year, Date("02/10"), E, E, false, false, false, NoTables));
            Assert.ThrowsAny<SqlException>(() => BllNew.CalculateInvPricingByDate(Year, Date("02/10"), E, E, false, false, false, NoTables));
            Assert.ThrowsAny<SqlException>(() => BuildVouchers("02/31", NoTables));
            Assert.ThrowsAny<SqlException>(() => BuildVouchersNew("02/31", NoTables));
        }

        [Fact]
        public void PricingADateWithNoOperationsGivesItsConnectionBack()
        {
            // Settings.ConnectionSetting names the environment variable holding the connection
            // string, and the test relies on it being read on each call.
            string Setting = Environment.GetEnvironmentVariable(Settings.ConnectionSetting);
            // Max Pool Size=1 lets the pool hand out a single connection and Connect Timeout=2
            // caps the wait, so the second call fails quickly if the first kept its connection.
            Environment.SetEnvironmentVariable(Settings.ConnectionSetting, Setting + ";Max Pool Size=1;Connect Timeout=2");
            try
            {
                // Nothing was received or issued in this fresh year, so both calls must return no
                // errors.
                for (int i = 0; i < 2; i++)
                    Assert.Empty(BllNew.CalculateInvPricingByDate(Year, Date("02/20"), Guid.Empty, Guid.Empty, false, false, false));
            }
            finally
            {
                // Restores the original setting even when an assertion fails, so later tests
                // connect normally.
                Environment.SetEnvironmentVariable(Settings.ConnectionSetting, Setting);
            }
        }
    }
}
