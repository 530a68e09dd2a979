-- 16_mixed_sn.sql: mixed packs and pallets (J18), serial numbers (J19).
-- OUTMIXED is one package (CINVBARCODE) of ERP order ERPCODE packed from its outbound bills, CSTATUS '0' open,
-- '1' complete; OUTMIXED_D its parts. An SN (STOCK_CURRENT_SN) is locked while islock = '1' and now is within
-- lockdate..unlockdate (open-ended when NULL). Procedures answer 0 = done, 1 = refused with the message.

-- Display text of operator @code: @flag '1' its name (operator, else user), else the code itself.
CREATE FUNCTION dbo.Fun_GetOperatorInfo (@code nvarchar(50), @flag nvarchar(10))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @name nvarchar(200)
    IF @flag = '1'
        SET @name = ISNULL((SELECT TOP 1 coperatorname FROM dbo.BASE_OPERATOR WHERE caccountid = @code),
                           (SELECT TOP 1 USERNAME FROM dbo.ZSICT1_USER WHERE USERNO = @code))
    RETURN ISNULL(@name, @code)
END
GO

-- '1' when site @site is the end site of an open mixed pack other than @code, else '0'.
CREATE FUNCTION dbo.FUN_IsSiteOccupy (@code nvarchar(50), @site nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.OUTMIXED WHERE ENDSITEID = @site AND CSTATUS = '0' AND ISNULL(MIXEDCODE, '') <> ISNULL(@code, '')) RETURN '1'
    RETURN '0'
END
GO

-- '1' when mixed pack @code has lines, else '0'.
CREATE FUNCTION dbo.Fun_IsExistsOutMixedDetails (@code nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.OUTMIXED m JOIN dbo.OUTMIXED_D d ON d.id = m.id WHERE m.MIXEDCODE = @code) RETURN '1'
    RETURN '0'
END
GO

-- Checks package @P_PackageNo for ERP order @P_ErpCode: the order has outbound bills, the package is no other order's nor complete.
CREATE PROCEDURE dbo.Proc_CheckPackageNo
    @P_ErpCode nvarchar(50) = NULL, @P_PackageNo nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = NULL
    IF ISNULL(@P_PackageNo, '') = '' SET @P_INFOTEXT = N'包装号不能为空'
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.OUTBILL WHERE cerpcode = @P_ErpCode)
        SET @P_INFOTEXT = N'订单[' + ISNULL(@P_ErpCode, '') + N']没有出库单'
    ELSE IF EXISTS (SELECT 1 FROM dbo.OUTMIXED WHERE CINVBARCODE = @P_PackageNo AND (ERPCODE <> @P_ErpCode OR CSTATUS <> '0'))
        SET @P_INFOTEXT = N'包装号[' + @P_PackageNo + N']已被使用'
    ELSE SET @P_ReturnValue = 0
END
GO

-- Checks that part @P_CinvCode was shipped on ERP order @P_ErpCode.
CREATE PROCEDURE dbo.Proc_CheckCinvCode
    @P_CinvCode nvarchar(50) = NULL, @P_ErpCode nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT @P_ReturnValue = 0, @P_INFOTEXT = NULL
    IF NOT EXISTS (SELECT 1 FROM dbo.V_OutBill_Adj WHERE cerpcode = @P_ErpCode AND cinvcode = @P_CinvCode)
        SELECT @P_ReturnValue = 1, @P_INFOTEXT = N'物料[' + ISNULL(@P_CinvCode, '') + N']不在订单[' + ISNULL(@P_ErpCode, '') + N']中'
END
GO

-- Checks that @P_Qty more of part @P_CinvCode fits ERP order @P_ErpCode: shipped quantity less the quantity already mixed.
CREATE PROCEDURE dbo.Proc_CheckMixedQty
    @P_CinvCode nvarchar(50) = NULL, @P_ErpCode nvarchar(50) = NULL, @P_Qty decimal(18,4) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @out decimal(18,4), @mix decimal(18,4)
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = NULL
    SELECT @out = outqty, @mix = mixedqty FROM dbo.V_OutBill_Adj WHERE cerpcode = @P_ErpCode AND cinvcode = @P_CinvCode
    IF ISNULL(@P_Qty, 0) <= 0 SET @P_INFOTEXT = N'数量必须大于0'
    ELSE IF @out IS NULL SET @P_INFOTEXT = N'物料[' + ISNULL(@P_CinvCode, '') + N']不在订单[' + ISNULL(@P_ErpCode, '') + N']中'
    ELSE IF @mix + @P_Qty > @out SET @P_INFOTEXT = N'超出订单数量，最多还可混' + CONVERT(nvarchar(30), CAST(@out - @mix AS float))
    ELSE SET @P_ReturnValue = 0
