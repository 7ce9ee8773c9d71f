/*
 * Templated control whose popup edits a frame's read function code, start address and range, then
 * writes them into the FunctionCodeFrame bound to the enclosing DataGridRow. Property callbacks
 * form a chain: AddressingMode or StartAddress changes recompute AddressPart, an AddressPart
 * change recomputes MaxRange, and a MaxRange change clamps the range spinner. The popup, spinner
 * and function-code selector are only reached after OnApplyTemplate has found them. Enter or OK
 * validates and commits; Escape closes the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Bellero.UI.Shared.Helpers;
using Domain.Core.SystemArchitecture;
using Domain.Core.SystemArchitecture.Enums;
using Xceed.Wpf.Toolkit;

namespace Bellero.Modules.SystemArchitecture
{
    public class FramesAddressSelector : Control
    {
        /// <summary>
        /// The mode's integer value serves as the lowest allowed address part and as an offset in
        /// the MaxRange bound.
        /// </summary>
        public static readonly DependencyProperty AddressingModeProperty =
            DependencyProperty.Register(nameof(AddressingMode), typeof(AddressingMode), typeof(FramesAddressSelector),
                new FrameworkPropertyMetadata(OnAddressFieldsChanged));

        public static readonly DependencyProperty StartAddressProperty =
            DependencyProperty.Register(nameof(StartAddress), typeof(string), typeof(FramesAddressSelector),
                new FrameworkPropertyMetadata(OnAddressFieldsChanged));

        /// <summary>
        /// Range has no callback and defaults to 1; OkClick only compares it with the spinner to
        /// detect an unchanged edit.
        /// </summary>
        public static readonly DependencyProperty RangeProperty =
            DependencyProperty.Register(nameof(Range), typeof(int), typeof(FramesAddressSelector),
                new FrameworkPropertyMetadata(1));

        /// <summary>
        /// Starts at FramesViewModel.RangeMax; each change clamps the spinner through
        /// OnMaxRangeChanged.
        /// </summary>
        public static readonly DependencyProperty MaxRangeProperty =
            DependencyProperty.Register(nameof(MaxRange), typeof(int), typeof(FramesAddressSelector),
                new FrameworkPropertyMetadata(FramesViewModel.RangeMax, OnMaxRangeChanged));

        public static readonly DependencyProperty AddressPartProperty =
            DependencyProperty.Register(nameof(AddressPart), typeof(int), typeof(FramesAddressSelector),
                new FrameworkPropertyMetadata(OnAddressPartChanged));

        /// <summary>
        /// OkClick compares this with the selector's choice to decide whether the frame's fields
        /// must be reset.
        /// </summary>
        public static readonly DependencyProperty ReadFunctionCodeProperty =
            DependencyProperty.Register(nameof(ReadFunctionCode), typeof(FunctionCodeValue),
                typeof(FramesAddressSelector));

        /// <summary>
        /// Template parts are null until OnApplyTemplate runs, and stay null when the template
        /// lacks them.
        /// </summary>
        private Popup _popup;
        private Selector _readFunctionCodeSelector;
        private IntegerUpDown _rangeSelector;

        public AddressingMode AddressingMode
        {
            get { return (AddressingMode) GetValue(AddressingModeProperty); }

            set { SetValue(AddressingModeProperty, value); }
        }

        public string StartAddress
        {
            get { return GetValue(StartAddressProperty) as string; }

            set { SetValue(StartAddressProperty, value); }
        }

        public int Range
        {
            get { return (int) GetValue(RangeProperty); }

            set { SetValue(RangeProperty, value); }
        }

        public int MaxRange
        {
            get { return (int) GetValue(MaxRangeProperty); }

            set { SetValue(MaxRangeProperty, value); }
        }

        public int AddressPart
        {
            get { return (int) GetValue(AddressPartProperty); }

            set { SetValue(AddressPartProperty, value); }
        }

        public FunctionCodeValue ReadFunctionCode
        {
            get { return GetValue(ReadFunctionCodeProperty) as FunctionCodeValue; }

            set { SetValue(ReadFunctionCodeProperty, value); }
        }

        /// <summary>
        /// Points the default style key at this type so its theme style and template are applied.
        /// </summary>
        static FramesAddressSelector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FramesAddressSelector),
                new FrameworkPropertyMetadata(typeof(FramesAddressSelector)));
        }

        private static void OnAddressFieldsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // One callback serves both AddressingMode and StartAddress; for a mode change NewValue
            // is not a string, so null is passed here.
            var selectedAddressPart = FramesHelper.GetAddressPart(e.NewValue as string);

            var addressingMode = (AddressingMode) d.GetValue(AddressingModeProperty);

            // Keeps the larger value, e.g. with a mode value of 1 and a parsed part of 0,
            // AddressPart becomes 1.
            d.SetValue(AddressPartProperty, Math.Max((int) addressingMode, selectedAddressPart));
        }

        private static void OnAddressPartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpdateMaxRange(d);
        }

        private static void UpdateMaxRange(DependencyObject d)
        {
            // Keeps AddressPart + MaxRange equal to RangeMax plus the mode value, the same upper
            // bound OkClick enforces.
            d.SetValue(MaxRangeProperty, FramesViewModel.RangeMax - (int) d.GetValue(AddressPartProperty) +
                                         (int) (AddressingMode) d.GetValue(AddressingModeProperty));
        }

        private static void OnMaxRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FramesAddressSelector) d).OnMaxRangeChanged();
        }

        private void OnMaxRangeChanged()
        {
            // Only the spinner is clamped; Range itself changes only when OK writes to the frame.
            if (_rangeSelector != null)
                if (_rangeSelector.Value > MaxRange)
                    _rangeSelector.Value = MaxRange;
        }

        public override void OnApplyTemplate()
        {
            _popup = GetTemplateChild("PART_Popup") as Popup;

            if (_popup != null)
            {
                // Unsubscribing first avoids duplicate handlers when the template is applied
                // again.
                _popup.MouseDown -= OnPopupMouseDown;
                _popup.MouseDown += OnPopupMouseDown;

                _popup.Opened -= OnPopupOpened;
                _popup.Opened += OnPopupOpened;
            }

            _rangeSelector = GetTemplateChild("PART_Range") as IntegerUpDown;

            if (GetTemplateChild("PART_Ok") is Button okButton)
            {
                okButton.Click -= OkClick;
                okButton.Click += OkClick;
            }

            // MaxRange may have shrunk before the spinner existed, so the bound is applied now.
            if (Range > MaxRange && _rangeSelector != null)
                _rangeSelector.Value = MaxRange;

            _readFunctionCodeSelector = GetTemplateChild("PART_ReadFunctionCodeSelector") as Selector;

            base.OnApplyTemplate();
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            // With no function code chosen yet, the spinner starts at the largest allowed range.
            if (ReadFunctionCode == null && _rangeSelector != null)
                _rangeSelector.Value = MaxRange;

            var readFunctionCodeSelector = _readFunctionCodeSelector;
            // Preselects the first function code when none is selected, then focuses the spinner
            // through the dispatcher so it runs after the current open handling.
            if (readFunctionCodeSelector != null && readFunctionCodeSelector.SelectedIndex < 0 &&
                readFunctionCodeSelector.HasItems)
            {
                _readFunctionCodeSelector.SelectedIndex = 0;
                _readFunctionCodeSelector.Dispatcher.InvokeAsync(() => _rangeSelector.Focus());
            }
        }

        private static void OnPopupMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the mouse-down handled stops it from reaching the control's ancestors, such
            // as the hosting row.
            e.Handled = true;
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Any pending edit in the enclosing row is committed through UpdateAndCommitEdit with
            // the focused element before the frame is read.
            VisualHelpers.FindVisualParent<DataGridRow>(this)?.UpdateAndCommitEdit<DataGrid, DataGridRow>(Keyboard
                .FocusedElement);

            if (!(VisualHelpers.FindVisualParent<DataGridRow>(this)?.DataContext is FunctionCodeFrame selectedFrame))
                return;

            if (_readFunctionCodeSelector?.SelectedItem is not FunctionCodeValue selectedFrameReadFunction)
                return;

            // With mode value 1, AddressPart must lie in 1..RangeMax; below also requires
            // AddressPart + range ≤ RangeMax + 1.
            if (AddressPart < (int) AddressingMode ||
                AddressPart > FramesViewModel.RangeMax)
                return;

            if (_rangeSelector?.Value == null ||
                AddressPart + _rangeSelector.Value > FramesViewModel.RangeMax + (int) AddressingMode)
                return;

            // The address text is the function code's representation followed by the padded
            // address part.
            var newAddress = selectedFrameReadFunction.AddressRepresentation +
                             FramesHelper.PadAddress(AddressPart);

            // When nothing differs, the popup closes without touching the frame.
            if (StartAddress == newAddress && ReadFunctionCode == selectedFrameReadFunction &&
                Range == _rangeSelector.Value)
            {
                ClosePopup();
                return;
            }

            try
            {
                // Suspends the frame's validation and arranging while several properties change;
                // the finally block restores it even if a setter throws.
                selectedFrame.SuspendValidationAndArrange = true;
                selectedFrame.StartAddress = newAddress;
                // Once true, ResetFields stays true; otherwise it becomes true only when the
                // function code differs.
                if (!selectedFrame.ResetFields) selectedFrame.ResetFields = ReadFunctionCode != selectedFrameReadFunction;
                selectedFrame.ReadFunctionCode = selectedFrameReadFunction;
                selectedFrame.Range = _rangeSelector.Value;
                ClosePopup();
            }
            finally
            {
                selectedFrame.SuspendValidationAndArrange = false;
            }
        }

        private void ClosePopup()
        {
            // Closing is queued on the dispatcher rather than done inline.
            _popup?.Dispatcher.InvokeAsync(() => _popup.IsOpen = false);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only unmodified keys act; Enter is marked handled, while Escape closes the popup and
            // still passes on unhandled.
            if (Keyboard.Modifiers == ModifierKeys.None)
                switch (e.Key)
                {
                    case Key.Return:
                        // OkClick ignores its event arguments, so passing null is harmless.
                        OkClick(this, null);
                        e.Handled = true;
                        break;

                    case Key.Escape:
                        ClosePopup();
                        break;
                }

            base.OnKeyDown(e);
        }
    }
}
