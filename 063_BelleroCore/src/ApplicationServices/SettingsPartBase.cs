using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>
    /// Base of a part of the user settings (<see cref="IAppSettings"/>) that tells its changes, so the settings store it.
    /// A part names what it keeps by its data contract ([DataMember]); the settings keep that as its text.
    /// </summary>
    public abstract class SettingsPartBase : BindableBase, IXmlSerializable
    {
        /// <summary>The data contract namespace of the settings parts.</summary>
        public const string DataContractNamespace = "Bellero.Settings";

        XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            JsonConvert.PopulateObject(reader.ReadElementContentAsString(), this);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteString(JsonConvert.SerializeObject(this));
        }
    }
}
