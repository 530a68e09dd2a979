-- 20_reports.sql: reports (J23). V_INASSIT_Report is in 02_views.sql.

-- Line-side workload of day @asrsdate ('yyyy-MM-dd...') per production line (@line: line id or part of its
-- name, '' = all): bill lines put into (In) and picked from (Out) the line's locations (BASE_LINE_INFO).
CREATE FUNCTION dbo.Fun_GetLineWorkReport (@asrsdate nvarchar(30), @line nvarchar(200))
RETURNS TABLE
AS
RETURN (
    SELECT l.lineid AS LineID, l.linename AS LineName,
           COUNT(CASE WHEN w.io = 1 THEN 1 END) AS InLines, ISNULL(SUM(CASE WHEN w.io = 1 THEN w.qty END), 0) AS InQty,
           COUNT(CASE WHEN w.io = 2 THEN 1 END) AS OutLines, ISNULL(SUM(CASE WHEN w.io = 2 THEN w.qty END), 0) AS OutQty
    FROM dbo.BASE_LINE_LIST l
    LEFT JOIN (SELECT i.lineid, 1 AS io, d.iquantity AS qty
               FROM dbo.INBILL_D d JOIN dbo.BASE_LINE_INFO i ON i.cpositioncode = d.cpositioncode
               WHERE CONVERT(varchar(10), d.dindate, 120) = LEFT(@asrsdate, 10)
               UNION ALL
               SELECT i.lineid, 2, d.iquantity
               FROM dbo.OUTBILL_D d JOIN dbo.BASE_LINE_INFO i ON i.cpositioncode = d.cpositioncode
               WHERE CONVERT(varchar(10), d.doutdate, 120) = LEFT(@asrsdate, 10)) w ON w.lineid = l.lineid
    WHERE ISNULL(@line, '') = '' OR l.lineid = @line OR l.linename LIKE '%' + @line + '%'
    GROUP BY l.lineid, l.linename
)
GO

-- Replaces the rows of user @P_UserNo in RPT_INANDOUTBILLINFO with the lines of the receiving (IN) and
-- shipping (OUT) bills created from day @P_BeginDate to day @P_EndDate.
CREATE PROCEDURE dbo.GET_INANDOUTBILLINFO
    @P_BeginDate datetime, @P_EndDate datetime, @P_UserNo nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON
    DELETE FROM dbo.RPT_INANDOUTBILLINFO WHERE userno = @P_UserNo
    INSERT INTO dbo.RPT_INANDOUTBILLINFO (userno, billtype, cticketcode, cerpcode, itype, cstatus, dcreatetime, dindate,
                                          cinvcode, cinvname, iquantity, cpositioncode)
    SELECT @P_UserNo, 'IN', b.cticketcode, b.cerpcode, b.itype, b.cstatus, b.dcreatetime, b.dindate,
           d.cinvcode, d.cinvname, d.iquantity, d.cpositioncode
    FROM dbo.INBILL b LEFT JOIN dbo.INBILL_D d ON d.id = b.id
    WHERE CONVERT(date, b.dcreatetime) BETWEEN CONVERT(date, @P_BeginDate) AND CONVERT(date, @P_EndDate)
    UNION ALL
    SELECT @P_UserNo, 'OUT', b.cticketcode, b.cerpcode, b.otype, b.cstatus, b.dcreatetime, b.dindate,
           d.cinvcode, d.cinvname, d.iquantity, d.cpositioncode
    FROM dbo.OUTBILL b LEFT JOIN dbo.OUTBILL_D d ON d.id = b.id
    WHERE CONVERT(date, b.dcreatetime) BETWEEN CONVERT(date, @P_BeginDate) AND CONVERT(date, @P_EndDate)
END
GO
