/*
 * Holds an id, a navigation type and an initially empty list of child nodes.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interfaces.Helper;

namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    internal class NavigationInfo : INavigationInfo
    {
        public NavigationInfo(int id, string type)
        {
            Id = id;
            NavigationType = type;
            // Created here so ChildrenInfo is never null; the property has no setter, so children
            // are added to this list.
            ChildrenInfo = new List<INavigationInfo>();
        }

        public IList<INavigationInfo> ChildrenInfo { get; }

        public int Id { get; }

        public string NavigationType { get; }
    }
}
