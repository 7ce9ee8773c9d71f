namespace Bellero.Modules.ScreenDesign.Views
{
    using System.Windows;
    using Utilities;

    /// <summary>
    /// Defines the <see cref="BindingProxy" />
    /// </summary>
    [CoverageExclude]
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Defines the DataProperty
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Data
        /// </summary>
        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        /// <summary>
        /// The CreateInstanceCore
        /// </summary>
        /// <returns>The <see cref="Freezable"/></returns>
        protected override Freezable CreateInstanceCore()
        {
            // A Freezable must override CreateInstanceCore so WPF can clone and freeze it.
            return new BindingProxy();
        }
    }
}
