/*
 * Serves translated text for the selected language of one archive. SourceFile names the archive
 * and SelectedCulture names the language; setting either one reloads the text and culture
 * dictionaries through LanguageReader. Set SourceFile first, because choosing a culture while no
 * file is set makes the reload throw NoLanguageDefine. The PropertyChanged and CultureChanged
 * events are raised only when SelectedCulture changes successfully.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TLM.Data;

namespace TLM
{
    public class LanguageManager : INotifyPropertyChanged
    {
        private string p_SourceFile = string.Empty;
        private string p_SelectedCulture = string.Empty;
        
        public LanguageManager()
        {
            this.LanguageDictionary = null;
            this.CultureDictionary = null;
        }

        /// <summary>
        /// Returns the key itself when no file is set. Otherwise a missing key throws
        /// KeyNotFoundException, and with no culture selected the dictionary is null, so the lookup
        /// throws.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(this.SourceFile))
                {
                    return key;
                }

                return this.LanguageDictionary[key];
            }
        }

        /// <summary>
        /// Falls back to defaultText when no file is set, no culture is loaded or the key is
        /// missing.
        /// </summary>
        public string this[string key, string defaultText]
        {
            get
            {
                if (string.IsNullOrEmpty(SourceFile))
                {
                    return defaultText;
                }

                string text;
                if (this.LanguageDictionary != null && this.LanguageDictionary.TryGetValue(key, out text))
                {
                    return text;
                }
                return defaultText;
            }
        }

        public string SelectedCulture
        {
            get { return this.p_SelectedCulture; }
            // The value is stored and the data reloaded before the check. So an unknown code
            // throws ArgumentException with the new value already selected and no change event
            // raised. The check uses the culture list read from that language's own file.
            set
            {
                if (value == this.p_SelectedCulture)
                {
                    return;
                }

                this.p_SelectedCulture = value;
                this.ReloadCulture();

                if (value != string.Empty && !this.SupportISO(value))
                {
                    throw new ArgumentException(string.Format("Es ist keine Sprache mit der Kennzeichnung {0} verfügbar.",value));
                }
                this.OnCultureChanged();
            }
        }

        public Dictionary<string, string> LanguageDictionary { get; private set; }

        public Dictionary<string, string> CultureDictionary { get; private set; }

        public string SourceFile 
        {
            get { return this.p_SourceFile; }
            // Trims the value, so null throws at Trim. The reload raises no change events.
            set 
            {
                this.p_SourceFile = value.Trim();
                this.ReloadCulture();
            }
        }

        public event EventHandler CultureChanged;

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Case-insensitive because CultureDictionary is built with OrdinalIgnoreCase; returns
        /// false before any culture is loaded.
        /// </summary>
        public bool SupportISO(string iso)
        {
            if (this.CultureDictionary == null)
            {
                return false;
            }
            return this.CultureDictionary.ContainsKey(iso);
        }

        public string[] GetISOItems()
        {
            if (this.CultureDictionary == null)
            {
                return new string[0];
            }
            string[] isos = new string[this.CultureDictionary.Keys.Count];
            this.CultureDictionary.Keys.CopyTo(isos, 0);
            return isos;
        }

        #region Internal interface

        /// <summary>
        /// Runs DataFileValidation first. An empty culture clears both dictionaries; otherwise the
        /// archive is opened, read for that culture and closed again by the using block.
        /// </summary>
        protected virtual void ReloadCulture()
        {
            this.DataFileValidation();

            if (string.IsNullOrEmpty(this.SelectedCulture))
            {
                this.LanguageDictionary = null;
                this.CultureDictionary = null;
                return;
            }

            using (LanguageReader reader = new LanguageReader(this.p_SourceFile))
            {
                LanguageDataCollection cultureData = reader.Read(this.SelectedCulture);
                this.LanguageDictionary = cultureData.ToLanguageDictionary();
                this.CultureDictionary = cultureData.ToCultureDictionary();
                reader.Close();
            }
        }

        private void OnPropertyChanged(string propName)
        {
            var eh = PropertyChanged;
            if (eh != null) eh(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Raises SelectedCulture, then CultureChanged, then "Item[]" (the property name data
        /// binding watches for indexer values, so bound texts refresh), and LanguageDictionary
        /// last.
        /// </summary>
        protected virtual void OnCultureChanged()
        {
            this.OnPropertyChanged("SelectedCulture");
            if (CultureChanged != null)
            {
                CultureChanged(this, EventArgs.Empty);
            }
            this.OnPropertyChanged("Item[]");
            this.OnPropertyChanged("LanguageDictionary");
        }

        /// <summary>
        /// Overridable hook called at the start of every reload; an exception thrown here stops the
        /// reload before any dictionary changes.
        /// </summary>
        protected virtual void DataFileValidation()
        {
        }

        #endregion
    }
}
