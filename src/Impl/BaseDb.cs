/*
 * Describes the database schema for an Entity Framework 6 context. It registers a long list of
 * entity types, then sets up one-to-many relationships with their foreign keys, whether each is
 * required, and, for some, cascade delete. Finally it sets the database initializer from the
 * shared RepositorySettings singleton. EF calls OnModelCreating when it builds the model for this
 * context type, and that call hands the builder to BuildModel. Each of the three constructors
 * passes its arguments straight to the matching ASDbContext constructor.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Common;
using System.Data.Entity.Migrations;
using System.Data.Entity.Infrastructure;
using System.Linq.Expressions;

using ASRepository;
using ASDataObjects.AstorBase;

namespace ASRepository.Impl
{
    /// <summary>
    /// Concrete context whose whole model is declared in BuildModel; the base class is ASDbContext
    /// rather than DbContext directly.
    /// </summary>
    class BaseDb : ASDbContext
    {
        public BaseDb(string strDbName) : base(strDbName) { }
        public BaseDb(DbConnection dbConn) : base(dbConn) { }
        /// <summary>
        /// Takes a prebuilt DbCompiledModel. When EF gets a compiled model it does not call
        /// OnModelCreating, so BuildModel and its SetInitializer call do not run on that path.
        /// </summary>
        public BaseDb(DbConnection dbConn, DbCompiledModel dcm) : base(dbConn, dcm) { }

        /// <summary>
        /// Overrides the ASDbContext hook and works in three steps: register entities, configure
        /// associations, then set the initializer. It is public, so any DbModelBuilder can be
        /// filled with the same schema.
        /// </summary>
        public override void BuildModel(DbModelBuilder modelBuilder)
        {
            #region Entities
            // Entity<T>() with no further setup adds the type under EF conventions, so its key and
            // table name come from the convention rules.
            modelBuilder.Entity<Author>();
            modelBuilder.Entity<AnchorsStandard>();
            modelBuilder.Entity<AnchorsDefinition>();
            modelBuilder.Entity<StrengthClass>();
            modelBuilder.Entity<CombiWelding>();
            modelBuilder.Entity<ColumnModelRole>();
            modelBuilder.Entity<AnchorsHoleDefinition>();
            modelBuilder.Entity<ValidCombination>();
            modelBuilder.Entity<MaterialClass>();
            modelBuilder.Entity<AnchorsName>();
            modelBuilder.Entity<AnchorsOrientation>();
            modelBuilder.Entity<RenderMaterial>();
            modelBuilder.Entity<Material>();
            modelBuilder.Entity<ApprovalStatu>();
            modelBuilder.Entity<ApprovalComment>();
            modelBuilder.Entity<AreaObjectType>();
            modelBuilder.Entity<CameraType>();
            modelBuilder.Entity<ChangePrototypeScaleTo>();
            modelBuilder.Entity<GenericStringTokenGroup>();
            modelBuilder.Entity<GenericStringToken>();
            // Map with ToTable fixes the table name explicitly instead of leaving it to the
            // convention; renaming the class will not move this table.
            modelBuilder.Entity<GenericStringTokenCategory>().Map(m => { m.ToTable("GenericStringTokenCategories"); });
            modelBuilder.Entity<GenericStringToken2Category>();
            modelBuilder.Entity<ScrewType>();
            modelBuilder.Entity<Tool>();
            modelBuilder.Entity<Text>();
            modelBuilder.Entity<ScrewHoleLocation>();
            modelBuilder.Entity<ScrewHoleType>();
            modelBuilder.Entity<ScrewNew>();
            modelBuilder.Entity<NumberingPrefix>();
            modelBuilder.Entity<INFO>();
            modelBuilder.Entity<GalvanizingConfidence>();
            modelBuilder.Entity<GalvanizingConstructionClass>();
            modelBuilder.Entity<GalvanizingDetailClass>();
            modelBuilder.Entity<DateTimeFormat>();
            modelBuilder.Entity<DepthStatu>();
            modelBuilder.Entity<DetailOutputFileVersion>();
            modelBuilder.Entity<BoltDefinition>();
            modelBuilder.Entity<BoltsCoating>();
            modelBuilder.Entity<DevelopersID>();
            modelBuilder.Entity<DisplayControl>();
            modelBuilder.Entity<DSTV_Static_In_B01>();
            modelBuilder.Entity<DSTV_Static_In_B02>();
            modelBuilder.Entity<DSTV_Static_In_B03>();
            modelBuilder.Entity<DSTV_Static_In_B04>();
            modelBuilder.Entity<Standard>();
            modelBuilder.Entity<StandardNut>();
            modelBuilder.Entity<DSTVName>();
            modelBuilder.Entity<ExplodeObjectsTo>();
            modelBuilder.Entity<ExplodeSetting>();
            modelBuilder.Entity<FootingIsolatedFormulaDefault>();
            modelBuilder.Entity<FootingIsolatedFormulaMask>();
            modelBuilder.Entity<GridMultiLang>();
            modelBuilder.Entity<HelpButton>();
            modelBuilder.Entity<IncrementalCounter>();
            modelBuilder.Entity<UpdateStructureInfo>();
            modelBuilder.Entity<LanguageDependet_Strings>();
            modelBuilder.Entity<MaterialGroup>();
            modelBuilder.Entity<NCDBProcess>();
            modelBuilder.Entity<NCDBProcessStep>();
            modelBuilder.Entity<NCDXFOutputFileVersion>();
            modelBuilder.Entity<Note>();
            modelBuilder.Entity<OpeningObjectType>();
            modelBuilder.Entity<PostNumberSolution>();
            modelBuilder.Entity<UnitsOfAngle>();
            modelBuilder.Entity<UnitsOfArea>();
            modelBuilder.Entity<UnitsOfAreaPerDistance>();
            modelBuilder.Entity<UnitsOfDensity>();
            modelBuilder.Entity<UnitsOfDistance>();
            modelBuilder.Entity<UnitsOfForce>();
            modelBuilder.Entity<UnitsOfMoment>();
            modelBuilder.Entity<UnitsOfMomentOfInertia>();
            modelBuilder.Entity<UnitsOfSectionModulu>();
            modelBuilder.Entity<UnitsOfStress>();
            modelBuilder.Entity<UnitsOfVolume>();
            modelBuilder.Entity<UnitsOfWeight>();
            modelBuilder.Entity<UnitsOfWeightPerDistance>();
            modelBuilder.Entity<UnitsPrecision>();
            modelBuilder.Entity<UnitsType>();
            modelBuilder.Entity<ReprModeBeam>();
            modelBuilder.Entity<ReprModeBolt>();
            modelBuilder.Entity<ReprModeCamera>();
            modelBuilder.Entity<ReprModeCompoundBeam>();
            modelBuilder.Entity<ReprModeConnector>();
            modelBuilder.Entity<ReprModeFoldedPlate>();
            modelBuilder.Entity<ReprModeFootingIsolated>();
            modelBuilder.Entity<ReprModeGrating>();
            modelBuilder.Entity<ReprModeGrid>();
            modelBuilder.Entity<ReprModeHeightPattern>();
            modelBuilder.Entity<ReprModePlate>();
            modelBuilder.Entity<ReprModeSlab>();
            modelBuilder.Entity<ReprModeSpecialPart>();
            modelBuilder.Entity<ReprModeUnfoldedBeam>();
            modelBuilder.Entity<ReprModeWall>();
            modelBuilder.Entity<ReprModeWeld>();
            modelBuilder.Entity<WeldDesign>();
            modelBuilder.Entity<WeldShape>();
            modelBuilder.Entity<MapInternToExtern>();
            modelBuilder.Entity<Scale>();
            modelBuilder.Entity<WeldType>();
            modelBuilder.Entity<Symbol>();
            modelBuilder.Entity<UnwindingElongation>();
            modelBuilder.Entity<Coating>();
            modelBuilder.Entity<ModelRole>();
            modelBuilder.Entity<PlateThickness>();
            modelBuilder.Entity<TappingHole>();
            modelBuilder.Entity<Country>();
            #endregion

            #region Associations
            // From here each line starts at the principal (the "one" side) and names the
            // collection on it. WithRequired makes the foreign key non-nullable and WithOptional
            // makes it nullable. HasForeignKey ties the link to an existing scalar property, so EF
            // adds no extra column. Navigations carry a trailing 1 (Set1) because the foreign key
            // property already uses the plain name (Set). Types first seen here, such as Set, are
            // added to the model by this mention alone.
            modelBuilder.Entity<Set>().HasMany(e => e.SetOfBolts).WithRequired(e => e.Set1).HasForeignKey(e => e.Set);
            modelBuilder.Entity<AnchorsClass>().HasMany(e => e.AnchorsNames).WithOptional(e => e.AnchorsClass).HasForeignKey(e => e.ClassID);
            // Required relationships cascade on delete by default in EF6. Turning that off means
            // deleting a BoltsDiameter that still has BoltsDistances fails, instead of removing
            // those rows along with it.
            modelBuilder.Entity<BoltsDiameter>().HasMany(e => e.BoltsDistances).WithRequired(e => e.BoltsDiameter).HasForeignKey(e => e.Diameter).WillCascadeOnDelete(false);
            // No HasForeignKey here, so EF finds or creates the foreign key by convention. This is
            // the only association in the list left that way.
            modelBuilder.Entity<ConnectorDiameter>().HasMany(e => e.ConnectorDistances).WithRequired(e => e.ConnectorDiameter).WillCascadeOnDelete(false);
            // ConnectorDiameter is configured twice, once per collection; the configurations add
            // up on the same entity type. The navigation is ConnectorDiameter1 because
            // ConnectorDiameter is the foreign key property on ConnectorRelation.
            modelBuilder.Entity<ConnectorDiameter>().HasMany(e => e.ConnectorRelations).WithOptional(e => e.ConnectorDiameter1).HasForeignKey(e => e.ConnectorDiameter);
            modelBuilder.Entity<ConnectorMaterial>().HasMany(e => e.ConnectorRelations).WithOptional(e => e.ConnectorMaterial1).HasForeignKey(e => e.ConnectorMaterial);
            modelBuilder.Entity<ConnectorStandard>().HasMany(e => e.ConnectorRelations).WithOptional(e => e.ConnectorStandard1).HasForeignKey(e => e.ConnectorStandard);
            // ModelRole, like ObjectType below, is the principal for several dependent tables.
            // Each dependent names its own ModelRole1 navigation and ModelRole foreign key.
            modelBuilder.Entity<ModelRole>().HasMany(e => e.ModelRolesRules).WithOptional(e => e.ModelRole1).HasForeignKey(e => e.ModelRole);
            modelBuilder.Entity<ModelRole>().HasMany(e => e.NumberingPrefixes).WithOptional(e => e.ModelRole1).HasForeignKey(e => e.ModelRole);
            modelBuilder.Entity<ObjectSubType>().HasMany(e => e.ObjectStructures).WithOptional(e => e.ObjectSubType1).HasForeignKey(e => e.ObjectSubType);
            // Required with cascade off, as for BoltsDiameter: an ObjectType still referenced by
            // GenericStringTokenGroups cannot be deleted until those rows are removed or
            // repointed.
            modelBuilder.Entity<ObjectType>().HasMany(e => e.GenericStringTokenGroups).WithRequired(e => e.ObjectType1).HasForeignKey(e => e.ObjectType).WillCascadeOnDelete(false);
            modelBuilder.Entity<ObjectType>().HasMany(e => e.NumberingPrefixes).WithOptional(e => e.ObjectType1).HasForeignKey(e => e.ObjectType);
            modelBuilder.Entity<ObjectType>().HasMany(e => e.ObjectGroups).WithRequired(e => e.ObjectType1).HasForeignKey(e => e.ObjectType).WillCascadeOnDelete(false);
            modelBuilder.Entity<ObjectType>().HasMany(e => e.ObjectLayerAssignments).WithOptional(e => e.ObjectType1).HasForeignKey(e => e.ObjectType);
            modelBuilder.Entity<ObjectType>().HasMany(e => e.ObjectStructures).WithOptional(e => e.ObjectType1).HasForeignKey(e => e.ObjectType);
            // This is the second configuration of Set. Here the navigation is plainly Set and the
            // foreign key is SetName, so AnchorsName differs from the "1"-suffix pattern used
            // elsewhere.
            modelBuilder.Entity<Set>().HasMany(e => e.AnchorsNames).WithOptional(e => e.Set).HasForeignKey(e => e.SetName);
            // One Source row can be the optional origin of anchor names, bolt sets, nut sets and
            // tools. Each dependent keeps its own nullable Source column.
            modelBuilder.Entity<Source>().HasMany(e => e.AnchorsNames).WithOptional(e => e.Source1).HasForeignKey(e => e.Source);
            modelBuilder.Entity<Source>().HasMany(e => e.SetBolts).WithOptional(e => e.Source1).HasForeignKey(e => e.Source);
            modelBuilder.Entity<Source>().HasMany(e => e.SetNutsBolts).WithOptional(e => e.Source1).HasForeignKey(e => e.Source);
            modelBuilder.Entity<Source>().HasMany(e => e.SetOfBolts).WithOptional(e => e.Source1).HasForeignKey(e => e.Source);
            modelBuilder.Entity<Source>().HasMany(e => e.Tools).WithOptional(e => e.Source1).HasForeignKey(e => e.Source);
            // Thirteen unit tables each point to Unit through a nullable BasisUnit column and a
            // navigation named Unit, so one Unit row can serve as the base for units of any kind.
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfAngles).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfAreas).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfAreaPerDistances).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfDensities).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfDistances).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfForces).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfMoments).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfMomentOfInertias).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfSectionModulus).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfStresses).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfVolumes).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfWeights).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            modelBuilder.Entity<Unit>().HasMany(e => e.UnitsOfWeightPerDistances).WithOptional(e => e.Unit).HasForeignKey(e => e.BasisUnit);
            // UnitType is a nullable foreign key, so a unit row may have no type.
            modelBuilder.Entity<UnitsType>().HasMany(e => e.UnitsOfAngles).WithOptional(e => e.UnitsType).HasForeignKey(e => e.UnitType);
            modelBuilder.Entity<UnitsType>().HasMany(e => e.UnitsOfWeights).WithOptional(e => e.UnitsType).HasForeignKey(e => e.UnitType);
            // The foreign key property is FieldType, not a name built from UpdateDataTypeInfo,
            // which is why it is given explicitly.
            modelBuilder.Entity<UpdateDataTypeInfo>().HasMany(e => e.UpdateStructureInfoes).WithOptional(e => e.UpdateDataTypeInfo).HasForeignKey(e => e.FieldType);
            #endregion

            // SetInitializer is static and keyed by context type, so this sets the strategy for
            // every BaseDb instance, not just the current one. It reads
            // RepositorySettings.Instance.Initializer at model-build time, so that value has to be
            // set before the first context is used.
            Database.SetInitializer<BaseDb>(RepositorySettings.Instance.Initializer);
        }

        /// <summary>
        /// EF calls this once per context type and caches the resulting model, so later instances
        /// reuse it. Everything is delegated to BuildModel, and the base OnModelCreating is not
        /// called.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            this.BuildModel(modelBuilder);
        }
    }
}
