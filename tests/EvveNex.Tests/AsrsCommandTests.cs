/*
 * Drives stored-procedure wrappers that turn inbound, outbound and transfer bill lines,
 * empty-location moves, manual RGV requests and dispatches into CMD_MST command rows, then reads
 * those rows back. Each fact seeds its own crane, stations, locations, stock and bills under the
 * random prefix p, so all keys it touches are its own. Run executes a procedure and hands it back,
 * so ReturnValue or ErrorMessage can be asserted in one expression. Cmd and Line flatten a command
 * or a bill line into one pipe-joined string that is compared whole. The last fact sends commands
 * and checks the JSON lines written to a file under the solution root.
 */
using System;
using System.IO;
using System.Linq;
using EvveNex.ASRS.Business.SP;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ExternalService.PellaVel;
using Newtonsoft.Json.Linq;
using Xunit;
using static EvveNex.Tests.Db;

namespace EvveNex.Tests
{
    /// <summary>J20: crane and RGV commands in CMD_MST made from bills, stock and locations keyed by a unique prefix p.</summary>
    public class AsrsCommandTests
    {
        /// <summary>
        /// The prefix is "A" plus seven hex characters of a new GUID, eight characters in all.
        /// xUnit builds a new instance for each fact, so every fact gets a fresh prefix and never
        /// matches rows left by another fact.
        /// </summary>
        readonly string p = "A" + Guid.NewGuid().ToString("N").Substring(0, 7);

        // Crane p+C (PLC type plc) with stations p+S, p+T; locations p+L1..L3 at 001/00n/003; stock of pallet p+PAL on L1.
        void Crane(string plc = "X")
        {
            Sql("insert into BASE_CRANECONFIG (CRANEID, PLCType, FLAG) values (@p0, @p1, '0')", p + "C", plc);
            Sql("insert into BASE_CRANECONFIG_DETIAL (id, CRANEID, SITEID) values (@p1, @p0, @p1), (@p2, @p0, @p2)", p + "C", p + "S", p + "T");
            // Each location's cx, cy and cz are joined in commands as Loc, so L1 reads 001001003.
            // The shared cz of 003 is the storey that Proc_CheckBillForAsrs accepts.
            Sql("insert into BASE_CARGOSPACE (id, cpositioncode, lineid, ctype, cx, cy, cz) values (@p1, @p1, @p0, 'A', '001', '001', '003'), (@p2, @p2, @p0, 'A', '001', '002', '003'), (@p3, @p3, @p0, 'A', '001', '003', '003')", p + "C", p + "L1", p + "L2", p + "L3");
            // Only L1 holds stock, five of part p+P on pallet p+PAL with nothing reserved. This
            // leaves L3 empty for the empty-location move and L2 free as a transfer target.
            Sql("insert into STOCK_CURRENT (id, cpositioncode, cinvcode, iqty, ioccupyqty, palletcode) values (@p0, @p1, @p2, 5, 0, @p3)", p + "K", p + "L1", p + "P", p + "PAL");
        }

        // Bill p+kind (INBILL, OUTBILL or ALLOCATE, ticket p+kind) with line p+kind+n on L1 (to L2).
        void Bill(string kind, params int[] lines)
        {
            // The ticket code equals the id, so procedures keyed by the bill id (Ids) and by
            // ticket (P_CticketCode) find the same header.
            Sql($"insert into {kind} (id, cticketcode) values (@p0, @p0)", p + kind);
            foreach (int n in lines)
            {
                // ALLOCATE_D names its pallet column palletcode and has the target
                // ctopositioncode, bound to L2 through @p5. The other line tables use pallet_code
                // plus a cinvname of 'part' and ignore @p5. Every line starts at asrs_status 0
                // with quantity 5 on L1.
                Sql(kind == "ALLOCATE" ? "insert into ALLOCATE_D (ids, id, cinvcode, iquantity, cpositioncode, ctopositioncode, palletcode, asrs_status) values (@p0, @p1, @p2, 5, @p3, @p5, @p4, 0)"
                    : $"insert into {kind}_D (ids, id, cinvcode, cinvname, iquantity, cpositioncode, pallet_code, asrs_status) values (@p0, @p1, @p2, 'part', 5, @p3, @p4, 0)",
                    p + kind + n, p + kind, p + "P", p + "L1", p + "PAL", p + "L2");
            }
        }

