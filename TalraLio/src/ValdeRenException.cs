/*
 * Exception type for this library, carrying a message and, optionally, the exception that caused
 * it.
 */
using System;

namespace TalraLio
{
    public class ValdeRenException: Exception
    {
        public ValdeRenException(string message = "") : base(message)
        {
        }

        public ValdeRenException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
