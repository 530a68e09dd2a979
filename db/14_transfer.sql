-- 14_transfer.sql: stock transfers (J15). Statuses: see ALLOCATE / ALLOCATE_D in 01_tables.sql.
-- A line's open quantity is iquantity less its scans; while its transfer is locked ('1') that open
-- quantity is held in STOCK_CURRENT.ioccupyqty of the line's stock row.
-- Base procedures answer code 0 = done, 1 = refused (with the reason); New procedures set every output.

-- Moves @qty of part @inv (date code @dc, serial @sn when given) from location @from to @to:
-- @occFrom leaves the source row's occupation, @occTo joins the target row's; an emptied row goes.
CREATE PROCEDURE dbo.Prc_Allo_MoveStock
    @inv nvarchar(50), @dc nvarchar(50), @from nvarchar(50), @to nvarchar(50), @sn nvarchar(100),
    @qty decimal(18,4), @occFrom decimal(18,4), @occTo decimal(18,4)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @src nvarchar(50), @dst nvarchar(50)
    SELECT @src = id FROM dbo.STOCK_CURRENT WHERE cpositioncode = @from AND cinvcode = @inv AND ISNULL(cdatecode, '') = ISNULL(@dc, '')
    SELECT @dst = id FROM dbo.STOCK_CURRENT WHERE cpositioncode = @to AND cinvcode = @inv AND ISNULL(cdatecode, '') = ISNULL(@dc, '')
    IF @dst IS NULL
    BEGIN
        SET @dst = CONVERT(nvarchar(50), NEWID())
        INSERT INTO dbo.STOCK_CURRENT (id, cstatus, cwarehousecode, cwarehouse, cpositioncode, cposition, cinvcode, cinvname, iqty,
                                       ioccupyqty, cunits, cdatecode, palletcode, createtime, lastupdatetime)
        SELECT @dst, '0', w.cwareid, w.cwarename, c.cpositioncode, c.cposition, s.cinvcode, s.cinvname, 0, 0, s.cunits, s.cdatecode,
               s.palletcode, GETDATE(), GETDATE()
        FROM dbo.STOCK_CURRENT s JOIN dbo.BASE_CARGOSPACE c ON c.cpositioncode = @to
        LEFT JOIN dbo.BASE_WAREHOUSE w ON w.id = c.warehouseid
        WHERE s.id = @src
    END
    UPDATE dbo.STOCK_CURRENT SET iqty = iqty + @qty, ioccupyqty = ISNULL(ioccupyqty, 0) + @occTo, lastupdatetime = GETDATE() WHERE id = @dst
    UPDATE dbo.STOCK_CURRENT SET iqty = iqty - @qty, lastupdatetime = GETDATE(),
           ioccupyqty = CASE WHEN ISNULL(ioccupyqty, 0) > @occFrom THEN ioccupyqty - @occFrom ELSE 0 END
    WHERE id = @src
    UPDATE dbo.STOCK_CURRENT_SN SET stock_id = @dst
    WHERE stock_id = @src AND (sncode = @sn OR EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT WHERE id = @src AND iqty <= 0))
    DELETE FROM dbo.STOCK_CURRENT WHERE id = @src AND iqty <= 0
END
GO

