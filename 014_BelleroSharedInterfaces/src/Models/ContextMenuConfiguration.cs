using System.Collections.Generic;
using System.Xml.Serialization;

namespace Bellero.SharedInterfaces.Models
{
    /// <summary>
    /// The context menu commands read from a module's XML configuration file.
    /// </summary>
    [XmlRoot("ContextMenuConfiguration")]
    public partial class ContextMenuConfiguration
    {
        [XmlArray("Commands")]
        [XmlArrayItem("Command")]
        public List<ContextModel> Commands { get; set; } = new List<ContextModel>();
    }
}
