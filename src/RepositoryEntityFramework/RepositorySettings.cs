using System.Collections.Generic;
using System.Data.Entity;

namespace ASRepository
{
    /// <summary>
    /// Settings shared by all contexts
    /// </summary>
    public class RepositorySettings
    {
        public static RepositorySettings Instance { get; } = new RepositorySettings();

        /// <summary>
        /// Initializer given to every context; none by default: existing databases are used as they are
        /// </summary>
        public IDatabaseInitializer<DbContext> Initializer { get; set; }
    }

    /// <summary>
    /// Names of the parameters of IDatabaseContextManager.GetContext
    /// </summary>
    public static class RepositoryContextParameters
    {
        /// <summary>
        /// eDatabase name of the database that holds a type which may live in several databases
        /// </summary>
        public const string AS_CONTEXT_DB = "AS_CONTEXT_DB";
    }
}
