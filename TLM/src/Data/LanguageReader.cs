/*
 * Reads a language archive: an OPC package opened read-only through System.IO.Packaging, in which
 * each language is a text part named "/<iso>.txt" and "/Settings.dat" holds the settings. The
 * constructor opens the archive at once. ReadCultureISO and Read need it open, throw NotOpened
 * otherwise, and hand each part's stream to LanguageFileReader. Close, Dispose and the finalizer
 * release the package, and a closed reader can be reopened with Open because the file name is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Packaging;

namespace TLM.Data
{
    public class LanguageReader : IDisposable
    {
        private bool disposed = false;
        /// <summary>
        /// Null whenever the archive is closed; IsOpen and the NotOpened checks rely on that.
        /// </summary>
        private Package p_SourcePackage;
        private string p_Filename = string.Empty;

        public LanguageReader(string fileName)
        {
            this.p_Filename = fileName;
            this.Open();
        }

        ~LanguageReader()
        {
            this.Dispose();
        }

        public bool IsOpen
        {
            get { return !(this.p_SourcePackage == null); }
        }

        /// <summary>
        /// Checks run in this order: already open gives NotClosed, no file name gives
        /// NoLanguageDefine, a missing file gives LanguageFileLose, and a failed open gives
        /// ErrorOpen. The last two carry only the file name, not the path.
        /// </summary>
        public void Open()
        {
            if (this.IsOpen)
            {
                throw new LanguageException(LanguageException.ErrorKind.NotClosed);
            }

            if(string.IsNullOrEmpty(this.p_Filename))
            {
                throw new LanguageException(LanguageException.ErrorKind.NoLanguageDefine);
            }

            if (!File.Exists(this.p_Filename))
            {
                throw new LanguageException(LanguageException.ErrorKind.LanguageFileLose, Path.GetFileName(this.p_Filename));
            }

            try
            {
                // Datei Archiv öffnen
                p_SourcePackage = Package.Open(this.p_Filename, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                this.Close();
                throw new LanguageException(LanguageException.ErrorKind.ErrorOpen, Path.GetFileName(this.p_Filename), ex);
            }
        }

        public void Close()
        {
            if (this.p_SourcePackage != null)
            {
                this.p_SourcePackage.Close();
                this.p_SourcePackage = null;
            }            
        }

        /// <summary>
        /// Returns one entry per part, in package order; a part without an iso line gives an empty
        /// string.
        /// </summary>
        public string[] ReadCultureISO()
        {
            List<string> results = new List<string>();

            if (!this.IsOpen)
            {
                throw new LanguageException(LanguageException.ErrorKind.NotOpened);
            }

            PackagePartCollection partCol = p_SourcePackage.GetParts();
            foreach (PackagePart part in partCol)
            {
                StreamReader reader = new StreamReader(part.GetStream(FileMode.Open, FileAccess.Read));
                using (reader)
                {
                    LanguageFileReader fileReader = new LanguageFileReader(reader);
                    results.Add(fileReader.LanguageISO);
                    reader.Close();
                }
            }

            return results.ToArray();
        }

        /// <summary>
        /// Finds the part whose URI is "/" + iso + ".txt" ignoring case, so "de" finds "/DE.txt",
        /// and parses it without comments. Returns null when no part matches. Duplicate keys in
        /// that file throw InvalidOperationException from the LanguageDataCollection constructor.
        /// </summary>
        public LanguageDataCollection Read(string iso)
        {
            LanguageDataCollection results = null;

            if (!this.IsOpen)
            {
                throw new LanguageException(LanguageException.ErrorKind.NotOpened);
            }

            PackagePartCollection partCol = p_SourcePackage.GetParts();
            foreach (PackagePart part in partCol)
            {
                if (string.Compare(part.Uri.OriginalString, string.Format("/{0}.txt", iso), true) == 0)
                {
                    StreamReader reader = new StreamReader(part.GetStream(FileMode.Open, FileAccess.Read));
                    using (reader)
                    {
                        LanguageFileReader fileReader = new LanguageFileReader(reader);
                        CultureItem culture;
                        CultureItem[] otherCultures;
                        LanguageDataRow[] rows;
                        fileReader.ReadWithoutComments(out culture, out otherCultures, out rows);
                        results = new LanguageDataCollection(culture, otherCultures, rows);
                        reader.Close();
                    }

                    return results;
                }
            }
            return null;
        }

        /// <summary>
        /// Has no NotOpened check: any failure, such as a closed archive or a missing Settings.dat
        /// part, is caught and turned into a null result.
        /// </summary>
        public LanguageSettings ReadSettings()
        {
            try
            {
                LanguageSettings settings = new LanguageSettings();

                PackagePart part;

                Uri infoUri = new Uri("/Settings.dat", UriKind.Relative);
                part = this.p_SourcePackage.GetPart(infoUri);

                using (StreamReader reader = new StreamReader(part.GetStream(FileMode.Open, FileAccess.Read)))
                {
                    settings.FromContent(reader.ReadToEnd());
                    reader.Close();
                }

                return settings;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The disposed flag makes later calls do nothing, and SuppressFinalize keeps the finalizer
        /// from running after an explicit Dispose.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.Close();
                this.disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Lets subclasses reach the open package; it is null while the reader is closed.
        /// </summary>
        protected Package SourcePackage
        {
            get { return this.p_SourcePackage; }
        }
    }
}
