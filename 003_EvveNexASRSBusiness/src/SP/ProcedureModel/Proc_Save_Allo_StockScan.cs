/*
 * Parameter model for Proc_Save_Allo_StockScan, derived from ProcedureBaseNew. It carries eleven
 * inputs: every input is NVarChar of size 200 except P_Qty, which is a Decimal. Two outputs,
 * errText and P_return_Value, are both NVarChar. The caller fills the inputs marked as required in
 * the existing summaries, runs the procedure, and then reads errText and P_return_Value. The
 * constructor presets both outputs to empty strings so neither is null before the call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// It uses ProcedureBaseNew, like PRC_CreateAllocateDetails_Add and
    /// Proc_AutoCreateInAssit_D_Test, instead of ProcedureBase.
    /// </summary>
    public class Proc_Save_Allo_StockScan : ProcedureBaseNew
    {
        public Proc_Save_Allo_StockScan()
        {
            // The procedure name is the only link between this model and the stored procedure it
            // describes.
            this.ProcedureName = "Proc_Save_Allo_StockScan";
            this.errText = string.Empty;
            // P_return_Value uses a lowercase r and underscores, unlike P_ReturnValue in the other
            // models. The ParamName string carries the same spelling.
            this.P_return_Value = string.Empty;
        }

        /// <summary>
        /// 移库调拨单号（必传）	
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_Allo_Code", ParamDirection = ParameterDirection.Input)]
        public String P_Allo_Code
        {
            get;
            set;
        }

        /// <summary>
        /// 移库调拨单表头id：多个以英文逗号分割（必传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_Allo_D_IDS", ParamDirection = ParameterDirection.Input)]
        public String P_Allo_D_IDS
        {
            // Although it holds several ids joined by commas, this parameter has the same Size of
            // 200 as the single-value inputs.
            get;
            set;
        }

        /// <summary>
        /// 物料编码（必传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public String P_CinvCode
        {
            get;
            set;
        }

        /// <summary>
        /// 源储位（必传）	
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_PositionCode", ParamDirection = ParameterDirection.Input)]
        public String P_PositionCode
        {
            get;
            set;
        }

        /// <summary>
        /// 目标储位（必传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ToPositionCode", ParamDirection = ParameterDirection.Input)]
        public String P_ToPositionCode
        {
            get;
            set;
        }

        /// <summary>
        /// SN号 （有SN传，无不传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_SN", ParamDirection = ParameterDirection.Input)]
        public String P_SN
        {
            // P_SN and P_DateCode are optional. If the caller leaves them unset, the properties
            // stay null.
            get;
            set;
        }

        /// <summary>
        /// 批号 （有批号传，无不传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_DateCode", ParamDirection = ParameterDirection.Input)]
        public String P_DateCode
        {
            get;
            set;
        }

        /// <summary>
        /// 移库调拨数量（必传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = ParameterDirection.Input)]
        public decimal P_Qty
        {
            // P_Qty is non-nullable, so an unset quantity is sent as 0. Only Size 200 is declared,
            // with no precision or scale.
            get;
            set;
        }

        /// <summary>
        /// 操作人（必传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public String P_UserNo
        {
            get;
            set;
        }

        /// <summary>
        /// 备注（不传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_BZ", ParamDirection = ParameterDirection.Input)]
        public String P_BZ
        {
            get;
            set;
        }

        /// <summary>
        /// 预留字段1：传2为新数据，传1为旧数据（必传）
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ReservedFiled1", ParamDirection = ParameterDirection.Input)]
        public String P_ReservedFiled1
        {
            // The reserved field is a string, so callers pass the values "1" and "2" as text, not
            // numbers.
            get;
            set;
        }

        /// <summary>
        /// 预留字段2
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ReservedFiled2", ParamDirection = ParameterDirection.Input)]
        public String P_ReservedFiled2
        {
            get;
            set;
        }

        /// <summary>
        /// 错误消息
        /// </summary>		
		[SqlType(Size = 1000, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
        public String errText
        {
            // errText allows up to 1000 characters, five times the 200 allowed for P_return_Value.
            get;
            set;
        }

        /// <summary>
        /// 操作状态
        /// </summary>		
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
        public String P_return_Value
        {
            // The status comes back as NVarChar text, not as an Int as in most other models.
            get;
            set;
        }
    }
}
