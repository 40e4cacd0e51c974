/*
 * Holds one key/text entry of a language file. The text is kept with real line breaks and written
 * back as "Key=Text", with the breaks folded into the LineBreak marker.
 */
namespace TLM.Data
{
    public class LanguageTranslationRow : LanguageDataRow
    {
        /// <summary>
        /// Text stays empty with this constructor.
        /// </summary>
        public LanguageTranslationRow(string key)
        {
            this.Key = key;
        }

        public LanguageTranslationRow(string key, string text)
        {
            this.Key = key;
            this.Text = LanguageDataRow.ConvertToText(text);
        }

        public override bool IsTranslationItem
        {
            get { return true; }
        }

        public string Key { get; private set; }

        private string pText = string.Empty;
        public string Text 
        {
            get { return this.pText; }
            set { this.pText = LanguageDataRow.ConvertToText(value); }
        }

        public override string GetRowContent()
        {
            // Example: key "Title" with text "a\nb" is written as "Title=a##{CRLF/}##b".
            return string.Format("{0}={1}",this.Key, LanguageDataRow.ConvertToSingleRow(this.Text));
        }
    }
}