        // WmsTskId|CmdMode|Loc|NewLoc|StnNo|JHSite|CmdSts of the command matching where (its values @p0, @p1, ...).
        string Cmd(string where, params object[] values)
        {
            // ISNULL keeps every field present so positions stay fixed. For example, an inbound
            // command reads "tsk|1|001001003||S||0", with NewLoc and JHSite empty. Val gives null
            // when no row matches, which the cancel checks rely on.
            return Val("select convert(nvarchar(20), WmsTskId) + '|' + CmdMode + '|' + ISNULL(Loc, '') + '|' + ISNULL(NewLoc, '') + '|' + ISNULL(StnNo, '') + '|' + ISNULL(JHSite, '') + '|' + CmdSts from CMD_MST where " + where, values);
        }

        // asrs_status|wmstskid of a bill line.
        string Line(string table, string ids)
        {
            // A line without a task gives an empty second field. A reset line therefore reads
            // "0|".
            return Val($"select convert(nvarchar(10), cast(asrs_status as int)) + '|' + ISNULL(convert(nvarchar(20), cast(wmstskid as int)), '') from {table} where ids = @p0", ids);
        }

        /// <summary>
        /// Returning the same instance typed as T lets a test read procedure-specific outputs after
        /// executing it inline.
        /// </summary>
        static T Run<T>(T proc) where T : ProcedureBase
        {
            proc.Execute();
            return proc;
        }

        [Fact]
        public void InboundLinesAreSentCancelledAndShownOnTheBoard()
        {
            Crane();
            Bill("INBILL", 1, 2);
            string d1 = p + "INBILL1", S = p + "S";
            // Storey 003 passes because every line sits on L1, whose cz is 003. Storey 004 fails
            // and names L1 in the message.
            Assert.Equal(0, Run(new Proc_CheckBillForAsrs { P_CticketCode = p + "INBILL", P_Storey = "003" }).ReturnValue);
            Assert.Equal("储位[" + p + "L1]不在第[004]层", Run(new Proc_CheckBillForAsrs { P_CticketCode = p + "INBILL", P_Storey = "004" }).ErrorMessage);

            // Sending one line creates a mode-1 command from L1's code to station S in status 0.
            // It also marks the line with asrs_status 1 and the new task number.
            var one = Run(new PROC_ASRS_InChangeStatus { Ids = d1, Space = S, Lineid = p + "C", UserNo = "u1" });
            Assert.Null(one.ErrorMessage);
            string tsk = Val("select convert(nvarchar(20), WmsTskId) from CMD_MST where LineId = @p0", p + "C");
            Assert.Equal(tsk + "|1|001001003||" + S + "||0", Cmd("LineId = @p0", p + "C"));
            Assert.Equal("1|" + tsk, Line("INBILL_D", d1));

            // The board reads the waiting command for this station and line, showing the part as
            // code, name and quantity to two decimals.
            var tv = new Proc_TVShow { P_StnNO = S, P_LineID = p + "C" };
            tv.Execute();
            Assert.Equal(new[] { "入库等待", p + "L1", p + "P part x5.00", "" }, new[] { tv.P_Status_out, tv.P_PositionCode_out, tv.P_WL1_out, tv.P_WL2_out });

            // the second call on the waiting line cancels it; then the whole bill is sent
            Assert.Equal(0, Run(new PROC_ASRS_InChangeStatus { Ids = d1, Space = S, Lineid = p + "C" }).ReturnValue);
            // Cancelling resets the line to status 0 with no task.
            Assert.Equal("0|", Line("INBILL_D", d1));
            Assert.Null(Cmd("LineId = @p0", p + "C"));
            Assert.Null(Run(new PROC_ASRS_InBill_All { Ids = p + "INBILL", Space = S, Lineid = p + "C" }).ErrorMessage);
            Assert.Equal("2", Val("select count(1) from CMD_MST where LineId = @p0 and CmdMode = '1'", p + "C"));
            Assert.Equal("单据[" + p + "INBILL]已全部下发", Run(new Proc_CheckBillForAsrs { P_CticketCode = p + "INBILL" }).ErrorMessage);

            // a running command can't be cancelled: nothing of the bill is cancelled
            Sql("update CMD_MST set CmdSts = '1' where WmsTskId = (select wmstskid from INBILL_D where ids = @p0)", p + "INBILL2");
            var cancel = Run(new PROC_ASRS_InCancel_All { Ids = p + "INBILL", UserNo = "u1" });
            // ReturnValue 1, with both commands still present, shows the bill-wide cancel is all
            // or nothing.
            Assert.Equal(1, cancel.ReturnValue);
            Assert.EndsWith("状态是[执行中]，不能取消", cancel.ErrorMessage);
            Assert.Equal("2", Val("select count(1) from CMD_MST where LineId = @p0", p + "C"));
            tv.Execute();
            Assert.Equal("入库执行中", tv.P_Status_out);
        }

