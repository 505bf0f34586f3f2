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
    GModelKalaId uniqueidentifier NULL,
    GVarietyId uniqueidentifier NULL,
    KalaID int NULL,
    GGroupID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    kImage varbinary(max) NULL
);

-- Lookup lists: units, organisation units, varieties, qualities, services, tax rates, counting types,
-- final statuses, order and receive kinds, bill types, group code lengths.

CREATE TABLE [KalaUnit] (
    ID bigint NOT NULL PRIMARY KEY,
    KalaUnitName nvarchar(100) NULL
);

CREATE TABLE [OrganizationUnits] (
    ID int NOT NULL PRIMARY KEY,
    OrganizationUnitsName nvarchar(100) NULL
);

CREATE TABLE [Variety] (
    GVarietyId uniqueidentifier NOT NULL PRIMARY KEY,
    VarietyName nvarchar(100) NULL
);

CREATE TABLE [KalaQuality] (
    GQualityCode uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    QualityDesc nvarchar(200) NULL
);

CREATE TABLE [ServiceInfo] (
    GServiceID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    ServiceCode nvarchar(50) NULL,
    ServiceName nvarchar(200) NULL,
    vahed1 nvarchar(50) NULL,
    Price money NULL,
    ServiceDesc nvarchar(500) NULL
);

CREATE TABLE [TaxVat] (
    GInvTaxVatId uniqueidentifier NOT NULL PRIMARY KEY,
    TaxPercent decimal(18,4) NULL,
    VatPercent decimal(18,4) NULL,
    SumPercent decimal(18,4) NULL
);

