/*
 * Parameter model for Proc_AbnormalCompleteTaskProcess. It takes a single P_ID, a P_IDS list and a
 * P_UserNo. It returns an Int P_ReturnValue and a P_Msg of up to 2500 characters. The constructor
 * presets P_Msg to empty and P_ReturnValue to 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_AbnormalCompleteTaskProcess : ProcedureBase
    {

        public Proc_AbnormalCompleteTaskProcess()
        {
            ProcedureName = "Proc_AbnormalCompleteTaskProcess";

            P_Msg = string.Empty;
            // Here the return value starts at 0, not 1 as in the PROC_ASRS models, and its
            // property type is int, which matches the Int SQL type.
            P_ReturnValue = 0;
        }

		/// <summary>
		/// P_ID is capped at Size 50, while P_IDS allows 4000, so a single id and a list are sent
		/// as separate parameters.
		/// </summary>
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ID", ParamDirection = ParameterDirection.Input)]
        public String P_ID
        {
            get;
            set;
        }

		/// <summary>
		/// P_IDS is a comma list of task ids of up to 4000 characters.
		/// </summary>
		[SqlType(Size = 4000, SqlType = SqlDbType.NVarChar, ParamName = "P_IDS", ParamDirection = ParameterDirection.Input)]
        public String P_IDS
        {
            get;
            set;
        }

		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public String P_UserNo
        {
            get;
            set;
        }



		[SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public int P_ReturnValue
        {
            get;
            set;
        }

		/// <summary>
		/// P_Msg has the largest output size in these models, at 2500 characters.
		/// </summary>
		[SqlType(Size = 2500, SqlType = SqlDbType.NVarChar, ParamName = "P_Msg", ParamDirection = ParameterDirection.Output)]
        public String P_Msg
        {
            get;
            set;
        }
    }
}
