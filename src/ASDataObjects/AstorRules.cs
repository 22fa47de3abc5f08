/*
 * Entity Framework entity classes for the rule tables, each keyed by an int Key that the
 * application assigns instead of the database. A link between two tables appears as a nullable int
 * on the referring class, next to a virtual navigation property to the referenced type, and that
 * type keeps an ICollection back to the referring rows. AutoConnectionCategory is the hub:
 * connection configs, filtering configs and both rule-settings kinds point to it, and it points to
 * a profile. Classes that hold only a Key take part in no relationship in this code.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.AstorRules
{
    public class AutoConnectionCategoriesItem
    {
        /// <summary>
        /// DatabaseGeneratedOption.None makes EF insert the Key exactly as set, so each new row
        /// needs a distinct Key before SaveChanges. Two new objects both left at the default 0 make
        /// the save fail on a duplicate key. Every class in these entity files follows the same
        /// rule.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Describes an item by an optional connection zone and an optional model-roles link; either
    /// one may be null.
    /// </summary>
    public class AutoConnectionCategoriesItemsDesc
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? ConnectionZone { get; set; }
        public int? ModelRolesSet { get; set; }
        /// <summary>
        /// Virtual so that EF6 proxies can load the related row on first access when lazy loading
        /// is on. Otherwise it stays null until it is loaded with Include or assigned.
        /// </summary>
        public virtual AutoConnectionConnectionZone AutoConnectionConnectionZone { get; set; }
        public virtual AutoConnectionModelRole AutoConnectionModelRole { get; set; }
    }

    /// <summary>
    /// A category belongs to at most one profile and is the target of four kinds of rows:
    /// connection configs, rule-settings categories, rule-settings configurations and filtering
    /// configs.
    /// </summary>
    public class AutoConnectionCategory
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Profile { get; set; }
        public virtual AutoConnectionProfile AutoConnectionProfile { get; set; }
        /// <summary>
        /// No constructor creates these collections, so on an object built with new they are null.
        /// Assign a collection before adding to it.
        /// </summary>
        public virtual ICollection<AutoConnectionConfig> AutoConnectionConfigs { get; set; }
        public virtual ICollection<AutoConnectionRuleSettingsCategory> AutoConnectionRuleSettingsCategories { get; set; }
        public virtual ICollection<AutoConnectionRuleSettingsConfiguration> AutoConnectionRuleSettingsConfigurations { get; set; }
        public virtual ICollection<AutoFilteringConfig> AutoFilteringConfigs { get; set; }
    }

    /// <summary>
    /// Ties a category to an input set, an input condition set and an object order.
    /// AutoFilteringConfig has the same four links, and AutoConnectionRuleSettingsConfiguration has
    /// the first three.
    /// </summary>
    public class AutoConnectionConfig
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Category { get; set; }
        public int? InputSet { get; set; }
        public int? InputSetConds { get; set; }
        public int? ObjectsOrderForJoints { get; set; }
        public virtual AutoConnectionCategory AutoConnectionCategory { get; set; }
        public virtual AutoConnectionInputObjectCondSet AutoConnectionInputObjectCondSet { get; set; }
        public virtual AutoConnectionInputSet AutoConnectionInputSet { get; set; }
        public virtual AutoConnectionObjectsOrderForJoint AutoConnectionObjectsOrderForJoint { get; set; }
    }

    public class AutoConnectionConnectionZone
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionCategoriesItemsDesc> AutoConnectionCategoriesItemsDescs { get; set; }
    }

    /// <summary>
    /// A condition may point to one row in each of three separate base tables, and input-object
    /// condition items refer to it.
    /// </summary>
    public class AutoConnectionGeomCondition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? CondType { get; set; }
        public int? MainMemberConnection { get; set; }
        public int? RelativePosition { get; set; }
        public virtual AutoConnectionGeomConditionsBase AutoConnectionGeomConditionsBase { get; set; }
        public virtual AutoConnectionGeomConditionsBaseMainMemberConn AutoConnectionGeomConditionsBaseMainMemberConn { get; set; }
        public virtual AutoConnectionGeomConditionsBaseRelPos AutoConnectionGeomConditionsBaseRelPos { get; set; }
        /// <summary>
        /// There are two collections of the same item type because
        /// AutoConnectionInputObjectCondItem refers to a condition through two navigation
        /// properties. An item appears in the collection that matches the reference pointing here.
        /// </summary>
        public virtual ICollection<AutoConnectionInputObjectCondItem> AutoConnectionInputObjectCondItems { get; set; }
        public virtual ICollection<AutoConnectionInputObjectCondItem> AutoConnectionInputObjectCondItems1 { get; set; }
    }

    /// <summary>
    /// Holds only a Key and the conditions that point to it; the two other base types below have
    /// the same shape.
    /// </summary>
    public class AutoConnectionGeomConditionsBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionGeomCondition> AutoConnectionGeomConditions { get; set; }
    }

    public class AutoConnectionGeomConditionsBaseMainMemberConn
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionGeomCondition> AutoConnectionGeomConditions { get; set; }
    }

    public class AutoConnectionGeomConditionsBaseRelPos
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionGeomCondition> AutoConnectionGeomConditions { get; set; }
    }

    /// <summary>
    /// There are two collections because AutoConnectionInputSet refers to input objects through two
    /// navigation properties. One object used in both slots of a set shows up in each collection.
    /// </summary>
    public class AutoConnectionInputObject
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionInputSet> AutoConnectionInputSets { get; set; }
        public virtual ICollection<AutoConnectionInputSet> AutoConnectionInputSets1 { get; set; }
    }

    /// <summary>
    /// Pairs two geometric conditions; each reference is optional, so an item may carry two, one or
    /// none.
    /// </summary>
    public class AutoConnectionInputObjectCondItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Condition { get; set; }
        public int? Condition1 { get; set; }
        public virtual AutoConnectionGeomCondition AutoConnectionGeomCondition { get; set; }
        public virtual AutoConnectionGeomCondition AutoConnectionGeomCondition1 { get; set; }
    }

    /// <summary>
    /// A shared condition set that connection configs, rule-settings configurations and filtering
    /// configs can all point to.
    /// </summary>
    public class AutoConnectionInputObjectCondSet
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionConfig> AutoConnectionConfigs { get; set; }
        public virtual ICollection<AutoConnectionRuleSettingsConfiguration> AutoConnectionRuleSettingsConfigurations { get; set; }
        public virtual ICollection<AutoFilteringConfig> AutoFilteringConfigs { get; set; }
    }

    /// <summary>
    /// Holds two input-object slots, each optional, and is referenced by the same three config
    /// kinds as the condition set.
    /// </summary>
    public class AutoConnectionInputSet
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Item1 { get; set; }
        public int? Item2 { get; set; }
        public virtual AutoConnectionInputObject AutoConnectionInputObject { get; set; }
        public virtual AutoConnectionInputObject AutoConnectionInputObject1 { get; set; }
        public virtual ICollection<AutoConnectionConfig> AutoConnectionConfigs { get; set; }
        public virtual ICollection<AutoConnectionRuleSettingsConfiguration> AutoConnectionRuleSettingsConfigurations { get; set; }
        public virtual ICollection<AutoFilteringConfig> AutoFilteringConfigs { get; set; }
    }

    public class AutoConnectionModelRole
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionCategoriesItemsDesc> AutoConnectionCategoriesItemsDescs { get; set; }
    }

    public class AutoConnectionModelRolesItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Only connection and filtering configs reference this; rule-settings configurations have no
    /// object-order link.
    /// </summary>
    public class AutoConnectionObjectsOrderForJoint
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionConfig> AutoConnectionConfigs { get; set; }
        public virtual ICollection<AutoFilteringConfig> AutoFilteringConfigs { get; set; }
    }

    public class AutoConnectionParamSetItem
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Root of the chain: categories and rule-settings profiles point to a profile, and the profile
    /// points to nothing.
    /// </summary>
    public class AutoConnectionProfile
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<AutoConnectionCategory> AutoConnectionCategories { get; set; }
        public virtual ICollection<AutoConnectionRuleSettingsProfile> AutoConnectionRuleSettingsProfiles { get; set; }
    }

    public class AutoConnectionRuleSettingsCategory
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Category { get; set; }
        public virtual AutoConnectionCategory AutoConnectionCategory { get; set; }
    }

    /// <summary>
    /// Same links as AutoConnectionConfig without the object order.
    /// </summary>
    public class AutoConnectionRuleSettingsConfiguration
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Category { get; set; }
        public int? InputSet { get; set; }
        public int? InputSetConds { get; set; }
        public virtual AutoConnectionCategory AutoConnectionCategory { get; set; }
        public virtual AutoConnectionInputObjectCondSet AutoConnectionInputObjectCondSet { get; set; }
        public virtual AutoConnectionInputSet AutoConnectionInputSet { get; set; }
    }

    public class AutoConnectionRuleSettingsGeneral
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class AutoConnectionRuleSettingsProfile
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Profile { get; set; }
        public virtual AutoConnectionProfile AutoConnectionProfile { get; set; }
    }

    /// <summary>
    /// Same four links as AutoConnectionConfig, but kept in a separate table, so a category's
    /// AutoFilteringConfigs and AutoConnectionConfigs are filled from different rows.
    /// </summary>
    public class AutoFilteringConfig
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Category { get; set; }
        public int? InputSet { get; set; }
        public int? InputSetConds { get; set; }
        public int? ObjectsOrderForJoints { get; set; }
        public virtual AutoConnectionCategory AutoConnectionCategory { get; set; }
        public virtual AutoConnectionInputObjectCondSet AutoConnectionInputObjectCondSet { get; set; }
        public virtual AutoConnectionInputSet AutoConnectionInputSet { get; set; }
        public virtual AutoConnectionObjectsOrderForJoint AutoConnectionObjectsOrderForJoint { get; set; }
    }

    public class ConvertHRLToCOMJoint
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GroupsJointAssignment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Group { get; set; }
        public virtual JointGroup JointGroup { get; set; }
    }

    /// <summary>
    /// The two strings have no Required or length attribute, so EF maps them as optional text and
    /// accepts null.
    /// </summary>
    public class HRLDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string Intention { get; set; }
        public string LibraryTable { get; set; }
    }

    /// <summary>
    /// Referred to from two assignment tables, GroupsJointAssignment and PagesGroupAssignment, each
    /// through its own nullable int.
    /// </summary>
    public class JointGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<GroupsJointAssignment> GroupsJointAssignments { get; set; }
        public virtual ICollection<PagesGroupAssignment> PagesGroupAssignments { get; set; }
    }

    public class PagesGroupAssignment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? InGroup { get; set; }
        public virtual JointGroup JointGroup { get; set; }
    }

    /// <summary>
    /// This class and the ones after it map only a Key and have no links.
    /// </summary>
    public class RuleNameMapping
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Rules2nd
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class RulesNew
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class RulesSubtype
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
