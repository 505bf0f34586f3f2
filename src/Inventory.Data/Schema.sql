-- The inventory database: one table per stored model, columns named as the code names them.

CREATE TABLE [Brand] (
    GBrandId uniqueidentifier NOT NULL PRIMARY KEY,
    BrandName nvarchar(100) NULL
);

CREATE TABLE [Country] (
    GCountryId uniqueidentifier NOT NULL PRIMARY KEY,
    CountryName nvarchar(100) NULL
);

CREATE TABLE [ModelKala] (
    GModelKalaId uniqueidentifier NOT NULL PRIMARY KEY,
    ModelKalaName nvarchar(100) NULL
);

CREATE TABLE [Kala] (
    GKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    KalaNo nvarchar(50) NULL,
    KalaName nvarchar(200) NULL,
    GBrandId uniqueidentifier NULL,
    GCountryId uniqueidentifier NULL,
    GModelKalaId uniqueidentifier NULL
);

-- Attributes of goods and groups, and secondary groups (issue 4)

CREATE TABLE [AttributeType] (
    GAttributeTypeCode uniqueidentifier NOT NULL PRIMARY KEY,
    AttributeTypeName nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [Attribute] (
    GAttributeID uniqueidentifier NOT NULL PRIMARY KEY,
    AttributeName nvarchar(100) NULL,
    GAttributeTypeCode uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [AttributeDetail] (
    GAttributeDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GAttributeID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    AttributeDetailCode nvarchar(50) NULL,
    AttributeDetailValue nvarchar(200) NULL,
    AttributeDetailDesc1 nvarchar(200) NULL,
    AttributeDetailDesc2 nvarchar(200) NULL,
    AttributeDetailDesc3 nvarchar(200) NULL,
    AttributeDetailDesc4 nvarchar(200) NULL
);

CREATE TABLE [AttributeDaste] (
    GAttributeDasteID uniqueidentifier NOT NULL PRIMARY KEY,
    AttributeDasteName nvarchar(100) NULL
);

CREATE TABLE [AttributeDasteDetail] (
    GAttributeDasteDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GAttributeDasteID uniqueidentifier NULL,
    AttributeDasteDetailName nvarchar(100) NULL
);

CREATE TABLE [AttributeListValue] (
    GListID uniqueidentifier NOT NULL PRIMARY KEY,
    GAttributeID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    ListValue nvarchar(200) NULL,
    ListTitle nvarchar(200) NULL,
    ListRowNumber int NULL
);

CREATE TABLE [Attribute2TblKala] (
    GAttribute2TblKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GKalaGroupID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL
);

CREATE TABLE [Attribute2KalaGroup] (
    GAttribute2KalaGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    GAttributeID uniqueidentifier NULL,
    GGroupID uniqueidentifier NULL,
    GAttributeTypeCode uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    Value nvarchar(200) NULL,
    Priority int NULL
);

CREATE TABLE [AttributeDetail2KalaGroup] (
    GAttributeDetail2KalaGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    GGroupID uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [KalaGroup2AttributeDetail] (
    GKalaGroup2AttributeDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GGroupID uniqueidentifier NULL,
    GAttributeDetailID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [KalaToAttribute] (
    GKalaToAttributeID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaID uniqueidentifier NULL,
    GAttributeID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    IsMandatory bit NULL
);

CREATE TABLE [SecondKalaGroup] (
    GSecondKalaGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    SecondKalaGroupID int NULL,
    SecondKalaGroupCode nvarchar(50) NULL,
    SecondKalaGroupName nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [SecondKalaGroupToKala] (
    GSecondKalaGroupToKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GSecondKalaGroupID uniqueidentifier NULL
);
