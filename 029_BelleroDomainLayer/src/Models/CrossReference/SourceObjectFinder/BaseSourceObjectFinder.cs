/*
 * Base for checks that a source object exists: subclasses implement IsSourceObjectFound and share
 * GetBindingSourceValue to read the source string and value dictionary from a binding parameter
 * item.
 */
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Models.CrossReference.SourceObjectFinder
{
    public abstract class BaseSourceObjectFinder : ISourceObjectFinder
    {
        public abstract bool IsSourceObjectFound(SourceParameterItem sourceParameterItem);

        protected IDictionary<string, object> GetBindingSourceValue(SourceParameterItem sourceParameterItem, out string source)
        {
            source = null;
            if (sourceParameterItem is not BindingSourceParameterItem bindingSourceParameterItem)
            {
                return null;
            }

            if (!bindingSourceParameterItem.BindingSource.TryGetValue("Source", out source))
            {
                return null;
            }
            // A wildcard source returns null data while leaving source set; for example "Tank*"
            // yields source "Tank*" and a null result, so the subclasses' null-data checks apply
            // to it.
            if (source.Contains("*"))
            {
                return null;
            }

            if (bindingSourceParameterItem.BindingSource.TryGetValue("BindingSourceValue", out IDictionary<string, object> bindingSourceValues))
            {
                return bindingSourceValues;
            }

            return null;
        }
    }
}
