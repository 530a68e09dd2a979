/*
 * Parameter model for Proc_CheckMixedQty. It sends a P_CinvCode, a P_ErpCode and a decimal P_Qty.
 * It reads back an Int P_ReturnValue and a P_INFOTEXT. The constructor presets both outputs to
 * empty strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_CheckMixedQty : ProcedureBase
    {

        public Proc_CheckMixedQty()
        {
            this.ProcedureName = "Proc_CheckMixedQty";
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = string.Empty;
        }

   
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public string P_CinvCode
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ErpCode", ParamDirection = ParameterDirection.Input)]
        public string P_ErpCode
        {
            get;
            set;
        }

        /// <summary>
        /// P_Qty is a decimal mapped to SqlDbType.Decimal. If never set it is sent as 0. No
        /// precision or scale is declared, only Size 50.
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = ParameterDirection.Input)]
        public decimal P_Qty
        {
            get;
            set;
        }


        /// <summary>
        /// An Int output held as a string, preset to empty.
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
