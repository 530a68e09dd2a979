-- 09_settings.sql
-- The settings rows the program needs to run: configuration values (SYS_CONFIG), the
-- WMS <-> ERP code mappings and ERP document reasons the ERP pull needs
-- (BASE_TypeMapping, BASE_DOCUREASON), the code lists the code looks up (SYS_PARAMETER)
-- and the scheduled jobs of the Windows service (SYS_Job).
-- There is deliberately no row for SYS_CONFIG 999998/999999: the licence check
-- (BaseCommQuery.CheckLoginExpire) must keep failing.

-- ===================================================================================
-- SYS_CONFIG
-- ===================================================================================

-- DataSync.Interface_EvdaVio: rows per ERP request page.
INSERT INTO dbo.SYS_CONFIG (code, config_value, config_desc) VALUES ('010001', '50', N'ERP接口每页行数')
GO
-- DataSync.Interface_EvdaVio: first date (yyyy-MM-dd) pulled from the ERP when a case has
-- no run record yet.
INSERT INTO dbo.SYS_CONFIG (code, config_value, config_desc) VALUES ('900001', '2024-01-01', N'ERP接口首次同步起始日期')
GO
-- Comm_Sys.GetLength: length of document numbers.
INSERT INTO dbo.SYS_CONFIG (code, config_value, config_desc) VALUES ('000003', '4', N'单据流水号长度')
GO
-- SqlDBCommon_ASRS.ASRS_Cy_ChangeStatus: '1' = refuse a stocktake command while AS/RS
-- commands are waiting or running in CMD_MST.
INSERT INTO dbo.SYS_CONFIG (code, config_value, config_desc) VALUES ('300002', '1', N'是否启用检查中间表状态')
GO
-- BaseCommQuery.ShowExpireMSG: days before licence expiry that the warning shows.
INSERT INTO dbo.SYS_CONFIG (code, config_value, config_desc) VALUES ('999997', '7', N'授权到期提前提醒天数')
GO

-- ===================================================================================
-- BASE_TypeMapping (read by DataSync and by the NCS completion reports)
-- ===================================================================================

-- The ERP (U8) warehouse the WMS serves.
INSERT INTO dbo.BASE_TypeMapping (ID, type, WMS_TypeCode, WMS_TypeName, ERP_TypeCode, ERP_TypeName, CStatus, dcreatetime, dcreateuser)
VALUES ('MAP-WH-XL', 'WareHouse_Type', 'XL', N'立库仓', '01', N'U8仓库01', '0', '2024-01-01', 'WMS')
GO
-- ERP inventory class (prefix of cInvCCode) of the parts the WMS keeps.
INSERT INTO dbo.BASE_TypeMapping (ID, type, WMS_TypeCode, WMS_TypeName, ERP_TypeCode, ERP_TypeName, CStatus, dcreatetime, dcreateuser)
VALUES ('MAP-PART-2', 'PART_TYPE', '2', N'物料', '01', N'U8存货分类01', '0', '2024-01-01', 'WMS')
GO
-- ERP receive/send categories (cRdCode) of the inbound and outbound documents.
INSERT INTO dbo.BASE_TypeMapping (ID, type, WMS_TypeCode, WMS_TypeName, ERP_TypeCode, ERP_TypeName, CStatus, dcreatetime, dcreateuser)
VALUES ('MAP-IN-46', 'IN', '46', N'产成品入库', '102', N'产成品入库', '0', '2024-01-01', 'WMS')
GO
INSERT INTO dbo.BASE_TypeMapping (ID, type, WMS_TypeCode, WMS_TypeName, ERP_TypeCode, ERP_TypeName, CStatus, dcreatetime, dcreateuser)
VALUES ('MAP-IN-1110', 'IN', '1110', N'其他入库', '109', N'其他入库', '0', '2024-01-01', 'WMS')
GO
INSERT INTO dbo.BASE_TypeMapping (ID, type, WMS_TypeCode, WMS_TypeName, ERP_TypeCode, ERP_TypeName, CStatus, dcreatetime, dcreateuser)
VALUES ('MAP-OUT-202', 'OUT', '202', N'销售出库', '201', N'销售出库', '0', '2024-01-01', 'WMS')
GO
INSERT INTO dbo.BASE_TypeMapping (ID, type, WMS_TypeCode, WMS_TypeName, ERP_TypeCode, ERP_TypeName, CStatus, dcreatetime, dcreateuser)
VALUES ('MAP-OUT-206', 'OUT', '206', N'其他出库', '209', N'其他出库', '0', '2024-01-01', 'WMS')
GO

-- ===================================================================================
-- BASE_DOCUREASON: DataSync rejects an ERP inbound/outbound row whose cRdCode has no
-- reason with isfromerp '1'. One per mapped cRdCode above.
-- ===================================================================================