-- Adds to new transfer @P_AllocateID a line to location @P_PostionTo for each stock row on @P_PostionFrom
-- (its free quantity) with the row's unlocked serials on no open transfer when none of it is occupied.
CREATE PROCEDURE dbo.PRC_CreateAllocateDetails
    @P_AllocateID nvarchar(50) = NULL, @P_PostionFrom nvarchar(50) = NULL, @P_PostionTo nvarchar(50) = NULL,
    @P_UserNo nvarchar(50) = NULL, @INFOTEXT nvarchar(500) = NULL OUTPUT, @P_ReturnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @st nvarchar(10), @topos nvarchar(200)
    SELECT @P_ReturnValue = 1, @INFOTEXT = N''
    SELECT @st = cstatus FROM dbo.ALLOCATE WHERE id = @P_AllocateID
    SELECT @topos = cposition FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @P_PostionTo
    IF @st IS NULL SET @INFOTEXT = N'调拨单不存在'
    ELSE IF @st <> '0' SET @INFOTEXT = N'调拨单已锁定或完成，不能修改'
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @P_PostionTo) SET @INFOTEXT = N'目标储位[' + ISNULL(@P_PostionTo, '') + N']不存在'
    ELSE IF @P_PostionFrom = @P_PostionTo SET @INFOTEXT = N'源储位与目标储位相同'
    ELSE IF EXISTS (SELECT 1 FROM dbo.ALLOCATE_D WHERE id = @P_AllocateID AND cpositioncode = @P_PostionFrom) SET @INFOTEXT = N'调拨单已有该储位的明细'
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT WHERE cpositioncode = @P_PostionFrom AND iqty - ISNULL(ioccupyqty, 0) > 0)
        SET @INFOTEXT = N'源储位[' + ISNULL(@P_PostionFrom, '') + N']没有可调拨的库存'
    IF @INFOTEXT <> N'' RETURN
    SELECT CONVERT(nvarchar(50), NEWID()) AS ids, id INTO #l FROM dbo.STOCK_CURRENT
    WHERE cpositioncode = @P_PostionFrom AND iqty - ISNULL(ioccupyqty, 0) > 0
    BEGIN TRAN
    INSERT INTO dbo.ALLOCATE_D (ids, id, cstatus, cinvcode, cinvname, iquantity, cpositioncode, cposition, ctopositioncode, ctoposition,
                                palletcode, cdatecode, asrs_status, asrs_num, createtime, createowner)
    SELECT l.ids, @P_AllocateID, '0', s.cinvcode, s.cinvname, s.iqty - ISNULL(s.ioccupyqty, 0), s.cpositioncode, s.cposition,
           @P_PostionTo, @topos, s.palletcode, s.cdatecode, 0, 0, GETDATE(), @P_UserNo
    FROM #l l JOIN dbo.STOCK_CURRENT s ON s.id = l.id
    INSERT INTO dbo.ALLOCATE_D_SN (ids, allocate_d_ids, sncode, qty, palletcode, createtime, createowner)
    SELECT CONVERT(nvarchar(50), NEWID()), l.ids, n.sncode, n.qty, n.palletcode, GETDATE(), @P_UserNo
    FROM #l l JOIN dbo.STOCK_CURRENT s ON s.id = l.id JOIN dbo.STOCK_CURRENT_SN n ON n.stock_id = s.id
    WHERE ISNULL(s.ioccupyqty, 0) = 0 AND ISNULL(n.islock, '0') <> '1'
      AND NOT EXISTS (SELECT 1 FROM dbo.ALLOCATE_D_SN x JOIN dbo.ALLOCATE_D d ON d.ids = x.allocate_d_ids JOIN dbo.ALLOCATE a ON a.id = d.id
                      WHERE x.sncode = n.sncode AND a.cstatus <> '2')
    COMMIT
    SET @P_ReturnValue = 0
END
GO

-- Creates a new transfer (by hand) of the free stock of @P_PostionFrom to @P_PostionTo: '0' and the
-- transfer id in @INFOTEXT, or '1' and the reason.
CREATE PROCEDURE dbo.PRC_CreateAllocateDetails_Add
    @P_PostionFrom nvarchar(50) = NULL, @P_PostionTo nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @INFOTEXT nvarchar(500) = NULL OUTPUT, @P_ReturnValue nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @id nvarchar(50) = CONVERT(nvarchar(50), NEWID()), @rv int
    BEGIN TRAN
    INSERT INTO dbo.ALLOCATE (id, cticketcode, allotype, cstatus, ccreateownercode, dcreatetime)
    VALUES (@id, dbo.Fun_GetNo('DB', 'D', '', ''), '0', '0', @P_UserNo, GETDATE())
    EXEC dbo.PRC_CreateAllocateDetails @id, @P_PostionFrom, @P_PostionTo, @P_UserNo, @INFOTEXT OUTPUT, @rv OUTPUT
    IF @rv = 0
    BEGIN
        COMMIT
        SELECT @P_ReturnValue = '0', @INFOTEXT = @id
    END
    ELSE
    BEGIN
        ROLLBACK
        SET @P_ReturnValue = '1'
    END
END
GO

