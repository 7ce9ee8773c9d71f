using System.Windows.Media;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents brush objects.
    /// </summary>
    public interface IBrush
    {
        /// <summary>
        ///     Gets the background brush.
        /// </summary>
        /// <value>
        ///     The background brush.
        /// </value>
        Brush BackBrush { get; }

        /// <summary>
        ///     Gets the background pattern.
        /// </summary>
        /// <value>
        ///     The background pattern.
        /// </value>
        DashStyle BackPattern { get; }

        /// <summary>
        ///     Gets the brush type.
        /// </summary>
        /// <value>
        ///     The brush type.
        /// </value>
        int Type { get; }

        /// <summary>
        ///     Gets the foreground brush.
        /// </summary>
        /// <value>
        ///     The foreground brush.
        /// </value>
        Brush ForeBrush { get; }

        /// <summary>
        ///     Gets the foreground pattern.
        /// </summary>
        /// <value>
        ///     The foreground pattern.
        /// </value>
        DashStyle ForePattern { get; }
    }
}
