-- Outbound picking and shipping (J14). Status codes: OUTASN 0 new, 1 split, 2 part shipped,
-- 3 shipped; OUTASSIT 0 new, 1 picking, 2 done; OUTBILL 0 picking, 2 shipped.
-- A picked line occupies one stock row: STOCK_CURRENT.ioccupyqty, the row id kept in OUTBILL_D.cdefine1.
-- Procedures answer 0 = done, 1 = refused with the message, unless their model says otherwise.

-- MO (ERP order) of a notice for a part: for a merged notice the source notices' ERP codes.
CREATE FUNCTION dbo.FUN_GET_MO (@asnid nvarchar(50), @cinvcode nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @mo nvarchar(500)
    SELECT @mo = ISNULL(@mo + ',', '') + a.cerpcode FROM dbo.OUTASN a
    WHERE a.merge_id = @asnid AND a.id <> @asnid
      AND EXISTS (SELECT 1 FROM dbo.OUTASN_D d WHERE d.id = a.id AND d.cinvcode = @cinvcode AND d.MERGEQTY > 0)
    IF @mo IS NULL SELECT @mo = cerpcode FROM dbo.OUTASN WHERE id = @asnid
    RETURN @mo
END
GO

-- Checks new quantity @qty of bill line @ids: 0 OK, 1 not > 0, 2 no line, 3 over the notice line, 4 over free stock.
CREATE FUNCTION dbo.Fun_CheckOutBillQty_Ajax (@ids nvarchar(50), @qty nvarchar(50))
RETURNS int
AS
BEGIN
    DECLARE @q decimal(18,4) = TRY_CONVERT(decimal(18,4), @qty), @open decimal(18,4), @own decimal(18,4),
            @free decimal(18,4), @other decimal(18,4), @dids nvarchar(50)
    IF @q IS NULL OR @q <= 0 RETURN 1
    SELECT @dids = d.asn_d_ids, @open = a.iquantity - ISNULL(a.MERGEQTY, 0), @own = d.iquantity,
           @free = ISNULL(s.iqty, 0) - ISNULL(s.ioccupyqty, 0)
    FROM dbo.OUTBILL_D d JOIN dbo.OUTASN_D a ON a.ids = d.asn_d_ids LEFT JOIN dbo.STOCK_CURRENT s ON s.id = d.cdefine1
    WHERE d.ids = @ids
    IF @dids IS NULL RETURN 2
    SELECT @other = ISNULL(SUM(iquantity), 0) FROM dbo.OUTBILL_D WHERE asn_d_ids = @dids AND ids <> @ids
    IF @other + @q > @open RETURN 3
    IF @q > @free + @own RETURN 4
    RETURN 0
END
GO

-- Over-issue check of @qty of a part on ERP order @erpcode against its notices and bills (line @bz left out): '0' or the message.
CREATE FUNCTION dbo.Fun_CheckOverCollar (@erpcode nvarchar(50), @cinvcode nvarchar(50), @qty decimal(18,4), @userno nvarchar(50), @bz nvarchar(50))
RETURNS nvarchar(500)
AS
BEGIN
    DECLARE @plan decimal(18,4), @done decimal(18,4)
    SELECT @plan = SUM(d.iquantity) FROM dbo.OUTASN a JOIN dbo.OUTASN_D d ON d.id = a.id
    WHERE a.cerpcode = @erpcode AND d.cinvcode = @cinvcode
    IF @plan IS NULL RETURN N'订单' + ISNULL(@erpcode, '') + N'无物料' + ISNULL(@cinvcode, '')
    SELECT @done = ISNULL(SUM(ISNULL(b.line_qty, b.iquantity)), 0) FROM dbo.OUTBILL_D b
    JOIN dbo.OUTASN_D d ON d.ids = b.asn_d_ids JOIN dbo.OUTASN a ON a.id = d.id
    WHERE a.cerpcode = @erpcode AND d.cinvcode = @cinvcode AND b.ids <> ISNULL(@bz, '')
    IF @done + @qty > @plan RETURN N'超领：最多还可领' + CONVERT(nvarchar(30), CAST(@plan - @done AS float))
    RETURN N'0'
END
GO

-- Splits a new notice into a picking task (OUTASSIT/_D), planning each line's open quantity on free stock by location.
CREATE PROCEDURE dbo.Proc_OutAsn_DSplit
    @P_OUTASN_ID nvarchar(50) = NULL, @P_UserNO nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_Info nvarchar(4000) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @code nvarchar(50), @st nvarchar(10), @aid nvarchar(50) = CONVERT(nvarchar(50), NEWID()), @dids nvarchar(50) = '',
            @inv nvarchar(50), @name nvarchar(200), @need decimal(18,4), @pos nvarchar(50), @free decimal(18,4)
    SELECT @code = cticketcode, @st = cstatus FROM dbo.OUTASN WHERE id = @P_OUTASN_ID
    SET @P_ReturnValue = 1
    IF @code IS NULL BEGIN SET @P_Info = N'出库通知单不存在' RETURN END
    IF @st <> '0' BEGIN SET @P_Info = N'出库通知单已拆分' RETURN END
    BEGIN TRAN
    INSERT INTO dbo.OUTASSIT (id, cticketcode, coutasnid, cstatus, ccreateownercode, dcreatetime)
    VALUES (@aid, @code, @P_OUTASN_ID, '0', @P_UserNO, GETDATE())
    WHILE 1 = 1
    BEGIN
        SET @inv = NULL
        SELECT TOP 1 @dids = ids, @inv = cinvcode, @name = cinvname, @need = iquantity - ISNULL(MERGEQTY, 0)
        FROM dbo.OUTASN_D WHERE id = @P_OUTASN_ID AND ids > @dids ORDER BY ids
        IF @inv IS NULL BREAK
        WHILE @need > 0
        BEGIN
            SET @pos = NULL
            SELECT TOP 1 @pos = s.cpositioncode, @free = s.f - ISNULL(p.q, 0)
            FROM (SELECT cpositioncode, SUM(iqty - ISNULL(ioccupyqty, 0)) f FROM dbo.STOCK_CURRENT WHERE cinvcode = @inv GROUP BY cpositioncode) s
            LEFT JOIN (SELECT cpositioncode, SUM(inum) q FROM dbo.OUTASSIT_D WHERE id = @aid AND cinvcode = @inv GROUP BY cpositioncode) p
                ON p.cpositioncode = s.cpositioncode
            WHERE s.f - ISNULL(p.q, 0) > 0 ORDER BY s.cpositioncode
            IF @pos IS NULL
            BEGIN
                ROLLBACK
                SET @P_Info = N'物料' + @inv + N'库存不足'
                RETURN
            END
            IF @free > @need SET @free = @need
            INSERT INTO dbo.OUTASSIT_D (ids, id, cinvcode, cinvname, cpositioncode, inum, cstatus)
            VALUES (CONVERT(nvarchar(50), NEWID()), @aid, @inv, @name, @pos, @free, '0')
            SET @need = @need - @free
        END
    END
    UPDATE dbo.OUTASN SET cstatus = '1' WHERE id = @P_OUTASN_ID
    COMMIT
    SELECT @P_ReturnValue = 0, @P_Info = NULL
END
GO

-- Checks a pick of @pQty on notice line @pID: notice split, quantity with what is picked within the line's open quantity.
CREATE PROCEDURE dbo.Proc_Check_OutBill_DQty
    @pID nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pQty float = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @asn nvarchar(50), @open decimal(18,4), @done decimal(18,4)
    SELECT @asn = id, @open = iquantity - ISNULL(MERGEQTY, 0) FROM dbo.OUTASN_D WHERE ids = @pID
    SELECT @done = ISNULL(SUM(iquantity), 0) FROM dbo.OUTBILL_D WHERE asn_d_ids = @pID
    SET @pRetMsg = CASE
        WHEN @asn IS NULL THEN N'出库通知单明细不存在'
        WHEN NOT EXISTS (SELECT 1 FROM dbo.OUTASSIT WHERE coutasnid = @asn) THEN N'出库通知单未拆分'
        WHEN ISNULL(@pQty, 0) <= 0 THEN N'拣货数量必须大于0'
        WHEN @done + @pQty > @open THEN N'拣货数量超出通知单剩余数量' + CONVERT(nvarchar(30), CAST(@open - @done AS float)) END
    SET @pRetCode = CASE WHEN @pRetMsg IS NULL THEN 0 ELSE 1 END
END
GO

-- Saves a picked line into the notice's open bill (OUTBILL/_D/_D_SN, TEMP_OUTBILL_D) and occupies its stock row.
CREATE PROCEDURE dbo.Proc_Save_OutBill_D
    @P_Outasn_Code nvarchar(200) = NULL, @P_Outassit_Code nvarchar(200) = NULL, @P_Cpositioncode nvarchar(200) = NULL,
    @P_SN nvarchar(200) = NULL, @P_DateCode nvarchar(200) = NULL, @P_Cinvcode nvarchar(200) = NULL,
    @P_Qty decimal(18,4) = 0, @P_Line_Qty decimal(18,4) = 0, @P_iASNLine decimal(18,4) = 0, @P_UserNo nvarchar(200) = NULL,
    @P_Outasn_D_IDS nvarchar(200) = NULL, @P_ReservedFiled1 nvarchar(200) = NULL, @P_ReservedFiled2 nvarchar(200) = NULL,
    @errText nvarchar(200) = NULL OUTPUT, @P_return_Value nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @asn nvarchar(50), @dids nvarchar(50), @line int, @rc int, @sid nvarchar(50), @bill nvarchar(50),
            @ids nvarchar(50) = CONVERT(nvarchar(50), NEWID()), @q float = @P_Qty, @sn nvarchar(200) = NULLIF(@P_SN, '')
    SET @P_return_Value = '1'
    SELECT @asn = id FROM dbo.OUTASN WHERE cticketcode = @P_Outasn_Code
    SELECT TOP 1 @dids = ids, @line = lineid FROM dbo.OUTASN_D
    WHERE id = @asn AND cinvcode = @P_Cinvcode
      AND (ids = @P_Outasn_D_IDS OR ISNULL(@P_Outasn_D_IDS, '') = '' AND (lineid = @P_iASNLine OR @P_iASNLine = 0))
    ORDER BY CASE WHEN iquantity - ISNULL(MERGEQTY, 0) > ISNULL((SELECT SUM(b.iquantity) FROM dbo.OUTBILL_D b WHERE b.asn_d_ids = OUTASN_D.ids), 0) THEN 0 ELSE 1 END, lineid
    IF @dids IS NULL BEGIN SET @errText = N'出库通知单明细不存在' RETURN END
    EXEC dbo.Proc_Check_OutBill_DQty @dids, @P_UserNo, @q, NULL, @rc OUTPUT, @errText OUTPUT
    IF @rc <> 0 RETURN
    SELECT TOP 1 @sid = s.id FROM dbo.STOCK_CURRENT s
    WHERE s.cpositioncode = @P_Cpositioncode AND s.cinvcode = @P_Cinvcode AND s.iqty - ISNULL(s.ioccupyqty, 0) >= @P_Qty
      AND (@sn IS NULL OR EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN n WHERE n.stock_id = s.id AND n.sncode = @sn))
    ORDER BY s.createtime
    IF @sid IS NULL BEGIN SET @errText = N'库位可用库存不足' RETURN END
    BEGIN TRAN
    SELECT @bill = id FROM dbo.OUTBILL WHERE coutasnid = @asn AND cstatus = '0'
    IF @bill IS NULL
    BEGIN
        SET @bill = CONVERT(nvarchar(50), NEWID())
        INSERT INTO dbo.OUTBILL (id, cticketcode, coutasnid, cerpcode, otype, cstatus, ccreateownercode, dcreatetime, cclientcode, cclient, cso, worktype)
        SELECT @bill, cticketcode + '-' + CONVERT(nvarchar(10), (SELECT COUNT(1) + 1 FROM dbo.OUTBILL WHERE coutasnid = @asn)),
               id, cerpcode, itype, '0', @P_UserNo, GETDATE(), cclientcode, cclient, cso, worktype
        FROM dbo.OUTASN WHERE id = @asn
    END
    INSERT INTO dbo.OUTBILL_D (ids, id, lineid, outasndlineid, asn_d_ids, cstatus, cinvcode, cinvname, iquantity, line_qty, cinvbarcode,
                               cpositioncode, cposition, pallet_code, sourcecode, coutpersoncode, cdefine1, cdefine2)
    SELECT @ids, @bill, (SELECT ISNULL(MAX(lineid), 0) + 1 FROM dbo.OUTBILL_D WHERE id = @bill), @line, @dids, '0', s.cinvcode, s.cinvname, @P_Qty,
           NULLIF(@P_Line_Qty, 0), @sn, s.cpositioncode, s.cposition, s.palletcode, @P_Outassit_Code, @P_UserNo, s.id, @P_DateCode
    FROM dbo.STOCK_CURRENT s WHERE s.id = @sid
    IF @sn IS NOT NULL
        INSERT INTO dbo.OUTBILL_D_SN (ids, outbill_id, outbill_d_ids, sn_code, cinvcode, qty, datecode, createtime, createowner)
        VALUES (CONVERT(nvarchar(50), NEWID()), @bill, @ids, @sn, @P_Cinvcode, @P_Qty, @P_DateCode, GETDATE(), @P_UserNo)
    IF ISNULL(@P_Outassit_Code, '') <> ''
    BEGIN
        INSERT INTO dbo.TEMP_OUTBILL_D (ids, outassitcticketcode, cinvcode, cinvbarcode, cpositioncode, iquantity, cstatus, createtime, createowner)
        VALUES (@ids, @P_Outassit_Code, @P_Cinvcode, @sn, @P_Cpositioncode, @P_Qty, '2', GETDATE(), @P_UserNo)
        UPDATE dbo.OUTASSIT SET cstatus = '1' WHERE cticketcode = @P_Outassit_Code AND cstatus = '0'
    END
    UPDATE dbo.STOCK_CURRENT SET ioccupyqty = ISNULL(ioccupyqty, 0) + @P_Qty, lastupdatetime = GETDATE() WHERE id = @sid
    COMMIT
    SET @P_return_Value = '0'
