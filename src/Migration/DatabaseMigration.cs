/*
 * Converts Access files to the configured database format with an external converter, makes
 * temporary copies or side-by-side backups of database files, and later detaches and deletes the
 * temporary copies. CreateFileCopy records each copy in the shared static _dbUpgradedList.
 * CleanupSQLUpgradedDatabases works through that list and then empties it. When a copy or
 * conversion step fails, these methods return the input path, or an empty string for MigrateMdb,
 * instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Data.Common;
using DbConnDiagnostics;
using ASRepository.Localization;

namespace ASRepository.Migration
{
    public static class DatabaseMigration
    {
        /// <summary>
        /// Temporary copy paths added by CreateFileCopy and removed by CleanupSQLUpgradedDatabases;
        /// a plain List with no locking, shared by all callers.
        /// </summary>
        public static List<string> _dbUpgradedList = new List<string>();

        public const string AccessExtension = "mdb";
        /// <summary>
        /// Returns the converted path, or an empty string if the converter exits non-zero or
        /// anything throws. If the source is missing or the target already exists, nothing runs and
        /// the target path comes back unchanged. Example: with extension "mdf", "C:\data\shop.mdb"
        /// gives "C:\data\shop.mdf".
        /// </summary>
        public static string MigrateMdb(string mdbPath, bool translateDb = false)
        {
            string ext = DatabaseFactory.CreateDatabase().GetDatabaseFileExtension();
            //If this MDB file already migrated there will be !!Path.ChangeExtension(mdbPath, ext) file
            string destDb = Path.ChangeExtension(mdbPath, ext);

            if (File.Exists(mdbPath) && !File.Exists(destDb))
            {
                string arguments = string.Format(@"""{0}"" /format:{1} /skipObsolete", mdbPath, ext);
                ProcessStartInfo startInfo = new ProcessStartInfo("MdbConverter.exe");
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.Arguments = arguments;
                startInfo.CreateNoWindow = true;
                try
                {
                    using Process proc = Process.Start(startInfo);
                    // A timeout of -1 blocks until the converter exits.
                    if (proc.WaitForExit(-1))
                    {
                        if (proc.ExitCode != 0)
                            destDb = string.Empty;
                        else
                        {
                            if (translateDb)
                            {
                                DatabaseLocalization.TranslateDatabase(destDb);
                            }

							// Peform DatabaseUpdater update.
							DatabaseUpdater.Instance.UpdateDatabase(destDb);
                        }
                    }
                }
                catch (System.Exception)
                {
                    // If translation or update throws here, the converted file stays on disk, and
                    // a later call returns its path without running either step again.
                    destDb = string.Empty;
                }
            }

            return destDb;
        }

        /// <summary>
        /// Returns the copy's path, or the input path if the source is missing or the copy fails,
        /// in which case nothing is recorded.
        /// </summary>
        public static string CreateFileCopy(string mdfPath)
        {
            string mdfCopyPath = mdfPath;
            if (File.Exists(mdfPath))
            {
                try
                {
                    string tempPath = Path.Combine(Path.GetTempPath(), "ASDataCopy");
                    if (!Directory.Exists(tempPath))
                    {
                        Directory.CreateDirectory(tempPath);
                    }
                    // A new GUID goes after the base name, e.g. "shop.mdf" becomes "shop" + GUID +
                    // ".mdf", so repeated copies of one file do not collide.
                    mdfCopyPath = Path.Combine(tempPath, Path.GetFileNameWithoutExtension(mdfPath) + System.Guid.NewGuid().ToString() + Path.GetExtension(mdfPath));

                    if (!_dbUpgradedList.Contains(mdfCopyPath))
                    {
                        //attaching will lock this, so we copy the df for connecting to it??.
                        try
                        {
                            File.Copy(mdfPath, mdfCopyPath, true);
                            _dbUpgradedList.Add(mdfCopyPath);
                        }
                        catch (System.IO.IOException)
                        {//may be it just locked we just use it.
                            mdfCopyPath = mdfPath;
                        }
                    }
                }
                catch (System.Exception)
                {
                    mdfCopyPath = mdfPath;
                }
            }
            return mdfCopyPath;
        }

        /// <summary>
        /// After DataServer is upgraded to SQLEXPRESS.10.500.1702.1 the SQL server will not attach old database which has been created on SQLEXPRESS.09.100.1813.1 
        ///                 or previous, so we need to back them up.
        /// </summary>
        /// <param name="mdfPath"></param>
        /// <returns></returns>
        public static string CreateDBBackupForOldSQLVersions(string mdfPath)
        {

            string mdfDBBackupPath = mdfPath;
            if (File.Exists(mdfPath))
            {
                using (DbConnection aDbConn = ASRepository.DatabaseFactory.CreateDatabase().CreateConnection(eDatabase.kCustom))
                {
                    // DbConnDiagnostics
                    IDbConnectionDiagnostics cnDiagnostics = DbConnectionDiagnosticsFactory.Get(aDbConn.ConnectionString);
                    //check if the file has been created on SQLEXPRESS.09.100.1813.1 or prevoius version
                    if (!cnDiagnostics.Diagnose() && !cnDiagnostics.CheckDatabaseFileVersion(mdfPath))
                    {
                        // Because of &&, the file version is checked only when Diagnose() fails,
                        // and a backup is made only when both return false.
                        try
                        {
                            // The backup goes beside the original, e.g. "C:\data\shop.mdf" becomes
                            // "C:\data\shop_backup.mdf", and overwrites any earlier backup. It is
                            // not recorded in _dbUpgradedList, so cleanup keeps it.
                            mdfDBBackupPath = Path.Combine(Path.GetDirectoryName(mdfPath), Path.GetFileNameWithoutExtension(mdfPath) + "_backup" + Path.GetExtension(mdfPath));

                            try
                            {
                                //attaching will lock this, so we copy the df for connecting to it??.
                                File.Copy(mdfPath, mdfDBBackupPath, true);
                            }
                            catch (System.IO.IOException)
                            {//may be it just locked we just use it.
                                mdfDBBackupPath = mdfPath;
                            }
                        }
                        catch (System.Exception)
                        {
                            mdfDBBackupPath = mdfPath;
                        }
                    }
                }
            }
            return mdfDBBackupPath;
        }

        /// <summary>
        /// Each entry is handled on its own, with exceptions swallowed. If the detach throws, that
        /// entry's files are not deleted.
        /// </summary>
        public static void CleanupSQLUpgradedDatabases()
        {
            foreach (string backupDB in _dbUpgradedList)
            {
                string logFileSuffix = "";
                if (Path.GetExtension(backupDB) == ".mdf")  //MS SQL database
                {
                    logFileSuffix = "_log.ldf";
                }
                else
                {
                    logFileSuffix = "";
                }
                // A ".mdf" extension is replaced by "_log.ldf", e.g. "shopX.mdf" gives
                // "shopX_log.ldf". Any other extension, including ".MDF" because the check is
                // case-sensitive, is simply removed.
                string sLogPath = Path.GetFullPath(backupDB).Replace(Path.GetExtension(backupDB), logFileSuffix);
                try
                {
                    DatabaseFactory.CreateDatabase().DetachDatabase(new DbFile(backupDB), false);
                    File.Delete(backupDB);
                    File.Delete(sLogPath);
                }
                catch (System.Exception)
                {
                }
            }

            // Entries whose detach or delete failed are dropped too, so no later call retries
            // them.
            _dbUpgradedList.Clear();
        }


    }
}
