/*
 * Keeps the screen editor's display options (ruler, snapping, cursor line, grid and layout
 * guidelines) in one shared Current instance and derives the render objects drawn from them. Raw
 * options such as colours, grid size value and line type are plain notifying properties. GridSize,
 * GridMode, the brushes and the guideline pen are computed only in the constructor and in
 * CopyToCurrentSettings, so setting a raw option on Current alone leaves them unchanged. A working
 * copy comes from CreateCopyFromCurrent and is applied back with CopyToCurrentSettings.
 */
using System;
using System.Windows;
using System.Windows.Media;
using BelleRo.ScreenDesigner.Core.Editor;
using Bellero.Core;
using Color = System.Windows.Media.Color;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenSettings : BindableBase
    {
        /// <summary>
        /// Created once by the static constructor and never replaced; CopyToCurrentSettings updates
        /// it in place.
        /// </summary>
        public static ScreenSettings Current { get; }

        /// <summary>
        /// The ruler and layout guidelines start visible; the grid, snapping and cursor line start
        /// off.
        /// </summary>
        private bool _isRulerVisible = true;
        private bool _snapToGrid;
        private bool _isCursorLineVisible;
        private bool _isGridVisible;
        /// <summary>
        /// 0 selects grid lines and any other value selects dots, when the grid is visible.
        /// </summary>
        private int _gridLineType;
        private int _gridSizeValue = 16;
        private Size _gridSize;
        private GridMode _gridMode;
        private bool _isLayoutGuidelinesVisible = true;
        private Color _gridColor = Colors.LightBlue;
        private Color _cursorColor = Colors.White;
        private Color _layoutGuidelineColor = Colors.SkyBlue;
        private Brush _gridBrush;
        private Brush _cursorBrush;
        private Pen _layoutGuidelinePen;

        static ScreenSettings()
        {
            Current = new ScreenSettings();
        }

        public ScreenSettings()
        {
            // Derived values come from the field defaults: a 16 × 16 grid, GridMode.None because
            // the grid starts hidden, and a Sky Blue guideline pen because the guidelines start
            // visible.
            GridSize = new Size(GridSizeValue, GridSizeValue);
            GridMode = IsGridVisible
                ? (GridLineType == 0 ? GridMode.GridLines : GridMode.Dots)
                : GridMode.None;
            GridBrush = CreateBrush(GridColor);
            CursorBrush = CreateBrush(CursorColor);
            LayoutGuidelinePen = CreateLayoutGuidelinePen(IsLayoutGuidelinesVisible ? LayoutGuidelineColor : Colors.Transparent);
        }

        public static ScreenSettings CreateCopyFromCurrent()
        {
            // The initializer runs after the constructor, so the copy's derived members (GridSize,
            // GridMode, the brushes and the pen) keep their default-based values, and only the raw
            // options mirror Current.
            return new ScreenSettings
            {
                CursorColor = Current.CursorColor,
                GridColor = Current.GridColor,
                GridLineType = Current.GridLineType,
                GridSizeValue = Current.GridSizeValue,
                IsCursorLineVisible = Current.IsCursorLineVisible,
                IsLayoutGuidelinesVisible = Current.IsLayoutGuidelinesVisible,
                IsGridVisible = Current.IsGridVisible,
                IsRulerVisible = Current.IsRulerVisible,
                LayoutGuidelineColor = Current.LayoutGuidelineColor,
                SnapToGrid = Current.SnapToGrid
            };
        }

        public static void CopyToCurrentSettings(ScreenSettings settings)
        {
            // A null argument throws before Current is touched, so a failed call changes nothing.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            Current.CursorColor = settings.CursorColor;
            Current.GridColor = settings.GridColor;
            Current.GridLineType = settings.GridLineType;
            Current.GridSizeValue = settings.GridSizeValue;
            Current.IsCursorLineVisible = settings.IsCursorLineVisible;
            Current.IsLayoutGuidelinesVisible = settings.IsLayoutGuidelinesVisible;
            Current.IsGridVisible = settings.IsGridVisible;
            Current.IsRulerVisible = settings.IsRulerVisible;
            Current.LayoutGuidelineColor = settings.LayoutGuidelineColor;
            Current.SnapToGrid = settings.SnapToGrid;
            // Derived values are rebuilt from the argument's raw options, as in the constructor,
            // and each assignment notifies Current's listeners on change; hidden guidelines get a
            // transparent pen instead of null.
            Current.GridSize = new Size(settings.GridSizeValue, settings.GridSizeValue);
            Current.GridMode = settings.IsGridVisible
                ? (settings.GridLineType == 0 ? GridMode.GridLines : GridMode.Dots)
                : GridMode.None;
            Current.GridBrush = CreateBrush(settings.GridColor);
            Current.CursorBrush = CreateBrush(settings.CursorColor);
            Current.LayoutGuidelinePen = CreateLayoutGuidelinePen(settings.IsLayoutGuidelinesVisible
                ? settings.LayoutGuidelineColor
                : Colors.Transparent);
        }

        /// <summary>
        /// Builds a pen 1 unit thick, dashed 3 on and 3 off with a dash offset of 1, and freezes it
        /// so it becomes read-only and usable from any thread.
        /// </summary>
        private static Pen CreateLayoutGuidelinePen(Color color)
        {
            var pen = new Pen(CreateBrush(color), 1)
            {
                DashStyle = new DashStyle(new[] { 3.0, 3.0 }, 1)
            };
            pen.Freeze();
            return pen;
        }

        public bool SnapToGrid
        {
            get => _snapToGrid;
            set => SetProperty(ref _snapToGrid, value);
        }

        public bool IsRulerVisible
        {
            get => _isRulerVisible;
            set => SetProperty(ref _isRulerVisible, value);
        }

        public bool IsCursorLineVisible
        {
            get => _isCursorLineVisible;
            set => SetProperty(ref _isCursorLineVisible, value);
        }

        public bool IsGridVisible
        {
            get => _isGridVisible;
            set => SetProperty(ref _isGridVisible, value);
        }

        public bool IsLayoutGuidelinesVisible
        {
            get => _isLayoutGuidelinesVisible;
            set => SetProperty(ref _isLayoutGuidelinesVisible, value);
        }

        public int GridSizeValue
        {
            get => _gridSizeValue;
            set => SetProperty(ref _gridSizeValue, value);
        }

        public Color GridColor
        {
            get => _gridColor;
            set => SetProperty(ref _gridColor, value);
        }

        public int GridLineType
        {
            get => _gridLineType;
            set => SetProperty(ref _gridLineType, value);
        }

        public Color CursorColor
        {
            get => _cursorColor;
            set => SetProperty(ref _cursorColor, value);
        }

        public Color LayoutGuidelineColor
        {
            get => _layoutGuidelineColor;
            set => SetProperty(ref _layoutGuidelineColor, value);
        }

        public Size GridSize
        {
            get => _gridSize;
            set => SetProperty(ref _gridSize, value);
        }

        public GridMode GridMode
        {
            get => _gridMode;
            set => SetProperty(ref _gridMode, value);
        }

        public Brush GridBrush
        {
            get => _gridBrush;
            set => SetProperty(ref _gridBrush, value);
        }

        public Brush CursorBrush
        {
            get => _cursorBrush;
            set => SetProperty(ref _cursorBrush, value);
        }

        public Pen LayoutGuidelinePen
        {
            get => _layoutGuidelinePen;
            set => SetProperty(ref _layoutGuidelinePen, value);
        }

        /// <summary>
        /// Returns a frozen solid brush, which is read-only and usable from any thread.
        /// </summary>
        private static SolidColorBrush CreateBrush(Color color)
        {
            var brush = new SolidColorBrush(color);

            brush.Freeze();

            return brush;
        }
    }
}
