-- 15_stocktake.sql: stock adjustments and stocktaking (J17).
-- STOCK_CURRENT_ADJUST.cstatus: '0' new, '1' reviewed (applied to stock).
-- STOCK_CHECKBILL.cstatus: '0' new, '1' counting, '2' counted, '3' counting ended (book balances kept), '4' differences posted.
-- STOCK_CHECKBILL_D: iqty book quantity, checkqty counted quantity, cstatus '0' to count, '1' counted.

-- Stock of part @inv on location @pos (pallet @pallet, serial @sn when given: that serial's quantity).
CREATE FUNCTION dbo.Fun_GetStockQty (@pos nvarchar(50), @inv nvarchar(50), @pallet nvarchar(50), @sn nvarchar(100))
RETURNS decimal(18,4)
AS
BEGIN
    IF ISNULL(@sn, '') <> ''
        RETURN ISNULL((SELECT SUM(n.qty) FROM dbo.STOCK_CURRENT s JOIN dbo.STOCK_CURRENT_SN n ON n.stock_id = s.id
                       WHERE s.cpositioncode = @pos AND s.cinvcode = @inv AND n.sncode = @sn), 0)
    RETURN ISNULL((SELECT SUM(iqty) FROM dbo.STOCK_CURRENT
                   WHERE cpositioncode = @pos AND cinvcode = @inv AND (ISNULL(@pallet, '') = '' OR palletcode = @pallet)), 0)
END
GO

-- 'OK' when action @flag ('1' edit or delete, '2' review) may be done on stock adjustment @id, else the reason.
CREATE FUNCTION dbo.Fun_IsAllowAction (@id nvarchar(50), @flag nvarchar(10))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @st nvarchar(10)
    SELECT @st = ISNULL(cstatus, '0') FROM dbo.STOCK_CURRENT_ADJUST WHERE id = @id
    IF @st IS NULL RETURN N'调整单不存在'
    IF @st <> '0' RETURN N'调整单已审核，不能操作'
    IF @flag = '2' AND NOT EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_ADJUST_D WHERE id = @id) RETURN N'调整单没有明细，不能审核'
    RETURN 'OK'
END
GO

-- 'OK' when the book quantity of the line of stocktake @ID for part @inv on @pos (pallet @pallet) still equals the stock, else the reason.
CREATE FUNCTION dbo.Fun_IsSameWithStock (@ID nvarchar(50), @inv nvarchar(50), @pos nvarchar(50), @pallet nvarchar(50))
RETURNS nvarchar(200)
AS
BEGIN
    DECLARE @book decimal(18,4)
    SELECT @book = SUM(iqty) FROM dbo.STOCK_CHECKBILL_D
    WHERE id = @ID AND cinvcode = @inv AND cpositioncode = @pos AND (ISNULL(@pallet, '') = '' OR palletcode = @pallet)
    IF @book IS NULL RETURN N'盘点单没有该储位品项'
    IF @book <> dbo.Fun_GetStockQty(@pos, @inv, @pallet, '') RETURN N'储位[' + @pos + N']品项[' + @inv + N']库存已变化'
    RETURN 'OK'
END
GO

