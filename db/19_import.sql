-- 19_import.sql: the Excel import procedures (Import/ImportDate). Each reads its whole staging table, refuses bad
-- rows with a reason and moves the good ones into the master table; the Imp ones answer INFOTEXT
-- ('成功n笔,失败m笔:first reason', 50 characters), SucCount and NGCount.

-- 1 for a yes cell (1, Y, 是), 0 for no or empty (0, N, 否), NULL for anything else.
CREATE FUNCTION dbo.Fun_ImportYN (@v nvarchar(100))
RETURNS int
AS
BEGIN
    RETURN CASE WHEN @v IN ('1', 'Y', N'是') THEN 1 WHEN ISNULL(@v, '') IN ('', '0', 'N', N'否') THEN 0 END
END
GO

-- Areas (出入口): TEMP_BASE_AREA -> BASE_AREA; refuses a known or repeated area name and an unknown backup location.
CREATE PROCEDURE dbo.Proc_ImportBase_Area
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN EXISTS (SELECT 1 FROM dbo.BASE_AREA a WHERE a.area_name = t.areaname) THEN N'区域' + t.areaname + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.TEMP_BASE_AREA x WHERE x.areaname = t.areaname) > 1 THEN N'区域' + t.areaname + N'重复'
        WHEN t.backupcpositioncode <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE c WHERE c.cpositioncode = t.backupcpositioncode)
        THEN N'储位' + t.backupcpositioncode + N'不存在' END AS m
    INTO #t FROM dbo.TEMP_BASE_AREA t
    INSERT INTO dbo.BASE_AREA (id, area_name, backupcpositioncode, backupcposition, flag, createtime, createowner)
    SELECT ID, areaname, backupcpositioncode, backupcposition, flag, GETDATE(), @P_UserNo FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Parts in areas: TEMP_AREA_PAET_WAREHOUSE -> BASE_PART_AREA (part, area) and BASE_PART_CARGOSPACE (part, location when
-- given); refuses an unknown area, part, warehouse or location (of that warehouse when given).
CREATE PROCEDURE dbo.IMPORT_SPACE_PART_AREA
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT x.*, CASE WHEN x.aid IS NULL THEN N'区域' + x.AREA_NAME + N'不存在'
        WHEN NOT EXISTS (SELECT 1 FROM dbo.BASE_PART p WHERE p.cpartnumber = x.CPARTNUMBER) THEN N'物料' + x.CPARTNUMBER + N'不存在'
        WHEN x.CWAREID <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_WAREHOUSE w WHERE w.cwareid = x.CWAREID) THEN N'仓库' + x.CWAREID + N'不存在'
        WHEN x.CPOSITIONCODE <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE c LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid
            WHERE c.cpositioncode = x.CPOSITIONCODE AND (x.CWAREID = '' OR w.cwareid = x.CWAREID)) THEN N'储位' + x.CPOSITIONCODE + N'不存在' END AS m
    INTO #t FROM (SELECT t.*, (SELECT MIN(a.id) FROM dbo.BASE_AREA a WHERE a.area_name = t.AREA_NAME) AS aid FROM dbo.TEMP_AREA_PAET_WAREHOUSE t) x
    INSERT INTO dbo.BASE_PART_AREA (partnumber, area_id, createtime, createowner)
    SELECT DISTINCT CPARTNUMBER, aid, GETDATE(), @P_UserNo FROM #t t
    WHERE m IS NULL AND NOT EXISTS (SELECT 1 FROM dbo.BASE_PART_AREA p WHERE p.partnumber = t.CPARTNUMBER AND p.area_id = t.aid)
    INSERT INTO dbo.BASE_PART_CARGOSPACE (cpartnumber, cpositioncode, createtime, createowner)
    SELECT DISTINCT CPARTNUMBER, CPOSITIONCODE, GETDATE(), @P_UserNo FROM #t t WHERE m IS NULL AND CPOSITIONCODE <> ''
    AND NOT EXISTS (SELECT 1 FROM dbo.BASE_PART_CARGOSPACE p WHERE p.cpartnumber = t.CPARTNUMBER AND p.cpositioncode = t.CPOSITIONCODE)
    SELECT @SucCount = COUNT(*) - COUNT(m), @NGCount = COUNT(m),
           @INFOTEXT = CONCAT(N'成功', COUNT(*) - COUNT(m), N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Clients: TEMP_BASE_CLIENT -> BASE_CLIENT; refuses an empty, known or repeated code and a level that is not a number.
CREATE PROCEDURE dbo.PROC_IMPORTBASE_CLIENT
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN t.CCLIENTID = '' THEN N'客户编码为空'
        WHEN EXISTS (SELECT 1 FROM dbo.BASE_CLIENT c WHERE c.cclientid = t.CCLIENTID) THEN N'客户' + t.CCLIENTID + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.TEMP_BASE_CLIENT x WHERE x.CCLIENTID = t.CCLIENTID) > 1 THEN N'客户' + t.CCLIENTID + N'重复'
        WHEN t.ILEVER <> '' AND TRY_CAST(t.ILEVER AS decimal(18,4)) IS NULL THEN N'客户' + t.CCLIENTID + N'级别不是数字' END AS m
    INTO #t FROM dbo.TEMP_BASE_CLIENT t
    INSERT INTO dbo.BASE_CLIENT (id, cclientid, cclientname, ccontactperson, cphone, caddress, ctype, calias, ilever, cstatus, cerpcode,
                                 cmemo, createtime, createowner, lastupdatetime, lastupdateowner)
    SELECT ID, CCLIENTID, CCLIENTNAME, CCONTACTPERSON, CPHONE, CADDRESS, CTYPE, CALIAS, TRY_CAST(NULLIF(ILEVER, '') AS decimal(18,4)), CSTATUS,
           CERPCODE, CMEMO, CREATETIME, CREATEOWNER, LASTUPDATETIME, LASTUPDATEOWNER FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Suppliers: TEMP_BASE_VENDOR -> BASE_VENDOR; refuses an empty, known or repeated code and a level that is not a number.
