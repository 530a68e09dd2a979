/*
 * A plain result holder: resultInfo carries a true/false flag as text and resultMsg its
 * description.
 */
namespace EvveNex.ASRS.Business.Base
{ 
   /// <summary>
   /// 返回值:结果logo(true、false)
   /// 返回值:结果描述
   /// </summary>
    public class FunResult
   {
       public string resultInfo { get; set; }

       public string resultMsg { get; set; }

       public FunResult()
        {

        }
   }
}
