/*
 * Entity Framework entities for default settings and toolbars, each keyed by an int that the
 * application assigns. Default_DBL, Default_INT and Default_STR each have an optional link to
 * Default_TypeValue, which keeps one collection back per table. The group tables hold only a Key.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ASDataObjects.AstorBase;

namespace ASDataObjects.AstorSettings
{
    public class Default_DBL
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? TypeValue { get; set; }
        public virtual Default_TypeValue Default_TypeValue { get; set; }
    }

    public class Default_GroupAssignment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Default_Groups
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Default_INT
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? TypeValue { get; set; }
        public virtual Default_TypeValue Default_TypeValue { get; set; }
    }

    public class Default_STR
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? TypeValue { get; set; }
        public virtual Default_TypeValue Default_TypeValue { get; set; }
    }

    public class Default_SubGroups
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// One type value can be shared by rows of all three tables. A value used only by INT rows has
    /// empty DBL and STR collections once they are loaded.
    /// </summary>
    public class Default_TypeValue
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<Default_DBL> Default_DBL { get; set; }
        public virtual ICollection<Default_INT> Default_INT { get; set; }
        public virtual ICollection<Default_STR> Default_STR { get; set; }
    }

    public class Toolbar
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Nullable, so a toolbar may have no dock status; the navigation type comes from
        /// ASDataObjects.AstorBase.
        /// </summary>
        public int? Docked { get; set; }
        public virtual ToolbarDockStatu ToolbarDockStatu { get; set; }
    }
}