-- Creates an automatic transfer of the free stock of @P_PositonFrom to @P_PositonTo or, when that is empty,
-- to the first empty location of the same warehouse that no part is bound to and no open transfer targets.
CREATE PROCEDURE dbo.PROC_AUTO_ALLOCATE
    @P_PositonFrom nvarchar(50) = NULL, @P_PositonTo nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_ErrText nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @to nvarchar(50) = NULLIF(@P_PositonTo, ''), @rv nvarchar(200), @info nvarchar(500)
    SET @P_ReturnValue = 1
    IF @to IS NULL
        SELECT TOP 1 @to = c.cpositioncode FROM dbo.BASE_CARGOSPACE c JOIN dbo.BASE_CARGOSPACE f ON f.warehouseid = c.warehouseid
        WHERE f.cpositioncode = @P_PositonFrom AND c.cpositioncode <> f.cpositioncode
          AND NOT EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT s WHERE s.cpositioncode = c.cpositioncode)
          AND NOT EXISTS (SELECT 1 FROM dbo.BASE_PART_CARGOSPACE p WHERE p.cpositioncode = c.cpositioncode)
          AND NOT EXISTS (SELECT 1 FROM dbo.ALLOCATE_D d JOIN dbo.ALLOCATE a ON a.id = d.id
                          WHERE d.ctopositioncode = c.cpositioncode AND a.cstatus <> '2')
        ORDER BY c.cpositioncode
    IF @to IS NULL BEGIN SET @P_ErrText = N'没有可用的空储位' RETURN END
    EXEC dbo.PRC_CreateAllocateDetails_Add @P_PositonFrom, @to, @P_UserNo, @info OUTPUT, @rv OUTPUT
    IF @rv <> '0' BEGIN SET @P_ErrText = @info RETURN END
    UPDATE dbo.ALLOCATE SET allotype = '1' WHERE id = @info
    SET @P_ReturnValue = 0
END
GO

-- Adds serial @P_SN (quantity @P_Qty of part @P_CinvCode on @P_PositionCode) to new transfer @P_Guid, created
-- when missing, on its line to @P_ToPositionCode: '0', or '1' and the reason in @errText.
CREATE PROCEDURE dbo.Proc_Save_Allo_SN_Add
    @P_Guid nvarchar(200) = NULL, @P_SN nvarchar(200) = NULL, @P_DateCode nvarchar(200) = NULL, @P_CinvCode nvarchar(200) = NULL,
    @P_PositionCode nvarchar(200) = NULL, @P_ToPositionCode nvarchar(200) = NULL, @P_Qty decimal(18,4) = 0,
    @P_Models nvarchar(200) = NULL, @P_UserNo nvarchar(200) = NULL, @P_ReservedFiled1 nvarchar(200) = NULL,
    @P_ReservedFiled2 nvarchar(200) = NULL, @errText nvarchar(1000) = NULL OUTPUT, @P_return_Value nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @sid nvarchar(50), @snq decimal(18,4), @lock nvarchar(10), @dc nvarchar(50), @st nvarchar(10), @ids nvarchar(50)
    SELECT @P_return_Value = '1', @errText = N''
    SELECT @sid = s.id, @snq = n.qty, @lock = n.islock, @dc = s.cdatecode
    FROM dbo.STOCK_CURRENT_SN n JOIN dbo.STOCK_CURRENT s ON s.id = n.stock_id
    WHERE n.sncode = @P_SN AND s.cpositioncode = @P_PositionCode AND s.cinvcode = @P_CinvCode
    SELECT @st = cstatus FROM dbo.ALLOCATE WHERE id = @P_Guid
    IF @sid IS NULL SET @errText = N'SN[' + ISNULL(@P_SN, '') + N']不在储位[' + ISNULL(@P_PositionCode, '') + N']物料[' + ISNULL(@P_CinvCode, '') + N']的库存中'
    ELSE IF @lock = '1' SET @errText = N'SN[' + @P_SN + N']已锁定'
    ELSE IF @P_Qty <= 0 OR @P_Qty > @snq SET @errText = N'数量必须大于0且不超过SN数量' + CONVERT(nvarchar(30), CAST(@snq AS float))
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @P_ToPositionCode) OR @P_ToPositionCode = @P_PositionCode
        SET @errText = N'目标储位[' + ISNULL(@P_ToPositionCode, '') + N']不可用'
    ELSE IF @st <> '0' SET @errText = N'调拨单已锁定或完成，不能修改'
    ELSE IF EXISTS (SELECT 1 FROM dbo.ALLOCATE_D_SN x JOIN dbo.ALLOCATE_D d ON d.ids = x.allocate_d_ids JOIN dbo.ALLOCATE a ON a.id = d.id
                    WHERE x.sncode = @P_SN AND a.cstatus <> '2')
        SET @errText = N'SN[' + @P_SN + N']已在调拨单中'
    IF @errText <> N'' RETURN
    BEGIN TRAN
    IF @st IS NULL
        INSERT INTO dbo.ALLOCATE (id, cticketcode, allotype, cstatus, ccreateownercode, dcreatetime)
        VALUES (@P_Guid, dbo.Fun_GetNo('DB', 'D', '', ''), '0', '0', @P_UserNo, GETDATE())
    SELECT @ids = ids FROM dbo.ALLOCATE_D WHERE id = @P_Guid AND cpositioncode = @P_PositionCode AND ctopositioncode = @P_ToPositionCode
                                               AND cinvcode = @P_CinvCode AND ISNULL(cdatecode, '') = ISNULL(@dc, '')
    IF @ids IS NULL
    BEGIN
        SET @ids = CONVERT(nvarchar(50), NEWID())
        INSERT INTO dbo.ALLOCATE_D (ids, id, cstatus, cinvcode, cinvname, iquantity, cpositioncode, cposition, ctopositioncode, ctoposition,
                                    palletcode, cdatecode, asrs_status, asrs_num, createtime, createowner)
        SELECT @ids, @P_Guid, '0', s.cinvcode, s.cinvname, 0, s.cpositioncode, s.cposition, c.cpositioncode, c.cposition, s.palletcode,
               s.cdatecode, 0, 0, GETDATE(), @P_UserNo
        FROM dbo.STOCK_CURRENT s JOIN dbo.BASE_CARGOSPACE c ON c.cpositioncode = @P_ToPositionCode WHERE s.id = @sid
    END
    UPDATE dbo.ALLOCATE_D SET iquantity = iquantity + @P_Qty WHERE ids = @ids
    INSERT INTO dbo.ALLOCATE_D_SN (ids, allocate_d_ids, sncode, qty, palletcode, createtime, createowner)
    SELECT CONVERT(nvarchar(50), NEWID()), @ids, @P_SN, @P_Qty, palletcode, GETDATE(), @P_UserNo FROM dbo.STOCK_CURRENT_SN WHERE sncode = @P_SN
    COMMIT
    SET @P_return_Value = '0'
