/*
 * Holds version numbers for a patch and orders them. Comparision gives -1, 0 or 1, and the < and >
 * operators are built on it. == is not overloaded, so it compares references, not version fields.
 */
namespace ASRepository.Patch
{
    public class PatchVersion
    {
        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public string CommercialMajorVersion { get; set; }

        public string CommercialMinorVersion { get; set; }

        public int CommercialSPNumber { get; set; }

        public int BuildNumber { get; set; }

        public static bool operator <(PatchVersion ver1, PatchVersion ver2)
        {
            return (PatchVersion.Comparision(ver1, ver2) < 0);
        }

        public static bool operator >(PatchVersion ver1, PatchVersion ver2)
        {
            return (PatchVersion.Comparision(ver1, ver2) > 0);
        }

        /// <summary>
        /// Compares MajorVersion, then MinorVersion, then CommercialSPNumber, then BuildNumber. The
        /// string commercial fields are ignored. Example: 2.1 SP3 build 10 against 2.1 SP4 build 5
        /// gives -1. A null argument throws NullReferenceException.
        /// </summary>
        public static int Comparision(PatchVersion x, PatchVersion y)
        {
            if (x.MajorVersion == y.MajorVersion && x.MinorVersion == y.MinorVersion &&
                x.CommercialSPNumber == y.CommercialSPNumber && x.BuildNumber == y.BuildNumber)
                return 0;

            if (x.MajorVersion < y.MajorVersion ||
                (x.MajorVersion == y.MajorVersion && x.MinorVersion < y.MinorVersion) ||
                (x.MajorVersion == y.MajorVersion && x.MinorVersion == y.MinorVersion
                                                  && x.CommercialSPNumber < y.CommercialSPNumber) ||
                (x.MajorVersion == y.MajorVersion && x.MinorVersion == y.MinorVersion &&
                 x.CommercialSPNumber == y.CommercialSPNumber && x.BuildNumber < y.BuildNumber)
               )
                return -1;

            return 1;
        }
    }
}