CREATE PROCEDURE dbo.PROC_IMPORTBASE_VENDOR
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN t.CVENDORID = '' THEN N'供应商编码为空'
        WHEN EXISTS (SELECT 1 FROM dbo.BASE_VENDOR v WHERE v.cvendorid = t.CVENDORID) THEN N'供应商' + t.CVENDORID + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.TEMP_BASE_VENDOR x WHERE x.CVENDORID = t.CVENDORID) > 1 THEN N'供应商' + t.CVENDORID + N'重复'
        WHEN t.ILEVEL <> '' AND TRY_CAST(t.ILEVEL AS decimal(18,4)) IS NULL THEN N'供应商' + t.CVENDORID + N'级别不是数字' END AS m
    INTO #t FROM dbo.TEMP_BASE_VENDOR t
    INSERT INTO dbo.BASE_VENDOR (id, cvendorid, cvendor, ccontactperson, cphone, caddress, ctype, calias, ilevel, cstatus, cerpcode,
                                 cmemo, createtime, createowner, lastupdatetime, lastupdateowner)
    SELECT IDS, CVENDORID, CVENDOR, CCONTACTPERSON, CPHONE, CADDRESS, CTNPE, CALIAS, TRY_CAST(NULLIF(ILEVEL, '') AS decimal(18,4)), CSTATUS,
           CERPCODE, CMEMO, CREATETIME, CREATEOWNER, LASTUPDATETIME, LASTUPDATEOWNER FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Opening stock: TEMP_BASE_STOCK_CURRENT (ID = sheet row) -> STOCK_CURRENT, one row each; refuses an unknown warehouse,
