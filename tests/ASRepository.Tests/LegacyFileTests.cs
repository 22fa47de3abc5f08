/*
 * Tests of the migration entry points that bring legacy database files up to the current engine:
 * converting an .mdb with an external translator and versioning its tables, copying a file into a
 * temp folder and deleting such copies, and backing up an older-format file when the custom
 * connection fails. Each test builds its files inside a TestDatabase folder and reads them back
 * through TestDatabase.Engine with the Execute and Scalar helpers at the end. Tests that change
 * PATH, the current directory or the kCustom connection string save the old value first and
 * restore it in a finally block, because these settings outlive the test.
 */
using System;
using System.Data.Common;
using System.IO;
using ASRepository.Migration;
using Xunit;

namespace ASRepository.Tests
{
    public class LegacyFileTests
    {
        [Fact]
        public void MigrateMdb_ConvertsTranslatesAndBringsTheFileUpToDate()
        {
            // Both values are read before anything in the test changes them, so the finally block
            // can restore them whatever fails.
            string oldPath = Environment.GetEnvironmentVariable("PATH");
            string oldCustom = TestDatabase.Engine.GetConnectionString(eDatabase.kCustom);
            using (var test = new TestDatabase(eDatabase.kCustom))
            {
                try
                {
                    // DatabaseTranslator.exe starts through the shell, which looks on PATH only
                    Environment.SetEnvironmentVariable("PATH", AppContext.BaseDirectory + Path.PathSeparator + oldPath);
                    string mdb = Path.Combine(test.Folder, "Legacy.mdb");
                    TestDatabase.Engine.CreateDatabaseFile(new DbFile(mdb), eDatabaseType.kBlank);
                    // The table is created without a Version column; the asserts below show the
                    // migration adds one, giving the existing row Version 0 and recording the
                    // table at version 1 in DbVersion.
                    Execute(mdb, "CREATE TABLE [HRLDefinition] ([Key] int PRIMARY KEY, [RunName] text)", "INSERT INTO [HRLDefinition] VALUES (1, 'Rail')");

                    string converted = DatabaseMigration.MigrateMdb(mdb, true);

                    // Only the extension changes: Legacy.mdb in the test folder becomes Legacy
                    // plus the engine's extension in the same folder.
                    Assert.Equal(Path.ChangeExtension(mdb, TestDatabase.Engine.GetDatabaseFileExtension()), converted);
                    Assert.Equal("HRLDefinition=1", Scalar(converted, "SELECT [TableName] || '=' || [Version] FROM [DbVersion]"));
                    Assert.Equal("Rail/0", Scalar(converted, "SELECT [RunName] || '/' || [Version] FROM [HRLDefinition]"));

                    // converted before: returned as it is, not converted again
                    Execute(converted, "INSERT INTO [HRLDefinition] VALUES (2, 'Kept', '1')");
                    // The row inserted above needs the Version column the first run added, and
                    // reading it back on the next line shows the existing file was kept.
                    Assert.Equal(converted, DatabaseMigration.MigrateMdb(mdb));
                    Assert.Equal("Kept", Scalar(converted, "SELECT [RunName] FROM [HRLDefinition] WHERE [Key] = 2"));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", oldPath);
                    TestDatabase.Engine.SetConnectionString(eDatabase.kCustom, oldCustom);
                }
            }
        }

        [Fact]
        public void MigrateMdb_ConverterFails_ReturnsEmpty()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                string mdb = Path.Combine(test.Folder, "Access.mdb");
                // Text content is not a database the converter can read, so the call must return
                // an empty string and leave no converted file behind.
                File.WriteAllText(mdb, "Standard Jet DB");

                Assert.Equal(string.Empty, DatabaseMigration.MigrateMdb(mdb));
                Assert.False(File.Exists(Path.ChangeExtension(mdb, TestDatabase.Engine.GetDatabaseFileExtension())));

