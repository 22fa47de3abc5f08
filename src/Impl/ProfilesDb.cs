/*
 * Entity Framework context for the profiles tables. BuildModel registers the entity types and adds
 * one optional one-to-many link. It then calls AddLocalization to remap selected string columns to
 * names supplied by DatabaseLocalization, and finally registers the initializer for this context
 * type. OnModelCreating delegates to BuildModel.
 */
using ASRepository.Localization;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorProfiles;
using System;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    class ProfilesDb: ASDbContext
    {
        public ProfilesDb(DbConnection dbConn)
            :base(dbConn)
        {

        }
        public ProfilesDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm)
            : base(dbConn,dcm)
        {

        }

        /// <summary>
        /// Each line maps one property to the column name that DatabaseLocalization returns for the
        /// profiles database, the given table and the base column name. The column used therefore
        /// depends on that lookup at model-build time rather than on the property name.
        /// </summary>
        private static void AddLocalization(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ProfileMasterTable>().Property(p => p.RunName).HasColumnName(DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileMasterTable", "RunName"));
            modelBuilder.Entity<CompoundMasterTable>().Property(p => p.CompoundClassRunName).HasColumnName(DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "CompoundMasterTable", "CompoundClassRunName"));
            modelBuilder.Entity<ProfileDynamicClassDesc>().Property(p => p.ClassDesc).HasColumnName(DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileDynamicClassDesc", "ClassDesc"));
            modelBuilder.Entity<ProfileDynamicSubtype>().Property(p => p.Description).HasColumnName(DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileDynamicSubtype", "Description"));
            modelBuilder.Entity<ProfileDynamic>().Property(p => p.ClassDesc).HasColumnName(DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileDynamic", "ClassDesc"));
            modelBuilder.Entity<ProfileShapeRunName>().Property(p => p.RunName).HasColumnName(DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileShapeRunName", "RunName"));
            modelBuilder.Entity<ProfileSubtype>().Property(p => p.Description).HasColumnName(DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileSubtypes", "Description"));
            
                
        }
        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<INFO>();
            modelBuilder.Entity<CompoundMasterTable>();
            modelBuilder.Entity<ColdRolledOwner>();
            modelBuilder.Entity<SectionBehaviour>();
            modelBuilder.Entity<SectionBehaviourAssignment>();
            modelBuilder.Entity<ProfileTypeClassDefinition>();
            modelBuilder.Entity<ProfileSubtype>();
            modelBuilder.Entity<ProfileMasterTable>();
            modelBuilder.Entity<ProfileShapeRunName>();
            modelBuilder.Entity<ProfileDynamicSubtype>();
            modelBuilder.Entity<ProfileDynamic>();
            modelBuilder.Entity<ProfileDynamicClassDesc>();
            modelBuilder.Entity<ExtnamesToIntname>();
            modelBuilder.Entity<RevitASProfileConversion>();
            // Entity<T>() returns the same configuration for a type already registered above, so
            // this call only adds the relationship: a ProfileDynamicSubtype owns many
            // ProfileDynamics, each linked through its optional DynClassSubType foreign key.
            modelBuilder.Entity<ProfileDynamicSubtype>().HasMany(e => e.ProfileDynamics).WithOptional(e => e.ProfileDynamicSubtype)
                .HasForeignKey(e => e.DynClassSubType);
            // Column remapping happens here, within the same builder pass, so the localized names
            // are fixed once the model is built and not looked up again per query.
            AddLocalization(modelBuilder);
            Database.SetInitializer<ProfilesDb>(RepositorySettings.Instance.Initializer);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }
}
