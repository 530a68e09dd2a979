-- 12_inbound.sql: inbound notices, receiving tasks and bills, posting to stock, notice change orders.
-- Base procedures answer code 0 = done, 1 = refused (with the reason); New procedures set every output.

-- Adds to receiving task @P_InAssit_id a line for every line of its notice with quantity not yet in a task;
-- a refusal is also written to CHECKERRORMSG under @P_Guid when one is given.
CREATE PROCEDURE dbo.Proc_AutoCreateInAssit_D_Test
    @P_InAssit_id varchar(200) = '', @P_UserNo varchar(200) = '', @P_Guid varchar(200) = '',
    @P_ReturnValue int = 1 OUTPUT, @INFOTEXT varchar(500) = '' OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @asn nvarchar(50), @st nvarchar(10), @m nvarchar(500) = N''
    SELECT @P_ReturnValue = 1, @INFOTEXT = ''
    SELECT @asn = casnid, @st = cstatus FROM dbo.INASSIT WHERE id = @P_InAssit_id
    IF @asn IS NULL
        SET @m = N'入库资料不存在！'
    ELSE IF @st <> '0'
        SET @m = N'入库资料已开始作业！'
    ELSE
    BEGIN
        INSERT INTO dbo.INASSIT_D (ids, id, asn_d_ids, lineid, cinvcode, cinvname, iquantity)
        SELECT CONVERT(nvarchar(50), NEWID()), @P_InAssit_id, d.ids, d.LineID, d.cinvcode, d.cinvname,
               d.iquantity - ISNULL((SELECT SUM(x.iquantity) FROM dbo.INASSIT_D x WHERE x.asn_d_ids = d.ids), 0)
        FROM dbo.INASN_D d
        WHERE d.id = @asn AND d.iquantity > ISNULL((SELECT SUM(x.iquantity) FROM dbo.INASSIT_D x WHERE x.asn_d_ids = d.ids), 0)
        IF @@ROWCOUNT = 0
            SET @m = N'入库通知单没有可分解的数量！'
    END
    IF @m <> N''
    BEGIN
        IF ISNULL(@P_Guid, '') <> '' INSERT INTO dbo.CHECKERRORMSG (guid, errormsg) VALUES (@P_Guid, @m)
        SET @INFOTEXT = @m
        RETURN
    END
    SET @P_ReturnValue = 0
END
GO

-- Splits inbound notice @P_ASN_ID into a new receiving task of the quantities not yet split: 0 and the task id
-- in @P_Info, or 1 and the reason.
CREATE PROCEDURE dbo.Proc_InAsn_DSplit
    @P_ASN_ID varchar(50) = '', @P_UserNO varchar(50) = '', @P_ReturnValue int = 1 OUTPUT, @P_Info nvarchar(500) = '' OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @st nvarchar(10) = NULL, @id nvarchar(50) = CONVERT(nvarchar(50), NEWID()), @pre nvarchar(20), @rc int, @m nvarchar(500)
    SELECT @P_ReturnValue = 1, @P_Info = N''
    SELECT @st = ISNULL(cstatus, '0') FROM dbo.INASN WHERE id = @P_ASN_ID
    IF @st IS NULL
    BEGIN
        SET @P_Info = N'入库通知单不存在！'
        RETURN
    END
    IF @st NOT IN ('0', '1', '2')
    BEGIN
        SET @P_Info = N'入库通知单已完成，不能分解！'
        RETURN
    END
    SET @pre = 'INASSIT' + CONVERT(varchar(8), GETDATE(), 112)
    BEGIN TRAN
    INSERT INTO dbo.INASSIT (id, cticketcode, casnid, cstatus, ccreateownercode, dcreatetime)
    SELECT @id, @pre + RIGHT('0000' + CAST(ISNULL(MAX(CAST(RIGHT(cticketcode, 4) AS int)), 0) + 1 AS varchar(10)), 4),
           @P_ASN_ID, '0', @P_UserNO, GETDATE()
    FROM dbo.INASSIT WHERE cticketcode LIKE @pre + '%' AND RIGHT(cticketcode, 4) NOT LIKE '%[^0-9]%'
    EXEC dbo.Proc_AutoCreateInAssit_D_Test @id, @P_UserNO, '', @rc OUTPUT, @m OUTPUT
    IF @rc <> 0
    BEGIN
        ROLLBACK
        SET @P_Info = @m
        RETURN
    END
    UPDATE dbo.INASN SET cstatus = '1' WHERE id = @P_ASN_ID AND ISNULL(cstatus, '0') = '0'
    COMMIT
    SELECT @P_ReturnValue = 0, @P_Info = @id
END
GO

-- Deletes receiving task @P_InAssit_Id and its lines when no bill was made for it; a notice left without
-- tasks goes back to new. 0 = deleted.
CREATE PROCEDURE dbo.Proc_DeleteInAssit
    @P_InAssit_Id varchar(200) = '', @P_ReturnValue int = 1 OUTPUT, @INFOTEXT varchar(500) = '' OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @asn nvarchar(50)
    SELECT @P_ReturnValue = 1, @INFOTEXT = ''
    SELECT @asn = casnid FROM dbo.INASSIT WHERE id = @P_InAssit_Id
    IF @asn IS NULL
        SET @INFOTEXT = N'入库资料不存在！'
    ELSE IF EXISTS (SELECT 1 FROM dbo.INBILL WHERE inassit_id = @P_InAssit_Id)
        SET @INFOTEXT = N'入库资料已生成入库单，不能删除！'
    ELSE
    BEGIN
        BEGIN TRAN
        DELETE FROM dbo.INASSIT_D WHERE id = @P_InAssit_Id
        DELETE FROM dbo.INASSIT WHERE id = @P_InAssit_Id
        UPDATE dbo.INASN SET cstatus = '0'
        WHERE id = @asn AND cstatus = '1' AND NOT EXISTS (SELECT 1 FROM dbo.INASSIT WHERE casnid = @asn)
        COMMIT
        SET @P_ReturnValue = 0
    END
