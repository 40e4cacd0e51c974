using PELBEZA.ProgramFrame.DN4.UserMessages;
using System.Windows;

namespace PELBEZA.ProgramFrame.DN4.Default.UserMessages {
  /// <summary>
  /// Message handler class for user questions.
  /// </summary>
  public class QuestionMessage : IQuestionMessageHandler {
    /// <summary>
    /// New instance for user question message class.
    /// </summary>
    public QuestionMessage() {
      MessageHandlerName = "DefaultQuestionMsg";
    }

    /// <summary>
    /// Name of message handler.
    /// </summary>
    /// <value></value>
    public string MessageHandlerName {
      get;
      private set;
    }

    #region IQuestionMessageHandler Members
    /// <summary>
    /// The method shows a question message.
    /// </summary>
    /// <param name="title">Title of message. The method contains a multi-language support.</param>
    /// <param name="message">Message text. The method contains a multi-language support.</param>
    /// <param name="buttons">Buttons of message. </param>
    /// <param name="checkBoxVisible">Visible-flag for check box. <c>TRUE</c> to view a chack box; <c>FALSE</c> without check box.</param>
    /// <param name="checkBoxText">Text of the check box. If the check box visible-flag set to <c>FALSE</c>, the parameter will be unused.</param>
    /// <param name="checkBoxValue">Init-value of check box. <c>TRUE</c> checked; <c>FALSE</c> unchecked; <c>NULL</c> no init value.</param>
    /// <param name="checkBoxResult">Result of check box. Parameter are set by method.</param>
    /// <returns>Value of kind of UserMessage.Buttons which button has selected by user.</returns>
    public int ShowQuestion(string title, string message, int buttons, bool checkBoxVisible, string checkBoxText, bool? checkBoxValue, out bool? checkBoxResult) {
      int result = 0;
      MessageBoxWindow wind = null;

      //----------------------------------------------------------------------------------------
      //Translate text
      //

      //Title
      string titleText;
      // A key missing from the dictionary falls back to the raw text, so untranslated keys are
      // shown as passed in.
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(title)) {
        titleText = ProgramGlobals.Translate[title];
      }
      else {
        titleText = title;
      }

      //Message
      string messageText;
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(message)) {
        messageText = ProgramGlobals.Translate[message];
      }
      else {
        messageText = message;
      }

      //Check box
      string prompt;
      // checkBoxText is looked up even when the check box is hidden; callers pass string.Empty
      // rather than null for that case.
      if (ProgramGlobals.Translate.LanguageDictionary.ContainsKey(checkBoxText)) {
        prompt = ProgramGlobals.Translate[checkBoxText];
      }
      else {
        prompt = checkBoxText;
      }
      //End translation of text
      //----------------------------------------------------------------------------------------
      
      //Show dialog
      wind = new MessageBoxWindow();
      wind.Title = titleText;
      wind.MessageText = messageText;
      wind.Buttons = buttons;
      wind.CheckVisible = checkBoxVisible;
      // A null initial value is passed through unchanged, so the check box can start in neither
      // state.
      wind.IsChecked = checkBoxValue;
      wind.CheckMessage = prompt;
      wind.MessageIcon = UserMessageHelper.GetSystemImage(MessageBoxImage.Question);
      wind.DetailMessageVisible = false;
      // Topmost keeps the dialog above other windows because no owner window is set.
      wind.Topmost = true;
      // Blocks until the user closes the dialog; the check box and result are read only after it
      // returns.
      wind.ShowDialog();
      checkBoxResult = wind.IsChecked;
      result = wind.UserResult;
      return result;
    }

    /// <summary>
    /// The method shows a question message.
    /// </summary>
    /// <param name="title">Title of message. The method contains a multi-language support.</param>
    /// <param name="message">Message text. The method contains a multi-language support.</param>
    /// <param name="buttons">Buttons of message. </param>
    /// <returns>Value of kind of UserMessage.Buttons which button has selected by user.</returns>
    public int ShowQuestion(string title, string message, int buttons) {
      bool? checkBoxResult = null;

      // The same variable is passed as the initial value (null) and as the out target; the check
      // box is hidden, so its result is discarded.
      return ShowQuestion(title, message, buttons, false, string.Empty, checkBoxResult, out checkBoxResult);
    }

    /// <summary>
    /// The method shows a question message.
    /// </summary>
    /// <param name="title">Title of message. The method contains a multi-language support.</param>
    /// <param name="message">Message text. The method contains a multi-language support.</param>
    /// <param name="parameter">Message parameter.</param>
    /// <returns>Value of kind of UserMessage.Buttons which button has selected by user.</returns>
    public int ShowQuestion(string title, string message, params object[] parameter) {
      bool? checkBoxResult = null;

      //Format message
      string finalMessage;
      if ((parameter != null) && (parameter.Length > 0)) {
        // The key is translated first and the translated text is formatted.
        finalMessage = string.Format(ProgramGlobals.Translate.LanguageDictionary.ContainsKey(message) ? ProgramGlobals.Translate[message] : message, parameter);
      }
      else {
        finalMessage = message;
      }

      //Show dialog
      return ShowQuestion(title, finalMessage, UserMessageButtons.YesNo, false, string.Empty, checkBoxResult, out checkBoxResult);
    }

    /// <summary>
    /// The method shows a question message.
    /// </summary>
    /// <param name="title">Title of message. The method contains a multi-language support.</param>
    /// <param name="message">Message text. The method contains a multi-language support.</param>
    /// <param name="buttons">Buttons of message. </param>
    /// <param name="checkBoxText">Text of the check box.</param>
    /// <param name="checkBoxResult">Result of check box. Parameter are set by method.</param>
    /// <returns>Value of kind of UserMessage.Buttons which button has selected by user.</returns>
    public int ShowQuestion(string title, string message, int buttons, string checkBoxText, out bool? checkBoxResult) {
      // The check box is shown and starts unchecked (false), not null.
      return ShowQuestion(title, message, buttons, true, checkBoxText, false, out checkBoxResult);
    }

    /// <summary>
    /// The method shows a question message.
    /// </summary>
    /// <param name="title">Title of message. The method contains a multi-language support.</param>
    /// <param name="message">Message text. The method contains a multi-language support.</param>
    /// <param name="checkBoxText">Text of the check box.</param>
    /// <param name="checkBoxResult">Result of check box. Parameter are set by method.</param>
    /// <returns>Value of kind of UserMessage.Buttons which button has selected by user.</returns>
    public int ShowQuestion(string title, string message, string checkBoxText, out bool? checkBoxResult) {
      // Yes and No buttons with a visible check box that starts unchecked.
      return ShowQuestion(title, message, UserMessageButtons.YesNo, true, checkBoxText, false, out checkBoxResult);
    }
    #endregion
  }
}
