/*
 * Starts the Windows Forms application and writes crash dumps for it. Main installs exception
 * handlers, then holds a named mutex while it initializes the ROM and user configuration managers
 * and parses command-line switches. It drives a staged splash screen, builds the main MDI form,
 * runs it and finalizes both configuration managers in reverse order. The UI-thread, AppDomain and
 * window-procedure handlers each append a timestamped dump of the exception chain and a
 * configuration snapshot beside the executable. Path, version-comparison and HTML-printing helpers
 * share this static class; printing keeps one hidden WebBrowser and the pending file in static
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CPDev.ConfigManager;

using CPDev.SADlg;
using System.Text;
using System.Security.Permissions;
using System.IO;
using System.Threading;
using CPDev.Properties;

namespace CPDev
{
    static class Program
    {

	/// <summary>
	/// Stays null until Main constructs the form, so FinishLoading throws if it is called before
	/// that point.
	/// </summary>
	public static MDIForm MainForm = null;
        public static CPDevConfig ConfigForm = null;
        public static String ReqWMVerConf = "2.5.0";
        public static AboutBoxInstancer AboutInstancer_instance = null;

        /// <summary>
        /// Set by --exit, --set-save-exit or --resetconfig before a "--" argument. When true, the
        /// splash is never shown and Application.Run is skipped. The main form is still constructed
        /// and still loads the command line, and both configuration managers are still finalized.
        /// </summary>
        public static bool ApplicationExitFlag;
        /// <summary>
        /// Set by --quiet before "--". It suppresses only the splash steps; the main form still
        /// runs.
        /// </summary>
        public static bool ApplicationHideSplashScreen;
        /// <summary>
        /// These hold the delegate instances that Main subscribes, so the same objects stay
        /// reachable after startup.
        /// </summary>
        public static ThreadExceptionEventHandler ThreadExceptionHandler;
        public static UnhandledExceptionEventHandler UnhandledExceptionHandler;

        public static string BuildVersion
        {
            get
            {
                return ApplicationVersion.BuildVersion;
            }
        }
        public static string PhysBuildVersion
        {
            get
            {
                return ApplicationVersion.PhysBuildVersion;
            }
        }
        public static string BuildDateTime
        {
            get
            {
                return Properties.Resources.CompileDate;
            }
        }

        /// <summary>
        /// Windows Forms and the WebBrowser control used for printing both require a
        /// single-threaded COM apartment on the main thread.
        /// </summary>
        [STAThread]
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        static void Main(string[] args)
        {
            ApplicationExitFlag = false;
            ApplicationHideSplashScreen = false;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Collects every non-empty argument except --quiet and --create-rom with its value,
            // and hands them to the main form through StrParams.
            List<string> startupArgs = new List<string>();

            ThreadExceptionHandler = new ThreadExceptionEventHandler(CPDevThreadExceptionHandler);
            Application.ThreadException += ThreadExceptionHandler;
            // In ThrowException mode, Windows Forms does not catch UI-thread exceptions itself, so
            // they reach the AppDomain.UnhandledException handler subscribed below.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            UnhandledExceptionHandler = new UnhandledExceptionEventHandler(MyAllExceptionHandler);
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;

            bool mtxOwned;
            // With initiallyOwned true, the creating process owns the mutex at once; otherwise it
            // blocks in WaitOne until another starting instance releases it. Configuration
            // initialization and argument parsing therefore run one process at a time.
            using (Mutex mtx = new Mutex(true, "CPDev.RomCreator", out mtxOwned))
            {
                if (!mtxOwned)
                    mtx.WaitOne();
                try
                {
                    // A ROM manager failure ends Main at once, and the finally block still
                    // releases the mutex. No splash, form or finalization follows. A user
                    // configuration failure below only warns, and startup continues.
                    if (!ConfigManager.ConfigManager.ROM.InitializeConfigManager())
                    {
                        MessageBox.Show("Can not initialize ROMManager.\r\nApplication will terminate", System.Reflection.Assembly.GetExecutingAssembly().CodeBase, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (!ConfigManager.ConfigManager.DefaultUsr.InitializeConfigManager())
                    {
                        MessageBox.Show("Can not initialize ConfigManager", ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Trace for {"--quiet","--create-rom","x.rom","--","--exit","a.prj"}: the
                    // splash is hidden, a ROM message appears and "x.rom" is consumed, and "--"
                    // sets retained and is kept. After that, "--exit" is kept without setting the
                    // flag. The result is startupArgs {"--","--exit","a.prj"}.
                    if (args.Length > 0)
                    {
                        int ax = 0;
                        String arg;
                        bool retained = false;
                        for (; ax < args.Length; ax++)
                        {
                            arg = args[ax];
                            if (string.IsNullOrEmpty(arg)) continue;
                            // --create-rom is checked without the retained test, so it is still
                            // consumed after "--".
                            if (arg.Equals("--create-rom", StringComparison.Ordinal))
                            {
                                // Consumes the next argument as the ROM file name, and nothing is
                                // written. If that argument is absent or empty, the "No ROM file"
                                // error is shown instead, and the empty argument stays consumed.
                                ax++;
                                if (ax < args.Length)
                                {
                                    if (!string.IsNullOrEmpty(arg = args[ax]))
                                    {
                                        MessageBox.Show("Creating ROM file is obsolete. No modification has been made to filesystem.", ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        continue;
                                    }
                                }
                                MessageBox.Show("No ROM file", ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                continue;
                            }
                            if (arg.Equals("--quiet") && !retained)
                            {
                                ApplicationHideSplashScreen = true;
                                continue;
                            }
                            if (arg.Equals("--exit") && !retained)
                            {
                                ApplicationExitFlag = true;
                            }
                            else if (arg.Equals("--set-save-exit") && !retained)
                            {
                                ApplicationExitFlag = true;
                            }
                            else if (arg.Equals("--resetconfig") && !retained)
                            {
                                ApplicationExitFlag = true;
                            }
                            else if (arg.Equals("--", StringComparison.Ordinal))
                            {
                                // From here on, --quiet, --exit, --set-save-exit and --resetconfig
                                // are passed through as plain arguments. The "--" itself is also
                                // added to startupArgs.
                                retained = true;
                            }
                            startupArgs.Add(arg);
                        }
                    }

                }
                finally
                {
                    // The mutex is owned here through either creation or WaitOne, so releasing it
                    // is valid on every path through the try block.
                    mtx.ReleaseMutex();
                    mtx.Close();
                }
            }

            AboutInstancer_instance = new AboutBoxInstancer();

            if (!ApplicationExitFlag && !ApplicationHideSplashScreen)
            {
                // I. pred spustenim aplikacie placeholder pre 'about' boxik.
                AboutInstancer_instance.OpenSplashScreenWindow(
                    ConfigManager.ConfigManager.ROM.ReadConfigInt("INSTALL.Behaviour", 0x00),
                    ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UserLangUICode", 0x409),
                    string.Format("Starting {1} v. {0} ...", ApplicationVersion.PhysBuildVersion, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName), 0
                    );
                // koniec I.
            }

            // Built even when the exit flag is set. UpdateTargetList runs only after the form
            // exists.
            MainForm = new MDIForm();
            GlobalDataSources.UpdateTargetList();

            // Stage II swaps the splash content to the CPDevShared culture and resource strings.
            // The last argument rises through the stages: 1000, 2000, 9000, 10000.
            if (!ApplicationExitFlag && !ApplicationHideSplashScreen)
            {
                // II. po nacitani hlavneho okna aplikacie upravim placeholder 'about' boxika podla najsvietlejsieho vlakna v GUI module
                AboutInstancer_instance.ReplaceSplashScreenContent(
                    ConfigManager.ConfigManager.ROM.ReadConfigInt("INSTALL.Behaviour", 0x00),
                    CPDevShared.Culture.LCID,
                    string.Format(CPDevShared.Startup_001, ApplicationVersion.PhysBuildVersion, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName), 1000
                    );
                // koniec II.
            }

            // Must be assigned before ApplicationLoadCommandLine, which runs two steps later.
            MainForm.StrParams = startupArgs.ToArray();

            if (!ApplicationExitFlag && !ApplicationHideSplashScreen)
            {
                // III. Spustam nacitanie systemovych modulov do aplikacie
                AboutInstancer_instance.ProgressSplashScreenWindow(CPDevShared.Startup_002, 2000);
                // koniec III.
            }

            MainForm.ApplicationLoadCommandLine();

            // With the exit flag set, external modules are not loaded and no message loop runs.
            // Control goes straight to finalization.
            if (!ApplicationExitFlag)
            {
                if (!ApplicationHideSplashScreen)
                {
                    AboutInstancer_instance.ProgressSplashScreenWindow(CPDevShared.Startup_003, 9000);
                }
                MainForm.LoadExternalModules();

                if (!ApplicationHideSplashScreen)
                {
                    AboutInstancer_instance.ProgressSplashScreenWindow(string.Format(CPDevShared.Startup_004, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName), 10000);
                }
                Application.Run(MainForm);
            }

            // Runs after Application.Run returns. The user configuration is finalized before the
            // ROM, the reverse of initialization. A failure lists the unsaved changes instead of
            // stopping.
            if (!ConfigManager.ConfigManager.DefaultUsr.FinishConfigManager())
            {
                MessageBox.Show("Can not finalize ConfigManager.\r\nProbably some settings were not commited.\r\n\r\n" + ConfigManager.ConfigManager.DefaultUsr.ReportUnsavedChanges(),
                    ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (!ConfigManager.ConfigManager.ROM.FinishConfigManager())
            {
                MessageBox.Show("Can not finalize ROMManager", ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Appends to a file named after the executable with its extension replaced, e.g.
        /// "CPDev.exe" becomes "CPDev.YYYYMMDD_hhmmss.dump.txt". Crashes within the same second
        /// share one file because append mode is used. If the file cannot be opened, the writer
        /// constructor throws out of this handler.
        /// </summary>
        private static void CPDevThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            DateTime now = DateTime.Now;
            StreamWriter fswr = (new System.IO.StreamWriter(Path.ChangeExtension(Application.ExecutablePath,
                string.Format("{0:D04}{1:D02}{2:D02}_{3:D02}{4:D02}{5:D02}.dump.txt",
                now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second)), true, Encoding.Default));
            fswr.WriteLine("CPDevThreadExceptionHandler -- dump @ {0} {1}", now.ToLongDateString(), now.ToLongTimeString());
            fswr.WriteLine("----------------------------------------------------------------");
            DumpException(fswr, e.Exception);
            DumpConfiguration(fswr);
            fswr.Flush();
            fswr.Close();
        }

        
        /// <summary>
        /// Writes version data, every readable Settings.Default property, all user and ROM
        /// configuration keys when those managers are initialized, and the thread culture.
        /// </summary>
        private static void DumpConfiguration(StreamWriter wh)
        {

            Properties.Settings Visu_Props = Properties.Settings.Default;
            Type Visu_props_Type = Visu_Props.GetType();

            System.Reflection.PropertyInfo[] Visu_Props_PropertyInfos = Visu_props_Type.GetProperties();

            wh.WriteLine("CPDev started from directory: '{0}'", AppDomain.CurrentDomain.BaseDirectory);
            wh.WriteLine("Running CPDev version: '{0}'", BuildVersion);
            wh.WriteLine("Running CPDev compilation number: '{0}'", PhysBuildVersion);
            wh.WriteLine("Running CPDev compilation sign: '{0}'", BuildDateTime);
            wh.WriteLine("ST Compiler version: '{0}.{1}.{2}.{3}'", (STComp05.STParser.CompilerVersion >> 24) & 0xFF, (STComp05.STParser.CompilerVersion >> 16) & 0xFF, (STComp05.STParser.CompilerVersion >> 8) & 0xFF, (STComp05.STParser.CompilerVersion >> 0) & 0xFF);

            wh.WriteLine("--------- Current 'CPDev.Properties.Settings' configuration settings -------------");
            foreach (System.Reflection.PropertyInfo pis in Visu_Props_PropertyInfos)
            {
                object settingValue = null;
                try
                {
                    // Properties whose getter throws are skipped silently. Properties that return
                    // null are skipped too, because the finally block prints only non-null values.
                    settingValue = Visu_props_Type.InvokeMember(pis.Name, System.Reflection.BindingFlags.GetProperty, null, Visu_Props, null);
                }
                catch (Exception)
                {
                    // tu prave preskakujem tie nezname nastavenia
                }
                finally
                {
                    if (settingValue != null)
                        wh.WriteLine("Setting name: '{0}'; Setting type: '{1}'; Setting value: '{2}'", pis.Name, pis.PropertyType.Name, settingValue);
                }
            }

            wh.WriteLine("--------- Current 'CPDev.SADlg.ConfigManager.DefaultUsr' settings -------------");
            if (ConfigManager.ConfigManager.CheckInitedDefaultUsr())
            {
                wh.WriteLine("'SADlg.ConfigManager.fCfgUsrInstance' inited {0} time(s).", ConfigManager.ConfigManager.DefaultUsr.GetInitedCount());
                foreach (String key in ConfigManager.ConfigManager.DefaultUsr.EnumConfigKeyNames())
                {
                    wh.WriteLine("Key setting name: '{0}'; Key setting type: 'SADlg.ConfigManager.User'; Setting value: '{1}'", key,
                        ConfigManager.ConfigManager.DefaultUsr.ReadConfigString(key, string.Empty));
                }
            }
            else
            {
                wh.WriteLine("No 'SADlg.ConfigManager.fCfgUsrInstance' inited.");
            }


            wh.WriteLine("--------- ROM Table -------------");
            if (ConfigManager.ConfigManager.CheckInitedDefaultROM())
            {
                wh.WriteLine("'SADlg.ConfigManager.fCfgROMInstance' inited {0} time(s).", ConfigManager.ConfigManager.ROM.GetInitedCount());
                foreach (String key in ConfigManager.ConfigManager.ROM.EnumConfigKeyNames())
                {
                    wh.WriteLine("ROM key name: '{0}'; ROM key type: 'SADlg.ROM'; ROM key value: '{1}'", key, ConfigManager.ConfigManager.ROM.ReadConfigString(key, string.Empty));
                }
            }
            else
            {
                wh.WriteLine("No 'SADlg.ConfigManager.fCfgROMInstance' inited.");
            }

            wh.WriteLine("--------------- System Information --------------");
            // The LCID prints as four hex digits, e.g. 0x0409.
            wh.WriteLine("Thread culture: dn={0}; en={1}; ui=0x{2:X04};",
                System.Threading.Thread.CurrentThread.CurrentCulture.DisplayName, System.Threading.Thread.CurrentThread.CurrentCulture.EnglishName,
                System.Threading.Thread.CurrentThread.CurrentCulture.LCID);
            wh.WriteLine("----------- End of Dump configuration -----------");

        }

        /// <summary>
        /// ExceptionObject need not be an Exception. In that case the cast yields null, and
        /// DumpException writes its null placeholder lines.
        /// </summary>
        private static void MyAllExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = args.ExceptionObject as Exception;
            DateTime now = DateTime.Now;
            StreamWriter fswr = (new System.IO.StreamWriter(Path.ChangeExtension(Application.ExecutablePath,
                string.Format("{0:D04}{1:D02}{2:D02}_{3:D02}{4:D02}{5:D02}.dump.txt",
                now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second)), true, Encoding.Default));
            fswr.WriteLine("AppDomain.CurrentDomain.CPDevAllExceptionHanlder -- dump @ {0} {1}", now.ToLongDateString(), now.ToLongTimeString());
            fswr.WriteLine("----------------------------------------------------------------");
            DumpException(fswr, e);
            DumpConfiguration(fswr);
            fswr.Flush();
            fswr.Close();
        }
        
        /// <summary>
        /// Writes the same dump format as the two event handlers under its own header, for callers
        /// elsewhere in the assembly that pass an exception directly.
        /// </summary>
        internal static void WndProcExcetpionHandler(Exception e)
        {
            DateTime now = DateTime.Now;
            StreamWriter fswr = (new System.IO.StreamWriter(Path.ChangeExtension(Application.ExecutablePath,
                string.Format("{0:D04}{1:D02}{2:D02}_{3:D02}{4:D02}{5:D02}.dump.txt",
                now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second)), true, Encoding.Default));
            fswr.WriteLine("CPDev.Program.WndProcExcetpionHandler -- dump @ {0} {1}", now.ToLongDateString(), now.ToLongTimeString());
            fswr.WriteLine("----------------------------------------------------------------");
            DumpException(fswr, e);
            DumpConfiguration(fswr);
            fswr.Flush();
            fswr.Close();
        }

        /// <summary>
        /// Recurses into InnerException, so a chain of n exceptions gives n nested blocks, each
        /// closed by its own end marker. A null exception prints placeholders and no inner section.
        /// </summary>
        internal static void DumpException(System.IO.TextWriter fswr, Exception e_Exception)
        {
            fswr.WriteLine("Handled Exception: {0}", e_Exception == null ? "null" : e_Exception.GetType().FullName);
            fswr.WriteLine("Handled Message: {0}", e_Exception == null ? "exception - null" : e_Exception.Message);
            fswr.WriteLine("Handled Source: {0}", e_Exception == null ? "excetpion - null" : e_Exception.Source);
            fswr.WriteLine("Stack trace: {0}", e_Exception == null ? "exeption - null" : e_Exception.StackTrace == null ? "stacktrace - null" : e_Exception.StackTrace);
            fswr.WriteLine("<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-");
            if (e_Exception != null) {
                if (e_Exception.InnerException == null)
                {
                    fswr.WriteLine("Inner exception: null");
                }
                else
                {
                    fswr.WriteLine("Inner excption dump: ->->->->->->->->->->->->->->->->->");
                    DumpException(fswr, e_Exception.InnerException);
                    fswr.WriteLine("Inner excption dump: <-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-<-");
                }
            }
            fswr.WriteLine("<-<-<-<-<-<-<-<-<-<End of exception dump<-<-<-<-<-<-<-<-<-<-<-<-");
        }

        static readonly string PathDelimiter = new string(Path.DirectorySeparatorChar, 1);

        /// <summary>
        /// Adds a separator only when Directory lacks a trailing one, so "C:\d" and "C:\d\" with
        /// "a.txt" both give "C:\d\a.txt". An empty Directory gives "\a.txt", and a null Directory
        /// throws at EndsWith.
        /// </summary>
        public static string MakeFileName(string Directory, string FileName)
        {
            StringBuilder sb = new StringBuilder(Directory);

            if (!Directory.EndsWith(PathDelimiter))
                sb.Append(Path.DirectorySeparatorChar);

            sb.Append(FileName);
            return sb.ToString();
        }

        /// <summary>
        /// The sign is reversed from IComparer: -1 means s1 is higher and 1 means s2 is higher. For
        /// example, "2.5.0" against "2.10" gives 1 because 5 &lt; 10. Missing or non-numeric parts
        /// count as 0, so "1.2" equals "1.2.0" and "1..2" equals "1.2". A null argument throws.
        /// </summary>
        public static int CompareVersions(string s1, string s2)
        {
            string[] toks1 = s1.Trim().Split('.');
            string[] toks2 = s2.Trim().Split('.');

            int retVal = 0;
            int i = 0; int j = 0;

            // skipping zero length tokens
            while (retVal == 0 && ((i < toks1.Length) || (j < toks2.Length)))
            {
                // An empty token advances only its own side, then the loop restarts, so the two
                // lists realign on their non-empty tokens.
                if (i < toks1.Length && (toks1[i] == null || toks1[i].Length == 0)) { i += 1; continue; }
                if (j < toks2.Length && (toks2[j] == null || toks2[j].Length == 0)) { j += 1; continue; }

                int v1;
                if (i >= toks1.Length || !int.TryParse(toks1[i], out v1)) v1 = 0;
                int v2;
                if (j >= toks2.Length || !int.TryParse(toks2[j], out v2)) v2 = 0;

                if (v1 > v2) retVal = -1;
                else if (v2 > v1) retVal = 1;
                else retVal = 0;

                i++;
                j++;
            }

            return retVal;
        }
        /// <summary>
        /// A single hidden WebBrowser is created on first use. PrinterFile stays non-null from the
        /// start of a print job until the completion handler clears it, and that is what
        /// BusyPrinting tests.
        /// </summary>
        static System.Windows.Forms.WebBrowser PrinterBrowser = null;
        static String PrinterFile = null;
        static bool ShowSelectPrinterDialog = false; // showing select printer dialog is true
        /// <summary>
        /// Runs when the browser finishes loading the file. It shows the print dialog or prints
        /// directly, then deletes the file and clears PrinterFile so a new job can start. The
        /// caller's file is always deleted.
        /// </summary>
        private static void PrintingDocumentHandler(Object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            if (ShowSelectPrinterDialog)
                ((System.Windows.Forms.WebBrowser)sender).ShowPrintDialog();
            else
                ((System.Windows.Forms.WebBrowser)sender).Print();

            System.IO.File.Delete(PrinterFile);
            PrinterFile = null;
        }

        public static bool PrintHTMLDocument(String FileName, bool ShowSelectPrnDialog)
        {
            if(PrinterBrowser == null)
            {
                PrinterBrowser = new System.Windows.Forms.WebBrowser();
                PrinterBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(PrintingDocumentHandler);
            }

            if (BusyPrinting())
                return false;

            PrinterFile = FileName;
            PrinterBrowser.Navigate("file://" + FileName.Replace(':', '|'));
            Program.ShowSelectPrinterDialog = ShowSelectPrnDialog;

            return true; // true means initiated printing : FALSE means Application busy for printing
        }

        public static bool BusyPrinting()        {            return !string.IsNullOrEmpty(PrinterFile);        }

        /// <summary>
        /// Waits 500 ms, then closes the splash synchronously on the UI thread, but only when
        /// called from a thread other than the form's own. A call on the UI thread closes nothing.
        /// </summary>
        public static void FinishLoading()
        {
            System.Threading.Thread.Sleep(500);
            if (MainForm.InvokeRequired)
                MainForm.Invoke(new EmptyNotifcation(MainForm.ClosSplashScreen));
            // tu sa zatvara splash screen the end of main thread executing
        }
    }
}
