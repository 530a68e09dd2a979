/*
 * Parameter model for PRC_CreateAllocateDetails_Add, derived from ProcedureBaseNew rather than
 * ProcedureBase. It has the same from-position, to-position and user inputs as
 * PRC_CreateAllocateDetails but no P_AllocateID. Its P_ReturnValue is declared as NVarChar of size
 * 200 instead of Int.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PRC_CreateAllocateDetails_Add : ProcedureBaseNew
    {

        public PRC_CreateAllocateDetails_Add()
        {
            this.ProcedureName = "PRC_CreateAllocateDetails_Add";
            this.INFOTEXT = string.Empty;
            // Both outputs start empty so that neither is null when read.
            this.P_ReturnValue = string.Empty; 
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

        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public String INFOTEXT
        {
            get;
            set;
        }

        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public String P_ReturnValue
        {
            get;
            set;
        }
    }
}