CREATE TABLE [CountingType] (
    GCountingTypeID uniqueidentifier NOT NULL PRIMARY KEY,
    CountingTypeCode int NULL,
    CountingTypeTitle nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [FinalStatus] (
    Code tinyint NOT NULL PRIMARY KEY,
    FinalStatusName nvarchar(100) NULL
);

-- 1 temporary, 2 record approval (FinalStatus.RecordApproval), 6 final (FinalStatusCode.Submited).
INSERT INTO [FinalStatus] (Code, FinalStatusName) VALUES (1, N'ثبت موقت');
INSERT INTO [FinalStatus] (Code, FinalStatusName) VALUES (2, N'تایید ثبت');
INSERT INTO [FinalStatus] (Code, FinalStatusName) VALUES (6, N'تایید نهایی');

CREATE TABLE [StockOrderKind] (
    OrderKindCode uniqueidentifier NOT NULL PRIMARY KEY,
    OrderKindName nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL
);

CREATE TABLE [StockReciveKind] (
    ReciveKindCode int NOT NULL PRIMARY KEY,
    ReciveKindName nvarchar(100) NULL
);

-- 7: a receipt whose goods go out at once (direct consumption).
INSERT INTO [StockReciveKind] (ReciveKindCode, ReciveKindName) VALUES (1, N'خرید');
INSERT INTO [StockReciveKind] (ReciveKindCode, ReciveKindName) VALUES (2, N'برگشت از فروش');
INSERT INTO [StockReciveKind] (ReciveKindCode, ReciveKindName) VALUES (7, N'خرید مصرف مستقیم');

CREATE TABLE [StockRecOrd2Detail] (
    GStockRecOrd2DetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GDetailID uniqueidentifier NULL,
    GOrderKindCode uniqueidentifier NULL,
    GReciveKindCode uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    RecOrdKind tinyint NULL,
    OrderKindCode int NULL,
    ReciveKindCode int NULL
);

CREATE TABLE [BillStockType] (
    BillStockTypeCode int NOT NULL PRIMARY KEY,
    BillStockTypeName nvarchar(100) NULL
);

INSERT INTO [BillStockType] (BillStockTypeCode, BillStockTypeName) VALUES (1, N'ورود');
INSERT INTO [BillStockType] (BillStockTypeCode, BillStockTypeName) VALUES (2, N'خروج');

CREATE TABLE [GroupKalaLenght] (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GroupKala1 tinyint NULL,
    GroupKala2 tinyint NULL,
    GroupKala3 tinyint NULL,
    GroupKala4 tinyint NULL,
    GroupKala5 tinyint NULL,
    GroupKala6 tinyint NULL,
    SerialLength tinyint NULL,
    BarcodeLenght tinyint NULL,
    BarcodeType tinyint NULL,
    SerialStandard bit NULL,
    KalaSerialCount tinyint NULL,
    KalaName bit NULL,
    KalaNameGroup bit NULL,
    KalaName1 bit NULL,
    KalaName2 bit NULL,
    KalaName3 bit NULL,
    KalaName4 bit NULL,
    KalaName5 bit NULL,
    LeftKalaSerial bit NULL
);

-- Stock ledger, opening stock, serials, serial changes, standard prices and order points.

CREATE TABLE [Inv] (
    GInvID uniqueidentifier NOT NULL PRIMARY KEY,
    InvName nvarchar(100) NULL, GCompanyID uniqueidentifier NULL, GAccID uniqueidentifier NULL, GTafzilID uniqueidentifier NULL, GTafzilID5 uniqueidentifier NULL, GTafzilID6 uniqueidentifier NULL, GKasrAccID uniqueidentifier NULL, GKasrTafzilID uniqueidentifier NULL, GKasrTafzilID5 uniqueidentifier NULL, GKasrTafzilID6 uniqueidentifier NULL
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
    BuyDeadLine int NULL, Mojoodi decimal(18,4) NULL
);

-- Groups of goods: the columns that Kala.GetTopGroupName reads.

CREATE TABLE [KalaGroup] (
    GGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    GParentGroupID uniqueidentifier NULL,
    GroupCode nvarchar(50) NULL,
    GroupName nvarchar(200) NULL
);

-- Attributes of goods and groups, and secondary groups.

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
    GAttributeDetailID uniqueidentifier NULL,
    AttributeID int NULL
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

-- Goods: similar goods, secondary units, labels, barcodes, order and tracking numbers, parts, the attributes laid flat
-- for the export, the users of each group, the buy and sale invoice lines that name a good, and barcode printing.

CREATE TABLE [SimilarKala] (
    GSimilarKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GMasterKalaID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [SecondaryUnits] (
    GSecondaryUnitsID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaID uniqueidentifier NULL,
    GSecUnitID uniqueidentifier NULL,
    SecUnitName nvarchar(100) NULL,
    SecUnitAmt decimal(18,4) NULL,
    MainUnitAmt decimal(18,4) NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [KalaLabel] (GKalaLabelId uniqueidentifier NOT NULL PRIMARY KEY, GKalaId uniqueidentifier NULL, LabelName nvarchar(100) NULL);
CREATE TABLE [KalaBarcode] (GKalaBarcodeId uniqueidentifier NOT NULL PRIMARY KEY, GKalaId uniqueidentifier NULL, Barcode nvarchar(50) NULL);
CREATE TABLE [KalaDetail] (GKalaDetailId uniqueidentifier NOT NULL PRIMARY KEY, GKalaId uniqueidentifier NULL, KalaDetailName nvarchar(200) NULL);
CREATE TABLE [KalaSefRad] (GKalaSefRadId uniqueidentifier NOT NULL PRIMARY KEY, GKalaId uniqueidentifier NULL, SefareshNo nvarchar(50) NULL, RadyabiNo nvarchar(50) NULL);
CREATE TABLE [KalaAttribute] (GKalaID uniqueidentifier NULL, AttributeName nvarchar(100) NULL, AttributeValue nvarchar(200) NULL);
CREATE TABLE [KalaGroupUser] (GGroupID uniqueidentifier NOT NULL, GUserID uniqueidentifier NOT NULL, PRIMARY KEY (GGroupID, GUserID));

CREATE TABLE [tblBuyFactorItems] (GBuyFactorItemsID uniqueidentifier NOT NULL PRIMARY KEY, KalaID int NULL);
CREATE TABLE [tblSelFactorItems] (GSelFactorItemsID uniqueidentifier NOT NULL PRIMARY KEY, KalaID int NULL);
CREATE TABLE [tblRetBuyFactorItems] (GRetBuyFactorItemsID uniqueidentifier NOT NULL PRIMARY KEY, KalaID int NULL);
CREATE TABLE [tblRetSelFactorItems] (GRetSelFactorItemsID uniqueidentifier NOT NULL PRIMARY KEY, KalaID int NULL);

CREATE TABLE [BarcodePrintMaster] (
    GBarcodePrintMasterID uniqueidentifier NOT NULL PRIMARY KEY,
    GStatementPriceMainID uniqueidentifier NULL,
    PrintDate nvarchar(10) NULL,
    PrintCount int NULL,
    Descrioption nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [BarcodePrintDetail] (
    GBarcodePrintDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GBarcodePrintMasterID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    BarcodePrintCount int NULL,
    GCompanyID uniqueidentifier NULL
);

-- Accounting vouchers and their lines, supplementary details of operations, settings of a financial year, formulas of goods.

CREATE TABLE [Sanad] (
    GSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    SanadID int NULL,
    SanadNo nvarchar(50) NULL,
    SanadDate nvarchar(10) NULL,
    SanadTime nvarchar(10) NULL,
    SanadDesc nvarchar(1000) NULL,
    SanadNote1 nvarchar(200) NULL,
    SanadNote2 nvarchar(200) NULL,
    SanadNote3 nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    OperNo nvarchar(50) NULL,
    Status nvarchar(2) NULL,
    [Count] int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    OkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
);

CREATE TABLE [Sanadrad] (
    GSanadradID uniqueidentifier NOT NULL PRIMARY KEY,
    SanadradID int NULL,
    GSanadID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GSubDetailIDVAT uniqueidentifier NULL,
    Debit decimal(18,4) NULL,
    Credit decimal(18,4) NULL,
    DebitCurrency decimal(18,4) NULL,
    CreditCurrency decimal(18,4) NULL,
    AccKind tinyint NULL,
    Description nvarchar(1000) NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyTypeName nvarchar(50) NULL,
    CurrencyPrice decimal(18,4) NULL,
    CurrencyRate decimal(18,4) NULL,
    PriceType tinyint NULL,
    GSerialID uniqueidentifier NULL,
    SerialId int NULL,
    MashmolKind tinyint NULL,
    VatKind tinyint NULL,
    ArticleTypeCode tinyint NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL
);

CREATE TABLE [TakmilDetail] (
    GTakmilDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GOperID uniqueidentifier NULL,
    Description nvarchar(500) NULL
);

CREATE TABLE [GlobalValue] (
    FinancialYear int NOT NULL PRIMARY KEY,
    GVATAccId uniqueidentifier NULL,
    GVATSubDetailID4 uniqueidentifier NULL,
    GVATSubDetailID5 uniqueidentifier NULL,
    GVATSubDetailID6 uniqueidentifier NULL,
    GAvarezAccId uniqueidentifier NULL,
    GAvarezSubDetailID4 uniqueidentifier NULL,
    GAvarezSubDetailID5 uniqueidentifier NULL,
    GAvarezSubDetailID6 uniqueidentifier NULL,
    VATSubDetail4 int NULL,
    VATSubDetail5 int NULL,
    VATSubDetail6 int NULL, GEarnedAccID uniqueidentifier NULL, GEarnedSubDetailId uniqueidentifier NULL, GEarnedSubDetailId5 uniqueidentifier NULL, GEarnedSubDetailId6 uniqueidentifier NULL, EarnedSubDetail4 int NULL, EarnedSubDetail5 int NULL, EarnedSubDetail6 int NULL, GCostAccID uniqueidentifier NULL, GCostSubDetailId uniqueidentifier NULL, GCostSubDetailId5 uniqueidentifier NULL, GCostSubDetailId6 uniqueidentifier NULL, CostSubDetail4 int NULL, CostSubDetail5 int NULL, CostSubDetail6 int NULL
);

CREATE TABLE [KalaFormula] (
    GKalaFormulaID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaMasterID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    Amount decimal(18,4) NULL
);

-- Stock counting: sheet types, countings with their stores, goods, counts and serials; stock balancing.

CREATE TABLE [StoreWieldType] (
    GStoreWieldTypeCode uniqueidentifier NOT NULL PRIMARY KEY,
    StoreWieldTypeTitle nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL
);

CREATE TABLE [StoreWield] (
    GStoreWieldID uniqueidentifier NOT NULL PRIMARY KEY,
    StoreWieldNo nvarchar(10) NULL,
    FinancialYear int NULL,
    DateRegister nvarchar(10) NULL,
    StoreWieldNumber int NULL,
    GCompanyID uniqueidentifier NULL,
    GStoreWieldTypeCode uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    CountingTypeCode int NULL,
    IsOffline bit NULL,
    StoreWieldDesc nvarchar(500) NULL
);

CREATE TABLE [StoreWieldDetailInv] (
    GStoreWieldDetailInvID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GStoreWieldID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL
);

CREATE TABLE [StoreWieldDetailKala] (
    GStoreWieldDetailKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GStoreWieldID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GStoreWieldDetailInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
);

CREATE TABLE [StoreWieldCounting] (
    GStoreWieldCountingID uniqueidentifier NOT NULL PRIMARY KEY,
    GStoreWieldID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    DecimalCounting1 decimal(18,4) NULL,
    DecimalCounting2 decimal(18,4) NULL,
    DecimalCounting3 decimal(18,4) NULL
);

CREATE TABLE [StoreWieldSerial] (
    GStoreWieldSerialID uniqueidentifier NOT NULL PRIMARY KEY,
    GStoreWieldID uniqueidentifier NULL,
    SerialNo nvarchar(100) NULL
);

CREATE TABLE [StockInventoryBalancing] (
    GStockInventoryBalancingID uniqueidentifier NOT NULL PRIMARY KEY,
    StockInventoryBalancingNo nvarchar(50) NULL,
    DateRegister nvarchar(10) NULL,
    Amount decimal(18,4) NULL,
    Price decimal(18,4) NULL,
    Description nvarchar(500) NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GSanadKalaID uniqueidentifier NULL,
    InventoryBalancingTypeCode int NULL,
    GDebitMoinId uniqueidentifier NULL,
    GDebitTafzilId uniqueidentifier NULL,
    GDebitTafzil5Id uniqueidentifier NULL,
    GDebitTafzil6Id uniqueidentifier NULL,
    GCreditMoinId uniqueidentifier NULL,
    GCreditTafzilId uniqueidentifier NULL,
    GCreditTafzil5Id uniqueidentifier NULL,
    GCreditTafzil6Id uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18,4) NULL,
    IsFromInd bit NULL,
    CreatedName nvarchar(100) NULL
);

-- Transfers between stores, transfer requests, receipts and issue orders carried over by transfer, stores locked for a year (the move to a new year).

CREATE TABLE [Transfer] (
    GTransferID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    TransferID int NULL,
    TransferNo nvarchar(50) NULL,
    TransferDate nvarchar(10) NULL,
    RegDate nvarchar(10) NULL,
    FinancialYear int NULL,
    GFromInvID uniqueidentifier NULL,
    GToInvID uniqueidentifier NULL,
    SRFromInv bit NULL,
    SRToInv bit NULL,
    AtfNo nvarchar(50) NULL,
    Description nvarchar(500) NULL,
    FinalStatusCode tinyint NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL,
    GTransferRequestID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    TahvilDate nvarchar(10) NULL,
    TahvilTime nvarchar(5) NULL,
    TahvilGirande nvarchar(100) NULL,
    TahvilDesc nvarchar(500) NULL
);

CREATE TABLE [TransferItems] (
    GTransferItemID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GTransferID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantityv1 decimal(18,4) NULL,
    QuantityDesc nvarchar(100) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    QualityCode uniqueidentifier NULL,
    TransferItemsDesc nvarchar(500) NULL,
    GRequestKalaDetailID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL
);

CREATE TABLE [Transfers] (
    GTransfersID uniqueidentifier NOT NULL PRIMARY KEY,
    Description nvarchar(500) NULL
);

CREATE TABLE [TransfersDetail] (
    GTransfersDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GTransfersID uniqueidentifier NULL,
    GReceiptStockID uniqueidentifier NULL
);

CREATE TABLE [TransferRequest] (
    GTransferRequestID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    TransferRequestNo nvarchar(50) NULL,
    FinancialYear int NULL,
    GToInvID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    FinalStatusCode tinyint NULL,
    GCreatedBy uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL
);

CREATE TABLE [TransferRequestItems] (
    GTransferRequestItemID uniqueidentifier NOT NULL PRIMARY KEY,
    GTransferRequestID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    ApproveAmount decimal(18,4) NULL,
    QuantityDesc nvarchar(100) NULL,
    QualityCode uniqueidentifier NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    TransferItemsDesc nvarchar(500) NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL
);

CREATE TABLE [OrderTransfers] (
    GOrderTransfersID uniqueidentifier NOT NULL PRIMARY KEY,
    Description nvarchar(500) NULL
);

CREATE TABLE [OrderTransfersDetail] (
    GOrderTransfersDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GOrderTransfersID uniqueidentifier NULL,
    GOrderStockID uniqueidentifier NULL
);

CREATE TABLE [InvStatus] (
    GInvID uniqueidentifier NOT NULL,
    FinancialYear int NOT NULL,
    CompanyID nvarchar(50) NULL
);

-- Stock receipts with their items, other costs and payments, goods of foreign orders received, stock bills and their other costs.

CREATE TABLE [ReceiptStock] (
    GReceiptStockID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    ReceiptStockNo nvarchar(50) NULL,
    AtfNo nvarchar(50) NULL,
    ReceiptStockDate nvarchar(10) NULL,
    GInvID uniqueidentifier NULL,
    ReciveKindCode int NULL,
    GBillStockID uniqueidentifier NULL,
    GTransferId uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    FinalStatusCode int NULL,
    IsOffline bit NULL,
    ReceiptStatusCode tinyint NULL,
    SentStatusCode int NULL
);

CREATE TABLE [ReceiptStockItem] (
    GReceiptStockItemID uniqueidentifier NOT NULL PRIMARY KEY,
    GReceiptStockID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    GFOPayKalaID uniqueidentifier NULL,
    GroupID int NULL,
    InvKalaTypeID int NULL,
    Quantityv1 decimal(18,4) NULL,
    SecUnitQuantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    DiscountPrice decimal(18,4) NULL,
    OtherCost decimal(18,4) NULL,
    RowCostPrice decimal(18,4) NULL,
    IsAward bit NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    Descript nvarchar(500) NULL
);

CREATE TABLE [OtherCostStock] (
    GOtherCostStockId uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GRecieptStockId uniqueidentifier NULL,
    OtherCostTypeCode int NULL,
    SupplierPayment bit NULL,
    Price decimal(18,4) NULL
);

CREATE TABLE [ReceiptNahvePardakht] (
    GReceiptNahvePardakhtID uniqueidentifier NOT NULL PRIMARY KEY,
    GReceiptStockID uniqueidentifier NULL,
    Price decimal(18,4) NULL
);

CREATE TABLE [FOPayKala] (
    GFOPayKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GReceiptStockID uniqueidentifier NULL,
    GReceiptStockItemID uniqueidentifier NULL,
    ReceiptQuantity decimal(18,4) NULL
);

CREATE TABLE [BillStock] (
    GBillStockID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    FinalStatusCode int NULL,
    BillStockNo nvarchar(50) NULL
);

CREATE TABLE [BillStockItem] (
    GBillStockItemID uniqueidentifier NOT NULL PRIMARY KEY,
    GBillStockID uniqueidentifier NULL,
    Descript nvarchar(500) NULL
);

CREATE TABLE [BillStockOtherCost] (
    GBillStockOtherCostId uniqueidentifier NOT NULL PRIMARY KEY,
    Description nvarchar(500) NULL,
    Price decimal(18,4) NULL,
    BillStockOtherCostTypeCode int NULL,
    GCompanyID uniqueidentifier NULL,
    GBillStockOtherCostTypeCode uniqueidentifier NULL,
    GBillStockId uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzilId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL
);

-- Assembly and production: assemblies (Montaj) and goods assemblies (KalaAssembly), each with its products and consumed goods.

CREATE TABLE [Montaj] (
    GMontajID uniqueidentifier NOT NULL PRIMARY KEY,
    MontajNo nvarchar(50) NULL,
    MontajDate nvarchar(10) NULL,
    MontajAtf nvarchar(100) NULL,
    MontajDescription nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    GSanadID uniqueidentifier NULL,
    IsMontaj bit NULL,
    StatusCode tinyint NULL,
    StatusName nvarchar(100) NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL
);

CREATE TABLE [MontajProduct] (
    GMontajProductID uniqueidentifier NOT NULL PRIMARY KEY,
    GMontajID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    TotalPrice decimal(18,4) NULL,
    CostPrice decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
);

CREATE TABLE [MontajConsum] (
    GMontajConsumID uniqueidentifier NOT NULL PRIMARY KEY,
    GMontajID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    TotalPrice decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
);

CREATE TABLE [KalaAssembly] (
    GKalaAssemblyID uniqueidentifier NOT NULL PRIMARY KEY,
    KalaAssemblyNo nvarchar(50) NULL,
    KalaAssemblyDate nvarchar(10) NULL,
    KalaAssemblyAtf nvarchar(100) NULL,
    KalaAssemblyDescription nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    GSanadID uniqueidentifier NULL,
    IsMontaj bit NULL,
    StatusCode tinyint NULL,
    StatusName nvarchar(100) NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL
);

CREATE TABLE [KalaAssemblyProduct] (
    GKalaAssemblyProductID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaAssemblyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    TotalPrice decimal(18,4) NULL,
    CostPrice decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
);

CREATE TABLE [KalaAssemblyConsum] (
    GKalaAssemblyConsumID uniqueidentifier NOT NULL PRIMARY KEY,
    GKalaAssemblyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    TotalPrice decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
);

-- Shipping goods to and receiving them back from maintenance centres; definitions of data transfers between systems.

CREATE TABLE [ShippingToMC] (
    GShippingToMCID uniqueidentifier NOT NULL PRIMARY KEY,
    ShippingToMCDate nvarchar(10) NULL
);

CREATE TABLE [ShippingToMCDetail] (
    GShippingToMCDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GShippingToMCID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GkalaID uniqueidentifier NULL,
    GSecKalaUnitID uniqueidentifier NULL,
    Quntity decimal(18,4) NULL,
    SecQuantity decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
);

CREATE TABLE [ReceiveFromMC] (
    GReceiveFromMCID uniqueidentifier NOT NULL PRIMARY KEY,
    ReceiveFromMCDate nvarchar(10) NULL
);

CREATE TABLE [ReceiveFromMCDetail] (
    GReceiveFromMCDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GReceiveFromMCID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GkalaID uniqueidentifier NULL,
    GSecKalaUnitID uniqueidentifier NULL,
    Quntity decimal(18,4) NULL,
    SecQuantity decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
);

CREATE TABLE [SystemTransfer] (
    GSystemTransferID uniqueidentifier NOT NULL PRIMARY KEY,
    SystemTransferCode int NULL,
    SystemTransferName nvarchar(100) NULL
);

CREATE TABLE [SystemTransferItem] (
    GSystemTransferItemID uniqueidentifier NOT NULL PRIMARY KEY,
    GSystemTransferID uniqueidentifier NULL,
    TransferTablePriority int NULL,
    TransferTableName nvarchar(100) NULL,
    PKFieldName nvarchar(100) NULL,
    ParentTransferTableName nvarchar(100) NULL,
    TableFileName nvarchar(200) NULL,
    TableType int NULL,
    TableDateName nvarchar(100) NULL,
    TableDateType int NULL
);

-- Issue orders, their lines and other costs, their links to voucher lines; the pre-invoices and sale requests they are made from.

CREATE TABLE [OrderStock] (
    GOrderStockID uniqueidentifier NOT NULL PRIMARY KEY,
    OrderStockNo nvarchar(20) NULL,
    AtfNo nvarchar(20) NULL,
    OrderStockDate nvarchar(10) NULL,
    FinancialYear int NULL,
    GInvID uniqueidentifier NULL,
    OrderKindCode int NULL,
    FinalStatusCode int NULL,
    GSanadID uniqueidentifier NULL,
    GPreFactorID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    GReturnBuyAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    IsOffline bit NULL,
    GCreatedBy uniqueidentifier NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    SentStatusCode int NULL
);

CREATE TABLE [OrderStockItems] (
    GOrderStockItemsID uniqueidentifier NOT NULL PRIMARY KEY,
    GOrderStockID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    GroupID int NULL,
    Quantityv1 decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    TotalPrice decimal(18,4) NULL,
    VATPrice decimal(18,4) NULL,
    DiscountPrice decimal(18,4) NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GSaleRequestMasterId uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    IsAward bit NULL,
    KalaDescript nvarchar(500) NULL
);

CREATE TABLE [OtherCostOrderStock] (
    GOtherCostOrderStockId uniqueidentifier NOT NULL PRIMARY KEY,
    GOrderStockId uniqueidentifier NULL,
    Price decimal(18,4) NULL,
    Description nvarchar(500) NULL,
    GMoinId_D uniqueidentifier NULL,
    GTafzilId_D uniqueidentifier NULL,
    GTafzil5Id_D uniqueidentifier NULL,
    GTafzil6Id_D uniqueidentifier NULL,
    GMoinId_C uniqueidentifier NULL,
    GTafzilId_C uniqueidentifier NULL,
    GTafzil5Id_C uniqueidentifier NULL,
    GTafzil6Id_C uniqueidentifier NULL
);

CREATE TABLE [OrderStockToSanadrad] (
    GOrderStockToSanadradID uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GOrderStockID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GSanadradID uniqueidentifier NULL
);

CREATE TABLE [PreFactorMaster] (
    GPreFactorID uniqueidentifier NOT NULL PRIMARY KEY,
    PreFactorNo nvarchar(20) NULL,
    GOrderStockID uniqueidentifier NULL
);

CREATE TABLE [SaleRequestMaster] (
    GSaleRequestID uniqueidentifier NOT NULL PRIMARY KEY,
    SaleRequestNo nvarchar(20) NULL,
    Status int NULL,
    GStatusBy uniqueidentifier NULL,
    StatusDesc nvarchar(500) NULL,
    GOrderStockID uniqueidentifier NULL
);

CREATE TABLE [SaleRequestDetail] (
    GSaleRequestDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GSaleRequestMasterId uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Status int NULL,
    OrderQuantity decimal(18,4) NULL
);

-- Internal sales between branches, the branches, the organisation's internal-control accounts.

CREATE TABLE [InternalSale] (
    GInternalSaleId uniqueidentifier NOT NULL PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    InternalSaleID int NULL,
    InternalSaleNo nvarchar(50) NULL,
    InternalSaleDate nvarchar(10) NULL,
    FinancialYear int NULL,
    GFromInvId uniqueidentifier NULL,
    GToInvId uniqueidentifier NULL,
    SRFromInv bit NULL,
    SRToInv bit NULL,
    GFromBranchId uniqueidentifier NULL,
    GToBranchId uniqueidentifier NULL,
    FromBranchName nvarchar(100) NULL,
    ToBranchName nvarchar(100) NULL,
    GSellerId uniqueidentifier NULL,
    GBuyerId uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GSanadId uniqueidentifier NULL,
    SanadNo nvarchar(50) NULL,
    FinalStatusCode tinyint NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(10) NULL,
    GLastUpDatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(10) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(10) NULL
);

CREATE TABLE [InternalSaleItems] (
    GInternalSaleItemId uniqueidentifier NOT NULL PRIMARY KEY,
    GInternalSaleId uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantityv1 decimal(18,4) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18,4) NULL,
    UnitPrice decimal(18,4) NULL,
    BuyQfPrice decimal(18,4) NULL,
    SaleQfPrice decimal(18,4) NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    InternalSaleItemsDesc nvarchar(500) NULL
);

CREATE TABLE [Branches] (
    GBranchId uniqueidentifier NOT NULL PRIMARY KEY,
    BranchName nvarchar(100) NULL,
    GSubDetailID uniqueidentifier NULL
);

CREATE TABLE [OrganDesc] (
    OrganName nvarchar(200) NULL,
    InternalControlBuyId uniqueidentifier NULL,
    InternalControlSaleId uniqueidentifier NULL
);

-- Automatic inventory pricing: the dates to price, the period vouchers, and the production costs and accounts it posts.

CREATE TABLE [AutoInvPriceLog] (
    GID uniqueidentifier NOT NULL,
    AutoPriceDate nvarchar(10) NOT NULL,
    FinancialYear int NULL,
    GCreatedBy uniqueidentifier NULL,
    PriceStatus tinyint NULL,
    PriceEndDate datetime NULL,
    PRIMARY KEY (GID, AutoPriceDate)
);

CREATE TABLE [YearMonthSanad] (
    GSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    FinancialYear int NULL,
    Month tinyint NULL,
    SanadDate nvarchar(10) NULL,
    YearMonthSanadTypeCode tinyint NULL
);

CREATE TABLE [Production] (
    GOperID uniqueidentifier NOT NULL PRIMARY KEY,
    GAccId uniqueidentifier NULL,
    GSubDetailId uniqueidentifier NULL,
    GSubDetailId5 uniqueidentifier NULL,
    GSubDetailId6 uniqueidentifier NULL,
    AbsPayment decimal(18,4) NULL,
    AbsHead decimal(18,4) NULL,
    AbsPaymankar decimal(18,4) NULL,
    IsPiecework bit NULL
);

CREATE TABLE [IndustrySanadSetting] (
    GIndustrySanadSettingID uniqueidentifier NOT NULL PRIMARY KEY,
    GAbsPaymentAccId uniqueidentifier NULL,
    GAbsPaymentSubDetailId4 uniqueidentifier NULL,
    GAbsPaymentSubDetailId5 uniqueidentifier NULL,
    GAbsPaymentSubDetailId6 uniqueidentifier NULL,
    GAbsHeadAccId uniqueidentifier NULL,
    GAbsHeadSubDetailId4 uniqueidentifier NULL,
    GAbsHeadSubDetailId5 uniqueidentifier NULL,
    GAbsHeadSubDetailId6 uniqueidentifier NULL,
    GIngCostAccId uniqueidentifier NULL,
    GIngCostSubDetailId4 uniqueidentifier NULL,
    GIngCostSubDetailId5 uniqueidentifier NULL,
    GIngCostSubDetailId6 uniqueidentifier NULL,
    GAbsMaterialAccId uniqueidentifier NULL,
    GAbsMaterialSubDetailId4 uniqueidentifier NULL,
    GAbsMaterialSubDetailId5 uniqueidentifier NULL,
    GAbsMaterialSubDetailId6 uniqueidentifier NULL,
    GAbsPaymankarAccId uniqueidentifier NULL,
    GAbsPaymankarSubDetailId4 uniqueidentifier NULL,
    GAbsPaymankarSubDetailId5 uniqueidentifier NULL,
    GAbsPaymankarSubDetailId6 uniqueidentifier NULL
);
