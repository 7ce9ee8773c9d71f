/*
 * Builds navigation switches, resolves navigation type names and converts script tables into plain
 * dictionaries and lists for this master screen. Navigation switches come from one of two sources:
 * a script function when no template data is given, or else one switch per panel or sub-folder in
 * the screen's folder. System expressions and operations come from optional script functions. A
 * recursive converter (GetValue, CreateDictionary, CreateList) copies those tables and drops null
 * values. Property-change handlers pass size and property edits on to resolution updates, property
 * refresh and a screen-data-changed event.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Services;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    internal sealed partial class MasterScreen : Screen, IMasterScreen
    {
        private IEnumerable<IPropertyObject> GetNavigationSwitchesForNavigationTypeChange(
            IDictionary<string, object> navigationSwitchData)
        {
            // With no template data, the script builds the switches; if it has no such function,
            // the method falls through to return null.
            if (navigationSwitchData == null)
            {
                if (Script.ContainsKey("GetNavigationSwitchesForNavigationTypeChange"))
                {
                    return Script.Invoke("GetNavigationSwitchesForNavigationTypeChange", new object[] { this })?.ToValue();
                }
            }
            else if (Helpers.ScreenDesign.TreeModelHelper.GetPanelFolder(mTargetService.ScreenService.GetTreeModel(ScreenDesignItemType.Screen) as ITreeModel, Id) is IScreenFolderModel parent)
            {
                List<IPropertyObject> navigationSwitches = new List<IPropertyObject>();

                foreach (var item in parent.Children)
                {
                    object labelAttributes = null;
                    string imagePath = string.Empty;
                    int securityLevel = 0;
                    int navigationId = -1;
                    // Only panel entries whose Type text equals the Panel item type, and folder
                    // entries, become switches; any other child leaves navigationId at -1 and is
                    // skipped.
                    if (item is PanelTreeModel model && model.Type == ScreenDesignItemType.Panel.ToString())
                    {
                        navigationId = model.PanelId;
                        var panel = mTargetService.ScreenService.GetElement(model.PanelId,
                            ScreenDesignItemType.Panel);
                        GetLabelIconSecurityLevelProperties(out labelAttributes, out imagePath, out securityLevel,
                            panel);
                    }
                    else if (item is IScreenFolderModel folderModel)
                    {
                        // A sub-folder navigates to its own master screen, so its switch takes
                        // that screen's id.
                        navigationId = folderModel.MasterScreen.Id;
                        GetLabelIconSecurityLevelProperties(out labelAttributes, out imagePath, out securityLevel,
                            folderModel as IPropertyObject);
                    }

                    if (navigationId != -1)
                    {
                        var name = GetUniqueName("_NavigationSwitch", navigationId);
                        // The caller's dictionary is reused as the template: Name is overwritten
                        // on each pass before the factory call, so the dictionary keeps the last
                        // switch's name afterwards.
                        navigationSwitchData["Name"] = name;
                        var navigationSwitch =
                            Factory.CreateModelFromData(navigationSwitchData["Type"].ToString(), navigationSwitchData);

                        // System properties are set first so that the navigation, text, image and
                        // security values written next are the ones the switch keeps.
                        SetSystemPropertiesForSelfAndDesendents(navigationSwitch);
                        navigationSwitch.Properties["NavigationId"] = navigationId;
                        UpdatePropertyValue(navigationSwitch, "Text", labelAttributes);
                        navigationSwitch.Properties["ImagePath"] = imagePath;
                        navigationSwitch.Properties["SecurityLevel"] = securityLevel;
                        navigationSwitches.Add(navigationSwitch);
                    }
                }
                return navigationSwitches;
            }
            return null;
        }

        private string GetNavigationType(int enumValue)
        {
            // Searches the script's NavigationTypes global for the entry whose value equals
            // enumValue and returns its key; when no entry matches, FirstOrDefault gives a default
            // pair whose Key is null.
            return scriptAccessService.GetGlobal("NavigationTypes").ToDictionary()
                .FirstOrDefault(x => (int)(x.Value.ToValue()) == enumValue).Key;
        }

        private string GetRootContainerType(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            // Both null data and data without a Type key give an empty string, never null.
            if (data.ContainsKey("Type"))
            {
                return data["Type"].ToString();
            }
            return string.Empty;
        }

        private IList<IDictionary<string, object>> GetSystemExpressions()
        {
            // When the script does not define the function, an empty list is returned instead of
            // null.
            if (Script.ContainsKey("GetSystemExpressions"))
            {
                var wrappedParserExpressions = Script.GetWrappedTable(Script.Invoke("GetSystemExpressions", new object[] { this }));
                return ParseTable(wrappedParserExpressions);
            }
            return new List<IDictionary<string, object>>();
        }

        private IList<IDictionary<string, object>> GetSystemOperations()
        {
            if (Script.ContainsKey("GetSystemOperations"))
            {
                var wrappedParserOperations = Script.GetWrappedTable(Script.Invoke("GetSystemOperations", new object[] { this }));
                return ParseTable(wrappedParserOperations);
            }
            return new List<IDictionary<string, object>>();
        }

        private void MainScreenPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only events that carry the actual property name are checked; a change to Height or
            // Width triggers a new target resolution.
            if (e is PropertyChangedWithNameEventArgs namedArgs)
            {
                if (namedArgs.ActualPropertyName == "Height" || namedArgs.ActualPropertyName == "Width")
                {
                    TargetResolutionUpdate();
                }
            }
        }

        private void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Properties refresh under the changed property's full name; the change event below is
            // published for any sender, if a publisher can be resolved.
            if (sender is IProperty property)
            {
                var fullName = property.GetFullName();
                UpdateProperties(fullName, null);
            }
            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            publisher?.Publish(new Interface.EventHandlers.ScreenServiceDataChangedArgs());
        }

        private IProperty UpdatePropertyAndValue(IProperty property)
        {
            // The clone comes from the property's own CheckAndClone delegate. The result is the
            // clone only when the property is also IPropertyExt, after the default update event is
            // raised; every other case gives null.
            if (property != null && property.CheckAndClone != null)
            {
                var cloneProperty = property.CheckAndClone(property, null);
                if (property is IPropertyExt propertyExt)
                {
                    propertyExt.RaiseDefaultUpdateEvent(cloneProperty);
                    return cloneProperty;
                }
            }
            return null;
        }

        private static IDictionary<string, object> CreateDictionary(IDictionary<string, object> target)
        {
            if (target == null)
            {
                return null;
            }
            // Entries whose converted value is null are left out, so the copy can have fewer keys
            // than the source.
            Dictionary<string, object> resultDictionary = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in target)
            {
                var resultValue = GetValue(pair.Value);
                if (resultValue != null)
                {
                    resultDictionary.Add(pair.Key, resultValue);
                }
            }
            return resultDictionary;
        }

        private static IList<object> CreateList(IList<object> target)
        {
            if (target == null)
            {
                return null;
            }
            // Null items are dropped, so the indexes in the result can shift compared with the
            // source list.
            List<object> resultList = new List<object>();
            foreach (object value in target)
            {
                var resultValue = GetValue(value);
                if (resultValue != null)
                {
                    resultList.Add(resultValue);
                }
            }
            return resultList;
        }

        private static object GetValue(object target)
        {
            object resultValue;
            // A table that acts as a list is checked first, because such a table also matches
            // IDictionary.
            if (IsListTable(target))
            {
                resultValue = CreateList(target as IList<object>);
            }
            else if (target is IDictionary<string, object> dictionary)
            {
                resultValue = CreateDictionary(dictionary);
            }
            else
            {
                resultValue = target;
            }
            return resultValue;
        }

        private static bool IsListTable(object target)
        {
            // A table counts as a list only when it implements both interfaces, has no keyed
            // entries and has at least one list item. For example, a table with two list items and
            // no keys becomes a list of two; an empty table counts as a dictionary and becomes an
            // empty one.
            if (target is IDictionary<string, object> dictionary && target is IList<object> list)
            {
                if (dictionary.Count == 0 && list.Count != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static IList<IDictionary<string, object>> ParseTable(IList<object> list)
        {
            var result = new List<IDictionary<string, object>>();
            // Items that are not dictionaries give null from CreateDictionary and are skipped, so
            // only keyed rows reach the result.
            foreach (var item in list)
            {
                var row = CreateDictionary(item as IDictionary<string, object>);
                if (row != null)
                {
                    result.Add(row);
                }
            }
            return result;
        }
    }
}
