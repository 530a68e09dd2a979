/*
 * Declares two attribute types for marking members. ValidationAttribute only carries settings as
 * plain properties: a name, whether a value is mandatory, a maximum length, numeric and date
 * checks, and whether zero is allowed. ValidationStatusAttribute collects the status strings given
 * to its constructor into a list, trimmed and without blanks.
 */
using System;
using System.Collections.Generic;

namespace EvveNex.ASRS.Business
{
    /// <summary>
    /// 验证属性
    /// </summary>
    public class ValidationAttribute : Attribute
    {
        /// <summary>
        /// 名字
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// 强制验证
        /// </summary>
        public Boolean IsMandatory { get; set; }
        /// <summary>
        /// 最大长度
        /// </summary>
        public Int32 MaxLength { get; set; }
        /// <summary>
        /// 数字验证
        /// </summary>
        public Boolean IsNum { get; set; }
        /// <summary>
        /// 日期验证
        /// </summary>
        public Boolean IsDate { get; set; }
        /// <summary>
        /// 为0验证
        /// </summary>
        public Boolean CanEqualsZero { get; set; }
    } 

    public class ValidationStatusAttribute : Attribute
    {
        public List<string> StatusList = new List<string>();
        public ValidationStatusAttribute(params string[] status)
        {
            StatusValues(status);
        }
        /// <summary>
        /// Each status is trimmed and kept only if something remains, so (" A ", "", "B") gives
        /// StatusList ["A", "B"]; calling with no arguments leaves the list empty.
        /// </summary>
        void StatusValues(params string[] status)
        {
            if (status.Length > 0)
            {
                foreach (string s in status)
                {
                    if (!string.IsNullOrEmpty(s.Trim()))
                    {
                        StatusList.Add(s.Trim());
                    }
                }
            }
        }


    }
}
