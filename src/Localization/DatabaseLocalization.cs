/*
 * Maps column names of the profiles database to their names in the installed language, using the
 * INFO rows whose Status is LanguageDependent. Each such row names a table in Short and holds in
 * Long a ';'-separated list of ','-separated column lists, one list per language, with the list at
 * position 0 giving the original names. GetLanguageIndexInInfo picks a position from the installed
 * language ID. GetTranslatedColumns pairs the original and translated lists by position, and
 * GetTranslatedColumnName searches those pairs. The INFO rows are read once per database and
 * cached, while TranslateDatabase hands a database file and the language index to an external
 * program.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using AstorBase = ASDataObjects.AstorBase;
using Autodesk.AdvanceSteel.ASSettings;

namespace ASRepository.Localization
{
    /// <summary>
    /// One pair of column names: the name taken from position 0 of the INFO entry and its name in
    /// the installed language.
    /// </summary>
    public class TranslationInfo
    {
        public string RunNameColumn;
        public string TranslationColumn;
    }

    public static class DatabaseLocalization
    {
        public static bool GetTranslatedColumns(eDatabase db, string tablename, out TranslationInfo[] translations)
        {
            translations = null;
            // Any other database returns false and leaves translations null.
            if (db != eDatabase.kProfiles)
                return false; //functionality applies only to profiles DB

            bool retVal = false;
            // The INFO table itself is never translated.
            if (tablename != "INFO")
            {
                AstorBase.INFO info = null;
                if (GetInfo(db, tablename, out info))
                {
                    char[] splitter = new char[] { ';' };
                    // Empty segments are dropped, so a doubled ';' shifts later languages down one
                    // position.
                    string[] translatedColumns = info.Long.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                    int indexLang = GetLanguageIndexInInfo();
                    // The segment for the language must exist; for Long "A,B/UNIQUE;X,Y" and index
                    // 1 the pairs are (A,X) and (B,Y), with the /UNIQUE marker stripped from the
                    // original name.
                    if (translatedColumns.Length > indexLang)
                    {
                        splitter = new char[] { ',' };
                        string[] colsOrigin = translatedColumns[0].Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                        string[] colsTranslated = translatedColumns[indexLang].Split(splitter,
                            StringSplitOptions.RemoveEmptyEntries);
                        List<TranslationInfo> translationsList = new List<TranslationInfo>();
                        // Pairs by position up to the shorter list, so extra names on either side
                        // are ignored.
                        for (int i = 0; i < Math.Min(colsOrigin.Length, colsTranslated.Length); i++)
                        {
                            string origin = colsOrigin[i];
                            origin = origin.Replace("/UNIQUE", "");//remove unique marker
                            string translated = colsTranslated[i];
                            // An original name that was only the /UNIQUE marker becomes empty here
                            // and is skipped.
                            if (!string.IsNullOrEmpty(origin) && !string.IsNullOrEmpty(translated))
                                translationsList.Add(new TranslationInfo()
                                {
                                    RunNameColumn = origin,
                                    TranslationColumn = translated,
                                });
                        }

                        // With no usable pairs, translations stays null and false is returned.
                        if (translationsList.Count > 0)
                        {
                            translations = translationsList.ToArray();
                            retVal = true;
                        }
                    }
                }
            }

            return retVal;
        }

        public static string GetTranslatedColumnName(eDatabase db, string tablename, string columnName)
        {
            // An empty result means no translation was found, either because the table has none or
            // because the column is not listed.
            string translatedName = string.Empty;
            TranslationInfo[] translations = null;
            if (GetTranslatedColumns(db, tablename, out translations))
            {
                foreach (var translation in translations)
                {
                    // Exact, case-sensitive match on the original name; the first match wins.
                    if (translation.RunNameColumn == columnName)
                    {
                        translatedName = translation.TranslationColumn;
                        break;
                    }
                }
            }
            return translatedName;
        }

        public static int GetLanguageIndexInInfo()
        {
            // Every branch below assigns, so this starting value is never returned; unlisted
            // languages get index 4, the same as kEnglishUK.
            int languageIndex = 0;
            // Each index is a position in the ';'-separated Long value, not a language ID.
            switch (ASSettingsUtils.InstalledLanguageID)
            {
                case (int)eLanguageID.kCzech:
                    languageIndex = 5;// "Cs-CZ";
                    break;
                case (int)eLanguageID.kDutch:
                    languageIndex = 2;//"Nl-NL";
                    break;
                case (int)eLanguageID.kFrench:
                    languageIndex = 1;// "Fr-FR";
                    break;
                case (int)eLanguageID.kFrenchCanadian:
                    languageIndex = 8;
                    break;
                case (int)eLanguageID.kGerman:
                    languageIndex = 3;//"De-DE";
                    break;
                case (int)eLanguageID.kPolish:
                    languageIndex = 7;//"Pl-PL";
                    break;
                case (int)eLanguageID.kRussian:
                    languageIndex = 6;//"Ru-RU";
                    break;
                case 2052:
                    languageIndex = 13;//"Zh-CN";
                    break;
                case (int)eLanguageID.kEnglishUS:
                    languageIndex = 9;//"En-US";
                    break;
                case (int)eLanguageID.kEnglishUK:
                    languageIndex = 4;// Same as English
                    break;
                case (int)eLanguageID.kEnglishInternational:
                    languageIndex = 10;
                    break;
                case (int)eLanguageID.kSpanish:
                    languageIndex = 11;
                    break;
                case (int)eLanguageID.kItalian:
                    languageIndex = 12;
                    break;
                case 0x0411:
                    languageIndex = 14;
                    break;
                case (int)eLanguageID.kRomanian:
                    languageIndex = 19;
                    break;
                case 0x0c0a:
                    languageIndex = 20;
                    break;
                case 0x040e:
                    languageIndex = 21;
                    break;
                case 0x0404:
                    languageIndex = 22;
                    break;
                case (int)eLanguageID.kBrasilianPortuguese:
                    languageIndex = 25;// "Pt-BR";
                    break;
                default: //"All other languages or dialects";
                    languageIndex = 4;
                    break;
            }
            return languageIndex;
        }

        // Runs the external translator on the given database file.
        public static void TranslateDatabase(string targetDbFile)
        {
            // A missing file returns without starting anything.
            if (!System.IO.File.Exists(targetDbFile))
                return;
            ProcessStartInfo info = new ProcessStartInfo("DatabaseTranslator.exe");
            info.WindowStyle = ProcessWindowStyle.Hidden;
            // The path is wrapped in quotes so spaces survive; for a file named a b.db and index 3
            // the arguments read "a b.db" /Execute 3.
            info.Arguments = '\"' + targetDbFile + "\" /Execute " + GetLanguageIndexInInfo();
            info.CreateNoWindow = true;
            info.UseShellExecute = true;
            // Blocks with no timeout until the translator exits; any failure to start or wait is
            // ignored, so the caller cannot tell whether the file was translated.
            try { using (Process process = Process.Start(info)) { process.WaitForExit(-1); } }
            catch (Exception) { }
        }

        /// <summary>
        /// Finds the cached INFO entry whose Short equals the table name exactly; any exception is
        /// swallowed and reported as false.
        /// </summary>
        private static bool GetInfo(eDatabase db, string tablename, out AstorBase.INFO info)
        {
            bool retVal = false;
            info = null;
            try
            {
                AstorBase.INFO[] allLangDependent = null;
                if (GetLanguageDependentTable(db, out allLangDependent))
                {
                    info = Array.Find(allLangDependent, i => { return i.Short == tablename; });
                    if (info != null)
                        retVal = true;
                }
            }
            catch (Exception) { }

            return retVal;
        }

        /// <summary>
        /// Per-database cache of LanguageDependent INFO rows; only successful reads are stored, so
        /// a failed read is tried again on the next call.
        /// </summary>
        private static Dictionary<eDatabase, AstorBase.INFO[]> s_LanguageDependentCache = new Dictionary<eDatabase, AstorBase.INFO[]>();

        private static bool GetLanguageDependentTable(eDatabase db, out AstorBase.INFO[] infoTable)
        {
            bool retVal = false;
            infoTable = null;
            if (s_LanguageDependentCache.ContainsKey(db))
            {
                infoTable = s_LanguageDependentCache[db];
                retVal = true;
            }
            else
            {
                try
                {
                    // Columns are read by position, so Short and Long depend on INFO's first two
                    // columns coming first in select *.
                    string query = "select * from INFO where Status = 'LanguageDependent'";
                    DataRow[] results = null;
                    if (DatabaseAccess.GetTableValues(db, query, out results))
                    {
                        infoTable = new AstorBase.INFO[results.Length];
                        int i = 0;
                        foreach (DataRow row in results)
                        {
                            // Null cells become empty strings through Convert.ToString, so Long
                            // can later be split without a null check.
                            infoTable[i++] = new AstorBase.INFO()
                            {
                                Short = Convert.ToString(row.IsNull(0) ? null : row[0]),
                                Long = Convert.ToString(row.IsNull(1) ? null : row[1]),
                            };
                        }

                        s_LanguageDependentCache[db] = infoTable;
                        retVal = true;
                    }
                }
                catch (Exception) { }
            }

            return retVal;
        }
    }
}
