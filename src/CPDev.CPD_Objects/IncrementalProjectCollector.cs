/*
 * Drives a project build in phases that share fProjectParser, fProjectArg and fCodeGen, none of
 * which is created here. Phase0 builds fProjectArg from the LCF path and the compiler settings, so
 * it must run before the other phases. Phase1 writes the whole project as CST text into memory,
 * applies the define and undefine symbols, and compiles that text. Phase2 recompiles only the
 * elements the project hands out as modified, and hands them back if it fails. GenerateCode then
 * emits the binary file and the XML debug file from the compiled arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using CPDev.STComp05;

namespace CPDev.CPD_Objects
{	
	public class IncrementalProjectCollector
	{
		public STParser fProjectParser;
		public STParser.ParserArguments fProjectArg;
		
		public VMCodeGenerator fCodeGen;
		public List<Public.Map_FileLine_POU> Phase1List;
		public List<Public.Map_FileLine_POU> Phase2List;
		
		public bool BuildProjectPhase0(string LCFpath, string sourceFileName, int parserParams, int tokenizerParams, int optimizationLevel, int generatorParams)
		{
			bool rtv;
			// This replaces fProjectArg as a whole; rtv carries the success flag that
			// PrepareCompilationArguments reports through its out parameter.
			fProjectArg = fProjectParser.PrepareCompilationArguments(LCFpath, out rtv, sourceFileName, parserParams, tokenizerParams, optimizationLevel, generatorParams);
			return rtv;
		}
		
		public bool BuildProjectPhase1(CPD_Project cpd_proj)
		{
			//generate compilation output first
			MemoryStream intr = new MemoryStream();
			
			try {
				StreamWriter capturer = new StreamWriter(intr, System.Text.Encoding.Default);
				capturer.NewLine = "\r\n";
				
				// The CST text goes into the memory stream, Phase1List receives the
				// file-line-to-POU mapping, and the returned locations are added to the shared
				// error list.
				LocationList locs = cpd_proj.WriteCSTFileEx(capturer, out Phase1List, false);
				fProjectArg.Errors.AppendItems(locs);
			} catch (Exception exc) {
				fProjectArg.Errors.ReportError((int)CompilerReport.Error, exc.Message);
				return false;
			}
			
			bool ResValue = true;
			try {
				List<string> Definitions = new List<string>();
				// The full build resets STUtils.LFUniq to 0; Phase2 leaves it as it stands.
				STUtils.LFUniq = 0;
				string pmsg;
				
				ResValue = STParser.ParseDefineSymbolsFromString(cpd_proj.CompilerDefinitions, Definitions, out pmsg);
				if (!ResValue)
					fProjectArg.Errors.ReportError(-4, pmsg);
				
				if (ResValue)
					foreach (string s in Definitions) {
						// The &= means every definition is still attempted after one fails, and
						// ResValue ends false if any of them failed.
						ResValue &= fProjectParser.DefineSingleSymbolFromString(fProjectArg, s, -4);
					}
				
				if (ResValue)
					ResValue = fProjectParser.UndefineSymbolFromString(fProjectArg, cpd_proj.CompilerUndefs, -4);
				
				if (ResValue) {
					// The stream is rewound because writing left its position at the end; without
					// this, ReadToEnd would return an empty string.
					intr.Seek(0, SeekOrigin.Begin);
					StreamReader aStreamReader = new StreamReader(intr, System.Text.Encoding.Default);
					
					//schedule for save the output stream to .cst file
					if (!cpd_proj.SaveAsEncrypted) {
						// The CST file is written on a background task while compilation
						// continues. ToArray copies the whole buffer whatever the reader's
						// position. Encrypted projects never get a plain CST file written.
						System.Threading.Tasks.Task.Factory.StartNew(() => {
							File.WriteAllBytes(cpd_proj.CSTFileLocation, intr.ToArray());
						});
					}
					
					ResValue = fProjectParser.DoCompilationProcess(fProjectArg, aStreamReader.ReadToEnd());
				}
			} catch (MaximumErrorsReachedException) {
				ResValue = false;
			} catch (Exception exc) {
				ResValue = false;
				fProjectArg.Errors.ReportError((int)CompilerReport.Error, string.Format(CPDevShared.msg_a129, cpd_proj.NazwaProjektu, exc.Message));
			}
			
			return ResValue;
		}
		
		public bool BuildProjectPhase2(CPD_Project cpd_proj)
		{
			// Phase2 reuses the fProjectArg left by the earlier phases, switching only its phase
			// mode and clearing its errors so that just this pass's diagnostics remain.
			fProjectArg.CurrentPhase = STParser.ParserArguments.CompilerPhaseMode.ipExtendedAnyType;
			fProjectArg.Errors.Clear();
			
			//generate compilation output first
			List<CPD_Objs> iNListaModified = null;
			MemoryStream intr = new MemoryStream();
			
			try {
				StreamWriter capturer = new StreamWriter(intr, System.Text.Encoding.Default);
				capturer.NewLine = "\r\n";
				
				// The modified elements are taken out of the project's pending set here. Every
				// failure path below passes them to ReturnForNextIteration so that the next
				// incremental pass retries them.
				iNListaModified = cpd_proj.ObtainAndClearElementsForNextIncrementalCompilation();
				LocationList locs = cpd_proj.WriteCSTFileEx(capturer, out Phase2List, false, iNListaModified);
				fProjectArg.Errors.AppendItems(locs);
			} catch (Exception exc) {
				// If the exception came from ObtainAndClearElementsForNextIncrementalCompilation
				// itself, iNListaModified is still null at this point.
				cpd_proj.ReturnForNextIteration(iNListaModified);
				fProjectArg.Errors.ReportError((int)CompilerReport.Error, exc.Message);
				return false;
			}
			
			bool ResValue = true;
			try {
				List<string> Definitions = new List<string>();
				string pmsg;
				
				ResValue = STParser.ParseDefineSymbolsFromString(cpd_proj.CompilerDefinitions, Definitions, out pmsg);
				if (!ResValue)
					fProjectArg.Errors.ReportError(-4, pmsg);
				
				if (ResValue)
					foreach (string s in Definitions) {
						ResValue &= fProjectParser.DefineSingleSymbolFromString(fProjectArg, s, -4);
					}
				
				if (ResValue)
					ResValue = fProjectParser.UndefineSymbolFromString(fProjectArg, cpd_proj.CompilerUndefs, -4);
				
				if (ResValue) {
					intr.Seek(0, SeekOrigin.Begin);
					StreamReader aStreamReader = new StreamReader(intr, System.Text.Encoding.Default);
					
					// Unlike Phase1, this pass saves no CST file.
					ResValue = fProjectParser.DoCompilationProcess(fProjectArg, aStreamReader.ReadToEnd());
				}
				
				//restore to original pending
				if (!ResValue)
					cpd_proj.ReturnForNextIteration(iNListaModified);
					
			} catch (MaximumErrorsReachedException) {
				ResValue = false;
				cpd_proj.ReturnForNextIteration(iNListaModified);
			} catch (Exception exc) {
				ResValue = false;
				cpd_proj.ReturnForNextIteration(iNListaModified);
				fProjectArg.Errors.ReportError((int)CompilerReport.Error, string.Format(CPDevShared.msg_a129, cpd_proj.NazwaProjektu, exc.Message));
			}
			
			return ResValue;
		}
		
		public bool GenerateCode(CPD_Project cpd_proj)
		{
			// The generator's allocators, code block, global instructions and labels are all
			// cleared first, so nothing from a previous generation leaks into this one.
			fCodeGen.SetFlags(fProjectArg.GeneratorFlags);
			fCodeGen.DataAlloc.CleanInstance();
			fCodeGen.CodeAlloc.CleanInstance();
			fCodeGen.CodeBlock.ClearBlock();
			fCodeGen.GlobalCodeInstr.Clear();
			fCodeGen.Etykiety.Clear();
			
			bool ResValue = fCodeGen.BeginGenerateCode(fProjectArg);
			
			int daccnt = fCodeGen.DataAlloc.GetMaxAllocAdress();
			// The comparison is >=, so reaching the limit exactly also fails. For example, with
			// daccnt 1200 and MaxDataAddress 1000, the report carries an excess of 200.
			if (daccnt >= cpd_proj.MaxDataAddress) {
				fProjectArg.Errors.ReportError(-1, string.Format(CPDevShared.msg_a167, daccnt, cpd_proj.MaxDataAddress, daccnt - cpd_proj.MaxDataAddress, cpd_proj.NazwaProjektu));
				ResValue = false;
			}
			
			daccnt = fCodeGen.CodeAlloc.GetMaxAllocAdress();
			if (daccnt >= cpd_proj.MaxCodeAddress) {
				fProjectArg.Errors.ReportError(-1, string.Format(CPDevShared.msg_a168, daccnt, cpd_proj.MaxCodeAddress, daccnt - cpd_proj.MaxCodeAddress, cpd_proj.NazwaProjektu));
				ResValue = false;
			}
			
			// Inside this block the debug file is still generated even if saving the binary fails
			// just below; only ResValue records that failure.
			if (ResValue) {
				//check and log errors
				try {
					fCodeGen.SaveCodeMemBlockToBinFile(cpd_proj.XCPFileLocation);
				} catch (Exception exc) {
					fProjectArg.Errors.ReportError(-1, exc.Message);
					ResValue = false;
				}
				
				//generate debug file
				XmlDocument doc;
				XmlElement el;
				MDIForm.CreateCPDevXMLDocument(out doc, out el);
				
				DebugContents Contents = cpd_proj.BuildFlags.DebugInfoGenFlags;
				// Encrypted projects add dc_hide_program, and dc_client_view is always added to
				// the requested contents.
				if (cpd_proj.SaveAsEncrypted)
					Contents |= DebugContents.dc_hide_program;
				
				XmlElement el2 = fCodeGen.GenerateDebugFile(doc, el, fProjectArg, cpd_proj.XCPFileLocation, string.Empty, Contents | DebugContents.dc_client_view);
				
				cpd_proj.WriteXMLMetrics(doc, el2);
				try {
					doc.Save(cpd_proj.DCPFileLocation);
				} catch (Exception exc) {
					fProjectArg.Errors.ReportError(-1, exc.Message);
					ResValue = false;
				}
			}
			
			return ResValue;
		}
	}
}
