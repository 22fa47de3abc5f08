/*
 * Entity Framework context for the rules database. BuildModel registers the rule, joint-group and
 * configuration types and links each JointGroup to its joint and page assignments through optional
 * foreign keys. It lets DSNGenericModelBuilder add its own configuration to the same builder, then
 * sets this context type's initializer.
 */
using ASRepository.Localization;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorRules;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    class RulesDb: ASDbContext
    {
        public RulesDb(DbConnection dbConn)
            :base(dbConn)
        {

        }
        public RulesDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn,dcm)
        {

        }

        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<INFO>();
            modelBuilder.Entity<RulesNew>();
            modelBuilder.Entity<RulesSubtype>();
            modelBuilder.Entity<Rules2nd>();
            modelBuilder.Entity<RuleNameMapping>();
            modelBuilder.Entity<PagesGroupAssignment>();
            modelBuilder.Entity<HRLDefinition>();
            modelBuilder.Entity<JointGroup>();
            modelBuilder.Entity<ConvertHRLToCOMJoint>();

            modelBuilder.Entity<AutoFilteringConfig>();

            // JointGroup is the principal of two relationships, and each dependent type uses its
            // own optional foreign key, Group or InGroup.
            modelBuilder.Entity<JointGroup>().HasMany(e => e.GroupsJointAssignments).WithOptional(e => e.JointGroup)
                .HasForeignKey(e => e.Group);
            modelBuilder.Entity<JointGroup>().HasMany(e => e.PagesGroupAssignments).WithOptional(e => e.JointGroup)
                .HasForeignKey(e => e.InGroup);



            // Runs on the same builder before the initializer is set, so anything it registers
            // becomes part of the RulesDb model.
            DSNGenericModelBuilder.BuildAutoConnectionModel(modelBuilder);
            Database.SetInitializer<RulesDb>(RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }
}
