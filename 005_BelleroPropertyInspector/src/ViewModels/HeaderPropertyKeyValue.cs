namespace Bellero.PropertyInspector.ViewModels
{
    #region Usings

    using Bellero.SharedInterfaces.Interfaces;

    #endregion

    /// <summary>
    /// Pairs a header name with the object it belongs to.
    /// </summary>
    public class HeaderPropertyKeyValue
    {

        #region Properties

        /// <summary>
        /// Gets or sets the property header name.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public IPropertyObject Value { get; set; }

        #endregion
    }
}
