/*
 * Hands out contexts and repositories over one IDatabase given at construction. Each call makes a
 * new context, so two calls share no tracked changes.
 */
using System.Collections.Generic;

namespace ASRepository.Impl
{
    /// <summary>
    /// The context manager of an engine, over Entity Framework
    /// </summary>
    public class DatabaseContextManager : IDatabaseContextManager
    {
        private readonly IDatabase _database;

        public DatabaseContextManager(IDatabase database)
        {
            _database = database;
        }

        public IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class
        {
            return new RepositoryContext(_database, contextParams);
        }

        public IRepository<T> GetRepository<T>() where T : class
        {
            // A fresh context with no parameters, owned by the repository: disposing the
            // repository disposes it.
            return new Repository<T>(GetContext<T>(null));
        }

        public IDatabase GetDatabase()
        {
            return _database;
        }
    }
}
