/*
 * Static helpers that read and change rows, columns and tables in the program's databases. Each
 * database is picked by an eDatabase value and reached through a connection from
 * DatabaseFactory.CreateDatabase. Three static caches are shared: per-database lists of table
 * names, per-table column schemas keyed "db_table", and whole-table DataTables keyed db plus table
 * name, which lookups use while the UseTableCache setting is nonzero. The single-record writers
 * call resetDataCache so later cached reads reload the table, and resetCache also drops schema and
 * name entries. A second group works on caller-supplied IDatabase objects and open connections to
 * copy, merge or delete rows between tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Settings = Autodesk.AdvanceSteel.ASSettings.ASSettingsHandler;
using Paths = Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils;

namespace ASRepository
{
  public static class DatabaseAccess
  {
    /// <summary>
    /// Key in the settings table Default_STR whose column 1 holds the owner text that
    /// GetNextAvailableKey looks up in DevelopersIDs.
    /// </summary>
    const string m_sccDefaultOwnerKey = "ODBC_OwnerKey";
    /// <summary>
    /// Key in the settings table Default_INT whose column 1 holds the fallback start value for
    /// generated keys when no owner row gives one.
    /// </summary>
    const string m_sccDefaultNewKeyValue = "ODBC_NewKeyValueStart";
    #region Privates

    /// <summary>
    /// Maps a lowercase SQL type name, as found in a schema DATA_TYPE field, to a zero or empty
    /// value. Matching is exact, so "VARCHAR" or any unlisted type returns null. Date and time
    /// types return the current local time as a formatted string rather than a DateTime, which
    /// AppendNewLine then writes as a quoted literal. For example, "bit" gives int 0, "smallint"
    /// gives short 0 and "bigint" gives long 0.
    /// </summary>
    static private object GetDefaultValue(string dataType)
    {
      object retval = null;
      if (dataType == "numeric")
      {
        // "numeric" yields an int zero, not a decimal, so callers get an Int32 for this type.
        retval = 0;
      }
      else if (dataType == "decimal")
      {
        retval = 0m;
      }
      else if (dataType == "float")
      {
        retval = 0f;
      }
      else if (dataType == "real")
      {
        retval = 0f;
      }
      else if (dataType == "double")
      {
        retval = 0d;
      }
      else if (dataType == "time" || dataType == "timestamp")
      {
        // The TimeSpan format has no AM/PM, so hh here is the 00 to 23 hour of the day; 2:05:09 PM
        // becomes "14:05:09".
        retval = DateTime.Now.TimeOfDay.ToString(@"hh\:mm\:ss", DateTimeFormatInfo.InvariantInfo);
      }
      else if (dataType == "date" || dataType == "datetime")
      {
        retval = DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
      }
      else if (dataType == "char")
      {
        retval = "";
      }
      else if (dataType == "text")
      {
        retval = "";
      }
      else if (dataType == "varchar")
      {
        retval = "";
      }
      else if (dataType == "nvarchar")
      {
        retval = "";
      }
      else if (dataType == "smallint")
      {
        retval = (short)0;
      }
      else if (dataType == "int" || dataType == "integer")
      {
        retval = 0;
      }
      else if (dataType == "bigint")
      {
        retval = 0L;
      }
      else if (dataType == "bit")
      {
        retval = 0;
      }
      return retval;
    }

    /// <summary>
    /// Rebuilds the table-name cache from scratch by asking every database for its tables. A
    /// database that cannot be read still gets an entry, an empty list, because
    /// GetTablesNamesUnsorted swallows errors and returns an empty array.
    /// </summary>
    static private void ResetDoesTableExistsCache()
    {
      DoesTableExists_cache.Clear();
      foreach (eDatabase e in Enum.GetValues(typeof(eDatabase)))
      {
        // kNotSpecified names no real database, so it never gets a cache entry.
        if (e == eDatabase.kNotSpecified) continue;
        string[] names;
        GetTablesNamesUnsorted(e, out names);
        DoesTableExists_cache.Add(e, names.ToList());
      }
    }

    /// <summary>
    /// Table names per database as returned by the provider's schema; lookups compare them
    /// case-insensitively. An empty list is taken as not loaded, and the lookup methods then read
    /// the database again.
    /// </summary>
    private static Dictionary<eDatabase, List<string>> DoesTableExists_cache = new Dictionary<eDatabase, List<string>>();

    /// <summary>
    /// Look into all db for tablename.
    /// </summary>
    static public bool DoesTableExists(string tableName, out eDatabase retDb)
    {
      // Searches the databases in enum order and reports the first one holding the table. The
      // cached lists are tried first; only if none of them has the name is each database queried
      // directly, and a hit there is appended to that database's list.
      bool retval = false;
      retDb = eDatabase.kNotSpecified;

      // An empty dictionary means nothing has been loaded yet, so every database is read once up
      // front.
      if (DoesTableExists_cache.Count == 0)
      {
        ResetDoesTableExistsCache();
      }

      foreach (eDatabase e in Enum.GetValues(typeof(eDatabase)))
      {
        if (e == eDatabase.kNotSpecified) continue;

        // A missing entry is added as an empty list so the reload below has a slot to replace.
        var tables = new string[0];
        if (!DoesTableExists_cache.ContainsKey(e))
        {
          DoesTableExists_cache.Add(e, tables.ToList());
        }

        // An empty list is reloaded on every call, so a database with no tables, or one that
        // failed to open, is queried each time.
        if (DoesTableExists_cache[e].Count == 0)
        {
          GetTablesNamesUnsorted(e, out tables);
          DoesTableExists_cache[e] = tables.ToList();
        }

        // The comparison ignores case, so "parts" finds a cached "Parts".
        if (DoesTableExists_cache[e].Contains(tableName, StringComparer.OrdinalIgnoreCase))
        {
          retval = true;
          retDb = e;
          break;
        }
      }

      // The cache may lack a table created after it was filled, so the databases are asked
      // directly before reporting failure.
      if (!retval)
      {
        foreach (eDatabase db in Enum.GetValues(typeof(eDatabase)))
        {
          if (DoesTableExistsNoCache(db, tableName))
          {
            retval = true;
            retDb = db;
            // The first loop made an entry for every database other than kNotSpecified, so this
            // Add has a list to append to.
            DoesTableExists_cache[db].Add(tableName);
            break;
          }
        }
      }

      return retval;
    }

    /// <summary>
    /// Checks one database for a table. When the list has to be loaded, the answer comes from that
    /// fresh read without a second query. When a loaded list misses the name, the database is
    /// queried directly and a hit is added to the list. Values outside kBase up to but not
    /// including kMaxDBs return false without touching the cache.
    /// </summary>
    static public bool DoesTableExists(eDatabase db, string tableName)
    {
      if (db < eDatabase.kBase || db >= eDatabase.kMaxDBs)
      {
        return false;
      }

      var tables = new string[0];
      if (!DoesTableExists_cache.ContainsKey(db))
      {
        DoesTableExists_cache.Add(db, tables.ToList());
      }

      if (DoesTableExists_cache[db].Count == 0)
      {
        GetTablesNamesUnsorted(db, out tables);
        DoesTableExists_cache[db] = tables.ToList();
        if (DoesTableExists_cache[db].Contains(tableName, StringComparer.OrdinalIgnoreCase))
        {
          return true;
        }

        return false;
      }

      // A hit in the cached list is trusted without querying the database.
      if (DoesTableExists_cache[db].Contains(tableName, StringComparer.OrdinalIgnoreCase))
      {
        return true;
      }
      // check DB because cached data can be outdated (another instance deleted or added some table)
      if (DoesTableExistsNoCache(db, tableName))
      {
        DoesTableExists_cache[db].Add(tableName);
        return true;
      }

      return false;
    }

    static public bool DoesTableExistsNoCache(eDatabase db, string tableName)
    {
      // Queries the schema directly, bypassing and not updating the cache. Any exception, from a
      // bad path, a failed open or the schema call, leaves the result false.
      bool retval = false;
      if (db >= eDatabase.kBase && db < eDatabase.kMaxDBs)
      {
        try
        {
          IDatabase loader = DatabaseFactory.CreateDatabase();

          var path = loader.GetDatabasePath(db);
          // An empty path counts as present and goes straight to connecting; a non-empty path must
          // name an existing file before a connection is tried.
          var bExists = path.Length == 0;
          if (!bExists)
          {
            bExists = File.Exists(path);
          }
          if (bExists)
          {
            using (DbConnection conn = loader.CreateConnection(db))
            {
              conn.Open();

              // (TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE)  RESTRICTIONS = null

              using (DataTable tables = conn.GetSchema("TABLES", new[] { null, null, tableName }))
              {
                // The restriction array fills the third slot, TABLE_NAME, so any returned row
                // means the table exists.
                if (tables != null && tables.Rows.Count > 0)
                {
                  retval = true;
                }
              }
            }
          }
        }
        catch (Exception)
        {
        }
      }
      return retval;
    }

    /// <summary>
    /// Reads the COLUMNS schema for one table and filters it in memory. Unlike the table checks,
    /// nothing here catches exceptions, so a failed open or schema read reaches the caller.
    /// </summary>
    static public bool DoesColumnExists(eDatabase db, string tableName, string columnName)
    {
      bool retval = false;

      var dynLoader = DatabaseFactory.CreateDatabase();
      using (var conn = dynLoader.CreateConnection(db))
      {
        conn.Open();

        using (var dt = conn.GetSchema("COLUMNS", new[] { null, null, tableName }))
        {
          // DataTable.Select compares strings case-insensitively by default, so "Length" matches a
          // column named "LENGTH".
          var resultSet = dt.Select(string.Format("COLUMN_NAME='{0}' AND TABLE_NAME='{1}'", columnName, tableName));
          if (resultSet != null && resultSet.Length > 0)
          {
            retval = true;
          }
        }
      }

      return retval;
    }

    /// <summary>
    /// Lists table names in whatever order the provider returns them. names is never null: it stays
    /// an empty array on a missing file, an error or a database with no tables, and the result is
    /// true only if at least one name was read.
    /// </summary>
    static public bool GetTablesNamesUnsorted(eDatabase db, out string[] names)
    {
      bool retval = false;
      names = new string[0];
      try
      {
        IDatabase loader = DatabaseFactory.CreateDatabase();

        // check the db exists
        var path = loader.GetDatabasePath(db);
        // An empty path means no file to check; otherwise connecting is skipped when the file is
        // missing.
        var bExists = path.Length == 0;
        if (!bExists)
        {
          bExists = File.Exists(path);
        }

        if (bExists)
        {
          using (DbConnection conn = loader.CreateConnection(db))
          {
            conn.Open();
            // (TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE)  RESTRICTIONS = null
            using (DataTable tables = conn.GetSchema("TABLES"))
            {
              if (tables != null)
              {
                int nRows = tables.Rows.Count;
                names = new string[nRows];
                for (int i = 0; i < nRows; ++i)
                {
                  // Index 2 is the TABLE_NAME field, the third of the schema columns listed above.
                  names[i] = tables.Rows[i][2].ToString();
                  retval = true;
                }
              }
            }
          }
        }
      }
      catch (Exception)
      {
      }
      return retval;
    }

    /// <summary>
    /// Same as GetTablesNamesUnsorted but sorted with invariant-culture rules; on failure the empty
    /// array is returned unsorted.
    /// </summary>
    static public bool GetTablesNames(eDatabase db, out string[] names)
    {
      bool bSucc = GetTablesNamesUnsorted(db, out names);
      if (bSucc)
      {
        Array.Sort(names, StringComparer.InvariantCulture);
      }
      return bSucc;
    }

    /// <summary>
    /// Returns the COLUMNS schema rows of a table ordered by ORDINAL_POSITION, so index i is the
    /// table's i-th column. Other methods rely on this order: index 0 is treated as the key column
    /// and index 1 as the run name. Results are cached under "db_table" and only a non-empty result
    /// is stored, so a missing table is queried each call. On a miss, columns is an empty array
    /// rather than null, and connection errors propagate.
    /// </summary>
    static public bool GetTableStructure(eDatabase db, string tableName, out DataRow[] columns)
    {
      bool bRetOk = false;
      // The underscore separator differs from s_tableCache's key, which joins db and table name
      // with nothing between them.
      var key = db.ToString() + "_" + tableName;
      if (tableStructure.ContainsKey(key))
      {
        columns = tableStructure[key];
        bRetOk = true;
      }
      else
      {
        using (DbConnection conn = DatabaseFactory.CreateDatabase().CreateConnection(db))
        {
          conn.Open();
          using (DataTable schema = conn.GetSchema("COLUMNS", new[] { null, null, tableName }))
          {
            // sort by ORDINAL_POSITION
            columns = schema.Select(
                string.Format("TABLE_NAME='{0}'", tableName)
                , "ORDINAL_POSITION ASC"
            );
            // Only non-empty results are cached, so a table created later is found on a later
            // call.
            if (columns != null && columns.Length > 0)
            {
              bRetOk = true;
              tableStructure.Add(key, columns);
            }
          }
        }
      }
      return bRetOk;
    }

    /// <summary>
    /// Runs a statement on a fresh connection. The result is true when the affected count is
    /// nonzero, which includes the -1 that ADO.NET returns for statements other than INSERT, UPDATE
    /// and DELETE. The data cache is not reset here; callers do that.
    /// </summary>
    static public bool ExecuteSQLStatement(eDatabase db, string sql)
    {
      bool retval = false;

      var dynLoader = DatabaseFactory.CreateDatabase();
      using (var conn = dynLoader.CreateConnection(db))
      {
        conn.Open();

        using (var cmd = dynLoader.CreateCommand(sql, conn))
        {
          retval = cmd.ExecuteNonQuery() != 0;
        }
      }

      return retval;
    }

    static public bool ReadRecord(eDatabase db, string tableName, List<ColumnInfo> keys, ref List<ColumnInfo> columns)
    {
      // Reads one row. The SELECT lists the names from columns in order, and keys become WHERE
      // conditions bound to @PARAM0, @PARAM1 and so on. Only the first returned row is read, and
      // each columns[i].Value is set from reader position i, so the list order must match the
      // SELECT order built from it. With an empty keys list there is no WHERE, and the first row
      // of the table is read.
      bool bRetOk = false;
      // select 

      var dynLoader = DatabaseFactory.CreateDatabase();
      using (var conn = dynLoader.CreateConnection(db))
      {
        conn.Open();

        using (var commBuild = dynLoader.CreateCommandBuilder())
        {
          using (var comm = dynLoader.CreateCommand())
          {
            comm.Connection = conn;
            // Select
            var columnNames = string.Join(",", columns.Select(c => commBuild.QuoteIdentifier(c.Name)));

            // Map Cols to params
            var params_ = GetParametersForColumns(keys, comm);

            // columns must contain at least one entry, otherwise the SELECT list is empty.
            var sel = new StringBuilder(string.Format("SELECT {0} FROM {1}", columnNames, commBuild.QuoteIdentifier(tableName)));
            // WHERE
            var selWhere = BuildParametricWhereClause(commBuild, keys, params_);
            // Append clauses
            sel.Append(selWhere);

            comm.CommandText = sel.ToString();
            comm.Parameters.AddRange(params_.Values.ToArray());

            // The using declaration disposes the reader when the enclosing block ends, before the
            // connection closes.
            using var dr = comm.ExecuteReader();
            if (dr.HasRows)
            {
              dr.Read();
              // Values arrive as provider objects; a NULL field arrives as DBNull, not null.
              for (int i = 0; i < columns.Count; ++i)
              {
                columns[i].Value = dr.GetValue(i);
              }
              bRetOk = true;
            }
          }
        }
      }
      return bRetOk;
    }

    static public bool InsertRecord(eDatabase db, string tableName, List<ColumnInfo> columns)
    {
      // Inserts one row with a parameter per column. Column names and parameter names are both
      // taken from the same columns list, so position n of the column list pairs with @PARAMn. On
      // success the table's cached data is dropped so cached reads see the new row.
      var dynLoader = DatabaseFactory.CreateDatabase();
      using (var conn = dynLoader.CreateConnection(db))
      {
        conn.Open();

        using (var commBuild = dynLoader.CreateCommandBuilder())
        {
          using (var comm = dynLoader.CreateCommand())
          {
            comm.Connection = conn;
            // A column whose Value is null gets a parameter with no value assigned.
            var params_ = GetParametersForColumns(columns, comm);

            // INSERT INTO tableName(columns...) VALUES(params...)
            var insertComm = string.Format(
                "INSERT INTO {0}({1}) VALUES({2})",
                commBuild.QuoteIdentifier(tableName),
                string.Join(",", columns.Select(c => commBuild.QuoteIdentifier(c.Name))),
                string.Join(",", params_.Values.Select(c => c.ParameterName))
            );

            comm.CommandText = insertComm;
            comm.Parameters.AddRange(params_.Values.ToArray());

            // A zero count means nothing was inserted, so the cache is left as it is and false is
            // returned.
            int nRowsAffected = comm.ExecuteNonQuery();

            if (nRowsAffected != 0)
            {
              // if we insert a value in db table reset the cached table
              resetDataCache(db, tableName);
              return true;
            }
          }
        }
      }
      return false;
    }

    static public bool UpdateRecord(eDatabase db, string tableName, List<ColumnInfo> keys, List<ColumnInfo> columnsToUpdate)
    {
      // Updates rows matching every key. SET parameters are numbered first and WHERE parameters
      // continue from setParams.Count, so the names never clash. For example, two columns to
      // update and one key give @PARAM0 and @PARAM1 in SET and @PARAM2 in WHERE.
      bool bRetOk = false;
      var dynLoader = DatabaseFactory.CreateDatabase();
      using (var conn = dynLoader.CreateConnection(db))
      {
        conn.Open();

        using (var commBuild = dynLoader.CreateCommandBuilder())
        {
          using (var comm = dynLoader.CreateCommand())
          {
            comm.Connection = conn;

            var setParams = GetParametersForColumns(columnsToUpdate, comm);
            var whereParams = GetParametersForColumns(keys, comm, setParams.Count);

            var selComm = new StringBuilder();
            // Update
            selComm.Append(string.Format("UPDATE {0}", commBuild.QuoteIdentifier(tableName)));

            // WHERE
            string selWhere = BuildParametricWhereClause(commBuild, keys, whereParams);
            string selSet = BuildParametricSetClause(commBuild, columnsToUpdate, setParams);
            // Append clauses
            selComm.Append(selSet);
            // SET has to come before WHERE in the statement, whatever order the clauses were built
            // in.
            selComm.Append(selWhere);

            comm.CommandText = selComm.ToString();
            comm.Parameters.AddRange(setParams.Values.ToArray());
            comm.Parameters.AddRange(whereParams.Values.ToArray());

            int nRowsAffected = comm.ExecuteNonQuery();
            if (nRowsAffected != 0)
            {
              // if we update a value in db, table change and maybe someone interested to see the change.
              resetDataCache(db, tableName);
              bRetOk = true;
            }
          }
        }
      }
      return bRetOk;
    }

    static public bool DeleteRecord(eDatabase db, string tableName, List<ColumnInfo> keys)
    {
      // Deletes the rows matching every key column's value. With an empty keys list,
      // BuildParametricWhereClause returns an empty string and the DELETE has no condition. The
      // cache is reset only when at least one row was removed.
      bool bRetOk = false;
      var dynLoader = DatabaseFactory.CreateDatabase();
      using (var conn = dynLoader.CreateConnection(db))
      {
        conn.Open();

        using (var commBuild = dynLoader.CreateCommandBuilder())
        {
          using (var comm = dynLoader.CreateCommand())
          {
            comm.Connection = conn;

            var paramsForWhere = GetParametersForColumns(keys, comm);

            var selComm = new StringBuilder();
            // DELETE FROM WHERE
            selComm.Append(string.Format("DELETE FROM {0}", commBuild.QuoteIdentifier(tableName)));

            // WHERE
            string selWhere = BuildParametricWhereClause(commBuild, keys, paramsForWhere);
            // Append clauses
            selComm.Append(selWhere);

            comm.CommandText = selComm.ToString();
            comm.Parameters.AddRange(paramsForWhere.Values.ToArray());

            int nRowsAffected = comm.ExecuteNonQuery();
            if (nRowsAffected != 0)
            {
              // if we delete a value in db, table change and maybe someone interested to see the change.
              resetDataCache(db, tableName);
              bRetOk = true;
            }
          }
        }
      }
      return bRetOk;
    }

    static public bool SetTableColumnValue(eDatabase db, string tablename, string keyColumnName, string key, int iColumn, object data)
    {
      DataRow[] rows;
      // Sets one field, picked by its ordinal position iColumn, in the row whose keyColumnName
      // equals key, using a statement built as literal text. The new value is formatted with the
      // invariant culture. A string value is cut to the column's maximum length, then written as
      // N'...' with embedded quotes doubled. The key is quoted according to the key column's
      // DATA_TYPE. The data cache is reset whether or not a row changed.
      bool bRetOk = GetTableStructure(db, tablename, out rows);
      if (bRetOk)
      {
        string columnName = rows[iColumn]["COLUMN_NAME"].ToString();

        // A null value becomes an empty string and is then written unquoted, and a number such as
        // 3.5 is written as "3.5" under every culture.
        var strData = String.Format(CultureInfo.InvariantCulture, "{0}", data ?? string.Empty);
        if (data is string)
        {
          var dataString = data.ToString();

          // If the column is specific, normally truncate the information first to avoid an error.
          int? maxDataLength = rows[iColumn]["CHARACTER_MAXIMUM_LENGTH"] as int?;
          // The "as int?" cast yields null for a length stored as any other type, and then no
          // truncation happens.
          if (maxDataLength != null && maxDataLength > 0 && dataString.Length > maxDataLength)
          {
            dataString = dataString.Substring(0, maxDataLength.Value);
          }

          // For example, "O'Neil" is written as N'O''Neil'.
          strData = string.Format("N'{0}'", dataString.Replace("'", "''"));
        }

        bool keyColumnFound = false;
        // Only the schema row of the key column decides how the key is quoted.
        foreach (var keyColumnCandidate in rows)
        {
          if (keyColumnCandidate["COLUMN_NAME"].ToString() != keyColumnName)
          {
            continue;
          }

          var datatype = keyColumnCandidate["DATA_TYPE"].ToString();

          // Character keys are always quoted, so a key "12" on a varchar column becomes '12',
          // while on an int column it stays 12.
          if (datatype == "varchar" || datatype == "nvarchar")
          {
            EncloseAndEscape(ref key);
          }
          else if (key != null && !decimal.TryParse(key, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
          {
            EncloseAndEscape(ref key);
          }

          // nvarchar keys gain the N prefix unless EncloseAndEscape already left one, so "12"
          // becomes N'12'.
          if (datatype == "nvarchar" && !key.StartsWith("N'"))
          {
            key = "N" + key;
          }

          keyColumnFound = true;
          break;
        }

        // A key column missing from the schema still gets non-numeric keys quoted, so "abc"
        // becomes 'abc' and "7" stays 7.
        if (!keyColumnFound && key != null && !decimal.TryParse(key, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
        {
          EncloseAndEscape(ref key);
        }

        string query = @"update {0} set {1} = {2} where {3} = {4}";
        var strSQLStat = string.Format(query, QuoteName(tablename), QuoteName(columnName), strData, QuoteName(keyColumnName), key);
        bRetOk = ExecuteSQLStatement(db, strSQLStat);
        resetDataCache(db, tablename);
      }
      return bRetOk;
    }

    static public bool GetKeyAtRunname(eDatabase db, string tablename, string runNameValue, out object foundKey)
    {
      // Finds the first row whose second column equals runNameValue and returns that row's first
      // column. The match value is bound as a string parameter. A table with fewer than two schema
      // columns, or no matching row, returns false with foundKey null.
      foundKey = null;

      DataRow[] columns;
      bool bSucc = GetTableStructure(db, tablename, out columns);
      // GetTableStructure returns an empty array, not null, for a missing table, so this check
      // covers that case too.
      if (columns.Length < 2)
      {
        bSucc = false;
      }

      if (bSucc)
      {
        bSucc = false;

        string columnKey = columns[1]["COLUMN_NAME"].ToString();

        var dynLoader = DatabaseFactory.CreateDatabase();
        using (DbConnection conn = dynLoader.CreateConnection(db))
        {
          var sqlQuery = string.Format("SELECT * FROM {0} WHERE {1} = @runnameValue", QuoteName(tablename), QuoteName(columnKey));
          using (var sel = dynLoader.CreateCommand(sqlQuery, conn))
          {
            var pr = sel.CreateParameter();
            pr.ParameterName = "runnameValue";
            pr.DbType = DbType.String;
            pr.Value = runNameValue;
            sel.Parameters.Add(pr);

            conn.Open();
            using (DbDataReader dr = sel.ExecuteReader())
            {
              if (dr.HasRows)
              {
                dr.Read();
                // Position 0 of "SELECT *" is the first column, which is taken to hold the key.
                foundKey = dr.GetValue(0);
                bSucc = true;
              }
            }
          }
        }
      }
      return bSucc;
    }

    static public bool GetRunnameAtKey(eDatabase db, string tablename, object key, out string runNameValue)
    {
      // The reverse of GetKeyAtRunname: it matches the first column against key and returns the
      // second column as text. The key is formatted with the invariant culture and bound as a
      // string parameter, so a null key searches for the empty string.
      runNameValue = null;

      DataRow[] columns;
      bool bSucc = GetTableStructure(db, tablename, out columns);
      if (columns.Length < 2)
      {
        bSucc = false;
      }

      if (bSucc)
      {
        bSucc = false;

        string columnKey = columns[0]["COLUMN_NAME"].ToString();

        var dynLoader = DatabaseFactory.CreateDatabase();
        using (DbConnection conn = dynLoader.CreateConnection(db))
        {
          string strKey = String.Format(CultureInfo.InvariantCulture, "{0}", key ?? string.Empty);
          var sqlQuery = string.Format("select * from {0} where {1} = @keyValue", QuoteName(tablename), QuoteName(columnKey));
          using (var sel = dynLoader.CreateCommand(sqlQuery, conn))
          {
            var pr = sel.CreateParameter();
            pr.ParameterName = "keyValue";
            pr.DbType = DbType.String;
            pr.Value = strKey;
            sel.Parameters.Add(pr);

            conn.Open();
            using (DbDataReader dr = sel.ExecuteReader())
            {
              if (dr.HasRows)
              {
                dr.Read();
                // A NULL run name comes back as the empty string, since DBNull.ToString returns
                // "".
                runNameValue = dr.GetValue(1).ToString();
                bSucc = true;
              }
            }
          }
        }
      }
      return bSucc;
    }

    static public bool DeleteLine(eDatabase db, string tablename, object key)
    {
      // Deletes the rows whose column named exactly Key equals key, in every table. String keys
      // are quoted and escaped, while other values go in as invariant-culture text: 42 gives
      // "where [Key] = 42" and "A'1" gives "where [Key] = 'A''1'". The cache is reset whatever the
      // result.
      string strKey = String.Format(CultureInfo.InvariantCulture, "{0}", key ?? string.Empty);

      if (key != null && key is string)
      {
        EncloseAndEscape(ref strKey);
      }

      string query = $"delete from {QuoteName(tablename)} where [Key] = {strKey}";

      bool retVal = ExecuteSQLStatement(db, query);
      resetDataCache(db, tablename);
      return retVal;
    }

    static public object GetNextAvailableKey(eDatabase db, string tablename, bool lookForOwnerToFindKey)
    {
      // Returns the next unused key for tablename as an int, or as a prefixed string when the
      // first column is varchar or nvarchar. The owner path reads a start value and prefix from
      // DevelopersIDs. It falls back to the Default_INT setting with prefix "_", then to 20000
      // with "_". Without owner lookup the start is 1 with no prefix. The search loads the whole
      // table and tries start+1, start+2 and so on until no row matches.
      int nextAvailableKey = -1;
      string prefix = string.Empty;
      if (lookForOwnerToFindKey)
      {
        // find settings default for key generation
        // Stage 1: check user settings -> if empty search machine settings
        // Stage 2: find one with prefix (something like _[deflt key number] or *[deflt key number]). 
        string owner = "-";
        // "-" is the owner looked up in DevelopersIDs when the settings table has no owner entry.
        object ovalue = null;
        if (DatabaseAccess.GetTableColumnValue(eDatabase.kSettings, "Default_STR", "Key", m_sccDefaultOwnerKey, 1, out ovalue))
        {
          owner = String.Format(CultureInfo.InvariantCulture, "{0}", ovalue ?? string.Empty);
        }

        // Columns 2, 3 and 4 of the matched DevelopersIDs row are read by position as start key,
        // end key and prefix.
        if (GetTableColumnValue(eDatabase.kBase, "DevelopersIDs", "CompanyText", owner, 2, out ovalue))
        {
          nextAvailableKey = (int)ovalue;
        }

        if (GetTableColumnValue(eDatabase.kBase, "DevelopersIDs", "CompanyText", owner, 3, out ovalue))
        {
          var endAvailableKey = (int)ovalue;
        }

        // A prefix of "*" stands for no prefix at all.
        if (GetTableColumnValue(eDatabase.kBase, "DevelopersIDs", "CompanyText", owner, 4, out ovalue))
        {
          prefix = (string)ovalue;
          if (prefix == "*")
          {
            prefix = "";
          }
        }

        // -1 means no owner row supplied a start, so the settings default is tried next.
        if (-1 == nextAvailableKey)
        {
          if (GetTableColumnValue(eDatabase.kSettings, "Default_INT", "Key", m_sccDefaultNewKeyValue, 1, out ovalue))
          {
            nextAvailableKey = (int)ovalue;
            prefix = "_";
          }
        }
        // final attempt, just do something
        if (-1 == nextAvailableKey)
        {
          nextAvailableKey = 20000;
          prefix = "_";
        }
      }
      else
      {
        // With no owner lookup, the first candidate is 2, because the loop below increments before
        // testing.
        nextAvailableKey = 1;
        prefix = "";
      }


      // get the column info (data type)
      String columnKey = string.Empty;
      bool isString = false;
      DataRow[] columns;
      if (GetTableStructure(db, tablename, out columns))
      {
        // The key is taken to be the first column in ordinal order.
        columnKey = columns[0]["COLUMN_NAME"].ToString();
        string dataType = columns[0]["DATA_TYPE"].ToString();
        if (dataType == "varchar" || dataType == "nvarchar")
        {
          isString = true;
        }
        else
        {
          // A prefix cannot be part of a numeric key, so it is dropped; keys for int columns are
          // plain numbers.
          prefix = "";
        }
      }

      // begin searching from the last key if the same table was searched and the last key is higher
      if (m_lastAppendTable == (db.ToString() + "_" + tablename))
      {
        // The last key issued is only a lower bound while the same table is asked for again. Keys
        // below it are not retried, so after handing out 20005 the next search for that table
        // starts at 20006 even if lower keys were freed.
        nextAvailableKey = nextAvailableKey < m_lastKey ? m_lastKey : nextAvailableKey;
      }
      else
      {
        // A different table discards the remembered key, and the search restarts from the
        // configured start.
        m_lastAppendTable = db.ToString() + "_" + tablename;
        m_lastKey = -1;
      }

      // read the table contents
      DataTable table = null;
      var dynLoader = DatabaseFactory.CreateDatabase();
      using (DbConnection conn = dynLoader.CreateConnection(db))
      {
        string query = string.Format("select * from {0}", QuoteName(tablename));
        using (var comm = dynLoader.CreateCommand(query, conn))
        {
          conn.Open();
          using (DbDataReader dr = comm.ExecuteReader())
          {
            table = new DataTable();
            // The whole table is read once, and the candidates are checked in memory rather than
            // with one query each.
            table.Load(dr);
          }
        }
      }

      //find the next available id
      var nextAvailableKeyInDb = false;
      var keyString = string.Empty;
      do
      {
        nextAvailableKey++;
        keyString = string.Format("{0}{1}", prefix, nextAvailableKey);
        nextAvailableKeyInDb = false;
        // String keys are compared quoted and numeric keys unquoted. For example, with prefix "_",
        // a start of 20000 and rows "_20001" and "_20002", the loop tests _20001, _20002 and
        // _20003 and returns "_20003".
        string select = isString ?
            string.Format("[{0}] = '{1}'", columnKey, keyString)
            : string.Format("[{0}] = {1}", columnKey, keyString);
        DataRow[] sel = table.Select(select);
        if (sel != null && sel.Length != 0)
        {
          nextAvailableKeyInDb = true;
        }
      }
      while (nextAvailableKeyInDb);

      // Stored even for string keys, so the next call for this table resumes above the number
      // part.
      m_lastKey = nextAvailableKey;


      // we don't need this but let's not change the API
      if (!isString)
      {
        return nextAvailableKey;
      }

      return keyString;
    }

    static public bool AppendNewLine(eDatabase db, string tablename, ref object key, bool lookForOwnerToFindKey, bool useGivenKey = false)
    {

      // Adds one row holding defaults for every column and key in the first column, using a
      // statement built as literal text. Unless useGivenKey is set, key is replaced through the
      // ref parameter by a generated one, which lets the caller see it. Each default is the
      // schema's COLUMN_DEFAULT or, if absent, GetDefaultValue for the type. The cache is reset
      // only on success.
      if (!useGivenKey)
      {
        key = GetNextAvailableKey(db, tablename, lookForOwnerToFindKey);
      }

      // A generated key is never null, but a given one can be, and then no row is written.
      if (key == null)
      {
        return false;
      }

      DataRow[] columns;
      GetTableStructure(db, tablename, out columns);

      string[] columnName = new string[columns.Length];
      object[] columnValue = new object[columns.Length];

      // Values follow the ordinal column order, so column 0, the key, is overwritten with the key
      // after the loop.
      for (int i = 0; i < columns.Length; ++i)
      {
        string colName = columns[i]["COLUMN_NAME"].ToString();
        string dataType = columns[i]["DATA_TYPE"].ToString();
        columnName[i] = colName;
        // A schema default that is a string, such as a default expression, is later written as a
        // quoted literal of that text.
        if (columns[i]["COLUMN_DEFAULT"] is DBNull)
        {
          columnValue[i] = GetDefaultValue(dataType);
        }
        else
        {
          columnValue[i] = columns[i]["COLUMN_DEFAULT"];
        }
      }

      // override default key
      columnValue[0] = key;

      StringBuilder strValue = new StringBuilder();
      StringBuilder strName = new StringBuilder();


      for (int i = 0; i < columnName.Length; ++i)
      {
        if (i != 0)
        {
          strName.Append(',');
          strValue.Append(',');
        }
        strName.Append(QuoteName(columnName[i]));
        // Strings are quoted with embedded quotes doubled, so "a'b" becomes 'a''b'.
        if (columnValue[i] is string)
        {
          strValue.Append("'" + columnValue[i].ToString().Replace("'", "''") + "'");
        }
        else if (columnValue[i] is DateTime)
        {
          // DateTime values are written as 'yyyy-MM-dd HH:mm:ss' using invariant digits.
          strValue.Append(
              (columnValue[i] is DBNull) ? "NULL" :
              "'" + ((DateTime)columnValue[i]).ToString(@"yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "'"
          );
        }
        else
        {
          // null and DBNull become the keyword NULL; numbers use the invariant culture, so 2.5 is
          // written as 2.5 and not 2,5.
          strValue.Append(String.Format(CultureInfo.InvariantCulture, "{0}", (columnValue[i] is DBNull || columnValue[i] == null) ? "NULL" : columnValue[i]));
        }
      }

      var databaseLoader = DatabaseFactory.CreateDatabase();
      // Constraints on the table are disabled through the database object before the insert; the
      // null-conditional skips this when the factory returns null.
      databaseLoader?.DisableConstraints(db, tablename);

      string query = @"insert into {0} ({1}) values ({2})";
      string strSQLStat = string.Format(query, QuoteName(tablename), strName, strValue);
      // The result comes straight from ExecuteSQLStatement, so one inserted row gives true.
      bool retVal = ExecuteSQLStatement(db, strSQLStat);
      if (retVal)
      {
        resetDataCache(db, tablename);
      }

      return retVal;
    }

    static public bool GetTableValues(eDatabase db, string sqlQuery, out DataRow[] rows)
    {
      // Runs any query text and returns its rows. rows stays null and the result is false when the
      // query returns nothing. RowsLoader keeps every row the reader returns.
      rows = null;
      bool bRetOk = false;

      var dynLoader = DatabaseFactory.CreateDatabase();
      using (DbConnection conn = dynLoader.CreateConnection(db))
      {
        using (var comm = dynLoader.CreateCommand(sqlQuery, conn))
        {
          conn.Open();
          using (DbDataReader dr = comm.ExecuteReader())
          {
            if (dr.HasRows)
            {
              var t = new DataTable();
              RowsLoader.Load(t, dr);

              rows = new DataRow[t.Rows.Count];
              t.Rows.CopyTo(rows, 0);
              bRetOk = true;
            }
          }
        }
      }
      return bRetOk;
    }

    /// <summary>
    /// Get a wrapper to the table segments
    /// </summary>
    /// <param name="selectColumn">column name</param>
    /// <param name="tableName">table name</param>
    /// <param name="rows">OUT param -> result row values</param>
    static public bool GetTableValuesByCondition(eDatabase db, string selectColumn, string tableName, Dictionary<string, List<object>> conditions, out DataRow[] rows, List<string> orderByColumns = null)
    {
      // A null or empty column name leaves the list empty, and the overload below then selects all
      // columns.
      var selectColumns = new List<string>();
      if (!string.IsNullOrEmpty(selectColumn))
      {
        selectColumns.Add(selectColumn);
      }

      return GetTableValuesByCondition(db, selectColumns, tableName, conditions, out rows, orderByColumns);
    }

    /// <summary>
    /// Can get multiple columns with one query
    /// </summary>
    static public bool GetTableValuesByCondition(eDatabase db, List<string> selectColumns, string tableName, Dictionary<string, List<object>> conditions, out DataRow[] rows, List<string> orderByColumns = null)
    {
      // Builds "SELECT cols FROM table" with optional WHERE and ORDER BY clauses. A condition key
      // with one value becomes "= value" and one with more becomes "IN (...)"; keys with no values
      // are skipped. Values go through EncloseAndEscape, so strings are quoted and other objects
      // use ToString. For example, Type with A and B plus Id with 3 gives Type IN ('A', 'B') AND
      // Id = 3, with names quoted by the command builder. Only KeyNotFoundException is caught;
      // other errors reach the caller.
      rows = null;
      bool bRetOk = false;

      // execute
      var dynLoader = DatabaseFactory.CreateDatabase();
      try
      {
        using (var conn = dynLoader.CreateConnection(db))
        using (var commBuild = dynLoader.CreateCommandBuilder())
        {
          // construct query
          var query = string.Format(
              "SELECT {0} FROM {1}",
              selectColumns.Count > 0 ? string.Join(", ", selectColumns.Select(c => commBuild.QuoteIdentifier(c))) : "*",
              commBuild.QuoteIdentifier(tableName)
          );

          // conditions must not be null; the LINQ call throws for a null dictionary, and that
          // exception is not caught.
          var validItems = conditions.Where(kvp => kvp.Value.Count > 0); // filter valid info
          if (validItems.Count() > 0)
          {
            var sqlWhere = string.Format(
                " WHERE {0}",
                string.Join(" AND ",
                    validItems.Select(
                        kvp =>
                        {
                          if (kvp.Value.Count <= 1)
                            return string.Format("{0} = {1}", commBuild.QuoteIdentifier(kvp.Key), EncloseAndEscape(kvp.Value.First()));

                          return string.Format(
                              "{0} IN ({1})",
                              commBuild.QuoteIdentifier(kvp.Key),
                              string.Join(", ", kvp.Value.Select(v => EncloseAndEscape(v)))
                          );
                        }
                    )
                )
            );

            query = query + sqlWhere;
          }

          // Append order by clause(s) if any
          if (orderByColumns != null && orderByColumns.Count > 0)
          {
            // Empty or null names in orderByColumns are skipped.
            var sqlOrderBy = string.Format(
                " ORDER BY {0}",
                string.Join(", ", orderByColumns
                    .Where(s => !string.IsNullOrEmpty(s))
                    .Select(s => commBuild.QuoteIdentifier(s)))
            );
            query = query + sqlOrderBy;
          }

          // execute
          using (var comm = dynLoader.CreateCommand())
          {
            comm.Connection = conn;
            comm.CommandText = query;
            // The connection opens only once the full query text is ready.
            conn.Open();
            using (DbDataReader reader = comm.ExecuteReader())
            {
              if (reader.HasRows)
              {
                var t = new DataTable();
                RowsLoader.Load(t, reader);

                rows = new DataRow[t.Rows.Count];
                t.Rows.CopyTo(rows, 0);
                bRetOk = true;
              }
            }
          }
        }
      }
      catch (KeyNotFoundException)
      {
        // something is wrong with conditions dict or OrderByColumns
      }
      return bRetOk;
    }



    #region dataCache
    /// <summary>
    /// Read once when the class is first used, from the user settings under "\Database"; a missing
    /// value counts as 1, so the cached path is on by default.
    /// </summary>
    static bool bUseTableCache = (int)Settings.Instance.GetValue(Paths.ASSettingsPath_UserSettings + "\\Database", "UseTableCache", 1) != 0;
    /// <summary>
    /// Whole tables read by getCacheTable, keyed by db.ToString() followed directly by the table
    /// name; resetDataCache removes and disposes entries.
    /// </summary>
    static Dictionary<String, DataTable> s_tableCache = new Dictionary<String, DataTable>();

    /// <summary>
    /// Returns the cached copy of a whole table, loading it with "select *" on first use. A table
    /// with no rows is not cached and returns false, so it is queried again on each call.
    /// </summary>
    static private bool getCacheTable(eDatabase db, string tablename, out DataTable table)
    {
      table = null;
      bool retVal = false;

      string key = db.ToString() + tablename;

      if (s_tableCache.ContainsKey(key))
      {
        table = s_tableCache[key];
        retVal = true;
      }
      else
      {
        var dynLoader = DatabaseFactory.CreateDatabase();
        using (DbConnection conn = dynLoader.CreateConnection(db))
        {
          string query = string.Format("select * from {0}", QuoteName(tablename));
          using (var comm = dynLoader.CreateCommand(query, conn))
          {
            conn.Open();
            using (DbDataReader dr = comm.ExecuteReader())
            {
              // The key is added only here, after a successful load, so the key check above and
              // this Add stay consistent.
              if (dr.HasRows)
              {
                DataTable t = new DataTable();
                t.Load(dr);
                s_tableCache.Add(key, t);

                table = t;
                retVal = true;
              }
            }
          }
        }
      }
      return retVal;
    }

    /// <summary>
    /// Invalidates caches in three ways. With no table name and a known name list for db, every
    /// listed table is reset in turn. With no table name and no list, only that database's cached
    /// data tables are dropped. kNotSpecified with a name resets that table in every database whose
    /// list holds it. Otherwise one table loses its data, its schema entry and its place in the
    /// name list; the name is added back on the next DoesTableExists miss that finds it.
    /// </summary>
    static public void resetCache(eDatabase db, string tablename = null)
    {
      if (string.IsNullOrWhiteSpace(tablename))
      {
        // reset all tables
        if (DoesTableExists_cache.Keys.Contains(db))
        {
          // The names are copied before the list is cleared, because the loop below needs them
          // after Clear empties it.
          var tempReset = new List<string>();
          foreach (var str in DoesTableExists_cache[db])
          {
            tempReset.Add(str);
          }

          DoesTableExists_cache[db].Clear();       // cleanup the already cached array

          foreach (var str in tempReset)
          {
            resetCache(db, str);  // invalidate all in the list (will be added again if table exist)
          }
        }
        else
        {
          resetDataCache(db);
        }
        return;
      }

      // The Contains check in this loop is case-sensitive, unlike the lookups in DoesTableExists,
      // so the name must match the cached spelling.
      if (db == eDatabase.kNotSpecified)
      {
        foreach (eDatabase e in Enum.GetValues(typeof(eDatabase)))
        {
          if (e == eDatabase.kNotSpecified) continue;

          if (DoesTableExists_cache.Keys.Contains(e) && DoesTableExists_cache[e].Contains(tablename))
          {
            resetCache(e, tablename);
          }
        }
        return;
      }

      // Cached rows are dropped before the schema, so the next read reloads both.
      resetDataCache(db, tablename);

      // remove structure
      string key = db.ToString() + "_" + tablename;
      if (tableStructure.ContainsKey(key))
      {
        tableStructure.Remove(key);
      }


      if (DoesTableExists_cache.Keys.Contains(db) && DoesTableExists_cache[db].Contains(tablename))
      {
        DoesTableExists_cache[db].Remove(tablename);        //remove the table from list
      }
    }

    /// <summary>
    /// Drops cached table data only; schema and name lists are untouched. With no table name, every
    /// entry whose key starts with db.ToString() is disposed and removed; otherwise only db plus
    /// tablename is removed.
    /// </summary>
    static private void resetDataCache(eDatabase db, string tablename = null)
    {
      if (string.IsNullOrWhiteSpace(tablename))
      {
        // reset all tables in database
        var tempReset = new List<string>();
        // Keys are collected first and removed afterwards, because a Dictionary cannot be changed
        // while it is being enumerated.
        foreach (string key in s_tableCache.Keys)
        {
          if (key.StartsWith(db.ToString()))
          {
            tempReset.Add(key);
            s_tableCache[key].Dispose();
          }
        }
        foreach (var str in tempReset)
        {
          s_tableCache.Remove(str);
        }
      }
      else
      {
        // remove one table
        string key = db.ToString() + tablename;
        if (s_tableCache.ContainsKey(key))
        {
          s_tableCache[key].Dispose();
          s_tableCache.Remove(key);
        }
      }
    }
    #endregion

    /// <summary>
    /// Returns field iColumn of the row whose keyColumnName equals key. While the table cache is
    /// on, the cached table is filtered with DataTable.Select and exactly one match is required;
    /// zero matches or duplicates give false. Otherwise an SQL query runs, and its first row is
    /// used even if several match. In both paths a DBNull result is replaced by the column's schema
    /// default or the type default.
    /// </summary>
    static public bool GetTableColumnValue(eDatabase db, string tablename, string keyColumnName, object key, int iColumn, out object ret)
    {
      ret = null;
      bool retVal = false;
      if (bUseTableCache)
      {
        DataTable cache = null;
        retVal = getCacheTable(db, tablename, out cache);
        if (retVal)
        {
          retVal = false;
          string strKey = String.Format(CultureInfo.InvariantCulture, "{0}", key ?? string.Empty);
          // String keys are quoted with quotes doubled, so "A'B" gives [Code] = 'A''B'; other keys
          // use invariant text, such as [Id] = 5.
          string selectStr =
              string.Format("[{0}] = {1}", keyColumnName, (key is string) ? string.Format("'{0}'", key.ToString().Replace("'", "''")) : strKey);
          var sel = cache.Select(selectStr);
          // Exactly one row must match; a key that appears twice in the cached table returns
          // false.
          if (1 == sel.Length)
          {
            ret = sel[0].ItemArray[iColumn];
            retVal = true;
          }
        }

        DataRow[] columns;
        // iColumn indexes the schema rows in ordinal order, the same order as the fields of
        // "select *".
        if ((ret is DBNull) && GetTableStructure(db, tablename, out columns))
        {
          string dataType = columns[iColumn]["DATA_TYPE"].ToString();
          if (columns[iColumn]["COLUMN_DEFAULT"] is DBNull)
          {
            ret = GetDefaultValue(dataType);
          }
          else
          {
            ret = columns[iColumn]["COLUMN_DEFAULT"];
          }
        }
      }
      else
      {
        // just use SQL, make it faster.
        var dynLoader = DatabaseFactory.CreateDatabase();
        using (DbConnection conn = dynLoader.CreateConnection(db))
        {
          // This literal query uses the same quoting rule as the cached path's filter.
          var sqlQuery = string.Format("select * from {0} where {1} = {2}", QuoteName(tablename), QuoteName(keyColumnName),
              (key is string) ? string.Format("'{0}'", key.ToString().Replace("'", "''")) :
              string.Format(CultureInfo.InvariantCulture, "{0}", key ?? string.Empty));
          using (var comm = dynLoader.CreateCommand(sqlQuery, conn))
          {
            conn.Open();
            using (DbDataReader dr = comm.ExecuteReader())
            {
              if (dr.HasRows)
              {
                dr.Read();
                // Only the first row is read, even if the key matches several.
                ret = dr.GetValue(iColumn);
                retVal = true;
              }
            }
          }
        }

        DataRow[] columns;
        if ((ret is DBNull) && GetTableStructure(db, tablename, out columns))
        {
          string dataType = columns[iColumn]["DATA_TYPE"].ToString();
          if (columns[iColumn]["COLUMN_DEFAULT"] is DBNull)
          {
            ret = GetDefaultValue(dataType);
          }
          else
          {
            ret = columns[iColumn]["COLUMN_DEFAULT"];
          }
        }

      }
      return retVal;
    }

    /// <summary>
    /// Returns column nColumn of every row matching whereClause, sorted by orderByClause. With the
    /// table cache on, both strings are DataTable.Select expressions; otherwise they are pasted
    /// into SQL after "where" and "order by". The same text must therefore be valid in both
    /// syntaxes. DBNull values are replaced by the column default, which is looked up once per
    /// call.
    /// </summary>
    static public bool GetColumnValues(eDatabase db, string tablename, string whereClause, string orderByClause, int nColumn, out object[] values)
    {
      values = null;
      bool retVal = false;

      if (bUseTableCache)
      {
        DataTable cache = null;
        retVal = getCacheTable(db, tablename, out cache);
        if (retVal)
        {
          retVal = false;
          DataRow[] rows = cache.Select(whereClause, orderByClause);
          // An nColumn past the last column leaves values null and the result false.
          if (rows.Length > 0 && rows[0].ItemArray.Count() > nColumn)
          {
            values = new object[rows.Length];
            for (int i = 0; i < rows.Length; i++)
            {
              values[i] = rows[i].ItemArray[nColumn];
            }
            if (values.Length > 0)
            {
              retVal = true;
            }
          }
        }
        if (retVal)
        {
          string dataType = string.Empty;
          object defVal = null;
          for (int i = 0; i < values.Length; i++)
          {
            if (values[i] is System.DBNull)
            {
              // The default is looked up only at the first DBNull; if the schema cannot be read,
              // those values become null.
              if (string.IsNullOrEmpty(dataType))
              {
                DataRow[] columns;
                if (GetTableStructure(db, tablename, out columns))
                {
                  dataType = columns[nColumn]["DATA_TYPE"].ToString();
                  if (columns[nColumn]["COLUMN_DEFAULT"] is System.DBNull)
                  {
                    defVal = DatabaseAccess.GetDefaultValue(dataType);
                  }
                  else
                  {
                    defVal = columns[nColumn]["COLUMN_DEFAULT"];
                  }
                }
              }
              values[i] = defVal;
            }
          }
        }
      }
      else
      {
        // just use SQL, make it faster.
        var dynLoader = DatabaseFactory.CreateDatabase();
        using (DbConnection conn = dynLoader.CreateConnection(db))
        {
          // Empty clauses are left out, so null for both reads the whole table in provider order.
          var sqlQuery = string.Format("select * from {0}", QuoteName(tablename));
          if (!string.IsNullOrEmpty(whereClause))
          {
            sqlQuery += " where ";
            sqlQuery += whereClause;
          }
          if (!string.IsNullOrEmpty(orderByClause))
          {
            sqlQuery += " order by ";
            sqlQuery += orderByClause;
          }
          using (var comm = dynLoader.CreateCommand(sqlQuery, conn))
          {
            conn.Open();
            using (DbDataReader dr = comm.ExecuteReader())
            {
              if (dr.HasRows)
              {
                DataTable t = new DataTable();
                RowsLoader.Load(t, dr);

                // Out-of-range columns are rejected here, and values stays null.
                if (nColumn < t.Columns.Count)
                {
                  values = new object[t.Rows.Count];
                  for (int i = 0; i < t.Rows.Count; ++i)
                  {
                    values[i] = t.Rows[i][nColumn];
                  }
                  retVal = true;
                }
              }
            }
          }
        }

        if (retVal)
        {
          string dataType = string.Empty;
          object defVal = null;
          for (int i = 0; i < values.Length; i++)
          {
            if (values[i] is System.DBNull)
            {
              if (string.IsNullOrEmpty(dataType))
              {
                DataRow[] columns;
                if (GetTableStructure(db, tablename, out columns))
                {
                  dataType = columns[nColumn]["DATA_TYPE"].ToString();
                  if (columns[nColumn]["COLUMN_DEFAULT"] is System.DBNull)
                  {
                    defVal = DatabaseAccess.GetDefaultValue(dataType);
                  }
                  else
                  {
                    defVal = columns[nColumn]["COLUMN_DEFAULT"];
                  }
                }
              }
              values[i] = defVal;
            }
          }
        }
      }
      return retVal;
    }


    /// <summary>
    /// Passes the copy straight to the database object's own CopyTable.
    /// </summary>
    static public void CopyTable(eDatabase db, string originalTable, string targetTable, bool copyOnlySchema)
    {
      var dynLoader = DatabaseFactory.CreateDatabase();
      dynLoader.CopyTable(db, originalTable, targetTable, copyOnlySchema);
    }

    /// <summary>
    /// Drops a table on the caller's open connection. No cache is reset here, and errors reach the
    /// caller.
    /// </summary>
    static public void DropTable(IDatabase db, DbConnection connection, string table)
    {
      var commandBuilder = db.CreateCommandBuilder();
      var quotedTable = commandBuilder.QuoteIdentifier(table);
      var dropCommand = "DROP TABLE " + quotedTable;
      using (var comm = connection.CreateCommand())
      {
        comm.CommandType = CommandType.Text;
        comm.CommandText = dropCommand;
        comm.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Copies rows with one INSERT ... SELECT on the caller's connection. mapColumns keys are
    /// source names and values target names; Dictionary's Keys and Values enumerate in the same
    /// order, so the two lists pair up. With a null map, SELECT * requires both tables to have
    /// matching column counts and order.
    /// </summary>
    static public void CopyTableContents(IDatabase db, DbConnection connection, string srcTable, string destTable,
        Dictionary<string, string> mapColumns)
    {
      DbCommandBuilder commBuild = db.CreateCommandBuilder();
      var sourceName = commBuild.QuoteIdentifier(srcTable);
      var targetName = commBuild.QuoteIdentifier(destTable);

      var query = "";
      if (mapColumns != null)
      {
        var srcColumns = string.Join(",", mapColumns.Keys.Select(c => commBuild.QuoteIdentifier(c)));
        var targetColumns = string.Join(",", mapColumns.Values.Select(c => commBuild.QuoteIdentifier(c)));

        query = "INSERT INTO " + targetName + "(" + targetColumns + ") SELECT " + srcColumns + " FROM " + sourceName;
      }
      else
      {
        query = "INSERT INTO " + targetName + " SELECT * FROM " + sourceName;
      }

      using (var comm = connection.CreateCommand())
      {
        comm.CommandType = CommandType.Text;
        comm.CommandText = query;
        comm.ExecuteNonQuery();
      }
    }

    public static ICollection<ColumnInfo> GetTableColumnsInfo(IDatabase db, DbConnection connection, string table)
    {
      var commandBuilder = db.CreateCommandBuilder();
      var quotedTable = commandBuilder.QuoteIdentifier(table);
      var selectCommand = "SELECT * FROM " + quotedTable;
      var columns = new List<ColumnInfo>();

      using (var comm = connection.CreateCommand())
      {
        comm.CommandText = selectCommand;
        comm.CommandType = CommandType.Text;
        // KeyInfo makes the schema table report key, unique and auto-increment flags.
        using (var reader = comm.ExecuteReader(CommandBehavior.KeyInfo))
        {
          var schemaTable = reader.GetSchemaTable();

          foreach (DataRow schemaRow in schemaTable.Rows)
          {
            ColumnInfo col = new ColumnInfo();
            col.Name = schemaRow[schemaTable.Columns["ColumnName"]].ToString();
            col.DataType = schemaRow[schemaTable.Columns["DataType"]].ToString();
            // The casts assume the provider fills these schema fields with non-null values of
            // these types.
            col.MaxLength = (int)schemaRow[schemaTable.Columns["ColumnSize"]];
            col.AllowNull = (bool)schemaRow[schemaTable.Columns["AllowDBNull"]];
            col.SqlDataType = schemaRow[schemaTable.Columns["DataTypeName"]].ToString();
            col.AutoIncrement = (bool)schemaRow[schemaTable.Columns["IsAutoIncrement"]];
            col.Unique = (bool)schemaRow[schemaTable.Columns["IsUnique"]];
            col.IsKey = (bool)schemaRow[schemaTable.Columns["IsKey"]];
            columns.Add(col);
          }
        }
      }

      // Read more specific info
      var row = 0;
      // Defaults are assigned by row position, so they are used only when the schema row count
      // equals the column count.
      var columnSchema = connection.GetSchema("Columns", new[] { null, null, table, null });
      // probably a bug in the adapter because it return tables and column schema in the first row.
      if (columnSchema.Rows.Count == columns.Count)
      {
        foreach (DataRow schema in columnSchema.Rows)
        {
          // A missing default, whether DBNull or empty text, formats as "" and is stored as null.
          string def = string.Format(CultureInfo.InvariantCulture, "{0}", schema[columnSchema.Columns["column_default"]] ?? string.Empty);
          if (def.Count() > 0)
          {
            columns[row].Default = def;
          }
          else
          {
            columns[row].Default = null;
          }

          row++;
        }
      }


      // constraints
      var tableConstrain = connection.GetSchema("IndexColumns", new[] { null, null, table, null });
      // Only index constraints whose names begin with "UQ_" mark a column as unique; the column is
      // matched ignoring case.
      foreach (DataRow schema in tableConstrain.Rows)
      {
        string constraintName = schema[tableConstrain.Columns["constraint_name"]].ToString();
        if (constraintName.StartsWith("UQ_"))
        {
          var colName = schema[tableConstrain.Columns["column_name"]].ToString();
          var columnInfo = columns.Where(c => string.Equals(c.Name, colName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
          if (columnInfo != null)
          {
            columnInfo.Unique = true;
          }
        }
      }

      return columns;
    }

    /// <summary>
    /// Creates targetTable in another database with the source's column definitions and key
    /// columns, then copies every row. The source adapter is made by targetDb's factory but runs on
    /// srcConn. Errors in creation or copying reach the caller with no cleanup.
    /// </summary>
    static public void CopyTable(IDatabase srcDb, DbConnection srcConn, string srcTable, IDatabase targetDb, DbConnection targetConn, string targetTable)
    {
      var srcColumns = GetTableColumnsInfo(srcDb, srcConn, srcTable).ToList();

      if (srcColumns.Count() > 0)
      {
        var colsFormated = srcColumns.Select(c => c.GetFormatedString(srcDb)).ToList();
        var colsIndex = srcColumns.Where(c => c.IsKey).Select(c => c.Name).ToList();

        targetDb.CreateTable(targetConn, targetTable, colsFormated, colsIndex);
        using (var commBuild = targetDb.CreateCommandBuilder())
        {
          string quotedSource = commBuild.QuoteIdentifier(srcTable);
          string selectCommand = string.Format("SELECT * FROM {0}", quotedSource);
          //Copy table contents
          using (var table = new DataTable())
          {
            using (DbDataAdapter srcAdapter = targetDb.CreateDataAdapter(selectCommand, srcConn))
            {
              // Keeping the rows in the Added state is what makes Update send an INSERT for each
              // of them below.
              srcAdapter.AcceptChangesDuringFill = false;
              srcAdapter.Fill(table);
            }

            string quotedTarget = commBuild.QuoteIdentifier(targetTable);
            selectCommand = string.Format("SELECT * FROM {0}", quotedTarget);
            using (DbDataAdapter targetAdapter = targetDb.CreateDataAdapter(selectCommand, targetConn))
            {
              // The command builder derives the INSERT from the target adapter's SELECT, so it
              // must be bound before GetInsertCommand and unbound afterwards.
              commBuild.DataAdapter = targetAdapter;
              targetAdapter.InsertCommand = commBuild.GetInsertCommand();
              targetAdapter.Update(table);
              commBuild.DataAdapter = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Fills a new DataTable with just the named columns of a table on the caller's connection; the
    /// caller owns the result.
    /// </summary>
    public static DataTable GetTableFromColumns(IDatabase db, DbConnection conn, string table, IEnumerable<string> colNames)
    {
      var retTable = new DataTable();
      using (var commBuild = db.CreateCommandBuilder())
      {

        var columnNames = string.Join(",", colNames.Select(c => commBuild.QuoteIdentifier(c)).ToArray());
        var quotedTable = commBuild.QuoteIdentifier(table);
        string selectCommand = string.Format("SELECT {0} FROM {1}", columnNames, quotedTable);

        using (var adapter = db.CreateDataAdapter(selectCommand, conn))
        {
          commBuild.DataAdapter = adapter;
          adapter.Fill(retTable);
          commBuild.DataAdapter = null;
        }
      }

      return retTable;
    }

    #region Generic methods
    static string BuildParametricWhereClause(DbCommandBuilder commBuild, IEnumerable<ColumnInfo> columns, Dictionary<string, DbParameter> mapColNameParam)
    {
      var whereClause = new StringBuilder();
      int ix = 0;
      foreach (var key in columns)
      {
        if (ix == 0)
        {
          whereClause.Append(" WHERE ");
        }
        else
        {
          whereClause.Append(" AND ");
        }
        ix++;

        whereClause.Append(commBuild.QuoteIdentifier(key.Name));
        whereClause.Append(" = ");
        DbParameter param;
        if (mapColNameParam.TryGetValue(key.Name, out param))
        {
          whereClause.Append(param.ParameterName);
        }
        else
        {
          whereClause.Length = 0;
          whereClause.Capacity = 0; // make it null
          break;
        }
      }

      return whereClause.ToString();
    }

    static string BuildParametricSetClause(DbCommandBuilder commBuild, IEnumerable<ColumnInfo> columns, Dictionary<string, DbParameter> mapColNameParam)
    {
      var setClause = new StringBuilder();
      int ix = 0;
      foreach (var column in columns)
      {
        if (ix == 0)
        {
          setClause.Append(" SET ");
        }
        else
        {
          setClause.Append(", ");
        }
        ix++;

        setClause.Append(commBuild.QuoteIdentifier(column.Name));
        setClause.Append(" = ");
        DbParameter param;
        if (mapColNameParam.TryGetValue(column.Name, out param))
        {
          setClause.Append(param.ParameterName);
        }
        else
        {
          setClause.Length = 0;
          setClause.Capacity = 0; // make it null
          break;
        }
      }

      return setClause.ToString();
    }

    public static Dictionary<string, DbParameter> GetParametersForColumns(IEnumerable<ColumnInfo> columns, DbCommand command, int startParamIdx = 0)
    {
      var retValue = new Dictionary<string, DbParameter>();
      foreach (var col in columns)
      {
        var param = command.CreateParameter();
        param.ParameterName = string.Format("@PARAM{0}", startParamIdx);
        param.DbType = col.GetDbTypeFromDataType();
        // A null Value leaves the parameter empty, and DeleteTableRows and MergeTables fill it per
        // row later.
        if (col.Value != null)
        {
          param.Value = col.Value;
        }

        // A duplicate column name replaces the earlier entry, yet the number still advances,
        // leaving a gap in the names.
        retValue[col.Name] = param;
        startParamIdx++;
      }
      return retValue;
    }
    #endregion

    /// <summary>
    /// Removes from targetTable each row whose key values match a row of sourceTable. If the source
    /// has no key columns, all its columns are compared. One parameterized DELETE is reused for
    /// every source row inside a single transaction on targetConn. A DbException rolls everything
    /// back and is rethrown.
    /// </summary>
    static public void DeleteTableRows(IDatabase srcDb, DbConnection srcConn, string sourceTable, IDatabase targetDb, DbConnection targetConn, string targetTable)
    {
      var srcColumns = GetTableColumnsInfo(srcDb, srcConn, sourceTable).ToList();

      var srcKeys = srcColumns.Where(c => c.IsKey).ToList();
      // Without keys, a target row is deleted only when every column equals the source row's
      // values. A NULL in the source compares with "=" and, under SQL rules, matches nothing.
      var useKeys = srcKeys.Count > 0 ? srcKeys : srcColumns;

      // Fetch the content of the keys in src table
      var columnNames = useKeys.Select(c => c.Name);
      // The source columns are looked up by name in the target, so the target must have the same
      // column names.
      var srcKeyData = GetTableFromColumns(srcDb, srcConn, sourceTable, columnNames);

      // Construct the delete command
      using (var commBuild = targetDb.CreateCommandBuilder())
      {
        StringBuilder delComm = new StringBuilder();
        // DELETE FROM WHERE
        delComm.Append(string.Format("DELETE FROM {0}", commBuild.QuoteIdentifier(targetTable)));
        using (var comm = targetDb.CreateCommand())
        {
          var whereParams = GetParametersForColumns(useKeys, comm);

          string selWhere = BuildParametricWhereClause(commBuild, useKeys, whereParams);
          // Append clauses
          delComm.Append(selWhere);

          // start transaction 
          var transaction = targetConn.BeginTransaction();
          // The transaction is begun on targetConn, so that connection must already be open.
          comm.Connection = targetConn;
          comm.CommandText = delComm.ToString();
          comm.Transaction = transaction;
          try
          {
            foreach (DataRow dataRow in srcKeyData.Rows)
            {
              // The same parameter objects are cleared and re-added with new values for each row.
              comm.Parameters.Clear();
              foreach (var param in whereParams)
              {
                param.Value.Value = dataRow[param.Key];
                comm.Parameters.Add(param.Value);
              }
              comm.ExecuteNonQuery();
            }

            transaction.Commit();
          }
          catch (DbException)
          {
            transaction.Rollback();
            throw;
          }
        }
      }
    }

    static public void MergeTables(IDatabase srcDb, DbConnection srcConn, string srcTable, IDatabase targetDb, DbConnection targetConn, string targetTable)
    {
      // The target's columns drive everything, so the source must contain each of them by name.
      var columnsToUpdate = GetTableColumnsInfo(targetDb, targetConn, targetTable).ToList();
      var columnNames = columnsToUpdate.Select(c => c.Name);
      var srcData = GetTableFromColumns(srcDb, srcConn, srcTable, columnNames);

      // Build and prepare the commands
      using (var commBuild = targetDb.CreateCommandBuilder())
      {
        using (var comm = targetDb.CreateCommand())
        {
          comm.Connection = targetConn;
          var targetDbParams = GetParametersForColumns(columnsToUpdate, comm);

          var keys = columnsToUpdate.Where(c => c.IsKey).ToList();
          // Auto-increment columns are never set, because the database assigns their values.
          var colsNoKeys = columnsToUpdate.Except(keys).Where(c => !c.AutoIncrement).ToList();
          // a table without a key: a row is the one with all the same values, as DeleteTableRows takes it
          if (keys.Count == 0) keys = colsNoKeys;
          // Where clause
          StringBuilder selComm = new StringBuilder();
          selComm.Append(string.Format("UPDATE {0}", commBuild.QuoteIdentifier(targetTable)));
          // WHERE
          string selWhere = BuildParametricWhereClause(commBuild, keys, targetDbParams);
          // Both clauses draw from the same parameter map, so each column's value is bound once
          // and shared by the UPDATE and the INSERT.
          string selSet = BuildParametricSetClause(commBuild, colsNoKeys, targetDbParams);

          // Append clauses
          selComm.Append(selSet);
          selComm.Append(selWhere);

          // Insert clause
          var insertColumns = columnNames;
          var insertDbParams = targetDbParams;
          // Identity columns are left out of the INSERT so the database generates them; their
          // parameters stay on the command but the INSERT text does not use them.
          var identityColumns = columnsToUpdate.Where(c => c.AutoIncrement).Select(c => c.Name);
          if (identityColumns.Count() > 0)
          {
            // eliminate the identity columns for the insert
            insertColumns = columnNames.Except(identityColumns);
            insertDbParams = targetDbParams.Where(kvp => !identityColumns.Contains(kvp.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
          }

          // Insert comand
          var insertComm = string.Format(
              "INSERT INTO {0}({1}) VALUES({2})",
              commBuild.QuoteIdentifier(targetTable),
              string.Join(",", insertColumns.Select(c => commBuild.QuoteIdentifier(c))),
              string.Join(",", insertDbParams.Values.Select(c => c.ParameterName))
          );


          foreach (DataRow dataRow in srcData.Rows)
          {
            // Every parameter is re-added for each row, because both statements run against the
            // same parameter collection.
            comm.Parameters.Clear();
            foreach (var param in targetDbParams)
            {
              param.Value.Value = dataRow[param.Key];
              comm.Parameters.Add(param.Value);
            }
            comm.CommandText = selComm.ToString();
            var nRowsAffected = comm.ExecuteNonQuery();
            if (nRowsAffected == 0)
            {
              // do the insert
              comm.CommandText = insertComm;
              // Runs only when the UPDATE affected no rows, so existing rows are updated and new
              // ones inserted.
              comm.ExecuteNonQuery();
            }
          }
        }
      }
    }
    #endregion

    #region util
    /// <summary>
    /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]" and null
    /// becomes "[]".
    /// </summary>
    static private string QuoteName(string name)
    {
      return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
    }

    /// <summary>
    /// Turns a condition value into SQL text. Non-strings use ToString in the current culture, so 3
    /// becomes 3. Strings are quoted with inner quotes doubled. A string already wrapped in quotes
    /// gets an extra pair first, so its quotes are kept as text: "'x'" becomes '''x''', the SQL
    /// literal for 'x'.
    /// </summary>
    static string EncloseAndEscape(object strIn)
    {
      string inS = strIn.ToString();
      if (strIn is string)
      {
        if (inS.StartsWith("'") && inS.EndsWith("'"))
        {
          inS = string.Format("'{0}'", inS);
        }

        EncloseAndEscape(ref inS);
      }
      return inS;
    }
    /// <summary>
    /// Makes a quoted SQL literal in place. Text already wrapped in quotes, with or without the N
    /// prefix, keeps its outer quotes and prefix while its inner quotes are doubled. Anything else
    /// is wrapped. For example, "O'Neil" and "'O'Neil'" both give 'O''Neil', and "N'a'b'" gives
    /// N'a''b'.
    /// </summary>
    static void EncloseAndEscape(ref string str)
    {
      if (str.StartsWith("'") && str.EndsWith("'"))
      {
        str = "'" + str.Substring(1, (str.Length - 2)).Replace("'", "''") + "'";
      }
      else if (str.StartsWith("N'") && str.EndsWith("'"))
      {
        str = "N'" + str.Substring(2, (str.Length - 3)).Replace("'", "''") + "'";
      }
      else
      {
        str = "'" + str.Replace("'", "''") + "'";
      }
    }

    /// <summary>
    /// Every row of the reader: DataTable.Load makes the columns that the reader marks as key the table's key and merges
    /// the rows that share it, and System.Data.SQLite marks each key column that a query reads. A fill adds no key.
    /// </summary>
    private class RowsLoader : DataAdapter
    {
      /// <summary>
      /// The Fill overload that takes a reader is protected on DataAdapter, so it is reached
      /// through this subclass; a new adapter per call keeps no state between loads.
      /// </summary>
      static public void Load(DataTable table, DbDataReader reader)
      {
        new RowsLoader().Fill(table, reader);
      }
    }
    #endregion

    #region Identifiers
    public static bool IsValidIdentifier(string identifier)
    {
      // Accepts 1 to 128 characters: a letter or underscore, then letters, digits, @, $, # or _.
      // So "_Part1" passes while "1Part" and "my table" fail. A new Regex is built on each call.
      var validIdentifier = new Regex(
          @"^[\p{L}_][\p{L}\p{N}@$#_]{0,127}$");
      return validIdentifier.IsMatch(identifier);
    }

    #endregion

    /// <summary>
    /// The db plus table name that GetNextAvailableKey last searched; m_lastKey is reused only
    /// while this matches.
    /// </summary>
    private static string m_lastAppendTable = "";
    /// <summary>
    /// The last key GetNextAvailableKey returned for m_lastAppendTable, or -1 after switching
    /// tables.
    /// </summary>
    private static int m_lastKey = -1;

    /// <summary>
    /// Column schemas from GetTableStructure, keyed "db_table"; only resetCache removes entries, so
    /// row writes leave them in place.
    /// </summary>
    static private Dictionary<string, DataRow[]> tableStructure = new Dictionary<string, DataRow[]>();
  }
}
