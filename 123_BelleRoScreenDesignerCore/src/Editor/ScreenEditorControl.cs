using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BelleRo.ScreenDesigner.Core.Extensions;

namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// The screen editor a host places in its view: it shows one <see cref="ScreenCanvas"/> and
    /// hands the host's extensions to it.
    /// </summary>
    public class ScreenEditorControl : ContentControl
    {
        public ScreenEditorControl()
        {
            ScreenCanvas = new ScreenCanvas();
            Content = ScreenCanvas;
        }

        public ScreenCanvas ScreenCanvas { get; }

        public IEditorExtensions Extensions
        {
            get => ScreenCanvas.Extensions;
            set => ScreenCanvas.Extensions = value;
        }

        /// <summary>The bindings of every command extension registered, in registration order.</summary>
        public ICollection<CommandBinding> GetCommandBindingsFromExtensions()
        {
            return Extensions?.GetExtensions().OfType<IEditorCommands>().SelectMany(c => c.GetCommandBindings()).ToList()
                   ?? new List<CommandBinding>();
        }
    }
}