INSERT INTO dbo.BASE_DOCUREASON (id, reasoncode, reasoncontent, isfromerp, cstatus) VALUES ('RSN-102', '102', N'产成品入库', '1', '0')
GO
INSERT INTO dbo.BASE_DOCUREASON (id, reasoncode, reasoncontent, isfromerp, cstatus) VALUES ('RSN-109', '109', N'其他入库', '1', '0')
GO
INSERT INTO dbo.BASE_DOCUREASON (id, reasoncode, reasoncontent, isfromerp, cstatus) VALUES ('RSN-201', '201', N'销售出库', '1', '0')
GO
INSERT INTO dbo.BASE_DOCUREASON (id, reasoncode, reasoncontent, isfromerp, cstatus) VALUES ('RSN-209', '209', N'其他出库', '1', '0')
GO

-- The area new ERP parts are linked to (DataSync.WS_MATERIAL_U8: setting AREA = area_name)
-- and the WMS warehouse of ERP warehouse 01, whose worktype ERP notices take
-- (CommonHelp.GetWorkTypeByWareHouse).
INSERT INTO dbo.BASE_AREA (id, area_name, createtime, createowner) VALUES ('AREA-LK', N'立库区', '2024-01-01', 'WMS')
GO
INSERT INTO dbo.BASE_WAREHOUSE (id, cwareid, cwarename, cerpcode, worktype, cdefine2, cstatus, bonded, createtime, createowner)
VALUES ('WH-XL', 'XL', N'立库仓', '01', '0', '0', '0', 'N', '2024-01-01', 'WMS')
GO

-- ===================================================================================
-- SYS_PARAMETER: the code lists the code joins (V_SYS_PARAMETER, LANGUAGEID zh-CN).
-- FLAG_GUID is the key of translations in BASE_RESOURCES.
-- ===================================================================================

-- Receiving-bill status (RD/INQuery.InBillQuery).
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('INBILL.0', 'INBILL', '0', N'新建', 1, NULL, 'INBILL.0')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('INBILL.1', 'INBILL', '1', N'已入库', 2, NULL, 'INBILL.1')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('INBILL.2', 'INBILL', '2', N'已回传', 3, NULL, 'INBILL.2')
GO

-- Work type of a document (INASN.WORKTYPE, INBILL.worktype, OUTASN.worktype);
-- the same codes as BASE_WAREHOUSE.cdefine2.
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('WorkType.0', 'WorkType', '0', N'立库作业', 1, NULL, 'WorkType.0')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('WorkType.1', 'WorkType', '1', N'平库作业', 2, NULL, 'WorkType.1')
GO

-- Inbound types (INASN.itype / INBILL.itype).
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('INTYPE.46', 'INTYPE', '46', N'产成品入库', 1, NULL, 'INTYPE.46')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('INTYPE.1110', 'INTYPE', '1110', N'其他入库', 2, NULL, 'INTYPE.1110')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('INTYPE.43', 'INTYPE', '43', N'生产退料入库', 3, NULL, 'INTYPE.43')
GO

-- Outbound types (OUTASN.itype / OUTBILL.otype / OUTMIXED.OTYPE).
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('OUTTYPE.202', 'OUTTYPE', '202', N'销售出库', 1, NULL, 'OUTTYPE.202')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('OUTTYPE.206', 'OUTTYPE', '206', N'其他出库', 2, NULL, 'OUTTYPE.206')
GO

-- Mixed-pack status (Mixed/MixedQuery).
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('MixedStatus.0', 'MixedStatus', '0', N'新建', 1, NULL, 'MixedStatus.0')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('MixedStatus.1', 'MixedStatus', '1', N'已完成', 2, NULL, 'MixedStatus.1')
GO

-- Answers of FUN_SN_ITEM_CONTROL (BaseCommQuery.IsCinSNPossible: 'NO' = the part is scanned by SN).
INSERT INTO dbo.PROC_FUN_RETURN_INFO (id, fun_proc_name, info_code, info_result, info_msg) VALUES
('FUN_SN_ITEM_CONTROL.0', 'FUN_SN_ITEM_CONTROL', '0', 'NO', N'料号按SN管控，需扫描SN'),
('FUN_SN_ITEM_CONTROL.1', 'FUN_SN_ITEM_CONTROL', '1', 'YES', N'料号不按SN管控'),
('FUN_SN_ITEM_CONTROL.2', 'FUN_SN_ITEM_CONTROL', '2', 'YES', N'料号不存在')
GO

