/*
 * Defines a serializable exception for expression parse errors and two subtypes carrying the
 * details of a wrong parameter count or an unsupported operator.
 */
using System;
using System.Runtime.Serialization;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    [Serializable]
    class ExpressionParseException : Exception
    {
        public ExpressionParseException()
        {
        }

        public ExpressionParseException(string message)
            : base(message)
        {
        }

        public ExpressionParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, used when the exception is deserialized.
        /// </summary>
        protected ExpressionParseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    class ParameterCountMismatchException : ExpressionParseException
    {
        /// <summary>
        /// Calls the parameterless base constructor, so Message stays the default text; the details
        /// are only in the properties.
        /// </summary>
        public ParameterCountMismatchException(string expression, int parameterCount, int wrongParameterCount)
        {
            Expression = expression;
            CorrectParameterCount = parameterCount;
            WrongParameterCount = wrongParameterCount;
        }

        public int CorrectParameterCount { get; }

        public string Expression { get; }

        public int WrongParameterCount { get; }
    }

    [Serializable]
    class OperatorNotSupportedException : ExpressionParseException
    {
        /// <summary>
        /// Like the class above, stores the operator only in a property, not in Message.
        /// </summary>
        public OperatorNotSupportedException(string operatorValue)
        {
            Operator = operatorValue;
        }

        public string Operator { get; }
    }
}