END
GO

-- Scans @P_Qty of part @P_CinvCode (serial @P_SN, date code @P_DateCode when given) moved from @P_PositionCode to
-- @P_ToPositionCode on an open line (of @P_Allo_D_IDS, comma list, when given) of transfer number @P_Allo_Code:
-- moves the stock, and closes the line / transfer when all is moved. '0', or '1' and the reason in @errText.
CREATE PROCEDURE dbo.Proc_Save_Allo_StockScan
    @P_Allo_Code nvarchar(200) = NULL, @P_Allo_D_IDS nvarchar(200) = NULL, @P_CinvCode nvarchar(200) = NULL,
    @P_PositionCode nvarchar(200) = NULL, @P_ToPositionCode nvarchar(200) = NULL, @P_SN nvarchar(200) = NULL,
    @P_DateCode nvarchar(200) = NULL, @P_Qty decimal(18,4) = 0, @P_UserNo nvarchar(200) = NULL, @P_BZ nvarchar(200) = NULL,
    @P_ReservedFiled1 nvarchar(200) = NULL, @P_ReservedFiled2 nvarchar(200) = NULL,
    @errText nvarchar(1000) = NULL OUTPUT, @P_return_Value nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @id nvarchar(50), @st nvarchar(10), @ids nvarchar(50), @to nvarchar(50), @dc nvarchar(50), @open decimal(18,4),
            @free decimal(18,4), @snq decimal(18,4), @sn nvarchar(100) = NULLIF(@P_SN, '')
    SELECT @P_return_Value = '1', @errText = N''
    SELECT @id = id, @st = cstatus FROM dbo.ALLOCATE WHERE cticketcode = @P_Allo_Code
    SELECT TOP 1 @ids = d.ids, @to = d.ctopositioncode, @dc = d.cdatecode,
           @open = d.iquantity - ISNULL((SELECT SUM(c.qty) FROM dbo.STOCK_ALLO_SCAN_D c WHERE c.allo_d_ids = d.ids), 0),
           @free = s.iqty - ISNULL(s.ioccupyqty, 0), @snq = n.qty
    FROM dbo.ALLOCATE_D d
    JOIN dbo.STOCK_CURRENT s ON s.cpositioncode = d.cpositioncode AND s.cinvcode = d.cinvcode AND ISNULL(s.cdatecode, '') = ISNULL(d.cdatecode, '')
    LEFT JOIN dbo.STOCK_CURRENT_SN n ON n.stock_id = s.id AND n.sncode = @sn
    WHERE d.id = @id AND d.cstatus = '0' AND d.cinvcode = @P_CinvCode AND d.cpositioncode = @P_PositionCode
      AND (ISNULL(@P_Allo_D_IDS, '') = '' OR CHARINDEX(',' + d.ids + ',', ',' + @P_Allo_D_IDS + ',') > 0)
      AND (ISNULL(@P_DateCode, '') = '' OR d.cdatecode = @P_DateCode)
    ORDER BY CASE WHEN n.ids IS NULL THEN 1 ELSE 0 END, d.createtime
    IF @st = '1' SET @free = @free + @open
    IF @id IS NULL SET @errText = N'调拨单[' + ISNULL(@P_Allo_Code, '') + N']不存在'
    ELSE IF @st = '2' SET @errText = N'调拨单已完成'
    ELSE IF @ids IS NULL SET @errText = N'调拨单没有储位[' + ISNULL(@P_PositionCode, '') + N']物料[' + ISNULL(@P_CinvCode, '') + N']的未完成明细'
    ELSE IF ISNULL(@P_ToPositionCode, '') NOT IN ('', @to) SET @errText = N'目标储位应为[' + @to + N']'
    ELSE IF @P_Qty <= 0 OR @P_Qty > @open SET @errText = N'数量必须大于0且不超过未调拨数量' + CONVERT(nvarchar(30), CAST(@open AS float))
    ELSE IF @P_Qty > @free SET @errText = N'源储位可用库存不足'
    ELSE IF @sn IS NOT NULL AND @snq IS NULL SET @errText = N'SN[' + @sn + N']不在源储位'
    ELSE IF @P_Qty <> ISNULL(@snq, @P_Qty) SET @errText = N'SN[' + @sn + N']的数量是' + CONVERT(nvarchar(30), CAST(@snq AS float))
    IF @errText <> N'' RETURN
    BEGIN TRAN
    DECLARE @occ decimal(18,4) = CASE WHEN @st = '1' THEN @P_Qty ELSE 0 END
    EXEC dbo.Prc_Allo_MoveStock @P_CinvCode, @dc, @P_PositionCode, @to, @sn, @P_Qty, @occ, 0
    INSERT INTO dbo.STOCK_ALLO_SCAN_D (ids, allo_ids, allo_d_ids, cinvcode, sncode, qty, cpositioncode, ctopositioncode, createtime, createowner)
    VALUES (CONVERT(nvarchar(50), NEWID()), @id, @ids, @P_CinvCode, @sn, @P_Qty, @P_PositionCode, @to, GETDATE(), @P_UserNo)
    UPDATE dbo.ALLOCATE_D SET cstatus = '1' WHERE ids = @ids AND @P_Qty >= @open
    UPDATE dbo.ALLOCATE SET cstatus = '2', dindate = GETDATE() WHERE id = @id AND NOT EXISTS (SELECT 1 FROM dbo.ALLOCATE_D WHERE id = @id AND cstatus = '0')
    COMMIT
    SET @P_return_Value = '0'
