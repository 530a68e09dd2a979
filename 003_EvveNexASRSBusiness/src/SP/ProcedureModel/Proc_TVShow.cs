/*
 * Describes a call to the stored procedure Proc_TVShow. It sends two inputs, P_StnNO and P_LineID,
 * and receives four outputs: a status, a position code, and the two values P_WL1_out and
 * P_WL2_out. All six parameters are NVarChar(200), and the constructor sets every output to empty
 * text so none of them reads as null.
 */
using EvveNex.ASRS.Repository;
using System;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_TVShow : ProcedureBaseNew
    {
        public Proc_TVShow()
        {
            this.ProcedureName = "Proc_TVShow";

            // Only the four outputs are initialised; the inputs P_StnNO and P_LineID stay null
            // until a caller sets them.
            P_Status_out = String.Empty;
            P_PositionCode_out = String.Empty;
            P_WL1_out = String.Empty;
            P_WL2_out = String.Empty;
        }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_StnNO", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_StnNO { get; set; }
        /// <summary>
        /// The blank line between this attribute and its property does not change which property
        /// the attribute applies to.
        /// </summary>
        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_LineID", ParamDirection = System.Data.ParameterDirection.Input)]
        
        public string P_LineID { get; set; }
        /// <summary>
        /// Each output allows up to 200 characters, the same width as the inputs.
        /// </summary>
        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Status_out", ParamDirection = System.Data.ParameterDirection.Output)]

        public string P_Status_out { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_PositionCode_out", ParamDirection = System.Data.ParameterDirection.Output)]

        public string P_PositionCode_out { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_WL1_out", ParamDirection = System.Data.ParameterDirection.Output)]

        public string P_WL1_out { get; set; }

        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_WL2_out", ParamDirection = System.Data.ParameterDirection.Output)]

        public string P_WL2_out { get; set; }
    }
}
