/*
 * Exception type for program errors, with constructors for a message alone or for a message plus
 * the causing exception.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4
{
    public class SoftwareException : Exception 
    {
        public SoftwareException(string message) : base(message) { }
        public SoftwareException(string message, Exception innerException) : base(message, innerException) { }
    }
}
