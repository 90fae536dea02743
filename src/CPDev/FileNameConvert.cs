/*
 * Turns stored paths into full local paths. UnfoldApplicationVariable replaces the program-folder
 * variable and, once ProjectDir is set, the project-folder variable. UnfoldEnvironmentVariable
 * expands %NAME% variables instead. Both end in ToLocal, which resolves relative results against
 * ProjectDir.
 */
using System;
using System.IO;

namespace CPDev
{
    /// <summary>
    /// Variables in stored paths: application variables $(CPDevDir) (program folder) and $(ProjectDir) (folder of the
    /// project being loaded), environment variables %NAME%. In stored paths both '\' and '/' separate folders.
    /// </summary>
    public class FileNameConvert
    {
        public const string AppDirVar = "$(CPDevDir)", ProjectDirVar = "$(ProjectDir)";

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

        static string ReplaceVar(string path, string var, string value)
        {
            int i = path.IndexOf(var, StringComparison.OrdinalIgnoreCase);
            // Only the first occurrence is replaced, and it is matched case-insensitively, so in
            // "$(cpdevdir)/a/$(CPDevDir)" the second variable stays.
            return i < 0 ? path : path.Substring(0, i) + value + path.Substring(i + var.Length);
        }

        string ToLocal(string path)
        {
            path = path.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
            // Path.Combine keeps a rooted path unchanged, so only relative paths go under
            // ProjectDir. With no ProjectDir, GetFullPath resolves against the current directory.
            return Path.GetFullPath(ProjectDir == null ? path : Path.Combine(ProjectDir, path));
        }
    }
}
