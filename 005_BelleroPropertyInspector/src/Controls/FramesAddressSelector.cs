/*
 * A templated editor that picks a frame's read function code, numeric start address and register
 * range in a popup, then writes them back with the address composed as a string. Setting
 * StartAddress or AddressingMode recomputes AddressPart, and a change to AddressPart recomputes
 * MaxRange, which in turn clamps the range box. The values therefore stay consistent whatever
 * order bindings arrive in. OnApplyTemplate has to run before the popup and button wiring works,
 * because it finds the named template parts. Confirming with OK or Enter checks the bounds and
 * commits all three values while the row's frame model has validation and arrangement suspended.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Bellero.Infrastructure.Behaviors;
using Bellero.Infrastructure.Controls;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;

using Xceed.Wpf.DataGrid;
using Xceed.Wpf.Toolkit;

using UserControl = System.Windows.Controls.UserControl;

namespace Bellero.PropertyInspector.Controls
{
    public class FramesAddressSelector : Control
    {
        /// <summary>
        /// Changing the mode recomputes AddressPart from the current start address.
        /// </summary>
        public static readonly DependencyProperty AddressingModeProperty = DependencyProperty.Register(
                                                                       nameof(AddressingMode),
                                                                       typeof(AddressingMode),
                                                                       typeof(FramesAddressSelector),
                                                                       new FrameworkPropertyMetadata(OnAddressFieldsChanged));

        /// <summary>
        /// Shares the mode's callback, so editing the address text also recomputes AddressPart.
        /// </summary>
        public static readonly DependencyProperty StartAddressProperty = DependencyProperty.Register(
                                                                            nameof(StartAddress),
                                                                            typeof(string),
                                                                            typeof(FramesAddressSelector),
                                                                            new FrameworkPropertyMetadata(OnAddressFieldsChanged));

        /// <summary>
        /// The register count defaults to 1 and has no change callback. The control itself writes
        /// it only in OkClick.
        /// </summary>
        public static readonly DependencyProperty RangeProperty = DependencyProperty.Register(nameof(Range),
                                                                                          typeof(int),
                                                                                          typeof(FramesAddressSelector),
                                                                                          new FrameworkPropertyMetadata(1));

        /// <summary>
        /// The default of 65536 is the full span when AddressPart equals the mode value. Each
        /// change clamps the range box down.
        /// </summary>
        public static readonly DependencyProperty MaxRangeProperty = DependencyProperty.Register(nameof(MaxRange),
                                                                                               typeof(int),
                                                                                               typeof(FramesAddressSelector),
                                                                                               new FrameworkPropertyMetadata(65536, OnMaxRangeChanged));

        /// <summary>
        /// When set from StartAddress, this is never below the mode's integer value. Each change
        /// refreshes MaxRange.
        /// </summary>
        public static readonly DependencyProperty AddressPartProperty = DependencyProperty.Register(nameof(AddressPart),
                                                                                                    typeof(int),
                                                                                                    typeof(FramesAddressSelector),
                                                                                                    new FrameworkPropertyMetadata(OnAddressPartChanged));

        /// <summary>
        /// Stored without a callback. OkClick compares it with the newly picked code to decide
        /// whether the frame's fields are reset.
        /// </summary>
        public static readonly DependencyProperty ReadFunctionCodeProperty = DependencyProperty.Register(
                                                                                 nameof(ReadFunctionCode),
                                                                                 typeof(FunctionCodeValue),
                                                                                 typeof(FramesAddressSelector));

        /// <summary>
        /// These template parts are looked up in OnApplyTemplate, and each stays null if the
        /// template lacks the named part.
        /// </summary>
        private Popup _popup;

        private Selector _readFunctionCodeSelector;

        private IntegerUpDown _rangeSelector;

        /// <summary>
        /// Makes the control look up its theme style, and with it the template holding the named
        /// parts, by its own type.
        /// </summary>
        static FramesAddressSelector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FramesAddressSelector),
                                              new FrameworkPropertyMetadata(typeof(FramesAddressSelector)));
        }

        public AddressingMode AddressingMode
        {
            get
            {
                return (AddressingMode)GetValue(AddressingModeProperty);
            }

            set
            {
                SetValue(AddressingModeProperty, value);
            }
        }

        public int AddressPart
        {
            get
            {
                return (int)GetValue(AddressPartProperty);
            }

            set
            {
                SetValue(AddressPartProperty, value);
            }
        }

        public int MaxRange
        {
            get
            {
                return (int)GetValue(MaxRangeProperty);
            }

            set
            {
                SetValue(MaxRangeProperty, value);
            }
        }

        public FunctionCodeValue ReadFunctionCode
        {
            get
            {
                return GetValue(ReadFunctionCodeProperty) as FunctionCodeValue;
            }

            set
            {
                SetValue(ReadFunctionCodeProperty, value);
            }
        }

        public int Range
        {
            get
            {
                return (int)GetValue(RangeProperty);
            }

            set
            {
                SetValue(RangeProperty, value);
            }
        }

        public string StartAddress
        {
            get
            {
                return GetValue(StartAddressProperty) as string;
            }

            set
            {
                SetValue(StartAddressProperty, value);
            }
        }

        /// <summary>
        /// Reads both properties fresh, so either trigger gives the same result. The parsed part is
        /// raised to at least the mode's integer value: if the mode value is 1 and the address
        /// parses to part 0, AddressPart becomes 1.
        /// </summary>
        private static void OnAddressFieldsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int addressPart = FramesViewModel.GetAddressPart(d.GetValue(StartAddressProperty) as string);
            AddressingMode minAddressPart = (AddressingMode)d.GetValue(AddressingModeProperty);
            d.SetValue(AddressPartProperty, Math.Max((int)minAddressPart, addressPart));
        }

        private static void OnAddressPartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpdateMaxRange(d);
        }

        private static void OnMaxRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FramesAddressSelector)d).OnMaxRangeChanged();
        }

        /// <summary>
        /// MaxRange = 65536 - AddressPart + mode, so part + range can reach 65536 + mode, the
        /// ceiling OkClick enforces. For example, mode 0 with part 100 gives 65436, and mode 1 with
        /// part 1 gives 65536.
        /// </summary>
        private static void UpdateMaxRange(DependencyObject d)
        {
            d.SetValue(MaxRangeProperty,
                65536
                    - (int)d.GetValue(AddressPartProperty)
                    + (int)((AddressingMode)d.GetValue(AddressingModeProperty)));
        }

        private void ClosePopup()
        {
            // Queued on the dispatcher, so the popup closes after the current click or key handler
            // finishes rather than in the middle of it.
            _popup?.Dispatcher.InvokeAsync(() => _popup.IsOpen = false);
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Commits any pending edit of the enclosing grid row before the new values are
            // written.
            Row row = VisualHelpers.FindVisualParent<Row>(this);
            row?.EndEdit();

            // Without a FunctionCodeFrame row there is no model to suspend, so nothing is
            // committed.
            if (!(row?.DataContext is FunctionCodeFrame frameModel))
            {
                return;
            }

            var readFunction = _readFunctionCodeSelector?.SelectedItem as FunctionCodeValue;
            int? range = _rangeSelector.Value;

            // Invalid input returns silently and leaves the popup open. For example, mode 0, part
            // 65500 and range 100 sum to 65600, which exceeds 65536 and is refused.
            if (readFunction == null || AddressPart < (int)AddressingMode ||
                AddressPart > 65536 || _rangeSelector == null ||
                range == null || AddressPart + range > 65536 + (int)AddressingMode)
            {
                return;
            }

            // The address is the function code's prefix followed by the numeric part as padded by
            // FramesViewModel.PadAddress.
            string address = readFunction.AddressRepresentation
                             + FramesViewModel.PadAddress(AddressPart);

            // Unchanged values only close the popup and skip the suspend and resume on the frame.
            if (StartAddress == address
                && ReadFunctionCode == readFunction
                && Range == range)
            {
                ClosePopup();
                return;
            }

            try
            {
                // Suspension covers all three writes and is lifted in finally even if a setter
                // throws, so the frame is not left suspended.
                frameModel.SuspendValidationAndArrange = true;
                StartAddress = address;

                // Once ResetFields is true it stays true here. It is raised only when the function
                // code changes, and it must be computed before ReadFunctionCode is overwritten
                // below.
                if (!frameModel.ResetFields)
                {
                    frameModel.ResetFields = ReadFunctionCode != readFunction;
                }

                ReadFunctionCode = readFunction;
                Range = range.Value;
                ClosePopup();
            }
            finally
            {
                frameModel.SuspendValidationAndArrange = false;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter confirms and Escape closes, but only with no modifier keys held. Base handling
            // runs in every case.
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                if (e.Key == Key.Enter)
                {
                    this.OkClick(this, null);
                }
                else if (e.Key == Key.Escape)
                {
                    this.ClosePopup();
                }
            }

            base.OnKeyDown(e);
        }

        private void OnPopupMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks mouse presses inside the popup as handled so they do not bubble on to the
            // elements around it.
            e.Handled = true;
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            // A frame with no function code yet starts with the largest allowed range.
            if (this.ReadFunctionCode == null && _rangeSelector != null)
            {
                _rangeSelector.Value = this.MaxRange;
            }

            // Preselects the first function code when none is chosen, then moves focus to the
            // range box once the dispatcher reaches it.
            if (_readFunctionCodeSelector != null
                && _readFunctionCodeSelector.SelectedIndex < 0
                && _readFunctionCodeSelector.HasItems)
            {
                _readFunctionCodeSelector.SelectedIndex = 0;
                _readFunctionCodeSelector.Dispatcher.InvokeAsync(() => _rangeSelector.Focus());
            }
        }

        private void OnMaxRangeChanged()
        {
            if (_rangeSelector != null)
            {
                // Only lowers the range box when MaxRange shrinks below its value. A larger
                // MaxRange leaves it as it is.
                if (_rangeSelector.Value > this.MaxRange)
                {
                    _rangeSelector.Value = this.MaxRange;
                }
            }
        }

        public override void OnApplyTemplate()
        {
            _popup = this.GetTemplateChild("PART_Popup") as Popup;

            if (_popup != null)
            {
                // Detaching before attaching means repeated template application never registers a
                // handler twice.
                _popup.MouseDown -= this.OnPopupMouseDown;
                _popup.MouseDown += this.OnPopupMouseDown;

                _popup.Opened -= this.OnPopupOpened;
                _popup.Opened += this.OnPopupOpened;
            }

            _rangeSelector = this.GetTemplateChild("PART_Range") as IntegerUpDown;
            var okButton = this.GetTemplateChild("PART_Ok") as Button;

            if (okButton != null)
            {
                okButton.Click -= this.OkClick;
                okButton.Click += this.OkClick;
            }

            // Clamps the range box to MaxRange when the stored Range already exceeds it at
            // template time.
            if (this.Range > this.MaxRange && _rangeSelector != null)
            {
                _rangeSelector.Value = this.MaxRange;
            }

            _readFunctionCodeSelector = this.GetTemplateChild("PART_ReadFunctionCodeSelector") as Selector;
            base.OnApplyTemplate();
        }
    }
}