-- Changes the stock of part @inv on @pos by @diff (serial @sn with it when given): a gain goes to the row holding
-- the serial, else the first row, else a new row; a loss comes off the free quantity; emptied rows and serials go.
CREATE PROCEDURE dbo.Prc_Stock_ChangeQty
    @pos nvarchar(50), @inv nvarchar(50), @sn nvarchar(100), @diff decimal(18,4), @user nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @id nvarchar(50), @q decimal(18,4), @d decimal(18,4) = @diff
    IF ISNULL(@sn, '') <> '' AND dbo.Fun_GetStockQty(@pos, @inv, '', @sn) + @diff < 0
        RAISERROR(N'储位[%s]品项[%s]序列号[%s]数量不足', 16, 1, @pos, @inv, @sn)
    IF @diff > 0
    BEGIN
        SELECT TOP 1 @id = s.id FROM dbo.STOCK_CURRENT s WHERE s.cpositioncode = @pos AND s.cinvcode = @inv
        ORDER BY CASE WHEN EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN n WHERE n.stock_id = s.id AND n.sncode = @sn) THEN 0 ELSE 1 END, s.id
        IF @id IS NULL
        BEGIN
            SET @id = CONVERT(nvarchar(50), NEWID())
            INSERT INTO dbo.STOCK_CURRENT (id, cstatus, cwarehousecode, cwarehouse, cpositioncode, cposition, cinvcode, cinvname, iqty,
                                           ioccupyqty, createtime, lastupdatetime)
            SELECT @id, '0', w.cwareid, w.cwarename, c.cpositioncode, c.cposition, @inv, (SELECT TOP 1 cpartname FROM dbo.BASE_PART WHERE cpartnumber = @inv),
                   0, 0, GETDATE(), GETDATE()
            FROM dbo.BASE_CARGOSPACE c LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid WHERE c.cpositioncode = @pos
            IF @@ROWCOUNT = 0 RAISERROR(N'储位[%s]不存在', 16, 1, @pos)
        END
        UPDATE dbo.STOCK_CURRENT SET iqty = iqty + @diff, lastupdatetime = GETDATE() WHERE id = @id
    END
    WHILE @d < 0
    BEGIN
        SET @id = NULL
        SELECT TOP 1 @id = s.id, @q = s.iqty - ISNULL(s.ioccupyqty, 0) FROM dbo.STOCK_CURRENT s
        WHERE s.cpositioncode = @pos AND s.cinvcode = @inv AND s.iqty - ISNULL(s.ioccupyqty, 0) > 0
        ORDER BY CASE WHEN EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN n WHERE n.stock_id = s.id AND n.sncode = @sn) THEN 0 ELSE 1 END, s.id
        IF @id IS NULL RAISERROR(N'储位[%s]品项[%s]可用库存不足', 16, 1, @pos, @inv)
        IF @q > -@d SET @q = -@d
        UPDATE dbo.STOCK_CURRENT SET iqty = iqty - @q, lastupdatetime = GETDATE() WHERE id = @id
        SET @d = @d + @q
    END
    IF ISNULL(@sn, '') <> ''
    BEGIN
        UPDATE dbo.STOCK_CURRENT_SN SET qty = qty + @diff
        WHERE sncode = @sn AND stock_id IN (SELECT id FROM dbo.STOCK_CURRENT WHERE cpositioncode = @pos AND cinvcode = @inv)
        IF @@ROWCOUNT = 0 AND @diff > 0
            INSERT INTO dbo.STOCK_CURRENT_SN (ids, stock_id, sncode, qty, islock, createtime, createowner)
            VALUES (CONVERT(nvarchar(50), NEWID()), @id, @sn, @diff, '0', GETDATE(), @user)
        DELETE FROM dbo.STOCK_CURRENT_SN WHERE sncode = @sn AND qty <= 0
    END
    DELETE FROM dbo.STOCK_CURRENT_SN WHERE stock_id IN (SELECT id FROM dbo.STOCK_CURRENT WHERE cpositioncode = @pos AND cinvcode = @inv AND iqty <= 0)
    DELETE FROM dbo.STOCK_CURRENT WHERE cpositioncode = @pos AND cinvcode = @inv AND iqty <= 0
END
GO

