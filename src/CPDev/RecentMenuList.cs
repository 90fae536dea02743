/*
 * Maintains a "recent files" submenu inside a host menu, backed by a list of MenuEntry objects
 * ordered newest first. Opening or registering a file moves its entry to the top and trims the
 * list to MaxEntry. UpdateMenuOrder then makes the submenu items match the list by position. The
 * list is persisted as comma text of a count followed by file name and tick pairs, written and
 * parsed by the TStringList helpers. The file also holds a web request state holder, a source
 * position record and two tree node comparers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Windows.Forms;
using CPDev.TreeItems;
using System.IO;
using CPDev.Public;
using CPDev.STComp05;

namespace CPDev
{
    /// <summary>
    /// A public holder for asynchronous HTTP read state; the constructor allocates a 1024-byte read
    /// buffer and an empty text accumulator.
    /// </summary>
    public class RequestState
    {
        // This class stores the State of the request.
        const int BUFFER_SIZE = 1024;
        public StringBuilder requestData;
        public byte[] BufferRead;
        public HttpWebRequest request;
        public HttpWebResponse response;
        public Stream streamResponse;
        public RequestState()
        {
            BufferRead = new byte[BUFFER_SIZE];
            requestData = new StringBuilder("");
            request = null;
            streamResponse = null;
        }
    }

    public class MenuEntry
    {
        /// <summary>
        /// Placeholders are file name, long date and long time of the last open.
        /// </summary>
        public static string FormatHintString = "File: \"{0}\" last opened: {1} {2}";
        public DateTime LastOpen;
        public string FileName;
        public int NowItemOrder;
        public ToolStripMenuItem JoinedWith;
        /// <summary>
        /// Builds the menu caption with a keyboard accelerator. Orders 0 to 9 map to '0'..'9'.
        /// Higher orders map to letters: 10 gives 64+10-9 = 65 = 'A' and 15 gives 'F', so the
        /// default 16 entries end at 'F'.
        /// </summary>
        public string GetDisplayText()
        {
            char ord;

            if (NowItemOrder > 9)
            {
                ord = Convert.ToChar(64 + NowItemOrder - 9);
            }
            else
            {
                ord = Convert.ToChar(48 + NowItemOrder);
            }
            return string.Format("&{0} {1}", ord, FileName);
        }
        public string GetDisplayHint()
        {
            return string.Format(FormatHintString, FileName, LastOpen.ToLongDateString(), LastOpen.ToLongTimeString());
        }
    }

    public class RecentMenuList
    {
        /// <summary>
        /// The handler returns true when the file was opened. When it returns false, setting
        /// RemoveIfFalse drops the entry from the list.
        /// </summary>
        public delegate bool MenuClickHandler(string FileName, out bool RemoveIfFalse);
        private int fMaxEntry;
        List<MenuEntry> MenuItems;
        private ToolStripMenuItem InstalledInMenu;
        private ToolStripMenuItem MainMenuRoot;
        private ToolStripSeparator SepBef;
        private ToolStripSeparator SepAft;
        private bool fInstalled;
        private int fInstallIndex;
        private string fRecentMenuName;


        public event MenuClickHandler OnOpenFile;
        public int MaxEntry
        {
            get
            {
                return fMaxEntry;
            }
            set
            {
                // Shrinking the limit drops the oldest tail entries at once and refreshes the
                // menu.
                fMaxEntry = value;
                TruncateExtaPos();
            }
        }

        public ToolStripMenuItem RecentMenuRoot { get { return MainMenuRoot; } }

        public RecentMenuList()
        {
            fMaxEntry = 16;
            fRecentMenuName = "&Recent Files";
            MenuItems = new List<MenuEntry>();
        }
        public RecentMenuList(int MaxEntries, string RecentMenuName)
        {
            fMaxEntry = MaxEntries;
            fRecentMenuName = RecentMenuName;
            MenuItems = new List<MenuEntry>();
        }

        /// <summary>
        /// Returns true only when entries were removed; in that case it has already called
        /// UpdateMenuOrder, so callers use the result to avoid refreshing twice.
        /// </summary>
        private bool TruncateExtaPos()
        {
            if (MenuItems != null && MenuItems.Count > fMaxEntry)
            {
                MenuItems.RemoveRange(fMaxEntry, MenuItems.Count - fMaxEntry);
                UpdateMenuOrder();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Output is the entry count followed by a file name and LastOpen.Ticks pair for each
        /// entry. For example, one entry "a.prj" gives "1,a.prj,&lt;ticks&gt;".
        /// </summary>
        public string SaveConfToString()
        {
            int count = 0;
            foreach (MenuEntry mt in MenuItems)
            {
                if (mt != null)
                {
                    count++;
                }
            }
            List<string> Strl = new List<string>();
            Strl.Add(count.ToString());
            foreach (MenuEntry mt in MenuItems)
            {
                if (mt != null)
                {
                    Strl.Add(mt.FileName);
                    Strl.Add(mt.LastOpen.Ticks.ToString());
                }
            }
            return TStringList_GetCommaText(Strl);
        }

        /// <summary>
        /// Replaces the list without touching the menu, so InstallAtMenu or UpdateMenuOrder must
        /// follow to show it. Orders are assigned by position, and MaxEntry is not applied here.
        /// </summary>
        public void LoadConfFromString(string CfgString)
        {
            List<string> Strl = TStringList_SetCommaText(CfgString);
            MenuItems = new List<MenuEntry>();
            if (Strl.Count > 0)
            {
                int count;
                int index = 0;
                // A non-numeric count yields an empty list.
                if (!int.TryParse(Strl[index], out count))
                {
                    count = 0;
                }
                index++;
                // The index + 1 bound stops the loop unless a full name and ticks pair remains, so
                // a count larger than the stored pairs is tolerated.
                for (int x = 0; x < count && index + 1 < Strl.Count; x++)
                {
                    MenuEntry me = new MenuEntry();
                    me.FileName = Strl[index];
                    index++;
                    me.NowItemOrder = x;
                    long dti;
                    // Unparsable ticks leave LastOpen at its default DateTime value.
                    if (long.TryParse(Strl[index], out dti))
                    {
                        me.LastOpen = new DateTime(dti);
                    }
                    MenuItems.Add(me);
                    index++;
                }
            }
        }

        /// <summary>
        /// Separators and the root item are created once and reused on later installs. The host
        /// menu and position are always remembered. With an empty list nothing is inserted and
        /// fInstalled stays false, so UpdateMenuOrder can install later using the stored values.
        /// </summary>
        public void InstallAtMenu(ToolStripMenuItem FileNode, int Index, bool AddBeforeSeparator, bool AddAfterSeparator)
        {
            if (fInstalled)
            {
                return;
            }
            if (AddBeforeSeparator && (SepBef == null))
            {
                SepBef = new ToolStripSeparator();
            }
            if (AddAfterSeparator && (SepAft == null))
            {
                SepAft = new ToolStripSeparator();
            }
            if (MainMenuRoot == null)
            {
                MainMenuRoot = new ToolStripMenuItem(fRecentMenuName);
            }

            InstalledInMenu = FileNode;
            fInstallIndex = Index;
            if (MenuItems.Count > 0)
            {
                if (AddBeforeSeparator)
                {
                    // Each insert advances Index, so the items land in the order: separator,
                    // submenu, separator.
                    FileNode.DropDownItems.Insert(Index, SepBef);
                    Index++;
                }
                FileNode.DropDownItems.Insert(Index, MainMenuRoot);
                Index++;
                if (AddAfterSeparator)
                {
                    FileNode.DropDownItems.Insert(Index, SepAft);
                    Index++;
                }
                fInstalled = true;
                UpdateMenuOrder();
            }
        }

        /// <summary>
        /// Click handler attached to every generated submenu item, which finds its entry through
        /// Tag.
        /// </summary>
        void InternalOpenFile(Object sender, EventArgs e)
        {
            ToolStripMenuItem tss = sender as ToolStripMenuItem;
            if (tss != null)
            {
                MenuEntry me = tss.Tag as MenuEntry;
                if (me != null)
                {
                    if (OnOpenFile != null)
                    {
                        bool rms;
                        // On success the entry moves to the top with a new timestamp. On failure
                        // it is removed only if the handler asked for it; otherwise it stays
                        // unchanged.
                        if (OnOpenFile(me.FileName, out rms))
                        {
                            UpdateDateTimeOpen(me);

                        }
                        else if (rms)
                        {
                            RemoveItem(me);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// FileNameCompare decides which names count as duplicates, for example OrdinalIgnoreCase.
        /// A match is moved to the front and keeps its JoinedWith item, while an unknown name gets
        /// a new entry.
        /// </summary>
        public void RegisterFileMenu(string FileName, StringComparison FileNameCompare)
        {
            MenuEntry me;
            int x = 0;
            me = null;
            while (x < MenuItems.Count && me == null)
            {
                if (MenuItems[x].FileName.Equals(FileName, FileNameCompare))
                {
                    me = MenuItems[x];
                }
                else
                {
                    x++;
                }
            }

            if (me == null)
            {
                me = new MenuEntry();
                me.FileName = FileName;
            }
            else
            {
                MenuItems.Remove(me);
            }
            me.LastOpen = DateTime.Now;
            // Inserting at index 0 keeps the newest file first, so truncation always drops the
            // oldest at the tail.
            MenuItems.Insert(0, me);
            if (!TruncateExtaPos())
            {
                UpdateMenuOrder();
            }
        }
        private void RemoveItem(MenuEntry me)
        {
            MenuItems.Remove(me);
            UpdateMenuOrder();
        }
        private void UpdateDateTimeOpen(MenuEntry me)
        {
            me.LastOpen = DateTime.Now;
            // The tooltip is refreshed immediately; UpdateMenuOrder below rewrites it again
            // together with the caption.
            if (me.JoinedWith != null)
            {
                me.JoinedWith.ToolTipText = me.GetDisplayHint();
            }
            MenuItems.Remove(me);
            MenuItems.Insert(0, me);
            UpdateMenuOrder();
        }

        /// <summary>
        /// Rebuilds the submenu from the list. An empty list uninstalls it, and an uninstalled
        /// non-empty list is installed through InstallAtMenu, which calls back here once fInstalled
        /// is true.
        /// </summary>
        public void UpdateMenuOrder()
        {
            if (MenuItems.Count == 0)
            {
                if (fInstalled)
                {
                    fInstalled = false;
                    UnInstall();
                }
                return;
            }
            else
            {
                if (!fInstalled)
                {
                    InstallAtMenu(InstalledInMenu, fInstallIndex, SepBef != null, SepAft != null);
                    return;
                }
            }
            // The accelerator character depends on the order, so captions must be recomputed after
            // any move.
            for (int x = 0; x < MenuItems.Count; x++)
            {
                MenuItems[x].NowItemOrder = x;
            }
            // Menu items are matched to entries by position. For example, with 3 entries and 5
            // items, items 0 to 2 are retargeted and items 3 and 4 are removed; with 5 entries and
            // 3 items, two new items are appended.
            int maxindex = MenuItems.Count;
            if (MainMenuRoot.DropDownItems.Count > maxindex)
            {
                maxindex = MainMenuRoot.DropDownItems.Count;
            }
            List<ToolStripMenuItem> LeftItems = new List<ToolStripMenuItem>();
            for (int x = 0; x < maxindex; x++)
            {
                MenuEntry me;
                if (x < MenuItems.Count)
                {
                    me = MenuItems[x];
                }
                else
                {
                    me = null;
                }
                ToolStripMenuItem tsmi;
                if (x < MainMenuRoot.DropDownItems.Count)
                {
                    tsmi = MainMenuRoot.DropDownItems[x] as ToolStripMenuItem;
                }
                else
                {
                    tsmi = null;
                }
                if ((me != null) && (tsmi != null))
                {
                    tsmi.Text = me.GetDisplayText();
                    tsmi.ToolTipText = me.GetDisplayHint();
                    tsmi.Tag = me;
                    me.JoinedWith = tsmi;
                }
                else if (me == null)
                {
                    // Surplus items are collected and removed after the loop, because removing
                    // them here would shift the indexes still being read.
                    LeftItems.Add(tsmi);
                }
                else if ((me != null) && (tsmi == null))
                {
                    // Only newly created items get the Click handler; reused items already carry
                    // it from creation.
                    tsmi = new ToolStripMenuItem(me.GetDisplayText());
                    tsmi.ToolTipText = me.GetDisplayHint();
                    tsmi.Click += InternalOpenFile;
                    tsmi.AutoToolTip = true;
                    tsmi.Tag = me;
                    MainMenuRoot.DropDownItems.Add(tsmi);
                    me.JoinedWith = tsmi;
                }
            }
            foreach (ToolStripMenuItem ts in LeftItems)
            {
                MainMenuRoot.DropDownItems.Remove(ts);
            }
        }

        /// <summary>
        /// This also clears MenuItems and the submenu, so a public call discards the whole history
        /// as well as hiding it. It expects InstalledInMenu to have been set by InstallAtMenu.
        /// </summary>
        public void UnInstall()
        {
            if (SepAft != null)
            {
                InstalledInMenu.DropDownItems.Remove(SepAft);
            }
            if (MainMenuRoot != null)
            {
                InstalledInMenu.DropDownItems.Remove(MainMenuRoot);
                MainMenuRoot.DropDownItems.Clear();
                MenuItems.Clear();
            }
            if (SepBef != null)
            {
                InstalledInMenu.DropDownItems.Remove(SepBef);
            }
            fInstalled = false;
        }

        /// <summary>
        /// A field that contains a space, comma or double quote is written quoted.
        /// </summary>
        static readonly char[] quoted_str_chars = new char[] { ' ', ',', '"' };

        /* \ methods need to be placed in RecentMenuList class because functions used to return RecentMenuList
         * expose software to CouseOf(fatal error on startup when recent files was left in different version of
         * configuration in registry)
         */
        
        public static string TStringList_GetCommaText(List<string> StrIn)
        {
            // Joins the strings with commas, writing a null as an empty field. Quoted fields
            // double any embedded quote, so ["2", "a b", "x\"y"] becomes 2,"a b","x""y".
            // TStringList_SetCommaText reverses this.
            StringBuilder ret = new StringBuilder();
            for (int x = 0; x < StrIn.Count; x++)
            {
                string cStr = StrIn[x];
                if (cStr == null)
                {
                    cStr = string.Empty;
                }

                bool isQuote = (cStr.IndexOfAny(quoted_str_chars) >= 0);
                char[] clch = cStr.ToCharArray();
                int i = 0;

                if (x != 0)
                {
                    ret.Append(',');
                }
                if (isQuote)
                {
                    ret.Append('"');
                    for (; i < clch.Length; i++)
                    {
                        if (clch[i] == '"')
                        {
                            ret.Append('"', 2);
                        }
                        else
                        {
                            ret.Append(clch[i]);
                        }
                    }
                    ret.Append('"');
                }
                else
                {
                    ret.Append(clch);
                }
            }

            return ret.ToString();
        }

        /// <summary>
        /// Parses comma text with a small state machine. State 0 starts a field without consuming a
        /// character, state 1 reads an unquoted field, and state 2 reads a quoted one. For example,
        /// 1,"a b",637 gives ["1", "a b", "637"], and an empty input gives an empty list.
        /// </summary>
        public static List<string> TStringList_SetCommaText(string StrIn)
        {
            List<string> Ret = new List<string>();
            StringBuilder curStrl = new StringBuilder();
            char[] strch = StrIn.ToCharArray();
            int index = 0;
            int State = 0;
            while (index < strch.Length)
            {
                switch (State)
                {
                    case 0:
                        if (strch[index] == '"')
                        {
                            State = 2;
                        }
                        else
                        {
                            State = 1;
                        }
                        curStrl.Remove(0, curStrl.Length);
                        break;
                    // Reads up to the next comma and consumes it. A comma right at the field start
                    // yields an empty string, so "a,,b" parses to three fields.
                    case 1:
                        {
                            int sind = index;
                            while ((index < strch.Length) && (strch[index] != ','))
                            {
                                index++;
                            }
                            curStrl.Append(strch, sind, index - sind);
                            Ret.Add(curStrl.ToString());
                            if ((index < strch.Length) && (strch[index] == ','))
                            {
                                index++;
                            }
                            State = 0;
                            break;
                        }
                    case 2:
                        // Skips the opening quote. A doubled quote adds one literal quote, and a
                        // single quote ends the field and consumes a following comma.
                        index++;
                        do
                        {
                            while ((index < strch.Length) && (strch[index] != '"'))
                            {
                                curStrl.Append(strch[index]);
                                index++;
                            }
                            if ((index < strch.Length) && (strch[index] == '"'))
                            {
                                if (((index+1) < strch.Length) && (strch[index+1] == '"'))
                                {
                                    curStrl.Append('"');
                                    index += 2;
                                }
                                else
                                {
                                    if (((index + 1) < strch.Length) && (strch[index + 1] == ','))
                                    {
                                        index++;
                                    }
                                    index++;
                                    // This break leaves the do-while, not the switch; the field is
                                    // then stored below. Without a closing quote, the field runs
                                    // to the end of the input.
                                    break;
                                }
                            }

                        } while (index < strch.Length);
                        Ret.Add(curStrl.ToString());
                        State = 0;
                        break;
                }
            }
            return Ret;
        }

    }

    public class SourcePositionArgument
    {
        public STComp04.STIdentificator RefObject;
        public int LineNumberInWholeFile;
        public int FilePositionInWholeFile;
        public int LinePositionInRefObject;
        public int LineOffsetInLineRefObject;
    }

    public class TreeSorterUnitNameAsc : IComparer<TreeNode>
    {
        static TreeSorterUnitNameAsc fInstance;
        public int Compare(TreeNode x, TreeNode y)
        {
            // Compares node captions alphabetically, ignoring case, under the current culture.
            return String.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        /// One shared comparer is created on first request and reused afterwards.
        /// </summary>
        public static TreeSorterUnitNameAsc GetInstance()
        {
            if (fInstance == null)
            {
                fInstance = new TreeSorterUnitNameAsc();
            }
            return fInstance;
        }
    }

    public class TreeSorterUnitNameDesc : IComparer<TreeNode>
    {
        static TreeSorterUnitNameDesc fInstance;
        public int Compare(TreeNode x, TreeNode y)
        {
            // The ascending comparison with its sign flipped, giving reverse alphabetical order.
            return -String.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase);
        }
        public static TreeSorterUnitNameDesc GetInstance()
        {
            if (fInstance == null)
            {
                fInstance = new TreeSorterUnitNameDesc();
            }
            return fInstance;
        }
    }
}
