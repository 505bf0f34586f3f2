/*
 * Tests internal sales of goods between two branches' stores. The constructor points the year's
 * earned and cost accounts in GlobalValue at fresh keys. NewSale builds a sale whose stores,
 * branches and good are real rows written directly. Each test inserts through InternalSaleBLL and
 * checks the stock ledger, the serials and the accounting voucher lines, read with raw SQL. The
 * first test then approves, edits and deletes the sale, checking that the ledger, the voucher and
 * the items all go with it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// Shares the fixture database and runs serially with the other Database collection classes.
    /// </summary>
    [Collection("Database")]
    public class InternalSaleTests
    {
        private const int Year = 1396;
        /// <summary>
        /// Passed to Delete as its second argument, as it stands.
        /// </summary>
        private const byte InternalSale = 144;
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own account keys, which
        /// the constructor writes into GlobalValue.
        /// </summary>
        private readonly Guid EarnedAcc = Guid.NewGuid(), CostAcc = Guid.NewGuid(), SubDetail5 = Guid.NewGuid(), SubDetail6 = Guid.NewGuid();
        private readonly InternalSaleBLL Bll = new InternalSaleBLL();

        /// <summary>The organisation's description (when the database has none) and the year's accounts of other earnings and costs:
        /// the first detail account the selling branch's (2), the others the ones set (1).</summary>
        public InternalSaleTests()
        {
            // The NOT EXISTS guard adds the organisation row only when the table is empty, so
            // later instances keep the existing row.
            DatabaseFixture.Scalar("INSERT INTO OrganDesc (OrganName, InternalControlBuyId, InternalControlSaleId) SELECT 'organ', @Buy, @Sale WHERE NOT EXISTS (SELECT 1 FROM OrganDesc)",
                new SqlParameter("@Buy", Guid.NewGuid()), new SqlParameter("@Sale", Guid.NewGuid()));
            // The year row is added only once, but the UPDATE below runs for every instance, so it
            // always holds the current test's keys.
            DatabaseFixture.Scalar("INSERT INTO GlobalValue (FinancialYear) SELECT @Year WHERE NOT EXISTS (SELECT 1 FROM GlobalValue WHERE FinancialYear = @Year)", new SqlParameter("@Year", Year));
            // SubDetail5 goes both into the plain sub-detail key and into the fifth-level one, for
            // the earned and the cost sides alike.
            DatabaseFixture.Scalar("UPDATE GlobalValue SET GEarnedAccID = @Earned, EarnedSubDetail4 = 2, EarnedSubDetail5 = 1, EarnedSubDetail6 = 1, GEarnedSubDetailId = @S5, GEarnedSubDetailId5 = @S5, GEarnedSubDetailId6 = @S6,"
                + " GCostAccID = @Cost, CostSubDetail4 = 2, CostSubDetail5 = 1, CostSubDetail6 = 1, GCostSubDetailId = @S5, GCostSubDetailId5 = @S5, GCostSubDetailId6 = @S6 WHERE FinancialYear = @Year",
                new SqlParameter("@Earned", EarnedAcc), new SqlParameter("@Cost", CostAcc), new SqlParameter("@S5", SubDetail5), new SqlParameter("@S6", SubDetail6), new SqlParameter("@Year", Year));
        }

        private static Guid NewRow(string Sql)
        {
            Guid Id = Guid.NewGuid();
            DatabaseFixture.Scalar(Sql, new SqlParameter("@Id", Id), new SqlParameter("@Acc", Guid.NewGuid()));
            return Id;
        }

        /// <summary>A sale of 3 of a new good with one serial, between new stores of new branches, priced BuyQfPrice to the seller and SaleQfPrice to the buyer.</summary>
        private static InternalSaleModel NewSale(decimal BuyQfPrice, decimal SaleQfPrice)
        {
            // Stores and branches are real rows because the voucher draws the selling branch's
            // GSubDetailID from Branches.
            InternalSaleModel Sale = new InternalSaleModel
            {
                FinancialYear = Year, InternalSaleNo = "1", InternalSaleDate = Year + "/03/01", GCreatedBy = Guid.NewGuid(), SRFromInv = true, FromBranchName = "A", ToBranchName = "B",
                GFromInvId = NewRow("INSERT INTO Inv (GInvID, InvName, GAccID, GTafzilID) VALUES (@Id, 'from', @Acc, @Acc)"),
                GToInvId = NewRow("INSERT INTO Inv (GInvID, InvName, GAccID, GTafzilID) VALUES (@Id, 'to', @Acc, @Acc)"),
                GFromBranchId = NewRow("INSERT INTO Branches (GBranchId, BranchName, GSubDetailID) VALUES (@Id, 'A', @Acc)"),
                GToBranchId = NewRow("INSERT INTO Branches (GBranchId, BranchName, GSubDetailID) VALUES (@Id, 'B', @Acc)"),
                GSellerId = Guid.NewGuid(), GBuyerId = Guid.NewGuid()
            };
            Guid Kala = NewRow("INSERT INTO Kala (GKalaID, KalaNo, KalaName) VALUES (@Id, 'IS', 'kala')");
            // One line of 3 units, with a single serial recorded in the seller's store with Sadere
            // set to 1.
            Sale.LstInternalSaleItems.Add(new InternalSaleItemsModel
            {
                GKalaID = Kala, Quantityv1 = 3, BuyQfPrice = BuyQfPrice, SaleQfPrice = SaleQfPrice, SefareshNo = "S", RadyabiNo = "R",
                LstSerials = { new KalaSerialModel { GKalaSerialID = Guid.NewGuid(), GKalaID = Kala, GInvID = Sale.GFromInvId, SerialDate = Sale.InternalSaleDate, Sadere = 1 } }
            });
            return Sale;
        }

        /// <summary>Sql over the voucher's lines (of the account GAccID when given).</summary>
        private static object Lines(string Sql, Guid GSanadID, Guid GAccID = default(Guid))
        {
            // With the default GAccID the account filter is left out; @Acc is always passed but is
            // used only when filtering.
            return DatabaseFixture.Scalar("SELECT " + Sql + " FROM Sanadrad WHERE GSanadID = @Id" + (GAccID == Guid.Empty ? "" : " AND GAccID = @Acc"),
                new SqlParameter("@Id", GSanadID), new SqlParameter("@Acc", GAccID));
        }

        private static decimal Voucher(string Sql, Guid GSanadID, Guid GAccID = default(Guid))
        {
            // For SUM or COUNT queries the boxed scalar is converted to decimal.
            return Convert.ToDecimal(Lines(Sql, GSanadID, GAccID));
        }

        [Fact]
        public void SaleMovesStockAndSerialsWithBalancedVoucherAndIsReadListedApprovedEditedAndDeleted()
        {
            // Buy price 300 to the seller and sale price 360 to the buyer give a margin of 360 -
            // 300 = 60, which is checked below.
            InternalSaleModel Sale = NewSale(300, 360);
            Guid Id = Bll.Insert(Sale);

            // The ledger has a row per store: 3 issued (Sadere) from the seller's store and 3
            // received (Varede) into the buyer's. The order number S goes onto the seller's row.
            List<SanadKalaEntity> Ledger = new SanadKalaBLL().SelectAllByGOperID(Id);
            Assert.Equal(3m, Ledger.Single(r => r.GInvID == Sale.GFromInvId).Sadere);
            Assert.Equal(3m, Ledger.Single(r => r.GInvID == Sale.GToInvId).Varede);
            Assert.Equal("S", Ledger.Single(r => r.GInvID == Sale.GFromInvId).SefareshNo);
            // The serial is also written as received in the buyer's store, under the sale's key as
            // GOperID.
            Assert.Equal(1, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM Serial WHERE GOperID = @Id AND GInvID = @Inv AND Varede = 1",
                new SqlParameter("@Id", Id), new SqlParameter("@Inv", Sale.GToInvId))));

            InternalSaleModel Read = Bll.Select(new InternalSaleModel { GInternalSaleId = Id });
            Assert.Equal(300m, Read.LstInternalSaleItems.Single().BuyQfPrice);
            // Both sides of the voucher total 720, and the 60 margin is credited to EarnedAcc.
            Assert.Equal(720m, Voucher("SUM(Debit)", Read.GSanadId));
            Assert.Equal(720m, Voucher("SUM(Credit)", Read.GSanadId));
            Assert.Equal(60m, Voucher("SUM(Credit)", Read.GSanadId, EarnedAcc));
            // The earned line carries the selling branch's sub-detail key as its GSubDetailID.
            Assert.Equal(DatabaseFixture.Scalar("SELECT GSubDetailID FROM Branches WHERE GBranchId = @Id", new SqlParameter("@Id", Sale.GFromBranchId)), Lines("GSubDetailID", Read.GSanadId, EarnedAcc));
            Assert.Contains(Bll.SelectAll(), s => s.GInternalSaleId == Id);
            // SelectAllByFinancialYear also filters by creator, and GCreatedBy is new for each
            // sale, so exactly one row is found.
            Assert.Equal(Id, Bll.SelectAllByFinancialYear(Year, Sale.GCreatedBy).Single().GInternalSaleId);

            Read.GOkBy = Guid.NewGuid();
            Read.OkDate = Year + "/03/02";
            Read.FinalStatusCode = (byte)FinalStatusCode.Submited;
            Bll.UpdateForOK(Read);
            // After approval with Submited, the status read back is 6.
            Assert.Equal((byte)6, Bll.Select(Read).FinalStatusCode);

            // At 5 units, buy 500 and sale 450 the sale is below cost. The ledger's TotalPrice
            // shows 500 and 450, so these prices are totals for the line. The loss of 500 - 450 =
            // 50 is debited to CostAcc.
            Read.LstInternalSaleItems[0].Quantityv1 = 5;
            (Read.LstInternalSaleItems[0].BuyQfPrice, Read.LstInternalSaleItems[0].SaleQfPrice) = (500, 450);
            Bll.Update(Read);
            Ledger = new SanadKalaBLL().SelectAllByGOperID(Id);
            SanadKalaEntity Seller = Ledger.Single(r => r.GInvID == Sale.GFromInvId), Buyer = Ledger.Single(r => r.GInvID == Sale.GToInvId);
            Assert.Equal((5m, 500m, 450m), (Seller.Sadere, Seller.TotalPrice, Buyer.TotalPrice));
            // Update keeps the existing voucher key rather than issuing a new voucher.
            Assert.Equal(Read.GSanadId, Bll.Select(Read).GSanadId);
            Assert.Equal(50m, Voucher("SUM(Debit)", Read.GSanadId, CostAcc));
            // Debit and credit still balance after the edit, whatever the total is.
            Assert.Equal(Voucher("SUM(Debit)", Read.GSanadId), Voucher("SUM(Credit)", Read.GSanadId));

            // Delete must clear the ledger rows, the voucher lines, the voucher header and the
            // item rows.
            Bll.Delete(Read, InternalSale);
            Assert.Empty(new SanadKalaBLL().SelectAllByGOperID(Id));
            Assert.DoesNotContain(Bll.SelectAll(), s => s.GInternalSaleId == Id);
            Assert.Equal(0, Voucher("COUNT(*)", Read.GSanadId));
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM Sanad WHERE GSanadID = @Id", new SqlParameter("@Id", Read.GSanadId))));
            Assert.Equal(0, Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM InternalSaleItems WHERE GInternalSaleId = @Id", new SqlParameter("@Id", Id))));
        }

        [Fact]
        public void SaleBelowCostBalancesOnTheCostAccountWithItsDetailAccountsAsSet()
        {
            // Buy 400 against sale 300 is a sale below cost: 100 is debited to CostAcc and both
            // sides total 700.
            InternalSaleModel Sale = NewSale(400, 300);
            Guid GSanadId = Bll.Select(new InternalSaleModel { GInternalSaleId = Bll.Insert(Sale) }).GSanadId;

            Assert.Equal(700m, Voucher("SUM(Debit)", GSanadId));
            Assert.Equal(700m, Voucher("SUM(Credit)", GSanadId));
            Assert.Equal(100m, Voucher("SUM(Debit)", GSanadId, CostAcc));
            // The cost line's fifth-level detail is SubDetail5, as the constructor set in
            // GlobalValue.
            Assert.Equal(SubDetail5, Lines("GSubDetailID5", GSanadId, CostAcc));
        }
    }
}
