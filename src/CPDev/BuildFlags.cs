/*
 * Holds a project's build options as four integers and a DebugContents value, and moves them
 * between user defaults, other instances and an XML element. The constructor seeds every property
 * from the user configuration, taking the scanner flags from the main form when there is one.
 * LoadFromXml first copies a given defaults instance and then overrides each value whose attribute
 * parses as an integer. SaveToXml writes all five values as decimal attributes under the same
 * element name and attribute names that LoadFromXml reads back.
 */
using System.Xml;
using CPDev.STComp05;

namespace CPDev
{
    /// <summary>Per-project scanner, compiler, code generator, optimisation and debug-info options (PROJECT/BUILDFLAGS).</summary>
    public class BuildFlags
    {
        public const string XmlElementName = "BUILDFLAGS";

        public int ScannerFlags { get; set; }
        public int CompilerFlags { get; set; }
        public int CodeGeneratorFlags { get; set; }
        public int CodeOptimizationLevel { get; set; }
        public DebugContents DebugInfoGenFlags { get; set; }

        /// <summary>New flags with the user's default settings.</summary>
        public BuildFlags()
        {
            ResetToCompilerDefaults();
            ResetToDebugDefaults();
        }

        public void ResetToCompilerDefaults()
        {
            // Falls back to 0 when there is no main form.
            ScannerFlags = Program.MainForm != null ? Program.MainForm.GetScannerFlagsSetting() : 0;
            CompilerFlags = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STComp05DefOpt", 13617);
            CodeGeneratorFlags = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.CodeGeneratorFlags", 1);
            CodeOptimizationLevel = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.OptimizationLevel", 5);
        }

        public void ResetToDebugDefaults()
        {
            DebugInfoGenFlags = (DebugContents)ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.DebugInfoGenFlags", 0);
        }

        /// <summary>
        /// Copies all five values; they are integers and an enum, so nothing is shared with src
        /// afterwards.
        /// </summary>
        public void Assign(BuildFlags src)
        {
            ScannerFlags = src.ScannerFlags;
            CompilerFlags = src.CompilerFlags;
            CodeGeneratorFlags = src.CodeGeneratorFlags;
            CodeOptimizationLevel = src.CodeOptimizationLevel;
            DebugInfoGenFlags = src.DebugInfoGenFlags;
        }

        /// <summary>Reads the flags from the BUILDFLAGS child of the project element; missing values come from defaults (if given).</summary>
        public void LoadFromXml(XmlElement project, BuildFlags defaults)
        {
            // Without defaults, the values set by the constructor stay for any missing attribute.
            // A null project or a missing element returns right after this copy.
            if (defaults != null) Assign(defaults);
            // SelectSingleNode with a bare name finds only a direct BUILDFLAGS child of the
            // project element.
            XmlElement el = project == null ? null : project.SelectSingleNode(XmlElementName) as XmlElement;
            if (el == null) return;
            ScannerFlags = ReadAttr(el, "scanner", ScannerFlags);
            CompilerFlags = ReadAttr(el, "compiler", CompilerFlags);
            CodeGeneratorFlags = ReadAttr(el, "generator", CodeGeneratorFlags);
            CodeOptimizationLevel = ReadAttr(el, "optimization", CodeOptimizationLevel);
            // The debug value round-trips through int, so any integer is accepted even if it is
            // not a named DebugContents value.
            DebugInfoGenFlags = (DebugContents)ReadAttr(el, "debug", (int)DebugInfoGenFlags);
        }

        public XmlElement SaveToXml(XmlDocument doc)
        {
            // The element is created in doc but not appended; the caller has to insert it.
            XmlElement el = doc.CreateElement(XmlElementName);
            el.SetAttribute("scanner", ScannerFlags.ToString());
            el.SetAttribute("compiler", CompilerFlags.ToString());
            el.SetAttribute("generator", CodeGeneratorFlags.ToString());
            el.SetAttribute("optimization", CodeOptimizationLevel.ToString());
            el.SetAttribute("debug", ((int)DebugInfoGenFlags).ToString());
            return el;
        }

        static int ReadAttr(XmlElement el, string name, int def)
        {
            int v;
            // A missing attribute or non-numeric text leaves def; for example, debug="x" keeps the
            // current flags and debug="12" gives 12.
            return int.TryParse(el.GetAttribute(name), out v) ? v : def;
        }
    }
}
