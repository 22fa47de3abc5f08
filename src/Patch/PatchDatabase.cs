using System.Collections.Generic;

namespace ASRepository.Patch
{
    /// <summary>
    /// A patch database: a database file of the engine in the patch folder, with its versions and what it patches
    /// </summary>
    public class PatchDatabase
    {
        public string FilePath { get; set; }
        public ProjectVersion ProjVersion { get; set; }
        public PatchVersion PatchVersion { get; set; }
        /// <summary>
        /// Starts as an empty list, so a patch with no entries can still be iterated.
        /// </summary>
        public List<PatchInfo> Patches { get; set; } = new List<PatchInfo>();
    }
}
