using Domain.Core.Entities;

namespace Bellero.Main.Objects
{
    /// <summary>The common data that the domain services hand out (no caller asks more of it yet).</summary>
    public class CommonData : ICommonData
    {
    }
}
