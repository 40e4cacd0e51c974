/*
 * Stands for a blank line of a language file: it is not a translation item and is written back as
 * an empty string.
 */
namespace TLM.Data
{
    public class LanguageEmptyRow : LanguageDataRow
    {
        public LanguageEmptyRow()
        {
        }

        public override bool IsTranslationItem
        {
            get { return false; }
        }

        public override string GetRowContent()
        {
            return string.Empty;
        }
    }
}
