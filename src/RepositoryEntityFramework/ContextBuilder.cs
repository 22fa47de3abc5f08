/*
 * Creates Entity Framework 6 contexts for each database kind in the eDatabase enum and builds the
 * models those contexts use. CreateContext looks up the context type for the requested database
 * and checks a shared cache keyed by installed language and database. On a cache miss it creates a
 * temporary context just to run its BuildModel, then compiles and stores the model. It always
 * returns a new context built from the cached compiled model. The file also holds a static helper
 * that registers the auto-connection entities and their relationships, and two contexts whose
 * BuildModel registers the gratings and GTC mapping tables.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.Infrastructure.Interception;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorRules;
using ASDataObjects.AstorGratings;
using ASDataObjects.GTCMapping;
using Autodesk.AdvanceSteel.ASSettings;

namespace ASRepository.Impl
{
    /// <summary>
    /// Makes the context of a database; each model is built once per installed language and kept in DatabaseCompiledModelCache
    /// </summary>
    public static class ContextBuilder
    {
        /// <summary>
        /// Several enum values share one context type, such as kAddin and kCustom both mapping to
        /// AddinDb. The cache key also includes the database value, so each of those values still
        /// gets its own compiled model.
        /// </summary>
        private static readonly Dictionary<eDatabase, Type> s_contexts = new Dictionary<eDatabase, Type>
        {
            { eDatabase.kBase, typeof(BaseDb) },
            { eDatabase.kPrompts, typeof(PromptsDb) },
            { eDatabase.kAddin, typeof(AddinDb) },
            { eDatabase.kCustom, typeof(AddinDb) },
            { eDatabase.kBitmaps, typeof(BitmapsDb) },
            { eDatabase.kDetails, typeof(DetailsDb) },
            { eDatabase.kDetailsCurrent, typeof(DetailsDb) },
            { eDatabase.kDetailsBase, typeof(DetailsBaseDb) },
            { eDatabase.kGratings, typeof(GratingsDb) },
            { eDatabase.kJointsCalculation, typeof(JointsCalculationDb) },
            { eDatabase.kKernelEnvironment, typeof(KernelEnvironmentDb) },
            { eDatabase.kProfiles, typeof(ProfilesDb) },
            { eDatabase.kCurrentProject, typeof(CurrentProjectDb) },
            { eDatabase.kRules, typeof(RulesDb) },
            { eDatabase.kSettings, typeof(DefaultsDb) },
            { eDatabase.kGTCMapping, typeof(GTCMappingDb) },
            { eDatabase.kProject, typeof(ProjectDb) },
        };

        public static ASDbContext CreateContext(eDatabase db, DbConnection connection)
        {
            // The dictionary indexer throws KeyNotFoundException for any eDatabase value not
            // listed in s_contexts.
            Type contextType = s_contexts[db];
            // The installed language is read again on every call. If it changes, the key changes
            // and a separate model is built for the new language instead of reusing the old one.
            var key = new DatabaseCompiledModelCacheKey((eLanguageID)ASSettingsUtils.InstalledLanguageID, db);
            DbCompiledModel model;
            // The lock makes lookup, build and Add one step. Without it, two callers missing the
            // same key could both build a model, and the second Add would throw ArgumentException.
            // Builds for different keys also wait on each other, because they share this one lock.
            lock (DatabaseCompiledModelCache.baseModels)
            {
                if (!DatabaseCompiledModelCache.baseModels.TryGetValue(key, out model))
                {
                    // This instance is created with the single-argument constructor only so its
                    // BuildModel override can be called. It is not the context that is returned.
                    var context = (ASDbContext)Activator.CreateInstance(contextType, connection);
                    var modelBuilder = new DbModelBuilder();
                    // For GratingsDb and GTCMappingDb, BuildModel also calls
                    // Database.SetInitializer for the context type, so the initializer is set
                    // whenever a model is first built for a key.
                    context.BuildModel(modelBuilder);
                    // Build takes the connection so EF can work out provider details. Compile
                    // turns the result into a DbCompiledModel that is cheap to reuse for later
                    // contexts.
                    model = modelBuilder.Build(connection).Compile();
                    DatabaseCompiledModelCache.baseModels.Add(key, model);
                }
            }
            // The two-argument constructor passes the compiled model to the base context. EF then
            // uses that model and does not run OnModelCreating again.
            return (ASDbContext)Activator.CreateInstance(contextType, connection, model);
        }
    }

    /// <summary>
    /// This static helper is not a context itself. A caller passes in its own DbModelBuilder, and
    /// the helper adds the auto-connection entity sets and their relationships to it.
    /// </summary>
    public class DSNGenericModelBuilder {
        public static void BuildAutoConnectionModel(DbModelBuilder modelBuilder)
        {
            // Registering each type makes it a mapped entity set, even if no other registered
            // entity reaches it through a navigation property.
            modelBuilder.Entity<AutoConnectionCategory>();
            modelBuilder.Entity<AutoConnectionCategoriesItemsDesc>();
            modelBuilder.Entity<AutoConnectionCategoriesItem>();
            modelBuilder.Entity<AutoConnectionConfig>();
            modelBuilder.Entity<AutoConnectionGeomCondition>();
            modelBuilder.Entity<AutoConnectionInputObject>();
            modelBuilder.Entity<AutoConnectionInputObjectCondItem>();
            modelBuilder.Entity<AutoConnectionInputObjectCondSet>();
            modelBuilder.Entity<AutoConnectionInputSet>();
            modelBuilder.Entity<AutoConnectionModelRole>();
            modelBuilder.Entity<AutoConnectionModelRolesItem>();
            modelBuilder.Entity<AutoConnectionObjectsOrderForJoint>();
            modelBuilder.Entity<AutoConnectionParamSetItem>();
            modelBuilder.Entity<AutoConnectionProfile>();
            modelBuilder.Entity<AutoConnectionRuleSettingsCategory>();
            modelBuilder.Entity<AutoConnectionRuleSettingsConfiguration>();
            modelBuilder.Entity<AutoConnectionRuleSettingsGeneral>();
            modelBuilder.Entity<AutoConnectionRuleSettingsProfile>();

            // Each line configures an optional one-to-many relationship with an explicit foreign
            // key property. For example, AutoConnectionConfig.Category holds the key of its
            // AutoConnectionCategory, and a null value means the config has no category.
            modelBuilder.Entity<AutoConnectionCategory>().HasMany(e => e.AutoConnectionConfigs).WithOptional(e => e.AutoConnectionCategory).HasForeignKey(e => e.Category);
            modelBuilder.Entity<AutoConnectionCategory>().HasMany(e => e.AutoConnectionRuleSettingsCategories).WithOptional(e => e.AutoConnectionCategory).HasForeignKey(e => e.Category);
            modelBuilder.Entity<AutoConnectionCategory>().HasMany(e => e.AutoConnectionRuleSettingsConfigurations).WithOptional(e => e.AutoConnectionCategory).HasForeignKey(e => e.Category);
            modelBuilder.Entity<AutoConnectionCategory>().HasMany(e => e.AutoFilteringConfigs).WithOptional(e => e.AutoConnectionCategory).HasForeignKey(e => e.Category);

            // AutoConnectionConnectionZone and the AutoConnectionGeomConditionsBase types are not
            // in the list above. Calling Entity<T>() here is what adds them to the model.
            modelBuilder.Entity<AutoConnectionConnectionZone>().HasMany(e => e.AutoConnectionCategoriesItemsDescs).WithOptional(e => e.AutoConnectionConnectionZone).HasForeignKey(e => e.ConnectionZone);
            modelBuilder.Entity<AutoConnectionGeomCondition>().HasMany(e => e.AutoConnectionInputObjectCondItems).WithOptional(e => e.AutoConnectionGeomCondition).HasForeignKey(e => e.Condition);
            // Two relationships join the same pair of types. Each one pairs its own navigation
            // properties and foreign key, Condition with AutoConnectionGeomCondition and
            // Condition1 with AutoConnectionGeomCondition1, so EF does not have to guess how the
            // navigations match up.
            modelBuilder.Entity<AutoConnectionGeomCondition>().HasMany(e => e.AutoConnectionInputObjectCondItems1).WithOptional(e => e.AutoConnectionGeomCondition1).HasForeignKey(e => e.Condition1);
            modelBuilder.Entity<AutoConnectionGeomConditionsBase>().HasMany(e => e.AutoConnectionGeomConditions).WithOptional(e => e.AutoConnectionGeomConditionsBase).HasForeignKey(e => e.CondType);
            modelBuilder.Entity<AutoConnectionGeomConditionsBaseMainMemberConn>().HasMany(e => e.AutoConnectionGeomConditions).WithOptional(e => e.AutoConnectionGeomConditionsBaseMainMemberConn).HasForeignKey(e => e.MainMemberConnection);
            modelBuilder.Entity<AutoConnectionGeomConditionsBaseRelPos>().HasMany(e => e.AutoConnectionGeomConditions).WithOptional(e => e.AutoConnectionGeomConditionsBaseRelPos).HasForeignKey(e => e.RelativePosition);
            modelBuilder.Entity<AutoConnectionInputObjectCondSet>().HasMany(e => e.AutoConnectionConfigs).WithOptional(e => e.AutoConnectionInputObjectCondSet).HasForeignKey(e => e.InputSetConds);
            modelBuilder.Entity<AutoConnectionInputObjectCondSet>().HasMany(e => e.AutoConnectionRuleSettingsConfigurations).WithOptional(e => e.AutoConnectionInputObjectCondSet).HasForeignKey(e => e.InputSetConds);
            modelBuilder.Entity<AutoConnectionInputObjectCondSet>().HasMany(e => e.AutoFilteringConfigs).WithOptional(e => e.AutoConnectionInputObjectCondSet).HasForeignKey(e => e.InputSetConds);
            // Item1 and Item2 are two separate optional links from an input set to input objects.
            // Each has its own collection on AutoConnectionInputObject.
            modelBuilder.Entity<AutoConnectionInputObject>().HasMany(e => e.AutoConnectionInputSets).WithOptional(e => e.AutoConnectionInputObject).HasForeignKey(e => e.Item1);
            modelBuilder.Entity<AutoConnectionInputObject>().HasMany(e => e.AutoConnectionInputSets1).WithOptional(e => e.AutoConnectionInputObject1).HasForeignKey(e => e.Item2);
            modelBuilder.Entity<AutoConnectionInputSet>().HasMany(e => e.AutoConnectionConfigs).WithOptional(e => e.AutoConnectionInputSet).HasForeignKey(e => e.InputSet);
            modelBuilder.Entity<AutoConnectionInputSet>().HasMany(e => e.AutoConnectionRuleSettingsConfigurations).WithOptional(e => e.AutoConnectionInputSet).HasForeignKey(e => e.InputSet);
            modelBuilder.Entity<AutoConnectionInputSet>().HasMany(e => e.AutoFilteringConfigs).WithOptional(e => e.AutoConnectionInputSet).HasForeignKey(e => e.InputSet);
            modelBuilder.Entity<AutoConnectionModelRole>().HasMany(e => e.AutoConnectionCategoriesItemsDescs).WithOptional(e => e.AutoConnectionModelRole).HasForeignKey(e => e.ModelRolesSet);
            modelBuilder.Entity<AutoConnectionObjectsOrderForJoint>().HasMany(e => e.AutoConnectionConfigs).WithOptional(e => e.AutoConnectionObjectsOrderForJoint).HasForeignKey(e => e.ObjectsOrderForJoints);
            modelBuilder.Entity<AutoConnectionObjectsOrderForJoint>().HasMany(e => e.AutoFilteringConfigs).WithOptional(e => e.AutoConnectionObjectsOrderForJoint).HasForeignKey(e => e.ObjectsOrderForJoints);
            modelBuilder.Entity<AutoConnectionProfile>().HasMany(e => e.AutoConnectionCategories).WithOptional(e => e.AutoConnectionProfile).HasForeignKey(e => e.Profile);
            modelBuilder.Entity<AutoConnectionProfile>().HasMany(e => e.AutoConnectionRuleSettingsProfiles).WithOptional(e => e.AutoConnectionProfile).HasForeignKey(e => e.Profile);
        }
    }
    /// <summary>
    /// Context for the gratings database, registered in s_contexts under eDatabase.kGratings.
    /// </summary>
    internal class GratingsDb : ASDbContext {

        /// <summary>
        /// CreateContext uses this constructor only for the temporary instance that builds the
        /// model.
        /// </summary>
        public GratingsDb(DbConnection dbConn)
            : base(dbConn) {
        }

        /// <summary>
        /// This constructor receives the cached compiled model, so every context returned by
        /// CreateContext is created through it.
        /// </summary>
        public GratingsDb(DbConnection dbConn, DbCompiledModel dcm)
            : base(dbConn, dcm) {
        }

        public override void BuildModel(DbModelBuilder modelBuilder) {
            // INFO is registered here the same way as every other entity in this context, with no
            // extra configuration.
            modelBuilder.Entity<INFO>();
            modelBuilder.Entity<GratingMaterialOption>();
            modelBuilder.Entity<GratingConnectorType>();
            modelBuilder.Entity<GratingConnector>();
            modelBuilder.Entity<BarGratingSery>();
            modelBuilder.Entity<BarGrating>();
            modelBuilder.Entity<BearingBarSpacing>();
            modelBuilder.Entity<BearingBarThickness>();
            modelBuilder.Entity<BearingBarWidth>();
            modelBuilder.Entity<CrossBarSpacing>();
            modelBuilder.Entity<CrossBar>();
            modelBuilder.Entity<GratingStandardMaster>();
            modelBuilder.Entity<GratingVariableMaster>();

            // SetInitializer is a static, per-type setting. It runs each time this model is built,
            // using whatever initializer RepositorySettings holds at that moment.
            Database.SetInitializer<GratingsDb>(RepositorySettings.Instance.Initializer);
        }

        /// <summary>
        /// EF calls OnModelCreating only when a context has no compiled model. Forwarding to
        /// BuildModel means a context created that way gets the same entities as the cached model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder) {
            BuildModel(modelBuilder);
        }

    }
    /// <summary>
    /// Context for the GTC mapping database, registered under eDatabase.kGTCMapping. Its
    /// constructors follow the same two-step pattern as GratingsDb.
    /// </summary>
    internal class GTCMappingDb : ASDbContext {

        public GTCMappingDb(DbConnection dbConn)
            : base(dbConn) {
        }

        public GTCMappingDb(DbConnection dbConn, DbCompiledModel dcm)
            : base(dbConn, dcm) {
        }

        public override void BuildModel(DbModelBuilder modelBuilder) {
            // These are the profile, material, application and object-type conversion tables. Most
            // rely on EF's default table naming.
            modelBuilder.Entity<Profile_Rotation>();
            modelBuilder.Entity<CIS2_Bolt_Conversion>();
            modelBuilder.Entity<STD_Profile_Conversion>();
            modelBuilder.Entity<STD_Application>();
            modelBuilder.Entity<PRF_Application>();
            modelBuilder.Entity<Profile_Exports_Conversion>();
            modelBuilder.Entity<STD_Material_Conversion>();
            modelBuilder.Entity<PRF_Material_Conversion>();
            modelBuilder.Entity<KISS_Profile_Conversion>();
            modelBuilder.Entity<KISS_Material_Conversion>();
            modelBuilder.Entity<KISS_Application>();
            modelBuilder.Entity<KissPlateMaterial>();
            // ToTable fixes the table name to KissPlateMaterial instead of the name EF's
            // conventions would derive from the class name.
            modelBuilder.Entity<KissPlateMaterial>().ToTable("KissPlateMaterial");

            modelBuilder.Entity<GTC_Profile_Conversion>();
            modelBuilder.Entity<GTC_Material_Conversion>();
            modelBuilder.Entity<GTC_Application>();

            modelBuilder.Entity<Object_Type>();

            // As in GratingsDb, the initializer is set for this context type each time its model
            // is built.
            Database.SetInitializer<GTCMappingDb>(RepositorySettings.Instance.Initializer);

        }
        /// <summary>
        /// Forwarding to BuildModel keeps a context created without a compiled model consistent
        /// with the cached one.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder) {
            BuildModel(modelBuilder);
        }
    }

}
