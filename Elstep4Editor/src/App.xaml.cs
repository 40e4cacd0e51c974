/*
 * Starts the WPF application by reading the command-line arguments, setting up the program-wide
 * globals and loading the user options, then runs the base startup. Each step has its own try
 * block and its own log code. Only a failed initialisation is rethrown. Bad arguments or
 * unreadable options are logged and startup carries on. UserOptions.Load has to follow Initialize,
 * which receives a new UserOptions instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Elstep_4_Editor.ProgramFrame;
using PELBEZA.ProgramFrame.DN4;

namespace Elstep_4_Editor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        #region Properties
        /// <summary>
        /// List of the Program args
        /// </summary>
        public static String[] CommandLineArgs { get; private set; }
        #endregion

        #region Construction
        public App()
        {
            // Keeps CommandLineArgs non-null before OnStartup runs, and it remains the value when
            // parsing the arguments fails.
            CommandLineArgs = new String[0];
        }
        #endregion

        #region Function
        /// <summary>
        /// Task of the start up
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Get arguments
            try
            {
                CommandLineArgs = Helper.ParseStartupArgs(e);
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Appl-01", "Fehler beim verarbeiten der Programmzeilen Argumente.", ex);
            }

            try
            {
                // A failure here is rethrown below, so startup ends rather than continuing without
                // the globals being set up.
                ProgramGlobals.Initialize(new Elstep_4_Editor.ProgramFrame.UserOptions(), ProgramInfo.UserProgramOptionPath, ProgramInfo.LanguageDataPath, ProgramInfo.UserLogfilePath, ProgramInfo.AssemblyVersion, new Version(4, 0));
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Appl-02", "Fehler bei der Initialisierung  der Pfade.", ex);
                throw;
            }

            try
            {
                ProgramGlobals.UserOptions.Load();
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Appl-03", "Fehler beim laden der Einstellungen.", ex);
            }

            // Called last so that Startup event handlers see the parsed arguments and the loaded
            // options.
            base.OnStartup(e);
        }
        #endregion
    }
}
