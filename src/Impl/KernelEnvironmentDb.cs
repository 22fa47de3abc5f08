/*
 * Entity Framework context for the kernel environment tables. BuildModel only registers entity
 * types, with no explicit relationships, and then sets this context type's initializer;
 * OnModelCreating delegates to BuildModel.
 */
using ASRepository.Localization;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorKernelEnvironment;
using System;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    /* The datamodels for the Analysis Environment */
    class KernelEnvironmentDb: ASDbContext
    {
        public KernelEnvironmentDb(DbConnection dbConn)
            :base(dbConn)
        {

        }
        public KernelEnvironmentDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn,dcm)
        {

        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<INFO>();
            modelBuilder.Entity<TemplateReportObject>();
            modelBuilder.Entity<NumberingMethod>();
            modelBuilder.Entity<NCDBStyle>();
            modelBuilder.Entity<HatchesMap>();
            modelBuilder.Entity<BomDwgToken>();
            // The initializer is registered as the last step of model building, for the
            // KernelEnvironmentDb type as a whole rather than this instance.
            Database.SetInitializer<KernelEnvironmentDb>(RepositorySettings.Instance.Initializer);
        }
        

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }
}
