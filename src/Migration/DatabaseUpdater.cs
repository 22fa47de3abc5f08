/*
 * Brings the databases that have migrations up to the table versions listed in
 * DatabaseVersion.SourceVersion. UpdateAllASDatabases walks the eDatabase values other than
 * kNotSpecified and kCustom and calls UpdateDatabase(eDatabase) for each one. The string overload
 * first binds an arbitrary file to kCustom, updates it, then detaches it. UpdateDatabase reads the
 * stored versions through GetDatabaseVersion and passes each existing, outdated table to
 * DatabaseSchemaUpdater. Exceptions are written to a log file and not rethrown. One shared
 * instance is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.Common;
using System.Data;

namespace ASRepository.Migration
{
    public class DatabaseUpdater
    {
        private DatabaseUpdater() 
        {
        }

        /// <summary>
        /// The constructor is private, so this property gives the only object, which is created
        /// when the type is initialized.
        /// </summary>
        public static DatabaseUpdater Instance {get { return _instance; } }


        public void UpdateAllASDatabases()
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            foreach (eDatabase edb in Enum.GetValues(typeof(eDatabase)))
            { 
                if (edb != eDatabase.kNotSpecified && edb != eDatabase.kCustom)
                {
                    string dbPath = db.GetDatabasePath(edb);
                    
                    // A database with an empty path is still updated, while a non-empty path that
                    // names no file is skipped.
                    if (dbPath.Length == 0 || File.Exists(dbPath))
                    {
                        UpdateDatabase(edb);
                    }
                }
            }
        }

        public void PatchAllASDatabases()
        {
            Patch.DatabasePatcher patcher = new Patch.DatabasePatcher();
            patcher.ApplyPatches();
        }

        public void UpdateDatabase(string dbPath)
        {
            try
            {
                if (File.Exists(dbPath))
                {
                    DbFile dbFile = new DbFile(dbPath);

                    eDatabase edb = eDatabase.kCustom;

                    IDatabase db = DatabaseFactory.CreateDatabase();
                    // The file is bound to kCustom, which is listed in DatabasesHavingMigrations,
                    // so the update below does not skip it.
                    db.SetConnection(edb, dbFile);

                    UpdateDatabase(edb);

                    // UpdateDatabase(eDatabase) catches its own exceptions, so the detach is
                    // reached even when the migration fails.
                    db.DetachDatabase(dbFile, false);
                }
            }
            catch (Exception e)
            {
                ExceptionLogger.LogException(_logfile, e, null);
            }
        }

        public void UpdateDatabase(eDatabase db)
        {
            try
            {
                if (DatabaseVersion.DatabasesHavingMigrations.Contains(db))
                {
                    // Without a version table, dbCurrVer stays empty and every table is treated as
                    // version 0.
                    bool dbHasVersionTable = false;
                    DatabaseVersion dbCurrVer = new DatabaseVersion();
                    if (DatabaseAccess.DoesTableExists(db, DatabaseVersion.TableName))
                    {
                        dbCurrVer = GetDatabaseVersion(db);
                        dbHasVersionTable = true;
                    }


                    foreach (KeyValuePair<string, int> kv in DatabaseVersion.SourceVersion.TableVersions)
                    {
                        // Tables missing from the database are skipped and are never created here.
                        if (DatabaseAccess.DoesTableExists(db, kv.Key))
                        {
                            int ver = 0;
                            // TryGetValue leaves ver at 0 when the table has no stored row. For
                            // example, a stored DetObjAnnotationStrategy = 1 against a source
                            // value of 2 is updated starting from 1.
                            dbCurrVer.TableVersions.TryGetValue(kv.Key, out ver);

                            if (ver < kv.Value)
                            {
                                // After the first table is updated, the flag is set, so every
                                // later table in this loop is passed true.
                                DatabaseSchemaUpdater.Instance.UpdateTableToCurrent(db, kv.Key, ver, dbHasVersionTable);
                                // now need to update version in db
                                dbHasVersionTable = true;
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                ExceptionLogger.LogException(_logfile, e, null);
            }
        }

        /// <summary>
        /// Column 0 of each DbVersion row is taken as the table name and column 1 as the version.
        /// Any exception, such as a duplicate name in Add or an unparsable version, is swallowed,
        /// and the rows added so far are returned.
        /// </summary>
        public DatabaseVersion GetDatabaseVersion(eDatabase db)
        {
            DatabaseVersion dbVersion = new DatabaseVersion();
            DataRow[] rows = null;
            
            try
            {
                string sqlStr = string.Format("select * from [{0}]", DatabaseVersion.TableName);
                if (DatabaseAccess.GetTableValues(db, sqlStr, out rows))
                {
                    foreach (DataRow row in rows)
                    {
                        dbVersion.TableVersions.Add(row[0].ToString(), int.Parse(row[1].ToString()));
                    }
                }            
            }
            catch(Exception)
            {
            }

            return dbVersion;
        }


        #region Private Members
        private string _logfile = "DatabaseUpdater.log";

        private static readonly DatabaseUpdater _instance = new DatabaseUpdater();
        
        #endregion
    }
}
