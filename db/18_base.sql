-- 18_base.sql: base data (part/location links), business checks, numbering and the rights sync.

-- Rebuilds part @P_PartId's recommended locations from staged batch @P_Guid ('*' = all); 0 = done, 1 = unknown part.
CREATE PROCEDURE dbo.Proc_SetBasePartCargospace
    @P_Guid nvarchar(50), @P_PartId nvarchar(50), @P_ReturnValue float OUTPUT
AS
BEGIN
    DECLARE @part nvarchar(50)
    SET @P_ReturnValue = 1
    SELECT @part = cpartnumber FROM dbo.BASE_PART WHERE id = @P_PartId
    IF @part IS NOT NULL
    BEGIN
        DELETE FROM dbo.BASE_PART_CARGOSPACE WHERE cpartnumber = @part
        INSERT INTO dbo.BASE_PART_CARGOSPACE (cpartnumber, cpositioncode, createtime, createowner)
        SELECT DISTINCT @part, c.cpositioncode, GETDATE(), t.ccreateownercode
        FROM dbo.TEMP_BASE_PART_CARGOSPACE t
        JOIN dbo.BASE_CARGOSPACE c ON t.cpositioncode = '*' OR c.cpositioncode = t.cpositioncode
        WHERE t.guid = @P_Guid AND c.cpositioncode IS NOT NULL
        SET @P_ReturnValue = 0
    END
    DELETE FROM dbo.TEMP_BASE_PART_CARGOSPACE WHERE guid = @P_Guid
END
GO

-- 'Ok' when location @id is unused by its code ('code'), its shelf cposition ('cal') or both ('all'), else the uses.
CREATE FUNCTION dbo.Fun_Check_DeleteBase (@id nvarchar(50), @baseType nvarchar(10))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @code nvarchar(50), @name nvarchar(200), @msg nvarchar(500) = ''
    SELECT @code = cpositioncode, @name = cposition FROM dbo.BASE_CARGOSPACE WHERE id = @id
    IF @baseType IN ('code', 'all') AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT WHERE cpositioncode = @code AND iqty > 0)
        SET @msg = @msg + N'储位编码[' + @code + N']在库存中使用;'
    IF @baseType IN ('code', 'all') AND EXISTS (SELECT 1 FROM dbo.BASE_PART_CARGOSPACE WHERE cpositioncode = @code)
        SET @msg = @msg + N'储位编码[' + @code + N']已关联零件推荐位;'
    IF @baseType IN ('cal', 'all') AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT WHERE cposition = @name AND iqty > 0)
        SET @msg = @msg + N'货架编码[' + @name + N']在库存中使用;'
    RETURN CASE WHEN @msg = '' THEN 'Ok' ELSE @msg END
END
GO

-- '0' when @str is a number allowed by the flags (1 = negative / zero / decimals allowed), else why not.
CREATE FUNCTION dbo.Fun_IsDecimal (@str nvarchar(100), @isNegative int, @isZero int, @isDec int)
RETURNS nvarchar(100)
AS
BEGIN
    DECLARE @v decimal(38,10) = TRY_CAST(LTRIM(RTRIM(@str)) AS decimal(38,10))
    IF @v IS NULL RETURN N'[' + ISNULL(@str, '') + N']不是数字'
    IF @isNegative = 0 AND @v < 0 RETURN N'不能为负数'
    IF @isZero = 0 AND @v = 0 RETURN N'不能为0'
    IF @isDec = 0 AND @v <> FLOOR(@v) RETURN N'不能为小数'
    RETURN '0'
END
GO

-- 'OK' when the part's bond (bonded 1 = 'Y') matches the warehouse of @pos (@bz 5) or of its stock (@bz 4), else why not.
CREATE FUNCTION dbo.Fun_CheckTax_SameBond (@cinvcode nvarchar(50), @pos nvarchar(50), @bz int, @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @pb nvarchar(10)
    SELECT @pb = CASE WHEN bonded = 1 THEN 'Y' ELSE 'N' END FROM dbo.BASE_PART WHERE cpartnumber = @cinvcode
    IF @pb IS NULL RETURN N'料号[' + ISNULL(@cinvcode, '') + N']不存在'
    IF @bz = 5 AND NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @pos)
        RETURN N'储位[' + ISNULL(@pos, '') + N']不存在'
    IF @bz = 5 AND EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE c JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid
                           WHERE c.cpositioncode = @pos AND ISNULL(w.bonded, 'N') <> @pb)
        RETURN N'料号[' + @cinvcode + N']与储位[' + @pos + N']的保税属性不一致'
    IF @bz = 4 AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT s JOIN dbo.BASE_CARGOSPACE c ON c.cpositioncode = s.cpositioncode
                           JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid
                           WHERE s.cinvcode = @cinvcode AND ISNULL(w.bonded, 'N') <> @pb)
        RETURN N'料号[' + @cinvcode + N']的库存储位保税属性不一致'
    RETURN 'OK'