        [Fact]
        public void OutboundLineGoesOutComesBackAndIsCancelled()
        {
            Crane();
            Bill("OUTBILL", 1);
            string d = p + "OUTBILL1", S = p + "S";
            // The return procedure refuses before any outbound command exists for the line.
            Assert.Equal("明细[" + d + "]没有出库命令，不能回库", Run(new PROC_ASRS_InChangeStatus_Out_I { Ids = d, Lineid = p + "C" }).ErrorMessage);

            Assert.Null(Run(new PROC_ASRS_OutChangeStatus { Ids = d, Space = S, Lineid = p + "C", UserNo = "u1" }).ErrorMessage);
            string out1 = Line("OUTBILL_D", d).Split('|')[1];
            // An outbound command is mode 2 and carries the station both as StnNo and as JHSite.
            Assert.Equal(out1 + "|2|001001003||" + S + "|" + S + "|0", Cmd("WmsTskId = @p0", int.Parse(out1)));
            Assert.Null(Run(new PROC_ASRS_InChangeStatus_Out_I { Ids = d, Lineid = p + "C", UserNo = "u1" }).ErrorMessage);
            string back = Line("OUTBILL_D", d).Split('|')[1];
            Assert.Equal(back + "|1|001001003||" + S + "||0", Cmd("WmsTskId = @p0", int.Parse(back)));
            // The return command's SourceWmsTskId points at the retrieval, and both rows share one
            // cmdno.
            Assert.Equal(out1 + "|1", Val("select max(SourceWmsTskId) + '|' + convert(varchar(10), count(distinct cmdno)) from CMD_MST where LineId = @p0", p + "C"));

            // cancelling the line removes the return and the retrieval
            Assert.Equal(0, Run(new PROC_ASRS_OutCancel { Ids = d }).ReturnValue);
            Assert.Equal("0|", Line("OUTBILL_D", d));
            Assert.Equal("0", Val("select count(1) from CMD_MST where LineId = @p0", p + "C"));
        }

