/*
 * Reads every patch database in the patch folder, puts them in order, then applies each PatchInfo
 * row of each one by copying, merging or deleting rows from a patch table into a table of the
 * database that the row's DSN names. All patch files are opened and read before the first change
 * is made, so a file that cannot be read stops the run before anything is patched. After each row,
 * the DatabaseAccess cache for the target table is reset so that later lookups see the patched
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AdvanceSteel.ASSettings;

namespace ASRepository.Patch
{
    /// <summary>
    /// Applies the patch databases of the patch folder to the databases that they name, oldest patch first
    /// </summary>
    public class DatabasePatcher
    {
        public void ApplyPatches()
        {
            IDatabase database = DatabaseFactory.CreateDatabase();
            string folder = ASSettingsUtils.AdvanceSteelPatchPath;
            // A missing patch folder means there is nothing to apply, and no database is touched.
            if (!Directory.Exists(folder))
            {
                return;
            }

            // Only files with the engine's own extension count as patches; for SQLite that is db,
            // giving the pattern *.db. Each file is opened here once to read its versions and
            // rows, and closed again before sorting.
            List<PatchDatabase> patches = Directory.GetFiles(folder, "*." + database.GetDatabaseFileExtension()).Select(f => ReadPatchDatabase(database, f)).ToList();
            var versionComparer = new PatchDatabaseVersionComparer();
            var projectComparer = new PatchDatabaseProjectVersionComparer();
            // The version comparer decides the order, and the project comparer only settles ties
            // between equal versions. List.Sort is not stable, so patches that are equal under
            // both comparers may run in either order.
            patches.Sort((x, y) => versionComparer.Compare(x, y) != 0 ? versionComparer.Compare(x, y) : projectComparer.Compare(x, y));

            foreach (PatchDatabase patch in patches)
            {
                // One connection to the patch file serves all of its rows; each target gets its
                // own connection, opened and closed in turn.
                using (DbConnection srcConn = database.CreateConnection(new DbFile(patch.FilePath)))
                {
                    srcConn.Open();
                    foreach (PatchInfo info in patch.Patches)
                    {
                        // The row's DSN is taken as an eDatabase name through the AS_CONTEXT_DB
                        // parameter, so it selects one of the configured databases.
                        eDatabase target = ASDatabaseStructures.GetContextDb(new Dictionary<string, string> { { RepositoryContextParameters.AS_CONTEXT_DB, info.DSN } });
                        using (DbConnection targetConn = database.CreateConnection(target))
                        {
                            targetConn.Open();
                            ApplyPatch(database, srcConn, targetConn, target, info);
                        }
                        // This runs after the target connection is disposed. If ApplyPatch throws,
                        // the exception leaves the whole loop and this reset is skipped.
                        DatabaseAccess.resetCache(target, info.TargetTable);
                    }
                }
            }
        }

        private static void ApplyPatch(IDatabase database, DbConnection srcConn, DbConnection targetConn, eDatabase target, PatchInfo info)
        {
            // Existence is read past the cache, since an earlier row of the same run may have
            // created or dropped this table.
            bool targetExists = DatabaseAccess.DoesTableExistsNoCache(target, info.TargetTable);
            // kCopyTable replaces the target, kCopyTableIfNotExist leaves an existing table alone,
            // and kMerge and kDeleteRows work on the rows of the table as it is. An option not
            // listed here changes nothing.
            switch (info.UpdateOption)
            {
                case PatchInfo.PatchOption.kMerge:
                    DatabaseAccess.MergeTables(database, srcConn, info.SourceTable, database, targetConn, info.TargetTable);
                    break;
                case PatchInfo.PatchOption.kCopyTable:
                    if (targetExists)
                    {
                        DatabaseAccess.DropTable(database, targetConn, info.TargetTable);
                    }
                    DatabaseAccess.CopyTable(database, srcConn, info.SourceTable, database, targetConn, info.TargetTable);
                    break;
                case PatchInfo.PatchOption.kCopyTableIfNotExist:
                    if (!targetExists)
                    {
                        DatabaseAccess.CopyTable(database, srcConn, info.SourceTable, database, targetConn, info.TargetTable);
                    }
                    break;
                case PatchInfo.PatchOption.kDeleteRows:
                    DatabaseAccess.DeleteTableRows(database, srcConn, info.SourceTable, database, targetConn, info.TargetTable);
                    break;
            }
        }

        /// <summary>
        /// A patch database holds its PatchVersion, ProjectVersion and PatchInfo rows, each in the table of that class's name
        /// </summary>
        private static PatchDatabase ReadPatchDatabase(IDatabase database, string file)
        {
            using (DbConnection conn = database.CreateConnection(new DbFile(file)))
            {
                conn.Open();
                // First throws when the PatchVersion or ProjectVersion table has no row, which
                // ends ApplyPatches before any patch is applied.
                return new PatchDatabase
                {
                    FilePath = file,
                    PatchVersion = ReadRows<PatchVersion>(database, conn).First(),
                    ProjVersion = ReadRows<ProjectVersion>(database, conn).First(),
                    Patches = ReadRows<PatchInfo>(database, conn),
                };
            }
        }

        /// <summary>
        /// Builds one T per row of the table named after T, reading one column per public property
        /// of T.
        /// </summary>
        private static List<T> ReadRows<T>(IDatabase database, DbConnection conn) where T : new()
        {
            PropertyInfo[] properties = typeof(T).GetProperties();
            DataTable table = DatabaseAccess.GetTableFromColumns(database, conn, typeof(T).Name, properties.Select(p => p.Name));
            var rows = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (PropertyInfo property in properties)
                {
                    object value = row[property.Name];
                    if (value != DBNull.Value)
                    {
                        // A NULL leaves the property at its default. An enum property gets the
                        // stored integer through Enum.ToObject, and any other property goes
                        // through Convert.ChangeType; for example, a stored Int64 8 becomes the
                        // Int32 8.
                        property.SetValue(item, property.PropertyType.IsEnum ? Enum.ToObject(property.PropertyType, value) : Convert.ChangeType(value, property.PropertyType));
                    }
                }
                rows.Add(item);
            }
            return rows;
        }
    }
}
