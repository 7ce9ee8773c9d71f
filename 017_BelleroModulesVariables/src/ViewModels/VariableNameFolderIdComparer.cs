using System;
using System.Collections.Generic;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>Variables are the same when they have the same name in the same folder.</summary>
    internal sealed class VariableNameFolderIdComparer : IEqualityComparer<Variable>
    {
        public bool Equals(Variable x, Variable y) =>
            ReferenceEquals(x, y) || x != null && y != null && string.Equals(x.Name, y.Name, StringComparison.OrdinalIgnoreCase) && x.FolderId == y.FolderId;

        public int GetHashCode(Variable obj) => StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name ?? string.Empty) ^ obj.FolderId.GetHashCode();
    }
}
