/*
 * A trigger block 250 wide and 40 high whose template part targetTextBox is a PopupTextBox. It has
 * a target string stored in the Value property, a bindable source list and a filter function.
 * OnApplyTemplate moves the focus-loss handler onto whichever text box the current template
 * provides. Losing focus while the popup is closed raises OnRequestUpdating. Dispose detaches that
 * handler, disposes the text box and clears the three bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using Bellero.CommonControls.Texts;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class VariableVariableChangeTrigger : AbstractTriggerBlock
    {
        public static readonly DependencyProperty TargetFilterFunctionProperty = DependencyProperty.Register("TargetFilterFunction", typeof(Func<string, IEnumerable<object>, IEnumerable<object>>), typeof(VariableVariableChangeTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty TargetItemsSourceProperty = DependencyProperty.Register("TargetItemsSource", typeof(IEnumerable<object>), typeof(VariableVariableChangeTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(VariableVariableChangeTrigger), new PropertyMetadata(string.Empty));

        private PopupTextBox targetTextBox;

        static VariableVariableChangeTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(VariableVariableChangeTrigger), new FrameworkPropertyMetadata(typeof(VariableVariableChangeTrigger)));
        }

        public VariableVariableChangeTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            Width = 250;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        /// <summary>
        /// Target is stored in the property registered as "Value", so bindings and ClearBinding use
        /// ValueProperty; there is no property named Target.
        /// </summary>
        public string Target
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Func<string, IEnumerable<object>, IEnumerable<object>> TargetFilterFunction
        {
            get { return (Func<string, IEnumerable<object>, IEnumerable<object>>)GetValue(TargetFilterFunctionProperty); }
            set { SetValue(TargetFilterFunctionProperty, value); }
        }

        public IEnumerable<string> TargetItemsSource
        {
            get { return (IEnumerable<string>)GetValue(TargetItemsSourceProperty); }
            set { SetValue(TargetItemsSourceProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Reapplying a template would otherwise leave the old text box subscribed. Unhooking
            // and disposing it first means only the current part raises focus events.
            if (targetTextBox != null)
            {
                targetTextBox.LostKeyboardFocus -= OnTargetTextBoxLostKeyboardFocus;
                targetTextBox.Dispose();
            }

            // If the template has no part of that name, or the part is another type, the field
            // stays null and no handler is attached.
            targetTextBox = GetTemplateChild("targetTextBox") as PopupTextBox;

            if (targetTextBox != null)
            {
                targetTextBox.LostKeyboardFocus += OnTargetTextBoxLostKeyboardFocus;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only when disposing is true. base.Dispose runs in both cases, after
            // this class's own cleanup.
            if (disposing)
            {
                if (targetTextBox != null)
                {
                    targetTextBox.LostKeyboardFocus -= OnTargetTextBoxLostKeyboardFocus;
                    targetTextBox.Dispose();
                    targetTextBox = null;
                }

                // Clears any bindings on the three properties, so they stop following their
                // sources once the block is disposed.
                BindingOperations.ClearBinding(this, ValueProperty);
                BindingOperations.ClearBinding(this, TargetItemsSourceProperty);
                BindingOperations.ClearBinding(this, TargetFilterFunctionProperty);
            }

            base.Dispose(disposing);
        }

        private void OnTargetTextBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus can leave the box while its popup is open; no update is requested then, only
            // when the popup is closed.
            if (!targetTextBox.IsPopupOpen)
            {
                OnRequestUpdating(EventArgs.Empty);
            }
        }
    }
}
