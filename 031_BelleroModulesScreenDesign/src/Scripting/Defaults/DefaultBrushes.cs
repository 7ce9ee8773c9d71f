/*
 * Fixed fill brushes for the element kinds named by each field, created once through
 * StringToBrushConverter, so they are frozen and share its cache with any binding that converts
 * the same strings.
 */
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Scripting.Converters;

namespace Bellero.Modules.ScreenDesign.Scripting.Defaults
{
    public static class DefaultBrushes
    {
        public static readonly Brush TriggerElementFill = StringToBrushConverter.ConvertToBrush("#F48704");
        public static readonly Brush OperationElementFill = StringToBrushConverter.ConvertToBrush("#C19F03");
        public static readonly Brush ValueElementFill = StringToBrushConverter.ConvertToBrush("#49A4F4");
        public static readonly Brush ControlBlockElementFill = StringToBrushConverter.ConvertToBrush("#9988F0");
        public static readonly Brush ExpressionElementFill = StringToBrushConverter.ConvertToBrush("#5B80A5");
    }
}
