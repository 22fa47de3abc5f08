/*
 * Exercises the SQLite engine and the table API built on it, one behaviour per test. Each test
 * opens one or two TestDatabase scopes for the eDatabase values it uses, builds its tables with
 * raw SQL through TestDatabase.Execute, calls the API under test, and checks the outcome, mostly
 * through fresh connections opened by Scalar and ColumnsOf. Some tests write behind the API on
 * purpose, to show where DatabaseAccess answers from its table cache and which API writes drop
 * that cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using ASRepository.Migration;
using Xunit;

namespace ASRepository.Tests
{
    /// <summary>
    /// The SQLite engine (IDatabase) and the table API on it (DatabaseAccess, MigrationUtils)
    /// </summary>
    public class EngineTests
    {
        private static IDatabase Engine => TestDatabase.Engine;

        /// <summary>
        /// DataType is the CLR full name, such as System.Int32, which is the form the engine maps
        /// to SQL types. The default length of 50 turns a string column into varchar(50).
        /// </summary>
        private static ColumnInfo Column(string name, Type type, object value = null, bool isKey = false, int maxLength = 50)
        {
            return new ColumnInfo { Name = name, DataType = type.ToString(), Value = value, IsKey = isKey, MaxLength = maxLength };
        }

        /// <summary>
        /// Each call opens its own connection and goes through the engine's CreateCommand, so N''
        /// literals are rewritten here as well. COUNT and SUM come back as Int64, which is why the
        /// expected counts are written 2L, 0L and so on.
        /// </summary>
        private static object Scalar(eDatabase db, string sql)
        {
            using (DbConnection connection = Engine.CreateConnection(db))
            {
                connection.Open();
                using (DbCommand command = Engine.CreateCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        private static List<ColumnInfo> ColumnsOf(eDatabase db, string table)
        {
            using (DbConnection connection = Engine.CreateConnection(db))
            {
                connection.Open();
                // ToList reads every column before the connection is disposed.
                return DatabaseAccess.GetTableColumnsInfo(Engine, connection, table).ToList();
            }
        }

        private static string Names(IEnumerable<ColumnInfo> columns)
        {
            return string.Join(",", columns.Select(c => c.Name));
        }

        [Fact]
        public void Engine_CreatesAFile_PointsADatabaseAtIt_TestsAndDetachesIt()
        {
            using (var test = new TestDatabase(eDatabase.kCustom))
            {
                // The factory hands back the same engine object that the tests use, so connection
                // strings set through either one are shared.
                Assert.Same(Engine, DatabaseFactory.CreateDatabase());
                Assert.Equal("db", Engine.GetDatabaseFileExtension());
                Assert.Equal("db-journal", Engine.GetDatabaseLogFileExtension());
                Assert.True(Engine.CheckDbEngine());

                string path = Path.Combine(test.Folder, "other." + Engine.GetDatabaseFileExtension());
                Assert.Equal(0, Engine.CreateDatabaseFile(new DbFile(path), eDatabaseType.kBlank));
                Assert.True(File.Exists(path));
                Engine.SetConnection(eDatabase.kCustom, new DbFile(path));
                Assert.Equal(path, Engine.GetDatabasePath(eDatabase.kCustom));
                // kNotSpecified was never set in this test, so its path reads as empty.
                Assert.Equal("", Engine.GetDatabasePath(eDatabase.kNotSpecified));

                string message = null;
                Assert.Equal(0, Engine.TestConnection(eDatabase.kCustom, ref message));
                string missing = Path.Combine(test.Folder, "missing.db");
                // Pointing the database at a file that does not exist makes the test fail with a
                // message, and the file is not created as a side effect.
                Engine.SetConnection(eDatabase.kCustom, new DbFile(missing));
                Assert.NotEqual(0, Engine.TestConnection(eDatabase.kCustom, ref message));
                Assert.False(string.IsNullOrEmpty(message));
                Assert.False(File.Exists(missing));

                // the connection string read back points the database at the same file
                Engine.SetConnection(eDatabase.kCustom, new DbFile(path));
                // Writing back the connection string that was just read must point at the same
                // path again.
                Engine.SetConnectionString(eDatabase.kCustom, Engine.GetConnectionString(eDatabase.kCustom));
                Assert.Equal(path, Engine.GetDatabasePath(eDatabase.kCustom));

                using (DbConnection connection = Engine.CreateConnection(new DbFile(path)))
                {
                    connection.Open();
                    // The default N'it''s' only works because of the rewrite, and the insert below
                    // leaves B out, so that row takes the default it's.
                    using (DbCommand command = Engine.CreateCommand("CREATE TABLE [T] ([A] int, [B] varchar(10) DEFAULT N'it''s')", connection))
                    {
                        command.ExecuteNonQuery();
                    }
                    using (DbCommand insert = Engine.CreateCommand())
                    {
                        insert.Connection = connection;
                        insert.CommandText = "INSERT INTO [T] ([A]) VALUES (@a)";
                        insert.Parameters.Add(Engine.CreateParameter("@a", 1));
                        insert.ExecuteNonQuery();
                    }

                    var table = new DataTable();
                    using (DbDataAdapter adapter = Engine.CreateDataAdapter("SELECT * FROM [T]", connection))
                    using (DbCommandBuilder builder = Engine.CreateCommandBuilder(adapter))
                    {
                        adapter.Fill(table);
                        // The command builder writes the INSERT for the added row (2, y). After
                        // the update, both rows match the IN list, giving 2.
                        table.Rows.Add(2, "y");
                        adapter.InsertCommand = builder.GetInsertCommand();
                        adapter.Update(table);
                    }
                    Assert.Equal("[T]", Engine.CreateCommandBuilder().QuoteIdentifier("T"));
                    Assert.Equal(2L, Scalar(eDatabase.kCustom, "SELECT COUNT(*) FROM [T] WHERE [B] IN ('it''s', 'y')"));
                    Assert.NotNull(Engine.CreateDataAdapter());
                }

                // Detaching clears the pools, which lets the delete succeed.
                Assert.Equal(0, Engine.DetachDatabase(eDatabase.kCustom));
                File.Delete(path);
                Assert.False(File.Exists(path));
            }
        }

        [Fact]
        public void MigrationUtils_CreatesRenamesAndCopiesTables_AndChangesColumns()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                var migration = new MigrationUtils(eDatabase.kBase);
                migration.CreateTable("XMLData", new[] { Column("Key", typeof(int), isKey: true), Column("Name", typeof(string)) }, true);
                test.Execute("INSERT INTO [XMLData] VALUES (1, 'abc')");
                // The row was stored as abc but is found with ABC, because string columns compare
                // regardless of case.
                Assert.Equal(1L, Scalar(eDatabase.kBase, "SELECT COUNT(*) FROM [XMLData] WHERE [Name] = 'ABC'"));

                migration.RenameTable("XMLData", "XmlData");
                // After the case-only rename, one table remains, named XmlData; the temporary name
                // does not survive.
                Assert.Equal("XmlData", Scalar(eDatabase.kBase, "SELECT name FROM sqlite_master WHERE type = 'table'"));

                Assert.True(migration.AddColumn("XmlData", Column("Size", typeof(int), 5)));
                // The column is placed at position 1, after Key. The existing row gets the default
                // plate, as the assert after the listing shows.
                Assert.True(migration.AddColumn("XmlData", Column("Kind", typeof(string), "plate"), 1));
                // Adding a column that already exists returns false and changes nothing.
                Assert.False(migration.AddColumn("XmlData", Column("Size", typeof(int))));
                Assert.Equal("Key,Kind,Name,Size", Names(ColumnsOf(eDatabase.kBase, "XmlData")));
                Assert.Equal("plate", Scalar(eDatabase.kBase, "SELECT [Kind] FROM [XmlData]"));
                migration.RenameColumn("XmlData", "Size", "Length");
                migration.ModifyColumn("XmlData", "Name", Column("Label", typeof(string), maxLength: 80));
                migration.RemoveColumn("XmlData", "Kind");

                List<ColumnInfo> columns = ColumnsOf(eDatabase.kBase, "XmlData");
                Assert.Equal("Key,Label,Length", Names(columns));
                Assert.Equal(new[] { "System.Int32", "System.String", "System.Int32" }, columns.Select(c => c.DataType));
                Assert.Equal(80, columns[1].MaxLength);
                // The single row survives the rename, the rebuild that turns Name into varchar(80)
                // Label, and the removal of Kind, giving 1, abc and 5.
                Assert.Equal(new object[] { 1, "abc", 5 }, new[] { "Key", "Label", "Length" }.Select(c => Scalar(eDatabase.kBase, "SELECT [" + c + "] FROM [XmlData]")));

                // The schema-only copy must give the same column definitions and no rows.
                Engine.CopyTable(eDatabase.kBase, "XmlData", "XmlCopy", true);
                List<ColumnInfo> copied = ColumnsOf(eDatabase.kBase, "XmlCopy");
                Assert.Equal(columns.Select(c => c.GetFormatedString(Engine)), copied.Select(c => c.GetFormatedString(Engine)));
                Assert.Equal(0L, Scalar(eDatabase.kBase, "SELECT COUNT(*) FROM [XmlCopy]"));

                using (DbConnection connection = Engine.CreateConnection(eDatabase.kBase))
                {
                    connection.Open();
                    Engine.AddPrimaryKey(connection, "XmlCopy", new[] { "Key", "Label" });
                }
                // Key and Label become keys and Length does not, since AddPrimaryKey replaces the
                // whole key.
                Assert.Equal(new[] { true, true, false }, ColumnsOf(eDatabase.kBase, "XmlCopy").Select(c => c.IsKey));

                // an auto-increment key that becomes part of a larger key
                test.Execute("CREATE TABLE [Counters] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] text)");
                test.Execute("INSERT INTO [Counters] ([Name]) VALUES ('first')");
                using (DbConnection connection = Engine.CreateConnection(eDatabase.kBase))
                {
                    connection.Open();
                    // Id is an auto-increment key and Name is not auto-increment, so the rebuilt
                    // table writes Id as a plain column and uses a two-column key. The row keeps
                    // Id 1, giving 1 first.
                    Engine.AddPrimaryKey(connection, "Counters", new[] { "Id", "Name" });
                }
                Assert.Equal(new[] { true, true }, ColumnsOf(eDatabase.kBase, "Counters").Select(c => c.IsKey));
                Assert.Equal("1 first", Scalar(eDatabase.kBase, "SELECT [Id] || ' ' || [Name] FROM [Counters]"));
            }
        }

        [Fact]
        public void Lookup_FindsTablesAndColumns_AndForgetsThemOnReset()
        {
            using (var test = new TestDatabase(eDatabase.kCustom))
            {
                test.Execute("CREATE TABLE [Lookup_Zeta] ([Key] int, [RunName] varchar(50), [Weight] float)");
                test.Execute("CREATE TABLE [Lookup_Alpha] ([Key] int)");

                // Table lookup ignores case: lookup_zeta finds Lookup_Zeta.
                Assert.True(DatabaseAccess.DoesTableExists(eDatabase.kCustom, "lookup_zeta"));
                Assert.False(DatabaseAccess.DoesTableExists(eDatabase.kCustom, "Lookup_Beta"));
                eDatabase found;
                // This overload reports which configured database holds the table, here kCustom.
                Assert.True(DatabaseAccess.DoesTableExists("Lookup_Alpha", out found));
                Assert.Equal(eDatabase.kCustom, found);
                Assert.True(DatabaseAccess.DoesTableExistsNoCache(eDatabase.kCustom, "Lookup_Alpha"));
                Assert.True(DatabaseAccess.DoesColumnExists(eDatabase.kCustom, "Lookup_Zeta", "RunName"));
                Assert.False(DatabaseAccess.DoesColumnExists(eDatabase.kCustom, "Lookup_Zeta", "Name"));

                string[] names;
                Assert.True(DatabaseAccess.GetTablesNamesUnsorted(eDatabase.kCustom, out names));
                // The unsorted list follows creation order (Zeta, then Alpha); GetTablesNames
                // sorts it to Alpha, Zeta.
                Assert.Equal(new[] { "Lookup_Zeta", "Lookup_Alpha" }, names);
                Assert.True(DatabaseAccess.GetTablesNames(eDatabase.kCustom, out names));
                Assert.Equal(new[] { "Lookup_Alpha", "Lookup_Zeta" }, names);

                DataRow[] structure;
                Assert.True(DatabaseAccess.GetTableStructure(eDatabase.kCustom, "Lookup_Zeta", out structure));
                Assert.Equal(new[] { "Key", "RunName", "Weight" }, structure.Select(r => r["COLUMN_NAME"].ToString()));
                List<ColumnInfo> columns = ColumnsOf(eDatabase.kCustom, "Lookup_Zeta");
                // The declared types map back to CLR types (int to Int32, varchar to String, float
                // to Double), and varchar(50) gives a MaxLength of 50.
                Assert.Equal(new[] { "System.Int32", "System.String", "System.Double" }, columns.Select(c => c.DataType));
                Assert.Equal(50, columns[1].MaxLength);

                // the table list is cached: a table dropped behind its back is still there until the cache is reset
                test.Execute("DROP TABLE [Lookup_Zeta]");
                // Dropped by raw SQL, the table is still reported from the cache until resetCache;
                // the lookup that skips the cache agrees once the cache is reset.
                Assert.True(DatabaseAccess.DoesTableExists(eDatabase.kCustom, "Lookup_Zeta"));
                DatabaseAccess.resetCache(eDatabase.kCustom);
                Assert.False(DatabaseAccess.DoesTableExists(eDatabase.kCustom, "Lookup_Zeta"));
                Assert.False(DatabaseAccess.DoesTableExistsNoCache(eDatabase.kCustom, "Lookup_Zeta"));
            }
        }

        [Fact]
        public void Records_AreInsertedReadUpdatedAndDeletedByColumnInfo()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                // The test expects false for this CREATE TABLE and true for the UPDATE further
                // down, which changes one row.
                Assert.False(DatabaseAccess.ExecuteSQLStatement(eDatabase.kBase, "CREATE TABLE [Bolts] ([Key] int, [Grade] varchar(20), [Length] float)"));
                var key = new List<ColumnInfo> { Column("Key", typeof(int), 7) };

                Assert.True(DatabaseAccess.InsertRecord(eDatabase.kBase, "Bolts", new List<ColumnInfo> { Column("Key", typeof(int), 7), Column("Grade", typeof(string), "8.8"), Column("Length", typeof(double), 40.5) }));
                Assert.True(DatabaseAccess.UpdateRecord(eDatabase.kBase, "Bolts", key, new List<ColumnInfo> { Column("Grade", typeof(string), "10.9") }));
                Assert.True(DatabaseAccess.ExecuteSQLStatement(eDatabase.kBase, "UPDATE [Bolts] SET [Length] = 50"));

                var read = new List<ColumnInfo> { Column("Grade", typeof(string)), Column("Length", typeof(double)) };
                // ReadRecord fills the Value of each ColumnInfo in read for the row where Key is
                // 7.
                Assert.True(DatabaseAccess.ReadRecord(eDatabase.kBase, "Bolts", key, ref read));
                Assert.Equal(new object[] { "10.9", 50.0 }, read.Select(c => c.Value));

                // No row has key 8, so the delete reports false; after the real delete, reading
                // key 7 fails too.
                Assert.False(DatabaseAccess.DeleteRecord(eDatabase.kBase, "Bolts", new List<ColumnInfo> { Column("Key", typeof(int), 8) }));
                Assert.True(DatabaseAccess.DeleteRecord(eDatabase.kBase, "Bolts", key));
                Assert.False(DatabaseAccess.ReadRecord(eDatabase.kBase, "Bolts", key, ref read));
            }
        }

        [Fact]
        public void KeyedTable_AppendsALine_SetsAValue_FindsItByRunnameAndDeletesIt()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Grades] ([Key] int, [RunName] varchar(50), [Strength] int)");
                test.Execute("INSERT INTO [Grades] VALUES (2, 'S235', 235)");

                object key = null;
                Assert.True(DatabaseAccess.AppendNewLine(eDatabase.kBase, "Grades", ref key, false));
                // The only existing key is 2, and the appended line gets 3.
                Assert.Equal(3, key);
                // Column index 1 is RunName and index 2 is Strength. A value with a quote, Fe'360,
                // is stored and found intact.
                Assert.True(DatabaseAccess.SetTableColumnValue(eDatabase.kBase, "Grades", "Key", key.ToString(), 1, "Fe'360"));
                Assert.True(DatabaseAccess.SetTableColumnValue(eDatabase.kBase, "Grades", "Key", key.ToString(), 2, 360));

                object foundKey;
                Assert.True(DatabaseAccess.GetKeyAtRunname(eDatabase.kBase, "Grades", "Fe'360", out foundKey));
                Assert.Equal(3, foundKey);
                string runName;
                Assert.True(DatabaseAccess.GetRunnameAtKey(eDatabase.kBase, "Grades", key, out runName));
                Assert.Equal("Fe'360", runName);
                Assert.Equal(360, Scalar(eDatabase.kBase, "SELECT [Strength] FROM [Grades] WHERE [Key] = 3"));

                Assert.True(DatabaseAccess.DeleteLine(eDatabase.kBase, "Grades", key));
                Assert.False(DatabaseAccess.GetKeyAtRunname(eDatabase.kBase, "Grades", "Fe'360", out foundKey));
                // Only the S235 line is left after the delete.
                Assert.Equal(1L, Scalar(eDatabase.kBase, "SELECT COUNT(*) FROM [Grades]"));

                // the defaults of a new line: the time of day, the date and time now, NULL for a type without one
                test.Execute("CREATE TABLE [Shifts] ([Key] int, [Start] time, [Made] datetime, [Code] nchar(4))");
                key = null;
                Assert.True(DatabaseAccess.AppendNewLine(eDatabase.kBase, "Shifts", ref key, false));
                // Start is filled as hh:mm:ss, eight characters matching __:__:__. Code, an nchar
                // column, stays NULL.
                Assert.Equal(1L, Scalar(eDatabase.kBase, "SELECT COUNT(*) FROM [Shifts] WHERE [Start] LIKE '__:__:__' AND [Code] IS NULL"));
                // Made must be within two minutes after now, so it holds the current date and
                // time.
                Assert.InRange((DateTime.Now - (DateTime)Scalar(eDatabase.kBase, "SELECT [Made] FROM [Shifts]")).TotalMinutes, 0, 2);
            }
        }

        [Fact]
        public void ValueQueries_ReadRowsColumnsAndSingleValues()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Plates] ([Key] int, [RunName] varchar(50), [Thickness] int)");
                test.Execute("INSERT INTO [Plates] VALUES (1, 'P10', 10), (2, 'P12', 12), (3, 'P15', 15)");

                DataRow[] rows;
                // Thickness above 10 keeps P12 and P15, in key order.
                Assert.True(DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT [RunName] FROM [Plates] WHERE [Thickness] > 10 ORDER BY [Key]", out rows));
                Assert.Equal(new[] { "P12", "P15" }, rows.Select(r => r[0]));
                // A query with no rows returns false.
                Assert.False(DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT * FROM [Plates] WHERE [Key] = 9", out rows));

                Assert.True(DatabaseAccess.GetTableValuesByCondition(eDatabase.kBase, "Thickness", "Plates", new Dictionary<string, List<object>> { { "RunName", new List<object> { "P12" } } }, out rows));
                // The only row with RunName P12 has a Thickness of 12.
                Assert.Equal(12, Assert.Single(rows)[0]);

                object value;
                Assert.True(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Plates", "RunName", "P15", 2, out value));
                // This finds the row whose RunName is P15 and returns its column 2, Thickness,
                // which is 15.
                Assert.Equal(15, value);
                Assert.False(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Plates", "Key", 9, 2, out value));

                object[] values;
                // This takes column 1, RunName, from the rows with Thickness below 15: P10 and
                // P12. The order argument is null here.
                Assert.True(DatabaseAccess.GetColumnValues(eDatabase.kBase, "Plates", "[Thickness] < 15", null, 1, out values));
                Assert.Equal(new object[] { "P10", "P12" }, values);
                Assert.False(DatabaseAccess.GetColumnValues(eDatabase.kBase, "Plates", "[Thickness] > 20", null, 1, out values));
                Assert.True(DatabaseAccess.GetColumnValues(eDatabase.kBase, "Plates", "[Thickness] > 10", "[Thickness] DESC", 1, out values));
                // With the order [Thickness] DESC, P15 comes before P12.
                Assert.Equal(new object[] { "P15", "P12" }, values);
            }
        }

        [Fact]
        public void CopyTable_CopyContents_ReadColumnsAndDrop_InOneDatabase()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Nuts] ([Key] int, [RunName] varchar(50), [Size] int)");
                test.Execute("INSERT INTO [Nuts] VALUES (1, 'M12', 12), (2, 'M16', 16)");

                DatabaseAccess.CopyTable(eDatabase.kBase, "Nuts", "NutsCopy", false);
                Assert.Equal("Key,RunName,Size", Names(ColumnsOf(eDatabase.kBase, "NutsCopy")));

                using (DbConnection connection = Engine.CreateConnection(eDatabase.kBase))
                {
                    connection.Open();
                    DataTable copy = DatabaseAccess.GetTableFromColumns(Engine, connection, "NutsCopy", new[] { "Size", "RunName" });
                    // The columns come back in the order asked for, Size before RunName, not in
                    // table order.
                    Assert.Equal(new[] { "Size", "RunName" }, copy.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                    Assert.Equal(new object[] { 12, "M12", 16, "M16" }, copy.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));

                    test.Execute("CREATE TABLE [Sizes] ([Name] varchar(50), [Diameter] int)");
                    DatabaseAccess.CopyTableContents(Engine, connection, "Nuts", "Sizes", new Dictionary<string, string> { { "RunName", "Name" }, { "Size", "Diameter" } });
                    // The map copies RunName into Name and Size into Diameter, and 12 + 16 gives
                    // 28.
                    Assert.Equal(28L, Scalar(eDatabase.kBase, "SELECT SUM([Diameter]) FROM [Sizes] WHERE [Name] LIKE 'M%'"));
                    DatabaseAccess.CopyTableContents(Engine, connection, "Nuts", "NutsCopy", null);
                    // With a null map every column is copied, adding the two rows of Nuts to the
                    // two already in NutsCopy, which makes 4.
                    Assert.Equal(4L, Scalar(eDatabase.kBase, "SELECT COUNT(*) FROM [NutsCopy]"));

                    DatabaseAccess.DropTable(Engine, connection, "NutsCopy");
                }
                // The table is checked past the cache, so this shows the table is really gone.
                Assert.False(DatabaseAccess.DoesTableExistsNoCache(eDatabase.kBase, "NutsCopy"));
            }
        }

        [Fact]
        public void TableCache_IsDroppedAfterAWrite()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Coats] ([Key] int, [RunName] varchar(50))");
                test.Execute("INSERT INTO [Coats] VALUES (1, 'Red')");
                object value;
                // This first read loads the table into the cache.
                Assert.True(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Coats", "Key", 1, 1, out value));

                // a write behind the API is not seen: the table is read from the cache
                test.Execute("UPDATE [Coats] SET [RunName] = 'Blue'");
                Assert.True(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Coats", "Key", 1, 1, out value));
                Assert.Equal("Red", value);

                // A write through UpdateRecord drops the cache, so the next read sees Green.
                Assert.True(DatabaseAccess.UpdateRecord(eDatabase.kBase, "Coats", new List<ColumnInfo> { Column("Key", typeof(int), 1) }, new List<ColumnInfo> { Column("RunName", typeof(string), "Green") }));
                Assert.True(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Coats", "Key", 1, 1, out value));
                Assert.Equal("Green", value);

                Assert.True(DatabaseAccess.SetTableColumnValue(eDatabase.kBase, "Coats", "Key", "1", 1, "Lacquer"));
                Assert.True(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Coats", "Key", 1, 1, out value));
                Assert.Equal("Lacquer", value);

                object key = null;
                // AppendNewLine drops the cache too: the new key 2 is read back along with 1. The
                // empty condition selects every row.
                Assert.True(DatabaseAccess.AppendNewLine(eDatabase.kBase, "Coats", ref key, false));
                object[] values;
                Assert.True(DatabaseAccess.GetColumnValues(eDatabase.kBase, "Coats", "", null, 0, out values));
                Assert.Equal(new object[] { 1, 2 }, values);
            }
        }

        [Fact]
        public void NextKey_TakesTheOwnersRangeAndPrefix_ForTextKeys_AndSkipsTakenNumericKeys()
        {
            using (var settings = new TestDatabase(eDatabase.kSettings))
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                settings.Execute("CREATE TABLE [Default_STR] ([Key] varchar(50), [Value] varchar(50))");
                // The owner key in the settings database, ACME, selects the ACME row of
                // DevelopersIDs, with range 1000 to 2000 and prefix AC.
                settings.Execute("INSERT INTO [Default_STR] VALUES ('ODBC_OwnerKey', 'ACME')");
                test.Execute("CREATE TABLE [DevelopersIDs] ([Key] int, [CompanyText] varchar(50), [StartKey] int, [EndKey] int, [Prefix] varchar(5))");
                test.Execute("INSERT INTO [DevelopersIDs] VALUES (1, 'ACME', 1000, 2000, 'AC'), (2, 'Other', 5000, 6000, 'OT')");
                test.Execute("CREATE TABLE [Named] ([Key] varchar(20), [RunName] varchar(50))");
                test.Execute("INSERT INTO [Named] VALUES ('AC1001', 'x'), ('1002', 'y')");
                test.Execute("CREATE TABLE [Numbered] ([Key] int, [RunName] varchar(50))");
                test.Execute("INSERT INTO [Numbered] VALUES (2, 'x'), (3, 'y'), (5, 'z')");

                // The text key AC1001 is taken, so the next one is AC1002; the unprefixed 1002
                // does not block it.
                Assert.Equal("AC1002", DatabaseAccess.GetNextAvailableKey(eDatabase.kBase, "Named", true));
                // With keys 2, 3 and 5 and no owner range, the result is 4, the gap after 3, not
                // 1.
                Assert.Equal(4, DatabaseAccess.GetNextAvailableKey(eDatabase.kBase, "Numbered", false));
                // Within the owner's range from 1000, the key given is 1001.
                Assert.Equal(1001, DatabaseAccess.GetNextAvailableKey(eDatabase.kBase, "Numbered", true));
            }
        }

        [Fact]
        public void NullValue_IsReadAsTheColumnDefault()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Welds] ([Key] int, [RunName] varchar(50), [Size] int, [Length] int DEFAULT 100)");
                test.Execute("INSERT INTO [Welds] VALUES (1, NULL, NULL, NULL), (2, 'W2', 4, 30)");

                object value;
                Assert.True(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Welds", "Key", 1, 1, out value));
                // A NULL in a string column reads as an empty string, and a NULL in an int column
                // reads as 0.
                Assert.Equal("", value);
                Assert.True(DatabaseAccess.GetTableColumnValue(eDatabase.kBase, "Welds", "Key", 1, 2, out value));
                Assert.Equal(0, value);

                object[] values;
                Assert.True(DatabaseAccess.GetColumnValues(eDatabase.kBase, "Welds", "", null, 3, out values));
                // A NULL in Length reads as its declared default, returned as the text 100; the
                // second row gives its stored 30.
                Assert.Equal(new object[] { "100", 30 }, values);
            }
        }

        [Fact]
        public void GetTableValuesByCondition_FiltersByEachConditionAndOrders()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Profiles] ([Key] int, [Class] varchar(10), [Name] varchar(50), [Height] int)");
                test.Execute("INSERT INTO [Profiles] VALUES (1, 'HEA', 'HEA 200', 190), (2, 'IPE', 'IPE 200', 200), (3, 'HEB', 'HEB 200', 200), (4, 'HEA', 'HEA 300', 290), (5, 'UPN', 'UPN 200', 200)");

                var conditions = new Dictionary<string, List<object>>
                {
                    { "Class", new List<object> { "HEA", "IPE", "HEB" } },
                    { "Height", new List<object> { 200 } },
                    { "Name", new List<object>() }
                };
                DataRow[] rows;
                // Class must be HEA, IPE or HEB and Height must be 200, while the empty Name list
                // filters nothing. That keeps IPE 200 and HEB 200. Ordering by Class, with the
                // empty order name skipped, puts HEB first. Only Name and Key are returned.
                Assert.True(DatabaseAccess.GetTableValuesByCondition(eDatabase.kBase, new List<string> { "Name", "Key" }, "Profiles", conditions, out rows, new List<string> { "Class", "" }));
                Assert.Equal(new[] { "HEB 200", "IPE 200" }, rows.Select(r => r["Name"]));
                Assert.Equal(2, rows[0].ItemArray.Length);

                conditions["Class"] = new List<object> { "HEA" };
                conditions["Height"].Clear();
                // With Class HEA and the Height list now empty, both HEA rows are returned with
                // every column. Ordering by Height (190, then 290) gives keys 1 and 4.
                Assert.True(DatabaseAccess.GetTableValuesByCondition(eDatabase.kBase, (string)null, "Profiles", conditions, out rows, new List<string> { "Height" }));
                Assert.Equal(new object[] { 1, 4 }, rows.Select(r => r["Key"]));
            }
        }

        [Fact]
        public void RowQueries_KeepEveryRow_WhenTheySelectPartOfACompositeKey()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Bolts] ([Standard] varchar(32), [Diameter] float, [Length] float, [Name] varchar(20), PRIMARY KEY ([Standard], [Diameter], [Length]))");
                test.Execute("INSERT INTO [Bolts] VALUES ('DIN 933', 12, 40, 'a'), ('DIN 933', 12, 50, 'b'), ('DIN 933', 16, 40, 'c'), ('ISO 4017', 12, 40, 'd')");

                DataRow[] rows;
                Assert.True(DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT [Diameter], [Name] FROM [Bolts] WHERE [Standard] = 'DIN 933' ORDER BY [Name]", out rows));
                // Diameter 12 appears twice among the three DIN 933 rows, yet all three rows come
                // back.
                Assert.Equal(new object[] { "a", "b", "c" }, rows.Select(r => r["Name"]));

                var conditions = new Dictionary<string, List<object>> { { "Name", new List<object> { "a", "d" } } };
                Assert.True(DatabaseAccess.GetTableValuesByCondition(eDatabase.kBase, new List<string> { "Diameter", "Length" }, "Bolts", conditions, out rows));
                // Rows a and d have the same Diameter and Length (12 and 40); both are kept, not
                // merged into one.
                Assert.Equal(2, rows.Length);
            }
        }

        [Fact]
        public void MergeTables_UpdatesTheRowsThatExistAndInsertsTheRest_DeleteTableRowsFailsAloud()
        {
            using (var source = new TestDatabase(eDatabase.kCustom))
            using (var target = new TestDatabase(eDatabase.kBase))
            {
                source.Execute("CREATE TABLE [Anchors] ([Key] int PRIMARY KEY, [RunName] varchar(50), [Extra] int)");
                source.Execute("INSERT INTO [Anchors] VALUES (1, 'A1 new', 0), (3, 'A3', 0)");
                target.Execute("CREATE TABLE [Anchors] ([Key] int PRIMARY KEY, [RunName] varchar(50))");
                target.Execute("INSERT INTO [Anchors] VALUES (1, 'A1'), (2, 'A2')");

                using (DbConnection sourceConnection = Engine.CreateConnection(eDatabase.kCustom))
                using (DbConnection targetConnection = Engine.CreateConnection(eDatabase.kBase))
                {
                    sourceConnection.Open();
                    targetConnection.Open();
                    // Key 1 exists in both tables and is updated to A1 new, key 3 is new and is
                    // inserted, and key 2 exists only in the target and is left as it is.
                    DatabaseAccess.MergeTables(Engine, sourceConnection, "Anchors", Engine, targetConnection, "Anchors");

                    // without a key a row is matched by all its values
                    source.Execute("CREATE TABLE [Notes] ([Text] varchar(50))");
                    source.Execute("INSERT INTO [Notes] VALUES ('b'), ('c')");
                    target.Execute("CREATE TABLE [Notes] ([Text] varchar(50))");
                    target.Execute("INSERT INTO [Notes] VALUES ('a'), ('b')");
                    // Without a key, b is found as an existing row and c is inserted, so the
                    // result is a, b, c with no second b.
                    DatabaseAccess.MergeTables(Engine, sourceConnection, "Notes", Engine, targetConnection, "Notes");

                    // a delete that fails is not taken for done
                    target.Execute("CREATE TABLE [Bare] ([Name] varchar(50))");
                    // Bare has no columns matching the Anchors key, and the failed delete has to
                    // surface as a DbException rather than pass silently.
                    Assert.ThrowsAny<DbException>(() => DatabaseAccess.DeleteTableRows(Engine, sourceConnection, "Anchors", Engine, targetConnection, "Bare"));
                }

                DataRow[] rows;
                Assert.True(DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT [Key], [RunName] FROM [Anchors] ORDER BY [Key]", out rows));
                // These checks run after both connections are closed and expect 1 A1 new, 2 A2, 3
                // A3.
                Assert.Equal(new object[] { 1, "A1 new", 2, "A2", 3, "A3" }, rows.SelectMany(r => r.ItemArray));
                Assert.True(DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT [Text] FROM [Notes] ORDER BY [Text]", out rows));
                Assert.Equal(new object[] { "a", "b", "c" }, rows.Select(r => r[0]));
            }
        }
    }
}
