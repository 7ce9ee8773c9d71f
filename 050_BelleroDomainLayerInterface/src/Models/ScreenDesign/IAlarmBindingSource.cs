using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    /// Alarm binding source whose source object and property can be reassigned after creation,
    /// unlike the variable binding source.
    /// </summary>
    public interface IAlarmBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets or sets the property object.
        /// </summary>
        /// <value>The property object.</value>
        IPropertyObject SourceObject { get; set; }

        /// <summary>
        ///     Gets or sets the property.
        /// </summary>
        /// <value>The property.</value>
        IProperty SourceProperty { get; set; }
    }
}
