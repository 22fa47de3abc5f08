/*
 * Orders PatchDatabase items by PatchVersion by handing both values to PatchVersion.Comparision.
 */
using System.Collections.Generic;

namespace ASRepository.Patch
{
    public class PatchDatabaseVersionComparer : IComparer<PatchDatabase>
    {
        public int Compare(PatchDatabase x, PatchDatabase y)
        {
            return PatchVersion.Comparision(x.PatchVersion, y.PatchVersion);
        }
    }
}
