/*
 * Holds a process-wide table of compiled Entity Framework models keyed by language and database.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;

namespace ASRepository.Impl
{
    /// <summary>
    /// Equality comes from the default value-type comparison of both fields, so keys with the same
    /// language and database match.
    /// </summary>
    public struct DatabaseCompiledModelCacheKey
    {
        eLanguageID lang; 
        eDatabase db; 

        public DatabaseCompiledModelCacheKey(eLanguageID lang, eDatabase db)
        {
            this.lang = lang;
            this.db = db;
        }
    }

    public class DatabaseCompiledModelCache
    {
        public static Dictionary<DatabaseCompiledModelCacheKey,DbCompiledModel> baseModels = new Dictionary<DatabaseCompiledModelCacheKey, DbCompiledModel>();
    }

  
}
