using System;
using Domain.Core.Common;

namespace Domain.Core.VariableManagement
{
    /// <summary>A variable that belongs to one screen (or panel) rather than to the project.</summary>
    public class LocalVariable : Variable
    {
    }

    /// <summary>The local variables of one screen.</summary>
    public interface ILocalVariableService : IServiceBase
    {
        /// <summary>The screen whose local variables this service holds.</summary>
        Guid ScreenId { get; }
    }
}
