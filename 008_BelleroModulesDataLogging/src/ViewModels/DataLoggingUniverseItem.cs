/*
 * Represents one node of the data logging universe tree: a module, the all-logging entry or a
 * single logging group, chosen by the LoggingUniverseItems value given at construction. The node
 * keeps its child items, makes itself their parent, and builds its label from its name.
 * All-logging and group nodes append a record count in parentheses. A group node follows its
 * model: a pending rename is cancelled when the service's query provider already contains that
 * name, and an accepted rename refreshes the cached name and the label. Dispose releases children,
 * handlers and references.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.DataLogging.ViewModels;

public class DataLoggingUniverseItem : BindableBase, IUniverseItem, IDisposable
{
    #region Private fields

    private IAllDataLogging? _allLogging;

    private bool _isSelected;

    private ILocalizationFactory? _localizationFactory;

    private ILoggingGroup? _model;

    private ObservableCollection<IUniverseItem>? _moduleItem;

    private string _name;

    private ILoggingService? _service;

    private IUniverseItem? _universeParent;

    private bool isSearchMatch;

    #endregion


    #region Constructor

    public DataLoggingUniverseItem(string name, ILoggingService service, LoggingUniverseItems type = LoggingUniverseItems.Module, ObservableCollection<IUniverseItem>? moduleItem = null,
                                   ILoggingGroup? model = null, IAllDataLogging? allLogging = null)
    {
        Type         = type;
        _name        = name;
        _moduleItem  = moduleItem;
        _allLogging  = allLogging;
        _model       = model;
        _service     = service;
        // The localization factory is resolved from a container stored as a resource under
        // "IocContainer", and stays null if that resource is not a Unity container. An AllLogging
        // node therefore requires that resource to hold a container before DisplayLabel is read.
        _localizationFactory = ResourceHelper.GetResource("IocContainer") is IUnityContainer unityContainer
                                   ? unityContainer.Resolve<ILocalizationFactory>()
                                   : null;

        if (_model != null)
        {
            // WeakEventManager keeps this subscription from holding the item alive.
            // PropertyChanged is an ordinary strong subscription, and Dispose removes it.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(_model, nameof(_model.PropertyChangedCancelEvent), OnCancelPropertyChanged);
            _model.PropertyChanged -= OnModelPropertyChanged;
            _model.PropertyChanged += OnModelPropertyChanged;
        }

        if (moduleItem != null)
        {
            foreach (var universeItem in moduleItem)
            {
                // Only items present at construction are reparented. Items added to Children later
                // keep whatever parent they had.
                universeItem.UniverseParent = this;
            }
        }

        isSearchMatch = true;
    }

    #endregion


    #region Private methods

    private void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only group nodes follow renames. For example, a group renamed to "Pumps" with 3 records
        // relabels as "Pumps (3)".
        if (e.PropertyName == nameof(_model.Name) && Type == LoggingUniverseItems.LoggingGroup)
        {
            _name = Model.Name;
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(DisplayLabel));
        }
    }

    #endregion


    #region Public properties

    public IAllDataLogging AllLogging => _allLogging!;

    public ObservableCollection<IUniverseItem>? Children
    {
        get => _moduleItem;
        set => _moduleItem = value;
    }

    public string DisplayLabel
    {
        get
        {
            if (Type == LoggingUniverseItems.AllLogging)
            {
                var univeresItemTitleText = _localizationFactory!.GetLocalizedValue<string>($"{Bellero.Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly}TXT_UNIVERSEITEM_TITLE");
                // The count is read from the service on each get. The shown label changes only
                // when PropertyChanged is raised for DisplayLabel, for example by
                // UpdateDisplayLabel. A title "Logging" with 12 records gives "Logging (12)".
                return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", univeresItemTitleText, _service!.GetAllDataLoggingRecordCount());
            }
            else if (Type == LoggingUniverseItems.LoggingGroup)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", _name, _model!.LoggingRecords.Count());
            }

            return _name;
        }

        // Assigned values are ignored, because the label is always computed.
        set { }
    }

    public bool IsSearchMatch
    {
        get => isSearchMatch;
        set
        {
            isSearchMatch = value;
            OnPropertyChanged(nameof(IsSearchMatch));
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public string ItemImageSource
    {
        get
        {
            if (Type == LoggingUniverseItems.LoggingGroup)
            {
                return Constants.PackUri.LoggingGroupIcon;
            }

            return Constants.PackUri.FolderIcon;
        }
    }

    public ILoggingGroup? Model => _model;

    public string? Name => _name;

    public LoggingUniverseItems Type { get; }

    public IUniverseItem? UniverseParent
    {
        get => _universeParent;
        set => SetProperty(ref _universeParent, value);
    }

    #endregion


    #region Public methods

    public void Dispose()
    {
        Dispose(true);
    }


    public void UpdateDisplayLabel()
    {
        OnPropertyChanged(nameof(DisplayLabel));
    }

    #endregion


    #region Private methods

    private void Dispose(bool disposing)
    {
        // Only the public Dispose passes true, and no finalizer calls the false path.
        if (!disposing)
        {
            return;
        }

        if (_moduleItem != null)
        {
            // Children are disposed before the collection is cleared and released, so this node
            // stops owning them.
            foreach (var universeItem in _moduleItem)
            {
                (universeItem as IDisposable)?.Dispose();
            }

            _moduleItem.Clear();
            _moduleItem = null;
        }

        if (_model != null)
        {
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(_model, nameof(_model.PropertyChangedCancelEvent), OnCancelPropertyChanged);
            _model.PropertyChanged -= OnModelPropertyChanged;
            _model =  null;
        }

        _universeParent = null;
        _allLogging     = null;
        _service        = null;
    }


    private void OnCancelPropertyChanged(object? sender, PropertyChangedCancelEventArgs e)
    {
        // Only Name changes are checked. The proposed value is cancelled when the query provider
        // already contains it. After Dispose, _service is null and the check is skipped.
        if (e.Name == nameof(_model.Name) && _service != null)
        {
            var value = e.Value.ToString();
            e.Cancel = _service.QueryProvider.ContainsName(value!);
        }
    }

    #endregion
}
