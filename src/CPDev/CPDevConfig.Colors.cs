/*
 * Edits the per-token syntax colouring of an embedded editor control and a few other editor and
 * build settings. lbTokenTypes selects an entry of CustomColors. Each checkbox or combo handler
 * that changes an entry returns early when nothing is selected; otherwise it updates that entry
 * and then sends the whole set back to the editor through GetCurrentColorString and HighlightSet.
 * NameColor turns each colour into "clDefault", "clNone" or a "$00" plus blue, green and red hex
 * string, and ParseColorString turns such a string back into entries paired by index with a list
 * of token names. GetFinalColors builds the same format but can take colours and styles from
 * DefaultColors instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CPDev.HelpDispatcher;

namespace CPDev
{
    public partial class CPDevConfig : Form
    {
        /// <summary>
        /// Flips italic on the selected entry and re-sends the whole highlight set, so the editor
        /// preview changes at once.
        /// </summary>
        private void cbItalic_Click(Object sender, EventArgs e) 
        {
            if (lbTokenTypes.SelectedIndex == -1)
                return;
            CustomColors[lbTokenTypes.SelectedIndex].IsItalic =
                !CustomColors[lbTokenTypes.SelectedIndex].IsItalic;
            axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
        }

        /// <summary>
        /// Same toggle-and-refresh pattern as cbItalic_Click, applied to underline.
        /// </summary>
        private void cbUnderl_Click(Object sender, EventArgs e) 
        {
            if (lbTokenTypes.SelectedIndex == -1)
                return;
            CustomColors[lbTokenTypes.SelectedIndex].IsUnderline =
                !CustomColors[lbTokenTypes.SelectedIndex].IsUnderline;
            axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
        }

        /// <summary>
        /// Owner-draw handler that paints a colour swatch followed by the item text. When sender is
        /// not cbxFontColor, the last item reads the Background of the selected entry instead of
        /// its Foreground.
        /// </summary>
        private void cbxFontColor_DrawItem(Object sender, DrawItemEventArgs e) 
        {
            if (e.Index == -1)
                return;
            ComboBox cb = (ComboBox)sender;
            Color myC;
            string txtToDraw = (string)cb.Items[e.Index];
            // colored rectangle
            Rectangle recColor = e.Bounds;
            // Swatch geometry example: bounds of 100x20 at (0,0) give a swatch at (3,3) sized
            // 30x14, and the text starts at x=38.
            recColor.Height -= 6;
            recColor.Width = e.Bounds.Height + 10;
            recColor.X += 3;
            recColor.Y += 3;
            Point ptText = new Point(recColor.Right + 5, e.Bounds.Y);

            // The last item stands for the custom colour, so its swatch shows the selected entry's
            // actual colour. With no token selected it falls back to the palette entry at the same
            // index.
            if (e.Index == cb.Items.Count - 1) 
            {
                if (lbTokenTypes.SelectedIndex == -1)
                    myC = Color.FromArgb((int)DisplayArgbColors[e.Index]);
                else if (cb == cbxFontColor)
                    myC = CustomColors[lbTokenTypes.SelectedIndex].Foreground;
                else                
                    myC = CustomColors[lbTokenTypes.SelectedIndex].Background;
            }
            else
                myC = Color.FromArgb((int)DisplayArgbColors[e.Index]);
            Brush br = new SolidBrush(myC);
            
            // The background is erased only for list items, not in the combo's edit area.
            if (((e.State & DrawItemState.ComboBoxEdit) == 0))
                e.DrawBackground();
            e.Graphics.FillRectangle(br, recColor);
            e.Graphics.DrawRectangle(Pens.Black, recColor);
            e.Graphics.DrawString(txtToDraw, e.Font, Brushes.Black, ptText);
            // Only the brush created here is disposed; the stock Pens and Brushes are shared and
            // must not be disposed.
            br.Dispose();

        }

        /// <summary>
        /// The last item opens colorDialog1, seeded with the current foreground. Every other item
        /// indexes DisplayArgbColors, so the combo items must stay aligned with that array. A
        /// cancelled dialog keeps the old colour but still clears the flags below.
        /// </summary>
        private void cbxFontColor_SelectionChangeCommitted(Object sender, EventArgs e) 
        {
            if (lbTokenTypes.SelectedIndex == -1)
                return;
            if (cbxFontColor.SelectedIndex == cbxFontColor.Items.Count - 1) 
            {
                colorDialog1.Color = CustomColors[lbTokenTypes.SelectedIndex].Foreground;
                if (colorDialog1.ShowDialog() == DialogResult.OK)
                    CustomColors[lbTokenTypes.SelectedIndex].Foreground = colorDialog1.Color;
            }
            else
                CustomColors[lbTokenTypes.SelectedIndex].Foreground =
                    Color.FromArgb((int)DisplayArgbColors[cbxFontColor.SelectedIndex]);
            // Clearing both flags is required because NameColor checks IsDefaultF and IsNoneF
            // before it looks at the colour, so the chosen colour would otherwise be ignored.
            CustomColors[lbTokenTypes.SelectedIndex].IsDefaultF = false;
            CustomColors[lbTokenTypes.SelectedIndex].IsNoneF = false;
            DefChBF.Checked = false;
            NoneChBF.Checked = false;
            axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
        }

        private void DefChBF_Click(Object sender, EventArgs e) 
        {
            if (lbTokenTypes.SelectedIndex == -1)
                return;
            // The change is applied only while DefChBF has focus; otherwise the handler does
            // nothing.
            if (DefChBF.Focused) 
            {
                CustomDispColor currentColorSet = CustomColors[lbTokenTypes.SelectedIndex];
                currentColorSet.IsDefaultF = DefChBF.Checked;
                // Default and none exclude each other, so turning one on clears the other in both
                // the data and the checkbox. Unchecking leaves both false, and the explicit colour
                // is then used.
                if (currentColorSet.IsDefaultF) 
                {
                    currentColorSet.IsNoneF = false;
                    NoneChBF.Checked = false;
                }
                axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
            }
        }

        /// <summary>
        /// Mirror of DefChBF_Click for the foreground "none" flag.
        /// </summary>
        private void NoneChBF_Click(Object sender, EventArgs e) 
        {
            if (lbTokenTypes.SelectedIndex == -1)
                return;
            if (NoneChBF.Focused) 
            {
                CustomDispColor currentColorSet = CustomColors[lbTokenTypes.SelectedIndex];
                currentColorSet.IsNoneF = NoneChBF.Checked;
                if (currentColorSet.IsNoneF) 
                {
                    currentColorSet.IsDefaultF = false;
                    DefChBF.Checked = false;
                }
                axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
            }
        }

        /// <summary>
        /// Background counterpart of DefChBF_Click, working on IsDefaultB and IsNoneB.
        /// </summary>
        private void DefChBB_Click(Object sender, EventArgs e) 
        {
            if(lbTokenTypes.SelectedIndex == -1)
                return;
            if (DefChBB.Focused) 
            {
                CustomDispColor currentColorSet = CustomColors[lbTokenTypes.SelectedIndex];
                currentColorSet.IsDefaultB = DefChBB.Checked;
                if (currentColorSet.IsDefaultB) 
                {
                    currentColorSet.IsNoneB = false;
                    NoneChBB.Checked = false;
                }
                axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
            }
        }

        /// <summary>
        /// Background counterpart of NoneChBF_Click.
        /// </summary>
        private void NoneChBB_Click(Object sender, EventArgs e) 
        {
            if (lbTokenTypes.SelectedIndex == -1)
                return;
            if (NoneChBB.Focused) 
            {
                CustomDispColor currentColorSet = CustomColors[lbTokenTypes.SelectedIndex];
                currentColorSet.IsNoneB = NoneChBB.Checked;
                if (currentColorSet.IsNoneB) 
                {
                    currentColorSet.IsDefaultB = false;
                    DefChBB.Checked = false;
                }
                axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
            }
        }

        /// <summary>
        /// Background counterpart of cbxFontColor_SelectionChangeCommitted, with the same alignment
        /// rule against DisplayArgbColors.
        /// </summary>
        private void cbxBgrColor_SelectionChangeCommitted(Object sender, EventArgs e) 
        {
            if (lbTokenTypes.SelectedIndex == -1)
                return;
            if (cbxBgrColor.SelectedIndex == cbxBgrColor.Items.Count - 1) 
            {
                colorDialog1.Color = CustomColors[lbTokenTypes.SelectedIndex].Background;
                if (colorDialog1.ShowDialog() == DialogResult.OK)
                    CustomColors[lbTokenTypes.SelectedIndex].Background = colorDialog1.Color;
            }
            else
                CustomColors[lbTokenTypes.SelectedIndex].Background =
                    Color.FromArgb((int)DisplayArgbColors[cbxBgrColor.SelectedIndex]);
            CustomColors[lbTokenTypes.SelectedIndex].IsDefaultB = false;
            CustomColors[lbTokenTypes.SelectedIndex].IsNoneB = false;
            DefChBB.Checked = false;
            NoneChBB.Checked = false;
            axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
        }

        /// <summary>
        /// Writes each entry as "fg, bg, bold, italic, underline" and joins the entries with '|' in
        /// CustomColors order, the index order ParseColorString uses. For example, a default
        /// foreground on white with bold gives "clDefault, $00FFFFFF, 1, 0, 0".
        /// </summary>
        private string GetCurrentColorString() 
        {
            StringBuilder sb = new StringBuilder();

            foreach (CustomDispColor currset in CustomColors) 
            {
                string Fgs;
                string Bgs;

                NameColor(currset, out Fgs, out Bgs);
                sb.AppendFormat( "{0}, {1}, {2}, {3}, {4}|",
                    Fgs, Bgs,
                    (currset.IsBold) ? "1" : "0",
                    (currset.IsItalic) ? "1" : "0",
                    (currset.IsUnderline) ? "1" : "0");
            }
            // Drops the trailing '|'. CustomColors must be non-empty here: on an empty builder the
            // start index would be -1 and Remove throws ArgumentOutOfRangeException.
            sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        private string BoolToInt(bool bb)
        {
            if(bb)
                return "1";
            else
                return "0";
        }

        /// <summary>
        /// Uses the same format as GetCurrentColorString, but entry k is paired with
        /// DefaultColors[k], so DefaultColors needs at least as many entries. AllDefFgr takes
        /// foregrounds from the defaults and AllDefBgr takes backgrounds; with both false the
        /// result matches GetCurrentColorString.
        /// </summary>
        private string GetFinalColors(bool AllDefFgr, bool AllDefBgr) 
        {
            StringBuilder sb = new StringBuilder();
            for (int k = 0; k < CustomColors.Length; k++) {
                CustomDispColor currset = CustomColors[k];
                CustomDispColor defset = DefaultColors[k];
                string Fgs;
                string Bgs;
                string FUgs;
                string BUgs;
                NameColor(currset, out Fgs, out Bgs);
                NameColor(defset, out FUgs, out BUgs);
                sb.AppendFormat("{0}, {1}, ",
                    AllDefFgr ? FUgs : Fgs,
                    AllDefBgr ? BUgs : Bgs);
                // Bold, italic and underline follow AllDefFgr only; AllDefBgr has no effect on
                // them.
                if (AllDefFgr) {
                    sb.AppendFormat("{0}, {1}, {2}|",
                        BoolToInt(defset.IsBold),
                        BoolToInt(defset.IsItalic),
                        BoolToInt(defset.IsUnderline));
                } else {
                    sb.AppendFormat("{0}, {1}, {2}|",
                        BoolToInt(currset.IsBold),
                        BoolToInt(currset.IsItalic),
                        BoolToInt(currset.IsUnderline));
                }
            }
            sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Default wins over none, and none wins over an explicit colour. An explicit colour is
        /// written as "$00" then the blue, green and red bytes, dropping alpha: R=0x12, G=0x34,
        /// B=0x56 gives "$00563412".
        /// </summary>
        private void NameColor(CustomDispColor currset, out string Fgs, out string Bgs) 
        {
            if (currset.IsDefaultF) 
                Fgs = "clDefault";
            else if (currset.IsNoneF) 
                Fgs = "clNone";
            else 
                Fgs = string.Format("$00{0:X2}{1:X2}{2:X2}", 
                    currset.Foreground.B, currset.Foreground.G,
                    currset.Foreground.R);
            if (currset.IsDefaultB) 
                Bgs = "clDefault";
            else if (currset.IsNoneB) 
                Bgs = "clNone";
            else 
                Bgs = string.Format("$00{0:X2}{1:X2}{2:X2}", 
                    currset.Background.B, currset.Background.G,
                    currset.Background.R);
        }

        // the token names are passed so that token types missing from the
        // color string still get an entry
        private CustomDispColor[] ParseColorString(string ColorString,
            string ColorNames) 
        {
            // The result has one slot per token name. Colour entries beyond the name count are
            // ignored, and names without an entry are filled by the second loop. Fields are split
            // on ',', so each entry needs at least five fields.
            string[] myTokColors = ColorString.Split('|');
            string[] myTokenTypes = ColorNames.Split(',');
            CustomDispColor[] myColors =
                new CustomDispColor[myTokenTypes.Length];

            // the array holds one entry per token name
            for (int i = 0; i < Math.Min(myTokColors.Length, myTokenTypes.Length); i++) {
                myColors[i] = new CustomDispColor();
                myColors[i].Foreground = new Color();
                myColors[i].Background = new Color();
                string[] NameCols = myTokColors[i].Split(',');
                // Trimming strips the space after each comma, so the exact comparisons below can
                // match, for example " clNone" becomes "clNone".
                for (int l = 0; l < NameCols.Length; l++) {
                    if (!string.IsNullOrEmpty(NameCols[l]))
                        NameCols[l] = NameCols[l].Trim();
                }
                myColors[i].TokenType = myTokenTypes[i];
                if (NameCols[0] == "clDefault") {
                    myColors[i].IsDefaultF = true;
                } else if (NameCols[0] == "clNone") {
                    myColors[i].IsNoneF = true;
                } else if (NameCols[0].StartsWith("cl")) {
                    // Any other "cl" name is looked up with the prefix removed, for example
                    // "clRed" becomes Color.FromName("Red").
                    myColors[i].Foreground = Color.FromName(NameCols[0].Substring(2));
                } else {
                    // the value after "$00" is in BGR order: swap red and blue
                    // and make the color opaque
                    uint argbcolor = (uint)int.Parse(NameCols[0].Substring(1),
                        System.Globalization.NumberStyles.HexNumber);
                    // Worked example: "$00563412" parses to 0x00563412, giving OldBlue 0x56 and
                    // OldRed 0x12. Swapping them gives 0x123456, which is R=0x12, G=0x34, B=0x56,
                    // the reverse of NameColor.
                    uint OldBlue = (argbcolor >> (2 * 8)) & 0xFF;
                    uint OldRed = (argbcolor >> (0 * 8)) & 0xFF;
                    argbcolor = (argbcolor & 0x00FF00) | (OldRed << (2 * 8)) | OldBlue;
                    // The string carries no alpha, so 0xFF is set here; without it FromArgb would
                    // yield a fully transparent colour.
                    argbcolor = argbcolor | (0xFFu << (3 * 8));
                    myColors[i].Foreground =
                        Color.FromArgb((int)argbcolor);
                }

                // The background field is decoded exactly like the foreground field above.
                if (NameCols[1] == "clDefault") {
                    myColors[i].IsDefaultB = true;
                } else if (NameCols[1] == "clNone") {
                    myColors[i].IsNoneB = true;
                } else if (NameCols[1].StartsWith("cl")) {
                    myColors[i].Background = Color.FromName(NameCols[1].Substring(2));
                } else {
                    uint argbcolor = (uint)int.Parse(NameCols[1].Substring(1),
                        System.Globalization.NumberStyles.HexNumber);
                    uint OldBlue = (argbcolor >> (2 * 8)) & 0xFF;
                    uint OldRed = (argbcolor >> (0 * 8)) & 0xFF;
                    argbcolor = (argbcolor & 0x00FF00) | (OldRed << (2 * 8)) | OldBlue;
                    argbcolor = argbcolor | (0xFFu << (3 * 8));
                    myColors[i].Background =
                        Color.FromArgb((int)argbcolor);
                }
                // Only an exact "1" turns a style on; any other value leaves it false.
                if (NameCols[2].Equals("1"))
                    myColors[i].IsBold = true;
                if (NameCols[3].Equals("1"))
                    myColors[i].IsItalic = true;
                if (NameCols[4].Equals("1"))
                    myColors[i].IsUnderline = true;
                // Entries read from the string are marked as not new, unlike the fill-ins below.
                myColors[i].IsNewProperty = false;
            }
            // include any additional highlights in the definition tokens
            // that were not included in the editor colors. these are new
            // ensure a valid definition exists for all of them
            // otherwise because of special checks for newly defined
            // highlights, the token will not be highlighted AT ALL
            // until the user adds correct coloring information
            for (int j = myTokColors.Length;
                j < myTokenTypes.Length;
                j++) {
                // j starts at the number of colour entries, so this loop runs only when the string
                // has fewer entries than there are names. The fill-ins keep all flags false and
                // empty colours.
                myColors[j] = new CustomDispColor();
                myColors[j].Foreground = new Color();
                myColors[j].Background = new Color();
                myColors[j].TokenType = myTokenTypes[j];
                myColors[j].IsNewProperty = true;
            }
            return myColors;
        }

        private void SelectFontBtn_Click(object sender, EventArgs e)
        {
            // The font dialog belongs to the editor control, not to this form.
            axSTCPD_Editor1.InternalSelectFontDialog();
            // this is because its otherwise modal.
            this.BringToFront();
            this.Focus();
        }

        // advanced editor options
        private void ShowAdvEditorOptDlg(object sender, EventArgs e)
        {
            // Lists the editor's available options in a multi-select box and preselects those
            // found in EditorOptions. On OK it writes the selection back as a comma-joined string.
            UserDialogForm OptDlg = new UserDialogForm();
            OptDlg.Text = CPDevShared.CPDevConfig_AdvSTEditOpt_WinTit;
            OptDlg.label1.Text = CPDevShared.CPDevConfig_AdvSTEditOpt_Msg;
            OptDlg.RemoveSelChanged();
            OptDlg.listBox1.BeginUpdate();
            OptDlg.listBox1.Items.AddRange(
                axSTCPD_Editor1.AvailableOptions.Split(','));
            string[] OptsSel = axSTCPD_Editor1.EditorOptions.Split(',');
            OptDlg.listBox1.SelectionMode = SelectionMode.MultiSimple;
            // Items are selected by value, and empty fields, such as those from an empty
            // EditorOptions string, are skipped.
            for (int i = OptsSel.Length - 1; i >= 0; i--) {
                string CurOpt = OptsSel[i];
                if (!string.IsNullOrEmpty(CurOpt)) {
                    OptDlg.listBox1.SelectedItems.Add(CurOpt);
                }
            }
            OptDlg.listBox1.EndUpdate();
            OptDlg.ShowInTaskbar = false;
            // F1 in the dialog is routed to ShowAdvOpt_HelpRequested.
            OptDlg.HelpRequested += ShowAdvOpt_HelpRequested;
            if (OptDlg.ShowDialog(this) == DialogResult.OK) {
                int i = 0;
                string newsetting = string.Empty;
                // Joins the selection in list order; for example, selecting A and C gives "A,C".
                // With nothing selected the setting becomes an empty string, which clears all
                // options.
                if(OptDlg.listBox1.SelectedItems.Count > 0) {
                    while (i < OptDlg.listBox1.SelectedItems.Count) {
                        if (i == 0) {
                            newsetting = (string)OptDlg.listBox1.SelectedItems[0];
                        } else {
                            newsetting = string.Format("{0},{1}", newsetting,
                                OptDlg.listBox1.SelectedItems[i]);
                        }
                        i++;
                    }
                }
                axSTCPD_Editor1.EditorOptions = newsetting;
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is released here
            // explicitly.
            OptDlg.Dispose();
        }

        private void ShowAdvOpt_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Marking the event handled stops it from bubbling up to the parent's help handling.
            hlpevent.Handled = true;
            CPDevHelp.GotoHelpEx("H3/A6", CPDevShared.Culture, CPDevShared.HelpTitleWindow, 1);
        }
        /// <summary>
        /// Non-numeric input shows an error and returns focus to the box. The number is not
        /// range-checked, so zero or a negative value is passed to EmuTabSize.
        /// </summary>
        private void UpdateSpaceSize(Object sender, EventArgs e)
        {
            int NOChrs;
            if (!int.TryParse(STColorTabSize.Text, out NOChrs)) {
                MessageBox.Show(this, CPDevShared.CPDevConfig_InvalidTextAsTab,
                CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1);
                // focus on text box
                STColorTabSize.Focus();
            } else {
                axSTCPD_Editor1.EmuTabSize = NOChrs;
            }
        }

        private void comboBoxFitType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only index 4 enables the user scale spinner; every other fit type disables it.
            if (comboBoxFitType.SelectedIndex == 4) {
                numericUpDownUserScale.Enabled = true;
            } else {
                numericUpDownUserScale.Enabled = false;
            }
        }

        private void bResetCompilerDefaults_Click(object sender, EventArgs e)
        {
            // Resets the project's build flags and reruns CPDevConfig_Load so the controls show
            // the new values. With no project loaded, nothing happens.
            if(CurrentProject != null) {
                CurrentProject.BuildFlags.ResetToCompilerDefaults();
                CPDevConfig_Load(this, new EventArgs());
            }
        }

        private void bResetDebugDefaults_Click(object sender, EventArgs e)
        {
            if (CurrentProject != null) {
                // Same as bResetCompilerDefaults_Click, but it resets to the debug defaults.
                CurrentProject.BuildFlags.ResetToDebugDefaults();
                CPDevConfig_Load(this, new EventArgs());
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components are disposed only on an explicit Dispose call, never from a
            // finalizer; base.Dispose runs in either case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
