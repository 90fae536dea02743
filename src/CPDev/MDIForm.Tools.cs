using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPSim;

namespace CPDev
{
    public partial class MDIForm
    {
        OnlineWatch Online;

        /// <summary>File > Import: a .cst or a PLCopen TC6 XML file read into a new project; on failure the open project stays.</summary>
        void ImportProject(bool plcOpen)
        {
            string fileName;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = plcOpen ? "PLCopen XML (*.xml)|*.xml|All files (*.*)|*.*" : "ST source (*.cst;*.st)|*.cst;*.st|All files (*.*)|*.*";
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                fileName = dlg.FileName;
            }
            CPD_Project prj = CreateProject();
            prj.NazwaProjektu = Path.GetFileNameWithoutExtension(fileName);
            prj.VMachineFileDescription = GlobalDataSources.TargetList.Count > 0 ? GlobalDataSources.TargetList[0] : null;
            List<MessageNotifier> errors = new List<MessageNotifier>();
            bool ok = plcOpen ? prj.ImportProjFromPLCOpenFile(fileName, errors) : prj.ImportProjFromCSTFile(fileName, errors);
            if (ok && CloseProject())
            {
                prj.SetModifiedFlag(true);
                SetProject(prj);
            }
            foreach (MessageNotifier m in errors) ReportMessage(m);
        }

        void ShowVariableList()
        {
            if (CurrentProject == null) return;
            if (new FormVariableList(CurrentProject).ShowDialogWithGlobals() == DialogResult.OK)
                ExecContentChangedForCtrl(CurrentProject);
        }

        /// <summary>Goes online with the compiled project (its .dcp) and tells the open editors; a second call goes offline.</summary>
        void ToggleOnline()
        {
            if (Online == null)
            {
                if (CurrentProject == null || !CurrentProject.isBuilt || string.IsNullOrEmpty(CurrentProject.DCPFileLocation) || !File.Exists(CurrentProject.DCPFileLocation))
                {
                    MessageBox.Show(this, "Build the project before going online.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                Online = new OnlineWatch(CurrentProject.DCPFileLocation);
            }
            else
                Online = null;
            foreach (Form f in MdiChildren)
                if (f is CPDIChild child)
                {
                    if (Online != null) child.EnterExecutionMode(Online);
                    else child.ExitExecutionMode();
                }
            SetStatusMessage(Online != null ? "Online" : "Offline");
        }
    }
}