END
GO

-- Creates the receiving bill (INBILL, number @P_CTICKETCODE or a new one) of notice @P_Inasn_id for its
-- receiving task @P_Inassit_ids; @P_IAsnLine, when given, must be a notice line of the task.
CREATE PROCEDURE dbo.PROC_CreateInbillHead
    @LoginUser nvarchar(100) = NULL, @P_Inasn_id nvarchar(100) = NULL, @P_Inassit_ids nvarchar(100) = NULL,
    @P_CTICKETCODE nvarchar(100) = NULL, @P_IAsnLine nvarchar(100) = NULL,
    @P_return_Value int = 1 OUTPUT, @errText nvarchar(2000) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @pre nvarchar(20) = 'INBILL' + CONVERT(varchar(8), GETDATE(), 112), @no nvarchar(100) = NULLIF(@P_CTICKETCODE, '')
    SELECT @P_return_Value = 1, @errText = N''
    IF @no IS NULL
        SELECT @no = @pre + RIGHT('0000' + CAST(ISNULL(MAX(CAST(RIGHT(cticketcode, 4) AS int)), 0) + 1 AS varchar(10)), 4)
        FROM dbo.INBILL WHERE cticketcode LIKE @pre + '%' AND RIGHT(cticketcode, 4) NOT LIKE '%[^0-9]%'
    IF NOT EXISTS (SELECT 1 FROM dbo.INASN WHERE id = @P_Inasn_id)
        SET @errText = N'入库通知单不存在！'
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.INASSIT WHERE id = @P_Inassit_ids AND casnid = @P_Inasn_id)
        SET @errText = N'入库资料不存在！'
    ELSE IF ISNULL(@P_IAsnLine, '') <> '' AND NOT EXISTS (SELECT 1 FROM dbo.INASSIT_D WHERE id = @P_Inassit_ids AND CAST(lineid AS nvarchar(20)) = @P_IAsnLine)
        SET @errText = N'入库资料中没有该ASN行！'
    ELSE IF EXISTS (SELECT 1 FROM dbo.INBILL WHERE inassit_id = @P_Inassit_ids AND cstatus = '0')
        SET @errText = N'该入库资料已有未入账的入库单！'
    ELSE IF EXISTS (SELECT 1 FROM dbo.INBILL WHERE cticketcode = @no)
        SET @errText = N'入库单号已存在！'
    ELSE
    BEGIN
        BEGIN TRAN
        INSERT INTO dbo.INBILL (id, cticketcode, casnid, cerpcode, itype, cstatus, ccreateownercode, dcreatetime, cvendercode, cvender, worktype, inassit_id)
        SELECT CONVERT(nvarchar(50), NEWID()), @no, id, cerpcode, TRY_CAST(itype AS decimal(18,0)), '0', @LoginUser, GETDATE(), cvendercode, cvender, WORKTYPE, @P_Inassit_ids
        FROM dbo.INASN WHERE id = @P_Inasn_id
        UPDATE dbo.INASSIT SET cstatus = '1' WHERE id = @P_Inassit_ids
        COMMIT
        SET @P_return_Value = 0
    END
END
GO

