using System;
using System.IO;
using System.Linq;
using EvveNex.ExternalService.PellaVel;
using EvveNex.WMS.DAL.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvveNex.Tests
{
    /// <summary>J10: crane commands of CMD_MST posted to the WCS stand-in that test.sh starts.</summary>
    public class WcsDispatchTests
    {
        // the WCS stand-in's store (test.sh: .run/test/wcs-commands.jsonl in the repository)
        static readonly string Store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../.run/test/wcs-commands.jsonl");

        /// <summary>
        /// Takes 32 random bits, clears the top two and the low eight, and sets bit 30. The result
        /// is a positive value from 0x40000000 to 0x7FFFFF00 with a zero low byte, so adding 1 to 4
        /// cannot overflow; for example, 0x12345678 becomes 0x52345600.
        /// </summary>
        static int NewIds()
        {
            return (BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0) & 0x3FFFFF00) | 0x40000000;
        }

        static string Crane()
        {
            // A 'T' plus 8 hex characters crane id, inserted with the same PLCType and FLAG for
            // every crane.
            string id = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            DapperHelper.Execute("insert into BASE_CRANECONFIG (CRANEID, PLCType, FLAG) values (@id, 'LK', '0')", new { id });
            return id;
        }

        static void Cmd(int id, string line, string mode, string stn, string sts = "0", string sendApi = null, string pallet = null, string isPause = null)
        {
            // Defaults the pallet to P+id. Loc, NewLoc and JHSite are built as 'L'+pallet,
            // 'N'+pallet and 'J'+station, so the asserts can predict the sent locations, such as
            // LP{id} and JS1.
            pallet = pallet ?? "P" + id;
            DapperHelper.Execute("insert into CMD_MST (WmsTskId, CmdSts, PRT, StnNo, CmdMode, Loc, NewLoc, LineId, PACKAGENO, IsPause, SendAPI, JHSite) values (@id, @sts, '5', @stn, @mode, 'L' + @pallet, 'N' + @pallet, @line, @pallet, @isPause, @sendApi, 'J' + @stn)",
                new { id, line, mode, stn, sts, sendApi, pallet, isPause });
        }

        static JObject Received(int id)
        {
            // Parses every non-blank line, keeps its command object and returns the last one whose
            // taskNo matches, so a resend outranks earlier copies; it returns null if the task
            // never arrived.
            return File.ReadAllLines(Store).Where(l => l.Trim() != "").Select(l => (JObject)JObject.Parse(l)["command"]).LastOrDefault(c => (string)c["taskNo"] == id.ToString());
        }

        static string SendAPI(int id)
        {
            // Single throws unless exactly one row carries the id; null means the command was
            // never marked as sent.
            return DapperHelper.Query<string>("select SendAPI from CMD_MST where WmsTskId = @id", new { id }).Single();
        }

        static string[] Logs(int id)
        {
            // Matches log rows by the "taskNo":"<id>" text inside BO, oldest first, so Last() is
            // the most recent attempt.
            return DapperHelper.Query<string>("select ERRORMSG from BASE_INTERFACELOG where TYPEID = '27' and BO like @bo order by CREATEDATE", new { bo = "%\"taskNo\":\"" + id + "\"%" }).ToArray();
        }

        [Fact]
        public void SendPostsEachCraneCommandsAndMarksThemSent()
        {
            int id = NewIds();
            string a = Crane(), b = Crane();
            // Crane a has a free outbound (mode 2) and a move (mode 5), and both are expected to
            // go out.
            Cmd(id, a, "2", "S1");
            Cmd(id + 1, a, "5", "S1");
            // crane b: its outbound to S2 waits for the running one there, and the rest of b waits behind it
            Cmd(id + 2, b, "2", "S2", "1", "1");
            Cmd(id + 3, b, "2", "S2");
            Cmd(id + 4, b, "5", "S2");

            new SendASRSCommand().Send();

            JObject outbound = Received(id), move = Received(id + 1);
            Assert.Equal(a, (string)outbound["lineId"]);
            Assert.Equal("P" + id, (string)outbound["palletNo"]);
            Assert.Equal("2", (string)outbound["bussinessType"]);
            // An outbound goes from Loc to the station's JHSite, and a move goes to NewLoc.
            Assert.Equal("LP" + id, (string)outbound["locationFrom"]);
            Assert.Equal("JS1", (string)outbound["locationTo"]);
            Assert.Equal("NP" + (id + 1), (string)move["locationTo"]);
            // id+2 is not checked here because it was inserted already sent and running.
            Assert.Equal(new[] { "1", "1", null, null }, new[] { SendAPI(id), SendAPI(id + 1), SendAPI(id + 3), SendAPI(id + 4) });
            Assert.Null(Received(id + 3));
            Assert.Null(Received(id + 4));
            Assert.Contains("\"success\":true", Assert.Single(Logs(id)));
            Assert.Single(Logs(id + 1));
            Assert.Empty(Logs(id + 3));
        }

        [Fact]
        public void HeldBackAndRefusedCommandsStayUnsent()
        {
            int id = NewIds();
            string c = Crane();
            Cmd(id, c, "2", "S1", pallet: "P" + id, isPause: "1");
            // the same pallet's return waits for its unfinished outbound (pallet separation)
            Cmd(id + 1, c, "1", "S1", pallet: "P" + id);
            Cmd(id + 2, c, "5", "S1");

            new SendASRSCommand().Send();
            // Only id+2 is marked sent; the paused command and the return behind it keep SendAPI
            // null.
            Assert.Equal(new[] { null, null, "1" }, new[] { SendAPI(id), SendAPI(id + 1), SendAPI(id + 2) });
            Assert.Null(Received(id));
            Assert.Null(Received(id + 1));
            Assert.Empty(Logs(id));
            Assert.Empty(Logs(id + 1));

            // the WCS refuses a task number it already holds: the command stays unsent, the refusal is logged
            DapperHelper.Execute("update CMD_MST set SendAPI = '0' where WmsTskId = @id", new { id = id + 2 });
            new SendASRSCommand().Send();
            Assert.Equal("0", SendAPI(id + 2));
            // The refusal is the latest log row for the task.
            Assert.Contains("already received", Logs(id + 2).Last());
        }
    }
}
