/*
 * Offers the converter types other than Custom for picking from a popup. Picking a non-null type
 * closes the popup and raises SelectionChanged with that type. The list is built from the
 * ConverterTypes enum, and it is rebuilt whenever LocalizeDictionary reports a change, so that
 * display texts follow the UI language. On ClosingProjectEvent the selection goes back to the
 * first type without raising anything. DeregisterEvents must be called to detach from the static
 * LocalizeDictionary instance, which otherwise keeps this view model reachable.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.Converters;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WPFLocalizeExtension.Engine;

namespace Bellero.Modules.Converters.ViewModels
{
    /// <summary>
    /// AddConvertersViewModel - View model for AddConvertersView
    /// </summary>
    public class AddConvertersViewModel : BindableBase
    {
        ObservableCollection<IConvertTypeValue> _converterTypeCollection;

        IConvertTypeValue _converterTypeValue;
        IEventAggregator _eventAggregator;
        bool _isPopupOpen;

        #region Events

        /// <summary>
        /// SelectionChanged - converter type selection changed event
        /// </summary>
        public event EventHandler<IConvertTypeValue> SelectionChanged;

        /// <summary>
        /// Gets/Sets the converter type list
        /// </summary>
        public ObservableCollection<IConvertTypeValue> ConverterTypeCollection
        {
            get { return _converterTypeCollection; }
            set { SetProperty(ref _converterTypeCollection, value); }
        }

        /// <summary>
        /// Gets/Sets whether the popup is open
        /// </summary>
        public bool IsPopupOpen
        {
            get { return _isPopupOpen; }
            set { SetProperty(ref _isPopupOpen, value); }
        }
        public IConvertTypeValue SelectedConverterTypeValue
        {
            get { return _converterTypeValue; }
            // The field is assigned before RaiseSelectionChanged runs, so handlers read the new
            // value. A null value skips the event but still notifies bindings. In the constructor
            // no handler is attached yet, so only IsPopupOpen is set to false.
            set
            {
                _converterTypeValue = value;
                if (value != null)
                    RaiseSelectionChanged();
                OnPropertyChanged(() => SelectedConverterTypeValue);
            }
        }

        /// <summary>
        /// Deregister Events
        /// </summary>
        public void DeregisterEvents()
        {
            // Only the localization handler is detached; the ClosingProjectEvent subscription made
            // in the constructor stays in place.
            LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Raise SelectionChanged when a converter type is selected.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            // The popup closes before subscribers run, so a handler sees IsPopupOpen already
            // false.
            IsPopupOpen = false;
            SelectionChanged?.Invoke(this, SelectedConverterTypeValue);
        }

        /// <summary>
        /// Detect UI language change
        /// </summary>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Each ConverterTypeItem reads its localized DisplayName when it is created, so
            // rebuilding the list picks up the new language.
            ConverterTypeCollection = new ObservableCollection<IConvertTypeValue>(Enum.GetValues(typeof(ConverterTypes))
                                                                                        .OfType<ConverterTypes>()
                                                                                        .Where(x => x != ConverterTypes.Custom)
                                                                                        .Select(x => new ConverterTypeItem(x, x.ToString())));
            // The selected item may not belong to the rebuilt list, so its text is refreshed
            // directly. UpdateDisplayText raises no notification, so the property is raised
            // explicitly for bound views to re-read it.
            SelectedConverterTypeValue.UpdateDisplayText();
            OnPropertyChanged("SelectedConverterTypeValue");
        }

        #endregion

        #region Constructor

        public AddConvertersViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            SetConverterTypeCollection();

            // The field is written directly, so neither SelectionChanged nor a property
            // notification fires, and the popup state is left as it was.
            _eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe((e) =>
            {
                _converterTypeValue = ConverterTypeCollection.FirstOrDefault();
            });

            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
        }

        #endregion

        #region public Methods

        public void SetConverterTypeCollection()
        {
            ConverterTypeCollection = new ObservableCollection<IConvertTypeValue>(Enum.GetValues(typeof(ConverterTypes))
                                                                                        .OfType<ConverterTypes>()
                                                                                        .Where(x => x != ConverterTypes.Custom) //Exclude Custom type
                                                                                        .Select(x => new ConverterTypeItem(x, x.ToString())));
            // Enum.GetValues orders members by underlying value, so the lowest-valued non-Custom
            // type is selected first. An empty list gives null and no SelectionChanged. Calling
            // this again later raises SelectionChanged for that first type.
            SelectedConverterTypeValue = ConverterTypeCollection.FirstOrDefault();
        }

        #endregion
    }
}
