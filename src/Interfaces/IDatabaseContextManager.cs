using System.Collections.Generic;

namespace ASRepository
{
    /// <summary>
    /// Database Context Manager Interface
    /// Contains definitions of basic functions working with context and manipulation with database
    /// </summary>
    public interface IDatabaseContextManager
    {
        IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class;
        IRepository<T> GetRepository<T>() where T : class;
        IDatabase GetDatabase();
    }
}
