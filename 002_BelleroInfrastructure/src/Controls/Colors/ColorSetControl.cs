using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;
using Bellero.CommonControls.Interface;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;

namespace Bellero.Infrastructure.Controls.Colors
{
    /// <summary>
    /// The colours of the project's selected colour set, chosen by colour id: the selector that
    /// ColorControl activates for ColorSelectorType.ID (its InjectedColorControl).
    /// </summary>
    public class ColorSetControl : IColorControl
    {
        private readonly IColorSetManager colorSetManager;

        private ColorElement selectedColor;

        public ColorSetControl(IColorSetManager colorSetManager)
        {
            this.colorSetManager = colorSetManager;
        }

        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// One element per named colour id of the colour table, with the colour that the selected
        /// colour set gives that id; read again on each call, so it follows a change of set.
        /// </summary>
        public IEnumerable<ColorElement> ColorList
        {
            get
            {
                if (colorSetManager == null || !colorSetManager.ColorSets.Any())
                {
                    return Enumerable.Empty<ColorElement>();
                }

                var colorSet = colorSetManager.GetColorSet(colorSetManager.SelectedColorSetId);
                return colorSetManager.GetColorIds()
                    .Select(x => new ColorElement(ToColor(colorSet.GetColorValue(x.Item2)), x.Item2) { UseColorId = true })
                    .ToList();
            }
        }

        public string ColorType => ColorSelectorType.ID.ToString();

        public ColorElement SelectedColor
        {
            get => selectedColor;
            set
            {
                if (Equals(selectedColor, value))
                {
                    return;
                }

                selectedColor = value;
                SelectedColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A colour id stays selected; an RGB colour becomes the set's entry of the same colour,
        /// else the set's first entry.
        /// </summary>
        public void ActivateControl()
        {
            if (selectedColor != null && selectedColor.IsIndirect)
            {
                return;
            }

            var colors = ColorList.ToList();
            SelectedColor = colors.FirstOrDefault(x => x.Color == selectedColor?.Color) ?? colors.FirstOrDefault() ?? selectedColor;
        }

        /// <summary>
        /// A colour set value is packed as 0xRRGGBB and is opaque.
        /// </summary>
        private static Color ToColor(int value)
        {
            return Color.FromRgb((byte)((value >> 16) & 0xFF), (byte)((value >> 8) & 0xFF), (byte)(value & 0xFF));
        }
    }
}
