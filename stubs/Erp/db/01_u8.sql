-- Part of the stand-in for the ERP's (U8) EAI interface, used because the ERP can't be had here.
-- 01_u8.sql: the ERP's own tables (database UFDATA) that the SQL sent by
-- 006_EvveNexExternalService/src/XMLHelper.cs (processCountXML, processXML, processXMLNew) reads.
-- Only the columns those statements select, join or filter on. No rows: tests insert their own.
-- "Changed since the last run" is filtered on plain datetime columns (dModifyDate,
-- dCusCreateDatetime, dnverifytime, dnmodifytime); no timestamp/ufts column is used.
-- Quantities are decimal(28,6); dimensions and weights float.
-- Lengths are wider than the checks in DataSync.cs, so tests can reach those checks.

-- Customers (WS_CUSTOMER_U8).
CREATE TABLE dbo.customer (
    cCusCode nvarchar(50) NOT NULL PRIMARY KEY,
    cCusName nvarchar(300) NULL,
    cCusMnemCode nvarchar(100) NULL,
    bCusState bit NULL,
    dModifyDate datetime NULL,
    dCusCreateDatetime datetime NULL
);

-- Inventory items (WS_MATERIAL_U8). cInvCCode is the item class code that BASE_TypeMapping
-- PART_TYPE codes are matched against as prefixes.
CREATE TABLE dbo.inventory (
    cInvCode nvarchar(60) NOT NULL PRIMARY KEY,
    cInvName nvarchar(255) NULL,
    cInvStd nvarchar(400) NULL,
    cInvCCode nvarchar(30) NULL,
    fLength float NULL,
    fWidth float NULL,
    fHeight float NULL,
    fGrossW float NULL,
    iVolume float NULL,
    cInvMnemCode nvarchar(255) NULL,
    cVUnit nvarchar(30) NULL,
    cInvDefine4 nvarchar(120) NULL,
    cInvDefine13 nvarchar(120) NULL,
    dModifyDate datetime NULL
);

-- Stock on hand (WS_STOCK_U8). Several rows per warehouse and item are allowed (the query sums
-- them), so there is no key over these columns.
CREATE TABLE dbo.CurrentStock (
    cWhCode nvarchar(30) NOT NULL,
    cInvCode nvarchar(60) NOT NULL,
    iQuantity decimal(28,6) NULL
);

-- Inbound and outbound vouchers: header RdRecordNN, lines rdRecordsNN joined on ID.
-- 10 = finished-goods receipt (WS_PDTINASN_U8), 08 = other receipt (WS_OTHERINASN_U8),
-- 32 = sales delivery (WS_SALESOUTASN_U8), 09 = other issue (WS_OTHEROUTASN_U8).
-- The lines have no key over these columns: irowno may be NULL (DataSync rejects such a line).

CREATE TABLE dbo.RdRecord10 (
    ID int NOT NULL PRIMARY KEY,
    cRdCode nvarchar(30) NULL,
    cWhCode nvarchar(30) NULL,
    cCode nvarchar(50) NULL,
    cVouchType nvarchar(10) NULL,
    cCusCode nvarchar(50) NULL,
    dnverifytime datetime NULL,
    dnmodifytime datetime NULL
);

CREATE TABLE dbo.rdRecords10 (
    ID int NOT NULL,
    cInvCode nvarchar(60) NULL,
    iQuantity decimal(28,6) NULL,
    cBVencode nvarchar(50) NULL,
    csocode nvarchar(50) NULL,
    irowno int NULL
);

CREATE TABLE dbo.RdRecord08 (
    ID int NOT NULL PRIMARY KEY,
    cRdCode nvarchar(30) NULL,
    cWhCode nvarchar(30) NULL,
    cCode nvarchar(50) NULL,
    cVouchType nvarchar(10) NULL,
    cCusCode nvarchar(50) NULL,
    dnverifytime datetime NULL,
    dnmodifytime datetime NULL
);

CREATE TABLE dbo.rdRecords08 (
    ID int NOT NULL,
    cInvCode nvarchar(60) NULL,
    iQuantity decimal(28,6) NULL,
    cBVencode nvarchar(50) NULL,
    csocode nvarchar(50) NULL,
    irowno int NULL
);

CREATE TABLE dbo.RdRecord32 (
    ID int NOT NULL PRIMARY KEY,
    cRdCode nvarchar(30) NULL,
    cWhCode nvarchar(30) NULL,
    cCode nvarchar(50) NULL,
    cVouchType nvarchar(10) NULL,
    cCusCode nvarchar(50) NULL,
    dnverifytime datetime NULL,
    dnmodifytime datetime NULL
);

CREATE TABLE dbo.rdRecords32 (
    ID int NOT NULL,
    cInvCode nvarchar(60) NULL,
    iQuantity decimal(28,6) NULL,
    cBVencode nvarchar(50) NULL,
    csocode nvarchar(50) NULL,
    irowno int NULL
);

CREATE TABLE dbo.RdRecord09 (
    ID int NOT NULL PRIMARY KEY,
    cRdCode nvarchar(30) NULL,
    cWhCode nvarchar(30) NULL,
    cCode nvarchar(50) NULL,
    cVouchType nvarchar(10) NULL,
    cCusCode nvarchar(50) NULL,
    dnverifytime datetime NULL,
    dnmodifytime datetime NULL
);

CREATE TABLE dbo.rdRecords09 (
    ID int NOT NULL,
    cInvCode nvarchar(60) NULL,
    iQuantity decimal(28,6) NULL,
    cBVencode nvarchar(50) NULL,
    csocode nvarchar(50) NULL,
    irowno int NULL
);
