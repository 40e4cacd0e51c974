/*
 * Routes user messages of four kinds to handlers held in name-keyed registries, one registry per
 * kind, each with a current default name. Registering a handler stores it under its
 * MessageHandlerName and makes it the default for its kind if no default is set yet. Setting a
 * default by hand first checks that the name is registered. Every Show method forwards to the
 * current default handler of its kind and returns that handler's int. It throws
 * NotSupportedException while the default is empty, so a handler must be registered before a
 * message of that kind is shown.
 */
using System;
using System.Collections.Generic;

namespace PELBEZA.ProgramFrame.DN4.UserMessages
{

    /// <summary>
    ///  Manager für die benutzermeldungen
    /// </summary>
    public class UserMessageManager
    {

        #region Felder

        /// <summary>
        /// An empty default means none is chosen yet: the Register methods test for this to adopt
        /// the first handler, and the Show methods throw while it stays empty.
        /// </summary>
        private string pDefaultInfoMessagerHandler = string.Empty;
        private string pDefaultQuestionMessagerHandler = string.Empty;
        private string pDefaultSystemErrorMessagerHandler = string.Empty;
        private string pDefaultInputErrorMessagerHandler = string.Empty;

        /// <summary>
        /// Keys ignore case, so "Dialog" and "dialog" name the same handler, and each registry
        /// holds at most one handler per name.
        /// </summary>
        private Dictionary<string, IInfoMessageHandler> pRegisteredInfoMsg = new Dictionary<string, IInfoMessageHandler>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, IQuestionMessageHandler> pRegisteredQuestionMsg = new Dictionary<string, IQuestionMessageHandler>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, ISystemErrorMessageHandler> pRegisteredSystemErrorMsg = new Dictionary<string, ISystemErrorMessageHandler>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, IInputErrorMessageHandler> pRegisteredInputErrorMsg = new Dictionary<string, IInputErrorMessageHandler>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Default Handler für die Messages
        /// </summary>
        public string DefaultInfoMessagerHandler
        {
            get
            {
                return pDefaultInfoMessagerHandler;
            }
            set
            {
                // The check runs before the assignment, so an unregistered name throws
                // ArgumentException and the old default stays. An empty string also throws unless
                // a handler is registered under "", so a default cannot be cleared through this
                // setter.
                InfoMsgHandlerRegistredValidation(value);
                pDefaultInfoMessagerHandler = value;
            }
        }

        /// <summary>
        /// Default Handler für die Messages
        /// </summary>
        public string DefaultQuestionMessagerHandler
        {
            get
            {
                return pDefaultQuestionMessagerHandler;
            }
            set
            {
                // Same check-then-assign order as the info default: a rejected name leaves the
                // previous question default in place.
                QuestionMsgHandlerRegistredValidation(value);
                pDefaultQuestionMessagerHandler = value;
            }
        }

        /// <summary>
        /// Default Handler für die Messages
        /// </summary>
        public string DefaultSystemErrorMessagerHandler
        {
            get
            {
                return pDefaultSystemErrorMessagerHandler;
            }
            set
            {
                // Same check-then-assign order, using the system-error registry.
                SystemErrorMsgHandlerRegistredValidation(value);
                pDefaultSystemErrorMessagerHandler = value;
            }
        }

        /// <summary>
        /// Default Handler für die Messages
        /// </summary>
        public string DefaultInputErrorMessagerHandler
        {
            get
            {
                return pDefaultInputErrorMessagerHandler;
            }
            set
            {
                // Same check-then-assign order, using the input-error registry.
                InputErrorMsgHandlerRegistredValidation(value);
                pDefaultInputErrorMessagerHandler = value;
            }
        }

        #endregion

        #region Funktionen

        public void RegisterInfoMessagerHandler(IInfoMessageHandler h)
        {
            // Dictionary.Add throws ArgumentException if a handler of this kind already has the
            // same name, ignoring case. A null h throws when its name is read.
            pRegisteredInfoMsg.Add(h.MessageHandlerName, h);

            // Only the first handler becomes the default automatically. Example: register A, then
            // B; the default stays A until the property is set to B.
            if (string.IsNullOrEmpty(pDefaultInfoMessagerHandler))
            {
                // Writes the field directly; the name was just added, so the setter's check would
                // pass. If the handler's name is empty, the default stays empty and ShowInfo keeps
                // throwing even though the handler is stored.
                pDefaultInfoMessagerHandler = h.MessageHandlerName;
            }
        }

