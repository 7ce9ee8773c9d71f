using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Shared.Helpers;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// An editor of one property in the property inspector: it shows the property's value in the selected objects and
    /// hands a value the user enters to <see cref="SetValueOverrideAsync"/>, which commits it (or, in an editor that
    /// asks first, reverts it to <see cref="PreviousValue"/>).
    /// </summary>
    public abstract class PropertyEditorItem : BindableBase
    {
        private object _value;

        protected PropertyEditorItem(PropertyEditorItemContext editorContext)
        {
            Context = editorContext ?? throw new ArgumentNullException(nameof(editorContext));
            _value = ReadValue();
        }

        public PropertyEditorItemContext Context { get; }

        /// <summary>The value the editor shows; setting it is the user's edit.</summary>
        public virtual object Value
        {
            get => _value;
            set
            {
                if (IsValueEquals(_value, value))
                {
                    return;
                }

                if (!IsValidValue(value))
                {
                    RaisePropertyChanged(nameof(Value));
                    return;
                }

                PreviousValue = _value;
                SetProperty(ref _value, value);
                _ = SetValueOverrideAsync(value);
            }
        }

        /// <summary>The value before the user's last edit.</summary>
        public object PreviousValue { get; protected set; }

        public virtual bool CanShowResetToConstant => true;

        public virtual bool CanShowResetToDefault => true;

        /// <summary>Whether the editor shows the marker (binding) button.</summary>
        public virtual bool IsMarkerVisible => true;

        /// <summary>Handles the user's edit; by default commits it.</summary>
        protected virtual Task SetValueOverrideAsync(object value) => SetValueAsync(value);

        /// <summary>Commits <paramref name="value"/> through the context.</summary>
        protected Task SetValueAsync(object value) => Context.CommitValueAsync?.Invoke(value) ?? Task.CompletedTask;

        /// <summary>Shows <see cref="PreviousValue"/> again: the edit was not made.</summary>
        public virtual void RevertValue()
        {
            _value = PreviousValue;
            RaisePropertyChanged(nameof(Value));
        }

        /// <summary>Reads the value from the objects again (after they changed).</summary>
        public virtual void RefreshValue()
        {
            _value = ReadValue();
            RaisePropertyChanged(nameof(Value));
        }

        /// <summary>The property's value in the selected objects; null when they differ.</summary>
        private object ReadValue()
        {
            var values = Context.PropertyObjects.Select(o => GetValue(o, Context.FullName)).Distinct().ToList();
            return values.Count == 1 ? values[0] : null;
        }

        private static object GetValue(PropertyObject propertyObject, string fullName)
        {
            object owner = propertyObject;
            foreach (var name in fullName.Split('.'))
            {
                if (owner == null || owner.GetType().GetProperty(name) == null)
                {
                    return null;
                }

                owner = ClrPropertyAccessor.CreateAccessor(owner.GetType()).GetValue(owner, name, true);
            }

            return owner;
        }

        private bool _isFavorite;

        /// <summary>The editor this one is a member of (a struct's or a list's); null for a top-level editor.</summary>
        public PropertyEditorItem Parent { get; internal set; }

        /// <summary>The full name of the edited property ("Font.Size").</summary>
        public string FullName => Context.FullName;

        /// <summary>Whether the user marked the property as a favourite of its kind of object.</summary>
        public bool IsFavorite
        {
            get => _isFavorite;
            set => SetProperty(ref _isFavorite, value);
        }

        private bool _isExpanded;

        /// <summary>The name the inspector shows: the text of the definition's key, else the property's name.</summary>
        public string DisplayName => GetDisplayNameOverride();

        /// <summary>The localization file of the property names.</summary>
        public const string PropertyNameLocalizationFile = "Bellero.PropertyInspector.Localization";

        public FirstLevelCategory FirstLevelCategory => Context.GetPrimaryPropertyDefinition()?.FirstLevelCategory ?? FirstLevelCategory.None;

        public SecondLevelCategory SecondLevelCategory => Context.GetPrimaryPropertyDefinition()?.SecondLevelCategory ?? SecondLevelCategory.None;

        /// <summary>The kinds of binding the property can take; none for a property that cannot be bound.</summary>
        public ICollection<BindingType> SupportedBindingTypes { get; } = new List<BindingType>();

        /// <summary>Whether the editor has members to show under it.</summary>
        public bool CanExpand => GetChildren().Any();

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        /// <summary>The editors of the members; none for an editor of one value.</summary>
        public virtual IEnumerable<PropertyEditorItem> GetChildren() => Enumerable.Empty<PropertyEditorItem>();

        /// <summary>Takes the value of the same property's newer editor <paramref name="other"/>.</summary>
        public void CopyPropertiesFrom(PropertyEditorItem other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            var propertiesToRefresh = PreparePropertiesToRefreshOnChange(other);
            CopyPropertiesFromOverride(other, Context);
            _value = other._value;
            foreach (var propertyName in propertiesToRefresh)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>The application language changed: the shown name is read again.</summary>
        public virtual void ApplyApplicationLanguage() => RaisePropertyChanged(nameof(DisplayName));

        /// <summary>Whether the user can edit the value.</summary>
        public virtual bool IsEditable => true;

        /// <summary>The key of the shown name's text: the definition's key.</summary>
        public virtual string LocalizationKey => Context.GetPrimaryPropertyDefinition()?.LocalizationKey;

        /// <summary>The shown name: the text of <see cref="LocalizationKey"/>, else the property's name.</summary>
        protected virtual string GetDisplayNameOverride()
        {
            var key = LocalizationKey;
            return string.IsNullOrEmpty(key) || Context.LocalizationProvider == null
                ? Context.Name ?? FullName
                : Context.LocalizationProvider.GetLocalizedText(LocalizationAssembly, key);
        }

        /// <summary>The properties to raise when this editor takes the values of <paramref name="sourcePropertyItem"/>, its newer editor.</summary>
        protected virtual IList<string> PreparePropertiesToRefreshOnChange(PropertyEditorItem sourcePropertyItem) =>
            new List<string> { nameof(Value) };

        /// <summary>Whether <paramref name="newValue"/> is no change of <paramref name="oldValue"/> (the edit is then dropped).</summary>
        protected virtual bool IsValueEquals(object oldValue, object newValue) => Equals(oldValue, newValue);

        /// <summary>The localization file of the shown name's text.</summary>
        public virtual string LocalizationAssembly => PropertyNameLocalizationFile;

        /// <summary>The name of the edited property (its last part).</summary>
        public string Name => Context.Name;

        /// <summary>Commits <paramref name="value"/> to the property <paramref name="propertyFullName"/> of the edited objects (a member the editor shows besides its own value).</summary>
        protected Task SetValueAsync(string propertyFullName, object value) =>
            AppContextProvider.CurrentContext.ApplyPatchAsync(Bellero.Core.UndoRedo.ApplyPatchParams.Create(Context.PropertyObjects, propertyFullName, value));

        /// <summary>Whether the user's <paramref name="value"/> can be committed; an invalid one is dropped and the shown value stays.</summary>
        protected virtual bool IsValidValue(object value) => true;

        /// <summary>Takes what else the editor keeps from <paramref name="sourcePropertyItem"/>, its newer editor; <paramref name="oldContext"/> is this editor's context.</summary>
        protected virtual void CopyPropertiesFromOverride(PropertyEditorItem sourcePropertyItem, PropertyEditorItemContext oldContext)
        {
        }

        /// <summary>Milliseconds an editor's binding waits after the last keystroke before it hands the typed value on.</summary>
        public const int BindingDelay = 500;

        /// <summary>The text of <paramref name="key"/> in <paramref name="localizationAssembly"/> (the editor's own assembly when null).</summary>
        protected string Localize(string key, string localizationAssembly) =>
            (Context.LocalizationProvider ?? Localization.LocalizationTextProvider.Default).GetLocalizedText(localizationAssembly ?? LocalizationAssembly, key);

        /// <summary>Whether the user can bind the property through this editor.</summary>
        public DataBoundBehavior DataBoundBehavior { get; set; }

        /// <summary>The control the property's definition names for showing it (<see cref="PropertyEditorItemContext.PresentationType"/>).</summary>
        public string PresentationType => Context.PresentationType;

        /// <summary>The text of the binding the property holds; null when it holds none. Setting it binds the property to that text (of the first kind of binding it takes).</summary>
        public virtual string BindingText
        {
            get => (Value as BindingValue)?.BindingText;
            set => Value = string.IsNullOrEmpty(value) ? null : new BindingValue(SupportedBindingTypes.FirstOrDefault(), value);
        }
    }

    /// <summary>An editor of a property with one value.</summary>
    public class SingleValuePropertyEditorItem : PropertyEditorItem
    {
        public SingleValuePropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }
    }

    /// <summary>An editor that shows a property's value but takes no edit.</summary>
    public class DisabledSingleValuePropertyEditorItem : SingleValuePropertyEditorItem
    {
        public DisabledSingleValuePropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }

        protected override Task SetValueOverrideAsync(object value)
        {
            RevertValue();
            return Task.CompletedTask;
        }
    }

    /// <summary>An editor that offers the values of the property's enum type.</summary>
    public class EnumPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public EnumPropertyEditorItem(PropertyEditorItemContext editorContext, bool sortValues)
            : base(editorContext)
        {
            var type = Value?.GetType();
            var values = type != null && type.IsEnum ? Enum.GetValues(type).Cast<object>() : Enumerable.Empty<object>();
            Values = (sortValues ? values.OrderBy(v => v.ToString(), StringComparer.CurrentCulture) : values).ToList();
        }

        /// <summary>The values the editor offers.</summary>
        public System.Collections.Generic.IList<object> Values { get; private set; }

        /// <summary>Offers only the <paramref name="definitions"/>, each shown by the text of its key.</summary>
        public void SetSupportedEnums(IList<EnumValueDefinition> definitions) => SetSupportedEnums(definitions.Select(ConvertToDisplayValue).ToList());

        /// <summary>Offers only the <paramref name="values"/>.</summary>
        public void SetSupportedEnums(IList<EnumDisplayValue> values)
        {
            Values = values.Cast<object>().ToList();
            RaisePropertyChanged(nameof(Values));
        }

        /// <summary>The value of <paramref name="definition"/> with the text of its key (its name when it has no key or no text).</summary>
        protected EnumDisplayValue ConvertToDisplayValue(EnumValueDefinition definition)
        {
            var localizedText = string.IsNullOrEmpty(definition.LocalizationKey) ? null : Context.LocalizationProvider?.GetLocalizedText(LocalizationAssembly, definition.LocalizationKey);
            return new EnumDisplayValue(definition.Name, definition.Value, string.IsNullOrEmpty(localizedText) ? definition.Name : localizedText);
        }
    }

    /// <summary>A value an enum editor offers with the text it shows for it.</summary>
    public class EnumDisplayValue
    {
        public EnumDisplayValue(string name, object value, string displayText)
        {
            Name = name;
            Value = value;
            DisplayText = displayText;
        }

        public string Name { get; }

        public object Value { get; }

        public string DisplayText { get; }

        public override string ToString() => DisplayText;
    }
}
