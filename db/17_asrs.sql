-- 17_asrs.sql: crane (ASRS) and vehicle (RGV) commands in CMD_MST, as SqlDBCommon_ASRS.InsertCmd_Mst writes them:
-- WmsTskId from ASRS_SEQ, CmdSno from ASRS_SNO_SEQ (5 digits), cmdno from ASRS_cmdno_SEQ; CmdSts '0' waiting, '1' running,
-- '7' done, '8' fault; CmdMode 1 in, 2 out (to JHSite), 5 move (to NewLoc); Loc/NewLoc = cx+cy+cz, LocSize = ctype.
-- Bill lines: asrs_status 0 to do, 1 sent, 7 done, 8 fault; wmstskid = their last command.

-- Writes waiting command @tsk of mode @mode for location @pos (to @newPos) at station @stn of crane @line (default the location's); @free = 1: refused on a busy location.
CREATE PROCEDURE dbo.Proc_ASRS_AddCmd @mode nvarchar(10), @pos nvarchar(50), @newPos nvarchar(50), @stn nvarchar(50),
    @line nvarchar(50), @pallet nvarchar(50), @ticket nvarchar(50), @remark nvarchar(500), @user nvarchar(50), @free int,
    @tsk int OUTPUT, @err nvarchar(500) OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @loc nvarchar(50), @size nvarchar(50), @new nvarchar(50), @pline nvarchar(50), @sno nvarchar(20)
    SELECT @err = N'', @tsk = NULL
    SELECT @loc = cx + cy + cz, @size = ctype, @pline = lineid FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @pos
    SELECT @new = cx + cy + cz FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @newPos
    SET @line = COALESCE(NULLIF(@line, ''), @pline)
    IF NOT EXISTS (SELECT 1 FROM dbo.BASE_CRANECONFIG WHERE CRANEID = @line)
        SET @err = N'线别[' + ISNULL(@line, '') + N']不存在'
    ELSE IF ISNULL(@stn, '') <> '' AND NOT EXISTS (SELECT 1 FROM dbo.BASE_CRANECONFIG_DETIAL WHERE CRANEID = @line AND SITEID = @stn)
        SET @err = N'线别[' + @line + N']没有站点[' + @stn + N']'
    ELSE IF @pos IS NOT NULL AND LEN(ISNULL(@loc, '')) < 7
        SET @err = N'未配置储位[' + @pos + N']的X或Y或Z'
    ELSE IF @newPos IS NOT NULL AND LEN(ISNULL(@new, '')) < 7
        SET @err = N'未配置储位[' + @newPos + N']的X或Y或Z'
    ELSE IF @free = 1 AND EXISTS (SELECT 1 FROM dbo.CMD_MST WHERE LineId = @line AND Loc = @loc AND CmdSts IN ('0', '1'))
        SET @err = N'储位[' + @pos + N']有未完成的命令'
    IF @err <> N'' RETURN
    SET @tsk = NEXT VALUE FOR dbo.ASRS_SEQ
    SET @sno = CAST(NEXT VALUE FOR dbo.ASRS_SNO_SEQ AS nvarchar(20))
    IF LEN(@sno) < 5 SET @sno = REPLICATE('0', 5 - LEN(@sno)) + @sno
    INSERT INTO dbo.CMD_MST (WmsTskId, CmdSno, CmdSts, PRT, StnNo, CmdMode, Loc, NewLoc, LocSize, Trace, TrnDate, LineId, cmdno,
                             CreateUser, CTICKETCODE, PACKAGENO, REMARK, JHSite)
    VALUES (@tsk, @sno, '0', '5', @stn, @mode, @loc, @new, @size, '0', REPLACE(CONVERT(varchar(19), GETDATE(), 120), '-', '/'), @line,
            CAST(NEXT VALUE FOR dbo.ASRS_cmdno_SEQ AS nvarchar(20)), @user, @ticket, @pallet, @remark, CASE WHEN @mode = '2' THEN @stn END)
END
GO

-- Manual operation @P_Opera ('Complete', 'Cancel' a waiting one, 'Resend' an unfinished one) on command @P_wmstskid and its bill lines.
CREATE PROCEDURE dbo.Proc_ASRS_Operate @P_wmstskid int = NULL, @P_Opera nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_INFOTEXT nvarchar(1500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @cs nvarchar(10), @src int, @ls int, @lt int, @t nvarchar(30) = N'任务[' + ISNULL(CAST(@P_wmstskid AS nvarchar(20)), '') + N']'
    SELECT @P_ReturnValue = 1, @P_INFOTEXT = N''
    SELECT @cs = CmdSts, @src = TRY_CAST(SourceWmsTskId AS int) FROM dbo.CMD_MST WHERE WmsTskId = @P_wmstskid
    IF @cs IS NULL SET @P_INFOTEXT = @t + N'不存在'
    ELSE IF @cs = '7' SET @P_INFOTEXT = @t + N'已完成'
    ELSE IF @P_Opera = 'Complete' SELECT @ls = 7, @lt = @P_wmstskid
    ELSE IF @P_Opera = 'Resend' SELECT @ls = 1, @lt = @P_wmstskid
    ELSE IF @P_Opera = 'Cancel' AND @cs = '0'
        SELECT @lt = WmsTskId, @ls = CASE CmdSts WHEN '7' THEN 7 WHEN '8' THEN 8 ELSE 1 END FROM dbo.CMD_MST WHERE WmsTskId = @src
    ELSE IF @P_Opera = 'Cancel' SET @P_INFOTEXT = @t + N'状态是[执行中]，不能取消'
    ELSE SET @P_INFOTEXT = N'不支持的操作[' + ISNULL(@P_Opera, '') + N']'
    IF @P_INFOTEXT <> N'' RETURN
    IF @P_Opera = 'Cancel'
        DELETE FROM dbo.CMD_MST WHERE WmsTskId = @P_wmstskid
    ELSE
        UPDATE dbo.CMD_MST SET CmdSts = CASE WHEN @ls = 7 THEN '7' ELSE '0' END, SendAPI = CASE WHEN @ls = 7 THEN SendAPI END,
               EndTime = CASE WHEN @ls = 7 THEN REPLACE(CONVERT(varchar(19), GETDATE(), 120), '-', '/') END, Result = CASE WHEN @ls = 7 THEN N'手动完成' END
        WHERE WmsTskId = @P_wmstskid
    SET @ls = ISNULL(@ls, 0)
    UPDATE dbo.INBILL_D SET asrs_status = @ls, wmstskid = @lt, asrs_num = CASE WHEN @lt IS NULL THEN 0 ELSE asrs_num END WHERE wmstskid = @P_wmstskid
    UPDATE dbo.OUTBILL_D SET asrs_status = @ls, wmstskid = @lt, asrs_num = CASE WHEN @lt IS NULL THEN 0 WHEN @lt = @src THEN 1 ELSE asrs_num END,
           isgoback = CASE WHEN @P_Opera = 'Cancel' THEN 0 ELSE isgoback END WHERE wmstskid = @P_wmstskid
    UPDATE dbo.ALLOCATE_D SET asrs_status = @ls, wmstskid = @lt, asrs_num = CASE WHEN @lt IS NULL THEN 0 ELSE asrs_num END WHERE wmstskid = @P_wmstskid
    UPDATE dbo.STOCK_CHECKBILL_D SET asrs_status = @ls, wmstskid = @lt WHERE wmstskid = @P_wmstskid
    SET @P_ReturnValue = 0
END
GO

-- Bill lines @Ids of @kind IN/OUT/ALLO (@bill = 1: bill ids; @only: lines of that asrs_status): to do -> command, sent -> waiting ones cancelled, faulted -> resent.
CREATE PROCEDURE dbo.Proc_ASRS_Lines @kind nvarchar(10), @bill int, @only int, @Ids nvarchar(50), @Space nvarchar(50), @Lineid nvarchar(50),
    @UserNo nvarchar(50), @errText nvarchar(500) OUTPUT, @returnValue int OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @t TABLE (ids nvarchar(50), sts int, tsk int, pos nvarchar(50), npos nvarchar(50), pal nvarchar(50), tk nvarchar(50))
    DECLARE @ids nvarchar(50), @sts int, @tsk int, @pos nvarchar(50), @npos nvarchar(50), @pal nvarchar(50), @tk nvarchar(50), @src int, @rv int,
            @mode nvarchar(10) = CASE @kind WHEN 'IN' THEN '1' WHEN 'OUT' THEN '2' ELSE '5' END
    SELECT @errText = N'', @returnValue = 1
    INSERT INTO @t SELECT d.ids, ISNULL(d.asrs_status, 0), d.wmstskid, d.cpositioncode, NULL, d.pallet_code, b.cticketcode
    FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id WHERE @kind = 'IN' AND ',' + @Ids + ',' LIKE '%,' + CASE WHEN @bill = 1 THEN d.id ELSE d.ids END + ',%'
    INSERT INTO @t SELECT d.ids, ISNULL(d.asrs_status, 0), d.wmstskid, d.cpositioncode, NULL, d.pallet_code, b.cticketcode
    FROM dbo.OUTBILL_D d JOIN dbo.OUTBILL b ON b.id = d.id WHERE @kind = 'OUT' AND ',' + @Ids + ',' LIKE '%,' + CASE WHEN @bill = 1 THEN d.id ELSE d.ids END + ',%'
    INSERT INTO @t SELECT d.ids, ISNULL(d.asrs_status, 0), d.wmstskid, d.cpositioncode, d.ctopositioncode, d.palletcode, b.cticketcode
    FROM dbo.ALLOCATE_D d JOIN dbo.ALLOCATE b ON b.id = d.id WHERE @kind = 'ALLO' AND ',' + @Ids + ',' LIKE '%,' + CASE WHEN @bill = 1 THEN d.id ELSE d.ids END + ',%'
    DELETE FROM @t WHERE sts <> ISNULL(@only, sts)
    IF NOT EXISTS (SELECT 1 FROM @t)
    BEGIN
        SET @errText = N'没有可处理的明细'
        RETURN
    END
    DECLARE c CURSOR LOCAL FOR SELECT ids, sts, tsk, pos, npos, pal, tk FROM @t ORDER BY ids
    BEGIN TRAN
    OPEN c
    FETCH NEXT FROM c INTO @ids, @sts, @tsk, @pos, @npos, @pal, @tk
    WHILE @@FETCH_STATUS = 0 AND @errText = N''
    BEGIN
        IF @sts = 0
        BEGIN
            EXEC dbo.Proc_ASRS_AddCmd @mode, @pos, @npos, @Space, @Lineid, @pal, @tk, NULL, @UserNo, 0, @tsk OUTPUT, @errText OUTPUT
            UPDATE dbo.INBILL_D SET asrs_status = 1, wmstskid = @tsk, asrs_num = 1, space = @Space WHERE @kind = 'IN' AND ids = @ids AND @tsk IS NOT NULL
            UPDATE dbo.OUTBILL_D SET asrs_status = 1, wmstskid = @tsk, asrs_num = 1, isgoback = 0 WHERE @kind = 'OUT' AND ids = @ids AND @tsk IS NOT NULL
            UPDATE dbo.ALLOCATE_D SET asrs_status = 1, wmstskid = @tsk, asrs_num = 1 WHERE @kind = 'ALLO' AND ids = @ids AND @tsk IS NOT NULL
        END
        ELSE IF @sts = 1
        BEGIN
            SET @src = NULL
            SELECT @src = TRY_CAST(SourceWmsTskId AS int) FROM dbo.CMD_MST WHERE WmsTskId = @tsk
            EXEC dbo.Proc_ASRS_Operate @tsk, 'Cancel', @rv OUTPUT, @errText OUTPUT
            IF @errText = N'' AND EXISTS (SELECT 1 FROM dbo.CMD_MST WHERE WmsTskId = @src AND CmdSts = '0')
                EXEC dbo.Proc_ASRS_Operate @src, 'Cancel', @rv OUTPUT, @errText OUTPUT
        END
        ELSE IF @sts = 8
            EXEC dbo.Proc_ASRS_Operate @tsk, 'Resend', @rv OUTPUT, @errText OUTPUT
        ELSE
            SET @errText = N'明细[' + @ids + N']已完成'
        FETCH NEXT FROM c INTO @ids, @sts, @tsk, @pos, @npos, @pal, @tk
    END
    CLOSE c
    DEALLOCATE c
    IF @errText <> N''
        ROLLBACK
    ELSE
    BEGIN
        COMMIT
        SET @returnValue = 0
    END
END
GO

-- Sends inbound lines @Ids to crane @Lineid at station @Space (putaway commands), or cancels/resends their commands.
CREATE PROCEDURE dbo.PROC_ASRS_InChangeStatus @Ids nvarchar(50) = NULL, @Space nvarchar(50) = NULL, @Lineid nvarchar(50) = NULL,
    @UserNo nvarchar(50) = NULL, @errText nvarchar(500) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
EXEC dbo.Proc_ASRS_Lines 'IN', 0, NULL, @Ids, @Space, @Lineid, @UserNo, @errText OUTPUT, @returnValue OUTPUT
GO

-- Sends every line still to do of inbound bills @Ids to crane @Lineid at station @Space.
CREATE PROCEDURE dbo.PROC_ASRS_InBill_All @Ids nvarchar(50) = NULL, @Space nvarchar(50) = NULL, @Lineid nvarchar(50) = NULL,
    @UserNo nvarchar(50) = NULL, @errText nvarchar(500) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
EXEC dbo.Proc_ASRS_Lines 'IN', 1, 0, @Ids, @Space, @Lineid, @UserNo, @errText OUTPUT, @returnValue OUTPUT
GO

-- Cancels the waiting putaway commands of all sent lines of inbound bills @Ids (refused if one is running).
CREATE PROCEDURE dbo.PROC_ASRS_InCancel_All @Ids nvarchar(50) = NULL, @UserNo nvarchar(50) = NULL,
    @errText nvarchar(500) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
EXEC dbo.Proc_ASRS_Lines 'IN', 1, 1, @Ids, NULL, NULL, @UserNo, @errText OUTPUT, @returnValue OUTPUT
GO

-- Sends outbound lines @Ids to crane @Lineid for station @Space (retrieval commands), or cancels/resends their commands.
CREATE PROCEDURE dbo.PROC_ASRS_OutChangeStatus @Ids nvarchar(50) = NULL, @Space nvarchar(50) = NULL, @Lineid nvarchar(50) = NULL,
    @UserNo nvarchar(50) = NULL, @errText nvarchar(500) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
EXEC dbo.Proc_ASRS_Lines 'OUT', 0, NULL, @Ids, @Space, @Lineid, @UserNo, @errText OUTPUT, @returnValue OUTPUT
GO

-- Cancels the waiting commands (retrieval and return) of sent outbound lines @Ids.
CREATE PROCEDURE dbo.PROC_ASRS_OutCancel @Ids nvarchar(50) = NULL, @errText nvarchar(500) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
EXEC dbo.Proc_ASRS_Lines 'OUT', 0, 1, @Ids, NULL, NULL, NULL, @errText OUTPUT, @returnValue OUTPUT
GO

-- Sends transfer lines @Ids to crane @Lineid (move commands from cpositioncode to ctopositioncode), or cancels/resends them.
CREATE PROCEDURE dbo.PROC_ASRS_AlloChangeStatus @Ids nvarchar(50) = NULL, @Space nvarchar(50) = NULL, @Lineid nvarchar(50) = NULL,
    @UserNo nvarchar(50) = NULL, @errText nvarchar(500) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
EXEC dbo.Proc_ASRS_Lines 'ALLO', 0, NULL, @Ids, @Space, @Lineid, @UserNo, @errText OUTPUT, @returnValue OUTPUT
GO

-- Return of sent outbound lines' pallets: an inbound command (same cmdno) to the line's location from its retrieval's station (waits for it in Proc_CheckSeparate).
CREATE PROCEDURE dbo.PROC_ASRS_InChangeStatus_Out_I @Ids nvarchar(50) = NULL, @Lineid nvarchar(50) = NULL, @UserNo nvarchar(50) = NULL,
    @errText nvarchar(500) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET XACT_ABORT ON
    DECLARE @ids nvarchar(50), @out int, @tsk int, @pos nvarchar(50), @stn nvarchar(50), @pal nvarchar(50), @tk nvarchar(50)
    SELECT @errText = N'', @returnValue = 1
    DECLARE c CURSOR LOCAL FOR
        SELECT d.ids, m.WmsTskId, d.cpositioncode, m.StnNo, m.PACKAGENO, m.CTICKETCODE
        FROM dbo.OUTBILL_D d LEFT JOIN dbo.CMD_MST m ON m.WmsTskId = d.wmstskid AND m.CmdMode = '2'
        WHERE ',' + @Ids + ',' LIKE '%,' + d.ids + ',%'
    BEGIN TRAN
    OPEN c
    FETCH NEXT FROM c INTO @ids, @out, @pos, @stn, @pal, @tk
    IF @@FETCH_STATUS <> 0 SET @errText = N'没有可处理的明细'
    WHILE @@FETCH_STATUS = 0 AND @errText = N''
    BEGIN
        IF @out IS NULL
            SET @errText = N'明细[' + @ids + N']没有出库命令，不能回库'
        ELSE
            EXEC dbo.Proc_ASRS_AddCmd '1', @pos, NULL, @stn, @Lineid, @pal, @tk, N'回库', @UserNo, 0, @tsk OUTPUT, @errText OUTPUT
        UPDATE dbo.CMD_MST SET SourceWmsTskId = CAST(@out AS nvarchar(20)), cmdno = (SELECT cmdno FROM dbo.CMD_MST WHERE WmsTskId = @out)
        WHERE WmsTskId = @tsk AND @errText = N''
        UPDATE dbo.OUTBILL_D SET wmstskid = @tsk, asrs_status = 1, asrs_num = 2, isgoback = 1 WHERE ids = @ids AND @errText = N''
        FETCH NEXT FROM c INTO @ids, @out, @pos, @stn, @pal, @tk
    END
    CLOSE c
    DEALLOCATE c
    IF @errText <> N''
        ROLLBACK
    ELSE
    BEGIN
        COMMIT
        SET @returnValue = 0
    END
END
GO

-- Forced completion of the unfinished commands @P_ID and/or @P_IDS (comma list) and their bill lines; @P_Msg lists the refusals.
CREATE PROCEDURE dbo.Proc_AbnormalCompleteTaskProcess @P_ID nvarchar(50) = NULL, @P_IDS nvarchar(4000) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ReturnValue int = NULL OUTPUT, @P_Msg nvarchar(2500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @s nvarchar(max) = ISNULL(@P_ID + ',', '') + ISNULL(@P_IDS, '') + ',', @one nvarchar(50), @id int, @rv int, @m nvarchar(1500)
    SET @P_Msg = N''
    WHILE CHARINDEX(',', @s) > 0
    BEGIN
        SELECT @one = LTRIM(RTRIM(LEFT(@s, CHARINDEX(',', @s) - 1))), @s = STUFF(@s, 1, CHARINDEX(',', @s), '')
        IF @one <> ''
        BEGIN
            SET @id = TRY_CAST(@one AS int)
            EXEC dbo.Proc_ASRS_Operate @id, 'Complete', @rv OUTPUT, @m OUTPUT
            UPDATE dbo.CMD_MST SET Result = N'异常完成', MSG = N'异常完成:' + ISNULL(@P_UserNo, '') WHERE WmsTskId = @id AND @rv = 0
            IF @rv <> 0 SET @P_Msg = @P_Msg + CASE WHEN @id IS NULL THEN N'任务[' + @one + N']不存在' ELSE @m END + N';'
        END
    END
    SET @P_ReturnValue = CASE WHEN @P_Msg = N'' THEN 0 ELSE 1 END
END
GO

-- Empty-location move: an inbound (@cmdMode 1) or outbound (2) command for the empty pallet of location @positionCode at station @stnNo.
CREATE PROCEDURE dbo.PROC_EmptyCargospaceInOrOut @positionCode nvarchar(100) = NULL, @cmdMode int = NULL, @lineId nvarchar(100) = NULL,
    @stnNo nvarchar(100) = NULL, @UserNo nvarchar(50) = NULL, @errText nvarchar(200) = NULL OUTPUT, @returnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @tsk int, @mode nvarchar(10) = CAST(@cmdMode AS nvarchar(10))
    SELECT @errText = N'', @returnValue = 1
    IF ISNULL(@cmdMode, 0) NOT IN (1, 2)
        SET @errText = N'命令类型只能是1(入库)或2(出库)'
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.BASE_CARGOSPACE WHERE cpositioncode = @positionCode)
        SET @errText = N'储位[' + ISNULL(@positionCode, '') + N']不存在'
    ELSE IF EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT WHERE cpositioncode = @positionCode AND iqty > 0)
        SET @errText = N'储位[' + @positionCode + N']有库存，不是空库位'
    ELSE
        EXEC dbo.Proc_ASRS_AddCmd @mode, @positionCode, NULL, @stnNo, @lineId, NULL, NULL, N'空库位移动', @UserNo, 1, @tsk OUTPUT, @errText OUTPUT
    IF @errText = N'' SET @returnValue = 0
END
GO

-- Manual RGV outbound: a command of mode @P_Type (default 2) for pallet @P_PalletCode from its location to site @P_SiteId of line @P_LineId.
CREATE PROCEDURE dbo.Proc_CreateRGVCommandManually @P_LineId varchar(10) = NULL, @P_SiteId varchar(10) = NULL, @P_Type varchar(10) = NULL,
    @P_AreaId varchar(10) = NULL, @P_PalletCode varchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_INFOTEXT nvarchar(2000) = NULL OUTPUT, @P_ReturnValue int = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @pos nvarchar(50), @area nvarchar(200), @tsk int, @mode nvarchar(10) = ISNULL(NULLIF(@P_Type, ''), '2')
    SELECT @P_INFOTEXT = N'', @P_ReturnValue = 1
    SELECT TOP 1 @pos = s.cpositioncode FROM dbo.STOCK_CURRENT s
    WHERE s.iqty > 0 AND (s.palletcode = @P_PalletCode OR EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT_SN n WHERE n.stock_id = s.id AND n.palletcode = @P_PalletCode))
    SELECT @area = area_name FROM dbo.BASE_AREA WHERE id = @P_AreaId
    IF ISNULL(@P_PalletCode, '') = '' OR @pos IS NULL
        SET @P_INFOTEXT = N'托盘[' + ISNULL(@P_PalletCode, '') + N']不在库存中'
    ELSE IF ISNULL(@P_AreaId, '') <> '' AND @area IS NULL
        SET @P_INFOTEXT = N'区域[' + @P_AreaId + N']不存在'
    ELSE
        EXEC dbo.Proc_ASRS_AddCmd @mode, @pos, NULL, @P_SiteId, @P_LineId, @P_PalletCode, NULL, N'RGV手动指令', @P_UserNo, 1, @tsk OUTPUT, @P_INFOTEXT OUTPUT
    UPDATE dbo.CMD_MST SET JHSite = @P_SiteId, REMARK = REMARK + ISNULL(N' ' + @area, '') WHERE WmsTskId = @tsk
    IF @P_INFOTEXT = N'' SET @P_ReturnValue = 0
