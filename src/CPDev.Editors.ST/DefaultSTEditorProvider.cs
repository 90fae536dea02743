using System.Windows.Forms;
using CPDev.Public;

namespace CPDev.Editors.ST
{
    /// <summary>
    /// This class is called by CPDev in the load phase and provide list of supported labguage.
    /// </summary>
    public class DefaultSTEditorProvider
    {
        #region STEditorProvider Fileds
        /// <summary>
        /// Editor specifications
        /// </summary>
        static CPDevLangEditorCompiler fEditorProvider;
        #endregion

        #region  Public Methods
        /// <summary>
        /// This methods is called by CPDev im the seach plugin phase to get the list of provided editors.
        /// </summary>
        /// <returns>Editor specifications</returns>
        public static CPDevLangEditorCompiler GetEditorProvider()
        {
            // Built on the first call only; every later call returns this same object, so a change
            // any caller makes to it is seen by all callers.
            if (fEditorProvider == null)
            {
                fEditorProvider = new CPDevLangEditorCompiler();

                // The name comes from the type itself, so it stays correct if the class is renamed
                // or moved to another namespace.
                fEditorProvider.EditorAssemblyClassName = typeof(DefaultSTEditorProvider).FullName;
                fEditorProvider.EditorAssemblyModuleName = null; //default
                fEditorProvider.CPDevEditorGUID = "GALROLIN.ST";
                fEditorProvider.SupportedLanguageID = PLCLanguagesID.ST;
                fEditorProvider.DisplayName = CPDevShared.msg_a155;
            }
            return fEditorProvider;
        }
        #endregion
    }
}
