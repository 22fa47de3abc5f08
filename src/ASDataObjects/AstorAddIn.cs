/*
 * Two Entity Framework 6 entities with only an int Key, which the database does not generate, so
 * callers assign it before saving.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.AstorAddIn
{
    public class ExplodeProfile
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class PreferredSizesProfile
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
