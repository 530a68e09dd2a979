-- 01_tables.sql
-- The WMS tables: base data, inbound, outbound, stock, transfer, stocktake, mixed packs,
-- AS/RS commands, ERP/NCS interface, system settings, Excel import staging and user rights.
-- Header tables are keyed by id, detail tables by ids with id pointing at the header.
-- Keys are text (the code writes Guid strings) unless noted.

-- ===================================================================================
-- Base data
-- ===================================================================================

CREATE TABLE dbo.BASE_PART (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cpartnumber nvarchar(50) NULL,
    cpartname nvarchar(200) NULL,
    ctype nvarchar(50) NULL,
    mtype decimal(18,4) NULL,
    cstatus nvarchar(10) NULL,
    cspecifications nvarchar(500) NULL,
    calias nvarchar(200) NULL,
    cunits nvarchar(50) NULL,
    UNIT nvarchar(50) NULL,
    baseunit nvarchar(50) NULL,
    referunit nvarchar(50) NULL,
    inw decimal(18,4) NULL,
    icw decimal(18,4) NULL,
    ilength decimal(18,4) NULL,
    iwidth decimal(18,4) NULL,
    iheight decimal(18,4) NULL,
    cvolume decimal(18,4) NULL,
    volumeunits nvarchar(50) NULL,
    ineedcheck decimal(18,4) NULL,
    ineedwarn decimal(18,4) NULL,
    cinrule nvarchar(50) NULL,
    coutrule nvarchar(50) NULL,
    cbarrule nvarchar(50) NULL,
    cusetype nvarchar(50) NULL,
    cversion nvarchar(50) NULL,
    cdefaultware nvarchar(50) NULL,
    cdefaultcargo nvarchar(50) NULL,
    cdefaultvendor nvarchar(50) NULL,
    cerpcode nvarchar(50) NULL,
    csafeqty decimal(18,4) NULL,
    csafeqtyceiling decimal(18,4) NULL,
    dexpiredate datetime NULL,
    exp_days decimal(18,4) NULL,
    bonded decimal(18,4) NULL,
    NeedSerial int NULL,
    productcode nvarchar(50) NULL,
    boxnum decimal(18,4) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    lastupdatetime datetime NULL,
    lastupdateowner nvarchar(50) NULL
)
GO

-- Area <-> part assignment. The code inserts by position (BasePartListQuery.SetWLArea):
-- part number, area id, time text, user, priority. Keep this column order.
CREATE TABLE dbo.BASE_PART_AREA (
    partnumber nvarchar(50) NOT NULL,
    area_id nvarchar(50) NOT NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    ipriority int NULL,
    PRIMARY KEY (partnumber, area_id)
)
GO

-- Recommended locations of a part.
CREATE TABLE dbo.BASE_PART_CARGOSPACE (
    cpartnumber nvarchar(50) NOT NULL,
    cpositioncode nvarchar(50) NOT NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    PRIMARY KEY (cpartnumber, cpositioncode)
)
GO

CREATE TABLE dbo.BASE_AREA (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    area_name nvarchar(200) NULL,
    backupcpositioncode nvarchar(50) NULL,
    backupcposition nvarchar(200) NULL,
    flag nvarchar(10) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- cdefine2: warehouse kind, '0' automated store (LK), '1' flat store (PK).
-- bonded: 'Y' bonded, 'N' not bonded. worktype: SYS_PARAMETER WorkType code.
CREATE TABLE dbo.BASE_WAREHOUSE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cwareid nvarchar(50) NULL,
    cwarename nvarchar(200) NULL,
    cerpcode nvarchar(50) NULL,
    worktype nvarchar(10) NULL,
    cdefine1 nvarchar(50) NULL,
    cdefine2 nvarchar(50) NULL,
    leadercode nvarchar(50) NULL,
    leader nvarchar(100) NULL,
    leaderphone nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    bonded nvarchar(10) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    lastupdatetime datetime NULL,
    lastupdateowner nvarchar(50) NULL
)
GO

-- Locations. cx, cy, cz are text: the code concatenates them into the crane address.
CREATE TABLE dbo.BASE_CARGOSPACE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cpositioncode nvarchar(50) NULL,
    cposition nvarchar(200) NULL,
    warehouseid nvarchar(50) NULL,
    lineid nvarchar(50) NULL,
    ctype nvarchar(50) NULL,
    cusetype nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    lastcstatus nvarchar(10) NULL,
    imaxcapacity decimal(18,4) NULL,
    ioccupyqty decimal(18,4) NULL,
    weight decimal(18,4) NULL,
    weightunit nvarchar(50) NULL,
    occupyweight decimal(18,4) NULL,
    volume decimal(18,4) NULL,
    volumeunit nvarchar(50) NULL,
    occupyvolume decimal(18,4) NULL,
    ipriority decimal(18,4) NULL,
    ilength decimal(18,4) NULL,
    iwidth decimal(18,4) NULL,
    iheight decimal(18,4) NULL,
    ivolume decimal(18,4) NULL,
    cx nvarchar(10) NULL,
    cy nvarchar(10) NULL,
    cz nvarchar(10) NULL,
    dexpiredate datetime NULL,
    calias nvarchar(200) NULL,
    cerpcode nvarchar(50) NULL,
    ipermitmix decimal(18,4) NULL,
    is_allo decimal(18,4) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    lastupdatetime datetime NULL,
    lastupdateowner nvarchar(50) NULL
)
GO

-- Line-side locations.
CREATE TABLE dbo.BASE_LINE_INFO (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cpositioncode nvarchar(50) NULL,
    type nvarchar(50) NULL,
    vendor_code nvarchar(50) NULL,
    lineid nvarchar(50) NULL,
    cmemo nvarchar(500) NULL
)
GO

