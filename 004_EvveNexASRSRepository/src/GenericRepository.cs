using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;
using EvveNex.ASRS.DAL;
using System.Data.SqlClient;

namespace EvveNex.ASRS.Repository
{
    /// <summary>
    /// Unit of access to one entity type. Changes are only written to the database when Save is
    /// called.
    /// </summary>
    public interface IGenericRepository<TEntity> : IDisposable where TEntity : class
    {
        DbSet<TEntity> Get();
        TEntity GetByID(object id);
        void Insert(TEntity entity);
        void Delete(object id);
        void Update(TEntity entity);
        void Save();
    }

    /// <summary>
    /// Wraps one DbSet of the given context and owns that context: Dispose disposes it.
    /// Repositories that share one context must not be disposed while the others still use it.
    /// </summary>
    public class GenericRepository<T> : IGenericRepository<T> where T : class
    {
        internal DBContext context;
        internal DbSet<T> dbSet;
        private bool disposed = false;

        public GenericRepository(DBContext cont)
        {
            this.context = cont;
            this.dbSet = context.Set<T>();
        }

        /// <summary>
        /// Get the Data
        /// </summary>
        ///<returns></returns>
        public DbSet<T> Get()
        {
            // Returns the live set, so queries built on it run against the database, and changes
            // made through it are tracked by this same context.
            return dbSet;
        }

        /// <summary>
        /// Generic Method to get a single record by key from underlying table.
        /// </summary>
        ///<param name="id"></param>
        ///<returns></returns>
        public T GetByID(object id)
        {
            // Find looks at entities the context already tracks before it queries, and returns
            // null when no row has the key.
            return dbSet.Find(id);
        }

        /// <summary>
        /// Insert item in the database.
        /// </summary>
        ///<param name="entity"></param>
        public void Insert(T entity)
        {
            dbSet.Add(entity);
        }

        /// <summary>
        /// Deletes the item by the key from database.
        /// </summary>
        ///<param name="id"></param>
        public void Delete(object id)
        {
            // An unknown id gives null here, and context.Entry(null) in the overload below then
            // throws ArgumentNullException.
            T entityDel = dbSet.Find(id);
            Delete(entityDel);
        }

        public virtual void Delete(T entityDel)
        {
            // Remove needs a tracked entity, so a detached instance is attached first.
            if (context.Entry(entityDel).State == EntityState.Detached)
            {
                dbSet.Attach(entityDel);
            }
            dbSet.Remove(entityDel);
        }

        /// <summary>
        /// Update item in the database.
        /// </summary>
        ///<param name="entity"></param>
        public void Update(T entity)
        {
            if (entity == null)
            {

                throw new ArgumentException("entity");
            }

            if (context.Entry(entity).State == EntityState.Detached)
            {
                // This needs to go before the next call or we have no 'key'
                HandleDetached(entity);
            }

            // Attach fails if another instance with the same key is still tracked; HandleDetached
            // has removed any such instance above. Setting Modified makes SaveChanges write every
            // mapped column, not only the changed ones.
            dbSet.Attach(entity);
            context.Entry(entity).State = EntityState.Modified;
        }

        /// <summary>
        /// Generic method to Handle Detached Entity. Useful when other components use their 
        /// own intances of dbcontext and detach the entity. In that case, we need to deal
        /// with that Detached entity and then attach it to our dbstes.
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private bool HandleDetached(T entity)
        {
            // Building and looking up keys needs the ObjectContext API beneath the DbContext.
            var objCtx = ((IObjectContextAdapter)context).ObjectContext;
            var objSet = objCtx.CreateObjectSet<T>();

            // The key is built from the entity's own key property values, so those must already be
            // set.
            var entityKey = objCtx.CreateEntityKey(objSet.EntitySet.Name, entity);

            Object foundEntity;
            // TryGetObjectByKey checks tracked entities first and may query the database when the
            // key is not tracked.
            var exists = objCtx.TryGetObjectByKey(entityKey, out foundEntity);


            // Detaching the found copy frees the key, so the caller's instance can be attached.
            if (exists) { objCtx.Detach(foundEntity); }

            return exists;
        }

        /// <summary>
        /// Save the transactions
        /// </summary>
        public void Save()
        {
            // msg stays empty only when SaveChanges succeeds. Any other outcome is logged and then
            // rethrown as a plain Exception that carries this text.
            string msg = string.Empty;

            try
            {
                context.SaveChanges();
            }
            catch (DbEntityValidationException dbEx)
            {
                foreach (var validationErrors in dbEx.EntityValidationErrors)
                {
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        msg += string.Format("Class: {0}, Property: {1}, Error: {2}",
                            validationErrors.Entry.Entity.GetType().FullName,
                            validationError.PropertyName,
                            validationError.ErrorMessage);
                    }
                }
                DBLog.Log(msg);
            }
            catch (Exception ex)
            {
                // Only the message of the deepest inner exception is kept.
                msg = GetInnerException(ex);
                DBLog.Log(msg);
            }

            if (!string.IsNullOrEmpty(msg))
            {
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Follows InnerException to the end of the chain; the outer messages are dropped.
        /// </summary>
        private string GetInnerException(Exception ex)
        {
            if (ex.InnerException != null)
            {
                return GetInnerException(ex.InnerException);
            }
            return ex.Message;
        }

        /// <summary>
        /// Handles the Dispose logic. Just a standard code.
        /// </summary>
        ///<param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs once; later calls change nothing.
            if (!this.disposed)
                if (disposing)
                {
                    this.context.Dispose();
                }
            this.disposed = true;
        }

        /// <summary>
        /// This method implements the IDispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
