using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using Unity;
using Unity.Lifetime;

namespace Bellero.UI.Shared.Common
{
    /// <summary>
    /// A config section of container registrations, in the shape of a Unity "unity" section:
    /// <c>&lt;register type="IService, Assembly" mapTo="Service, Assembly" name=""&gt;&lt;lifetime type="singleton" /&gt;&lt;/register&gt;</c>
    /// (the lifetime may also stand as an attribute).
    /// A later registration of the same type and name replaces an earlier one.
    /// Beside the registrations, the section lists the view keys of the module's screen controller, one element per key:
    /// <c>&lt;viewCompositionKey list="ProjectLoad" viewKey="ProjectExplorerView" viewModelKey="ProjectExplorerViewModel" regionName="" /&gt;</c>
    /// (the list is ApplicationLoad, ProjectLoad, RegionLoad, OnDemandLoad or DynamicLoad; a region key names its region).
    /// </summary>
    public class TypeRegistrationSection : ConfigurationSection
    {
        public const string SectionName = "unity";

        private readonly List<(string Type, string MapTo, string Name, string Lifetime)> _registrations = new List<(string, string, string, string)>();

        private readonly List<(string List, string ViewKey, string ViewModelKey, string RegionName)> _viewCompositionKeys = new List<(string, string, string, string)>();

        public IReadOnlyList<(string Type, string MapTo, string Name, string Lifetime)> Registrations => _registrations;

        public IReadOnlyList<(string List, string ViewKey, string ViewModelKey, string RegionName)> ViewCompositionKeys => _viewCompositionKeys;

        protected override void DeserializeSection(XmlReader reader)
        {
            var document = new XmlDocument();
            document.Load(reader);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("register"))
            {
                var type = element.GetAttribute("type");
                if (string.IsNullOrEmpty(type))
                {
                    throw new ConfigurationErrorsException("A register element has no type.");
                }

                var mapTo = element.GetAttribute("mapTo");
                var lifetime = element.GetAttribute("lifetime");
                if (element["lifetime"] is XmlElement lifetimeElement)
                {
                    lifetime = lifetimeElement.GetAttribute("type");
                }

                _registrations.Add((type, string.IsNullOrEmpty(mapTo) ? type : mapTo, NullIfEmpty(element.GetAttribute("name")), lifetime));
            }

            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("viewCompositionKey"))
            {
                _viewCompositionKeys.Add((element.GetAttribute("list"), element.GetAttribute("viewKey"), element.GetAttribute("viewModelKey"), NullIfEmpty(element.GetAttribute("regionName"))));
            }
        }

        internal void Apply(IUnityContainer container)
        {
            foreach (var (typeName, mapToName, name, lifetime) in _registrations)
            {
                var from = Type.GetType(typeName, true);
                var to = Type.GetType(mapToName, true);
                if (string.Equals(lifetime, "singleton", StringComparison.OrdinalIgnoreCase) || string.Equals(lifetime, nameof(ContainerControlledLifetimeManager), StringComparison.Ordinal))
                {
                    container.RegisterType(from, to, name, new ContainerControlledLifetimeManager());
                }
                else
                {
                    container.RegisterType(from, to, name, new TransientLifetimeManager());
                }
            }
        }

        private static string NullIfEmpty(string value) => string.IsNullOrEmpty(value) ? null : value;
    }
}
