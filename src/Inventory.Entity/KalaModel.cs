/*
 * Carries a good's master data together with every collection attached to it. Each list is created
 * empty with the object, so callers can add rows without a null check.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class KalaModel
    {
        /// <summary>
        /// GKalaID is the Guid key; KalaID is an int identifier and KalaNo is the good's number as
        /// text.
        /// </summary>
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public int KalaID { get; set; }
        public string KalaNo { get; set; }
        /// <summary>
        /// These Guids refer to the good's group, brand, country, model and variety; ModelKalaModel
        /// supplies GModelKalaId.
        /// </summary>
        public Guid GGroupID { get; set; }
        public Guid GBrandId { get; set; }
        public Guid GCountryId { get; set; }
        public Guid GModelKalaId { get; set; }
        public Guid GVarietyId { get; set; }
        public Guid GCompanyID { get; set; }
        /// <summary>
        /// Image bytes of the good; this is null until set, since it has no initializer.
        /// </summary>
        public byte[] kImage { get; set; }
        public List<SimilarKalaModel> lstSimilarKala { get; set; } = new List<SimilarKalaModel>();
        public List<SecondaryUnitsModel> lstSecondaryUnits { get; set; } = new List<SecondaryUnitsModel>();
        public List<SecondKalaGroupModel> LstSecondKalaGroup { get; set; } = new List<SecondKalaGroupModel>();
        /// <summary>
        /// Order points per store and unit, in the screen's shape (InvOrderPointModel) rather than
        /// the stored row shape (KalaOrderPointModel).
        /// </summary>
        public List<InvOrderPointModel> lstInvOrderPoint { get; set; } = new List<InvOrderPointModel>();
        public List<Attribute2TblKalaModel> lstAttribute2TblKala { get; set; } = new List<Attribute2TblKalaModel>();
        public List<KalaLabelModel> lstKalaLabel { get; set; } = new List<KalaLabelModel>();
        public List<KalaBarcodeModel> lstKalaBarcode { get; set; } = new List<KalaBarcodeModel>();
        public List<KalaSefRadModel> lstKalaSefRad { get; set; } = new List<KalaSefRadModel>();
        /// <summary>
        /// Formula inputs: each names another good and how much of it one unit of this good takes.
        /// </summary>
        public List<KalaFormulaModel> lstKalaFormula { get; set; } = new List<KalaFormulaModel>();
        public List<KalaDetailModel> lstKalaDetail { get; set; } = new List<KalaDetailModel>();
    }
}
