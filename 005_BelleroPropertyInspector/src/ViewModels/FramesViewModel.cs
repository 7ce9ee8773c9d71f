/*
 * Backs a dialog for editing a list of function code frames held in a list-valued property.
 * ViewLoaded reads the list into FunctionCodeFrame objects, the user adds, deletes and edits them,
 * and OkInteraction validates them and writes them back with an undo entry. The IEC addressing
 * flag picks the read code table, and each frame's read code then picks its boundary limits and
 * write code choices in UpdateFields. Frame edits arrive through each frame's PropertyChanged
 * event, which recomputes dependent fields and revalidates; when a frame ends its edit suspension,
 * other frames with the same read code that overlap it are trimmed or split.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using DomainStringValue = Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.StringValue;
using DomainIntValue = Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.IntValue;
using DomainEnumValue = Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.EnumValue;
using DomainListValue = Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.ListValue;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    ///     Function Code Frames viewmodel.
    /// </summary>
    public class FramesViewModel : AbstractPropertyViewModel
    {
        #region Constants and Fields

        /// <summary>
        /// Inclusive upper limit for a frame's Range; ValidateFrame accepts 1 through 65536.
        /// </summary>
        public const int RangeMax = 65536;

        /// <summary>
        /// Read codes offered in IEC mode; each entry's AddressRepresentation is the prefix
        /// GetAddress puts before the padded offset.
        /// </summary>
        private static readonly IList<FunctionCodeValue> IecFunctionCodes;

        /// <summary>
        /// Read codes offered outside IEC mode. Each entry's Value must equal its position, because
        /// GetReadFunctionCodeValue uses the stored enum value as an index into this list.
        /// </summary>
        private static readonly IList<FunctionCodeValue> NonIecReadFunctionCodes;

        /// <summary>
        /// Write code choices keyed by the index that UpdateFields computes from the read code;
        /// only keys 0 and 3 exist, and the read codes that map to 1 or 2 get no write fields.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, IList<FunctionCodeValue>> WriteFunctionCodeMap;

        /// <summary>
        /// Upper bound on the number of frames, enforced by the add command and reported by
        /// ValidateAll.
        /// </summary>
        private readonly int _maxFrameCount;

        /// <summary>
        /// Numeric value 0 or 1 as produced by GetAddressMode; it is also the lowest offset that
        /// ArrangeFrames and GetFrameOrderIndex treat as valid.
        /// </summary>
        private AddressingMode _addressingMode = AddressingMode.OneBased;

        /// <summary>
        /// Bound by the view to close the dialog; the interactions set it to null first so each
        /// result counts as a change.
        /// </summary>
        private bool? _dialogResult;

        private string _errorMessage;

        /// <summary>
        /// True until Initialize finishes, so the property changes raised while frames are built
        /// from the stored value are ignored by OnFunctionCodeFramePropertyChanged.
        /// </summary>
        private bool _initializing = true;

        /// <summary>
        /// Set by any user edit, add, delete or rearrangement; OkInteraction writes the frames back
        /// only when it is true.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// Read from the graphic object's "Addressing Mode;IecAddress" property; it decides the
        /// read code table, the addressing base and how read codes map to write codes.
        /// </summary>
        private bool _isIecMode;

        private FunctionCodeFrame _selectedFrame;

        /// <summary>
        /// Re-entrancy guard for UpdateFields. Setting frame properties there raises
        /// PropertyChanged, which would call UpdateFields again.
        /// </summary>
        private bool _updatingFields;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Builds the shared lookup tables once for all instances; the write code texts are
        /// refreshed later by UpdateLocalization.
        /// </summary>
        static FramesViewModel()
        {
            IecFunctionCodes = new ReadOnlyCollection<FunctionCodeValue>(
                new[]
                {
                    new FunctionCodeValue(0, "01") { AddressRepresentation = "%M", AddressFormat = "%Mi" },
                    new FunctionCodeValue(1, "03") { AddressRepresentation = "%MW", AddressFormat = "%MWi" }
                });

            NonIecReadFunctionCodes = new ReadOnlyCollection<FunctionCodeValue>(
                new[]
                {
                    new FunctionCodeValue(0, "01") { AddressRepresentation = "0", AddressFormat = "0" },
                    new FunctionCodeValue(1, "02") { AddressRepresentation = "1", AddressFormat = "1" },
                    new FunctionCodeValue(2, "04") { AddressRepresentation = "3", AddressFormat = "3" },
                    new FunctionCodeValue(3, "03") { AddressRepresentation = "4", AddressFormat = "4" }
                });

            // Wrapped read-only so the static map cannot gain or lose keys; the FunctionCodeValue
            // entries themselves are still changed by UpdateLocalization.
            WriteFunctionCodeMap = new ReadOnlyDictionary<int, IList<FunctionCodeValue>>(GetWriteFunctionCodeMap());
        }

        public FramesViewModel(
            IProperty property, 
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj, 
            IScreenFocusManager focusManager, 
            IFactoryAggregator factoryAggregator, 
            ITargetService targetService, 
            IPropertyMarkerContainer propertyMarkerContainer, 
            IUnityContainer unityContainer)
            : base(
                property, 
                undoGroup, 
                graphicObj, 
                focusManager, 
                factoryAggregator, 
                targetService, 
                propertyMarkerContainer, 
                unityContainer)
        {
            // Created before the commands, because the command predicates read Frames.Count.
            this.Frames = new ObservableCollection<FunctionCodeFrame>();
            this.PropertyObject = graphicObj;
            // Fixed limit of 20 frames per list.
            this._maxFrameCount = 20;

            this.InitializeCommands();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the add new frame command.
        /// </summary>
        public ICommand AddNewFrame { get; private set; }

        /// <summary>
        ///     Gets the addressing mode.
        /// </summary>
        public AddressingMode AddressingMode
        {
            get
            {
                return this._addressingMode;
            }

            private set
            {
                // Private setter, assigned only by Initialize from GetAddressMode.
                this.SetProperty(ref this._addressingMode, value, "AddressingMode");
            }
        }

        /// <summary>
        ///     Gets or sets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        ///     Gets or sets the close command.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        ///     Gets or sets the delete frame command.
        /// </summary>
        public ICommand DeleteFrame { get; set; }

        /// <summary>
        ///     Gets the dialog result.
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }

            set
            {
                // The setter must raise a change for the view to react, which is why the
                // interactions reset the value to null before assigning the result.
                this.SetProperty(ref this._dialogResult, value, "DialogResult");
            }
        }

        /// <summary>
        ///     Gets the dialog title.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                // Looked up on each read, so the title follows the current localization culture.
                return GetLocalizedValue("PI_MB_FC_TITLE");
            }
        }

        /// <summary>
        ///     Gets the error message.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this._errorMessage;
            }

            private set
            {
                this.SetProperty(ref this._errorMessage, value, "ErrorMessage");
            }
        }

        /// <summary>
        ///     Gets the frames.
        /// </summary>
        public IList<FunctionCodeFrame> Frames { get; }

        /// <summary>
        ///     Gets or sets the load command.
        /// </summary>
        public ICommand LoadCommand { get; set; }

        /// <summary>
        ///     Gets or sets the ok command.
        /// </summary>
        public DelegateCommand<object> OkCommand { get; set; }

        /// <summary>
        ///     Gets the read function codes.
        /// </summary>
        public IList<FunctionCodeValue> ReadFunctionCodes { get; private set; }

        /// <summary>
        ///     Gets or sets the selected function code frame.
        /// </summary>
        public FunctionCodeFrame SelectedFrame
        {
            get
            {
                return this._selectedFrame;
            }

            set
            {
                // SetProperty returns true only when the value actually changed; the delete
                // command's availability depends on the selection, so its CanExecute is re-queried
                // then.
                if (this.SetProperty(ref this._selectedFrame, value, "SelectedFrame"))
                {
                    (this.DeleteFrame as DelegateCommand)?.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the property object.
        /// </summary>
        protected IPropertyObject PropertyObject { get; set; }
        #endregion
        #region Public Methods and Operators

        /// <summary>
        /// Gets the address part from the input.
        /// </summary>
        /// <param name="startAddress">The start address.</param>
        /// <returns>Returns the address part.</returns>
        public static int GetAddressPart(string startAddress)
        {
            // Returns -1 for null or empty input and for anything shorter than six characters, so
            // there is always a prefix of at least one character before the five-digit offset.
            if (string.IsNullOrEmpty(startAddress))
            {
                return -1;
            }

            if (startAddress.Length < 6)
            {
                return -1;
            }

            int offset;
            // Only the last five characters are parsed. For example "%MW00010" gives "00010",
            // which is 10, and "400123" gives 123; a non-numeric tail gives -1.
            if (!int.TryParse(startAddress.Substring(startAddress.Length - 5), out offset))
            {
                return -1;
            }

            return offset;
        }

        public static string GetLocalizedValue(string key)
        {
            // Keys are resolved against the property inspector resource assembly through
            // WPFLocalizeExtension, using its default culture and dictionary arguments.
            return WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(
                Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + key, null, null);
        }

        /// <summary>
        /// Gets the shifted address.
        /// </summary>
        /// <param name="startAddress">The start address.</param>
        /// <param name="addressingMode">The addressing mode.</param>
        /// <returns>Returns the shifted address.</returns>
        public static string GetShiftedStartAddress(string startAddress, AddressingMode addressingMode)
        {
            // Addresses without a parsable offset are returned unchanged, including null.
            int offset = GetAddressPart(startAddress);
            if (offset < 0)
            {
                return startAddress;
            }

            // When the mode's numeric value is 0 the offset drops by one, floored at 0; otherwise
            // it rises by one, floored at the mode's value. For example "400010" becomes "400009"
            // in mode 0 and "400011" in mode 1, and "400000" stays "400000" in mode 0.
            offset = Math.Max((int)addressingMode, offset + (addressingMode == 0 ? -1 : 1));

            // The prefix before the last five characters is kept as it is, and only the numeric
            // tail is replaced.
            return startAddress.Substring(0, startAddress.Length - 5)
                   + PadAddress(offset);
        }

        /// <summary>
        /// Gets the padded address representation for the input.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <returns>Returns the padded address representation.</returns>
        public static string PadAddress(int offset)
        {
            // Pads to at least five digits, for example 7 gives "00007" and 123 gives "00123";
            // larger values just print more digits.
            return offset.ToString("#00000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates a empty function code frame.
        /// </summary>
        /// <returns>Returns a empty function code frame.</returns>
        public FunctionCodeFrame CreateFunctionCodeFrame()
        {
            return new FunctionCodeFrame();
        }

        /// <summary>
        /// Adjusts the start addresses in the items.
        /// </summary>
        /// <param name="addressMode">The address mode.</param>
        public void ShiftStartAddress(AddressingMode addressMode)
        {
            // Does nothing if the property does not hold a list value.
            var structProperty = this.Property?.Value as DomainListValue;
            if (structProperty == null)
            {
                return;
            }

            foreach (IPropertyCollectionValue propertyCollectionValue in structProperty)
            {
                foreach (IProperty property in propertyCollectionValue.Children)
                {
                    // Only the StartAddress child of each entry is rewritten; a value that is not
                    // a string value reaches GetShiftedStartAddress as null and is stored back as
                    // a string value holding null.
                    if (property.Name == "StartAddress")
                    {
                        property.Value =
                            new DomainStringValue(
                                GetShiftedStartAddress(
                                    (property.Value as DomainStringValue)?.Value, addressMode));
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both lists hold two entries with Values 0 and 1. GetWriteFunctionCodeValue relies on
        /// this when it reduces a stored value modulo 2, and UpdateWriteBoundary relies on it when
        /// it treats Value 1 as the code with an editable boundary.
        /// </summary>
        private static Dictionary<int, IList<FunctionCodeValue>> GetWriteFunctionCodeMap()
        {
            return new Dictionary<int, IList<FunctionCodeValue>>
                       {
                           {
                               0, 
                               new ReadOnlyCollection<FunctionCodeValue>(
                               new[]
                                   {
                                       new FunctionCodeValue(0, "05", GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE05")), 
                                       new FunctionCodeValue(1, "0F", GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE0F"))
                                   })
                           },
                           {
                               3, 
                               new ReadOnlyCollection<FunctionCodeValue>(
                               new[]
                                   {
                                       new FunctionCodeValue(0, "06", GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE06")), 
                                       new FunctionCodeValue(1, "10", GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE10"))
                                   })
                           }
                       };
        }

        /// <summary>
        /// The static entries are shared by every instance and were built when the type was first
        /// used; refreshing DetailedText here makes them follow the culture that is active when a
        /// dialog loads. The indexes must match the layout built by GetWriteFunctionCodeMap.
        /// </summary>
        private static void UpdateLocalization()
        {
            WriteFunctionCodeMap[0][0].DetailedText = GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE05");
            WriteFunctionCodeMap[0][1].DetailedText = GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE0F");
            WriteFunctionCodeMap[3][0].DetailedText = GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE06");
            WriteFunctionCodeMap[3][1].DetailedText = GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE10");
        }

        private void AddNewFrameExecute()
        {
            // Also guards the command's CanExecute, in case Execute is called directly.
            if (this.Frames.Count == this._maxFrameCount)
            {
                return;
            }

            this._isDirty = true;

            FunctionCodeFrame functionCodeFrame = this.CreateFunctionCodeFrame();
            this.Frames.Add(functionCodeFrame);

            // A null property name makes UpdateFields compute the limits and enabled state for the
            // new frame from its current read code.
            this.UpdateFields(functionCodeFrame, null);
            this.UpdateWriteBoundary(functionCodeFrame, null);
            this.ValidateFrame(functionCodeFrame);

            // The handler is attached after the first update and validation, so those initial
            // assignments are not treated as user edits.
            functionCodeFrame.PropertyChanged += this.OnFunctionCodeFramePropertyChanged;
            this.RefreshCommands();
        }

        private void ArrangeFrames(FunctionCodeFrame frameChanged)
        {
            // A frame without a start address, read code or range cannot overlap anything, so the
            // list is left as it is.
            if (string.IsNullOrEmpty(frameChanged.StartAddress) || frameChanged.ReadFunctionCode == null
                || !frameChanged.Range.HasValue)
            {
                return;
            }

            // Offsets below the addressing base, including the -1 returned for unparsable
            // addresses, are not arranged.
            int min = (int)this.AddressingMode;
            int frameStartOffset = this.GetAddressOffsetIfValid(frameChanged);
            if (frameStartOffset < min)
            {
                return;
            }

            // Get the endoffset of the frame
            int frameEndOffset = frameStartOffset + frameChanged.Range.Value - 1;
            // The changed frame always keeps its place, and other frames with an equal read code
            // give way. For example, if the changed frame starts at 10 with range 5 (offsets 10 to
            // 14), a frame at 5 with range 20 (5 to 24) is replaced by one at 5 with range 5 and
            // one at 15 with range 10.
            var newFrames = new List<FunctionCodeFrame>();
            foreach (FunctionCodeFrame frame in this.Frames)
            {
                // Frames with another read code live in a different address space and never
                // conflict, so they are kept untouched.
                if (ReferenceEquals(frame, frameChanged) || !frameChanged.ReadFunctionCode.Equals(frame.ReadFunctionCode))
                {
                    newFrames.Add(frame);
                    continue;
                }

                int offset = this.GetAddressOffsetIfValid(frame);
                if (!frame.Range.HasValue || offset < min)
                {
                    newFrames.Add(frame);
                    continue;
                }

                int startOffset = offset;
                int endOffset = startOffset + frame.Range.Value - 1;
                // Disjoint frames are kept. Ranges are inclusive, so a frame ending at 9 does not
                // touch one starting at 10.
                if (endOffset < frameStartOffset || frameEndOffset < startOffset)
                {
                    newFrames.Add(frame);
                    continue;
                }

                // A frame that lies wholly inside the changed frame is dropped.
                if (frameStartOffset <= startOffset && frameEndOffset >= endOffset)
                {
                    continue;
                }

                // The part before the changed frame survives with range frameStartOffset -
                // startOffset. The address takes the changed frame's prefix, which is the same
                // prefix because the read codes are equal.
                if (startOffset < frameStartOffset)
                {
                    int range = frameStartOffset - startOffset;
                    FunctionCodeFrame beforeFrame = this.CreateFunctionCodeFrame(
                        frame, 
                        this.GetAddress(frameChanged, startOffset), 
                        range);
                    newFrames.Add(beforeFrame);
                }

                // If the old frame does not extend past the changed frame there is no tail to
                // keep.
                if (endOffset <= frameEndOffset)
                {
                    continue;
                }

                // The tail starts just after the changed frame and runs to the old end, for
                // example 15 to 24, which gives range 10.
                int offsetStart = frameEndOffset + 1;
                int postRange = endOffset - offsetStart + 1;
                FunctionCodeFrame afterFrame = this.CreateFunctionCodeFrame(frame, this.GetAddress(frameChanged, offsetStart), postRange);
                newFrames.Add(afterFrame);
            }

            this.Frames.Clear();
            // Sorted by read code and then by offset; frames without a valid offset get
            // int.MaxValue and go last in their existing order, since OrderBy is stable.
            foreach (FunctionCodeFrame frame in newFrames.OrderBy(f => this.GetFrameOrderIndex(f)))
            {
                this.Frames.Add(frame);
            }

            this._isDirty = true;

            // Keeps the edited frame selected after the list is rebuilt.
            this.SelectedFrame = frameChanged;
            this.RefreshCommands();
        }

        private void CancelInteraction()
        {
            // Resetting to null first makes the false assignment a change even if false was set
            // before, so the view is notified each time.
            this.DialogResult = null;
            this.DialogResult = false;
        }

        /// <summary>
        /// Builds a piece of a split frame with the source's codes and boundaries.
        /// </summary>
        private FunctionCodeFrame CreateFunctionCodeFrame(FunctionCodeFrame source, string address, int range)
        {
            FunctionCodeFrame functionCodeFrame = this.CreateFunctionCodeFrame();
            functionCodeFrame.StartAddress = address;
            functionCodeFrame.Range = range;
            functionCodeFrame.ReadBoundary = source.ReadBoundary;
            functionCodeFrame.ReadFunctionCode = source.ReadFunctionCode;
            functionCodeFrame.WriteFunctionCode = source.WriteFunctionCode;
            functionCodeFrame.WriteBoundary = source.WriteBoundary;

            // With ResetFields false, UpdateFields only sets limits and enabled state, and leaves
            // the boundaries and codes copied from the source in place.
            functionCodeFrame.ResetFields = false;
            this.UpdateFields(functionCodeFrame, null);
            this.UpdateWriteBoundary(functionCodeFrame, null);

            functionCodeFrame.PropertyChanged += this.OnFunctionCodeFramePropertyChanged;
            this.ValidateFrame(functionCodeFrame);
            return functionCodeFrame;
        }

        /// <summary>
        /// Reads one stored list entry into a frame. A negative stored integer, which UpdateValue
        /// writes for an unset value, comes back as null through GetIntValue.
        /// </summary>
        private FunctionCodeFrame CreateFunctionCodeFrame(IPropertyCollectionValue structProperty)
        {
            FunctionCodeFrame functionCodeFrame = this.CreateFunctionCodeFrame();
            // Stops UpdateFields from overwriting the stored boundaries and codes with defaults.
            functionCodeFrame.ResetFields = false;

            IProperty writeFunctionCodeProperty = null;
            foreach (IProperty property in structProperty.Children)
            {
                switch (property.Name)
                {
                    case "StartAddress":
                        functionCodeFrame.StartAddress = (property.Value as DomainStringValue)?.Value;
                        break;
                    case "Range":
                        functionCodeFrame.Range = this.GetIntValue(property);
                        break;
                    case "ReadBoundary":
                        functionCodeFrame.ReadBoundary = (property.Value as DomainIntValue)?.Value;
                        break;
                    case "ReadFunctionCode":
                        functionCodeFrame.ReadFunctionCode = this.GetReadFunctionCodeValue(property);
                        break;
                    case "WriteFunctionCode":
                        // The write code is held back here because it can only be resolved after
                        // UpdateFields has set SupportedWriteFunctionCodes for the frame's read
                        // code.
                        writeFunctionCodeProperty = property;
                        break;
                    case "WriteBoundary":
                        functionCodeFrame.WriteBoundary = this.GetIntValue(property);
                        break;
                    default:
                        break;
                }
            }

            this.UpdateFields(functionCodeFrame, null);

            if (writeFunctionCodeProperty != null)
            {
                functionCodeFrame.WriteFunctionCode = this.GetWriteFunctionCodeValue(
                    writeFunctionCodeProperty, 
                    functionCodeFrame);
            }

            this.UpdateWriteBoundary(functionCodeFrame, null);
            this.ValidateFrame(functionCodeFrame);
            return functionCodeFrame;
        }

        private void DeleteFramesExecute()
        {
            FunctionCodeFrame functionCodeFrame = this.SelectedFrame;
            // The last remaining frame cannot be deleted, matching the command's CanExecute.
            if (this.Frames.Count < 2 || functionCodeFrame == null)
            {
                return;
            }

            // Detached first so the removed frame no longer reaches the view model.
            functionCodeFrame.PropertyChanged -= this.OnFunctionCodeFramePropertyChanged;

            int index = this.Frames.IndexOf(functionCodeFrame);
            if (index < 0)
            {
                return;
            }

            this.Frames.RemoveAt(index);

            // Selects the frame that moved into the removed slot, or the new last frame when the
            // last one was removed. For example, deleting index 2 of three frames selects index 1.
            if (index < this.Frames.Count)
            {
                this.SelectedFrame = this.Frames[index];
            }
            else
            {
                this.SelectedFrame = this.Frames[Math.Max(0, index - 1)];
            }

            this._isDirty = true;
            this.RefreshCommands();
        }

        private string GetAddress(FunctionCodeFrame frame, int offset)
        {
            // Prefix of the frame's read code plus the padded offset, for example "%MW" and 10
            // give "%MW00010" and "4" and 10 give "400010". The frame must have a read code.
            return frame.ReadFunctionCode.AddressRepresentation + PadAddress(offset);
        }

        private AddressingMode GetAddressMode()
        {
            // The configured base is read only in IEC mode and is clamped to 0 or 1, so 5 becomes
            // 1 and -3 becomes 0; a missing or non-integer value, or non-IEC mode, gives OneBased.
            if (this._isIecMode && this.PropertyObject.Properties["Addressing Mode;AddressBase"] is int)
            {
               return (AddressingMode)Math.Max(Math.Min(1, (int)this.PropertyObject.Properties["Addressing Mode;AddressBase"]), 0);
            }

            return AddressingMode.OneBased;
        }

        private int GetAddressOffsetIfValid(FunctionCodeFrame functionCodeFrame)
        {
            // An offset is reported only for frames with a read code and a range; otherwise -1,
            // which every caller treats as invalid.
            if (functionCodeFrame.ReadFunctionCode == null || functionCodeFrame.Range == null)
            {
                return -1;
            }

            return GetAddressPart(functionCodeFrame.StartAddress);
        }

        private int GetFrameOrderIndex(FunctionCodeFrame frame)
        {
            // Sort key for ArrangeFrames. The read code value is put in front of the padded
            // offset, so all frames of one code sort together.
            int startOffset = this.GetAddressOffsetIfValid(frame);
            if (startOffset < (int)this.AddressingMode)
            {
                return int.MaxValue;
            }

            // For example Value 1 and offset 10 give "1" + "00010", which is 100010, and that
            // sorts after every frame with Value 0.
            return int.Parse(
                frame.ReadFunctionCode.Value + PadAddress(startOffset), 
                CultureInfo.InvariantCulture);
        }

        private int? GetIntValue(IProperty property)
        {
            // Negative stored values mean "unset" in the stored form, so they map back to null.
            int? value = (property.Value as DomainIntValue)?.Value;
            if (value.HasValue && value.Value < 0)
            {
                value = null;
            }

            return value;
        }

        private FunctionCodeValue GetReadFunctionCodeValue(IProperty property)
        {
            int? selected = (property.Value as DomainEnumValue)?.Value;
            if (!selected.HasValue)
            {
                return null;
            }

            // The stored enum value is used as a list index, so ReadFunctionCodes must already be
            // set for the current mode.
            return this.ReadFunctionCodes[selected.Value];
        }

        private FunctionCodeValue GetWriteFunctionCodeValue(IProperty property, FunctionCodeFrame functionCodeFrame)
        {
            int? selected = (property.Value as DomainEnumValue)?.Value;
            if (!selected.HasValue || functionCodeFrame.SupportedWriteFunctionCodes == null)
            {
                return null;
            }

            // Only the stored value modulo 2 is used, so 3 selects entry 1; an index beyond the
            // supported list yields null.
            return selected.Value % 2 >= functionCodeFrame.SupportedWriteFunctionCodes.Count
                       ? null
                       : functionCodeFrame.SupportedWriteFunctionCodes[selected.Value % 2];
        }

        private void Initialize()
        {
            // A missing or non-boolean value means non-IEC mode.
            this._isIecMode = (this.PropertyObject.Properties["Addressing Mode;IecAddress"] as bool?) ?? false;
            // Must come after the IEC flag is read, because GetAddressMode depends on it.
            this.AddressingMode = this.GetAddressMode();
            // Must be set before InitializeItems, which indexes this list when reading stored read
            // codes.
            this.ReadFunctionCodes = this._isIecMode ? IecFunctionCodes : NonIecReadFunctionCodes;

            UpdateLocalization();
            this.InitializeItems();

            this.ErrorMessage = null;
            // Cleared last, so the changes raised while frames were being built do not mark the
            // dialog dirty or trigger arrangement.
            this._initializing = false;
        }

        private void InitializeCommands()
        {
            // The predicates are re-evaluated only when RefreshCommands or the SelectedFrame
            // setter raises CanExecuteChanged.
            this.AddNewFrame = new DelegateCommand(this.AddNewFrameExecute, () => this.Frames.Count < this._maxFrameCount);
            this.DeleteFrame = new DelegateCommand(
                this.DeleteFramesExecute, 
                () => this.SelectedFrame != null && this.Frames.Count > 1);
            this.OkCommand = new DelegateCommand<object>(this.OkInteraction);
            this.CancelCommand = new DelegateCommand(this.CancelInteraction);
            // Initialization is run from the view's load event rather than from the constructor.
            this.LoadCommand = new DelegateCommand(this.ViewLoaded);
        }

        private void InitializeItems()
        {
            // Rebuilt from the stored value on every load.
            this.Frames.Clear();
            var structProperty = this.Property?.Value as DomainListValue;
            if (structProperty == null)
            {
                return;
            }

            foreach (IPropertyCollectionValue child in structProperty.Contents)
            {
                // Entries without children cannot be read into a frame and are skipped.
                if (child.Children == null)
                {
                    continue;
                }

                FunctionCodeFrame functionCodeFrame = this.CreateFunctionCodeFrame(child);
                this.Frames.Add(functionCodeFrame);

                functionCodeFrame.PropertyChanged += this.OnFunctionCodeFramePropertyChanged;
            }

            // Notifies bindings of the selection after the list has been rebuilt, even though the
            // selection field itself is not changed here.
            this.OnPropertyChanged("SelectedFrame");
        }

        private bool IsStartAddressValid(string startAddress)
        {
            // Only the numeric tail is checked; the prefix is not compared with the read code's
            // representation.
            return GetAddressPart(startAddress) >= 0;
        }

        private bool IsValueInRange(int? range, int min, int max)
        {
            if (!range.HasValue)
            {
                return false;
            }

            // Both bounds are inclusive; a null value is always out of range.
            return !(range.Value < min) && !(range.Value > max);
        }

        private void OkInteraction(object obj)
        {
            // Every frame is validated and its errors are shown; nothing is written while any
            // frame is invalid.
            if (!this.ValidateAll())
            {
                return;
            }

            // Unchanged dialogs close without touching the property or the undo stack.
            if (this._isDirty)
            {
                this.UpdateValue();
            }

            // Resetting to null first makes the true assignment a change even if true was set
            // before.
            this.DialogResult = null;
            this.DialogResult = true;
        }

        private void OnFunctionCodeFramePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this._initializing)
            {
                return;
            }

            // Only FunctionCodeFrame instances subscribe to this handler, so the cast holds.
            var frame = (FunctionCodeFrame)sender;
            // While a frame suspends validation and arrangement, its intermediate edits are
            // ignored entirely.
            if (frame.SuspendValidationAndArrange)
            {
                return;
            }

            this._isDirty = true;
            this.UpdateFields(frame, e.PropertyName);
            this.UpdateWriteBoundary(frame, e.PropertyName);

            // A change of the suspension flag that reaches this point means the flag has just been
            // cleared, so the finished frame is arranged against the others.
            if (e.PropertyName == "SuspendValidationAndArrange")
            {
                this.ArrangeFrames(frame);
            }

            this.ValidateFrame(frame);
        }

        /// <summary>
        /// Called after any change to Frames or the selection, because both commands' availability
        /// depends on them.
        /// </summary>
        private void RefreshCommands()
        {
            (this.AddNewFrame as DelegateCommand)?.RaiseCanExecuteChanged();
            (this.DeleteFrame as DelegateCommand)?.RaiseCanExecuteChanged();
        }

        private void UpdateFields(FunctionCodeFrame functionCodeFrame, string propertyName)
        {
            // Nested calls caused by the property assignments below return at once.
            if (this._updatingFields)
            {
                return;
            }

            try
            {
                this._updatingFields = true;

                // ResetFields is a one-shot request: it is read and cleared on every call.
                bool resetFields = functionCodeFrame.ResetFields;
                functionCodeFrame.ResetFields = false;

                // Limits are recomputed on a direct call (null name) or when a reset was
                // requested; ordinary edits to other fields leave them alone.
                if (propertyName == null || resetFields)
                {
                    // A missing read code gives -1, which disables the read fields and falls into
                    // the default case, leaving the other fields as they were.
                    int readFunctionCode = functionCodeFrame.ReadFunctionCode?.Value ?? -1;

                    functionCodeFrame.IsReadFieldsEnabled = readFunctionCode >= 0;

                    // In IEC mode read code 1 is handled like non-IEC code 3, so the IEC table
                    // maps onto cases 0 and 3. For example IEC code 1 gives index 3, boundary
                    // limits 125 and 100, and write codes from key 3.
                    int index = this._isIecMode ? (readFunctionCode == 1 ? 3 : readFunctionCode) : readFunctionCode;
                    switch (index)
                    {
                        case 0:
                            functionCodeFrame.IsWriteFieldsEnabled = true;
                            // Index 0 is reached only when the read code is 0, so readFunctionCode
                            // and index are the same key here.
                            functionCodeFrame.SupportedWriteFunctionCodes = WriteFunctionCodeMap[readFunctionCode];

                            functionCodeFrame.ReadBoundaryMin = 1;
                            functionCodeFrame.ReadBoundaryMax = 2000;
                            functionCodeFrame.WriteBoundaryMin = 1;
                            functionCodeFrame.WriteBoundaryMax = 800;

                            if (resetFields)
                            {
                                // A reset sets both boundaries to their maximums and picks the
                                // last supported write code, which is the entry with Value 1.
                                functionCodeFrame.ReadBoundary = 2000;
                                functionCodeFrame.WriteBoundary = 800;
                                functionCodeFrame.WriteFunctionCode =
                                    functionCodeFrame.SupportedWriteFunctionCodes.LastOrDefault();
                            }

                            break;
                        case 1:
                            // Read-only codes: the write fields are disabled, and a reset clears
                            // the write boundary and write code.
                            functionCodeFrame.IsWriteFieldsEnabled = false;

                            functionCodeFrame.ReadBoundaryMin = 1;
                            functionCodeFrame.ReadBoundaryMax = 2000;

                            if (resetFields)
                            {
                                functionCodeFrame.ReadBoundary = 2000;
                                functionCodeFrame.WriteBoundary = null;
                                functionCodeFrame.WriteFunctionCode = null;
                            }

                            break;
                        case 2:
                            functionCodeFrame.IsWriteFieldsEnabled = false;

                            functionCodeFrame.ReadBoundaryMin = 1;
                            functionCodeFrame.ReadBoundaryMax = 125;

                            if (resetFields)
                            {
                                functionCodeFrame.ReadBoundary = 125;
                                functionCodeFrame.WriteBoundary = null;
                                functionCodeFrame.WriteFunctionCode = null;
                            }

                            break;
                        case 3:
                            functionCodeFrame.IsWriteFieldsEnabled = true;
                            functionCodeFrame.SupportedWriteFunctionCodes = WriteFunctionCodeMap[index];

                            functionCodeFrame.ReadBoundaryMin = 1;
                            functionCodeFrame.ReadBoundaryMax = 125;
                            functionCodeFrame.WriteBoundaryMin = 1;
                            functionCodeFrame.WriteBoundaryMax = 100;

                            if (resetFields)
                            {
                                functionCodeFrame.ReadBoundary = 125;
                                functionCodeFrame.WriteBoundary = 100;
                                functionCodeFrame.WriteFunctionCode =
                                    functionCodeFrame.SupportedWriteFunctionCodes.LastOrDefault();
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
            finally
            {
                this._updatingFields = false;
            }
        }

        private void UpdateUndoStack(object oldValue, DomainListValue newValue)
        {
            if (this.UndoGroup != null)
            {
                // When the focus manager supplies its own undo callback it takes precedence, and
                // no command is pushed here.
                if (this.FocusManager?.UpdateUndoStack != null)
                {
                    // The old value was captured before the list was changed; the new value is
                    // converted the same way for the undo data.
                    this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property.GetFullName(), oldValue, UndoRedoHelper.GetValueData(newValue));
                    return;
                }

                var cmd = new CommonUpdatePropertyCommand(this.GraphicObject, this.Property, this.Property.GetFullName(), oldValue, UndoRedoHelper.GetValueData(newValue), this.FocusManager);
                this.UndoGroup.Push(cmd, false, false);
            }
        }

        private void UpdateValue()
        {
            // Assumes the property holds a list value.
            var structProperty = (DomainListValue)this.Property.Value;
            // Captured before any change so the undo entry can restore the previous list.
            object oldValue = UndoRedoHelper.GetValueData(structProperty);

            // Surplus stored entries are removed from the end, so entry i always corresponds to
            // Frames[i].
            while (structProperty.Count > this.Frames.Count)
            {
                structProperty.RemoveAt(structProperty.Count - 1);
            }

            // The first remaining entry is the template for any entries that must be added, so the
            // list must still hold at least one entry here.
            IPropertyCollectionValue clone = structProperty[0];
            for (int i = 0; i < this.Frames.Count; ++i)
            {
                FunctionCodeFrame frame = this.Frames[i];
                IPropertyCollectionValue child;
                if (i < structProperty.Count)
                {
                    child = structProperty[i];
                }
                else
                {
                    child = (IPropertyCollectionValue)clone.Clone();
                    structProperty.Add(child);
                }
                
                // Every field is overwritten from the frame, so cloned entries carry nothing over
                // from the template except their structure.
                this.UpdateValue(frame, child);
            }

            this.UpdateUndoStack(oldValue, structProperty);
        }

        private void UpdateValue(FunctionCodeFrame functionCodeFrame, IPropertyCollectionValue value)
        {
            foreach (IProperty property in value.Children)
            {
                string name = property.Name;
                switch (name)
                {
                    case "StartAddress":
                        property.Value = new DomainStringValue(functionCodeFrame.StartAddress);
                        break;
                    case "Range":
                        // Null numbers are stored as -1, which GetIntValue turns back into null on
                        // load.
                        property.Value = new DomainIntValue(functionCodeFrame.Range ?? -1);
                        break;
                    case "ReadFunctionCode":
                        // The enum value is cloned and only its Value is changed, so the rest of
                        // the existing enum value is kept; -1 stores a missing code.
                        var readFunctionCodeValue = (DomainEnumValue)property.Value.Clone();
                        readFunctionCodeValue.Value = functionCodeFrame.ReadFunctionCode?.Value ?? -1;
                        property.Value = readFunctionCodeValue;
                        break;
                    case "ReadBoundary":
                        property.Value = new DomainIntValue(functionCodeFrame.ReadBoundary ?? -1);
                        break;
                    case "WriteFunctionCode":
                        var enumValue = (DomainEnumValue)property.Value.Clone();
                        enumValue.Value = functionCodeFrame.WriteFunctionCode?.Value ?? -1;
                        property.Value = enumValue;
                        break;
                    case "WriteBoundary":
                        property.Value = new DomainIntValue(functionCodeFrame.WriteBoundary ?? -1);
                        break;
                    default:
                        break;
                }
            }
        }

        private void UpdateWriteBoundary(FunctionCodeFrame functionCodeFrame, string propertyName)
        {
            FunctionCodeFrame frame = functionCodeFrame;
            bool isWriteBoundaryEnabled = false;
            if (functionCodeFrame.IsWriteFieldsEnabled)
            {
                int? value = functionCodeFrame.WriteFunctionCode?.Value;
                // Only write code Value 1, the second entry of each write list, has an editable
                // write boundary.
                isWriteBoundaryEnabled = value == 1;
            }

            frame.IsWriteBoundaryEnabled = isWriteBoundaryEnabled;
            // Frames without write fields keep their write boundary as it is.
            if (!functionCodeFrame.IsWriteFieldsEnabled)
            {
                return;
            }
            
            if (!functionCodeFrame.IsWriteBoundaryEnabled)
            {
                // With a fixed boundary the value is forced to 1.
                functionCodeFrame.WriteBoundary = 1;
            }
            else if (propertyName == "WriteFunctionCode")
            {
                // Switching to a write code with an editable boundary starts it at the maximum,
                // for example 800 or 100; other edits leave the user's value.
                functionCodeFrame.WriteBoundary = functionCodeFrame.WriteBoundaryMax;
            }
        }

        private bool ValidateAll()
        {
            bool invalid = false;
            foreach (FunctionCodeFrame functionCodeFrame in this.Frames)
            {
                // Not short-circuited: every frame is validated so all of their errors are shown
                // at once.
                if (!this.ValidateFrame(functionCodeFrame))
                {
                    invalid = true;
                }
            }
            
            // The common message is shown when any frame is invalid or the list is empty.
            var errorMessage = invalid || this.Frames.Count == 0 ? GetLocalizedValue("PI_MB_FC_ERROR_COMMON") : null;
            // Too many frames makes the dialog invalid and adds the limit message to any common
            // message.
            if (this.Frames.Count > this._maxFrameCount)
            {
                invalid = true;

                // This message comes from the project resource assembly, not the property
                // inspector one, and is formatted with the frame limit.
                string maxFrameCountErrMessage = WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(
                    Bellero.Infrastructure.Constants.Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_STRUCT_LIST", null, null);

                if (!string.IsNullOrEmpty(maxFrameCountErrMessage))
                {
                    if (errorMessage == null)
                    {
                        errorMessage = string.Format(
                            CultureInfo.CurrentCulture,
                            maxFrameCountErrMessage,
                            this._maxFrameCount);
                    }
                    else
                    {
                        errorMessage = errorMessage + Environment.NewLine +
                            string.Format(
                                CultureInfo.CurrentCulture,
                                maxFrameCountErrMessage,
                                this._maxFrameCount);
                    }
                }
            }

            // A null message clears any earlier error display.
            this.ErrorMessage = errorMessage;
            return !invalid;
        }

        private bool ValidateFrame(FunctionCodeFrame functionCodeFrame)
        {
            // Errors are rebuilt from scratch on each validation, so fixed fields lose their
            // marks.
            functionCodeFrame.ClearError();

            if (!this.IsStartAddressValid(functionCodeFrame.StartAddress))
            {
                functionCodeFrame.SetError("StartAddress", GetLocalizedValue("PI_MB_FC_ERROR_START_ADDRESS"));
            }

            if (!this.IsValueInRange(functionCodeFrame.Range, 1, RangeMax))
            {
                functionCodeFrame.SetError("Range", GetLocalizedValue("PI_MB_FC_ERROR_RANGE"));
            }

            if (functionCodeFrame.ReadFunctionCode == null)
            {
                functionCodeFrame.SetError("ReadFunctionCode", GetLocalizedValue("PI_MB_FC_ERROR_READ_FUNCTION_CODE"));
            }
            
            // The boundary limits come from UpdateFields, so that must run before a frame is
            // validated.
            if (!this.IsValueInRange(
                functionCodeFrame.ReadBoundary, 
                functionCodeFrame.ReadBoundaryMin, 
                functionCodeFrame.ReadBoundaryMax))
            {
                functionCodeFrame.SetError("ReadBoundary", GetLocalizedValue("PI_MB_FC_ERROR_READ_BOUNDARY"));
            }

            // Write fields are checked only when the read code allows writing.
            if (functionCodeFrame.IsWriteFieldsEnabled)
            {
                if (functionCodeFrame.WriteFunctionCode == null)
                {
                    functionCodeFrame.SetError(
                        "WriteFunctionCode", 
                        GetLocalizedValue("PI_MB_FC_ERROR_WRITE_FUNCTION_CODE"));
                }

                if (!this.IsValueInRange(
                    functionCodeFrame.WriteBoundary, 
                    functionCodeFrame.WriteBoundaryMin, 
                    functionCodeFrame.WriteBoundaryMax))
                {
                    functionCodeFrame.SetError("WriteBoundary", GetLocalizedValue("PI_MB_FC_ERROR_WRITE_BOUNDARY"));
                }
            }

            return !functionCodeFrame.HasErrors;
        }

        private void ViewLoaded()
        {
            this.Initialize();
            // Cleared after loading so that only changes the user makes afterwards lead to a
            // write-back on OK.
            this._isDirty = false;
        }

        #endregion
    }
}
