/*
 * Parameter model for Proc_AutoCreateInAssit_D_Test, derived from ProcedureBaseNew. Three
 * VarChar(200) inputs are sent: P_InAssit_id, P_UserNo and P_Guid. An int P_ReturnValue and a
 * VarChar INFOTEXT of up to 500 characters come back. The constructor presets INFOTEXT to empty
 * and P_ReturnValue to 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_AutoCreateInAssit_D_Test : ProcedureBaseNew
    {
        public Proc_AutoCreateInAssit_D_Test()
        {
            this.ProcedureName = "Proc_AutoCreateInAssit_D_Test";
            this.INFOTEXT = string.Empty;
            // Starts at 0 so the int output has a defined value before the call.
            this.P_ReturnValue = 0;
        }

        [SqlType(Size = 200, SqlType = SqlDbType.VarChar, ParamName = "P_InAssit_id", ParamDirection = ParameterDirection.Input)]
        public String P_InAssit_id
        {
            get;
            set;
        }

        [SqlType(Size = 200, SqlType = SqlDbType.VarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public String P_UserNo
        {
            get;
            set;
        }

        /// <summary>
        /// P_Guid is a plain string. Nothing in this model generates or checks its format.
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.VarChar, ParamName = "P_Guid", ParamDirection = ParameterDirection.Input)]
        public String P_Guid
        {
            get;
            set;
        }

        /// <summary>
        /// The output is an Int, copied back to the int property.
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public int P_ReturnValue
        {
            get;
            set;
        }

        /// <summary>
        /// The output is named INFOTEXT, with no P_ prefix, and uses VarChar, not NVarChar.
        /// </summary>
        [SqlType(Size = 500, SqlType = SqlDbType.VarChar, ParamName = "INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public String INFOTEXT
        {
            get;
            set;
        }
    }
}
