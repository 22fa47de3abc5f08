/*
 * Checks the patch run of DatabaseUpdater and the ordering of patch and project versions. The
 * patch test writes patch files with CreatePatch into a folder set as the global
 * AdvanceSteelPatchPath, runs PatchAllASDatabases against a kBase test database, reads the rows
 * back with Rows and restores the path in finally. The other two tests compare version objects
 * directly.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using ASRepository.Migration;
using ASRepository.Patch;
using Autodesk.AdvanceSteel.ASSettings;
using Xunit;

namespace ASRepository.Tests
{
    public class PatchTests
    {
        [Fact]
        public void PatchAllASDatabases_AppliesThePatchesOfTheFolderInVersionOrder()
        {
            string oldPatchPath = ASSettingsUtils.AdvanceSteelPatchPath;
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                try
                {
                    test.Execute("CREATE TABLE [Profiles] ([Key] int PRIMARY KEY, [Name] text)");
                    test.Execute("INSERT INTO [Profiles] VALUES (1, 'old'), (9, 'old')");
                    test.Execute("CREATE TABLE [Materials] ([Key] int PRIMARY KEY, [Name] text)");
                    test.Execute("INSERT INTO [Materials] VALUES (1, 'S235'), (2, 'S275')");
                    // Profiles is visible through kBase before any patch is applied.
                    Assert.True(DatabaseAccess.DoesTableExists(eDatabase.kBase, "Profiles"));

                    string folder = Path.Combine(test.Folder, "Patches");
                    Directory.CreateDirectory(folder);
                    ASSettingsUtils.AdvanceSteelPatchPath = folder;

                    // the earlier patch (a lower patch version, though a higher project version); its file name sorts last
                    CreatePatch(Path.Combine(folder, "z_earlier." + TestDatabase.Engine.GetDatabaseFileExtension()), 2, 1, 5,
                        "CREATE TABLE [NewProfiles] ([Key] int PRIMARY KEY, [Name] text)",
                        "INSERT INTO [NewProfiles] VALUES (1, 'copied'), (2, 'copied')",
                        "CREATE TABLE [NewMaterials] ([Key] int PRIMARY KEY, [Name] text)",
                        "INSERT INTO [NewMaterials] VALUES (7, 'S355')",
                        "CREATE TABLE [Bolts] ([Key] int PRIMARY KEY, [Name] text)",
                        "INSERT INTO [Bolts] VALUES (1, 'M12')",
                        "INSERT INTO [PatchInfo] VALUES ('kBase', 'NewProfiles', 'Profiles', 1)",
                        "INSERT INTO [PatchInfo] VALUES ('kBase', 'NewMaterials', 'Materials', 2)",
                        "INSERT INTO [PatchInfo] VALUES ('kBase', 'Bolts', 'Bolts', 2)");
                    // the later patch: merges over what the earlier one copied, deletes a row
                    CreatePatch(Path.Combine(folder, "a_later." + TestDatabase.Engine.GetDatabaseFileExtension()), 2, 2, 1,
                        "CREATE TABLE [ProfilesFix] ([Key] int PRIMARY KEY, [Name] text)",
                        "INSERT INTO [ProfilesFix] VALUES (2, 'merged'), (3, 'merged')",
                        "CREATE TABLE [ObsoleteMaterials] ([Key] int PRIMARY KEY, [Name] text)",
                        "INSERT INTO [ObsoleteMaterials] VALUES (2, 'S275')",
                        "INSERT INTO [PatchInfo] VALUES ('kBase', 'ProfilesFix', 'Profiles', 0)",
                        "INSERT INTO [PatchInfo] VALUES ('kBase', 'ObsoleteMaterials', 'Materials', 3)");

                    // Patch 2.1 must run before 2.2, even though its file name sorts after and its
                    // project version is higher.
                    DatabaseUpdater.Instance.PatchAllASDatabases();

                    // In order, option 1 replaces Profiles with 1 and 2 'copied', so the old 1 and
                    // 9 go. Option 0 then merges 2 and 3 'merged' over them by key. Run the other
                    // way round, the result would be only 1 and 2 'copied'.
                    Assert.Equal(new[] { "1=copied", "2=merged", "3=merged" }, Rows("Profiles"));
                    // The expected rows fit option 2 leaving the existing Materials as it is, so 7
                    // 'S355' never arrives, and option 3 deleting key 2.
                    Assert.Equal(new[] { "1=S235" }, Rows("Materials"));
                    // Option 2 creates Bolts, which kBase lacked, from the patch table.
                    Assert.Equal(new[] { "1=M12" }, Rows("Bolts"));
                }
                finally
                {
                    ASSettingsUtils.AdvanceSteelPatchPath = oldPatchPath;
                }
            }
        }

        [Fact]
        public void PatchVersion_OrdersByMajorMinorServicePackThenBuild()
        {
            // Both patches get the same project version from Patch, so the comparer's result here
            // rests on the PatchVersion.
            var comparer = new PatchDatabaseVersionComparer();
            PatchVersion v = Version(2, 1, 1, 1);

            Assert.True(Version(1, 9, 9, 9) < v);
            Assert.True(Version(2, 2, 0, 0) > v);
            Assert.True(Version(2, 1, 2, 0) > v);
            Assert.True(Version(2, 1, 1, 0) < v);
            Assert.True(comparer.Compare(Patch(Version(2, 1, 0, 9)), Patch(v)) < 0);
            Assert.True(comparer.Compare(Patch(Version(3, 0, 0, 0)), Patch(v)) > 0);

            // the commercial names take no part
            PatchVersion renamed = Version(2, 1, 1, 1);
            renamed.CommercialMajorVersion = "2026";
            renamed.CommercialMinorVersion = "R2";
            // Versions that differ only in commercial names compare equal, and neither operator
            // holds.
            Assert.Equal(0, comparer.Compare(Patch(renamed), Patch(v)));
            Assert.False(renamed < v || renamed > v);
        }

        [Fact]
        public void ProjectVersion_OrdersByNameRegardlessOfCaseThenVersion()
        {
            var v = new ProjectVersion { Name = "Steel", Version = 3 };

            // Names match regardless of case, so the versions 2 and 4 decide the order.
            Assert.True(new ProjectVersion { Name = "STEEL", Version = 2 } < v);
            Assert.True(new ProjectVersion { Name = "steel", Version = 4 } > v);
            Assert.Equal(0, ProjectVersion.Comparision(new ProjectVersion { Name = "STEEL", Version = 3 }, v));
            // another name orders by the name whatever the version
            Assert.True(new ProjectVersion { Name = "Concrete", Version = 9 } < v);
            Assert.True(new ProjectVersion { Name = "Timber", Version = 1 } > v);
        }

        private static PatchVersion Version(int major, int minor, int servicePack, int build)
        {
            // The service pack goes into CommercialSPNumber, and the commercial names stay unset.
            return new PatchVersion { MajorVersion = major, MinorVersion = minor, CommercialSPNumber = servicePack, BuildNumber = build };
        }

        private static PatchDatabase Patch(PatchVersion version)
        {
            return new PatchDatabase { PatchVersion = version, ProjVersion = new ProjectVersion { Name = "Steel", Version = 1 } };
        }

        /// <summary>
        /// Makes a blank database file at path holding one PatchVersion row and one ProjectVersion
        /// row plus an empty PatchInfo table, then runs the caller's statements. Service pack and
        /// build are fixed at 0 and 100, so patches made here differ only in major and minor.
        /// </summary>
        private static void CreatePatch(string path, int major, int minor, int projectVersion, params string[] sql)
        {
            IDatabase engine = TestDatabase.Engine;
            engine.CreateDatabaseFile(new DbFile(path), eDatabaseType.kBlank);
            var statements = new List<string>
            {
                "CREATE TABLE [PatchVersion] ([MajorVersion] int, [MinorVersion] int, [CommercialMajorVersion] text, [CommercialMinorVersion] text, [CommercialSPNumber] int, [BuildNumber] int)",
                string.Format("INSERT INTO [PatchVersion] VALUES ({0}, {1}, '2026', '', 0, 100)", major, minor),
                "CREATE TABLE [ProjectVersion] ([Name] text, [Version] int)",
                string.Format("INSERT INTO [ProjectVersion] VALUES ('Steel', {0})", projectVersion),
                "CREATE TABLE [PatchInfo] ([DSN] text, [SourceTable] text, [TargetTable] text, [UpdateOption] int)",
            };
            // The caller's statements run last because they insert into PatchInfo, which the
            // statements above create.
            statements.AddRange(sql);
            using (DbConnection connection = engine.CreateConnection(new DbFile(path)))
            {
                connection.Open();
                foreach (string statement in statements)
                {
                    using (DbCommand command = engine.CreateCommand(statement, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private static string[] Rows(string table)
        {
            System.Data.DataRow[] rows;
            DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT [Key], [Name] FROM [" + table + "] ORDER BY [Key]", out rows);
            // If GetTableValues leaves rows null, an empty array is used instead. Each row reads
            // as Key=Name.
            return (rows ?? new System.Data.DataRow[0]).Select(r => r[0] + "=" + r[1]).ToArray();
        }
    }
}
