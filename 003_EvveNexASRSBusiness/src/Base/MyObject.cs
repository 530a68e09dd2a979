/*
 * Plain data holder pairing a location and part code with its decimal quantity and occupied
 * quantity.
 */
namespace EvveNex.ASRS.Business.Base
{ 
    public class MyObject
   {
        public string ID { get; set; }
        public string CPOSITIONCODE { get; set; }
        public string CINVCODE { get; set; }
        public decimal IQTY { get; set; }
        public decimal IOCCUPYQTY { get; set; }
       public MyObject()
        {

        }
   }
}
