using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace ASRepository.Impl
{
    /// <summary>
    /// Base of the contexts, one per database: each builds its model in BuildModel
    /// </summary>
    public abstract class ASDbContext : DbContext
    {
        protected ASDbContext(string strDbName) : base(strDbName) { }
        protected ASDbContext(DbConnection dbConn) : base(dbConn, true) { }
        protected ASDbContext(DbConnection dbConn, DbCompiledModel dcm) : base(dbConn, dcm, true) { }

        public abstract void BuildModel(DbModelBuilder modelBuilder);
    }
}
