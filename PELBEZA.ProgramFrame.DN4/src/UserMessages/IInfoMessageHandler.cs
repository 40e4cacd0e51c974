/*
 * Declares integer dialog-result codes and four message-handler contracts: info, input error,
 * question and system error. Each contract exposes a MessageHandlerName, which UserMessageManager
 * uses as its case-insensitive registry key, and Show methods that return an int.
 */
namespace PELBEZA.ProgramFrame.DN4.UserMessages
{
    /// <summary>
    ///  Dialog Antwort für System Fehler Handling
    /// </summary>
    public static class DialogResultConstants
    {
        /// <summary>
        /// None is 0, so an int left at its default value reads as None.
        /// </summary>
        public const int None = 0;
        public const int OK = 1;
        public const int Cancel = 2;
        public const int Yes = 3;
        public const int No = 4;
        public const int Repeat = 5;
        public const int Ignore = 6;
    }

    public interface IInfoMessageHandler
    {

        /// <summary>
        /// UserMessageManager adds handlers to a dictionary under this name, so within one kind two
        /// names that differ only in case clash.
        /// </summary>
        string MessageHandlerName { get; }

        int ShowInfo(string caption, string message, params object[] args);
    }


    /// <summary>
    /// Eingabe Fehlermeldung
    /// </summary>
    public interface IInputErrorMessageHandler
    {

        string MessageHandlerName { get; }

        int ShowInputError(string message, params object[] args);

        /// <summary>
        /// A call with two string arguments binds to this overload, taking the first string as
        /// details, because string-to-string is a better conversion than string-to-object.
        /// </summary>
        int ShowInputError(string details, string message, params object[] args);


    }


    /// <summary>
    /// Interface für die verschiedenen Fragen
    /// </summary>
    public interface IQuestionMessageHandler
    {

        string MessageHandlerName { get; }

        /// <summary>
        /// checkBoxValue goes in and checkBoxResult comes out; as an out parameter, checkBoxResult
        /// must be assigned on every return path.
        /// </summary>
        int ShowQuestion(string title,
                         string message,
                         int buttons,
                         bool checkBoxVisible,
                         string checkBoxText,
                         bool? checkBoxValue,
                         out bool? checkBoxResult);

        int ShowQuestion(string title,
                         string message,
                         int buttons);

        /// <summary>
        /// A call with one int third argument binds to the int-buttons overload instead, because C#
        /// prefers a match that needs no params expansion.
        /// </summary>
        int ShowQuestion(string title,
                         string message,
                         params object[] parameter);

        int ShowQuestion(string title,
                         string message,
                         int buttons,
                         string checkBoxText,
                         out bool? checkBoxResult);

        int ShowQuestion(string title,
                         string message,
                         string checkBoxText,
                         out bool? checkBoxResult);

    }

    /// <summary>
    /// System Fehlermeldung
    /// </summary>
    public interface ISystemErrorMessageHandler
    {

        string MessageHandlerName { get; }

        int ShowSystemError(string id, System.Exception ex);

        int ShowSystemError(string id, System.Exception ex, string message, params object[] args);

        int ShowSystemError(string id, System.Exception ex, string details, string message, params object[] args);


    }
}
