/*
 * Carries a single string property, Bonded, and has no behaviour.
 */
namespace EvveNex.ASRS.Business
{
    public class ReturnObject
    {
        public string Bonded { get; set; }
    }
}
