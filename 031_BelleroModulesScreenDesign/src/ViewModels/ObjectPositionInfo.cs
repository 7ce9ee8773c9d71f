/*
 * Holds the duplication layout for one container and turns it into a copy count and per-copy
 * offsets. The constructor picks defaults from the container type name: DockPanel, StackPanel and
 * UniformGrid get a single count, while grid types and the canvas get a row-by-column block.
 * GetActualDuplicateCount and GetNewPositionInfo read the same counts, axis flags and spacing, so
 * these values decide both how many copies are made and where each one goes. Errors follow
 * INotifyDataErrorInfo, with one message attached to the count fields of the current container,
 * and changes to counts or axis flags mark DuplicateGraphicObjectViewModel.IsDirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Bellero.Core;
using System.ComponentModel;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.MiviTia.Defines;


namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ObjectPositionInfo : BindableBase, IObjectPositionInfo, INotifyDataErrorInfo
    {
        public static IEnumerable DuplicateDirectionPresets { get; } = Enum.GetValues(typeof(DuplicateDirection));
        public static IEnumerable SpacingSelectionTypes { get; } = Enum.GetValues(typeof(SpacingSelection));

        /// <summary>
        /// Maps a property name to its messages; SetError and ClearErrors replace the whole
        /// contents.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors;
        private DuplicateDirection _direction;
        private int _duplicateCount;

        private bool _isXDirection;
        private bool _isYDirection;
        private bool _shouldDuplicateDescription;
        private SpacingSelection _spacingSelectionType;
        private int _xDirectionCount;

        private int _xDirectionSpacing;
        private int _yDirectionCount;
        private int _yDirectionSpacing;
        private string _errorMessage;

        public ObjectPositionInfo(string containerType, Rect selectedArea)
        {
            // The selection's width and height, truncated to whole units, become the step between
            // copies along X and Y; grid containers reset both to zero.
            LastXPosition = (int)selectedArea.Width;
            LastYPosition = (int)selectedArea.Height;
            _errors = new Dictionary<string, List<string>>();
            _spacingSelectionType = SpacingSelection.Manual;
            // Defaults are written to backing fields, so construction raises no change
            // notifications and leaves IsDirty untouched.
            SetProperties(containerType);
        }

        public ContainerTypes ContainerType { get; private set; }

        public DuplicateDirection Direction
        {
            get => _direction;
            set => SetProperty(ref _direction, value);
        }

        public int DuplicateCount
        {
            get => _duplicateCount;
            set
            {
                // IsDirty is set only when SetProperty reports a change.
                if(SetProperty(ref _duplicateCount, value))
                {
                    DuplicateGraphicObjectViewModel.IsDirty = true;
                }
            }
        }

        public bool IsXDirection
        {
            get => _isXDirection;
            set
            {
                if (SetProperty(ref _isXDirection, value))
                {
                    // Turning the axis on re-notifies XDirectionCount so views bound to the count
                    // refresh it; turning it off does not.
                    if (value)
                    {
                        OnPropertyChanged(nameof(XDirectionCount));
                    }
                    DuplicateGraphicObjectViewModel.IsDirty = true;
                }
            }
        }

        public bool IsYDirection
        {
            get => _isYDirection;
            set
            {
                if (SetProperty(ref _isYDirection, value))
                {
                    if (value)
                    {
                        OnPropertyChanged(nameof(YDirectionCount));
                    }
                    DuplicateGraphicObjectViewModel.IsDirty = true;
                }
            }
        }

        public int LastXPosition { get; set; }
        public int LastYPosition { get; set; }

        public bool ShouldDuplicateDescription
        {
            get => _shouldDuplicateDescription;
            set => SetProperty(ref _shouldDuplicateDescription, value);
        }

        public SpacingSelection SpacingSelectionType
        {
            get => _spacingSelectionType;
            set => SetProperty(ref _spacingSelectionType, value);
        }

        public int XDirectionCount
        {
            get => _xDirectionCount;
            set
            {
                if (SetProperty(ref _xDirectionCount, value))
                {
                    DuplicateGraphicObjectViewModel.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Spacing changes do not set IsDirty; only counts and axis flags do.
        /// </summary>
        public int XDirectionSpacing
        {
            get => _xDirectionSpacing;
            set => SetProperty(ref _xDirectionSpacing, value);
        }

        public int YDirectionCount
        {
            get => _yDirectionCount;
            set
            {
                if (SetProperty(ref _yDirectionCount, value))
                {
                    DuplicateGraphicObjectViewModel.IsDirty = true;
                }
            }
        }

        public int YDirectionSpacing
        {
            get => _yDirectionSpacing;
            set => SetProperty(ref _yDirectionSpacing, value);
        }

        public string ErrorMessage { get => _errorMessage; set => SetProperty(ref _errorMessage, value); }
        public bool HasErrors => _errors.Any();
        public void ClearErrors()
        {
            // Keys are copied before Clear so ErrorsChanged can still be raised for every property
            // that held an error.
            var propertyNames = _errors.Keys.ToList();
            _errors.Clear();
            ErrorMessage = "";
            OnPropertyChanged(nameof(HasErrors));
            propertyNames.ForEach(OnErrorsChanged);
        }

        public int GetActualDuplicateCount()
        {
            // The result excludes the original object. For Dock it is DuplicateCount minus one;
            // otherwise a disabled axis counts as 1, so X on with 5 and Y off gives 5 × 1 − 1 = 4,
            // and the 5 × 5 default gives 24.
            if (ContainerType == ContainerTypes.Dock)
            {
                return DuplicateCount - 1;
            }

            var realXDirectionCount = IsXDirection ? XDirectionCount : 1;
            var realYDirectionCount = IsYDirection ? YDirectionCount : 1;
            return realXDirectionCount * realYDirectionCount - 1;
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name (object-level errors) and the no-error case both return null.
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

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public void SetError(string error)
        {
            // Any earlier error is replaced: the single message goes to DuplicateCount for Dock
            // and to both XDirectionCount and YDirectionCount for other containers, then
            // ErrorsChanged fires once per key.
            _errors.Clear();
            ErrorMessage = error;
            if (ContainerType == ContainerTypes.Dock)
            {
                _errors[nameof(DuplicateCount)] = new List<string> { ErrorMessage };
            }
            else
            {
                _errors[nameof(XDirectionCount)] = new List<string> { ErrorMessage };
                _errors[nameof(YDirectionCount)] = new List<string> { ErrorMessage };
            }

            OnPropertyChanged(nameof(HasErrors));
            _errors.Keys.ToList().ForEach(OnErrorsChanged);
        }

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The canvas default is a 5 × 5 block filled right, then down, with manual spacing.
        /// </summary>
        private void SetDefaultCanvasDuplicateProperties()
        {
            ContainerType = ContainerTypes.Canvas;
            _spacingSelectionType = SpacingSelection.Manual;
            _isXDirection = true;
            _isYDirection = true;
            _xDirectionCount = 5;
            _yDirectionCount = 5;
            _direction = DuplicateDirection.RightToBottom;
        }

        private void SetDefaultDockPanelDuplicateProperties()
        {
            ContainerType = ContainerTypes.Dock;
            _duplicateCount = 5;
        }

        /// <summary>
        /// Grid matches the canvas block but zeroes LastXPosition and LastYPosition, so the step
        /// between copies is the spacing value alone.
        /// </summary>
        private void SetDefaultGridDuplicateProperties()
        {
            ContainerType = ContainerTypes.Grid;
            _isXDirection = true;
            _isYDirection = true;
            _xDirectionCount = 5;
            _yDirectionCount = 5;
            LastXPosition = 0;
            LastYPosition = 0;
            _direction = DuplicateDirection.RightToBottom;
        }

        private void SetProperties(string type)
        {
            // Names match exactly and case-sensitively; any other name, null included, falls back
            // to the canvas defaults.
            switch (type)
            {
                case "DockPanel":
                case "StackPanel":
                case "UniformGrid":
                    {
                        SetDefaultDockPanelDuplicateProperties();
                        break;
                    }
                case "Grid":
                case "ScrollGrid":
                    {
                        SetDefaultGridDuplicateProperties();
                        break;
                    }
                default:
                    {
                        SetDefaultCanvasDuplicateProperties();
                        break;
                    }
            }
        }

        public IDuplicatePositionInfo GetNewPositionInfo(int currentDuplicate)
        {
            var duplicatePositionInfo = new DuplicatePositionInfo();

            int column;
            int row;
            // Relies on the DuplicateDirection ordering: values before BottomToRight fill rows
            // first, and the rest fill columns first.
            if (Direction < DuplicateDirection.BottomToRight)
            {
                // Filling in horizontal order
                int actualNumberOfObjectsInRow = IsXDirection ? XDirectionCount : 1;
                column = currentDuplicate % actualNumberOfObjectsInRow; // remainder
                row = currentDuplicate / actualNumberOfObjectsInRow; // e.g. 10 / 3 = 3.33 => 3
            }
            else
            {
                // Filling in vertical order
                int actualNumberOfObjectsInColumn = IsYDirection ? YDirectionCount : 1;
                column = currentDuplicate / actualNumberOfObjectsInColumn; // e.g. 10 / 3 = 3.33 => 3
                row = currentDuplicate % actualNumberOfObjectsInColumn; // remainder
            }

            // Only the listed directions keep a positive offset, those naming Right for X and
            // Bottom for Y; any other value negates that axis.
            bool shouldMoveRight = Direction == DuplicateDirection.RightToBottom ||
                                   Direction == DuplicateDirection.RightToTop ||
                                   Direction == DuplicateDirection.BottomToRight ||
                                   Direction == DuplicateDirection.TopToRight;
            bool shouldMoveDown = Direction == DuplicateDirection.RightToBottom ||
                                  Direction == DuplicateDirection.LeftToBottom ||
                                  Direction == DuplicateDirection.BottomToRight ||
                                  Direction == DuplicateDirection.BottomToLeft;

            // A disabled axis adds no spacing, but LastXPosition or LastYPosition still sets the
            // step along it.
            int xDuplicateSpacing = IsXDirection ? XDirectionSpacing : 0;
            int yDuplicateSpacing = IsYDirection ? YDirectionSpacing : 0;

            // Example: duplicate 7 with XDirectionCount 3, filling rows, gives column 1 and row 2;
            // with width 40 and X spacing 10, XMargin is 1 × (10 + 40) = 50, or −50 when the
            // direction does not move right. Index 0 always yields offset 0, 0.
            duplicatePositionInfo.XMargin = column * (xDuplicateSpacing + LastXPosition);
            duplicatePositionInfo.YMargin = row * (yDuplicateSpacing + LastYPosition);
            
            if (!shouldMoveRight)
            {
                duplicatePositionInfo.XMargin = -duplicatePositionInfo.XMargin;
            }
            if (!shouldMoveDown)
            {
                duplicatePositionInfo.YMargin = -duplicatePositionInfo.YMargin;
            }

            return duplicatePositionInfo;
        }
    }
}
