/*
 * Entity Framework context for project data: model extracts, selections, reports with their
 * templates and categories, and stored XML. BuildModel registers the entity types, then declares
 * six optional one-to-many relationships, then registers the initializer for this context type.
 * OnModelCreating delegates to BuildModel.
 */
using ASRepository.Localization;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorProject;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    class ProjectDb : ASDbContext
    {
        public ProjectDb(DbConnection dbConn)
            :base(dbConn)
        {

        }
        public ProjectDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn,dcm)
        {

        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ModelExtract>();
            modelBuilder.Entity<ModelExtractUpdateInfo>();
            modelBuilder.Entity<ModelSelectionApplication>();
            modelBuilder.Entity<ModelSelection>();
            modelBuilder.Entity<MapInternToExtern>();
            modelBuilder.Entity<ReportCategory>();
            modelBuilder.Entity<Report>();
            modelBuilder.Entity<ReportTemplate>();
            modelBuilder.Entity<ReportType>();
            modelBuilder.Entity<XmlData>();

            // The links form a chain: a ModelSelection has ModelSelectionApplications, each of
            // these has ModelExtracts, and each extract has Reports. An update info also owns
            // extracts, and categories and templates own report types and reports. Every foreign
            // key is optional, so a dependent row may exist without its parent.
            modelBuilder.Entity<ModelExtract>().HasMany(e => e.Reports).WithOptional(e => e.ModelExtract1)
                .HasForeignKey(e => e.ModelExtract);
            modelBuilder.Entity<ModelExtractUpdateInfo>().HasMany(e => e.ModelExtracts).WithOptional(e => e.ModelExtractUpdateInfo)
                .HasForeignKey(e => e.UpdateInfo);
            modelBuilder.Entity<ModelSelectionApplication>().HasMany(e => e.ModelExtracts).WithOptional(e => e.ModelSelectionApplication)
                .HasForeignKey(e => e.SelectionApplication);
            modelBuilder.Entity<ModelSelection>().HasMany(e => e.ModelSelectionApplications).WithOptional(e => e.ModelSelection)
                .HasForeignKey(e => e.Selection);
            modelBuilder.Entity<ReportCategory>().HasMany(e => e.ReportTypes).WithOptional(e => e.ReportCategory)
                .HasForeignKey(e => e.Category);
            modelBuilder.Entity<ReportTemplate>().HasMany(e => e.Reports).WithOptional(e => e.ReportTemplate1)
                .HasForeignKey(e => e.ReportTemplate);

            // Registered for the ProjectDb type as a whole, after the model has been declared.
            Database.SetInitializer<ProjectDb>(RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }
}