END
GO

-- Adds @P_Qty of part @P_CinvCode to package @P_PackageNo of mixed pack @P_MixedCode (the package number when empty) of ERP order @P_ErpCode.
CREATE PROCEDURE dbo.Proc_SaveMixed
    @P_ErpCode nvarchar(50) = NULL, @P_Otype nvarchar(10) = NULL, @P_PackageNo nvarchar(50) = NULL, @P_CinvCode nvarchar(50) = NULL,
    @P_Qty decimal(18,4) = NULL, @P_UserNo nvarchar(50) = NULL, @P_MixedCode nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @code nvarchar(50) = ISNULL(NULLIF(@P_MixedCode, ''), @P_PackageNo), @id nvarchar(50)
    EXEC dbo.Proc_CheckPackageNo @P_ErpCode, @P_PackageNo, @P_ReturnValue OUTPUT, @P_INFOTEXT OUTPUT
    IF @P_ReturnValue = 0 EXEC dbo.Proc_CheckMixedQty @P_CinvCode, @P_ErpCode, @P_Qty, @P_ReturnValue OUTPUT, @P_INFOTEXT OUTPUT
    IF @P_ReturnValue <> 0 RETURN
    IF EXISTS (SELECT 1 FROM dbo.OUTMIXED WHERE MIXEDCODE = @code AND (ERPCODE <> @P_ErpCode OR CINVBARCODE <> @P_PackageNo OR CSTATUS <> '0'))
    BEGIN
        SELECT @P_ReturnValue = 1, @P_INFOTEXT = N'混箱号[' + @code + N']已用于其它订单或包装'
        RETURN
    END
    SELECT @id = id FROM dbo.OUTMIXED WHERE MIXEDCODE = @code
    BEGIN TRAN
    IF @id IS NULL
    BEGIN
        SET @id = CONVERT(nvarchar(50), NEWID())
        INSERT INTO dbo.OUTMIXED (id, MIXEDCODE, ERPCODE, OTYPE, CINVBARCODE, CSTATUS, CREATERUSER, CREATERTIME)
        VALUES (@id, @code, @P_ErpCode, @P_Otype, @P_PackageNo, '0', @P_UserNo, GETDATE())
    END
    UPDATE dbo.OUTMIXED_D SET QTY = QTY + @P_Qty WHERE id = @id AND CINVCODE = @P_CinvCode
    IF @@ROWCOUNT = 0
        INSERT INTO dbo.OUTMIXED_D (ids, id, CINVCODE, CINVNAME, QTY, CREATERUSER, CREATERTIME)
        SELECT CONVERT(nvarchar(50), NEWID()), @id, @P_CinvCode, (SELECT TOP 1 cpartname FROM dbo.BASE_PART WHERE cpartnumber = @P_CinvCode),
               @P_Qty, @P_UserNo, GETDATE()
    UPDATE dbo.OUTMIXED SET LASTUPDATEUSER = @P_UserNo, LASTUPDATETIME = GETDATE() WHERE id = @id
    COMMIT
END
GO

-- Completes the open mixed packs of ERP order @P_ErpCode and type @P_Otype once every shipped part is fully mixed.
CREATE PROCEDURE dbo.Proc_MixedComplete
    @P_ErpCode nvarchar(50) = NULL, @P_Otype nvarchar(10) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @inv nvarchar(50), @left decimal(18,4)
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = NULL
    SELECT TOP 1 @inv = cinvcode, @left = outqty - mixedqty FROM dbo.V_OutBill_Adj
    WHERE cerpcode = @P_ErpCode AND mixedqty < outqty ORDER BY cinvcode
    IF NOT EXISTS (SELECT 1 FROM dbo.OUTMIXED WHERE ERPCODE = @P_ErpCode AND OTYPE = @P_Otype AND CSTATUS = '0')
        SET @P_INFOTEXT = N'订单[' + ISNULL(@P_ErpCode, '') + N']没有未完成的混箱'
    ELSE IF @inv IS NOT NULL SET @P_INFOTEXT = N'物料[' + @inv + N']还有' + CONVERT(nvarchar(30), CAST(@left AS float)) + N'未混箱'
    ELSE
    BEGIN
        UPDATE dbo.OUTMIXED SET CSTATUS = '1', LASTUPDATEUSER = @P_UserNo, LASTUPDATETIME = GETDATE()
        WHERE ERPCODE = @P_ErpCode AND OTYPE = @P_Otype AND CSTATUS = '0'
        SET @P_ReturnValue = 0
    END
