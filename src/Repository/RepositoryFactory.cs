using System.Collections.Generic;
using ASRepository.Impl;

namespace ASRepository
{
    public enum eRepositoryEngine
    {
        kSQLite = 0
    }

    /// <summary>
    /// Gives the context manager of an engine: one per engine, kept, so that the connections set on its database stay
    /// </summary>
    public static class RepositoryFactory
    {
        private static readonly Dictionary<eRepositoryEngine, IDatabaseContextManager> s_managers = new Dictionary<eRepositoryEngine, IDatabaseContextManager>();

        public static eRepositoryEngine GetEngineDefault()
        {
            return eRepositoryEngine.kSQLite;
        }

        public static IDatabaseContextManager GetDatabaseContextManager(eRepositoryEngine engine)
        {
            lock (s_managers)
            {
                IDatabaseContextManager manager;
                if (!s_managers.TryGetValue(engine, out manager))
                {
                    manager = new DatabaseContextManager(new SQLiteDatabase());
                    s_managers.Add(engine, manager);
                }
                return manager;
            }
        }
    }
}
