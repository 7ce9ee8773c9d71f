using Domain.Core.Common;

namespace Bellero.Main.Common
{
    /// <summary>The language state of the designer that the domain services hand out (no caller asks more of it yet).</summary>
    public class ApplicationLanguageState : IApplicationLanguageState
    {
    }
}
