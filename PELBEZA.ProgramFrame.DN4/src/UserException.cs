/*
 * Specialization of SoftwareException with the same message and inner-exception constructors;
 * catching SoftwareException also catches it.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4
{
    public class UserException : SoftwareException
    {
        public UserException(string message) : base(message) { }
        public UserException(string message, Exception innerException) : base(message, innerException) { }

    }
}
