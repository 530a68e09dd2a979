/*
 * Parameter model for Proc_ASRS_Operate. An integer P_wmstskid and a P_Opera string go in. A
 * P_ReturnValue and a P_INFOTEXT of up to 1500 characters come back. Both outputs start as empty
 * strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_ASRS_Operate : ProcedureBase
    {

        public Proc_ASRS_Operate()
        {
            this.ProcedureName = "Proc_ASRS_Operate";
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = string.Empty;
        }

        /// <summary>
        /// This is the only Int input in the folder. As a non-nullable Int32 it is sent as 0 if
        /// never set. The declared Size of 50 is on an Int parameter.
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.Int, ParamName = "P_wmstskid", ParamDirection = ParameterDirection.Input)]
        public Int32 P_wmstskid
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Opera", ParamDirection = ParameterDirection.Input)]
        public string P_Opera
        {
            get;
            set;
        }

        /// <summary>
        /// An Int output held in a string property.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue
        {
            get;
            set;
        }


        [SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string P_INFOTEXT
        {
            get;
            set;
        }



    }
}
