/*
 * Checks how DatabaseLocalization uses the INFO table of the profiles database to find each
 * table's per-language columns for the language set through ASSettingsUtils. Both tests change the
 * global InstalledLanguageID and put the old value back in a finally block, so later tests do not
 * run under a changed language.
 */
using System.Linq;
using ASRepository.Localization;
using Autodesk.AdvanceSteel.ASSettings;
using Xunit;

namespace ASRepository.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void GetTranslatedColumnName_TakesTheColumnsOfTheInstalledLanguage()
        {
            int oldLanguage = ASSettingsUtils.InstalledLanguageID;
            using (var test = new TestDatabase(eDatabase.kProfiles))
            {
                try
                {
                    // Long: the run-name columns, then a list a language (1: French, 3: German, ..., 9: English US)
                    string languages = string.Join(";", Enumerable.Range(1, 9).Select(i => "RunName_L" + i + ",Description_L" + i));
                    test.Execute("CREATE TABLE [INFO] ([Short] text, [Long] text, [Status] text)");
                    // The Long value is split on semicolons. The first part names the run-name
                    // columns, and each later part is one language's list. The expected
                    // translations pair the first part with the chosen list by position, and the
                    // expected RunNameColumn is RunName without its /UNIQUE suffix.
                    test.Execute("INSERT INTO [INFO] VALUES ('ProfileMasterTable', 'RunName/UNIQUE,Description;" + languages + "', 'LanguageDependent')");
                    test.Execute("INSERT INTO [INFO] VALUES ('ProfileSubtypes', 'Description;" + languages + "', 'Other')");

                    // 1036 selects list 1, so RunName maps to RunName_L1 and Description maps to
                    // Description_L1.
                    ASSettingsUtils.InstalledLanguageID = 1036;
                    TranslationInfo[] translations;
                    Assert.True(DatabaseLocalization.GetTranslatedColumns(eDatabase.kProfiles, "ProfileMasterTable", out translations));
                    Assert.Equal(new[] { "RunName=RunName_L1", "Description=Description_L1" }, translations.Select(t => t.RunNameColumn + "=" + t.TranslationColumn));
                    Assert.Equal("Description_L1", DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileMasterTable", "Description"));

                    // The next call sees the new language. 1031 selects list 3, which the test
                    // below also expects from GetLanguageIndexInInfo.
                    ASSettingsUtils.InstalledLanguageID = 1031;
                    Assert.Equal("RunName_L3", DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileMasterTable", "RunName"));

                    // a table that is not language dependent has none
                    Assert.False(DatabaseLocalization.GetTranslatedColumns(eDatabase.kProfiles, "ProfileSubtypes", out translations));
                    // For a table without the LanguageDependent status, the name lookup gives an
                    // empty string rather than null.
                    Assert.Equal(string.Empty, DatabaseLocalization.GetTranslatedColumnName(eDatabase.kProfiles, "ProfileSubtypes", "Description"));
                }
                finally
                {
                    ASSettingsUtils.InstalledLanguageID = oldLanguage;
                }
            }
        }

        [Fact]
        public void GetLanguageIndexInInfo_MapsTheInstalledLanguageToItsList()
        {
            int oldLanguage = ASSettingsUtils.InstalledLanguageID;
            try
            {
                // Each pair is an installed language ID and its expected list index. 2057 and 1111
                // are both expected to give list 4.
                var expected = new[] { (1033, 9), (1036, 1), (1031, 3), (1029, 5), (0x0416, 25), (2057, 4), (1111, 4) };
                foreach (var (language, index) in expected)
                {
                    ASSettingsUtils.InstalledLanguageID = language;
                    Assert.Equal(index, DatabaseLocalization.GetLanguageIndexInInfo());
                }
            }
            finally
            {
                ASSettingsUtils.InstalledLanguageID = oldLanguage;
            }
        }
    }
}
