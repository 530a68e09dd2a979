/*
 * String helpers for parsing numbers and for quoting text placed inside SQL string literals.
 */
using System;

namespace EvveNex.ASRS.Business.Base
{
    public static class StringExtension
    {
        public static int ToInt(this string str)
        {
            int i = 0;
            // TryParse sets i to 0 on failure, so null, empty or non-numeric text all give 0.
            int.TryParse(str, out i);
            return i;
        }

        /// <summary>
        /// 需要设置全局 Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsDecimal(this string str)
        {
            decimal i;
            bool isDecimal = decimal.TryParse(str, out i);
            return isDecimal;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        internal static string EscapeSql(this string str)
        {
            // Doubling each single quote keeps the value inside its '...' literal, so it's becomes
            // it''s; null passes through as null.
            return str == null ? null : str.Replace("'", "''");
        }
    }
}