END
GO

-- Transport dispatch of type @P_TYPE for package @P_PackageNO from site @P_BeginSiteCode to site @P_EndSiteCode of the same line.
CREATE PROCEDURE dbo.PROC_CreateDispatch @P_TYPE nvarchar(50) = NULL, @P_BeginSiteCode nvarchar(50) = NULL, @P_EndSiteCode nvarchar(50) = NULL,
    @P_PackageNO nvarchar(50) = NULL, @P_SourceCode nvarchar(50) = NULL, @P_LoginUser nvarchar(50) = NULL,
    @P_return_Value int = NULL OUTPUT, @errText nvarchar(2000) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @line nvarchar(50), @tsk int
    SELECT @P_return_Value = 1, @errText = N''
    SELECT TOP 1 @line = CRANEID FROM dbo.BASE_CRANECONFIG_DETIAL WHERE SITEID = @P_BeginSiteCode ORDER BY CRANEID
    IF @line IS NULL
        SET @errText = N'起始站点[' + ISNULL(@P_BeginSiteCode, '') + N']不存在'
    ELSE IF ISNULL(@P_PackageNO, '') = ''
        SET @errText = N'托盘号不能为空'
    ELSE IF EXISTS (SELECT 1 FROM dbo.CMD_MST WHERE PACKAGENO = @P_PackageNO AND CmdSts IN ('0', '1'))
        SET @errText = N'托盘[' + @P_PackageNO + N']有未完成的命令'
    ELSE
        EXEC dbo.Proc_ASRS_AddCmd @P_TYPE, NULL, NULL, @P_EndSiteCode, @line, @P_PackageNO, @P_SourceCode, N'搬运调度', @P_LoginUser, 0, @tsk OUTPUT, @errText OUTPUT
    UPDATE dbo.CMD_MST SET Loc = @P_BeginSiteCode, NewLoc = @P_EndSiteCode, JHSite = @P_EndSiteCode WHERE WmsTskId = @tsk
    IF @errText = N'' SET @P_return_Value = 0
