/*
 * Parses one text language file from a StreamReader that the caller supplies. LanguageISO scans
 * only for the first "ISO = value" line. Read and ReadWithoutComments parse the whole file into
 * rows, gather "iso-XX = Name" lines as the other cultures, and pick the entry that matches the
 * file's own iso line as its culture. Every read rewinds a seekable stream first, so the calls can
 * be repeated on one reader. Read keeps blank and comment lines as rows, ReadWithoutComments drops
 * them, and translation values pass through CompileMakros before a row stores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace TLM.Data
{
    public class LanguageFileReader
    {
        /// <summary>
        /// The pattern is unanchored, so Regex.Match takes the first run of word characters
        /// followed by '='. On "iso-de = Deutsch" that run is "de", which is why Read tries the
        /// culture patterns before this one.
        /// </summary>
        private const string Regex_Pattern_KeyValue = @"(?<Key>\w+)\s*=\s*(?<Value>.*)\s*";
        /// <summary>
        /// Matches "iso-XX = Name" entries naming other available languages; spaces before '='
        /// are not part of ISO.
        /// </summary>
        private const string Regex_Pattern_CulturText = @"(iso-(?<ISO>.+?)?\s*)=\s*(?<Text>.*)\s*";
        /// <summary>
        /// Read ignores case and spaces before '=', as LanguageISO does.
        /// </summary>
        private const string Regex_Pattern_Cultur = @"^iso\s*=\s*(?<ISO>.*)\s*";

        /// <summary>
        /// Owned by the caller: nothing here closes or disposes it, and each read advances its
        /// position.
        /// </summary>
        private StreamReader textReader;

        public LanguageFileReader(StreamReader stream)
        {
            this.textReader = stream;
        }

        /// <summary>
        /// Expands the four placeholders into control characters, e.g. "a{HT}b{CRLF}c" becomes
        /// "a\tb\r\nc". "{CR}" and "{LF}" never match inside "{CRLF}", so the order of the
        /// replacements does not change the result.
        /// </summary>
        public static string CompileMakros(string text)
        {
            StringBuilder code = new StringBuilder(text);
            code.Replace("{CR}", "\r");
            code.Replace("{LF}", "\n");
            code.Replace("{HT}", "\t");
            code.Replace("{CRLF}", "\r\n");
            return code.ToString();
        }

        /// <summary>
        /// Returns the value of the first non-comment line whose key is "ISO" in any case, e.g.
        /// "Iso = de" gives "de", or an empty string if there is none. Reading stops at that line,
        /// leaving the stream positioned just after it.
        /// </summary>
        public string LanguageISO
        {
            get
            {
                string iso = string.Empty;
                bool isoFound = false;

                if (!this.IsOpen)
                {
                    // This check sits outside the try, so NotOpened is thrown as is rather than
                    // wrapped as InvalidFormat.
                    throw new LanguageException(LanguageException.ErrorKind.NotOpened);
                }

                try
                {
                    // A stream that cannot seek is read from its current position, so after an
                    // earlier read this may find nothing and return an empty string.
                    if (this.textReader.BaseStream.CanSeek) this.textReader.BaseStream.Seek(0, SeekOrigin.Begin);
                    
                    while (!this.textReader.EndOfStream && !isoFound) 
                    {
                        string line = this.textReader.ReadLine().Trim();
                        if (line != string.Empty && line[0] != '#')
                        {
                            Match match = Regex.Match(line, Regex_Pattern_KeyValue, RegexOptions.IgnoreCase);
                            if (match.Success)
                            {
                                if (string.Compare(match.Groups["Key"].Value, "ISO", true) == 0)
                                {
                                    isoFound = true;
                                    iso = match.Groups["Value"].Value;
                                }
                            }
                        }
                    }

                    if (!isoFound)
                    {
                        return string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // Any read or regex failure is rethrown with kind InvalidFormat, the text
                    // "ISO" as message and the original exception as inner exception.
                    throw new LanguageException(LanguageException.ErrorKind.InvalidFormat, "ISO", ex);
                }

                return iso;
            }
        }

        /// <summary>
        /// Parses all lines in order. The culture is set only when an "iso-XX" line with the same
        /// code (in any case) comes after the iso line, because cultureIso is still empty before
        /// it; otherwise culture stays null. Lines taken as the iso line or as culture entries
        /// produce no row, and lines that match no pattern are dropped.
        /// </summary>
        public void Read(out CultureItem culture, out CultureItem[] otherCultures, out LanguageDataRow[] rows)
        {
            List<LanguageDataRow> lRows = new List<LanguageDataRow>();
            List<CultureItem> cultures = new List<CultureItem>();
            string cultureIso = string.Empty;

            if (!this.IsOpen)
            {
                throw new LanguageException(LanguageException.ErrorKind.NotOpened);
            }

            culture = null;

            try
            {
                if (this.textReader.BaseStream.CanSeek) this.textReader.BaseStream.Seek(0, SeekOrigin.Begin);

                while (!this.textReader.EndOfStream)
                {
                    string line = this.textReader.ReadLine().Trim();
                    // The line is trimmed first, so a line of only whitespace also becomes an
                    // empty row.
                    if (string.IsNullOrEmpty(line))
                    {
                        lRows.Add(new LanguageEmptyRow());
                        continue;
                    }

                    if (line.IndexOf('#') == 0)
                    {
                        // Only a '#' at the start of the trimmed line marks a comment; e.g. "#
                        // note " is stored as "note".
                        lRows.Add(new LanguageCommentRow(line.Substring(1).Trim()));
                        continue;
                    }

                    Match match = null;
                    // Zuerst soll überprüft werden ob es sich um die Kennzeichnung
                    // iso= XX handelt. 
                    if (string.IsNullOrEmpty(cultureIso))
                    {
                        // Checked only until the first iso line is found. A later "iso = xx" line
                        // falls through and, by the key/value pattern, becomes a translation row
                        // with the key "iso".
                        match = Regex.Match(line, Regex_Pattern_Cultur, RegexOptions.IgnoreCase);
                        if (match.Success)
                        {
                            cultureIso = match.Groups["ISO"].Value;
                        }
                    }

                    // match is null once the iso line is already known, and unsuccessful when this
                    // line is not the iso line. A line that did match as the iso line skips the
                    // rest.
                    if (match == null || !match.Success)
                    {
                        // Case-sensitive, so only a lowercase "iso-" counts. The lazy ISO group
                        // stops before spaces, so "iso-de = Deutsch" gives ISO "de" and Name
                        // "Deutsch".
                        match = Regex.Match(line, Regex_Pattern_CulturText);
                        if (match.Success)
                        {
                            CultureItem item = new CultureItem(match.Groups["Text"].Value, match.Groups["ISO"].Value);
                            cultures.Add(item);
                            // If several entries match the iso line, the last one wins. A copy is
                            // made, so culture is a separate object from the entry in
                            // otherCultures.
                            if (!string.IsNullOrEmpty(cultureIso) && string.Compare(item.ISO, cultureIso, true) == 0)
                            {
                                culture = new CultureItem(item.Name, item.ISO);
                            }
                        }
                        else
                        {
                            match = Regex.Match(line, Regex_Pattern_KeyValue);
                            if (match.Success)
                            {
                                // Placeholders are expanded here, and the row constructor then
                                // turns LineBreak markers into "\r\n"; e.g. "a{LF}b" is stored as
                                // "a\nb".
                                lRows.Add(new LanguageTranslationRow(match.Groups["Key"].Value, LanguageFileReader.CompileMakros(match.Groups["Value"].Value)));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or parsing is rethrown with kind Unknown, and the out
                // arrays are then never filled.
                throw new LanguageException(LanguageException.ErrorKind.Unknown, ex);
            }

            otherCultures = cultures.ToArray();
            rows = lRows.ToArray();
        }

        /// <summary>
        /// Runs the same steps as Read, except that blank and comment lines are skipped instead of
        /// kept as rows.
        /// </summary>
        public void ReadWithoutComments(out CultureItem culture, out CultureItem[] otherCultures, out LanguageDataRow[] rows)
        {
            List<LanguageDataRow> lRows = new List<LanguageDataRow>();
            List<CultureItem> cultures = new List<CultureItem>();
            string cultureIso = string.Empty;

            if (!this.IsOpen)
            {
                throw new LanguageException(LanguageException.ErrorKind.NotOpened);
            }

            culture = null;

            try
            {
                if (this.textReader.BaseStream.CanSeek) this.textReader.BaseStream.Seek(0, SeekOrigin.Begin);

                while (!this.textReader.EndOfStream)
                {
                    string line = this.textReader.ReadLine().Trim();
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    if (line.IndexOf('#') == 0)
                    {
                        continue;
                    }

                    Match match = null;
                    // Zuerst soll überprüft werden ob es sich um die Kennzeichnung
                    // iso= XX handelt. 
                    if (string.IsNullOrEmpty(cultureIso))
                    {
                        match = Regex.Match(line, Regex_Pattern_Cultur, RegexOptions.IgnoreCase);
                        if (match.Success)
                        {
                            cultureIso = match.Groups["ISO"].Value;
                        }
                    }

                    if (match == null || !match.Success)
                    {
                        match = Regex.Match(line, Regex_Pattern_CulturText);
                        if (match.Success)
                        {
                            CultureItem item = new CultureItem(match.Groups["Text"].Value, match.Groups["ISO"].Value);
                            cultures.Add(item);
                            if (!string.IsNullOrEmpty(cultureIso) && string.Compare(item.ISO, cultureIso, true) == 0)
                            {
                                culture = new CultureItem(item.Name, item.ISO);
                            }
                        }
                        else
                        {
                            match = Regex.Match(line, Regex_Pattern_KeyValue);
                            if (match.Success)
                            {
                                lRows.Add(new LanguageTranslationRow(match.Groups["Key"].Value, LanguageFileReader.CompileMakros(match.Groups["Value"].Value)));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new LanguageException(LanguageException.ErrorKind.Unknown, ex);
            }

            otherCultures = cultures.ToArray();
            rows = lRows.ToArray();
        }

        /// <summary>
        /// Only checks that a reader was supplied, not whether its stream is still open.
        /// </summary>
        public bool IsOpen
        {
            get { return !(this.textReader == null); }
        }

        public void FormatValidation()
        {
        }
    }
}
