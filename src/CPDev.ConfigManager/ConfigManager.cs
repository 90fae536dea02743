using System;
using CPDev.SADlg;

namespace CPDev.ConfigManager
{
    /// <summary>Access to the two configuration stores: the read-only install table and the user settings.</summary>
    public static class ConfigManager
    {
        static ROM fCfgROMInstance = new ROM();
        static User fCfgUsrInstance = new User();

        public static ROM ROM { get { return fCfgROMInstance; } }
        public static User DefaultUsr { get { return fCfgUsrInstance; } }

        public static bool CheckInitedDefaultUsr() { return fCfgUsrInstance.GetInitedCount() > 0; }
        public static bool CheckInitedDefaultROM() { return fCfgROMInstance.GetInitedCount() > 0; }
    }
}