END
GO

-- Moves the goods of location @P_Positioncode out: an outbound command of its pallet to site @P_SITEID. '0' done, '1' refused.
CREATE PROCEDURE dbo.Proc_CreateTicketsByPositioncode_OUT @P_Positioncode nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_LineId nvarchar(10) = NULL, @P_SITEID nvarchar(20) = NULL, @P_ErrText nvarchar(2000) = NULL OUTPUT, @P_Return_Value nvarchar(10) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @pal nvarchar(50), @tsk int
    SELECT @P_ErrText = N'', @P_Return_Value = '1'
    SELECT TOP 1 @pal = ISNULL(NULLIF(s.palletcode, ''), n.palletcode) FROM dbo.STOCK_CURRENT s LEFT JOIN dbo.STOCK_CURRENT_SN n ON n.stock_id = s.id
    WHERE s.cpositioncode = @P_Positioncode AND s.iqty > 0 ORDER BY s.palletcode DESC
    IF NOT EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT WHERE cpositioncode = @P_Positioncode AND iqty > 0)
        SET @P_ErrText = N'储位[' + ISNULL(@P_Positioncode, '') + N']没有库存'
    ELSE
        EXEC dbo.Proc_ASRS_AddCmd '2', @P_Positioncode, NULL, @P_SITEID, @P_LineId, @pal, NULL, N'库位货物搬出', @P_UserNo, 1, @tsk OUTPUT, @P_ErrText OUTPUT
    IF @P_ErrText = N'' SET @P_Return_Value = '0'
