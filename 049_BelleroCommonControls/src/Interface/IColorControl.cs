/*
 * Contract for a control offering color elements, a settable selection with a change event, and an
 * activation call.
 */
using System;
using System.Collections.Generic;

namespace Bellero.CommonControls.Interface
{
    public interface IColorControl
    {
        event EventHandler SelectedColorChanged;

        IEnumerable<ColorElement> ColorList { get; }
        string ColorType { get; }
        ColorElement SelectedColor { get; set; }

        void ActivateControl();
    }
}
