/*
 * Exposes one element type's private properties as a property collection, fetching them from a
 * default property store on every enumeration using the factory, type and current script. The
 * indexer splits a semicolon-separated lookup into a path for GetProperty and reads or writes the
 * matched property's value.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using System.Linq;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.ScreenDesign.Properties
{
    [System.Serializable]
    public class PrivatePropertyCollection : PropertyCollectionConcreteBase
    {
        private readonly IDefaultPropertyStore _defaultPropertyStore;
        private readonly IPropertyFactory _propFactory;
        private readonly string _type;
        /// <summary>
        /// The only mutable field, so a theme change alters what later enumerations fetch.
        /// </summary>
        private dynamic _script;

        public PrivatePropertyCollection(IPropertyFactory propFactory, string type, object script, IDefaultPropertyStore defaultPropertyStore)
        {
            _defaultPropertyStore = defaultPropertyStore;
            _propFactory = propFactory;
            _script = script;
            _type = type;
        }

        public override object this[string lookup]
        {
            get { return GetLookupValue(lookup); }
            set { SetLookupValue(lookup, value); }
        }

        public override IEnumerator<IProperty> GetEnumerator()
        {
            const int zeroCount = 0;
            // A null store or result yields an empty sequence.
            IEnumerable<IProperty> props = _defaultPropertyStore?.GetPrivateProperties(_propFactory, _type, _script);
            var attributeEnumerator = props?.GetEnumerator();

            if (props?.Count() > zeroCount)
            {
                while (attributeEnumerator?.MoveNext() == true)
                    yield return attributeEnumerator.Current;
            }
        }

        public override void SetScriptOnThemeChange(object script)
        {
            _script = script;
        }

        private object GetLookupValue(string lookup)
        {
            var prop = this.GetProperty(lookup.Split(';'));
            // Unwrapped values, or null when nothing matches, are returned unchanged.
            if (!(prop?.Value is IValueContainer wrapper)) return prop?.Value;
            return wrapper.Data;
        }

        private void SetLookupValue(string lookup, object value)
        {
            var prop = this.GetProperty(lookup.Split(';'));

            if (prop == null) return;
            // A wrapper keeps its identity and only its Data changes; otherwise a value that is
            // not an IPropertyValue is stored as null.
            if (prop.Value is IValueContainer wrapper)
                wrapper.Data = value;
            else
                prop.Value = value as IPropertyValue;
        }
    }
}
