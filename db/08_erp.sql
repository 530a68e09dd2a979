-- 08_erp.sql: the objects the ERP pull (006 EvdaVio/DataSync) needs.

-- Next ticket number of a notice table ('INASN' or 'OUTASN'): the table name, the date yyyyMMdd
-- and a running number per day of SYS_CONFIG 000003 digits (default 4), following the highest
-- number of that day already in the table.
CREATE FUNCTION dbo.Fun_CreateNo (@tableName nvarchar(50))
RETURNS nvarchar(50)
AS
BEGIN
    DECLARE @len int = 4, @prefix nvarchar(50), @last int = 0
    SELECT @len = CAST(config_value AS int) FROM dbo.SYS_CONFIG WHERE code = '000003'
    SET @prefix = @tableName + CONVERT(varchar(8), GETDATE(), 112)
    IF @tableName = 'INASN'
        SELECT @last = ISNULL(MAX(CAST(SUBSTRING(cticketcode, LEN(@prefix) + 1, 20) AS int)), 0)
        FROM dbo.INASN WHERE cticketcode LIKE @prefix + '%' AND LEN(cticketcode) = LEN(@prefix) + @len
          AND SUBSTRING(cticketcode, LEN(@prefix) + 1, 20) NOT LIKE '%[^0-9]%'
    ELSE IF @tableName = 'OUTASN'
        SELECT @last = ISNULL(MAX(CAST(SUBSTRING(cticketcode, LEN(@prefix) + 1, 20) AS int)), 0)
        FROM dbo.OUTASN WHERE cticketcode LIKE @prefix + '%' AND LEN(cticketcode) = LEN(@prefix) + @len
          AND SUBSTRING(cticketcode, LEN(@prefix) + 1, 20) NOT LIKE '%[^0-9]%'
    RETURN @prefix + RIGHT(REPLICATE('0', @len) + CAST(@last + 1 AS varchar(20)), @len)
END
GO
