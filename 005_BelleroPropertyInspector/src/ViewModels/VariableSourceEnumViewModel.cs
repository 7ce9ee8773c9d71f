/*
 * Backs a combo box that picks a variable's source: for a property named "Source" the choices are
 * "Internal" plus the driver equipment, for any other property they are the logging groups. The
 * constructor resolves services and stores the property and variable before filling Items and the
 * initial selection, because that step reads all of them. Selecting an item either stores the
 * plain "Internal" string or builds a nested dictionary describing a Driver or DataLogging
 * binding, creates it through the binding service and assigns it to Data. The Data setter records
 * undo, pushes the value to the graphic object and raises a modification event. For "Source"
 * properties the available source names are published once through the event aggregator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
	public sealed class VariableSourceEnumViewModel : AbstractPropertyViewModel
	{
		/// <summary>
		/// Item name that stands for an internal source; it is stored as a plain string rather than
		/// as a binding.
		/// </summary>
		private const string INTERNAL = "Internal";
		private readonly ILoggingService loggingService;
		private readonly IVariableService variableService;
		private IBindingService _bindingService;
		private IEventAggregator _eventAggregator;
		/// <summary>
		/// Written directly in CreateDriverSourceBindingProperties, bypassing SetProperty and its
		/// change notification.
		/// </summary>
		private BindingSourceKeyValuePair comboBoxSelectedItem;
		private IDriverService driverService;
		private List<BindingSourceKeyValuePair> items;
		private IProperty property;
		private IVariable variable;

		public VariableSourceEnumViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject propertyObj,
			IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
			IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) : base(property,
			undoGroup, propertyObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer,
			unityContainer)
		{
			loggingService = unityContainer.Resolve<ILoggingService>();
			_eventAggregator = unityContainer.Resolve<IEventAggregator>();

			_bindingService = targetService?.BindingService;
			ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);
			this.property = property;
			// Null when the edited object is not a variable; SetDriverInitialPropertyValue reads
			// its FolderId without a null check.
			variable = propertyObj as IVariable;
			variableService = unityContainer.Resolve<IVariableService>();
			driverService = unityContainer.Resolve<IDriverService>();
			SetInitialPropertyValue();
		}

		public BindingSourceKeyValuePair ComboBoxSelectedItem
		{
			get => comboBoxSelectedItem;
			set { SetProperty(ref comboBoxSelectedItem, value); }
		}

		public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

		public override object Data
		{
			get => (Property.Value as IValueContainer)?.Data;

			set
			{
				if (Equals(Data, value)) return;

				IPropertyValue newPropertyValue = null;
				// A binding from the selection handlers is stored as is; any other value is
				// converted to the property's type.
				if (value is IBinding)
					newPropertyValue = value as IBinding;
				else
					//Create new property value
					newPropertyValue = PropertyHelper.GetPropertyValue(value, Type);

				//Get old property value to compare for undo/redo
				var oldPropertyValue = Property.Value;

				IsValueChangedFromPropertyInspector = true;

				// Undo is recorded through the focus manager's callback when present, otherwise as
				// a command on the undo group, and not at all when both are missing.
				if (FocusManager?.UpdateUndoStack != null)
					FocusManager.UpdateUndoStack(GraphicObject, Property.GetFullName(), oldPropertyValue,
						newPropertyValue);
				else if (UndoGroup != null)
				{
					var commonUpdatePropertyCommand = new CommonUpdatePropertyCommand(GraphicObject, Property,
						Property.GetFullName(), oldPropertyValue.GetValueData(), newPropertyValue.GetValueData(),
						FocusManager);
					UndoGroup.Push(commonUpdatePropertyCommand);
				}

				UpdatePropertyAndValue();

				GraphicObject?.SetPropertyValue(Property, newPropertyValue);

				IsChecked = false;

				OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
			}
		}

		public List<BindingSourceKeyValuePair> Items
		{
			get => items;
			set { SetProperty(ref items, value); }
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			ComboBoxSelectionChangedCommand = null;
			OnPropertyChanged(nameof(ComboBoxSelectionChangedCommand));
			items = null;
		}

		public override IEnumerable GetErrors(string propertyName)
		{
			// Errors are requested under the property's full name but reported for
			// ComboBoxSelectedItem, the member the combo box binds to.
			if (propertyName == nameof(ComboBoxSelectedItem))
				return (TargetObject as INotifyDataErrorInfo)?.GetErrors(Property.GetFullName());
			return null;
		}

		protected override void HandleErrorChanged(DataErrorsChangedEventArgs e)
        {
            if (Property?.GetFullName() == e.PropertyName)
            {
                // Maps the target object's error change for this property back to the combo box
                // binding so its validation display refreshes.
                OnPropertyChanged(nameof(ComboBoxSelectedItem));
            }
        }

		protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(sender, e);

			// Re-selects the item whose Name equals the current Data; when nothing matches, the
			// selection becomes null.
			ComboBoxSelectedItem = Items?.FirstOrDefault(i => i.Name.Equals(Data));
			OnPropertyChanged(() => Data);
		}

		private void ComboBoxSelectionChanged(object args)
		{
			var selectedItem = args as BindingSourceKeyValuePair;
			// Choosing the item that already equals Data does nothing, which also stops the Data
			// setter's notifications from triggering a second write.
			if (string.Equals(selectedItem?.Name, Data?.ToString()))
				return;


            // For a "Source" property a null selection changes nothing, and choosing the
            // variable's current Source is ignored.
            if (property.Name == "Source")
            {
                if (selectedItem != null)
                {
                    if (variable != null && variable.Source != null && variable.Source.Equals(selectedItem.Name))
                        return;
                    
                    if (selectedItem.Name == INTERNAL)
                    {
                        Data = selectedItem.Name;
                        return;
                    }
                    
                    CreateDriverSourceBindingProperties(selectedItem);
                }
            }
            else
            {
                // The logging path reads the ComboBoxSelectedItem property rather than the command
                // argument.
                CreateLoggingSourceBindingProperties();
            }
			
			
		}

		private void CreateDriverSourceBindingProperties(BindingSourceKeyValuePair selectedItem)
		{
			if (comboBoxSelectedItem == null || selectedItem == null)
				return;

			// The current selection is replaced only when both name and id differ from the chosen
			// item.
			if (selectedItem.Name != comboBoxSelectedItem.Name && selectedItem.Id != comboBoxSelectedItem.Id)
				comboBoxSelectedItem = selectedItem;

			var bindingName = comboBoxSelectedItem.Name;
			// Id -1 marks a placeholder entry added by the initial setup for a stored name that
			// matched no equipment or log group; the "[undefined]" marker is removed before it is
			// used as a binding name.
			if (comboBoxSelectedItem.Id == -1 &&
				Regex.IsMatch(ComboBoxSelectedItem.Name, "[undefined]", RegexOptions.IgnoreCase))
			{
				bindingName = ComboBoxSelectedItem.Name.Replace("[undefined]", string.Empty);
			}

			var equipment = driverService?.GetEquipmentBasedOnName(bindingName);
			// The driver id comes from the equipment's parent driver; when the name finds no
			// equipment, or its parent is not a driver, the item's own id is used instead.
			var driverId = (equipment?.Parent as IDriver)?.ID ?? comboBoxSelectedItem?.Id;

			var param = new Dictionary<string, object>();

			// Nested descriptor passed to CreateAndSync: the outer level names the binding type
			// and mode, the inner "Source" level carries the name, the item id as expression and
			// the driver id.
			var source = new Dictionary<string, object>
			{
				{ "Type", "Binding" },
				{ "BindingType", "Driver" },
				{
					"Source", new Dictionary<string, object>
					{
						{ "Name", bindingName },
						{ "Expression", comboBoxSelectedItem?.Id },
						{ "DriverId", driverId }
					}
				},
				{ "Mode", String.Empty }
			};

			param.Add("Source", source);
			var binding = _bindingService.CreateAndSync("Driver", param);
			Data = binding;
		}

		private void CreateLoggingSourceBindingProperties()
		{
			// Nothing is created without a selection or when the selected name already equals
			// Data.
			if (ComboBoxSelectedItem == null || string.Equals(ComboBoxSelectedItem?.Name, Data?.ToString()))
				return;

			var bindingName = ComboBoxSelectedItem.Name;

			if (comboBoxSelectedItem.Id == -1 &&
				Regex.IsMatch(ComboBoxSelectedItem.Name, "[undefined]", RegexOptions.IgnoreCase))
			{
				bindingName = ComboBoxSelectedItem.Name.Replace("[undefined]", string.Empty);
			}

			var param = new Dictionary<string, object>();
			// Same descriptor layout as the driver binding, but with the logging group name as
			// both Name and Property.
			var source = new Dictionary<string, object>
			{
				{ "Type", "Binding" },
				{ "BindingType", "DataLogging" },
				{
					"Source", new Dictionary<string, object>
					{
						{ "Name", bindingName },
						{ "Expression", comboBoxSelectedItem.Id },
						{ "Property", bindingName }
					}
				},
				{ "Mode", String.Empty }
			};

			param.Add("Source", source);
			var binding = _bindingService.CreateAndSync("DataLogging", param);
			Data = binding;
		}

		private void SetDriverInitialPropertyValue()
		{
			// Variables in a symbol folder are offered the full equipment list; every other
			// variable, including one whose folder is not found, gets the list without Tia
			// equipment.
			var isVariableFolderSymbol =  variableService.FindFolderById(variable.FolderId)?.IsSymbolFolder;

			IEnumerable<IEquipment> equipments;
			if (isVariableFolderSymbol == true) equipments = driverService.EquipmentList;
			else equipments = driverService.GetEquipmentsWithoutTia();


			//set empty internal
			items.Add(new BindingSourceKeyValuePair() { Id = 0, Name = INTERNAL });

			foreach (var equipment in equipments)
			{
				if (equipment is IEquipment _equipment)
				{
					items.Add(new BindingSourceKeyValuePair() { Id = _equipment.ID, Name = _equipment.Name });
				}
			}

			if (!string.IsNullOrEmpty(Data?.ToString()))
			{
				var equipment = driverService.GetEquipmentBasedOnName(Data.ToString());
				if (equipment != null)
				{
					ComboBoxSelectedItem =
						items.FirstOrDefault(x => x.Id == equipment.ID && x.Name == equipment.Name);
				}
				else
				{
					// For a stored name such as "Press1" with no matching equipment, an item with
					// Id -1 is inserted at index 0 and selected; a stored "Internal" gets no
					// placeholder, so First selects the existing "Internal" item.
					if (Data.ToString() != INTERNAL)
						Items.Insert(0, new BindingSourceKeyValuePair() { Id = -1, Name = Data.ToString() });
					ComboBoxSelectedItem = Items.First();
				}
			}

			// When the stored value matches no item name, the property value is cleared.
			if (items.All(x => x.Name != Data?.ToString()))
				Property.Value = null;
		}

		private void SetInitialPropertyValue()
		{
			Items = new List<BindingSourceKeyValuePair>();
			// The driver path publishes the variable name, the current source and all item names,
			// then returns before the logging-group setup below.
			if (property.Name == "Source")
			{
				SetDriverInitialPropertyValue();
				
				var variableSourceUpdatedDetails = new VariableSourceUpdatedDetails
				{
					TargetVariable = variable?.FullName,
					SourceSelected = Data?.ToString(),
					Sources = Items.Select(x => x.Name).ToList()
				};
				_eventAggregator?.GetEvent<VariableSourcesUpdated>()?.Publish(variableSourceUpdatedDetails);
				
				return;
			}
			
			// Logging groups get no "Internal" entry; otherwise the selection and placeholder
			// rules match the driver path.
			foreach (var logGroup in loggingService.GetLoggingGroups())
			{
				items.Add(new BindingSourceKeyValuePair() { Id = logGroup.Id, Name = logGroup.Name });
			}

			if (!string.IsNullOrEmpty(Data?.ToString()))
			{
				var logGroup = loggingService.FindLoggingGroupByName(Data.ToString());
				if (logGroup != null)
				{
					ComboBoxSelectedItem = items.FirstOrDefault(x => x.Id == logGroup.Id && x.Name == logGroup.Name);
				}
				else
				{
					Items.Insert(0, new BindingSourceKeyValuePair() { Id = -1, Name = Data.ToString() });
					ComboBoxSelectedItem = Items.First();
				}
			}

			if (items.All(x => x.Name != Data?.ToString()))
				Property.Value = null;
		}
	}
}
