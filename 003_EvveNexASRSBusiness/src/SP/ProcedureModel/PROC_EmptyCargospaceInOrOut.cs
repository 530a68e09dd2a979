/*
 * Wraps the procedure PROC_EmptyCargospaceInOrOut, which the summary describes as moving an empty
 * storage location. The inputs are a position code, an integer command mode, a line id, a station
 * number and a user number. The outputs are an error text of up to 200 characters and a numeric
 * return value.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 空库位移动
    /// </summary>
    public class PROC_EmptyCargospaceInOrOut : ProcedureBase
    {
        /// <summary>
        /// Starts returnValue at 1 rather than 0 and errText at an empty string, so these are the
        /// values seen if the properties are read before the procedure writes them.
        /// </summary>
        public PROC_EmptyCargospaceInOrOut()
        {
            ProcedureName = "PROC_EmptyCargospaceInOrOut";
            errText = string.Empty;
            returnValue = 1;
		}
		          	
					
		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "positionCode", ParamDirection = ParameterDirection.Input)]
		public string positionCode { get; set; }
			
					
		/// <summary>
		/// This is the only integer input. It is declared as Int with size 10, while the other
		/// inputs are strings.
		/// </summary>
		[SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "cmdMode", ParamDirection = ParameterDirection.Input)]
		public int cmdMode { get; set; }
			
					
		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "lineId", ParamDirection = ParameterDirection.Input)]
		public string lineId { get; set; }
			
					
		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "stnNo", ParamDirection = ParameterDirection.Input)]
		public string stnNo { get; set; }
			

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "UserNo", ParamDirection = ParameterDirection.Input)]
		public string UserNo { get; set; }	
				   
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
		public string errText { get; set; }	

			
		/// <summary>
		/// The property is a decimal, while the declared SQL type is Int.
		/// </summary>
		[SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
		public decimal returnValue { get; set; }	
    }
}
