/*
 * Describes a call to the stored procedure Proc_Save_InBill_D. It sends thirteen inputs covering
 * the inbound ASN code, the assist code, position, SN, SNT, date code, inventory code, quantity,
 * ASN line, P_BZ, user, P_InasnD_IDS and two reserved fields. It receives an Int return value and
 * an error text. Every input is declared through a SqlType attribute, and the constructor gives
 * both outputs empty starting text.
 */
using EvveNex.ASRS.Repository;
using System;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Save_InBill_D : ProcedureBase
    {
        public Proc_Save_InBill_D()
        {
            // errText and P_return_Value are set to String.Empty after the name. Reading either
            // one before anything assigns it gives empty text rather than null.
            this.ProcedureName = "Proc_Save_InBill_D";
            errText = String.Empty;
            P_return_Value = String.Empty;
        }

        /// <summary>
        /// Most inputs are NVarChar with size 50.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Inasn_Code", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Inasn_Code { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Inassit_Code", ParamDirection = System.Data.ParameterDirection.Input)]

        public string P_Inassit_Code { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Cpositioncode", ParamDirection = System.Data.ParameterDirection.Input)]

        public string P_Cpositioncode { get; set; }

        /// <summary>
        /// P_SN is declared with size 100, double the width of the other text inputs in this class.
        /// </summary>
        [SqlType(Size = 100, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_SN", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_SN { get; set; }

        /// <summary>
        /// P_SNT is a separate input from P_SN and has the ordinary size of 50.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_SNT", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_SNT { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_DateCode", ParamDirection = System.Data.ParameterDirection.Input)]

        public string P_DateCode { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Cinvcode", ParamDirection = System.Data.ParameterDirection.Input)]

        public string P_Cinvcode { get; set; }

        /// <summary>
        /// The attribute declares SqlDbType.Decimal, while the property is a string, so callers set
        /// the quantity as text. In Proc_Save_OutBill_D the same parameter is a decimal property.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Qty { get; set; }

        /// <summary>
        /// The ASN line number is handled the same way as P_Qty: Decimal in the attribute and a
        /// string in the property.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.Decimal, ParamName = "P_iASNLine", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_iASNLine { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_BZ", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_BZ { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// P_InasnD_IDS is an NVarChar input of size 50. The class does not check or format its
        /// value.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_InasnD_IDS", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_InasnD_IDS { get; set; }

        /// <summary>
        /// The reserved fields are spelled "Filed" in both the property and the parameter name, and
        /// the two must stay identical.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ReservedFiled1", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ReservedFiled1 { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ReservedFiled2", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ReservedFiled2 { get; set; }

        /// <summary>
        /// The return value is declared SqlDbType.Int with size 10 but starts as an empty string
        /// from the constructor.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "P_return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_return_Value { get; set; }

        /// <summary>
        /// Error text up to 1500 characters; it starts empty.
        /// </summary>
        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "errText", ParamDirection = System.Data.ParameterDirection.Output)]
        public string errText { get; set; }
    }
}
