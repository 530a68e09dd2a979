/*
 * Plain data holder for a stock row: warehouse, date code, part and location with their names,
 * on-hand, occupied and locked quantities, plus an edited quantity kept beside the stored one.
 */
namespace EvveNex.ASRS.Business.Base
{
    public class StockObject
    {
        public string id { get; set; }

        public string cwarehousecode { get; set; }

        public string cwarehouse { get; set; }

        public string cdatecode { get; set; }

        public string cinvcode { get; set; }

        public string cinvname { get; set; }

        public string cpositioncode { get; set; }

        public string cposition { get; set; }

        public decimal iqty { get; set; }

        public decimal ioccupyqty { get; set; }

        public decimal LockNum { get; set; }


        public decimal IQTY_NEW { get; set; } // 当前列表当前修改数值       

        public decimal IQTY_Old { get; set; }      // 数据库实际数值

    }
}
