/*
 * Supplies replacement display and editing styles for the text, check-box and combo-box columns of
 * a WPF DataGrid. Each of the six built-in styles is built on first read, sealed and cached in a
 * static field, so every later column shares the same instance. The Override methods replace a
 * column's style only when it is unset or still the framework default. They first look for a
 * resource under the matching key, starting at the grid and searching upward, and fall back to the
 * cached built-in style. Style creation reads Application.Current, so it needs a running WPF
 * application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.ThemesShared.Controls
{
    public static class GridColumnStyles
    {
        #region KEYS

        /// <summary>
        /// Each key pairs the DataGrid type with the field's own name. A Style stored in resources
        /// under an equal key, and reachable from the grid, takes precedence over the matching
        /// built-in style when an Override method runs.
        /// </summary>
        public static ComponentResourceKey DefaultTextColumnElementStyleKey = new ComponentResourceKey(typeof(DataGrid), nameof(DefaultTextColumnElementStyleKey));
        public static ComponentResourceKey DefaultTextColumnEditingElementStyleKey = new ComponentResourceKey(typeof(DataGrid), nameof(DefaultTextColumnEditingElementStyleKey));
        public static ComponentResourceKey DefaultCheckBoxColumnElementStyleKey = new ComponentResourceKey(typeof(DataGrid), nameof(DefaultCheckBoxColumnElementStyleKey));
        public static ComponentResourceKey DefaultCheckBoxColumnEditingElementStyleKey = new ComponentResourceKey(typeof(DataGrid), nameof(DefaultCheckBoxColumnEditingElementStyleKey));
        public static ComponentResourceKey DefaultComboBoxColumnElementStyleKey = new ComponentResourceKey(typeof(DataGrid), nameof(DefaultComboBoxColumnElementStyleKey));
        public static ComponentResourceKey DefaultComboBoxColumnEditingElementStyleKey = new ComponentResourceKey(typeof(DataGrid), nameof(DefaultComboBoxColumnEditingElementStyleKey));
        #endregion


        #region DefaultTextColumnElementStyle

        /// <summary>
        /// Backing cache for the property below; it stays null until the first read builds the
        /// style, and every later read returns that same instance.
        /// </summary>
        private static Style _defaultTextColumnElementStyle;

        /// <summary>
        /// Display style for text cells: margin of 6 on the left and right, centred vertically,
        /// stretched horizontally, with a character ellipsis on overflow. It is not hit-test
        /// visible, so pointer input goes to the cell beneath instead of the text block. No base
        /// style is looked up for it.
        /// </summary>
        public static Style DefaultTextColumnElementStyle
        {
            get
            {
                if (_defaultTextColumnElementStyle == null)
                {
                    Style style = CreateStyle(typeof(TextBlock), false);
                    style.Setters.Add(new Setter(UIElement.IsHitTestVisibleProperty, false));
                    style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(6, 0, 6, 0)));
                    style.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
                    style.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                    style.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
                    // Sealing makes the style read-only so one instance can be shared by every
                    // column; adding setters to it afterwards throws.
                    style.Seal();
                    _defaultTextColumnElementStyle = style;
                }
                return _defaultTextColumnElementStyle;
            }
        }
        #endregion

        #region DefaultTextColumnEditingElementStyle

        private static Style _defaultTextColumnEditingElementStyle;

        /// <summary>
        /// Editing style for text cells: a TextBox with no border, no margin and no minimum height,
        /// so it can shrink to the row. It has horizontal padding of 4 and content centred
        /// vertically and aligned left.
        /// </summary>
        public static Style DefaultTextColumnEditingElementStyle
        {
            get
            {
                if (_defaultTextColumnEditingElementStyle == null)
                {
                    Style style = CreateStyle(typeof(TextBox), false);
                    style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0)));
                    style.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                    style.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
                    style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0)));
                    style.Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 0d));
                    style.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(4, 0, 4, 0)));
                    style.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
                    style.Seal();
                    _defaultTextColumnEditingElementStyle = style;
                }
                return _defaultTextColumnEditingElementStyle;
            }
        }
        #endregion

        #region DefaultCheckBoxColumnElementStyle

        private static Style _defaultCheckBoxColumnElementStyle;

        /// <summary>
        /// Display style for check-box cells, based on the application's implicit CheckBox style
        /// because CreateStyle gets true. It is not focusable, so keyboard focus stays on the cell.
        /// </summary>
        public static Style DefaultCheckBoxColumnElementStyle
        {
            get
            {
                if (_defaultCheckBoxColumnElementStyle == null)
                {
                    Style style = CreateStyle(typeof(CheckBox), true);
                    style.Setters.Add(new Setter(UIElement.FocusableProperty, false));
                    // Display check box ignores hit testing so that clicks go through to the cell,
                    // which handles selection and starting the edit.
                    style.Setters.Add(new Setter(UIElement.IsHitTestVisibleProperty, false));
                    style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(6, 0, 6, 0)));
                    style.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                    style.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
                    style.Seal();
                    _defaultCheckBoxColumnElementStyle = style;
                }
                return _defaultCheckBoxColumnElementStyle;
            }
        }
        #endregion

        #region DefaultCheckBoxColumnEditingElementStyle

        private static Style _defaultCheckBoxColumnEditingElementStyle;

        /// <summary>
        /// Editing style for check-box cells: same base and layout as the display style, but it
        /// keeps the default focusability and hit testing, so the box can be clicked while the cell
        /// is in edit mode.
        /// </summary>
        public static Style DefaultCheckBoxColumnEditingElementStyle
        {
            get
            {
                if (_defaultCheckBoxColumnEditingElementStyle == null)
                {
                    Style style = CreateStyle(typeof(CheckBox), true);
                    style.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                    style.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
                    style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(6, 0, 6, 0)));
                    style.Seal();
                    _defaultCheckBoxColumnEditingElementStyle = style;
                }
                return _defaultCheckBoxColumnEditingElementStyle;
            }
        }
        #endregion

        #region DefaultComboBoxColumnElementStyle

        private static Style _defaultComboBoxColumnElementStyle;

        /// <summary>
        /// Display style for combo-box cells. CreateStyle gets false, so no implicit ComboBox style
        /// is used; the base comes from the framework's TextBlockComboBoxStyleKey resource instead.
        /// </summary>
        public static Style DefaultComboBoxColumnElementStyle
        {
            get
            {
                if (_defaultComboBoxColumnElementStyle == null)
                {
                    Style style = CreateStyle(typeof(ComboBox), false);
                    // BasedOn has to be set before Seal. TryFindResource returns null when the key
                    // is missing, which leaves the style without a base.
                    style.BasedOn = Application.Current.TryFindResource(DataGridComboBoxColumn.TextBlockComboBoxStyleKey) as Style;
                    // IsSynchronizedWithCurrentItem is forced off so that a selection in one
                    // cell's combo box does not move the current item of a shared collection view.
                    style.Setters.Add(new Setter(Selector.IsSynchronizedWithCurrentItemProperty, false));
                    style.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                    style.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
                    style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0)));
                    style.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(6, 0, 6, 0)));
                    style.Seal();
                    _defaultComboBoxColumnElementStyle = style;
                }
                return _defaultComboBoxColumnElementStyle;
            }
        }
        #endregion

        #region DefaultComboBoxColumnEditingElementStyle

        private static Style _defaultComboBoxColumnEditingElementStyle;

        /// <summary>
        /// Editing style for combo-box cells, based on the application's implicit ComboBox style.
        /// It has no border, no margin and no minimum height, is stretched horizontally and has
        /// horizontal padding of 6.
        /// </summary>
        public static Style DefaultComboBoxColumnEditingElementStyle
        {
            get
            {
                if (_defaultComboBoxColumnEditingElementStyle == null)
                {
                    Style style = CreateStyle(typeof(ComboBox), true);
                    style.Setters.Add(new Setter(Selector.IsSynchronizedWithCurrentItemProperty, false));
                    style.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                    style.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                    style.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
                    style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0)));
                    style.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(6, 0, 6, 0)));
                    style.Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 0d));
                    style.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
                    style.Seal();
                    _defaultComboBoxColumnEditingElementStyle = style;
                }
                return _defaultComboBoxColumnEditingElementStyle;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Searches for the key from the given element up through its resource scopes to the
        /// application. A missing key and a resource that is not a Style both give null, which
        /// callers turn into the built-in fallback.
        /// </summary>
        private static Style FindStyle(FrameworkElement frameworkElement, ComponentResourceKey key)
        {
            return frameworkElement.TryFindResource(key) as Style;
        }

        /// <summary>
        /// Builds an empty style for the given type. With useBaseStyle set, the implicit style
        /// keyed by the type itself in application resources becomes BasedOn. Without the flag, or
        /// when no such style exists, the style has no base. Because the caching properties call
        /// this only once, the base is whatever the application held at that first read.
        /// </summary>
        private static Style CreateStyle(Type type, bool useBaseStyle)
        {
            var baseStyle = useBaseStyle ? Application.Current.TryFindResource(type) as Style : null;
            return new Style(type, baseStyle);
        }
        #endregion


        #region OverrideDefaultStyle

        /// <summary>
        /// Dispatches on the column's runtime type. Columns of other kinds, such as template
        /// columns, fall through the switch unchanged. Unlike the typed methods, this one throws
        /// for a null column.
        /// </summary>
        public static void OverrideDefaultStyle(DataGrid dataGrid, DataGridColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            switch (column)
            {
                case DataGridTextColumn textColumn:
                    OverrideTextColumnDefaultStyle(dataGrid, textColumn);
                    break;

                case DataGridCheckBoxColumn checkBoxColumn:
                    OverrideCheckBoxColumnDefaultStyle(dataGrid, checkBoxColumn);
                    break;

                case DataGridComboBoxColumn comboBoxColumn:
                    OverrideComboBoxColumnDefaultStyle(dataGrid, comboBoxColumn);
                    break;
            }
        }

        /// <summary>
        /// Each of the two styles is replaced on its own, and only when it is null or the same
        /// instance as the framework default, so a style set explicitly on the column is kept.
        /// Example: a column with a custom ElementStyle and no EditingElementStyle keeps its
        /// ElementStyle and receives only the editing style. A second call finds non-default styles
        /// and changes nothing.
        /// </summary>
        public static void OverrideTextColumnDefaultStyle(DataGrid dataGrid, DataGridTextColumn column)
        {
            if (column == null)
            {
                return;
            }
            if (column.ElementStyle == null || column.ElementStyle == DataGridTextColumn.DefaultElementStyle)
            {
                column.ElementStyle = FindStyle(dataGrid, DefaultTextColumnElementStyleKey) ?? DefaultTextColumnElementStyle;
            }
            if (column.EditingElementStyle == null || column.EditingElementStyle == DataGridTextColumn.DefaultEditingElementStyle)
            {
                column.EditingElementStyle = FindStyle(dataGrid, DefaultTextColumnEditingElementStyleKey) ?? DefaultTextColumnEditingElementStyle;
            }
        }

        /// <summary>
        /// Same rule as the text-column method, applied to the check-box column's display and
        /// editing styles.
        /// </summary>
        public static void OverrideCheckBoxColumnDefaultStyle(DataGrid dataGrid, DataGridCheckBoxColumn column)
        {
            if (column == null)
            {
                return;
            }
            if (column.ElementStyle == null || column.ElementStyle == DataGridCheckBoxColumn.DefaultElementStyle)
            {
                column.ElementStyle = FindStyle(dataGrid, DefaultCheckBoxColumnElementStyleKey) ?? DefaultCheckBoxColumnElementStyle;
            }
            if (column.EditingElementStyle == null || column.EditingElementStyle == DataGridCheckBoxColumn.DefaultEditingElementStyle)
            {
                column.EditingElementStyle = FindStyle(dataGrid, DefaultCheckBoxColumnEditingElementStyleKey) ?? DefaultCheckBoxColumnEditingElementStyle;
            }
        }

        /// <summary>
        /// Same rule again, for the combo-box column's display and editing styles.
        /// </summary>
        public static void OverrideComboBoxColumnDefaultStyle(DataGrid dataGrid, DataGridComboBoxColumn column)
        {
            if (column == null)
            {
                return;
            }
            if (column.ElementStyle == null || column.ElementStyle == DataGridComboBoxColumn.DefaultElementStyle)
            {
                column.ElementStyle = FindStyle(dataGrid, DefaultComboBoxColumnElementStyleKey) ?? DefaultComboBoxColumnElementStyle;
            }
            if (column.EditingElementStyle == null || column.EditingElementStyle == DataGridComboBoxColumn.DefaultEditingElementStyle)
            {
                column.EditingElementStyle = FindStyle(dataGrid, DefaultComboBoxColumnEditingElementStyleKey) ?? DefaultComboBoxColumnEditingElementStyle;
            }
        }
        #endregion
    }
}