END
GO

-- '0' when @pos is one of the part's bound locations (if any) and @puser works in one of its areas (if both have any).
CREATE FUNCTION dbo.Fun_IsControl_Area (@cinvcode nvarchar(50), @pos nvarchar(50), @puser nvarchar(50), @bz int, @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.BASE_PART_CARGOSPACE WHERE cpartnumber = @cinvcode)
       AND NOT EXISTS (SELECT 1 FROM dbo.BASE_PART_CARGOSPACE WHERE cpartnumber = @cinvcode AND cpositioncode = @pos)
        RETURN N'料号[' + @cinvcode + N']未绑定储位[' + ISNULL(@pos, '') + N']'
    IF EXISTS (SELECT 1 FROM dbo.BASE_PART_AREA WHERE partnumber = @cinvcode)
       AND EXISTS (SELECT 1 FROM dbo.BASE_OPERATOR_AREA_NEW WHERE caccountid = @puser)
       AND NOT EXISTS (SELECT 1 FROM dbo.BASE_OPERATOR_AREA_NEW o JOIN dbo.BASE_PART_AREA pa ON pa.area_id = o.area_id
                       WHERE o.caccountid = @puser AND pa.partnumber = @cinvcode)
        RETURN N'用户[' + @puser + N']无料号[' + @cinvcode + N']所属区域的权限'
    RETURN '0'
END
GO

-- Warehouse kind (cdefine2: 0 automated, 1 flat) of @pos, or with @topos from * 2 + to; -1 = unknown location.
CREATE FUNCTION dbo.Fun_GetWareType_CargoSpace (@pos nvarchar(50), @topos nvarchar(50))
RETURNS float
AS
BEGIN
    DECLARE @f float = -1, @t float = -1
    SELECT @f = ISNULL(TRY_CAST(w.cdefine2 AS float), -1) FROM dbo.BASE_CARGOSPACE c JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid WHERE c.cpositioncode = @pos
    IF ISNULL(@topos, '') = '' RETURN @f
    SELECT @t = ISNULL(TRY_CAST(w.cdefine2 AS float), -1) FROM dbo.BASE_CARGOSPACE c JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid WHERE c.cpositioncode = @topos
    RETURN CASE WHEN @f < 0 OR @t < 0 THEN -1 ELSE @f * 2 + @t END
END
GO

-- 'OK' when @qty is a positive number within the quantity of transfer line @ids, else why not.
CREATE FUNCTION dbo.Fun_CheckAllocate_Num (@ids nvarchar(50), @qty nvarchar(50), @bz decimal(18,4))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @q decimal(18,4) = TRY_CAST(@qty AS decimal(18,4)), @plan decimal(18,4)
    SELECT @plan = ISNULL(iquantity, 0) FROM dbo.ALLOCATE_D WHERE ids = @ids
    IF @plan IS NULL RETURN N'调拨明细[' + ISNULL(@ids, '') + N']不存在'
    IF @q IS NULL OR @q <= 0 RETURN N'数量[' + ISNULL(@qty, '') + N']必须是大于0的数字'
    IF @q > @plan RETURN N'数量[' + @qty + N']超出调拨数量[' + CAST(@plan AS nvarchar(30)) + N']'
    RETURN 'OK'
END
GO

