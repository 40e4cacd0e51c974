using System;
using System.Collections.Generic;
using System.Windows;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Data;

namespace Elstep_4_Editor.DataSources
{
    /// <summary>
    /// Read-only data source of G-function templates keyed by their GFunction number, loaded from
    /// the config section of the current culture.
    /// </summary>
    public class GFunctionTemplateCollection : IReadOnlyDictionaryDataSource
    {
        #region " Felder "

        /// <summary>
        /// Der Datenquellenname.
        /// </summary>
        public const string DataSourceName = "GFF";

        private const string G_Section_DE = "GFunktionenD";
        private const string G_Section_EN = "GFunktionenE";
        private const string G_Section_FR = "GFunktionenF";

        /// <summary>
        /// Keys are int; GetValue and ContainsKey unbox their argument to int, so a key of any
        /// other boxed type throws InvalidCastException (GetItem gives null).
        /// </summary>
        private Dictionary<int, GFunctionTemplateItem> pItems = new Dictionary<int, GFunctionTemplateItem>();

        #endregion " Felder "

        #region " Konstruktor "

        /// <summary>
        /// 
        /// </summary>
        public GFunctionTemplateCollection()
        {
        }

        #endregion " Konstruktor "

        #region " Properties "

        /// <summary>
        /// Gibt den Datenquellennamen der Datenquelle zurück.
        /// </summary>
        public string SourceName
        {
            get { return DataSourceName; }
        }

        /// <summary>
        /// Gibt die Anzahl der Datenelemente der Datenquelle zurück.
        /// </summary>
        public int Count
        {
            get { return this.pItems.Count; }
        }

        /// <summary>
        /// Gibt ein Objektarry mit den Schlüsseln der Datenelemente zurück.
        /// </summary>
        public object[] Keys
        {
            get
            {
                // Returns a fresh array each call; changing it does not touch the collection.
                object[] erg = new object[this.pItems.Count];

                int cnt = 0;

                foreach (int key in this.pItems.Keys)
                {
                    erg[cnt] = key;
                    cnt++;
                }

                return erg;
            }
        }

        #endregion " Properties "

        #region " Methoden "

        public object GetItem(params object[] Keys)
        {
            try
            {
                // Only the first key is used; a missing key gives null.
                return this.pItems[((int)Keys[0])];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gibt das Datenelement vom Typ GFunctionTemplateItem mit dem Schlüssel "Key" zurück.
        /// </summary>
        /// <param name="Key">Der Schlüssel, mit dem das Datenelement indiziert ist.</param>
        /// <returns>Das Datenelement als GFunctionTemplateItem.</returns>
        public GFunctionTemplateItem GetGFunctionFormatItem(int Key)
        {
            return this.pItems[Key];
        }

        /// <summary>
        /// 
        /// </summary>
        public void Load()
        {
            IniFile ini = new IniFile(ProgramInfo.UserConfigureIniFile);

            string section = string.Empty;

            //DataSourceItems löschen
            this.pItems.Clear();

            //Abschnitt nach Kultur setzen
            if (string.Compare(ProgramGlobals.Translate.SelectedCulture, "de-DE", true) == 0)
                section = GFunctionTemplateCollection.G_Section_DE;
            else if (string.Compare(ProgramGlobals.Translate.SelectedCulture, "en-US", true) == 0)
                section = GFunctionTemplateCollection.G_Section_EN;
            else if (string.Compare(ProgramGlobals.Translate.SelectedCulture, "fr-FR", true) == 0)
                section = GFunctionTemplateCollection.G_Section_FR;

            //Abschnitt lesen
            string[] keys = ini.GetKeys(section, 10000);

            string zeil;
            GFunctionTemplateItem item;
            foreach (string key in keys)
            {
                //Wert des Schlüssels lesen
                zeil = ini.Read(section, key, string.Empty);

                // Keys with an empty value are skipped.
                if (!string.IsNullOrEmpty(zeil))
                {
                    // The item parses the whole "key=value" line, so it sees the key as well.
                    item = new GFunctionTemplateItem(key + "=" + zeil);
                    // Add throws ArgumentException on a duplicate GFunction, ending the load with
                    // the items read so far kept.
                    this.pItems.Add(item.GFunction, item);
                }
            }
        }

        /// <summary>
        /// Gibt das Datenelement mit dem Object "key" zurück.
        /// </summary>
        /// <param name="key">Das Object das das Datenelement indiziert hat.</param>
        /// <returns>Das Datenelement in Objektform.</returns>
        public object GetValue(object key)
        {
            return this.pItems[((int)key)];
        }

        /// <summary>
        /// Bestimmt ob ein Datenelement unter dem Schlüssel key existiert.
        /// </summary>
        /// <param name="key">Der Schlüssel des Datenelementes.</param>
        /// <returns>True wen das Datenelement existiert ansonsten false.</returns>
        public bool ContainsKey(object key)
        {
            return this.pItems.ContainsKey(((int)key));
        }

        #endregion " Methoden "
    }
}
