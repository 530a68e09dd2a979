/*
 * Describes one call to the stored procedure GET_INANDOUTBILLINFO. The constructor sets the
 * procedure name. Each property's SqlType attribute maps it to one input parameter: a begin date,
 * an end date and a user number. No output parameter is declared.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class GET_INANDOUTBILLINFO : ProcedureBase
    {

        public GET_INANDOUTBILLINFO()
        {
            this.ProcedureName = "GET_INANDOUTBILLINFO";
        }
  
        /// <summary>
        /// The two dates are non-nullable DateTime properties. If the caller never sets one, it
        /// keeps DateTime.MinValue. Size 50 is declared on a DateTime parameter here.
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.DateTime, ParamName = "P_BeginDate", ParamDirection = ParameterDirection.Input)]
        public DateTime P_BeginDate
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.DateTime, ParamName = "P_EndDate", ParamDirection = ParameterDirection.Input)]
        public DateTime P_EndDate
        {
            get;
            set;
        }


        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo
        {
            get;
            set;
        }
  
    }
}
