/*
 * Describes one patch step: a DSN, source and target tables, and an option. If UpdateOption is
 * never set, it stays kMerge, whose value is 0.
 */
namespace ASRepository.Patch
{
    public class PatchInfo
    {
        public enum PatchOption
        {
            kMerge = 0,
            kCopyTable,
            kCopyTableIfNotExist,
            kDeleteRows
        }
        public string DSN { get; set; }
        public string SourceTable { get; set; }
        public string TargetTable { get; set; }
        public PatchInfo.PatchOption UpdateOption { get; set; }
    }
}
