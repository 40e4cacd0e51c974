/*
 * Keeps the default language code as the single text line "Default Language=<iso>". ToContent
 * writes that line, and FromContent takes the value from the first matching line, ignoring the
 * case of the name.
 */
using System;

namespace TLM
{
    public class LanguageSettings
    {
        public LanguageSettings()
        {
            this.DefaultISO = string.Empty;
        }

        public string DefaultISO { get; set; }

        public string ToContent()
        {
            return string.Format("Default Language={0}", this.DefaultISO);
        }

        public void FromContent(string content)
        {
            string[] lines = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                // Empty pieces are removed, so a line with an empty value or more than one '=' is
                // skipped. Spaces are kept, so "Default Language = de" does not match.
                string[] sides = line.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (sides != null && sides.Length == 2 && string.Compare(sides[0], "Default Language", true) == 0)
                {
                    DefaultISO = sides[1];
                    break;
                }
            }
        }
    }
}
