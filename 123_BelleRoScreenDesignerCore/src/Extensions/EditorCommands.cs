using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BelleRo.ScreenDesigner.Core.Contracts;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// The screen editor's own command bindings; a host derives from it to add its commands.
    /// Executors find the canvas a command acts on through <see cref="CommandTargetProvider"/>.
    /// </summary>
    public class EditorCommands : IEditorCommands
    {
        public static DefaultCommandTargetProvider CommandTargetProvider { get; set; } = new DefaultCommandTargetProvider();

        public IList<CommandBinding> GetCommandBindings() => GetCommandBindingsOverride();

        protected virtual IList<CommandBinding> GetCommandBindingsOverride()
        {
            return new List<CommandBinding>
            {
                new CommandBinding(ApplicationCommands.SelectAll, SelectAll, CanSelectAll),
            };
        }

        protected static InputGestureCollection KeyGesture(Key key, ModifierKeys modifiers)
        {
            return new InputGestureCollection { new System.Windows.Input.KeyGesture(key, modifiers) };
        }

        /// <summary>Selects every element directly under the screen's root.</summary>
        private static void SelectAll(object sender, ExecutedRoutedEventArgs e)
        {
            var canvas = CommandTargetProvider?.GetScreenCanvas(e);
            if (canvas?.RootElement?.Children != null)
            {
                canvas.SelectedItems.SelectOnly(canvas.RootElement.Children.ToList());
            }
        }

        private static void CanSelectAll(object sender, CanExecuteRoutedEventArgs e)
        {
            var canvas = CommandTargetProvider?.GetScreenCanvas(e);
            e.CanExecute = canvas?.RootElement?.Children != null && canvas.RootElement.Children.Count > 0;
        }
    }
}
