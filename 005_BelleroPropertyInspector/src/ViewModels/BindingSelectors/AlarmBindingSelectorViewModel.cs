/*
 * Backs a dialog that lets the user pick an alarm-related source for a binding. InitializeInternal
 * rebuilds AlarmGroupObjects as a tree: a root "Alarm" node carrying the alarm configuration
 * properties plus a read-only LogCount, one node per alarm group with BoolAlarm and LevelAlarm
 * containers, and an optional operation log node. Choosing a tree node refills
 * AlarmGroupProperties with that node's leaf properties, and choosing a property raises
 * SelectorPropertyChanged. PrepareUI splits an existing binding's element name on dots and walks
 * the tree with GetAlarmObject to preselect the node and property. CreateBindingSource passes the
 * final selection to the alarm service.
 */
using System;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
// using Bellero.DomainLayer.Behaviors.Actions.Interface;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Infrastructure;
// using Bellero.PropertyInspector.Behaviors;
using Bellero.PropertyInspector.Controls;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Unity;
using Bellero.SharedInterfaces.Defines;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.Infrastructure.Constants;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
	[CoverageExclude]
	public sealed class AlarmBindingSelectorViewModel : BaseBindingSelectorViewModel
	{
		#region Classes

		/// <summary>
		/// Wraps an IProperty for the property list; SelectProperty matches its Name against the
		/// property segment of a binding name.
		/// </summary>
		public class AlarmPropertyViewModel
		{
			public AlarmPropertyViewModel(IProperty prop)
			{
				Property = prop;
			}

			/// <summary>
			/// Gets the name.
			/// </summary>
			/// <value>The name.</value>
			public string Name => GraphicObjectBindingHelper.FullNameOf(Property);

			/// <summary>
			/// Gets the property.
			/// </summary>
			/// <value>The property.</value>
			public IProperty Property { get; private set; }
		}

		/// <summary>
		/// Placeholder property object for tree nodes without a domain model, such as the root
		/// "Alarm" node and the BoolAlarm/LevelAlarm containers. Add and Insert do nothing,
		/// SetPropertyValue returns true without storing anything, and GetSaveDictionary returns
		/// null.
		/// </summary>
		public class AlarmSelectorPropertyObject : IPropertyObject, IDisposable, IDictionarySerializer
		{
			private string _name;
			private bool disposed;
			private IPropertyCollection properties;

			/// <summary>
			/// Both accessors throw, so callers must not touch NameSupported on this type.
			/// </summary>
			public bool NameSupported
			{
				get { throw new NotSupportedException(); }
				set { throw new NotSupportedException(); }
			}

			public AlarmSelectorPropertyObject(string name)
			{
				Name = name;
				PropertyObjects = new ObservableCollection<IPropertyObject>();
			}

			public string BaseType { get; set; }

			/// <summary>
			/// Mirrors Type, so it stays null until Type is assigned.
			/// </summary>
			public string Identifier => Type;

			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}

			public IPropertyObject Parent { get; set; }

			public IPropertyCollection Properties
			{
				get { return properties; }
				set { properties = value; }
			}

			public ObservableCollection<IPropertyObject> PropertyObjects { get; set; }

			public object Script { get; }

			public string Theme { get; set; }

			public string Type { get; set; }

			public void Add(IPropertyObject model)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			public IDictionary<string, object> GetSaveDictionary()
			{
				return null;
			}

			public void Insert(int index, IPropertyObject model)
			{
			}

			public bool SetPropertyValue(IProperty property, IPropertyValue value)
			{
				return true;
			}

			/// <summary>
			/// Name is cleared only on explicit disposal; the flag is set either way, so later
			/// calls do nothing.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!disposed)
				{
					if (disposing)
					{
						Name = null;
					}
				}

				disposed = true;
			}
		}

		#endregion // Classes

		#region Members

		private readonly ILocalizationFactory _localizationFactory;
		private ITargetService _targetService;
		/// <summary>
		/// Current filter text, handed to every TargetObjectModel that InitializeAlarmGroupObjects
		/// creates.
		/// </summary>
		private string filter;
		/// <summary>
		/// Decides in SelectRespectiveProperty whether PrepareUI parses the existing binding or the
		/// first root node is selected.
		/// </summary>
		private bool isPrepareUIRequired;
		private IPropertyFactory propFactory;
		private TargetObjectModel selectedAlarmGroupObject;
		private AlarmPropertyViewModel selectedAlarmGroupProperty;
		private IBindablePropertyObject bindingTarget;

		#endregion // Members

		#region Properties

		/// <summary>
		/// Gets/sets filter string.
		/// </summary>
		public override string Filter
		{
			get { return filter; }

			// Any change of text rebuilds the whole tree through InitializeInternal; selections
			// are not reset here.
			set
			{
				if (filter != value)
				{
					filter = value;
					isPrepareUIRequired = false;

					InitializeInternal();

					isPrepareUIRequired = true;

					OnPropertyChanged("Filter");
				}
			}
		}

		/// <summary>
		/// Gets the elements.
		/// </summary>
		public ObservableCollection<TargetObjectModel> AlarmGroupObjects { get; set; } = new ObservableCollection<TargetObjectModel>();

		public ObservableCollection<AlarmPropertyViewModel> AlarmGroupProperties { get; } = new ObservableCollection<AlarmPropertyViewModel>();

		/// <summary>
		/// Gets/sets selected element.
		/// </summary>
		public TargetObjectModel SelectedAlarmGroupObject
		{
			get { return selectedAlarmGroupObject; }

			set
			{
				// SetProperty stores the value and reports a change; only then is the property
				// list rebuilt, which may auto-select its first entry.
				if (SetProperty(ref selectedAlarmGroupObject, value))
				{
					selectedAlarmGroupObject = value;
					InitializeAlarmGroupProperties();
					OnPropertyChanged("SelectedAlarmGroupObject");
				}
			}
		}

		/// <summary>
		/// Gets/sets selected property.
		/// </summary>
		public AlarmPropertyViewModel SelectedAlarmGroupProperty
		{
			get { return selectedAlarmGroupProperty; }

			set
			{
				// Listeners get the current node with the wrapped IProperty, or a null property
				// when the selection is cleared.
				if (SetProperty(ref selectedAlarmGroupProperty, value))
				{
					OnPropertyChanged(nameof(selectedAlarmGroupProperty));
					OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(SelectedAlarmGroupObject, SelectedAlarmGroupProperty?.Property));
				}
			}
		}

		protected override IntellisenseFilterType IntellisenseType
			=> IntellisenseFilterType.Alarm;

		#endregion // Properties

		#region Constructors

		/// <summary>
		/// Resolves the property factory used by CreateIntProperty, sets the localized title and
		/// marks the bind type as "Alarm".
		/// </summary>
		public AlarmBindingSelectorViewModel(
			ITargetService service,
			IFactoryAggregator factories,
			IPropertyMarkerContainer propertyMarkerContainer,
			IUnityContainer unityContainer,
			ILocalizationFactory localizationFactory)
			: base(
				  service,
				  factories,
				  propertyMarkerContainer,
				  unityContainer)
		{
			propFactory = unityContainer.Resolve<IPropertyFactory>();
			AlarmGroupObjects = new ObservableCollection<TargetObjectModel>();
			_localizationFactory = localizationFactory;
			DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.AlarmGroupSelectorTitle);
			SelectedBindType = "Alarm";

			// set target service
			_targetService = service;
		}

		#endregion // Constructors

		#region Methods

		/// <summary>
		/// Also run by the Filter setter, so the title and the captured binding target are
		/// refreshed on every rebuild.
		/// </summary>
		protected override void InitializeInternal()
		{
			DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.AlarmGroupSelectorTitle);
			bindingTarget = BindablePropertyObject;

			InitializeAlarmGroupObjects();
		}

		/// <summary>
		/// Called when [selector property changed].
		/// </summary>
		/// <param name="e">The <see cref="SelectorPropertyChangedEventArgs"/> instance containing the event data.</param>
		protected override void OnSelectorPropertyChanged(SelectorPropertyChangedEventArgs e)
		{
			base.OnSelectorPropertyChanged(e);
		}

		/// <summary>
		/// Selects the respective Property
		/// </summary>
		protected override void SelectRespectiveProperty()
		{
			// A target property named "Expression" skips parsing its binding; the first root node
			// is selected instead.
			if ((BindablePropertyObject as IProperty)?.Name == "Expression")
			{
				isPrepareUIRequired = false;
			}
			else
			{
				isPrepareUIRequired = true;
			}

			if (isPrepareUIRequired)
			{
				PrepareUI();
			}
			else
			{
				SelectedAlarmGroupObject = AlarmGroupObjects?.FirstOrDefault();
			}

			OnPropertiesChanged();
		}

		/// <summary>
		/// Builds an Int property with value 0 through the factory's dictionary form; without a
		/// factory it constructs a Property with an IntValue directly.
		/// </summary>
		private IProperty CreateIntProperty(string propertyName)
		{
			if (propFactory != null)
			{
				var data = new Dictionary<string, object>()
				{
					{ "Name", propertyName },
					{ "Type", "Int" },
					{ "Value", 0 }
				};

				return propFactory.GetProperty(data);
			}

			// Fallback if factory is not available.
			return new Property(propertyName)
			{
				Type = "Int",
				Value = new IntValue(),
				IsDefault = false
			};
		}

		/// <summary>
		/// Resolves a dotted path to a tree node. _items aliases the caller's list, so the RemoveAt
		/// below also shortens the caller's list. Example: items ["G1","Var1","Bool"] from the root
		/// level: "G1" matches a group node, it is removed, and two items remain, so the call
		/// recurses on that group. There the AlarmGroup branch joins "Var1.Bool" and searches the
		/// BoolAlarm and LevelAlarm children. Expects a non-empty collection.
		/// </summary>
		private TargetObjectModel GetAlarmObject(ObservableCollection<TargetObjectModel> alarmObjects, List<string> items)
		{
			TargetObjectModel result = null;
			var _items = items;
			// ChildObjects[0] and [1] are the BoolAlarm and LevelAlarm containers, in the order
			// InitializeAlarmGroupObjects adds them; alarm names there have the form
			// "variable.type".
			if (alarmObjects.First().Type == "AlarmGroup")
			{
				var allItems = string.Join(".", items);
				var boolAlarm = alarmObjects.First().ChildObjects[0].ChildObjects;
				var levelAlarm = alarmObjects.First().ChildObjects[1].ChildObjects;
				var alarms = new ObservableCollection<TargetObjectModel>();
				Bellero.Shared.Extensions.CollectionExtensions.AddRange(alarms, boolAlarm);
				Bellero.Shared.Extensions.CollectionExtensions.AddRange(alarms, levelAlarm);
				return alarms.FirstOrDefault(x => x.Name == allItems);
			}

			if (_items.Any())
			{
				var children = alarmObjects
									.Select(x => x.ChildObjects.FirstOrDefault(c => c.Name.Equals(_items.First())))
									.ToObservableCollection();
				if (children != null && children.Count > 0 && children[0] != null)
				{
					// An operation log node is returned before any item is removed, which keeps
					// the group name as items.First() for PrepareUI.
					if (children[0].Type.Equals(AlarmBindObjectType.OperationLog.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						return children[0];
					}

					_items.RemoveAt(0);
					// With one item or none left after removal, the group node itself is the
					// answer.
					if (_items.Count > 1)
					{
						result = GetAlarmObject(children, _items);
					}
					else
					{
						return children.First();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// fTargetGroupObject builds a named container node that receives the current filter. The
		/// root node gets an empty filter, and its visibility is derived from its children at the
		/// end.
		/// </summary>
		private void InitializeAlarmGroupObjects()
		{
			Func<string, AlarmSelectorPropertyObject> createAlarmSelectorPropertyObject = (aName) => new AlarmSelectorPropertyObject(aName);
			Func<PropertyCollection> createProperyCollection = () => new PropertyCollection();
			Func<string, string, TargetObjectModel> fTargetGroupObject = (aName, aFilter) =>
			{
				var alarmGroupObject = createAlarmSelectorPropertyObject(aName);
				return new TargetObjectModel(createAlarmSelectorPropertyObject(aName), alarmGroupObject.Name, aFilter);
			};

			AlarmGroupObjects.Clear();

			var alarmGroupObj = createAlarmSelectorPropertyObject("Alarm");
			alarmGroupObj.Properties = createProperyCollection();

			foreach (var c in _targetService.AlarmService.AllAlarmConfig.Properties)
			{
				alarmGroupObj.Properties.Add(c);
			}

			// LogCount is an Int Value that we bind to c# backend. It won't be persisted
			var logCount = CreateIntProperty("LogCount");
			logCount.Bindable = Bindable.ReadOnly;
			alarmGroupObj.Properties.Add(logCount);

			// Create root node on tree
			var alarmModel = new TargetObjectModel(alarmGroupObj, alarmGroupObj.Name, string.Empty)
			{
				BaseType = "Alarm",
				Type = AlarmBindObjectType.AlarmConfig.ToString()
			};

			AlarmGroupObjects.Add(alarmModel);

			// Let's create all alarmGroups
			foreach (var alarmGroup in TargetService.AlarmService.AlarmGroups)
			{
				var defaultTarg = fTargetGroupObject("BoolAlarm", filter);
				var userTarg = fTargetGroupObject("LevelAlarm", filter);

				foreach (var alarm in alarmGroup.Alarms)
				{
					// Alarms with an empty variable name or an undefined binding never appear in
					// the tree.
					if (alarm.VariableName != string.Empty && !AlarmRecordHelper.IsUndefinedBinding(alarm))
					{
						IPropertyObject po = alarm;
						// elementName is what GetAlarmObject matches on; displayString adds the
						// group name in front of it.
						var elementName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", AlarmRecordHelper.GetAlarmVariableName(alarm), alarm.AlarmType);
						var displayString = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", alarmGroup.Name, AlarmRecordHelper.GetAlarmVariableName(alarm), alarm.AlarmType);
						// Bool alarms go to the BoolAlarm container; every other alarm goes to
						// LevelAlarm.
						if (alarm is IBoolAlarm)
						{
							defaultTarg.ChildObjects.Add(new TargetObjectModel(po, elementName, filter) { BaseType = "Alarm", Type = AlarmBindObjectType.Alarm.ToString(), DisplayString = displayString });
						}
						else
						{
							userTarg.ChildObjects.Add(new TargetObjectModel(po, elementName, filter) { BaseType = "Alarm", Type = AlarmBindObjectType.Alarm.ToString(), DisplayString = displayString });
						}
					}
				}

				// Only with a filter are the containers' visibility and their children's
				// visibility reconciled.
				if (!string.IsNullOrEmpty(filter))
				{
					ResetAlarmVisibility(defaultTarg);
					ResetAlarmVisibility(userTarg);
				}

				// The group gets an empty filter when either container is visible, otherwise the
				// filter text; its Id is the group's ModelId, which CreateBindingSource forwards.
				var groupTarget = new TargetObjectModel(alarmGroup, alarmGroup.Name, (defaultTarg.VisibleOnTree || userTarg.VisibleOnTree) ? string.Empty : filter) { BaseType = "Alarm", Type = AlarmBindObjectType.AlarmGroup.ToString(), Id = alarmGroup.ModelId };
				groupTarget.ChildObjects.Add(defaultTarg);
				groupTarget.ChildObjects.Add(userTarg);

				alarmModel.ChildObjects.Add(groupTarget);
			}

			// Create target that lists the fixed alarms of alarm templates
			if (TargetService.AlarmService.OperationLogGroup != null)
			{
				var alarmLogGroup = new TargetObjectModel(TargetService.AlarmService.OperationLogGroup, TargetService.AlarmService.OperationLogGroup.Name, filter) { BaseType = "Alarm", Type = AlarmBindObjectType.OperationLog.ToString() };
				alarmModel.ChildObjects.Add(alarmLogGroup);
			}

			SetFilterVisibility(alarmModel);
		}

		/// <summary>
		/// Lists only leaf properties that pass CanShowProperty; a null selection yields an empty
		/// list.
		/// </summary>
		private void InitializeAlarmGroupProperties()
		{
			AlarmGroupProperties.Clear();
			PropertiesOf(SelectedAlarmGroupObject).Where(x => CanShowProperty(x)).ForEach(p => AlarmGroupProperties.Add(new AlarmPropertyViewModel(p)));

			if (IsDefaultSelectionEnabled)
			{
				SelectedAlarmGroupProperty = AlarmGroupProperties.FirstOrDefault();
			}
		}

		/// <summary>
		/// Raises notifications for every bound member after a selection pass, so the view picks up
		/// changes made through the fields.
		/// </summary>
		private void OnPropertiesChanged()
		{
			OnPropertyChanged("Filter");
			OnPropertyChanged("AlarmGroupObjects");
			OnPropertyChanged("SelectedAlarmGroupObject");
			OnPropertyChanged("AlarmGroupProperties");
			OnPropertyChanged("SelectedAlarmGroupProperty");
		}

		/// <summary>
		/// Takes the element name from the existing binding, or from CrossReferenceSearchText when
		/// there is no bindable target. Example: "G1.Var1.Bool.State" yields the property "State",
		/// and the path ["G1","Var1","Bool"] is resolved with GetAlarmObject.
		/// </summary>
		private void PrepareUI()
		{
			bindingTarget = BindablePropertyObject;

			string tagName = (bindingTarget as IBindableBaseProperty)?.Binding?.ElementName;
			if (bindingTarget == null)
			{
				if (!string.IsNullOrEmpty(CrossReferenceSearchText))
				{
					tagName = CrossReferenceSearchText;
				}
			}

			var items = tagName?.Split('.')?.ToList();
			var propertyName = string.Empty;
			TargetObjectModel gObject = null;
			if (items != null && items.Count > 0)
			{
				propertyName = items.Last();
				items.RemoveAt(items.Count - 1);
				gObject = GetAlarmObject(AlarmGroupObjects, items);
			}

			if (gObject != null)
			{
				SelectedAlarmGroupObject = gObject;
				switch (gObject.Type)
				{
					case nameof(AlarmBindObjectType.OperationLog):
						// Example: for "OpLog.Entry.Count", items.First() is "OpLog", so
						// "Entry.Count" is selected; such names contain the operation type as well
						// as the property name.
						var subnamewithoutgroup = tagName.Substring(items.First().Length + 1); // an operation requires binding which contains tagname + "." + operation type whit the alarm group
						SelectProperty(subnamewithoutgroup);
						break;
					default:
						SelectProperty(propertyName);
						break;
				}
			}
			else
			{
				// Without a match, the root node is selected, and the property is still looked up
				// by name when the binding had segments.
				SelectedAlarmGroupObject = AlarmGroupObjects?.FirstOrDefault();
				if (items != null && items.Count > 0)
				{
					SelectProperty(propertyName);
				}
			}
		}

		/// <summary>
		/// Keeps only properties without children, so container properties never appear as choices.
		/// </summary>
		private IEnumerable<IProperty> PropertiesOf(IPropertyObject propObj)
		{
			return propObj is null
				? new List<IProperty>()
				: PropertyExtensions
					.EnumerateProperties(propObj)
					.Where(p => !p.Children.Any());
		}

		/// <summary>
		/// A hidden container becomes visible when any child is visible; a visible container forces
		/// all of its children visible.
		/// </summary>
		private void ResetAlarmVisibility(TargetObjectModel alarm)
		{
			if (!alarm.VisibleOnTree)
			{
				alarm.VisibleOnTree = alarm.ChildObjects.Any(x => x.VisibleOnTree);
			}
			else
			{
				alarm.ChildObjects.ForEach(x => x.VisibleOnTree = true);
			}
		}

		/// <summary>
		/// Falls back to the first entry, or to null when the list is empty.
		/// </summary>
		private void SelectProperty(string propertyName)
		{
			var selectedProp = AlarmGroupProperties?.Where(x => x.Name == propertyName).FirstOrDefault();
			if (selectedProp != null)
			{
				SelectedAlarmGroupProperty = selectedProp;
				return;
			}

			SelectedAlarmGroupProperty = AlarmGroupProperties.FirstOrDefault();
		}

		/// <summary>
		/// Shows the model on the tree when any of its direct children is visible.
		/// </summary>
		/// <param name="model">The tree node to update.</param>
		private void SetFilterVisibility(TargetObjectModel model)
		{
			model.VisibleOnTree = model.ChildObjects.Any(x => x.VisibleOnTree);
		}

		/// <summary>
		/// Uses -1 as the source element id when no node is selected; the alarm service derives the
		/// binding type from propertyString.
		/// </summary>
		public override IDictionary<string, object> CreateBindingSource(
				string propertyString,
				string mode,
				IPropertyValue fallbackValue)
		{
			var sourceElementId = SelectedAlarmGroupObject != null ? SelectedAlarmGroupObject.Id : -1;
			return _targetService.AlarmService.CreateBindingDictionary(
				propertyString,
				mode,
				fallbackValue,
				_targetService.AlarmService.GetBindingTypeByString(propertyString),
				sourceElementId);
		}
		#endregion // Methods
	}
}
