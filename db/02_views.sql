-- 02_views.sql
-- The views the code reads (grid lists, reports, look-ups), built on the tables of
-- 01_tables.sql with joins for names. Names from SYS_PARAMETER are the zh-CN texts; the
-- code joins V_SYS_PARAMETER itself where it wants another language.

-- ===================================================================================
-- System
-- ===================================================================================

-- Code lists per language: the zh-CN text from SYS_PARAMETER, and every other language
-- from BASE_RESOURCES (SourceKey = FLAG_GUID). The code filters LANGUAGEID with the
-- current culture name (zh-CN, en-US ...).
CREATE VIEW dbo.V_SYS_PARAMETER
AS
SELECT p.ID,
       p.FLAG_ID,
       p.FLAG_NAME,
       p.FLAG_TYPE,
       ISNULL(p.SORTID, 0) AS SORTID,
       p.MEMO,
       p.FLAG_GUID,
       CONVERT(nvarchar(20), 'zh-CN') AS LANGUAGEID
FROM dbo.SYS_PARAMETER p
UNION ALL
SELECT p.ID,
       p.FLAG_ID,
       r.SourceValue,
       p.FLAG_TYPE,
       ISNULL(p.SORTID, 0),
       p.MEMO,
       p.FLAG_GUID,
       r.LanguageId
FROM dbo.SYS_PARAMETER p
INNER JOIN dbo.BASE_RESOURCES r ON r.SourceKey = p.FLAG_GUID
WHERE r.LanguageId <> 'zh-CN'
  AND ISNULL(r.CStatus, '0') = '0'
GO

-- ===================================================================================
-- Inbound
-- ===================================================================================

-- Inbound notices (RD/INQuery.InAsnQuery).
CREATE VIEW dbo.V_INASN
AS
SELECT a.id,
       a.cticketcode,
       a.cerpcode,
       a.itype,
       t.FLAG_NAME AS itypename,
       a.cstatus,
       a.cpo,
       a.WORKTYPE AS worktype,
       w.FLAG_NAME AS worktypename,
       a.reasoncode,
       a.reasoncontent,
       a.cvendercode,
       a.cvender,
       a.ccreateownercode,
       ISNULL(o.coperatorname, a.ccreateownercode) AS ccreateowner,
       a.dcreatetime,
       a.cauditpersoncode,
       a.dauditdate,
       a.Docdate,
       a.DocDueDate,
       a.cmemo
FROM dbo.INASN a
LEFT JOIN dbo.SYS_PARAMETER t ON t.FLAG_TYPE = 'INTYPE' AND t.FLAG_ID = a.itype
LEFT JOIN dbo.SYS_PARAMETER w ON w.FLAG_TYPE = 'WorkType' AND w.FLAG_ID = a.WORKTYPE
LEFT JOIN dbo.BASE_OPERATOR o ON o.caccountid = a.ccreateownercode
GO

-- Receiving bills (RD/INQuery.InBillQuery). itype as text, so that it compares with
-- SYS_PARAMETER.FLAG_ID and UserFunction.Extend1.
CREATE VIEW dbo.V_INBILL
AS
SELECT b.id,
       b.cticketcode,
       b.casnid,
       a.cticketcode AS asncode,
       b.cerpcode,
       CONVERT(nvarchar(30), b.itype) AS itype,
       b.cstatus,
       b.worktype AS WORKTYPE,
       b.operationtype,
       b.palletcode,
       b.cvendercode,
       b.cvender,
       b.ccreateownercode,
       ISNULL(o.coperatorname, b.ccreateownercode) AS ccreateowner,
       b.dcreatetime,
       b.cauditperson,
       b.daudittime,
       b.dindate,
       b.cmemo
FROM dbo.INBILL b
LEFT JOIN dbo.INASN a ON a.id = b.casnid
LEFT JOIN dbo.BASE_OPERATOR o ON o.caccountid = b.ccreateownercode
GO

