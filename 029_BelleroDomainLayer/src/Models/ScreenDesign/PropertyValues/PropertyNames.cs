/*
 * Gives the names of a brush value's properties by taking each one from PropertyKey or
 * BrushPropertyKey, so a name always has that key's text, and adds the type names, the list
 * element type and the range bounds as plain literals.
 */
using Bellero.DomainLayer.Services.ScreenDesign;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    /// <summary>
    /// The names and type names of the properties a brush value holds, as the property
    /// definitions write them (the brush keys are <see cref="BrushPropertyKey"/>'s).
    /// </summary>
    public static class PropertyNames
    {
        /// <summary>
        /// Name, Type, SubType and Default come from the general PropertyKey, and every name from
        /// Value down to Width comes from BrushPropertyKey.
        /// </summary>
        public const string Name = PropertyKey.Name;
        public const string Type = PropertyKey.Type;
        public const string SubType = PropertyKey.SubType;
        public const string Default = PropertyKey.Default;
        public const string Value = BrushPropertyKey.Value;
        public const string Angle = BrushPropertyKey.Angle;
        public const string BackColor = BrushPropertyKey.BackColor;
        public const string Color = BrushPropertyKey.Color;
        public const string Color1 = BrushPropertyKey.Color1;
        public const string Color2 = BrushPropertyKey.Color2;
        public const string ColorIndexEnabled = BrushPropertyKey.ColorIndexEnabled;
        public const string ColorStops = BrushPropertyKey.ColorStops;
        /// <summary>
        /// EndPointX and EndPointY are bound to EndX and EndY, so the name here is longer than the
        /// key it stands for, and its text is that of EndX and EndY.
        /// </summary>
        public const string EndPointX = BrushPropertyKey.EndX;
        public const string EndPointY = BrushPropertyKey.EndY;
        public const string ForeColor = BrushPropertyKey.ForeColor;
        public const string Height = BrushPropertyKey.Height;
        public const string HorizontalCenter = BrushPropertyKey.HorizontalCenter;
        public const string IsLogicalMode = BrushPropertyKey.IsLogicalMode;
        public const string Left = BrushPropertyKey.Left;
        public const string Offset = BrushPropertyKey.Offset;
        public const string Pattern = BrushPropertyKey.Pattern;
        public const string Speed = BrushPropertyKey.Speed;
        /// <summary>
        /// StartPointX and StartPointY likewise take the text of StartX and StartY.
        /// </summary>
        public const string StartPointX = BrushPropertyKey.StartX;
        public const string StartPointY = BrushPropertyKey.StartY;
        public const string Top = BrushPropertyKey.Top;
        public const string Transparency = BrushPropertyKey.Transparency;
        public const string VerticalCenter = BrushPropertyKey.VerticalCenter;
        public const string Width = BrushPropertyKey.Width;

        /// <summary>
        /// These type names are literals: TypeInt, TypeBool and TypeColor have the same text as
        /// BuildType.Int, BuildType.Bool and BuildType.Color, but they are not tied to those
        /// constants.
        /// </summary>
        public const string TypeInt = "Int";
        public const string TypeBool = "Bool";
        public const string TypeColor = "Color";
        public const string TypeStructList = "StructList";
        public const string TypeRange = "Range";

        /// <summary>The element type of a struct list (its SubType), as BrushValue writes it.</summary>
        public const string List = "Struct";

        /// <summary>The bounds of a range validation rule.</summary>
        public const string Min = "Min";
        public const string Max = "Max";
    }
}
