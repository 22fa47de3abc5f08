/*
 * Declares profile lookup entities keyed by application-assigned integers, several adding a text
 * column such as a run name, class description or description. The one link joins dynamic profiles
 * to their subtype: ProfileDynamic holds a nullable int beside a subtype reference, and the
 * subtype lists its profiles.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.AstorProfiles
{
    public class ColdRolledOwner
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class CompoundMasterTable
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string CompoundClassRunName { get; set; }
    }

    public class ExtnamesToIntname
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// ClassDesc is stored here as text, as it is in ProfileDynamicClassDesc; nothing in these
    /// types ties the two together.
    /// </summary>
    public class ProfileDynamic
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string ClassDesc { get; set; }
        /// <summary>
        /// Nullable, so a dynamic profile may have no subtype.
        /// </summary>
        public int? DynClassSubType { get; set; }
        public virtual ProfileDynamicSubtype ProfileDynamicSubtype { get; set; }
    }

    public class ProfileDynamicClassDesc
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string ClassDesc { get; set; }
    }

    /// <summary>
    /// The collection mirrors ProfileDynamic.ProfileDynamicSubtype and starts null on a new
    /// instance.
    /// </summary>
    public class ProfileDynamicSubtype
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string Description { get; set; }
        public virtual ICollection<ProfileDynamic> ProfileDynamics { get; set; }
    }

    /// <summary>
    /// RunName carries no annotation, so this type does not refuse null or empty values.
    /// </summary>
    public class ProfileMasterTable
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string RunName { get; set; }
    }

    public class ProfileShapeRunName
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string RunName { get; set; }
    }

    public class ProfileSubtype
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public string Description { get; set; }
    }

    public class ProfileTypeClassDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class RevitASProfileConversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class SectionBehaviour
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class SectionBehaviourAssignment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
