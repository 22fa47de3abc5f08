// Stand-in for DbConnDiagnostics, the host's connection diagnostics, which is not part of this library.
// It does the work for the SQLite engine.
using System;
using System.Data.SQLite;

namespace DbConnDiagnostics
{
    public interface IDbConnectionDiagnostics
    {
        /// <summary>true when the connection opens</summary>
        bool Diagnose();

        /// <summary>true when the file is a database that the engine opens</summary>
        bool CheckDatabaseFileVersion(string path);
    }

    public static class DbConnectionDiagnosticsFactory
    {
        public static IDbConnectionDiagnostics Get(string connectionString)
        {
            return new SQLiteConnectionDiagnostics(connectionString);
        }
    }

    class SQLiteConnectionDiagnostics : IDbConnectionDiagnostics
    {
        private readonly string _connectionString;

        public SQLiteConnectionDiagnostics(string connectionString)
        {
            _connectionString = connectionString;
        }

        public bool Diagnose()
        {
            return Opens(_connectionString);
        }

        public bool CheckDatabaseFileVersion(string path)
        {
            return Opens(new SQLiteConnectionStringBuilder { DataSource = path, FailIfMissing = true }.ConnectionString);
        }

        private static bool Opens(string connectionString)
        {
            try
            {
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "SELECT count(*) FROM sqlite_master";
                        command.ExecuteScalar();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
