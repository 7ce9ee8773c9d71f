/*
 * Looks up navigation switches, screens and child objects of a master screen and inserts screens,
 * mostly by calling the same-named functions in the screen's Script with this screen as the first
 * argument. When such a function is absent, lookups return null and actions do nothing.
 * GetNavigationSwitch filters the script's switch list, while GetUniqueName checks names against
 * all switches from the target service's screen service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    internal sealed partial class MasterScreen : Screen, IMasterScreen
    {
        public IPropertyObject GetNavigationSwitch(int? id)
        {
            IPropertyObject navigationSwitch = null;

            if (id.HasValue)
            {
                IEnumerable<IPropertyObject> navigationSwitches = GetNavigationSwitches();

                // Compares the "NavigationId" property as invariant-culture text, so id 7 matches
                // a property whose string form is "7"; yields null when the script returns no list
                // or nothing matches.
                navigationSwitch = navigationSwitches?.FirstOrDefault(x => x.Properties?["NavigationId"] != null && x.Properties["NavigationId"].ToString() == id.Value.ToString(CultureInfo.InvariantCulture));

            }
            return navigationSwitch;
        }

        public IEnumerable<IPropertyObject> GetNavigationSwitches()
        {
            if (Script.ContainsKey("GetNavigationSwitches"))
            {
                // A script result of another type makes this cast throw InvalidCastException.
                return (IEnumerable<IPropertyObject>)Script.Invoke("GetNavigationSwitches", new object[] { this })?.ToValue();
            }

            return null;
        }

        public IPropertyObject GetScreens()
        {
            if (Script.ContainsKey("GetScreens"))
            {
                return (IPropertyObject)Script.Invoke("GetScreens", new object[] { this })?.ToValue();
            }

            return null;
        }

        public IList<IPropertyObject> GetTargetObjects(IList<object> nameList, IPropertyObject parent)
        {
            List<IPropertyObject> targetObjects = new List<IPropertyObject>();
            // Names without a matching child are skipped, so the result can be shorter than
            // nameList; duplicate names add the same object twice.
            foreach (object name in nameList)
            {
                IPropertyObject targetObject = parent.PropertyObjects.FirstOrDefault(x => x.Name == name.ToString());
                if (targetObject != null) targetObjects.Add(targetObject);
            }
            return targetObjects;
        }

        public string GetUniqueName(string type, int id)
        {
            string suggestedUniqueName = type + id.ToString(CultureInfo.InvariantCulture);
            IEnumerable<IPropertyObject> navigationSwitches = mTargetService.ScreenService.GetAllNavigationSwitches();
            if (navigationSwitches != null && navigationSwitches.Count() > 0)
            {
                if (navigationSwitches.Any(x => Equals(x.Name, suggestedUniqueName)))
                {
                    // Raises id until the name is free, e.g. with "Switch3" taken and "Switch4"
                    // free, type "Switch" and id 3 give "Switch4".
                    while (navigationSwitches.Any(x => Equals(x.Name, suggestedUniqueName)))
                    {
                        id++;
                        suggestedUniqueName = type + id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            return suggestedUniqueName;
        }

        public void Initialize()
        {
            if (Script.ContainsKey("Initialize"))
            {
                Script.Invoke("Initialize", new object[] { this });
            }
        }

        public void InsertAt(int index, IPropertyObject screen)
        {
            if (Script.ContainsKey("InsertAt") && screen != null)
            {
                // A null screen is ignored without calling the script.
                Script.Invoke("InsertAt", new object[] { this, index, screen });
            }
        }
    }
}
