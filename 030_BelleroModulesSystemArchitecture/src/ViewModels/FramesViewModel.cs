/*
 * Holds the state of a dialog that edits a list of function-code frames for one equipment. When
 * the view loads, Initialize reads the equipment's IEC flag and address base, picks the read
 * function-code table, and builds one FunctionCodeFrame from each struct in the list property.
 * Each frame's edits go through OnFunctionCodeFramePropertyChanged. That handler recomputes
 * enabled fields and boundary limits (UpdateFields, then UpdateWriteBoundary), rearranges
 * overlapping frames once suspension is lifted, and revalidates. On OK, if anything changed, every
 * frame is validated and converted into FrameValue items on a FramesDialogResult. Three flags are
 * shared across these paths: _initializing mutes frame handlers until loading finishes,
 * _updatingFields blocks re-entry, and _isDirty records any edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.SystemArchitecture.Enums;
using Prism.Commands;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
	/// <summary>
	/// View model for function code frame dialog
	/// </summary>
	public sealed class FramesViewModel : DialogViewModelBase
	{
		/// <summary>
		/// A range maximum value
		/// </summary>
		public static readonly int RangeMax = 65536; // 16 bits

		/// <summary>
		/// The add command's CanExecute and its execute guard enforce this limit, and ValidateAll
		/// reports an error if the list holds more frames than this.
		/// </summary>
		private const int MaxFrameCount = 20;

		/// <summary>
		/// These tables are static, so every dialog instance shares the same FunctionCodeValue
		/// objects.
		/// </summary>
		private static readonly IList<FunctionCodeValue> IecFunctionCodes;
		private static readonly IList<FunctionCodeValue> NonIecReadFunctionCodes;
		/// <summary>
		/// Keyed by a read code's Value. Only keys 0 and 3 exist, so only those read codes get
		/// write function codes.
		/// </summary>
		private static readonly IReadOnlyDictionary<int, IList<FunctionCodeValue>> WriteFunctionCodeMap;

		private AddressingMode _addressingMode = AddressingMode.Mmi;

		private string _errorMessage;

		/// <summary>
		/// Stays true until Initialize completes, so frames built during loading do not trigger the
		/// change handler.
		/// </summary>
		private bool _initializing = true;
		private bool _isDirty;
		private bool _isIecMode;

		private FunctionCodeFrame _selectedFrame;

		/// <summary>
		/// UpdateFields assigns frame properties, which raise PropertyChanged back into the
		/// handler, so this flag stops that nested call.
		/// </summary>
		private bool _updatingFields;
		private IListProperty _property;
		private PropertyObject _equipment;

		static FramesViewModel()
		{
			// AddressRepresentation is the prefix GetAddress puts in front of a padded offset when
			// a frame is split.
			IecFunctionCodes = new ReadOnlyCollection<FunctionCodeValue>(new[]
			{
				new FunctionCodeValue(0, "01") { AddressRepresentation = "%M", AddressFormat = "%Mi" },
				new FunctionCodeValue(1, "03") { AddressRepresentation = "%MW", AddressFormat = "%MWi" }
			});
			// Value order is not code order here: Value 2 is "04" and Value 3 is "03", and only
			// Values 0 and 3 have write codes.
			NonIecReadFunctionCodes = new ReadOnlyCollection<FunctionCodeValue>(new[]
			{
				new FunctionCodeValue(0, "01") { AddressRepresentation = "0", AddressFormat = "0" },
				new FunctionCodeValue(1, "02") { AddressRepresentation = "1", AddressFormat = "1" },
				new FunctionCodeValue(2, "04") { AddressRepresentation = "3", AddressFormat = "3" },
				new FunctionCodeValue(3, "03") { AddressRepresentation = "4", AddressFormat = "4" }
			});
			// Only the dictionary is read-only; its FunctionCodeValue items stay mutable, which
			// UpdateLocalization needs to rewrite DetailedText.
			WriteFunctionCodeMap = new ReadOnlyDictionary<int, IList<FunctionCodeValue>>(GetWriteFunctionCodeMap());
		}

		/// <summary>
		/// Creates an instance
		/// </summary>
		/// <param name="property">A list property containing information data</param>
		/// <param name="equipment">An equipment</param>
		public FramesViewModel([NotNull] IListProperty property, [NotNull] PropertyObject equipment)
		{
			_property = property ?? throw new ArgumentNullException(nameof(property));
			_equipment = equipment ?? throw new ArgumentNullException(nameof(equipment));

			Frames = new ObservableCollection<FunctionCodeFrame>();
			// DelegateCommand only re-queries these predicates on RaiseCanExecuteChanged, so every
			// change to the frame count is followed by RefreshCommands.
			AddNewFrame = new DelegateCommand(AddNewFrameExecute, () => Frames.Count < MaxFrameCount);
			// Requiring at least two frames means deleting can never empty the list.
			DeleteFrame = new DelegateCommand(DeleteFramesExecute, () => SelectedFrame != null && Frames.Count > 1);
			LoadCommand = new DelegateCommand(ViewLoaded);
		}

		/// <summary>
		/// Gets the dialog context
		/// </summary>
		public override DialogContext DialogContext { get; protected set; }

		/// <summary>
		/// Gets a command to add a new frame
		/// </summary>
		public ICommand AddNewFrame { get; }

		/// <summary>
		/// Gets the view loaded command
		/// </summary>
		public ICommand LoadCommand { get; }

		/// <summary>
		/// Gets a command to delete the selected frames
		/// </summary>
		public ICommand DeleteFrame { get; }

		/// <summary>
		/// Gets addressing mode used for the Start Address
		/// </summary>
		public AddressingMode AddressingMode
		{
			get => _addressingMode;
			private set => SetProperty(ref _addressingMode, value);
		}

		/// <summary>
		/// Gets the error message to display
		/// </summary>
		public string ErrorMessage
		{
			get => _errorMessage;
			private set => SetProperty(ref _errorMessage, value);
		}

		/// <summary>
		/// Gets frame collection
		/// </summary>
		public IList<FunctionCodeFrame> Frames { get; }

		/// <summary>
		/// Gets Read Function Code collection
		/// </summary>
		public IList<FunctionCodeValue> ReadFunctionCodes { get; private set; }

		/// <summary>
		/// Gets or sets the selected frame
		/// </summary>
		public FunctionCodeFrame SelectedFrame
		{
			get => _selectedFrame;
			set
			{
				// SetProperty returns true only when the selection actually changed, and delete
				// availability depends on the selection.
				if (SetProperty(ref _selectedFrame, value))
				{
					(DeleteFrame as DelegateCommand)?.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// Returns a localized value for the <paramref name="key"/>
		/// </summary>
		public static string GetLocalizedValue(string key)
		{
			return LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", key);
		}

		/// <summary>
		/// Creates a <see cref="FunctionCodeFrame"/>
		/// </summary>
		public FunctionCodeFrame CreateFunctionCodeFrame()
		{
			return new FunctionCodeFrame();
		}

		/// <summary>
		/// The localized texts are read once, when the type initializes; UpdateLocalization
		/// refreshes them later. In each list the Value 1 entry is the one UpdateWriteBoundary
		/// makes boundary-editable.
		/// </summary>
		private static Dictionary<int, IList<FunctionCodeValue>> GetWriteFunctionCodeMap()
		{
			return new Dictionary<int, IList<FunctionCodeValue>>
			{
				{
					0,
					new ReadOnlyCollection<FunctionCodeValue>(new[]
					{
						new FunctionCodeValue(0, "05",
							GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE05")),
						new FunctionCodeValue(1, "0F",
							GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE0F"))
					})
				},
				{
					3,
					new ReadOnlyCollection<FunctionCodeValue>(new[]
					{
						new FunctionCodeValue(0, "06",
							GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE06")),
						new FunctionCodeValue(1, "10",
							GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE10"))
					})
				}
			};
		}

		/// <summary>
		/// Indexes into keys 0 and 3, positions 0 and 1, which GetWriteFunctionCodeMap always
		/// creates. Because the objects are shared, the refresh affects every instance.
		/// </summary>
		private static void UpdateLocalization()
		{
			WriteFunctionCodeMap[0][0].DetailedText =
				GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE05");
			WriteFunctionCodeMap[0][1].DetailedText =
				GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE0F");
			WriteFunctionCodeMap[3][0].DetailedText =
				GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE06");
			WriteFunctionCodeMap[3][1].DetailedText =
				GetLocalizedValue("IDS_EQ_MB_FC_WRITEFUNCTIONCODE10");
		}

		private void AddNewFrameExecute()
		{
			// Repeats the CanExecute check for callers that invoke Execute directly.
			if (Frames.Count == MaxFrameCount)
			{
				return;
			}

			var frame = CreateFunctionCodeFrame();

			Frames.Add(frame);

			// A null property name makes UpdateFields apply limits and enabled flags
			// unconditionally; the frame's own ResetFields value decides whether defaults are
			// written.
			UpdateFields(frame, null);
			UpdateWriteBoundary(frame, null);
			ValidateFrame(frame);
			_isDirty = true;

			// Subscribing only after setup keeps the initial assignments from being treated as
			// user edits.
			frame.PropertyChanged += OnFunctionCodeFramePropertyChanged;
			RefreshCommands();

			SelectedFrame = frame;
		}

		/// <summary>
		/// Makes the changed frame take precedence: other frames with the same read code whose
		/// inclusive address range overlaps it are trimmed or dropped, and then the list is
		/// re-sorted. Example: changed 10..14 and existing 8..20 leaves the existing frame as 8..9
		/// (range 2) and 15..20 (range 6).
		/// </summary>
		private void ArrangeFrames(FunctionCodeFrame frameChanged)
		{
			if (string.IsNullOrEmpty(frameChanged.StartAddress) ||
				frameChanged.ReadFunctionCode == null || frameChanged.Range == null)
			{
				return;
			}

			// Offsets below the addressing mode's integer value count as invalid, including the -1
			// that GetAddressOffsetIfValid returns for incomplete frames.
			var lowestAddressOffset = (int)AddressingMode;
			var addressOffsetChanged = GetAddressOffsetIfValid(frameChanged);

			if (addressOffsetChanged < lowestAddressOffset)
			{
				return;
			}

			// The end is inclusive: start 10 with range 5 ends at 14.
			var endAddressOffsetChanged = addressOffsetChanged + frameChanged.Range.Value - 1;
			var frames = new List<FunctionCodeFrame>();

			foreach (var frame in Frames)
			{
				if (ReferenceEquals(frame, frameChanged) || !frameChanged.ReadFunctionCode.Equals(frame.ReadFunctionCode))
				{
					// Keep the same reference frame and frames with different function
					// code
					frames.Add(frame);

					continue;
				}

				var addressOffset = GetAddressOffsetIfValid(frame);

				if (frame.Range == null || addressOffset < lowestAddressOffset)
				{
					// Keep the fames with invalid data
					frames.Add(frame);

					continue;
				}

				var endAddressOffset = addressOffset + frame.Range.Value - 1;

				// The ranges are disjoint when one ends before the other starts. Touching ranges
				// such as 5..9 and 10..14 are kept unchanged.
				if (endAddressOffset < addressOffsetChanged || endAddressOffsetChanged < addressOffset)
				{
					frames.Add(frame);
				}
				else
				{
					// The overlapped frame itself is not added back; only the leftover pieces that
					// AddFrames builds take its place.
					AddFrames(frameChanged, addressOffsetChanged, addressOffset, endAddressOffsetChanged, endAddressOffset,
											frame, frames);
				}
			}

			// LINQ OrderBy is stable, so frames that share the int.MaxValue key keep their
			// relative order.
			Frames.Clear();

			foreach (var frame in
				frames.OrderBy(GetFrameOrderIndex))
			{
				Frames.Add(frame);
			}

			_isDirty = true;

			SelectedFrame = frameChanged;

			RefreshCommands();
		}

		private void AddFrames(FunctionCodeFrame frameChanged, int newStart, int start, int newEnd, int end,
										 FunctionCodeFrame frame, List<FunctionCodeFrame> frames)
		{
			// A frame lying entirely inside the changed range, e.g. 11..13 within 10..14,
			// disappears.
			if (newStart <= start && newEnd >= end)
			{
				// Totally absorbed
				return;
			}

			// Head piece: for existing 8..20 and changed 10..14, this gives start 8 and range 10 -
			// 8 = 2.
			if (start < newStart)
			{
				var range = newStart - start;
				// The changed frame's prefix is used, which matches because only frames with the
				// same read code reach here.
				var newFrame = CreateFunctionCodeFrame(frame, GetAddress(frameChanged, start), range);

				frames.Add(newFrame);
			}

			if (end > newEnd)
			{
				// Tail piece: for the same example, tailStart is 15 and range is 20 - 15 + 1 = 6.
				var tailStart = newEnd + 1;
				var range = end - tailStart + 1;
				var newFrame = CreateFunctionCodeFrame(frame, GetAddress(frameChanged, tailStart), range);

				frames.Add(newFrame);
			}
		}

		/// <summary>
		/// Copies the source's boundaries and codes into a new frame. ResetFields is set false so
		/// UpdateFields keeps the copied values instead of writing defaults.
		/// </summary>
		private FunctionCodeFrame CreateFunctionCodeFrame(FunctionCodeFrame source, string address, int range)
		{
			var frame = CreateFunctionCodeFrame();

			frame.StartAddress = address;
			frame.Range = range;
			frame.ReadBoundary = source.ReadBoundary;
			frame.ReadFunctionCode = source.ReadFunctionCode;
			frame.WriteFunctionCode = source.WriteFunctionCode;
			frame.WriteBoundary = source.WriteBoundary;
			frame.ResetFields = false;

			UpdateFields(frame, null);
			UpdateWriteBoundary(frame, null);

			frame.PropertyChanged += OnFunctionCodeFramePropertyChanged;

			ValidateFrame(frame);

			return frame;
		}

		/// <summary>
		/// Builds a frame from a stored struct. ResetFields is cleared first so the loaded values
		/// survive UpdateFields.
		/// </summary>
		private FunctionCodeFrame CreateFunctionCodeFrame(IStructProperty frameProperty)
		{
			var frame = CreateFunctionCodeFrame();

			frame.ResetFields = false;
			frame.StartAddress = frameProperty.GetValueOrDefault<string>("StartAddress", string.Empty);
			frame.Range = frameProperty.GetValueOrDefault<int>("Range");
			// Matches by Text against the current ReadFunctionCodes; with no match the code is
			// null and ValidateFrame flags it.
			frame.ReadFunctionCode = GetReadFunctionCodeValue(frameProperty);
			frame.ReadBoundary = frameProperty.GetValueOrDefault<int>("ReadBoundary");
			frame.WriteBoundary = frameProperty.GetValueOrDefault<int>("WriteBoundary");

			// Has to run before the write code is looked up, because it fills
			// SupportedWriteFunctionCodes, which GetWriteFunctionCodeValue searches.
			UpdateFields(frame, null);

			frame.WriteFunctionCode = GetWriteFunctionCodeValue(frame, frameProperty);

			UpdateWriteBoundary(frame, null);
			ValidateFrame(frame);

			return frame;
		}

		private void DeleteFramesExecute()
		{
			var oldFrame = SelectedFrame;

			if (Frames.Count < 2 || oldFrame == null)
			{
				return;
			}

			// Unsubscribes before removal so the removed frame no longer feeds the handler.
			oldFrame.PropertyChanged -= OnFunctionCodeFramePropertyChanged;

			var indexOfOldFrame = Frames.IndexOf(oldFrame);

			if (indexOfOldFrame < 0)
			{
				// negative indexes mean item was not found in the collection
				return;
			}

			Frames.RemoveAt(indexOfOldFrame);

			// Selects the item that moved into the freed slot, or the new last item. Example:
			// deleting index 2 of 3 leaves 2 items and selects index 1.
			SelectedFrame = indexOfOldFrame < Frames.Count
				? Frames[indexOfOldFrame]
				: Frames[Math.Max(0, indexOfOldFrame - 1)];

			_isDirty = true;

			RefreshCommands();
		}

		private static string GetAddress(FunctionCodeFrame frame, int offset)
		{
			return frame.ReadFunctionCode.AddressRepresentation + FramesHelper.PadAddress(offset);
		}

		/// <summary>
		/// Outside IEC mode the result is always Mmi. In IEC mode the stored address base is
		/// clamped to 0..1 before the cast, so 5 becomes 1 and -3 becomes 0.
		/// </summary>
		private AddressingMode GetAddressMode()
		{
			var result = AddressingMode.Mmi;

			if (_isIecMode)
			{
				if (_equipment.TryGetValue("Addressing.AddressBase", out int start))
				{
					result = (AddressingMode)Math.Max(Math.Min(1, start), 0);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns -1 when the read code or range is missing; otherwise returns the helper's parse
		/// of the start address, where a negative result means invalid.
		/// </summary>
		private static int GetAddressOffsetIfValid(FunctionCodeFrame functionCodeFrame)
		{
			if (functionCodeFrame.ReadFunctionCode == null || functionCodeFrame.Range == null)
			{
				return -1;
			}

			return FramesHelper.GetAddressPart(functionCodeFrame.StartAddress);
		}

		/// <summary>
		/// The sort key is the read code's Value digits followed by the padded offset, parsed as an
		/// int, so frames group by code and then by address. Invalid frames get int.MaxValue and
		/// sort last.
		/// </summary>
		private int GetFrameOrderIndex(FunctionCodeFrame frame)
		{
			var result = GetAddressOffsetIfValid(frame);

			return result >= (int)AddressingMode
				? int.Parse(frame.ReadFunctionCode.Value.ToString() + FramesHelper.PadAddress(result),
					CultureInfo.InvariantCulture)
				: int.MaxValue;
		}

		private FunctionCodeValue GetReadFunctionCodeValue(IStructProperty frameProperty)
		{
			var value = frameProperty.GetValueOrDefault<string>("ReadFunctionCode", "01");
			return ReadFunctionCodes.FirstOrDefault(fc => fc.Text == value);
		}

		/// <summary>
		/// Returns null when the read code supports no writes or the stored text is empty;
		/// otherwise matches by Text within the supported list.
		/// </summary>
		private static FunctionCodeValue GetWriteFunctionCodeValue(FunctionCodeFrame functionCodeFrame, IStructProperty frameProperty)
		{
			if (functionCodeFrame.SupportedWriteFunctionCodes == null)
			{
				return null;
			}

			var value = frameProperty.GetValueOrDefault<string>("WriteFunctionCode", string.Empty);

			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			return functionCodeFrame.SupportedWriteFunctionCodes.FirstOrDefault(fc => fc.Text == value);
		}

		/// <summary>
		/// Order matters here. The IEC flag must be read before the address mode, and
		/// ReadFunctionCodes must be set before InitializeItems, because building frames looks up
		/// read codes there. _initializing is cleared last.
		/// </summary>
		private void Initialize()
		{
			_isIecMode = _equipment.GetValueOrDefault<bool>("Addressing.IecAddress");
			AddressingMode = GetAddressMode();

			ReadFunctionCodes = _isIecMode ? IecFunctionCodes : NonIecReadFunctionCodes;

			UpdateLocalization();
			InitializeItems();

			ErrorMessage = null;
			_initializing = false;
		}

		private void InitializeItems()
		{
			Frames.Clear();

			// Entries that are not struct properties are skipped.
			foreach (var property in _property.OfType<IStructProperty>())
			{
				var frame = CreateFunctionCodeFrame(property);

				Frames.Add(frame);

				frame.PropertyChanged += OnFunctionCodeFramePropertyChanged;
			}

			// Raises the notification without assigning a selection.
			OnPropertyChanged(nameof(SelectedFrame));
		}

		private static bool IsStartAddressValid(string startAddress)
		{
			return FramesHelper.GetAddressPart(startAddress) >= 0;
		}

		/// <summary>
		/// A null value is out of range; both bounds are inclusive.
		/// </summary>
		private static bool IsValueInRange(int? range, int min, int max)
		{
			if (range == null)
			{
				return false;
			}

			return range.Value >= min && range.Value <= max;
		}

		public override bool OnClosing()
		{
			_property = null;
			_equipment = null;
			_selectedFrame = null;

			return base.OnClosing();
		}

		protected override System.Threading.Tasks.Task<bool> ExecuteOkAsync(object obj)
		{
			var result = new FramesDialogResult();

			// The result is assigned even when nothing changed; in that case it carries no frames.
			DialogContext = result;

			if (!_isDirty)
			{
				return System.Threading.Tasks.Task.FromResult(true);
			}

			// Returns false if any frame is invalid or the limit is exceeded, and ErrorMessage
			// then holds the reason.
			if (!ValidateAll())
			{
				return System.Threading.Tasks.Task.FromResult(false);
			}

			result.SetFrames(CreateFrameValueCollection());

			return System.Threading.Tasks.Task.FromResult(true);
		}

		private IList<FrameValue> CreateFrameValueCollection()
		{
			// Reads Range and ReadBoundary through .Value, relying on ValidateAll having passed.
			// When write fields are disabled, the write code becomes empty and the boundary 0.
			FrameValue ConvertToValue(FunctionCodeFrame frame)
			{
				return new FrameValue
				{
					StartAddress = frame.StartAddress,
					Range = frame.Range.Value,
					ReadFunctionCode = frame.ReadFunctionCode.Text,
					ReadBoundary = frame.ReadBoundary.Value,
					WriteFunctionCode = frame.IsWriteFieldsEnabled ? frame.WriteFunctionCode.Text : string.Empty,
					WriteBoundary = frame.IsWriteFieldsEnabled
						? frame.WriteBoundary.GetValueOrDefault()
						: 0
				};
			}

			return Frames.Select(ConvertToValue).ToList();
		}

		private void OnFunctionCodeFramePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_initializing)
			{
				return;
			}

			var frame = (FunctionCodeFrame)sender;

			// While a frame suspends validation, its edits are ignored completely.
			if (frame.SuspendValidationAndArrange)
			{
				return;
			}

			_isDirty = true;

			UpdateFields(frame, e.PropertyName);
			UpdateWriteBoundary(frame, e.PropertyName);

			// Reaching this point means suspension is now off, so a change to that flag is the
			// moment to rearrange, before revalidating.
			if (e.PropertyName == nameof(frame.SuspendValidationAndArrange))
			{
				ArrangeFrames(frame);
			}

			ValidateFrame(frame);
		}

		private void RefreshCommands()
		{
			(AddNewFrame as DelegateCommand)?.RaiseCanExecuteChanged();
			(DeleteFrame as DelegateCommand)?.RaiseCanExecuteChanged();
		}

		private void UpdateFields(FunctionCodeFrame functionCodeFrame, string propertyName)
		{
			if (_updatingFields)
			{
				return;
			}

			try
			{
				_updatingFields = true;

				// ResetFields is a one-shot request: it is read and cleared on every pass.
				var reset = functionCodeFrame.ResetFields;

				functionCodeFrame.ResetFields = false;

				// An ordinary property change without a reset request leaves limits and values
				// alone; a null name, used when creating a frame, always recomputes.
				if (propertyName != null && !reset)
				{
					return;
				}

				// With no read code this yields -1, which disables the read fields and matches no
				// case, so the write settings stay as they were.
				var functionCode = functionCodeFrame.ReadFunctionCode?.Value ?? -1;
				functionCodeFrame.IsReadFieldsEnabled = functionCode >= 0;
				var functionCodeMap = functionCode;

				if (_isIecMode)
				{
					const int functionCodeFifteen = 1;
					const int functionCodeSixteen = 3;

					// In IEC mode read Value 1 ("03") uses the Value 3 settings and write list.
					functionCodeMap = functionCode == functionCodeFifteen
						? functionCodeSixteen
						: functionCode;
				}

				switch (functionCodeMap)
				{
					case 0:
						UpdateFrameBasedOnZero(functionCodeFrame, functionCode, reset);
						break;
					case 1:
						UpdateFrameBasedOnOne(functionCodeFrame, reset);
						break;
					case 2:
						UpdateFrameBasedOnTwo(functionCodeFrame, reset);
						break;
					case 3:
						functionCodeFrame.IsWriteFieldsEnabled = true;
						UpdateFrameBasedOnThree(functionCodeFrame, functionCodeMap, reset);
						break;
				}
			}
			finally
			{
				_updatingFields = false;
			}
		}

		/// <summary>
		/// Write boundary limits are 1..800 and read limits 1..2000. On reset, both boundaries take
		/// their maxima and the write code becomes the last supported entry.
		/// </summary>
		private static void UpdateFrameBasedOnZero(FunctionCodeFrame functionCodeFrame, int functionCode, bool reset)
		{
			functionCodeFrame.IsWriteFieldsEnabled = true;
			functionCodeFrame.SupportedWriteFunctionCodes = WriteFunctionCodeMap[functionCode];
			functionCodeFrame.ReadBoundaryMin = 1;
			functionCodeFrame.ReadBoundaryMax = 2000;
			functionCodeFrame.WriteBoundaryMin = 1;
			functionCodeFrame.WriteBoundaryMax = 800;

			if (!reset)
			{
				return;
			}

			functionCodeFrame.ReadBoundary = 2000;
			functionCodeFrame.WriteBoundary = 800;
			functionCodeFrame.WriteFunctionCode = functionCodeFrame.SupportedWriteFunctionCodes.LastOrDefault();
		}

		/// <summary>
		/// A read-only code: write fields are disabled and, on reset, the write values are cleared.
		/// </summary>
		private static void UpdateFrameBasedOnOne(FunctionCodeFrame functionCodeFrame, bool reset)
		{
			functionCodeFrame.IsWriteFieldsEnabled = false;
			functionCodeFrame.ReadBoundaryMin = 1;
			functionCodeFrame.ReadBoundaryMax = 2000;

			if (!reset)
			{
				return;
			}

			functionCodeFrame.ReadBoundary = 2000;
			functionCodeFrame.WriteBoundary = null;
			functionCodeFrame.WriteFunctionCode = null;
		}

		private static void UpdateFrameBasedOnTwo(FunctionCodeFrame functionCodeFrame, bool reset)
		{
			functionCodeFrame.IsWriteFieldsEnabled = false;
			functionCodeFrame.ReadBoundaryMin = 1;
			functionCodeFrame.ReadBoundaryMax = 125;

			if (!reset)
			{
				return;
			}

			functionCodeFrame.ReadBoundary = 125;
			functionCodeFrame.WriteBoundary = null;
			functionCodeFrame.WriteFunctionCode = null;
		}

		/// <summary>
		/// Read limits are 1..125 and write limits 1..100; a reset picks the maxima and the last
		/// write code.
		/// </summary>
		private static void UpdateFrameBasedOnThree(FunctionCodeFrame functionCodeFrame, int functionCodeMap, bool reset)
		{
			functionCodeFrame.SupportedWriteFunctionCodes = WriteFunctionCodeMap[functionCodeMap];
			functionCodeFrame.ReadBoundaryMin = 1;
			functionCodeFrame.ReadBoundaryMax = 125;
			functionCodeFrame.WriteBoundaryMin = 1;
			functionCodeFrame.WriteBoundaryMax = 100;

			if (!reset)
			{
				return;
			}

			functionCodeFrame.ReadBoundary = 125;
			functionCodeFrame.WriteBoundary = 100;
			functionCodeFrame.WriteFunctionCode = functionCodeFrame.SupportedWriteFunctionCodes.LastOrDefault();
		}

		/// <summary>
		/// The write boundary is editable only when the write code's Value is 1. Any other write
		/// code forces it to 1. Switching to a Value 1 code jumps it to WriteBoundaryMax, e.g. 100
		/// for key 3.
		/// </summary>
		private static void UpdateWriteBoundary(FunctionCodeFrame functionCodeFrame, string propertyName)
		{
			functionCodeFrame.IsWriteBoundaryEnabled = functionCodeFrame.IsWriteFieldsEnabled &&
													   functionCodeFrame.WriteFunctionCode?.Value == 1;

			if (!functionCodeFrame.IsWriteFieldsEnabled)
			{
				return;
			}

			if (!functionCodeFrame.IsWriteBoundaryEnabled)
			{
				functionCodeFrame.WriteBoundary = 1;
			}
			else if (propertyName == nameof(functionCodeFrame.WriteFunctionCode))
			{
				functionCodeFrame.WriteBoundary = functionCodeFrame.WriteBoundaryMax;
			}
		}

		private bool ValidateAll()
		{
			var hasError = false;

			// Every frame is validated, without stopping early, so each frame shows its own
			// errors.
			foreach (var frame in Frames)
			{
				if (!ValidateFrame(frame))
				{
					hasError = true;
				}
			}

			string errorMessage = hasError || Frames.Count == 0 ? GetLocalizedValue("PI_MB_FC_ERROR_COMMON") : null;

			if (Frames.Count > MaxFrameCount)
			{
				hasError = true;

				// If the limit message is missing, the result still fails but no text is added.
				var extraErrorMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization",
					"APPLICATION_LIMIT_STRUCT_LIST");

				if (string.IsNullOrEmpty(extraErrorMessage) == false)
				{
					if (errorMessage == null)
					{
						errorMessage = string.Format(CultureInfo.CurrentCulture, extraErrorMessage, MaxFrameCount);
					}
					else
					{
						// When the common message is already set, the limit message is appended on
						// a new line.
						errorMessage += Environment.NewLine + string.Format(CultureInfo.CurrentCulture, extraErrorMessage, MaxFrameCount);
					}
				}
			}

			ErrorMessage = errorMessage;

			return !hasError;
		}

		private static bool ValidateFrame(FunctionCodeFrame functionCodeFrame)
		{
			// Clears errors first so fixed fields lose stale errors; each failed check then adds
			// its own field error.
			functionCodeFrame.ClearError();

			if (!IsStartAddressValid(functionCodeFrame.StartAddress))
			{
				functionCodeFrame.SetError(nameof(functionCodeFrame.StartAddress),
					GetLocalizedValue("PI_MB_FC_ERROR_START_ADDRESS"));
			}

			// Range must lie between 1 and RangeMax inclusive.
			if (!IsValueInRange(functionCodeFrame.Range, 1, RangeMax))
			{
				functionCodeFrame.SetError(nameof(functionCodeFrame.Range), GetLocalizedValue("PI_MB_FC_ERROR_RANGE"));
			}

			if (functionCodeFrame.ReadFunctionCode == null)
			{
				functionCodeFrame.SetError(nameof(functionCodeFrame.ReadFunctionCode),
					GetLocalizedValue("PI_MB_FC_ERROR_READ_FUNCTION_CODE"));
			}

			if (!IsValueInRange(functionCodeFrame.ReadBoundary, functionCodeFrame.ReadBoundaryMin,
				functionCodeFrame.ReadBoundaryMax))
			{
				functionCodeFrame.SetError(nameof(functionCodeFrame.ReadBoundary),
					GetLocalizedValue("PI_MB_FC_ERROR_READ_BOUNDARY"));
			}

			// Write code and write boundary are checked only when the read code allows writes.
			if (functionCodeFrame.IsWriteFieldsEnabled)
			{
				if (functionCodeFrame.WriteFunctionCode == null)
				{
					functionCodeFrame.SetError(nameof(functionCodeFrame.WriteFunctionCode),
						GetLocalizedValue("PI_MB_FC_ERROR_WRITE_FUNCTION_CODE"));
				}

				if (!IsValueInRange(functionCodeFrame.WriteBoundary, functionCodeFrame.WriteBoundaryMin,
					functionCodeFrame.WriteBoundaryMax))
				{
					functionCodeFrame.SetError(nameof(functionCodeFrame.WriteBoundary),
						GetLocalizedValue("PI_MB_FC_ERROR_WRITE_BOUNDARY"));
				}
			}

			return !functionCodeFrame.HasErrors;
		}

		private void ViewLoaded()
		{
			Initialize();

			// Loading does not count as an edit, so OK on an untouched dialog returns immediately.
			_isDirty = false;
		}
	}
}
