using System.Text;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Text helpers for mail subjects and bodies.
    /// </summary>
    public static class StringEncoding
    {
        /// <summary>
        /// Returns the text as it reads after a UTF-8 round trip, so that it can be sent with a UTF-8
        /// encoding: characters UTF-8 cannot carry (lone surrogates) become U+FFFD. Null stays null.
        /// </summary>
        public static string UTF8Formate(string str)
        {
            if (str == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(str));
        }
    }
}
