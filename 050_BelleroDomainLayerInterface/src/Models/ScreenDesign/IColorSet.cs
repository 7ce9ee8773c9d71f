using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents Color Set object.
    /// </summary>
    public interface IColorSet
    {
        /// <summary>
        ///     Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        int Id { get; }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        ///     Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        string ColorSetDisplayName { get; set; }

        /// <summary>
        ///     Gets the colors.
        /// </summary>
        /// <returns>IDictionary&lt;System.String, System.Object&gt;.</returns>
        IDictionary<string, object> GetColors();

        /// <summary>
        ///     Gets the color value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>System.Int32.</returns>
        int GetColorValue(int index);
    }
}
