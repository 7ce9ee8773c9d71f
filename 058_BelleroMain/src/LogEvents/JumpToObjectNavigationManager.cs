using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using Domain.Core.Common;

namespace Bellero.Main.LogEvents
{
    /// <summary>Opens the view of an object that an entry of the feedback zone or cross references points at: the editor of its kind ("BoolAlarmEditor"), at the object.</summary>
    public class JumpToObjectNavigationManager : IJumpToObjectNavigationManager
    {
        private readonly IEventManager _eventManager;

        public JumpToObjectNavigationManager(IEventManager eventManager)
        {
            _eventManager = eventManager;
        }

        public void NavigateToObject(NavigationObjectIdentifier objectIdentifier)
        {
            var navigation = new NavigateToViewEventArgs(objectIdentifier.ObjectType + "Editor");
            navigation.ObjectsToNavigate.Add(objectIdentifier);
            _eventManager.Publish(navigation);
        }
    }
}