-- Production lines (target of the line import).
CREATE TABLE dbo.BASE_LINE_LIST (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    lineid nvarchar(50) NULL,
    linename nvarchar(200) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Cranes / RGV lines. PLCType 'LK' = automated store crane; FLAG '0' = in use.
CREATE TABLE dbo.BASE_CRANECONFIG (
    CRANEID nvarchar(50) NOT NULL PRIMARY KEY,
    CRANENAME nvarchar(200) NULL,
    PLCType nvarchar(50) NULL,
    FLAG nvarchar(10) NULL,
    cmemo nvarchar(500) NULL
)
GO

-- Stations of a crane. SITETYPE '2'/'3' are pick/drop stations.
CREATE TABLE dbo.BASE_CRANECONFIG_DETIAL (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    CRANEID nvarchar(50) NULL,
    SITEID nvarchar(50) NULL,
    SITETYPE nvarchar(10) NULL,
    FORMAT nvarchar(50) NULL,
    cmemo nvarchar(500) NULL
)
GO

CREATE TABLE dbo.BASE_CLIENT (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cclientid nvarchar(50) NULL,
    cclientname nvarchar(500) NULL,
    ccontactperson nvarchar(100) NULL,
    cphone nvarchar(50) NULL,
    caddress nvarchar(500) NULL,
    ctype nvarchar(50) NULL,
    calias nvarchar(200) NULL,
    ilever decimal(18,4) NULL,
    cstatus nvarchar(10) NULL,
    cerpcode nvarchar(50) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    lastupdatetime datetime NULL,
    lastupdateowner nvarchar(50) NULL
)
GO

-- Suppliers (target of the supplier import).
CREATE TABLE dbo.BASE_VENDOR (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cvendorid nvarchar(50) NULL,
    cvendor nvarchar(500) NULL,
    ccontactperson nvarchar(100) NULL,
    cphone nvarchar(50) NULL,
    caddress nvarchar(500) NULL,
    ctype nvarchar(50) NULL,
    calias nvarchar(200) NULL,
    ilevel decimal(18,4) NULL,
    cstatus nvarchar(10) NULL,
    cerpcode nvarchar(50) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    lastupdatetime datetime NULL,
    lastupdateowner nvarchar(50) NULL
)
GO

-- Departments (target of the department import).
CREATE TABLE dbo.BASE_DEPARTMENT (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    departmentno nvarchar(50) NULL,
    departmentname nvarchar(200) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- WMS operators; caccountid is the login (ZSICT1_USER.USERNO).
CREATE TABLE dbo.BASE_OPERATOR (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    caccountid nvarchar(50) NULL,
    coperatorname nvarchar(200) NULL,
    departmentno nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Areas an operator works in.
CREATE TABLE dbo.BASE_OPERATOR_AREA_NEW (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    caccountid nvarchar(50) NULL,
    area_id nvarchar(50) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Departments an operator delivers to.
CREATE TABLE dbo.BASE_DELIVER_DEPARTMENT (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    operatorno nvarchar(50) NULL,
    departmentno nvarchar(50) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Document reasons (ERP cRdCode). isfromerp '1' = usable for ERP documents.
CREATE TABLE dbo.BASE_DOCUREASON (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    reasoncode nvarchar(50) NULL,
    reasoncontent nvarchar(200) NULL,
    isfromerp nvarchar(10) NULL,
    cstatus nvarchar(10) NULL,
    cmemo nvarchar(500) NULL
)
GO

-- WMS <-> ERP code mapping. type: WareHouse_Type, PART_TYPE, IN, OUT. CStatus '0' = active.
CREATE TABLE dbo.BASE_TypeMapping (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    type nvarchar(50) NULL,
    WMS_TypeCode nvarchar(50) NULL,
    WMS_TypeName nvarchar(200) NULL,
    ERP_TypeCode nvarchar(50) NULL,
    ERP_TypeName nvarchar(200) NULL,
    CStatus nvarchar(10) NULL,
    dcreatetime datetime NULL,
    dcreateuser nvarchar(50) NULL
)
GO

-- Inbound and outbound document types.
CREATE TABLE dbo.INTYPE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cerpcode nvarchar(50) NULL,
    typename nvarchar(200) NULL,
    cstatus nvarchar(10) NULL
)
GO

CREATE TABLE dbo.OUTTYPE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cerpcode nvarchar(50) NULL,
    typename nvarchar(200) NULL,
    cstatus nvarchar(10) NULL
)
GO

-- Result texts of check functions (FUN_SN_ITEM_CONTROL ...).
CREATE TABLE dbo.PROC_FUN_RETURN_INFO (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    fun_proc_name nvarchar(100) NULL,
    info_code nvarchar(50) NULL,
    info_result nvarchar(50) NULL,
    info_msg nvarchar(500) NULL
)
GO

-- Mail recipients per bill type; isuser 1 = in use.
CREATE TABLE dbo.BASE_SENDEMAIL (
    billtype nvarchar(50) NOT NULL PRIMARY KEY,
    isuser decimal(18,0) NULL,
    sendpeople nvarchar(2000) NULL
)
GO

-- SMTP account; enablessl 1 = the account in use, prot = SMTP port.
CREATE TABLE dbo.BASE_SENDEMAILPELON (
    email nvarchar(200) NOT NULL PRIMARY KEY,
    host nvarchar(200) NULL,
    prot decimal(18,0) NULL,
    password nvarchar(200) NULL,
    enablessl decimal(18,0) NULL
)
GO

-- ===================================================================================
-- Inbound
-- ===================================================================================

-- Inbound notices. itype is text here (WMS IN type code, e.g. '46').
CREATE TABLE dbo.INASN (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    cerpcode nvarchar(50) NULL,
    itype nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cpo nvarchar(50) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NOT NULL DEFAULT (getdate()),
    cauditpersoncode nvarchar(50) NULL,
    dauditdate datetime NULL,
    cvendercode nvarchar(50) NULL,
    cvender nvarchar(500) NULL,
    inasn_ia_id nvarchar(50) NULL,
    specil_return decimal(18,4) NULL,
    critical_part decimal(18,4) NULL,
    reasoncode nvarchar(50) NULL,
    reasoncontent nvarchar(200) NULL,
    WORKTYPE nvarchar(10) NULL,
    SPLITCASENO nvarchar(50) NULL,
    Docdate datetime NULL,
    DocDueDate datetime NULL,
    HYNum nvarchar(50) NULL,
    Slpname nvarchar(100) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 nvarchar(50) NULL,
    ddefine4 nvarchar(50) NULL,
    idefine5 decimal(18,4) NULL
)
GO

CREATE TABLE dbo.INASN_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    LineID int NULL,
    cstatus nvarchar(10) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iquantity decimal(18,4) NULL,
    cinvbarcode nvarchar(100) NULL,
    cbatch nvarchar(50) NULL,
    cerpcodeline nvarchar(50) NULL,
    erpcodelinenum nvarchar(50) NULL,
    cpo nvarchar(50) NULL,
    ipoline decimal(18,4) NULL,
    po_numbername nvarchar(100) NULL,
    po_linenumbername nvarchar(100) NULL,
    manual decimal(18,4) NULL,
    datecode decimal(18,4) NULL,
    inasn_ia_d_ids nvarchar(50) NULL,
    Unit nvarchar(50) NULL,
    DfWHSCode nvarchar(50) NULL,
    DfSHSCode nvarchar(50) NULL,
    REASONCODE nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL
)
GO

-- Receiving (put-away) bills. itype is the numeric WMS IN type code.
CREATE TABLE dbo.INBILL (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    casnid nvarchar(50) NULL,
    cerpcode nvarchar(50) NULL,
    itype decimal(18,0) NULL,
    cstatus nvarchar(10) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NULL,
    cauditperson nvarchar(50) NULL,
    daudittime datetime NULL,
    dindate datetime NULL,
    cvendercode nvarchar(50) NULL,
    cvender nvarchar(500) NULL,
    debittime datetime NULL,
    debitowner nvarchar(50) NULL,
    palletcode nvarchar(50) NULL,
    creatertype nvarchar(50) NULL,
    worktype nvarchar(10) NULL,
    operationtype int NULL,
    inassit_id nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 nvarchar(50) NULL,
    idefine5 decimal(18,4) NULL
)
GO

CREATE TABLE dbo.INBILL_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    LineID int NULL,
    AsndLineID int NULL,
    iline int NULL,
    asn_d_ids nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iquantity decimal(18,4) NULL,
    cinvbarcode nvarchar(100) NULL,
    cerpcodeline nvarchar(50) NULL,
    iasnline decimal(18,4) NULL,
    cdatecode nvarchar(50) NULL,
    cpositioncode nvarchar(50) NULL,
    cposition nvarchar(200) NULL,
    cstoppositioncode nvarchar(50) NULL,
    cnewpositioncode nvarchar(50) NULL,
    callocateid nvarchar(50) NULL,
    dindate datetime NULL,
    cinpersoncode nvarchar(50) NULL,
    asrs_status decimal(18,0) NULL,
    wmstskid decimal(18,0) NULL,
    asrs_num decimal(18,4) NULL,
    space nvarchar(50) NULL,
    space_status nvarchar(10) NULL,
    pallet_code nvarchar(50) NULL,
    inbilltype nvarchar(50) NULL,
    partno nvarchar(50) NULL,
    wire nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL
)
GO

-- Serial numbers received on a bill line.
CREATE TABLE dbo.INBILL_D_SN (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    inbill_id nvarchar(50) NULL,
    inbill_d_ids nvarchar(50) NULL,
    sn_code nvarchar(100) NULL,
    cinvcode nvarchar(50) NULL,
    qty decimal(18,4) NULL,
    datecode nvarchar(50) NULL,
    palletcode nvarchar(50) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Scanned serial numbers waiting for a receiving bill.
CREATE TABLE dbo.TEMP_INBILL_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    inbillcticketcode nvarchar(50) NULL,
    casnid nvarchar(50) NULL,
    cinvcode nvarchar(50) NULL,
    cinvbarcode nvarchar(100) NULL,
    iquantity decimal(18,4) NULL,
    datecode nvarchar(50) NULL,
    cpositioncode nvarchar(50) NULL,
    palletcode nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Receiving tasks: a notice split into lines to receive (received = INBILL_D of its bills).
-- cstatus '0' new, '1' bill made, '2' received in full.
CREATE TABLE dbo.INASSIT (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    casnid nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NULL
)
GO

CREATE TABLE dbo.INASSIT_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    asn_d_ids nvarchar(50) NULL,
    lineid int NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iquantity decimal(18,4) NULL
)
GO

-- Notice change orders (in and out); cstatus '0' new, '1' approved, '2' done.
-- A line holds the notice line's quantity before (iquantity) and after (ichangeqty).
CREATE TABLE dbo.INASN_CHANGE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    casnid nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cmemo nvarchar(500) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NULL,
    cauditperson nvarchar(50) NULL,
    daudittime datetime NULL
)
GO

