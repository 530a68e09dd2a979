/*
 * Parameter model for PRC_CreateAllocateDetails. Four NVarChar inputs are sent: an allocate id, a
 * from position, a to position and a user number. Two outputs come back: an info text and a return
 * value. The constructor names the procedure and fills both outputs with empty strings, so they
 * are never null before the call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PRC_CreateAllocateDetails : ProcedureBase
    {

        public PRC_CreateAllocateDetails()
        {
            this.ProcedureName = "PRC_CreateAllocateDetails";
            // The return value is preset to an empty string, not to a number, because the property
            // is a string.
            this.P_ReturnValue = string.Empty;
            this.INFOTEXT = string.Empty;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_AllocateID", ParamDirection = ParameterDirection.Input)]
        public String P_AllocateID
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PostionFrom", ParamDirection = ParameterDirection.Input)]
        public String P_PostionFrom
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PostionTo", ParamDirection = ParameterDirection.Input)]
        public String P_PostionTo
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

        /// <summary>
        /// This output's ParamName is INFOTEXT, with no P_ prefix, unlike the other parameters in
        /// this model. The ParamName string is what names the parameter, so it must match that
        /// spelling.
        /// </summary>
        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public String INFOTEXT
        {
            get;
            set;
        }

        /// <summary>
        /// Declared as an Int of size 10 on the SQL side, while the property type is String.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public String P_ReturnValue
        {
            get;
            set;
        }
   
  
    }
}
