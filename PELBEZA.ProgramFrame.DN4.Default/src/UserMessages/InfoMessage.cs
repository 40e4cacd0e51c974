/*
 * Shows an informational message through the standard WPF MessageBox with an OK button and the
 * information icon. Caption and message are each looked up as translation keys and shown verbatim
 * when no such key exists; the message is then formatted with any given arguments.
 */
using System.Windows;

using PELBEZA.ProgramFrame.DN4.UserMessages;

namespace PELBEZA.ProgramFrame.DN4.Default.UserMessages
{
    public class InfoMessage : IInfoMessageHandler
    {
        public InfoMessage()
        {
            this.MessageHandlerName = "DefaultInfoMsg";
            this.Title = "Title_Info";
        }

        #region IMessageHandler Members

        public string MessageHandlerName
        {
            get;
            private set;
        }

        #endregion

        #region IInfoMessageHandler Members
        public string Title
        {
            get;
            set;
        }

        public int ShowInfo(string caption, string message, params object[] args)
        {
            int result = 0;
            string _caption;
            if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(caption))
                _caption = ProgramGlobals.Translate[caption];
            else
                _caption = caption;

            string _message;
            if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(message))
                _message = ProgramGlobals.Translate[message];
            else
                _message = message;

            // Formatting runs only when arguments are given, so literal braces show as they are
            // without args; with args, "Saved {0}" and "a.txt" become "Saved a.txt".
            if (args != null && args.Length > 0)
                _message = string.Format(_message, args);

            MessageBox.Show(_message, _caption , MessageBoxButton.OK, MessageBoxImage.Information);

            // Always 0; the button the user pressed is not returned.
            return result;
        }

        #endregion
    }
}
