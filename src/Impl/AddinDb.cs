/*
 * Maps a set of add-in, detailing, numbering and reporting entity types onto one Entity Framework
 * 6 context that works over a caller-supplied connection. When EF needs the model, OnModelCreating
 * hands its builder to BuildModel. BuildModel registers the entity types, sets one-to-many
 * relationships with their foreign-key properties, lets DSNGenericModelBuilder add its own part to
 * the same builder, and finally sets the database initializer for this context type. Many types
 * and relationships are configured twice; each later call adjusts the configuration the first call
 * made rather than adding a second one.
 */
using System.ComponentModel;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using ASDataObjects.AstorBase;
using ASDataObjects.AstorAddIn;
using ASDataObjects.AstorKernelEnvironment;
using ASDataObjects.AstorDetails;
using ASDataObjects.AstorProject;
using ASDataObjects.AstorRules;
using ASDataObjects;


namespace ASRepository.Impl
{
  /// <summary>
  /// Context for the add-in tables; all mapping lives in BuildModel, so a new entity or relation is
  /// added there.
  /// </summary>
  class AddinDb : ASDbContext
  {
    /// <summary>
    /// Uses an already created connection; EF builds the model through OnModelCreating the first
    /// time this context type needs it.
    /// </summary>
    public AddinDb(DbConnection dbConn)
      : base(dbConn)
    { }
    
    /// <summary>
    /// Hands a ready-built model to the base constructor together with the connection.
    /// </summary>
    public AddinDb(DbConnection dbConn, DbCompiledModel dcm)
      : base(dbConn, dcm)
    { }

