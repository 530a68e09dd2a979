-- 03_sequences.sql
-- Number sequences read with NEXT VALUE FOR (SqlDBCommon_ASRS.GetSEQ / GetWmsTskID):
-- ASRS_SEQ = WmsTskId of CMD_MST, ASRS_cmdno_SEQ = tote (cmdno) number,
-- ASRS_SNO_SEQ = command serial number (CmdSno).

CREATE SEQUENCE dbo.ASRS_SEQ AS bigint START WITH 1 INCREMENT BY 1
GO

CREATE SEQUENCE dbo.ASRS_cmdno_SEQ AS bigint START WITH 1 INCREMENT BY 1
GO

CREATE SEQUENCE dbo.ASRS_SNO_SEQ AS bigint START WITH 1 INCREMENT BY 1
GO