-- Receives one line on the open bill of task @P_Inassit_Code of notice @P_Inasn_Code: part @P_Cinvcode, quantity
-- @P_Qty at location @P_Cpositioncode, serial @P_SN on pallet @P_SNT (serial parts need one), date code, remark @P_BZ.
CREATE PROCEDURE dbo.Proc_Save_InBill_D
    @P_Inasn_Code nvarchar(50) = NULL, @P_Inassit_Code nvarchar(50) = NULL, @P_Cpositioncode nvarchar(50) = NULL,
    @P_SN nvarchar(100) = NULL, @P_SNT nvarchar(50) = NULL, @P_DateCode nvarchar(50) = NULL, @P_Cinvcode nvarchar(50) = NULL,
    @P_Qty decimal(18,4) = NULL, @P_iASNLine decimal(18,4) = NULL, @P_BZ nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_InasnD_IDS nvarchar(50) = NULL, @P_ReservedFiled1 nvarchar(50) = NULL, @P_ReservedFiled2 nvarchar(50) = NULL,
    @P_return_Value int = 1 OUTPUT, @errText nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @asn nvarchar(50), @ia nvarchar(50), @bill nvarchar(50), @line nvarchar(50), @adids nvarchar(50), @lid int,
            @plan decimal(18,4), @got decimal(18,4), @pos nvarchar(200), @posok int, @need int = 0, @ids nvarchar(50)
    SELECT @P_return_Value = 1, @errText = N''
    SELECT @asn = id FROM dbo.INASN WHERE cticketcode = @P_Inasn_Code
    SELECT @ia = id FROM dbo.INASSIT WHERE cticketcode = @P_Inassit_Code AND casnid = @asn
    SELECT @bill = id FROM dbo.INBILL WHERE inassit_id = @ia AND cstatus = '0'
    SELECT TOP 1 @line = ids, @adids = asn_d_ids, @lid = lineid, @plan = iquantity,
           @got = ISNULL((SELECT SUM(d.iquantity) FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id
                          WHERE b.inassit_id = @ia AND d.asn_d_ids = x.asn_d_ids), 0)
    FROM dbo.INASSIT_D x
    WHERE x.id = @ia AND x.cinvcode = @P_Cinvcode AND (ISNULL(@P_InasnD_IDS, '') = '' OR x.asn_d_ids = @P_InasnD_IDS)
      AND (ISNULL(@P_iASNLine, 0) = 0 OR x.lineid = @P_iASNLine)
    ORDER BY CASE WHEN x.iquantity > ISNULL((SELECT SUM(d.iquantity) FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id
                                            WHERE b.inassit_id = @ia AND d.asn_d_ids = x.asn_d_ids), 0) THEN 0 ELSE 1 END, x.lineid
    SELECT @pos = cposition, @posok = 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @P_Cpositioncode
    SELECT @need = ISNULL(NeedSerial, 0) FROM dbo.BASE_PART WHERE cpartnumber = @P_Cinvcode
    IF @asn IS NULL
        SET @errText = N'入库通知单不存在！'
    ELSE IF @ia IS NULL
        SET @errText = N'入库资料不存在！'
    ELSE IF @bill IS NULL
        SET @errText = N'请先生成入库单！'
    ELSE IF @line IS NULL
        SET @errText = N'物料不在入库资料中！'
    ELSE IF ISNULL(@P_Qty, 0) <= 0
        SET @errText = N'数量必须大于0！'
    ELSE IF @posok IS NULL
        SET @errText = N'库位不存在！'
    ELSE IF @got + @P_Qty > @plan
        SET @errText = N'入库数量超过通知单数量！'
    ELSE IF @need = 1 AND ISNULL(@P_SN, '') = ''
        SET @errText = N'该物料必须扫描SN！'
    ELSE IF ISNULL(@P_SN, '') <> '' AND (EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN WHERE sncode = @P_SN)
         OR EXISTS (SELECT 1 FROM dbo.INBILL_D_SN n JOIN dbo.INBILL b ON b.id = n.inbill_id WHERE n.sn_code = @P_SN AND b.cstatus = '0'))
        SET @errText = N'SN已存在！'
    IF @errText <> N'' RETURN
    SELECT @ids = ids FROM dbo.INBILL_D
    WHERE id = @bill AND asn_d_ids = @adids AND cpositioncode = @P_Cpositioncode AND ISNULL(cdatecode, '') = ISNULL(@P_DateCode, '')
    BEGIN TRAN
    IF @ids IS NULL
    BEGIN
        SET @ids = CONVERT(nvarchar(50), NEWID())
        INSERT INTO dbo.INBILL_D (ids, id, LineID, AsndLineID, asn_d_ids, cstatus, cinvcode, cinvname, iquantity, iasnline,
                                  cdatecode, cpositioncode, cposition, cinpersoncode, pallet_code, cmemo)
        SELECT @ids, @bill, (SELECT COUNT(1) + 1 FROM dbo.INBILL_D WHERE id = @bill), @lid, @adids, '0', @P_Cinvcode, cinvname,
               @P_Qty, @lid, @P_DateCode, @P_Cpositioncode, @pos, @P_UserNo, @P_SNT, @P_BZ
        FROM dbo.INASSIT_D WHERE ids = @line
    END
    ELSE
        UPDATE dbo.INBILL_D SET iquantity = iquantity + @P_Qty WHERE ids = @ids
    IF ISNULL(@P_SN, '') <> ''
        INSERT INTO dbo.INBILL_D_SN (ids, inbill_id, inbill_d_ids, sn_code, cinvcode, qty, datecode, palletcode, createtime, createowner)
        VALUES (CONVERT(nvarchar(50), NEWID()), @bill, @ids, @P_SN, @P_Cinvcode, @P_Qty, @P_DateCode, @P_SNT, GETDATE(), @P_UserNo)
    COMMIT
    SET @P_return_Value = 0
END
GO

-- Checks a new quantity @qty (text) for receiving-bill line @ids against its notice line: 'OK' or the reason.
CREATE FUNCTION dbo.Fun_CheckInBillQty_Ajax (@ids nvarchar(50), @qty nvarchar(50))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @q decimal(18,4) = TRY_CAST(@qty AS decimal(18,4)), @adids nvarchar(50), @st nvarchar(10), @cur decimal(18,4)
    IF ISNULL(@q, 0) <= 0 RETURN N'数量必须是大于0的数字！'
    SELECT @adids = d.asn_d_ids, @st = b.cstatus, @cur = d.iquantity FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id WHERE d.ids = @ids
    IF @st IS NULL RETURN N'入库单明细不存在！'
    IF @st <> '0' RETURN N'入库单已入账，不能修改！'
    IF ISNULL((SELECT SUM(iquantity) FROM dbo.INBILL_D WHERE asn_d_ids = @adids), 0) - @cur + @q
       > ISNULL((SELECT iquantity FROM dbo.INASN_D WHERE ids = @adids), 0)
        RETURN N'入库数量超过通知单数量！'
    RETURN 'OK'
END
GO

