/*
 * Looks up storage locations in BASE_CARGOSPACE and checks through SQL whether a location, part or
 * serial code is already referenced by stock-check or adjustment records. The two getters go
 * through a generic repository over the shared context field. HasBill runs raw SQL on that same
 * context, and the two usage checks call database functions through SqlDBHelp. Every string
 * argument is quote-escaped with EscapeSql before it is placed into SQL.
 */
using System.Linq;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.Base
{
    public class BASE_CARGOSPACE_Query
    {
        /// <summary>
        /// One context is created per query object and reused by every call on that instance.
        /// </summary>
        public DBContext context = new DBContext();

        /// <summary>
        /// 获取货位
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public BASE_CARGOSPACE GetBaseCargoByID(string id)
        {
           BASE_CARGOSPACE baseCargoSpace = new BASE_CARGOSPACE();
           IGenericRepository<BASE_CARGOSPACE> baseCargoSpaceRepository = new GenericRepository<BASE_CARGOSPACE>(context);
           // SingleOrDefault returns null when no location has this id and throws if more than one
           // matches.
           baseCargoSpace = baseCargoSpaceRepository.Get().Where(p => p.id == id).SingleOrDefault();
           return baseCargoSpace;
       }

        /// <summary>
        /// 获取货位
        /// </summary>
        /// <param name="code">货位编码</param>
        /// <returns></returns>
       public BASE_CARGOSPACE GetBaseCargoByCode(string code)
       {
           BASE_CARGOSPACE baseCargoSpace = new BASE_CARGOSPACE();
           IGenericRepository<BASE_CARGOSPACE> baseCargoSpaceRepository = new GenericRepository<BASE_CARGOSPACE>(context);
           // Same lookup keyed on location code: null when the code is absent, an exception when
           // it is not unique.
           baseCargoSpace = baseCargoSpaceRepository.Get().Where(p => p.cpositioncode == code).SingleOrDefault();
           return baseCargoSpace;
       }

       #region 盘点相关
       //验证货位和产品编码存不存盘点单 
       public bool HasBill(string cinvcode, string cpositioncode, string id)
       {
           string strSql = string.Format(@"select count(1)
                        from stock_checkbill_d scd,
                             stock_checkbill   sc
                       where scd.id = sc.id                       
                         and scd.cpositioncode = '{0}'
                         and scd.cinvcode = '{1}'
                         and sc.id='{2}'"
 
            ,cpositioncode.EscapeSql() ,cinvcode.EscapeSql(),id.EscapeSql());
          // count(1) always yields one row, holding the number of detail lines of bill id with
          // this location and part; any count above zero returns true.
          int iResult = context.Database.SqlQuery<int>(strSql).SingleOrDefault();
          return iResult>0?true:false;
       }
       #endregion

       #region 验证货位存不存移位单中
       public string isPositionUsedByOthers(string cpostioncode, string id, string StockAdjustID)
       {
           string strSql = string.Format(@"select dbo.CheckPositonCode('{0}','','{1}','{2}')", cpostioncode.EscapeSql(), id.EscapeSql(), StockAdjustID.EscapeSql());
           string strResult = SqlDBHelp.ExecuteScalar(strSql);
           return strResult;//0 表示未使用  1表示使用
       }
       #endregion

        #region 验证SN码存不存移位单中
        public string isSNCODEUsedByOthers(string sncode, string id, string StockAdjustID)
        {
            string strSql = string.Format(@"select dbo.CheckSn_Code('{0}','{1}','{2}')", sncode.EscapeSql(), id.EscapeSql(), StockAdjustID.EscapeSql());
            string strResult = SqlDBHelp.ExecuteScalar(strSql);
            return strResult;//0 表示未使用  1表示使用
        }
        #endregion

    }
}
