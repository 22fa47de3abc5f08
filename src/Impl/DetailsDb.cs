/*
 * An Entity Framework 6 context that maps the detail-related entity types and their relationships
 * onto a database connection the caller passes in. BuildModel first registers every entity type.
 * It then declares one-to-many relationships, most of them with an explicit foreign key property.
 * Finally it sets the database initializer for this context type. OnModelCreating hands the
 * builder to BuildModel, and because BuildModel is public the same mapping can also be applied to
 * a builder outside the context.
 */
using ASDataObjects.AstorBase;
using ASDataObjects.AstorDetails;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;


namespace ASRepository.Impl;

/// <summary>
/// Context over the detail tables; the connection, and optionally a compiled model, are handed to
/// ASDbContext unchanged.
/// </summary>
internal class DetailsDb : ASDbContext
{
    /// <summary>
    /// Only passes the connection on; the model comes from the OnModelCreating override below.
    /// </summary>
    public DetailsDb(DbConnection dbConn)
        : base(dbConn)
    { }
    /// <summary>
    /// Also passes a prebuilt DbCompiledModel to the base, so the mapping comes from whatever built
    /// that model.
    /// </summary>
    public DetailsDb(DbConnection dbConn, DbCompiledModel dcm)
        : base(dbConn, dcm)
    { }
    public override void BuildModel(DbModelBuilder modelBuilder)
    {
        // Registering each type adds it to the model even when no relationship below mentions it,
        // for example INFO, Linetype and NecessaryViewsConfiguration.
        modelBuilder.Entity<INFO>();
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
        // WithOptional makes the foreign key nullable, so a DetailProcessStep whose
        // FilenameSelector is null has no selector and is still valid.
        modelBuilder.Entity<DetailFilenameSelector>().HasMany(e => e.DetailProcessSteps).WithOptional(e => e.DetailFilenameSelector).HasForeignKey(e => e.FilenameSelector);
        modelBuilder.Entity<DetailProcessStep>().HasMany(e => e.DetailProcessDefinitions).WithOptional(e => e.DetailProcessStep).HasForeignKey(e => e.Step1);
        // WithRequired makes StyleKey mandatory, and WillCascadeOnDelete(false) keeps the master
        // tables from being removed along with their DetailStyle.
        modelBuilder.Entity<DetailStyle>().HasMany(e => e.DetailMasterTables).WithRequired(e => e.DetailStyle).HasForeignKey(e => e.StyleKey).WillCascadeOnDelete(false);
        // The scalar named DetailStyle is the foreign key here, while the navigation back to the
        // style is DetailStyle1.
        modelBuilder.Entity<DetailStyle>().HasMany(e => e.DetailStyleMapItems).WithOptional(e => e.DetailStyle1).HasForeignKey(e => e.DetailStyle);
        modelBuilder.Entity<DetailStyleMapNew>().HasMany(e => e.DetailProcessSteps).WithOptional(e => e.DetailStyleMapNew).HasForeignKey(e => e.StyleMap);
        // No HasForeignKey call is made, so EF chooses the key column for this required link by
        // its conventions; cascade delete is again switched off.
        modelBuilder.Entity<DetailStyleMapNew>().HasMany(e => e.DetailStyleMapItems).WithRequired(e => e.DetailStyleMapNew).WillCascadeOnDelete(false);
        modelBuilder.Entity<DetBaseCategory>().HasMany(e => e.DetailMasterTables).WithRequired(e => e.DetBaseCategory).HasForeignKey(e => e.BaseCategory).WillCascadeOnDelete(false);
        modelBuilder.Entity<DetBaseCategory>().HasMany(e => e.DetViewRequestCategories).WithOptional(e => e.DetBaseCategory).HasForeignKey(e => e.Category);
        modelBuilder.Entity<DetGridReferenceSetting>().HasMany(e => e.DetObjAppearances).WithOptional(e => e.DetGridReferenceSetting).HasForeignKey(e => e.GridReference);
        modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetailStyleMapItems).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.ObjQualifierSet);
        // One qualifier set is referenced from three dependents, each through its own key column:
        // ObjQualifierSet, Objects and IdDetObjQualifierSet.
        modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetViewDimPointSelections).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.Objects);
        modelBuilder.Entity<DetObjQualifierSet>().HasMany(e => e.DetObjQualifierSetItems).WithOptional(e => e.DetObjQualifierSet).HasForeignKey(e => e.IdDetObjQualifierSet);
        modelBuilder.Entity<DetObjQualifierSetGroup>().HasMany(e => e.DetObjQualifierSets).WithOptional(e => e.DetObjQualifierSetGroup).HasForeignKey(e => e.Group);
        modelBuilder.Entity<DetailProcessScale>().HasMany(e => e.DetailProcessScaleItems).WithOptional(e => e.DetailProcessScale).HasForeignKey(e => e.DetProcScaleId);
        modelBuilder.Entity<DetObjReprMapsNew>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetObjReprMapsNew).HasForeignKey(e => e.ObjReprMap);
        modelBuilder.Entity<DetViewDimRequestLinear>().HasMany(e => e.DetViewDimStrategyItems).WithOptional(e => e.DetViewDimRequestLinear).HasForeignKey(e => e.RequestLinear);
        // Like the style map items, the strategy items take their required key from convention and
        // are not deleted with the strategy.
        modelBuilder.Entity<DetViewDimStrategyNew>().HasMany(e => e.DetViewDimStrategyItems).WithRequired(e => e.DetViewDimStrategyNew).WillCascadeOnDelete(false);
        modelBuilder.Entity<DetViewDimStrategyNew>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewDimStrategyNew).HasForeignKey(e => e.DimStrategy);
        modelBuilder.Entity<DetViewLengthClip>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewLengthClip).HasForeignKey(e => e.LengthclipXY);
        // DetailStyle points back at its request through Request1, whereas the category below uses
        // DetViewRequest as the key and DetViewRequest1 as the navigation.
        modelBuilder.Entity<DetViewRequest>().HasMany(e => e.DetailStyles).WithOptional(e => e.DetViewRequest).HasForeignKey(e => e.Request1);
        modelBuilder.Entity<DetViewRequest>().HasMany(e => e.DetViewRequestCategories).WithOptional(e => e.DetViewRequest1).HasForeignKey(e => e.DetViewRequest);
        modelBuilder.Entity<DetViewSystemAndBox>().HasMany(e => e.DetViewRequests).WithOptional(e => e.DetViewSystemAndBox).HasForeignKey(e => e.SystemAndBox);
        // Runs whenever this method builds a model and applies to every DetailsDb instance. If the
        // initializer from RepositorySettings is null, EF skips database initialization for this
        // context type.
        Database.SetInitializer<DetailsDb>(RepositorySettings.Instance.Initializer);
    }
    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {
        // EF calls this when it first builds the model for the context, so the mapping lives in
        // one place, BuildModel.
        BuildModel(modelBuilder);
    }

}