-- Reviews new stock adjustment @P_ID: while each line's original quantity still equals the stock, sets the stock to the
-- new quantity and marks the adjustment reviewed. '0', or '1' and the reason.
CREATE PROCEDURE dbo.Proc_ReviewStockAdjust
    @P_ID nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_Error_Value nvarchar(500) = NULL OUTPUT, @P_Return_Value nvarchar(50) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @pos nvarchar(50), @inv nvarchar(50), @sn nvarchar(100), @diff decimal(18,4)
    SELECT @P_Return_Value = '1', @P_Error_Value = dbo.Fun_IsAllowAction(@P_ID, '2')
    IF @P_Error_Value = 'OK'
        SELECT @P_Error_Value = N''
    IF @P_Error_Value = N''
        SELECT TOP 1 @P_Error_Value = N'储位[' + cpositioncode + N']品项[' + cinvcode + N']库存已变化，请重新调整'
        FROM dbo.STOCK_CURRENT_ADJUST_D
        WHERE id = @P_ID AND ISNULL(oriqty, 0) <> dbo.Fun_GetStockQty(cpositioncode, cinvcode, '', sncode)
    IF @P_Error_Value <> N'' RETURN
    DECLARE c CURSOR LOCAL FOR
        SELECT cpositioncode, cinvcode, sncode, ISNULL(newqty, 0) - ISNULL(oriqty, 0) FROM dbo.STOCK_CURRENT_ADJUST_D
        WHERE id = @P_ID AND ISNULL(newqty, 0) <> ISNULL(oriqty, 0)
    BEGIN TRY
        BEGIN TRAN
        OPEN c
        FETCH NEXT FROM c INTO @pos, @inv, @sn, @diff
        WHILE @@FETCH_STATUS = 0
        BEGIN
            EXEC dbo.Prc_Stock_ChangeQty @pos, @inv, @sn, @diff, @P_UserNo
            FETCH NEXT FROM c INTO @pos, @inv, @sn, @diff
        END
        CLOSE c
        UPDATE dbo.STOCK_CURRENT_ADJUST SET cstatus = '1', reviewuser = @P_UserNo, reviewtime = GETDATE(),
               lastupdateuser = @P_UserNo, lastupdatetime = GETDATE()
        WHERE id = @P_ID
        COMMIT
        SET @P_Return_Value = '0'
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK
        SET @P_Error_Value = ERROR_MESSAGE()
    END CATCH
END
GO