CREATE TABLE dbo.INASN_CHANGE_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    asn_d_ids nvarchar(50) NULL,
    cinvcode nvarchar(50) NULL,
    iquantity decimal(18,4) NULL,
    ichangeqty decimal(18,4) NULL
)
GO

CREATE TABLE dbo.OUTASN_CHANGE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    coutasnid nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cmemo nvarchar(500) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NULL,
    cauditperson nvarchar(50) NULL,
    daudittime datetime NULL
)
GO

CREATE TABLE dbo.OUTASN_CHANGE_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    asn_d_ids nvarchar(50) NULL,
    cinvcode nvarchar(50) NULL,
    iquantity decimal(18,4) NULL,
    ichangeqty decimal(18,4) NULL
)
GO

-- Purchase-order inspection documents (mail body IQCO).
CREATE TABLE dbo.INASN_IA (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    CTICKETCODE nvarchar(50) NULL,
    PONO nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Its lines. No column may share a name with INASN_IA or BASE_PART except id
-- (SendEmail selects them unqualified).
CREATE TABLE dbo.INASN_IA_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    POLINE nvarchar(50) NULL,
    CINVCODE nvarchar(50) NULL,
    CINVNAME nvarchar(200) NULL,
    QTYTOTAL decimal(18,4) NULL
)
GO

-- Work orders (target of the work-order import).
CREATE TABLE dbo.IN_MO_INFO (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    WO nvarchar(50) NULL,
    WO_QTY decimal(18,4) NULL,
    START_DATE datetime NULL,
    SHIFT nvarchar(50) NULL,
    LINEBODY nvarchar(50) NULL,
    SIDE nvarchar(50) NULL,
    SPECIAL nvarchar(50) NULL,
    DEPARTMENTNO nvarchar(50) NULL,
    ISCOUNTJOBTIME nvarchar(50) NULL,
    ONLINETIME datetime NULL,
    SEC_CINVCODE nvarchar(50) NULL,
    MODELS nvarchar(100) NULL,
    CREATE_TIME datetime NULL,
    CREATE_OWNER nvarchar(50) NULL,
    LAST_UPD_TIME datetime NULL,
    LAST_UPD_OWNER nvarchar(50) NULL
)
GO

-- ===================================================================================
-- Outbound
-- ===================================================================================

-- Outbound notices. itype is the numeric WMS OUT type code (e.g. 202).
CREATE TABLE dbo.OUTASN (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    cerpcode nvarchar(50) NULL,
    itype decimal(18,0) NOT NULL DEFAULT (0),
    cstatus nvarchar(10) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NOT NULL DEFAULT (getdate()),
    cauditpersoncode nvarchar(50) NULL,
    dauditdate datetime NULL,
    cso nvarchar(50) NULL,
    cclientcode nvarchar(50) NULL,
    cclient nvarchar(500) NULL,
    out_vendor nvarchar(50) NULL,
    is_merge decimal(18,0) NULL,
    merge_id nvarchar(50) NULL,
    fg_cinvcode nvarchar(50) NULL,
    fg_qty decimal(18,4) NULL,
    site nvarchar(50) NULL,
    is_smt decimal(18,0) NULL,
    class_code nvarchar(50) NULL,
    is_semi decimal(18,0) NULL,
    special_out decimal(18,0) NULL,
    critical_part decimal(18,0) NULL,
    is_assiting decimal(18,0) NULL,
    is_whole decimal(18,0) NULL,
    reasoncode nvarchar(50) NULL,
    worktype nvarchar(10) NULL,
    billno nvarchar(50) NULL,
    Docdate datetime NULL,
    DocDueDate datetime NULL,
    HYNum nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL
)
GO

CREATE TABLE dbo.OUTASN_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    lineid int NULL,
    cstatus nvarchar(10) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iquantity decimal(18,4) NOT NULL DEFAULT (0),
    cinvbarcode nvarchar(100) NULL,
    cbatch nvarchar(50) NULL,
    cerpcodeline nvarchar(50) NULL,
    cso nvarchar(50) NULL,
    isoline decimal(18,4) NULL,
    site nvarchar(50) NULL,
    is_smt decimal(18,0) NULL,
    manual decimal(18,4) NULL,
    MERGEQTY decimal(18,4) NULL,
    unit nvarchar(50) NULL,
    DfWHSCode nvarchar(50) NULL,
    DfSHSCode nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL
)
GO

