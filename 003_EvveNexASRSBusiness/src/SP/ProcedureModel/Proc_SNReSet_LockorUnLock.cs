/*
 * Describes a call to the stored procedure Proc_SNReSet_LockorUnLock, built on ProcedureBaseNew.
 * Eight VarChar(50) inputs name the guid, position, inventory code, P_BZ, inbound ASN code, user
 * and two reserve fields. The two outputs get starting values in the constructor, so they are
 * never null before anything assigns them.
 */
using EvveNex.ASRS.Repository;
using System;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_SNReSet_LockorUnLock : ProcedureBaseNew
    {
        public Proc_SNReSet_LockorUnLock()
        {
            // The outputs are initialised after the name: errText becomes empty text and
            // P_return_Value becomes "0". A read before any assignment therefore gives "" and "0"
            // rather than null.
            this.ProcedureName = "Proc_SNReSet_LockorUnLock";
            errText = String.Empty;
            P_return_Value = "0";
        }

        /// <summary>
        /// The inputs use SqlDbType.VarChar, which is non-Unicode text. This differs from the
        /// NVarChar used for errText and in most other classes here.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_Guid", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Guid { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_Cpositioncode", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Cpositioncode { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_Cinvcode", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Cinvcode { get; set; }


        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_BZ", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_BZ { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_InAsnCode", ParamDirection = System.Data.ParameterDirection.Input)]

        public string P_InAsnCode { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]


        public string P_UserNo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_ReServeField1", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ReServeField1 { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_ReServeField2", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ReServeField2 { get; set; }

        /// <summary>
        /// The error text is NVarChar with size 4000, the widest message parameter among these
        /// classes.
        /// </summary>
        [SqlType(Size = 4000, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "errText", ParamDirection = System.Data.ParameterDirection.Output)]
        public string errText { get; set; }

        /// <summary>
        /// The return value is declared as VarChar(50) text, not Int, so the "0" set in the
        /// constructor matches its declared type.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_return_Value { get; set; }
    }
}
