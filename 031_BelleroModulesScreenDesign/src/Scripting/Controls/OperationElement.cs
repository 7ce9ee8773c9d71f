/*
 * A statement-shaped block that uses the operation fill, has an inward attach point at the top and
 * an outward one at the bottom, and defaults its minimum height to 47.
 */
using System.Windows;
using Bellero.Modules.ScreenDesign.Scripting.Defaults;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// The operation element.
    /// </summary>
    public class OperationElement : BlockElement
    {
        static OperationElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OperationElement), new FrameworkPropertyMetadata(typeof(OperationElement)));
            BackgroundProperty.OverrideMetadata(
                typeof(OperationElement),
                new FrameworkPropertyMetadata(
                    DefaultBrushes.OperationElementFill,
                    null,
                    CoerceBackground));

            // The top point is inward and the bottom point is outward, the same pair that
            // IfElement uses.
            var primaryAttachPoints = ToAttachablePoints(
                new AttachablePoint
                {
                    Alignment = AttachPointAlignment.TopAlignLeft,
                    Inward = true
                },
                new AttachablePoint
                {
                    Alignment = AttachPointAlignment.BottomAlignLeft,
                });
            PrimaryPointsProperty.OverrideMetadata(
                typeof(OperationElement),
                new FrameworkPropertyMetadata(
                    primaryAttachPoints,
                    null,
                    CoercePrimaryPoints));

            // Changes only the default. An instance or style can still set its own MinHeight, and
            // subclasses such as OperationResultElement inherit this default.
            MinHeightProperty.OverrideMetadata(typeof(OperationElement), new FrameworkPropertyMetadata(47.0));
        }
    }
}