END
GO

-- Calls pallet @P_PalletCode out of its location to a station of its crane for quick mixing (CMD_MST outbound); the task id back.
CREATE PROCEDURE dbo.PROC_QuickMixedCallCar
    @P_PalletCode nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @pos nvarchar(50), @line nvarchar(50), @loc nvarchar(50), @size nvarchar(50), @stn nvarchar(50), @wms int, @sno bigint, @no bigint
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = N''
    SELECT TOP 1 @pos = s.cpositioncode FROM dbo.STOCK_CURRENT s JOIN dbo.STOCK_CURRENT_SN n ON n.stock_id = s.id WHERE n.palletcode = @P_PalletCode
    SELECT @line = lineid, @loc = ISNULL(cx, '') + ISNULL(cy, '') + ISNULL(cz, ''), @size = ctype FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @pos
    SELECT TOP 1 @stn = SITEID FROM dbo.BASE_CRANECONFIG_DETIAL WHERE CRANEID = @line AND SITETYPE IN ('2', '3') ORDER BY SITETYPE, SITEID
    IF @pos IS NULL SET @P_INFOTEXT = N'托盘[' + ISNULL(@P_PalletCode, '') + N']不在库存中'
    ELSE IF @stn IS NULL SET @P_INFOTEXT = N'储位[' + @pos + N']的线别[' + ISNULL(@line, '') + N']未配置站点'
    ELSE IF EXISTS (SELECT 1 FROM dbo.CMD_MST WHERE PACKAGENO = @P_PalletCode AND CmdSts IN ('0', '1'))
        SET @P_INFOTEXT = N'托盘[' + @P_PalletCode + N']有未完成的命令'
    IF @P_INFOTEXT <> N'' RETURN
    SELECT @wms = NEXT VALUE FOR dbo.ASRS_SEQ
    SELECT @sno = NEXT VALUE FOR dbo.ASRS_SNO_SEQ
    SELECT @no = NEXT VALUE FOR dbo.ASRS_cmdno_SEQ
    INSERT INTO dbo.CMD_MST (WmsTskId, CmdSno, CmdSts, PRT, StnNo, CmdMode, Loc, NewLoc, LocSize, Trace, TrnDate, LineId, cmdno, CreateUser, PACKAGENO, REMARK, JHSite)
    VALUES (@wms, RIGHT('0000' + CAST(@sno AS varchar(20)), 5), '0', '5', @stn, '2', @loc, '', @size, '0', REPLACE(CONVERT(varchar(19), GETDATE(), 120), '-', '/'),
            @line, CAST(@no AS varchar(20)), @P_UserNo, @P_PalletCode, N'快速混箱叫车', @stn)
    SELECT @P_ReturnValue = 0, @P_INFOTEXT = CAST(@wms AS nvarchar(20))
END
GO

