/*
 * Exposes the names of six base-data tables as static string fields, each equal to its own field
 * name; the block comment pairs each table with a description and its key columns.
 */
namespace EvveNex.ASRS.Business.Base
{
    /*
     * BASE_CLIENT|客户信息|CLIENTNAME
BASE_PART|产品信息|PARTNUMBER
BASE_CARGOSPACE|货位信息|CPOSITIONCODE|CPOSITION
BASE_WAREHOUSE|仓库信息|CWAREHOUSECODE
BASE_VENDOR|供应商信息|VENDORNAME
BASE_AREA|区域信息|AREANO|AREANAME|AREADESC
     */
    public class BaseCommType
    {
        public static string BASE_CLIENT = "BASE_CLIENT";
        public static string BASE_PART = "BASE_PART";
        public static string BASE_CARGOSPACE = "BASE_CARGOSPACE";
        public static string BASE_WAREHOUSE = "BASE_WAREHOUSE";
        public static string BASE_VENDOR = "BASE_VENDOR";
        public static string BASE_AREA = "BASE_AREA";
        public BaseCommType()
        {

        }
    }
}
