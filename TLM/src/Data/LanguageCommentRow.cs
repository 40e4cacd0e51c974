/*
 * Holds one comment line of a language file. It stores the text with LineBreak markers turned back
 * into real line breaks, and writes it out after "# " on a single line.
 */
namespace TLM.Data
{
    public class LanguageCommentRow : LanguageDataRow
    {
        public LanguageCommentRow(string comment)
        {
            this.Comment = LanguageDataRow.ConvertToText(comment);
        }

        public override bool IsTranslationItem
        {
            get { return false; }
        }

        private string pComment = string.Empty;
        public string Comment 
        {
            get { return this.pComment; }
            set { this.pComment = LanguageDataRow.ConvertToText(value); }
        }

        public override string GetRowContent()
        {
            // Example: the comment "a\r\nb" is written as "# a##{CRLF/}##b".
            return string.Format("# {0}", LanguageDataRow.ConvertToSingleRow(this.Comment));
        }
    }
}