END
GO

-- Checks that in/out/transfer bill @P_CticketCode can go to the cranes: lines on crane locations (level cz = @P_Storey if given), some to do; '0' yes.
CREATE PROCEDURE dbo.Proc_CheckBillForAsrs @P_CticketCode nvarchar(50) = NULL, @P_Storey nvarchar(50) = NULL, @P_UserNo nvarchar(50) = NULL,
    @P_ReturnValue nvarchar(50) = NULL OUTPUT, @P_INFOTEXT nvarchar(500) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @t TABLE (pos nvarchar(50), sts int)
    DECLARE @bad nvarchar(50), @cz nvarchar(10)
    SELECT @P_ReturnValue = '1', @P_INFOTEXT = N''
    INSERT INTO @t SELECT d.cpositioncode, ISNULL(d.asrs_status, 0) FROM dbo.INBILL_D d JOIN dbo.INBILL b ON b.id = d.id WHERE b.cticketcode = @P_CticketCode
    UNION ALL SELECT d.cpositioncode, ISNULL(d.asrs_status, 0) FROM dbo.OUTBILL_D d JOIN dbo.OUTBILL b ON b.id = d.id WHERE b.cticketcode = @P_CticketCode
    UNION ALL SELECT d.cpositioncode, ISNULL(d.asrs_status, 0) FROM dbo.ALLOCATE_D d JOIN dbo.ALLOCATE b ON b.id = d.id WHERE b.cticketcode = @P_CticketCode
    SELECT TOP 1 @bad = ISNULL(t.pos, ''), @cz = c.cz FROM @t t LEFT JOIN dbo.BASE_CARGOSPACE c ON c.cpositioncode = t.pos
    WHERE NOT EXISTS (SELECT 1 FROM dbo.BASE_CRANECONFIG k WHERE k.CRANEID = c.lineid) OR LEN(ISNULL(c.cx + c.cy + c.cz, '')) < 7
       OR ISNULL(@P_Storey, '') NOT IN ('', c.cz)
    IF NOT EXISTS (SELECT 1 FROM @t)
        SET @P_INFOTEXT = N'单据[' + ISNULL(@P_CticketCode, '') + N']不存在或没有明细'
    ELSE IF @bad IS NOT NULL AND (@cz IS NULL OR ISNULL(@P_Storey, '') IN ('', @cz))
        SET @P_INFOTEXT = N'储位[' + @bad + N']不是立库储位'
    ELSE IF @bad IS NOT NULL
        SET @P_INFOTEXT = N'储位[' + @bad + N']不在第[' + @P_Storey + N']层'
    ELSE IF NOT EXISTS (SELECT 1 FROM @t WHERE sts = 0)
        SET @P_INFOTEXT = N'单据[' + @P_CticketCode + N']已全部下发'
    ELSE
        SET @P_ReturnValue = '0'