-- location of that warehouse or part, and a quantity that is not a positive number.
CREATE PROCEDURE dbo.PROC_IMPORTBASE_STOCK
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, w.cwarename, c.cposition, p.cpartname, p.cunits, N'第' + t.ID + N'行' + CASE WHEN w.id IS NULL THEN N'仓库' + t.cwarehousecode + N'不存在'
        WHEN c.id IS NULL THEN N'储位' + t.cpositioncode + N'不存在' WHEN p.id IS NULL THEN N'物料' + t.cinvcode + N'不存在'
        WHEN dbo.Fun_IsDecimal(t.iqty, 0, 0, 1) <> '0' THEN N'数量' + dbo.Fun_IsDecimal(t.iqty, 0, 0, 1) END AS m
    INTO #t FROM dbo.TEMP_BASE_STOCK_CURRENT t
    OUTER APPLY (SELECT TOP 1 * FROM dbo.BASE_WAREHOUSE x WHERE x.cwareid = t.cwarehousecode) w
    OUTER APPLY (SELECT TOP 1 * FROM dbo.BASE_CARGOSPACE x WHERE x.cpositioncode = t.cpositioncode AND x.warehouseid = w.id) c
    OUTER APPLY (SELECT TOP 1 * FROM dbo.BASE_PART x WHERE x.cpartnumber = t.cinvcode) p
    INSERT INTO dbo.STOCK_CURRENT (id, cstatus, cwarehousecode, cwarehouse, cpositioncode, cposition, cinvcode, cinvname, iqty, ioccupyqty,
                                   cunits, createtime, lastupdatetime)
    SELECT CONVERT(nvarchar(50), NEWID()), '0', cwarehousecode, cwarename, cpositioncode, cposition, cinvcode, cpartname, CAST(iqty AS decimal(18,4)), 0,
           cunits, GETDATE(), GETDATE() FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Stock sheet: temp_stock_current -> STOCK_CURRENT as PROC_IMPORTBASE_STOCK does (CMEMO, the importing user, kept as cmemo);
-- the counts and first refusal in INFOTEXT, @P_ReturnValue 1 when a row was refused. The other inputs are not used.
CREATE PROCEDURE dbo.Proc_ImportStock_Current
    @P_AsnId nvarchar(50) = NULL, @P_Type nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL, @P_Guid nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @INFOTEXT nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    SELECT t.*, w.cwarename AS wname, c.cposition AS pname, p.cpartname AS iname, p.cunits, CASE WHEN w.id IS NULL THEN N'仓库' + t.CWAREHOUSECODE + N'不存在'
        WHEN c.id IS NULL THEN N'储位' + t.CPOSITIONCODE + N'不存在' WHEN p.id IS NULL THEN N'物料' + t.cinvcode + N'不存在'
        WHEN dbo.Fun_IsDecimal(t.iqty, 0, 0, 1) <> '0' THEN N'物料' + t.cinvcode + N'数量' + dbo.Fun_IsDecimal(t.iqty, 0, 0, 1) END AS m
    INTO #t FROM dbo.TEMP_STOCK_CURRENT t
    OUTER APPLY (SELECT TOP 1 * FROM dbo.BASE_WAREHOUSE x WHERE x.cwareid = t.CWAREHOUSECODE) w
    OUTER APPLY (SELECT TOP 1 * FROM dbo.BASE_CARGOSPACE x WHERE x.cpositioncode = t.CPOSITIONCODE AND x.warehouseid = w.id) c
    OUTER APPLY (SELECT TOP 1 * FROM dbo.BASE_PART x WHERE x.cpartnumber = t.cinvcode) p
    INSERT INTO dbo.STOCK_CURRENT (id, cstatus, cwarehousecode, cwarehouse, cpositioncode, cposition, cinvcode, cinvname, iqty, ioccupyqty,
                                   cunits, cmemo, createtime, lastupdatetime)
    SELECT GUID_ID, '0', CWAREHOUSECODE, wname, CPOSITIONCODE, pname, cinvcode, iname, CAST(iqty AS decimal(18,4)), 0,
           cunits, CMEMO, GETDATE(), GETDATE() FROM #t WHERE m IS NULL
    SET @n = @@ROWCOUNT
    SELECT @P_ReturnValue = SIGN(COUNT(m)), @INFOTEXT = CONCAT(N'成功', @n, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Parts: BASE_PART_TEMP -> BASE_PART; refuses an empty, known or repeated part number, a number, date or yes/no cell
-- that is not one.
CREATE PROCEDURE dbo.PROC_IMPORTALLBASE_PART
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN t.CPARTNUMBER = '' THEN N'料号为空'
        WHEN EXISTS (SELECT 1 FROM dbo.BASE_PART p WHERE p.cpartnumber = t.CPARTNUMBER) THEN N'料号' + t.CPARTNUMBER + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.BASE_PART_TEMP x WHERE x.CPARTNUMBER = t.CPARTNUMBER) > 1 THEN N'料号' + t.CPARTNUMBER + N'重复'
        WHEN EXISTS (SELECT 1 FROM (VALUES (t.MTYPE), (t.ICW), (t.INW), (t.ILENGTH), (t.IWIDTH), (t.IHEIGHT), (t.CVOLUME)) v(x)
            WHERE x <> '' AND TRY_CAST(x AS decimal(18,4)) IS NULL) THEN N'料号' + t.CPARTNUMBER + N'数值栏位不是数字'
        WHEN t.DEXPIREDATE <> '' AND TRY_CAST(t.DEXPIREDATE AS datetime) IS NULL THEN N'料号' + t.CPARTNUMBER + N'终止日期不正确'
        WHEN EXISTS (SELECT 1 FROM (VALUES (t.BONDED), (t.INEEDCHECK), (t.INEEDWARN), (t.needserial)) v(x) WHERE dbo.Fun_ImportYN(x) IS NULL)
        THEN N'料号' + t.CPARTNUMBER + N'是否栏位不正确' END AS m
    INTO #t FROM dbo.BASE_PART_TEMP t
    INSERT INTO dbo.BASE_PART (id, cpartnumber, cpartname, ctype, mtype, cerpcode, icw, inw, cunits, baseunit, referunit, ilength, iwidth,
        iheight, cvolume, volumeunits, dexpiredate, cstatus, bonded, ineedcheck, ineedwarn, cdefaultware, cdefaultcargo, cdefaultvendor,
        cinrule, coutrule, cbarrule, cversion, cusetype, cmemo, calias, cspecifications, NeedSerial, createtime, createowner)
    SELECT CONVERT(nvarchar(50), NEWID()), CPARTNUMBER, CPARTNAME, CTYPE, NULLIF(MTYPE, ''), CERPCODE, NULLIF(ICW, ''), NULLIF(INW, ''),
        CUNITS, BASEUNIT, REFERUNIT, NULLIF(ILENGTH, ''), NULLIF(IWIDTH, ''), NULLIF(IHEIGHT, ''), NULLIF(CVOLUME, ''), VOLUMEUNITS,
        NULLIF(DEXPIREDATE, ''), CSTATUS, dbo.Fun_ImportYN(BONDED), dbo.Fun_ImportYN(INEEDCHECK), dbo.Fun_ImportYN(INEEDWARN),
        CDEFAULTWARE, CDEFAULTCARGO, CDEFAULTVENDOR, CINRULE, COUTRULE, CBARRULE, CVERSION, CUSETYPE, CMEMO, CALIAS, CSPECIFICATIONS,
        dbo.Fun_ImportYN(needserial), GETDATE(), @P_UserNo FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Warehouses: BASE_WAREHOUSE_TEMP -> BASE_WAREHOUSE (bonded 'Y'/'N'); refuses an empty, known or repeated code and a
