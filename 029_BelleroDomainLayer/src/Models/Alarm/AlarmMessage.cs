/*
 * Holds an alarm message whose value is either a plain string or a data binding, and tells
 * listeners when it changes. Setting Value moves the SourceUpdated subscription from the old
 * binding to the new one. It also carries a fallback over so the binding has something to show. It
 * then raises PropertyChanged with the property's Name attached. Equality, hashing and save data
 * look only at the message text, the index and the Bindable setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Alarm
{
  [Serializable]
  public sealed class AlarmMessage : IMessage, IBindableProperty
  {
    private string name_;

    private IPropertyValue value_;

    /// <summary>
    /// Uses an empty name, so Name is "" and OnPropertyChanged reports an empty ActualPropertyName.
    /// </summary>
    public AlarmMessage(string message, int? index, Bindable bindable)
      : this("", message, index, bindable)
    {
    }

    public string Type { get; set; } = "String";

    public AlarmMessage(string name, string message, int? index, Bindable bindable)
    {
      name_ = name;

      // A null message leaves value_ null, so Message reads back as null.
      if (message != null)
        Value = new StringValue(message);

      Index = index;
      Bindable = bindable;
    }

    [field: NonSerialized] public event EventHandler<ErrorIdentifierArgs> NotifyError;

    [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

    public Bindable Bindable { get; set; }

    public IBinding Binding { get { return value_ as IBinding; } }

    public IEnumerable<IProperty> Children { get { return new List<IProperty>(); } }

    public bool Hidden { get; set; }

    public int? Index { get; set; }

    public bool IsDataBound { get { return Binding != null; } }

    public bool IsDefault { get; set; }

    public string Message
    {
      // Returns null unless Value exposes its data through IValueContainer and that data is
      // non-null.
      get
      {
        IValueContainer valueContainer = Value as IValueContainer;
        if (valueContainer == null)
          return null;

        if (valueContainer.Data == null)
          return null;

        return valueContainer.Data.ToString();
      }
      set
      {
        // Goes through the Value setter, so any current binding is unsubscribed and listeners are
        // notified.
        Value = value != null ? new StringValue(value) : null;
      }
    }

    public string Name { get { return name_; } }

    public IProperty Parent { get; set; }

    public IPropertyValue Value
    {
      get { return value_; }
      set
      {
        // This is a reference comparison, so assigning the same instance again raises no events.
        if (value_ == value)
          return;

        // Detaching first stops the replaced binding from still forwarding source updates to this
        // message.
        UnsubscribeBindingEvents(value_ as IBinding);
        IPropertyValue oldValue = value_;

        // Replacing a binding reports an Uncatchable error with empty text through NotifyError
        // before the new value is stored.
        if (value_ is IBinding)
          AddError(new ErrorIdentifier(Interface.ErrorLevels.Uncatchable, string.Empty, Name));
        value_ = value;
        // The old value is passed along so the new binding can inherit it as a fallback.
        Bind(oldValue, value_);
        OnPropertyChanged(nameof(Value));
      }
    }

    private void Bind(IPropertyValue oldValue, IPropertyValue newValue)
    {
      IBinding newBind = newValue as IBinding;
      if (newBind == null)
        return;
      newBind.SetTargetProperty(this, true);
      SubscribeBindingEvents(newBind);
      newBind.FallbackValue = FallbackValue(oldValue, newBind);
    }

    private void SubscribeBindingEvents(IBinding binding)
    {
      if (binding != null)
        binding.SourceUpdated += OnBindableSourceUpdated;
    }

    private void OnBindableSourceUpdated(object sender, EventArgs e)
    {
      UpdateSource();
    }

#pragma warning disable SA1407 // ArithmeticExpressionsMustDeclarePrecedence

    /// <summary>
    /// Prefers the new binding's own fallback, then the old binding's fallback, then the old plain
    /// value. For example, if Value was StringValue("Door open") and the new binding has no
    /// fallback, "Door open" becomes its fallback.
    /// </summary>
    private IPropertyValue FallbackValue(IPropertyValue oldValue, IBinding newBind)
    {
      return (newBind.FallbackValue != null) ? newBind.FallbackValue : ((oldValue is IBinding) ? (oldValue as IBinding).FallbackValue : oldValue);
    }

    private void UnsubscribeBindingEvents(IBinding binding)
    {
      if (binding != null)
        binding.SourceUpdated -= OnBindableSourceUpdated;
    }


    #region IMessage Implements

    public static IMessage CreateDefault()
    {
      return new AlarmMessage(string.Empty, null, Bindable.None);
    }

    public void Add(IProperty item)
    {
    }

    public void ClearBinding()
    {
      // Writes the field directly, so unlike the Value setter this raises no PropertyChanged and
      // no NotifyError.
      IBinding binding = value_ as IBinding;
      if (binding != null)
      {
        UnsubscribeBindingEvents(binding);
        value_ = binding.FallbackValue;
      }
    }

    public IProperty Clone()
    {
      // The constructor wraps Message in a new StringValue, but the initializer then assigns a
      // clone of Value. A cloned binding is therefore bound and subscribed to the copy.
      return new AlarmMessage(name_, Message, Index, Bindable)
        {
          IsDefault = IsDefault,
          Parent = Parent,
          Type = Type,
          Value = Value != null ? Value.Clone() : null,
          Bindable = Bindable
        };
    }

    public override bool Equals(object obj)
    {
      var otherMessage = obj as AlarmMessage;

      if (otherMessage == null)
        return false;

      if (this == otherMessage)
        return true;

      // Name, Type and Bindable are ignored, so messages that differ only in those compare equal.
      return (Message == otherMessage.Message) && (Index == otherMessage.Index);
    }

    public override int GetHashCode()
    {
      int hash1 = Message != null ? Message.GetHashCode() : 0;
      int hash2 = Index.HasValue ? Index.Value : 0;

      // Example: Index 3 with a null Message hashes to 0 ^ 3 = 3; a null Index contributes 0.
      return hash1 ^ hash2;
    }

    public IDictionary<string, object> GetSaveDictionary()
    {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      // None is treated as the default and left out, so an empty dictionary means None.
      if (Bindable != Bindable.None)
        dictionary.Add("Bindable", Bindable);
      return dictionary;
    }

    public void SetBinding(IBinding binding)
    {
      Value = binding;
    }

    public void Synchronize(Interface.Services.ITargetService accessor, IPropertyObject root)
    {
      IBinding binding = value_ as IBinding;
      if (binding != null)
        binding.Synchronize();
    }

    public void UpdateSource()
    {
      // Raises plain PropertyChangedEventArgs without ActualPropertyName; bound sources reach this
      // through OnBindableSourceUpdated.
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(nameof(Value)));
    }

    #endregion

    private void OnPropertyChanged(string info)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedWithNameEventArgs(info) { ActualPropertyName = Name });
    }

    public void AddError(ErrorIdentifier errorIdentifier)
    {
      if (NotifyError != null)
        NotifyError(this, new ErrorIdentifierArgs(errorIdentifier, true));
    }

    public void Dispose()
    {
      UnsubscribeBindingEvents(value_ as IBinding);
      // Drops the value without raising PropertyChanged or NotifyError.
      value_ = null;
    }

    private Func<IPropertyObject> _getPropertyObjectFunc;

    public Func<IPropertyObject> GetPropertyObject
    {
      // When nothing is assigned, hands back a function that returns null, so callers can invoke
      // it without a null check.
      get { if (_getPropertyObjectFunc != null) return _getPropertyObjectFunc; return () => { return null; }; }
      set { _getPropertyObjectFunc = value; }
    }

    public Func<IProperty, IPropertyValue, IProperty> CheckAndClone { get; set; }
  }
}