END
GO

-- Deletes open bill lines @P_ids (comma list; of notice/task codes when given), releasing their stock; empty bills go.
CREATE PROCEDURE dbo.Proc_Delete_Outbill_D
    @P_AsnCode nvarchar(200) = NULL, @P_AssitCode nvarchar(200) = NULL, @P_ids nvarchar(200) = NULL, @P_UserNo nvarchar(200) = NULL,
    @errText nvarchar(200) = NULL OUTPUT, @P_return_Value nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    SELECT d.ids, d.id, d.cdefine1, d.iquantity INTO #d FROM dbo.OUTBILL_D d
    JOIN dbo.OUTBILL b ON b.id = d.id LEFT JOIN dbo.OUTASN a ON a.id = b.coutasnid
    WHERE b.cstatus = '0' AND CHARINDEX(',' + d.ids + ',', ',' + ISNULL(@P_ids, '') + ',') > 0
      AND (ISNULL(@P_AsnCode, '') = '' OR a.cticketcode = @P_AsnCode) AND (ISNULL(@P_AssitCode, '') = '' OR d.sourcecode = @P_AssitCode)
    IF NOT EXISTS (SELECT 1 FROM #d)
    BEGIN
        SELECT @P_return_Value = '1', @errText = N'没有可删除的出库单明细'
        RETURN
    END
    BEGIN TRAN
    UPDATE s SET ioccupyqty = CASE WHEN s.ioccupyqty > x.q THEN s.ioccupyqty - x.q ELSE 0 END, lastupdatetime = GETDATE()
    FROM dbo.STOCK_CURRENT s JOIN (SELECT cdefine1, SUM(iquantity) q FROM #d GROUP BY cdefine1) x ON x.cdefine1 = s.id
    DELETE FROM dbo.TEMP_OUTBILL_D WHERE ids IN (SELECT ids FROM #d)
    DELETE FROM dbo.OUTBILL_D_SN WHERE outbill_d_ids IN (SELECT ids FROM #d)
    DELETE FROM dbo.OUTBILL_D WHERE ids IN (SELECT ids FROM #d)
    DELETE b FROM dbo.OUTBILL b WHERE b.id IN (SELECT id FROM #d) AND NOT EXISTS (SELECT 1 FROM dbo.OUTBILL_D d WHERE d.id = b.id)
    COMMIT
    SELECT @P_return_Value = '0', @errText = NULL
END
GO

-- Deletes open bill @P_OutBill_Id with its lines and SNs and releases the stock they occupy.
CREATE PROCEDURE dbo.Proc_OutBill_Del
    @P_OutBill_Id varchar(50) = NULL, @P_UserNo varchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_ReturnMsg nvarchar(4000) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    SELECT @P_ReturnValue = 1, @P_ReturnMsg = N''
    IF NOT EXISTS (SELECT 1 FROM dbo.OUTBILL WHERE id = @P_OutBill_Id AND cstatus = '0')
    BEGIN
        SET @P_ReturnMsg = N'出库单不存在或已扣账'
        RETURN
    END
    BEGIN TRAN
    UPDATE s SET ioccupyqty = CASE WHEN s.ioccupyqty > x.q THEN s.ioccupyqty - x.q ELSE 0 END, lastupdatetime = GETDATE()
    FROM dbo.STOCK_CURRENT s
    JOIN (SELECT cdefine1, SUM(iquantity) q FROM dbo.OUTBILL_D WHERE id = @P_OutBill_Id GROUP BY cdefine1) x ON x.cdefine1 = s.id
    DELETE FROM dbo.TEMP_OUTBILL_D WHERE ids IN (SELECT ids FROM dbo.OUTBILL_D WHERE id = @P_OutBill_Id)
    DELETE FROM dbo.OUTBILL_D_SN WHERE outbill_id = @P_OutBill_Id
    DELETE FROM dbo.OUTBILL_D WHERE id = @P_OutBill_Id
    DELETE FROM dbo.OUTBILL WHERE id = @P_OutBill_Id
    COMMIT
    SET @P_ReturnValue = 0
END
GO

-- Ships an open bill: deducts stock and occupation and its SNs' quantities, drops emptied SNs and rows, marks bill/notice/task; errors to CHECKERRORMSG.
CREATE PROCEDURE dbo.Proc_DeliverAndOUTStockCurrent
    @P_OutBill_Id nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL, @P_Guid nvarchar(50) = NULL,
    @P_ReturnValue float = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @asn nvarchar(50), @msg nvarchar(2000)
    SELECT @asn = coutasnid FROM dbo.OUTBILL WHERE id = @P_OutBill_Id AND cstatus = '0'
    IF @asn IS NULL SET @msg = N'出库单不存在或已扣账'
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.OUTBILL_D WHERE id = @P_OutBill_Id) SET @msg = N'出库单没有明细'
    ELSE SELECT TOP 1 @msg = N'库存不足：' + x.cinvcode FROM (SELECT cdefine1, cinvcode, SUM(iquantity) q FROM dbo.OUTBILL_D
        WHERE id = @P_OutBill_Id GROUP BY cdefine1, cinvcode) x LEFT JOIN dbo.STOCK_CURRENT s ON s.id = x.cdefine1
        WHERE ISNULL(s.iqty, 0) < x.q
    IF @msg IS NOT NULL
    BEGIN
        INSERT INTO dbo.CHECKERRORMSG (guid, errormsg) VALUES (ISNULL(@P_Guid, ''), @msg)
        SET @P_ReturnValue = 1
        RETURN
    END
    BEGIN TRAN
    UPDATE s SET iqty = s.iqty - x.q, ioccupyqty = CASE WHEN s.ioccupyqty > x.q THEN s.ioccupyqty - x.q ELSE 0 END, lastupdatetime = GETDATE()
    FROM dbo.STOCK_CURRENT s
    JOIN (SELECT cdefine1, SUM(iquantity) q FROM dbo.OUTBILL_D WHERE id = @P_OutBill_Id GROUP BY cdefine1) x ON x.cdefine1 = s.id
    UPDATE n SET qty = ISNULL(n.qty, 0) - x.q FROM dbo.STOCK_CURRENT_SN n
    JOIN (SELECT sn_code, SUM(qty) q FROM dbo.OUTBILL_D_SN WHERE outbill_id = @P_OutBill_Id GROUP BY sn_code) x ON x.sn_code = n.sncode
    DELETE FROM dbo.STOCK_CURRENT_SN WHERE qty <= 0 AND sncode IN (SELECT sn_code FROM dbo.OUTBILL_D_SN WHERE outbill_id = @P_OutBill_Id)
    DELETE FROM dbo.STOCK_CURRENT WHERE iqty <= 0 AND id IN (SELECT cdefine1 FROM dbo.OUTBILL_D WHERE id = @P_OutBill_Id)
    UPDATE dbo.OUTBILL_D SET cstatus = '2', doutdate = GETDATE(), coutpersoncode = @P_UserNo WHERE id = @P_OutBill_Id
    UPDATE dbo.OUTBILL SET cstatus = '2', cauditperson = @P_UserNo, daudittime = GETDATE(), dindate = GETDATE() WHERE id = @P_OutBill_Id
    UPDATE dbo.OUTASN SET cstatus = CASE WHEN EXISTS (SELECT 1 FROM dbo.OUTASN_D d WHERE d.id = @asn
        AND d.iquantity - ISNULL(d.MERGEQTY, 0) > (SELECT ISNULL(SUM(b.iquantity), 0) FROM dbo.OUTBILL_D b WHERE b.asn_d_ids = d.ids AND b.cstatus = '2'))
        THEN '2' ELSE '3' END
    WHERE id = @asn
    UPDATE dbo.OUTASSIT SET cstatus = '2' WHERE coutasnid = @asn AND EXISTS (SELECT 1 FROM dbo.OUTASN WHERE id = @asn AND cstatus = '3')
    COMMIT
    SET @P_ReturnValue = 0
END
GO

-- Releases up to @pReleaseQty of part @pItemId (SN @pStorage) held by open bill @pId, cutting its lines; 1 done, 2 refused.
CREATE PROCEDURE dbo.PROC_RELEASE_STOCK_OCCUPANCY
    @pId nvarchar(200) = NULL, @pReleaseQty decimal(18,4) = 0, @pStorage nvarchar(200) = NULL, @pItemId nvarchar(200) = NULL,
    @pUserNo nvarchar(200) = NULL, @pRetMsg nvarchar(4000) = NULL OUTPUT, @pRetCode int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @rest decimal(18,4) = @pReleaseQty, @ids nvarchar(50), @sid nvarchar(50), @q decimal(18,4), @sn nvarchar(200) = NULLIF(@pStorage, '')
    SELECT @pRetCode = 2, @pRetMsg = CASE
        WHEN NOT EXISTS (SELECT 1 FROM dbo.OUTBILL WHERE id = @pId AND cstatus = '0') THEN N'出库任务单不存在或已扣账'
        WHEN ISNULL(@pReleaseQty, 0) <= 0 THEN N'释放数量必须大于0'
        WHEN NOT EXISTS (SELECT 1 FROM dbo.OUTBILL_D d WHERE d.id = @pId AND d.cinvcode = @pItemId
            AND (@sn IS NULL OR EXISTS (SELECT 1 FROM dbo.OUTBILL_D_SN n WHERE n.outbill_d_ids = d.ids AND n.sn_code = @sn)))
            THEN N'没有可释放的占用' END
    IF @pRetMsg IS NOT NULL RETURN
    BEGIN TRAN
    WHILE @rest > 0
    BEGIN
        SET @ids = NULL
        SELECT TOP 1 @ids = d.ids, @sid = d.cdefine1, @q = d.iquantity FROM dbo.OUTBILL_D d WHERE d.id = @pId AND d.cinvcode = @pItemId
            AND (@sn IS NULL OR EXISTS (SELECT 1 FROM dbo.OUTBILL_D_SN n WHERE n.outbill_d_ids = d.ids AND n.sn_code = @sn))
        ORDER BY d.lineid DESC
        IF @ids IS NULL BREAK
        IF @q > @rest SET @q = @rest
        UPDATE dbo.STOCK_CURRENT SET ioccupyqty = CASE WHEN ioccupyqty > @q THEN ioccupyqty - @q ELSE 0 END, lastupdatetime = GETDATE() WHERE id = @sid
        UPDATE dbo.OUTBILL_D SET iquantity = iquantity - @q WHERE ids = @ids
        UPDATE dbo.TEMP_OUTBILL_D SET iquantity = iquantity - @q WHERE ids = @ids
        IF @sn IS NOT NULL DELETE FROM dbo.OUTBILL_D_SN WHERE outbill_d_ids = @ids AND sn_code = @sn
        DELETE FROM dbo.TEMP_OUTBILL_D WHERE ids = @ids AND iquantity <= 0
        DELETE FROM dbo.OUTBILL_D_SN WHERE outbill_d_ids = @ids AND EXISTS (SELECT 1 FROM dbo.OUTBILL_D WHERE ids = @ids AND iquantity <= 0)
        DELETE FROM dbo.OUTBILL_D WHERE ids = @ids AND iquantity <= 0
        SET @rest = @rest - @q
        IF @sn IS NOT NULL BREAK
    END
    COMMIT
    SELECT @pRetCode = 1, @pRetMsg = NULL
END
GO

-- Logs for OA (BASE_INTERFACELOG) that the shipped outbound task of pallet @P_PalletCode is complete.
CREATE PROCEDURE dbo.Proc_OutBillHandBack
    @P_LineId varchar(10) = NULL, @P_SiteId varchar(10) = NULL, @P_Type varchar(10) = NULL, @P_AreaId varchar(10) = NULL,
    @P_PalletCode varchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_INFOTEXT nvarchar(2000) = NULL OUTPUT, @P_ReturnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @code nvarchar(50), @erp nvarchar(50)
    SELECT TOP 1 @code = b.cticketcode, @erp = b.cerpcode FROM dbo.OUTBILL b
    WHERE b.cstatus IN ('2', '3') AND (b.palletcode = @P_PalletCode OR EXISTS (SELECT 1 FROM dbo.OUTBILL_D d WHERE d.id = b.id AND d.pallet_code = @P_PalletCode))
    ORDER BY b.daudittime DESC
    IF @code IS NULL
    BEGIN
        SELECT @P_ReturnValue = 1, @P_INFOTEXT = N'托盘' + ISNULL(@P_PalletCode, '') + N'没有已出库的任务单'
        RETURN
    END
    INSERT INTO dbo.BASE_INTERFACELOG (ID, TICKETCODE, ERPCODE, TYPEID, TYPENAME, METHODNAME, CREATEDATE, CREATEOWNER, REMARK)
    VALUES (CONVERT(nvarchar(50), NEWID()), @code, @erp, @P_Type, N'OA', N'Proc_OutBillHandBack', GETDATE(), @P_UserNo,
            N'line ' + ISNULL(@P_LineId, '') + N' site ' + ISNULL(@P_SiteId, '') + N' area ' + ISNULL(@P_AreaId, '') + N' pallet ' + @P_PalletCode)
    SELECT @P_ReturnValue = 0, @P_INFOTEXT = N''
END
GO

-- Moves @P_QTY of a part from new notice @P_BZ (MERGEQTY, merge_id) into merged notice @P_Merge_ID, made on first use.
CREATE PROCEDURE dbo.Proc_Merge_Delivery
    @P_Merge_ID nvarchar(200) = NULL, @P_BZ nvarchar(200) = NULL, @P_CinvCode nvarchar(200) = NULL, @P_QTY decimal(18,4) = 0,
    @P_UserNo nvarchar(200) = NULL, @errText nvarchar(1000) = NULL OUTPUT, @P_return_Value nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @free decimal(18,4), @grp nvarchar(50), @rest decimal(18,4) = @P_QTY, @ids nvarchar(50), @q decimal(18,4)
    SELECT @grp = ISNULL(merge_id, @P_Merge_ID) FROM dbo.OUTASN WHERE id = @P_BZ AND cstatus = '0' AND ISNULL(is_merge, 0) = 0
    SELECT @free = SUM(iquantity - ISNULL(MERGEQTY, 0)) FROM dbo.OUTASN_D WHERE id = @P_BZ AND cinvcode = @P_CinvCode
    SELECT @P_return_Value = '1', @errText = CASE
        WHEN @grp IS NULL OR @free IS NULL THEN N'通知单不能合并或没有该物料'
        WHEN @grp <> @P_Merge_ID THEN N'通知单已合并到' + @grp
        WHEN EXISTS (SELECT 1 FROM dbo.OUTASN WHERE id = @P_Merge_ID AND (ISNULL(is_merge, 0) <> 1 OR cstatus <> '0')) THEN N'合并单不能再合并'
        WHEN ISNULL(@P_QTY, 0) <= 0 OR @P_QTY > @free THEN N'合并数量超出通知单剩余数量' END
    IF @errText IS NOT NULL RETURN
    BEGIN TRAN
    IF NOT EXISTS (SELECT 1 FROM dbo.OUTASN WHERE id = @P_Merge_ID)
        INSERT INTO dbo.OUTASN (id, cticketcode, itype, cstatus, cso, cclientcode, cclient, is_merge, merge_id, worktype, ccreateownercode, dcreatetime)
        SELECT @P_Merge_ID, dbo.Fun_CreateNo('OUTASN'), itype, '0', cso, cclientcode, cclient, 1, @P_Merge_ID, worktype, @P_UserNo, GETDATE()
        FROM dbo.OUTASN WHERE id = @P_BZ
    WHILE @rest > 0
    BEGIN
        SELECT TOP 1 @ids = ids, @q = iquantity - ISNULL(MERGEQTY, 0) FROM dbo.OUTASN_D
        WHERE id = @P_BZ AND cinvcode = @P_CinvCode AND iquantity - ISNULL(MERGEQTY, 0) > 0 ORDER BY lineid
        IF @q > @rest SET @q = @rest
        UPDATE dbo.OUTASN_D SET MERGEQTY = ISNULL(MERGEQTY, 0) + @q WHERE ids = @ids
        SET @rest = @rest - @q
    END
    UPDATE dbo.OUTASN_D SET iquantity = iquantity + @P_QTY WHERE id = @P_Merge_ID AND cinvcode = @P_CinvCode
    IF @@ROWCOUNT = 0
        INSERT INTO dbo.OUTASN_D (ids, id, lineid, cstatus, cinvcode, cinvname, iquantity)
        SELECT TOP 1 CONVERT(nvarchar(50), NEWID()), @P_Merge_ID, (SELECT COUNT(1) + 1 FROM dbo.OUTASN_D WHERE id = @P_Merge_ID),
               '0', cinvcode, cinvname, @P_QTY FROM dbo.OUTASN_D WHERE id = @P_BZ AND cinvcode = @P_CinvCode
    UPDATE dbo.OUTASN SET merge_id = @P_Merge_ID WHERE id = @P_BZ
    COMMIT
    SELECT @P_return_Value = '0', @errText = NULL
END
GO

-- Cancels a new merged notice: its sources get their merged quantities back and it is deleted.
CREATE PROCEDURE dbo.PRC_Cancel_MergeAsn
    @P_ASNOUT_ID varchar(50) = NULL, @P_UserNo varchar(100) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT varchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = CASE
        WHEN NOT EXISTS (SELECT 1 FROM dbo.OUTASN WHERE id = @P_ASNOUT_ID AND is_merge = 1) THEN N'不是合并出库通知单'
        WHEN EXISTS (SELECT 1 FROM dbo.OUTASN WHERE id = @P_ASNOUT_ID AND cstatus <> '0') THEN N'合并单已拆分，不能取消' END
    IF @P_INFOTEXT IS NOT NULL RETURN
    BEGIN TRAN
    UPDATE dbo.OUTASN_D SET MERGEQTY = 0 WHERE id IN (SELECT id FROM dbo.OUTASN WHERE merge_id = @P_ASNOUT_ID AND id <> @P_ASNOUT_ID)
    UPDATE dbo.OUTASN SET merge_id = NULL WHERE merge_id = @P_ASNOUT_ID AND id <> @P_ASNOUT_ID
    DELETE FROM dbo.OUTASN_D WHERE id = @P_ASNOUT_ID
    DELETE FROM dbo.OUTASN WHERE id = @P_ASNOUT_ID
    COMMIT
    SET @P_ReturnValue = 0
END
GO

-- Opens change order @pID (OUTASN_CHANGE/_D) for a notice at its current quantities, or saves its memo while new.
CREATE PROCEDURE dbo.proc_save_outchangeByAsn
    @pID nvarchar(50) = NULL, @pOutAsnCticketCode nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pMemo nvarchar(50) = NULL,
    @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @asn nvarchar(50), @st nvarchar(10)
    SELECT @asn = id, @st = cstatus FROM dbo.OUTASN WHERE cticketcode = @pOutAsnCticketCode
    SET @pRetCode = 1
    IF EXISTS (SELECT 1 FROM dbo.OUTASN_CHANGE WHERE id = @pID)
    BEGIN
        IF NOT EXISTS (SELECT 1 FROM dbo.OUTASN_CHANGE WHERE id = @pID AND coutasnid = @asn) BEGIN SET @pRetMsg = N'变更单与出库通知单不符' RETURN END
        UPDATE dbo.OUTASN_CHANGE SET cmemo = @pMemo WHERE id = @pID AND cstatus = '0'
        IF @@ROWCOUNT = 0 BEGIN SET @pRetMsg = N'变更单已执行' RETURN END
    END
    ELSE
    BEGIN
        SET @pRetMsg = CASE
            WHEN ISNULL(@pID, '') = '' OR @asn IS NULL THEN N'出库通知单不存在'
            WHEN @st NOT IN ('0', '1', '2') THEN N'出库通知单已完成，不能变更'
            WHEN EXISTS (SELECT 1 FROM dbo.OUTASN_CHANGE WHERE coutasnid = @asn AND cstatus IN ('0', '1')) THEN N'出库通知单已有未执行的变更单' END
        IF @pRetMsg IS NOT NULL RETURN
        INSERT INTO dbo.OUTASN_CHANGE (id, coutasnid, cstatus, cmemo, ccreateownercode, dcreatetime)
        VALUES (@pID, @asn, '0', @pMemo, @pUserNo, GETDATE())
        INSERT INTO dbo.OUTASN_CHANGE_D (ids, id, asn_d_ids, cinvcode, iquantity, ichangeqty)
        SELECT CONVERT(nvarchar(50), NEWID()), @pID, ids, cinvcode, iquantity, iquantity FROM dbo.OUTASN_D WHERE id = @asn
    END
    SET @pRetCode = 0
END
GO

-- Carries out change order @pID on the notice lines, none below what is picked or merged; a shipping notice is then
-- shipped in part ('2') or in full ('3').
CREATE PROCEDURE dbo.proc_deal_outasnchangeByAsn
    @pID nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    SET @pRetCode = 1
    IF NOT EXISTS (SELECT 1 FROM dbo.OUTASN_CHANGE WHERE id = @pID AND cstatus IN ('0', '1')) BEGIN SET @pRetMsg = N'变更单不存在或已执行' RETURN END
    SELECT TOP 1 @pRetMsg = N'物料' + c.cinvcode + N'变更数量小于已拣货数量' FROM dbo.OUTASN_CHANGE_D c JOIN dbo.OUTASN_D d ON d.ids = c.asn_d_ids
    WHERE c.id = @pID AND c.ichangeqty < ISNULL(d.MERGEQTY, 0) + (SELECT ISNULL(SUM(b.iquantity), 0) FROM dbo.OUTBILL_D b WHERE b.asn_d_ids = d.ids)
    IF @pRetMsg IS NOT NULL RETURN
    BEGIN TRAN
    UPDATE d SET iquantity = c.ichangeqty FROM dbo.OUTASN_D d JOIN dbo.OUTASN_CHANGE_D c ON c.asn_d_ids = d.ids WHERE c.id = @pID
    UPDATE dbo.OUTASN_CHANGE SET cstatus = '2', cauditperson = @pUserNo, daudittime = GETDATE() WHERE id = @pID
    UPDATE a SET cstatus = CASE WHEN EXISTS (SELECT 1 FROM dbo.OUTASN_D d WHERE d.id = a.id
        AND d.iquantity - ISNULL(d.MERGEQTY, 0) > (SELECT ISNULL(SUM(b.iquantity), 0) FROM dbo.OUTBILL_D b WHERE b.asn_d_ids = d.ids AND b.cstatus = '2'))
        THEN '2' ELSE '3' END
    FROM dbo.OUTASN a JOIN dbo.OUTASN_CHANGE c ON c.coutasnid = a.id WHERE c.id = @pID AND a.cstatus IN ('2', '3')
    COMMIT
    SET @pRetCode = 0
END
GO

-- Deletes new change order @pID with its lines.
CREATE PROCEDURE dbo.proc_del_outchangeByAsn
    @pID nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @pRetCode = 1
    IF NOT EXISTS (SELECT 1 FROM dbo.OUTASN_CHANGE WHERE id = @pID AND cstatus = '0') BEGIN SET @pRetMsg = N'变更单不存在或已审核' RETURN END
    DELETE FROM dbo.OUTASN_CHANGE_D WHERE id = @pID
    DELETE FROM dbo.OUTASN_CHANGE WHERE id = @pID
    SET @pRetCode = 0
END
GO

-- Deletes line @pID of a new change order.
CREATE PROCEDURE dbo.proc_del_outchangeByAsn_detial
    @pID nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @pRetCode = 1
    IF NOT EXISTS (SELECT 1 FROM dbo.OUTASN_CHANGE_D d JOIN dbo.OUTASN_CHANGE c ON c.id = d.id WHERE d.ids = @pID AND c.cstatus = '0')
    BEGIN
        SET @pRetMsg = N'变更明细不存在或变更单已审核'
        RETURN
    END
    DELETE FROM dbo.OUTASN_CHANGE_D WHERE ids = @pID
    SET @pRetCode = 0
END
GO
