/*
 * Exception used across the language library, tagged with an ErrorKind that callers read through
 * Error. Constructors without a message use the kind's name as the message, e.g.
 * ErrorKind.NotOpened gives "NotOpened"; the others can also attach an inner exception.
 */
using System;

namespace TLM
{
    public class LanguageException : Exception
    {
        /// <summary>
        /// Unknown is 0, so it is also the value of an ErrorKind that was never set.
        /// </summary>
        public enum ErrorKind
        {
            Unknown = 0,
            ErrorOpen = 1,
            InvalidFormat = 2,
            MessageNotExists = 3,
            LabelNotExists = 4,
            NoLanguageDefine = 5,
            LanguageFileLose = 6,
            NotClosed = 7,
            NotOpened = 8
        }

        private ErrorKind error;

        public LanguageException(ErrorKind error)
            : base(error.ToString())
        {
            this.error = error;
        }

        public LanguageException(ErrorKind error, string message)
            : base(message)
        {
            this.error = error;
        }

        public LanguageException(ErrorKind error, Exception innerException)
            : base(error.ToString(), innerException)
        {
            this.error = error;
        }

        public LanguageException(ErrorKind error, string message, Exception innerException)
            : base(message, innerException)
        {
            this.error = error;
        }

        public ErrorKind Error
        {
            get { return this.error; }
        }
    }
}
