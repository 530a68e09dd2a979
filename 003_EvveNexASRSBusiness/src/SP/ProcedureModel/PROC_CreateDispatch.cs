/*
 * Wraps one call to the database procedure PROC_CreateDispatch, which the summary describes as
 * starting a transport task dispatch. Six NVarChar(50) inputs carry the type, the begin and end
 * sites, the package number, the source code and the user, and two outputs return a code and a
 * message. Each property's SqlType attribute, not its C# name, gives the parameter name, SQL type,
 * size and direction.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 启动搬运任务调度
    /// </summary>
    public class PROC_CreateDispatch : ProcedureBase
    {
        /// <summary>
        /// Sets the procedure name and starts both outputs as empty strings, so reading them before
        /// any call gives an empty string rather than null.
        /// </summary>
        public PROC_CreateDispatch()
        {
			ProcedureName = "PROC_CreateDispatch";
            P_INFOTEXT = string.Empty;
            P_ReturnValue = string.Empty;
		}
		          	
					
		/// <summary>
		/// The property is spelled P_TYpe, but the parameter name it declares is P_TYPE.
		/// </summary>
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_TYPE", ParamDirection = ParameterDirection.Input)]
		public string P_TYpe { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_BeginSiteCode", ParamDirection = ParameterDirection.Input)]
		public string P_BeginSiteCode { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_EndSiteCode", ParamDirection = ParameterDirection.Input)]
		public string P_EndSiteCode { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PackageNO", ParamDirection = ParameterDirection.Input)]
		public string P_PackageNO { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_SourceCode", ParamDirection = ParameterDirection.Input)]
		public string P_SourceCode { get; set; }
			
					
		/// <summary>
		/// The property is named P_UserNo, but the parameter it declares is P_LoginUser, so the
		/// procedure receives this value as P_LoginUser.
		/// </summary>
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_LoginUser", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			
	
        
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
		public string P_ReturnValue { get; set; }  
			

        /// <summary>
        /// The message output is declared as errText, not P_INFOTEXT, and is sized for up to 2000
        /// characters.
        /// </summary>
        [SqlType(Size = 2000, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
		public string P_INFOTEXT { get; set; }	
    }
}
