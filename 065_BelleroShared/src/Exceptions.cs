using System;

namespace Bellero.Shared
{
    /// <summary>
    /// Builds the exceptions that guard clauses throw, so callers write <c>?? throw Exceptions.ArgumentNull(nameof(x))</c>.
    /// </summary>
    public static class Exceptions
    {
        public static ArgumentNullException ArgumentNull(string parameterName) => new ArgumentNullException(parameterName);

        public static ArgumentException Argument(string message, string parameterName) => new ArgumentException(message, parameterName);

        public static InvalidOperationException InvalidOperation(string message) => new InvalidOperationException(message);

        public static InvalidOperationException InvalidOperation(string message, Exception innerException) => new InvalidOperationException(message, innerException);

        /// <summary>A configuration or data file that lacks what the code needs.</summary>
        public static FormatException InvalidFormat(string message, Exception innerException = null) => new FormatException(message, innerException);

        public static NotSupportedException NotSupported(string message) => new NotSupportedException(message);

        /// <summary>A key that a lookup table does not hold.</summary>
        public static System.Collections.Generic.KeyNotFoundException KeyNotFoundException(string key) => new System.Collections.Generic.KeyNotFoundException(key);

        /// <summary>An argument that is not of the kind the callee needs.</summary>
        public static ArgumentException ArgumentInvalid(string parameterName, string message) => new ArgumentException(message, parameterName);

        /// <summary>An argument that is empty where a value is needed.</summary>
        public static ArgumentException ArgumentCannotBeEmpty(string parameterName) => new ArgumentException("The argument cannot be empty.", parameterName);
    }
}
