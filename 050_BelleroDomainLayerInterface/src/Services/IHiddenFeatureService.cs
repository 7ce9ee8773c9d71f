/*
 * Reports by name whether a feature is hidden, through a read-only map and a lookup, and keeps
 * error messages added by key.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    using System.Collections.Generic;

    public interface IHiddenFeatureService
    {
        IDictionary<string, string> ErrorMessages { get; }

        IReadOnlyDictionary<string, bool> HiddenFeatures { get; }

        bool IsFeatureHidden(string featureName);

        void AddErrorMessage(string key, string data);
    }
}