END
GO

-- Undoes transfer scan @P_Scan_ID of an unfinished transfer: moves the stock back and reopens the line.
-- '0', or '1' and the reason in @errText.
CREATE PROCEDURE dbo.Proc_Delete_Allo_StockScan
    @P_Scan_ID nvarchar(200) = NULL, @P_UserNo nvarchar(200) = NULL,
    @errText nvarchar(200) = NULL OUTPUT, @P_return_Value nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @st nvarchar(10), @ids nvarchar(50), @inv nvarchar(50), @dc nvarchar(50), @sn nvarchar(100), @q decimal(18,4),
            @from nvarchar(50), @to nvarchar(50), @free decimal(18,4)
    SELECT @P_return_Value = '1', @errText = N''
    SELECT @st = a.cstatus, @ids = c.allo_d_ids, @inv = c.cinvcode, @dc = d.cdatecode, @sn = c.sncode, @q = c.qty,
           @from = c.cpositioncode, @to = c.ctopositioncode
    FROM dbo.STOCK_ALLO_SCAN_D c JOIN dbo.ALLOCATE a ON a.id = c.allo_ids JOIN dbo.ALLOCATE_D d ON d.ids = c.allo_d_ids
    WHERE c.ids = @P_Scan_ID
    SELECT @free = s.iqty - ISNULL(s.ioccupyqty, 0) FROM dbo.STOCK_CURRENT s
    WHERE s.cpositioncode = @to AND s.cinvcode = @inv AND ISNULL(s.cdatecode, '') = ISNULL(@dc, '')
      AND (@sn IS NULL OR EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN n WHERE n.stock_id = s.id AND n.sncode = @sn))
    IF @st IS NULL SET @errText = N'扫描记录不存在'
    ELSE IF @st = '2' SET @errText = N'调拨单已完成，不能删除扫描'
    ELSE IF ISNULL(@free, 0) < @q SET @errText = N'目标储位库存已不足，不能删除扫描'
    IF @errText <> N'' RETURN
    BEGIN TRAN
    DECLARE @occ decimal(18,4) = CASE WHEN @st = '1' THEN @q ELSE 0 END
    EXEC dbo.Prc_Allo_MoveStock @inv, @dc, @to, @from, @sn, @q, 0, @occ
    DELETE FROM dbo.STOCK_ALLO_SCAN_D WHERE ids = @P_Scan_ID
    UPDATE dbo.ALLOCATE_D SET cstatus = '0' WHERE ids = @ids
    COMMIT
    SET @P_return_Value = '0'
