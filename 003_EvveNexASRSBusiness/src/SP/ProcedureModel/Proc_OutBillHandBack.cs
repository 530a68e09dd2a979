/*
 * Holds the parameters for Proc_OutBillHandBack, which manually sends an outbound task order's
 * completed flow card back to OA. A line id, site id, type and area id (each VarChar of at most 10
 * characters), a VarChar pallet code and an NVarChar user number go in. An info text of up to 2000
 * characters and an integer status come out. The constructor names the procedure and seeds both
 * outputs.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 出库任务单对应流程卡完成手工回传 OA 对应存储过程
    /// </summary>
    public class Proc_OutBillHandBack : ProcedureBaseNew
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Proc_OutBillHandBack()
        {
            this.ProcedureName = "Proc_OutBillHandBack";
            // The status starts at 0, the value its doc defines as success; read it only after the
            // procedure has run, when a non-zero value marks failure.
            this.P_ReturnValue = 0;
            // The info text starts empty, so it is never null even before the call.
            this.P_INFOTEXT = string.Empty;
        }

        /// <summary>
        /// I_LineId
        /// </summary>
        [SqlType(Size = 10,
            SqlType = System.Data.SqlDbType.VarChar,
            ParamName = "P_LineId",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_LineId { get; set; }

        /// <summary>
        /// I_SiteId
        /// </summary>
        [SqlType(Size = 10,
            SqlType = System.Data.SqlDbType.VarChar,
            ParamName = "P_SiteId",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_SiteId { get; set; }

        /// <summary>
        /// I_Type
        /// </summary>
        [SqlType(Size = 10,
            SqlType = System.Data.SqlDbType.VarChar,
            ParamName = "P_Type",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Type { get; set; }

        /// <summary>
        /// I_AreaId
        /// </summary>
        [SqlType(Size = 10,
            SqlType = System.Data.SqlDbType.VarChar,
            ParamName = "P_AreaId",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_AreaId { get; set; }

        /// <summary>
        /// I_PalletCode
        /// </summary>
        [SqlType(Size = 50,
            SqlType = System.Data.SqlDbType.VarChar,
            ParamName = "P_PalletCode",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_PalletCode { get; set; }

        /// <summary>
        /// I_UserNo
        /// </summary>
        [SqlType(Size = 50,
            SqlType = System.Data.SqlDbType.NVarChar,
            ParamName = "P_UserNo",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// INFOTEXT
        /// </summary>
        [SqlType(Size = 2000, SqlType = System.Data.SqlDbType.NVarChar,
        ParamName = "P_INFOTEXT",
        ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_INFOTEXT { get; set; }

        /// <summary>
        /// 出参 代表状态值
        /// 返回0表示成功，非0表示失败
        /// </summary>
        [SqlType(Size = 10,
            SqlType = System.Data.SqlDbType.Int,
            ParamName = "P_ReturnValue",
            ParamDirection = System.Data.ParameterDirection.Output)]
        public int P_ReturnValue { get; set; }
    }
}