-- Picking / shipping bills. otype is the numeric WMS OUT type code.
CREATE TABLE dbo.OUTBILL (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    coutasnid nvarchar(50) NULL,
    cerpcode nvarchar(50) NULL,
    otype decimal(18,0) NULL,
    cstatus nvarchar(10) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NULL,
    cauditperson nvarchar(50) NULL,
    daudittime datetime NULL,
    dindate datetime NULL,
    cclientcode nvarchar(50) NULL,
    cclient nvarchar(500) NULL,
    cso nvarchar(50) NULL,
    debittime datetime NULL,
    debitowner nvarchar(50) NULL,
    palletcode nvarchar(50) NULL,
    worktype nvarchar(10) NULL,
    operationtype int NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 nvarchar(50) NULL,
    idefine5 decimal(18,4) NULL
)
GO

CREATE TABLE dbo.OUTBILL_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    lineid int NULL,
    outasndlineid int NULL,
    asn_d_ids nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iquantity decimal(18,4) NULL,
    line_qty decimal(18,4) NULL,
    cinvbarcode nvarchar(100) NULL,
    cerpcodeline nvarchar(50) NULL,
    ioutasnline decimal(18,4) NULL,
    cpositioncode nvarchar(50) NULL,
    cposition nvarchar(200) NULL,
    cstoppositioncode nvarchar(50) NULL,
    cnewpositioncode nvarchar(50) NULL,
    callocateid nvarchar(50) NULL,
    allocate_d_ids nvarchar(50) NULL,
    allotype decimal(18,0) NULL,
    doutdate datetime NULL,
    coutpersoncode nvarchar(50) NULL,
    part_bond decimal(18,0) NULL,
    asrs_status decimal(18,0) NULL,
    wmstskid decimal(18,0) NULL,
    asrs_num decimal(18,4) NULL,
    pallet_code nvarchar(50) NULL,
    isgoback decimal(18,0) NULL,
    wire nvarchar(50) NULL,
    sourcecode nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 nvarchar(50) NULL,
    idefine5 decimal(18,4) NULL
)
GO

CREATE TABLE dbo.OUTBILL_D_SN (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    outbill_id nvarchar(50) NULL,
    outbill_d_ids nvarchar(50) NULL,
    sn_code nvarchar(100) NULL,
    cinvcode nvarchar(50) NULL,
    qty decimal(18,4) NULL,
    datecode nvarchar(50) NULL,
    palletcode nvarchar(50) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Picking tasks (outbound assist).
CREATE TABLE dbo.OUTASSIT (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    coutasnid nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NULL,
    cmemo nvarchar(500) NULL
)
GO

CREATE TABLE dbo.OUTASSIT_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    cpositioncode nvarchar(50) NULL,
    inum decimal(18,4) NULL,
    cstatus nvarchar(10) NULL
)
GO

-- Scanned picks waiting for a shipping bill.
CREATE TABLE dbo.TEMP_OUTBILL_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    outassitcticketcode nvarchar(50) NULL,
    cinvcode nvarchar(50) NULL,
    cinvbarcode nvarchar(100) NULL,
    cpositioncode nvarchar(50) NULL,
    iquantity decimal(18,4) NULL,
    cstatus nvarchar(10) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- ===================================================================================
-- Stock
-- ===================================================================================

CREATE TABLE dbo.STOCK_CURRENT (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cstatus nvarchar(10) NULL,
    cwarehousecode nvarchar(50) NULL,
    cwarehouse nvarchar(200) NULL,
    cpositioncode nvarchar(50) NULL,
    cposition nvarchar(200) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iqty decimal(18,4) NULL,
    ioccupyqty decimal(18,4) NULL,
    iplanin decimal(18,4) NULL,
    iplanout decimal(18,4) NULL,
    cunits nvarchar(50) NULL,
    cdatecode nvarchar(50) NULL,
    cbarcode nvarchar(100) NULL,
    palletcode nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL,
    createtime datetime NULL,
    lastupdatetime datetime NULL
)
GO

-- Serial numbers (cartons) in a stock row. islock '1' = locked.
-- No column may be named like a view_stock_current column (BaseCommQuery.GetDateCode
-- groups by them unqualified): hence ids, not id, and no cinvcode.
CREATE TABLE dbo.STOCK_CURRENT_SN (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    stock_id nvarchar(50) NULL,
    sncode nvarchar(100) NULL,
    qty decimal(18,4) NULL,
    datecode nvarchar(50) NULL,
    palletcode nvarchar(50) NULL,
    stocktype nvarchar(10) NULL,
    islock nvarchar(10) NULL,
    lockdate datetime NULL,
    unlockdate datetime NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Stock adjustments.
CREATE TABLE dbo.STOCK_CURRENT_ADJUST (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    reason nvarchar(500) NULL,
    cstatus nvarchar(10) NULL,
    createowner nvarchar(50) NULL,
    createtime datetime NULL,
    reviewuser nvarchar(50) NULL,
    reviewtime datetime NULL,
    lastupdateuser nvarchar(50) NULL,
    lastupdatetime datetime NULL
)
GO

CREATE TABLE dbo.STOCK_CURRENT_ADJUST_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    cpositioncode nvarchar(50) NULL,
    cpositionname nvarchar(200) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    sncode nvarchar(100) NULL,
    oriqty decimal(18,4) NULL,
    newqty decimal(18,4) NULL,
    createowner nvarchar(50) NULL,
    createtime datetime NULL,
    lastupdateuser nvarchar(50) NULL,
    lastupdatetime datetime NULL
)
GO

-- ERP stock snapshot written by DataSync.SyncSTOCK.
CREATE TABLE dbo.TEMP_STOCK_CHECK (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    whid nvarchar(50) NULL,
    cinvcode nvarchar(50) NULL,
    iquantity decimal(18,4) NULL,
    createtime datetime NULL,
    updatetime datetime NULL
)
GO

-- Daily ERP/WMS stock comparison (StockCompare).
CREATE TABLE dbo.RPT_STOCK_DISCREPENCY (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    warehouseid nvarchar(50) NULL,
    positionid nvarchar(50) NULL,
    positionname nvarchar(200) NULL,
    cpartnumber nvarchar(50) NULL,
    cpartname nvarchar(200) NULL,
    ebs_stock_qty decimal(18,4) NULL,
    wms_stock_qty decimal(18,4) NULL,
    discrepency_qty decimal(18,4) NULL,
    create_time datetime NULL,
    create_owner nvarchar(50) NULL
)
GO

-- Daily stock-warning rows (ReportDataSource.StockWareCount).
CREATE TABLE dbo.WARN_TEMP_STOCK_INFO (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    cpositioncode nvarchar(50) NULL,
    iqty decimal(18,4) NULL,
    warningdate nvarchar(50) NULL,
    createuser nvarchar(50) NULL,
    createdate datetime NULL
)
GO

