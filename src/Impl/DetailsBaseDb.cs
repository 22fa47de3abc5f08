/*
 * Entity Framework context for the detailing base tables, covering annotation, dimension, view,
 * ordinate, clipping, wizard and similar lookup entities. BuildModel registers each entity type,
 * maps five optional one-to-many links between them and sets the context's database initializer.
 * OnModelCreating forwards to it, so the framework's own model build and a direct call to
 * BuildModel configure the builder identically.
 */
using ASDataObjects.AstorBase;
using ASDataObjects.AstorDetailsBase;
using System.Data.Common;
using System.Data.Entity;

namespace ASRepository.Impl
{
    class DetailsBaseDb : ASDbContext
    {
        public DetailsBaseDb(DbConnection dbConn) : base(dbConn) { }
        public DetailsBaseDb(DbConnection dbConn, System.Data.Entity.Infrastructure.DbCompiledModel dcm) : base(dbConn, dcm) { }
        public override void BuildModel(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            // Registering each type explicitly puts it in the model even when no mapped
            // relationship or navigation from another registered entity reaches it.
            modelBuilder.Entity<INFO>();

            modelBuilder.Entity<DetAcadSetting>();

            modelBuilder.Entity<DetAnnotationTypeContent>();

            modelBuilder.Entity<DetailAreaType>();

            modelBuilder.Entity<DetailDepthPosition>();

            modelBuilder.Entity<DetailOrientation>();

            modelBuilder.Entity<DetailProcessScaleOverride>();

            modelBuilder.Entity<DetailProcessSelection>();

            modelBuilder.Entity<DetailProcessSort>();

            modelBuilder.Entity<DetProcStepPrecondition>();

            modelBuilder.Entity<DetailReferenceAxi>();

            modelBuilder.Entity<DetailStyleOverride>();

            modelBuilder.Entity<DetailVisibilityStatu>();

            modelBuilder.Entity<DetExternalObject>();

            modelBuilder.Entity<DetExternalObjectPropertyMap>();

            modelBuilder.Entity<DetGeometricRestriction>();

            modelBuilder.Entity<DetLeaderStyle>();

            modelBuilder.Entity<DetModelType>();

            modelBuilder.Entity<DetObjQualifierFilter>();

            modelBuilder.Entity<DetObjQualifier>();

            modelBuilder.Entity<DetObjSelectionStrategy>();

            modelBuilder.Entity<DetOrdinateDimType>();

            modelBuilder.Entity<DetOrdinatePosition>();

            modelBuilder.Entity<DetOrdinateReference>();

            modelBuilder.Entity<DetRequestLinearDirection>();

            modelBuilder.Entity<DetRequestType>();

            modelBuilder.Entity<DetRole>();

            modelBuilder.Entity<DetRunningDimensionTextAlignment>();

            modelBuilder.Entity<DetViewArrangeDirection>();

            modelBuilder.Entity<DetViewCompassLocation>();

            modelBuilder.Entity<DetViewDimGeomRestrictionBitmap>();

            modelBuilder.Entity<DetViewDimPointtype>();

            modelBuilder.Entity<DetViewDimSum>();

            modelBuilder.Entity<DetViewSelectMode>();

            modelBuilder.Entity<DetViewSystemSource>();

            modelBuilder.Entity<DetVwDimGeomRestriction>();

            modelBuilder.Entity<DetVwDimParentRelaPosRestriction>();

            modelBuilder.Entity<GridReferenceTokenFormat>();
            modelBuilder.Entity<DetCoordSystemSelector>();

            modelBuilder.Entity<ClippingGap>();
            modelBuilder.Entity<ClippingType>();

            modelBuilder.Entity<WizardStep>();
            modelBuilder.Entity<WizardControl>();
            modelBuilder.Entity<TextSize>();
            modelBuilder.Entity<BeamPositionCalculation>();

            // DetViewDimGeomRestrictionBitmap has two independent optional parents, a reference
            // axis through DetailReferenceAxis and a geometric restriction through
            // DetVwDimPointGeomRestriction, mapped separately; either key may be null.
            modelBuilder.Entity<DetailReferenceAxi>()
                .HasMany(e => e.DetViewDimGeomRestrictionBitmaps)
                .WithOptional(e => e.DetailReferenceAxi)
                .HasForeignKey(e => e.DetailReferenceAxis);

            // Property maps hang off an external object through a nullable ExternalObjectID, so a
            // map row can exist unattached.
            modelBuilder.Entity<DetExternalObject>()
                .HasMany(e => e.DetExternalObjectPropertyMaps)
                .WithOptional(e => e.DetExternalObject)
                .HasForeignKey(e => e.ExternalObjectID);

            // A DetObjQualifier can be tied to a model type through ModelType and to a role
            // through RoleInDetail; both keys are optional and set independently.
            modelBuilder.Entity<DetModelType>()
                .HasMany(e => e.DetObjQualifiers)
                .WithOptional(e => e.DetModelType)
                .HasForeignKey(e => e.ModelType);

            modelBuilder.Entity<DetRole>()
                .HasMany(e => e.DetObjQualifiers)
                .WithOptional(e => e.DetRole)
                .HasForeignKey(e => e.RoleInDetail);

            // None of these links is required, so deleting a parent does not cascade; Entity
            // Framework instead nulls the key of dependents it has loaded.
            modelBuilder.Entity<DetVwDimGeomRestriction>()
                .HasMany(e => e.DetViewDimGeomRestrictionBitmaps)
                .WithOptional(e => e.DetVwDimGeomRestriction)
                .HasForeignKey(e => e.DetVwDimPointGeomRestriction);

            // SetInitializer is static for the DetailsBaseDb type, so this one setting applies to
            // every instance, whichever connection it uses.
            Database.SetInitializer<DetailsBaseDb>(RepositorySettings.Instance.Initializer);
        }
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            BuildModel(modelBuilder);
        }
    }
}
