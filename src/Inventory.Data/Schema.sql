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
