using System;
using System.Collections.Generic;

namespace Domain.Core.VariableManagement
{
    /// <summary>Local variables of one screen are the same when their names are (a screen holds each name once).</summary>
    public class LocalVariableNameComparer : IEqualityComparer<LocalVariable>
    {
        public bool Equals(LocalVariable x, LocalVariable y) =>
            ReferenceEquals(x, y) || x != null && y != null && string.Equals(x.Name, y.Name, StringComparison.Ordinal);

        public int GetHashCode(LocalVariable obj) => obj?.Name == null ? 0 : StringComparer.Ordinal.GetHashCode(obj.Name);
    }
}
