using System;
using Domain.Core.BindingSystem;
using Domain.Core.CrossReferenceManagement;

namespace Bellero.Core.BindingManagement
{
    /// <summary>A kind of reference a search offers (a binding type, a converter, ...), by <see cref="Name"/>.</summary>
    public abstract class MarkerItem
    {
        public string Name { get; set; }
    }

    /// <summary>References through a binding of one <see cref="BindingType"/>.</summary>
    public class BindingMarkerItem : MarkerItem
    {
        public BindingType BindingType { get; set; }
    }

    /// <summary>
    /// References that are no binding: a converter by its name; a language table's texts, which stand as direct text
    /// (<see cref="NonBindingSourceType.DirectText"/>); the security matrix, which names security levels
    /// (<see cref="NonBindingSourceType.SecurityLevel"/>).
    /// </summary>
    public class NonBindingMarkerItem : MarkerItem
    {
        public NonBindingMarkerItem(NonBindingType sourceType)
        {
            SourceType = sourceType;
            Name = sourceType switch
            {
                NonBindingType.LanguageTable => nameof(NonBindingSourceType.DirectText),
                NonBindingType.SecurityMatrix => nameof(NonBindingSourceType.SecurityLevel),
                _ => sourceType.ToString()
            };
        }

        public NonBindingType SourceType { get; }
    }
}
