/*
 * A list picker with a label at the top, a list filling the rest and OK and Cancel at the bottom
 * right. In single-selection mode, a selection made while the form is visible sets DialogResult to
 * OK, which closes a dialog shown with ShowDialog. RemoveSelChanged detaches that handler, so the
 * caller can allow multiple selection and confirm with OK. F1 raises HelpRequested at the mouse
 * position.
 */
using System;
using System.Windows.Forms;

namespace CPDev
{
    /// <summary>Pick from a list: a single pick closes the dialog with OK; after RemoveSelChanged the caller may select many and confirm with OK.</summary>
    public class UserDialogForm : Form
    {
        public Label label1 = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 24, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        public ListBox listBox1 = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        Button bOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        Button bCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };

        public UserDialogForm()
        {
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            // The panel still has its default width here. The right and bottom anchors keep the
            // buttons at the same distance from its right edge once it is docked and resized.
            bCancel.SetBounds(buttons.Width - 85, 6, 75, 24);
            bOK.SetBounds(buttons.Width - 165, 6, 75, 24);
            buttons.Controls.AddRange(new Control[] { bOK, bCancel });
            Controls.AddRange(new Control[] { listBox1, label1, buttons });
            AcceptButton = bOK;
            CancelButton = bCancel;
            ClientSize = new System.Drawing.Size(300, 360);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            listBox1.SelectedIndexChanged += listBox1_SelectedIndexChanged;
        }

        void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Visible check ignores selections made while the list is filled before the dialog
            // is shown.
            if (Visible && listBox1.SelectionMode == SelectionMode.One && listBox1.SelectedIndex >= 0)
                DialogResult = DialogResult.OK;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData != Keys.F1)
                return base.ProcessCmdKey(ref msg, keyData);
            OnHelpRequested(new HelpEventArgs(MousePosition));
            return true;
        }

        public void RemoveSelChanged()
        {
            listBox1.SelectedIndexChanged -= listBox1_SelectedIndexChanged;
        }
    }
}