END
GO

-- Station board: mode and state, location and first two materials of the current command at station @P_StnNO of line @P_LineID, else '空闲'.
CREATE PROCEDURE dbo.Proc_TVShow @P_StnNO nvarchar(200) = NULL, @P_LineID nvarchar(200) = NULL, @P_Status_out nvarchar(200) = NULL OUTPUT,
    @P_PositionCode_out nvarchar(200) = NULL OUTPUT, @P_WL1_out nvarchar(200) = NULL OUTPUT, @P_WL2_out nvarchar(200) = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @tsk int, @mode nvarchar(10), @cs nvarchar(10), @loc nvarchar(50)
    DECLARE @wl TABLE (n int IDENTITY(1, 1), txt nvarchar(200))
    SELECT @P_Status_out = N'空闲', @P_PositionCode_out = N'', @P_WL1_out = N'', @P_WL2_out = N''
    SELECT TOP 1 @tsk = WmsTskId, @mode = CmdMode, @cs = CmdSts, @loc = Loc FROM dbo.CMD_MST
    WHERE StnNo = @P_StnNO AND LineId = @P_LineID AND CmdSts IN ('0', '1') ORDER BY CmdSts DESC, WmsTskId
    IF @tsk IS NULL RETURN
    SELECT @P_Status_out = ISNULL((SELECT TOP 1 FLAG_NAME FROM dbo.SYS_PARAMETER WHERE FLAG_TYPE = 'CommandType_PLC' AND FLAG_ID = @mode), @mode)
           + CASE WHEN @cs = '1' THEN N'执行中' ELSE N'等待' END
    SELECT TOP 1 @P_PositionCode_out = cpositioncode FROM dbo.BASE_CARGOSPACE WHERE lineid = @P_LineID AND cx + cy + cz = @loc
    INSERT INTO @wl (txt)
    SELECT cinvcode + N' ' + ISNULL(cinvname, '') + N' x' + CAST(CAST(iquantity AS decimal(18,2)) AS nvarchar(30)) FROM
    (SELECT cinvcode, cinvname, iquantity FROM dbo.INBILL_D WHERE wmstskid = @tsk
     UNION ALL SELECT cinvcode, cinvname, iquantity FROM dbo.OUTBILL_D WHERE wmstskid = @tsk
     UNION ALL SELECT cinvcode, cinvname, iquantity FROM dbo.ALLOCATE_D WHERE wmstskid = @tsk) x ORDER BY cinvcode
    SELECT @P_WL1_out = ISNULL((SELECT txt FROM @wl WHERE n = 1), N''), @P_WL2_out = ISNULL((SELECT txt FROM @wl WHERE n = 2), N'')
END
GO
