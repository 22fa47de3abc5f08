/*
 * Declares the detail-settings entity classes as annotated plain objects for an object-relational
 * mapper. Each class has an integer Key marked as the primary key with database generation turned
 * off, so the application must assign it. Nullable int properties sit beside virtual navigation
 * references, and virtual ICollection properties form the opposite ends. This pairs the classes
 * into one-to-many links, such as view request to category and style to style-map item, with
 * DetViewRequest, DetailStyle and DetailProcessStep at the centre. No collection is initialised
 * here, so each stays null until the mapper or a caller assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ASDataObjects.AstorBase;

namespace ASDataObjects.AstorDetails
{
    /// <summary>
    /// Key-only entity. With DatabaseGeneratedOption.None a new instance carries Key 0 until it is
    /// set, so two unsaved instances both left at 0 clash on insert.
    /// </summary>
    public class DetAnnotationType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetArrangerControl
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetArrangerStrategy
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Many side of two links: its collections are the inverses of
    /// DetViewRequestCategory.DetBaseCategory and DetailMasterTable.DetBaseCategory.
    /// </summary>
    public class DetBaseCategory
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewRequestCategory> DetViewRequestCategories { get; set; }
        public virtual ICollection<DetailMasterTable> DetailMasterTables { get; set; }
    }

    public class DetGridReferenceSetting
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Collection end of the link whose other end is DetObjAppearance.DetGridReferenceSetting.
        /// It is null on a new instance, so code adding appearances must assign a collection first.
        /// </summary>
        public virtual ICollection<DetObjAppearance> DetObjAppearances { get; set; }
    }

    public class DetHatchSetting
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetManualAnnotationType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetObjAnnotationGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetObjAnnotationStrategy
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetObjAppearance
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Nullable, so an appearance may carry no grid reference value; it sits beside the
        /// DetGridReferenceSetting navigation below.
        /// </summary>
        public int? GridReference { get; set; }
        public virtual DetGridReferenceSetting DetGridReferenceSetting { get; set; }
    }

    /// <summary>
    /// A qualifier set optionally belongs to a group through Group. It fans out to dimension point
    /// selections and style-map items, which each point back through a DetObjQualifierSet property.
    /// </summary>
    public class DetObjQualifierSet
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Group { get; set; }
        public virtual DetObjQualifierSetGroup DetObjQualifierSetGroup { get; set; }
        public virtual ICollection<DetObjQualifierSetItem> DetObjQualifierSetItems { get; set; }
        public virtual ICollection<DetViewDimPointSelection> DetViewDimPointSelections { get; set; }
        public virtual ICollection<DetailStyleMapItem> DetailStyleMapItems { get; set; }
    }

    public class DetObjQualifierSetGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetObjQualifierSet> DetObjQualifierSets { get; set; }
    }

    public class DetObjReprMapItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Referenced from DetViewRequest.DetObjReprMapsNew; the collection lists the requests that
    /// point here.
    /// </summary>
    public class DetObjReprMapsNew
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewRequest> DetViewRequests { get; set; }
    }

    public class DetProcessesSuiteDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetProcessesSuiteItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetViewArrangeStrategy
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetViewDimPointSelection
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Objects is nullable and sits beside the DetObjQualifierSet navigation, whose inverse is
        /// DetObjQualifierSet.DetViewDimPointSelections.
        /// </summary>
        public int? Objects { get; set; }
        public virtual DetObjQualifierSet DetObjQualifierSet { get; set; }
    }

    public class DetViewDimRequestLinear
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewDimStrategyItem> DetViewDimStrategyItems { get; set; }
    }

    public class DetViewDimRequestLinearGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Each item may point to one linear request and one strategy. Only the request has a scalar
    /// property (RequestLinear), so the strategy link is reachable only through the
    /// DetViewDimStrategyNew navigation.
    /// </summary>
    public class DetViewDimStrategyItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? RequestLinear { get; set; }
        public virtual DetViewDimRequestLinear DetViewDimRequestLinear { get; set; }
        public virtual DetViewDimStrategyNew DetViewDimStrategyNew { get; set; }
    }

    /// <summary>
    /// Strategy shared by items and requests: its two collections mirror
    /// DetViewDimStrategyItem.DetViewDimStrategyNew and DetViewRequest.DetViewDimStrategyNew.
    /// </summary>
    public class DetViewDimStrategyNew
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewDimStrategyItem> DetViewDimStrategyItems { get; set; }
        public virtual ICollection<DetViewRequest> DetViewRequests { get; set; }
    }

    public class DetViewLengthClip
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewRequest> DetViewRequests { get; set; }
    }

    /// <summary>
    /// Hub of the view settings. Four nullable ints sit beside four references to strategy, length
    /// clip, representation map and system-and-box rows, and two collections list the request's
    /// categories and styles.
    /// </summary>
    public class DetViewRequest
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// All four ints are nullable, so a request may leave any of them unset, including all four
        /// at once.
        /// </summary>
        public int? DimStrategy { get; set; }
        public int? LengthclipXY { get; set; }
        public int? ObjReprMap { get; set; }
        public int? SystemAndBox { get; set; }
        public virtual DetObjReprMapsNew DetObjReprMapsNew { get; set; }
        public virtual DetViewDimStrategyNew DetViewDimStrategyNew { get; set; }
        public virtual DetViewLengthClip DetViewLengthClip { get; set; }
        public virtual DetViewSystemAndBox DetViewSystemAndBox { get; set; }
        public virtual ICollection<DetViewRequestCategory> DetViewRequestCategories { get; set; }
        public virtual ICollection<DetailStyle> DetailStyles { get; set; }
    }

    /// <summary>
    /// Links a request to a base category; both ints are nullable, so either end may be absent.
    /// </summary>
    public class DetViewRequestCategory
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Category { get; set; }
        /// <summary>
        /// This int takes the name DetViewRequest, so the navigation to the request is named
        /// DetViewRequest1. C# forbids two members with one name, so renaming either one must keep
        /// the two distinct.
        /// </summary>
        public int? DetViewRequest { get; set; }
        public virtual DetBaseCategory DetBaseCategory { get; set; }
        public virtual DetViewRequest DetViewRequest1 { get; set; }
    }

    public class DetViewSystemAndBox
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetViewRequest> DetViewRequests { get; set; }
    }

    public class DetailFilenameSelector
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetailProcessStep> DetailProcessSteps { get; set; }
    }

    /// <summary>
    /// Links a base category to a style. Unlike most links in this file, BaseCategory and StyleKey
    /// are non-nullable, so every row carries both, and each defaults to 0 if left unset.
    /// </summary>
    public class DetailMasterTable
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int BaseCategory { get; set; }
        public int StyleKey { get; set; }
        public virtual DetBaseCategory DetBaseCategory { get; set; }
        public virtual DetailStyle DetailStyle { get; set; }
    }

    public class DetailProcessCategory
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailProcessDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Step1 is nullable and sits beside the single DetailProcessStep navigation, whose inverse
        /// is DetailProcessStep.DetailProcessDefinitions.
        /// </summary>
        public int? Step1 { get; set; }
        public virtual DetailProcessStep DetailProcessStep { get; set; }
    }

    public class DetailProcessMain2CutScale
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DetailProcessScale
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetailProcessScaleItem> DetailProcessScaleItems { get; set; }
    }

    /// <summary>
    /// Item of a scale; DetProcScaleId is nullable and the scale lists its items in
    /// DetailProcessScale.DetailProcessScaleItems.
    /// </summary>
    public class DetailProcessScaleItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? DetProcScaleId { get; set; }
        public virtual DetailProcessScale DetailProcessScale { get; set; }
    }

    /// <summary>
    /// A step optionally points to a filename selector and a style map, and is listed by the
    /// process definitions that reference it.
    /// </summary>
    public class DetailProcessStep
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? FilenameSelector { get; set; }
        public int? StyleMap { get; set; }
        public virtual DetailFilenameSelector DetailFilenameSelector { get; set; }
        public virtual DetailStyleMapNew DetailStyleMapNew { get; set; }
        public virtual ICollection<DetailProcessDefinition> DetailProcessDefinitions { get; set; }
    }

    /// <summary>
    /// A style optionally belongs to one view request through Request1, and is listed in
    /// master-table rows and style-map items.
    /// </summary>
    public class DetailStyle
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Request1 { get; set; }
        public virtual DetViewRequest DetViewRequest { get; set; }
        public virtual ICollection<DetailMasterTable> DetailMasterTables { get; set; }
        public virtual ICollection<DetailStyleMapItem> DetailStyleMapItems { get; set; }
    }

    public class DetailStyleMapItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// DetailStyle here is the int, so the navigation to the style is named DetailStyle1.
        /// </summary>
        public int? DetailStyle { get; set; }
        public int? ObjQualifierSet { get; set; }
        public virtual DetObjQualifierSet DetObjQualifierSet { get; set; }
        public virtual DetailStyle DetailStyle1 { get; set; }
        /// <summary>
        /// No scalar key property accompanies this navigation, so the owning style map is reachable
        /// only through it.
        /// </summary>
        public virtual DetailStyleMapNew DetailStyleMapNew { get; set; }
    }

    /// <summary>
    /// Style map that groups map items and is used by process steps; both collections start null.
    /// </summary>
    public class DetailStyleMapNew
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<DetailProcessStep> DetailProcessSteps { get; set; }
        public virtual ICollection<DetailStyleMapItem> DetailStyleMapItems { get; set; }
    }

    public class Linetype
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Key-only like the other unlinked classes here; its Key is supplied by the application.
    /// </summary>
    public class NecessaryViewsConfiguration
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
