/*
 * Lazily opens one DbContext per eDatabase, chosen for each entity type by
 * ASDatabaseStructures.GetDatabase with the parameters given at construction, and keeps it until
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace ASRepository.Impl
{
    /// <summary>
    /// One context per database that it touches, each on the engine's connection for that database
    /// </summary>
    public class RepositoryContext : IRepositoryContext
    {
        private readonly IDatabase _database;
        private readonly Dictionary<string, string> _contextParams;
        private readonly Dictionary<eDatabase, DbContext> _contexts = new Dictionary<eDatabase, DbContext>();

        public RepositoryContext(IDatabase database, Dictionary<string, string> contextParams)
        {
            _database = database;
            _contextParams = contextParams;
            // A new GUID for each instance, so IDs differ between contexts unless one is set
            // afterwards.
            ID = Guid.NewGuid().ToString();
        }

        public string ID { get; set; }

        public DbContext Context<T>() where T : class
        {
            // Two types mapped to the same database get the same DbContext, so their changes are
            // saved together.
            eDatabase db = ASDatabaseStructures.GetDatabase<T>(_contextParams);
            DbContext context;
            if (!_contexts.TryGetValue(db, out context))
            {
                context = ContextBuilder.CreateContext(db, _database.CreateConnection(db));
                _contexts.Add(db, context);
            }
            return context;
        }

        public void SaveChanges()
        {
            // Each context saves separately; if one fails, those already saved stay committed.
            foreach (DbContext context in _contexts.Values)
            {
                context.SaveChanges();
            }
        }

        public void SaveChanges<T>() where T : class
        {
            Context<T>().SaveChanges();
        }

        public void Dispose()
        {
            foreach (DbContext context in _contexts.Values)
            {
                context.Dispose();
            }
            // Cleared so that a later Context<T>() builds new contexts instead of returning
            // disposed ones.
            _contexts.Clear();
        }
    }
}
