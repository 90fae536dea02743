/*
 * Import into a new project, clipboard commands and online mode for the main window. An import
 * fills the new project before closing the current one, so a failed import leaves the open project
 * in place. Cut, copy and paste act either on the focused text control or on the project tree,
 * where items travel through the clipboard as XML text. ToggleOnline switches between an
 * OnlineWatch over the compiled .dcp file and none. It moves every editor into or out of execution
 * mode and keeps editors activated later in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CPDev.STComp04;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPSim;

namespace CPDev
{
    public partial class MDIForm
    {
        internal OnlineWatch Online;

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
            ImportProject(plcOpen, fileName);
        }

        internal bool ImportProject(bool plcOpen, string fileName)
        {
            CPD_Project prj = CreateProject();
            prj.NazwaProjektu = Path.GetFileNameWithoutExtension(fileName);
            prj.VMachineFileDescription = GlobalDataSources.TargetList.Count > 0 ? GlobalDataSources.TargetList[0] : null;
            List<MessageNotifier> errors = new List<MessageNotifier>();
            // Errors are collected first and reported after the outcome is known, whether the
            // import succeeded or not.
            bool ok = plcOpen ? prj.ImportProjFromPLCOpenFile(fileName, errors) : prj.ImportProjFromCSTFile(fileName, errors);
            // CloseProject runs only after a successful import; cancelling it drops the imported
            // project.
            ok = ok && CloseProject();
            if (ok)
            {
                prj.SetModifiedFlag(true);
                SetProject(prj);
            }
            foreach (MessageNotifier m in errors) ReportMessage(m);
            return ok;
        }

        /// <summary>Cut, copy or paste on a text control, the editor control, or the project tree (items as XML through the clipboard).</summary>
        public void DoXCVActionOnObject(object target, XCVAction action)
        {
            while (target is ContainerControl cc && cc.ActiveControl != null) target = cc.ActiveControl;
            // Before this point, the target is narrowed through nested ActiveControl chains down
            // to the focused control. A RichTextBox pastes only Unicode text.
            if (target is TextBoxBase tb)
            {
                if (action == XCVAction.Cut) tb.Cut();
                else if (action == XCVAction.Copy) tb.Copy();
                else if (tb is RichTextBox rb) rb.Paste(DataFormats.GetFormat(DataFormats.UnicodeText));
                else tb.Paste();
                return;
            }
            // Any target other than the tree is ignored, and so is the tree when no project is
            // open.
            if (target != tvPOU || CurrentProject == null) return;
            if (action == XCVAction.Paste)
            {
                string text = Clipboard.GetText();
                if (string.IsNullOrEmpty(text)) return;
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(text);
                    DisablePostPaste = false;
                    // n counts the POUs and global variables before pasting. DisablePostPaste is
                    // cleared here and may be set during the paste; when it is set, the views
                    // refresh only if one of the counts changed.
                    int n = CurrentProject.POU.Lista.Count + CurrentProject.GlobVars.Lista.Count;
                    if (CurrentProject.GetDataFromXmlSrc(doc, doc.DocumentElement, 0) && (!DisablePostPaste || n != CurrentProject.POU.Lista.Count + CurrentProject.GlobVars.Lista.Count))
                        ExecContentChangedForCtrl(CurrentProject);
                }
                catch (XmlException ex)
                {
                    // Clipboard text that is not valid XML is reported as an error; other
                    // exceptions are not caught here.
                    ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnError, ex.Message));
                }
                return;
            }
            CPD_Objs obj = SelectedObject;
            // The project node itself is never copied or cut.
            if (obj == null || obj is CPD_Project) return;
            XmlDocument xd = new XmlDocument();
            obj.SetDataToXmlSrc(xd, null);
            Clipboard.SetText(xd.OuterXml);
            // Cut is Copy followed by DeleteItem, and objects that are not STIdentificator are
            // only copied.
            if (action == XCVAction.Cut) DeleteItem(obj as STIdentificator);
        }

        void ShowVariableList()
        {
            if (CurrentProject == null) return;
            if (new FormVariableList(CurrentProject).ShowDialogWithGlobals() == DialogResult.OK)
                ExecContentChangedForCtrl(CurrentProject);
        }

        /// <summary>Goes online with the compiled project (its .dcp) and tells the open editors; a second call goes offline.</summary>
        internal void ToggleOnline()
        {
            if (Online == null)
            {
                // Going online requires a successful initial or incremental build and an existing
                // .dcp file; otherwise the user is asked to build first.
                if (CurrentProject == null || (CurrentProject.isCorrectCompiledState != CPD_Project.CompilationProgressState.cpsInitialSuccess &&
                    CurrentProject.isCorrectCompiledState != CPD_Project.CompilationProgressState.cpsIncrementSuccess) || !File.Exists(CurrentProject.DCPFileLocation))
                {
                    MessageBox.Show(this, "Build the project before going online.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                Online = new OnlineWatch(CurrentProject.DCPFileLocation);
            }
            else
                Online = null;
            // The handler is removed before it may be added again, so repeated toggles never
            // attach it twice.
            MdiChildActivate -= OnlineChildActivate;
            if (Online != null) MdiChildActivate += OnlineChildActivate;
            foreach (Form f in MdiChildren)
                if (f is CPDIChild child)
                {
                    if (Online != null) child.EnterExecutionMode(Online);
                    else child.ExitExecutionMode();
                }
            SetStatusMessage(Online != null ? "Online" : "Offline");
            UpdateCommandStates();
        }

        void OnlineChildActivate(object sender, EventArgs e)
        {
            // Editors activated while online also enter execution mode.
            if (ActiveMdiChild is CPDIChild child) child.EnterExecutionMode(Online);
        }
    }
}
