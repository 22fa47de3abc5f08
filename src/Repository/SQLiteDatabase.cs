/*
 * Implements the engine interface over System.Data.SQLite. The instance keeps one connection
 * string per eDatabase, and every connection it builds refuses to create a missing file. Schema
 * changes that SQLite's ALTER TABLE cannot make are done by CreateNewTableFrom, which builds a
 * table under a temporary name, copies the rows, drops the old table and renames the new one.
 * Setting a connection string drops the DatabaseAccess cache for that database, so lookups follow
 * the new file. Connection strings live only in this instance's dictionary, so a database set here
 * is known only through this object.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;

namespace ASRepository
{
    /// <summary>
    /// The SQLite engine: one database file per eDatabase
    /// </summary>
    public class SQLiteDatabase : IDatabase
    {
        /// <summary>
        /// A database that was never set reads as an empty connection string.
        /// </summary>
        private readonly Dictionary<eDatabase, string> _connectionStrings = new Dictionary<eDatabase, string>();

        /// <summary>
        /// Returns 0 when the file is created and -1 on any exception; the exception's message is
        /// not kept.
        /// </summary>
        public int CreateDatabaseFile(DbFile filePath, eDatabaseType databaseType)
        {
            try
            {
                SQLiteConnection.CreateFile(filePath.Path);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public DbConnection CreateConnection(eDatabase db)
        {
            // The connection is returned unopened; callers open and dispose it.
            return ConnectionToExistingFile(GetConnectionString(db));
        }

        public DbConnection CreateConnection(DbFile file)
        {
            return ConnectionToExistingFile(GetFileConnectionString(file.Path));
        }

        /// <summary>
        /// Returns 0 when the connection opens. Otherwise it returns the SQLite error code, or -1
        /// for any other exception, and fills exceptionMessage only in that case.
        /// </summary>
        public int TestConnection(eDatabase db, ref string exceptionMessage)
        {
            try
            {
                using (DbConnection connection = CreateConnection(db))
                {
                    connection.Open();
                }
                return 0;
            }
            catch (Exception e)
            {
                exceptionMessage = e.Message;
                return e is SQLiteException sqliteException ? sqliteException.ErrorCode : -1;
            }
        }

        public bool CheckDbEngine(bool doAutoRepair = true)
        {
            try
            {
                // An in-memory database touches no file, so this only shows that the provider and
                // its native library load and open.
                using (var connection = new SQLiteConnection("Data Source=:memory:"))
                {
                    connection.Open();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public DbCommand CreateCommand()
        {
            return new SQLiteCommand();
        }

        /// <summary>
        /// SQLite has no N'' literals: they become plain literals
        /// </summary>
        public DbCommand CreateCommand(string commandText, DbConnection connection)
        {
            // Each quoted literal is matched whole, including doubled quotes inside it, and loses
            // an N directly in front of it. DEFAULT N'it''s' becomes DEFAULT 'it''s'. The \b keeps
            // an N that ends a longer word, and an N inside a literal is never touched. A
            // connection that is not a SQLiteConnection makes the cast throw.
            return new SQLiteCommand(Regex.Replace(commandText, @"(\bN)?('(?:[^']|'')*')", "$2"), (SQLiteConnection)connection);
        }

        public DbDataAdapter CreateDataAdapter()
        {
            return new SQLiteDataAdapter();
        }

        public DbCommandBuilder CreateCommandBuilder(DbDataAdapter adapter)
        {
            return new SQLiteCommandBuilder((SQLiteDataAdapter)adapter);
        }

        public DbCommandBuilder CreateCommandBuilder()
        {
            return new SQLiteCommandBuilder();
        }

        public DbDataAdapter CreateDataAdapter(string query, DbConnection connection)
        {
            return new SQLiteDataAdapter(query, (SQLiteConnection)connection);
        }

        public DbParameter CreateParameter(string name, object value)
        {
            return new SQLiteParameter(name, value);
        }

        /// <summary>
        /// SQLite takes no varchar(max): the longest string it holds
        /// </summary>
        public string MaxVarcharValue
        {
            // The text of int.MaxValue, 2147483647, stands in as the longest length.
            get { return int.MaxValue.ToString(); }
        }

        public string GetConnectionString(eDatabase db)
        {
            string connStr;
            return _connectionStrings.TryGetValue(db, out connStr) ? connStr : string.Empty;
        }

        /// <summary>
        /// The tables cached for db were those of the database it pointed at: they are dropped
        /// </summary>
        public void SetConnectionString(eDatabase db, string connStr)
        {
            // The string is stored before the cache is reset, so the first lookup after the reset
            // reads the new database.
            _connectionStrings[db] = connStr;
            DatabaseAccess.resetCache(db);
        }

        public string GetDatabasePath(eDatabase db)
        {
            // The data source is parsed back out of the stored string; an unset database gives an
            // empty path.
            return new SQLiteConnectionStringBuilder(GetConnectionString(db)).DataSource ?? string.Empty;
        }

        public void SetConnection(eDatabase db, DbFile dbFile)
        {
            SetConnectionString(db, GetFileConnectionString(dbFile.Path));
        }

        public string GetDatabaseFileExtension()
        {
            return "db";
        }

        public string GetDatabaseLogFileExtension()
        {
            return "db-journal";
        }

        /// <summary>
        /// SQLite checks foreign keys only on connections that turn them on, and the engine's connections do not:
        /// there is nothing to disable
        /// </summary>
        public void DisableConstraints(eDatabase db, string tableName)
        {
        }

        public void CopyTable(eDatabase db, string originalTable, string targetTable, bool copyOnlySchema)
        {
            using (DbConnection connection = CreateConnection(db))
            {
                connection.Open();
                string createSql;
                // COLLATE NOCASE finds the stored CREATE statement whatever the case of
                // originalTable.
                using (DbCommand command = CreateCommand("SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @name COLLATE NOCASE", connection))
                {
                    command.Parameters.Add(CreateParameter("@name", originalTable));
                    createSql = (string)command.ExecuteScalar();
                }
                // The original definition is reused from its first parenthesis onward, keeping
                // columns, types and constraints. CREATE TABLE [XmlData] ([Key] int, ...) gives
                // CREATE TABLE [XmlCopy] ([Key] int, ...).
                Execute(connection, "CREATE TABLE " + Quote(targetTable) + " " + createSql.Substring(createSql.IndexOf('(')));
                if (!copyOnlySchema)
                {
                    // With no column map the contents are copied column for column.
                    DatabaseAccess.CopyTableContents(this, connection, originalTable, targetTable, null);
                }
            }
        }

        public string GetTableSchema
        {
            get { return "main"; }
        }

        public int DetachDatabase(DbFile file, bool forceDbToGoOffline = false)
        {
            // ClearAllPools closes the pooled connections of every database, not only this file's,
            // so the file can then be deleted. The result is always 0.
            SQLiteConnection.ClearAllPools();
            return 0;
        }

        public int DetachDatabase(eDatabase db, bool forceDbToGoOffline = false)
        {
            return DetachDatabase(new DbFile(GetDatabasePath(db)), forceDbToGoOffline);
        }

        public string GetDateTimeFormat
        {
            get { return "yyyy-MM-dd HH:mm:ss"; }
        }

        public void CreateTable(DbConnection connection, string table, IEnumerable<string> columnsNamesAndTypes, ICollection<string> pkColumns)
        {
            List<string> definitions = columnsNamesAndTypes.ToList();
            // A key becomes a table constraint after the column definitions. The definition [A]
            // int with key A gives CREATE TABLE [T] ([A] int, PRIMARY KEY ([A])).
            if (pkColumns != null && pkColumns.Count > 0)
            {
                definitions.Add("PRIMARY KEY (" + string.Join(", ", pkColumns.Select(Quote)) + ")");
            }
            Execute(connection, "CREATE TABLE " + Quote(table) + " (" + string.Join(", ", definitions) + ")");
        }

        /// <summary>
        /// SQLite refuses a rename that only changes the case: it goes through another name then
        /// </summary>
        public void RenameTable(DbConnection connection, string table, string newTableName)
        {
            if (string.Equals(table, newTableName, StringComparison.OrdinalIgnoreCase))
            {
                // For XMLData to XmlData, the table first becomes XMLData_ followed by 32 hex
                // digits, and then XmlData. That temporary name differs from the target by more
                // than case, so the recursive call does not come back here.
                string tempName = table + "_" + Guid.NewGuid().ToString("N");
                RenameTable(connection, table, tempName);
                table = tempName;
            }
            Execute(connection, "ALTER TABLE " + Quote(table) + " RENAME TO " + Quote(newTableName));
        }

        public void RenameColumn(DbConnection connection, string table, string column, string newName)
        {
            Execute(connection, "ALTER TABLE " + Quote(table) + " RENAME COLUMN " + Quote(column) + " TO " + Quote(newName));
        }

        /// <summary>
        /// SQLite has no ALTER COLUMN: the table is built anew with the column changed, and keeps its rows
        /// </summary>
        public void ModifyColumn(DbConnection connection, string table, string column, ColumnInfo ci)
        {
            List<ColumnInfo> columns = DatabaseAccess.GetTableColumnsInfo(this, connection, table).ToList();
            // The column is looked up regardless of case; a name that is not found gives index -1,
            // and the assignment then throws ArgumentOutOfRangeException.
            int index = columns.FindIndex(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
            columns[index] = ci;
            // The map sends the old column name to ci.Name, so a column that is renamed as it is
            // changed keeps its values; for example, Name becomes Label.
            CreateNewTableFrom(connection, table, columns, new Dictionary<string, string> { { column, ci.Name } });
        }

        public void RemoveColumn(DbConnection connection, string table, string column)
        {
            Execute(connection, "ALTER TABLE " + Quote(table) + " DROP COLUMN " + Quote(column));
        }

        /// <summary>
        /// Builds the table anew from the columns info and copies the rows of the columns that it had
        /// (mapColumns: old name to new name, else the same name)
        /// </summary>
        public void CreateNewTableFrom(DbConnection connection, string table, ICollection<ColumnInfo> info, Dictionary<string, string> mapColumns = null)
        {
            // The old column names are read before anything is built, because the copy below needs
            // to know which new columns existed before.
            List<string> oldColumns = DatabaseAccess.GetTableColumnsInfo(this, connection, table).Select(c => c.Name).ToList();
            string newTable = table + "_" + Guid.NewGuid().ToString("N");

            // an auto-increment key is SQLite's INTEGER PRIMARY KEY AUTOINCREMENT, which is the whole key: beside other key columns it is a plain column of the key
            bool autoIncrementKey = !info.Any(c => c.IsKey && !c.AutoIncrement);
            // With columns Id (key, auto-increment) and Name (key), autoIncrementKey is false, so
            // Id keeps its plain definition and both columns go into PRIMARY KEY. With only Id as
            // key, Id is written as INTEGER PRIMARY KEY AUTOINCREMENT and the key list stays
            // empty, so no second key clause is made.
            List<string> definitions = info.Select(c => c.AutoIncrement && autoIncrementKey ? Quote(c.Name) + " INTEGER PRIMARY KEY AUTOINCREMENT" : c.GetFormatedString(this)).ToList();
            List<string> keys = info.Where(c => c.IsKey && !(c.AutoIncrement && autoIncrementKey)).Select(c => c.Name).ToList();
            CreateTable(connection, newTable, definitions, keys);

            var copiedColumns = new Dictionary<string, string>();
            foreach (ColumnInfo column in info)
            {
                // This is a reverse lookup: it finds the map entry whose new name is this column
                // and takes its old name. When nothing matches, FirstOrDefault gives a pair with a
                // null Key, so the column's own name is used; a null map gives the same result.
                string source = mapColumns?.FirstOrDefault(kv => string.Equals(kv.Value, column.Name, StringComparison.OrdinalIgnoreCase)).Key ?? column.Name;
                // A column with no source in the old table is left out of the copy, so its rows
                // get the column's default or NULL.
                if (oldColumns.Contains(source, StringComparer.OrdinalIgnoreCase))
                {
                    copiedColumns[source] = column.Name;
                }
            }
            DatabaseAccess.CopyTableContents(this, connection, table, newTable, copiedColumns);
            // The old table must be gone before the new one can take its name; that rename differs
            // beyond case, so it is a single ALTER TABLE.
            DatabaseAccess.DropTable(this, connection, table);
            RenameTable(connection, newTable, table);
        }

        public void AddPrimaryKey(DbConnection connection, string table, IEnumerable<string> primaryKeys)
        {
            List<ColumnInfo> columns = DatabaseAccess.GetTableColumnsInfo(this, connection, table).ToList();
            foreach (ColumnInfo column in columns)
            {
                // Every column is reset: listed columns become keys and all others stop being
                // keys, so the list replaces the old key rather than adding to it.
                column.IsKey = primaryKeys.Contains(column.Name, StringComparer.OrdinalIgnoreCase);
            }
            CreateNewTableFrom(connection, table, columns);
        }

        /// <summary>
        /// SQL type for a CLR type name, one that System.Data.SQLite reads back as that type; text compares regardless of case
        /// </summary>
        public string GetSQLTypeFromDataType(string dataType, int maxLen = 0)
        {
            // Type names are the CLR full names, as Type.ToString gives them. System.Int64 gives
            // integer. A name not listed is passed through as it is, so nchar(4) stays nchar(4).
            switch (dataType)
            {
                case "System.Boolean": return "bit";
                case "System.Byte": return "tinyint";
                case "System.Int16": return "smallint";
                case "System.Int32": return "int";
                case "System.Int64": return "integer";
                case "System.Single": return "single";
                case "System.Double": return "float";
                case "System.Decimal": return "decimal";
                case "System.DateTime": return "datetime";
                case "System.Guid": return "uniqueidentifier";
                case "System.Byte[]": return "blob";
                case "System.String":
                    // A System.String of length 80 gives varchar(80) COLLATE NOCASE. A length of 0
                    // or int.MaxValue gives text COLLATE NOCASE.
                    return (maxLen > 0 && maxLen < int.MaxValue ? "varchar(" + maxLen + ")" : "text") + " COLLATE NOCASE";
                default: return dataType;
            }
        }

        public string GetSQLTypeFromColumnInfo(ColumnInfo ci)
        {
            return GetSQLTypeFromDataType(ci.DataType, ci.MaxLength);
        }

        private static string GetFileConnectionString(string path)
        {
            // The builder writes the path as a quoted value, so a path containing semicolons still
            // stays one data source.
            return new SQLiteConnectionStringBuilder { DataSource = path }.ConnectionString;
        }

        /// <summary>
        /// SQLite makes an empty database where a missing file is opened; the engine's connections fail then,
        /// as those of the engine that this code was written for do
        /// </summary>
        private static SQLiteConnection ConnectionToExistingFile(string connectionString)
        {
            return new SQLiteConnection(new SQLiteConnectionStringBuilder(connectionString) { FailIfMissing = true }.ConnectionString);
        }

        private static string Quote(string name)
        {
            // The name is wrapped in brackets and any ']' inside it is doubled, so a]b gives
            // [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        private static void Execute(DbConnection connection, string sql)
        {
            // The plain command of the connection is used, so SQL run here does not get the
            // N-literal rewrite that CreateCommand(string, DbConnection) applies.
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }
}
