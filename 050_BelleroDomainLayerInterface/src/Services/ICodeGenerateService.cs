namespace Bellero.DomainLayer.Interface.Services
{
    using System;

    /// <summary>Interface for code generation</summary>
    public interface ICodeGenerateService
    {
        /// <summary>Will call all the generate method and get the generated code in string.</summary>
        /// <param name="outputPath">Output path.</param>
        void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null);
    }
}
