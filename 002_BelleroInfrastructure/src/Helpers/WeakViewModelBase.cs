/*
 * Wraps a model and relays its property and error notifications through WPF weak event managers,
 * so the model's events do not keep this view model alive. Validation state is exposed as
 * HasErrors, FirstErrorLevel and GetErrors, each read from the model when it implements the
 * matching interface. CleanUp removes both subscriptions. Subclasses can call
 * HandleConditionalProperties to raise change notifications for properties whose
 * ConditionalProperty attribute names a changed property.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.Infrastructure.Attributes;
using Bellero.Infrastructure.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Bellero.Infrastructure.Helpers
{
  /// <summary>
  /// View model base class using weak event pattern.
  /// </summary>
  /// <typeparam name="TModel">The model type that has the underlying prop being bound.</typeparam>
  public class WeakViewModelBase<TModel> : BindableBase, INotifyDataErrorInfo, IConditionPropertyExecutor where TModel : INotifyPropertyChanged
  {
    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    /// <summary>
    /// Kept in a field because the weak manager holds the listener only weakly, and CleanUp needs
    /// this same instance to remove it.
    /// </summary>
    private IWeakEventListener propertyChangedListener;

    public WeakViewModelBase(TModel model)
    {
      if (Model != null && Model is INotifyDataErrorInfo)
      {
        WeakEventManager<INotifyDataErrorInfo, DataErrorsChangedEventArgs>.RemoveHandler(Model as INotifyDataErrorInfo, "ErrorsChanged", OnErrorChanged);
      }

      Model = model;

      propertyChangedListener = new PropertyChangedWeakEventListener(OnPropertyChanged);

      // An empty property name subscribes to changes of every property on the model.
      PropertyChangedEventManager.AddListener(Model, propertyChangedListener, string.Empty);

      if (Model is INotifyDataErrorInfo)
      {
        WeakEventManager<INotifyDataErrorInfo, DataErrorsChangedEventArgs>.AddHandler(Model as INotifyDataErrorInfo, "ErrorsChanged", OnErrorChanged);
      }

      var errorNotifier = Model as INotifyDataErrorInfo;
      // A model that already has errors announces its error level at once rather than waiting for
      // its first ErrorsChanged.
      if (errorNotifier?.HasErrors == true)
      {
        OnPropertyChanged(nameof(FirstErrorLevel));
      }
    }

    public ErrorLevels FirstErrorLevel
    {
      get
      {
        // None when the model does not implement IValidate or reports no level.
        return ValidateModel?.FirstErrorLevel ?? ErrorLevels.None;
      }
    }

    protected INotifyDataErrorInfo DataErrorInfoModel
    {
      get { return Model as INotifyDataErrorInfo; }
    }

    protected IValidate ValidateModel
    {
      get { return Model as IValidate; }
    }

    /// <summary>
    /// After this the view model receives no further model notifications; overrides should call the
    /// base.
    /// </summary>
    public virtual void CleanUp()
    {
      if (Model is INotifyDataErrorInfo)
      {
        WeakEventManager<INotifyDataErrorInfo, DataErrorsChangedEventArgs>.RemoveHandler(Model as INotifyDataErrorInfo, "ErrorsChanged", OnErrorChanged);
      }

      PropertyChangedEventManager.RemoveListener(Model, propertyChangedListener, string.Empty);
    }

    /// <summary>
    /// The default accepts every property name; subclasses override to restrict.
    /// </summary>
    public virtual bool ConditionPropertyExecute(string propertyName)
    {
      return true;
    }

    public IEnumerable GetErrors(string propertyName)
    {
      // Null when the model does not implement INotifyDataErrorInfo.
      return (Model as INotifyDataErrorInfo)?.GetErrors(propertyName);
    }

    /// <summary>
    /// The model stays the sender, then the two derived values are re-raised so bindings to them
    /// refresh.
    /// </summary>
    public virtual void OnErrorChanged(object sender, DataErrorsChangedEventArgs e)
    {
      ErrorsChanged?.Invoke(sender, e);
      OnPropertyChanged(() => FirstErrorLevel);
      OnPropertyChanged(() => HasErrors);
    }

    /// <summary>
    /// Scans public instance properties by reflection on every call; with DependentOnProperties
    /// "Mode,Speed", a change to "Speed" raises that property's notification.
    /// </summary>
    protected virtual void HandleConditionalProperties(string propertyName)
    {
      // Notify all properties marked with conditionalproperty set with this property as the dependent property 
      foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
      {
        var attributes = property.GetCustomAttributes(typeof(ConditionalProperty), true);
        if (!attributes.Any())
        {
          continue;
        }

        // Only the first ConditionalProperty on a property is used, including inherited ones.
        var conditionalPropertyAttribute = attributes.FirstOrDefault(x => x is ConditionalProperty) as ConditionalProperty;
        if (conditionalPropertyAttribute?.DependentOnProperties == null)
        {
          continue;
        }

        // Names are split on commas without trimming, so they must be listed with no spaces.
        if (conditionalPropertyAttribute.DependentOnProperties.Split(',').Contains(propertyName))
        {
          OnPropertyChanged(property.Name);
        }
      }
    }

    public virtual bool HasErrors
    {
      get
      {
        var dataErrorInfoModel = DataErrorInfoModel;
        return dataErrorInfoModel != null && dataErrorInfoModel.HasErrors;
      }
    }

    /// <summary>
    /// Setting a new model here leaves the weak subscriptions attached to the one given to the
    /// constructor.
    /// </summary>
    protected TModel Model { get; set; }
  }
}