-- Checks that receiving-bill line @ids may move to location @positioncode (which exists and is not in an open
-- stocktake) with quantity @qty (0 = unchanged): 'OK' or the reason.
CREATE FUNCTION dbo.Fun_CheckSelectCARGOSPACE (@ids nvarchar(50), @positioncode nvarchar(50), @qty decimal(18,4))
RETURNS nvarchar(200)
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @positioncode) RETURN N'库位不存在！'
    IF EXISTS (SELECT 1 FROM dbo.STOCK_CHECKBILL_D d JOIN dbo.STOCK_CHECKBILL c ON c.id = d.id
               WHERE d.cpositioncode = @positioncode AND c.cstatus IN ('0', '1'))
        RETURN N'该库位正在盘点，不能编辑！'
    RETURN dbo.Fun_CheckInBillQty_Ajax(@ids, CAST(ISNULL(NULLIF(@qty, 0), (SELECT iquantity FROM dbo.INBILL_D WHERE ids = @ids)) AS nvarchar(50)))
END
GO

-- Deletes the lines and serial numbers of open receiving bill @P_InBillID of notice @P_ASN_ID. 0 = deleted.
CREATE PROCEDURE dbo.Proc_DelInBill_D
    @P_InBillID varchar(50) = '', @P_ASN_ID varchar(50) = '', @P_UserNO varchar(50) = '',
    @P_Return_value int = 1 OUTPUT, @P_INFO nvarchar(200) = '' OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @st nvarchar(10)
    SELECT @P_Return_value = 1, @P_INFO = N''
    SELECT @st = ISNULL(cstatus, '0') FROM dbo.INBILL WHERE id = @P_InBillID AND (ISNULL(@P_ASN_ID, '') = '' OR casnid = @P_ASN_ID)
    IF @st IS NULL
        SET @P_INFO = N'入库单不存在！'
    ELSE IF @st <> '0'
        SET @P_INFO = N'入库单已入账，不能删除！'
    ELSE
    BEGIN
        BEGIN TRAN
        DELETE FROM dbo.INBILL_D_SN WHERE inbill_id = @P_InBillID
        DELETE FROM dbo.INBILL_D WHERE id = @P_InBillID
        COMMIT
        SET @P_Return_value = 0
    END
END
GO

-- Revokes the serial numbers scanned onto pallet @PalledCode (TEMP_INBILL_D rows not yet billed). '0' = revoked.
CREATE PROCEDURE dbo.Proc_RevokeInTempBill_D
    @PalledCode nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ReturnValue nvarchar(10) = NULL OUTPUT, @P_INFOTEXT nvarchar(2000) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.TEMP_INBILL_D WHERE palletcode = @PalledCode AND ISNULL(cstatus, '0') = '0'
    IF @@ROWCOUNT = 0
        SELECT @P_ReturnValue = '1', @P_INFOTEXT = N'该托盘没有可撤销的扫描记录！'
    ELSE
        SELECT @P_ReturnValue = '0', @P_INFOTEXT = N''
END
GO

-- Checks receiving bill @P_InBillId before posting: each problem goes to CHECKERRORMSG under @P_Guid; 1 = problems.
CREATE PROCEDURE dbo.Proc_CheckInBillTOCURRENT
    @P_InBillId nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL, @P_Guid nvarchar(50) = NULL, @P_ReturnValue float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @e TABLE (m nvarchar(2000))
    DECLARE @st nvarchar(10)
    SELECT @st = ISNULL(cstatus, '0') FROM dbo.INBILL WHERE id = @P_InBillId
    IF @st IS NULL
        INSERT INTO @e VALUES (N'入库单不存在！')
    ELSE IF @st <> '0'
        INSERT INTO @e VALUES (N'入库单已入账！')
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.INBILL_D WHERE id = @P_InBillId)
        INSERT INTO @e VALUES (N'入库单没有明细！')
    ELSE
    BEGIN
        INSERT INTO @e SELECT N'第' + CAST(d.LineID AS nvarchar(10)) + N'行：库位' + ISNULL(d.cpositioncode, '') + N'不存在！'
        FROM dbo.INBILL_D d WHERE d.id = @P_InBillId AND NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE c WHERE c.cpositioncode = d.cpositioncode)
        INSERT INTO @e SELECT N'第' + CAST(d.LineID AS nvarchar(10)) + N'行：SN数量与入库数量不符！'
        FROM dbo.INBILL_D d JOIN dbo.BASE_PART p ON p.cpartnumber = d.cinvcode
        WHERE d.id = @P_InBillId AND p.NeedSerial = 1
          AND ISNULL((SELECT SUM(n.qty) FROM dbo.INBILL_D_SN n WHERE n.inbill_d_ids = d.ids), 0) <> d.iquantity
        INSERT INTO @e SELECT N'SN' + n.sn_code + N'已在库存中！'
        FROM dbo.INBILL_D_SN n WHERE n.inbill_id = @P_InBillId AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN s WHERE s.sncode = n.sn_code)
    END
    INSERT INTO dbo.CHECKERRORMSG (guid, errormsg) SELECT ISNULL(@P_Guid, ''), m FROM @e
    SET @P_ReturnValue = CASE WHEN EXISTS (SELECT 1 FROM @e) THEN 1 ELSE 0 END
END
GO

