using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CPDev
{
    /// <summary>Lists shared by the dialogs: the VM/target description files that can be chosen.</summary>
    public static class GlobalDataSources
    {
        public static readonly List<string> TargetList = new List<string>();

        /// <summary>Collects the target description files (*.lcf) beside the program and the user's default one.</summary>
        public static void UpdateTargetList()
        {
            TargetList.Clear();
            string dir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Data");
            if (Directory.Exists(dir))
                TargetList.AddRange(Directory.GetFiles(dir, "*.lcf", SearchOption.AllDirectories));
            string def = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.DefaultVMSpec", string.Empty);
            if (Program.MainForm != null)
                def = Program.MainForm.EnvironmentVars.UnfoldApplicationVariable(def);
            if (!string.IsNullOrEmpty(def) && File.Exists(def) && !TargetList.Exists(t => string.Equals(Path.GetFullPath(t), Path.GetFullPath(def), StringComparison.OrdinalIgnoreCase)))
                TargetList.Insert(0, def);
        }
    }
}
