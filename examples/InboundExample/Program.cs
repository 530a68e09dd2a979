using System;
using System.Data;
using EvveNex.ASRS.Business.RD;
using EvveNex.ASRS.Business;
using EvveNex.ASRS.DAL;

namespace InboundExample
{
    /// <summary>
    /// The business library as a web page uses it: a notice entered through the EF context, the
    /// inbound notice query, and the procedure class that splits a notice into a receiving task.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string id = "EX" + DateTime.Now.ToString("yyyyMMddHHmmss");
            using (DBContext context = new DBContext())
            {
                context.INASN.Add(new INASN { id = id, cticketcode = id, cstatus = "0", itype = "46", dcreatetime = DateTime.Now, ccreateownercode = "example" });
                context.INASN_D.Add(new INASN_D { ids = id + "-1", id = id, LineID = 1, cinvcode = "P001", iquantity = 5 });
                context.SaveChanges();
            }

            int count;
            DataTable notices = new INQuery().InAsnQuery(id, null, null, null, null, null, null, null, null, null, null, null, null, null, 1, 20, out count);
            Console.WriteLine("notices found: " + count);
            foreach (DataRow row in notices.Rows)
            {
                Console.WriteLine("  " + row["cticketcode"] + "  status " + row["cstatus"]);
            }

            Proc_InAsn_DSplit split = new Proc_InAsn_DSplit { P_ASN_ID = id, P_UserNO = "example" };
            split.Execute();
            Console.WriteLine(split.P_ReturnValue == 0 ? "split into receiving task " + split.P_Info : "split refused: " + split.P_Info);
        }
    }
}
