using System.Collections.Generic;

namespace JaldeMex.SymbolSharing
{
    public partial class LinkSpecificProperties
    {
        /// <summary>Every identification property, for the screens that list them.</summary>
        public IEnumerable<KeyValuePair<string, string>> IdentificationProperties => _Properties;

        /// <summary>The names of the identification properties.</summary>
        public List<string> GetListOfIdentificationProperties()
        {
            return new List<string>(_Properties.Keys);
        }
    }
}