-- Put-away report, one row per receiving-bill line (Import/ReportQuery).
CREATE VIEW dbo.V_INASSIT_Report
AS
SELECT d.ids,
       b.id,
       a.cticketcode AS inasncticketcode,
       s.cticketcode AS inassicticketcode,
       b.cticketcode,
       ISNULL(b.cerpcode, a.cerpcode) AS cerpcode,
       CONVERT(nvarchar(30), b.itype) AS intype,
       t.FLAG_NAME AS intypename,
       b.worktype,
       b.cstatus,
       ISNULL(d.dindate, b.dindate) AS dindate,
       w.cwareid,
       w.cwarename,
       d.cpositioncode,
       d.cposition,
       d.cinvcode,
       ISNULL(p.cpartname, d.cinvname) AS cinvname,
       p.cspecifications,
       d.iquantity,
       d.pallet_code AS palletcode,
       b.ccreateownercode
FROM dbo.INBILL b
INNER JOIN dbo.INBILL_D d ON d.id = b.id
LEFT JOIN dbo.INASN a ON a.id = b.casnid
LEFT JOIN dbo.INASSIT s ON s.id = b.inassit_id
LEFT JOIN dbo.BASE_CARGOSPACE bc ON bc.cpositioncode = d.cpositioncode
LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = bc.warehouseid
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = d.cinvcode
LEFT JOIN dbo.SYS_PARAMETER t ON t.FLAG_TYPE = 'INTYPE' AND t.FLAG_ID = CONVERT(nvarchar(30), b.itype)
GO

-- ===================================================================================
-- Outbound
-- ===================================================================================

-- Outbound notices (OUT/OutQuery.OutAsnQuery). Codes as text / int for the filters.
CREATE VIEW dbo.V_OUTASNList
AS
SELECT a.id,
       a.cticketcode,
       a.cerpcode,
       CONVERT(nvarchar(30), a.itype) AS itype,
       t.FLAG_NAME AS itypename,
       a.cstatus,
       a.cso,
       a.cclientcode,
       a.cclient,
       CONVERT(int, ISNULL(a.is_smt, 0)) AS smttypeint,
       CONVERT(int, ISNULL(a.is_merge, 0)) AS is_merge,
       a.reasoncode,
       a.worktype,
       a.billno,
       a.ccreateownercode,
       ISNULL(o.coperatorname, a.ccreateownercode) AS ccreateowner,
       a.dcreatetime,
       a.cauditpersoncode,
       a.dauditdate,
       a.cmemo
FROM dbo.OUTASN a
LEFT JOIN dbo.SYS_PARAMETER t ON t.FLAG_TYPE = 'OUTTYPE' AND t.FLAG_ID = CONVERT(nvarchar(30), a.itype)
LEFT JOIN dbo.BASE_OPERATOR o ON o.caccountid = a.ccreateownercode
GO

-- Shipping bills (OUT/OutQuery.GetOutAsn_DList). bccode is the notice number,
-- sn_code the bill's pallet/carton label.
CREATE VIEW dbo.V_OUTBILL
AS
SELECT b.id,
       b.cticketcode,
       b.coutasnid,
       a.cticketcode AS bccode,
       b.cerpcode,
       CONVERT(nvarchar(30), b.otype) AS otype,
       t.FLAG_NAME AS otypename,
       b.cstatus,
       b.cso,
       b.cclientcode,
       b.cclient,
       b.palletcode,
       b.palletcode AS sn_code,
       b.worktype,
       b.ccreateownercode,
       ISNULL(o.coperatorname, b.ccreateownercode) AS ccreateowner,
       b.dcreatetime,
       b.cauditperson,
       b.daudittime,
       b.dindate,
       b.cmemo
FROM dbo.OUTBILL b
LEFT JOIN dbo.OUTASN a ON a.id = b.coutasnid
LEFT JOIN dbo.SYS_PARAMETER t ON t.FLAG_TYPE = 'OUTTYPE' AND t.FLAG_ID = CONVERT(nvarchar(30), b.otype)
LEFT JOIN dbo.BASE_OPERATOR o ON o.caccountid = b.ccreateownercode
GO

