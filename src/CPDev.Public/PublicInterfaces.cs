/*
 * Contracts between the application and its plug-ins: editing global variables of a project,
 * querying parsed project metadata for code completion, feeding project content from streams,
 * supplying encryption transforms, and hosting variable-list dialogs and editor compilers. Most
 * methods report failure through a bool result plus an errorMessage out parameter. The SCPDev_*
 * records cross these boundaries as struct values, except AddGlobalVariable, which takes its
 * record by ref.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using CPDev.CPD_Objects;

namespace CPDev.Public
{
    public interface ICPD_Objs
    {
    }

    /// <summary>Global-variable access for plug-in DLLs (implemented by CPD_Project).</summary>
    public interface ICPDev_ProjManip
    {
        /// <summary>
        /// Because newVar is passed by ref, the implementation can write back into the caller's
        /// record.
        /// </summary>
        bool AddGlobalVariable(ref SCPDev_VarInfo newVar, out string errorMessage);
        bool AddGlobalVariables(SCPDev_VarInfo[] newVars, out string errorMessage);
        /// <summary>
        /// oldVar identifies the variable to change, and newVar carries the values it should have
        /// afterwards.
        /// </summary>
        bool ChangeGlobalVariableParam(SCPDev_VarInfo oldVar, SCPDev_VarInfo newVar, out string errorMessage);
        bool DeleteGlobalVariable(SCPDev_VarInfo oldVar, out string errorMessage);
        bool DeleteGlobalVariables(SCPDev_VarInfo[] oldVars, out string errorMessage);
        /// <summary>
        /// Pairs with EndUpdateVariable; only the closing call returns a result and an error
        /// message.
        /// </summary>
        void BeginUpdateVariable();
        bool EndUpdateVariable(out string errorMessage);
        int GetUpdateVariableStatus();
        IEnumerable<SCPDev_VarInfo> GetGlobalVariables();
        /// <summary>
        /// The delegate is later invoked with the project and the Param object given here.
        /// </summary>
        void RegisterProcAfterClose(ICPDev_ProjectClosedDelegate notify, object Param);
    }

    public delegate void ICPDev_ProjectClosedDelegate(ICPDev_ProjManip project, object param);

    /// <summary>Metadata of the parsed project for code completion.</summary>
    public interface ICPDev_CurrentProjectInfo
    {
        IEnumerable<SCPDev_VarInfo> GetLocalVarCtxInfo(string CurrentCodeText);
        IEnumerable<SCPDev_VarInfo> GetGlobalVarInLocalCtxInfo(string CurrentCodeText);
        IEnumerable<SCPDev_VarInfo> GetAllGlobalVarsInfo();
        IEnumerable<SCPDev_FuncInfo> GetAllFunctionInfo();
        IEnumerable<SCPDev_TypeInfo> GetAllUserTypeInfo();
        IEnumerable<SCPDev_FBlkInfo> GetAllFuncBlockInfo();
    }

    public interface ICPDev_ProjectManager
    {
        string BackgroundTempFileName { get; set; }
        bool BeginManage();
        bool UpdateContents();
        bool UpdateContentsFromStream(Stream sourceStream);
        bool EndManage();
    }

    /// <summary>
    /// The file name is passed by ref, so a handler can replace it with another path before
    /// returning its bool answer.
    /// </summary>
    public delegate bool OnMissingLibFile(ref string fileName);

    public interface ICPDev_CryptoProvider
    {
        /// <summary>
        /// Returns a System.Security.Cryptography transform, which can be wrapped in a
        /// CryptoStream; the key and IV are raw byte arrays.
        /// </summary>
        ICryptoTransform CreateEncryptor(byte[] key, byte[] iv);
        ICryptoTransform CreateDecryptor(byte[] key, byte[] iv);
    }

    public interface ProjectStateChanged
    {
        void NotifyProjectRecompiled(object project);
    }

    public interface IFormVariableList
    {
        DialogResult ShowDialogWithGlobals();
        DialogResult ShowEditLocalVars(IEnumerable<SCPDev_VarInfo> variables, bool fillGlobals = false);
        IEnumerable<SCPDev_VarInfo> GetSelectedLocalVars();
    }

    public interface ICPDevAppMainWindow
    {
        IEnumerable<CPDevLangEditorCompiler> CPDevEditorCompilers();
        int GetCompilerSettingForProject(int settingNo, CPD_Project project);
    }
}
