// Stand-in for the DapperExtensions package, which the package registry does not serve. It holds
// only the members that EvveNex.WMS.DAL.Common.SqlRepository calls: it writes the SQL from the
// class by reflection (the table is named after the class, the key is the property named "id",
// or else the first one ending in "id", case-insensitive) and hands it to Dapper.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Dapper;

namespace DapperExtensions
{
    public enum Operator
    {
        Eq,
        Gt,
        Ge,
        Lt,
        Le,
        Like
    }

    public interface IFieldPredicate
    {
        string PropertyName { get; }
        Operator Operator { get; }
        object Value { get; }
    }

    class FieldPredicate : IFieldPredicate
    {
        public string PropertyName { get; set; }
        public Operator Operator { get; set; }
        public object Value { get; set; }
    }

    public static class Predicates
    {
        public static IFieldPredicate Field<T>(Expression<Func<T, object>> expression, Operator op, object value) where T : class
        {
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return new FieldPredicate { PropertyName = ((MemberExpression)body).Member.Name, Operator = op, Value = value };
        }
    }

    public static class DapperExtensions
    {
        static PropertyInfo[] Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToArray();
        }

        static PropertyInfo Key(Type type)
        {
            PropertyInfo[] columns = Columns(type);
            return columns.FirstOrDefault(p => string.Equals(p.Name, "id", StringComparison.OrdinalIgnoreCase))
                ?? columns.FirstOrDefault(p => p.Name.EndsWith("id", StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("No key property found on " + type.Name);
        }

        static string Table(Type type)
        {
            return "[" + type.Name + "]";
        }

        static string SqlOperator(Operator op)
        {
            switch (op)
            {
                case Operator.Gt: return ">";
                case Operator.Ge: return ">=";
                case Operator.Lt: return "<";
                case Operator.Le: return "<=";
                case Operator.Like: return "LIKE";
                default: return "=";
            }
        }

        public static IEnumerable<T> GetList<T>(this IDbConnection connection, object predicate = null) where T : class
        {
            string sql = "SELECT * FROM " + Table(typeof(T));
            DynamicParameters parameters = new DynamicParameters();
            // Only a single field predicate becomes a WHERE clause here. Any other predicate
            // object, such as a predicate group or an anonymous object, is ignored and every row
            // is returned, whereas DapperExtensions filters by it.
            if (predicate is IFieldPredicate field)
            {
                sql += " WHERE [" + field.PropertyName + "] " + SqlOperator(field.Operator) + " @p0";
                parameters.Add("p0", field.Value);
            }
            // unbuffered, as the package's GetList is by default: rows are read as the caller enumerates
            return connection.Query<T>(sql, parameters, buffered: false);
        }

        public static T Get<T>(this IDbConnection connection, object id) where T : class
        {
            string sql = "SELECT * FROM " + Table(typeof(T)) + " WHERE [" + Key(typeof(T)).Name + "] = @id";
            return connection.Query<T>(sql, new { id }).FirstOrDefault();
        }

        public static bool Update<T>(this IDbConnection connection, T entity) where T : class
        {
            PropertyInfo key = Key(typeof(T));
            IEnumerable<string> sets = Columns(typeof(T)).Where(p => p != key).Select(p => "[" + p.Name + "] = @" + p.Name);
            string sql = "UPDATE " + Table(typeof(T)) + " SET " + string.Join(", ", sets) + " WHERE [" + key.Name + "] = @" + key.Name;
            return connection.Execute(sql, entity) > 0;
        }

        /// <summary>
        /// Inserts every property; an int key left at 0 is taken as an identity column, left out
        /// and set from SCOPE_IDENTITY(). Returns the key.
        /// </summary>
        public static dynamic Insert<T>(this IDbConnection connection, T entity) where T : class
        {
            PropertyInfo key = Key(typeof(T));
            // A Guid key left at Guid.Empty is inserted as Guid.Empty in this stub, whereas
            // DapperExtensions gives such a key a new Guid before inserting.
            bool identity = (key.PropertyType == typeof(int) || key.PropertyType == typeof(long)) && Convert.ToInt64(key.GetValue(entity)) == 0;
            PropertyInfo[] columns = Columns(typeof(T)).Where(p => !(identity && p == key)).ToArray();
            string sql = "INSERT INTO " + Table(typeof(T)) + " (" + string.Join(", ", columns.Select(p => "[" + p.Name + "]"))
                + ") VALUES (" + string.Join(", ", columns.Select(p => "@" + p.Name)) + ")";
            if (!identity)
            {
                connection.Execute(sql, entity);
                return key.GetValue(entity);
            }
            object id = connection.ExecuteScalar(sql + "; SELECT CAST(SCOPE_IDENTITY() AS BIGINT)", entity);
            key.SetValue(entity, Convert.ChangeType(id, key.PropertyType));
            return key.GetValue(entity);
        }

        public static bool Delete<T>(this IDbConnection connection, T entity) where T : class
        {
            PropertyInfo key = Key(typeof(T));
            string sql = "DELETE FROM " + Table(typeof(T)) + " WHERE [" + key.Name + "] = @id";
            return connection.Execute(sql, new { id = key.GetValue(entity) }) > 0;
        }
    }
}
