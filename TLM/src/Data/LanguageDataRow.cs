/*
 * Base of the row kinds of a language file, with two helpers that swap real line breaks and the
 * LineBreak marker so multi-line text fits on one file line.
 */
using System;

namespace TLM.Data
{
    public abstract class LanguageDataRow
    {
        public static string LineBreak = "##{CRLF/}##";

        public abstract bool IsTranslationItem { get; }

        public abstract string GetRowContent();

        public static string ConvertToSingleRow(string text)
        {
            // "\r\n" is replaced first so a CRLF pair becomes one marker instead of two.
            // ConvertToText turns every marker back into "\r\n", so a lone "\n" comes back as
            // "\r\n".
            return text.Replace("\r\n", LineBreak).Replace("\n", LineBreak);
        }

        public static string ConvertToText(string text)
        {
            return text.Replace(LineBreak, "\r\n");
        }
    }
}
