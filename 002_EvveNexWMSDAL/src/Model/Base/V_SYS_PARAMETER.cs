/*
 * Plain data holder for one system parameter record: an identifier, flag fields, a decimal sort
 * key, a memo and a language id.
 */
namespace EvveNex.WMS.DAL.Model.Base
{
    public class V_SYS_PARAMETER
    {
        public string ID { get; set; }
        public string FLAG_ID { get; set; }
        public string FLAG_NAME { get; set; }
        public string FLAG_TYPE { get; set; }
        public decimal SORTID { get; set; }
        public string MEMO { get; set; }
        public string FLAG_GUID { get; set; }
        public string LANGUAGEID { get; set; }
    }
}
