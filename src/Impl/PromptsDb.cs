/*
 * Entity Framework context for the prompts and messages database, covering version, error, info
 * and prompt-set tables. BuildModel registers those entity types without configuring any
 * relationships explicitly, then sets this context type's initializer; OnModelCreating delegates
 * to BuildModel.
 */
using ASRepository.Localization;
using ASDataObjects.AstCrtlDb;
using ASDataObjects.AstorBase;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    class PromptsDb: ASDbContext
    {
        public PromptsDb(DbConnection dbConn)
            :base(dbConn)
        {
            
        }
        public PromptsDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn,dcm)
        {
            
        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ASVersion>();
            modelBuilder.Entity<ErrorClasses>();
            modelBuilder.Entity<ErrorMessages>(); 
            modelBuilder.Entity<ErrorTypes>();
            modelBuilder.Entity<INFO>();
            modelBuilder.Entity<INFOSTATUS>();
            modelBuilder.Entity<InfoTableRelations>();
            modelBuilder.Entity<MenueLinearUnits>();
            modelBuilder.Entity<PromptSetDefinition>();

            // The initializer applies to every PromptsDb instance, not just this one.
            Database.SetInitializer<PromptsDb>(RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }
}
