/*
 * Parameter model for PRC_Cancel_MergeAsn. A P_ASNOUT_ID string and a user number go in as VarChar
 * inputs. A return value and an info text are declared as output parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PRC_Cancel_MergeAsn : ProcedureBase
    {

        public PRC_Cancel_MergeAsn()
        {
            this.ProcedureName = "PRC_Cancel_MergeAsn";
            // Both outputs start as empty strings rather than null, so they can be read safely
            // even before the procedure has written anything.
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = string.Empty;
        }
   
        [SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "P_ASNOUT_ID", ParamDirection = ParameterDirection.Input)]
        public string P_ASNOUT_ID
        {
            get;
            set;
        }

        [SqlType(Size = 100, SqlType = SqlDbType.VarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo
        {
            get;
            set;
        }

        /// <summary>
        /// The attribute declares an Int parameter of size 10, but the property holds a string, so
        /// any value read here is text.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue
        {
            get;
            set;
        }


        [SqlType(Size = 1500, SqlType = SqlDbType.VarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string P_INFOTEXT
        {
            get;
            set;
        }
  
    }
}
