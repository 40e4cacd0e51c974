/*
 * Reports input errors to the user in one of two forms, both captioned with the translated Title:
 * a standard MessageBox with the error icon, or a MessageBoxWindow that adds an expandable details
 * text. Message and details are translated when they are known keys and otherwise shown verbatim,
 * and only the message is formatted with the arguments. Both forms block until the user closes
 * them and return 0.
 */
using System.Windows;

using PELBEZA.ProgramFrame.DN4.UserMessages;

namespace PELBEZA.ProgramFrame.DN4.Default.UserMessages
{
    public class InputErrorMessage : IInputErrorMessageHandler
    {
        public InputErrorMessage()
        {
            this.MessageHandlerName = "DefaultInputErrorMsg";
            this.Title = "Title_InputError";
        }

        public string MessageHandlerName
        {
            get;
            private set;
        }

        #region IInputErrorMessageHandler Members

        public string Title
        {
            get;
            set;
        }

        public int ShowInputError(string message, params object[] args)
        {
            int result = 0;
            string _caption;
            
            if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(this.Title))
                _caption = ProgramGlobals.Translate[this.Title];
            else
                _caption = this.Title;

            string _message;            
            if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(message))
                _message = ProgramGlobals.Translate[message];
            else
                _message = message;


            if (args != null && args.Length > 0)
                _message = string.Format(_message, args);

            MessageBox.Show(_message, _caption, MessageBoxButton.OK, MessageBoxImage.Error);

            return result;
        }

        /// <summary>
        /// A call with two string arguments binds to this overload, not the first, because
        /// string-to-string beats string-to-object in overload resolution; the first string then
        /// becomes the details.
        /// </summary>
        public int ShowInputError(string details, string message, params object[] args)
        {
            int result = 0;
            MessageBoxWindow dlg = null;

            string _caption;

            if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(this.Title))
                _caption = ProgramGlobals.Translate[this.Title];
            else
                _caption = this.Title;

            string _message;
            if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(message))
                _message = ProgramGlobals.Translate[message];
            else
                _message = message;

            string _details;
            if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(details))
                _details = ProgramGlobals.Translate[details];
            else
                _details = details;


            // Only the message is formatted; the details are shown as translated or given, so
            // braces in them stay literal.
            if (args != null && args.Length > 0)
                _message = string.Format(_message, args);

            dlg = new MessageBoxWindow();
            dlg.Title = _caption;
            dlg.MessageText = _message;
            dlg.DetailMessageText = _details;
            // Details always shown, checkbox hidden and only OK offered; Topmost keeps the dialog
            // above other windows while ShowDialog blocks until it closes.
            dlg.DetailMessageVisible = true;
            dlg.CheckVisible = false;
            dlg.MessageIcon = UserMessageHelper.GetSystemImage(MessageBoxImage.Error);
            dlg.Buttons = UserMessageButtons.OK;
            dlg.Topmost = true;
            dlg.ShowDialog();

            // Returns 0; the window's UserResult is not read.
            return result;
        }

        #endregion
    }
}
