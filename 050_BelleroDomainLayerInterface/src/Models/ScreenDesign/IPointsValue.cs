using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents Points Value.
    /// </summary>
    public interface IPointsValue
    {
        /// <summary>
        ///     Gets the count.
        /// </summary>
        /// <value>The count.</value>
        int Count { get; }

        /// <summary>
        ///     Gets the points.
        /// </summary>
        /// <value>The points.</value>
        IList<int> Points { get; }

        /// <summary>
        ///     Gets or sets the <see cref="System.Int32" /> with the specified index.
        /// </summary>
        /// <value>The <see cref="System.Int32" />.</value>
        /// <param name="index">The index.</param>
        /// <returns>The point of the specified <paramref name="index" />.</returns>
        int this[int index] { get; set; }
    }
}
