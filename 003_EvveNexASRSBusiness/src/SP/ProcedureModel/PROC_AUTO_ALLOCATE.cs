/*
 * Parameter model for PROC_AUTO_ALLOCATE. Three NVarChar(50) inputs are sent: P_PositonFrom,
 * P_PositonTo and P_UserNo. Two outputs come back: a P_ReturnValue and a P_ErrText. The
 * constructor names the procedure and sets both outputs to empty strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_AUTO_ALLOCATE : ProcedureBase
    {

        public PROC_AUTO_ALLOCATE()
        {
            this.ProcedureName = "PROC_AUTO_ALLOCATE";
            this.P_ErrText = string.Empty;
            this.P_ReturnValue = string.Empty;
        }
  
        /// <summary>
        /// The ParamName strings here are spelled P_PositonFrom and P_PositonTo, which differ from
        /// the P_PostionFrom and P_PostionTo used by the allocate-details models.
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PositonFrom", ParamDirection = ParameterDirection.Input)]
        public string P_PositonFrom
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PositonTo", ParamDirection = ParameterDirection.Input)]
        public string P_PositonTo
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

        /// <summary>
        /// Declared Int of size 10, but the property is a string preset to empty.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue
        {
            get;
            set;
        }

        /// <summary>
        /// Error text can be up to 1500 characters, three times the 500 used by INFOTEXT in the
        /// allocate-details models.
        /// </summary>
        [SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "P_ErrText", ParamDirection = ParameterDirection.Output)]
        public string P_ErrText
        {
            get;
            set;
        }
    }
}
