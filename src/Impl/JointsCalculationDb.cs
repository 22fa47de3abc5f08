/*
 * Entity Framework context that declares which entity types and relationships make up the
 * joints-calculation model. BuildModel registers each type, wires several one-to-many links with
 * optional foreign keys, and registers this context type's database initializer. OnModelCreating
 * delegates to BuildModel when the model is built.
 */
using ASRepository.Localization;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorJointsCalculation;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    /* The datamodels for the Calculation Joints */
    class JointsCalculationDb: ASDbContext
    {
        public JointsCalculationDb(DbConnection dbConn)
            :base(dbConn)
        {

        }
        public JointsCalculationDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn,dcm)
        {

        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<INFO>();
            modelBuilder.Entity<StressAnalysisCode>();
            modelBuilder.Entity<NSAModule>();
            modelBuilder.Entity<NSAModuleDllSigned>();
            modelBuilder.Entity<NSAModuleDefinition>();
            modelBuilder.Entity<NodeSupportType>();
            modelBuilder.Entity<BeamConnectionType>();
            modelBuilder.Entity<DegreeOfFreedom>();
            // Each CCSGrade can own many CCS_EC3_Bolt_Conversion rows. Each row's CCSGrade value
            // is the optional foreign key and CCSGrade1 is its navigation back, and the same
            // pattern repeats for CCSSize and CCSType.
            modelBuilder.Entity<CCSGrade>().HasMany(e => e.CCS_EC3_Bolt_Conversion).WithOptional(e => e.CCSGrade1).
                HasForeignKey(e => e.CCSGrade);
            modelBuilder.Entity<CCSSize>().HasMany(e => e.CCS_EC3_Bolt_Conversion).WithOptional(e => e.CCSSize1).
                HasForeignKey(e => e.CCSSize);
            modelBuilder.Entity<CCSType>().HasMany(e => e.CCS_EC3_Bolt_Conversion).WithOptional(e => e.CCSType1).
                HasForeignKey(e => e.CCSType);
            modelBuilder.Entity<NSAModule>().HasMany(e => e.NSAModuleDescriptions).WithOptional(e => e.NSAModule).
                HasForeignKey(e => e.NSAModuleInternalName);
            modelBuilder.Entity<UnitsValueType>().HasMany(e => e.NSAModuleDescriptions).WithOptional(e => e.UnitsValueType).HasForeignKey(e => e.UnitType);

            // SetInitializer applies per context type, so every JointsCalculationDb instance
            // shares the initializer taken from RepositorySettings at this point.
            Database.SetInitializer<JointsCalculationDb>(RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }

    
}