-- bonded cell that is not yes/no.
CREATE PROCEDURE dbo.PROC_IMPORTALLBASE_WAREHOUSE
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN t.CWAREID = '' THEN N'仓库编码为空'
        WHEN EXISTS (SELECT 1 FROM dbo.BASE_WAREHOUSE w WHERE w.cwareid = t.CWAREID) THEN N'仓库' + t.CWAREID + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.BASE_WAREHOUSE_TEMP x WHERE x.CWAREID = t.CWAREID) > 1 THEN N'仓库' + t.CWAREID + N'重复'
        WHEN dbo.Fun_ImportYN(t.BONDED) IS NULL THEN N'仓库' + t.CWAREID + N'是否保税仓不正确' END AS m
    INTO #t FROM dbo.BASE_WAREHOUSE_TEMP t
    INSERT INTO dbo.BASE_WAREHOUSE (id, cwareid, cwarename, cdefine1, cdefine2, leadercode, leader, cmemo, leaderphone, cstatus, bonded,
                                    createtime, createowner)
    SELECT CONVERT(nvarchar(50), NEWID()), CWAREID, CWARENAME, CDEFINE1, CDEFINE2, LEADERCODE, LEADER, CMEMO, LEADERPHONE, CSTATUS,
           CASE dbo.Fun_ImportYN(BONDED) WHEN 1 THEN 'Y' ELSE 'N' END, GETDATE(), CREATEOWNER FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Locations: BASE_CARGOSPACE_TEMP -> BASE_CARGOSPACE (warehouse given by id or code); refuses an empty, known or repeated