-- Saves counted quantity @P_Qty (@P_BZ '1': added to the count so far) on line @P_Check_IDS of open stocktake @P_Check_Code,
-- or on its line for @P_Cpositon/@P_CinvCode, made when missing; the line gets status @P_Status ('1' when empty) and memo @P_Memo.
CREATE PROCEDURE dbo.Proc_Save_CheckedBill
    @P_Check_Code nvarchar(100) = NULL, @P_Check_IDS nvarchar(50) = NULL, @P_Status nvarchar(50) = NULL, @P_BZ nvarchar(50) = NULL,
    @P_Cpositon nvarchar(50) = NULL, @P_CinvCode nvarchar(50) = NULL, @P_Qty decimal(18,4) = 0, @P_Memo nvarchar(200) = NULL,
    @P_UserNo nvarchar(50) = NULL, @errText nvarchar(200) = NULL OUTPUT, @P_return_Value nvarchar(20) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @id nvarchar(50), @st nvarchar(10), @ids nvarchar(50), @pos nvarchar(50), @inv nvarchar(50)
    SELECT @P_return_Value = '1', @errText = N''
    SELECT @id = id, @st = ISNULL(cstatus, '0') FROM dbo.STOCK_CHECKBILL WHERE cticketcode = @P_Check_Code
    SELECT TOP 1 @ids = ids, @pos = cpositioncode, @inv = cinvcode FROM dbo.STOCK_CHECKBILL_D
    WHERE id = @id AND (ids = @P_Check_IDS OR ISNULL(@P_Check_IDS, '') = '' AND cpositioncode = @P_Cpositon AND cinvcode = @P_CinvCode)
    IF @id IS NULL SET @errText = N'盘点单[' + ISNULL(@P_Check_Code, '') + N']不存在'
    ELSE IF @st NOT IN ('0', '1', '2') SET @errText = N'盘点单已结束，不能盘点'
    ELSE IF ISNULL(@P_Qty, -1) < 0 SET @errText = N'盘点数量不能小于0'
    ELSE IF @ids IS NULL AND ISNULL(@P_Check_IDS, '') <> '' SET @errText = N'盘点明细不存在'
    ELSE IF @ids IS NOT NULL AND (ISNULL(@P_Cpositon, '') NOT IN ('', @pos) OR ISNULL(@P_CinvCode, '') NOT IN ('', @inv))
        SET @errText = N'储位或品项与盘点明细不符'
    ELSE IF @ids IS NULL AND NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @P_Cpositon)
        SET @errText = N'储位[' + ISNULL(@P_Cpositon, '') + N']不存在'
    ELSE IF @ids IS NULL AND NOT EXISTS (SELECT 1 FROM dbo.BASE_PART WHERE cpartnumber = @P_CinvCode)
        SET @errText = N'品项[' + ISNULL(@P_CinvCode, '') + N']不存在'
    IF @errText <> N'' RETURN
    IF @ids IS NULL
    BEGIN
        SET @ids = CONVERT(nvarchar(50), NEWID())
        INSERT INTO dbo.STOCK_CHECKBILL_D (ids, id, cpositioncode, cposition, cinvcode, cinvname, iqty, checkqty, cstatus, asrs_status,
                                           createowner, createtime)
        SELECT @ids, @id, @P_Cpositon, c.cposition, @P_CinvCode, (SELECT TOP 1 cpartname FROM dbo.BASE_PART WHERE cpartnumber = @P_CinvCode),
               dbo.Fun_GetStockQty(@P_Cpositon, @P_CinvCode, '', ''), 0, '0', 0, @P_UserNo, GETDATE()
        FROM dbo.BASE_CARGOSPACE c WHERE c.cpositioncode = @P_Cpositon
    END
    UPDATE dbo.STOCK_CHECKBILL_D SET checkqty = CASE WHEN @P_BZ = '1' THEN ISNULL(checkqty, 0) + @P_Qty ELSE @P_Qty END,
           cstatus = ISNULL(NULLIF(@P_Status, ''), '1'), cmemo = @P_Memo
    WHERE ids = @ids
    SET @P_return_Value = '0'
END
GO

-- Sets the status of stocktake @P_ID from its lines: '0' none counted, '1' some, '2' all. '0', or '1' and the reason.
CREATE PROCEDURE dbo.Proc_UpdateCheckBillStatus
    @P_ID nvarchar(50) = NULL, @P_Error_Value nvarchar(500) = NULL OUTPUT, @P_Return_Value nvarchar(50) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @st nvarchar(10)
    SELECT @P_Return_Value = '1', @P_Error_Value = N''
    SELECT @st = ISNULL(cstatus, '0') FROM dbo.STOCK_CHECKBILL WHERE id = @P_ID
    IF @st IS NULL SET @P_Error_Value = N'盘点单不存在'
    ELSE IF @st NOT IN ('0', '1', '2') SET @P_Error_Value = N'盘点单已结束，不能修改状态'
    IF @P_Error_Value <> N'' RETURN
    UPDATE dbo.STOCK_CHECKBILL
    SET cstatus = CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.STOCK_CHECKBILL_D WHERE id = @P_ID AND cstatus = '1') THEN '0'
                       WHEN EXISTS (SELECT 1 FROM dbo.STOCK_CHECKBILL_D WHERE id = @P_ID AND ISNULL(cstatus, '0') <> '1') THEN '1'
                       ELSE '2' END,
        lastupdatetime = GETDATE()
    WHERE id = @P_ID
    SET @P_Return_Value = '0'
END
GO

