/*
 * Declares joint-calculation lookup entities with application-assigned integer keys. Only module
 * descriptions link onward, to a module and to a units value type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ASDataObjects.AstorBase;

namespace ASDataObjects.AstorJointsCalculation
{
    public class BeamConnectionType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class DegreeOfFreedom
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Owns descriptions; the collection mirrors NSAModuleDescription.NSAModule and is null until
    /// assigned.
    /// </summary>
    public class NSAModule
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<NSAModuleDescription> NSAModuleDescriptions { get; set; }
    }

    public class NSAModuleDefinition
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// Each description may point to one module and one units value type. Both ints are nullable,
    /// so a description can exist with neither set.
    /// </summary>
    public class NSAModuleDescription
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? NSAModuleInternalName { get; set; }
        public int? UnitType { get; set; }
        public virtual NSAModule NSAModule { get; set; }
        public virtual UnitsValueType UnitsValueType { get; set; }
    }

    public class NSAModuleDllSigned
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class NodeSupportType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class StressAnalysisCode
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
