/*
 * Pairs a variable component with optional explorer object identifiers and a symbol-folder flag;
 * the constructor never sets IsSymbolFolder, so it stays false until assigned.
 */
using System.Collections.Generic;
using Bellero.Core.Events;
using Bellero.Modules.Variables.ViewModels;

namespace Bellero.Modules.Variables
{
    internal class ChildViewInfo
    {
        public ChildViewInfo(IVariableComponent component, IList<ObjectIdentifier> explorerIds = null)
        {
            Component = component;
            ExplorerIds = explorerIds;
        }

        public IVariableComponent Component { get; set; }

        public IList<ObjectIdentifier> ExplorerIds { get; set; }

        public bool IsSymbolFolder { get; set; }
    }
}
