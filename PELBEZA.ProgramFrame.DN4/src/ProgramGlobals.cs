/*
 * Holds application-wide services as static members and sets them up from the paths and versions
 * given to Initialize. Initialize configures the shared log, creates fresh document and
 * data-source registries, then loads the user options file or writes it when absent, retrying once
 * after restoring defaults if that fails, and finally points the language manager at its data file
 * and the selected language. LocalUserOptions stores its settings with DataContractSerializer, and
 * its parameterless Save and Load use ProgramGlobals.UserProgramOptionPath, so that path must be
 * set before they are called.
 */
using System;
using PELBEZA.ProgramFrame.DN4.Data;
using PELBEZA.ProgramFrame.DN4.DocumentContent;
using PELBEZA.ProgramFrame.DN4.UserMessages;
using PELBEZA.ProgramFrame.DN4.Actions;
namespace PELBEZA.ProgramFrame.DN4
{
    public static class ProgramGlobals
    {
        /// <summary>
        /// Field initializers create these objects, so they exist even before Initialize;
        /// DocumentManager and DataSources stay null until Initialize assigns them.
        /// </summary>
        public static readonly TLM.LanguageManager Translate = new TLM.LanguageManager();
        public static readonly UserMessageManager UserMessages = new UserMessageManager();
        public static readonly ActionManager ActionList = new ActionManager();
        public static readonly LOGFile LOG = new LOGFile();
        

        public static String UserProgramOptionPath { get; private set; }
        public static String LanguageDataPath { get; private set; }

        public static void Initialize(String UserProgramOptionPath, String LanguageDataPath, String LogPath, Version ProgramVersion,Version HardwareVersion)
        {
            Initialize(new LocalUserOptions(), UserProgramOptionPath,LanguageDataPath, LogPath,ProgramVersion, HardwareVersion);
        }

        public static void Initialize(LocalUserOptions UserOptions , String UserProgramOptionPath, String LanguageDataPath, String LogPath, Version ProgramVersion, Version HardwareVersion)
        {
            bool success = false;
            int i;
            Exception lastExp = null;

            LOG.Filename = LogPath;
            LOG.MaximumLogs = 500;
            LOG.SoftwareVersion = ProgramVersion;
            LOG.HardwareVersion = HardwareVersion;

            ProgramGlobals.UserOptions = UserOptions;
            // Assigned before the load loop because the parameterless UserOptions.Save and Load
            // read this property.
            ProgramGlobals.UserProgramOptionPath = UserProgramOptionPath;
            ProgramGlobals.LanguageDataPath = LanguageDataPath;
            // Each call to Initialize replaces both registries with empty ones, dropping earlier
            // registrations.
            DocumentManager = new DocumentContentManager();
            DataSources = new DataSourceManager();
            
            success = false;
            // Two attempts, with i running 2 then 1. If the first load or save throws, the old
            // file is moved aside and defaults are written, and the second attempt loads that
            // default file, or saves again if none could be written; if it fails too, the loop
            // ends with success false.
            for (i = 2; !success && i > 0; i--)
            {
                try
                {
                    if (!System.IO.File.Exists(UserProgramOptionPath))
                    {
                        UserOptions.Save();
                    }
                    else
                    {
                        UserOptions.Load();
                    }
                    success = true;
                }
                catch (Exception Exp)
                {
                    lastExp = Exp;
                    RestoreDefaultOptions(UserOptions, UserProgramOptionPath);
                }
            }

            if (!success)
            {
                throw new Exception("Es ist ein Fehler beim laden der Einstellungen aufgetreten",lastExp);
            }
            Translate.SourceFile = LanguageDataPath;
            // The language is set after the options are loaded, so it comes from the file when one
            // was read.
            Translate.SelectedCulture = UserOptions.SelectedLanguage;
        }

        /// <summary>
        /// Moves an existing options file aside instead of deleting it, resets the options to
        /// defaults and writes them to path. Every exception is swallowed, so Initialize's loop
        /// simply tries again.
        /// </summary>
        private static void RestoreDefaultOptions(LocalUserOptions UserOptions, String path)
        {
            try
            {
                if (System.IO.File.Exists(path))
                {
                    // For settings.xml the candidate names are settings.bak, then settings._1.bak,
                    // settings._2.bak and so on, because ChangeExtension puts a dot before an
                    // extension given without one.
                    String backupPath = System.IO.Path.ChangeExtension(path,".bak");
                    int i = 1;
                    while (System.IO.File.Exists(backupPath))
                    {
                        backupPath = System.IO.Path.ChangeExtension(path, String.Format("_{0}.bak", i));
                        i++;                    
                    }
                    System.IO.File.Move(path, backupPath);
                }
                UserOptions.RestoreDefault();
                UserOptions.Save(path);

                try
                {
                    LOG.Write("ProgramGlobals.RestoreDefaultOptions", "Es wurde nach einen Fehler die Standard Einstellungen wiederhergestellt.");
                }
                catch (Exception){}
            }
            catch (Exception){}
        }

        public static System.Version SoftwareVersion{ get; set; }
        public static LocalUserOptions UserOptions { get; private set; }
        public static DocumentContentManager DocumentManager { get; private set; }
        public static DataSourceManager DataSources { get; private set; }
    }

    /// <summary>
    /// Being Serializable, this type's fields are what DataContractSerializer writes and reads.
    /// </summary>
    [Serializable]
    public class LocalUserOptions 
    {
     #region Constructor................................................................... .............

        public LocalUserOptions()
        {
            this.RestoreDefault();
        }
     #endregion 

     #region Methods............................................................. ..........................

        public string Version{get;set;}
        public string SelectedLanguage { get; set; }
    
        public void Save(String path)
        {
            if(System.IO.File.Exists(path))                
                System.IO.File.Delete(path);
            using (System.IO.Stream stream = System.IO.File.Open(path, System.IO.FileMode.Create))
            {
                System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(this.GetType());
                serializer.WriteObject(stream, this);
                stream.Flush();
                stream.Close();
            }
        }

        public void Save()
        {
            this.Save(ProgramGlobals.UserProgramOptionPath);
        }

        public virtual void Load()
        {
            if (System.IO.File.Exists(ProgramGlobals.UserProgramOptionPath))
            {
                LocalUserOptions NeuOptionen = null;
                using (System.IO.FileStream fsstream = new System.IO.FileStream(ProgramGlobals.UserProgramOptionPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(this.GetType());
                    // The file must hold data of this instance's runtime type; the loaded object
                    // is only read from, and Assign copies its values in, so this instance stays
                    // the one referenced elsewhere.
                    NeuOptionen = (LocalUserOptions)serializer.ReadObject(fsstream);
                    fsstream.Close();
                }
                this.Assign(NeuOptionen);
            }
            else
            {
                // When the file is missing, the current values are saved, which creates it.
                this.Save();
            }
        }

        public virtual void Assign(LocalUserOptions other)
        {
            // Only SelectedLanguage is copied and Version keeps this instance's value; subclasses
            // with more settings copy them by overriding this.
            this.SelectedLanguage = other.SelectedLanguage;
        }

        public virtual void RestoreDefault() 
        {
            this.Version = "1.0";
            this.SelectedLanguage = "de-DE";
        } 

    #endregion 
    }
}
