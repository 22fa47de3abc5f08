/*
 * Builds small databases with older column layouts through TestDatabase, runs DatabaseUpdater on
 * them and reads the tables back to check each kind of migration step: added columns, columns
 * placed at an index, NOT NULL changes, rows split into item tables, renames and retypes, and row
 * edits. Each test also checks the versions that GetDatabaseVersion reads from the DbVersion
 * table, since these record how many steps of each table have run. The private helpers open their
 * own connection through DatabaseFactory, so they see what the updater wrote, and they return
 * columns and rows ordered by the first column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using ASRepository.Migration;
using Autodesk.AdvanceSteel.ASSettings;
using Xunit;

namespace ASRepository.Tests
{
    /// <summary>
    /// The updater on databases whose tables are laid out as the old databases had them
    /// </summary>
    public class MigrationTests
    {
        [Fact]
        public void UpdateDatabase_RunsTheStepsFromEachTablesVersionOnAndWritesDbVersion()
        {
            using (var test = new TestDatabase(eDatabase.kRules))
            {
                test.Execute("CREATE TABLE [DbVersion] ([TableName] varchar(255) NOT NULL PRIMARY KEY, [Version] int NOT NULL DEFAULT(0))");
                test.Execute("INSERT INTO [DbVersion] VALUES ('RULE_WallRail', 1), ('AutoConnectionProfiles', 1)");
                // at version 1: has the column of step 0, not that of step 1
                test.Execute("CREATE TABLE [RULE_WallRail] ([Key] int NOT NULL PRIMARY KEY, [HolePattern_Rotation] float)");
                test.Execute("INSERT INTO [RULE_WallRail] VALUES (1, 45)");
                // at its version already: left as it is
                test.Execute("CREATE TABLE [AutoConnectionProfiles] ([Key] int NOT NULL PRIMARY KEY, [Profile] varchar(50))");
                // not in DbVersion: version 0
                test.Execute("CREATE TABLE [HRLDefinition] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50))");
                test.Execute("INSERT INTO [HRLDefinition] VALUES (1, 'Stair')");
                // Before the update, the recorded versions lag behind the steps, so the database
                // reports that it is not up to date.
                Assert.False(DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).IsDatabaseUpToDate());

                DatabaseUpdater.Instance.UpdateDatabase(test.Db);

                DatabaseVersion version = DatabaseUpdater.Instance.GetDatabaseVersion(test.Db);
                // Only tables that exist get an entry. RULE_WallRail goes from 1 to 2 after one
                // more step, AutoConnectionProfiles keeps 1, and HRLDefinition goes from 0 to 1.
                Assert.Equal(new Dictionary<string, int> { { "RULE_WallRail", 2 }, { "AutoConnectionProfiles", 1 }, { "HRLDefinition", 1 } }, version.TableVersions);
                Assert.True(version.IsDatabaseUpToDate());
                // Step 0 is not run again, so HolePattern_Rotation appears once and keeps 45,
                // while RodBendRadius is added with 0.
                Assert.Equal(new[] { "Key", "HolePattern_Rotation", "RodBendRadius" }, ColumnNames(test.Db, "RULE_WallRail"));
                Assert.Equal(new object[] { 1, 45.0, 0.0 }, Rows(test.Db, "RULE_WallRail").Single().ItemArray);
                // At version 1, UsedForFiltering is not added; the at-index test below shows this
                // column being added from version 0.
                Assert.Equal(new[] { "Key", "Profile" }, ColumnNames(test.Db, "AutoConnectionProfiles"));
                // The added Version column of HRLDefinition reads back as the text "0", not a
                // number.
                Assert.Equal("0", Rows(test.Db, "HRLDefinition").Single()["Version"]);
                // A step for a table the database lacks, such as DetViewRequest, is skipped and
                // does not create that table.
                Assert.False(DatabaseAccess.DoesTableExistsNoCache(test.Db, "DetViewRequest"));
            }
        }

        [Fact]
        public void UpdateDatabasePath_UpdatesEachFileInTurnThroughCustomAndMakesDbVersion()
        {
            // as DatabaseMigration.MigrateMdb does for each file it converts
            using (var first = new TestDatabase(eDatabase.kDetails))
            using (var second = new TestDatabase(eDatabase.kRules))
            {
                first.Execute("CREATE TABLE [DetViewDimStrategyItems] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50))");
                first.Execute("INSERT INTO [DetViewDimStrategyItems] VALUES (1, 'Top'), (2, 'Side')");
                second.Execute("CREATE TABLE [HRLDefinition] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50))");
                second.Execute("INSERT INTO [HRLDefinition] VALUES (1, 'Stair')");
                // kCustom is cleared first, so the check below shows that updating by path points
                // kCustom at the file being updated and leaves it on the last one.
                TestDatabase.Engine.SetConnectionString(eDatabase.kCustom, string.Empty);

                // Both files go through the path overload, and the steps applied follow the tables
                // found in each file.
                DatabaseUpdater.Instance.UpdateDatabase(first.Path_);
                DatabaseUpdater.Instance.UpdateDatabase(second.Path_);

                Assert.Equal(second.Path_, TestDatabase.Engine.GetDatabasePath(eDatabase.kCustom));
                Assert.Equal(new[] { "Key", "Name", "HideDimensionPoint" }, ColumnNames(first.Db, "DetViewDimStrategyItems"));
                Assert.All(Rows(first.Db, "DetViewDimStrategyItems"), r => Assert.Equal(0, r["HideDimensionPoint"]));
                // A file without a DbVersion table gets one with exactly the TableName and Version
                // columns.
                Assert.Equal(new[] { "TableName", "Version" }, ColumnNames(first.Db, "DbVersion"));
                Assert.Equal(new Dictionary<string, int> { { "DetViewDimStrategyItems", 1 } }, DatabaseUpdater.Instance.GetDatabaseVersion(first.Db).TableVersions);
                Assert.Equal(new object[] { 1, "Stair", "0" }, Rows(second.Db, "HRLDefinition").Single().ItemArray);
                Assert.Equal(new Dictionary<string, int> { { "HRLDefinition", 1 } }, DatabaseUpdater.Instance.GetDatabaseVersion(second.Db).TableVersions);
            }
        }

        [Fact]
        public void UpdateAllASDatabases_UpdatesEachMigratedDatabaseAndLogsAFailureAndGoesOn()
        {
            // The log lives in the shared temp folder, so only the text written after the recorded
            // length is searched.
            string log = Path.Combine(Path.GetTempPath(), "DatabaseUpdater.log");
            long logLength = File.Exists(log) ? new FileInfo(log).Length : 0;
            using (var details = new TestDatabase(eDatabase.kDetails))
            using (var rules = new TestDatabase(eDatabase.kRules))
            using (var profiles = new TestDatabase(eDatabase.kProfiles))
            {
                // a half-done split: its item table is there already, so the step fails
                details.Execute("CREATE TABLE [DetObjQualifierSet] ([Key] int NOT NULL PRIMARY KEY, [Number of items] int, [ObjQualifier1] int, [ModelRole1] varchar(50), [Filter1] varchar(50))");
                details.Execute("CREATE TABLE [DetObjQualifierSetItem] ([Key] int NOT NULL PRIMARY KEY)");
                rules.Execute("CREATE TABLE [HRLDefinition] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50))");
                // a database that has no migrations
                profiles.Execute("CREATE TABLE [HRLDefinition] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50))");

                // One call updates every database. The failure in kDetails is logged, and the
                // other databases are still updated after it.
                DatabaseUpdater.Instance.UpdateAllASDatabases();

                // The logged failure names the item table that was already there.
                Assert.Contains("DetObjQualifierSetItem", File.ReadAllText(log).Substring((int)logLength));
                // The database whose step failed ends with no recorded table versions.
                Assert.Empty(DatabaseUpdater.Instance.GetDatabaseVersion(details.Db).TableVersions);
                Assert.Equal(new[] { "Key", "Name", "Version" }, ColumnNames(rules.Db, "HRLDefinition"));
                Assert.Equal(1, DatabaseUpdater.Instance.GetDatabaseVersion(rules.Db).TableVersions["HRLDefinition"]);
                // Under kProfiles the same HRLDefinition table gets no Version column and no
                // DbVersion table is made, so the steps depend on the database as well as on the
                // table name.
                Assert.Equal(new[] { "Key", "Name" }, ColumnNames(profiles.Db, "HRLDefinition"));
                Assert.False(DatabaseAccess.DoesTableExistsNoCache(profiles.Db, "DbVersion"));
            }
        }

        [Fact]
        public void AddColumnSteps_AddTheColumnsWithTheirValues()
        {
            using (var test = new TestDatabase(eDatabase.kRules))
            {
                // Each table starts at version 0 with one row, so each step is seen filling its
                // new columns in an existing row.
                foreach (string table in new[] { "DetViewDimStrategyItems", "DetViewRequest", "HRLDefinition", "RULE_Norvolio_Handrail", "RULE_WallRail", "RULE_ANZBridging_HoleDef", "RULE_Norvolio_PostType" })
                {
                    test.Execute("CREATE TABLE [" + table + "] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50))");
                    test.Execute("INSERT INTO [" + table + "] VALUES (1, 'Default')");
                }
                test.Execute("CREATE TABLE [AutoConnectionObjectsOrderForJoints] ([Key] int NOT NULL PRIMARY KEY, [Obj1] int, [Obj2] int, [Obj3] int)");
                test.Execute("INSERT INTO [AutoConnectionObjectsOrderForJoints] VALUES (1, 1, 2, 3)");

                DatabaseUpdater.Instance.UpdateDatabase(test.Db);

                // Added columns go after the existing ones and take their value in the existing
                // row, here 0.
                Assert.Equal(new object[] { 1, "Default", 0 }, Rows(test.Db, "DetViewDimStrategyItems").Single().ItemArray);
                Assert.Equal(new[] { "Key", "Name", "UsedForCutsAndCallouts", "CalloutTitleTemplate" }, ColumnNames(test.Db, "DetViewRequest"));
                // One step gives DetViewRequest two columns, a 0 and the text
                // CalloutViewTitleTemplate, and the table still ends at version 1.
                Assert.Equal(new object[] { 1, "Default", 0, "CalloutViewTitleTemplate" }, Rows(test.Db, "DetViewRequest").Single().ItemArray);
                Assert.Equal(new object[] { 1, 1, 2, 3, 0 }, Rows(test.Db, "AutoConnectionObjectsOrderForJoints").Single().ItemArray);
                Assert.Equal(new[] { "Key", "Name", "Version" }, ColumnNames(test.Db, "HRLDefinition"));
                Assert.Equal(new object[] { 1, "Default", "0" }, Rows(test.Db, "HRLDefinition").Single().ItemArray);
                Assert.Equal(new[] { "Key", "Name", "BoltTypeKP", "BoltSetNameKP", "BoltGradeKP", "BoltDiameterKP", "BoltTolKP", "RailInsertLength", "KPBoltFix" }, ColumnNames(test.Db, "RULE_Norvolio_Handrail"));
                // Seven columns arrive in one step with text and number values. KPBoltFix gets no
                // value and stays NULL.
                Assert.Equal(new object[] { 1, "Default", "AS 1111", "MuS", "4.6", 12.0, 10.0, 200.0, DBNull.Value }, Rows(test.Db, "RULE_Norvolio_Handrail").Single().ItemArray);
                Assert.Equal(new[] { "Key", "Name", "HolePattern_Rotation", "RodBendRadius" }, ColumnNames(test.Db, "RULE_WallRail"));
                // RULE_WallRail runs both of its steps from version 0, so it ends at version 2
                // with both new columns set to 0.
                Assert.Equal(new object[] { 1, "Default", 0.0, 0.0 }, Rows(test.Db, "RULE_WallRail").Single().ItemArray);
                Assert.Equal(new object[] { 1, "Default", 0 }, Rows(test.Db, "RULE_ANZBridging_HoleDef").Single().ItemArray);
                Assert.Equal(new[] { "Key", "Name", "ShapeAlignment" }, ColumnNames(test.Db, "RULE_ANZBridging_HoleDef"));
                Assert.Equal(new[] { "Key", "Name", "PostMass" }, ColumnNames(test.Db, "RULE_Norvolio_PostType"));
                Assert.Equal(new object[] { 1, "Default", 0.0 }, Rows(test.Db, "RULE_Norvolio_PostType").Single().ItemArray);
                Assert.Equal(new Dictionary<string, int>
                    {
                        { "DetViewDimStrategyItems", 1 }, { "AutoConnectionObjectsOrderForJoints", 1 }, { "DetViewRequest", 1 }, { "HRLDefinition", 1 },
                        { "RULE_Norvolio_Handrail", 1 }, { "RULE_WallRail", 2 }, { "RULE_ANZBridging_HoleDef", 1 }, { "RULE_Norvolio_PostType", 1 }
                    }, DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).TableVersions);
            }
        }

        [Fact]
        public void AddColumnAtIndexSteps_PutTheColumnsInPlaceAndKeepTheRows()
        {
            using (var test = new TestDatabase(eDatabase.kRules))
            {
                // ObjectSubKey3 is expected between ObjectSubKey1 and ObjectSubKey2, so the
                // existing values must move with their columns.
                test.Execute("CREATE TABLE [AutoConnectionInputObjectCondItems] ([Key] int NOT NULL PRIMARY KEY, [CondSet] int, [ObjectKey] int, [ObjectSubKey1] int, [ObjectSubKey2] int, [Condition] varchar(50))");
                test.Execute("INSERT INTO [AutoConnectionInputObjectCondItems] VALUES (1, 3, 10, 11, 12, 'Any')");
                test.Execute("CREATE TABLE [AutoConnectionProfiles] ([Key] int NOT NULL PRIMARY KEY, [Profile] varchar(50), [Section] varchar(50))");
                test.Execute("INSERT INTO [AutoConnectionProfiles] VALUES (1, 'HEA', '200'), (2, 'IPE', '300')");

                DatabaseUpdater.Instance.UpdateDatabase(test.Db);

                Assert.Equal(new[] { "Key", "CondSet", "ObjectKey", "ObjectSubKey1", "ObjectSubKey3", "ObjectSubKey2", "Condition" }, ColumnNames(test.Db, "AutoConnectionInputObjectCondItems"));
                // The row keeps 12 in ObjectSubKey2 after the insert, and the new column holds 0.
                Assert.Equal(new object[] { 1, 3, 10, 11, 0, 12, "Any" }, Rows(test.Db, "AutoConnectionInputObjectCondItems").Single().ItemArray);
                // Placing a column inside the table must keep Key as the primary key.
                Assert.True(Columns(test.Db, "AutoConnectionInputObjectCondItems")[0].IsKey);
                Assert.Equal(new[] { "Key", "Profile", "UsedForFiltering", "Section" }, ColumnNames(test.Db, "AutoConnectionProfiles"));
                // The second row is checked so that both rows are known to survive, with
                // UsedForFiltering set to 0 right after Profile.
                Assert.Equal(new object[] { 2, "IPE", 0, "300" }, Rows(test.Db, "AutoConnectionProfiles")[1].ItemArray);
                Assert.Equal(new Dictionary<string, int> { { "AutoConnectionInputObjectCondItems", 1 }, { "AutoConnectionProfiles", 1 } }, DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).TableVersions);
            }
        }

        [Fact]
        public void NotNullSteps_MakeTheBoolColumnsNotNullAndKeepTheRows()
        {
            using (var test = new TestDatabase(eDatabase.kDetails))
            {
                string[] linear = { "ArrangeGlobally", "ArrangeAbove", "GroupRelatedDimensions", "OneChainPerObjectInPoints1", "AllowCombine", "AutomaticallySeparate" };
                // The six boolean columns start as nullable bit columns, as in the old layout.
                test.Execute("CREATE TABLE [DetViewDimRequestLinear] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50), " + string.Join(", ", linear.Select(c => "[" + c + "] bit")) + ")");
                test.Execute("INSERT INTO [DetViewDimRequestLinear] VALUES (1, 'Chain', 1, 0, 1, 0, 1, 0)");
                test.Execute("CREATE TABLE [DetailStyleMapNew] ([Key] int NOT NULL PRIMARY KEY, [UseSinglepartStyleOfModelobject] bit, [UseMainpartStyleOfModelobject] bit, [Style] varchar(50))");
                test.Execute("INSERT INTO [DetailStyleMapNew] VALUES (1, 1, 0, 'Beam'), (2, 0, 1, 'Plate')");
                // step 0 adds a column, step 1 makes SystemByObject NOT NULL
                test.Execute("CREATE TABLE [DetObjAnnotationStrategy] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50), [SystemByObject] bit)");
                test.Execute("INSERT INTO [DetObjAnnotationStrategy] VALUES (1, 'Beam', 1), (2, 'Plate', 0)");

                DatabaseUpdater.Instance.UpdateDatabase(test.Db);

                List<ColumnInfo> columns = Columns(test.Db, "DetViewDimRequestLinear");
                Assert.Equal(new[] { "Key", "Name" }.Concat(linear), columns.Select(c => c.Name));
                // After the step, none of the six boolean columns allow NULL, and their values
                // come back as booleans.
                Assert.All(columns.Skip(2), c => Assert.False(c.AllowNull));
                Assert.Equal(new object[] { 1, "Chain", true, false, true, false, true, false }, Rows(test.Db, "DetViewDimRequestLinear").Single().ItemArray);
                columns = Columns(test.Db, "DetailStyleMapNew");
                // Key and both boolean columns are NOT NULL, while Style still allows NULL.
                Assert.Equal(new[] { false, false, false, true }, columns.Select(c => c.AllowNull));
                Assert.Equal(new object[] { 2, false, true, "Plate" }, Rows(test.Db, "DetailStyleMapNew")[1].ItemArray);
                columns = Columns(test.Db, "DetObjAnnotationStrategy");
                Assert.Equal(new[] { "Key", "Name", "SystemByObject", "AnnotationVisibilityStatus" }, columns.Select(c => c.Name));
                // AnnotationVisibilityStatus, added by step 0, allows NULL and holds 0.
                // SystemByObject, changed by step 1, does not allow NULL. The two steps give
                // version 2.
                Assert.Equal(new[] { false, true, false, true }, columns.Select(c => c.AllowNull));
                Assert.Equal(new[] { new object[] { 1, "Beam", true, 0 }, new object[] { 2, "Plate", false, 0 } }, Rows(test.Db, "DetObjAnnotationStrategy").Select(r => r.ItemArray));
                Assert.Equal(new Dictionary<string, int> { { "DetViewDimRequestLinear", 1 }, { "DetObjAnnotationStrategy", 2 }, { "DetailStyleMapNew", 1 } },
                    DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).TableVersions);
            }
        }

        [Fact]
        public void RowSplittingSteps_MoveTheNumberedColumnsIntoItemTables()
        {
            using (var test = new TestDatabase(eDatabase.kDetails))
            {
                test.Execute("CREATE TABLE [DetObjQualifierSet] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50), [Number of items] int, "
                    + "[ObjQualifier1] int, [ModelRole1] varchar(50), [Filter1] varchar(50), [ObjQualifier2] int, [ModelRole2] varchar(50), [Filter2] varchar(50))");
                // Set 1 holds two items and set 2 holds one. The NULLs in group 2 of set 2 lie
                // past its Number of items.
                test.Execute("INSERT INTO [DetObjQualifierSet] VALUES (1, 'Beams', 2, 5, 'Beam', NULL, 7, NULL, 'Main'), (2, 'Plates', 1, 9, 'Plate', 'All', NULL, NULL, NULL)");
                test.Execute("CREATE TABLE [DetailProcessScales] ([Key] int NOT NULL PRIMARY KEY, [Name] varchar(50), [Number of items] int, [Request1] float, [Request2] float, [Request3] float)");
                test.Execute("INSERT INTO [DetailProcessScales] VALUES (1, 'Small', 3, 10, 0, 25), (2, 'Large', 1, 50, NULL, NULL)");

                DatabaseUpdater.Instance.UpdateDatabase(test.Db);

                // The numbered columns and Number of items leave the set table, which keeps only
                // Key and Name.
                Assert.Equal(new[] { "Key", "Name" }, ColumnNames(test.Db, "DetObjQualifierSet"));
                Assert.Equal(new[] { "Key", "ObjQualifier", "ModelRole", "Filter", "IdDetObjQualifierSet" }, ColumnNames(test.Db, "DetObjQualifierSetItem"));
                // Items are numbered across all sets, from 1 to 3. IdDetObjQualifierSet holds the
                // Key of the set each item came from, and a NULL inside a taken group is kept.
                Assert.Equal(new[]
                    {
                        new object[] { 1, 5, "Beam", DBNull.Value, 1 },
                        new object[] { 2, 7, DBNull.Value, "Main", 1 },
                        new object[] { 3, 9, "Plate", "All", 2 },
                    }, Rows(test.Db, "DetObjQualifierSetItem").Select(r => r.ItemArray));
                Assert.Equal(new[] { "Key", "Name" }, ColumnNames(test.Db, "DetailProcessScales"));
                // Set 1 says 3 items, but only 10 and 25 appear, so its 0 value is not moved. Set
                // 2 gives 50 under key 3.
                Assert.Equal(new[]
                    {
                        new object[] { 1, 10.0, 1 },
                        new object[] { 2, 25.0, 1 },
                        new object[] { 3, 50.0, 2 },
                    }, Rows(test.Db, "DetailProcessScalesItem").Select(r => r.ItemArray));
                // The first column of the new item table is its primary key.
                Assert.True(Columns(test.Db, "DetailProcessScalesItem")[0].IsKey);
                Assert.Equal(new Dictionary<string, int> { { "DetObjQualifierSet", 1 }, { "DetailProcessScales", 1 } }, DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).TableVersions);
            }
        }

        [Fact]
        public void RulesDllSignedSteps_SetTechFromTheJointFilesAndMakeKeyThePrimaryKey()
        {
            // The joint path is global, so it is pointed at the test folder and restored in
            // finally.
            string jointPath = ASSettingsUtils.AdvanceSteelJointPath;
            using (var test = new TestDatabase(eDatabase.kRules))
            {
                try
                {
                    ASSettingsUtils.AdvanceSteelJointPath = test.Folder;
                    // Managed.dll is a copy of this test assembly, so it is a .NET assembly.
                    // Native.dll starts with MZ but is not one. Missing.dll is never written.
                    File.Copy(typeof(MigrationTests).Assembly.Location, Path.Combine(test.Folder, "Managed.dll"));
                    File.WriteAllText(Path.Combine(test.Folder, "Native.dll"), "MZ not a .NET assembly");
                    // its rows are written back through a data adapter: Key is unique
                    test.Execute("CREATE TABLE [RulesDllSigned] ([Key] int NOT NULL UNIQUE, [Name] varchar(50), [FileName X86] varchar(255), [FileName X64] varchar(255))");
                    test.Execute("INSERT INTO [RulesDllSigned] VALUES (1, 'A', 'Managed.dll', 'Managed64.dll'), (2, 'B', 'Native.dll', NULL), (3, 'C', 'Missing.dll', NULL), (4, 'D', NULL, NULL)");

                    DatabaseUpdater.Instance.UpdateDatabase(test.Db);
                }
                finally
                {
                    ASSettingsUtils.AdvanceSteelJointPath = jointPath;
                }

                List<ColumnInfo> columns = Columns(test.Db, "RulesDllSigned");
                // FileName X86 becomes FileName, FileName X64 is dropped, and Tech is placed
                // before FileName.
                Assert.Equal(new[] { "Key", "Name", "Tech", "FileName" }, columns.Select(c => c.Name));
                // Key turns from a unique column into the primary key and no longer allows NULL.
                Assert.True(columns[0].IsKey);
                Assert.False(columns[0].AllowNull);
                // Tech is 1 only for the .NET assembly. A native file, a missing file and a NULL
                // file name all give 0.
                Assert.Equal(new[]
                    {
                        new object[] { 1, "A", 1, "Managed.dll" },
                        new object[] { 2, "B", 0, "Native.dll" },
                        new object[] { 3, "C", 0, "Missing.dll" },
                        new object[] { 4, "D", 0, DBNull.Value },
                    }, Rows(test.Db, "RulesDllSigned").Select(r => r.ItemArray));
                // Two steps ran, so the table is at version 2.
                Assert.Equal(2, DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).TableVersions["RulesDllSigned"]);
            }
        }

        [Fact]
        public void RenameAndRetypeSteps_RenameTablesAndColumnsAndChangeTheirTypes()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                // SetBolts has a four-column composite primary key and ten further columns.
                test.Execute("CREATE TABLE [SetBolts] ([Standard] varchar(32) NOT NULL, [Material] varchar(16) NOT NULL, [Diameter] float NOT NULL, [Length] float NOT NULL, "
                    + "[Positionsnummer] varchar(20), [Teilbenennung] varchar(50), [Montagetyp] varchar(20), [Stueckgewicht (kg)] float, [AnzahlEcken] float, "
                    + "[AussendurchmesserKopf] float, [HoeheKopf] float, [Zusatztext] varchar(50), [Klemmlaenge (mm)] float, [Lochspiel] float, "
                    + "PRIMARY KEY ([Standard], [Material], [Diameter], [Length]))");
                test.Execute("INSERT INTO [SetBolts] VALUES ('ISO 4014', '8.8', 12, 40, 'P1', 'Bolt', 'M', 0.05, 6, 18, 7.5, '', 20, 1), "
                    + "('ISO 7412', '8.8', 16, 50, 'P2', 'Bolt', 'M', 0.1, 4, 24, 10, '', 25, 2), ('DIN 7990', '4.6', 16, 50, 'P3', 'Bolt', 'M', 0.1, NULL, 24, 10, '', 25, 2)");
                test.Execute("CREATE TABLE [XMLData] ([Key] int NOT NULL PRIMARY KEY, [Data] text)");
                test.Execute("INSERT INTO [XMLData] VALUES (1, '<Model/>')");
                test.Execute("CREATE TABLE [DetailFilenameSelector] ([Key] int NOT NULL PRIMARY KEY, [Prefix] varchar(32), [Suffix] varchar(32))");
                test.Execute("INSERT INTO [DetailFilenameSelector] VALUES (1, 'DWG-', '-A')");
                test.Execute("CREATE TABLE [DetViewArrangeStrategy] ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] varchar(50))");
                test.Execute("INSERT INTO [DetViewArrangeStrategy] VALUES (3, 'Left'), (7, 'Right')");
                // The key starts as AUTOINCREMENT so that the step removing it can be seen.
                Assert.True(Columns(test.Db, "DetViewArrangeStrategy")[0].AutoIncrement);

                DatabaseUpdater.Instance.UpdateDatabase(test.Db);

                List<ColumnInfo> columns = Columns(test.Db, "SetBolts");
                // Five of the ten non-key columns are dropped. Tracing the ISO 7412 row by value:
                // Teilbenennung becomes Name, Stueckgewicht (kg) becomes Weight(kg), AnzahlEcken
                // becomes NumberOfCorners, AussendurchmesserKopf becomes ScrewHeadOuterDiameter
                // and HoeheKopf becomes HeadHeight.
                Assert.Equal(new[] { "Standard", "Material", "Diameter", "Length", "Name", "Weight(kg)", "NumberOfCorners", "ScrewHeadOuterDiameter", "HeadHeight" }, columns.Select(c => c.Name));
                Assert.Equal(new[] { true, true, true, true, false, false, false, false, false }, columns.Select(c => c.IsKey));
                Assert.Equal(typeof(int).ToString(), columns[6].DataType);
                // NumberOfCorners is now an int. Rows order by Standard, so the NULL of DIN 7990
                // comes first as 0, then 6 and 4.
                Assert.Equal(new object[] { 0, 6, 4 }, Rows(test.Db, "SetBolts").Select(r => r["NumberOfCorners"]));
                Assert.Equal(new object[] { "ISO 7412", "8.8", 16.0, 50.0, "Bolt", 0.1, 4, 24.0, 10.0 }, Rows(test.Db, "SetBolts")[2].ItemArray);

                // The rename changes only letter case: XmlData is listed and XMLData is not.
                Assert.Contains("XmlData", TableNames(test.Db));
                Assert.DoesNotContain("XMLData", TableNames(test.Db));
                Assert.Equal(new object[] { 1, "<Model/>" }, Rows(test.Db, "XmlData").Single().ItemArray);

                // Prefix is widened from 32 to 128, and its value is kept.
                Assert.Equal(128, Columns(test.Db, "DetailFilenameSelector")[1].MaxLength);
                Assert.Equal(new object[] { 1, "DWG-", "-A" }, Rows(test.Db, "DetailFilenameSelector").Single().ItemArray);

                columns = Columns(test.Db, "DetViewArrangeStrategy");
                Assert.False(columns[0].AutoIncrement);
                Assert.True(columns[0].IsKey);
                // The old keys 3 and 7 survive without AUTOINCREMENT. Convert.ToInt32 keeps the
                // check independent of the integer type the column reads back as.
                Assert.Equal(new[] { 3, 7 }, Rows(test.Db, "DetViewArrangeStrategy").Select(r => Convert.ToInt32(r["Key"])));

                // DbVersion keeps the old name XMLData as the entry for the renamed table.
                Assert.Equal(new Dictionary<string, int> { { "DetViewArrangeStrategy", 1 }, { "SetBolts", 1 }, { "XMLData", 1 }, { "DetailFilenameSelector", 1 } },
                    DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).TableVersions);
            }
        }

        [Fact]
        public void RowEditingSteps_JoinTheAnnotationContentsAndDropTheGeneratedExplodeRows()
        {
            using (var test = new TestDatabase(eDatabase.kDetails))
            {
                string contents = "[AnnotationTypeContentsFirst] varchar(50), [AnnotationTypeContents2] varchar(50), [AnnotationTypeContents3] varchar(50), [AnnotationTypeContents4] varchar(50), "
                    + "[AnnotationTypeContents5] varchar(50), [AnnotationTypeContents6] varchar(50), [AnnotationTypeContentsLast] varchar(50)";
                test.Execute("CREATE TABLE [DetAnnotationType] ([Key] int NOT NULL PRIMARY KEY, [RunName] varchar(50), [Category] int, [Visible] bit, " + contents + ")");
                // Row 1 mixes values with '-', an empty string and NULL. Row 2 has only '-' and
                // NULL.
                test.Execute("INSERT INTO [DetAnnotationType] VALUES (1, 'Pos', 1, 1, 'A', '-', 'B', '', 'C', NULL, 'D'), (2, 'None', 1, 1, '-', '-', NULL, NULL, NULL, NULL, '-')");
                test.Execute("CREATE TABLE [DetManualAnnotationType] ([Key] int NOT NULL PRIMARY KEY, [RunName] varchar(50), [Category] int, [Visible] bit, [Style] int, " + contents + ")");
                test.Execute("INSERT INTO [DetManualAnnotationType] VALUES (1, 'Note', 2, 1, 3, '%Name', ' ', '%Length', '-', NULL, NULL, 'mm')");
                test.Execute("CREATE TABLE [ExplodeObjectsTo] ([Key] varchar(50) NOT NULL PRIMARY KEY, [RunName] varchar(50), [Value] int)");
                test.Execute("INSERT INTO [ExplodeObjectsTo] VALUES ('_1', 'Generated', 1), ('_23', 'Generated', 2), ('_x', 'Kept', 3), ('Beam', 'Kept', 4), ('A_1', 'Kept', 5)");

                DatabaseUpdater.Instance.UpdateDatabase(test.Db);

                Assert.Equal(new[] { "Key", "RunName", "Category", "Visible", "Content" }, ColumnNames(test.Db, "DetAnnotationType"));
                // The seven parts are joined into one Content column. '-', empty and NULL parts
                // are left out, giving ABCD, and a row with nothing else keeps a single '-'.
                Assert.Equal(new object[] { "ABCD", "-" }, Rows(test.Db, "DetAnnotationType").Select(r => r["Content"]));
                Assert.Equal(new[] { "Key", "RunName", "Category", "Visible", "Style", "Content" }, ColumnNames(test.Db, "DetManualAnnotationType"));
                // A space part is kept and '-' is dropped, so '%Name', ' ', '%Length', '-' and
                // 'mm' give '%Name %Lengthmm'.
                Assert.Equal("%Name %Lengthmm", Rows(test.Db, "DetManualAnnotationType").Single()["Content"]);
                // Rows whose key is an underscore followed by digits (_1, _23) are deleted. _x,
                // Beam and A_1 stay, listed in text order of the key.
                Assert.Equal(new[] { "A_1", "Beam", "_x" }, Rows(test.Db, "ExplodeObjectsTo").Select(r => r["Key"]));
                Assert.Equal(new Dictionary<string, int> { { "DetAnnotationType", 1 }, { "DetManualAnnotationType", 1 }, { "ExplodeObjectsTo", 1 } },
                    DatabaseUpdater.Instance.GetDatabaseVersion(test.Db).TableVersions);
            }
        }

        /// <summary>
        /// Opens a separate connection to the given database and lists its columns with their key,
        /// null, type, length and autoincrement data.
        /// </summary>
        private static List<ColumnInfo> Columns(eDatabase db, string table)
        {
            IDatabase engine = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = engine.CreateConnection(db))
            {
                connection.Open();
                return DatabaseAccess.GetTableColumnsInfo(engine, connection, table).ToList();
            }
        }

        private static IEnumerable<string> ColumnNames(eDatabase db, string table)
        {
            return Columns(db, table).Select(c => c.Name);
        }

        /// <summary>
        /// Fills a DataTable with every row ordered by the first column, so the row positions the
        /// tests index into are fixed.
        /// </summary>
        private static DataRow[] Rows(eDatabase db, string table)
        {
            IDatabase engine = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = engine.CreateConnection(db))
            using (DbDataAdapter adapter = engine.CreateDataAdapter("SELECT * FROM [" + table + "] ORDER BY 1", connection))
            {
                var rows = new DataTable();
                adapter.Fill(rows);
                return rows.Select();
            }
        }

        /// <summary>
        /// Reads the table names from sqlite_master, where a rename that only changes case shows in
        /// the stored name.
        /// </summary>
        private static List<string> TableNames(eDatabase db)
        {
            DataRow[] rows;
            DatabaseAccess.GetTableValues(db, "SELECT name FROM sqlite_master WHERE type = 'table'", out rows);
            return rows.Select(r => (string)r[0]).ToList();
        }
    }
}
