using EvveNex.ASRS.DAL;
using System;
using System.Linq;

namespace EvveNex.ASRS.Business
{
    /// <summary>
    /// Look-ups and inserts the ERP pull (ExternalService DataSync) needs for parts, areas and
    /// warehouses. Each call uses its own context, so it does not see changes the caller has not
    /// saved yet.
    /// </summary>
    public static class CommonHelp
    {
        /// <summary>
        /// 根据区域名称获取区域ID
        /// </summary>
        /// <param name="areaName">区域名称</param>
        /// <returns>区域ID，没有则返回空字符串</returns>
        public static string GetAreaId(string areaName)
        {
            return new BasePartListQuery().GetAREANAMEBYName(areaName);
        }

        /// <summary>
        /// 零件关联区域(新增一条零件区域记录)
        /// </summary>
        /// <param name="areaId">区域ID</param>
        /// <param name="partNumber">料号</param>
        /// <param name="userNo">创建人</param>
        /// <param name="ipriority">优先级</param>
        /// <returns>新增的行数</returns>
        public static int Insert_PartArea(string areaId, string partNumber, string userNo, int ipriority)
        {
            // The part is given by its number, not by its id as in BasePartListQuery.SetWLArea,
            // because the caller inserts the area link before it saves the new part.
            string sql = @"insert into BASE_PART_AREA (partnumber, area_id, createtime, createowner, ipriority)
                                  values ({0}, {1}, {2}, {3}, {4})";
            using (DBContext context = new DBContext())
            {
                return context.Database.ExecuteSqlCommand(sql, partNumber ?? string.Empty, areaId ?? string.Empty, DateTime.Now, userNo ?? string.Empty, ipriority);
            }
        }

        /// <summary>
        /// 根据ERP仓库编码获取仓库作业类型
        /// </summary>
        /// <param name="erpWareHouseCode">ERP仓库编码</param>
        /// <returns>作业类型(SYS_PARAMETER WorkType)，没有则返回空字符串</returns>
        public static string GetWorkTypeByWareHouse(string erpWareHouseCode)
        {
            string sql = @"select worktype from BASE_WAREHOUSE where cerpcode = {0}";
            using (DBContext context = new DBContext())
            {
                string workType = context.Database.SqlQuery<string>(sql, erpWareHouseCode ?? string.Empty).FirstOrDefault();
                return workType ?? string.Empty;
            }
        }
    }
}
