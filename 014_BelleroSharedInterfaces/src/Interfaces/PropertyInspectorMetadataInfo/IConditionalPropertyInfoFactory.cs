/*
 * Fills an IConditionalPropertyInfo from a string-keyed dictionary item.
 */
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo
{
    public interface IConditionalPropertyInfoFactory
    {
        void SetupInfo(IConditionalPropertyInfo metadataInfo, IDictionary<string, object> item);
    }
}
