/*
 * Orders project versions by name and then by version number, with < and > built on Comparision.
 */
using System;

namespace ASRepository.Patch
{
    public class ProjectVersion
    {
        public string Name { get; set; }
        public int Version { get; set; }

        public static bool operator <(ProjectVersion ver1, ProjectVersion ver2)
        {
            return (ProjectVersion.Comparision(ver1, ver2) < 0);
        }

        public static bool operator >(ProjectVersion ver1, ProjectVersion ver2)
        {
            return (ProjectVersion.Comparision(ver1, ver2) > 0);
        }

        public static int Comparision(ProjectVersion x, ProjectVersion y)
        {
            // Names are checked for equality case-insensitively, so "Core" v3 against "core" v5
            // gives -1. Names that differ are ordered by string.Compare alone, and versions are
            // ignored.
            if (x.Name.ToLower() == y.Name.ToLower())
            {
                if (x.Version == y.Version)
                    return 0;
                else if (x.Version < y.Version)
                    return -1;
                else
                    return 1;
            }
            else
                return string.Compare(x.Name, y.Name);
        }
    }
}
