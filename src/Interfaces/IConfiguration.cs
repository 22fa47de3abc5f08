/*
 * Internal contract for reading and storing connection strings and database paths keyed by
 * eDatabase, and for creating a DbConnection from either an eDatabase value or a DbFile.
 */
using System.Data.Common;

namespace ASRepository
{
    internal interface IConfiguration
    {
        string ConnStringTemplate { get; set; }
        string DefaultConnStringTemplate { get; }
        string GetConnectionString(eDatabase db);
        void SetConnectionString(eDatabase db, string connStr);
        string GetDatabasePath(eDatabase db);
        /// <summary>
        /// Overload that sets the connection from a DbFile instead of a literal string.
        /// </summary>
        void SetConnectionString(eDatabase db, DbFile file);
        DbConnection CreateConnection(DbFile file);
        DbConnection CreateConnection(eDatabase db);
    }
}
