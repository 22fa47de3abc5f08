/*
 * Disposable context with a settable ID that hands out an Entity Framework DbContext per type
 * argument and saves changes.
 */
using System;

namespace ASRepository
{
    public interface IRepositoryContext : IDisposable
    {
        string ID { get; set; }

        System.Data.Entity.DbContext Context<T>() where T : class;
        void SaveChanges();
        void SaveChanges<T>() where T : class;
    }
}
