/*
 * Enumerations identifying repository databases, kinds of database to create, and supported
 * interface languages.
 */
namespace ASRepository
{
    public enum eDatabase
    {
        kBase = 0,
        kPrompts = 1,
        kAddin = 2,
        kBitmaps = 3,
        kDetails = 4,
        kDetailsBase = 5,
        kGratings = 6,
        kJointsCalculation = 7,
        kKernelEnvironment = 8,
        kProfiles = 9,
        kCurrentProject = 10,
        kRules = 11,
        kSettings = 12,
        kGTCMapping = 13,
        kDetailsCurrent = 14,
        kProject = 15,
        kCustom = 16,
        /// <summary>
        /// kNotSpecified and kMaxDBs share the value 17, so a stored 17 cannot tell the two names
        /// apart.
        /// </summary>
        kNotSpecified = 17,
        kMaxDBs = 17
    }

    public enum eDatabaseType
    {
        /// <summary>
        /// built in database, before anything is run
        /// </summary>
        kBlank = 1,
        /// <summary>
        /// empty database for details process detail storage
        /// </summary>
        kDetailProcessExport = 2
    }

    /// <summary>
    /// Values are Windows locale identifiers: the low ten bits hold the primary language and the
    /// upper bits the sublanguage.
    /// </summary>
    public enum eLanguageID
    {
        kEnglishInternational = 0x0009,
        kCzech = 0x0405,
        kGerman = 0x0407,
        kEnglishUS = 0x0409,
        kSpanish = 0x040a,
        kFrench = 0x040c,
        kItalian = 0x0410,
        kDutch = 0x0413,
        kPolish = 0x0415,
        kBrasilianPortuguese = 0x0416,
        kRomanian = 0x0418,
        kRussian = 0x0419,
        /// <summary>
        /// 0x0809 gives primary language 0x09, English, with sublanguage 2, against sublanguage 1
        /// for kEnglishUS.
        /// </summary>
        kEnglishUK = 0x0809,
        kEnglishAustralian = 0x0c09,
        kFrenchCanadian = 0x0c0c
    }
}
