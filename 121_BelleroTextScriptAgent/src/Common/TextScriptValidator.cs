using Domain.Core.TextScripting;

namespace Bellero.TextScriptAgent.Common
{
    /// <summary>The validator of text scripts that the domain services hand out (no caller asks more of it yet).</summary>
    public class TextScriptValidator : ITextScriptValidator
    {
    }
}
