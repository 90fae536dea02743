/*
 * Wraps a CPD_ListVarsForm dialog for editing variables. Each Show method loads data into the
 * window and shows it modally. Edits are written back to the project only when the user confirms
 * with OK. GetSelectedLocalVars later reads the selection from the same form instance.
 */
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp05;
using CPDev.TreeItems;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CPDev
{
    public class FormVariableList : IFormVariableList
    {
        private CPD_Project project;
        private CPD_ListVarsForm frm;

        public FormVariableList(CPD_Project project)
        {
            this.project = project;

            frm = new CPD_ListVarsForm();
            // With a null project the form is created but left unbound and nothing is loaded into
            // it.
            if (project != null)
            {
                frm.MasterProject = project;
                frm.MasterItem = project.GlobVars;
                frm.MoveDataToWindow();
            }
            
        }
        public DialogResult ShowDialogWithGlobals()
        {
            // The data is reloaded on every show, so the window reflects the project's current
            // globals rather than their state at construction.
            frm.MoveDataToWindow();
            DialogResult ret = frm.ShowDialog();
            if (ret == DialogResult.OK)
            {
                frm.AssignVarsToProject();
            }
            return ret;
        }

        public DialogResult ShowEditLocalVars(IEnumerable<SCPDev_VarInfo> variables, bool fillGlobals = false)
        {
            // Each SCPDev_VarInfo becomes a new STVariable carrying only its name, type text and
            // flags, with the flags stored as their integer value.
            List<STVariable> toedit = new List<STVariable>();
            foreach (var v in variables)
            {
                STVariable nstv = new STVariable();
                ((STIdentifier)nstv).Nazwa = v.UserVarName;
                nstv.VarTypeAsString = v.UserTypeName;
                nstv.VarVisibility = (int)v.VariableFlags;
                toedit.Add(nstv);
            }

            frm.MoveDataToWindow(toedit);
            DialogResult ret = frm.ShowDialog();
            if (ret == DialogResult.OK)
            {
                frm.AssignVarsToProject();
            }
            return ret;
        }

        public SCPDev_VarInfo[] GetSelectedLocalVars()
        {
            return frm.GetSelectedLocalVars();
        }

        /// <summary>
        /// The explicit interface member forwards to the public method, and the returned array
        /// satisfies the IEnumerable signature.
        /// </summary>
        IEnumerable<SCPDev_VarInfo> IFormVariableList.GetSelectedLocalVars()
        {
            return GetSelectedLocalVars();
        }
    }
}
