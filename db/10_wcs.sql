-- 10_wcs.sql: the objects the WCS command dispatch (006 PellaVel/SendASRSCommand) needs.
-- CMD_MST.CmdSts '0' = waiting, '1' = running (unfinished, as SqlDBCommon_ASRS.CheckStatusCmd_Mst
-- counts them); SendAPI '1' = accepted by the WCS.

-- The commands of crane @lineId waiting and not yet sent to the WCS, in send order (priority, then id).
CREATE PROCEDURE dbo.Proc_LK_GetCommands @lineId nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM dbo.CMD_MST
    WHERE LineId = @lineId AND CmdSts = '0' AND ISNULL(SendAPI, '0') <> '1'
    ORDER BY PRT, WmsTskId
END
GO

-- '1' (don't send) unless the command is still a waiting, unsent, not paused command of crane @lineId, else '0'.
CREATE FUNCTION dbo.Fun_CheckCMDStatus (@lineId nvarchar(50), @wmsTskId int, @defined nvarchar(50))
RETURNS nvarchar(10)
AS
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.CMD_MST WHERE WmsTskId = @wmsTskId AND LineId = @lineId AND CmdSts = '0'
               AND ISNULL(SendAPI, '0') <> '1' AND ISNULL(IsPause, '0') <> '1')
        RETURN '0'
    RETURN '1'
END
GO

-- Pallet separation check of a command: 1 (skip it) while an earlier command of the same pallet is
-- unfinished (the pallet is still out, e.g. at a station being split); 2 (stop the crane, keeping the
-- order) for an outbound to a station where an earlier sent outbound of the crane is unfinished; else 0.
CREATE PROCEDURE dbo.Proc_CheckSeparate @WmsTskId int
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @line nvarchar(50), @pallet nvarchar(50), @stn nvarchar(50), @mode nvarchar(10), @other int
    SELECT @line = LineId, @pallet = PACKAGENO, @stn = StnNo, @mode = CmdMode FROM dbo.CMD_MST WHERE WmsTskId = @WmsTskId
    SELECT TOP 1 @other = WmsTskId FROM dbo.CMD_MST
    WHERE ISNULL(@pallet, '') <> '' AND PACKAGENO = @pallet AND WmsTskId < @WmsTskId AND CmdSts IN ('0', '1')
    ORDER BY WmsTskId
    IF @other IS NOT NULL
    BEGIN
        SELECT 1 AS ReturnValue, N'托盘[' + @pallet + N']有未完成的命令[' + CAST(@other AS nvarchar(20)) + N']，等待分盘完成' AS MSG
        RETURN
    END
    SELECT TOP 1 @other = WmsTskId FROM dbo.CMD_MST
    WHERE @mode = '2' AND LineId = @line AND StnNo = @stn AND CmdMode = '2' AND WmsTskId <> @WmsTskId
      AND SendAPI = '1' AND CmdSts IN ('0', '1')
    ORDER BY WmsTskId
    IF @other IS NOT NULL
    BEGIN
        SELECT 2 AS ReturnValue, N'站点[' + @stn + N']有未完成的出库命令[' + CAST(@other AS nvarchar(20)) + N']，后续命令暂停下发' AS MSG
        RETURN
    END
    SELECT 0 AS ReturnValue, N'' AS MSG
END
GO