-- In/out bill lines of a date range, kept per requesting user (GET_INANDOUTBILLINFO).
CREATE TABLE dbo.RPT_INANDOUTBILLINFO (
    userno nvarchar(50) NOT NULL,
    billtype nvarchar(10) NULL,
    cticketcode nvarchar(50) NULL,
    cerpcode nvarchar(50) NULL,
    itype decimal(18,0) NULL,
    cstatus nvarchar(10) NULL,
    dcreatetime datetime NULL,
    dindate datetime NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iquantity decimal(18,4) NULL,
    cpositioncode nvarchar(50) NULL
)
GO

-- ===================================================================================
-- Transfer (stock transfer orders)
-- ===================================================================================

-- cstatus '0' new, '1' occupation locked, '2' finished; allotype '0' by hand, '1' automatic.
CREATE TABLE dbo.ALLOCATE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    cerpcode nvarchar(50) NULL,
    allotype nvarchar(10) NULL,
    cstatus nvarchar(10) NULL,
    palletcode nvarchar(50) NULL,
    ccreateownercode nvarchar(50) NULL,
    dcreatetime datetime NULL,
    cauditperson nvarchar(50) NULL,
    daudittime datetime NULL,
    dindate datetime NULL,
    cmemo nvarchar(500) NULL,
    cdefine1 nvarchar(200) NULL,
    cdefine2 nvarchar(200) NULL,
    ddefine3 datetime NULL,
    ddefine4 datetime NULL,
    idefine5 decimal(18,4) NULL
)
GO

-- cstatus '0' open, '1' moved; the stock row moved is the one of (cpositioncode, cinvcode, cdatecode).
CREATE TABLE dbo.ALLOCATE_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    iquantity decimal(18,4) NULL,
    cpositioncode nvarchar(50) NULL,
    cposition nvarchar(200) NULL,
    ctopositioncode nvarchar(50) NULL,
    ctoposition nvarchar(200) NULL,
    palletcode nvarchar(50) NULL,
    cdatecode nvarchar(50) NULL,
    asrs_status decimal(18,0) NULL,
    wmstskid decimal(18,0) NULL,
    asrs_num decimal(18,4) NULL,
    cmemo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

CREATE TABLE dbo.ALLOCATE_D_SN (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    allocate_d_ids nvarchar(50) NULL,
    sncode nvarchar(100) NULL,
    qty decimal(18,4) NULL,
    palletcode nvarchar(50) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- Transfer scans; allo_ids is the transfer (ALLOCATE.id), allo_d_ids its line.
CREATE TABLE dbo.STOCK_ALLO_SCAN_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    allo_ids nvarchar(50) NULL,
    allo_d_ids nvarchar(50) NULL,
    cinvcode nvarchar(50) NULL,
    sncode nvarchar(100) NULL,
    qty decimal(18,4) NULL,
    cpositioncode nvarchar(50) NULL,
    ctopositioncode nvarchar(50) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL
)
GO

-- ===================================================================================
-- Stocktake
-- ===================================================================================

CREATE TABLE dbo.STOCK_CHECKBILL (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    cticketcode nvarchar(50) NULL,
    cstatus nvarchar(10) NULL,
    cwarehousecode nvarchar(50) NULL,
    cmemo nvarchar(500) NULL,
    createowner nvarchar(50) NULL,
    createtime datetime NULL,
    cauditperson nvarchar(50) NULL,
    daudittime datetime NULL,
    lastupdateuser nvarchar(50) NULL,
    lastupdatetime datetime NULL
)
GO

-- asrs_status: 0 to do, 1 command sent, 8 fault (SqlDBCommon_ASRS.ASRS_Cy_ChangeStatus).
CREATE TABLE dbo.STOCK_CHECKBILL_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    cpositioncode nvarchar(50) NULL,
    cposition nvarchar(200) NULL,
    cinvcode nvarchar(50) NULL,
    cinvname nvarchar(200) NULL,
    sncode nvarchar(100) NULL,
    palletcode nvarchar(50) NULL,
    iqty decimal(18,4) NULL,
    checkqty decimal(18,4) NULL,
    cstatus nvarchar(10) NULL,
    asrs_status decimal(18,0) NULL,
    wmstskid decimal(18,0) NULL,
    cmemo nvarchar(500) NULL,
    createowner nvarchar(50) NULL,
    createtime datetime NULL
)
GO

-- ===================================================================================
-- Mixed packs and pallets
-- ===================================================================================

CREATE TABLE dbo.OUTMIXED (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    MIXEDCODE nvarchar(50) NULL,
    ERPCODE nvarchar(50) NULL,
    OTYPE nvarchar(50) NULL,
    CINVBARCODE nvarchar(100) NULL,
    CSTATUS nvarchar(10) NULL,
    ENDSITEID nvarchar(50) NULL,
    CREATERUSER nvarchar(50) NULL,
    CREATERTIME datetime NULL,
    LASTUPDATEUSER nvarchar(50) NULL,
    LASTUPDATETIME datetime NULL,
    CMEMO nvarchar(500) NULL
)
GO

CREATE TABLE dbo.OUTMIXED_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    id nvarchar(50) NULL,
    CINVCODE nvarchar(50) NULL,
    CINVNAME nvarchar(200) NULL,
    SNCODE nvarchar(100) NULL,
    QTY decimal(18,4) NULL,
    CPOSITIONCODE nvarchar(50) NULL,
    CREATERUSER nvarchar(50) NULL,
    CREATERTIME datetime NULL
)
GO

-- Cartons (SNs) scanned off their pallet, one pallet-split document per guid (Proc_Del_PalletCarton_D).
CREATE TABLE dbo.PALLETCARTON_D (
    ids nvarchar(50) NOT NULL PRIMARY KEY,
    guid nvarchar(50) NULL,
    palletcode nvarchar(50) NULL,
    sncode nvarchar(100) NULL,
    createowner nvarchar(50) NULL,
    createtime datetime NULL
)
GO

-- SNs chosen for a lock reset, one batch per guid (Proc_SNReSet_LockorUnLock).
CREATE TABLE dbo.TEMP_SN_LOCK (
    guid nvarchar(50) NOT NULL,
    sncode nvarchar(100) NOT NULL,
    PRIMARY KEY (guid, sncode)
)
GO

-- ===================================================================================
-- AS/RS commands
-- ===================================================================================

