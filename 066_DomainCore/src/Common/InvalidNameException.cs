namespace Domain.Core.Common
{
    using System;

    /// <summary>A name breaks the naming rules of its object (a variable, an equipment, a screen element).</summary>
    public class InvalidNameException : Exception
    {
        public InvalidNameException(string message)
            : base(message)
        {
        }
    }
}
