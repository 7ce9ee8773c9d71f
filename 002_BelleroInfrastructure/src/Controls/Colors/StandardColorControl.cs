using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;
using Bellero.CommonControls.Interface;
using Bellero.ScriptServices.Interfaces;

namespace Bellero.Infrastructure.Controls.Colors
{
    /// <summary>
    /// The standard RGB colours: the selector that ColorControl activates for
    /// ColorSelectorType.RGB. The list is the named colours of System.Windows.Media.Colors, the
    /// list 049's ColorComboBox offers.
    /// </summary>
    public class StandardColorControl : IColorControl
    {
        private ColorElement selectedColor;

        public StandardColorControl(IScriptAccessService scriptAccessService)
        {
        }

        public event EventHandler SelectedColorChanged;

        public IEnumerable<ColorElement> ColorList
        {
            get
            {
                return typeof(System.Windows.Media.Colors).GetProperties(BindingFlags.Static | BindingFlags.Public)
                    .Select(p => new ColorElement((Color)p.GetValue(null, null)))
                    .ToList();
            }
        }

        public string ColorType => ColorSelectorType.RGB.ToString();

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
        /// A colour id becomes the RGB colour it shows.
        /// </summary>
        public void ActivateControl()
        {
            if (selectedColor != null && selectedColor.IsIndirect)
            {
                SelectedColor = new ColorElement(selectedColor.Color);
            }
        }
    }
}
