/*
 * Creates, reads, updates and deletes group rows through KalaGroupDAL, and each write is followed
 * by KalaDAL.ExecuteAttribute. Insert stores the group first and then uses the returned ID to add
 * user-access rows tied to the group's parent. Delete goes through CanDelete first, which refuses
 * while any of five kinds of dependent row still points at the group. Every method passes
 * DatabaseName on to choose the target database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Inventory.Entity;
using DORSANEX.CommonLibrary;
using Inventory.Data;
using UserAccessDAL = UserAccess.Data;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class KalaGroupBLL
    {
        public KalaGroupBLL() { }
        public Guid Insert(KalaGroupModel KalaGroup, string DatabaseName = "")
        {
            Guid _GroupID = new Guid();

            // The group row is written first because the ID it returns is the key that the access
            // call on the next line needs.
            _GroupID = KalaGroupDAL.Insert(KalaGroup, DatabaseName: DatabaseName);
            // Passes the new group's ID together with KalaGroup.GParentGroupID, so the access rows
            // added depend on which parent the group is placed under.
            UserAccessDAL.KalaGroupUserDAL.InsertByGParentId(_GroupID, KalaGroup.GParentGroupID, DatabaseName: DatabaseName);
            KalaDAL.ExecuteAttribute();
            return _GroupID;
        }
        public KalaGroupModel Select(KalaGroupModel KalaGroup, string DatabaseName = "")
        {
            // A null model gives null without a query; only GGroupID of a non-null model is read.
            if (KalaGroup != null)
                return KalaGroupDAL.Select(KalaGroup.GGroupID, DatabaseName: DatabaseName);
            else
                return null;
        }
        public List<KalaGroupModel> SelectAll(string DatabaseName = "")
        {
            return KalaGroupDAL.SelectAll(DatabaseName: DatabaseName);
        }
        public void Update(KalaGroupModel KalaGroup, string DatabaseName = "")
        {
            KalaGroupDAL.Update(KalaGroup, DatabaseName: DatabaseName);
            KalaDAL.ExecuteAttribute();
        }
        /// <summary>
        /// Asks five business classes in turn whether any row references the group. The first one
        /// that reports a match stops the check with false, and true means none of them did.
        /// </summary>
        private bool CanDelete(KalaGroupModel KalaGroup, string DatabaseName = "")
        {
            Attribute2KalaGroupBLL _Attribute2KalaGroupBLL = new Attribute2KalaGroupBLL();
            if (_Attribute2KalaGroupBLL.SelectByGGroupIDTop(KalaGroup, DatabaseName) == true)
                return false;

            Attribute2KalaBLL _Attribute2KalaBLL = new Attribute2KalaBLL();
            if (_Attribute2KalaBLL.SelectByGKalaGroupIDTop(KalaGroup, DatabaseName) == true)
                return false;

            AttributeDetail2KalaGroupBLL _AttributeDetail2KalaGroupBLL = new AttributeDetail2KalaGroupBLL();
            if (_AttributeDetail2KalaGroupBLL.SelectByGGroupIDTop(KalaGroup, DatabaseName) == true)
                return false;

            KalaGroup2AttributeDetailBLL _KalaGroup2AttributeDetailBLL = new KalaGroup2AttributeDetailBLL();
            if (_KalaGroup2AttributeDetailBLL.SelectByGGroupIDTop(KalaGroup, DatabaseName) == true)
                return false;

            KalaBLL _KalaBLL = new KalaBLL();
            if (_KalaBLL.SelectByGGroupIDTop(KalaGroup, DatabaseName) == true)
                return false;

            return true;
        }
        public void Delete(KalaGroupModel KalaGroup, string DatabaseName = "")
        {
            // When a reference remains, Delete returns quietly without throwing, so a caller
            // cannot tell a refused delete from a completed one.
            if (!CanDelete(KalaGroup, DatabaseName)) return;
            // Link rows are cleared before the group row itself, which is removed last.
            Attribute2KalaGroupDAL.DeleteByGGroupID(KalaGroup.GGroupID, DatabaseName: DatabaseName);
            AttributeDetail2KalaGroupDAL.DeleteByGGroupID(KalaGroup.GGroupID, DatabaseName: DatabaseName);
            KalaGroup2AttributeDetailDAL.DeleteByGGroupID(KalaGroup.GGroupID, DatabaseName: DatabaseName);
            KalaGroupDAL.Delete(KalaGroup.GGroupID, DatabaseName: DatabaseName);
            KalaDAL.ExecuteAttribute();
        }

        public List<KalaGroupModel> SelectChildrenByGroupCode(string GroupCode, string DatabaseName = "")
        {
            return Inventory.Data.KalaGroupDAL.SelectChildrenByGroupCode(GroupCode, DatabaseName: DatabaseName);
        }

    }

}
