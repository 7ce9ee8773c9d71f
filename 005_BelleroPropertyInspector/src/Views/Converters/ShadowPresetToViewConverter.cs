/*
 * Builds a small preview tile for a shadow-preset choice: a light rounded square whose drop shadow
 * points the way the preset name says. Convert stores the item's display text in the public
 * ShadowPreset field and passes it to SetShadowPreset, which can also be called directly. Each
 * call creates a new Path and a new effect. ConvertBack returns null, so there is no reverse
 * conversion.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class ShadowPresetToViewConverter : IValueConverter
    {
        #region Public Fields

        /// <summary>
        /// Holds the last display text seen by Convert. It stays empty until the first enum item
        /// arrives.
        /// </summary>
        public string ShadowPreset = string.Empty;

        #endregion

        /// <summary>
        ///     Change path of UIElement based on shadow preset selection
        /// </summary>
        /// <param name="value">Shadow preset selection</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as IEnumValueItem;
            // Any value that is not an enum item returns null and leaves ShadowPreset unchanged.
            if (item != null)
            {
                ShadowPreset = item.DisplayText;
                return SetShadowPreset(ShadowPreset);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public Path SetShadowPreset(string shadowPreset)
        {
            var shadowPresetPath = CreateShadowPresetPath();
            // Opaque black, so the shadow is visible.
            var shadowPresetProperty = new DropShadowEffect
            {
                BlurRadius = 1,
                ShadowDepth = 3,
                Color = Colors.Black
            };

            // Direction is in degrees counter-clockwise from pointing right. So "RightTop" at 45
            // casts the shadow up and to the right, and "CenterBottom" at 270 casts it straight
            // down. Any other text, for example "None", leaves the path with no effect.
            switch (shadowPreset)
            {
                case "LeftTop":
                    shadowPresetProperty.Direction = 135;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
                case "LeftCenter":
                    shadowPresetProperty.Direction = 180;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
                case "LeftBottom":
                    shadowPresetProperty.Direction = 225;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
                case "CenterTop":
                    shadowPresetProperty.Direction = 90;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
                case "CenterBottom":
                    shadowPresetProperty.Direction = 270;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
                case "RightTop":
                    shadowPresetProperty.Direction = 45;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
                case "RightCenter":
                    shadowPresetProperty.Direction = 0;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
                case "RightBottom":
                    shadowPresetProperty.Direction = 315;
                    shadowPresetPath.Effect = shadowPresetProperty;
                    break;
            }
            return shadowPresetPath;
        }

        /// <summary>
        ///     Create shadow preset path element
        /// </summary>
        /// <returns>Path element preconfigured for shadow preset item</returns>
        private Path CreateShadowPresetPath()
        {
            // The fill is parsed from an ARGB hex string by BrushConverter and cast to
            // SolidColorBrush. Stretch.Uniform scales the 20 by 20 geometry to the space the path
            // gets while keeping it square.
            var shadowPresetPath = new Path
            {
                Fill = (SolidColorBrush) new BrushConverter().ConvertFromString("#FFEEF4FF"),
                Stretch = Stretch.Uniform
            };

            var pathElement = new RectangleGeometry
            {
                RadiusX = 2,
                RadiusY = 2,
                Rect = new Rect(0, 0, 20, 20)
            };

            shadowPresetPath.Data = pathElement;
            return shadowPresetPath;
        }
    }
}
