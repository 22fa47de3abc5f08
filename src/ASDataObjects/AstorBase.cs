/*
 * Entity classes for Entity Framework 6, each mapping a table keyed by an int Key that the
 * database does not generate, so the caller sets it before saving. Related tables are joined
 * through virtual navigation properties. A child holds a reference to its parent, mostly next to
 * an int or int? link value, and the parent holds an ICollection of those children. Some parents,
 * such as ObjectType, Source and Unit, gather children from many classes. Most classes carry
 * nothing but the key.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ASDataObjects.AstorDetails;
using ASDataObjects.AstorJointsCalculation;
using ASDataObjects.AstorSettings;

namespace ASDataObjects.AstorBase
{
    /// <summary>
    /// Parent side for AnchorsName: its collection holds the names whose AnchorsClass navigation
    /// refers to it.
    /// </summary>
    public class AnchorsClass
    {
        /// <summary>
        /// Every class in this file repeats this key setup. The value comes from the caller, not
        /// the database, and [Key] makes it the primary key of the mapped table, so each row needs
        /// its own Key value.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Because the property is virtual, EF6 can put a proxy in its place that loads the
        /// children on first access when lazy loading is on. An object made with new starts with
        /// this collection null, so it must be assigned before children are added through it.
        /// </summary>
        public virtual ICollection<AnchorsName> AnchorsNames { get; set; }
    }

    public class AnchorsDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class AnchorsHoleDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class AnchorsName
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Nullable, so a name can be stored without a class; SetName and Source are nullable in
        /// the same way.
        /// </summary>
        public int? ClassID { get; set; }
        public int? SetName { get; set; }
        public int? Source { get; set; }
        public virtual AnchorsClass AnchorsClass { get; set; }
        public virtual Set Set { get; set; }
        /// <summary>
        /// Named Source1 because the int property already takes the name Source, and a C# class
        /// cannot have two members with one name. The same pattern gives CCSGrade1,
        /// ConnectorDiameter1, ModelRole1, ObjectType1 and Set1 elsewhere in this file.
        /// </summary>
        public virtual Source Source1 { get; set; }
    }

    public class AnchorsOrientation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class AnchorsStandard
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ApprovalComment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ApprovalStatu
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class AreaObjectType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Author
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class BoltDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class BoltsCoating
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class BoltsDiameter
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Collects the distances that refer to this diameter; it is the reverse side of
        /// BoltsDistance.BoltsDiameter.
        /// </summary>
        public virtual ICollection<BoltsDistance> BoltsDistances { get; set; }
    }

    public class BoltsDistance
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// A plain int, not int?, so the column cannot hold null and every distance carries a
        /// diameter value.
        /// </summary>
        public int Diameter { get; set; }
        public virtual BoltsDiameter BoltsDiameter { get; set; }
    }

    public class CCSGrade
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// CCSGrade, CCSSize and CCSType each collect the conversions that refer to them, one
        /// collection for each of the three references on CCS_EC3_Bolt_Conversion.
        /// </summary>
        public virtual ICollection<CCS_EC3_Bolt_Conversion> CCS_EC3_Bolt_Conversion { get; set; }
    }

    public class CCSSize
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<CCS_EC3_Bolt_Conversion> CCS_EC3_Bolt_Conversion { get; set; }
    }

    public class CCSType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<CCS_EC3_Bolt_Conversion> CCS_EC3_Bolt_Conversion { get; set; }
    }

    public class CCS_EC3_Bolt_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// All three link values are nullable, so a conversion row may leave its grade, size or
        /// type empty.
        /// </summary>
        public int? CCSGrade { get; set; }
        public int? CCSSize { get; set; }
        public int? CCSType { get; set; }
        public virtual CCSGrade CCSGrade1 { get; set; }
        public virtual CCSSize CCSSize1 { get; set; }
        public virtual CCSType CCSType1 { get; set; }
    }

    public class CameraType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ChangePrototypeScaleTo
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Coating
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ColumnModelRole
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class CombiWelding
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class CombiWelding_Russian2015
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ConDefs1_USR
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ConDefs_USR
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ConnectorDiameter
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Two collections, because both ConnectorDistance and ConnectorRelation refer to a
        /// diameter.
        /// </summary>
        public virtual ICollection<ConnectorDistance> ConnectorDistances { get; set; }
        public virtual ICollection<ConnectorRelation> ConnectorRelations { get; set; }
    }

    public class ConnectorDistance
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Unlike BoltsDistance, this class has no int property for the link, so code reads or sets
        /// the diameter only through this navigation.
        /// </summary>
        public virtual ConnectorDiameter ConnectorDiameter { get; set; }
    }

    public class ConnectorMaterial
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<ConnectorRelation> ConnectorRelations { get; set; }
    }

    public class ConnectorRelation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// A relation joins one diameter, one material and one standard. Any of the three may be
        /// null, and the navigations carry a 1 suffix because the int properties hold the plain
        /// names.
        /// </summary>
        public int? ConnectorDiameter { get; set; }
        public int? ConnectorMaterial { get; set; }
        public int? ConnectorStandard { get; set; }
        public virtual ConnectorDiameter ConnectorDiameter1 { get; set; }
        public virtual ConnectorMaterial ConnectorMaterial1 { get; set; }
        public virtual ConnectorStandard ConnectorStandard1 { get; set; }
    }

    public class ConnectorStandard
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<ConnectorRelation> ConnectorRelations { get; set; }
    }

    public class Country
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DSTVName
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DSTV_Static_In_B01
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DSTV_Static_In_B02
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DSTV_Static_In_B03
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DSTV_Static_In_B04
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DateTimeFormat
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DepthStatu
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetObjQualifierSetItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Nullable, so an item may belong to no qualifier set.
        /// </summary>
        public int? IdDetObjQualifierSet { get; set; }
        public virtual DetObjQualifierSet DetObjQualifierSet { get; set; }
    }

    public class DetailOutputFileVersion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DevelopersID
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DisplayControl
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ElongationComputingMode
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ExplodeObjectsTo
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ExplodeSetting
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class FootingIsolatedFormulaDefault
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class FootingIsolatedFormulaMask
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GUISetting
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Not nullable: every setting names a sheet, which the GUISheet navigation reaches.
        /// GUISheet.GUISettings is the reverse side.
        /// </summary>
        public int SheetId { get; set; }
        public virtual GUISheet GUISheet { get; set; }
    }

    public class GUISheet
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<GUISetting> GUISettings { get; set; }
    }

    public class GalvanizingConfidence
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GalvanizingConstructionClass
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GalvanizingDetailClass
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GenericStringToken
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GenericStringToken2Category
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GenericStringTokenCategory
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GenericStringTokenGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// GenericStringTokenGroup and ObjectGroup require ObjectType as a plain int, while
        /// NumberingPrefix, ObjectLayerAssignment and ObjectStructure hold it as int?, so only
        /// those three can leave the type empty.
        /// </summary>
        public int ObjectType { get; set; }
        public virtual ObjectType ObjectType1 { get; set; }
    }

    public class GridMultiLang
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class HelpButton
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class HelpButtons_HyperOld
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Besides the key, INFO carries three string columns. The example program adds an INFO with
    /// Key 1, Short "Materials" and Long "RunName;Name", then finds it again by Short.
    /// </summary>
    public class INFO
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// None of the three strings is marked required here, and an INFO made with new leaves all
        /// of them null.
        /// </summary>
        public string CountrificationInfo { get; set; }
        public string Long { get; set; }
        public string Short { get; set; }
    }

    public class INFOMergeRule
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class IncrementalCounter
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class LanguageDependet_Strings
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class MapInternToExtern
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class MapInternToExtern_1090
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class MapInternToExtern_CA_Metric
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class MapInternToExtern_Melladex
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class MapInternToExtern_SteelOffice
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Material
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class MaterialClass
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class MaterialGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ModelRole
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Collects both the rules and the numbering prefixes that refer to this role.
        /// </summary>
        public virtual ICollection<ModelRolesRule> ModelRolesRules { get; set; }
        public virtual ICollection<NumberingPrefix> NumberingPrefixes { get; set; }
    }

    public class ModelRolesAction
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ModelRolesRule
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Nullable, so a rule may exist without a model role.
        /// </summary>
        public int? ModelRole { get; set; }
        public virtual ModelRole ModelRole1 { get; set; }
    }

    public class NCDBProcess
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class NCDBProcessStep
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class NCDXFOutputFileVersion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Note
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class NumberingPrefix
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// A prefix may point at a model role, an object type, both or neither, since both values
        /// are nullable.
        /// </summary>
        public int? ModelRole { get; set; }
        public int? ObjectType { get; set; }
        public virtual ModelRole ModelRole1 { get; set; }
        public virtual ObjectType ObjectType1 { get; set; }
    }

    public class NumberingPrefixProfile
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ObjectGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Required: every object group belongs to an object type.
        /// </summary>
        public int ObjectType { get; set; }
        public virtual ObjectType ObjectType1 { get; set; }
    }

    public class ObjectGroupName
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ObjectLayerAssignment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? ObjectType { get; set; }
        public virtual ObjectType ObjectType1 { get; set; }
    }

    public class ObjectStructure
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Both links are optional. ObjectSubType.ObjectStructures and ObjectType.ObjectStructures
        /// are the reverse sides.
        /// </summary>
        public int? ObjectSubType { get; set; }
        public int? ObjectType { get; set; }
        public virtual ObjectSubType ObjectSubType1 { get; set; }
        public virtual ObjectType ObjectType1 { get; set; }
    }

    public class ObjectSubType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<ObjectStructure> ObjectStructures { get; set; }
    }

    /// <summary>
    /// Parent of five classes in this file: GenericStringTokenGroup, NumberingPrefix, ObjectGroup,
    /// ObjectLayerAssignment and ObjectStructure each hold an ObjectType1 navigation, and each has
    /// a matching collection here.
    /// </summary>
    public class ObjectType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<GenericStringTokenGroup> GenericStringTokenGroups { get; set; }
        public virtual ICollection<NumberingPrefix> NumberingPrefixes { get; set; }
        public virtual ICollection<ObjectGroup> ObjectGroups { get; set; }
        public virtual ICollection<ObjectLayerAssignment> ObjectLayerAssignments { get; set; }
        public virtual ICollection<ObjectStructure> ObjectStructures { get; set; }
    }

    public class OpeningObjectType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class PlateThickness
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class PostNumberSolution
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class RenderMaterial
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeBeam
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeBolt
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeCamera
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeCompoundBeam
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeConnector
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeFoldedPlate
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeFootingIsolated
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeGrating
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeGrid
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeHeightPattern
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModePlate
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeSlab
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeSpecialPart
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeUnfoldedBeam
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeWall
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ReprModeWeld
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Ringbuch
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class SawCutBitmap
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// AngleSign1 and AngleSign2 are plain ints, so both columns must hold a value. Sign and
        /// Sign1 are two separate references to the Sign class.
        /// </summary>
        public int AngleSign1 { get; set; }
        public int AngleSign2 { get; set; }
        public virtual Sign Sign { get; set; }
        public virtual Sign Sign1 { get; set; }
    }

    public class Scale
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Screw
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ScrewHoleLocation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ScrewHoleType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ScrewNew
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ScrewType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Set
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// A set collects anchor names and sets of bolts. SetOfBolt must name its set, while
        /// AnchorsName.SetName may be null.
        /// </summary>
        public virtual ICollection<AnchorsName> AnchorsNames { get; set; }
        public virtual ICollection<SetOfBolt> SetOfBolts { get; set; }
    }

    public class SetBolt
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Source { get; set; }
        public virtual Source Source1 { get; set; }
    }

    public class SetBoltsType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class SetNutsBolt
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Source { get; set; }
        public virtual Source Source1 { get; set; }
    }

    public class SetOfBolt
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Required: every SetOfBolt row names its set, while Source stays optional.
        /// </summary>
        public int Set { get; set; }
        public int? Source { get; set; }
        public virtual Set Set1 { get; set; }
        public virtual Source Source1 { get; set; }
    }

    public class Sign
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Two collections, one for each of the two Sign references on SawCutBitmap.
        /// </summary>
        public virtual ICollection<SawCutBitmap> SawCutBitmaps { get; set; }
        public virtual ICollection<SawCutBitmap> SawCutBitmaps1 { get; set; }
    }

    /// <summary>
    /// Parent of five classes: AnchorsName, SetBolt, SetNutsBolt, SetOfBolt and Tool each hold an
    /// optional int Source and a Source1 navigation, and each has a collection here.
    /// </summary>
    public class Source
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AnchorsName> AnchorsNames { get; set; }
        public virtual ICollection<SetBolt> SetBolts { get; set; }
        public virtual ICollection<SetNutsBolt> SetNutsBolts { get; set; }
        public virtual ICollection<SetOfBolt> SetOfBolts { get; set; }
        public virtual ICollection<Tool> Tools { get; set; }
    }

    public class Standard
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class StandardNut
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class StrengthClass
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Symbol
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class TappingHole
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class TemplateForNumberWithDrawingNumber
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Text
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Tool
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Source { get; set; }
        public virtual Source Source1 { get; set; }
    }

    public class ToolbarDockStatu
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Collects the toolbars and the toolbar defaults that refer to this dock status.
        /// </summary>
        public virtual ICollection<Toolbar> Toolbars { get; set; }
        public virtual ICollection<ToolbarsDefault> ToolbarsDefaults { get; set; }
    }

    public class ToolbarsDefault
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// The link value is called Docked, not after the target class, and it is nullable, so a
        /// default may leave its dock status empty.
        /// </summary>
        public int? Docked { get; set; }
        public virtual ToolbarDockStatu ToolbarDockStatu { get; set; }
    }

    public class Unit
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Basis for thirteen unit classes. Each UnitsOf class holds an optional BasisUnit and a
        /// Unit navigation, and each has one collection here.
        /// </summary>
        public virtual ICollection<UnitsOfAngle> UnitsOfAngles { get; set; }
        public virtual ICollection<UnitsOfAreaPerDistance> UnitsOfAreaPerDistances { get; set; }
        public virtual ICollection<UnitsOfArea> UnitsOfAreas { get; set; }
        public virtual ICollection<UnitsOfDensity> UnitsOfDensities { get; set; }
        public virtual ICollection<UnitsOfDistance> UnitsOfDistances { get; set; }
        public virtual ICollection<UnitsOfForce> UnitsOfForces { get; set; }
        public virtual ICollection<UnitsOfMomentOfInertia> UnitsOfMomentOfInertias { get; set; }
        public virtual ICollection<UnitsOfMoment> UnitsOfMoments { get; set; }
        public virtual ICollection<UnitsOfSectionModulu> UnitsOfSectionModulus { get; set; }
        public virtual ICollection<UnitsOfStress> UnitsOfStresses { get; set; }
        public virtual ICollection<UnitsOfVolume> UnitsOfVolumes { get; set; }
        public virtual ICollection<UnitsOfWeightPerDistance> UnitsOfWeightPerDistances { get; set; }
        public virtual ICollection<UnitsOfWeight> UnitsOfWeights { get; set; }
    }

    public class UnitsOfAngle
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Angle units, like weight units but none of the other eleven unit classes, also carry an
        /// optional UnitType that links them to UnitsType.
        /// </summary>
        public int? BasisUnit { get; set; }
        public int? UnitType { get; set; }
        public virtual Unit Unit { get; set; }
        public virtual UnitsType UnitsType { get; set; }
    }

    public class UnitsOfArea
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfAreaPerDistance
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfDensity
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfDistance
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfForce
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfMoment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfMomentOfInertia
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfSectionModulu
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfStress
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfVolume
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    public class UnitsOfWeight
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public int? UnitType { get; set; }
        public virtual Unit Unit { get; set; }
        public virtual UnitsType UnitsType { get; set; }
    }

    public class UnitsOfWeightPerDistance
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? BasisUnit { get; set; }
        public virtual Unit Unit { get; set; }
    }

    /// <summary>
    /// Key only, with no link to Unit or to any UnitsOf class.
    /// </summary>
    public class UnitsPrecision
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class UnitsType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Only UnitsOfAngle and UnitsOfWeight refer to UnitsType, so it keeps just these two
        /// collections.
        /// </summary>
        public virtual ICollection<UnitsOfAngle> UnitsOfAngles { get; set; }
        public virtual ICollection<UnitsOfWeight> UnitsOfWeights { get; set; }
    }

    public class UnitsValueType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Collects the NSAModuleDescription rows that refer to this value type.
        /// </summary>
        public virtual ICollection<NSAModuleDescription> NSAModuleDescriptions { get; set; }
    }

    public class UnwindingElongation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class UpDateTable
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class UpdateDataTypeInfo
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Reverse side of UpdateStructureInfo.UpdateDataTypeInfo.
        /// </summary>
        public virtual ICollection<UpdateStructureInfo> UpdateStructureInfoes { get; set; }
    }

    public class UpdateStructureInfo
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Nullable, so a structure entry may carry no field type.
        /// </summary>
        public int? FieldType { get; set; }
        public virtual UpdateDataTypeInfo UpdateDataTypeInfo { get; set; }
    }

    public class ValidCombination
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ValueType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class WeldDesign
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class WeldDesign_Russian2010
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class WeldShape
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class WeldType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class WorkingPlaneLinkMethod
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Has only a key and no links, unlike ObjectStructure.
    /// </summary>
    public class ZZZ_ObjectStructure
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
