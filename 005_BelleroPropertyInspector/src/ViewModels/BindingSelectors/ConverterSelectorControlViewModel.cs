/*
 * Backs a view that lets the user pick a value converter and a binding mode for a bindable
 * property. The constructor builds one mode entry per BindingMode member and loads converter names
 * from the target service's converter query provider. It also offers a single converter type, the
 * localized user-defined label. Initialize must then be called with the property: it clears the
 * selection, restores converter and mode from an existing data binding, and sets IsChangedOptions.
 * Choosing a converter resolves its id and, for one-way-only converters or a TextBox target,
 * forces OneWay and locks the mode.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    public sealed class ConverterSelectorControlViewModel : BindableBase
    {
        private readonly ILocalizationFactory _localizationFactory;

        private ObservableCollection<ConverterBindingMode> _bindingModes;
        private IEnumerable<IConverterData> _converterCollection;
        private ObservableCollection<string> _converters;
        private ObservableCollection<string> _convertersTypes;
        /// <summary>
        /// Copied from IsConverterEnabled when Initialize runs; nothing else here updates it.
        /// </summary>
        private bool _isChangedOptions;
        private bool _isModeEnabled;
        private string _selectedConverter;
        private string _selectedConverterType;
        private BindingMode _selectedMode;

        public ConverterSelectorControlViewModel(ITargetService targetService, ILocalizationFactory localizationFactory)
        {
            _localizationFactory = localizationFactory;
            _targetService = targetService;
            _defaultMode = BindingMode.TwoWay;
            BindingModes = GetConverterBindingModes();
            _converterCollection = _targetService.ConverterService.QueryProvider.GetAllConverters();

            // When GetAllConverters returns null, Converters stays null, and the
            // IsConverterEnabled setter then only clears the selection.
            if (_converterCollection != null)
            {
                Converters = _converterCollection.Select(x => x.Name).ToObservableCollection();
            }

            ConvertersTypes = new ObservableCollection<string>();

            ConvertersTypes.Add(
                _localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly +
                                                               Localization.User_DefinedConverter));
            IsModeEnabled = true;
        }

        public ObservableCollection<ConverterBindingMode> BindingModes
        {
            get { return _bindingModes; }
            set { SetProperty(ref _bindingModes, value); }
        }

        public ObservableCollection<string> Converters
        {
            get { return _converters; }
            set { SetProperty(ref _converters, value); }
        }

        public ObservableCollection<string> ConvertersTypes
        {
            get { return _convertersTypes; }
            set { SetProperty(ref _convertersTypes, value); }
        }

        public bool IsChangedOptions
        {
            get { return _isChangedOptions; }
            set { SetProperty(ref _isChangedOptions, value); }
        }

        /// <summary>
        /// Derived from the selection and backed by no field, so its setter raises no change
        /// notification; Initialize raises one explicitly.
        /// </summary>
        public bool IsConverterEnabled
        {
            get { return SelectedConverter != null; }
            set
            {
                // Enabling restores the bound converter or falls back to the first listed one;
                // disabling, or an empty or null list, clears the selection instead.
                if (value && Converters != null && Converters.Count > 0)
                {
                    // This reads _bindableProperty.Binding, so Initialize has to run before this
                    // is set to true.
                    UpdateSelectedConveter(_bindableProperty);
                }
                else
                {
                    CleanUpSelectedConverter();
                }
            }
        }

        public bool IsModeEnabled
        {
            get { return _isModeEnabled; }
            set { SetProperty(ref _isModeEnabled, value); }
        }

        public string SelectedConverter
        {
            get { return _selectedConverter; }
            set
            {
                SetProperty(ref _selectedConverter, value);

                IConverterData converterObj = _targetService.ConverterService.QueryProvider.FindByName(SelectedConverter);

                // An id of -1 marks a name with no registered converter, for example an element
                // name restored from a binding or a cleared selection.
                if (converterObj == null)
                    SelectedConverterId = -1;
                else
                    SelectedConverterId = converterObj.Id;

                // && binds tighter than ||, so this means (found and one-way-only type) or (found
                // and target identifier "TextBox"); a missing property or target compares as null
                // and fails the second test.
                if (converterObj != null && BindingHelper.OneWaySupportedConverter.Contains(converterObj.Type) || (converterObj != null && _bindableProperty?.TargetObject?.Identifier == "TextBox"))
                {
                    // Setting the mode re-runs its setter, which for one-way-only converters also
                    // leaves the mode disabled because the mode is now OneWay.
                    SelectedMode = BindingMode.OneWay;
                    IsModeEnabled = false;
                }
                else
                {
                    IsModeEnabled = true;
                }
            }
        }

        /// <summary>
        /// A plain auto-property: changes raise no notification to the view.
        /// </summary>
        public int SelectedConverterId { get; set; }

        public string SelectedConverterType
        {
            get { return _selectedConverterType; }
            set { SetProperty(ref _selectedConverterType, value); }
        }

        public BindingMode SelectedMode
        {
            get { return _selectedMode; }
            set
            {
                SetProperty(ref _selectedMode, value);
                IConverterData converterObj = _targetService.ConverterService.QueryProvider.FindByName(SelectedConverter);

                // For one-way-only converters the mode stays editable only while TwoWay is
                // selected; for other converters this setter leaves IsModeEnabled unchanged.
                if (converterObj != null && BindingHelper.OneWaySupportedConverter.Contains(converterObj.Type))
                {
                    if (_selectedMode == BindingMode.TwoWay)
                    {
                        IsModeEnabled = true;
                    }
                    else
                    {
                        IsModeEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the property passed to Initialize; null until then.
        /// </summary>
        private IBindablePropertyObject _bindableProperty { get; set; }
        /// <summary>
        /// Used by UpdateMode when the property is not data bound.
        /// </summary>
        private BindingMode _defaultMode { get; }

        private ITargetService _targetService { get; }

        /// <summary>
        /// Default values for converter displayed in view.
        /// </summary>
        public void CleanUpSelectedConverter()
        {
            SelectedConverterType = null;
            // Clearing the converter also re-runs its lookup and mode-lock logic, so IsModeEnabled
            // is re-evaluated here.
            SelectedConverter = null;
        }

        public void Initialize(IBindablePropertyObject bindable)
        {
            _bindableProperty = bindable;

            // Clearing first keeps the previous property's converter from carrying over when the
            // new one has none.
            CleanUpSelectedConverter();

            UpdateConverter(_bindableProperty);
            // Runs after UpdateConverter, so the binding's own mode overwrites any OneWay forced
            // by the converter setter. IsModeEnabled is then recomputed only for one-way-only
            // converters; a TextBox lock stays in place.
            UpdateMode(_bindableProperty);
            UpdateExpander();

            OnPropertyChanged(() => SelectedConverter);
            OnPropertyChanged(() => IsConverterEnabled);
        }

        private ObservableCollection<ConverterBindingMode> GetConverterBindingModes()
        {
            ObservableCollection<ConverterBindingMode> converterBindingModes = new ObservableCollection<ConverterBindingMode>();

            // Enum.GetValues yields the members ordered by underlying value, so the list follows
            // that order.
            foreach (BindingMode mode in Enum.GetValues(typeof(BindingMode)).Cast<BindingMode>())
            {
                converterBindingModes.Add(new ConverterBindingMode(mode));
            }

            return converterBindingModes;
        }

        private void UpdateConverter(IBindableProperty bindable)
        {
            // Only data-bound properties whose binding has a converter source restore a converter;
            // otherwise the cleared selection stands.
            if (bindable != null && bindable.IsDataBound)
            {
                if (bindable.Binding?.ConverterSource != null)
                {
                    UpdateSelectedConveter(bindable);
                }
            }
        }

        private void UpdateExpander()
        {
            IsChangedOptions = IsConverterEnabled;
        }

        private void UpdateMode(IBindableProperty bindable)
        {
            if (bindable != null && bindable.IsDataBound)
            {
                // A bound property keeps its current mode; an unbound one starts at the TwoWay
                // default.
                SelectedMode = bindable.Binding.Mode;
            }
            else
            {
                SelectedMode = _defaultMode;
            }
        }

        private void UpdateSelectedConveter(IBindableProperty bindable)
        {
            if (bindable.Binding != null && bindable.Binding.ConverterSource != null && Converters != null)
            {
                // Yields the user-defined label, the only type entry, or null if the localized
                // string no longer matches the one stored at construction.
                SelectedConverterType = ConvertersTypes.Where(s => s.Equals(_localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.User_DefinedConverter))).FirstOrDefault();

                // The converter source keeps the converter id as text under "Expression"; for
                // example "12" parses to 12, while non-numeric text throws a FormatException.
                int id = int.Parse(bindable.Binding.ConverterSource.SourceValue["Expression"].ToString(), CultureInfo.InvariantCulture);

                if (id != -1)
                {
                    SelectedConverter = _converterCollection?.Where(x => x.Id == id).Select(x => x.Name).FirstOrDefault();
                }

                // When the id is -1 or matches no loaded converter, the binding's element name is
                // used instead.
                if (SelectedConverter == null || SelectedConverter.Equals(string.Empty))
                {
                    if (!Converters.Contains(bindable.Binding.ConverterSource.ElementName))
                    {
                        // Inserted at the top when absent so the name appears in the list the view
                        // selects from.
                        Converters.Insert(0, bindable.Binding.ConverterSource.ElementName);
                    }

                    SelectedConverter = bindable.Binding.ConverterSource.ElementName;
                }
            }
            else if (Converters != null && Converters.Count > 0)
            {
                // Without a converter on the binding, enabling defaults to the first converter in
                // the list.
                SelectedConverter = Converters.First();

                SelectedConverterType = ConvertersTypes.Where(s => s.Equals(_localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.User_DefinedConverter))).FirstOrDefault();
            }
        }
    }
}