    /// <summary>
    /// Public and takes the builder as a parameter, so it can also fill a builder outside
    /// OnModelCreating. Order matters only between relationship calls on the same navigation, where
    /// the last call's settings stand.
    /// </summary>
    public override void BuildModel(DbModelBuilder modelBuilder)
    {
      // Plain registrations map a type by EF's conventions only: table name, key and columns come
      // from its properties and attributes.
      modelBuilder.Entity<ExplodeObjectsTo>();
      modelBuilder.Entity<NumberingPrefix>();
      modelBuilder.Entity<ModelRolesRule>();
      modelBuilder.Entity<NumberingPrefixProfile>();
      // Ignore leaves OwnerText out of the mapping, so no column is expected for it and its value
      // is neither saved nor loaded.
      modelBuilder.Entity<NumberingMethod>().Ignore(t => t.OwnerText);
      modelBuilder.Entity<NecessaryViewsConfiguration>();
      modelBuilder.Entity<Linetype>();
      modelBuilder.Entity<DetManualAnnotationType>();
      modelBuilder.Entity<INFO>().Ignore(t => t.CountrificationInfo);
      // Both Intention and LibraryTable are excluded, so each stays whatever the object holds in
      // memory.
      modelBuilder.Entity<HRLDefinition>().Ignore(t => t.Intention).Ignore(t => t.LibraryTable);
      modelBuilder.Entity<MapInternToExtern>();
      modelBuilder.Entity<ExplodeProfile>();
      modelBuilder.Entity<ExplodeSetting>();
      modelBuilder.Entity<PreferredSizesProfile>();
      // Optional one-to-many: ModelRolesRule.ModelRole holds the key and ModelRole1 is the
      // navigation. A rule whose ModelRole is 5 loads ModelRole1 as the role with key 5; a null
      // ModelRole means no role, and the key column is nullable.
      modelBuilder.Entity<ModelRole>().HasMany(e => e.ModelRolesRules).WithOptional(e => e.ModelRole1).HasForeignKey(e => e.ModelRole);
      modelBuilder.Entity<UnwindingElongation>();
      modelBuilder.Entity<DetailProcessStep>().HasMany(e => e.DetailProcessDefinitions).WithOptional(e => e.DetailProcessStep).HasForeignKey(e => e.Step1);
      // Required relation: each DetailMasterTable must have a DetailStyle through StyleKey.
      // Cascade is off, so deleting a DetailStyle that still has master tables fails on the
      // foreign key instead of deleting them.
      modelBuilder.Entity<DetailStyle>().HasMany(e => e.DetailMasterTables).WithRequired(e => e.DetailStyle).HasForeignKey(e => e.StyleKey).WillCascadeOnDelete(false);
      modelBuilder.Entity<DetailStyle>().HasMany(e => e.DetailStyleMapItems).WithOptional(e => e.DetailStyle1).HasForeignKey(e => e.DetailStyle);
      // No HasForeignKey here, so EF's conventions decide which property or column of
      // DetailStyleMapItem holds the key; cascade is off as for the other required relations.
      modelBuilder.Entity<DetailStyleMapNew>().HasMany(e => e.DetailStyleMapItems).WithRequired(e => e.DetailStyleMapNew).WillCascadeOnDelete(false);
      // DetailMasterTable also needs a DetBaseCategory through BaseCategory; with cascade off on
      // both parents, its rows must be removed or moved before either parent is deleted.
      modelBuilder.Entity<DetBaseCategory>().HasMany(e => e.DetailMasterTables).WithRequired(e => e.DetBaseCategory).HasForeignKey(e => e.BaseCategory).WillCascadeOnDelete(false);
      modelBuilder.Entity<DetBaseCategory>().HasMany(e => e.DetViewRequestCategories).WithOptional(e => e.DetBaseCategory).HasForeignKey(e => e.Category);
      modelBuilder.Entity<DetGridReferenceSetting>().HasMany(e => e.DetObjAppearances).WithOptional(e => e.DetGridReferenceSetting).HasForeignKey(e => e.GridReference);
      modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetailStyleMapItems).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.ObjQualifierSet);
      modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetViewDimPointSelections).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.Objects);
      modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetObjQualifierSetItems).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.IdDetObjQualifierSet);
      modelBuilder.Entity<DetObjQualifierSetGroup>().HasMany(e => e.DetObjQualifierSets).WithOptional(e => e.DetObjQualifierSetGroup).HasForeignKey(e => e.Group);
      modelBuilder.Entity<DetObjReprMapsNew>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetObjReprMapsNew).HasForeignKey(e => e.ObjReprMap);
      modelBuilder.Entity<DetViewDimStrategyNew>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewDimStrategyNew).HasForeignKey(e => e.DimStrategy);
      modelBuilder.Entity<DetViewLengthClip>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewLengthClip).HasForeignKey(e => e.LengthclipXY);
      modelBuilder.Entity<DetViewRequest>().HasMany(e => e.DetailStyles).WithOptional(e => e.DetViewRequest).HasForeignKey(e => e.Request1);
      modelBuilder.Entity<DetViewRequest>().HasMany(e => e.DetViewRequestCategories).WithOptional(e => e.DetViewRequest1).HasForeignKey(e => e.DetViewRequest);
      modelBuilder.Entity<DetViewSystemAndBox>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewSystemAndBox).HasForeignKey(e => e.SystemAndBox);
      modelBuilder.Entity<ModelExtract>().HasMany(e => e.Reports).WithOptional(e => e.ModelExtract1).HasForeignKey(e => e.ModelExtract);
      modelBuilder.Entity<ModelExtractUpdateInfo>().HasMany(e => e.ModelExtracts).WithOptional(e => e.ModelExtractUpdateInfo).HasForeignKey(e => e.UpdateInfo);
      modelBuilder.Entity<ModelSelectionApplication>().HasMany(e => e.ModelExtracts).WithOptional(e => e.ModelSelectionApplication).HasForeignKey(e => e.SelectionApplication);
      modelBuilder.Entity<ModelSelection>().HasMany(e => e.ModelSelectionApplications).WithOptional(e => e.ModelSelection).HasForeignKey(e => e.Selection);
      modelBuilder.Entity<ReportCategory>().HasMany(e => e.ReportTypes).WithOptional(e => e.ReportCategory).HasForeignKey(e => e.Category);
      modelBuilder.Entity<ReportTemplate>().HasMany(e => e.Reports).WithOptional(e => e.ReportTemplate1).HasForeignKey(e => e.ReportTemplate);
      modelBuilder.Entity<ModelRole>().HasMany(e => e.NumberingPrefixes).WithOptional(e => e.ModelRole1).HasForeignKey(e => e.ModelRole);
      // NumberingPrefix has two optional parents, a ModelRole and an ObjectType, each through its
      // own nullable key property.
      modelBuilder.Entity<ObjectType>().HasMany(e => e.NumberingPrefixes).WithOptional(e => e.ObjectType1).HasForeignKey(e => e.ObjectType);

      // Adds to this same builder between the two blocks of calls.
      DSNGenericModelBuilder.BuildAutoConnectionModel(modelBuilder);
      
      // Second block: registers types by convention, several already configured above; each call
      // reaches the existing configuration for that type.
      modelBuilder.Entity<ApprovalStatu>();
      modelBuilder.Entity<ApprovalComment>();
      modelBuilder.Entity<Coating>();
      modelBuilder.Entity<Material>();
      modelBuilder.Entity<ModelRole>();
      // Repeats the ModelRole relations from above with the same settings, so the mapping does not
      // change.
      modelBuilder.Entity<ModelRole>().HasMany(e => e.ModelRolesRules).WithOptional(e => e.ModelRole1).HasForeignKey(e => e.ModelRole);
      modelBuilder.Entity<ModelRole>().HasMany(e => e.NumberingPrefixes).WithOptional(e => e.ModelRole1).HasForeignKey(e => e.ModelRole);
      modelBuilder.Entity<Note>();
      modelBuilder.Entity<BoltsCoating>();
      modelBuilder.Entity<Text>();
      modelBuilder.Entity<DetObjAnnotationGroup>();
      modelBuilder.Entity<DetailFilenameSelector>();
      modelBuilder.Entity<DetailMasterTable>();
      modelBuilder.Entity<DetailProcessCategory>();
      modelBuilder.Entity<DetailProcessDefinition>();
      modelBuilder.Entity<DetailProcessMain2CutScale>();
      modelBuilder.Entity<DetailProcessStep>();
      modelBuilder.Entity<DetailStyleMapItem>();
      modelBuilder.Entity<DetailStyleMapNew>();
      modelBuilder.Entity<DetailStyle>();
      modelBuilder.Entity<DetAnnotationType>();
      modelBuilder.Entity<DetArrangerControl>();
      modelBuilder.Entity<DetArrangerStrategy>();
      modelBuilder.Entity<DetBaseCategory>();
      modelBuilder.Entity<DetGridReferenceSetting>();
      modelBuilder.Entity<DetHatchSetting>();
      modelBuilder.Entity<DetManualAnnotationType>();
      modelBuilder.Entity<DetObjAnnotationGroup>();
      modelBuilder.Entity<DetObjAnnotationStrategy>();
      modelBuilder.Entity<DetObjAppearance>();
      modelBuilder.Entity<DetObjQualifierSetGroup>();
      modelBuilder.Entity<DetObjQualifierSet>();
      modelBuilder.Entity<DetObjQualifierSetItem>();
      modelBuilder.Entity<DetObjReprMapItem>();
      modelBuilder.Entity<DetObjReprMapsNew>();
      modelBuilder.Entity<DetProcessesSuiteDefinition>();
      modelBuilder.Entity<DetProcessesSuiteItem>();
      modelBuilder.Entity<DetailProcessScale>();
      modelBuilder.Entity<DetailProcessScaleItem>();
      modelBuilder.Entity<DetViewArrangeStrategy>();
      modelBuilder.Entity<DetViewDimPointSelection>();
      modelBuilder.Entity<DetViewDimRequestLinearGroup>();
      modelBuilder.Entity<DetViewDimRequestLinear>();
      modelBuilder.Entity<DetViewDimStrategyItem>();
      modelBuilder.Entity<DetViewDimStrategyNew>();
      modelBuilder.Entity<DetViewLengthClip>();
      modelBuilder.Entity<DetViewRequestCategory>();
      modelBuilder.Entity<DetViewRequest>();
      modelBuilder.Entity<DetViewSystemAndBox>();
      modelBuilder.Entity<NecessaryViewsConfiguration>();
      modelBuilder.Entity<Linetype>();
      // Relations not set in the first block start here: DetailProcessStep gets optional parents
      // DetailFilenameSelector through FilenameSelector and DetailStyleMapNew through StyleMap.
      modelBuilder.Entity<DetailFilenameSelector>().HasMany(e => e.DetailProcessSteps).WithOptional(e => e.DetailFilenameSelector).HasForeignKey(e => e.FilenameSelector);
      modelBuilder.Entity<DetailProcessStep>().HasMany(e => e.DetailProcessDefinitions).WithOptional(e => e.DetailProcessStep).HasForeignKey(e => e.Step1);
      modelBuilder.Entity<DetailStyle>().HasMany(e => e.DetailMasterTables).WithRequired(e => e.DetailStyle).HasForeignKey(e => e.StyleKey).WillCascadeOnDelete(false);
      modelBuilder.Entity<DetailStyle>().HasMany(e => e.DetailStyleMapItems).WithOptional(e => e.DetailStyle1).HasForeignKey(e => e.DetailStyle);
      modelBuilder.Entity<DetailStyleMapNew>().HasMany(e => e.DetailProcessSteps).WithOptional(e => e.DetailStyleMapNew).HasForeignKey(e => e.StyleMap);
      modelBuilder.Entity<DetailStyleMapNew>().HasMany(e => e.DetailStyleMapItems).WithRequired(e => e.DetailStyleMapNew).WillCascadeOnDelete(false);
      modelBuilder.Entity<DetBaseCategory>().HasMany(e => e.DetailMasterTables).WithRequired(e => e.DetBaseCategory).HasForeignKey(e => e.BaseCategory).WillCascadeOnDelete(false);
      modelBuilder.Entity<DetBaseCategory>().HasMany(e => e.DetViewRequestCategories).WithOptional(e => e.DetBaseCategory).HasForeignKey(e => e.Category);
      modelBuilder.Entity<DetGridReferenceSetting>().HasMany(e => e.DetObjAppearances).WithOptional(e => e.DetGridReferenceSetting).HasForeignKey(e => e.GridReference);
      modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetailStyleMapItems).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.ObjQualifierSet);
      modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetViewDimPointSelections).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.Objects);
      modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetObjQualifierSetItems).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.IdDetObjQualifierSet);
      modelBuilder.Entity<DetObjQualifierSetGroup>().HasMany(e => e.DetObjQualifierSets).WithOptional(e => e.DetObjQualifierSetGroup).HasForeignKey(e => e.Group);
      // DetailProcessScaleItem rows point to their DetailProcessScale through DetProcScaleId; a
      // null value leaves an item without a scale.
      modelBuilder.Entity<DetailProcessScale>().HasMany(e => e.DetailProcessScaleItems).WithOptional(e => e.DetailProcessScale).HasForeignKey(e => e.DetProcScaleId);
      modelBuilder.Entity<DetObjReprMapsNew>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetObjReprMapsNew).HasForeignKey(e => e.ObjReprMap);
      // A DetViewDimStrategyItem may refer to one linear dimension request through RequestLinear,
      // while its DetViewDimStrategyNew parent is required.
      modelBuilder.Entity<DetViewDimRequestLinear>().HasMany(e => e.DetViewDimStrategyItems).WithOptional(e => e.DetViewDimRequestLinear).HasForeignKey(e => e.RequestLinear);
      // Required with cascade off and no explicit key property: the strategy key is found by
      // convention, and a strategy with items cannot be deleted until the items go.
      modelBuilder.Entity<DetViewDimStrategyNew>().HasMany(e => e.DetViewDimStrategyItems).WithRequired(e => e.DetViewDimStrategyNew).WillCascadeOnDelete(false);
      modelBuilder.Entity<DetViewDimStrategyNew>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewDimStrategyNew).HasForeignKey(e => e.DimStrategy);
      modelBuilder.Entity<DetViewLengthClip>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewLengthClip).HasForeignKey(e => e.LengthclipXY);
      modelBuilder.Entity<DetViewRequest>().HasMany(e => e.DetailStyles).WithOptional(e => e.DetViewRequest).HasForeignKey(e => e.Request1);
      modelBuilder.Entity<DetViewRequest>().HasMany(e => e.DetViewRequestCategories).WithOptional(e => e.DetViewRequest1).HasForeignKey(e => e.DetViewRequest);
      modelBuilder.Entity<DetViewSystemAndBox>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewSystemAndBox).HasForeignKey(e => e.SystemAndBox);
      // Reporting chain: ModelSelection to ModelSelectionApplication to ModelExtract to Report,
      // with ModelExtractUpdateInfo and ReportTemplate as further optional parents; every link
      // there is a nullable key.
      modelBuilder.Entity<ModelExtract>();
      modelBuilder.Entity<ModelExtractUpdateInfo>();
      modelBuilder.Entity<ModelSelectionApplication>();
      modelBuilder.Entity<ModelSelection>();
      modelBuilder.Entity<ReportCategory>();
      modelBuilder.Entity<Report>();
      modelBuilder.Entity<ReportTemplate>();
      modelBuilder.Entity<ReportType>();
      modelBuilder.Entity<XmlData>();
      // Same reporting relations as the first block, with identical keys and optionality.
      modelBuilder.Entity<ModelExtract>().HasMany(e => e.Reports).WithOptional(e => e.ModelExtract1).HasForeignKey(e => e.ModelExtract);
      modelBuilder.Entity<ModelExtractUpdateInfo>().HasMany(e => e.ModelExtracts).WithOptional(e => e.ModelExtractUpdateInfo).HasForeignKey(e => e.UpdateInfo);
      modelBuilder.Entity<ModelSelectionApplication>().HasMany(e => e.ModelExtracts).WithOptional(e => e.ModelSelectionApplication).HasForeignKey(e => e.SelectionApplication);
      modelBuilder.Entity<ModelSelection>().HasMany(e => e.ModelSelectionApplications).WithOptional(e => e.ModelSelection).HasForeignKey(e => e.Selection);
      modelBuilder.Entity<ReportCategory>().HasMany(e => e.ReportTypes).WithOptional(e => e.ReportCategory).HasForeignKey(e => e.Category);
      modelBuilder.Entity<ReportTemplate>().HasMany(e => e.Reports).WithOptional(e => e.ReportTemplate1).HasForeignKey(e => e.ReportTemplate);

      // SetInitializer is static and per context type, so the initializer from RepositorySettings
      // applies to every AddinDb in the application domain, not only this instance.
      Database.SetInitializer<AddinDb>(RepositorySettings.Instance.Initializer);
    }

    /// <summary>
    /// EF calls this hook when the context first needs its model; EF6 caches that model per context
    /// type, so normally it runs once.
    /// </summary>
    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {
      BuildModel(modelBuilder);
    }
  }
}