-- '1' when shipping bills already carry the whole quantity of outbound notice line @ids (more = over-issue), else '0'.
CREATE FUNCTION dbo.Fun_CheckCinvCode_ChaoFa (@ids nvarchar(50), @cinvcode nvarchar(50), @userno nvarchar(50), @bz nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    DECLARE @plan decimal(18,4), @done decimal(18,4)
    SELECT @plan = ISNULL(iquantity, 0) FROM dbo.OUTASN_D WHERE ids = @ids AND cinvcode = @cinvcode
    SELECT @done = ISNULL(SUM(iquantity), 0) FROM dbo.OUTBILL_D WHERE asn_d_ids = @ids AND cinvcode = @cinvcode
    RETURN CASE WHEN @done >= @plan THEN '1' ELSE '0' END
END
GO

-- '1' when part @cinvcode is made by a work order (IN_MO_INFO; @erpcode = WO when given), so received on it; else '0'.
CREATE FUNCTION dbo.fun_check_mo_cinvcode_flag (@erpcode nvarchar(50), @cinvcode nvarchar(50), @type nvarchar(50), @asnid nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    RETURN CASE WHEN EXISTS (SELECT 1 FROM dbo.IN_MO_INFO WHERE SEC_CINVCODE = @cinvcode AND (ISNULL(@erpcode, '') = '' OR WO = @erpcode))
                THEN '1' ELSE '0' END
END
GO

-- '1' when location @code is on a new (unreviewed) stock adjustment line other than line @id of @adjustId, else '0'.
CREATE FUNCTION dbo.CheckPositonCode (@code nvarchar(50), @x nvarchar(50), @id nvarchar(50), @adjustId nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    RETURN CASE WHEN EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_ADJUST_D d JOIN dbo.STOCK_CURRENT_ADJUST a ON a.id = d.id
                             WHERE d.cpositioncode = @code AND ISNULL(a.cstatus, '0') = '0' AND NOT (d.id = @adjustId AND d.ids = @id))
                THEN '1' ELSE '0' END
END
GO

-- '1' when SN @sn is on a new (unreviewed) stock adjustment line other than line @id of @adjustId, else '0'.
CREATE FUNCTION dbo.CheckSn_Code (@sn nvarchar(100), @id nvarchar(50), @adjustId nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    RETURN CASE WHEN EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_ADJUST_D d JOIN dbo.STOCK_CURRENT_ADJUST a ON a.id = d.id
                             WHERE d.sncode = @sn AND ISNULL(a.cstatus, '0') = '0' AND NOT (d.id = @adjustId AND d.ids = @id))
                THEN '1' ELSE '0' END
END
GO

-- Next document number: @pID, date (@pType D/M/Y) and the next running number (000003 digits) of the bill tables.
CREATE FUNCTION dbo.Fun_GetNo (@pID nvarchar(20), @pType nvarchar(1), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(50)
AS
BEGIN
    DECLARE @len int = 4, @prefix nvarchar(50), @last int = 0
    SELECT @len = CAST(config_value AS int) FROM dbo.SYS_CONFIG WHERE code = '000003'
    SET @prefix = @pID + LEFT(CONVERT(varchar(8), GETDATE(), 112), CASE @pType WHEN 'Y' THEN 4 WHEN 'M' THEN 6 ELSE 8 END)
    SELECT @last = ISNULL(MAX(CAST(SUBSTRING(t.cticketcode, LEN(@prefix) + 1, 20) AS int)), 0)
    FROM (SELECT cticketcode FROM dbo.INASN UNION ALL SELECT cticketcode FROM dbo.OUTASN
          UNION ALL SELECT cticketcode FROM dbo.INBILL UNION ALL SELECT cticketcode FROM dbo.OUTBILL
          UNION ALL SELECT cticketcode FROM dbo.ALLOCATE UNION ALL SELECT cticketcode FROM dbo.STOCK_CHECKBILL
          UNION ALL SELECT cticketcode FROM dbo.STOCK_CURRENT_ADJUST) t
    WHERE t.cticketcode LIKE @prefix + '%' AND LEN(t.cticketcode) = LEN(@prefix) + @len
      AND SUBSTRING(t.cticketcode, LEN(@prefix) + 1, 20) NOT LIKE '%[^0-9]%'
    RETURN @prefix + RIGHT(REPLICATE('0', @len) + CAST(@last + 1 AS varchar(20)), @len)
END
GO

-- 'OK' when @qty more fits notice line @asnIds (@type 1 inbound, else outbound) beside bill lines but @billIds.
CREATE FUNCTION dbo.Fun_Check_Asn_DQty (@asnIds nvarchar(50), @billIds nvarchar(50), @cinvcode nvarchar(50), @qty decimal(18,4), @type int, @bz int)
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @plan decimal(18,4), @done decimal(18,4)
    IF @qty <= 0 RETURN N'数量必须大于0'
    IF @type = 1
    BEGIN
        SELECT @plan = ISNULL(iquantity, 0) FROM dbo.INASN_D WHERE ids = @asnIds AND cinvcode = @cinvcode
        SELECT @done = ISNULL(SUM(iquantity), 0) FROM dbo.INBILL_D WHERE asn_d_ids = @asnIds AND ids <> ISNULL(@billIds, '')
    END
    ELSE
    BEGIN
        SELECT @plan = ISNULL(iquantity, 0) FROM dbo.OUTASN_D WHERE ids = @asnIds AND cinvcode = @cinvcode
        SELECT @done = ISNULL(SUM(iquantity), 0) FROM dbo.OUTBILL_D WHERE asn_d_ids = @asnIds AND ids <> ISNULL(@billIds, '')
    END
    IF @plan IS NULL RETURN N'ASN明细[' + ISNULL(@asnIds, '') + N']中没有料号[' + ISNULL(@cinvcode, '') + N']'
    IF @done + @qty > @plan RETURN N'数量超出ASN数量，剩余数量为' + CAST(@plan - @done AS nvarchar(30))
    RETURN 'OK'
END
GO

-- Batch number: head @part and the user's batch @r1 (today when empty); @table 'CHECK': '0' when @r1 is usable.
CREATE FUNCTION dbo.Fun_GetBatchNo (@table nvarchar(50), @part nvarchar(50), @r1 nvarchar(50))
RETURNS nvarchar(100)
AS
BEGIN
    IF @table = 'CHECK'
        RETURN CASE WHEN ISNULL(@r1, '') = '' OR @r1 LIKE '%[^0-9A-Za-z-]%' THEN N'批号[' + ISNULL(@r1, '') + N']格式错误' ELSE '0' END
    RETURN ISNULL(@part, '') + CASE WHEN ISNULL(@r1, '') = '' THEN CONVERT(varchar(8), GETDATE(), 112) ELSE @r1 END
END
GO

-- Date code @dc (YYWW, YYMMDD, YYYYMMDD; as long as @type when given) as yymmdd, or why it is unusable.
CREATE FUNCTION dbo.Fun_CheckDateCode (@dc nvarchar(50), @type nvarchar(50))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @d date, @err nvarchar(200) = N'DateCode[' + ISNULL(@dc, '') + N']格式错误'
    SET @dc = LTRIM(RTRIM(@dc))
    IF @dc LIKE '%[^0-9]%' OR LEN(@dc) NOT IN (4, 6, 8) OR (ISNULL(@type, '') <> '' AND LEN(@dc) <> LEN(@type)) RETURN @err
    IF LEN(@dc) = 4 AND CAST(RIGHT(@dc, 2) AS int) BETWEEN 1 AND 53
        SET @d = DATEADD(week, CAST(RIGHT(@dc, 2) AS int) - 1, TRY_CAST('20' + LEFT(@dc, 2) + '0101' AS date))
    IF LEN(@dc) = 6 SET @d = TRY_CAST('20' + @dc AS date)
    IF LEN(@dc) = 8 SET @d = TRY_CAST(@dc AS date)
    IF @d IS NULL RETURN @err
    IF @d > GETDATE() RETURN N'DateCode[' + @dc + N']晚于今天'
    RETURN CONVERT(varchar(6), @d, 12)
END
GO

-- 0 when @s is a date, else 1.
CREATE FUNCTION dbo.is_date (@s nvarchar(100))
RETURNS int
AS
BEGIN
    RETURN CASE WHEN ISDATE(@s) = 1 THEN 0 ELSE 1 END
END
GO

-- '0' when location @pos holds at least @qty of part @cinvcode in unlocked batch (box code) @batch, else why not.
CREATE FUNCTION dbo.Fun_CheckBatch_PositionCode (@batch nvarchar(100), @cinvcode nvarchar(50), @pos nvarchar(50), @qty decimal(18,4),
    @puser nvarchar(50), @ptype nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @have decimal(18,4), @lock nvarchar(10)
    SELECT @have = SUM(sn.qty), @lock = MAX(sn.islock) FROM dbo.STOCK_CURRENT_SN sn JOIN dbo.STOCK_CURRENT s ON s.id = sn.stock_id
    WHERE sn.sncode = @batch AND s.cinvcode = @cinvcode AND s.cpositioncode = @pos
    IF @have IS NULL RETURN N'储位[' + ISNULL(@pos, '') + N']中没有料号[' + ISNULL(@cinvcode, '') + N']的批号[' + ISNULL(@batch, '') + N']'
    IF @lock = '1' RETURN N'批号[' + @batch + N']已锁定'
    IF @qty > @have RETURN N'批号[' + @batch + N']数量不足，库存数量为' + CAST(@have AS nvarchar(30))
    RETURN '0'
END
GO

-- Status of the notice of ERP document @erpcode (@bz 1 INASN, else OUTASN); '-1' when there is none.
CREATE FUNCTION dbo.Fun_Check_SWR_Status (@erpcode nvarchar(50), @bz int)
RETURNS nvarchar(10)
AS
BEGIN
    DECLARE @s nvarchar(10) = '-1'
    IF @bz = 1 SELECT TOP 1 @s = ISNULL(cstatus, '') FROM dbo.INASN WHERE cerpcode = @erpcode
    ELSE SELECT TOP 1 @s = ISNULL(cstatus, '') FROM dbo.OUTASN WHERE cerpcode = @erpcode
    RETURN @s
END
GO

-- '0' when receiving bill @id may go to existing location @pos (its pallet not stocked elsewhere), else why not.
CREATE FUNCTION dbo.Fun_RMA_To_WareHouse (@id nvarchar(50), @pos nvarchar(50), @puser nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @pallet nvarchar(50), @at nvarchar(50)
    IF NOT EXISTS (SELECT 1 FROM dbo.INBILL WHERE id = @id) RETURN N'入库单[' + ISNULL(@id, '') + N']不存在'
    IF NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @pos) RETURN N'储位[' + ISNULL(@pos, '') + N']不存在'
    SELECT @pallet = palletcode FROM dbo.INBILL WHERE id = @id
    SELECT TOP 1 @at = cpositioncode FROM dbo.STOCK_CURRENT WHERE palletcode = @pallet AND cpositioncode <> @pos AND iqty > 0
    IF @at IS NOT NULL RETURN N'栈板[' + @pallet + N']已在储位[' + @at + N']中'
    RETURN '0'
END
GO

-- 'qty+datecode' of batch (box code) @batch of the part on @pos (of date code @sndc when given); '0+' = none.
CREATE FUNCTION dbo.Fun_GetDateNum_FromBatch (@batch nvarchar(100), @cinvcode nvarchar(50), @pos nvarchar(50), @stype int, @furnaceno nvarchar(50), @sndc nvarchar(50))
RETURNS nvarchar(100)
AS
BEGIN
    DECLARE @q decimal(18,4), @dc nvarchar(50)
    SELECT @q = SUM(sn.qty), @dc = MAX(sn.datecode) FROM dbo.STOCK_CURRENT_SN sn JOIN dbo.STOCK_CURRENT s ON s.id = sn.stock_id
    WHERE sn.sncode = @batch AND s.cinvcode = @cinvcode AND s.cpositioncode = @pos AND (ISNULL(@sndc, '') = '' OR sn.datecode = @sndc)
    RETURN CASE WHEN ISNULL(@q, 0) = 0 THEN '0' ELSE CAST(@q AS nvarchar(30)) END + '+' + ISNULL(@dc, '')
END
GO

-- '0' when the part made on date code @dc (yymmdd) is within its exp_days (none = no limit), else why not.
CREATE FUNCTION dbo.Fun_CheckPart_ExpDays (@dc nvarchar(50), @cinvcode nvarchar(50), @bz nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @days int, @d date = TRY_CAST('20' + @dc AS date)
    SELECT @days = CAST(exp_days AS int) FROM dbo.BASE_PART WHERE cpartnumber = @cinvcode
    IF ISNULL(@days, 0) <= 0 RETURN '0'
    IF @d IS NULL OR LEN(@dc) <> 6 RETURN N'DateCode[' + ISNULL(@dc, '') + N']格式错误'
    IF DATEADD(day, @days, @d) < CAST(GETDATE() AS date) RETURN N'料号[' + @cinvcode + N']已超过有效期' + CAST(@days AS nvarchar(10)) + N'天'
    RETURN '0'
END
GO

-- '0+' and the ERP numbers of the notices merged into outbound notice @erp (merge_id), '1+' and why if none.
CREATE FUNCTION dbo.Fun_Get_Special_MergeErp (@erp nvarchar(50), @bz int)
RETURNS nvarchar(2000)
AS
BEGIN
    DECLARE @s nvarchar(2000)
    SELECT @s = STRING_AGG(c.cerpcode, ',') FROM dbo.OUTASN p JOIN dbo.OUTASN c ON c.merge_id = p.id AND c.id <> p.id WHERE p.cerpcode = @erp
    RETURN CASE WHEN @s IS NULL THEN N'1+出库单[' + ISNULL(@erp, '') + N']没有合并单' ELSE '0+' + @s END
END
GO

-- '0+' and the line numbers of outbound notice @erp, '1+' and why when it has none.
CREATE FUNCTION dbo.Fun_Get_Merge_LineID (@erp nvarchar(50), @bz int)
RETURNS nvarchar(2000)
AS
BEGIN
    DECLARE @s nvarchar(2000)
    SELECT @s = STRING_AGG(CAST(d.lineid AS nvarchar(20)), ',') FROM dbo.OUTASN a JOIN dbo.OUTASN_D d ON d.id = a.id WHERE a.cerpcode = @erp
    RETURN CASE WHEN @s IS NULL THEN N'1+出库单[' + ISNULL(@erp, '') + N']没有明细' ELSE '0+' + @s END
END
GO

-- Refreshes the operators' names and departments from the rights-system users (ZSICT1_USER); '0' = done.
CREATE PROCEDURE dbo.Proc_SyncOperatorFmOracle @P_Return_Value nvarchar(10) OUTPUT
AS
BEGIN
    UPDATE o SET coperatorname = u.USERNAME, departmentno = u.DEPARTMENTNO
    FROM dbo.BASE_OPERATOR o JOIN dbo.ZSICT1_USER u ON u.USERNO = o.caccountid
    SET @P_Return_Value = '0'
END
GO

-- Adds the departments of the rights-system users missing from BASE_DEPARTMENT; '0' = done.
CREATE PROCEDURE dbo.Proc_SyncDepartmentFmOracle @P_Return_Value nvarchar(10) OUTPUT
AS
BEGIN
    INSERT INTO dbo.BASE_DEPARTMENT (id, departmentno, departmentname, createtime, createowner)
    SELECT NEWID(), u.DEPARTMENTNO, u.DEPARTMENTNO, GETDATE(), 'SYNC'
    FROM (SELECT DISTINCT DEPARTMENTNO FROM dbo.ZSICT1_USER WHERE ISNULL(DEPARTMENTNO, '') <> '') u
    WHERE NOT EXISTS (SELECT 1 FROM dbo.BASE_DEPARTMENT d WHERE d.departmentno = u.DEPARTMENTNO)
    SET @P_Return_Value = '0'
END
GO

-- Drops the functions of users disabled in the rights system (FLAG '0'), refreshes the others' names; '0' = done.
CREATE PROCEDURE dbo.Proc_SyncAccessFmOracle @P_Return_Value nvarchar(10) OUTPUT
AS
BEGIN
    DELETE FROM dbo.UserFunction WHERE UserNo IN (SELECT USERNO FROM dbo.ZSICT1_USER WHERE FLAG = '0')
    UPDATE f SET UserName = u.USERNAME FROM dbo.UserFunction f JOIN dbo.ZSICT1_USER u ON u.USERNO = f.UserNo
    SET @P_Return_Value = '0'
END
GO

-- As Proc_SyncAccessFmOracle for the functions of project (module) @P_ProjectCode only; '0' = done.
CREATE PROCEDURE dbo.Proc_SyncAccessRight @P_ProjectCode nvarchar(100), @P_Return_Value nvarchar(10) OUTPUT
AS
BEGIN
    DELETE FROM dbo.UserFunction WHERE Modno = @P_ProjectCode AND UserNo IN (SELECT USERNO FROM dbo.ZSICT1_USER WHERE FLAG = '0')
    UPDATE f SET UserName = u.USERNAME FROM dbo.UserFunction f JOIN dbo.ZSICT1_USER u ON u.USERNO = f.UserNo WHERE f.Modno = @P_ProjectCode
    SET @P_Return_Value = '0'
END
GO
