namespace Bellero.Modules.ScreenDesign.ViewModels.Dialogs
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using Microsoft.Practices.Prism.Mvvm;
    using BRASANO.MiviTia.Defines;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.GalbeNor.Interfaces.Models;

    /// <summary>
    /// Defines the <see cref="ObjectPositionInfo" />
    /// </summary>
    public class ObjectPositionInfo : BindableBase, IObjectPositionInfo, INotifyDataErrorInfo
    {
        /// <summary>
        /// Defines the _errors
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors;

        /// <summary>
        /// Defines the _direction
        /// </summary>
        private DuplicateDirection _direction;

        /// <summary>
        /// Defines the _duplicateCount
        /// </summary>
        private int _duplicateCount;

        /// <summary>
        /// Defines the _isXDirection
        /// </summary>
        private bool _isXDirection;

        /// <summary>
        /// Defines the _isYDirection
        /// </summary>
        private bool _isYDirection;

        /// <summary>
        /// Defines the _shouldDuplicateDescription
        /// </summary>
        private bool _shouldDuplicateDescription;

        /// <summary>
        /// Defines the _spacingSelectionType
        /// </summary>
        private SpacingSelection _spacingSelectionType;

        /// <summary>
        /// Defines the _xDirectionCount
        /// </summary>
        private int _xDirectionCount;

        /// <summary>
        /// Defines the _xDirectionSpacing
        /// </summary>
        private int _xDirectionSpacing;

        /// <summary>
        /// Defines the _yDirectionCount
        /// </summary>
        private int _yDirectionCount;

        /// <summary>
        /// Defines the _yDirectionSpacing
        /// </summary>
        private int _yDirectionSpacing;

        private string _errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectPositionInfo"/> class.
        /// </summary>
        /// <param name="containerType">The containerType<see cref="string"/></param>
        /// <param name="selectedArea">The selectedArea<see cref="Rect"/></param>
        public ObjectPositionInfo(string containerType, Rect selectedArea)
        {
            // The size of the selected area is cut down to whole units and used as the step
            // between copies. For example, a width of 40.7 gives 40.
            LastXPosition = (int)selectedArea.Width;
            LastYPosition = (int)selectedArea.Height;

            _errors = new Dictionary<string, List<string>>();

            // The value is set on the field, so no change notification is raised while the object
            // is being built.
            _spacingSelectionType = SpacingSelection.Manual;

            // The container name picks the default values. The defaults for Grid set the step back
            // to zero after the lines above.
            SetProperties(containerType);
        }

        /// <summary>
        /// Defines the duplicate direction options
        /// </summary>
        public static IEnumerable DuplicateDirectionPresets { get; } = Enum.GetValues(typeof(DuplicateDirection));

        /// <summary>
        /// Defines the spacing selection options
        /// </summary>
        public static IEnumerable SpacingSelectionTypes { get; } = Enum.GetValues(typeof(SpacingSelection));

        /// <summary>
        /// Defines the ErrorsChanged
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Gets or sets the ContainerType
        /// </summary>
        public ContainerTypes ContainerType { get; private set; }

        /// <summary>
        /// Gets or sets the Direction
        /// </summary>
        public DuplicateDirection Direction
        {
            get => _direction;
            set => SetProperty(ref _direction, value);
        }

        /// <summary>
        /// Gets or sets the DuplicateCount
        /// </summary>
        public int DuplicateCount
        {
            get => _duplicateCount;

            set
            {
                if (SetProperty(ref _duplicateCount, value))
                {
                    GraphicObjectDuplicateViewModel.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsXDirection
        /// </summary>
        public bool IsXDirection
        {
            get => _isXDirection;

            set
            {
                if (SetProperty(ref _isXDirection, value))
                {
                    // Force XDirectionCount to IsEnabled = true
                    if (value)
                    {
                        // Raising a change for the count makes the UI read it again, so the count
                        // box turns enabled once its direction is switched on.
                        OnPropertyChanged(nameof(XDirectionCount));
                    }

                    GraphicObjectDuplicateViewModel.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsYDirection
        /// </summary>
        public bool IsYDirection
        {
            get => _isYDirection;

            set
            {
                if (SetProperty(ref _isYDirection, value))
                {
                    // Force YDirectionCount to IsEnabled = true
                    if (value)
                    {
                        OnPropertyChanged(nameof(YDirectionCount));
                    }

                    GraphicObjectDuplicateViewModel.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the LastXPosition
        /// </summary>
        public int LastXPosition { get; set; }

        /// <summary>
        /// Gets or sets the LastYPosition
        /// </summary>
        public int LastYPosition { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ShouldDuplicateDescription
        /// </summary>
        public bool ShouldDuplicateDescription
        {
            get => _shouldDuplicateDescription;
            set => SetProperty(ref _shouldDuplicateDescription, value);
        }

        /// <summary>
        /// Gets or sets the SpacingSelectionType
        /// </summary>
        public SpacingSelection SpacingSelectionType
        {
            get => _spacingSelectionType;
            set => SetProperty(ref _spacingSelectionType, value);
        }

        /// <summary>
        /// Gets or sets the XDirectionCount
        /// </summary>
        public int XDirectionCount
        {
            get => _xDirectionCount;

            set
            {
                if (SetProperty(ref _xDirectionCount, value))
                {
                    GraphicObjectDuplicateViewModel.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the XDirectionSpacing
        /// </summary>
        public int XDirectionSpacing
        {
            get => _xDirectionSpacing;
            set => SetProperty(ref _xDirectionSpacing, value);
        }

        /// <summary>
        /// Gets or sets the YDirectionCount
        /// </summary>
        public int YDirectionCount
        {
            get => _yDirectionCount;

            set
            {
                if (SetProperty(ref _yDirectionCount, value))
                {
                    GraphicObjectDuplicateViewModel.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the YDirectionSpacing
        /// </summary>
        public int YDirectionSpacing
        {
            get => _yDirectionSpacing;
            set => SetProperty(ref _yDirectionSpacing, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        /// <summary>
        /// Gets a value indicating whether HasErrors
        /// </summary>
        public bool HasErrors => _errors.Any();

        /// <summary>
        /// The ClearErrors
        /// </summary>
        public void ClearErrors()
        {
            var propertyKeys = _errors.Keys.ToList();

            _errors.Clear();

            // The error text is cleared through the property, so the UI gets a change notice for
            // it.
            ErrorMessage = "";

            OnPropertyChanged(nameof(HasErrors));

            // The keys are copied before Clear so that a change notice can still be raised for
            // each property that used to have errors.
            propertyKeys.ForEach(OnErrorsChanged);
        }

        /// <summary>
        /// The GetActualDuplicateCount
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        public int GetActualDuplicateCount()
        {
            // If we are the dock panel, we can use the duplicate count directly
            if (ContainerType == ContainerTypes.Dock)
            {
                // The count includes the original object. For example, a count of 5 gives 4 new
                // copies.
                return DuplicateCount - 1;
            }

            var xDirection = IsXDirection ? XDirectionCount : 1;
            var yDirection = IsYDirection ? YDirectionCount : 1;

            // A grid of 5 by 5 gives 24 copies, and a grid with both directions off gives 0.
            return (xDirection * yDirection) - 1;
        }

        /// <summary>
        /// The GetErrors
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <returns>The <see cref="IEnumerable"/></returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null, not an empty list, both when there are no errors and when the name is
            // empty.
            if (string.IsNullOrEmpty(propertyName) || !HasErrors)
            {
                return null;
            }

            if (_errors.TryGetValue(propertyName, out var errors))
            {
                return errors;
            }

            return null;
        }

        public void SetError(string error)
        {
            // Any error set earlier is dropped, so only the latest message is shown.
            _errors.Clear();
            ErrorMessage = error;

            if (ContainerType == ContainerTypes.Dock)
            {
                _errors[nameof(DuplicateCount)] = new List<string>
                {
                    ErrorMessage
                };
            }
            else
            {
                // In grid and canvas modes the same message goes on both count fields, so both
                // boxes show it.
                _errors[nameof(XDirectionCount)] = new List<string>
                {
                    ErrorMessage
                };

                _errors[nameof(YDirectionCount)] = new List<string>
                {
                    ErrorMessage
                };
            }

            // Notify the UI that there's a new error.
            OnPropertyChanged(nameof(HasErrors));

            // The keys are copied into a list before the loop, so the event handlers can change
            // _errors without breaking it.
            _errors.Keys.ToList().ForEach(OnErrorsChanged);
        }

        /// <summary>
        /// The OnErrorsChanged
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The SetDefaultCanvasDuplicateProperties
        /// </summary>
        private void SetDefaultCanvasDuplicateProperties()
        {
            // The values are set on the fields, so no notifications or IsDirty changes happen
            // during construction.
            ContainerType = ContainerTypes.Canvas;
            _spacingSelectionType = SpacingSelection.Manual;
            _isXDirection = true;
            _isYDirection = true;
            _xDirectionCount = 5;
            _yDirectionCount = 5;
            _direction = DuplicateDirection.RightToBottom;
        }

        /// <summary>
        /// The SetDefaultDockPanelDuplicateProperties
        /// </summary>
        private void SetDefaultDockPanelDuplicateProperties()
        {
            ContainerType = ContainerTypes.Dock;
            _duplicateCount = 5;
        }

        /// <summary>
        /// The SetDefaultGridDuplicateProperties
        /// </summary>
        private void SetDefaultGridDuplicateProperties()
        {
            ContainerType = ContainerTypes.Grid;
            _isXDirection = true;
            _isYDirection = true;
            _xDirectionCount = 5;
            _yDirectionCount = 5;
            // In a grid the margins come only from the spacing, because the step from the
            // selection size is zero here.
            LastXPosition = 0;
            LastYPosition = 0;
            _direction = DuplicateDirection.RightToBottom;
        }

        /// <summary>
        /// The SetProperties
        /// </summary>
        /// <param name="type">The type<see cref="string"/></param>
        private void SetProperties(string type)
        {
            switch (type)
            {
                // StackPanel and UniformGrid also use the single-count settings of the dock panel.
                case "DockPanel":
                case "StackPanel":
                case "UniformGrid":
                    SetDefaultDockPanelDuplicateProperties();
                    break;

                case "Grid":
                case "ScrollGrid":
                    SetDefaultGridDuplicateProperties();
                    break;

                default:
                    SetDefaultCanvasDuplicateProperties();
                    break;
            }
        }

        /// <summary>
        /// The GetNewPositionInfo
        /// </summary>
        /// <param name="currentDuplicate">The currentDuplicate<see cref="int"/></param>
        /// <returns>The <see cref="IDuplicatePositionInfo"/></returns>
        public IDuplicatePositionInfo GetNewPositionInfo(int currentDuplicate)
        {
            var newPosition = new DuplicatePositionInfo();

            // X Direction 
            int xDirection;
            int yDirection;

            // This relies on the order of the enum. Members declared before BottomToLeft
            // fill rows first, and the rest fill columns first.
            if (Direction < DuplicateDirection.BottomToLeft)
            {
                // If a direction is turned off, the divisor becomes 1. A count of zero here would
                // throw DivideByZeroException.
                var directionCount = IsXDirection ? XDirectionCount : 1;

                // With a row of 5, copy 7 goes to column 2 in row 1.
                xDirection = currentDuplicate % directionCount;
                yDirection = currentDuplicate / directionCount;
            }
            else
            {
                var directionCount = IsYDirection ? YDirectionCount : 1;

                xDirection = currentDuplicate / directionCount;
                yDirection = currentDuplicate % directionCount;
            }

            var isLeftRight = Direction == DuplicateDirection.RightToBottom ||
                              Direction == DuplicateDirection.RightToTop ||
                              Direction == DuplicateDirection.BottomToRight ||
                              Direction == DuplicateDirection.TopToRight;

            var isTopBottom = Direction == DuplicateDirection.RightToBottom ||
                              Direction == DuplicateDirection.LeftToBottom ||
                              Direction == DuplicateDirection.BottomToRight ||
                              Direction == DuplicateDirection.BottomToLeft;

            var xDirectionSpacing = IsXDirection ? XDirectionSpacing : 0;
            var yDirectionSpacing = IsYDirection ? YDirectionSpacing : 0;

            // Each step moves by the spacing plus the size of the selection. With a width of 40
            // and spacing of 10, column 2 is at 100.
            newPosition.XMargin = xDirection * (xDirectionSpacing + LastXPosition);
            newPosition.YMargin = yDirection * (yDirectionSpacing + LastYPosition);

            // Directions that run right to left or bottom to top flip the sign, so the copies go
            // toward negative offsets.
            if (!isLeftRight)
            {
                newPosition.XMargin = -newPosition.XMargin;
            }

            if (!isTopBottom)
            {
                newPosition.YMargin = -newPosition.YMargin;
            }

            return newPosition;
        }
    }
}
