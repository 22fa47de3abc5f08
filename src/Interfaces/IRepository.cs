using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;

/// <summary>
/// Using Entity Framework as implementation of access to Database
/// </summary>
namespace ASRepository
{
    /// <summary>
    /// Interface for database repository functionality
    /// </summary>
    public interface IRepository<T> : IDisposable
    {
        /// <summary>
        /// Initial context for operation
        /// </summary>
        IRepositoryContext Context { get; }

        /// <summary>
        /// Return selection of database items according to criteria
        /// </summary>
        /// <param name="criteria">Description of search options</param>
        /// <returns></returns>
        IQueryable<T> Select(ICriteria<T> criteria);

        /// <summary>
		/// Return single selection of database items according to criteria
		/// </summary>
		/// <param name="criteria">Description of search options</param>
		/// <returns></returns>
		T Select(ISingleSelectCriteria<T> criteria);

        /// <summary>
        /// Add new object to the database (does not save)
        /// </summary>
        void Add(T entity);

        /// <summary>
        /// Add new objects to the database (does not save)
        /// </summary>
        /// <param name="entities"></param>
        void AddRange(IEnumerable<T> entities);
        
        /// <summary>
        /// The method removes an object from the context object set (does not save)
        /// </summary>
        /// <param name="entity"></param>
        void Remove(T entity);
        
        /// <summary>
        /// The method removes an entities from the context objects set (does not save)
        /// </summary>
        /// <param name="entities"></param>
        void RemoveRange(IEnumerable<T> entities);

        /// <summary>
        /// Save changes to the database
        /// </summary>
        void SaveChanges();
    }

}
