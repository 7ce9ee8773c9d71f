/*
 * Project metadata: name, GUID, target, creation date and versions, plus the project XML
 * navigator. It declares its own Initialize rather than extending IServiceReader.
 */
using System;
using System.Xml.XPath;

namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface IProjectServiceReader
    {
        DateTime DateCreated { get; }
        string ProjectGuid { get; }
        string ProjectName { get; }
        XPathNavigator ProjectServiceXmlNavigator { get; }
        Version ProjectVersion { get; }
        string TargetName { get; }
        Version VersionCreated { get; }
        bool Initialize();
    }
}
