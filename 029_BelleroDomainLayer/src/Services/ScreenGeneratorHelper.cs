/*
 * Keeps one shared record of which screens and contents must be generated again, so code that
 * changes a widely used item can mark every panel it affects. Ids sit in two sets, and per-parent
 * counts of property objects sit in two dictionaries keyed by PropertyObjectIdentifier; a type
 * string of Screen or Content picks which set or dictionary a call touches. The binding methods
 * find the binding sources registered for a changed converter, alarm, variable, recipe or similar
 * item, walk each to its root screen and mark it, then ask the binding service's unloaded-panel
 * data for panels not currently loaded. The Get methods return copies, and the Clear and Remove
 * methods reset the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services
{
    // The purpose of this class is to determine which screen generator to use.
    // eg. if a symbol is updated which is used in many places, the screens that are modified is easier to maintain in this
    // class rather than keeping track in the symbol instance.
    public sealed class ScreenGeneratorHelper
    {
        /// <summary>
        /// Created on the first read of Instance; every caller then shares this one object and so
        /// the same modified-id sets and counters.
        /// </summary>
        static private ScreenGeneratorHelper instance;
        public static ScreenGeneratorHelper Instance
        {
            get
            {
                if (instance == null)
                    instance = new ScreenGeneratorHelper();
                return instance;
            }
        }

        // These variables track changes made to both screens and contents.
        // Justification for using HashSet rather than List:
        // 1) Maintaining unique list
        // 2) Function provided that is directly used elsewhere # Contains
        private HashSet<int> modifedContentIds = new HashSet<int>();
        private HashSet<int> modifedScreenIds = new HashSet<int>();

        // Using a dictionary to track property objects added/ removed for each screen / content.

        // Key 1) PropertyObjectIdentifier Unique ID (based on screen id - in combination of property object type)
        // Key 2) Property object count

        private Dictionary<PropertyObjectIdentifier, int> propertyObjectCountForContent = new Dictionary<PropertyObjectIdentifier, int>();
        /// <summary>
        /// An entry exists only while its count is at least 1, because the remove helper drops a
        /// key once its count reaches 0.
        /// </summary>
        private Dictionary<PropertyObjectIdentifier, int> propertyObjectsCountForScreen = new Dictionary<PropertyObjectIdentifier, int>();

        public void AddModifiedContent(int contentId)
        {
            modifedContentIds.Add(contentId);
        }

        public void AddModifiedScreen(int screenId)
        {
            modifedScreenIds.Add(screenId);
        }

        /// <summary>
        /// Routes by the model's Type string: Screen goes to the screen set and Content to the
        /// content set, while any other type, such as Symbol, or a null screen records nothing.
        /// </summary>
        public void AddModifiedScreen(IScreenModel screen)
        {
            if (screen != null)
            {
                if (screen.Type == ScreenDesignItemType.Screen.ToString())
                {
                    AddModifiedScreen(screen.Id);
                }
                else if (screen.Type == ScreenDesignItemType.Content.ToString())
                {
                    AddModifiedContent(screen.Id);
                }
            }
        }

        public void ClearModifiedContents()
        {
            modifedContentIds.Clear();
        }

        public void ClearModifiedScreens()
        {
            modifedScreenIds.Clear();
        }

        /// <summary>
        /// Returns a list copy, so the caller can enumerate it while ids are added to or cleared
        /// from this object.
        /// </summary>
        public IEnumerable<int> GetModifiedContentIds()
        {
            return modifedContentIds.ToList();
        }

        public IEnumerable<int> GetModifiedScreenIds()
        {
            return modifedScreenIds.ToList();
        }

        public IEnumerable<int> GetPropertyObjectContents()
        {
            // Yields one id per key, so a content holding property objects of two types appears
            // twice; the sequence is built from the dictionary only when enumerated.
            return propertyObjectCountForContent.Select(ky => ky.Key.ParentId);
        }

        public IEnumerable<int> GetPropertyObjectScreens()
        {
            return propertyObjectsCountForScreen.Select(ky => ky.Key.ParentId);
        }

        public bool IsContentModified(int contentId)
        {
            return modifedContentIds.Contains(contentId);
        }

        public bool IsScreenModified(int screenId)
        {
            return modifedScreenIds.Contains(screenId);
        }

        /// <summary>
        /// Increments the count for this parent and object type in the dictionary chosen by
        /// screenType; types other than Content and Screen change nothing.
        /// </summary>
        public void PropertyObjectAddForScreenContent(int screenId, string screenType, string objectType)
        {
            if (screenType == ScreenDesignItemType.Content.ToString())
            {
                UpdateScreenContentPropertyObjectAdd(propertyObjectCountForContent, screenId, objectType);
            }
            else if (screenType == ScreenDesignItemType.Screen.ToString())
            {
                UpdateScreenContentPropertyObjectAdd(propertyObjectsCountForScreen, screenId, objectType);
            }
        }

        /// <summary>
        /// Removing a type that has no recorded count for this parent leaves the dictionary
        /// unchanged.
        /// </summary>
        public void PropertyObjectRemoveForScreenContent(int screenId, string screenType, string objectType)
        {
            if (screenType == ScreenDesignItemType.Content.ToString())
            {
                UpdateScreenContentPropertyObjectRemove(propertyObjectCountForContent, screenId, objectType);
            }
            else if (screenType == ScreenDesignItemType.Screen.ToString())
            {
                UpdateScreenContentPropertyObjectRemove(propertyObjectsCountForScreen, screenId, objectType);
            }
        }

        /// <summary>
        /// Only the modified set changes; the property object counts for this id stay as they are.
        /// </summary>
        public void RemoveModifiedContents(int contentId)
        {
            modifedContentIds.Remove(contentId);
        }

        public void RemoveModifiedScreens(int screenId)
        {
            modifedScreenIds.Remove(screenId);
        }

        /// <summary>
        /// Drops every object-type count recorded for the deleted id but leaves the modified-id
        /// sets untouched.
        /// </summary>
        public void ScreenContentDelete(int screenId, string screenType)
        {
            if (screenType == ScreenDesignItemType.Content.ToString())
            {
                UpdateScreenContentDelete(propertyObjectCountForContent, screenId);
            }
            else if (screenType == ScreenDesignItemType.Screen.ToString())
            {
                UpdateScreenContentDelete(propertyObjectsCountForScreen, screenId);
            }
        }

        // when ids change, the dictionaries need to be linked appropriately so that the screen generator
        // can re-generate the new content.
        public void UpdateScreenContentIdChangeForPropertyObject(int oldId, int newId, string screenType)
        {
            // The new id is marked modified even if the old id was not, so the renumbered item is
            // always picked up for generation.
            if (screenType == ScreenDesignItemType.Content.ToString())
            {
                RemoveModifiedContents(oldId);
                AddModifiedContent(newId);
                UpdateScreenContentIDChange(propertyObjectCountForContent, oldId, newId);
            }
            else if (screenType == ScreenDesignItemType.Screen.ToString())
            {
                RemoveModifiedScreens(oldId);
                AddModifiedScreen(newId);
                UpdateScreenContentIDChange(propertyObjectsCountForScreen, oldId, newId);
            }
        }

        #region HELPER FUNCTIONS

        private void UpdateScreenContentDelete(IDictionary<PropertyObjectIdentifier, int> dict, int screenId)
        {
            // Keys are copied with ToList because removing from a dictionary while enumerating its
            // own key collection throws.
            foreach (PropertyObjectIdentifier ky in dict.Keys.ToList())
            {
                if (ky.ParentId == screenId)
                {
                    dict.Remove(ky);
                }
            }
        }

        private void UpdateScreenContentIDChange(IDictionary<PropertyObjectIdentifier, int> dict, int oldId, int newId)
        {
            foreach (PropertyObjectIdentifier ky in dict.Keys.ToList())
            {
                if (ky.ParentId == oldId)
                {
                    // Each matching key is re-added under newId with the same count, e.g. (5,
                    // "Trend") with 3 becomes (9, "Trend") with 3; newId must not already hold a
                    // count for that object type, since Add throws on a duplicate key.
                    int existingValue = dict[ky];
                    dict.Remove(ky);

                    PropertyObjectIdentifier updateKY = new PropertyObjectIdentifier(newId, ky.ObjectType);
                    dict.Add(updateKY, existingValue);
                }
            }
        }

        private void UpdateScreenContentPropertyObjectAdd(IDictionary<PropertyObjectIdentifier, int> dict, int screenId, string objecytType)
        {
            // The initial 1 is overwritten by TryGetValue, which sets 0 on a miss, and the else
            // branch stores 1 itself; e.g. an absent key becomes 1, and the next add turns 1 into
            // 2.
            int value = 1;
            PropertyObjectIdentifier uniqueKey = new PropertyObjectIdentifier(screenId, objecytType);
            if (dict.TryGetValue(uniqueKey, out value))
            {
                value++;
                dict[uniqueKey] = value;
            }
            else
            {
                dict[uniqueKey] = 1;
            }
        }

        private void UpdateScreenContentPropertyObjectRemove(IDictionary<PropertyObjectIdentifier, int> dict, int screenId, string objectType)
        {
            int value = 0;
            PropertyObjectIdentifier uniqueKey = new PropertyObjectIdentifier(screenId, objectType);
            if (dict.TryGetValue(uniqueKey, out value))
            {
                // E.g. a count of 2 becomes 1 and stays, while a count of 1 becomes 0 and the key
                // is removed below.
                value--;
                dict[uniqueKey] = value;

                if (value < 1)
                {
                    // this avoids the screen or content having to be re-generated when it is not necessary
                    dict.Remove(uniqueKey);
                }
            }
        }

        #endregion

        #region UPDATE FOR BINDINGS

        /// <summary>
        /// Follows a binding source from its target property to the owning property object and its
        /// root screen, then marks that root; Symbol roots go into the screen set here. If the
        /// property object is also a converter and a binding service is given, the converter's own
        /// bound panels are marked as well.
        /// </summary>
        public void UpdateFromBindingSource(IBindingSource source, IBindingService bindingService = null)
        {
            if (source != null && source.TargetProperty != null)
            {
                IBindableProperty bp = source.TargetProperty as IBindableProperty;
                IPropertyObject propertyObject = bp?.GetPropertyObject();
                AbstractGraphicObjectModel parentPanel = propertyObject as AbstractGraphicObjectModel;

                IScreenModel rootScreen = parentPanel?.RootScreen as IScreenModel;
                if (rootScreen != null)
                {
                    if ((rootScreen.Type == ScreenDesignItemType.Screen.ToString() || rootScreen.Type == ScreenDesignItemType.Symbol.ToString()))
                    {
                        AddModifiedScreen(rootScreen.Id);
                    }
                    else if (rootScreen.Type == ScreenDesignItemType.Content.ToString())
                    {
                        AddModifiedContent(rootScreen.Id);
                    }
                }
                IConverterData converter;
                if ((converter = propertyObject as IConverterData) != null && bindingService != null)
                {
                    // The service must also implement IBindingServiceInternal; otherwise the cast
                    // yields null and the converter step is skipped.
                    IDictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> collection = (bindingService as IBindingServiceInternal)?.GetConverterBindingSources(converter.Id, converter.Name);
                    if (collection != null)
                    {
                        // The name is passed only for id -1, matching the key rule in
                        // UpdateFromLoadedPanel; this calls back into UpdateFromBindingSource for
                        // each source bound to the converter, so marks spread along chains of
                        // converters.
                        UpdateScreenIdFromConverter(converter.Id, converter.Id == -1 ? converter.Name : null, bindingService, collection);
                    }
                }
            }
        }

        /// <summary>
        /// Each pair's Key is the item type string and its Value the id; pairs whose type is
        /// neither Screen nor Content, and a null or empty list, record nothing.
        /// </summary>
        private void UpdateForUnloadedPanel(IList<KeyValuePair<string, int>> screenIds)
        {
            if (screenIds != null && screenIds.Any())
            {
                foreach (KeyValuePair<string, int> item in screenIds)
                {
                    if (item.Key == ScreenDesignItemType.Screen.ToString())
                    {
                        AddModifiedScreen(item.Value);
                    }
                    else if (item.Key == ScreenDesignItemType.Content.ToString())
                    {
                        AddModifiedContent(item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// bindingService is passed by ref so a service resolved here from DomainServiceLocator
        /// flows back to the caller, which then uses it for the unloaded-panel lookup.
        /// </summary>
        private void UpdateFromLoadedPanel(int id, string name, ref IBindingService bindingService, IDictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            if (bindingService == null)
            {
                bindingService = DomainServiceLocator.Default.Resolve<IBindingService>();
            }

            BindingSourceKeyValuePair key = new BindingSourceKeyValuePair();
            key.Id = id;
            // The name joins the key only when id is -1: id 7 with name "Speed" looks up (7,
            // null), while id -1 looks up (-1, "Speed").
            key.Name = id == -1 ? name : null;
            UpdateFromLoadedPanel(objectSourceCollection, key, bindingService);
        }

        /// <summary>
        /// Generic over the key type so recipe lookups can use string keys; a missing key or a null
        /// list does nothing, and each source the collection yields is passed to
        /// UpdateFromBindingSource.
        /// </summary>
        private void UpdateFromLoadedPanel<T>(IDictionary<T, Utilities.WeakCollection<IBindingSource>> objectSourceCollection, T bindingKey, IBindingService bindingService)
        {
            if (objectSourceCollection != null && objectSourceCollection.ContainsKey(bindingKey))
            {
                Utilities.WeakCollection<IBindingSource> bindingList = objectSourceCollection[bindingKey];
                if (bindingList != null)
                {
                    foreach (IBindingSource source in bindingList)
                    {
                        UpdateFromBindingSource(source, bindingService);
                    }
                }
            }
        }

        private void UpdateFromLoadedPanelForAlarm(int id, string name, ref IBindingService bindingService, Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            if (bindingService == null)
            {
                bindingService = DomainServiceLocator.Default.Resolve<IBindingService>();
            }

            BindingSourceKeyValuePair key = new BindingSourceKeyValuePair();
            key.Id = id;
            // Unlike the general overload, the name is always part of the key, whatever the id.
            key.Name = name;
            UpdateFromLoadedPanel(objectSourceCollection, key, bindingService);
        }

        /// <summary>
        /// Marks loaded panels through sources keyed by the alarm record, then the unloaded panels
        /// the service reports for the group and record; this order matters because the first call
        /// may resolve bindingService.
        /// </summary>
        public void UpdateScreenIdFromAlarm(int alarmGroupId, string alarmGroupName, int alarmRecordId, string alarmName,
            IBindingService bindingService, Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            UpdateFromLoadedPanelForAlarm(alarmRecordId, alarmName, ref bindingService, objectSourceCollection);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromAlarm(alarmGroupId, alarmGroupName, alarmRecordId, alarmName);
            UpdateForUnloadedPanel(screenIds);
        }

        /// <summary>
        /// Loaded sources are looked up under the group's own id and name rather than a record's.
        /// </summary>
        public void UpdateScreenIdFromAlarmGroup(int id, string name, IBindingService bindingService,
            Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            UpdateFromLoadedPanelForAlarm(id, name, ref bindingService, objectSourceCollection);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromAlarm(id, name, 0, null);
            UpdateForUnloadedPanel(screenIds);
        }

        /// <summary>
        /// Unlike the other Update methods, this scans a mapper of binding sources directly and
        /// uses each matching entry's key as the screen: the key's Name is read as the screen type
        /// and its Id as the screen id. An entry matches when one of its alarm sources has
        /// AlarmBindObjectType AlarmGroupObjects and a Contents list holding a dictionary whose
        /// Name equals name or whose Expression parses to id.
        /// </summary>
        public void UpdateScreenIdFromAlarmGroupObjects(string name, int id, Dictionary<BindingSourceKeyValuePair,
            Dictionary<Guid, IBindingSource>> bindingSourceMapper)
        {
            List<BindingSourceKeyValuePair> screenKeys = new List<BindingSourceKeyValuePair>();
            foreach (var kvpair in bindingSourceMapper)
            {
                foreach (var item in kvpair.Value.Values.OfType<IAlarmBindingSource>())
                {
                    if (item.SourceValue.TryGetValue("AlarmBindObjectType", out var sourceObjectType) && sourceObjectType.ToString() == "AlarmGroupObjects") 
                    {
                       if (item.SourceValue.TryGetValue("Contents", out var contents))
                       {
                            var objList = contents as IList<Object>;
                            if (objList != null)
                            {
                                foreach(var content in objList.OfType<IDictionary<string, object>>())
                                {
                                    // A match on either the name or the numeric Expression is
                                    // enough; a negative id skips the Expression test, and a
                                    // non-numeric Expression does not match.
                                    if ((!string.IsNullOrEmpty(name) && content.TryGetValue("Name", out object keyValue) && keyValue.ToString() == name) ||
                                        (id >= 0 && content.TryGetValue("Expression", out object exValue) && int.TryParse(exValue?.ToString(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int exId) && exId == id))
                                    {
                                        screenKeys.Add(kvpair.Key);
                                        // One matching content is enough for this entry, so the
                                        // content loop stops.
                                        break;
                                    }
                                }
                            }
                       }
                        if (screenKeys.Contains(kvpair.Key))
                        {
                            // Also leaves the source loop, so each mapper key is added at most
                            // once.
                            break;
                        }
                    }
                }
            }
            // Keys whose Name is neither Screen nor Content are dropped by UpdateForUnloadedPanel.
            UpdateForUnloadedPanel(screenKeys.Select(x=>new KeyValuePair<string,int>(x.Name,x.Id)).ToList());
        }

        /// <summary>
        /// When reached from UpdateFromBindingSource, converterName is null unless converterId is
        /// -1.
        /// </summary>
        public void UpdateScreenIdFromConverter(int converterId, string converterName, IBindingService bindingService,
            IDictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            UpdateFromLoadedPanel(converterId, converterName, ref bindingService, objectSourceCollection);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromConverter(converterId, converterName);
            UpdateForUnloadedPanel(screenIds);
        }

        /// <summary>
        /// Same two steps as the converter variant: loaded panels through sources keyed by the
        /// group, then unloaded panels from the binding service.
        /// </summary>
        public void UpdateScreenIdFromDataLogging(int groupId, string groupName, IBindingService bindingService,
            Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            UpdateFromLoadedPanel(groupId, groupName, ref bindingService,
                objectSourceCollection);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromDataLogging(groupId, groupName);
            UpdateForUnloadedPanel(screenIds);
        }

        public void UpdateScreenIdFromLanguageText(int textId, string name, IBindingService bindingService,
            Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            UpdateFromLoadedPanel(textId, name, ref bindingService,
                objectSourceCollection);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromLanguageText(textId, name);
            UpdateForUnloadedPanel(screenIds);
        }

        /// <summary>
        /// Loaded panels are looked up by ingredient name alone, while the unloaded lookup receives
        /// all six family, group and ingredient values; the service is resolved here because this
        /// path skips the id-keyed overload that would do it.
        /// </summary>
        public void UpdateScreenIdFromRecipe(string familyName, string groupName, string ingredientName, int familyId, int groupId, int ingredientId, IBindingService bindingService, Dictionary<string, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            if (bindingService == null)
            {
                bindingService = DomainServiceLocator.Default.Resolve<IBindingService>();
            }
            UpdateFromLoadedPanel(objectSourceCollection, ingredientName, bindingService);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromRecipe(familyName, groupName, ingredientName, familyId, groupId, ingredientId);
            UpdateForUnloadedPanel(screenIds);
        }

        public void UpdateScreenIdFromTarget(int targetKey, string targetName, IBindingService bindingService,
            Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            UpdateFromLoadedPanel(targetKey, targetName, ref bindingService,
                objectSourceCollection);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromTarget(targetKey, targetName);
            UpdateForUnloadedPanel(screenIds);
        }

        public void UpdateScreenIdFromVariable(int variableId, string variableName, IBindingService bindingService,
            Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> objectSourceCollection)
        {
            UpdateFromLoadedPanel(variableId, variableName, ref bindingService, objectSourceCollection);
            List<KeyValuePair<string, int>> screenIds = bindingService.PanelUnloadedBindingData.GetPanelIdFromVariable(variableId, variableName);
            UpdateForUnloadedPanel(screenIds);
        }

        #endregion  // UPDATE FOR BINDINGS
    }

    /// <summary>
    /// This class is used as a key for the Dictionaries in the ScreenGeneratorHelper class. This will uniquely determine
    /// the Property Object Counter for the same screen/panel used in the class-ScreenGeneratorHelper.
    /// A class is used as all the properties must be part of the Equality equation.
    ///
    /// Definiton of  Equality : Two objects need to have the same the value in calling Equals
    /// Definiton of Identity : Two objects need to have the same reference. This generally occurs when a var references
    /// another var.
    /// </summary>
    /// <seealso cref="System.IEquatable{Bellero.DomainLayer.Services.PropertyObjectIdentifier}" />
    class PropertyObjectIdentifier : IEquatable<PropertyObjectIdentifier>
    {
        internal string ObjectType;
        internal int ParentId;
        public PropertyObjectIdentifier(int parentId, string objectType)
        {
            ParentId = parentId;
            ObjectType = objectType;
        }
        /// <summary>
        /// Compares ParentId and ObjectType by value; the default dictionary comparer uses this
        /// IEquatable implementation, so two separately built identifiers find the same entry.
        /// </summary>
        public bool Equals(PropertyObjectIdentifier other)
        {
            if (this.ParentId != other.ParentId || this.ObjectType != other.ObjectType)
            { 
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // XOR of the id and the string hash, so equal identifiers hash alike; ObjectType must
            // be non-null when this is called.
            return ParentId ^ ObjectType.GetHashCode();
        }
    }
}