-- Command table shared with the WCS. WmsTskId comes from the sequence dbo.ASRS_SEQ
-- (the code supplies it), so it is not an identity column. All other columns are text.
CREATE TABLE dbo.CMD_MST (
    WmsTskId int NOT NULL PRIMARY KEY,
    CmdSno nvarchar(50) NULL,
    CmdSts nvarchar(10) NULL,
    PRT nvarchar(10) NULL,
    StnNo nvarchar(50) NULL,
    CmdMode nvarchar(10) NULL,
    Loc nvarchar(50) NULL,
    NewLoc nvarchar(50) NULL,
    LocSize nvarchar(50) NULL,
    RodID nvarchar(50) NULL,
    Trace nvarchar(50) NULL,
    TrnDate nvarchar(50) NULL,
    ActTime nvarchar(50) NULL,
    EndTime nvarchar(50) NULL,
    Result nvarchar(50) NULL,
    TrnNo nvarchar(50) NULL,
    LineId nvarchar(50) NULL,
    cmdno nvarchar(50) NULL,
    CreateUser nvarchar(50) NULL,
    MSG nvarchar(500) NULL,
    CTICKETCODE nvarchar(50) NULL,
    PACKAGENO nvarchar(50) NULL,
    REMARK nvarchar(500) NULL,
    PLCD51 nvarchar(50) NULL,
    BillingNO nvarchar(50) NULL,
    TaskNO nvarchar(50) NULL,
    SourceWmsTskId nvarchar(50) NULL,
    IsPause nvarchar(10) NULL,
    SendAPI nvarchar(10) NULL,
    APIStatus nvarchar(10) NULL,
    JHSite nvarchar(50) NULL
)
GO

-- Crane/PLC error log written by the WCS.
CREATE TABLE dbo.CMD_MST_Error (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    lineid nvarchar(50) NULL,
    errorindex nvarchar(50) NULL,
    errorcode nvarchar(50) NULL,
    hexerrorcode nvarchar(50) NULL,
    errormsg nvarchar(500) NULL,
    createtime datetime NULL
)
GO

-- PLC execution record of each command, written by the WCS (read through V_PLC_CMD_MST).
-- The PLC counters and times are text, as the WCS sends them. runTime is when the command ran,
-- 'yyyy-MM-dd HH:mm:ss' (ReportRepository filters its date range on it and sorts by it).
CREATE TABLE dbo.PLC_CMD_MST (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    lineID nvarchar(50) NULL,
    cmdSno nvarchar(50) NULL,
    cmdMode nvarchar(10) NULL,
    siteNo nvarchar(50) NULL,
    positionCode nvarchar(50) NULL,
    topositionCode nvarchar(50) NULL,
    result nvarchar(10) NULL,
    completeIndex nvarchar(10) NULL,
    runposition nvarchar(50) NULL,
    SJJposition nvarchar(50) NULL,
    difftimes nvarchar(50) NULL,
    runTime nvarchar(50) NULL,
    starttime nvarchar(50) NULL,
    endtime nvarchar(50) NULL,
    createtime datetime NULL,
    remark nvarchar(500) NULL
)
GO

-- ===================================================================================
-- Interface (ERP / NCS / WCS)
-- ===================================================================================

CREATE TABLE dbo.BASE_INTERFACELOG (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    TICKETCODE nvarchar(50) NULL,
    ERPCODE nvarchar(50) NULL,
    TYPEID nvarchar(10) NULL,
    TYPENAME nvarchar(100) NULL,
    METHODNAME nvarchar(100) NULL,
    ERRORMSG nvarchar(2000) NULL,
    CREATEDATE datetime NULL,
    CREATEOWNER nvarchar(50) NULL,
    REMARK nvarchar(500) NULL,
    BO nvarchar(max) NULL
)
GO

-- One row per ERP pull; CDEFINE1 = case name, RUNTIME = the next lower bound.
CREATE TABLE dbo.Base_Interface_RunTime (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    JOBNAME nvarchar(100) NULL,
    JOBDESC nvarchar(200) NULL,
    RUNTIME datetime NULL,
    CDEFINE1 nvarchar(50) NULL,
    REMARK nvarchar(500) NULL,
    CREATEUSER nvarchar(50) NULL,
    CREATETIME datetime NULL
)
GO

-- ===================================================================================
-- System
-- ===================================================================================

CREATE TABLE dbo.SYS_CONFIG (
    code nvarchar(50) NOT NULL PRIMARY KEY,
    config_value nvarchar(500) NULL,
    config_desc nvarchar(500) NULL
)
GO

-- Code lists. FLAG_NAME is the Chinese (zh-CN) text; other languages are in
-- BASE_RESOURCES (SourceKey = FLAG_GUID), see V_SYS_PARAMETER.
CREATE TABLE dbo.SYS_PARAMETER (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    FLAG_TYPE nvarchar(50) NULL,
    FLAG_ID nvarchar(50) NULL,
    FLAG_NAME nvarchar(200) NULL,
    SORTID decimal(18,0) NULL,
    MEMO nvarchar(500) NULL,
    FLAG_GUID nvarchar(50) NULL
)
GO

-- Translated texts. CStatus '0' = active.
CREATE TABLE dbo.BASE_RESOURCES (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    SourceKey nvarchar(100) NULL,
    SourceValue nvarchar(500) NULL,
    LanguageId nvarchar(20) NULL,
    CStatus nvarchar(10) NULL,
    ModuleId nvarchar(50) NULL,
    Remark nvarchar(500) NULL,
    CDefined1 nvarchar(200) NULL,
    CDefined2 nvarchar(200) NULL,
    CDefined3 nvarchar(200) NULL,
    CDefined4 nvarchar(200) NULL,
    CreateUser nvarchar(50) NULL,
    CreateTime datetime NULL,
    ModifyUser nvarchar(50) NULL,
    Modifytime datetime NULL
)
GO

CREATE TABLE dbo.SYS_LANGUAGE (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    lang_type decimal(18,0) NULL,
    code nvarchar(50) NULL,
    text nvarchar(500) NULL,
    memo nvarchar(500) NULL,
    createtime datetime NULL,
    createowner nvarchar(50) NULL,
    lastupdatetime datetime NULL,
    lastupdateowner nvarchar(50) NULL
)
GO

-- Jobs run by the Windows service. dayfretype 1 = once a day at oncedayfre ("HH:mm"),
-- 2 = every splittime seconds. cstatus 1 = enabled.
CREATE TABLE dbo.SYS_Job (
    id nvarchar(50) NOT NULL PRIMARY KEY,
    jobname nvarchar(100) NULL,
    dllname nvarchar(200) NULL,
    classname nvarchar(200) NULL,
    functionname nvarchar(100) NULL,
    dayfretype int NULL,
    oncedayfre nvarchar(10) NULL,
    splittime int NULL,
    description nvarchar(500) NULL,
    beginruntime datetime NULL,
    lastendtime datetime NULL,
    cstatus int NULL
)
GO

-- Written by JobRepository.Test.
CREATE TABLE dbo.Tb_test (
    cinvcode nvarchar(50) NULL,
    cpositioncode nvarchar(50) NULL
)
GO

-- Messages of the import check procedures, read and deleted by guid (ErrorMsg).
-- The EF key is (guid, errormsg); no database key because a message may be long.
CREATE TABLE dbo.CHECKERRORMSG (
    guid nvarchar(50) NOT NULL,
    errormsg nvarchar(2000) NOT NULL
)
GO

-- One-row table for "select ... from dual".
CREATE TABLE dbo.dual (
    dummy nvarchar(1) NULL
)
GO

