/*
 * Hosts a set of brush editors keyed by brush type and keeps one of them active, in step with a
 * shared SelectedBrush. The template's list box lists the dictionary keys, and picking one sets
 * SelectedBrushType. That type's change handler unhooks and hides the previous editor, then
 * assigns a converted clone of SelectedBrush. The SelectedBrush handler makes the type follow the
 * brush and calls SetBrushControls, which pushes the brush into the matching editor, subscribes to
 * it and shows it. Edits in that editor return to SelectedBrush through
 * OnActualControlSelectedBrushChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Bellero.CommonControls.Defines;
using Bellero.CommonControls.Interfaces;
using Bellero.Utilities;

namespace Bellero.CommonControls.ColorControls
{
    using Tuple = System.Tuple<int, uint>;

    // should set BrushControlDictionary property
    public class BrushControl : Control
    {
        public static readonly DependencyProperty BrushControlDictionaryProperty =
            DependencyProperty.Register(
                "BrushControlDictionary",
                typeof(IDictionary<BrushType, IBrushControl>),
                typeof(BrushControl),
                new PropertyMetadata(null, OnBrushControlDictionaryChanged));   // should invoke MakeBindingOfbrushTypeList

        public IDictionary<BrushType, IBrushControl> BrushControlDictionary
        {
            get { return (IDictionary<BrushType, IBrushControl>)GetValue(BrushControlDictionaryProperty); }
            set { SetValue(BrushControlDictionaryProperty, value); }
        }

        /// <summary>
        /// Read only when the brush type changes, where it is passed to ConverterTo.
        /// </summary>
        public static readonly DependencyProperty ColorIdDictionaryProperty =
            DependencyProperty.Register(
                "ColorIdDictionary",
                typeof(IDictionary<string, Tuple>),
                typeof(BrushControl),
                new PropertyMetadata(null));

        public IDictionary<string, Tuple> ColorIdDictionary
        {
            get { return (IDictionary<string, Tuple>)GetValue(ColorIdDictionaryProperty); }
            set { SetValue(ColorIdDictionaryProperty, value); }
        }

        /// <summary>
        /// The default is one BrushElement created at registration: a black solid brush with a
        /// single black ColorElement.
        /// </summary>
        public static readonly DependencyProperty SelectedBrushProperty =
            DependencyProperty.Register(
                "SelectedBrush",
                typeof(BrushElement),
                typeof(BrushControl),
                new FrameworkPropertyMetadata(
                    new BrushElement(
                        new SolidColorBrush(Colors.Black),
                        new List<ColorElement> { new ColorElement(Colors.Black) }),
                    OnSelectedBrushChanged));

        public BrushElement SelectedBrush
        {
            get { return (BrushElement)GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }

        public static readonly DependencyProperty SelectedBrushTypeProperty =
            DependencyProperty.Register(
                "SelectedBrushType",
                typeof(BrushType),
                typeof(BrushControl),
                new PropertyMetadata(BrushType.Simple, OnSelectedBrushBrushTypeChanged));  // should invoke SetBrushControls

        public BrushType SelectedBrushType
        {
            get { return (BrushType)GetValue(SelectedBrushTypeProperty); }
            set { SetValue(SelectedBrushTypeProperty, value); }
        }

        /// <summary>
        /// Points the default style key at this type, so the theme style supplies the template that
        /// must contain the part named brushTypeList.
        /// </summary>
        static BrushControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BrushControl),
                new FrameworkPropertyMetadata(typeof(BrushControl)));
        }

        private ListBox brushTypeList;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // When the template is applied again, the handler is detached from the previous list
            // box so it no longer drives SelectedBrushType.
            if (brushTypeList != null) {
                brushTypeList.SelectionChanged -= OnBrushTypeSelectionChanged;
            }

            brushTypeList = GetTemplateChild("brushTypeList") as ListBox;

            // The dictionary and type may have been set before the template existed, so the list
            // and the active editor are set up here as well.
            MakeBindingOfbrushTypeList();
            SetBrushControls(SelectedBrushType);
        }

        private static void OnBrushControlDictionaryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as BrushControl;
            if (control == null)
            {
                return;
            }

            control.MakeBindingOfbrushTypeList();
        }

        private static void OnSelectedBrushBrushTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as BrushControl;
            if (control == null)
            {
                return;
            }

            // Without a dictionary there is no editor to hide, and SelectedBrush is left
            // unconverted.
            if (control.BrushControlDictionary == null)
            {
                return;
            }

            var oldBrushType = (BrushType)e.OldValue;
            var newBrushType = (BrushType)e.NewValue;
            if (oldBrushType != newBrushType)
            {
                // The old type must be a key of the dictionary; its editor stops reporting back
                // and is hidden.
                control.BrushControlDictionary[oldBrushType].SelectedBrushChanged -= control.OnActualControlSelectedBrushChanged;
                control.BrushControlDictionary[oldBrushType].IsShowControl = false;

                // A new instance is assigned, so OnSelectedBrushChanged sees a different value and
                // ends by calling SetBrushControls for the new type.
                var brush = control.SelectedBrush.Clone();
                brush.ConverterTo(newBrushType, control.ColorIdDictionary);

                control.SelectedBrush = brush;
            }
        }

        private static void OnSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as BrushControl;
            if (control == null)
            {
                return;
            }

            // Changes from or to a value that is not a BrushElement are ignored.
            var oldValue = e.OldValue as BrushElement;
            if (oldValue == null)
            {
                return;
            }    

            var newValue = e.NewValue as BrushElement;
            if (newValue == null)
            {
                return;
            }

            // A BrushElement without a Brush means no brush. ApplyTemplate makes sure
            // brushTypeList has been looked up before None is selected in the list and in
            // SelectedBrushType.
            if (newValue.Brush == null)
            {
                control.ApplyTemplate();

                control.brushTypeList.SelectedItem = BrushType.None;

                if (control.SelectedBrushType != BrushType.None)
                {
                    control.SelectedBrushType = BrushType.None;
                }

                return;
            }

            // Assigning the same instance does nothing; otherwise the type is made to follow the
            // brush and the editor for the current type is refreshed.
            if (oldValue != newValue)
            {
                if (control.SelectedBrushType != newValue.BrushType)
                {
                    control.SelectedBrushType = newValue.BrushType;
                }

                control.SetBrushControls(control.SelectedBrushType);
            }
        }

        /// <summary>
        /// Works only once both the template part and the dictionary exist; it is called from
        /// OnApplyTemplate and from the dictionary callback, so whichever comes last fills the
        /// list. ToArray takes a snapshot of the keys.
        /// </summary>
        private void MakeBindingOfbrushTypeList()
        {
            if (brushTypeList != null && BrushControlDictionary != null)
            {
                brushTypeList.ItemsSource = BrushControlDictionary.Keys.ToArray();
                brushTypeList.SelectedItem = SelectedBrushType;

                brushTypeList.SelectionChanged += OnBrushTypeSelectionChanged;
            }
        }

        /// <summary>
        /// Raised by the active editor. Its brush is copied back only when it differs, and
        /// SetBrushControls also pushes only on a difference, so one brush is not passed back and
        /// forth between the two.
        /// </summary>
        private void OnActualControlSelectedBrushChanged(object sender, EventArgs e)
        {
            if (BrushControlDictionary.ContainsKey(SelectedBrushType))
            {
                var orgBrush = SelectedBrush;
                var brush = BrushControlDictionary[SelectedBrushType].SelectedBrush;

                if (orgBrush == null || !orgBrush.Equals(brush))
                {
                    SelectedBrush = brush;
                }
            }
        }

        /// <summary>
        /// A null SelectedItem (for example after ItemsSource is replaced) is ignored.
        /// </summary>
        private void OnBrushTypeSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The cast requires each list item to be a BrushType, which holds while ItemsSource is
            // the dictionary's keys.
            if (brushTypeList.SelectedItem != null && SelectedBrushType != (BrushType)brushTypeList.SelectedItem)
            {
                SelectedBrushType = (BrushType)brushTypeList.SelectedItem;
            }
        }

        /// <summary>
        /// Removing the handler before adding it leaves this control subscribed once to the editor.
        /// An unknown key or a null entry leaves every editor untouched.
        /// </summary>
        private void SetBrushControls(BrushType brushType)
        {
            if (BrushControlDictionary != null && BrushControlDictionary.ContainsKey(brushType))
            {
                var actualContorl = BrushControlDictionary[brushType];
                if (actualContorl != null)
                {
                    if (SelectedBrush != null && !SelectedBrush.Equals(actualContorl.SelectedBrush))
                    {
                        actualContorl.SelectedBrush = SelectedBrush;
                    }

                    actualContorl.SelectedBrushChanged -= OnActualControlSelectedBrushChanged;
                    actualContorl.SelectedBrushChanged += OnActualControlSelectedBrushChanged;

                    actualContorl.IsShowControl = true;
                }
            }
        }
    }
}
