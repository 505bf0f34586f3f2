/*
 * Exercises the attribute business classes against a real database through DatabaseFixture:
 * attribute types, attributes with their details, detail lists, list values, and the link tables
 * that tie attributes and details to groups and goods. Each test makes its own rows with fresh
 * Guids and drives one business class through insert, update, select, list and delete. Where a
 * class gives no read method, the test checks the stored state with direct SQL counts. Several
 * tests plant a referencing row and check that a delete is refused, then remove that row and
 * expect the delete to succeed, so rows are cleaned up in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Business;
using Inventory.Entity;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The Database collection is shared with AutoInvPricingTests, and xUnit does not run tests of
    /// one collection in parallel, so these tests reach the database one at a time.
    /// </summary>
    [Collection("Database")]
    public class AttributeTests
    {
        /// <summary>
        /// Static, so every test in the class stamps its rows with the same company key for the
        /// whole run, while separate runs get different keys.
        /// </summary>
        private static readonly Guid Company = Guid.NewGuid();

        /// <summary>
        /// Counts rows whose Column equals Value; Table and Column are pasted into the SQL text, so
        /// only literal names written by these tests belong there, and only Value travels as a
        /// parameter. COUNT(*) arrives as an object, hence Convert.ToInt32.
        /// </summary>
        private static int Count(string Table, string Column, Guid Value)
        {
            return Convert.ToInt32(DatabaseFixture.Scalar("SELECT COUNT(*) FROM " + Table + " WHERE " + Column + " = @Value", new SqlParameter("@Value", Value)));
        }

        /// <summary>Gives a good an attribute (and detail), as the goods screen would.</summary>
        private static Guid InsertAttribute2TblKala(Guid GAttributeID, Guid GAttributeDetailID)
        {
            // The good and group keys are fresh Guids, so the row names no real good; it only
            // makes the attribute and detail look used, and the returned key lets the test remove
            // it again through Delete.
            Guid Id = Guid.NewGuid();
            DatabaseFixture.Scalar("INSERT INTO Attribute2TblKala (GAttribute2TblKalaID, GKalaID, GKalaGroupID, GAttributeID, GAttributeDetailID) VALUES (@Id, @Kala, @Group, @Attribute, @Detail)",
                new SqlParameter("@Id", Id), new SqlParameter("@Kala", Guid.NewGuid()), new SqlParameter("@Group", Guid.NewGuid()),
                new SqlParameter("@Attribute", GAttributeID), new SqlParameter("@Detail", GAttributeDetailID));
            return Id;
        }

        /// <summary>
        /// Runs a DELETE through the scalar helper and ignores its result; as in Count, Table and
        /// Column are pasted into the SQL, so only names from these tests belong there.
        /// </summary>
        private static void Delete(string Table, string Column, Guid Value)
        {
            DatabaseFixture.Scalar("DELETE FROM " + Table + " WHERE " + Column + " = @Value", new SqlParameter("@Value", Value));
        }

        /// <summary>
        /// Each string becomes one detail with the string as both code and value, and the Guid
        /// suffix keeps the name apart from rows of earlier runs. Insert's key is written back into
        /// the model, and callers later read detail keys from lstAttributeDetail, so they also rely
        /// on Insert filling those in.
        /// </summary>
        private static AttributeModel NewAttribute(Guid GAttributeTypeCode, params string[] Values)
        {
            AttributeModel Attribute = new AttributeModel { AttributeName = "Colour " + Guid.NewGuid(), GAttributeTypeCode = GAttributeTypeCode, GCompanyID = Company };
            foreach (string Value in Values)
                Attribute.lstAttributeDetail.Add(new AttributeDetailModel { AttributeDetailCode = Value, AttributeDetailValue = Value, GCompanyID = Company });
            Attribute.GAttributeID = new AttributeBLL().Insert(Attribute);
            return Attribute;
        }

        [Fact]
        public void AttributeTypeIsAddedReadListedEditedAndDeletedOnlyWhenNothingUsesIt()
        {
            AttributeTypeBLL Bll = new AttributeTypeBLL();
            Guid Code = Bll.Insert(new AttributeTypeModel { AttributeTypeName = "Type " + Guid.NewGuid(), GCompanyID = Company });
            AttributeTypeModel Type = new AttributeTypeModel { GAttributeTypeCode = Code, AttributeTypeName = "Renamed", GCompanyID = Company };
            Bll.Update(Type);
            Assert.Equal("Renamed", Bll.Select(Type).AttributeTypeName);
            Assert.Contains(Bll.SelectAll(), t => t.GAttributeTypeCode == Code);

            // An attribute of this type blocks the delete: Delete returns without error and Select
            // still finds the type.
            AttributeModel Attribute = NewAttribute(Code);
            Bll.Delete(Type);
            Assert.NotNull(Bll.Select(Type));
            new AttributeBLL().Delete(Attribute);

            Attribute2KalaGroupBLL GroupBll = new Attribute2KalaGroupBLL();
            // The link names a random attribute and group; only its GAttributeTypeCode ties it to
            // the type, and that alone is enough to block the delete.
            Guid Link = GroupBll.Insert(new Attribute2KalaGroupModel { GAttributeID = Guid.NewGuid(), GGroupID = Guid.NewGuid(), GAttributeTypeCode = Code, GCompanyID = Company });
            Bll.Delete(Type);
            Assert.NotNull(Bll.Select(Type));
            GroupBll.Delete(new Attribute2KalaGroupModel { GAttribute2KalaGroupID = Link });

            // Both blockers are gone now, so this delete must take effect and Select returns null.
            Bll.Delete(Type);
            Assert.Null(Bll.Select(Type));
        }

        [Fact]
        public void AttributeIsAddedWithDetailsReadEditedAndDeleted()
        {
            AttributeBLL Bll = new AttributeBLL();
            // The type code is a random Guid, so no attribute type row has to exist for the
            // attribute to be stored.
            AttributeModel Attribute = NewAttribute(Guid.NewGuid(), "Red", "Blue");
            AttributeModel Read = Bll.Select(new AttributeModel { GAttributeID = Attribute.GAttributeID });
            Assert.Equal(Attribute.AttributeName, Read.AttributeName);
            // Details come back sorted, not in insert order: Red was added before Blue yet Blue is
            // read first. This order and the one checked after the update both fit sorting by
            // AttributeDetailCode.
            Assert.Equal(new[] { "Blue", "Red" }, Read.lstAttributeDetail.Select(d => d.AttributeDetailValue));
            Assert.Contains(Bll.SelectAll(false), a => a.GAttributeID == Attribute.GAttributeID);
            // The parameterless SelectAll is expected to start with an entry whose key is
            // Guid.Empty, while SelectAll(false) only needs to contain the new attribute.
            Assert.Equal(Guid.Empty, Bll.SelectAll()[0].GAttributeID);

            AttributeDetailModel Kept = Read.lstAttributeDetail.Single(d => d.AttributeDetailValue == "Red");
            Guid Dropped = Read.lstAttributeDetail.Single(d => d.AttributeDetailValue == "Blue").GAttributeDetailID;
            Kept.AttributeDetailValue = "Dark red";
            Read.AttributeName = "Renamed";
            // The replacement list keeps Red under its key with a new value, leaves Blue out, and
            // adds Green with no key and no company.
            Read.lstAttributeDetail = new List<AttributeDetailModel> { Kept, new AttributeDetailModel { AttributeDetailCode = "Green", AttributeDetailValue = "Green" } };
            Bll.Update(Read);

            Read = Bll.Select(new AttributeModel { GAttributeID = Attribute.GAttributeID });
            Assert.Equal("Renamed", Read.AttributeName);
            // Green comes first because the kept detail still has the code Red, and Green sorts
            // before Red.
            Assert.Equal(new[] { "Green", "Dark red" }, Read.lstAttributeDetail.Select(d => d.AttributeDetailValue));
            Assert.Contains(Read.lstAttributeDetail, d => d.GAttributeDetailID == Kept.GAttributeDetailID);
            Assert.DoesNotContain(Read.lstAttributeDetail, d => d.GAttributeDetailID == Dropped);
            // Green was given no GCompanyID, so this shows Update stamps the attribute's company
            // onto every detail it stores.
            Assert.All(Read.lstAttributeDetail, d => Assert.Equal(Company, d.GCompanyID));

            // A one-item list replaces every earlier detail, the kept one included.
            Read.lstAttributeDetail = new List<AttributeDetailModel> { new AttributeDetailModel { AttributeDetailCode = "K", AttributeDetailValue = "K" } };
            Bll.Update(Read);
            Assert.Equal(new[] { "K" }, Bll.Select(new AttributeModel { GAttributeID = Attribute.GAttributeID }).lstAttributeDetail.Select(d => d.AttributeDetailValue));

            Bll.Delete(Read);
            // Delete removes the details together with the attribute, checked straight in both
            // tables.
            Assert.Equal(0, Count("Attribute", "GAttributeID", Attribute.GAttributeID));
            Assert.Equal(0, Count("AttributeDetail", "GAttributeID", Attribute.GAttributeID));
        }

        [Fact]
        public void AttributeWhoseDetailFailsIsNotStoredAtAll()
        {
            // Both details get this one key, so storing the second breaks the key and Insert
            // raises SqlException.
            Guid Detail = Guid.NewGuid();
            AttributeModel Attribute = new AttributeModel { GAttributeID = Guid.NewGuid(), AttributeName = "Size", GCompanyID = Company };
            Attribute.lstAttributeDetail.Add(new AttributeDetailModel { GAttributeDetailID = Detail, AttributeDetailValue = "S" });
            Attribute.lstAttributeDetail.Add(new AttributeDetailModel { GAttributeDetailID = Detail, AttributeDetailValue = "M" });

            Assert.Throws<SqlException>(() => new AttributeBLL().Insert(Attribute));
            // Neither the attribute row nor the detail that would have been stored first may
            // remain, so Insert must write the attribute and its details as one unit that is
            // undone as a whole.
            Assert.Equal(0, Count("Attribute", "GAttributeID", Attribute.GAttributeID));
            Assert.Equal(0, Count("AttributeDetail", "GAttributeDetailID", Detail));
        }

        [Fact]
        public void AttributeInUseIsNotDeletedAndCanDeleteTellsTheUse()
        {
            AttributeBLL Bll = new AttributeBLL();
            AttributeModel Attribute = NewAttribute(Guid.NewGuid(), "S");
            Guid Detail = Attribute.lstAttributeDetail[0].GAttributeDetailID;
            // CanDelete gives 0 while nothing uses the attribute and a distinct number for each
            // kind of use. Each use below is added alone and removed before the next, so which
            // number wins when several uses exist is not checked.
            Assert.Equal(0, Bll.CanDelete(Attribute));

            Attribute2KalaGroupBLL GroupBll = new Attribute2KalaGroupBLL();
            // A group link gives 1, and Delete then leaves the attribute row in place.
            Guid Link = GroupBll.Insert(new Attribute2KalaGroupModel { GAttributeID = Attribute.GAttributeID, GGroupID = Guid.NewGuid() });
            Assert.Equal(1, Bll.CanDelete(Attribute));
            Bll.Delete(Attribute);
            Assert.Equal(1, Count("Attribute", "GAttributeID", Attribute.GAttributeID));
            GroupBll.Delete(new Attribute2KalaGroupModel { GAttribute2KalaGroupID = Link });

            // A row in Attribute2TblKala naming the attribute and its detail gives 2.
            Guid KalaLink = InsertAttribute2TblKala(Attribute.GAttributeID, Detail);
            Assert.Equal(2, Bll.CanDelete(Attribute));
            Delete("Attribute2TblKala", "GAttribute2TblKalaID", KalaLink);

            AttributeDetail2KalaGroupBLL DetailBll = new AttributeDetail2KalaGroupBLL();
            Guid Group = Guid.NewGuid();
            // A detail-to-group link gives 3; SelectByGGroupID on the fresh group returns just
            // that link, which the next Delete removes.
            DetailBll.Insert(new AttributeDetail2KalaGroupModel { GGroupID = Group, GAttributeDetailID = Detail, GAttributeID = Attribute.GAttributeID });
            Assert.Equal(3, Bll.CanDelete(Attribute));
            DetailBll.Delete(DetailBll.SelectByGGroupID(Group));

            AttributeListValueBLL ListBll = new AttributeListValueBLL();
            // A list value gives 4.
            Guid List = ListBll.Insert(new AttributeListValueModel { GAttributeID = Attribute.GAttributeID, ListValue = "v" });
            Assert.Equal(4, Bll.CanDelete(Attribute));
            Bll.Delete(Attribute);
            // The refused delete leaves the attribute's single detail as well, so Delete checks
            // for use before removing any details.
            Assert.Equal(1, Count("AttributeDetail", "GAttributeID", Attribute.GAttributeID));
            ListBll.Delete(new AttributeListValueModel { GListID = List });

            // With every use removed, the attribute row finally goes.
            Bll.Delete(Attribute);
            Assert.Equal(0, Count("Attribute", "GAttributeID", Attribute.GAttributeID));
        }

        [Fact]
        public void AttributeDetailIsAddedReadListedEditedAndDeletedOnlyWhenUnused()
        {
            AttributeDetailBLL Bll = new AttributeDetailBLL();
            Guid Attribute = Guid.NewGuid();
            // GAttributeID is a random Guid, so the detail is stored without any attribute row.
            Guid Id = Bll.Insert(new AttributeDetailModel { GAttributeID = Attribute, AttributeDetailCode = "L", AttributeDetailValue = "Large" });
            // Update also sets AttributeDetailDesc4, which Insert left unset, so the extra
            // description column is shown to be written.
            Bll.Update(new AttributeDetailModel { GAttributeDetailID = Id, GAttributeID = Attribute, AttributeDetailCode = "XL", AttributeDetailValue = "Extra large", AttributeDetailDesc4 = "d4" });
            AttributeDetailModel Read = Bll.Select(new AttributeDetailModel { GAttributeDetailID = Id });
            Assert.Equal(("XL", "Extra large", "d4"), (Read.AttributeDetailCode, Read.AttributeDetailValue, Read.AttributeDetailDesc4));
            Assert.Contains(Bll.SelectAll(), d => d.GAttributeDetailID == Id);

            KalaGroup2AttributeDetailBLL LinkBll = new KalaGroup2AttributeDetailBLL();
            // A group-to-detail link blocks the delete, as does the Attribute2TblKala row further
            // down; in both cases Delete returns quietly and Select still finds the detail.
            Guid Link = LinkBll.Insert(new KalaGroup2AttributeDetailModel { GGroupID = Guid.NewGuid(), GAttributeDetailID = Id });
            Bll.Delete(Read);
            Assert.NotNull(Bll.Select(Read));
            LinkBll.Delete(new KalaGroup2AttributeDetailModel { GKalaGroup2AttributeDetailID = Link });

            Guid KalaLink = InsertAttribute2TblKala(Attribute, Id);
            Bll.Delete(Read);
            Assert.NotNull(Bll.Select(Read));
            Delete("Attribute2TblKala", "GAttribute2TblKalaID", KalaLink);

            Bll.Delete(Read);
            Assert.Null(Bll.Select(Read));
        }

        [Fact]
        public void AttributeDasteIsAddedWithDetailsReadListedEditedAndDeleted()
        {
            AttributeDasteBLL Bll = new AttributeDasteBLL();
            AttributeDasteModel Daste = new AttributeDasteModel { AttributeDasteName = "Daste " + Guid.NewGuid() };
            Daste.LstAttributeDasteDetail.Add(new AttributeDasteDetailModel { AttributeDasteDetailName = "a" });
            Daste.LstAttributeDasteDetail.Add(new AttributeDasteDetailModel { AttributeDasteDetailName = "b" });
            Guid Id = Bll.Insert(Daste);
            // Insert stores both details under the key it returns.
            Assert.Equal(2, Count("AttributeDasteDetail", "GAttributeDasteID", Id));
            AttributeDasteModel Read = Bll.Select(new AttributeDasteModel { GAttributeDasteID = Id });
            Assert.Equal(Daste.AttributeDasteName, Read.AttributeDasteName);
            Assert.Equal(new[] { "a", "b" }, Read.LstAttributeDasteDetail.Select(d => d.AttributeDasteDetailName));
            Assert.Contains(Bll.SelectAll(), d => d.GAttributeDasteID == Id);
            // SelectAllByDataSet gives its rows in the first table of a DataSet, with
            // GAttributeDasteID read as a Guid column.
            Assert.Contains(Bll.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["GAttributeDasteID"] == Id);

            // The collection initializer on LstAttributeDasteDetail adds c to the list the new
            // model already holds rather than assigning a new list. Update then replaces the
            // stored details, leaving c as the only row.
            Bll.Update(new AttributeDasteModel { GAttributeDasteID = Id, AttributeDasteName = "Renamed", LstAttributeDasteDetail = { new AttributeDasteDetailModel { AttributeDasteDetailName = "c" } } });
            Assert.Equal("Renamed", Bll.Select(new AttributeDasteModel { GAttributeDasteID = Id }).AttributeDasteName);
            // The scalar query returns one row's name; the count on the next line makes sure it is
            // the only one.
            Assert.Equal("c", DatabaseFixture.Scalar("SELECT AttributeDasteDetailName FROM AttributeDasteDetail WHERE GAttributeDasteID = @Id", new SqlParameter("@Id", Id)));
            Assert.Equal(1, Count("AttributeDasteDetail", "GAttributeDasteID", Id));

            Bll.Delete(new AttributeDasteModel { GAttributeDasteID = Id });
            Assert.Null(Bll.Select(new AttributeDasteModel { GAttributeDasteID = Id }));
            // Delete removes the detail rows along with the Daste row.
            Assert.Equal(0, Count("AttributeDasteDetail", "GAttributeDasteID", Id));
        }

        [Fact]
        public void AttributeListValueIsAddedReadListedEditedAndDeleted()
        {
            AttributeListValueBLL Bll = new AttributeListValueBLL();
            Guid Attribute = Guid.NewGuid();
            Guid Id = Bll.Insert(new AttributeListValueModel { GAttributeID = Attribute, ListValue = "1", ListTitle = "One", ListRowNumber = 1 });
            Bll.Update(new AttributeListValueModel { GListID = Id, GAttributeID = Attribute, ListValue = "2", ListTitle = "Two", ListRowNumber = 2 });
            AttributeListValueModel Read = Bll.Select(new AttributeListValueModel { GListID = Id });
            // All four fields written by Update, including ListRowNumber and GAttributeID, are
            // compared as one tuple, so a single assertion reports any mismatch.
            Assert.Equal(("2", "Two", 2, Attribute), (Read.ListValue, Read.ListTitle, Read.ListRowNumber, Read.GAttributeID));
            Assert.Contains(Bll.SelectAll(), l => l.GListID == Id);
            Bll.Delete(Read);
            Assert.Null(Bll.Select(Read));
        }

        [Fact]
        public void GroupAttributeIsAddedReadListedEditedAndDeleted()
        {
            Attribute2KalaGroupBLL Bll = new Attribute2KalaGroupBLL();
            Attribute2KalaGroupModel Link = new Attribute2KalaGroupModel { GAttributeID = Guid.NewGuid(), GGroupID = Guid.NewGuid(), GCompanyID = Company, Value = "v", Priority = 1 };
            // Insert's key is copied into the model, because Update, Select and Delete below are
            // all passed this model.
            Link.GAttribute2KalaGroupID = Bll.Insert(Link);
            Link.Value = "w";
            Link.Priority = 5;
            Bll.Update(Link);
            Attribute2KalaGroupModel Read = Bll.Select(Link);
            Assert.Equal(("w", 5, Link.GGroupID), (Read.Value, Read.Priority, Read.GGroupID));
            Assert.Contains(Bll.SelectAll(), l => l.GAttribute2KalaGroupID == Link.GAttribute2KalaGroupID);
            Bll.Delete(Link);
            Assert.Null(Bll.Select(Link));
        }

        [Fact]
        public void InsertNewReplacesTheAttributesAndDetailsOfAGroup()
        {
            Attribute2KalaGroupBLL Bll = new Attribute2KalaGroupBLL();
            AttributeDetail2KalaGroupBLL DetailBll = new AttributeDetail2KalaGroupBLL();
            AttributeModel Size = NewAttribute(Guid.NewGuid(), "S", "M");
            AttributeModel Colour = NewAttribute(Guid.NewGuid(), "Red");
            Guid Group = Guid.NewGuid();
            Bll.Insert(new Attribute2KalaGroupModel { GAttributeID = Colour.GAttributeID, GGroupID = Group });
            // Before InsertNew the group holds Colour and its Red detail, and InsertNew has to
            // remove both.
            DetailBll.Insert(new AttributeDetail2KalaGroupModel { GGroupID = Group, GAttributeID = Colour.GAttributeID, GAttributeDetailID = Colour.lstAttributeDetail[0].GAttributeDetailID });

            Guid Small = Size.lstAttributeDetail.Single(d => d.AttributeDetailValue == "S").GAttributeDetailID;
            // The group key is passed on its own and the models carry no GGroupID, so InsertNew
            // must set it, as the check on All shows.
            Bll.InsertNew(Group,
                new List<Attribute2KalaGroupModel> { new Attribute2KalaGroupModel { GAttributeID = Size.GAttributeID, Priority = 1, Value = "x" } },
                new List<AttributeDetail2KalaGroupModel> { new AttributeDetail2KalaGroupModel { GAttributeID = Size.GAttributeID, GAttributeDetailID = Small } });

            // Only linked attributes come back, so Colour's old link is gone and Size is the
            // single one, with its Value x.
            Attribute2KalaGroupModel Checked = Assert.Single(Bll.SelectCheckedAttributeGGroupID(Group));
            Assert.Equal((Size.GAttributeID, "x"), (Checked.GAttributeID, Checked.Value));
            // SelectAllGGroupID also lists attributes not linked to the group: Colour still
            // appears but with an empty link key, while Size carries the group key.
            List<Attribute2KalaGroupModel> All = Bll.SelectAllGGroupID(Group);
            Assert.Equal(Group, All.Single(a => a.GAttributeID == Size.GAttributeID).GGroupID);
            Assert.Equal(Guid.Empty, All.Single(a => a.GAttributeID == Colour.GAttributeID).GAttribute2KalaGroupID);
            // Only the Small detail stays linked; Colour's Red link was removed.
            Assert.Equal(Small, Assert.Single(DetailBll.SelectByGGroupID(Group)).GAttributeDetailID);

            // a call that fails after the group's links were deleted leaves the group's links as they were
            Assert.ThrowsAny<Exception>(() => Bll.InsertNew(Group, new List<Attribute2KalaGroupModel> { new Attribute2KalaGroupModel { GAttributeID = Colour.GAttributeID } }, null));
            Assert.Equal(Size.GAttributeID, Assert.Single(Bll.SelectCheckedAttributeGGroupID(Group)).GAttributeID);
            Assert.Equal(Small, Assert.Single(DetailBll.SelectByGGroupID(Group)).GAttributeDetailID);
        }

        [Fact]
        public void GroupAttributeDetailsAreAddedReadByGroupAndDeletedByList()
        {
            AttributeDetail2KalaGroupBLL Bll = new AttributeDetail2KalaGroupBLL();
            AttributeModel Size = NewAttribute(Guid.NewGuid(), "S", "M", "L");
            Guid Group = Guid.NewGuid();
            // Take(2) links S and M, the first two details in the order NewAttribute added them,
            // and leaves L unlinked.
            foreach (AttributeDetailModel Detail in Size.lstAttributeDetail.Take(2))
                Bll.Insert(new AttributeDetail2KalaGroupModel { GGroupID = Group, GAttributeID = Size.GAttributeID, GAttributeDetailID = Detail.GAttributeDetailID, GCompanyID = Company });

            DataTable Table = Bll.SelectCheckedByGroupID_AttributeIDByDataSet(Group, Size.GAttributeID).Tables[0];
            // Every detail of the attribute is listed with a Checked column, 1 when linked and 0
            // otherwise. The expected L, M, S order is alphabetical by value, not insert order,
            // and Convert.ToInt32 keeps the text the same whatever numeric type Checked has.
            Assert.Equal(new[] { "L:0", "M:1", "S:1" }, Table.Rows.Cast<DataRow>().Select(r => r["AttributeDetailValue"] + ":" + Convert.ToInt32(r["Checked"])));

            List<AttributeDetail2KalaGroupModel> Linked = Bll.SelectByGGroupID(Group);
            Assert.Equal(2, Linked.Count);
            // Delete takes a list and removes only the links in it, so dropping the first leaves
            // exactly the second.
            Bll.Delete(Linked.Take(1).ToList());
            Assert.Equal(Linked[1].GAttributeDetailID, Assert.Single(Bll.SelectByGGroupID(Group)).GAttributeDetailID);
        }

        [Fact]
        public void GroupToAttributeDetailLinkIsAddedReadListedEditedAndDeleted()
        {
            KalaGroup2AttributeDetailBLL Bll = new KalaGroup2AttributeDetailBLL();
            Guid Id = Bll.Insert(new KalaGroup2AttributeDetailModel { GGroupID = Guid.NewGuid(), GAttributeDetailID = Guid.NewGuid(), GCompanyID = Company });
            // Update moves the link to a new group and detail, both fresh Guids, keeping only its
            // key.
            KalaGroup2AttributeDetailModel Link = new KalaGroup2AttributeDetailModel { GKalaGroup2AttributeDetailID = Id, GGroupID = Guid.NewGuid(), GAttributeDetailID = Guid.NewGuid(), GCompanyID = Company };
            Bll.Update(Link);
            KalaGroup2AttributeDetailModel Read = Bll.Select(Link);
            Assert.Equal((Link.GGroupID, Link.GAttributeDetailID), (Read.GGroupID, Read.GAttributeDetailID));
            Assert.Contains(Bll.SelectAll(), l => l.GKalaGroup2AttributeDetailID == Id);
            Bll.Delete(Link);
            Assert.Null(Bll.Select(Link));
        }

        [Fact]
        public void KalaAttributeIsAddedReadListedEditedAndDeleted()
        {
            KalaToAttributeBLL Bll = new KalaToAttributeBLL();
            Guid Kala = Guid.NewGuid();
            Guid Id = Bll.Insert(new KalaToAttributeModel { GKalaID = Kala, GAttributeID = Guid.NewGuid(), GCompanyID = Company });
            // Update swaps in a new attribute and sets IsMandatory, which Insert left unset.
            KalaToAttributeModel Link = new KalaToAttributeModel { GKalaToAttributeID = Id, GKalaID = Kala, GAttributeID = Guid.NewGuid(), GCompanyID = Company, IsMandatory = true };
            Bll.Update(Link);
            KalaToAttributeModel Read = Bll.Select(Link);
            Assert.Equal((true, Link.GAttributeID, Kala), (Read.IsMandatory, Read.GAttributeID, Read.GKalaID));
            Assert.Contains(Bll.SelectAll(), l => l.GKalaToAttributeID == Id);
            Bll.Delete(Link);
            Assert.Null(Bll.Select(Link));
        }

        [Fact]
        public void SecondKalaGroupIsAddedReadListedEditedAndDeletedOnlyWhenNoGoodIsLinked()
        {
            SecondKalaGroupBLL Bll = new SecondKalaGroupBLL();
            // A Guid in N format is 32 hex digits, so the code cannot clash with codes from other
            // runs.
            Guid Id = Bll.Insert(new SecondKalaGroupModel { SecondKalaGroupCode = Guid.NewGuid().ToString("N"), SecondKalaGroupName = "Second", GCompanyID = Company });
            SecondKalaGroupModel Group = Bll.Select(new SecondKalaGroupModel { GSecondKalaGroupID = Id });
            // Besides its Guid key, the stored group gets a numeric SecondKalaGroupID, expected to
            // be positive.
            Assert.True(Group.SecondKalaGroupID > 0);
            Group.SecondKalaGroupName = "Renamed";
            Bll.Update(Group);
            Assert.Equal("Renamed", Bll.Select(Group).SecondKalaGroupName);
            Assert.Contains(Bll.SelectAll(), g => g.GSecondKalaGroupID == Id);

            Guid Link = Guid.NewGuid();
            // The link row goes in through raw SQL with a random good key; naming the group is all
            // it needs to block Delete.
            DatabaseFixture.Scalar("INSERT INTO SecondKalaGroupToKala (GSecondKalaGroupToKalaID, GKalaID, GSecondKalaGroupID) VALUES (@Id, @Kala, @Group)",
                new SqlParameter("@Id", Link), new SqlParameter("@Kala", Guid.NewGuid()), new SqlParameter("@Group", Id));
            Bll.Delete(Group);
            Assert.NotNull(Bll.Select(Group));
            Delete("SecondKalaGroupToKala", "GSecondKalaGroupToKalaID", Link);

            Bll.Delete(Group);
            Assert.Null(Bll.Select(Group));
        }
    }
}