        public void RegisterQuestionMessagerHandler(IQuestionMessageHandler h)
        {
            // Same registration rule as for info handlers: duplicate names throw, and only the
            // first question handler becomes the default.
            pRegisteredQuestionMsg.Add(h.MessageHandlerName, h);

            if (string.IsNullOrEmpty(pDefaultQuestionMessagerHandler))
            {
                pDefaultQuestionMessagerHandler = h.MessageHandlerName;
            }
        }

        public void RegisterSystemErrorMessagerHandler(ISystemErrorMessageHandler h)
        {
            // Same registration rule, applied to the system-error registry and default.
            pRegisteredSystemErrorMsg.Add(h.MessageHandlerName, h);

            if (string.IsNullOrEmpty(pDefaultSystemErrorMessagerHandler))
            {
                pDefaultSystemErrorMessagerHandler = h.MessageHandlerName;
            }
        }

        public void RegisterInputErrorMessagerHandler(IInputErrorMessageHandler h)
        {
            // Same registration rule, applied to the input-error registry and default.
            pRegisteredInputErrorMsg.Add(h.MessageHandlerName, h);

            if (string.IsNullOrEmpty(pDefaultInputErrorMessagerHandler))
            {
                pDefaultInputErrorMessagerHandler = h.MessageHandlerName;
            }
        }

        #endregion

        #region Funktionen der IInfoMessageHandler

        public int ShowInfo(string caption, string message, params object[] args)
        {
            // True until the first info handler is registered or a default is set, so showing
            // before registration throws.
            if (string.IsNullOrEmpty(DefaultInfoMessagerHandler))
            {
                throw new NotSupportedException();
            }
            // The indexer would throw KeyNotFoundException for a missing name. The setter and
            // Register store only registered names, unless a subclass overrides the validation
            // method to accept others.
            return pRegisteredInfoMsg[DefaultInfoMessagerHandler].ShowInfo(caption, message, args);
        }

        #endregion

        #region Funktionen der IQuestionMessageHandler


        public int ShowQuestion(string title,
                                string message,
                                int buttons,
                                bool checkBoxVisible,
                                string checkBoxText,
                                bool? checkBoxValue,
                                out bool? checkBoxResult)
        {
            if (string.IsNullOrEmpty(DefaultQuestionMessagerHandler))
            {
                throw new NotSupportedException();
            }
            // Passes all seven arguments unchanged; checkBoxResult holds whatever the default
            // handler assigns.
            return pRegisteredQuestionMsg[DefaultQuestionMessagerHandler].ShowQuestion(title,
                                                                                       message,
                                                                                       buttons,
                                                                                       checkBoxVisible,
                                                                                       checkBoxText,
                                                                                       checkBoxValue,
                                                                                       out checkBoxResult);
        }

        public int ShowQuestion(string title,
                                string message,
                                int buttons)
        {
            if (string.IsNullOrEmpty(DefaultQuestionMessagerHandler))
            {
                throw new NotSupportedException();
            }
            // Forwards the buttons value as is; its meaning is left to the handler.
            return pRegisteredQuestionMsg[DefaultQuestionMessagerHandler].ShowQuestion(title,
                                                                                       message,
                                                                                       buttons);
        }

        /// <summary>
        /// A call such as ShowQuestion(t, m, 3) binds to the int-buttons overload above, so this
        /// one receives other extra arguments, which are passed on as the same array.
        /// </summary>
        public int ShowQuestion(string title,
                                string message,
                                params object[] parameter)
        {
            if (string.IsNullOrEmpty(DefaultQuestionMessagerHandler))
            {
                throw new NotSupportedException();
            }
            return pRegisteredQuestionMsg[DefaultQuestionMessagerHandler].ShowQuestion(title,
                                                                                       message,
                                                                                       parameter);
        }

        public int ShowQuestion(string title,
                                string message,
                                int buttons,
                                string checkBoxText,
                                out bool? checkBoxResult)
        {
            if (string.IsNullOrEmpty(DefaultQuestionMessagerHandler))
            {
                throw new NotSupportedException();
            }
            // This overload has no checkBoxVisible or checkBoxValue; the handler's matching
            // overload decides those.
            return pRegisteredQuestionMsg[DefaultQuestionMessagerHandler].ShowQuestion(title,
                                                                                       message,
                                                                                       buttons,
                                                                                       checkBoxText,
                                                                                       out checkBoxResult);
        }

        public int ShowQuestion(string title,
                                string message,
                                string checkBoxText,
                                out bool? checkBoxResult)
        {
            if (string.IsNullOrEmpty(DefaultQuestionMessagerHandler))
            {
                throw new NotSupportedException();
            }
            // Forwards to the handler overload without buttons; checkBoxResult comes back from the
            // handler.
            return pRegisteredQuestionMsg[DefaultQuestionMessagerHandler].ShowQuestion(title,
                                                                                       message,
                                                                                       checkBoxText,
                                                                                       out checkBoxResult);
        }