                // no converter where Process.Start looks (the tests' folder is the current one): nothing converted either
                string legacy = Path.Combine(test.Folder, "Legacy.mdb");
                TestDatabase.Engine.CreateDatabaseFile(new DbFile(legacy), eDatabaseType.kBlank);
                string oldFolder = Directory.GetCurrentDirectory();
                try
                {
                    // The test folder holds no translator, so a valid blank file still fails to
                    // convert; the finally block restores the folder because the current directory
                    // is process-wide.
                    Directory.SetCurrentDirectory(test.Folder);
                    Assert.Equal(string.Empty, DatabaseMigration.MigrateMdb(legacy));
                }
                finally
                {
                    Directory.SetCurrentDirectory(oldFolder);
                }
            }
        }

        [Fact]
        public void CreateFileCopy_CopiesIntoTheTempFolder_CleanupDeletesTheCopy()
        {
            using (var test = new TestDatabase(eDatabase.kBase))
            {
                test.Execute("CREATE TABLE [Things] ([Key] int)");

                // a locked file is used as it is
                using (File.Open(test.Path_, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    Assert.Equal(test.Path_, DatabaseMigration.CreateFileCopy(test.Path_));
                }
                string copy = DatabaseMigration.CreateFileCopy(test.Path_);

                Assert.NotEqual(test.Path_, copy);
                // Copies go into a fixed ASDataCopy subfolder of the system temp path, and the
                // byte comparison shows they are exact.
                Assert.Equal(Path.Combine(Path.GetTempPath(), "ASDataCopy"), Path.GetDirectoryName(copy));
                Assert.Equal(File.ReadAllBytes(test.Path_), File.ReadAllBytes(copy));

                // The cleanup deletes the copy but must not touch the source file.
                DatabaseMigration.CleanupSQLUpgradedDatabases();

                Assert.False(File.Exists(copy));
                Assert.True(File.Exists(test.Path_));
            }
        }

        [Fact]
        public void CreateDBBackupForOldSQLVersions_BacksUpAnOldFileWhenTheConnectionFails()
        {
            string oldCustom = TestDatabase.Engine.GetConnectionString(eDatabase.kCustom);
            using (var test = new TestDatabase(eDatabase.kCustom))
            {
                try
                {
                    string oldFile = Path.Combine(test.Folder, "Old.mdf");
                    // The engine cannot open this text, which makes it an older-format file for
                    // CreateDBBackupForOldSQLVersions.
                    File.WriteAllText(oldFile, "not a database of the engine");
                    string oldBackup = Path.Combine(test.Folder, "Old_backup.mdf");
                    // This name joins the eDatabase member name with "_backup" and the engine
                    // extension; it is only checked to be absent.
                    string newBackup = Path.Combine(test.Folder, "kCustom_backup." + TestDatabase.Engine.GetDatabaseFileExtension());

                    // the connection is healthy: no backup
                    Assert.Equal(oldFile, DatabaseMigration.CreateDBBackupForOldSQLVersions(oldFile));
                    // The file cannot be opened, yet no backup is made, so a backup depends on the
                    // connection failing and not on the file alone.
                    Assert.False(File.Exists(oldBackup));

                    // From here on, kCustom points at a file that does not exist, so the
                    // connection check fails for every later call.
                    TestDatabase.Engine.SetConnection(eDatabase.kCustom, new DbFile(Path.Combine(test.Folder, "missing.db")));
                    // the connection fails but the file is of the engine: no backup
                    Assert.Equal(test.Path_, DatabaseMigration.CreateDBBackupForOldSQLVersions(test.Path_));
                    Assert.False(File.Exists(newBackup));

                    // the connection fails and the file is older: backed up
                    Assert.Equal(oldBackup, DatabaseMigration.CreateDBBackupForOldSQLVersions(oldFile));
                    Assert.Equal(File.ReadAllBytes(oldFile), File.ReadAllBytes(oldBackup));

                    // a locked file is not backed up: it is used as it is
                    File.Delete(oldBackup);
                    // The earlier backup is deleted first; with the exclusive lock the file cannot
                    // be read, so the path comes back unchanged.
                    using (File.Open(oldFile, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        Assert.Equal(oldFile, DatabaseMigration.CreateDBBackupForOldSQLVersions(oldFile));
                    }
                }
                finally
                {
                    TestDatabase.Engine.SetConnectionString(eDatabase.kCustom, oldCustom);
                }
            }
        }

        /// <summary>
        /// Opens one engine connection to the file and runs the statements in order as non-queries,
        /// disposing the connection afterwards.
        /// </summary>
        private static void Execute(string file, params string[] sql)
        {
            using (DbConnection connection = TestDatabase.Engine.CreateConnection(new DbFile(file)))
            {
                connection.Open();
                foreach (string statement in sql)
                {
                    using (DbCommand command = TestDatabase.Engine.CreateCommand(statement, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row as text; Convert.ToString gives an empty
        /// string for null or DBNull, and the || concatenations let one call check several columns,
        /// as in "Rail/0".
        /// </summary>
        private static string Scalar(string file, string sql)
        {
            using (DbConnection connection = TestDatabase.Engine.CreateConnection(new DbFile(file)))
            {
                connection.Open();
                using (DbCommand command = TestDatabase.Engine.CreateCommand(sql, connection))
                {
                    return Convert.ToString(command.ExecuteScalar());
                }
            }
        }
    }
}
