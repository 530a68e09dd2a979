/*
 * Describes a call to the stored procedure Proc_SyncDepartmentFmOracle, which takes no inputs. Its
 * only output is P_Return_Value, which is NVarChar(10) and set to empty text at construction.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_SyncDepartmentFmOracle : ProcedureBaseNew
    {
        public Proc_SyncDepartmentFmOracle()
        {
            this.ProcedureName = "Proc_SyncDepartmentFmOracle";
            P_Return_Value = string.Empty;
        }

        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_Return_Value { get; set; }
    }
}
