/*
 * Declares kernel-environment lookup entities keyed by application-assigned integers; only
 * NumberingMethod adds a field, a text value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.AstorKernelEnvironment
{
    public class BomDwgToken
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class HatchesMap
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class NCDBStyle
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }

    public class NumberingMethod
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        /// <summary>
        /// Carries no length or required annotation, so as far as this type goes it may be null or
        /// of any length.
        /// </summary>
        public string OwnerText { get; set; }
    }

    public class TemplateReportObject
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
