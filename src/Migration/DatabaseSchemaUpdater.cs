/*
 * Upgrades the tables of a settings database one schema step at a time. When the single shared
 * instance is built, it finds every public method marked with UpgradeTableAttribute and groups
 * them by table name, ordered by FromVersion. UpdateTableToCurrent runs, in that order, each step
 * of one table whose FromVersion is at or above the table's stored version, and then records the
 * new version in the DatabaseVersion table, creating that table first if asked to. Each step adds,
 * changes, renames or drops columns through MigrationUtils. Some steps also read the rows through
 * a DataSet and write them back or spread them into a new item table.
 */
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace ASRepository.Migration
{
  /// <summary>
  /// Built once as a singleton; a table gets new steps by adding a public method with the (db,
  /// tableName) signature and an UpgradeTable attribute.
  /// </summary>
  public class DatabaseSchemaUpdater
  {
    /// <summary>
    /// Created by the static initializer, so reflection runs once per process, before Instance is
    /// first returned.
    /// </summary>
    private static readonly DatabaseSchemaUpdater _instance = new DatabaseSchemaUpdater();
    /// <summary>
    /// Maps a table name to its upgrade steps, sorted by FromVersion. It is filled only in the
    /// constructor and only read afterwards.
    /// </summary>
    private Dictionary<string, List<MethodInfo>> _availableUpgrades = new Dictionary<string, List<MethodInfo>>();

    private DatabaseSchemaUpdater()
    {
      // GetMethods returns public methods only, so a private step would never be found. OrderBy is
      // stable, so two steps of one table with the same FromVersion stay in the order reflection
      // returned them.
      var tableUpgradingMethods = typeof(DatabaseSchemaUpdater).GetMethods().Where(m => m.IsDefined(typeof(UpgradeTableAttribute))).OrderBy(m => m.GetCustomAttribute<UpgradeTableAttribute>().FromVersion);
      foreach (MethodInfo method in tableUpgradingMethods)
      {
        UpgradeTableAttribute attribute = method.GetCustomAttribute<UpgradeTableAttribute>();
        List<MethodInfo> tableUpgradeMethods = null;
        // The first step seen for a table starts its list; later ones are appended, which keeps
        // the FromVersion order from the sort.
        if (_availableUpgrades.TryGetValue(attribute.TableName, out tableUpgradeMethods))
        {
          tableUpgradeMethods.Add(method);
        }
        else
        {
          tableUpgradeMethods = new List<MethodInfo>() { method };
          _availableUpgrades.Add(attribute.TableName, tableUpgradeMethods);
        }
      }
    }

    public static DatabaseSchemaUpdater Instance { get { return _instance; } }

    /// <summary>
    /// Does nothing, not even touching the version table, when no step is registered for tableName.
    /// The name must match the attribute's TableName exactly, since the dictionary uses the default
    /// case-sensitive comparer.
    /// </summary>
    public void UpdateTableToCurrent(eDatabase db, string tableName, int fromVersion, bool hasDbVersionTable)
    {
      List<MethodInfo> tableUpgradeMethods = null;
      if (_availableUpgrades.TryGetValue(tableName, out tableUpgradeMethods))
      {
        // Keyed by table name, but only tableName is ever added, so it holds at most one entry
        // that is handed to UpdateDbVersionTable.
        Dictionary<string, int> mapTableVer = new Dictionary<string, int>();

        foreach (MethodInfo method in tableUpgradeMethods)
        {
          var attribute = method.GetCustomAttribute<UpgradeTableAttribute>();
          // Steps below the stored version were applied before and are skipped. For RULE_WallRail
          // stored at 1, only the FromVersion 1 step runs.
          if (attribute.FromVersion >= fromVersion)
          {
            object[] parameters = new object[] { db, tableName };
            // Steps run on the shared instance in list order. An exception inside a step comes out
            // of Invoke wrapped in a TargetInvocationException, so the later steps and the version
            // update are skipped.
            method.Invoke(_instance, parameters);

            // The recorded version is fromVersion plus the number of steps run. For RulesDllSigned
            // from 0, step 0 stores 1 and step 1 raises it to 2. If no step qualifies, the map
            // stays empty.
            if (mapTableVer.Keys.Contains(tableName))
            {
              mapTableVer[tableName]++;
            }
            else
            {
              mapTableVer.Add(tableName, fromVersion + 1);
            }
          }
        }

        UpdateDbVersionTable(db, hasDbVersionTable, mapTableVer);
      }
    }

    /// <summary>
    /// Creates the version table only when tableExist is false, then passes the collected versions
    /// to MigrationUtils.UpdateVersion, including an empty map.
    /// </summary>
    private void UpdateDbVersionTable(eDatabase db, bool tableExist, Dictionary<string, int> mapTableVer)
    {
      MigrationUtils mUtils = new MigrationUtils(db);

      if (!tableExist)
      {
        // Create table
        List<ColumnInfo> columns = new List<ColumnInfo>();
        // TableName is the key, unique and non-null, so each upgraded table has one version row.
        ColumnInfo column = new ColumnInfo();
        column.Name = "TableName";
        column.DataType = typeof(string).ToString();
        column.IsKey = true;
        column.Unique = true;
        column.AllowNull = false;
        columns.Add(column);

        column = new ColumnInfo();
        // Version is a non-null int column with a default of "0".
        column.Name = "Version";
        column.DataType = typeof(Int32).ToString();
        column.AllowNull = false;
        column.Default = "0";
        columns.Add(column);

        mUtils.CreateTable(DatabaseVersion.TableName, columns, true);
      }

      mUtils.UpdateVersion(mapTableVer);
    }

    [UpgradeTable("DetViewDimStrategyItems", 0)]
    public void UpdateDetViewDimStrategyItems0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // Adds a nullable int column HideDimensionPoint and passes 0 as its Value.
      ColumnInfo column = new ColumnInfo();
      column.Name = "HideDimensionPoint";
      column.DataType = typeof(int).ToString();
      column.AllowNull = true;
      column.Value = 0;
      mUtils.AddColumn(tableName, column);
    }

    [UpgradeTable("DetViewDimRequestLinear", 0)]
    public void UpdateDetViewDimRequestLinear0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // One ColumnInfo is reused and only Name changes between calls, so all six columns get the
      // same non-null bool definition.
      ColumnInfo column = new ColumnInfo();
      column.Name = "ArrangeGlobally";
      column.DataType = typeof(bool).ToString();
      column.AllowNull = false;
      mUtils.ModifyColumn(tableName, column.Name, column);
      column.Name = "ArrangeAbove";
      mUtils.ModifyColumn(tableName, column.Name, column);
      column.Name = "GroupRelatedDimensions";
      mUtils.ModifyColumn(tableName, column.Name, column);
      column.Name = "OneChainPerObjectInPoints1";
      mUtils.ModifyColumn(tableName, column.Name, column);
      column.Name = "AllowCombine";
      mUtils.ModifyColumn(tableName, column.Name, column);
      column.Name = "AutomaticallySeparate";
      mUtils.ModifyColumn(tableName, column.Name, column);
    }

    [UpgradeTable("DetObjAnnotationStrategy", 0)]
    public void UpdateDetObjAnnotationStrategy0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // The Value handed over is the int of AnnotationVisibilityStatus.DisplayAsStrategy.
      ColumnInfo column = new ColumnInfo();
      column.Name = "AnnotationVisibilityStatus";
      column.DataType = typeof(int).ToString();
      column.AllowNull = true;
      column.Value = (int)AnnotationVisibilityStatus.DisplayAsStrategy;
      mUtils.AddColumn(tableName, column);
    }

    [UpgradeTable("DetObjAnnotationStrategy", 1)]
    public void UpdateDetObjAnnotationStrategy1(eDatabase db, string tableName)
    {
      // Second step for this table. From version 0 it runs after the AnnotationVisibilityStatus
      // step and makes SystemByObject a non-null bool.
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo column = new ColumnInfo();
      column.Name = "SystemByObject";
      column.DataType = typeof(bool).ToString();
      column.AllowNull = false;
      mUtils.ModifyColumn(tableName, column.Name, column);
    }

    [UpgradeTable("AutoConnectionInputObjectCondItems", 0)]
    public void UpdateAutoConnectionInputObjectCondItems0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo column = new ColumnInfo();
      column.Name = "ObjectSubKey3";
      column.DataType = typeof(int).ToString();
      column.AllowNull = true;
      // The Value is given as the string "0" though the column is typed int.
      column.Value = "0";
      mUtils.AddColumn(tableName, column, 4);
    }

    [UpgradeTable("AutoConnectionObjectsOrderForJoints", 0)]
    public void UpdateAutoConnectionObjectsOrderForJoints0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo column = new ColumnInfo();
      column.Name = "Obj4";
      column.DataType = typeof(int).ToString();
      column.AllowNull = true;
      column.Value = 0;
      mUtils.AddColumn(tableName, column);
    }

    [UpgradeTable("AutoConnectionProfiles", 0)]
    public void UpdateAutoConnectionProfiles0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // Same pattern as the other single-column additions, with 2 passed as the third argument of
      // AddColumn.
      ColumnInfo column = new ColumnInfo();
      column.Name = "UsedForFiltering";
      column.DataType = typeof(int).ToString();
      column.AllowNull = true;
      column.Value = 0;
      mUtils.AddColumn(tableName, column, 2);
    }

    // Fields to remove from SetBolts
    static readonly string[] columnsToRemove =
    {
      "Positionsnummer","ItemNumber",
      "Montagetyp","MountingType",
      "Zusatztext","AdditionalText",
      "Klemmlaenge (mm)","ClipLength",
      "Lochspiel","HoleTolernace"
     };
    // Fields to rename in SetBolts
    static readonly string[][] columnsToRename =
    {
      new string [] { "AussendurchmesserKopf", "ScrewHeadOuterDiameter" },
      new string[] { "HoeheKopf", "HeadHeight" },
      new string [] { "AnzahlEcken", "NumberOfCorners" },
      new string[] { "Teilbenennung", "Name" },
      new string[] { "Stueckgewicht (kg)", "Weight(kg)" }
    };

    [UpgradeTable("DetailStyleMapNew", 0)]
    public void UpdateDetailStyleMapNew0(eDatabase db, string tableName)
    {
      // Both bool columns share one ColumnInfo; only the name changes between the two ModifyColumn
      // calls.
      MigrationUtils mUtils = new MigrationUtils(db);

      // switch bool columns to not null
      ColumnInfo columnInfo = new ColumnInfo();
      columnInfo.Name = "UseSinglepartStyleOfModelobject";
      columnInfo.DataType = typeof(bool).ToString();
      columnInfo.AllowNull = false;
      mUtils.ModifyColumn(tableName, columnInfo.Name, columnInfo);

      columnInfo.Name = "UseMainpartStyleOfModelobject";
      mUtils.ModifyColumn(tableName, columnInfo.Name, columnInfo);
    }

    /// <summary>
    /// The comparison is ordinal and case-sensitive. When called through UpdateTableToCurrent,
    /// tableName is the registry key "XMLData", so the rename always runs there.
    /// </summary>
    [UpgradeTable("XMLData", 0)]
    public void UpdateXMLData0(eDatabase db, string tableName)
    {
      // Rename XMLData to XmlData
      if (tableName == "XMLData")
      {
        MigrationUtils mUtils = new MigrationUtils(db);
        mUtils.RenameTable("XMLData", "XmlData");
      }
    }

    [UpgradeTable("DetObjQualifierSet", 0)]
    public void UpdateDetObjQualifierSet0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);

      // Spreads the numbered ObjQualifierN, ModelRoleN and FilterN columns of each set row into
      // one row per item in a new DetObjQualifierSetItem table, then drops the numbered columns
      // and "Number of items".
      IDatabase database = DatabaseFactory.CreateDatabase();
      using (var dbConnection = database.CreateConnection(db))
      {
        DataSet dataset = new DataSet();

        // Create a table for the new list objects in which they will be dispersed
        List<ColumnInfo> columns = new List<ColumnInfo>();

        // Key is the new table's primary key; its values are numbered here rather than generated
        // by the database.
        ColumnInfo column = new ColumnInfo();
        column.Name = "Key";
        column.DataType = typeof(int).ToString();
        column.IsKey = true;
        column.Unique = true;
        column.AllowNull = false;
        columns.Add(column);

        ColumnInfo column1 = new ColumnInfo();
        column1.Name = "ObjQualifier";
        column1.DataType = typeof(int).ToString();
        columns.Add(column1);

        ColumnInfo column2 = new ColumnInfo();
        column2.Name = "ModelRole";
        column2.DataType = typeof(string).ToString();
        columns.Add(column2);

        ColumnInfo column3 = new ColumnInfo();
        column3.Name = "Filter";
        column3.DataType = typeof(string).ToString();
        columns.Add(column3);

        ColumnInfo column4 = new ColumnInfo();
        // IdDetObjQualifierSet receives column 0 of the source row, linking each item back to its
        // set.
        column4.Name = "IdDetObjQualifierSet";
        column4.DataType = typeof(int).ToString();
        columns.Add(column4);

        mUtils.CreateTable("DetObjQualifierSetItem", columns, true);

        // The connection is opened explicitly because the insert commands below run on it
        // directly, not through the adapter.
        dbConnection.Open();
        // Dispersing data from a old table into a new
        var commandBuilder = database.CreateCommandBuilder();
        string sqlCommand = string.Format("SELECT * FROM {0}", commandBuilder.QuoteIdentifier(tableName));
        var adapter = database.CreateDataAdapter(sqlCommand, dbConnection);
        commandBuilder.DataAdapter = adapter;
        // Loads the whole source table into memory; the rows are read from the DataSet while
        // inserts go to the new table.
        adapter.Fill(dataset, tableName);

        int countTableItem = 0;
        int maxItems = 0;
        // IndexOf gives -1 when the column is missing. The check also rejects index 0, and in both
        // cases no items are copied, maxItems stays 0, and only "Number of items" is removed.
        int countIndex = dataset.Tables[tableName].Columns.IndexOf("Number of items");

        if (countIndex > 0)
          foreach (DataRow row in dataset.Tables[tableName].Rows)
          {
            // One try covers the whole row. A DBNull count, a missing ModelRoleN or FilterN column
            // (row[-1] throws), or a failed insert abandons the rest of that row silently, while
            // items already inserted for it stay.
            try
            {
              //Количество значений в записи
              int count = (int)row[countIndex];

              // maxItems is raised before any item is read, so the numbered columns are still
              // dropped even when the row fails later.
              if (count > maxItems)
                maxItems = count;

              // Item numbers start at 1. A count of 3 reads the suffixes 1, 2 and 3.
              for (int i = 1; i < count + 1; i++)
              {
                // The qualifier column may be named either ObjQualifierN or ObjectQualifierN; the
                // first spelling is tried first.
                int qualifierIndex = dataset.Tables[tableName].Columns.IndexOf("ObjQualifier" + i.ToString());
                if (qualifierIndex < 0)
                  qualifierIndex = dataset.Tables[tableName].Columns.IndexOf("ObjectQualifier" + i.ToString());
                // an item without a qualifier holds nothing to copy: the next items of the row still are
                if (qualifierIndex < 0 || row.IsNull(qualifierIndex))
                  continue;
                // A direct unboxing cast, so a qualifier stored as anything other than int throws
                // and ends the row.
                int qualifier = (int)row[qualifierIndex];

                int modelRoleIndex = dataset.Tables[tableName].Columns.IndexOf("ModelRole" + i.ToString());
                // The as cast turns DBNull and non-string values into null, which becomes a SQL
                // NULL below.
                string modelRole = row[modelRoleIndex] as string;

                int filterIndex = dataset.Tables[tableName].Columns.IndexOf("Filter" + i.ToString());
                string filter = row[filterIndex] as string;

                // Column 0 is read as the set's id and must be a boxed int.
                int idDetObjQualifierSet = (int)row[0];

                //Подготовка sql запроса c автоинкрементом ключей
                using (var insertCommand = dbConnection.CreateCommand())
                {
                  var parameter = insertCommand.CreateParameter();
                  parameter.ParameterName = "@Key";
                  parameter.DbType = DbType.Int32;
                  // Keys run 1, 2, 3… across all rows, starting over for each migration. Rows with
                  // counts 2 and 1 give keys 1, 2 and 3.
                  parameter.Value = ++countTableItem;
                  insertCommand.Parameters.Add(parameter);
                  var parameter1 = insertCommand.CreateParameter();
                  parameter1.ParameterName = "@ObjQualifier";
                  parameter1.DbType = DbType.Int32;
                  parameter1.Value = qualifier;
                  insertCommand.Parameters.Add(parameter1);
                  var parameter2 = insertCommand.CreateParameter();
                  parameter2.ParameterName = "@ModelRole";
                  parameter2.DbType = DbType.String;
                  // ADO.NET needs DBNull.Value, not null, in a parameter to send SQL NULL.
                  if (modelRole is null)
                    parameter2.Value = DBNull.Value;
                  else
                    parameter2.Value = modelRole;
                  insertCommand.Parameters.Add(parameter2);
                  var parameter3 = insertCommand.CreateParameter();
                  parameter3.ParameterName = "@Filter";
                  parameter3.DbType = DbType.String;
                  if (filter is null)
                    parameter3.Value = DBNull.Value;
                  else
                    parameter3.Value = filter;
                  insertCommand.Parameters.Add(parameter3);
                  var parameter4 = insertCommand.CreateParameter();
                  parameter4.ParameterName = "@IdDetObjQualifierSet";
                  parameter4.DbType = DbType.Int32;
                  parameter4.Value = idDetObjQualifierSet;
                  insertCommand.Parameters.Add(parameter4);

                  // Key is bracketed in the SQL text because it is used as a column name.
                  string sql = $"INSERT INTO DetObjQualifierSetItem([Key], ObjQualifier, ModelRole, Filter, IdDetObjQualifierSet)" +
                      $" VALUES (@Key, @ObjQualifier, @ModelRole, @Filter, @IdDetObjQualifierSet)";

                  insertCommand.CommandText = sql;
                  insertCommand.ExecuteNonQuery();
                }
              }
            }
            catch (Exception)
            {
            }
          }

        // Deleting columns in the old table
        for (int i = 1; i < maxItems + 1; i++)
        {
          // Each index's three removals share one try, so if one throws, the removals after it for
          // that index are skipped. Columns numbered above the largest count found are never
          // touched.
          try
          {
            database.RemoveColumn(dbConnection, tableName, "ObjQualifier" + i.ToString());
            database.RemoveColumn(dbConnection, tableName, "ModelRole" + i.ToString());
            database.RemoveColumn(dbConnection, tableName, "Filter" + i.ToString());
          }
          catch (Exception) { }
        }
        // Outside any try, so a failure here ends the step with an exception and the version is
        // not recorded.
        database.RemoveColumn(dbConnection, tableName, "Number of items");
      }
    }

    [UpgradeTable("RulesDllSigned", 0)]
    public void UpdateRulesDllSigned0(eDatabase db, string tableName)
    {
      // Replaces the two platform file name columns with one FileName column and a Tech column
      // that marks whether each file is a .NET assembly.
      MigrationUtils mUtils = new MigrationUtils(db);

      //add column Tech
      ColumnInfo columnInfoTech = new ColumnInfo();
      columnInfoTech.Name = "Tech";
      columnInfoTech.DataType = typeof(int).ToString();
      columnInfoTech.Value = "0";
      // The rename, removal and row scan run only when AddColumn reports that Tech was created, so
      // a table that already has Tech is left as is.
      bool isCreated = mUtils.AddColumn(tableName, columnInfoTech, 2);

      if (isCreated)
      {
        //rename column X86 -> FileName
        mUtils.RenameColumn(tableName, "FileName X86", "FileName");

        //remove column X64
        mUtils.RemoveColumn(tableName, "FileName X64");

        //parse table and set Tech for each row
        IDatabase database = DatabaseFactory.CreateDatabase();
        // The connection is not opened here; DataAdapter Fill and Update open and close a closed
        // connection themselves.
        using (var dbConnection = database.CreateConnection(db))
        {
          DataSet dataset = new DataSet();
          var commandBuilder = database.CreateCommandBuilder();
          string sqlCommand = string.Format("SELECT * FROM {0}", commandBuilder.QuoteIdentifier(tableName));
          var adapter = database.CreateDataAdapter(sqlCommand, dbConnection);
          commandBuilder.DataAdapter = adapter;
          // The rows are read after the schema changes, so the DataSet already has the FileName
          // and Tech columns.
          adapter.Fill(dataset, tableName);

          // After the loop, the changed Tech values are written back with adapter.Update on the
          // same table.
          foreach (DataRow row in dataset.Tables[tableName].Rows)
          {
            /// 0 - unknown
            /// 1 - NET
            int nFlag = 0;
            // Rows with a null or empty FileName keep whatever Tech value the new column got.
            string fileName = row["FileName"] as string;
            if (!string.IsNullOrEmpty(fileName))
            {
              // Stored names are relative to the joint folder from ASSettingsUtils and are
              // resolved there.
              fileName = Path.Combine(Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils.AdvanceSteelJointPath, fileName);
              try
              {
                // GetAssemblyName reads the file's assembly metadata without loading it. Success
                // means the file is a managed assembly, so Tech becomes 1.
                AssemblyName.GetAssemblyName(fileName);
                nFlag = 1;   // NET
              }
              catch (BadImageFormatException)
              {
                // BadImageFormatException is thrown for files that are not .NET assemblies; they
                // keep 0.
                nFlag = 0;    // unknown
              }
              catch (Exception)
              {
                // Any other failure, such as a missing file, also leaves 0.
                nFlag = 0;   // unknown
              }
              row["Tech"] = nFlag;
            }
          }

          // Save changed data to Database
          adapter.Update(dataset, tableName);
        }
      }
    }

    [UpgradeTable("RulesDllSigned", 1)]
    public void UpdateRulesDllSigned1(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);

      ColumnInfo columnInfoPrimary = new ColumnInfo();
      columnInfoPrimary.Name = "Key";
      columnInfoPrimary.DataType = typeof(int).ToString();
      columnInfoPrimary.IsKey = true;
      columnInfoPrimary.AllowNull = false;
      // Declares Key as the non-null int key column through MigrationUtils. This call is outside
      // the try, so its failure propagates.
      mUtils.ModifyColumn(tableName, columnInfoPrimary.Name, columnInfoPrimary);

      try
      {
        IDatabase database = DatabaseFactory.CreateDatabase();
        using (var connection = database.CreateConnection(db))
        {
          connection.Open();
          // Reads the schema after the ModifyColumn call and adds a primary key on Key only when
          // the column exists but is not reported as a key. Any failure in this check is
          // swallowed.
          var columns = DatabaseAccess.GetTableColumnsInfo(database, connection, tableName);
          ColumnInfo keyColumn = columns.FirstOrDefault(c => c.Name == "Key");
          if (keyColumn != null && !keyColumn.IsKey)
          {
            database.AddPrimaryKey(connection, tableName, new List<string>() { "Key" });
          }
          connection.Close();
        }
      }
      catch (Exception) { }
    }

    [UpgradeTable("DetViewArrangeStrategy", 0)]
    public void UpdateDetViewArrangeStrategy0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // Single-call step; 0 is passed straight to RemoveAutoIncrementFromPrimaryKeyColumn.
      mUtils.RemoveAutoIncrementFromPrimaryKeyColumn(tableName, 0);
    }

    [UpgradeTable("DetViewRequest", 0)]
    public void UpdateDetViewRequest0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // One ColumnInfo serves both new columns. AllowNull is set only before the second call, so
      // UsedForCutsAndCallouts keeps the ColumnInfo's own AllowNull setting.
      ColumnInfo column = new ColumnInfo();
      column.Name = "UsedForCutsAndCallouts";
      column.DataType = typeof(int).ToString();
      // The Value is the int of ViewUsageOption.ForSingleParts.
      column.Value = (int)ViewUsageOption.ForSingleParts;
      mUtils.AddColumn(tableName, column, -1);
      
      column.Name = "CalloutTitleTemplate";
      column.DataType = typeof(string).ToString();
      column.Value = "CalloutViewTitleTemplate";
      column.AllowNull = true;
      mUtils.AddColumn(tableName, column, -1);
    }

    [UpgradeTable("SetBolts", 0)]
    public void UpdateSetBolts0(eDatabase db, string tableName)
    {
      // Cleans the SetBolts columns with the static lists and turns NumberOfCorners into an int
      // column, carrying non-zero values over row by row.
      MigrationUtils mUtils = new MigrationUtils(db);

      // The column names are read once, before any change. The removal and rename lists do not
      // share names, so one snapshot serves both loops.
      List<string> columnNames = mUtils.GetTableColumnNames(tableName);

      // remove replaced columns
      foreach (string columnName in columnsToRemove)
      {
        // Only columns that exist are removed, so running on a table that is already clean does
        // nothing here.
        if (columnNames.Contains(columnName))
        {
          mUtils.RemoveColumn(tableName, columnName);
        }
      }

      // rename columns with changed names
      for (var i = 0; i < columnsToRename.Length; i++)
      {
        if (columnNames.Contains(columnsToRename[i][0]))
        {
          // Each pair in columnsToRename holds the old name first and the new name second.
          mUtils.RenameColumn(tableName, columnsToRename[i][0], columnsToRename[i][1]);
        }
      }

      // change data types in columns
      DataRow[] rows = null;
      // The rows are read before NumberOfCorners is dropped, so the old values stay in these
      // in-memory rows.
      string query = $"select * from [{tableName}]";
      DatabaseAccess.GetTableValues(db, query, out rows);
      // Column 6 is read as NumberOfCorners; an int there means the type change was already done.
      // A non-null but empty array makes rows[0] throw. With null rows, the column is still
      // rebuilt but no values are copied.
      if (rows != null && rows[0][6].GetType() == typeof(int))
        return; // no need to upgrade

      // remove column
      mUtils.RemoveColumn(tableName, "NumberOfCorners");

      // create new column
      ColumnInfo column = new ColumnInfo();
      // Re-created at position 6, matching the index read from the old rows, with Value 0.
      column.Name = "NumberOfCorners";
      column.DataType = typeof(int).ToString();
      column.Value = 0;
      mUtils.AddColumn(tableName, column, 6);

      if (rows != null)
      {
        // These four non-null key columns identify the row to update. MaxLength 32 for Standard
        // and 16 for Material bound their string size.
        List<ColumnInfo> columns = new List<ColumnInfo>();

        ColumnInfo column1 = new ColumnInfo();
        column1.Name = "Standard";
        column1.DataType = typeof(string).ToString();
        column1.IsKey = true;
        column1.AllowNull = false;
        column1.MaxLength = 32;
        columns.Add(column1);

        ColumnInfo column2 = new ColumnInfo();
        column2.Name = "Material";
        column2.DataType = typeof(string).ToString();
        column2.IsKey = true;
        column2.AllowNull = false;
        column2.MaxLength = 16;  // otherwise problems in postgreSQL with varchar(max)
        columns.Add(column2);

        ColumnInfo column3 = new ColumnInfo();
        column3.Name = "Diameter";
        column3.DataType = typeof(double).ToString();
        column3.IsKey = true;
        column3.AllowNull = false;
        columns.Add(column3);

        ColumnInfo column4 = new ColumnInfo();
        column4.Name = "Length";
        column4.DataType = typeof(double).ToString();
        column4.IsKey = true;
        column4.AllowNull = false;
        columns.Add(column4);

        // Each old row's value is written back only after the new empty column exists.
        foreach (var row in rows)
        {
          int valueInTable = 0;
          try
          {
            // Unboxes as double, then truncates toward zero: 6.0 gives 6, 5.9 gives 5. DBNull, int
            // or string values throw InvalidCastException and the row is skipped.
            valueInTable = (int)(double)row[6];
          }
          catch (InvalidCastException)
          {
            // it's no problem because the value is not a double
            // and if it failed then we already have int value in table
            // so just contiue foreach
            continue;
          }
          // Zero is not written back; only non-zero corner counts trigger an update.
          if (valueInTable != 0)
          {
            column.Value = valueInTable;
            for (int i = 0; i < 4; i++)
            {
              // Assumes the old row's first four values are Standard, Material, Diameter and
              // Length, in that order.
              columns[i].Value = row[i];
            }
            // The same ColumnInfo objects are reused for every row, with only their Value replaced
            // before each UpdateColumn call.
            mUtils.UpdateColumn(tableName, column, columns);
          }
        }
      }
    }

    [UpgradeTable("DetailProcessScales", 0)]
    public void UpdateDetailProcessScales0(eDatabase db, string tableName)
    {
      // Spreads the numbered RequestN columns of each row into one DetailProcessScalesItem row per
      // non-zero request, then drops those columns and "Number of items".
      MigrationUtils mUtils = new MigrationUtils(db);

      IDatabase database = DatabaseFactory.CreateDatabase();
      using (var dbConnection = database.CreateConnection(db))
      {
        DataSet dataset = new DataSet();

        // Create a table for the new list objects in which they will be dispersed
        List<ColumnInfo> columns = new List<ColumnInfo>();

        ColumnInfo column = new ColumnInfo();
        column.Name = "Key";
        column.DataType = typeof(int).ToString();
        column.IsKey = true;
        column.Unique = true;
        column.AllowNull = false;
        columns.Add(column);

        ColumnInfo column1 = new ColumnInfo();
        column1.Name = "Request";
        column1.DataType = typeof(double).ToString();
        columns.Add(column1);

        ColumnInfo column2 = new ColumnInfo();
        column2.Name = "DetProcScaleId";
        column2.DataType = typeof(int).ToString();
        columns.Add(column2);

        // Key is numbered by this method; DetProcScaleId takes column 0 of the source row.
        mUtils.CreateTable("DetailProcessScalesItem", columns, true);

        dbConnection.Open();
        // Dispersing data from a old table into a new
        var commandBuilder = database.CreateCommandBuilder();
        string sqlCommand = string.Format("SELECT * FROM {0}", commandBuilder.QuoteIdentifier(tableName));
        var adapter = database.CreateDataAdapter(sqlCommand, dbConnection);
        commandBuilder.DataAdapter = adapter;
        // The connection is opened before Fill because the inserts use it directly.
        adapter.Fill(dataset, tableName);

        int countTableItem = 0;
        int maxItems = 0;
        // As in the qualifier step, a missing "Number of items" column, or one at index 0, means
        // no items are copied.
        int countIndex = dataset.Tables[tableName].Columns.IndexOf("Number of items");
        // A DBNull count counts as 0 items, so the row is skipped without throwing.
        if (countIndex > 0)
          foreach (DataRow row in dataset.Tables[tableName].Rows)
          {
            //Количество значений в записи
            int count = row.IsNull(countIndex) ? 0 : (int)row[countIndex];
            if (count > maxItems)
              maxItems = count;
            for (int i = 1; i < count + 1; i++)
            {
              // Here the try wraps each single item, so one failing item skips only itself and the
              // row continues.
              try
              {
                int requestIndex = dataset.Tables[tableName].Columns.IndexOf("Request" + i.ToString());
                double request = Convert.ToDouble(row[requestIndex]);
                // A request of 0 is treated as empty and produces no item row, and it does not use
                // a key number.
                if (request == 0)
                  continue;

                // The id in column 0 must be a boxed int, or the item is skipped.
                int idDetProcScale = (int)row[0];

                //Подготовка sql запроса c автоинкрементом ключей
                using (var insertCommand = dbConnection.CreateCommand())
                {
                  var parameter = insertCommand.CreateParameter();
                  parameter.ParameterName = "@Key";
                  parameter.DbType = DbType.Int32;
                  // Keys start at 1 and count up across all rows. Three non-zero requests in total
                  // give keys 1 to 3.
                  parameter.Value = ++countTableItem;
                  insertCommand.Parameters.Add(parameter);
                  var parameter1 = insertCommand.CreateParameter();
                  parameter1.ParameterName = "@Request";
                  parameter1.DbType = DbType.Double;
                  parameter1.Value = request;
                  insertCommand.Parameters.Add(parameter1);
                  var parameter2 = insertCommand.CreateParameter();
                  parameter2.ParameterName = "@DetProcScaleId";
                  parameter2.DbType = DbType.Int32;
                  parameter2.Value = idDetProcScale;
                  insertCommand.Parameters.Add(parameter2);

                  string sql = $"INSERT INTO DetailProcessScalesItem([Key], Request, DetProcScaleId)" +
                      $" VALUES (@Key, @Request, @DetProcScaleId)";

                  insertCommand.CommandText = sql;
                  insertCommand.ExecuteNonQuery();
                }
              }
              catch (Exception)
              {
              }
            }
          }

        // Deleting columns in the old table
        for (int i = 1; i < maxItems + 1; i++)
        {
          // Each RequestN removal has its own try, so one failure does not stop the others.
          try
          {
            database.RemoveColumn(dbConnection, tableName, "Request" + i.ToString());
          }
          catch (Exception) { }
        }
        // Outside any try, so a failure here propagates and the version is not recorded.
        database.RemoveColumn(dbConnection, tableName, "Number of items");
      }
    }

    [UpgradeTable("DetAnnotationType", 0)]
    public void UpdateDetAnnotationType0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // After the rename, the first content column is called Content and the other six are merged
      // into it.
      mUtils.RenameColumn(tableName, "AnnotationTypeContentsFirst", "Content");

      IDatabase database = DatabaseFactory.CreateDatabase();
      using (var dbConnection = database.CreateConnection(db))
      {
        DataSet dataset = new DataSet();
        var commandBuilder = database.CreateCommandBuilder();
        string sqlCommand = string.Format("SELECT * FROM {0}", commandBuilder.QuoteIdentifier(tableName));
        var adapter = database.CreateDataAdapter(sqlCommand, dbConnection);
        commandBuilder.DataAdapter = adapter;
        // The rows are read after the rename, so the DataSet has the Content column.
        adapter.Fill(dataset, tableName);

        // Seven consecutive columns are read by position from start, so the table's column order
        // decides what is joined.
        int MaxCount = 7;
        const int start = 4;
        foreach (DataRow row in dataset.Tables[tableName].Rows)
        {
          string str = "";
          // With start 4, positions 4 to 10 are read.
          for (int i = start; i < (MaxCount + start); i++)
          {
            string s = row[i] as string;
            // Null, empty and "-" values are skipped. Values "A", "-", "B" and null give "AB".
            if(s != null && s != "" && s != "-")
              str += s;
          }
          // If nothing was joined, Content keeps its stored value.
          if(!string.IsNullOrEmpty(str))
            row["Content"] = str;
        }
        // The old columns are dropped only after the joined text has been saved.
        adapter.Update(dataset, tableName);
      }
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents2");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents3");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents4");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents5");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents6");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContentsLast");
    }

    [UpgradeTable("DetManualAnnotationType", 0)]
    public void UpdateDetManualAnnotationType0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // Same merge as DetAnnotationType, but the seven content columns start at position 5.
      mUtils.RenameColumn(tableName, "AnnotationTypeContentsFirst", "Content");

      IDatabase database = DatabaseFactory.CreateDatabase();
      using (var dbConnection = database.CreateConnection(db))
      {
        DataSet dataset = new DataSet();
        var commandBuilder = database.CreateCommandBuilder();
        string sqlCommand = string.Format("SELECT * FROM {0}", commandBuilder.QuoteIdentifier(tableName));
        var adapter = database.CreateDataAdapter(sqlCommand, dbConnection);
        commandBuilder.DataAdapter = adapter;
        adapter.Fill(dataset, tableName);

        int MaxCount = 7;
        // With start 5, positions 5 to 11 are read.
        const int start = 5;
        foreach (DataRow row in dataset.Tables[tableName].Rows)
        {
          string str = "";
          for (int i = start; i < (MaxCount + start); i++)
          {
            string s = row[i] as string;
            if (s != null && s != "" && s != "-")
              str += s;
          }
          if (!string.IsNullOrEmpty(str))
            row["Content"] = str;
        }

        // Saved before the six old columns below are dropped.
        adapter.Update(dataset, tableName);
      }
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents2");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents3");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents4");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents5");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContents6");
      mUtils.RemoveColumn(tableName, "AnnotationTypeContentsLast");
    }

    [UpgradeTable("ExplodeObjectsTo", 0)]
    public void UpdateExplodeObjectsTo0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);

      IDatabase database = DatabaseFactory.CreateDatabase();
      using (var dbConnection = database.CreateConnection(db))
      {
        DataSet dataset = new DataSet();
        bool toSave = false;
        var commandBuilder = database.CreateCommandBuilder();
        string sqlCommand = string.Format("SELECT * FROM {0}", commandBuilder.QuoteIdentifier(tableName));
        var adapter = database.CreateDataAdapter(sqlCommand, dbConnection);
        commandBuilder.DataAdapter = adapter;
        adapter.Fill(dataset, tableName);

        foreach (DataRow row in dataset.Tables[tableName].Rows)
        {
          // A null or non-string Key becomes null here, and StartsWith then throws, ending the
          // step.
          string value = row["Key"] as string;
          if (value.StartsWith("_") )
          {
            int num;
            // Rows whose key is "_" followed by an integer are deleted: "_12" and "_-3" go, while
            // "_A", "_" and "12" stay. int.TryParse accepts a leading sign and surrounding spaces.
            if (int.TryParse(value.Substring(1), out num))
            {
              row.Delete();
              toSave = true;
            }
          }
        }
        // The adapter writes back only when at least one row was marked deleted.
        if (toSave)
        {
          adapter.Update(dataset, tableName);
        }
      }
    }

    [UpgradeTable("HRLDefinition", 0)]
    public void UpdateHRLDefinition0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo columnInfo = new ColumnInfo();
      columnInfo.Name = "Version";
      columnInfo.DataType = typeof(string).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = "0";
      // A string column with the string "0" as its Value.
      mUtils.AddColumn(tableName, columnInfo);
    }

    [UpgradeTable("RULE_Norvolio_Handrail", 0)]
    public void UpdateRULE_Norvolio_Handrail0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // Each column gets a fresh ColumnInfo, so no setting carries over from the one before.
      ColumnInfo columnInfo = new ColumnInfo();
      columnInfo.Name = "BoltTypeKP";
      columnInfo.DataType = typeof(string).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = "AS 1111";
      mUtils.AddColumn(tableName, columnInfo);

      columnInfo = new ColumnInfo();
      columnInfo.Name = "BoltSetNameKP";
      columnInfo.DataType = typeof(string).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = "MuS";
      mUtils.AddColumn(tableName, columnInfo);

      columnInfo = new ColumnInfo();
      columnInfo.Name = "BoltGradeKP";
      columnInfo.DataType = typeof(string).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = "4.6";
      mUtils.AddColumn(tableName, columnInfo);

      columnInfo = new ColumnInfo();
      columnInfo.Name = "BoltDiameterKP";
      columnInfo.DataType = typeof(double).ToString();
      // The three double columns and KPBoltFix do not set AllowNull, so they keep the ColumnInfo
      // default. KPBoltFix also has no Value.
      columnInfo.Value = 12;
      mUtils.AddColumn(tableName, columnInfo);

      columnInfo = new ColumnInfo();
      columnInfo.Name = "BoltTolKP";
      columnInfo.DataType = typeof(double).ToString();
      columnInfo.Value = 10;
      mUtils.AddColumn(tableName, columnInfo);

      columnInfo = new ColumnInfo();
      columnInfo.Name = "RailInsertLength";
      columnInfo.DataType = typeof(double).ToString();
      columnInfo.Value = 200;
      mUtils.AddColumn(tableName, columnInfo);

      columnInfo = new ColumnInfo();
      columnInfo.Name = "KPBoltFix";
      columnInfo.DataType = typeof(int).ToString();
      mUtils.AddColumn(tableName, columnInfo);
    }

    [UpgradeTable("RULE_WallRail", 0)]
    public void UpdateRULE_WallRail0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo columnInfo = new ColumnInfo();
      // First of two RULE_WallRail steps. Starting from version 0, this one runs and then
      // RodBendRadius is added.
      columnInfo.Name = "HolePattern_Rotation";
      columnInfo.DataType = typeof(double).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = 0;
      mUtils.AddColumn(tableName, columnInfo);
    }

    [UpgradeTable("RULE_WallRail", 1)]
    public void UpdateRULE_WallRail1(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo columnInfo = new ColumnInfo();
      // Runs alone when the stored version is 1.
      columnInfo.Name = "RodBendRadius";
      columnInfo.DataType = typeof(double).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = 0;
      mUtils.AddColumn(tableName, columnInfo);
    }

    [UpgradeTable("DetailFilenameSelector", 0)]
    public void UpdateDetailFilenameSelector0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      // Keeps Prefix as a nullable string and sets its length to 128.
      ColumnInfo columnInfo = new ColumnInfo();
      columnInfo.Name = "Prefix";
      columnInfo.DataType = typeof(string).ToString();
      columnInfo.AllowNull = true; 
      columnInfo.MaxLength = 128;
      mUtils.ModifyColumn(tableName, "Prefix", columnInfo);
    }

    [UpgradeTable("RULE_ANZBridging_HoleDef", 0)]
    public void UpdateRULE_ANZBridging_HoleDef0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo columnInfo = new ColumnInfo();
      // Nullable int column, with 0 as its Value.
      columnInfo.Name = "ShapeAlignment";
      columnInfo.DataType = typeof(int).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = 0;
      mUtils.AddColumn(tableName, columnInfo);
    }

    [UpgradeTable("RULE_Norvolio_PostType", 0)]
    public void UpdateRULE_Norvolio_PostType0(eDatabase db, string tableName)
    {
      MigrationUtils mUtils = new MigrationUtils(db);
      ColumnInfo columnInfo = new ColumnInfo();
      // Nullable double column, with 0 as its Value.
      columnInfo.Name = "PostMass";
      columnInfo.DataType = typeof(double).ToString();
      columnInfo.AllowNull = true;
      columnInfo.Value = 0;
      mUtils.AddColumn(tableName, columnInfo);
    }

  }
}