        [Fact]
        public void TransferLineIsMovedCompletedByHandAndAbnormally()
        {
            Crane();
            Bill("ALLOCATE", 1, 2);
            string d1 = p + "ALLOCATE1", d2 = p + "ALLOCATE2";
            Assert.Null(Run(new PROC_ASRS_AlloChangeStatus { Ids = d1, Space = p + "S", Lineid = p + "C" }).ErrorMessage);
            // The second line is sent without a station, and its command is still created.
            Assert.Null(Run(new PROC_ASRS_AlloChangeStatus { Ids = d2, Lineid = p + "C" }).ErrorMessage);
            string t1 = Line("ALLOCATE_D", d1).Split('|')[1], t2 = Line("ALLOCATE_D", d2).Split('|')[1];
            // A transfer command is mode 5, with Loc from L1 and NewLoc from L2.
            Assert.Equal(t1 + "|5|001001003|001002003|" + p + "S||0", Cmd("WmsTskId = @p0", int.Parse(t1)));

            var op = Run(new Proc_ASRS_Operate { P_wmstskid = int.Parse(t1), P_Opera = "Complete" });
            Assert.Equal(0, op.ReturnValue);
            // Completing by hand sets the bill line to status 7 and keeps its task number.
            Assert.Equal("7|" + t1, Line("ALLOCATE_D", d1));
            // A completed line cannot be sent again.
            Assert.Equal("明细[" + d1 + "]已完成", Run(new PROC_ASRS_AlloChangeStatus { Ids = d1, Lineid = p + "C" }).ErrorMessage);
            Assert.Equal("不支持的操作[Stop]", Run(new Proc_ASRS_Operate { P_wmstskid = int.Parse(t2), P_Opera = "Stop" }).ErrorMessage);

            // P_ID t2 completes even though P_IDS names an already completed task and an unknown
            // one. Each problem adds a ';'-ended message, and ReturnValue becomes 1.
            var ab = Run(new Proc_AbnormalCompleteTaskProcess { P_ID = t2, P_IDS = t1 + ",x", P_UserNo = "u1" });
            Assert.Equal(1, ab.ReturnValue);
            Assert.Equal("任务[" + t1 + "]已完成;任务[x]不存在;", ab.ErrorMessage);
            Assert.Equal("7|" + t2, Line("ALLOCATE_D", d2));
            // Abnormal completion writes status 7 and the result text to the command itself as
            // well as to the line.
            Assert.Equal("7|异常完成", Val("select CmdSts + '|' + Result from CMD_MST where WmsTskId = @p0", int.Parse(t2)));

            // a list of tasks longer than 50 characters is completed to its last task
            var tasks = new System.Collections.Generic.List<int>();
            // Tasks are added until the comma-joined list passes 50 characters, so the last ids
            // lie past that length.
            while (string.Join(",", tasks).Length <= 50)
            {
                tasks.Add(EvveNex.ASRS.Business.Others.SqlDBCommon_ASRS.GetWmsTskID());
                // Each task is inserted as running (CmdSts '1') so abnormal completion has
                // something to complete.
                Sql("insert into CMD_MST (WmsTskId, CmdSts, LineId) values (@p0, '1', @p1)", tasks.Last(), p + "C");
            }
            var all = Run(new Proc_AbnormalCompleteTaskProcess { P_IDS = string.Join(",", tasks), P_UserNo = "u1" });
            // Success means ReturnValue 0 and a null message, compared as one tuple.
            Assert.Equal((0, (string)null), (all.ReturnValue, all.ErrorMessage));
            Assert.Equal(tasks.Count.ToString(), Val("select count(1) from CMD_MST where WmsTskId between @p0 and @p1 and CmdSts = '7' and Result = N'异常完成'", tasks.First(), tasks.Last()));
        }

