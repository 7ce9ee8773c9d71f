/*
 * Service reader exposing string-keyed triggers and actions as XPath navigators, and operations as
 * nested string-keyed navigator maps.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface IGlobalActionServiceReader : IServiceReader
    {
        IDictionary<string, XPathNavigator> Triggers { get; }
        IDictionary<string, IDictionary<string, XPathNavigator>> Operations { get; }
        IDictionary<string, XPathNavigator> Actions { get; }
    }
}
