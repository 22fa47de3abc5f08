/*
 * Declares the contract a database engine implementation fulfils: creating database files and
 * connections, building ADO.NET commands, adapters, command builders and parameters, exposing
 * engine-specific values such as file extensions, the largest varchar type and date format, and
 * running schema changes on tables and columns. Connection-level members are keyed by an eDatabase
 * value or a DbFile, while the schema-change methods take an existing DbConnection, so a caller
 * obtains a connection before altering tables.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ASRepository
{
    public interface IDatabase
    {
        int CreateDatabaseFile(DbFile filePath, eDatabaseType databaseType);
        DbConnection CreateConnection(eDatabase db);
        DbConnection CreateConnection(DbFile file);
        /// <summary>
        /// Returns an int and also passes error text back through the ref parameter, so the caller
        /// must pass an already assigned string variable.
        /// </summary>
        int TestConnection(eDatabase db, ref string exceptionMessage);
        /// <summary>
        /// When the argument is omitted, doAutoRepair is true.
        /// </summary>
        bool CheckDbEngine(bool doAutoRepair = true);
        DbCommand CreateCommand();
        DbCommand CreateCommand(string commandText, DbConnection connection);
        DbDataAdapter CreateDataAdapter();
        DbCommandBuilder CreateCommandBuilder(DbDataAdapter adapter);
        DbCommandBuilder CreateCommandBuilder();
        DbDataAdapter CreateDataAdapter(string query, DbConnection connection);
        DbParameter CreateParameter(string name, object value);

        string MaxVarcharValue { get; }
        string GetConnectionString(eDatabase db);
        void SetConnectionString(eDatabase db, string connStr);
        string GetDatabasePath(eDatabase db);
        void SetConnection(eDatabase db, DbFile dbFile);
        string GetDatabaseFileExtension();
        string GetDatabaseLogFileExtension();
        void DisableConstraints(eDatabase db, string tableName);
        void CopyTable(eDatabase db, string originalTable, string targetTable, bool copyOnlySchema);
        string GetTableSchema { get; }
        /// <summary>
        /// forceDbToGoOffline defaults to false in both overloads, one keyed by DbFile and one by
        /// eDatabase.
        /// </summary>
        int DetachDatabase(DbFile file, bool forceDbToGoOffline = false);
        int DetachDatabase(eDatabase db, bool forceDbToGoOffline = false);
        string GetDateTimeFormat { get; }

        //////////////////////////////////////////////////////////////////////////
        // Sql commands to be executed
        void CreateTable(DbConnection connection, string table, IEnumerable<string> columnsNamesAndTypes, ICollection<string> pkColumns);

        void RenameTable(DbConnection connection, string table, string newTableName);
        void RenameColumn(DbConnection connection, string table, string column, string newName);
        void ModifyColumn(DbConnection connection, string table, string column, ColumnInfo ci);
        void RemoveColumn(DbConnection connection, string table, string column);

        /// <summary>
        /// mapColumns is optional and is null when omitted.
        /// </summary>
        void CreateNewTableFrom(DbConnection connection, string table, ICollection<ColumnInfo> info, Dictionary<string, string> mapColumns = null);
        void AddPrimaryKey(DbConnection connection, string table, IEnumerable<string> primaryKeys);

        string GetSQLTypeFromDataType(string dataType, int maxLen = 0);
        string GetSQLTypeFromColumnInfo(ColumnInfo ci);
    }
}
