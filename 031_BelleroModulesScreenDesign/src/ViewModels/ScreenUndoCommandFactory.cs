/*
 * Chooses which undo command will record a property edit or a list change on one screen.
 * SetValueCommandAsync tries three kinds of command in order: a resource-value command, then a
 * command specific to the property type or object subtype, then the generic property-change
 * command. The specific branch may first rewrite the old values in the patch parameters, so undo
 * restores composite color or gradient values. ChangeCountCommand and RemoveAtCommand choose
 * between trend-channel, N-state-lamp and generic list commands from the first object's subtype
 * and the list property name. The screen id and store are fixed at construction and passed to the
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Bellero.Shared;
using Bellero.Shared.Extensions;


using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	internal class ScreenUndoCommandFactory
	{
		private readonly Guid _screenUniqueId;
		private readonly IServiceClientFactory _serviceClientFactory;
		private readonly StoreInfo _store;
		/// <summary>
		/// Subtype names and property names or types that are matched against the incoming edit to
		/// pick a command.
		/// </summary>
		private const string NumericDisplay = "NumericDisplay";
		private const string NStateLamp = "N-StateLamp";
		private const string IngredientViewer = "IngredientViewer";
		private const string DisplayType = "DisplayType";
		private const string GradientStops = "ColorStop";
		private const string ColorIndexEnabled = "ColorIndexEnabled";
		private const string SlideContentDisplay = "SlideContentDisplay";

		public ScreenUndoCommandFactory(Guid screenUniqueId, IServiceClientFactory serviceClientFactory, StoreInfo store)
		{
			_screenUniqueId = screenUniqueId;
			_serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
			_store = store ?? throw new ArgumentNullException(nameof(store));
		}

		public Task<UndoCommand> SetValueCommandAsync(ApplyPatchParams setValueParams)
		{
			// An edit with no objects gives a null command rather than a command, so callers must
			// handle null.
			if (setValueParams.Objects.Count == 0)
			{
				return Task.FromResult<UndoCommand>(null);
			}

			// Resource values take precedence: a color set through a resource goes to the resource
			// command, never to the color command below.
			UndoCommand undoCommand = TryCreateResourceValueCommand(setValueParams);
			if (undoCommand == null)
			{
				undoCommand = GetSpecificObjectUndoCommand(setValueParams);
			}

			undoCommand ??= new ScreenElementPropertyChangeCommand(setValueParams, _screenUniqueId);
			return Task.FromResult(undoCommand);
		}

		private UndoCommand TryCreateResourceValueCommand(ApplyPatchParams setValueParams)
		{
			// A ResourceValue on either side is enough, so switching from a literal value to a
			// resource, or back, is handled here.
			if (!setValueParams.UndoRedoValueSet.NewValues.Any(v => v is ResourceValue) &&
				!setValueParams.UndoRedoValueSet.OldValues.Any(v => v is ResourceValue))
			{
				return null;
			}

			return new ResourceValueChangeCommand(
				setValueParams,
				_screenUniqueId,
				new MultiResourceValueChangeCommandManager(GetResourceProviderService()));
		}

		private UndoCommand GetSpecificObjectUndoCommand(ApplyPatchParams setValueParams)
		{
			// The first object alone decides the command type, so a selection with mixed subtypes
			// is classified by that object's value, property type and subtype.
			PropertyObject propertyObject = setValueParams.Objects[0];
			// DisplayType is matched by property name before any value check, and this is the only
			// command here that also receives the store.
			if (setValueParams.PropertyFullName == DisplayType)
			{
				return new ChangeLayoutTypeCommand(setValueParams, _screenUniqueId) { StoreInfo = _store };
			}

			// The new value is looked up by the first object's unique id.
			object newValue = setValueParams.GetValue(propertyObject.UniqueId);

			if (newValue is ColorValue)
			{
				string colorIndexPropertyFullName = PrepareSetColorValueParams(setValueParams);
				return new ColorValueChangeCommand(setValueParams, _screenUniqueId, colorIndexPropertyFullName);
			}

			if (newValue is RadialGradientCenterPositionValue radialGradientCenterPositionValue)
			{
				PrepareSetRadialGradientCenterPositionValueParams(setValueParams, radialGradientCenterPositionValue);
				return new RadialGradientCenterPositionChangeCommand(setValueParams, _screenUniqueId);
			}

			// Null when the first object lacks the property, in which case none of the type checks
			// match and the subtype switch decides.
			string currentPropertyType = propertyObject.GetProperty(setValueParams.PropertyFullName)?.Type;
			if (currentPropertyType == "FontAttribute")
			{
				return new FontAttributeResetCommand(setValueParams, _screenUniqueId);
			}

			if (currentPropertyType == GradientStops)
			{
				return new GradientStopsResetCommand(setValueParams, _screenUniqueId);
			}

			if (currentPropertyType == "AlarmMode")
			{
				return new AlarmModeResetCommand(setValueParams, _screenUniqueId);
			}

			// Subtypes or properties that are not matched give null, and SetValueCommandAsync then
			// falls back to the generic property-change command.
			return propertyObject.SubType switch
			{
				NStateLamp => GetNSateLampDependentPropertyCommand(setValueParams),
				NumericDisplay => GetNumericDependentPropertyCommand(setValueParams),
				IngredientViewer => GetIngredientViewerPropertyCommand(setValueParams),
				SlideContentDisplay => GetSlideContentDisplayDependentPropertyCommand(setValueParams),
				_ => null
			};
		}

		/// <summary>
		/// For one object, returns the path of the ColorIndexEnabled sibling, which is the parent's
		/// full name with ColorIndexEnabled appended. It also returns a ColorValue that pairs the
		/// property's current value with that flag, and the flag reads false when it is absent. A
		/// missing property or a property without a parent throws InvalidOperation.
		/// </summary>
		internal static (string colorIndexPropertyFullName, ColorValue currentValue) GetColorIndexPropertyWithColorValue(
			PropertyObject propertyObject, string propertyFullName)
		{
			if (propertyObject == null)
			{
				throw new ArgumentNullException(nameof(propertyObject));
			}

			if (propertyFullName == null)
			{
				throw new ArgumentNullException(nameof(propertyFullName));
			}

			string colorIndexEnabledProperty = propertyObject.GetProperty(propertyFullName)?.Parent?.FullName
				.AppendPropertyName(ColorIndexEnabled) ?? throw Exceptions.InvalidOperation($"{propertyFullName} must have  parent property");

			bool isColorIndexEnabled = propertyObject.GetValueOrDefault(colorIndexEnabledProperty, false);

			return (
				colorIndexEnabledProperty,
				new ColorValue
				{
					Value = propertyObject.GetProperty(propertyFullName).GetValue(),
					IsColorIdUsed = isColorIndexEnabled
				});
		}

		/// <summary>
		/// Replaces each object's old value with a ColorValue holding the current color and its
		/// ColorIndexEnabled flag, so undo restores both. Objects without the property keep their
		/// old value. The method returns the flag path from the last object that has the property,
		/// or null when none has it.
		/// </summary>
		private static string PrepareSetColorValueParams(ApplyPatchParams setValueParams)
		{
			string colorIndexEnabledPropertyFullName = null;
			foreach (PropertyObject propertyObject in setValueParams.Objects)
			{
				if (propertyObject == null)
				{
					throw new ArgumentException(nameof(propertyObject));
				}

				if (propertyObject.GetProperty(setValueParams.PropertyFullName) is { } property)
				{
					// A property without a parent has no sibling flag, so the whole preparation
					// stops with an exception.
					colorIndexEnabledPropertyFullName = property.Parent?.FullName.AppendPropertyName(ColorIndexEnabled) ??
														throw Exceptions.InvalidOperation(
															$"{setValueParams.PropertyFullName} must have  parent property");

					bool isColorIndexEnabled = propertyObject.GetValueOrDefault(
						colorIndexEnabledPropertyFullName, false);

					setValueParams.UndoRedoValueSet.OldValues.SetValue(
						propertyObject.UniqueId,
						new ColorValue
						{
							Value = property.GetValue(),
							IsColorIdUsed = isColorIndexEnabled
						});
				}
			}

			return colorIndexEnabledPropertyFullName;
		}

		/// <summary>
		/// Replaces each object's old value with the current center value plus the current value of
		/// every extra property named in the new value, with 0 for any that are absent. For
		/// example, if the new value carries two extra keys, each object's old value gets its own
		/// current values for those same two keys.
		/// </summary>
		private static void PrepareSetRadialGradientCenterPositionValueParams(
			ApplyPatchParams setValueParams,
			RadialGradientCenterPositionValue newValue)
		{
			foreach (PropertyObject propertyObject in setValueParams.Objects)
			{
				RadialGradientCenterPositionValue oldValue = new()
				{
					Value = propertyObject.GetValueOrDefault(setValueParams.PropertyFullName, 0)
				};

				foreach (string propertyName in newValue.AdditionalValues.Keys)
				{
					oldValue.AdditionalValues.Add(propertyName, propertyObject.GetValueOrDefault(propertyName, 0));
				}

				setValueParams.UndoRedoValueSet.OldValues.SetValue(propertyObject.UniqueId, oldValue);
			}
		}

		/// <summary>
		/// The four N-state-lamp properties share one command, and any other property gives null.
		/// </summary>
		private UndoCommand GetNSateLampDependentPropertyCommand(ApplyPatchParams setValueParams)
		{
			return setValueParams.PropertyFullName switch
			{
				"VariableType" => new NStateLampChangeCommand(setValueParams, _screenUniqueId),
				"WordStateType" => new NStateLampChangeCommand(setValueParams, _screenUniqueId),
				"BitStateType" => new NStateLampChangeCommand(setValueParams, _screenUniqueId),
				"NumberOfStates" => new NStateLampChangeCommand(setValueParams, _screenUniqueId),
				_ => null
			};
		}

		/// <summary>
		/// The four numeric-display properties share one command, and any other property gives
		/// null.
		/// </summary>
		private UndoCommand GetNumericDependentPropertyCommand(ApplyPatchParams setValueParams)
		{
			return setValueParams.PropertyFullName switch
			{
				"CurrentValue" => new NumericDisplayChangeCommand(setValueParams, _screenUniqueId),
				"InputMin" => new NumericDisplayChangeCommand(setValueParams, _screenUniqueId),
				"InputMax" => new NumericDisplayChangeCommand(setValueParams, _screenUniqueId),
				"Format" => new NumericDisplayChangeCommand(setValueParams, _screenUniqueId),
				_ => null
			};
		}

		/// <summary>
		/// Only a change to NumberOfContent gets a dedicated command.
		/// </summary>
		private UndoCommand GetSlideContentDisplayDependentPropertyCommand(ApplyPatchParams setValueParams)
		{
			if (setValueParams.PropertyFullName == "NumberOfContent")
			{
				return new SlideContentDisplayCommand(setValueParams, _screenUniqueId);
			}

			return null;
		}

		/// <summary>
		/// Only the three listed flags get the column command, and other properties give null.
		/// </summary>
		private UndoCommand GetIngredientViewerPropertyCommand(ApplyPatchParams setValueParams)
		{
			var propertiesList = new List<string> { "ShowComparedValue", "ShowComparedResult", "ShowMinMaxValue" };
			return propertiesList.Contains(setValueParams.PropertyFullName)
				? new IngredientViewerColumnCommand(setValueParams, _screenUniqueId)
				: null;
		}

		/// <summary>
		/// Uses the first object to pick the command for a change in list item count. Channels
		/// lists on trend objects get the trend command, and every other list gets the generic list
		/// command. Both receive the list's start index.
		/// </summary>
		public UndoCommand ChangeCountCommand([NotNull] ApplyListCountPatchParams args)
		{
			if (args == null)
			{
				throw new ArgumentNullException(nameof(args));
			}

			PropertyObject propertyObject = args.Objects[0];
			string listPropertyFullName = args.PropertyFullName;

			var listProperty = propertyObject.GetProperty(listPropertyFullName).Cast<IListProperty>();

			return !IsTrendChannelProperty(args.Objects[0], listPropertyFullName)
				? new ScreenElementListChangeCommand(_screenUniqueId, args, listProperty.ListStartIndex)
				: new TrendGraphChannelCommand(_screenUniqueId, args, listProperty.ListStartIndex);
		}

		/// <summary>
		/// Checks for trend channels first, then for N-state-lamp States, and otherwise uses the
		/// generic list command. Each command gets the list path and the list's start index.
		/// </summary>
		public UndoCommand RemoveAtCommand([NotNull] RemoveListItemPatchParams args)
		{
			if (args == null)
			{
				throw new ArgumentNullException(nameof(args));
			}

			PropertyObject propertyObject = args.Objects[0];
			string listPropertyFullName = args.PropertyFullName;

			// As in the count change, this casts the property itself to the list type.
			var listProperty = propertyObject.GetProperty(listPropertyFullName).Cast<IListProperty>();

			return IsTrendChannelProperty(propertyObject, listPropertyFullName)
				? new TrendGraphChannelCommand(args, _screenUniqueId, listPropertyFullName, 1, true, listProperty.ListStartIndex)
				: IsNStateLampStatesProperty(propertyObject, listPropertyFullName)
					? new NStateStatesChangeCommand(args, _screenUniqueId, listPropertyFullName, 1, true, listProperty.ListStartIndex)
					: new ScreenElementListChangeCommand(args, _screenUniqueId, listPropertyFullName, 1, true, listProperty.ListStartIndex);
		}

		private static bool IsTrendChannelProperty(PropertyObject propertyObject, string listPropertyFullName)
		{
			// True only for the TrendGraph or BlockTrend subtypes when the list path is exactly
			// Channels.
			return propertyObject.SubType is "TrendGraph" or "BlockTrend" && listPropertyFullName == "Channels";
		}

		private static bool IsNStateLampStatesProperty(PropertyObject propertyObject, string listPropertyFullName)
		{
			// True only for the N-state-lamp subtype when the list path is exactly States.
			return propertyObject.SubType is NStateLamp && listPropertyFullName == "States";
		}

		/// <summary>
		/// A provider for this factory's store is resolved anew each time a resource command is
		/// built.
		/// </summary>
		private IResourceProviderService GetResourceProviderService()
		{
			return _serviceClientFactory.GetInstance<IResourceProviderFactory>().GetProvider(_store);
		}
	}
}