INSERT INTO dbo.dual (dummy) VALUES ('X')
GO

-- ===================================================================================
-- Import staging (Excel imports, Import/ImportDate). Columns exactly as ImportDate
-- inserts them, all text: the import procedures check and convert the values.
-- ===================================================================================

-- Positional insert: ASN id, sheet column 0 (part), sheet column 1 (quantity, "0" when
-- empty), batch guid.
CREATE TABLE dbo.TEMP_IMPORTOUTASNDETAIL (
    asnid nvarchar(50) NULL,
    cinvcode nvarchar(100) NULL,
    iquantity nvarchar(100) NULL,
    guid nvarchar(50) NULL
)
GO

CREATE TABLE dbo.TEMP_STOCK_CURRENT (
    GUID_ID nvarchar(50) NULL,
    CWAREHOUSECODE nvarchar(100) NULL,
    Cwarehouse nvarchar(200) NULL,
    CPOSITIONCODE nvarchar(100) NULL,
    Cposition nvarchar(200) NULL,
    cinvcode nvarchar(100) NULL,
    Cinvname nvarchar(200) NULL,
    iqty nvarchar(100) NULL,
    CMEMO nvarchar(500) NULL
)
GO

CREATE TABLE dbo.TEMP_BASE_AREA (
    areaname nvarchar(200) NULL,
    backupcpositioncode nvarchar(100) NULL,
    backupcposition nvarchar(200) NULL,
    flag nvarchar(50) NULL,
    ID nvarchar(50) NULL
)
GO

-- Positional insert of sheet columns 0 to 2: account, area name, spare column.
CREATE TABLE dbo.TEMP_USER_AREA (
    caccountid nvarchar(100) NULL,
    area_name nvarchar(200) NULL,
    cdefine1 nvarchar(200) NULL
)
GO

-- Positional insert: sheet column 0 (序號), sheet columns 2 to 12 in order, sheet name.
CREATE TABLE dbo.TEMP_IMPORT_SPACE_PART_AREA (
    seqno nvarchar(100) NULL,
    col02 nvarchar(200) NULL,
    col03 nvarchar(200) NULL,
    col04 nvarchar(200) NULL,
    col05 nvarchar(200) NULL,
    col06 nvarchar(200) NULL,
    col07 nvarchar(200) NULL,
    col08 nvarchar(200) NULL,
    col09 nvarchar(200) NULL,
    col10 nvarchar(200) NULL,
    col11 nvarchar(200) NULL,
    col12 nvarchar(200) NULL,
    sheetname nvarchar(200) NULL
)
GO

CREATE TABLE dbo.TEMP_AREA_PAET_WAREHOUSE (
    ID nvarchar(50) NULL,
    AREA_NAME nvarchar(200) NULL,
    CPARTNUMBER nvarchar(100) NULL,
    CPOSITIONCODE nvarchar(100) NULL,
    CWAREID nvarchar(100) NULL
)
GO

CREATE TABLE dbo.TEMP_BASE_CLIENT (
    ID nvarchar(50) NULL,
    CSTATUS nvarchar(50) NULL,
    CCLIENTID nvarchar(100) NULL,
    CCLIENTNAME nvarchar(500) NULL,
    CCONTACTPERSON nvarchar(100) NULL,
    CPHONE nvarchar(100) NULL,
    CADDRESS nvarchar(500) NULL,
    CTYPE nvarchar(100) NULL,
    CALIAS nvarchar(200) NULL,
    ILEVER nvarchar(50) NULL,
    CDEFINE1 nvarchar(200) NULL,
    CDEFINE2 nvarchar(200) NULL,
    DDEFINE3 nvarchar(50) NULL,
    DDEFINE4 nvarchar(50) NULL,
    IDEFINE5 nvarchar(50) NULL,
    CMEMO nvarchar(500) NULL,
    CERPCODE nvarchar(100) NULL,
    CREATETIME nvarchar(50) NULL,
    CREATEOWNER nvarchar(50) NULL,
    LASTUPDATETIME nvarchar(50) NULL,
    LASTUPDATEOWNER nvarchar(50) NULL
)
GO

CREATE TABLE dbo.TEMP_BASE_VENDOR (
    IDS nvarchar(50) NULL,
    CSTATUS nvarchar(50) NULL,
    CVENDORID nvarchar(100) NULL,
    CVENDOR nvarchar(500) NULL,
    CCONTACTPERSON nvarchar(100) NULL,
    CPHONE nvarchar(100) NULL,
    CADDRESS nvarchar(500) NULL,
    CTNPE nvarchar(100) NULL,
    CALIAS nvarchar(200) NULL,
    ILEVEL nvarchar(50) NULL,
    CDEFINE1 nvarchar(200) NULL,
    CDEFINE2 nvarchar(200) NULL,
    DDEFINE3 nvarchar(50) NULL,
    DDEFINE4 nvarchar(50) NULL,
    IDEFINE5 nvarchar(50) NULL,
    CMEMO nvarchar(500) NULL,
    CERPCODE nvarchar(100) NULL,
    CREATETIME nvarchar(50) NULL,
    CREATEOWNER nvarchar(50) NULL,
    LASTUPDATETIME nvarchar(50) NULL,
    LASTUPDATEOWNER nvarchar(50) NULL
)
GO

CREATE TABLE dbo.TEMP_BASE_STOCK_CURRENT (
    ID nvarchar(50) NULL,
    cwarehousecode nvarchar(100) NULL,
    cpositioncode nvarchar(100) NULL,
    cinvcode nvarchar(100) NULL,
    iqty nvarchar(100) NULL
)
GO

CREATE TABLE dbo.BASE_PART_TEMP (
    CPARTNUMBER nvarchar(100) NULL,
    CPARTNAME nvarchar(200) NULL,
    CTYPE nvarchar(100) NULL,
    MTYPE nvarchar(100) NULL,
    CERPCODE nvarchar(100) NULL,
    ICW nvarchar(100) NULL,
    INW nvarchar(100) NULL,
    CUNITS nvarchar(100) NULL,
    BASEUNIT nvarchar(100) NULL,
    REFERUNIT nvarchar(100) NULL,
    ILENGTH nvarchar(100) NULL,
    IWIDTH nvarchar(100) NULL,
    IHEIGHT nvarchar(100) NULL,
    CVOLUME nvarchar(100) NULL,
    VOLUMEUNITS nvarchar(100) NULL,
    DEXPIREDATE nvarchar(100) NULL,
    CSTATUS nvarchar(100) NULL,
    BONDED nvarchar(100) NULL,
    INEEDCHECK nvarchar(100) NULL,
    INEEDWARN nvarchar(100) NULL,
    CDEFAULTWARE nvarchar(100) NULL,
    CDEFAULTCARGO nvarchar(100) NULL,
    CDEFAULTVENDOR nvarchar(100) NULL,
    CINRULE nvarchar(100) NULL,
    COUTRULE nvarchar(100) NULL,
    CBARRULE nvarchar(100) NULL,
    CVERSION nvarchar(100) NULL,
    CUSETYPE nvarchar(100) NULL,
    CMEMO nvarchar(500) NULL,
    CALIAS nvarchar(200) NULL,
    CSPECIFICATIONS nvarchar(500) NULL,
    needserial nvarchar(100) NULL
)
GO

