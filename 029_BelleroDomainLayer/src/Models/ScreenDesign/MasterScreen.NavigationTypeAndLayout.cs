/*
 * Switches a master screen to another navigation type and forwards layout requests to optional
 * script entry points. ChangeNavigationType first captures the navigation switches and screens. It
 * then removes the children, sets the new type and clears the script field. Next it rebuilds
 * children, containers and resolution, runs script hooks, restores the switches and picks a parent
 * or child layout. The three short methods only call their named script entry when the script
 * defines it.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.Logging;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    internal sealed partial class MasterScreen : Screen, IMasterScreen, INamingService
    {
        /// <summary>
        /// Changes to the passed navigation type.
        /// </summary>
        /// <param name="newNavigationType">new navigation type</param>
        /// <param name="parentMasterType">Type that holds the full name of the parent master class.</param>
        public void ChangeNavigationType(int newNavigationType, string parentMasterType)
        {
            // Check that the master type has really changed
            string newNavigationTypeString = this.GetNavigationType(newNavigationType);

            // Returning early when the resolved type string matches the current one avoids tearing
            // down and rebuilding children for no change.
            if (MasterScreenType == newNavigationTypeString) return;

            IDictionary<string, dynamic> switchData = this.GetNavigationSwitchData(newNavigationType);

            // Switches are gathered before the children are removed, so they can be passed back to
            // AddNavigationSwitches after the rebuild.
            IEnumerable<IPropertyObject> navigationSwitches = GetNavigationSwitchesForNavigationTypeChange(switchData);

            // The screens object is read before removal and handed to the SetScreens hook once the
            // new type is set.
            IPropertyObject screens = GetScreens();
            RemoveChildrenForNavigationTypeChange ();

            MasterScreenType = newNavigationTypeString;
            // The field is cleared only after MasterScreenType changes, so the Script lookups
            // below do not reuse its earlier value.
            script = null;

            if (Script.ContainsKey("SetScreens"))
            {
                Script.Invoke("SetScreens", new object[] { screens });
            }
            
            AddChildrenForNavigationTypeChange();

            SetContainersThatAcceptChildren();

            TargetResolutionUpdate();

            if (Script.ContainsKey("Initialize"))
            {
                Script.Invoke("Initialize", new object[] { this });
            }

            AddNavigationSwitches (navigationSwitches);

            DecideParentOrChildLayout(parentMasterType);

            if (Script.ContainsKey("UpdatePropertiesOnNavigationType"))
            {
                Script.Invoke("UpdatePropertiesOnNavigationType", new object[] { this });
            }
                  
            // Both Id arguments are the current Id, since the change keeps the screen's Id.
            EventPublisher.Publish<IEventSubscribeBase>(IdChangedEvent.CreateEvent(new IdChangedEventArgs(this.Id, this.Id, this.Type)));
        }

        /// <summary>
        /// Like ChangeToParentLayout and ClearStackPanel, this does nothing when the script lacks
        /// the entry.
        /// </summary>
        public void ChangeToChildLayout()
        {
            if (Script.ContainsKey("ChangeToChildLayout"))
            {
                Script.Invoke("ChangeToChildLayout", new object[] { this });
            }
        }

        public void ChangeToParentLayout()
        {
            if (Script.ContainsKey("ChangeToParentLayout"))
            {
                Script.Invoke("ChangeToParentLayout", new object[] { this });
            }
        }

        public void ClearStackPanel()
        {
            if (Script.ContainsKey("ClearStackPanel"))
            {
                Script.Invoke("ClearStackPanel", new object[] { this });
            }
        }
    }
}
