namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents Range Value.
    /// </summary>
    public interface IRangeValue
    {
        /// <summary>
        ///     Gets or sets the left operator.
        /// </summary>
        /// <value>The left operator.</value>
        int LeftOperator { get; set; }

        /// <summary>
        ///     Gets or sets the left value.
        /// </summary>
        /// <value>The left value.</value>
        int LeftValue { get; set; }

        /// <summary>
        ///     Gets or sets the right operator.
        /// </summary>
        /// <value>The right operator.</value>
        int RightOperator { get; set; }

        /// <summary>
        ///     Gets or sets the right value.
        /// </summary>
        /// <value>The right value.</value>
        int RightValue { get; set; }
    }
}