END
GO

-- Special adjustment of transfer line @P_Allo_IDS: quantity @P_Qty (not below what is scanned, within the free
-- stock) and, when given, target location @P_Position; the occupation of a locked transfer follows.
CREATE PROCEDURE dbo.Proc_SpecialAllo_Update
    @P_Allo_IDS nvarchar(50) = NULL, @P_Qty float = NULL, @P_Position nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_return_Value int = NULL OUTPUT, @errText nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @id nvarchar(50), @st nvarchar(10), @old decimal(18,4), @done decimal(18,4), @free decimal(18,4), @sid nvarchar(50),
            @from nvarchar(50), @q decimal(18,4) = @P_Qty, @pos nvarchar(50) = NULLIF(@P_Position, '')
    SELECT @P_return_Value = 1, @errText = N''
    SELECT @id = d.id, @st = a.cstatus, @old = d.iquantity, @from = d.cpositioncode, @sid = s.id,
           @done = ISNULL((SELECT SUM(c.qty) FROM dbo.STOCK_ALLO_SCAN_D c WHERE c.allo_d_ids = d.ids), 0),
           @free = ISNULL(s.iqty - ISNULL(s.ioccupyqty, 0), 0)
    FROM dbo.ALLOCATE_D d JOIN dbo.ALLOCATE a ON a.id = d.id
    LEFT JOIN dbo.STOCK_CURRENT s ON s.cpositioncode = d.cpositioncode AND s.cinvcode = d.cinvcode AND ISNULL(s.cdatecode, '') = ISNULL(d.cdatecode, '')
    WHERE d.ids = @P_Allo_IDS
    IF @st = '1' SET @free = @free + @old - @done
    IF @id IS NULL SET @errText = N'调拨明细不存在'
    ELSE IF @st = '2' SET @errText = N'调拨单已完成'
    ELSE IF @q IS NULL OR @q <= 0 SET @errText = N'数量必须大于0'
    ELSE IF @q < @done SET @errText = N'数量不能小于已扫描数量' + CONVERT(nvarchar(30), CAST(@done AS float))
    ELSE IF @q - @done > @free SET @errText = N'数量超过源储位可用库存'
    ELSE IF @pos IS NOT NULL AND (@pos = @from OR NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @pos))
        SET @errText = N'目标储位[' + @pos + N']不可用'
    IF @errText <> N'' RETURN
    BEGIN TRAN
    UPDATE d SET iquantity = @q, cstatus = CASE WHEN @done >= @q THEN '1' ELSE '0' END,
           ctopositioncode = ISNULL(c.cpositioncode, d.ctopositioncode), ctoposition = ISNULL(c.cposition, d.ctoposition)
    FROM dbo.ALLOCATE_D d LEFT JOIN dbo.BASE_CARGOSPACE c ON c.cpositioncode = @pos
    WHERE d.ids = @P_Allo_IDS
    IF @st = '1' UPDATE dbo.STOCK_CURRENT SET ioccupyqty = ISNULL(ioccupyqty, 0) + @q - @old, lastupdatetime = GETDATE() WHERE id = @sid
    UPDATE dbo.ALLOCATE SET cstatus = '2', dindate = GETDATE() WHERE id = @id AND NOT EXISTS (SELECT 1 FROM dbo.ALLOCATE_D WHERE id = @id AND cstatus = '0')
    COMMIT
    SET @P_return_Value = 0
