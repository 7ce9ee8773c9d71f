/*
 * Code-behind for the variable binding selector view. It exposes the chosen target object and
 * field as properties and reports changes to them through INotifyPropertyChanged. It also marks
 * Return as handled when it comes from a text box inside the view.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for VariableBindingSelectorView.xaml
    /// </summary>
    public partial class VariableBindingSelectorView : UserControl, ISelectorView, IView, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields; the setters store new values without comparing them with the old ones,
        /// so every assignment raises PropertyChanged.
        /// </summary>
        private string _targetField;

        private string _targetObject;

        public VariableBindingSelectorView()
        {
            InitializeComponent();
        }

        public event EventHandler BindValueChanged;

        public bool SuppressEvents { get; set; }

        public string TargetField
        {
            get
            {
                return _targetField;
            }

            set
            {
                _targetField = value;
                RaiseBindingValueChanged(true);
                // Notification follows the store, so listeners that read TargetField get the new
                // value.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TargetField"));
            }
        }
        public string TargetObject
        {
            get
            {
                return _targetObject;
            }

            set
            {
                _targetObject = value;
                RaiseBindingValueChanged(true);
                // Notification follows the store, so listeners that read TargetObject get the new
                // value.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TargetObject"));
            }
        }

        /// <summary>
        /// BindValueChanged is not raised here: raising it when the variable control first loads enabled the apply button.
        /// </summary>
        private void RaiseBindingValueChanged(bool updateIsland = false)
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Only Return is handled, and only when it comes from a plain TextBox or a
            // DelayedTextBox; other keys and sources keep their normal routing.
            if (e.Key == Key.Return)
            {
                //Disable default key when enter is pressed in textbox/delayed textbox
                if ((e.OriginalSource is TextBox) || (e.OriginalSource is Bellero.CommonControls.Texts.DelayedTextBox))
                {
                    // Marking the event as handled keeps Return from reaching the ordinary KeyDown
                    // handlers further up the element tree.
                    e.Handled = true;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
