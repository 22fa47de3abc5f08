/*
 * Declares one bitmap lookup entity whose integer key the application supplies, not the database.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.AstorBitmaps
{
    public class BitmapIndex
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
