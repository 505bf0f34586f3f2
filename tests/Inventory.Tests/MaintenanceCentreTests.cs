/*
 * Tests the shipping and receiving documents of the maintenance centre, together with their detail
 * lines and the SanadKala ledger rows each document writes under its own id. Shipping writes one
 * kind-152 row per line with the quantity in Sadere, and receiving writes kind-153 rows with the
 * quantity in Varede. Updating a document rewrites its ledger rows to match the new lines, and
 * deleting it removes the document, its lines and its ledger rows. The detail classes are also
 * driven on their own, outside any document save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    [Collection("Database")]
    public class MaintenanceCentreTests
    {
        /// <summary>The ledger rows of the document as (good, kind, in, out).</summary>
        private static List<(Guid, int, decimal, decimal)> Ledger(Guid GOperID)
        {
            // Rows are sorted by Varede + Sadere, so a document with lines of 2 and 5 always
            // compares as (…, 2) then (…, 5). Lines of equal quantity would come back in no fixed
            // order.
            return new SanadKalaBLL().SelectAllByGOperID(GOperID).Select(r => (r.GKalaID, (int)r.OperKind, r.Varede, r.Sadere)).OrderBy(r => r.Item3 + r.Item4).ToList();
        }

        [Fact]
        public void ShippingIsAddedWithLinesAndGoodsOutReadListedEditedAndDeleted()
        {
            // New inventory and good ids make every ledger row found under the document id belong
            // to this test.
            Guid Inv = Guid.NewGuid(), K1 = Guid.NewGuid(), K2 = Guid.NewGuid();
            ShippingToMCBLL Bll = new ShippingToMCBLL();
            // LstDetail = { … } is a collection initializer, so it adds to the list the model
            // already holds rather than assigning a new one.
            ShippingToMCModel Doc = new ShippingToMCModel { ShippingToMCDate = "1403/02/10", LstDetail =
            {
                new ShippingToMCDetailModel { GInvID = Inv, GkalaID = K1, Quntity = 2, SefareshNo = "S1" },
                new ShippingToMCDetailModel { GInvID = Inv, GkalaID = K2, Quntity = 5, RadyabiNo = "R2" }
            } };
            Guid Id = Bll.Insert(Doc);
            // Each shipped line yields one kind-152 row with Varede 0 and Sadere equal to its
            // quantity.
            Assert.Equal(new[] { (K1, 152, 0m, 2m), (K2, 152, 0m, 5m) }, Ledger(Id));
            // The second line set RadyabiNo but no SefareshNo, so it reads back as null. Ordering
            // by quantity puts the line of 2 first.
            Assert.Equal(new[] { "S1", null }, Bll.Select(Doc).LstDetail.OrderBy(d => d.Quntity).Select(d => d.SefareshNo));
            Assert.Contains(Bll.SelectAll(), d => d.GShippingToMCID == Id && d.ShippingToMCDate == "1403/02/10");

            // Replacing the whole list drops the K1 line, so after Update only the K2 row remains,
            // at its new quantity of 3.
            Doc.LstDetail = new List<ShippingToMCDetailModel> { new ShippingToMCDetailModel { GInvID = Inv, GkalaID = K2, Quntity = 3 } };
            Bll.Update(Doc);
            Assert.Equal(new[] { (K2, 152, 0m, 3m) }, Ledger(Id));
            Assert.Equal(3m, Bll.Select(Doc).LstDetail.Single().Quntity);

            Bll.Delete(Doc);
            Assert.Null(Bll.Select(Doc));
            // Delete clears the document's ledger rows and its detail lines as well as the
            // document itself.
            Assert.Empty(Ledger(Id));
            Assert.DoesNotContain(new ShippingToMCDetailBLL().SelectAll(), d => d.GShippingToMCID == Id);
        }

        [Fact]
        public void ShippingLineOnItsOwnIsAddedReadListedEditedAndDeleted()
        {
            ShippingToMCDetailBLL Bll = new ShippingToMCDetailBLL();
            // This line is saved on its own, with a parent id that no document in this test has.
            ShippingToMCDetailModel Line = new ShippingToMCDetailModel { GShippingToMCID = Guid.NewGuid(), GkalaID = Guid.NewGuid(), Quntity = 1 };
            Line.GShippingToMCDetailID = Bll.Insert(Line);
            Assert.Contains(Bll.SelectAll(), d => d.GShippingToMCDetailID == Line.GShippingToMCDetailID);
            Line.Quntity = 4;
            Bll.Update(Line);
            Assert.Equal(4m, Bll.Select(Line).Quntity);
            Bll.Delete(Line);
            Assert.Null(Bll.Select(Line));
        }

        [Fact]
        public void ReceivingIsAddedWithLinesAndGoodsInEditedAndDeletedAndALineOnItsOwnToo()
        {
            Guid Inv = Guid.NewGuid(), Kala = Guid.NewGuid();
            ReceiveFromMCBLL Bll = new ReceiveFromMCBLL();
            ReceiveFromMCDetailBLL Lines = new ReceiveFromMCDetailBLL();
            ReceiveFromMCModel Doc = new ReceiveFromMCModel { ReceiveFromMCDate = "1403/03/01", LstDetail = { new ReceiveFromMCDetailModel { GInvID = Inv, GkalaID = Kala, Quntity = 2, SecQuantity = 1 } } };
            Guid Id = Bll.Insert(Doc);
            // Receiving books the quantity in Varede: the one line of 2 gives (Kala, 153, 2, 0).
            // SecQuantity is not part of this ledger tuple.
            Assert.Equal(new[] { (Kala, 153, 2m, 0m) }, Ledger(Id));
            Assert.Contains(Bll.SelectAll(), d => d.GReceiveFromMCID == Id);

            ReceiveFromMCDetailModel Line = Bll.Select(Doc).LstDetail.Single();
            Line.Quntity = 6;
            // Editing the line alone through the detail class changes the stored line, but the
            // ledger is not checked at this point.
            Lines.Update(Line);
            Assert.Equal(6m, Lines.Select(Line).Quntity);
            Doc.ReceiveFromMCDate = "1403/03/02";
            // Doc.LstDetail[0] is the model's own line, not the copy read back above. Its 7 is
            // what the document update writes to both line and ledger.
            Doc.LstDetail[0].Quntity = 7;
            Bll.Update(Doc);
            Assert.Equal(new[] { (Kala, 153, 7m, 0m) }, Ledger(Id));
            Assert.Equal("1403/03/02", Bll.Select(Doc).ReceiveFromMCDate);

            ReceiveFromMCDetailModel Extra = new ReceiveFromMCDetailModel { GReceiveFromMCID = Id, GkalaID = Kala, Quntity = 1 };
            Extra.GReceiveFromMCDetailID = Lines.Insert(Extra);
            // The extra line is attached to the same document, so the detail list now has two
            // lines for it.
            Assert.Equal(2, Lines.SelectAll().Count(d => d.GReceiveFromMCID == Id));
            Lines.Delete(Extra);
            Assert.Null(Lines.Select(Extra));

            Bll.Delete(Doc);
            Assert.Null(Bll.Select(Doc));
            Assert.Empty(Ledger(Id));
        }
    }
}
