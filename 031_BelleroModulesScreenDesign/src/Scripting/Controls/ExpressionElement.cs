/*
 * A block element that uses the expression fill as its default background and has a single primary
 * attach point with LeftAlignTop alignment. It does not have the top and bottom pair that
 * OperationElement uses. The style key is set to this type, so its template comes from its own
 * default style.
 */
using System.Windows;
using Bellero.Modules.ScreenDesign.Scripting.Defaults;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Value icerisinde block var ve blogun uzerini, sagini, solunu kaplayan bir kenarlik(border) icerikleri.
    /// </summary>
    public class ExpressionElement : BlockElement
    {
        static ExpressionElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpressionElement), new FrameworkPropertyMetadata(typeof(ExpressionElement)));
            // The default background comes from DefaultBrushes, and it still passes through the
            // base CoerceBackground.
            BackgroundProperty.OverrideMetadata(
                typeof(ExpressionElement),
                new FrameworkPropertyMetadata(
                    DefaultBrushes.ExpressionElementFill,
                    null,
                    CoerceBackground));

            // The only primary point is on the left, aligned to the top.
            var primaryAttachPoints = ToAttachablePoints(
                new AttachablePoint
                {
                    Alignment = AttachPointAlignment.LeftAlignTop,
                });
            PrimaryPointsProperty.OverrideMetadata(
                typeof(ExpressionElement),
                new FrameworkPropertyMetadata(
                    primaryAttachPoints,
                    null,
                    CoercePrimaryPoints));
        }
    }
}
