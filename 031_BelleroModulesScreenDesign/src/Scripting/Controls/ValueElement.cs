/*
 * A block element that uses the value fill as its default background and has a single primary
 * attach point with LeftAlignTop alignment, like ExpressionElement. Its style key is set to this
 * type, so it gets its own default template.
 */
using System.Windows;
using Bellero.Modules.ScreenDesign.Scripting.Defaults;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Value icerisinde block var ve blogun uzerini, sagini, solunu kaplayan bir kenarlik(border) icerikleri.
    /// </summary>
    public class ValueElement : BlockElement
    {
        static ValueElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ValueElement), new FrameworkPropertyMetadata(typeof(ValueElement)));
            BackgroundProperty.OverrideMetadata(
                typeof(ValueElement),
                new FrameworkPropertyMetadata(
                    DefaultBrushes.ValueElementFill,
                    null,
                    CoerceBackground));

            // The only primary point is on the left, aligned to the top.
            var primaryAttachPoints = ToAttachablePoints(
                new AttachablePoint
                {
                    Alignment = AttachPointAlignment.LeftAlignTop
                });
            PrimaryPointsProperty.OverrideMetadata(
                typeof(ValueElement),
                new FrameworkPropertyMetadata(
                    primaryAttachPoints,
                    null,
                    CoercePrimaryPoints));
        }
    }
}
