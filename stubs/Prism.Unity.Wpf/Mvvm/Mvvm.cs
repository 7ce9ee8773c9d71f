// Stand-in for Prism 7's MVVM helpers (Prism.Mvvm): property change notification and the view-model locator.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Prism.Mvvm
{
    public abstract partial class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref storage, value, propertyName))
            {
                return false;
            }

            onChanged?.Invoke();
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }

    /// <summary>Finds and builds the view model of a view.</summary>
    public static class ViewModelLocationProvider
    {
        private static Func<Type, object> _defaultViewModelFactory = Activator.CreateInstance;

        private static Func<Type, Type> _defaultViewTypeToViewModelTypeResolver = viewType =>
        {
            // Default convention: Namespace.Views.XView -> Namespace.ViewModels.XViewModel, same assembly.
            var viewName = viewType.FullName?.Replace(".Views.", ".ViewModels.");
            if (viewName == null)
            {
                return null;
            }

            var suffix = viewName.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(viewName + suffix);
        };

        public static void SetDefaultViewModelFactory(Func<Type, object> factory) => _defaultViewModelFactory = factory ?? throw new ArgumentNullException(nameof(factory));

        public static void SetDefaultViewTypeToViewModelTypeResolver(Func<Type, Type> resolver) =>
            _defaultViewTypeToViewModelTypeResolver = resolver ?? throw new ArgumentNullException(nameof(resolver));

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            // Prism first looks for a view model registered for the view's type or name and uses
            // this naming convention only when it finds none. This stub has no such registrations.
            var viewModelType = _defaultViewTypeToViewModelTypeResolver(view.GetType());
            if (viewModelType == null)
            {
                return;
            }

            setDataContextCallback(view, _defaultViewModelFactory(viewModelType));
        }
    }

    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, AutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Prism skips auto-wiring while in the designer; this stub runs it there too.
            if (e.NewValue is bool value && value)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(d, (view, viewModel) =>
                {
                    if (view is FrameworkElement element)
                    {
                        element.DataContext = viewModel;
                    }
                });
            }
        }
    }
}
