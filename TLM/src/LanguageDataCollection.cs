/*
 * Keeps the rows of one language file in file order, together with its own culture and the other
 * cultures it lists. Translation keys are unique ignoring case: the constructor and
 * AddTranslationRow reject a repeated key, and every key lookup is a linear scan that compares
 * keys without case. The export methods turn the rows and cultures into case-insensitive
 * dictionaries or arrays, which LanguageManager uses after LanguageReader has built the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TLM.Data;

namespace TLM
{
    public class LanguageDataCollection : IEnumerable<LanguageDataRow>
    {
        /// <summary>
        /// Holds every row kind, so Count and the int indexer include comment and empty rows.
        /// </summary>
        private List<LanguageDataRow> p_Rows = new List<LanguageDataRow>();

        public LanguageDataCollection()
        {
            this.Culture = null;
            this.OtherCultures = new List<CultureItem>();
        }

        public LanguageDataCollection(CultureItem culture, CultureItem[] otherCultures, LanguageDataRow[] rows)
        {
            this.Culture = culture;
            this.OtherCultures = new List<CultureItem>(otherCultures);

            foreach (LanguageDataRow row in rows)
            {
                // Each translation row is checked against the rows added so far. For example, "Ok"
                // followed by "OK" makes the constructor throw an InvalidOperationException naming
                // the key.
                if (row is LanguageTranslationRow && ContrainsKey(((LanguageTranslationRow)row).Key))
                {
                    throw new InvalidOperationException(
                        string.Format("Die übergebenen Daten sind unzulässig.\r\nDer Schlüssel \"{0}\" befindet sich mehrfach in den Daten.", 
                            ((LanguageTranslationRow)row).Key));
                }

                this.p_Rows.Add(row);
            }
        }

        public int Count
        {
            get { return this.p_Rows.Count; }
        }

        public LanguageDataRow this[string key]
        {
            get
            {
                // Returns the first translation row whose key matches ignoring case, or null if
                // none does; the cost grows with the number of rows.
                foreach (LanguageDataRow row in this.p_Rows)
                {
                    if (row is LanguageTranslationRow && 
                        string.Compare(((LanguageTranslationRow)row).Key, key, true) == 0)
                    {
                        return row;
                    }
                }
                return null;
            }
        }

        public LanguageDataRow this[int index]
        {
            get { return p_Rows[index]; }
        }

        public CultureItem Culture { get; set; }

        public List<CultureItem> OtherCultures { get; private set; }

        /// <summary>
        /// Relies on the string indexer returning null for an unknown key.
        /// </summary>
        public bool ContrainsKey(string key)
        {
            return !(this[key] == null);
        }

        public void AddTranslationRow(string key, string text)
        {
            if (ContrainsKey(key))
            {
                throw new InvalidOperationException(
                    string.Format("In der Übersetzungsmenge besteht bereits der Schlüssel \"{0}\".", key));
            }

            // Appended at the end, after any comment and empty rows already present.
            this.p_Rows.Add(new LanguageTranslationRow(key, text));
        }

        public void AddCommentRow(string comment)
        {
            this.p_Rows.Add(new LanguageCommentRow(comment));
        }

        public void AddEmptyRow()
        {
            this.p_Rows.Add(new LanguageEmptyRow());
        }

        /// <summary>
        /// No row type overrides Equals, so this removes only the given instance, not another row
        /// with the same content.
        /// </summary>
        public bool Remove(LanguageDataRow row)
        {
            return this.p_Rows.Remove(row);
        }

        public bool Remove(string key)
        {
            foreach (LanguageDataRow row in this.p_Rows)
            {
                if (row is LanguageTranslationRow &&
                    string.Compare(((LanguageTranslationRow)row).Key, key, true) == 0)
                {
                    // Returning right after removing means the enumerator is never advanced over
                    // the changed list, which would throw. Keys are unique, so only one row can
                    // match.
                    this.p_Rows.Remove(row);
                    return true;
                }
            }

            return false;
        }

        public void Clear()
        {
            this.p_Rows.Clear();
        }

        public LanguageDataRow[] ToArray()
        {
            return p_Rows.ToArray();
        }

        public LanguageTranslationRow[] ToTranslationRowArray()
        {
            List<LanguageTranslationRow> rows = new List<LanguageTranslationRow>();
            foreach (LanguageDataRow row in this.p_Rows)
            {
                if (row is LanguageTranslationRow)
                {
                    rows.Add(row as LanguageTranslationRow);
                }
            }
            return rows.ToArray();
        }

        public Dictionary<string, string> ToLanguageDictionary()
        {
            // Case-insensitive like the key lookups, so "ok" finds "Ok"; the uniqueness check on
            // keys keeps Add from meeting a repeated key.
            Dictionary<string, string> results = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            LanguageTranslationRow[] rows = this.ToTranslationRowArray();

            foreach (LanguageTranslationRow row in rows)
            {
                results.Add(row.Key, row.Text);
            }

            return results;
        }

        public Dictionary<string, string> ToCultureDictionary()
        {
            // OtherCultures is a public list with no duplicate check, so two entries whose ISO
            // codes differ only in case, e.g. "de" and "DE", make Add throw ArgumentException.
            Dictionary<string, string> results = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            for (int i = 0; i < this.OtherCultures.Count; i++)
            {
                results.Add(this.OtherCultures[i].ISO, this.OtherCultures[i].Name);
            }

            return results;
        }

        /// <summary>
        /// Returns the codes in list order, duplicates included.
        /// </summary>
        public string[] ToISOArray()
        {
            string[] isos = new string[this.OtherCultures.Count];
            for (int i = 0; i < isos.Length; i++)
            {
                isos[i] = this.OtherCultures[i].ISO;
            }
            return isos;
        }

        #region IEnumerable<LanguageDataRow> Members

        /// <summary>
        /// Enumerates the live list, so adding or removing rows during a foreach makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator<LanguageDataRow> GetEnumerator()
        {
            return this.p_Rows.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.p_Rows.GetEnumerator();
        }

        #endregion
    }
}