END
GO

-- Locks (@P_Cstatus '1': new -> locked) or releases ('2': locked -> new) the open quantity of transfer
-- @P_Allocate_id in STOCK_CURRENT.ioccupyqty: '1' and '' when done, else '2' and why (a finished one: a warning).
CREATE PROCEDURE dbo.Proc_ReleaseStockIoccupyqty
    @P_Allocate_id nvarchar(50) = NULL, @P_Cstatus nvarchar(10) = NULL,
    @P_ReturnMsg nvarchar(2000) = NULL OUTPUT, @P_return_Value nvarchar(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @st nvarchar(10), @sign int = CASE @P_Cstatus WHEN '1' THEN 1 WHEN '2' THEN -1 END
    SELECT @P_return_Value = '2', @P_ReturnMsg = N''
    SELECT @st = cstatus FROM dbo.ALLOCATE WHERE id = @P_Allocate_id
    SELECT s.id, MAX(s.iqty - ISNULL(s.ioccupyqty, 0)) AS free,
           SUM(d.iquantity - ISNULL((SELECT SUM(c.qty) FROM dbo.STOCK_ALLO_SCAN_D c WHERE c.allo_d_ids = d.ids), 0)) AS need
    INTO #n
    FROM dbo.ALLOCATE_D d
    LEFT JOIN dbo.STOCK_CURRENT s ON s.cpositioncode = d.cpositioncode AND s.cinvcode = d.cinvcode AND ISNULL(s.cdatecode, '') = ISNULL(d.cdatecode, '')
    WHERE d.id = @P_Allocate_id AND d.cstatus = '0'
    GROUP BY s.id
    IF @st IS NULL SET @P_ReturnMsg = N'调拨单不存在'
    ELSE IF @st = '2' SET @P_ReturnMsg = N'调拨单已完成，库存已调拨，无需锁定或释放'
    ELSE IF @sign IS NULL SET @P_ReturnMsg = N'状态[' + ISNULL(@P_Cstatus, '') + N']无效：1 锁定，2 释放'
    ELSE IF @sign = 1 AND @st <> '0' SET @P_ReturnMsg = N'调拨单已锁定'
    ELSE IF @sign = -1 AND @st <> '1' SET @P_ReturnMsg = N'调拨单未锁定'
    ELSE IF @sign = 1 AND EXISTS (SELECT 1 FROM #n WHERE id IS NULL OR need > free) SET @P_ReturnMsg = N'源储位可用库存不足，不能锁定'
    IF @P_ReturnMsg <> N'' RETURN
    BEGIN TRAN
    UPDATE s SET ioccupyqty = CASE WHEN ISNULL(s.ioccupyqty, 0) + @sign * n.need > 0 THEN ISNULL(s.ioccupyqty, 0) + @sign * n.need ELSE 0 END,
           lastupdatetime = GETDATE()
    FROM dbo.STOCK_CURRENT s JOIN #n n ON n.id = s.id
    UPDATE dbo.ALLOCATE SET cstatus = CASE @sign WHEN 1 THEN '1' ELSE '0' END WHERE id = @P_Allocate_id
    COMMIT
    SET @P_return_Value = '1'
END
GO
