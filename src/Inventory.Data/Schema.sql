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

-- Issue 5: stock ledger, opening stock, serials, serial changes, standard prices and order points.

CREATE TABLE [Inv] (
    GInvID uniqueidentifier NOT NULL PRIMARY KEY,
    InvName nvarchar(100) NULL
);

CREATE TABLE [SanadKala] (
    GSanadKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GOperID uniqueidentifier NULL,
    OperID int NULL,
    OperNo nvarchar(50) NULL,
    OperKind tinyint NULL,
    OperDate nvarchar(10) NULL,
    Varede decimal(18,4) NULL,
    Sadere decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    TotalPrice decimal(18,4) NULL,
    OtherCost decimal(18,4) NULL,
    VaredePrice decimal(18,4) NULL,
    SaderePrice decimal(18,4) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitVarede decimal(18,4) NULL,
    SecUnitSadere decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    IsAward bit NULL,
    Descript nvarchar(500) NULL
);

CREATE TABLE [InvKala] (
    GInvKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    FinancialYear int NULL,
    Quantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL
);

CREATE TABLE [KalaSerial] (
    GKalaSerialID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL,
    GInvID uniqueidentifier NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    SerialDate nvarchar(10) NULL
);

CREATE TABLE [Serial] (
    GSerialID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaSerialID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    SerialDate nvarchar(10) NULL,
    Varede decimal(18,4) NULL,
    Sadere decimal(18,4) NULL
);

CREATE TABLE [ChangeSerial] (
    GChangeSerialID uniqueidentifier NOT NULL PRIMARY KEY,
    ChangeSerialDate nvarchar(10) NULL
);

CREATE TABLE [ChangeSerialDetail] (
    GChangeSerialDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GChangeSerialID uniqueidentifier NULL,
    GKalaSerialID uniqueidentifier NULL,
    OldSerialNo nvarchar(100) NULL,
    NewSerialNo nvarchar(100) NULL
);

CREATE TABLE [KalaStandardPrice] (
    GKalaStandardPriceID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    FinancialYear int NULL,
    Price decimal(18,4) NULL
);

CREATE TABLE [KalaOrderPoint] (
    GKalaOrderPointId uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GKalaUnitID uniqueidentifier NULL,
    OrderPoint decimal(18,4) NULL,
    MaxInventory decimal(18,4) NULL,
    AutoOrder bit NULL,
    OrderAmountTypeCode int NULL,
    OrderAmountFixed decimal(18,4) NULL,
    BuyDeadLine int NULL
);

-- Owned by issue 3 (GroupKalaLenght) and issue 4 (KalaGroup): here only the columns that Kala.GetTopGroupName reads.

CREATE TABLE [GroupKalaLenght] (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    GroupKala1 tinyint NULL,
    GroupKala2 tinyint NULL,
    GroupKala3 tinyint NULL,
    GroupKala4 tinyint NULL,
    GroupKala5 tinyint NULL,
    GroupKala6 tinyint NULL
);

CREATE TABLE [KalaGroup] (
    GGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    GroupCode nvarchar(50) NULL,
    GroupName nvarchar(200) NULL
);
