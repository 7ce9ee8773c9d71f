/*
 * Contract for a brush control with a settable selected brush, change and transparency events, and
 * write-only visibility.
 */
using System;
using System.CodeDom.Compiler;

namespace Bellero.CommonControls.Interfaces
{
    public interface IBrushControl
    {
        string BrushType { get; }
        event EventHandler SelectedBrushChanged;
        event EventHandler TransparencyChanging;

        bool IsShowControl { set; }

        BrushElement SelectedBrush { get; set; }

    }
}