        [Fact]
        public void EmptyLocationRgvDispatchAndMoveOutMakeCommands()
        {
            Crane();
            // Because L3 is empty, a mode-2 move from it to station S is allowed.
            var empty = Run(new PROC_EmptyCargospaceInOrOut { positionCode = p + "L3", cmdMode = 2, lineId = p + "C", stnNo = p + "S", UserNo = "u1" });
            Assert.Null(empty.ErrorMessage);
            Assert.EndsWith("|2|001003003||" + p + "S|" + p + "S|0", Cmd("LineId = @p0 and REMARK = N'空库位移动'", p + "C"));
            // The pending command on L3 blocks a second request.
            Assert.Equal("储位[" + p + "L3]有未完成的命令", Run(new PROC_EmptyCargospaceInOrOut { positionCode = p + "L3", cmdMode = 1, lineId = p + "C" }).ErrorMessage);
            // L1 has stock, so it is refused as an empty-location move.
            Assert.Equal("储位[" + p + "L1]有库存，不是空库位", Run(new PROC_EmptyCargospaceInOrOut { positionCode = p + "L1", cmdMode = 1 }).ErrorMessage);

            var moveOut = new Proc_CreateTicketsByPositioncode_OUT { P_Positioncode = p + "L1", P_LineId = p + "C", P_SITEID = p + "S", P_UserNo = "u1" };
            moveOut.Execute();
            // This procedure reports success through the string output "0", not ReturnValue.
            Assert.Equal("0", moveOut.P_Return_Value);
            Assert.EndsWith("|2|001001003||" + p + "S|" + p + "S|0", Cmd("PACKAGENO = @p0", p + "PAL"));
            var rgv = new Proc_CreateRGVCommandManually { P_LineId = p + "C", P_SiteId = p + "T", P_PalletCode = p + "PAL", P_UserNo = "u1" };
            rgv.Execute();
            // The move-out just made left a pending command on L1, so an RGV request for the
            // pallet stored there is refused.
            Assert.Equal(new object[] { 1, "储位[" + p + "L1]有未完成的命令" }, new object[] { rgv.P_ReturnValue, rgv.P_INFOTEXT });
            Sql("insert into STOCK_CURRENT (id, cpositioncode, cinvcode, iqty, palletcode) values (@p0, @p1, @p2, 1, @p3)", p + "K2", p + "L2", p + "P", p + "PB");
            rgv.P_PalletCode = p + "PB";
            // The same request object is reused with pallet PB, which lies on L2 with no pending
            // command, and the command targets station T.
            rgv.Execute();
            Assert.Equal(0, rgv.P_ReturnValue);
            Assert.EndsWith("|2|001002003||" + p + "T|" + p + "T|0", Cmd("PACKAGENO = @p0", p + "PB"));

            var dispatch = Run(new PROC_CreateDispatch { P_TYpe = "5", P_BeginSiteCode = p + "S", P_EndSiteCode = p + "T", P_PackageNO = p + "BOX", P_SourceCode = p + "SRC", P_UserNo = "u1" });
            Assert.Null(dispatch.ErrorMessage);
            // For a dispatch, Loc holds the begin site, and NewLoc, StnNo and JHSite all hold the
            // end site.
            Assert.EndsWith("|5|" + p + "S|" + p + "T|" + p + "T|" + p + "T|0", Cmd("PACKAGENO = @p0", p + "BOX"));
            // A second dispatch for the same package is refused while the first is unfinished.
            Assert.Equal("托盘[" + p + "BOX]有未完成的命令", Run(new PROC_CreateDispatch { P_TYpe = "5", P_BeginSiteCode = p + "S", P_EndSiteCode = p + "T", P_PackageNO = p + "BOX" }).ErrorMessage);
        }

        [Fact]
        public void CommandsOfAnLkCraneArePostedToTheWcs()
        {
            // The crane's PLC type is LK, and commands on this crane are the ones expected to be
            // posted by Send.
            Crane("LK");
            Bill("OUTBILL", 1);
            Assert.Null(Run(new PROC_ASRS_OutChangeStatus { Ids = p + "OUTBILL1", Space = p + "S", Lineid = p + "C" }).ErrorMessage);
            string tsk = Val("select WmsTskId from CMD_MST where LineId = @p0", p + "C");

            new SendASRSCommand().Send();

            // SendAPI '1' marks the command as posted.
            Assert.Equal("1", Val("select SendAPI from CMD_MST where WmsTskId = @p0", int.Parse(tsk)));
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries to the folder holding the solution file, where the
            // posted commands are logged.
            while (!File.Exists(Path.Combine(dir.FullName, "EvveNex.sln")))
            {
                dir = dir.Parent;
            }
            // Blank lines are skipped, and each line's "command" object is read. The last one with
            // this task number is the most recent post.
            JObject sent = File.ReadAllLines(Path.Combine(dir.FullName, ".run/test/wcs-commands.jsonl")).Where(l => l.Trim() != "")
                .Select(l => (JObject)JObject.Parse(l)["command"]).Last(c => (string)c["taskNo"] == tsk);
            // The posted body carries business type 2 (retrieval), L1's code as origin and station
            // S as destination.
            Assert.Equal(new[] { "2", "001001003", p + "S" }, new[] { (string)sent["bussinessType"], (string)sent["locationFrom"], (string)sent["locationTo"] });
        }
    }
}
