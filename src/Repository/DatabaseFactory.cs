/*
 * Builds an IDatabase from the default engine's context manager, both obtained through
 * RepositoryFactory.
 */
namespace ASRepository
{
    public class DatabaseFactory
    {
        public static IDatabase CreateDatabase()
        {
            return RepositoryFactory.GetDatabaseContextManager(RepositoryFactory.GetEngineDefault()).GetDatabase();
        }
    }
}
