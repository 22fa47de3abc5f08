/*
 * Sorts or compares PatchDatabase items by their ProjVersion, delegating to
 * ProjectVersion.Comparision.
 */
using System.Collections.Generic;

namespace ASRepository.Patch
{
    class PatchDatabaseProjectVersionComparer : IComparer<PatchDatabase>
    {
        public int Compare(PatchDatabase x, PatchDatabase y)
        {
            return ProjectVersion.Comparision(x.ProjVersion, y.ProjVersion);
        }
    }
}
