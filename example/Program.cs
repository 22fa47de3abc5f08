// README's example: a caller of the library, in a folder that it is given
using System;
using System.Data;
using System.IO;
using System.Linq;
using ASDataObjects.AstorBase;
using ASRepository.Criteria;
using ASRepository.Migration;

namespace ASRepository.Example
{
    static class Program
    {
        /// <summary>
        /// Builds a column description for MigrationUtils.CreateTable. The type is stored as its
        /// full name, and only key columns refuse null. For example, Column("Key", typeof(int),
        /// true) gives DataType "System.Int32", IsKey true and AllowNull false.
        /// </summary>
        static ColumnInfo Column(string name, Type type, bool isKey = false)
        {
            return new ColumnInfo { Name = name, DataType = type.ToString(), IsKey = isKey, AllowNull = !isKey };
        }

        static int Main(string[] args)
        {
            // The first command-line argument, if given, names the working folder; otherwise a
            // fixed subfolder of the temp directory is used. CreateDirectory leaves an existing
            // folder as it is.
            string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ASRepositoryExample");
            Directory.CreateDirectory(folder);

            // 1. the engine makes a database file and kBase points at it
            IDatabase database = DatabaseFactory.CreateDatabase();
            var file = new DbFile(Path.Combine(folder, "AstorBase." + database.GetDatabaseFileExtension()));
            // Deleting the previous run's file makes each run start from a blank database.
            // File.Delete does nothing when the file is absent.
            File.Delete(file.Path);
            Console.WriteLine("1. CreateDatabaseFile: {0}", database.CreateDatabaseFile(file, eDatabaseType.kBlank));
            // Every later call addresses the database as eDatabase.kBase, so the connection must
            // be set before them.
            database.SetConnection(eDatabase.kBase, file);
            Console.WriteLine("   kBase: {0}", database.GetDatabasePath(eDatabase.kBase));

            // 2. a keyed table: lines appended, a value set and read back by run name
            var migration = new MigrationUtils(eDatabase.kBase);
            migration.CreateTable("Materials", new[] { Column("Key", typeof(int), true), Column("RunName", typeof(string)), Column("Density", typeof(double)) }, true);
            object key = null;
            // AppendNewLine writes the new line's key into key. The second call overwrites it, so
            // the key printed in step 2 belongs to the S355 line, and the run-name lookup should
            // report that same value.
            DatabaseAccess.AppendNewLine(eDatabase.kBase, "Materials", ref key, false);
            DatabaseAccess.SetTableColumnValue(eDatabase.kBase, "Materials", "Key", key.ToString(), 1, "S235");
            DatabaseAccess.AppendNewLine(eDatabase.kBase, "Materials", ref key, false);
            DatabaseAccess.SetTableColumnValue(eDatabase.kBase, "Materials", "Key", key.ToString(), 1, "S355");
            object found;
            DatabaseAccess.GetKeyAtRunname(eDatabase.kBase, "Materials", "S355", out found);
            Console.WriteLine("2. Materials: key {0} appended last; S355 is at key {1}", key, found);

            // 3. a table laid out as an old database had it, brought up to date
            migration.CreateTable("HRLDefinition", new[] { Column("Key", typeof(int), true), Column("RunName", typeof(string)) }, true);
            DatabaseUpdater.Instance.UpdateDatabase(eDatabase.kBase);
            DataRow[] versions;
            DatabaseAccess.GetTableValues(eDatabase.kBase, "SELECT * FROM DbVersion", out versions);
            Console.WriteLine("3. HRLDefinition columns: {0}", string.Join(", ", migration.GetTableColumnNames("HRLDefinition")));
            foreach (DataRow row in versions)
            {
                Console.WriteLine("   DbVersion: {0} {1}", row["TableName"], row["Version"]);
            }

            // 4. the repository over EF6: an entity added, saved and found again
            migration.CreateTable("INFOes", new[] { Column("Key", typeof(int), true), Column("Short", typeof(string)), Column("Long", typeof(string)), Column("CountrificationInfo", typeof(string)) }, true);
            // Only step 4 is guarded. An exception in steps 1 to 3 escapes Main, while a failure
            // here prints its innermost message and ends with exit code 1 instead of 0.
            try
            {
                using (IRepository<INFO> repository = RepositoryFactory.GetDatabaseContextManager(RepositoryFactory.GetEngineDefault()).GetRepository<INFO>())
                {
                    // INFO's Key is not generated by the database, so it is given explicitly.
                    repository.Add(new INFO { Key = 1, Short = "Materials", Long = "RunName;Name" });
                    repository.SaveChanges();
                    // Single throws unless exactly one row matches. The row was saved with Short
                    // "Materials", so searching for "MATERIALS" finds it only if the selector
                    // ignores case.
                    INFO info = repository.Select(new SelByPropValue<INFO, string>("Short", "MATERIALS")).Single();
                    Console.WriteLine("4. INFO found by Short 'MATERIALS': key {0}, Long '{1}'", info.Key, info.Long);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("4. the repository failed ({0}): EF6's SQLite provider loads only on x86-64", e.GetBaseException().Message);
                return 1;
            }
            return 0;
        }
    }
}
