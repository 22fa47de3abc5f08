// Stand-in for the CAD host's settings store (Autodesk.AdvanceSteel.ASSettings), which is not part of this library.
// It answers as a fresh install would: every value is the default that the caller gives.
using System.IO;

namespace Autodesk.AdvanceSteel.ASSettings
{
    public class ASSettingsHandler
    {
        public static ASSettingsHandler Instance { get; } = new ASSettingsHandler();

        public object GetValue(string path, string name, object defaultValue)
        {
            return defaultValue;
        }
    }

    public static class ASSettingsUtils
    {
        public static string ASSettingsPath_UserSettings { get; set; } = "Software\\Autodesk\\AdvanceSteel\\UserSettings";

        /// <summary>Windows language id of the installed product (1033: English US)</summary>
        public static int InstalledLanguageID { get; set; } = 1033;

        /// <summary>Folder of the joint libraries</summary>
        public static string AdvanceSteelJointPath { get; set; } = Path.Combine(Path.GetTempPath(), "AdvanceSteel", "Joints");

        /// <summary>Folder of the database patches</summary>
        public static string AdvanceSteelPatchPath { get; set; } = Path.Combine(Path.GetTempPath(), "AdvanceSteel", "Patches");
    }
}
