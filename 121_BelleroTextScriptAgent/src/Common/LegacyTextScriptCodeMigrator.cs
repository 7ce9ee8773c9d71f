using Domain.Core.TextScripting;

namespace Bellero.TextScriptAgent.Common
{
    /// <summary>The migrator of older text script code that the domain services hand out (no caller asks more of it yet).</summary>
    public class LegacyTextScriptCodeMigrator : ILegacyTextScriptCodeMigrator
    {
    }
}
