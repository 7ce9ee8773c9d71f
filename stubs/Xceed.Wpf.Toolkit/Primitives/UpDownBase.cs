// Stand-in for Xceed.Wpf.Toolkit.Primitives.UpDownBase<T> (outside library, not served by NuGet): an input
// whose text and typed Value follow each other, and which spins the value with the Up/Down keys and the wheel.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public abstract class UpDownBase<T> : InputBase
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, OnCoerceValue, false, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(T), typeof(UpDownBase<T>), new UIPropertyMetadata(default(T), OnMinMaxChanged, OnCoerceMinimum));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(T), typeof(UpDownBase<T>), new UIPropertyMetadata(default(T), OnMinMaxChanged, OnCoerceMaximum));

        public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register(
            "DefaultValue", typeof(T), typeof(UpDownBase<T>), new UIPropertyMetadata(default(T)));

        /// <summary>
        /// In this stub ShowButtonSpinner is only stored, because no template part reads it; in the
        /// library it shows or hides the spin buttons beside the text box.
        /// </summary>
        public static readonly DependencyProperty ShowButtonSpinnerProperty = DependencyProperty.Register(
            "ShowButtonSpinner", typeof(bool), typeof(UpDownBase<T>), new UIPropertyMetadata(true));

        public static readonly DependencyProperty AllowSpinProperty = DependencyProperty.Register(
            "AllowSpin", typeof(bool), typeof(UpDownBase<T>), new UIPropertyMetadata(true));

        public static readonly DependencyProperty ClipValueToMinMaxProperty = DependencyProperty.Register(
            "ClipValueToMinMax", typeof(bool), typeof(UpDownBase<T>), new UIPropertyMetadata(false));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(UpDownBase<T>));

        private bool isSyncingTextAndValue;

        /// <summary>The text box of the template (part "PART_TextBox"), once the template is applied.</summary>
        protected WatermarkTextBox TextBox { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextBox = GetTemplateChild("PART_TextBox") as WatermarkTextBox;
        }

        /// <summary>Applies the text typed to Value; false when it does not parse.</summary>
        public virtual bool CommitInput()
        {
            return SyncTextAndValueProperties(true, Text);
        }

        public T Value
        {
            get => (T)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public T Minimum
        {
            get => (T)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public T Maximum
        {
            get => (T)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public T DefaultValue
        {
            get => (T)GetValue(DefaultValueProperty);
            set => SetValue(DefaultValueProperty, value);
        }

        public bool ShowButtonSpinner
        {
            get => (bool)GetValue(ShowButtonSpinnerProperty);
            set => SetValue(ShowButtonSpinnerProperty, value);
        }

        public bool AllowSpin
        {
            get => (bool)GetValue(AllowSpinProperty);
            set => SetValue(AllowSpinProperty, value);
        }

        public bool ClipValueToMinMax
        {
            get => (bool)GetValue(ClipValueToMinMaxProperty);
            set => SetValue(ClipValueToMinMaxProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        protected abstract void OnIncrement();

        protected abstract void OnDecrement();

        protected abstract T ConvertTextToValue(string text);

        protected abstract string ConvertValueToText();

        protected virtual T OnCoerceValue(T baseValue) => baseValue;

        protected virtual T OnCoerceMinimum(T baseValue) => baseValue;

        protected virtual T OnCoerceMaximum(T baseValue) => baseValue;

        protected virtual void OnMinimumChanged(T oldValue, T newValue)
        {
        }

        protected virtual void OnMaximumChanged(T oldValue, T newValue)
        {
        }

        protected virtual void OnValueChanged(T oldValue, T newValue)
        {
            SyncTextAndValueProperties(false, null);
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldValue, newValue) { RoutedEvent = ValueChangedEvent });
        }

        protected override void OnTextChanged(string oldValue, string newValue)
        {
            SyncTextAndValueProperties(true, newValue);
        }

        protected override void OnCultureInfoChanged(System.Globalization.CultureInfo oldValue, System.Globalization.CultureInfo newValue)
        {
            SyncTextAndValueProperties(false, null);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || !AllowSpin || IsReadOnly)
            {
                return;
            }

            if (e.Key == Key.Up)
            {
                CommitText();
                OnIncrement();
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                CommitText();
                OnDecrement();
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                CommitText();
            }
        }

        /// <summary>
        /// Here the wheel spins only while keyboard focus is inside the control; the library makes
        /// this a choice through its MouseWheelActiveTrigger property, which this stub lacks.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled || !AllowSpin || IsReadOnly || !IsKeyboardFocusWithin)
            {
                return;
            }

            if (e.Delta > 0)
            {
                OnIncrement();
            }
            else if (e.Delta < 0)
            {
                OnDecrement();
            }

            e.Handled = true;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            CommitText();
        }

        /// <summary>Makes Value follow Text (updateValueFromText) or Text follow Value.</summary>
        protected bool SyncTextAndValueProperties(bool updateValueFromText, string text)
        {
            if (isSyncingTextAndValue)
            {
                return true;
            }

            isSyncingTextAndValue = true;
            var parsed = true;
            try
            {
                if (updateValueFromText)
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        Value = DefaultValue;
                    }
                    else
                    {
                        try
                        {
                            var newValue = ConvertTextToValue(text);
                            if (!EqualityComparer<T>.Default.Equals(newValue, Value))
                            {
                                Value = newValue;
                            }
                        }
                        catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
                        {
                            parsed = false;
                        }
                    }
                }
                else
                {
                    var newText = ConvertValueToText();
                    if (!Equals(Text, newText))
                    {
                        Text = newText;
                    }
                }
            }
            finally
            {
                isSyncingTextAndValue = false;
            }

            return parsed;
        }

        private void CommitText()
        {
            if (!CommitInput())
            {
                // Text that does not parse goes back to the text of the current value.
                SyncTextAndValueProperties(false, null);
            }
        }

        private static object OnCoerceValue(DependencyObject d, object baseValue)
        {
            return ((UpDownBase<T>)d).OnCoerceValue((T)baseValue);
        }

        private static object OnCoerceMinimum(DependencyObject d, object baseValue)
        {
            return ((UpDownBase<T>)d).OnCoerceMinimum((T)baseValue);
        }

        private static object OnCoerceMaximum(DependencyObject d, object baseValue)
        {
            return ((UpDownBase<T>)d).OnCoerceMaximum((T)baseValue);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownBase<T>)d).OnValueChanged((T)e.OldValue, (T)e.NewValue);
        }

        private static void OnMinMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (UpDownBase<T>)d;
            if (e.Property == MinimumProperty)
            {
                upDown.OnMinimumChanged((T)e.OldValue, (T)e.NewValue);
            }
            else
            {
                upDown.OnMaximumChanged((T)e.OldValue, (T)e.NewValue);
            }

            upDown.CoerceValue(ValueProperty);
        }
    }
}
