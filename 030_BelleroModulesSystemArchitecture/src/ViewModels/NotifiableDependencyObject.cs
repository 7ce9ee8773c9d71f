namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Windows;

    using Microsoft.Practices.Prism.Mvvm;

    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// A DependencyObject that also raises INotifyPropertyChanged, for plain CLR properties on
    /// types that need WPF dependency object features.
    /// </summary>
    public abstract class NotifiableDependencyObject : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Sets the property and notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers that
        /// support CallerMemberName.</param>
        /// <returns>
        ///     True if the value was changed, false if the existing value matched the
        ///     desired value.
        /// </returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals uses the type's own equality, so an equal value of a reference type
            // raises no notification either.
            if (Equals(storage, value))
            {
                // Returning false lets callers skip side effects when nothing changed.
                return false;
            }

            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        ///     Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">
        ///     Name of the property used to notify listeners.  This value is optional
        ///     and can be provided automatically when invoked from compilers
        ///     that support <see cref="CallerMemberNameAttribute" />.
        /// </param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copied into a local through ?. so a handler removed on another thread cannot cause a
            // null call.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        ///     Notifies listeners that a property value has changed.
        /// </summary>
        /// <typeparam name="T">The type of the property that has changed.</typeparam>
        /// <param name="propertyExpression">
        ///     An expression identifying the property that has changed.
        /// </param>
        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // The expression form keeps the name right under renaming; it costs more than the
            // CallerMemberName overload.
            var propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
            this.OnPropertyChanged(propertyName);
        }
    }
}
