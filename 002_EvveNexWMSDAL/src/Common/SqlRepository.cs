/*
 * Generic CRUD over an entity type through DapperExtensions, opening a new connection from
 * ConnectionFactory for every call and disposing it when the call ends. Methods are virtual so
 * derived repositories can replace them.
 */
using DapperExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace EvveNex.WMS.DAL.Common
{
    /// <summary>
    /// Not marked public, so it is visible only inside this assembly.
    /// </summary>
    interface IRepository<T>
    {
        IEnumerable<T> GetList();
        T Get(object id);
        bool Update(T t);
        T Insert(T apply);
        bool Delete(T t);
    }
    public class SqlRepository<T> : IRepository<T> where T : class
    {
        public virtual IEnumerable<T> GetList()
        {
            using (var conn = ConnectionFactory.CreateSqlConnection())
            {
                // ToList loads every row before the connection is disposed.
                return conn.GetList<T>().ToList();
            }
        }
        public virtual T Get(object id)
        {
            using (var conn = ConnectionFactory.CreateSqlConnection())
            {
                return conn.Get<T>(id);
            }
        }
        public virtual bool Update(T t)
        {
            using (var conn = ConnectionFactory.CreateSqlConnection())
            {
                return conn.Update<T>(t);
            }
        }
        public virtual T Insert(T apply)
        {
            using (var conn = ConnectionFactory.CreateSqlConnection())
            {
                // The key returned by Insert is discarded; callers get back the same instance they
                // passed in.
                conn.Insert<T>(apply);
                return apply;
            }
        }
        public virtual bool Delete(T t)
        {
            using (var conn = ConnectionFactory.CreateSqlConnection())
            {
                return conn.Delete<T>(t);
            }
        }
        public virtual IEnumerable<T> Find(Expression<Func<T, object>> expression, Operator op, object param)
        {
            using (var conn = ConnectionFactory.CreateSqlConnection())
            {
                // Builds one field condition, so Find(x => x.Name, Operator.Eq, "A") fetches the
                // rows where that column equals A.
                return conn.GetList<T>(Predicates.Field<T>(expression, op, param)).ToList();
            }
        }

    }
}