-- Shipped quantity per ERP document and part against the quantity packed in mixed
-- packs (Mixed/MixedQuery.MixedQueryList by cerpcode).
CREATE VIEW dbo.V_OutBill_Adj
AS
SELECT b.cerpcode,
       d.cinvcode,
       MAX(ISNULL(p.cpartname, d.cinvname)) AS cinvname,
       MAX(p.cspecifications) AS cspecifications,
       SUM(ISNULL(d.iquantity, 0)) AS outqty,
       ISNULL((SELECT SUM(ISNULL(md.QTY, 0))
               FROM dbo.OUTMIXED_D md
               INNER JOIN dbo.OUTMIXED m ON m.id = md.id
               WHERE m.ERPCODE = b.cerpcode AND md.CINVCODE = d.cinvcode), 0) AS mixedqty
FROM dbo.OUTBILL b
INNER JOIN dbo.OUTBILL_D d ON d.id = b.id
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = d.cinvcode
GROUP BY b.cerpcode, d.cinvcode
GO

-- ===================================================================================
-- Transfer
-- ===================================================================================

-- Transfer orders (Allocate/AllocateQuery.GetAllocateList). username = creator's name.
CREATE VIEW dbo.V_ALLOCATE_L
AS
SELECT a.id,
       a.cticketcode,
       a.cerpcode,
       a.allotype AS ALLOTYPE,
       a.cstatus,
       a.palletcode,
       a.ccreateownercode,
       ISNULL(o.coperatorname, a.ccreateownercode) AS username,
       a.dcreatetime,
       a.cauditperson,
       a.daudittime,
       a.dindate,
       a.cdefine1,
       a.cdefine2,
       a.cmemo
FROM dbo.ALLOCATE a
LEFT JOIN dbo.BASE_OPERATOR o ON o.caccountid = a.ccreateownercode
GO

-- ===================================================================================
-- Stock and locations
-- ===================================================================================

-- Every location with its stock rows; id (the stock row) is NULL for an empty location
-- (AllocateQuery.GetStockCurrentList, ishave 0/1).
CREATE VIEW dbo.V_STOCK_CURRENT_List
AS
SELECT s.id,
       w.cwareid AS cwarehousecode,
       w.cwarename,
       bc.cpositioncode,
       bc.cposition,
       bc.ctype,
       bc.lineid,
       s.cinvcode,
       ISNULL(p.cpartname, s.cinvname) AS cinvname,
       p.cspecifications,
       s.iqty,
       ISNULL(s.ioccupyqty, 0) AS ioccupyqty,
       s.cdatecode,
       s.palletcode
FROM dbo.BASE_CARGOSPACE bc
LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = bc.warehouseid
LEFT JOIN dbo.STOCK_CURRENT s ON s.cpositioncode = bc.cpositioncode
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = s.cinvcode
GO

-- Location picker (AllocateQuery.GetAllocateList with code/name/isAll...). IDS and
-- cinvcode: the part the location is reserved for (empty = free); wtype: the
-- warehouse kind (BASE_WAREHOUSE.cdefine2); ISUSED 1 when quantity is booked on it.
CREATE VIEW dbo.V_BASE_CARGOSPACE_PK
AS
SELECT bc.id,
       bc.cpositioncode,
       bc.cposition,
       bc.ctype,
       bc.cstatus,
       bc.lineid,
       bc.imaxcapacity,
       bc.warehouseid,
       w.cwareid,
       w.cwarename,
       w.cdefine2 AS wtype,
       pc.cpartnumber AS IDS,
       pc.cpartnumber AS cinvcode,
       p.cpartname AS cinvname,
       CASE WHEN ISNULL(bc.ioccupyqty, 0) > 0 THEN 1 ELSE 0 END AS ISUSED
FROM dbo.BASE_CARGOSPACE bc
LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = bc.warehouseid
LEFT JOIN dbo.BASE_PART_CARGOSPACE pc ON pc.cpositioncode = bc.cpositioncode
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = pc.cpartnumber
GO

