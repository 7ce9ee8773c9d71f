namespace Bellero.Core.PropertyInspector
{
    /// <summary>Whether a property editor lets the user bind its property.</summary>
    public enum DataBoundBehavior
    {
        /// <summary>The user can bind the property.</summary>
        Bindable,

        /// <summary>The editor writes the binding itself; the user cannot bind the property.</summary>
        NotBindable,

        /// <summary>Binding the property is not offered for this editor (it is shown disabled).</summary>
        DisabledNotImplemented
    }
}
