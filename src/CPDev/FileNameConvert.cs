using System;
using System.IO;

namespace CPDev
{
    /// <summary>
    /// Variables in stored paths: application variables $(CPDevDir) (program folder) and $(ProjectDir) (folder of the
    /// project being loaded or saved), environment variables %NAME%. Stored paths use '\' as the separator.
    /// </summary>
    public class FileNameConvert
    {
        public const string AppDirVar = "$(CPDevDir)", ProjectDirVar = "$(ProjectDir)";
        static readonly string[] EnvVarNames = { "USERPROFILE", "HOME", "PUBLIC", "ProgramData", "ProgramFiles", "APPDATA", "LOCALAPPDATA" };

        public string ProjectDir;

        public static string AppDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); }
        }

        public string UnfoldApplicationVariable(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            path = ReplaceVar(path, AppDirVar, AppDir);
            if (ProjectDir != null)
                path = ReplaceVar(path, ProjectDirVar, ProjectDir);
            return ToLocal(path);
        }

        public string UnfoldEnvironmentVariable(string path)
        {
            return string.IsNullOrEmpty(path) ? path : ToLocal(Environment.ExpandEnvironmentVariables(path));
        }

        /// <summary>Path under the project folder or the program folder as $(ProjectDir)\.. or $(CPDevDir)\.., else relative to the project folder.</summary>
        public string FoldApplicationVariable(string path)
        {
            if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path)) return path;
            if (ProjectDir != null && IsUnder(path, ProjectDir)) return Fold(path, ProjectDir, ProjectDirVar);
            if (IsUnder(path, AppDir)) return Fold(path, AppDir, AppDirVar);
            return ProjectDir != null ? Fold(path, ProjectDir, ProjectDirVar) : path;
        }

        /// <summary>Path with the longest matching folder of a few environment variables replaced by %NAME%.</summary>
        public string FoldEnvironmentVariable(string path)
        {
            if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path)) return path;
            string best = null, bestDir = null;
            foreach (string name in EnvVarNames)
            {
                string dir = Environment.GetEnvironmentVariable(name);
                if (!string.IsNullOrEmpty(dir) && Path.IsPathRooted(dir) && IsUnder(path, dir) && (bestDir == null || dir.Length > bestDir.Length))
                {
                    best = name;
                    bestDir = dir;
                }
            }
            return best == null ? path : Fold(path, bestDir, "%" + best + "%");
        }

        static string ReplaceVar(string path, string var, string value)
        {
            int i = path.IndexOf(var, StringComparison.OrdinalIgnoreCase);
            return i < 0 ? path : path.Substring(0, i) + value + path.Substring(i + var.Length);
        }

        string ToLocal(string path)
        {
            path = path.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
            return Path.GetFullPath(ProjectDir == null ? path : Path.Combine(ProjectDir, path));
        }

        static bool IsUnder(string path, string dir)
        {
            return Path.GetFullPath(path).StartsWith(Path.GetFullPath(dir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        static string Fold(string path, string dir, string var)
        {
            Uri rel = new Uri(Path.GetFullPath(dir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar).MakeRelativeUri(new Uri(Path.GetFullPath(path)));
            return rel.IsAbsoluteUri ? path : var + "\\" + Uri.UnescapeDataString(rel.ToString()).Replace('/', '\\');
        }
    }
}