-- code, an unknown warehouse, a number, date or yes/no cell that is not one.
CREATE PROCEDURE dbo.PROC_IMPORTALLBASE_CARGOSPACE
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT x.*, CASE WHEN x.CPOSITIONCODE = '' THEN N'储位编码为空'
        WHEN EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE c WHERE c.cpositioncode = x.CPOSITIONCODE) THEN N'储位' + x.CPOSITIONCODE + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.BASE_CARGOSPACE_TEMP y WHERE y.CPOSITIONCODE = x.CPOSITIONCODE) > 1 THEN N'储位' + x.CPOSITIONCODE + N'重复'
        WHEN x.wid IS NULL THEN N'储位' + x.CPOSITIONCODE + N'仓库' + x.WAREHOUSEID + N'不存在'
        WHEN EXISTS (SELECT 1 FROM (VALUES (x.IMAXCAPACITY), (x.IPRIORITY), (x.ILENGTH), (x.IWIDTH), (x.IHEIGHT), (x.IVOLUME), (x.WEIGHT),
            (x.VOLUME)) v(n) WHERE n <> '' AND TRY_CAST(n AS decimal(18,4)) IS NULL) THEN N'储位' + x.CPOSITIONCODE + N'数值栏位不是数字'
        WHEN x.DEXPIREDATE <> '' AND TRY_CAST(x.DEXPIREDATE AS datetime) IS NULL THEN N'储位' + x.CPOSITIONCODE + N'终止日期不正确'
        WHEN dbo.Fun_ImportYN(x.IPERMITMIX) IS NULL OR dbo.Fun_ImportYN(x.IS_ALLO) IS NULL THEN N'储位' + x.CPOSITIONCODE + N'是否栏位不正确' END AS m
    INTO #t FROM (SELECT t.*, (SELECT MIN(w.id) FROM dbo.BASE_WAREHOUSE w WHERE w.id = t.WAREHOUSEID OR w.cwareid = t.WAREHOUSEID) AS wid
                  FROM dbo.BASE_CARGOSPACE_TEMP t) x
    INSERT INTO dbo.BASE_CARGOSPACE (id, cpositioncode, cposition, warehouseid, lineid, ctype, cusetype, cstatus, lastcstatus, imaxcapacity,
        ioccupyqty, weight, weightunit, volume, volumeunit, ipriority, ilength, iwidth, iheight, ivolume, cx, cy, cz, dexpiredate, calias,
        cerpcode, ipermitmix, is_allo, cdefine1, cmemo, createtime, createowner)
    SELECT id, CPOSITIONCODE, CPOSITION, wid, LINEID, CTYPE, CUSETYPE, CSTATUS, NULLIF(lastcstatus, ''), NULLIF(IMAXCAPACITY, ''), 0,
        NULLIF(WEIGHT, ''), WEIGHTUNIT, NULLIF(VOLUME, ''), VOLUMEUNIT, NULLIF(IPRIORITY, ''), NULLIF(ILENGTH, ''), NULLIF(IWIDTH, ''),
        NULLIF(IHEIGHT, ''), NULLIF(IVOLUME, ''), CX, CY, CZ, NULLIF(DEXPIREDATE, ''), CALIAS, CERPCODE, dbo.Fun_ImportYN(IPERMITMIX),
        dbo.Fun_ImportYN(IS_ALLO), CDEFINE1, CMEMO, GETDATE(), @P_UserNo FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Work orders: TEMP_IN_MO_INFO -> IN_MO_INFO; refuses a known or repeated work order, a quantity that is not a positive
