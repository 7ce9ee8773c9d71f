using System.Xml.Serialization;

namespace Bellero.SharedInterfaces.Models
{
    public partial class ContextMenuConfiguration
    {
        /// <summary>
        /// Whether the context menu acts on several selected items at once; false when the file does not say.
        /// </summary>
        [XmlElement("MultipleSelectEnabled")]
        public bool MultipleSelectEnabled { get; set; }
    }
}
