/*
 * Keeps settings as string pairs in two stores that share ConfigStore. Reads look in Cached, which
 * holds pending writes, before Values, which holds loaded or committed entries, so a write is
 * visible at once. ROM fills a fixed table in memory. User loads KEY elements from an XML file in
 * the user's application data, or starts from the install defaults when that file is missing.
 * User's writes wait in Cached until CommitCachedChanges merges them and saves the file, which
 * FinishConfigManager also does. Until InitializeConfigManager runs, every read returns its
 * default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace CPDev.SADlg
{
    /// <summary>Key/value settings kept as strings; a value written as one type may be read as another.</summary>
    public abstract class ConfigStore
    {
        /// <summary>
        /// Values holds entries that were loaded or saved; Cached holds writes that are not yet
        /// saved.
        /// </summary>
        protected Dictionary<string, string> Values = new Dictionary<string, string>();
        protected Dictionary<string, string> Cached = new Dictionary<string, string>();
        /// <summary>
        /// Raised by each InitializeConfigManager call, including a User load that fails;
        /// ConfigManager's CheckInited methods test it for more than zero.
        /// </summary>
        protected int InitedCount;

        public int GetInitedCount() { return InitedCount; }

        public IEnumerable<string> EnumConfigKeyNames()
        {
            // A key in both stores is listed once, in ordinal order. The result is a copied list,
            // so writing settings while enumerating is allowed.
            return Values.Keys.Union(Cached.Keys).OrderBy(k => k, StringComparer.Ordinal).ToList();
        }

        public string ReadConfigString(string key, string def)
        {
            string v;
            if (Cached.TryGetValue(key, out v) || Values.TryGetValue(key, out v))
                return v;
            return def;
        }

        /// <returns>the stored value, the default when the key is absent, -1 when the value is not a number</returns>
        public int ReadConfigInt(string key, int def)
        {
            // A null default marks a missing key. Examples: "12" gives 12, a missing key gives
            // def, and an empty string or "0x10" gives -1, because hex prefixes are not accepted.
            string v = ReadConfigString(key, null);
            if (v == null) return def;
            int i;
            return int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : -1;
        }

        public double ReadConfigDouble(string key, double def)
        {
            string v = ReadConfigString(key, null);
            double d;
            // Unlike ReadConfigInt, an unparsable value here falls back to def. Invariant culture
            // means "1.5" parses but "1,5" does not.
            return v != null && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : def;
        }
    }

    /// <summary>The read-only install table.</summary>
    public class ROM : ConfigStore
    {
        /// <summary>
        /// This returns "CPDev" before InitializeConfigManager as well, because the default matches
        /// the stored value.
        /// </summary>
        public string gCPDevRootConst { get { return ReadConfigString("gCPDevRootConst", "CPDev"); } }
        public string gCPDevRootConstFriendlyName { get { return ReadConfigString("gCPDevRootConstFriendlyName", "CPDev"); } }

        /// <summary>
        /// A repeated call writes the same three entries again and raises InitedCount once more.
        /// </summary>
        public bool InitializeConfigManager()
        {
            Values["INSTALL.Behaviour"] = "0";
            Values["gCPDevRootConst"] = "CPDev";
            Values["gCPDevRootConstFriendlyName"] = "CPDev";
            InitedCount++;
            return true;
        }

        public bool FinishConfigManager() { return true; }
    }

    /// <summary>The user's settings, kept in an XML file under the user's application-data folder.</summary>
    public class User : ConfigStore
    {
        /// <summary>What the installer writes on a first run: the shipped target description, editor templates and library.</summary>
        static readonly Dictionary<string, string> InstallDefaults = new Dictionary<string, string>
        {
            { "Global.DefaultVMSpec", "$(CPDevDir)\\Data\\CPDevVM.lcf" },
            { "CPDev.ST.STColorized.TemplateFile", "$(CPDevDir)\\Data\\STTemplates.xml" },
            { "Global.AutoIncludeLibrary", "$(CPDevDir)\\Data\\Libraries\\Basic_blocks.lcp" },
        };

        string FileName
        {
            // This is the per-user path ApplicationData\CPDev\CPDev.settings.xml.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CPDev", "CPDev.settings.xml"); }
        }

        /// <summary>
        /// Clearing first means a new initialization also drops unsaved writes.
        /// </summary>
        public bool InitializeConfigManager()
        {
            Values.Clear();
            Cached.Clear();
            InitedCount++;
            if (!File.Exists(FileName))
            {
                // The defaults are copied, so later writes never change the shared static table.
                // The $(CPDevDir) markers are stored unexpanded.
                Values = new Dictionary<string, string>(InstallDefaults);
                return true;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FileName);
                // Each direct KEY child of the root maps its name attribute to its text; for a
                // repeated name, the last one wins.
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("KEY"))
                    Values[e.GetAttribute("name")] = e.InnerText;
                return true;
            }
            catch (Exception)
            {
                // A file that cannot be read or parsed leaves Values empty, so reads return their
                // defaults, not the install defaults.
                return false;
            }
        }

        /// <summary>
        /// A null value is stored as an empty string, which ReadConfigInt then reads as -1.
        /// </summary>
        public void WriteConfigString(string key, string value) { Cached[key] = value ?? string.Empty; }
        public void WriteConfigInt(string key, int value) { WriteConfigString(key, value.ToString(CultureInfo.InvariantCulture)); }
        /// <summary>
        /// The "R" format round-trips, so ReadConfigDouble gets back the same double.
        /// </summary>
        public void WriteConfigDouble(string key, double value) { WriteConfigString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        /// <summary>Drops every setting, so that each reader gets its default again.</summary>
        public bool ClearConfiguration()
        {
            // On success the pending writes are also dropped. If the save fails, the old Values
            // come back and Cached is kept.
            Dictionary<string, string> old = Values;
            Values = new Dictionary<string, string>(InstallDefaults);
            if (Save())
            {
                Cached.Clear();
                return true;
            }
            Values = old;
            return false;
        }

        public bool CommitCachedChanges()
        {
            if (Cached.Count == 0) return true;
            // A snapshot is taken so that a failed save can restore the stored values unchanged.
            Dictionary<string, string> old = new Dictionary<string, string>(Values);
            foreach (KeyValuePair<string, string> kv in Cached) Values[kv.Key] = kv.Value;
            if (Save())
            {
                Cached.Clear();
                return true;
            }
            // The cached writes stay in place after a failure, so a later commit can try again.
            Values = old;
            return false;
        }

        public void AbortCachedChanges() { Cached.Clear(); }

        public bool FinishConfigManager() { return CommitCachedChanges(); }

        public string ReportUnsavedChanges()
        {
            // Gives one "key = value" line per pending write, joined by CRLF, or an empty string
            // when nothing is pending.
            return string.Join("\r\n", Cached.Select(kv => kv.Key + " = " + kv.Value));
        }

        /// <summary>
        /// Only Values is written, so pending Cached entries are not saved. Keys are sorted in
        /// ordinal order, the folder is created when missing, and any exception returns false.
        /// </summary>
        bool Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("CPDevSettings");
                doc.AppendChild(root);
                foreach (KeyValuePair<string, string> kv in Values.OrderBy(k => k.Key, StringComparer.Ordinal))
                {
                    XmlElement e = doc.CreateElement("KEY");
                    e.SetAttribute("name", kv.Key);
                    e.InnerText = kv.Value;
                    root.AppendChild(e);
                }
                doc.Save(FileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