-- number, an unknown department or line.
CREATE PROCEDURE dbo.PROC_IMPORTIN_MO_INfO
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN EXISTS (SELECT 1 FROM dbo.IN_MO_INFO i WHERE i.WO = t.WO) THEN N'工单' + t.WO + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.TEMP_IN_MO_INFO x WHERE x.WO = t.WO) > 1 THEN N'工单' + t.WO + N'重复'
        WHEN dbo.Fun_IsDecimal(t.WO_QTY, 0, 0, 1) <> '0' THEN N'工单' + t.WO + N'工单量' + dbo.Fun_IsDecimal(t.WO_QTY, 0, 0, 1)
        WHEN t.DEPARTMENTNO <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_DEPARTMENT d WHERE d.departmentno = t.DEPARTMENTNO)
        THEN N'工单' + t.WO + N'部门' + t.DEPARTMENTNO + N'不存在'
        WHEN t.LINEBODY <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_LINE_LIST l WHERE l.lineid = t.LINEBODY)
        THEN N'工单' + t.WO + N'线体' + t.LINEBODY + N'不存在' END AS m
    INTO #t FROM dbo.TEMP_IN_MO_INFO t
    INSERT INTO dbo.IN_MO_INFO (id, WO, WO_QTY, START_DATE, SHIFT, LINEBODY, SIDE, SPECIAL, DEPARTMENTNO, ISCOUNTJOBTIME, ONLINETIME,
                                SEC_CINVCODE, MODELS, CREATE_TIME, CREATE_OWNER, LAST_UPD_TIME, LAST_UPD_OWNER)
    SELECT ID, WO, CAST(WO_QTY AS decimal(18,4)), START_DATE, SHIFT, LINEBODY, SIDE, SPECIAL, DEPARTMENTNO, ISCOUNTJOBTIME, ONLINETIME,
           SEC_CINVCODE, MODELS, CREATE_TIME, CREATE_OWNER, LAST_UPD_TIME, LAST_UPD_OWNER FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Lines: TEMP_BASE_LINE_LIST -> BASE_LINE_LIST (name = line id); refuses an empty, known or repeated line.
CREATE PROCEDURE dbo.Proc_ImportBase_Line
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN t.LINEID = '' THEN N'线体为空'
        WHEN EXISTS (SELECT 1 FROM dbo.BASE_LINE_LIST l WHERE l.lineid = t.LINEID) THEN N'线体' + t.LINEID + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.TEMP_BASE_LINE_LIST x WHERE x.LINEID = t.LINEID) > 1 THEN N'线体' + t.LINEID + N'重复' END AS m
    INTO #t FROM dbo.TEMP_BASE_LINE_LIST t
    INSERT INTO dbo.BASE_LINE_LIST (id, lineid, linename, createtime, createowner)
    SELECT ID, LINEID, LINEID, GETDATE(), @P_UserNo FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Departments: TEMP_BASE_DEPARTMENT -> BASE_DEPARTMENT; refuses an empty, known or repeated department code.
CREATE PROCEDURE dbo.PROC_IMPORTBASE_DEPARTMENT
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @SucCount int = NULL OUTPUT, @NGCount float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT t.*, CASE WHEN t.departmentno = '' THEN N'部门编码为空'
        WHEN EXISTS (SELECT 1 FROM dbo.BASE_DEPARTMENT d WHERE d.departmentno = t.departmentno) THEN N'部门' + t.departmentno + N'已存在'
        WHEN (SELECT COUNT(*) FROM dbo.TEMP_BASE_DEPARTMENT x WHERE x.departmentno = t.departmentno) > 1 THEN N'部门' + t.departmentno + N'重复' END AS m
    INTO #t FROM dbo.TEMP_BASE_DEPARTMENT t
    INSERT INTO dbo.BASE_DEPARTMENT (id, departmentno, departmentname, createtime, createowner)
    SELECT ID, departmentno, departmentname, GETDATE(), @P_UserNo FROM #t WHERE m IS NULL
    SET @SucCount = @@ROWCOUNT
    SELECT @NGCount = COUNT(m), @INFOTEXT = CONCAT(N'成功', @SucCount, N'笔,失败', COUNT(m), N'笔', N':' + MIN(m)) FROM #t
END
GO

-- Checks TEMP_USER_AREA (operator account, area name): each unknown operator or area goes to CHECKERRORMSG under
-- @P_Guid; @P_ReturnValue = the number of problems.
CREATE PROCEDURE dbo.Proc_CheckImportOperatorArea
    @P_UserNo nvarchar(50) = NULL, @P_Guid nvarchar(50) = NULL, @P_ReturnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.CHECKERRORMSG (guid, errormsg)
    SELECT ISNULL(@P_Guid, ''), m FROM (SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.BASE_OPERATOR o WHERE o.caccountid = t.caccountid)
        THEN N'用户' + t.caccountid + N'不存在' WHEN NOT EXISTS (SELECT 1 FROM dbo.BASE_AREA a WHERE a.area_name = t.area_name)
        THEN N'区域' + t.area_name + N'不存在' END AS m FROM dbo.TEMP_USER_AREA t) x WHERE m IS NOT NULL
    SET @P_ReturnValue = @@ROWCOUNT
END
GO

