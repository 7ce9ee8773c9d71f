/*
 * Plain data holder for one property mapping: a source XPath, from and to types, a target property
 * path, a value lookup table and a default value.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace Bellero.LanreLix.Classes.V30.Model
{
    internal class Mapping
    {
        public string DefaultValue { get; set; }
        public string FromType { get; set; }
        public string PropertyPath { get; set; }
        public string ToType { get; set; }
        public Dictionary<object, object> ValueMapper { get; set; }
        public string XPath { get; set; }
    }
}