CREATE TABLE dbo.BASE_WAREHOUSE_TEMP (
    CWARENAME nvarchar(200) NULL,
    CWAREID nvarchar(100) NULL,
    CDEFINE1 nvarchar(100) NULL,
    CDEFINE2 nvarchar(100) NULL,
    LEADERCODE nvarchar(100) NULL,
    LEADER nvarchar(200) NULL,
    CMEMO nvarchar(500) NULL,
    LEADERPHONE nvarchar(100) NULL,
    CSTATUS nvarchar(100) NULL,
    BONDED nvarchar(100) NULL,
    CREATEOWNER nvarchar(50) NULL
)
GO

CREATE TABLE dbo.BASE_CARGOSPACE_TEMP (
    CPOSITIONCODE nvarchar(100) NULL,
    CPOSITION nvarchar(200) NULL,
    IMAXCAPACITY nvarchar(100) NULL,
    CMEMO nvarchar(500) NULL,
    CDEFINE1 nvarchar(200) NULL,
    CSTATUS nvarchar(100) NULL,
    CTYPE nvarchar(100) NULL,
    WAREHOUSEID nvarchar(100) NULL,
    IPRIORITY nvarchar(100) NULL,
    ILENGTH nvarchar(100) NULL,
    IWIDTH nvarchar(100) NULL,
    IHEIGHT nvarchar(100) NULL,
    IVOLUME nvarchar(100) NULL,
    CUSETYPE nvarchar(100) NULL,
    CX nvarchar(100) NULL,
    CY nvarchar(100) NULL,
    CZ nvarchar(100) NULL,
    DEXPIREDATE nvarchar(100) NULL,
    CALIAS nvarchar(200) NULL,
    CERPCODE nvarchar(100) NULL,
    IPERMITMIX nvarchar(100) NULL,
    IS_ALLO nvarchar(100) NULL,
    WEIGHT nvarchar(100) NULL,
    WEIGHTUNIT nvarchar(100) NULL,
    VOLUME nvarchar(100) NULL,
    VOLUMEUNIT nvarchar(100) NULL,
    id nvarchar(50) NULL,
    lastcstatus nvarchar(100) NULL,
    LINEID nvarchar(100) NULL
)
GO

CREATE TABLE dbo.TEMP_IN_MO_INFO (
    ID nvarchar(50) NULL,
    WO nvarchar(100) NULL,
    WO_QTY nvarchar(100) NULL,
    START_DATE nvarchar(50) NULL,
    CREATE_TIME nvarchar(50) NULL,
    CREATE_OWNER nvarchar(50) NULL,
    LAST_UPD_TIME nvarchar(50) NULL,
    LAST_UPD_OWNER nvarchar(50) NULL,
    SHIFT nvarchar(100) NULL,
    LINEBODY nvarchar(100) NULL,
    SIDE nvarchar(100) NULL,
    SPECIAL nvarchar(100) NULL,
    DEPARTMENTNO nvarchar(100) NULL,
    ISCOUNTJOBTIME nvarchar(100) NULL,
    ONLINETIME nvarchar(50) NULL,
    SEC_CINVCODE nvarchar(100) NULL,
    MODELS nvarchar(100) NULL
)
GO

CREATE TABLE dbo.TEMP_BASE_DEPARTMENT (
    ID nvarchar(50) NULL,
    departmentno nvarchar(100) NULL,
    departmentname nvarchar(200) NULL
)
GO

CREATE TABLE dbo.TEMP_BASE_LINE_LIST (
    ID nvarchar(50) NULL,
    LINEID nvarchar(100) NULL
)
GO

-- Recommended locations staged by BasePartListQuery (EF) for Proc_SetBasePartCargospace;
-- one batch per guid, cpositioncode '*' = all positions.
CREATE TABLE dbo.TEMP_BASE_PART_CARGOSPACE (
    guid nvarchar(50) NOT NULL,
    cpositioncode nvarchar(50) NOT NULL,
    cpartid nvarchar(50) NULL,
    ccreateownercode nvarchar(50) NULL,
    PRIMARY KEY (guid, cpositioncode)
)
GO

-- ===================================================================================
-- Rights and users
-- ===================================================================================

-- Users copied from the rights system; FLAG '0' = disabled there (Proc_SyncAccessFmOracle).
CREATE TABLE dbo.ZSICT1_USER (
    USERNO nvarchar(50) NOT NULL PRIMARY KEY,
    USERNAME nvarchar(200) NULL,
    DEPARTMENTNO nvarchar(50) NULL,
    FLAG nvarchar(10) NULL
)
GO

-- Functions granted to a user; Extend1 holds an inbound type code the user may see.
CREATE TABLE dbo.UserFunction (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    UserNo nvarchar(50) NULL,
    UserName nvarchar(200) NULL,
    FuncNo nvarchar(50) NULL,
    FuncName nvarchar(200) NULL,
    Extend1 nvarchar(200) NULL,
    Modno nvarchar(50) NULL
)
GO

-- Web users (model Base_UserEntity).
CREATE TABLE dbo.BASE_USER (
    F_Id nvarchar(50) NOT NULL PRIMARY KEY,
    F_UserId nvarchar(50) NULL,
    F_UserName nvarchar(200) NULL,
    F_PassWord nvarchar(200) NULL,
    F_Gender bit NULL,
    F_Birthday datetime NULL,
    F_MobilePhone nvarchar(50) NULL,
    F_TelPhone nvarchar(50) NULL,
    F_Email nvarchar(200) NULL,
    F_OrganizationId nvarchar(50) NULL,
    F_StrongHoldId nvarchar(50) NULL,
    F_CompanyId nvarchar(50) NULL,
    F_DepartmentId nvarchar(50) NULL,
    F_RoleId nvarchar(50) NULL,
    F_Status int NULL,
    F_IsAdministrator bit NULL,
    F_SortCode int NULL,
    F_Description nvarchar(500) NULL,
    F_CreatorTime datetime NULL,
    F_CreatorUserId nvarchar(50) NULL,
    F_LastModifyTime datetime NULL,
    F_LastModifyUserId nvarchar(50) NULL,
    F_DeleteTime datetime NULL,
    F_DeleteUserId nvarchar(50) NULL
)
GO

-- Language chosen by a user at login (model Base_UserLanguage).
CREATE TABLE dbo.BASE_USERLANGUAGE (
    ID nvarchar(50) NOT NULL PRIMARY KEY,
    UserNo nvarchar(50) NULL,
    UserName nvarchar(200) NULL,
    Project nvarchar(50) NULL,
    LanguageId nvarchar(20) NULL,
    LoginTime datetime NULL,
    Remark nvarchar(500) NULL
)
GO
