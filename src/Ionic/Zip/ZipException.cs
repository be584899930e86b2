/*
 * Defines the exception type for zip errors, with the standard exception constructors that pass
 * straight to System.Exception.
 */
using System;

namespace Ionic.Zip
{
    [System.Serializable]
    [System.Runtime.InteropServices.Guid("ebc25cf6-9120-4283-b972-0e5520d00006")]
    public class ZipException : System.Exception
    {
        public ZipException() : base() { }
        public ZipException(String message) : base(message) { }
        public ZipException(String message, System.Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Rebuilds the exception from serialized data, as the Serializable attribute requires.
        /// </summary>
        protected ZipException(System.Runtime.Serialization.SerializationInfo info,
                               System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
