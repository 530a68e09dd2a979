/*
 * Describes a call to the stored procedure Proc_Save_OutBill_D. It sends the outbound ASN and
 * assist codes, position, SN, date code, inventory code, three decimal figures (quantity, line
 * quantity and ASN line), user, P_Outasn_D_IDS and two reserved fields. It receives error text and
 * a return value. Text parameters are NVarChar(200), and the constructor gives both outputs empty
 * starting text.
 */
using EvveNex.ASRS.Repository;
using System;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Save_OutBill_D : ProcedureBase
    {
        public Proc_Save_OutBill_D()
        {
            // The outputs are set to String.Empty, so they read as "" and not null before anything
            // assigns them.
            this.ProcedureName = "Proc_Save_OutBill_D";
            errText = String.Empty;
            P_return_Value = String.Empty;
        }

        /// <summary>
        /// Text inputs here are declared 200 wide, against 50 in Proc_Save_InBill_D.
        /// </summary>
        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Outasn_Code", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Outasn_Code { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Outassit_Code", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Outassit_Code { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Cpositioncode", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Cpositioncode { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_SN", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_SN { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_DateCode", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_DateCode { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Cinvcode", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Cinvcode { get; set; }

        /// <summary>
        /// The quantity properties are real decimals, unlike the string quantities in
        /// Proc_Save_InBill_D. Left unset, each stays at the decimal default of 0 rather than null.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = System.Data.ParameterDirection.Input)]
        public decimal P_Qty { get; set; }

        /// <summary>
        /// P_Line_Qty has no counterpart in Proc_Save_InBill_D, which takes only P_Qty.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.Decimal, ParamName = "P_Line_Qty", ParamDirection = System.Data.ParameterDirection.Input)]
        public decimal P_Line_Qty { get; set; }

        /// <summary>
        /// The ASN line is a decimal and defaults to 0 when unset.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.Decimal, ParamName = "P_iASNLine", ParamDirection = System.Data.ParameterDirection.Input)]
        public decimal P_iASNLine { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// P_Outasn_D_IDS is a free NVarChar(200) input; this class applies no format to it.
        /// </summary>
        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Outasn_D_IDS", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Outasn_D_IDS { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ReservedFiled1", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ReservedFiled1 { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ReservedFiled2", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ReservedFiled2 { get; set; }

        /// <summary>
        /// Error text is limited to 200 characters here, compared with 1500 in Proc_Save_InBill_D.
        /// </summary>
        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "errText", ParamDirection = System.Data.ParameterDirection.Output)]
        public string errText { get; set; }

        /// <summary>
        /// The return value is declared as NVarChar(200) text, not Int, which matches its
        /// empty-string starting value.
        /// </summary>
        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_return_Value { get; set; }
    }
}