-- Ends the counting of fully counted stocktake @pPlanId: each line keeps the stock of its location and part as its book
-- quantity, and the stocktake becomes '3'. 0, or 1 and the reason.
CREATE PROCEDURE dbo.Proc_Inventory_TurnOver
    @pPlanId nvarchar(50) = NULL, @pUserNo nvarchar(50) = NULL, @pReserveField1 nvarchar(50) = NULL, @pReserveField2 nvarchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @st nvarchar(10)
    SELECT @pRetCode = 1, @pRetMsg = N''
    SELECT @st = ISNULL(cstatus, '0') FROM dbo.STOCK_CHECKBILL WHERE id = @pPlanId
    IF @st IS NULL SET @pRetMsg = N'盘点单不存在'
    ELSE IF @st <> '2' SET @pRetMsg = N'盘点单未盘点完成或已结束，不能结束盘点'
    IF @pRetMsg <> N'' RETURN
    BEGIN TRAN
    UPDATE dbo.STOCK_CHECKBILL_D SET iqty = dbo.Fun_GetStockQty(cpositioncode, cinvcode, palletcode, sncode) WHERE id = @pPlanId
    UPDATE dbo.STOCK_CHECKBILL SET cstatus = '3', lastupdateuser = @pUserNo, lastupdatetime = GETDATE() WHERE id = @pPlanId
    COMMIT
    SET @pRetCode = 0
END
GO

-- Posts the differences (counted less book quantity) of ended stocktake @pID (id or number) into the stock and closes it ('4').
-- 0, or -1 and the reason.
CREATE PROCEDURE dbo.proc_inventory_turnin
    @pID varchar(50) = NULL, @pUserNo varchar(50) = NULL, @pReserveField1 varchar(50) = NULL, @pReserveField2 varchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(4000) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @id nvarchar(50), @st nvarchar(10), @pos nvarchar(50), @inv nvarchar(50), @sn nvarchar(100), @diff decimal(18,4)
    SELECT @pRetCode = -1, @pRetMsg = N''
    SELECT @id = id, @st = ISNULL(cstatus, '0') FROM dbo.STOCK_CHECKBILL WHERE @pID IN (id, cticketcode)
    IF @st IS NULL SET @pRetMsg = N'盘点单不存在'
    ELSE IF @st <> '3' SET @pRetMsg = N'盘点单未结束盘点或已过账，不能过账'
    IF @pRetMsg <> N'' RETURN
    DECLARE c CURSOR LOCAL FOR
        SELECT cpositioncode, cinvcode, sncode, ISNULL(checkqty, 0) - ISNULL(iqty, 0) FROM dbo.STOCK_CHECKBILL_D
        WHERE id = @id AND ISNULL(checkqty, 0) <> ISNULL(iqty, 0)
    BEGIN TRY
        BEGIN TRAN
        OPEN c
        FETCH NEXT FROM c INTO @pos, @inv, @sn, @diff
        WHILE @@FETCH_STATUS = 0
        BEGIN
            EXEC dbo.Prc_Stock_ChangeQty @pos, @inv, @sn, @diff, @pUserNo
            FETCH NEXT FROM c INTO @pos, @inv, @sn, @diff
        END
        CLOSE c
        UPDATE dbo.STOCK_CHECKBILL SET cstatus = '4', cauditperson = @pUserNo, daudittime = GETDATE(), lastupdateuser = @pUserNo,
               lastupdatetime = GETDATE()
        WHERE id = @id
        COMMIT
        SET @pRetCode = 0
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK
        SET @pRetMsg = ERROR_MESSAGE()
    END CATCH
END
GO

-- Old entry of proc_inventory_turnin: posts the differences of stocktake @pID the same way.
CREATE PROCEDURE dbo.Proc_Old_Inventory_Turnin
    @pID varchar(50) = NULL, @pUserNo varchar(50) = NULL, @pReserveField1 varchar(50) = NULL, @pReserveField2 varchar(50) = NULL,
    @pRetCode int = NULL OUTPUT, @pRetMsg nvarchar(4000) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    EXEC dbo.proc_inventory_turnin @pID, @pUserNo, @pReserveField1, @pReserveField2, @pRetCode OUTPUT, @pRetMsg OUTPUT
END
GO
