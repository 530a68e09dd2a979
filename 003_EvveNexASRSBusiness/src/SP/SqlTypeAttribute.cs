/*
 * Marks a property as a stored-procedure parameter, giving the SQL type, size, name and direction
 * to use.
 */
using System;
using System.Data;

namespace EvveNex.ASRS.Business.SP
{
    public class SqlTypeAttribute : Attribute
    {

        public int Size { get; set; }

        public SqlDbType SqlType { get; set; }

        public string ParamName { get; set; }

        public ParameterDirection ParamDirection { get; set; }

    }
}
