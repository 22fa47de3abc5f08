/*
 * Declares base lookup entities for the detail settings, each with an application-assigned integer
 * primary key. Most carry only the key. Three groups link to one another through nullable ints
 * beside virtual navigation properties, with virtual collections at the opposite ends: external
 * objects and their property maps, model types and roles shared by object qualifiers, and
 * geometric restrictions and reference axes joined by restriction bitmap rows. Collections start
 * null until the mapper or a caller assigns them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.AstorDetailsBase
{
    /// <summary>
    /// Key-only: a new instance holds Key 0 until the application sets it, and no two rows may
    /// share one value.
    /// </summary>
    public class BeamPositionCalculation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ClippingGap
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class ClippingType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetAcadSetting
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetAnnotationTypeContent
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetCoordSystemSelector
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Owner of property-map rows; the collection is the inverse of
    /// DetExternalObjectPropertyMap.DetExternalObject.
    /// </summary>
    public class DetExternalObject
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetExternalObjectPropertyMap> DetExternalObjectPropertyMaps { get; set; }
    }

    public class DetExternalObjectPropertyMap
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Nullable, so a map row may have no external object; it sits beside the DetExternalObject
        /// navigation.
        /// </summary>
        public int? ExternalObjectID { get; set; }
        public virtual DetExternalObject DetExternalObject { get; set; }
    }

    public class DetGeometricRestriction
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetLeaderStyle
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Model types are listed from the qualifier side; the collection mirrors
    /// DetObjQualifier.DetModelType.
    /// </summary>
    public class DetModelType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetObjQualifier> DetObjQualifiers { get; set; }
    }

    /// <summary>
    /// Each qualifier may name one model type and one role. Both ints are nullable, so either may
    /// be unset independently of the other.
    /// </summary>
    public class DetObjQualifier
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? ModelType { get; set; }
        public int? RoleInDetail { get; set; }
        public virtual DetModelType DetModelType { get; set; }
        public virtual DetRole DetRole { get; set; }
    }

    public class DetObjQualifierFilter
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetObjSelectionStrategy
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetOrdinateDimType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetOrdinatePosition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetOrdinateReference
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetProcStepPrecondition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetRequestLinearDirection
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetRequestType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Role referenced from DetObjQualifier.DetRole; the collection lists those qualifiers and is
    /// null until assigned.
    /// </summary>
    public class DetRole
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetObjQualifier> DetObjQualifiers { get; set; }
    }

    public class DetRunningDimensionTextAlignment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetViewArrangeDirection
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetViewCompassLocation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Joins a geometric restriction to a reference axis, with both ints nullable. Both ends list
    /// these rows in DetViewDimGeomRestrictionBitmaps collections, so the class works like a
    /// many-to-many table with its own Key.
    /// </summary>
    public class DetViewDimGeomRestrictionBitmap
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? DetVwDimPointGeomRestriction { get; set; }
        public int? DetailReferenceAxis { get; set; }
        public virtual DetVwDimGeomRestriction DetVwDimGeomRestriction { get; set; }
        public virtual DetailReferenceAxi DetailReferenceAxi { get; set; }
    }

    public class DetViewDimPointtype
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetViewDimSum
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetViewSelectMode
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetViewSystemSource
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Restriction side of the bitmap link; its collection mirrors
    /// DetViewDimGeomRestrictionBitmap.DetVwDimGeomRestriction.
    /// </summary>
    public class DetVwDimGeomRestriction
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewDimGeomRestrictionBitmap> DetViewDimGeomRestrictionBitmaps { get; set; }
    }

    public class DetVwDimParentRelaPosRestriction
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailAreaType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailDepthPosition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailOrientation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailProcessScaleOverride
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailProcessSelection
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailProcessSort
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Axis side of the bitmap link; its collection mirrors
    /// DetViewDimGeomRestrictionBitmap.DetailReferenceAxi.
    /// </summary>
    public class DetailReferenceAxi
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewDimGeomRestrictionBitmap> DetViewDimGeomRestrictionBitmaps { get; set; }
    }

    public class DetailStyleOverride
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailVisibilityStatu
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GridReferenceTokenFormat
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class TextSize
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class WizardControl
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Key-only, like most classes here; the application assigns the Key before insert.
    /// </summary>
    public class WizardStep
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
