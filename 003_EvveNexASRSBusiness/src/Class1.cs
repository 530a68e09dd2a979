/*
 * Declares an empty class and an attribute that stores the two integers passed to its constructor
 * as P1 and P2.
 */
using System;

namespace EvveNex.ASRS.Business
{
    public class Class1
    {
    }

    public  class DecimalAttribute: Attribute
    {
        public int P1 { get; set; }
        public int P2 { get; set; }
        public DecimalAttribute(int p1, int p2)
        {
            this.P1 = p1;
            this.P2 = p2;
        }
    }
}
