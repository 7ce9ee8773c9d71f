/*
 * Templated control holding a recipe value of any type together with its variable type and an
 * edit-mode flag. RecipeControlValueBinding locates it as an ancestor in order to bind to Value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Domain.Core.Common;

namespace Bellero.Modules.RecipeManagement.Views
{
    public class RecipeValueEditorControl : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
                "Value", typeof(object), typeof(RecipeValueEditorControl));
        public object Value
        {
            get => GetValue(ValueProperty); set => SetValue(ValueProperty, value);
        }

        public static readonly DependencyProperty VariableTypeProperty = DependencyProperty.Register("VariableType", typeof(VariableTypes), typeof(RecipeValueEditorControl));
        public VariableTypes VariableType
        {
            get => (VariableTypes)GetValue(VariableTypeProperty); set => SetValue(VariableTypeProperty, value);
        }
        public static readonly DependencyProperty IsEditModeProperty = DependencyProperty.Register("IsEditMode", typeof(bool), typeof(RecipeValueEditorControl));
        static RecipeValueEditorControl()
        {
            // Makes the control pick up the theme style keyed by its own type rather than the one
            // for Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RecipeValueEditorControl), new FrameworkPropertyMetadata(typeof(RecipeValueEditorControl)));
        }
        
        public bool IsEditMode
        {
            get => (bool)GetValue(IsEditModeProperty);
            set => SetValue(IsEditModeProperty, value);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Pushes the Value binding to its source when focus leaves, whatever its update
            // trigger. If Value is not bound, nothing is written.
            GetBindingExpression(ValueProperty)?.UpdateSource();
            base.OnLostKeyboardFocus(e);
        }
    }
}
