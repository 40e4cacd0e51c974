    /*
     * Read-only dictionary data source holding the channel templates, published under
     * DataSourceName and keyed by consecutive integers from zero. Load fills it from the user
     * configuration INI file. It picks the section by the selected UI culture and parses every
     * non-empty value into a ChannelTemplateItem, so lookups find nothing until Load has run.
     * GetItem turns bad keys into null, while GetValue and GetChannelTemplateItem expect the key
     * to exist.
     */
    using PELBEZA.ProgramFrame.DN4;
    using System;
    using System.Collections.Generic;
    using PELBEZA.ProgramFrame.DN4.Data;

    namespace Elstep_4_Editor.DataSources
    {
        public class ChannelTemplateCollection : IReadOnlyDictionaryDataSource
        {
            public const string DataSourceName = "KFF";
            private const string Channel_Section_DE = "KanalD";
            private const string Channel_Section_EN = "KanalE";
            private const string Channel_Section_FR = "KanalF";
            /// <summary>
            /// Keyed by load order, not by the INI key names, so after a Load the keys are exactly
            /// 0..Count-1.
            /// </summary>
            Dictionary<int, ChannelTemplateItem> pItems = new Dictionary<int, ChannelTemplateItem>();

            /// <summary>
            /// Konstruktor
            /// </summary>
            public ChannelTemplateCollection()
            {
            }


            public string SourceName
            {
                get
                {
                    return DataSourceName;
                }
            }


            public int Count
            {
                get 
                {
                    return this.pItems.Count;
                }
            }

            public object[] Keys
            {
                get 
                {
                    // Copies the keys, boxed as int, in the dictionary's enumeration order;
                    // callers pass them back unchanged to GetValue or ContainsKey, which cast them
                    // to int.
                    object[] retVal = new object[this.pItems.Count];
                    int i = 0;
                    foreach (int key in this.pItems.Keys)
                    {
                        retVal[i] = key;
                        i++;
                    }
                    return retVal;
                }
            }

            /// <summary>
            /// Zugriff auf Item
            /// </summary>
            public object GetItem(params object[] Keys)
            {
                // Only the first key is used; a missing entry, a key that is not an int or an
                // empty key array all end in null instead of an exception.
                try
                {
                    return this.pItems[(int)Keys[0]];
                }
                catch (Exception)
                {
                    return null;
                }
            }

            public ChannelTemplateItem GetChannelTemplateItem(int Key)
            {
                // Throws KeyNotFoundException for a key outside 0..Count-1.
                return this.pItems[(int)Key];
            }

            public void Load()
            {
                // The path comes from ProgramInfo.UserConfigureIniFile inside the user's documents
                // folder, so each user loads their own templates.
                IniFile ini = new IniFile(ProgramInfo.UserConfigureIniFile);

                string section = string.Empty;

                // Eintragsliste löschen
                this.pItems.Clear();

                // Sprache prüfen.
                if (string.Compare(ProgramGlobals.Translate.SelectedCulture, "de-DE", true) == 0)
                {
                    // Only de-DE, en-US and fr-FR select a section, compared case-insensitively;
                    // for any other culture section keeps the value it was initialised with.
                    section = Channel_Section_DE;
                }
                else if(string.Compare(ProgramGlobals.Translate.SelectedCulture, "en-US", true) == 0)
                {
                    section = Channel_Section_EN;
                }
                else if (string.Compare(ProgramGlobals.Translate.SelectedCulture, "fr-FR", true) == 0)
                {
                    section = Channel_Section_FR;
                }

                {
                    // GetKeys returns the key names of the chosen section; each value is then read
                    // and parsed in that order.
                    string[] sk_lines = ini.GetKeys(section, 10000);
                    int line = 0;

                    foreach(string key in sk_lines)
                    {
                        string itemLine = ini.Read(section, key, string.Empty);
                        // Blank values are skipped without using up an index: with K1 empty and K2
                        // = "M;(0/9/1)", the K2 template becomes item 0.
                        if (!string.IsNullOrEmpty(itemLine))
                        {
                            ChannelTemplateItem item = new ChannelTemplateItem(itemLine);
                            this.pItems.Add(line, item);
                            line++;
                        }
                    
                    }
                }
            }

            public object GetValue(object key)
            {
                // Unlike GetItem, a missing key throws KeyNotFoundException here and a key of
                // another type throws InvalidCastException.
                return this.pItems[(int)key];
            }

            public bool ContainsKey(object key)
            {
                // The key is cast to int, so a key of any other type throws instead of returning
                // false.
                return this.pItems.ContainsKey((int)key);
            }
        }
    }
