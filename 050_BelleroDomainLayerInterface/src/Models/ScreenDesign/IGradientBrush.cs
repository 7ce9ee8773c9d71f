namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents gradient brush objects.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.ScreenDesign.IBrush" />
    public interface IGradientBrush: IBrush
    {
        /// <summary>
        ///     Gets a value indicating whether this instance is gradient.
        /// </summary>
        bool IsGradient { get; }

        /// <summary>
        ///     Sets the color stop.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="color">The color.</param>
        void SetColorStop(int position, object color);

        /// <summary>
        ///     Sets the end point.
        /// </summary>
        /// <param name="positionX">The position x.</param>
        /// <param name="positionY">The position y.</param>
        void SetEndPoint(int positionX, int positionY);

        /// <summary>
        ///     Sets the start point.
        /// </summary>
        /// <param name="positionX">The position x.</param>
        /// <param name="positionY">The position y.</param>
        void SetStartPoint(int positionX, int positionY);

        /// <summary>
        ///     Updates the <see cref="IBrush" /> by size. If <paramref name="isLogical" /> is set to false,
        ///     update based on pixel coordinate system.
        /// </summary>
        /// <param name="positionX">The position x.</param>
        /// <param name="positionY">The position y.</param>
        /// <param name="width">The width in pixel.</param>
        /// <param name="height">The height in pixel.</param>
        /// <param name="isLogical">if set to <c>true</c> [is logical coordinate system].</param>
        void UpdateBySize(int positionX, int positionY, int width, int height, bool isLogical = true);
    }
}