-- Crane command modes (CMD_MST.CmdMode, V_PLC_CMD_MST.cmdMode; ReportRepository).
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('CommandType_PLC.1', 'CommandType_PLC', '1', N'入库', 1, NULL, 'CommandType_PLC.1')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('CommandType_PLC.2', 'CommandType_PLC', '2', N'出库', 2, NULL, 'CommandType_PLC.2')
GO
INSERT INTO dbo.SYS_PARAMETER (ID, FLAG_TYPE, FLAG_ID, FLAG_NAME, SORTID, MEMO, FLAG_GUID) VALUES ('CommandType_PLC.5', 'CommandType_PLC', '5', N'库内移库', 3, NULL, 'CommandType_PLC.5')
GO

-- ===================================================================================
-- SYS_Job: the jobs of EvveNex.ExternalService.dll run by the Windows service
-- (JOBS.md J2-J10; only public parameterless methods can be run).
-- dayfretype 2 = every splittime seconds, 1 = once a day at oncedayfre.
-- ===================================================================================

-- J2 ERP customers -> BASE_CLIENT
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J02-SyncCUSTOMER', N'ERP客户同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncCUSTOMER', 2, NULL, 3600, N'U8 customer -> BASE_CLIENT', NULL, NULL, 1)
GO
-- J3 ERP materials -> BASE_PART, BASE_PART_AREA
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J03-SyncMATERIAL', N'ERP物料同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncMATERIAL', 2, NULL, 3600, N'U8 inventory -> BASE_PART', NULL, NULL, 1)
GO
-- J4 ERP stock snapshot -> TEMP_STOCK_CHECK
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J04-SyncSTOCK', N'ERP库存快照', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncSTOCK', 1, '23:30', 0, N'U8 CurrentStock -> TEMP_STOCK_CHECK', NULL, NULL, 1)
GO
-- J5 ERP inbound notices -> INASN/INASN_D
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J05-SyncPDTINASN', N'ERP产成品入库通知同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncPDTINASN', 2, NULL, 300, N'U8 RdRecord10 -> INASN', NULL, NULL, 1)
GO
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J05-SyncOTHERINASN', N'ERP其他入库通知同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncOTHERINASN', 2, NULL, 300, N'U8 RdRecord08 -> INASN', NULL, NULL, 1)
GO
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J05-SyncINASNManual', N'ERP入库通知补同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncINASNManual', 1, '02:00', 0, N'SyncPDTINASN + SyncOTHERINASN, daily catch-up', NULL, NULL, 1)
GO
-- J6 ERP outbound notices -> OUTASN/OUTASN_D
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J06-SyncSALESOUTASN', N'ERP销售出库通知同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncSALESOUTASN', 2, NULL, 300, N'U8 RdRecord32 -> OUTASN', NULL, NULL, 1)
GO
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J06-SyncOTHEROUTASN', N'ERP其他出库通知同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncOTHEROUTASN', 2, NULL, 300, N'U8 RdRecord09 -> OUTASN', NULL, NULL, 1)
GO
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J06-SyncOutManual', N'ERP出库通知补同步', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.EvdaVio.DataSync', 'SyncOutManual', 1, '02:10', 0, N'SyncSALESOUTASN + SyncOTHEROUTASN, daily catch-up', NULL, NULL, 1)
GO
-- J7 NCS inbound completion report
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J07-InAsnAotoSync', N'入库完成回传NCS', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.NCS.InAsnSync', 'InAsnAotoSync', 2, NULL, 300, N'INASN/INBILL -> NCS WS_INASN_COMPLETE', NULL, NULL, 1)
GO
-- J8 NCS outbound completion report
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J08-OutAsnAotoSync', N'出库完成回传NCS', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.NCS.OutAsnSync', 'OutAsnAotoSync', 2, NULL, 300, N'OUTASN/OUTBILL -> NCS WS_OUTASN_COMPLETE', NULL, NULL, 1)
GO
-- J9 NCS stock comparison -> RPT_STOCK_DISCREPENCY
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J09-CompareAllFromErp', N'库存比对', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.NCS.StockCompare', 'CompareAllFromErp', 1, '06:00', 0, N'NCS WS_STOCK vs STOCK_CURRENT -> RPT_STOCK_DISCREPENCY', NULL, NULL, 1)
GO
-- J10 WCS command dispatch
INSERT INTO dbo.SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, description, beginruntime, lastendtime, cstatus)
VALUES ('J10-SendASRSCommand', N'下发AS/RS命令', 'EvveNex.ExternalService.dll', 'EvveNex.ExternalService.PellaVel.SendASRSCommand', 'Send', 2, NULL, 10, N'CMD_MST -> WCSAPI', NULL, NULL, 1)
GO

-- The mail account SendEmail sends through (enablessl 1 selects it): the mail stand-in on this
-- machine; a site puts its own SMTP server here.
INSERT INTO dbo.BASE_SENDEMAILPELON (email, host, prot, password, enablessl) VALUES ('wms@wms.local', '127.0.0.1', 2525, '', 1)
GO
