    /*
     * Static source of assembly metadata and of the file and folder paths the program uses.
     * Assembly attributes are read by reflection on every access. Per-user and all-users data
     * folders are built from the special folders, a fixed company folder name, the assembly title
     * and the major and minor version. They are cached in static fields and created on first read.
     * Option, log, INI, language and help paths are combined from these folders, from the user's
     * documents folder or from the executable's directory. Only the data folder getters create
     * directories; no getter creates a file.
     */
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.IO;

    namespace Elstep_4_Editor
    {
        internal static class ProgramInfo
        {
            /// <summary>
            /// Used as the folder name under both the per-user and the all-users application data
            /// roots.
            /// </summary>
            public const string CompanyName = "SyteRix";

            /// <summary>
            /// Falls back to the file name of the assembly's CodeBase without extension; a CodeBase
            /// ending in Editor.exe gives Editor. The title is part of the data and documents
            /// folder paths below, so a changed title points to other folders.
            /// </summary>
            public static string AssemblyTitle
            {
                get
                {
                    // Get all Title attributes on this assembly
                    object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                    // If there is at least one Title attribute
                    if (attributes.Length > 0)
                    {
                        // Select the first one
                        AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                        // If it is not an empty string, return it
                        if (titleAttribute.Title != "")
                            return titleAttribute.Title;
                    }
                    // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                    return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
                }
            }

            public static Version AssemblyVersion
            {
                get
                {
                    return Assembly.GetExecutingAssembly().GetName().Version;
                }
            }

            public static string AssemblyDescription
            {
                get
                {
                    object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                    if (attributes.Length == 0)
                        return "";
                    return ((AssemblyDescriptionAttribute)attributes[0]).Description;
                }
            }

            public static string AssemblyProduct
            {
                get
                {
                    object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                    if (attributes.Length == 0)
                        return "";
                    return ((AssemblyProductAttribute)attributes[0]).Product;
                }
            }

            public static string AssemblyCopyright
            {
                get
                {
                    object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                    if (attributes.Length == 0)
                        return "";
                    return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
                }
            }

            public static string AssemblyCompany
            {
                get
                {
                    object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (attributes.Length == 0)
                        return "";
                    return ((AssemblyCompanyAttribute)attributes[0]).Company;
                }
            }

            /// <summary>
            /// ApplicationData-Ordner des Users
            /// </summary>
            public static string UserAppDataRootDir
            {
                get
                {
                    // The field starts empty and is filled on the first read; later reads return
                    // the cached path without checking that the folder still exists.
                    if (v_UserAppDataRootDir == string.Empty)
                    {
                        v_UserAppDataRootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyName);
                        // Directory.CreateDirectory also creates missing parent folders.
                        if (!Directory.Exists(v_UserAppDataRootDir))
                            Directory.CreateDirectory(v_UserAppDataRootDir);
                    }
                    return v_UserAppDataRootDir;
                }
            }

            /// <summary>
            /// ApplicationData-Ordner des Users für Version
            /// </summary>
            public static string UserAppDataDir
            {
                get
                {
                    if (v_UserAppDataDir == string.Empty)
                    {
                        // Built with backslash separators as root\Title\Version Major.Minor;
                        // reading this property also creates the per-user root folder.
                        v_UserAppDataDir = UserAppDataRootDir + @"\" + AssemblyTitle + string.Format(@"\Version {0}.{1}", ProgramInfo.AssemblyVersion.Major, ProgramInfo.AssemblyVersion.Minor);
                        if (!Directory.Exists(v_UserAppDataDir))
                            Directory.CreateDirectory(v_UserAppDataDir);
                    }
                    return v_UserAppDataDir;
                }
            }




            /// <summary>
            /// Pfad zur Datei für User-Optionen
            /// </summary>
            public static string UserProgramOptionPath
            {
                get
                {
                    // Reading this path creates the versioned folder through UserAppDataDir, but
                    // not the file.
                    return Path.Combine(UserAppDataDir, "Einstellungen.dat");
                }
            }

            /// <summary>
            /// Pfad zur Loggdatei.
            /// </summary>
            public static string UserLogfilePath
            {
                get
                {
                    // The log file shares the versioned per-user folder with the options file.
                    return Path.Combine(UserAppDataDir, "LOG.txt");
                }
            }




            public static string UserMyDocumentsDir
            {
                get
                {
                    // SpecialFolder.Personal is the user's documents folder.
                    return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
            }

            public static string DefaultUserFilesDir
            {
                // This folder is not created here; code that writes into it must make sure it
                // exists.
                get { return Path.Combine(UserMyDocumentsDir, AssemblyTitle); }
            }

            /// <summary>
            /// Pfad zur INI-Datei für Dateiprogrammspezifische Einstellungen
            /// </summary>
            public static string UserConfigureIniFile
            {
                get
                {
                    // ChannelTemplateCollection.Load reads its channel template sections from this
                    // file.
                    return Path.Combine(ProgramInfo.DefaultUserFilesDir, "EL4.ini");
                }
            }


            /// <summary>
            /// AppData-Root-Ordner für alle User
            /// </summary>
            public static string AllUsersAppDataRootDir
            {
                get
                {
                    // Same caching and creation as the per-user root, but under the machine-wide
                    // application data folder shared by all accounts.
                    if (v_AllUsersAppDataRootDir == string.Empty)
                    {
                        v_AllUsersAppDataRootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName);
                        if (!Directory.Exists(v_AllUsersAppDataRootDir))
                            Directory.CreateDirectory(v_AllUsersAppDataRootDir);
                    }
                    return v_AllUsersAppDataRootDir;
                }
            }

            /// <summary>
            /// AppData-Ordner für alle User für diese Version
            /// </summary>
            public static string AllUsersAppDataDir
            {
                get
                {
                    if (v_AllUsersAppDataDir == string.Empty)
                    {
                        // Same layout as UserAppDataDir under the all-users root, so both option
                        // files are named Einstellungen.dat and differ only by folder.
                        v_AllUsersAppDataDir = AllUsersAppDataRootDir + @"\" + AssemblyTitle + string.Format(@"\Version {0}.{1}", ProgramInfo.AssemblyVersion.Major, ProgramInfo.AssemblyVersion.Minor);
                        if (!Directory.Exists(v_AllUsersAppDataDir))
                            Directory.CreateDirectory(v_AllUsersAppDataDir);
                    }
                    return v_AllUsersAppDataDir;
                }
            }


            /// <summary>
            /// Pfad zur Datei für Programm-Optionen
            /// </summary>
            public static string AllUsersProgramOptionPath
            {
                get
                {
                    return Path.Combine(AllUsersAppDataDir, "Einstellungen.dat");
                }
            }




            public static string StartupPath
            {
                get
                {
                    // The directory of the running process's main module; the language, default
                    // INI and help files are looked up next to the executable.
                    return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                }
            }

            /// <summary>
            /// Dateipath zur LanguageDatei
            /// </summary>
            public static string LanguageDataPath
            {
                get
                {
                    return Path.Combine(ProgramInfo.StartupPath, "Languages.lng");
                }
            }

            /// <summary>
            /// Pfad zur INI-Datei für Dateiprogrammspezifische Einstellungen
            /// </summary>
            public static string DefaultConfigureIniFile
            {
                get
                {
                    // This default INI sits next to the executable, while the per-user EL4.ini
                    // lives in the documents folder.
                    return Path.Combine(ProgramInfo.StartupPath, "StandardEL4.ini");
                }
            }


            public static string Help_DE
            {
                get
                {
                    return Path.Combine(ProgramInfo.StartupPath, "help1_d.HLP");
                }
            }


            // Variablen
            private static string v_UserAppDataDir = string.Empty;
            private static string v_UserAppDataRootDir = string.Empty;

            private static string v_AllUsersAppDataDir = string.Empty;
            private static string v_AllUsersAppDataRootDir = string.Empty;
        }
    }
