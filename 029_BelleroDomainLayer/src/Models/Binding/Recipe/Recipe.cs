/*
 * Turns deserialized recipe binding data into binding sources and keeps recipe bindings in step
 * with recipe edits. RecipeLoadBindingData walks a nested dictionary tree of recipe-control
 * entries and family/group/ingredient entries. It builds the binding sources for each property
 * through the target service's binding service and hands each set out once by key. RecipeBinding
 * binds to a recipe source: it parses its source description, holds an integer fallback value that
 * raises change events, and checks itself against its target again whenever the source object
 * raises PropertyChanged. RecipeBindingImp creates these bindings and sources, registers them in a
 * RecipeBindingStore, and forwards family, group and ingredient add, remove and rename events to
 * that store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Recipe;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Recipe
{
    /// <summary>
    /// Holds loaded binding sources until they are fetched: LoadProperties fills two lookups, and
    /// each GetBindingSource overload hands out an entry at most once, removing it as it returns
    /// it.
    /// </summary>
    public class RecipeLoadBindingData : IRecipeLoadBindingData
    {
        #region Fields (3)

        /// <summary>
        /// Recipe-control bindings keyed by target id; LoadProperties only ever writes key 1. Each
        /// value maps a property name to its binding parts, such as "Source" and "Converter".
        /// </summary>
        private Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>> RecipeControlLoadDictionary;
        /// <summary>
        /// Ingredient bindings keyed by family id and name, group id and name, and ingredient name;
        /// the inner shape is the same as in the control lookup.
        /// </summary>
        private Dictionary<DomainLayer.Interface.Helpers.RecipeIngredientInfo, Dictionary<string, Dictionary<string, IBindingSource>>>
        RecipeIngredientLoadDictionary;
        /// <summary>
        /// Provides the binding service that creates every source and converter source; when it is
        /// null, the parts stored are null.
        /// </summary>
        private ITargetService targetService;

        #endregion Fields

        #region Constructors (1)

        public RecipeLoadBindingData(ITargetService service)
        {
            targetService = service;
            RecipeControlLoadDictionary = new Dictionary<int, Dictionary<string, Dictionary<string, IBindingSource>>>();
            RecipeIngredientLoadDictionary = new Dictionary<DomainLayer.Interface.Helpers.RecipeIngredientInfo, Dictionary<string, Dictionary<string, IBindingSource>>>();
        }

        #endregion Constructors

        #region Methods (8)

        // Public Methods (5)

        public void ClearElements()
        {
            // Empties both lookups but keeps them, so the instance can be loaded again; Dispose
            // calls this before it drops the references.
            RecipeControlLoadDictionary.Clear();
            RecipeIngredientLoadDictionary.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the control bindings for targetId only when bindingTargetType is exactly
        /// "Recipe" (ordinal, case-sensitive) and an entry exists. The entry is then removed. For
        /// example, after a RecipeControl section is loaded, GetBindingSource(1, "Recipe") returns
        /// it, and a repeated call returns null until the next load.
        /// </summary>
        public IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(int targetId, string bindingTargetType)
        {
            Dictionary<string, Dictionary<string, IBindingSource>> bindingSources = null;
            if (bindingTargetType.Equals("Recipe") && RecipeControlLoadDictionary.Count > 0)
            {
                if (RecipeControlLoadDictionary.ContainsKey(targetId))
                {
                    bindingSources = RecipeControlLoadDictionary[targetId];
                    RecipeControlLoadDictionary.Remove(targetId);
                }
            }
            return bindingSources;
        }

        /// <summary>
        /// A match depends on RecipeIngredientInfo's equality with the key built in LoadProperties.
        /// As in the other overload, a found entry is removed, and null means nothing is loaded for
        /// that key.
        /// </summary>
        public IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(DomainLayer.Interface.Helpers.RecipeIngredientInfo targetId)
        {
            Dictionary<string, Dictionary<string, IBindingSource>> bindingSources = null;
            if (RecipeIngredientLoadDictionary.Count > 0 && RecipeIngredientLoadDictionary.ContainsKey(targetId))
            {
                bindingSources = RecipeIngredientLoadDictionary[targetId];
                RecipeIngredientLoadDictionary.Remove(targetId);
            }

            return bindingSources;
        }

        /// <summary>
        /// Reads two top-level keys and ignores all others. "RecipeControl" holds a dictionary of
        /// property bindings. "RecipeFamily" holds a list of families; each has Id, Name and a
        /// RecipeGroup list, each group has Id, Name and a RecipeIngredient list, and each
        /// ingredient has Name and Value. After Dispose the lookups are null, so nothing happens.
        /// </summary>
        public void LoadProperties(Dictionary<string, object> deserializedProperties)
        {
            if (deserializedProperties != null && RecipeControlLoadDictionary != null && RecipeIngredientLoadDictionary != null)
            {
                if (deserializedProperties.Count > 0)
                {
                    foreach (var deserializedProperty in deserializedProperties)
                    {
                        if (deserializedProperty.Key.Equals("RecipeControl"))
                        {
                            Dictionary<string, object> retrieveRecipeControls = deserializedProperty.Value as Dictionary<string, object>;
                            Dictionary<string, Dictionary<string, IBindingSource>> recipeControlBindings = this.CreateProperties(retrieveRecipeControls);
                            // The control section always goes under key 1. Dictionary.Add throws
                            // if that key already exists, so ClearElements must run between two
                            // loads that both carry RecipeControl.
                            this.RecipeControlLoadDictionary.Add(1, recipeControlBindings);
                        }
                        else if (deserializedProperty.Key.Equals("RecipeFamily"))
                        {
                            // At every level, items that are not the expected list or dictionary
                            // are skipped. A dictionary that lacks Id, Name or its child-list key
                            // makes the indexer throw KeyNotFoundException.
                            List<object> lstRecipeFamily = deserializedProperty.Value as List<object>;
                            if (lstRecipeFamily != null)
                            {
                                foreach (var dr in lstRecipeFamily)
                                {
                                    var dictRecipeFamily = dr as Dictionary<string, object>;
                                    if (dictRecipeFamily != null)
                                    {
                                        // Ids are converted with the invariant culture, so the
                                        // string "12" or a boxed long 12 both become the int 12.
                                        int familyId = Convert.ToInt32(dictRecipeFamily["Id"], CultureInfo.InvariantCulture);
                                        object familyName = dictRecipeFamily["Name"];
                                        List<object> lstRecipeGroup = dictRecipeFamily["RecipeGroup"] as List<object>;
                                        if (lstRecipeGroup != null)
                                        {
                                            foreach (var dp in lstRecipeGroup)
                                            {
                                                var dictRecipeGroup = dp as Dictionary<string, object>;
                                                if (dictRecipeGroup != null)
                                                {
                                                    int groupId = Convert.ToInt32(dictRecipeGroup["Id"], CultureInfo.InvariantCulture);
                                                    object groupName = dictRecipeGroup["Name"];
                                                    List<object> lstRecipeIngredient = dictRecipeGroup["RecipeIngredient"] as List<object>;
                                                    if (lstRecipeIngredient != null)
                                                    {
                                                        foreach (var @do in lstRecipeIngredient)
                                                        {
                                                            var dictRecipeIngredient = @do as Dictionary<string, object>;
                                                            if (dictRecipeIngredient != null)
                                                            {
                                                                object ingredientName = dictRecipeIngredient["Name"];
                                                                // The ingredient's Value dictionary holds its
                                                                // property bindings in the same shape
                                                                // CreateProperties takes for the control section.
                                                                Dictionary<string, Dictionary<string, IBindingSource>> propertiesList = CreateProperties(dictRecipeIngredient["Value"] as Dictionary<string, object>);
                                                                var recipeIngredientInfo = new DomainLayer.Interface.Helpers.RecipeIngredientInfo
                                                                {
                                                                    RecipeFamilyId = familyId,
                                                                    RecipeFamilyName = familyName.ToString(),
                                                                    RecipeGroupId = groupId,
                                                                    RecipeGroupName = groupName.ToString(),
                                                                    IngredientName = ingredientName.ToString()
                                                                };
                                                                // When two ingredients give equal keys, the first
                                                                // one loaded is kept and the later ones are dropped.
                                                                if (!RecipeIngredientLoadDictionary.ContainsKey(recipeIngredientInfo))
                                                                {
                                                                    RecipeIngredientLoadDictionary.Add(recipeIngredientInfo, propertiesList);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Private Methods (3)

        private void CreateConverterProperties(Dictionary<string, object> dictValue, ref Dictionary<string, IBindingSource> listSource)
        {
            // Adds a "Converter" part only when the key exists and its value is not null. A
            // converter value that is not a dictionary reaches the binding service as null.
            if (dictValue.ContainsKey("Converter"))
            {
                if (dictValue["Converter"] != null)
                {
                    IBindingSource converterSource = targetService?.BindingService.CreateConverterBindingSource(dictValue["Converter"] as Dictionary<string, object>);
                    listSource.Add("Converter", converterSource);
                }
            }
        }

        /// <summary>
        /// Builds one entry for each property name in list, which must not be null. A property's
        /// value may be the binding description itself or a wrapper that holds it under "Value". So
        /// {"Text": {"Value": {"BindingType": "Variable", ...}}} and {"Text": {"BindingType":
        /// "Variable", ...}} both give Text -&gt; {Source, optional Converter}.
        /// </summary>
        private Dictionary<string, Dictionary<string, IBindingSource>> CreateProperties(Dictionary<string, object> list)
        {
            Dictionary<string, Dictionary<string, IBindingSource>> propertiesLists = new Dictionary<string, Dictionary<string, IBindingSource>>();
            foreach (var propertyEntry in list)
            {
                var tempDict = propertyEntry.Value as Dictionary<string, object>;
                // Removes the optional "Value" wrapper; if the wrapped value is not a dictionary,
                // tempDictData becomes null and the property gets an empty part map.
                Dictionary<string, object> tempDictData = tempDict != null && tempDict.ContainsKey("Value") ? tempDict["Value"] as Dictionary<string, object> : tempDict;
                var listSource = new Dictionary<string, IBindingSource>();
                // A non-empty description must contain both "Source" and "BindingType", or the
                // indexer throws.
                if (tempDictData != null && tempDictData.Any())
                {
                    object source = tempDictData["Source"];
                    string bSourceType = tempDictData["BindingType"].ToString();
                    // Each known binding type passes its own name to CreateBindingSource, stores
                    // the result under "Source" and then adds any converter. An unknown type
                    // leaves the part map empty, but the property name is still recorded below.
                    switch (bSourceType)
                    {
                        case "Variable":
                            {
                                IBindingSource variableSource = targetService?.BindingService.CreateBindingSource("Variable", tempDictData);
                                listSource.Add("Source", variableSource);
                                CreateConverterProperties(tempDictData, ref listSource);
                                break;
                            }
                        case "Target":
                            {
                                IBindingSource targetSource = targetService?.BindingService.CreateBindingSource("Target", tempDictData);
                                listSource.Add("Source", targetSource);
                                CreateConverterProperties(tempDictData, ref listSource);
                                break;
                            }
                        case "LanguageTable":
                            {
                                IBindingSource languageTableSource = targetService?.BindingService.CreateBindingSource("LanguageTable", tempDictData);
                                listSource.Add("Source", languageTableSource);
                                CreateConverterProperties(tempDictData, ref listSource);
                                break;
                            }
                        case "Recipe":
                            {
                                IBindingSource recipeSource = targetService?.BindingService.CreateBindingSource("Recipe", tempDictData);
                                listSource.Add("Source", recipeSource);
                                CreateConverterProperties(tempDictData, ref listSource);
                                break;
                            }
                        case "Alarm":
                            {
                                IBindingSource alarmSource = targetService?.BindingService.CreateBindingSource("Alarm", tempDictData);
                                listSource.Add("Source", alarmSource);
                                CreateConverterProperties(tempDictData, ref listSource);
                                break;
                            }
                    }
                }
                // Property names come from the keys of a dictionary, so they are unique and this
                // Add cannot collide.
                propertiesLists.Add(propertyEntry.Key, listSource);
            }
            return propertiesLists;
        }

        /// <summary>
        /// Clears both lookups and then drops them; after that, LoadProperties stops at its null
        /// check.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ClearElements();
                this.RecipeControlLoadDictionary = null;
                this.RecipeIngredientLoadDictionary = null;
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// Binding whose source RecipeBindingSource builds from the "Source" entry of the description.
    /// The description is kept so that Clone can build the binding again.
    /// </summary>
    [Serializable]
    internal sealed class RecipeBinding : Binding, IRecipeBinding
    {
        /// <summary>
        /// Static and never filled, so every instance exposes the same empty Children sequence.
        /// </summary>
        private static readonly IList<IProperty> children = new List<IProperty>();

        /// <summary>
        /// Construction data, read again only by Clone, which passes this same dictionary to the
        /// new instance.
        /// </summary>
        private IDictionary<string, object> dataSource;

        public RecipeBinding(IDictionary<string, object> data)
        {
            dataSource = data;
            IDictionary<string, object> bindingSource = null;
            data.TryGetValue("Source", out bindingSource);
            RecipeBindingType recipeBindObjectType;
            // The identifier is parsed without regard to case, and a value that can't be parsed
            // falls back to RecipeControl. "Source" and its "RecipeBindingIdentifier" are read
            // directly, so both must be present.
            if (!Enum.TryParse(bindingSource["RecipeBindingIdentifier"].ToString(), true, out recipeBindObjectType))
            {
                recipeBindObjectType = RecipeBindingType.RecipeControl;
            }
            RecipeBindObjectTypeData = recipeBindObjectType;
            var recipeSource = new RecipeBindingSource(recipeBindObjectType);
            Source = recipeSource.GetBindingSource(bindingSource);
            // Only the exact text "OneTime" selects OneTime; a missing mode or any other text,
            // such as "TwoWay", becomes OneWay.
            string mode = "";
            data.TryGetValue("Mode", out mode);
            Mode = BindingMode.OneTime.ToString() == mode ? BindingMode.OneTime : BindingMode.OneWay;
            IPropertyValue fallbackValue = null;
            data.TryGetValue("FallbackValue", out fallbackValue);
            FallbackValue = fallbackValue;
        }

        /// <summary>
        ///  NotifyPropertyChanged
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string ElementName
        {
            get
            {
                return Source.ElementName;
            }
        }

        /// <summary>
        /// The kind of recipe object this binding targets, as parsed in the constructor.
        /// </summary>
        public RecipeBindingType RecipeBindObjectTypeData { get; set; }

        #region IBinding Members

        public IEnumerable<IProperty> Children { get; } = children;

        public override string Type { get; } = "Recipe";

        #endregion IBinding Members

        /// <summary>
        /// This method calls the Notify property changed event
        /// </summary>
        /// <param name="name">Property Name</param>
        private void OnPropertyChanged(string name, object oldValue = null, object newValue = null)
        {
            // Passes old and new values in the event only when an old value exists; the first
            // assignment, made with no previous fallback, raises plain PropertyChangedEventArgs.
            if (PropertyChanged != null)
                if (oldValue != null)
                    PropertyChanged(this, new PropertyChangedWithValueEventArgs(name, oldValue, newValue));
                else
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Reads the fallback's payload; a set accepts only int values and ignores every other
        /// type, including null.
        /// </summary>
        public object Data
        {
            get
            {
                  return FallbackData;                
            }
            set
            {
                if (value is int)
                {
                    var newValue = new Models.ScreenDesign.PropertyValues.IntValue((int)value);
                    // The negated nullable comparison is true when FallbackValue is null or is not
                    // equal to the new IntValue, so a value that IntValue.Equals finds equal
                    // raises no event. For example, setting 5 twice notifies only once.
                    if (!FallbackValue?.Equals(newValue) ?? true)
                    {
                        var oldValue = FallbackValue;
                        FallbackValue = newValue;
                        OnPropertyChanged("Value", oldValue, newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new binding from the same description, then lets the base class copy the
        /// remaining state onto it.
        /// </summary>
        public IPropertyValue Clone()
        {
            IBinding clone = new RecipeBinding(dataSource);
            CloneProperties(ref clone);
            return clone;
        }

        /// <summary>
        /// After the base cleanup, removes the weak PropertyChanged handler that Synchronize
        /// attaches to the source object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            var recipeBindingSource = Source as RecipeBindingSource;
            if (recipeBindingSource?.SourceObject != null)
            {
                if (recipeBindingSource.SourceObject is INotifyPropertyChanged notify)
                {
                    System.Windows.WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(notify, "PropertyChanged", Ingredient_PropertyChanged);
                }
            }
        }

        public override void Synchronize()
        {
            // Without both a target property and a source there is nothing to bind, so there is no
            // subscription and no validation.
            if (TargetProperty == null || Source == null)
            {
                return;
            }
            var recipeBindingSource = Source as RecipeBindingSource;
            Source?.Synchronize();
            if (recipeBindingSource?.SourceObject is INotifyPropertyChanged notify)
            {
                // Removing before adding keeps a single handler, even though
                // Ingredient_PropertyChanged runs Synchronize again on every source change. The
                // weak event manager does not keep this binding alive through the subscription.
                System.Windows.WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(notify, "PropertyChanged", Ingredient_PropertyChanged);
                System.Windows.WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(notify, "PropertyChanged", Ingredient_PropertyChanged);
            }
            if (recipeBindingSource?.SourceObject != null && recipeBindingSource.SourceProperty != null)
            {
                // Type checks run only when the base class reports that the pair can't be bound
                // directly in this mode; the base text-box check can end validation early.
                if (!ValidatePropertyBindableProperty(TargetProperty, recipeBindingSource.SourceProperty, Mode))
                {
                    if (OnValidateTextBoxTextProperty())
                    {
                        return;
                    }
                    string sourcePropertyType = BindingMapper.GetPropertyType(recipeBindingSource.SourceProperty, TargetService);
                    string targetPropertyType = BindingMapper.GetPropertyType(TargetProperty, TargetService);
                    // A converter may change the effective source type; when
                    // CheckConverterMismatch returns a type, that type is compared with the target
                    // in place of the raw source type.
                    string validationType = CheckConverterMismatch(sourcePropertyType, targetPropertyType, out bool validConvertPropertyForType);
                    if (!validConvertPropertyForType)
                    {
                        if (validationType != null)
                        {
                            sourcePropertyType = validationType;
                        }
                        ValidatePropertyMismatch(sourcePropertyType, targetPropertyType);
                    }
                }
            }
        }

        /// <summary>
        /// Any property change on the source object runs a full Synchronize, not just an update of
        /// the changed property.
        /// </summary>
        private void Ingredient_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Synchronize();
        }
        /// <summary>
        /// The fallback's payload when the fallback is a value container, otherwise null.
        /// </summary>
        private object FallbackData
        {
            get
            {
                return (FallbackValue as IValueContainer)?.Data ?? null;
            }
        }
    }

    /// <summary>
    /// Factory for recipe bindings: builds bindings and binding sources from description
    /// dictionaries and keeps the RecipeBindingStore in step with recipe edits that arrive as
    /// events.
    /// </summary>
    internal sealed class RecipeBindingImp : IBindingImp
    {
        /// <summary>
        /// Registry of the created control and ingredient sources; every recipe event handled below
        /// ends up here.
        /// </summary>
        private RecipeBindingStore _recipeBindingStore;
        private ITargetService targetService; 

        internal RecipeBindingStore RecipeBindingStore
        {
            get { return _recipeBindingStore; }
        }

        public RecipeBindingImp(IServiceEventHandler eventHandler)
        {
            targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            _recipeBindingStore = new RecipeBindingStore();
            // Each subscription maps one recipe event to the matching store update or delete. With
            // a null handler, bindings can still be created but no events arrive. Renames of
            // ingredients, families and groups all come through PropertyObjectNameChanged.
            eventHandler?.Subscribe<RecipeFamiliesBindingRemovedEvent>(x => DeleteRecipeFamily(x.EventArgs));
            eventHandler?.Subscribe<RecipeFamiliesAddedEvent>(x => UpdateRecipeFamily(x.EventArgs));
            eventHandler?.Subscribe<RecipeGroupsBindingRemovedEvent>(x => DeleteRecipeGroup(x.FamilyId, x.FamilyName, x.Groups));
            eventHandler?.Subscribe<RecipeGroupsAddedEvent>(x => UpdateRecipeGroup(x.EventArgs));
            eventHandler?.Subscribe<PropertyObjectNameChanged>(x => UpdateRecipeIngredient(x.EventArgs));
            eventHandler?.Subscribe<RecipeIngredientBindingAddEvent>(x => UpdateIngredient(x.EventArgs));
            eventHandler?.Subscribe<IngredientRemovedBindingEvent>(x => DeleteRecipeIngredient(x.FamilyName, x.GroupName, x.Ingredients));
        }

        // Public Methods (4)

        #region IBindingImp Members

        public IBinding Create(IDictionary<string, object> data)
        {
            // The binding is built before the null check below, so its constructor reads "Source"
            // first. Only bindings whose source is a dictionary are registered and returned.
            var recipeBinding = new RecipeBinding(data);
            var dataDictionary = data["Source"] as IDictionary<string, object>;
            if (dataDictionary == null) return null;

            // Unlike the parse in the binding's constructor, this one is case-sensitive; when it
            // fails, result holds the enum's zero value.
            Enum.TryParse<RecipeBindingType>(dataDictionary["RecipeBindingIdentifier"].ToString(), out RecipeBindingType result);

            switch (result)
            {
                // Control bindings are registered under the integer in "Expression", and
                // ingredient bindings under family id, group id and ingredient name; later family,
                // group and ingredient events find them by these keys. Other types are returned
                // without being registered.
                case RecipeBindingType.RecipeControl:
                        _recipeBindingStore.AddRecipeControl(Convert.ToInt32(dataDictionary["Expression"], CultureInfo.InvariantCulture), recipeBinding?.Source);
                    break;
                case RecipeBindingType.Ingredient:
                    _recipeBindingStore.AddBindingSource(Convert.ToInt32(dataDictionary["FamilyId"], CultureInfo.InvariantCulture),
                        Convert.ToInt32(dataDictionary["GroupId"], CultureInfo.InvariantCulture),
                        dataDictionary["IngredientName"].ToString(),
                        recipeBinding?.Source);
                    break;
            }
            return recipeBinding;
        }

        public IBindingSource CreateBindingSource(IDictionary<string, object> data)
        {
            // Here "Source" must be a concrete Dictionary; a description without
            // RecipeBindingIdentifier is treated as an ingredient.
            var dataDictionary = data["Source"] as Dictionary<string, object>;
            if (dataDictionary == null) return null;

            Enum.TryParse<RecipeBindingType>(dataDictionary.ContainsKey("RecipeBindingIdentifier") ? dataDictionary["RecipeBindingIdentifier"].ToString() : RecipeBindingType.Ingredient.ToString(), out RecipeBindingType result);
            // Only RecipeControl gives a control source; every other parsed value gets an
            // ingredient source.
            if (result == RecipeBindingType.RecipeControl)
            {
                return new RecipeControlBindingSource(data, result);
            }
            else
            {
                return new RecipeIngredientBindingSource(data, result);
            }
        }

        public void SynchronizeAll()
        {
            _recipeBindingStore.SynchronizeRecipe();
        }

        public void Clear()
        {
            _recipeBindingStore.Clear();
        }

        #endregion IBindingImp Members

        // Private Methods (7)

        private void DeleteRecipeFamily(IEnumerable<IRecipeFamily> eventArgs)
        {
            _recipeBindingStore.DeletRecipeFamily(eventArgs);
        }

        private void DeleteRecipeGroup(int familyId, string familyName, List<IRecipeGroup> groups)
        {
            _recipeBindingStore.DeleteRecipeGroup(familyId, familyName, groups);
        }

        private void DeleteRecipeIngredient(string familyName, string groupName, List<IIngredient> ingredients)
        {
            _recipeBindingStore.DeleteRecipeIngrdient(familyName, groupName, ingredients);
        }

        /// <summary>
        /// Only the concrete Ingredient type is passed on; other IIngredient implementations in
        /// this event are ignored, unlike in the rename path below.
        /// </summary>
        private void UpdateIngredient(RecipeIngredientBindingChangedArgs eventArgs)
        {
            if (eventArgs.Source is Ingredient ingredient)
            {
                _recipeBindingStore.UpdateRecipeIngrdient(ingredient, eventArgs.OldName);
            }
        }

        private void UpdateRecipeFamily(IEnumerable<IRecipeFamily> eventArgs)
        {
            _recipeBindingStore.UpdateRecipeFamily(eventArgs);
        }

        /// <summary>
        /// The store receives the FamilyID of the last group in the sequence, so the groups are
        /// expected to share one family; an empty sequence passes -1.
        /// </summary>
        private void UpdateRecipeGroup(IEnumerable<IRecipeGroup> eventArgs)
        {
            int id = -1;
            foreach (IRecipeGroup item in eventArgs)
                id = item.FamilyID;
            _recipeBindingStore.UpdateRecipeGroup(id, eventArgs);
        }

        /// <summary>
        /// Rename events are routed by the source's type, checked in the order ingredient, family,
        /// group, and any other object is ignored. A renamed family or group is wrapped in a
        /// one-item list so that the same store update used for additions applies.
        /// </summary>
        private void UpdateRecipeIngredient(PropertyObjectNameChangedArgs eventArgs)
        {
            if (eventArgs.Source is IIngredient ingredient)
            {
                _recipeBindingStore.UpdateRecipeIngrdient(ingredient, eventArgs.OldName);
            }
            else
            if (eventArgs.Source is IRecipeFamily recipeFamily)
            {
                _recipeBindingStore.UpdateRecipeFamily(new List<IRecipeFamily> { recipeFamily });
            }
            else
            if (eventArgs.Source is IRecipeGroup recipeGroup)
            {
                _recipeBindingStore.UpdateRecipeGroup(recipeGroup.FamilyID, new List<IRecipeGroup> { recipeGroup });
            }
        }
    }
}
