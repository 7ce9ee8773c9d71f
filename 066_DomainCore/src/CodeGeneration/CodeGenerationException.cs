using System;

namespace Domain.Core.CodeGeneration
{
    /// <summary>The code of a screen could not be generated; names the screen.</summary>
    public class CodeGenerationException : Exception
    {
        public CodeGenerationException(string message, int screenId, string screenName, Exception innerException = null)
            : base(message, innerException)
        {
            ScreenId = screenId;
            ScreenName = screenName;
        }

        public int ScreenId { get; }

        public string ScreenName { get; }
    }
}
