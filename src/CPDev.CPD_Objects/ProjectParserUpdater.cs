/*
 * Keeps a background parse of the project for editor support. UpdateContents reads the temp file
 * named by BackgroundTempFileName, builds fresh parser arguments from the project's compiler
 * settings and symbol definitions, and compiles the text. The resulting fProjectArg then answers
 * the type, global, function block, function and hardware-map queries. Context variable queries
 * tokenize editor text into the same fProjectArg, replacing its tokens and parsed variables. The
 * internal Unsafe methods let results from another parser replace or patch fProjectArg.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using CPDev.Public;

using CPDev.STComp05;

namespace CPDev.CPD_Objects
{
	public class ProjectParserUpdater : ICPDev_CurrentProjectInfo, ICPDev_ProjectManager
	{
		#region Interface implementations
		private CPD_Project ItsProj;
		
		private STTokenizer fProjectTokenizer;
		private STParser fProjectParser;
		private STParser.ParserArguments fProjectArg;
		
		private string fBackgroundTempFileName;
		
		public List<Public.Map_FileLine_POU> fContentMapping;
		
		public string BackgroundTempFileName
		{
			// To update filename being screened by the User in editor
			get { return fBackgroundTempFileName; }
			set { fBackgroundTempFileName = value; }
		}
		
		// Exposuring of project metada for code completion support
		internal STParser ProjectParser { get {return fProjectParser; } }
		internal STParser.ParserArguments ProjectArg { get { return fProjectArg; } }
		internal STTokenizer ProjectTokenizer { get { return fProjectTokenizer;} }
		
		/// <summary>
		/// These keyword sets select which declaration blocks GetCtxVarInfo parses, one set for
		/// local context and one for global context.
		/// </summary>
		private readonly string[] var_parse_keyword = new string[] { "VAR", "VAR_INPUT", "VAR_OUTPUT", "VAR_IN_OUT" };
		private readonly string[] var_global_parse_keyword = new string[] { "VAR_GLOBAL" };
		
		public ProjectParserUpdater(CPD_Project ItsProject)
		{
			ItsProj = ItsProject;
			
			fProjectTokenizer = new STTokenizer();
			fProjectParser = MDIForm.CreateParserInstance();
			// Until UpdateContents succeeds, every metadata query runs against this empty argument
			// object.
			fProjectArg = new STParser.ParserArguments();
		}
		
		// Callbacks from main project object
		public bool BeginManage() { return true; }
		
		public bool UpdateContentsFromStream(System.IO.Stream sourceStream)
		{
			// Closing the reader also closes sourceStream, so the caller's stream is already
			// closed when this method returns.
			StreamReader strdr = new StreamReader(sourceStream, System.Text.Encoding.Default);
			string SourceText = strdr.ReadToEnd();
			strdr.Close();
			
			bool ResValue;
			int parserparams = 32777;
			
			// Setting 2 is read into TokenizerParameters only to be ORed into parserparams. The
			// variable is then overwritten with setting 1, which is what the tokenizer receives.
			int TokenizerParameters = Program.MainForm.GetCompilerSettingForProject(2, ItsProj);
			parserparams = TokenizerParameters | parserparams; // create ParserParams regarding the CaseSens property
			
			TokenizerParameters = Program.MainForm.GetCompilerSettingForProject(1, ItsProj);
			
			int optimizationLevel = Program.MainForm.GetCompilerSettingForProject(4, ItsProj);
			
			int GeneratorParams = Program.MainForm.GetCompilerSettingForProject(3, ItsProj);
			
			try {
				// fProjectArg is replaced before the success checks, so a failed compile still
				// discards the previous metadata. Only an exception thrown by
				// PrepareCompilationArguments keeps the old arguments.
				fProjectArg = fProjectParser.PrepareCompilationArguments(ItsProj.VMachineFileDescription, out ResValue, fBackgroundTempFileName, parserparams, TokenizerParameters, optimizationLevel, GeneratorParams);
				if (ResValue) {
					List<string> Definitions = new List<string>();
					string pmsg;
					
					// A failure here is not reported; pmsg is dropped and the method simply
					// returns false.
					ResValue = STParser.ParseDefineSymbolsFromString(ItsProj.CompilerDefinitions, Definitions, out pmsg);
					
					if (ResValue)
						// Only parse define statements
						foreach (string s in Definitions) {
							// The &= means every definition is still attempted after one fails.
							ResValue &= fProjectParser.DefineSingleSymbolFromString(fProjectArg, s, -4);
						}
				}
				
				if (ResValue)
					ResValue = fProjectParser.UndefineSymbolFromString(fProjectArg, ItsProj.CompilerUndefs, -4);
				
				if (ResValue)
					ResValue = fProjectParser.DoCompilationProcess(fProjectArg, SourceText);
				
			} catch (Exception) {
				ResValue = false;
			}
			
			return ResValue;
		}
		
		public bool UpdateContents()
		{
			// The FileStream is opened outside the try block in UpdateContentsFromStream, so a
			// missing file throws to the caller instead of returning false.
			using (FileStream fs = new FileStream(fBackgroundTempFileName, FileMode.Open))
				return UpdateContentsFromStream(fs);
		}
		
		public bool EndManage() { return true; }
		
		public int SeeHardwareMap(string UserCodeArgument, out bool OpStatus, out string ErrorText)
		{
			int rtv;
			// Errors can still be null here if no compile has prepared the arguments, so the list
			// is created on demand and emptied before the lookup.
			if (fProjectArg.Errors == null)
				fProjectArg.Errors = new LocationList();
			fProjectArg.Errors.Clear();
			
			// The user text is wrapped as a single token at position 0 so that SeeHWAllocMap can
			// read it like parsed source.
			BasicToken tk = new BasicToken(UserCodeArgument, STTokenType.kw_Null, 0);
			int range;
			rtv = fProjectParser.SeeHWAllocMap(tk, fProjectArg.Errors, out range);
			
			// Each report becomes a localized kind prefix, a space and the description, with CRLF
			// between reports. OpStatus turns false only when errors are present: one warning plus
			// one error gives two lines and false, while warnings alone give true.
			if (fProjectArg.Errors.Items.Count > 0) {
				StringBuilder ErrorBuilder = new StringBuilder();
				for (int i = 0; i < fProjectArg.Errors.Items.Count; i++) {
					if (i > 0) ErrorBuilder.Append("\r\n");
					LocationInfo fIdx = fProjectArg.Errors.Items[i];
					switch (fIdx.Kind) {
						case CompilerReport.Error: ErrorBuilder.Append(CPDevShared.msg_c132); break;
						case CompilerReport.Warning: ErrorBuilder.Append(CPDevShared.msg_c133); break;
						case CompilerReport.Message: ErrorBuilder.Append(CPDevShared.msg_c134); break;
						default: ErrorBuilder.Append("Unknown:"); break;
					}
					ErrorBuilder.Append(' ');
					ErrorBuilder.Append(fIdx.Description);
				}

				OpStatus = !fProjectArg.Errors.HasErrors();
				ErrorText = ErrorBuilder.ToString();
			} else {
				OpStatus = true;
				ErrorText = string.Empty;
			}
			
			return rtv;
		}

		public string[] GetAllUserAvailTypeNames()
		{
			return fProjectArg.GetAllUserAvailTypeNames();
		}
		
		#endregion

		#region ICPDev_ProjectManagerMetadata impl
		public System.Collections.Generic.IEnumerable<Public.SCPDev_TypeInfo> GetAllUserTypeInfo()
		{
			return fProjectArg.GetAllUserTypeInfo();
		}
		
		public System.Collections.Generic.IEnumerable<Public.SCPDev_VarInfo> GetAllGlobalVarsInfo()
		{
			return fProjectArg.GetAllGlobalVarsInfo();
		}
		
		public System.Collections.Generic.IEnumerable<Public.SCPDev_FBlkInfo> GetAllFuncBlockInfo()
		{
			return fProjectArg.GetAllFuncBlockInfo();
		}
		
		public System.Collections.Generic.IEnumerable<Public.SCPDev_FuncInfo> GetAllFunctionInfo()
		{
			return fProjectArg.GetAllFunctionInfo();
		}
		
		public System.Collections.Generic.IEnumerable<Public.SCPDev_VarInfo> GetLocalVarCtxInfo(string CurrentCodeText)
		{
			return GetCtxVarInfo(CurrentCodeText, var_parse_keyword);
		}
		
		public System.Collections.Generic.IEnumerable<Public.SCPDev_VarInfo> GetGlobalVarInLocalCtxInfo(string CurrentCodeText)
		{
			return GetCtxVarInfo(CurrentCodeText, var_global_parse_keyword);
		}
		
		/// <summary>
		/// This is an iterator, so nothing below runs until the result is enumerated, and each
		/// enumeration tokenizes and parses the text again.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Public.SCPDev_VarInfo> GetCtxVarInfo(string CurrentCodeText, string[] VarClausules)
		{
			try {
				// This overwrites the shared argument object's tokens, so a later query sees
				// editor text instead of the background parse.
				fProjectArg.Tokens = fProjectTokenizer.TokenizeSTStream(CurrentCodeText.ToCharArray(), 0);
				if (fProjectParser.PrepareTokensBeforeParsing(fProjectArg) && fProjectArg.Tokens.AdjustToZeroItem()) {
					fProjectArg.ClearVarTypes();
					bool skim = true;
					while (skim) {
						// When the current token is already a wanted keyword, no seek is needed.
						// The loop ends only when SeekToKeywords returns false, so each parsed
						// block must leave the token cursor past its keyword.
						if (!CPDev.STComp04.STUtils.IsInStringArray(fProjectArg.Tokens.it.Tekst, VarClausules, StringComparison.CurrentCultureIgnoreCase))
							skim = fProjectArg.Tokens.SeekToKeywords(VarClausules);
						
						if (!skim)
							break;
						
						fProjectArg.BeginKeyword = fProjectArg.Tokens.it.Tekst;
						
						// Every block is collected with its types resolved; VAR_GLOBAL also adds
						// pfGlobal.
						int vFlags = STParser.pfCollect | STParser.pfResolveTypes;
						switch (fProjectArg.Tokens.it.Tekst) {
							case "VAR": 			fProjectArg.InitFlag = 0; break;
							case "VAR_INPUT": 		fProjectArg.InitFlag = STVariable.vvInpFunPar; break;
							case "VAR_OUTPUT": 		fProjectArg.InitFlag = STVariable.vvOutFunPar; break;
							case "VAR_IN_OUT": 		fProjectArg.InitFlag = STVariable.vvInOutFunPar; break;
							case "VAR_GLOBAL": 		fProjectArg.InitFlag = STVariable.vvGlobal; vFlags |= STParser.pfGlobal; break;
						}
						
						if (fProjectArg.Errors == null)
							fProjectArg.Errors = new LocationList();
						// Errors are cleared before each block, so only the last block's
						// diagnostics remain.
						fProjectArg.Errors.Clear();
						
						fProjectParser.ParseVariableBlock_Level1(fProjectArg, vFlags);
					}
					
				}
				
			} catch (MaximumErrorsReachedException) {}
			
			//after tokenizing we have to sweep
			if (fProjectArg != null && fProjectArg.ParsedVars != null) {
				foreach (STVariable iv in fProjectArg.ParsedVars) {
					SCPDev_VarInfo res = new SCPDev_VarInfo();
					// Each parsed STVariable is converted into the public SCPDev_VarInfo form.
					fProjectArg.UpdateCPDevInfoForVariable(ref res, iv);
					yield return res;
				}
			}
		}
		#endregion
		
		#region Installing from other parser
		internal void UnsafeUpdateProjectArg(STParser.ParserArguments parg)
		{
			// This stores the caller's reference, so later changes made through parg show up in
			// every query here.
			fProjectArg = parg;
		}

		internal void UnsafeUpdateProjectArgEx(IdentRoot newRoot)
		{
			// Only the global identifier tree is swapped; the rest of the argument state is kept.
			fProjectArg.GlobalRoot = newRoot;
		}

		internal void UnsafeSynchronizeProjectArg(STParser.ParserArguments parg)
		{
			// Copies memory locations from parg's globals onto same-named variables in this tree.
			// Variables without a location, and names not found here, are skipped.
			foreach (STVariable var in parg.GlobalRoot.GetTreeVars()) {
				if (var.fMemLocale != null && fProjectArg.GlobalRoot != null) {
					int pos;
					STVariable sv = fProjectArg.GlobalRoot.QueryGlobalNameType(var.PNazwa, out pos, new STTypeCat[1]) as STVariable;
					if (sv != null)
						sv.fMemLocale = var.fMemLocale;
				}
			}
		}
		#endregion
	}
}
