/*
 * An attribute with its name, type key and company, plus its details; the detail list starts
 * empty, not null.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Entity
{
    public class AttributeModel
    {
        public Guid GAttributeID { get; set; }
        public string AttributeName { get; set; }
        public Guid GAttributeTypeCode { get; set; }
        public Guid GCompanyID { get; set; }
        public List<AttributeDetailModel> lstAttributeDetail { get; set; } = new List<AttributeDetailModel>();
    }
}
