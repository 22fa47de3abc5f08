/*
 * Mapping tables as Entity Framework entities, each with nothing but an int Key that the
 * application assigns. No class here refers to another, so each one can be queried on its own
 * through a repository. Most classes come in sets per prefix: an Application table plus Material
 * and Profile conversion tables, for GTC, KISS and STD.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.GTCMapping
{
    public class CIS2_Bolt_Conversion
    {
        /// <summary>
        /// With DatabaseGeneratedOption.None, inserting a row whose Key is left at 0 stores 0, and
        /// a second such insert fails on the duplicate key.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GTC_Application
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GTC_Material_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class GTC_Profile_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class KISS_Application
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class KISS_Material_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class KISS_Profile_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class KissPlateMaterial
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Object_Type
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// The PRF set has no Profile_Conversion class, unlike GTC, KISS and STD.
    /// </summary>
    public class PRF_Application
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class PRF_Material_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    /// <summary>
    /// This class, Profile_Rotation and Object_Type stand outside the per-prefix sets.
    /// </summary>
    public class Profile_Exports_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class Profile_Rotation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class STD_Application
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class STD_Material_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class STD_Profile_Conversion
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