-- Adds the checked TEMP_USER_AREA rows to BASE_OPERATOR_AREA_NEW (links already there are kept); INFOTEXT '导入n笔'.
CREATE PROCEDURE dbo.Proc_ImportBaseOperatorAreaNew
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.BASE_OPERATOR_AREA_NEW (id, caccountid, area_id, createtime, createowner)
    SELECT CONVERT(nvarchar(50), NEWID()), caccountid, aid, GETDATE(), @P_UserNo
    FROM (SELECT DISTINCT t.caccountid, (SELECT MIN(a.id) FROM dbo.BASE_AREA a WHERE a.area_name = t.area_name) AS aid FROM dbo.TEMP_USER_AREA t) x
    WHERE NOT EXISTS (SELECT 1 FROM dbo.BASE_OPERATOR_AREA_NEW o WHERE o.caccountid = x.caccountid AND o.area_id = x.aid)
    SET @INFOTEXT = CONCAT(N'导入', @@ROWCOUNT, N'笔')
END
GO

-- Checks TEMP_IMPORT_SPACE_PART_AREA, one sheet per area (sheet name = area name; column 2 location code, may be empty;
-- column 3 part number): each unknown area, location or part goes to CHECKERRORMSG under @P_Guid; @P_ReturnValue = count.
CREATE PROCEDURE dbo.Proc_CheckImportBaseDate
    @P_UserNo nvarchar(50) = NULL, @P_Guid nvarchar(50) = NULL, @INFOTEXT nvarchar(50) = NULL OUTPUT, @P_ReturnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.CHECKERRORMSG (guid, errormsg)
    SELECT ISNULL(@P_Guid, ''), m FROM (SELECT t.sheetname + N'第' + t.seqno + N'行:' + CASE
        WHEN NOT EXISTS (SELECT 1 FROM dbo.BASE_AREA a WHERE a.area_name = t.sheetname) THEN N'区域' + t.sheetname + N'不存在'
        WHEN t.col02 <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE c WHERE c.cpositioncode = t.col02) THEN N'储位' + t.col02 + N'不存在'
        WHEN NOT EXISTS (SELECT 1 FROM dbo.BASE_PART p WHERE p.cpartnumber = t.col03) THEN N'物料' + t.col03 + N'不存在' END AS m
        FROM dbo.TEMP_IMPORT_SPACE_PART_AREA t) x WHERE m IS NOT NULL
    SET @P_ReturnValue = @@ROWCOUNT
    SET @INFOTEXT = CASE WHEN @P_ReturnValue > 0 THEN N'验证失败' ELSE N'验证成功' END
END
GO

-- Moves the checked TEMP_IMPORT_SPACE_PART_AREA rows into BASE_PART_AREA (part, sheet's area) and BASE_PART_CARGOSPACE
-- (part, location); @P_ReturnValue 0 done, 1 failed with the error's start in INFOTEXT.
CREATE PROCEDURE dbo.Proc_ImportBaseDate
    @P_UserNo nvarchar(50) = NULL, @P_ReturnValue int = NULL OUTPUT, @INFOTEXT nvarchar(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    BEGIN TRY
        BEGIN TRAN
        INSERT INTO dbo.BASE_PART_AREA (partnumber, area_id, createtime, createowner)
        SELECT DISTINCT t.col03, a.id, GETDATE(), @P_UserNo FROM dbo.TEMP_IMPORT_SPACE_PART_AREA t JOIN dbo.BASE_AREA a ON a.area_name = t.sheetname
        WHERE NOT EXISTS (SELECT 1 FROM dbo.BASE_PART_AREA p WHERE p.partnumber = t.col03 AND p.area_id = a.id)
        INSERT INTO dbo.BASE_PART_CARGOSPACE (cpartnumber, cpositioncode, createtime, createowner)
        SELECT DISTINCT col03, col02, GETDATE(), @P_UserNo FROM dbo.TEMP_IMPORT_SPACE_PART_AREA t
        WHERE col02 <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_PART_CARGOSPACE p WHERE p.cpartnumber = t.col03 AND p.cpositioncode = t.col02)
        COMMIT
        SELECT @P_ReturnValue = 0, @INFOTEXT = N'导入成功'
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK
        SELECT @P_ReturnValue = 1, @INFOTEXT = LEFT(ERROR_MESSAGE(), 10)
    END CATCH
END
GO
