/*
 * Adds a return-type field to the function-block property form and keeps the name, the return type
 * and the code text consistent with one another. SplitCode breaks the function's code into the
 * part before the name, the name, the declarations, the return type and the rest, and keeps the
 * surrounding pieces in fields. MergeCode rebuilds the code from those pieces and the current text
 * boxes. MoveDataToWindow and StoreDataFromWindow move the return type between the STFunction item
 * and its box before handing over to the base form.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CPDev.STComp05;

namespace CPDev.TreeItems
{
    /// <summary>
    /// Function properties: name, return type and code, kept in step with the function header.
    /// </summary>
    public class CPD_FunctionForm : CPD_FBlockForm
    {
        /// <summary>
        /// SplitCode fills this with the text between the name and the return type, and MergeCode
        /// puts it back in the same position; no control edits it.
        /// </summary>
        private string VarDeclPart;
        private Label lRetType;
        private TextBox RetType;

        public CPD_FunctionForm()
        {
            this.RetType = new TextBox();
            this.lRetType = AddField(this.tlpMain, "Type:", this.RetType);
            // Puts the return type on row 1 and moves the code to row 2, where the 100 percent row
            // style gives it all the remaining height.
            this.tlpMain.SetRow(this.lRetType, 1);
            this.tlpMain.SetRow(this.RetType, 1);
            this.tlpMain.SetRow(this.lCode, 2);
            this.tlpMain.SetRow(this.ItemCode, 2);
            this.tlpMain.RowStyles[1] = new RowStyle(SizeType.AutoSize);
            this.tlpMain.RowStyles[2] = new RowStyle(SizeType.Percent, 100F);
            // Edits to the return type go through the same TextChanged handler as the inherited
            // parts of the item.
            this.RetType.TextChanged += new EventHandler(this.ItemPart_TextChanged);
            this.Name = "CPD_FunctionForm";
        }

        public override void MoveDataToWindow()
        {
            // Items that are not STFunction leave the box untouched, but the base still runs.
            STComp04.STFunction myItem = Item as STComp04.STFunction;
            if (myItem != null)
                RetType.Text = myItem.ReturnTypeAsString;
            base.MoveDataToWindow();
        }

        public override void StoreDataFromWindow()
        {
            STComp04.STFunction myItem = Item as STComp04.STFunction;
            if (myItem != null)
                myItem.ReturnTypeAsString = RetType.Text;
            base.StoreDataFromWindow();
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            lRetType.Text = CPDevShared.msg_c037;
        }

        protected override string SplitCode(string code)
        {
            string name, retType;
            STLangHelper.Function_SplitToParts(code, LanguageSetting(), out PredIdentName, out name, out VarDeclPart, out retType, out SuccIdentName);
            // An empty or missing return type in the code leaves the box as it is, so a header
            // without a type does not wipe the user's entry.
            if (!String.IsNullOrEmpty(retType))
                RetType.Text = retType;
            return name;
        }

        protected override string MergeCode()
        {
            // the template's return line, marked (*RET_VALUE*), takes the name too
            string rest = SuccIdentName == null ? null : Regex.Replace(SuccIdentName, @"(?m)^(\s*)\w*(\s*:=[^;\r\n]*;\s*\(\*RET_VALUE\*\))", "${1}" + ItemName.Text + "${2}");
            // Reassembles the pieces in the order SplitCode produced them.
            return STComp04.STUtils.StrMergeNotNull(new string[] { PredIdentName, ItemName.Text, VarDeclPart, RetType.Text, rest });
        }
    }
}
