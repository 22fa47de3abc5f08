/*
 * Holds a per-table version map. SourceVersion gives the versions the code expects, and TableName
 * names the table in each database that stores the versions. IsDatabaseUpToDate compares a stored
 * map with SourceVersion. DatabasesHavingMigrations lists the databases DatabaseUpdater will
 * migrate.
 */
using System.Collections.Generic;

namespace ASRepository.Migration
{
    public class DatabaseVersion
    {
        #region Public Members

        public DatabaseVersion()
        {
            TableVersions = new Dictionary<string, int>();
        }

        public static string TableName {  get { return kStrTableName; } }
        public Dictionary<string, int> TableVersions { get; set; }  
        
        /// <summary>
        /// Returns false as soon as one stored table is behind its SourceVersion number. Stored
        /// tables missing from SourceVersion, and source tables missing from the stored map, do not
        /// count. For example, stored {RULE_WallRail: 1} against source 2 gives false, and an empty
        /// map gives true.
        /// </summary>
        public bool IsDatabaseUpToDate()
        {
            bool isUpToDate = true;

            foreach(KeyValuePair<string, int> kv in TableVersions)
            {
                int ver = 0;
                if (SourceVersion.TableVersions.TryGetValue(kv.Key, out ver) && ver > kv.Value)
                {
                    isUpToDate = false;
                    break;
                }
            }   
                                    
            return isUpToDate;
        }
        #endregion

        #region Private Members
        private const string kStrTableName = "DbVersion";
        
        /// <summary>
        /// These are the target versions. Raising a number makes DatabaseUpdater pass any existing
        /// table stored below it to the schema updater. A table missing from this list is never
        /// migrated.
        /// </summary>
        public static readonly DatabaseVersion SourceVersion = new DatabaseVersion()
        {
            TableVersions = new Dictionary<string, int>()
            {
                {"DetViewDimStrategyItems", 1},
                {"DetViewDimRequestLinear", 1}, 
                {"DetObjAnnotationStrategy", 2},
                {"AutoConnectionInputObjectCondItems", 1},
                {"AutoConnectionObjectsOrderForJoints", 1},
                {"AutoConnectionProfiles", 1},
                {"RulesDllSigned", 2},
                {"DetViewArrangeStrategy", 1},
                {"DetailProcessSort", 1},
                {"DetObjQualifierSet", 1},
                {"DetailStyleMapNew", 1},
                {"DetViewRequest", 1},
                {"SetBolts", 1},
                {"DetailProcessScales", 1},
                {"XMLData", 1},
                {"DetAnnotationType", 1},
                {"DetManualAnnotationType", 1},
                {"ExplodeObjectsTo", 1},
                {"HRLDefinition", 1},
                {"RULE_Norvolio_Handrail", 1},
                {"RULE_WallRail", 2},
                {"DetailFilenameSelector", 1},
                {"RULE_ANZBridging_HoleDef", 1},
                {"RULE_Norvolio_PostType", 1},
            }
        };

        /// <summary>
        /// kCustom is included so that a file attached through the path overload of UpdateDatabase
        /// passes the migration check.
        /// </summary>
        public static readonly List<eDatabase> DatabasesHavingMigrations = new List<eDatabase>()
        {
            eDatabase.kCustom, 
            eDatabase.kDetails,
            eDatabase.kBase,
            eDatabase.kAddin,
            eDatabase.kRules,
        };
        #endregion

    }
}
