using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

// the engine and DatabaseAccess hold process-wide state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ASRepository.Tests
{
    /// <summary>
    /// A test that goes through EF6: its SQLite provider (System.Data.SQLite.EF6) loads only with the x86-64 SQLite package
    /// </summary>
    public sealed class EF6FactAttribute : FactAttribute
    {
        public EF6FactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
            {
                Skip = "EF6's SQLite provider (System.Data.SQLite.EF6) cannot load on " + RuntimeInformation.ProcessArchitecture + "; run the tests as x86-64";
            }
        }
    }

    /// <summary>
    /// A fresh database file of the engine, set as db's database
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public TestDatabase(eDatabase db = eDatabase.kBase)
        {
            Db = db;
            Folder = Path.Combine(Path.GetTempPath(), "ASRepositoryTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Path_ = Path.Combine(Folder, db + "." + Engine.GetDatabaseFileExtension());
            Engine.CreateDatabaseFile(new DbFile(Path_), eDatabaseType.kBlank);
            Engine.SetConnection(db, new DbFile(Path_));
        }

        public static IDatabase Engine => DatabaseFactory.CreateDatabase();
        public eDatabase Db { get; }
        public string Folder { get; }
        public string Path_ { get; }

        public void Execute(string sql)
        {
            DatabaseAccess.ExecuteSQLStatement(Db, sql);
        }

        public void Dispose()
        {
            DatabaseAccess.resetCache(Db);
            Engine.DetachDatabase(new DbFile(Path_));
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