-- Stock per warehouse and part (Stock/StockQuery.GetPartListByWareHouse).
CREATE VIEW dbo.V_PartList_ByWareHouse
AS
SELECT s.cwarehousecode AS cwareid,
       ISNULL(w.cwarename, s.cwarehouse) AS cwarename,
       s.cinvcode,
       ISNULL(p.cpartname, s.cinvname) AS cinvname,
       p.cspecifications,
       p.calias,
       SUM(ISNULL(s.iqty, 0)) AS iqty,
       SUM(ISNULL(s.ioccupyqty, 0)) AS ioccupyqty
FROM dbo.STOCK_CURRENT s
LEFT JOIN dbo.BASE_WAREHOUSE w ON w.cwareid = s.cwarehousecode
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = s.cinvcode
GROUP BY s.cwarehousecode, ISNULL(w.cwarename, s.cwarehouse), s.cinvcode,
         ISNULL(p.cpartname, s.cinvname), p.cspecifications, p.calias
GO

-- Parts per area with their stock (Stock/StockQuery.GetPartListByArea).
CREATE VIEW dbo.V_PartList_ByArea
AS
SELECT a.id AS area_id,
       a.area_name,
       pa.partnumber AS cinvcode,
       p.cpartname AS cinvname,
       p.cspecifications,
       p.calias,
       pa.ipriority,
       ISNULL((SELECT SUM(ISNULL(s.iqty, 0))
               FROM dbo.STOCK_CURRENT s
               WHERE s.cinvcode = pa.partnumber), 0) AS iqty
FROM dbo.BASE_PART_AREA pa
INNER JOIN dbo.BASE_AREA a ON a.id = pa.area_id
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = pa.partnumber
GO

-- One row per location with what lies on it (StockRepository.GetAllStockCurrentPosition).
-- hasPallet '1' when a pallet is on the location.
CREATE VIEW dbo.V_STOCK_POSTITON
AS
SELECT bc.id,
       bc.warehouseid AS wareid,
       w.cwareid,
       w.cwarename,
       bc.ctype,
       ISNULL(ct.FLAG_NAME, bc.ctype) AS ctyename,
       bc.cpositioncode,
       bc.cposition,
       bc.cusetype AS usage,
       ISNULL(us.FLAG_NAME, bc.cusetype) AS usagename,
       st.cinvcode,
       st.cinvname,
       p.productcode,
       st.palletcode,
       CASE WHEN ISNULL(st.palletcode, '') = '' THEN '0' ELSE '1' END AS hasPallet,
       CASE WHEN ISNULL(st.palletcode, '') = '' THEN N'无栈板' ELSE N'有栈板' END AS hasPalletname
FROM dbo.BASE_CARGOSPACE bc
LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = bc.warehouseid
LEFT JOIN (SELECT cpositioncode,
                  MAX(cinvcode) AS cinvcode,
                  MAX(cinvname) AS cinvname,
                  MAX(palletcode) AS palletcode
           FROM dbo.STOCK_CURRENT
           WHERE iqty > 0
           GROUP BY cpositioncode) st ON st.cpositioncode = bc.cpositioncode
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = st.cinvcode
LEFT JOIN dbo.SYS_PARAMETER ct ON ct.FLAG_TYPE = 'CargoSpaceType' AND ct.FLAG_ID = bc.ctype
LEFT JOIN dbo.SYS_PARAMETER us ON us.FLAG_TYPE = 'CargoSpaceUsage' AND us.FLAG_ID = bc.cusetype
GO

-- Stock lying in the flat (temporary) store, with its age and the date it must move
-- (StockRepository.GetTempAreaStockWarningReport). LKDate = arrival date,
-- Cycle = the part's shelf days, WarningDate = arrival + shelf days.
CREATE VIEW dbo.V_TemporaryAreaCinv_Report
AS
SELECT s.id,
       s.cinvcode,
       ISNULL(p.cpartname, s.cinvname) AS cinvname,
       p.cspecifications,
       s.cpositioncode,
       s.iqty,
       CONVERT(decimal(18,0), ISNULL(NULLIF(s.cdatecode, ''), '0')) AS datecode,
       CONVERT(varchar(10), s.createtime, 120) AS LKDate,
       CONVERT(varchar(10), DATEADD(day, CONVERT(int, ISNULL(p.exp_days, 0)), s.createtime), 120) AS WarningDate,
       DATEDIFF(day, s.createtime, GETDATE()) AS Ageing,
       CONVERT(varchar(20), CONVERT(int, ISNULL(p.exp_days, 0))) AS Cycle