-- Posts receiving bill @P_InBillId into STOCK_CURRENT (by location, part, date code) and STOCK_CURRENT_SN, closes
-- the bill, and marks its task and notice received ('2' task / '3' notice in full, '2' notice in part).
CREATE PROCEDURE dbo.Proc_InBillTOSTOCK_CURRENT
    @P_InBillId nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @INFOTEXT nvarchar(1500) = NULL OUTPUT, @P_ReturnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @g nvarchar(50) = CONVERT(nvarchar(50), NEWID()), @r float, @asn nvarchar(50), @ia nvarchar(50)
    SELECT @P_ReturnValue = 1, @INFOTEXT = N''
    EXEC dbo.Proc_CheckInBillTOCURRENT @P_InBillId, @P_UserNo, @g, @r OUTPUT
    IF @r <> 0
    BEGIN
        SELECT @INFOTEXT = STRING_AGG(errormsg, N';') FROM dbo.CHECKERRORMSG WHERE guid = @g
        DELETE FROM dbo.CHECKERRORMSG WHERE guid = @g
        RETURN
    END
    SELECT @asn = casnid, @ia = inassit_id FROM dbo.INBILL WHERE id = @P_InBillId
    BEGIN TRAN
    INSERT INTO dbo.STOCK_CURRENT (id, cstatus, cwarehousecode, cwarehouse, cpositioncode, cposition, cinvcode, cinvname, iqty,
                                   ioccupyqty, cdatecode, palletcode, createtime, lastupdatetime)
    SELECT CONVERT(nvarchar(50), NEWID()), '0', w.cwareid, w.cwarename, d.cpositioncode, c.cposition, d.cinvcode, MAX(d.cinvname), 0,
           0, d.cdatecode, MAX(d.pallet_code), GETDATE(), GETDATE()
    FROM dbo.INBILL_D d
    JOIN dbo.BASE_CARGOSPACE c ON c.cpositioncode = d.cpositioncode
    LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid
    WHERE d.id = @P_InBillId AND NOT EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT s WHERE s.cpositioncode = d.cpositioncode
                                             AND s.cinvcode = d.cinvcode AND ISNULL(s.cdatecode, '') = ISNULL(d.cdatecode, ''))
    GROUP BY w.cwareid, w.cwarename, d.cpositioncode, c.cposition, d.cinvcode, d.cdatecode
    UPDATE s SET iqty = ISNULL(s.iqty, 0) + (SELECT SUM(d.iquantity) FROM dbo.INBILL_D d WHERE d.id = @P_InBillId
                 AND d.cpositioncode = s.cpositioncode AND d.cinvcode = s.cinvcode AND ISNULL(d.cdatecode, '') = ISNULL(s.cdatecode, '')),
                 lastupdatetime = GETDATE()
    FROM dbo.STOCK_CURRENT s
    WHERE EXISTS (SELECT 1 FROM dbo.INBILL_D d WHERE d.id = @P_InBillId AND d.cpositioncode = s.cpositioncode
                  AND d.cinvcode = s.cinvcode AND ISNULL(d.cdatecode, '') = ISNULL(s.cdatecode, ''))
      AND s.id = (SELECT MIN(k.id) FROM dbo.STOCK_CURRENT k WHERE k.cpositioncode = s.cpositioncode AND k.cinvcode = s.cinvcode
                  AND ISNULL(k.cdatecode, '') = ISNULL(s.cdatecode, ''))
    INSERT INTO dbo.STOCK_CURRENT_SN (ids, stock_id, sncode, qty, datecode, palletcode, stocktype, islock, createtime, createowner)
    SELECT CONVERT(nvarchar(50), NEWID()), s.id, n.sn_code, n.qty, n.datecode, n.palletcode, '1', '0', GETDATE(), @P_UserNo
    FROM dbo.INBILL_D_SN n
    JOIN dbo.INBILL_D d ON d.ids = n.inbill_d_ids
    JOIN dbo.STOCK_CURRENT s ON s.id = (SELECT MIN(k.id) FROM dbo.STOCK_CURRENT k WHERE k.cpositioncode = d.cpositioncode
                                        AND k.cinvcode = d.cinvcode AND ISNULL(k.cdatecode, '') = ISNULL(d.cdatecode, ''))
    WHERE d.id = @P_InBillId
    UPDATE dbo.INBILL_D SET cstatus = '1', dindate = GETDATE() WHERE id = @P_InBillId
    UPDATE dbo.INBILL SET cstatus = '1', dindate = GETDATE(), debittime = GETDATE(), debitowner = @P_UserNo WHERE id = @P_InBillId
    UPDATE dbo.INASSIT SET cstatus = '2'
    WHERE id = @ia AND NOT EXISTS (SELECT 1 FROM dbo.INASSIT_D x WHERE x.id = @ia AND x.iquantity > ISNULL((SELECT SUM(d.iquantity)
          FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id WHERE b.inassit_id = @ia AND b.cstatus <> '0' AND d.asn_d_ids = x.asn_d_ids), 0))
    UPDATE dbo.INASN SET cstatus = CASE WHEN EXISTS (SELECT 1 FROM dbo.INASN_D x WHERE x.id = @asn AND x.iquantity > ISNULL((SELECT SUM(d.iquantity)
          FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id WHERE b.cstatus <> '0' AND d.asn_d_ids = x.ids), 0)) THEN '2' ELSE '3' END
    WHERE id = @asn
    COMMIT
    SET @P_ReturnValue = 0
END
GO