        #endregion

        #region Funktionen der ISystemErrorMessageHandler

        /// <summary>
        /// A call ShowSystemError(id, ex, "a", "b") binds here, with "a" as details, because
        /// string-to-string beats string-to-object for the fourth argument.
        /// </summary>
        public int ShowSystemError(string id, Exception ex, string details, string message, params object[] args)
        {
            if (string.IsNullOrEmpty(DefaultSystemErrorMessagerHandler))
            {
                throw new NotSupportedException();
            }
            return pRegisteredSystemErrorMsg[pDefaultSystemErrorMessagerHandler].ShowSystemError(id, ex, details, message, args);
        }

        /// <summary>
        /// Reached when only one string follows ex, or when the text after ex is followed by
        /// non-string extra arguments.
        /// </summary>
        public int ShowSystemError(string id, Exception ex, string message, params object[] args)
        {
            if (string.IsNullOrEmpty(DefaultSystemErrorMessagerHandler))
            {
                throw new NotSupportedException();
            }
            return pRegisteredSystemErrorMsg[pDefaultSystemErrorMessagerHandler].ShowSystemError(id, ex, message, args);
        }

        /// <summary>
        /// Private, so code outside this class cannot reach the id-and-exception form through the
        /// manager.
        /// </summary>
        private int ShowSystemError(string id, Exception ex)
        {
            if (string.IsNullOrEmpty(DefaultSystemErrorMessagerHandler))
            {
                throw new NotSupportedException();
            }
            return pRegisteredSystemErrorMsg[pDefaultSystemErrorMessagerHandler].ShowSystemError(id, ex);
        }

        #endregion

        #region Funktionen der IInputErrorMessageHandler

        public int ShowInputError(string message, params object[] args)
        {
            if (string.IsNullOrEmpty(DefaultInputErrorMessagerHandler))
            {
                throw new NotSupportedException();
            }
            // args is passed as the same array, so the handler sees exactly the caller's extra
            // arguments.
            return pRegisteredInputErrorMsg[DefaultInputErrorMessagerHandler].ShowInputError(message, args);
        }

        /// <summary>
        /// Two string arguments land here rather than in the overload above, with the first string
        /// as details.
        /// </summary>
        public int ShowInputError(string details, string message, params object[] args)
        {
            if (string.IsNullOrEmpty(DefaultInputErrorMessagerHandler))
            {
                throw new NotSupportedException();
            }
            return pRegisteredInputErrorMsg[DefaultInputErrorMessagerHandler].ShowInputError(details, message, args);
        }

        #endregion

        #region private functions

        /// <summary>
        /// Protected virtual so a subclass can change which names the default setter accepts. The
        /// base version throws ArgumentException, naming the property, for an unregistered name,
        /// ignoring case. A null name makes ContainsKey throw ArgumentNullException instead.
        /// </summary>
        protected virtual void InfoMsgHandlerRegistredValidation(string name)
        {
            if (!pRegisteredInfoMsg.ContainsKey(name))
            {
                throw new ArgumentException("Der Message Handler " + name + " ist nicht registriert.", "DefaultInfoMessagerHandler");
            }
        }

        /// <summary>
        /// Same check against the system-error registry; it guards
        /// DefaultSystemErrorMessagerHandler.
        /// </summary>
        protected virtual void SystemErrorMsgHandlerRegistredValidation(string name)
        {
            if (!pRegisteredSystemErrorMsg.ContainsKey(name))
            {
                throw new ArgumentException("Der Message Handler " + name + " ist nicht registriert.", "DefaultSystemErrorMessagerHandler");
            }
        }

        /// <summary>
        /// Same check against the input-error registry; it guards DefaultInputErrorMessagerHandler.
        /// </summary>
        protected virtual void InputErrorMsgHandlerRegistredValidation(string name)
        {
            if (!pRegisteredInputErrorMsg.ContainsKey(name))
            {
                throw new ArgumentException("Der Message Handler " + name + " ist nicht registriert.", "DefaultInputErrorMessagerHandler");
            }
        }

        /// <summary>
        /// Same check against the question registry; it guards DefaultQuestionMessagerHandler.
        /// </summary>
        protected virtual void QuestionMsgHandlerRegistredValidation(string name)
        {
            if (!pRegisteredQuestionMsg.ContainsKey(name))
            {
                throw new ArgumentException("Der Message Handler " + name + " ist nicht registriert.", "DefaultQuestionMessagerHandler");
            }
        }

        #endregion
    }
}