FROM dbo.STOCK_CURRENT s
INNER JOIN dbo.BASE_CARGOSPACE bc ON bc.cpositioncode = s.cpositioncode
INNER JOIN dbo.BASE_WAREHOUSE w ON w.id = bc.warehouseid
LEFT JOIN dbo.BASE_PART p ON p.cpartnumber = s.cinvcode
WHERE w.cdefine2 = '1'
  AND s.iqty > 0
GO

-- Stock rows as BaseCommQuery.GetDateCode reads them: exactly these columns, because
-- the caller selects v.* and groups by all of them. LockNum = quantity of locked SNs.
CREATE VIEW dbo.view_stock_current
AS
SELECT s.id,
       s.cwarehousecode,
       s.cwarehouse,
       s.cdatecode,
       s.cinvcode,
       s.cinvname,
       s.cpositioncode,
       s.cposition,
       ISNULL(s.iqty, 0) AS iqty,
       ISNULL(s.ioccupyqty, 0) AS ioccupyqty,
       ISNULL((SELECT SUM(ISNULL(sn.qty, 0))
               FROM dbo.STOCK_CURRENT_SN sn
               WHERE sn.stock_id = s.id AND sn.islock = '1'), 0) AS LockNum
FROM dbo.STOCK_CURRENT s
GO

-- Serial numbers in current stock (BaseCommQuery.CheckSN_IsNew).
CREATE VIEW dbo.view_get_sn_x
AS
SELECT sn.sncode,
       sn.stock_id,
       sn.palletcode,
       sn.qty
FROM dbo.STOCK_CURRENT_SN sn
WHERE ISNULL(sn.sncode, '') <> ''
GO

-- Quantity by pallet number or carton (SN) number (BaseCommQuery.GetPallorCarQty).
CREATE VIEW dbo.view_get_palorcar_qty
AS
SELECT sn.palletcode AS SNNo,
       sn.qty
FROM dbo.STOCK_CURRENT_SN sn
WHERE ISNULL(sn.palletcode, '') <> ''
UNION ALL
SELECT sn.sncode,
       sn.qty
FROM dbo.STOCK_CURRENT_SN sn
WHERE ISNULL(sn.sncode, '') <> ''
GO

-- Kind of a number (BaseCommQuery.GetSNType): '1' pallet, '2' carton; one row per number.
CREATE VIEW dbo.view_get_palorcar_type
AS
SELECT DISTINCT sn.palletcode AS SNNo,
       CONVERT(nvarchar(10), '1') AS SNType
FROM dbo.STOCK_CURRENT_SN sn
WHERE ISNULL(sn.palletcode, '') <> ''
UNION
SELECT DISTINCT sn.sncode,
       CONVERT(nvarchar(10), '2')
FROM dbo.STOCK_CURRENT_SN sn
WHERE ISNULL(sn.sncode, '') <> ''
  AND NOT EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN x WHERE x.palletcode = sn.sncode)
GO

-- ===================================================================================
-- Commands
-- ===================================================================================

-- PLC command records (ReportRepository); the caller adds cmdModeName itself.
CREATE VIEW dbo.V_PLC_CMD_MST
AS
SELECT c.ID,
       c.lineID,
       c.cmdSno,
       c.cmdMode,
       c.siteNo,
       c.positionCode,
       c.topositionCode,
       c.result,
       c.completeIndex,
       c.runposition,
       c.SJJposition,
       c.difftimes,
       c.runTime,
       c.createtime,
       c.remark,
       c.starttime,
       c.endtime
FROM dbo.PLC_CMD_MST c
GO