-- Merges pallet @P_PalletCode of the same parts onto the put-away pallet of inbound notice @P_Original_INAsnID (its SNs and stock).
CREATE PROCEDURE dbo.PROC_CreateUnionPallet
    @P_PalletCode nvarchar(50) = NULL, @P_Original_INAsnID nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @pos nvarchar(50), @pal nvarchar(50)
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = N''
    SELECT TOP 1 @pos = d.cpositioncode, @pal = ISNULL(d.pallet_code, b.palletcode) FROM dbo.INBILL b JOIN dbo.INBILL_D d ON d.id = b.id
    WHERE b.casnid = @P_Original_INAsnID AND b.cstatus = '1' AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN n WHERE n.palletcode = ISNULL(d.pallet_code, b.palletcode))
    ORDER BY d.ids
    SELECT s.id, s.cpositioncode, s.cinvcode, s.cdatecode, s.ioccupyqty, n.ids, n.qty INTO #src
    FROM dbo.STOCK_CURRENT_SN n JOIN dbo.STOCK_CURRENT s ON s.id = n.stock_id WHERE n.palletcode = @P_PalletCode
    IF NOT EXISTS (SELECT 1 FROM #src) SET @P_INFOTEXT = N'托盘[' + ISNULL(@P_PalletCode, '') + N']不在库存中'
    ELSE IF @pos IS NULL SET @P_INFOTEXT = N'入库通知单[' + ISNULL(@P_Original_INAsnID, '') + N']没有在库的托盘'
    ELSE IF @pal = @P_PalletCode SET @P_INFOTEXT = N'托盘[' + @pal + N']不能与自身合盘'
    ELSE IF EXISTS (SELECT 1 FROM #src WHERE cinvcode NOT IN (SELECT d.cinvcode FROM dbo.INBILL b JOIN dbo.INBILL_D d ON d.id = b.id
                                                             WHERE b.casnid = @P_Original_INAsnID))
        SET @P_INFOTEXT = N'托盘[' + @P_PalletCode + N']与托盘[' + @pal + N']物料不同，不能合盘'
    ELSE IF EXISTS (SELECT 1 FROM #src WHERE ioccupyqty > 0) SET @P_INFOTEXT = N'托盘[' + @P_PalletCode + N']的库存已被占用'
    IF @P_INFOTEXT <> N'' RETURN
    BEGIN TRAN
    INSERT INTO dbo.STOCK_CURRENT (id, cstatus, cwarehousecode, cwarehouse, cpositioncode, cposition, cinvcode, cinvname, iqty, ioccupyqty,
                                   cdatecode, palletcode, createtime, lastupdatetime)
    SELECT CONVERT(nvarchar(50), NEWID()), '0', MAX(s.cwarehousecode), MAX(s.cwarehouse), @pos, (SELECT cposition FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @pos),
           s.cinvcode, MAX(s.cinvname), 0, 0, s.cdatecode, @pal, GETDATE(), GETDATE()
    FROM dbo.STOCK_CURRENT s WHERE s.id IN (SELECT id FROM #src WHERE cpositioncode <> @pos)
      AND NOT EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT t WHERE t.cpositioncode = @pos AND t.cinvcode = s.cinvcode AND ISNULL(t.cdatecode, '') = ISNULL(s.cdatecode, ''))
    GROUP BY s.cinvcode, s.cdatecode
    SELECT r.ids, r.id AS src, t.id AS dst, r.qty INTO #m
    FROM #src r JOIN dbo.STOCK_CURRENT t ON t.cpositioncode = @pos AND t.cinvcode = r.cinvcode AND ISNULL(t.cdatecode, '') = ISNULL(r.cdatecode, '')
    WHERE r.cpositioncode <> @pos
    UPDATE s SET iqty = s.iqty - (SELECT SUM(qty) FROM #m WHERE src = s.id), lastupdatetime = GETDATE() FROM dbo.STOCK_CURRENT s WHERE s.id IN (SELECT src FROM #m)
    UPDATE t SET iqty = ISNULL(t.iqty, 0) + (SELECT SUM(qty) FROM #m WHERE dst = t.id), lastupdatetime = GETDATE() FROM dbo.STOCK_CURRENT t WHERE t.id IN (SELECT dst FROM #m)
    UPDATE n SET stock_id = m.dst FROM dbo.STOCK_CURRENT_SN n JOIN #m m ON m.ids = n.ids
    UPDATE dbo.STOCK_CURRENT_SN SET palletcode = @pal WHERE palletcode = @P_PalletCode
    DELETE FROM dbo.STOCK_CURRENT WHERE id IN (SELECT src FROM #m) AND iqty <= 0 AND id NOT IN (SELECT stock_id FROM dbo.STOCK_CURRENT_SN WHERE stock_id IS NOT NULL)
    COMMIT
    SET @P_ReturnValue = 0
END
GO

-- Puts the (merged) pallet of location @P_Positioncode back in: a CMD_MST inbound command from a station of its crane.
CREATE PROCEDURE dbo.Proc_UnionInAgain
    @P_Positioncode nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ErrText nvarchar(2000) = NULL OUTPUT, @P_Return_Value nvarchar(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @pal nvarchar(50), @line nvarchar(50), @loc nvarchar(50), @size nvarchar(50), @stn nvarchar(50), @wms int, @sno bigint, @no bigint
    SELECT @P_Return_Value = '1', @P_ErrText = N''
    SELECT TOP 1 @pal = n.palletcode FROM dbo.STOCK_CURRENT s JOIN dbo.STOCK_CURRENT_SN n ON n.stock_id = s.id
    WHERE s.cpositioncode = @P_Positioncode AND ISNULL(n.palletcode, '') <> ''
    SELECT @line = lineid, @loc = ISNULL(cx, '') + ISNULL(cy, '') + ISNULL(cz, ''), @size = ctype FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @P_Positioncode
    SELECT TOP 1 @stn = SITEID FROM dbo.BASE_CRANECONFIG_DETIAL WHERE CRANEID = @line AND SITETYPE IN ('2', '3') ORDER BY SITETYPE, SITEID
    IF @pal IS NULL SET @P_ErrText = N'储位[' + ISNULL(@P_Positioncode, '') + N']没有在库的托盘'
    ELSE IF @stn IS NULL SET @P_ErrText = N'储位[' + @P_Positioncode + N']的线别[' + ISNULL(@line, '') + N']未配置站点'
    ELSE IF EXISTS (SELECT 1 FROM dbo.CMD_MST WHERE (PACKAGENO = @pal OR Loc = @loc AND LineId = @line) AND CmdSts IN ('0', '1'))
        SET @P_ErrText = N'托盘[' + @pal + N']有未完成的命令'
    IF @P_ErrText <> N'' RETURN
    SELECT @wms = NEXT VALUE FOR dbo.ASRS_SEQ
    SELECT @sno = NEXT VALUE FOR dbo.ASRS_SNO_SEQ
    SELECT @no = NEXT VALUE FOR dbo.ASRS_cmdno_SEQ
    INSERT INTO dbo.CMD_MST (WmsTskId, CmdSno, CmdSts, PRT, StnNo, CmdMode, Loc, NewLoc, LocSize, Trace, TrnDate, LineId, cmdno, CreateUser, PACKAGENO, REMARK)
    VALUES (@wms, RIGHT('0000' + CAST(@sno AS varchar(20)), 5), '0', '5', @stn, '1', @loc, '', @size, '0', REPLACE(CONVERT(varchar(19), GETDATE(), 120), '-', '/'),
            @line, CAST(@no AS varchar(20)), @P_UserNo, @pal, N'合盘回库')
    SELECT @P_Return_Value = '0', @P_ErrText = CAST(@wms AS nvarchar(20))
END
GO

-- Deletes pallet-split document @P_GUID; @P_BZ 1 first takes its cartons off their pallet (the split), 0 cancels it.
CREATE PROCEDURE dbo.Proc_Del_PalletCarton_D
    @P_GUID nvarchar(50) = NULL, @P_BZ int = 0, @P_UserNo nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = NULL
    IF NOT EXISTS (SELECT 1 FROM dbo.PALLETCARTON_D WHERE guid = @P_GUID)
    BEGIN
        SET @P_INFOTEXT = N'拆盘单据[' + ISNULL(@P_GUID, '') + N']不存在'
        RETURN
    END
    BEGIN TRAN
    IF @P_BZ = 1
        UPDATE n SET palletcode = NULL FROM dbo.STOCK_CURRENT_SN n JOIN dbo.PALLETCARTON_D d ON d.sncode = n.sncode AND d.palletcode = n.palletcode
        WHERE d.guid = @P_GUID
    DELETE FROM dbo.PALLETCARTON_D WHERE guid = @P_GUID
    COMMIT
    SET @P_ReturnValue = 0
END
GO

-- Locks (@P_Enable 1, from @P_LockDate to @P_UnLockDate) or unlocks (0) the SNs (@P_BZ 1: pallets) @P_BeginSN..@P_EndSN of a part on a location.
CREATE PROCEDURE dbo.Proc_Lock_Stock_SN
    @P_CinvCode nvarchar(50) = NULL, @P_PositionCode nvarchar(50) = NULL, @P_BeginSN nvarchar(200) = NULL, @P_EndSN nvarchar(200) = NULL,
    @P_LockDate nvarchar(50) = NULL, @P_UnLockDate nvarchar(50) = NULL, @P_Enable decimal(18,0) = 1, @P_BZ decimal(18,0) = 0,
    @P_UserNo nvarchar(50) = NULL, @errText nvarchar(500) = NULL OUTPUT, @P_return_Value nvarchar(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from datetime = TRY_CONVERT(datetime, NULLIF(@P_LockDate, '')), @to datetime = TRY_CONVERT(datetime, NULLIF(@P_UnLockDate, ''))
    SELECT @P_return_Value = '1', @errText = N''
    IF ISNULL(@P_BeginSN, '') = '' OR ISNULL(@P_EndSN, '') = '' OR @P_BeginSN > @P_EndSN SET @errText = N'SN区间无效'
    ELSE IF (ISNULL(@P_LockDate, '') <> '' AND @from IS NULL) OR (ISNULL(@P_UnLockDate, '') <> '' AND @to IS NULL) OR @to <= @from
        SET @errText = N'锁定日期无效'
    IF @errText <> N'' RETURN
    UPDATE n SET islock = CASE WHEN @P_Enable = 1 THEN '1' ELSE '0' END,
                 lockdate = CASE WHEN @P_Enable = 1 THEN @from END, unlockdate = CASE WHEN @P_Enable = 1 THEN @to END
    FROM dbo.STOCK_CURRENT_SN n JOIN dbo.STOCK_CURRENT s ON s.id = n.stock_id
    WHERE s.cinvcode = @P_CinvCode AND s.cpositioncode = @P_PositionCode
      AND CASE WHEN @P_BZ = 1 THEN n.palletcode ELSE n.sncode END BETWEEN @P_BeginSN AND @P_EndSN
    IF @@ROWCOUNT = 0
        SET @errText = N'储位[' + ISNULL(@P_PositionCode, '') + N']中没有料号[' + ISNULL(@P_CinvCode, '') + N']在[' + @P_BeginSN + N'~' + @P_EndSN + N']内的SN'
    ELSE SET @P_return_Value = '0'
END
GO

-- Locks ('1') or unlocks ('0', @P_BZ) for good the SNs staged under @P_Guid (TEMP_SN_LOCK) of the part/location/notice given; clears the batch.
CREATE PROCEDURE dbo.Proc_SNReSet_LockorUnLock
    @P_Guid varchar(50) = NULL, @P_Cpositioncode varchar(50) = NULL, @P_Cinvcode varchar(50) = NULL, @P_BZ varchar(50) = NULL,
    @P_InAsnCode varchar(50) = NULL, @P_UserNo varchar(50) = NULL, @P_ReServeField1 varchar(50) = NULL, @P_ReServeField2 varchar(50) = NULL,
    @errText nvarchar(4000) = NULL OUTPUT, @P_return_Value varchar(50) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT @P_return_Value = '1', @errText = N''
    IF ISNULL(@P_BZ, '') NOT IN ('0', '1')
    BEGIN
        SET @errText = N'锁定标志[' + ISNULL(@P_BZ, '') + N']无效'
        RETURN
    END
    UPDATE n SET islock = @P_BZ, lockdate = NULL, unlockdate = NULL
    FROM dbo.STOCK_CURRENT_SN n JOIN dbo.STOCK_CURRENT s ON s.id = n.stock_id JOIN dbo.TEMP_SN_LOCK t ON t.sncode = n.sncode
    WHERE t.guid = @P_Guid AND (ISNULL(@P_Cpositioncode, '') = '' OR s.cpositioncode = @P_Cpositioncode)
      AND (ISNULL(@P_Cinvcode, '') = '' OR s.cinvcode = @P_Cinvcode)
      AND (ISNULL(@P_InAsnCode, '') = '' OR EXISTS (SELECT 1 FROM dbo.INBILL_D_SN i JOIN dbo.INBILL b ON b.id = i.inbill_id JOIN dbo.INASN a ON a.id = b.casnid
                                                     WHERE i.sn_code = n.sncode AND a.cticketcode = @P_InAsnCode))
    IF @@ROWCOUNT = 0
    BEGIN
        SET @errText = N'没有符合条件的SN'
        RETURN
    END
    DELETE FROM dbo.TEMP_SN_LOCK WHERE guid = @P_Guid
    SET @P_return_Value = '0'
END
GO

-- Splits @P_Qty off the stock SN row @P_ID into new SN @P_SN (same stock row, pallet and date code).
CREATE PROCEDURE dbo.Proc_ProcessSNSplit
    @P_ID nvarchar(50) = NULL, @P_SN nvarchar(200) = NULL, @P_Qty decimal(18,4) = NULL, @P_Createor nvarchar(50) = NULL,
    @P_Createtime datetime = NULL, @P_Error_Value nvarchar(500) = NULL OUTPUT, @P_Return_Value nvarchar(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @sn nvarchar(100), @qty decimal(18,4), @lock nvarchar(10)
    SELECT @P_Return_Value = '1', @P_Error_Value = N''
    SELECT @sn = sncode, @qty = qty, @lock = islock FROM dbo.STOCK_CURRENT_SN WHERE ids = @P_ID
    IF @sn IS NULL SET @P_Error_Value = N'库存中找不到此SN'
    ELSE IF @lock = '1' SET @P_Error_Value = N'SN[' + @sn + N']已锁定'
    ELSE IF ISNULL(@P_Qty, 0) <= 0 OR @P_Qty >= @qty SET @P_Error_Value = N'拆分数量必须大于0且小于SN数量' + CONVERT(nvarchar(30), CAST(@qty AS float))
    ELSE IF ISNULL(@P_SN, '') = '' OR EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN WHERE sncode = @P_SN)
        SET @P_Error_Value = N'新SN[' + ISNULL(@P_SN, '') + N']为空或已存在'
    IF @P_Error_Value <> N'' RETURN
    BEGIN TRAN
    UPDATE dbo.STOCK_CURRENT_SN SET qty = qty - @P_Qty WHERE ids = @P_ID
    INSERT INTO dbo.STOCK_CURRENT_SN (ids, stock_id, sncode, qty, datecode, palletcode, stocktype, islock, createtime, createowner)
    SELECT CONVERT(nvarchar(50), NEWID()), stock_id, @P_SN, @P_Qty, datecode, palletcode, stocktype, '0', ISNULL(@P_Createtime, GETDATE()), @P_Createor
    FROM dbo.STOCK_CURRENT_SN WHERE ids = @P_ID
    COMMIT
    SET @P_Return_Value = '0'
END
GO

-- Date code (yymmdd) of SN @sn from stock, a receiving line or a scan, or why it has none or an unusable one.
CREATE FUNCTION dbo.Fun_GetDateCode_FromSN (@sn nvarchar(100))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @dc nvarchar(50)
    SELECT TOP 1 @dc = datecode FROM dbo.STOCK_CURRENT_SN WHERE sncode = @sn
    IF @dc IS NULL SELECT TOP 1 @dc = datecode FROM dbo.INBILL_D_SN WHERE sn_code = @sn
    IF @dc IS NULL SELECT TOP 1 @dc = datecode FROM dbo.TEMP_INBILL_D WHERE cinvbarcode = @sn
    IF @dc IS NULL RETURN N'SN[' + ISNULL(@sn, '') + N']不存在'
    IF LEN(@dc) <> 6 OR TRY_CAST('20' + @dc AS date) IS NULL RETURN N'SN[' + @sn + N']的DateCode[' + @dc + N']格式错误'
    RETURN @dc
END
GO

-- '1' when SN @sn is in stock (@type '1') or anywhere in stock, receiving or scans (other types), else '0'.
CREATE FUNCTION dbo.FUN_CHECKSNCODE (@sn nvarchar(100), @type nvarchar(10))
RETURNS nvarchar(10)
AS
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN WHERE sncode = @sn) RETURN '1'
    IF @type <> '1' AND (EXISTS (SELECT 1 FROM dbo.INBILL_D_SN WHERE sn_code = @sn) OR EXISTS (SELECT 1 FROM dbo.TEMP_INBILL_D WHERE cinvbarcode = @sn))
        RETURN '1'
    RETURN '0'
END
GO

-- Stock quantity of the pallet or carton (SN) numbers in @sns, separated by commas, as text.
CREATE FUNCTION dbo.Fun_GetNum_FromSN (@sns nvarchar(4000), @bz int)
RETURNS nvarchar(50)
AS
BEGIN
    DECLARE @q decimal(18,4) = 0, @one nvarchar(100), @i int
    SET @sns = @sns + ','
    WHILE LEN(@sns) > 0
    BEGIN
        SELECT @i = CHARINDEX(',', @sns), @one = LTRIM(RTRIM(LEFT(@sns, CHARINDEX(',', @sns) - 1)))
        SELECT @q = @q + ISNULL(SUM(qty), 0) FROM dbo.view_get_palorcar_qty WHERE SNNo = @one AND @one <> ''
        SET @sns = SUBSTRING(@sns, @i + 1, 4000)
    END
    RETURN CONVERT(nvarchar(50), CAST(@q AS float))
END
GO

-- '0' when SN (@bz 1: pallet) @sn of part @cinvcode on location @pos (when given) is not locked now, else why not.
CREATE FUNCTION dbo.Fun_CheckLock_SN (@cinvcode nvarchar(50), @pos nvarchar(50), @sn nvarchar(100), @bz int, @idorcode nvarchar(50),
    @puser nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @until datetime, @hit nvarchar(100), @now datetime = GETDATE()
    SELECT TOP 1 @hit = n.sncode, @until = n.unlockdate FROM dbo.STOCK_CURRENT_SN n JOIN dbo.STOCK_CURRENT s ON s.id = n.stock_id
    WHERE CASE WHEN @bz = 1 THEN n.palletcode ELSE n.sncode END = @sn AND n.islock = '1'
      AND @now >= ISNULL(n.lockdate, @now) AND @now < ISNULL(n.unlockdate, @now + 1)
      AND (ISNULL(@cinvcode, '') = '' OR s.cinvcode = @cinvcode) AND (ISNULL(@pos, '') = '' OR s.cpositioncode = @pos)
    IF @hit IS NULL RETURN '0'
    RETURN N'SN[' + @hit + N']已锁定' + ISNULL(N'至' + CONVERT(nvarchar(10), @until, 120), N'')
END
GO

-- '0' when SN @sn is on location @pos as part @cinvcode and not locked (@ptype '1', receiving: not in stock at all), else why not.
CREATE FUNCTION dbo.Fun_CheckSN_PositionCode (@sn nvarchar(100), @cinvcode nvarchar(50), @pos nvarchar(50), @puser nvarchar(50),
    @ptype nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @at nvarchar(50), @inv nvarchar(50), @lock nvarchar(10)
    SELECT TOP 1 @at = s.cpositioncode, @inv = s.cinvcode, @lock = n.islock FROM dbo.STOCK_CURRENT_SN n JOIN dbo.STOCK_CURRENT s ON s.id = n.stock_id
    WHERE n.sncode = @sn ORDER BY CASE WHEN s.cpositioncode = @pos THEN 0 ELSE 1 END
    IF @ptype = '1' RETURN CASE WHEN @at IS NULL THEN '0' ELSE N'SN[' + @sn + N']已在储位[' + @at + N']中' END
    IF @at IS NULL RETURN N'库存中找不到SN[' + ISNULL(@sn, '') + N']'
    IF @at <> @pos RETURN N'SN[' + @sn + N']在储位[' + @at + N']，不在储位[' + ISNULL(@pos, '') + N']'
    IF @inv <> @cinvcode RETURN N'SN[' + @sn + N']属于料号[' + @inv + N']'
    IF dbo.Fun_CheckLock_SN(@cinvcode, @pos, @sn, 0, '', @puser, '', '') <> '0' RETURN N'SN[' + @sn + N']已锁定'
    RETURN '0'
END
GO

-- Whether part @cinvcode is scanned by SN: '0' yes (BASE_PART.NeedSerial 1), '1' no, '2' unknown part (PROC_FUN_RETURN_INFO).
CREATE FUNCTION dbo.FUN_SN_ITEM_CONTROL (@puser nvarchar(50), @cinvcode nvarchar(50), @r0 nvarchar(50), @bz nvarchar(10),
    @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    DECLARE @need int = -1
    SELECT TOP 1 @need = ISNULL(NeedSerial, 0) FROM dbo.BASE_PART WHERE cpartnumber = @cinvcode
    RETURN CASE @need WHEN -1 THEN '2' WHEN 1 THEN '0' ELSE '1' END
END
GO

-- Date code of SN @sn in stock as part @cinvcode, else '0'.
CREATE FUNCTION dbo.fun_isexist_sn (@cinvcode nvarchar(50), @sn nvarchar(100), @puser nvarchar(50), @r1 nvarchar(50), @r2 nvarchar(50))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @dc nvarchar(50)
    SELECT TOP 1 @dc = n.datecode FROM dbo.STOCK_CURRENT_SN n JOIN dbo.STOCK_CURRENT s ON s.id = n.stock_id
    WHERE n.sncode = @sn AND s.cinvcode = @cinvcode
    RETURN ISNULL(@dc, '0')
END
GO
