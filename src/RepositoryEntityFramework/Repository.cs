/*
 * Wraps the DbSet of T from an IRepositoryContext. Queries go through criteria objects, and the
 * context tracks changes until SaveChanges.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace ASRepository.Impl
{
    /// <summary>
    /// Repository of T over the set of T in its context
    /// </summary>
    public class Repository<T> : IRepository<T> where T : class
    {
        public Repository(IRepositoryContext context)
        {
            Context = context;
        }

        public IRepositoryContext Context { get; }

        private DbSet<T> Set
        {
            // Looked up on every use, but Context<T>() caches the DbContext per database, so all
            // calls share one context and its tracked changes.
            get { return Context.Context<T>().Set<T>(); }
        }

        public IQueryable<T> Select(ICriteria<T> criteria)
        {
            return criteria.BuildQueryOver(Set);
        }

        public T Select(ISingleSelectCriteria<T> criteria)
        {
            return criteria.BuildQueryOver(Set);
        }

        public void Add(T entity)
        {
            Set.Add(entity);
        }

        public void AddRange(IEnumerable<T> entities)
        {
            Set.AddRange(entities);
        }

        public void Remove(T entity)
        {
            Set.Remove(entity);
        }

        public void RemoveRange(IEnumerable<T> entities)
        {
            Set.RemoveRange(entities);
        }

        public void SaveChanges()
        {
            // Saves only the DbContext of T's database, not the other databases this context has
            // touched.
            Context.SaveChanges<T>();
        }

        public void Dispose()
        {
            // Disposes the whole context, which other repositories built on it may also share.
            Context.Dispose();
        }
    }
}
