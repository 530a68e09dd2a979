using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model;
using EvveNex.WMS.DAL.Model.Base;
using System.Linq;

namespace EvveNex.WMS.Repository.Base
{
    public class Base_ResourcesRepository
    {
        /// <summary>
        /// 根据WMS类型编号获取ERP类型对照
        /// </summary>
        /// <param name="type">对照类型(IN, OUT, WareHouse_Type, PART_TYPE)</param>
        /// <param name="wmsTypeCode">WMS类型编号</param>
        /// <returns>第一条有效的对照，没有则返回null</returns>
        public TypeMapping GetMappingByWMSCode(string type, string wmsTypeCode)
        {
            // Only active rows (CStatus '0') count as mappings, as in the ERP pull. Several ERP
            // codes may share one WMS code; the first row found is returned.
            string sql = " select * from dbo.BASE_TypeMapping where type = @type and WMS_TypeCode = @wmsTypeCode and CStatus = '0' ";

            TypeMapping result = DapperHelper.Query<TypeMapping>(sql, new { type = type, wmsTypeCode = wmsTypeCode }).FirstOrDefault();
            return result;
        }

        /// <summary>
        ///【日志表新增】
        /// </summary>
        /// <param name="bo">日志表实体</param>
        /// <returns></returns>
        public int InsertInterFaceLog(Base_InterFaceLog bo)
        {

            // TICKETCODE and REMARK are bound from the entity as well; LogHelper.SaveInterFaceLog
            // leaves them unset.
            string strSQL = string.Format(@" insert into dbo.BASE_INTERFACELOG (
                                                      ID,
                                                      TICKETCODE,
                                                      ERPCODE,
                                                      TYPEID,
                                                      METHODNAME,
                                                      ERRORMSG,
                                                      CREATEDATE,
                                                      CREATEOWNER,
                                                      REMARK,
                                                      BO,
                                                      TYPENAME
                                                  ) 
                                                  values (
                                                      @ID,
                                                      @TICKETCODE,
                                                      @ERPCODE,
                                                      @TYPEID,
                                                      @METHODNAME,
                                                      @ERRORMSG,
                                                      @CREATEDATE,
                                                      @CREATEOWNER,
                                                      @REMARK,
                                                      @BO,
                                                      @TYPENAME
                                                  )  ");


            return DapperHelper.Execute(strSQL, bo);
        }
    }
}