-- Excel import of notice lines: checks the rows staged in TEMP_IMPORTOUTASNDETAIL under @P_AsnId/@P_Guid for notice
-- @P_AsnId (@P_Type 'IN' = INASN, 'OUT' = OUTASN, still new) and adds them as its lines; 1 = refused, reasons in
-- CHECKERRORMSG under @P_Guid. The staged rows are removed either way.
CREATE PROCEDURE dbo.Proc_CheckImportAsnDetail
    @P_AsnId nvarchar(50) = NULL, @P_Type nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL, @P_Guid nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @e TABLE (m nvarchar(2000))
    DECLARE @line int
    IF ISNULL(@P_Type, '') NOT IN ('IN', 'OUT')
        INSERT INTO @e VALUES (N'导入类型错误！')
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.INASN WHERE @P_Type = 'IN' AND id = @P_AsnId AND ISNULL(cstatus, '0') = '0'
                        UNION ALL SELECT 1 FROM dbo.OUTASN WHERE @P_Type = 'OUT' AND id = @P_AsnId AND ISNULL(cstatus, '0') = '0')
        INSERT INTO @e VALUES (N'通知单不存在或已开始作业！')
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.TEMP_IMPORTOUTASNDETAIL WHERE asnid = @P_AsnId AND guid = @P_Guid)
        INSERT INTO @e VALUES (N'没有导入数据！')
    ELSE
    BEGIN
        INSERT INTO @e SELECT N'物料' + t.cinvcode + N'不存在！' FROM dbo.TEMP_IMPORTOUTASNDETAIL t
        WHERE t.asnid = @P_AsnId AND t.guid = @P_Guid AND NOT EXISTS (SELECT 1 FROM dbo.BASE_PART p WHERE p.cpartnumber = t.cinvcode)
        INSERT INTO @e SELECT N'物料' + t.cinvcode + N'数量' + ISNULL(t.iquantity, '') + N'不正确！' FROM dbo.TEMP_IMPORTOUTASNDETAIL t
        WHERE t.asnid = @P_AsnId AND t.guid = @P_Guid AND ISNULL(TRY_CAST(t.iquantity AS decimal(18,4)), 0) <= 0
    END
    IF NOT EXISTS (SELECT 1 FROM @e)
    BEGIN
        IF @P_Type = 'IN'
        BEGIN
            SELECT @line = ISNULL(MAX(LineID), 0) FROM dbo.INASN_D WHERE id = @P_AsnId
            INSERT INTO dbo.INASN_D (ids, id, LineID, cstatus, cinvcode, cinvname, iquantity, manual)
            SELECT CONVERT(nvarchar(50), NEWID()), @P_AsnId, @line + ROW_NUMBER() OVER (ORDER BY t.cinvcode), '0', t.cinvcode,
                   (SELECT MAX(p.cpartname) FROM dbo.BASE_PART p WHERE p.cpartnumber = t.cinvcode), CAST(t.iquantity AS decimal(18,4)), 1
            FROM dbo.TEMP_IMPORTOUTASNDETAIL t WHERE t.asnid = @P_AsnId AND t.guid = @P_Guid
        END
        ELSE
        BEGIN
            SELECT @line = ISNULL(MAX(lineid), 0) FROM dbo.OUTASN_D WHERE id = @P_AsnId
            INSERT INTO dbo.OUTASN_D (ids, id, lineid, cstatus, cinvcode, cinvname, iquantity, manual)
            SELECT CONVERT(nvarchar(50), NEWID()), @P_AsnId, @line + ROW_NUMBER() OVER (ORDER BY t.cinvcode), '0', t.cinvcode,
                   (SELECT MAX(p.cpartname) FROM dbo.BASE_PART p WHERE p.cpartnumber = t.cinvcode), CAST(t.iquantity AS decimal(18,4)), 1
            FROM dbo.TEMP_IMPORTOUTASNDETAIL t WHERE t.asnid = @P_AsnId AND t.guid = @P_Guid
        END
    END
    INSERT INTO dbo.CHECKERRORMSG (guid, errormsg) SELECT ISNULL(@P_Guid, ''), m FROM @e
    DELETE FROM dbo.TEMP_IMPORTOUTASNDETAIL WHERE asnid = @P_AsnId AND guid = @P_Guid
    SET @P_ReturnValue = CASE WHEN EXISTS (SELECT 1 FROM @e) THEN 1 ELSE 0 END
END
GO

