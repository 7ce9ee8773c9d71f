/*
 * Represents one selectable binding row in the duplicate dialog. The constructor takes a source
 * string and the group's binding details. From the source text it builds an IncrementExpression,
 * which yields the sources of later copies and fills the NextSource preview. Whenever the
 * increment changes, is incremented or the selection toggles, the row sets the shared
 * GraphicObjectDuplicateViewModel.IsDirty flag. Validation messages come in through SetError and
 * ClearError. They are stored under the single key "Increment" and reported through ErrorsChanged,
 * HasErrors and GetErrors.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;

using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;

#endregion

namespace Bellero.Modules.ScreenDesign.ViewModels.Dialogs
{
    public sealed class GraphicObjectBindingInfo : BindableBase, IGraphicObjectBindingInfo
    {
        /// <summary>
        /// Lazily filled and static, so every instance shares one container, read from the
        /// "IocContainer" resource on first use.
        /// </summary>
        private static IUnityContainer _container;
        private static IScreenService _screenService;
        private readonly IBindingSource _bindingSourceProperty;
        private readonly string _bindingType;
        /// <summary>
        /// Maps property name to message. SetError only ever writes the "Increment" key, so the map
        /// holds zero or one entry.
        /// </summary>
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();
        private string _bindingSource;
        private IncrementExpression _increment;
        private bool _isSelected;
        private string _nextSource;

        /// <summary>
        /// The fields used by the BindingSource setter must be assigned before that setter runs.
        /// The selection starts as true through the field, so no selection or dirty events are
        /// raised during construction.
        /// </summary>
        public GraphicObjectBindingInfo(string bindSource, BindingGroupDetails bindingDetails)
        {
            _isSelected = true;
            _bindingSourceProperty = bindingDetails.BindingSource;
            _bindingType = bindingDetails.BindingType;
            BindingSource = bindSource;
            TargetProperties = bindingDetails.TargetProperties;
            // Runs after TargetProperties is set, because GetTargetPropertyNames enumerates it.
            TargetPropertyNames = GetTargetPropertyNames();
        }

        /// <summary>
        /// Builds display names of the form "ObjectName.PropertyFullName", for example "Rect1."
        /// followed by the helper's full name of the property. Targets that are not
        /// IBindableProperty, or that have no property object, are dropped, so the list can be
        /// shorter than TargetProperties. The result is read-only.
        /// </summary>
        private IList<string> GetTargetPropertyNames()
        {
            var names = new List<string>(TargetProperties.Count);

            names.AddRange(TargetProperties.Select(targetProperty =>
                {
                    var propertyObject = (targetProperty as IBindableProperty)?.GetPropertyObject.Invoke();
                    if (propertyObject != null)
                    {
                        return FormattableString.Invariant($"{propertyObject.Name}.{GraphicObjectBindingHelper.FullNameOf(targetProperty)}");
                    }
                    return null;
                })
            .Where(p => p != null));

            return names.AsReadOnly();
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        public event EventHandler SelectionChanged;

        public static IUnityContainer Container => _container ?? (_container = (IUnityContainer)ResourceHelper.GetResource("IocContainer"));

        public static IScreenService ScreenService => _screenService ?? (_screenService = Container.Resolve<IScreenService>());

        public string BindingSource
        {
            get => _bindingSource;
            // Every "[undefined]" marker is stripped before the increment is built. Only
            // "Variable" bindings get a start index and a SourceVariableName. For other types the
            // index stays 0 and SourceVariableName is left unset.
            private set
            {
                _bindingSource = value;
                var source = _bindingSource.Replace("[undefined]", string.Empty);
                var startVariableNameIndex = 0;
                if (_bindingType == "Variable")
                {
                    startVariableNameIndex = Infrastructure.Helpers.DuplicateHelper.GetStartVariableNameIndex(
                    _bindingSourceProperty, out var sourceVariableName);
                    SourceVariableName = sourceVariableName;
                }
                Increment = new IncrementExpression(source, startVariableNameIndex, _bindingType);
            }
        }

        public bool HasErrors => _errors.Count > 0;

        public IncrementExpression Increment
        {
            get => _increment;
            // Assigning the same reference does nothing. The old expression is unhooked first so
            // it stops refreshing this row. SetNextSource runs after _increment is replaced
            // because it reads the field. Assigning null leaves NextSource at its previous value.
            set
            {
                if (!ReferenceEquals(_increment, value))
                {
                    if (_increment != null)
                    {
                        _increment.Incremented -= OnIncremented;
                    }

                    _increment = value;
                    SetNextSource();

                    if (value != null)
                    {
                        value.Incremented += OnIncremented;
                    }

                    OnPropertyChanged(() => Increment);
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Only a real change gets past this check. A deselected row drops its errors,
                // listeners are told through SelectionChanged, and the shared dirty flag is raised
                // so the wizard rebuilds the device-address list.
                if (SetProperty(ref _isSelected, value))
                {
                    if (!_isSelected)
                    {
                        ClearError();
                    }
                    OnBindingSelectionChanged();

                    OnPropertyChanged(() => IsSelected);

                    GraphicObjectDuplicateViewModel.IsDirty = true;
                }
            }
        }

        public string NextSource
        {
            get => _nextSource;
            set => SetProperty(ref _nextSource, value);
        }

        public string SourceVariableName { get; private set; }

        public IList<IProperty> TargetProperties { get; }

        public IList<string> TargetPropertyNames { get; }

        /// <summary>
        /// Called whenever the hooked increment expression is incremented. It marks the wizard data
        /// dirty and recomputes the preview of the next sources.
        /// </summary>
        private void OnIncremented(object sender, EventArgs e)
        {
            GraphicObjectDuplicateViewModel.IsDirty = true;
            SetNextSource();
        }

        /// <summary>
        /// The explicit notification fires even when SetProperty saw an equal value and stayed
        /// silent.
        /// </summary>
        private void SetNextSource()
        {
            if (_increment != null)
            {
                NextSource = Infrastructure.Helpers.DuplicateHelper.GetNextSources(_increment);
                OnPropertyChanged(nameof(NextSource));
            }
        }

        public ErrorLevels FirstErrorLevel => ErrorLevels.NoError;

        /// <summary>
        /// The keys are copied before the map is cleared, so each ErrorsChanged handler already
        /// sees HasErrors as false.
        /// </summary>
        public void ClearError()
        {
            if (HasErrors)
            {
                var propertiesWithError = _errors.Keys.ToList();

                _errors.Clear();

                propertiesWithError.ForEach(p => ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(p)));
                OnPropertyChanged(nameof(HasErrors));
            }
        }

        /// <summary>
        /// Returns at most one message. A name with no stored error gives an empty sequence.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (!_errors.TryGetValue(propertyName, out var error))
            {
                return Enumerable.Empty<string>();
            }

            IEnumerable<string> collection = new[] {error};
            return collection;
        }

        /// <summary>
        /// Because only one entry can exist, comparing with the first value detects a repeat of the
        /// same message. In that case no events are raised.
        /// </summary>
        public void SetError(string error)
        {
            if (_errors.Count == 0 || _errors.Values.First() != error)
            {
                var propertyName = nameof(Increment);
                _errors[propertyName] = error;

                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
                OnPropertyChanged(nameof(HasErrors));
            }
        }

        private void OnBindingSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
