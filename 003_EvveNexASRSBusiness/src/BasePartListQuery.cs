/*
 * Reads and writes the links between parts, storage areas and cargo-space positions, all through
 * the one `context` field that every repository and raw SQL call here shares. The read methods
 * look a part up by id, then return its position codes or area ids as dictionaries whose keys are
 * the codes. Those keys drop duplicates, and most of these dictionaries store the same code as the
 * value. Some writes stage rows in TEMP_BASE_PART_CARGOSPACE under a fresh guid and then run
 * Proc_SetBasePartCargospace, whose output value decides success. Others delete a part's
 * BASE_PART_AREA rows and reinsert them with raw SQL inside a transaction.
 */
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace EvveNex.ASRS.Business
{
    /// <summary>
    /// Instances hold their own DBContext, so two instances do not see each other's unsaved
    /// changes.
    /// </summary>
    public class BasePartListQuery
    {
        /// <summary>
        /// 根据零件号关联推荐货位
        /// </summary>
        /// <param name="partId"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetBasePartCargoSpaceByPartId(string partId)
        {
            // The dictionary is keyed by position code with the same code as value, so repeated
            // rows collapse: rows A01, A01, B02 give {A01:A01, B02:B02}.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // An unknown id (null part) or a part with an empty number skips the lookup and
            // returns an empty dictionary.
            BASE_PART bpt = GetBasePartByID(partId);
            if (bpt != null && !string.IsNullOrEmpty(bpt.cpartnumber))
            {
                IGenericRepository<BASE_PART_CARGOSPACE> bpcsInfo = new GenericRepository<BASE_PART_CARGOSPACE>(context);
                // Matches on part number rather than id, so the links belong to every part sharing
                // that number.
                var BasePartCargoSpace = bpcsInfo.Get().Where(p => p.cpartnumber == bpt.cpartnumber);
                if (BasePartCargoSpace != null && BasePartCargoSpace.Count() > 0)
                {
                    foreach (var obj in BasePartCargoSpace)
                    {
                        if (!dic.ContainsKey(obj.cpositioncode))
                        {
                            dic.Add(obj.cpositioncode, obj.cpositioncode);
                        }
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// 在原零件上加上原标签推荐位置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetAllLablePlace(string id)
        {
            // Same lookup and shape as GetBasePartCargoSpaceByPartId; SetCancelAllPRel uses it
            // only to test whether the part has any cargo-space links before deleting them.
            Dictionary<string, string> dica = new System.Collections.Generic.Dictionary<string, string>();
            BASE_PART bpt = GetBasePartByID(id);
            if (bpt != null && !string.IsNullOrEmpty(bpt.cpartnumber))
            {
                IGenericRepository<BASE_PART_CARGOSPACE> bpcsInfo = new GenericRepository<BASE_PART_CARGOSPACE>(context);
                var BasePartCargoSpace = bpcsInfo.Get().Where(p => p.cpartnumber == bpt.cpartnumber);
                if (BasePartCargoSpace != null && BasePartCargoSpace.Count() > 0)
                {
                    foreach (var obj in BasePartCargoSpace)
                    {
                        if (!dica.ContainsKey(obj.cpositioncode))
                        {
                            dica.Add(obj.cpositioncode, obj.cpositioncode);
                        }
                    }
                }
            }
            return dica;
        }
        /// <summary>
        /// 根据零件ID返回零件对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BASE_PART GetBasePartByID(string id)
        {
            // The blank object is replaced by FirstOrDefault, so a missing id returns null, which
            // is what the callers' null checks rely on.
            BASE_PART bp = new BASE_PART();
            IGenericRepository<BASE_PART> bpInfo = new GenericRepository<BASE_PART>(context);
            var part = bpInfo.Get().Where(p => p.id == id);
            bp = part.FirstOrDefault();
            return bp;
        }
        /// <summary>
        /// 根据零件Number返回零件对象
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public BASE_PART GetBasePartByNumber(string number)
        {
            BASE_PART bp = new BASE_PART();
            IGenericRepository<BASE_PART> bpInfo = new GenericRepository<BASE_PART>(context);
            // SingleOrDefault returns null when no part has the number and throws if more than one
            // does.
            bp = bpInfo.Get().Where(p => p.cpartnumber == number).SingleOrDefault();
            return bp;
        }
        /// <summary>
        /// A field initializer, so it exists before any method runs even though it is declared
        /// after some of them; every repository and SQL call in the class goes through it unless a
        /// method opens its own.
        /// </summary>
        public DBContext context = new DBContext();
        /// <summary>
        /// 根据区域名称获区域ID
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetAREANAMEBYName(string name)
        {
            // An empty string, not null, signals that no area has this name.
            string id = string.Empty;
            BASE_AREA area = GetBASE_AREA_Name(name);
            // GetBASE_AREA_Name returns a blank BASE_AREA instead of null on a miss, so the
            // area_name check is what keeps that blank object from supplying an id.
            if (area != null && area.area_name != null )
            {
                id = area.id;
            }
            return id;
        }
        /// <summary>
        /// 根据区域Id返回区域对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BASE_AREA GetBASE_AREA_ById(string id)
        {
            // Unlike GetBasePartByID, a missing id yields this blank object rather than null.
            BASE_AREA area = new BASE_AREA();
            IGenericRepository<BASE_AREA> areaInfo = new GenericRepository<BASE_AREA>(context);
            var areas = areaInfo.Get().Where(p => p.id == id);
            if (areas != null && areas.Count() > 0)
            {
                area = areas.FirstOrDefault();
            }

            return area;
        }
        /// <summary>
        /// 根据区域名返回区域对象
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public BASE_AREA GetBASE_AREA_Name(string name)
        {
            // As with GetBASE_AREA_ById, no match returns the blank object; if several areas share
            // the name, the first returned row wins.
            BASE_AREA area = new BASE_AREA();
            IGenericRepository<BASE_AREA> areaInfo = new GenericRepository<BASE_AREA>(context);
            var areas = areaInfo.Get().Where(p => p.area_name == name);
            if (areas != null && areas.Count() > 0)
            {
                area = areas.FirstOrDefault();
            }
            return area;
        }
        /// <summary>
        /// 校验选择的货位中的itemsource的数量
        /// </summary>
        /// <param name="PartBonded"></param>
        /// <param name="SelectIds"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public bool CheckBondedWithCargospace(string PartBonded, Dictionary<string, string> SelectIds, bool isAll)
        {
            // True means the positions span a bonded value that differs from PartBonded, or, with
            // isAll, that the whole cargo-space table mixes more than one bonded value.
            bool Flag = false;
            if (!isAll)
            {
                // With isAll false and nothing selected, the result stays false.
                if (SelectIds != null && SelectIds.Count > 0)
                {
                    #region 语句      
                    // The left join keeps cargo spaces without a warehouse; their Bonded comes
                    // back null and is ignored below.
                    string sqlCheck = @" select distinct  wareHouse.Bonded from BASE_CARGOSPACE cargospace
                                left join BASE_WAREHOUSE wareHouse on wareHouse.ID=cargospace.WAREHOUSEID
                                 where cargospace.cpositioncode in ({0})
                                ";
                    #endregion
                    StringBuilder SERID = new StringBuilder("");
                    List<object> values = new List<object>();
                    foreach (string s in SelectIds.Values)
                    {
                        // Builds one numbered placeholder per selected code, and each value
                        // becomes a SQL parameter: codes A01 and B02 give "{0},{1}," which is
                        // trimmed to "in ({0},{1})".
                        SERID.Append("{" + values.Count + "},");
                        // A null code is sent as an empty string, which matches no position code
                        // unless one is empty.
                        values.Add(s ?? string.Empty);
                    }
                    if (SERID.ToString().Length > 0)
                    {
                        // string.Format only splices the placeholder list into the IN clause; the
                        // codes themselves reach SqlQuery as the parameter array.
                        sqlCheck = string.Format(sqlCheck, SERID.ToString().Substring(0, SERID.ToString().Length - 1));
                        var Resul = context.Database.SqlQuery<string>(sqlCheck, values.ToArray());
                        if (Resul != null && Resul.Count() > 0)
                        {
                            foreach (string ite in Resul)
                            {
                                // The first non-null bonded value that differs from PartBonded
                                // decides the result, so the loop stops there.
                                if (ite != null && !ite.Equals(PartBonded))
                                {
                                    Flag = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
               #region 语句      
                string sqlCheck = @" select count (distinct  wareHouse.Bonded)  from BASE_CARGOSPACE cargospace
                                left join BASE_WAREHOUSE wareHouse on wareHouse.ID=cargospace.WAREHOUSEID ";
                #endregion

                    // COUNT(DISTINCT) skips nulls, so warehouses with no bonded value do not
                    // count; a result of 2 or more means mixed values.
                    var Resul =context.Database.SqlQuery<int>(sqlCheck).SingleOrDefault();
                    if (Resul > 1)
                    {
                        Flag = true;
                    }
               
              
            }
            return Flag;
        }
        /// <summary>
        /// 存储过程关联推荐货位
        /// </summary>
        /// <param name="SelectIds"></param>
        /// <param name="PartId"></param>
        /// <param name="userNo"></param>
        /// <returns></returns>
        public bool SetBasePartCargospace
            (Dictionary<string, string> SelectIds, string PartId, string userNo)
        {
            bool b = true;
            string sql = string.Empty;
            // One guid tags every temporary row written by this call, which lets the procedure
            // pick out just this batch.
            string guid = Guid.NewGuid().ToString();
            // The temporary rows are written through this local context, while the procedure runs
            // through the class field. That works only because Save commits the rows to the
            // database before the procedure is executed. The local context is disposed when the
            // method returns.
            using DBContext context = new DBContext();
            IGenericRepository<TEMP_BASE_PART_CARGOSPACE> TmpCargoInfo = new GenericRepository<TEMP_BASE_PART_CARGOSPACE>(context);

            // Only the dictionary's values are stored, one temporary row each; an empty dictionary
            // writes nothing but still runs the procedure.
            foreach (string CPositionCodeID in SelectIds.Values)
            {
                TEMP_BASE_PART_CARGOSPACE Area = new TEMP_BASE_PART_CARGOSPACE();
                Area.cpartid = PartId;
                Area.cpositioncode = CPositionCodeID;
                Area.ccreateownercode = userNo;
                Area.guid = guid;
                TmpCargoInfo.Insert(Area);
            }
            TmpCargoInfo.Save();
            SqlParameter guidParam = new SqlParameter("@P_Guid", guid);
            SqlParameter partIdParam = new SqlParameter("@P_PartId", PartId);
            // The procedure reports through this float output; a value of 1 turns the result to
            // false, and any other value, such as 0, leaves it true.
            SqlParameter returnValueParam = new SqlParameter("@P_ReturnValue", SqlDbType.Float);
            returnValueParam.Direction = ParameterDirection.Output;
            this.context.Database.ExecuteSqlCommand("exec [Proc_SetBasePartCargospace] @P_Guid,@P_PartId,@P_ReturnValue output", guidParam, partIdParam, returnValueParam);

            // There is no try/catch here, so database or conversion errors reach the caller
            // instead of becoming false.
            decimal flage = Convert.ToDecimal(returnValueParam.Value.ToString());
            if (flage == 1.0m)
            {
                b = false;
            }
            return b;
        }
        /// <summary>
        /// 关联阵列区域存储过程
        /// </summary>
        /// <param name="wlId"></param>
        /// <param name="userNo"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public bool SetWLAreaRel(string wlId, string userNo, bool isAll)
        {
            bool b = true;
            try
            {
                string sql = string.Empty;

                // This repository shares the class context, so SaveChanges below commits the
                // staged row before the procedure reads it.
                IGenericRepository<TEMP_BASE_PART_CARGOSPACE> TmpCargoInfo = new GenericRepository<TEMP_BASE_PART_CARGOSPACE>(context);

                TEMP_BASE_PART_CARGOSPACE Area = new TEMP_BASE_PART_CARGOSPACE();
                Area.cpartid = wlId;
                // A single staged row with position code "*" replaces the list of codes that
                // SetBasePartCargospace stages.
                Area.cpositioncode = "*";
                Area.ccreateownercode = userNo;
                Area.guid = Guid.NewGuid().ToString();
                TmpCargoInfo.Insert(Area);
                this.context.SaveChanges();
                SqlParameter guidParam = new SqlParameter("@P_Guid", Area.guid);
                SqlParameter partIdParam = new SqlParameter("@P_PartId", wlId);
                SqlParameter returnValueParam = new SqlParameter("@P_ReturnValue", SqlDbType.Float);
                returnValueParam.Direction = ParameterDirection.Output;
                this.context.Database.ExecuteSqlCommand("exec [Proc_SetBasePartCargospace] @P_Guid,@P_PartId,@P_ReturnValue output", guidParam, partIdParam, returnValueParam);

                // The direct cast works because SqlDbType.Float comes back as a double.
                double flage = (double)returnValueParam.Value;
                if (flage == 1.0)
                {
                    b = false;
                }
                return b;
            }
            catch (Exception)
            {
                // Any exception returns false, the same value as a procedure result of 1, so
                // callers cannot tell the two apart.
                return false;
            }
        }
        /// <summary>
        /// 零件关联区域
        /// </summary>
        /// <param name="SelectIds"></param>
        /// <param name="SelectIdsYXJ"></param>
        /// <param name="PartId"></param>
        /// <param name="userNo"></param>
        /// <returns></returns>
        public bool SetWLArea(Dictionary<string, string> SelectIds, Dictionary<string, string> SelectIdsYXJ, string PartId, string userNo)
        {
            try
            {
                // The delete and the inserts below commit together, so a failed insert leaves the
                // part's existing links as they were.
                using DbContextTransaction tran = this.context.Database.BeginTransaction();
                string sql = string.Empty;
                string guid = Guid.NewGuid().ToString();
                // Clears every area link for the part number of this id; a null id is sent as an
                // empty string, which normally matches no part, so nothing is deleted.
                sql = @"delete A from BASE_PART_AREA A 
                                         where A.PARTNUMBER=(select part.cpartnumber from base_part part 
                                                where part.id={0})";
                this.context.Database.ExecuteSqlCommand(sql, PartId ?? string.Empty);

                foreach (string PartAreaId in SelectIds.Values)
                {
                    // Only selected areas that also have an entry in SelectIdsYXJ are inserted;
                    // the others are skipped, so after the delete they are no longer linked.
                    if (SelectIdsYXJ.ContainsKey(PartAreaId))
                    {
                        string Ipirity = SelectIdsYXJ[PartAreaId];
                        // The insert lists no columns, so the values (part number, area id,
                        // timestamp text, user, priority) must match the table's column order.
                        sql = @"insert into BASE_PART_AREA values((select part.cpartnumber from base_part part 
                                             where part.id={0}),{1}, {2},{3},{4})";//玻璃仓新增优先级
                        this.context.Database.ExecuteSqlCommand(sql, PartId ?? string.Empty, PartAreaId, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userNo ?? string.Empty, Ipirity ?? string.Empty);
                    }
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                // Leaving the using block without Commit rolls back the delete, so the part keeps
                // its old links on any error.
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置零件关联所有推荐位
        /// </summary>
        /// <param name="wlId"></param>
        /// <param name="userNo"></param>
        /// <param name="SelectIdsYXJ"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public bool SetWLAreaQY(string wlId, string userNo, Dictionary<string, string> SelectIdsYXJ, bool isAll)
        {
            bool b = true;
            try
            {
                // As in SetWLArea, the delete and the inserts commit together.
                using DbContextTransaction tran = this.context.Database.BeginTransaction();
                string sql = string.Empty;
                sql = @"delete from BASE_PART_AREA  
                                         where PARTNUMBER=(select part.cpartnumber from base_part part 
                                                where part.id={0})";
                this.context.Database.ExecuteSqlCommand(sql, wlId ?? string.Empty);
                // Links the part to every area, not just selected ones; GetBaseArea runs on the
                // same context inside the open transaction.
                Dictionary<string, string> dicArea = GetBaseArea();
                foreach (string s in dicArea.Values)
                {
                    // Areas missing from SelectIdsYXJ get priority "0": with areas A and B and
                    // SelectIdsYXJ {A:"2"}, A is inserted with "2" and B with "0".
                    string ipiority = string.Empty;
                    if (SelectIdsYXJ.ContainsKey(s))
                        ipiority = SelectIdsYXJ[s];
                    else
                        ipiority = "0";
                    sql = @"insert into BASE_PART_AREA values((select part.cpartnumber from base_part part 
                                             where part.id={0}),{1},{2},{3},{4})";
                    this.context.Database.ExecuteSqlCommand(sql, wlId ?? string.Empty, s, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userNo ?? string.Empty, ipiority ?? string.Empty);
                }
                tran.Commit();
                return b;
            }
            catch (Exception ex)
            {
                // As in SetWLArea, an exception rolls the transaction back and is reported as
                // false.
                return false;
            }
        }
        /// <summary>
        /// 阵列关联区域删除该零件的关联货区
        /// </summary>
        /// <param name="wlID"></param>
        /// <returns></returns>
        public bool SetCancelAllOperArea(string wlID)
        {
            string sql = @"delete a from BASE_PART_AREA A 
                           where A.PARTNUMBER in (select part.cpartnumber from base_part part 
                                                where part.id={0})";
            // Uses IN, so every part number returned for the id is covered; the result is true
            // only if at least one row was deleted, so a part with no links gives false.
            int retInt = this.context.Database.ExecuteSqlCommand(sql, wlID ?? string.Empty);
            return retInt > 0;
        }
        /// <summary>
        /// 获取所有货区
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetBaseArea()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string sql = @"select bot.ID from BASE_AREA bot "; ;
            IGenericRepository<BASE_AREA> repository = new GenericRepository<BASE_AREA>(context);
            // Reads every area and keys the dictionary by area id with the id as value; a repeated
            // id is kept once.
            var basePathr = repository.Get().Select(p => p);
            if (basePathr != null && basePathr.Count() > 0)
            {
                foreach (var obj in basePathr)
                {
                    if (!dic.ContainsKey(obj.id))
                    {
                        dic.Add(obj.id, obj.id);
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// BaseArea WL阵列删除零件上的所有推荐位
        /// </summary>
        /// <param name="wlId"></param>
        /// <returns></returns>
        public bool SetCancelAllPRel(string wlId)
        {
            bool b = true;
            string guid = Guid.NewGuid().ToString();
            // The delete only runs when the part has at least one cargo-space link; either way the
            // method returns true.
            Dictionary<string, string> dicWLPR = GetAllLablePlace(wlId);
            string sql = string.Empty;
            if (dicWLPR.Values.Count > 0)
            {
                sql = @"delete A from base_part_cargospace A where A.CPARTNUMBER=(select p.cpartnumber from base_part p where p.id={0})"; ;
                this.context.Database.ExecuteSqlCommand(sql, wlId ?? string.Empty);
            }
            return b;
        }
        /// <summary>
        /// 零件推荐位查询
        /// </summary>
        /// <param name="partId"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetWLAreaByPartId(string partId)
        {
            // Area ids are keyed to themselves, one entry per distinct area linked to the part.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            IGenericRepository<BASE_PART_AREA> repositoryP = new GenericRepository<BASE_PART_AREA>(context);
            IGenericRepository<BASE_PART> reposity = new GenericRepository<BASE_PART>(context);
            var basePathrP = repositoryP.Get();
            var basePart = reposity.Get();
            // The join is on part number, so rows are found through the number of the part with
            // this id; ToList runs the query once.
            var tmpPart = (from a in basePathrP
                           join b in basePart on a.partnumber equals b.cpartnumber
                           where b.id == partId
                           select new { area_id = a.area_id }).ToList();
            if (tmpPart != null && tmpPart.Count() > 0)
            {
                foreach (var obj in tmpPart)
                {
                    if (!dic.ContainsKey(obj.area_id))
                    {
                        dic.Add(obj.area_id, obj.area_id);
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// 根据零件获取所有备用区域
        /// </summary>
        /// <param name="partId"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetWLAreaYXJ(string partId)
        {
            // Maps area id to priority text, the same shape as the SelectIdsYXJ dictionaries
            // passed to SetWLArea and SetWLAreaQY.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            IGenericRepository<BASE_PART_AREA> repositoryP = new GenericRepository<BASE_PART_AREA>(context);
            IGenericRepository<BASE_PART> reposity = new GenericRepository<BASE_PART>(context);
            var basePathrP = repositoryP.Get();
            var basePart = reposity.Get();
            var tmpPart = (from a in basePathrP
                           join b in basePart on a.partnumber equals b.cpartnumber
                           where b.id == partId
                           select new { ipriority = a.ipriority, area_id = a.area_id }).ToList();

            if (tmpPart != null && tmpPart.Count() > 0)
            {
                foreach (var obj in tmpPart)
                {
                    if (!dic.ContainsKey(obj.area_id))
                    {
                        // A null priority becomes "0", matching the default SetWLAreaQY writes;
                        // when an area appears twice, the first row's priority is kept.
                        dic.Add(obj.area_id, obj.ipriority == null ? "0" : obj.ipriority.ToString());
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// 获取零件推荐位一致的推荐位库存体积
        /// </summary>
        /// <param name="PositionCode">推荐位号</param>
        /// <returns></returns>
        public decimal GetSurplusQtyByPartCodeAndCPositionCode(string PositionCode)
        {
            #region sql语句
            // Free space is capacity minus summed current stock at the position minus the occupied
            // quantity, each null taken as 0: capacity 100, stock rows 30 and 20, occupied 10
            // gives 40.
            string sql = @" SELECT ISNULL(BC.IMAXCAPACITY,0) - ISNULL(BC.LZNum,0) - ISNULL(BC.IOCCUPYQTY,0)
                             FROM (SELECT ISNULL(BCS.IMAXCAPACITY, 0) AS IMAXCAPACITY,
                                            ISNULL((SELECT SUM(SC.IQTY)
                                                  FROM STOCK_CURRENT SC
                                                 WHERE SC.CPOSITIONCODE = BCS.CPOSITIONCODE),0) AS LZNum,
                                             ISNULL(BCS.IOCCUPYQTY, 0) AS IOCCUPYQTY,
                                            BCS.CPOSITIONCODE,
                                            BCS.CSTATUS
                                       FROM BASE_CARGOSPACE BCS) BC
                              WHERE BC.CPOSITIONCODE ={0} ";
            #endregion
            // SingleOrDefault gives 0 when no cargo space has this code and throws if several rows
            // share it; a null code is sent as an empty string.
            decimal count = context.Database.SqlQuery<decimal>(sql, PositionCode ?? string.Empty).SingleOrDefault();

            return count;
        }
    }
}