-- Number of change orders of the inbound notice with ticket code @cticketcode, as text.
CREATE FUNCTION dbo.Fun_CheckINChange (@cticketcode nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    RETURN CAST((SELECT COUNT(1) FROM dbo.INASN_CHANGE c JOIN dbo.INASN a ON a.id = c.casnid WHERE a.cticketcode = @cticketcode) AS nvarchar(10))
END
GO

-- Checks that inbound change order @id may take effect: '0', or the reason (not found, done, notice complete,
-- a new quantity below what is already received).
CREATE FUNCTION dbo.Fun_Change_InAsn (@id nvarchar(50))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @st nvarchar(10), @ast nvarchar(10), @inv nvarchar(50) = NULL
    SELECT @st = c.cstatus, @ast = ISNULL(a.cstatus, '0') FROM dbo.INASN_CHANGE c JOIN dbo.INASN a ON a.id = c.casnid WHERE c.id = @id
    IF @st IS NULL RETURN N'变更单不存在！'
    IF @st = '2' RETURN N'变更单已执行！'
    IF @ast IN ('3', '7') RETURN N'入库通知单已完成，不能变更！'
    SELECT TOP 1 @inv = d.cinvcode FROM dbo.INASN_CHANGE_D d
    WHERE d.id = @id AND d.ichangeqty < ISNULL((SELECT SUM(b.iquantity) FROM dbo.INBILL_D b WHERE b.asn_d_ids = d.asn_d_ids), 0)
    IF @inv IS NOT NULL RETURN N'物料' + @inv + N'变更数量小于已入库数量！'
    RETURN '0'
END
GO

-- Creates change order @pID of inbound notice @pInAsnCticketCode with one line per notice line (new quantity =
-- current), or saves the remark of an existing new one.
CREATE PROCEDURE dbo.proc_save_inchangeByAsn
    @pID nvarchar(50) = NULL, @pInAsnCticketCode nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pMemo nvarchar(50) = NULL,
    @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL, @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @asn nvarchar(50), @st nvarchar(10), @cst nvarchar(10), @casn nvarchar(50)
    SELECT @pRetCode = 1, @pRetMsg = N''
    SELECT @asn = id, @st = ISNULL(cstatus, '0') FROM dbo.INASN WHERE cticketcode = @pInAsnCticketCode
    SELECT @cst = cstatus, @casn = casnid FROM dbo.INASN_CHANGE WHERE id = @pID
    IF ISNULL(@pID, '') = ''
        SET @pRetMsg = N'变更单ID不能为空！'
    ELSE IF @asn IS NULL
        SET @pRetMsg = N'入库通知单不存在！'
    ELSE IF @cst IS NOT NULL AND @casn <> @asn
        SET @pRetMsg = N'变更单与入库通知单不符！'
    ELSE IF @cst IS NOT NULL AND @cst <> '0'
        SET @pRetMsg = N'变更单已审核，不能修改！'
    ELSE IF @cst IS NULL AND @st IN ('3', '7')
        SET @pRetMsg = N'入库通知单已完成，不能变更！'
    ELSE IF @cst IS NULL AND EXISTS (SELECT 1 FROM dbo.INASN_CHANGE WHERE casnid = @asn AND cstatus IN ('0', '1'))
        SET @pRetMsg = N'该入库通知单已有未完成的变更单！'
    IF @pRetMsg <> N'' RETURN
    IF @cst IS NOT NULL
        UPDATE dbo.INASN_CHANGE SET cmemo = @pMemo WHERE id = @pID
    ELSE
    BEGIN
        BEGIN TRAN
        INSERT INTO dbo.INASN_CHANGE (id, casnid, cstatus, cmemo, ccreateownercode, dcreatetime) VALUES (@pID, @asn, '0', @pMemo, @pUserNo, GETDATE())
        INSERT INTO dbo.INASN_CHANGE_D (ids, id, asn_d_ids, cinvcode, iquantity, ichangeqty)
        SELECT CONVERT(nvarchar(50), NEWID()), @pID, ids, cinvcode, iquantity, iquantity FROM dbo.INASN_D WHERE id = @asn
        COMMIT
    END
    SET @pRetCode = 0
END
GO

-- Sets the new quantity @pQty of change line @pIds of an unapproved change order (@pReserveField1 'IN' inbound,
-- 'OUT' outbound); it may not go below what is already received / picked on the notice line.
CREATE PROCEDURE dbo.Proc_Update_ChangeQty
    @pIds nvarchar(50) = NULL, @pQty float = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL,
    @pReserveField2 nvarchar(50) = NULL, @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @st nvarchar(10), @done decimal(18,4)
    SELECT @pRetCode = 1, @pRetMsg = N''
    IF @pReserveField1 = 'IN'
        SELECT @st = c.cstatus, @done = ISNULL((SELECT SUM(b.iquantity) FROM dbo.INBILL_D b WHERE b.asn_d_ids = d.asn_d_ids), 0)
        FROM dbo.INASN_CHANGE_D d JOIN dbo.INASN_CHANGE c ON c.id = d.id WHERE d.ids = @pIds
    ELSE IF @pReserveField1 = 'OUT'
        SELECT @st = c.cstatus, @done = ISNULL((SELECT SUM(b.iquantity) FROM dbo.OUTBILL_D b WHERE b.asn_d_ids = d.asn_d_ids), 0)
               + ISNULL((SELECT a.MERGEQTY FROM dbo.OUTASN_D a WHERE a.ids = d.asn_d_ids), 0)
        FROM dbo.OUTASN_CHANGE_D d JOIN dbo.OUTASN_CHANGE c ON c.id = d.id WHERE d.ids = @pIds
    ELSE
    BEGIN
        SET @pRetMsg = N'变更类型错误！'
        RETURN
    END
    IF @st IS NULL
        SET @pRetMsg = N'变更明细不存在！'
    ELSE IF @st <> '0'
        SET @pRetMsg = N'变更单已审核，不能修改！'
    ELSE IF ISNULL(@pQty, -1) < 0
        SET @pRetMsg = N'变更数量不能小于0！'
    ELSE IF @pQty < @done
        SET @pRetMsg = N'变更数量不能小于已作业数量！'
    ELSE
    BEGIN
        IF @pReserveField1 = 'IN'
            UPDATE dbo.INASN_CHANGE_D SET ichangeqty = @pQty WHERE ids = @pIds
        ELSE
            UPDATE dbo.OUTASN_CHANGE_D SET ichangeqty = @pQty WHERE ids = @pIds
        SET @pRetCode = 0
    END
END
GO

-- Approves inbound change order @P_ID (new -> '1') when Fun_Change_InAsn allows it: @Message '0', or the reason.
CREATE PROCEDURE dbo.Proc_Change_InAsn
    @P_ID nvarchar(50) = NULL, @Message nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @Message = dbo.Fun_Change_InAsn(@P_ID)
    IF @Message = '0' AND EXISTS (SELECT 1 FROM dbo.INASN_CHANGE WHERE id = @P_ID AND cstatus <> '0')
        SET @Message = N'变更单已审核！'
    IF @Message = '0'
        UPDATE dbo.INASN_CHANGE SET cstatus = '1', daudittime = GETDATE() WHERE id = @P_ID
END
GO

-- Carries out approved inbound change order @pID: the notice lines take the new quantities, the order is done ('2'),
-- and a notice then received in full is complete ('3').
CREATE PROCEDURE dbo.Proc_Deal_InasnChangeByAsn
    @pID nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @asn nvarchar(50)
    SELECT @pRetCode = 1, @pRetMsg = dbo.Fun_Change_InAsn(@pID)
    IF @pRetMsg = '0' AND EXISTS (SELECT 1 FROM dbo.INASN_CHANGE WHERE id = @pID AND cstatus <> '1')
        SET @pRetMsg = N'变更单未审核！'
    IF @pRetMsg <> '0' RETURN
    SELECT @asn = casnid FROM dbo.INASN_CHANGE WHERE id = @pID
    BEGIN TRAN
    UPDATE a SET iquantity = d.ichangeqty FROM dbo.INASN_D a JOIN dbo.INASN_CHANGE_D d ON d.asn_d_ids = a.ids WHERE d.id = @pID
    UPDATE dbo.INASN_CHANGE SET cstatus = '2', cauditperson = @pUserNo, daudittime = GETDATE() WHERE id = @pID
    UPDATE dbo.INASN SET cstatus = '3'
    WHERE id = @asn AND cstatus = '2' AND NOT EXISTS (SELECT 1 FROM dbo.INASN_D x WHERE x.id = @asn AND x.iquantity > ISNULL((SELECT SUM(d.iquantity)
          FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id WHERE b.cstatus <> '0' AND d.asn_d_ids = x.ids), 0))
    COMMIT
    SELECT @pRetCode = 0, @pRetMsg = N''
END
GO

-- Deletes unapproved inbound change order @pID with its lines.
CREATE PROCEDURE dbo.proc_del_InChangeByAsn
    @pID nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @st nvarchar(10)
    SELECT @pRetCode = 1, @pRetMsg = N''
    SELECT @st = cstatus FROM dbo.INASN_CHANGE WHERE id = @pID
    IF @st IS NULL
        SET @pRetMsg = N'变更单不存在！'
    ELSE IF @st <> '0'
        SET @pRetMsg = N'变更单已审核，不能删除！'
    ELSE
    BEGIN
        BEGIN TRAN
        DELETE FROM dbo.INASN_CHANGE_D WHERE id = @pID
        DELETE FROM dbo.INASN_CHANGE WHERE id = @pID
        COMMIT
        SET @pRetCode = 0
    END
END
GO

-- Deletes line @pID of an unapproved inbound change order.
CREATE PROCEDURE dbo.Proc_Del_InChangeByAsn_Detial
    @pID nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @st nvarchar(10)
    SELECT @pRetCode = 1, @pRetMsg = N''
    SELECT @st = c.cstatus FROM dbo.INASN_CHANGE_D d JOIN dbo.INASN_CHANGE c ON c.id = d.id WHERE d.ids = @pID
    IF @st IS NULL
        SET @pRetMsg = N'变更明细不存在！'
    ELSE IF @st <> '0'
        SET @pRetMsg = N'变更单已审核，不能删除！'
    ELSE
    BEGIN
        DELETE FROM dbo.INASN_CHANGE_D WHERE ids = @pID
        SET @pRetCode = 0
    END
END
GO

-- Sets status @P_BZ on the notice (PO) lines @P_PO_IDS (comma list of INASN_D ids) and on inspection document
-- @P_IA_ID (INASN_IA), after an inbound or return delete or cancel: @P_return_Value '0', or '1' and @errText.
CREATE PROCEDURE dbo.PROC_CHANGE_POIA_STATUS
    @P_PO_IDS nvarchar(4000) = NULL, @P_IA_ID nvarchar(50) = NULL, @P_BZ nvarchar(10) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ReservedField1 nvarchar(50) = NULL, @P_ReservedField2 nvarchar(50) = NULL,
    @errText nvarchar(4000) = NULL OUTPUT, @P_return_Value nvarchar(50) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SELECT @P_return_Value = '1', @errText = N''
    IF ISNULL(@P_BZ, '') = ''
        SET @errText = N'状态不能为空！'
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.INASN_D WHERE ',' + ISNULL(@P_PO_IDS, '') + ',' LIKE '%,' + ids + ',%')
         AND NOT EXISTS (SELECT 1 FROM dbo.INASN_IA WHERE id = @P_IA_ID)
        SET @errText = N'没有找到要更新的PO/IA单据！'
    IF @errText <> N'' RETURN
    UPDATE dbo.INASN_D SET cstatus = @P_BZ WHERE ',' + ISNULL(@P_PO_IDS, '') + ',' LIKE '%,' + ids + ',%'
    UPDATE dbo.INASN_IA SET cstatus = @P_BZ WHERE id = @P_IA_ID
    SET @P_return_Value = '0'
END
GO
