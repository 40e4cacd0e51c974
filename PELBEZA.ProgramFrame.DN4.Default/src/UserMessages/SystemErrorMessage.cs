using System;
using System.Linq;
using PELBEZA.ProgramFrame.DN4.UserMessages;
using System.Windows;

namespace PELBEZA.ProgramFrame.DN4.Default.UserMessages {
  /// <summary>
  /// Message handler class for system error messages.
  /// </summary>
  public class SystemErrorMessage : ISystemErrorMessageHandler {
    /// <summary>
    /// New instance of system error message class.
    /// </summary>
    public SystemErrorMessage() {
      MessageHandlerName = "DefaultSystemErrorMsg";
      StoreInLogFile = true;
      Title = "Title_SystemError";
    }

    #region IBasicMessageHandler Members
    /// <summary>
    /// Name of message handler.
    /// </summary>
    /// <value></value>
    public string MessageHandlerName {
      get;
      private set;
    }

    /// <summary>
    /// Flag to write the error into the log file.
    /// </summary>
    /// <value></value>
    public bool StoreInLogFile {
      get;
      set;
    }

    /// <summary>
    /// General title of message.
    /// </summary>
    /// <value></value>
    public string Title {
      get;
      set;
    }
    #endregion

    #region ISystemErrorMessageHandler Members
    /// <summary>
    /// The method shows a system error.
    /// </summary>
    /// <param name="id">Identifier of system error (e.g. method name).</param>
    /// <param name="ex">System exception to analyze.</param>
    /// <returns>Kind of UserMessage.Buttons which user has selected.</returns>
    public int ShowSystemError(string id, Exception ex) {
      int result = 0;

      //Translate title
      string titleText;
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(Title)) {
        titleText = ProgramGlobals.Translate[Title];
      }
      else {
        titleText = Title;
      }

      // Shows only ex.Message in a standard message box; the stack trace appears only in the log
      // if logging is on.
      MessageBox.Show(ex.Message, titleText, MessageBoxButton.OK, MessageBoxImage.Error);
      if (StoreInLogFile) {
        // Logging runs after the dialog closes, so nothing is written while the user has the
        // message open.
        ProgramGlobals.LOG.Write(id, ex);
      }

      // Always 0, whatever button the user pressed.
      return result;
    }

    /// <summary>
    /// The method shows a system error.
    /// </summary>
    /// <param name="id">Id of error.</param>
    /// <param name="ex">Exception data.</param>
    /// <param name="message">A message text uses for show. The method contains a multi-language support.</param>
    /// <param name="args">Parameter of message.<c>ex.Message</c> is item number 0, <c>message</c> is not an item.</param>
    /// <returns>Kind of <see cref="UserMessageButtons"/> which user has selected.</returns>
    public int ShowSystemError(string id, Exception ex, string message, params object[] args) {
      int result = 0;
      MessageBoxWindow wind = null;

      //Title
      string titleText;
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(Title)) {
        titleText = ProgramGlobals.Translate[Title];
      }
      else {
        titleText = Title;
      }

      //Message
      string messageText;
      // The untranslated message is looked up as a key, then formatted only when at least one arg
      // is given, so a text with braces and no args is shown as is. ex.Message is item 0 and the
      // args follow it.
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(message)) {
        messageText = ProgramGlobals.Translate[message];
      }
      else {
        messageText = message;
      }

      if ((args != null) && (args.Length > 0)) {
        messageText = string.Format(messageText, new object[] { ex.Message }.Concat(args).ToArray());
      }

      wind = new MessageBoxWindow();
      wind.Title = titleText;
      wind.MessageText = messageText;
      // The full exception text, including the stack trace, goes into the details area.
      wind.DetailMessageText = ex.ToString();
      wind.DetailMessageVisible = true;
      wind.CheckVisible = false;
      wind.MessageIcon = UserMessageHelper.GetSystemImage(MessageBoxImage.Error);
      wind.Buttons = UserMessageButtons.OK;
      wind.Topmost = true;
      wind.ShowDialog();

      if (StoreInLogFile) {
        // The untranslated key is logged, not the translated or formatted text.
        ProgramGlobals.LOG.Write(id, message, ex);
      }

      return result;
    }

    /// <summary>
    /// The method shows a system error.
    /// </summary>
    /// <param name="id">Id of error.</param>
    /// <param name="ex">Exception data.</param>
    /// <param name="details">Details message of error. The method contains a multi-language support.</param>
    /// <param name="message">A message text uses for show. The method contains a multi-language support.</param>
    /// <param name="args">Parameter of message.<c>ex.Message</c> is item number 0, <c>message</c> is not an item.</param>
    /// <returns>Kind of UserMessage.Buttons which user has selected.</returns>
    public int ShowSystemError(string id, Exception ex, string details, string message, params object[] args) {
      int result = 0;
      MessageBoxWindow wind = null;

      //Title
      string titleText;
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(Title)) {
        titleText = ProgramGlobals.Translate[Title];
      }
      else {
        titleText = Title;
      }

      //Message
      string messageText;
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(message)) {
        messageText = ProgramGlobals.Translate[message];
      }
      else {
        messageText = message;
      }

      //Details
      string detailText;
      // The details text is translated but never formatted with args.
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(details)) {
        detailText = ProgramGlobals.Translate[details];
      }
      else {
        detailText = details;
      }

      if ((args != null) && (args.Length > 0)) {
        messageText = string.Format(messageText, new object[] { ex.Message }.Concat(args).ToArray());
      }

      wind = new MessageBoxWindow();
      wind.Title = titleText;
      wind.MessageText = messageText;
      wind.DetailMessageText = detailText;
      wind.DetailMessageVisible = true;
      wind.CheckVisible = false;
      wind.MessageIcon = UserMessageHelper.GetSystemImage(MessageBoxImage.Error);
      wind.Buttons = UserMessageButtons.OK;
      wind.Topmost = true;
      wind.ShowDialog();

      if (StoreInLogFile) {
        // The log holds the untranslated keys joined by one space, e.g. "Msg_A Details_B", not the
        // shown texts.
        ProgramGlobals.LOG.Write(id, message + " " + details, ex);
      }

      // Always 0; the dialog offers only OK.
      return result;
    }
    #endregion
  }
}
