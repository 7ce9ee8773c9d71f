/*
 * Presents a sort-column choice for an alarm summary as a combo box whose entries come from one of
 * the graphic object's column lists. The list is picked by the object's AlarmMode value. Each
 * column's Name child becomes a raw value, and stringValueDict pairs every raw value with the
 * localized title shown in Items. Edits flow back through the reverse lookup in
 * GetStringValueFromDisplayText and then SetData, which writes the graphic object, the undo stack
 * and the property. UpdateItemsBasedOnColumns must run before any lookup can succeed, because it
 * creates stringValueDict; until then lookups return null and writes are dropped.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    #region - Usings -

    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure;
    using Constants = Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Controls;

    using WPFLocalizeExtension.Extensions;

    using BRASANO.MiviTia.Interfaces.Internal;

    #endregion

    public sealed class AlarmSummarySortColumnViewModel : AbstractPropertyViewModel
    {
        #region "Fields"
        /// <summary>
        /// Maps raw column names to resource keys, and GetLocalizedString prefixes each key with
        /// the localization assembly name. Names missing from this table are shown unchanged.
        /// </summary>
        private static readonly IDictionary<string, string> EnumValueLocalizationDictionary
            = new Dictionary<string, string>
            {
                { "Date", "PI_DATE" },
                { "Active Date", "PI_ACTIVEDATE" },
                { "Time", "PI_TIME" },
                { "Alarm Message", "PI_ALARMMESSAGE" },
                { "Alarm Status", "PI_ALARM_STATUS" },
                { "Alarm Type", "PI_ALARMTYPE" },
                { "Condition", "PI_COND" },
                { "Deadband", "PI_DEADBAND" },
                { "TargetVariable", "PI_TARGETVARIABLE" },
                { "Group Name", "PI_GROUPNAME" },
                { "Active Time", "PI_ACTIVETIME" },
                { "Active Value", "PI_ACTIVEVALUE" },
                { "Value", "PI_VALUE" },
                { "Equipment Name", "PI_EQUIPMENTNAME" },
                { "Alarm Severity", "PI_ALARMSEVERITY" },
                { "ACK Time", "PI_ACK_TIME1" },
                { "ACK Date", "PI_ACK_DATE" },
                { "ACK Count", "PI_ACKCOUNT" },
                { "RTN Time", "PI_RTN_TIME" },
                { "RTN Date", "PI_RTN_DATE" },
                { "Alarm Count", "PI_ALARMCOUNT" },
                { "Elapsed Time", "PI_ELAPSEDTIME" },
                { "Time to be ACKed average", "PI_TIME_ACKED_AVG" },
                { "Time to be RTNed average", "PI_TIME_RTNED_AVG" }
            };

        /// <summary>
        /// Holds display text, the localized title, not the raw column name stored in the property.
        /// </summary>
        private string comboBoxSelectedItem;
        private readonly IPropertyObject graphicObject;
        private ObservableCollection<string> items;
        private readonly IProperty property;

        /// <summary>
        /// Last mode read from the AlarmMode property. 0 selects Columns, 1 selects ColumnsActive
        /// and 2 selects ColumnsHistorical; any other value leaves Items as they were.
        /// </summary>
        private int selectedAlarmMode;
        /// <summary>
        /// Maps each raw column name to its display title and is rebuilt on each list refresh, with
        /// an empty-string entry added first. It stays null until the first refresh, which makes
        /// the lookups below return null.
        /// </summary>
        private Dictionary<string, string> stringValueDict;

        #endregion

        #region "Public Methods"
        public AlarmSummarySortColumnViewModel(
        IProperty property,
        IUndoRedoGroup undoGroup,
        IPropertyObject graphicObj,
        IScreenFocusManager focusManager,
        IFactoryAggregator factoryAggregator,
        ITargetService targetService,
        Bellero.DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer,
        IUnityContainer unityContainer)
        : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Both fields must be set before SetInitialPropertyValue runs, because it reads them
            // to find the column list.
            this.property = property;
            this.graphicObject = graphicObj;
            this.ComboBoxSelectionChangedCommand = new DelegateCommand<object>(this.ComboBoxSelectionChanged);
            this.SetInitialPropertyValue();
        }

        #endregion

        #region "Constants"
        /// <summary>
        /// These are matched against property names. ColumnName is the only property that gets a
        /// filled list; the other three name the column list used for each alarm mode.
        /// </summary>
        public const string ColumnName = "ColumnName";
        public const string Columns = "Columns";
        public const string ColumnsActive = "ColumnsActive";
        public const string ColumnsHistorical = "ColumnsHistorical";
        #endregion

        #region"Properties"
        public string ComboBoxSelectedItem
        {
            get
            {
                return this.comboBoxSelectedItem;
            }

            set
            {
                this.SetProperty(ref this.comboBoxSelectedItem, value);
            }
        }

        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        public override object Data
        {
            get
            {
                // Returns the raw stored column name, not the display text, or null when the value
                // is not an IValueContainer.
                return (this.Property.Value as IValueContainer)?.Data;
            }

            set
            {
                // The incoming value is display text and is turned back into the raw name before
                // storing. If stringValueDict maps "Date" to its localized title, setting that
                // title stores "Date"; text with no match stores an empty string.
                object newData = this.GetStringValueFromDisplayText(value);
                this.SetData(newData, this.UndoGroup);
            }
        }

        public ObservableCollection<string> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.SetProperty(ref this.items, value);
            }
        }

        public int SelectedAlarmMode
        {
            get
            {
                return this.selectedAlarmMode;
            }

            set
            {
                // Rebuilds only when the value actually changes. UpdateItemsBasedOnColumns then
                // re-reads AlarmMode from the graphic object and overwrites this field, so the
                // list follows that property rather than the value set here.
                if (this.SetProperty(ref this.selectedAlarmMode, value))
                {
                    this.UpdateItemsBasedOnColumns();
                }
            }
        }

        public override IPropertyValue Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                this.UpdatePropertyAndValue(value);
                // The raw value is localized for display; when the value holds no data,
                // GetLocalizedString returns null and the selection becomes an empty string.
                this.ComboBoxSelectedItem = this.GetLocalizedString((value as IValueContainer)?.Data?.ToString()) ?? string.Empty;
                base.Value = value;
            }
        }
        #endregion"Properties"

        #region"Private Methods"
        private object GetStringValueFromDisplayText(object data)
        {
            // Before the first list refresh there is nothing to map, so null is returned and
            // callers treat it as no change.
            if (this.stringValueDict == null || this.stringValueDict.Count == 0)
            {
                return null;
            }

            // Null input maps to the empty entry. Otherwise the first pair whose display title
            // equals the text supplies the key; with no match, FirstOrDefault yields a default
            // pair whose Key is null, which the next line also turns into an empty string.
            var key = data == null
                          ? string.Empty
                          : stringValueDict.FirstOrDefault(x => x.Value.Equals(data.ToString())).Key;
            return key ?? string.Empty;
        }

        private void SetData(object value, IUndoRedoGroup undoRedoGroup = null)
        {
            // Null means no mapping was possible, and an equal value would only add an undo step
            // that changes nothing.
            if (value == null || Equals(this.Data, value)) return;

            // Both values are wrapped in the property's type, so the undo entry carries the
            // previous value alongside the new one.
            var oldValue = Bellero.DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(this.Data, this.Type);
            var newValue = Bellero.DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(value, this.Type);

            this.IsValueChangedFromPropertyInspector = true;
            this.UpdatePropertyAndValue(newValue);

            this.GraphicObject.SetPropertyValue(this.Property, newValue);

            if (this.Property == null)
            {
                return;
            }

            // Undo is recorded only when a group is passed in, and UpdateSelectedItem calls
            // without one, so its automatic reset leaves no undo step. The focus manager's
            // callback is preferred; otherwise a command is pushed onto this view model's
            // UndoGroup.
            if (undoRedoGroup != null)
            {
                if (this.FocusManager?.UpdateUndoStack != null)
                {
                    this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property?.GetFullName(), oldValue, newValue);
                }
                else
                {
                    var command = new CommonUpdatePropertyCommand(
                        this.GraphicObject,
                        this.Property,
                        this.Property?.GetFullName(),
                        UndoRedoHelper.GetValueData(oldValue),
                        UndoRedoHelper.GetValueData(newValue),
                        this.FocusManager);
                    this.UndoGroup.Push(command);
                }
            }

            this.Property.Value = newValue;
            // A nested property reports a change of its parent as "P_" plus the parent's name and
            // marks the row checked; a top-level property reports its own name and clears the
            // mark.
            if (this.Property.Parent != null)
            {
                var propertyName = "P_" + this.Property.Parent.Name;
                this.OnPropertyModified(new PropertyChangedEventArgs(propertyName));
                this.IsChecked = true;
            }
            else
            {
                this.IsChecked = false;
                this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
            }
        }

        /// <summary>
        /// Only the combo box binding has validation errors. The name path skips entries whose
        /// parent is a StructList, and Aggregate puts each later name in front, so a sequence A, B,
        /// C becomes C.B.A; a leading dot left by an empty name is trimmed before the target object
        /// is asked.
        /// </summary>
        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "ComboBoxSelectedItem")
            {
                var fullName = Property.AncestorsAndSelf().Where(
                                x => (x.Parent?.Type ?? string.Empty) != "StructList").Select(x => x.Name).Aggregate(
                                    (s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                return (TargetObject as INotifyDataErrorInfo)?.GetErrors(fullName);
            }
            return null;
        }

        /// <summary>
        /// Only the ColumnName property has a list, and rebuilding it reruns GetLocalizedString in
        /// the new language.
        /// </summary>
        public override void UpdateItemsOnLanguageChange()
        {
            if (property.Name == ColumnName)
            {
                UpdateItemsBasedOnColumns();
            }
        }

        /// <summary>
        /// The command is cleared and announced so bound controls drop it; Items is nulled at field
        /// level without notification.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.ComboBoxSelectionChangedCommand = null;
            this.OnPropertyChanged("ComboBoxSelectionChangedCommand");
            this.items = null;
        }

        /// <summary>
        /// Any change reported by the base is re-announced as changes of Data, Items and the
        /// selection text, so the combo box rereads all three.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            this.OnPropertyChanged(() => this.Data);
            this.OnPropertyChanged(() => this.Items);
            this.OnPropertyChanged(() => this.ComboBoxSelectedItem);
        }

        /// <summary>
        /// For SelectionChangedEventArgs, the first added item is mapped to its raw name and
        /// written straight to the IProperty, bypassing SetData, so none of SetData's undo or
        /// modified-event steps run on that path. A plain string goes through the Data setter
        /// instead.
        /// </summary>
        private void ComboBoxSelectionChanged(object args)
        {
            if (args is SelectionChangedEventArgs)
            {
                var e = (SelectionChangedEventArgs)args;
                if (e.AddedItems.Count > 0)
                {
                    var value = this.GetStringValueFromDisplayText(e.AddedItems[0]);
                    // Null is returned only when no list has been built yet; an unknown text still
                    // yields an empty string.
                    if (value == null)
                    {
                        return;
                    }

                    this.property.Value = PropertyHelper.GetPropertyValue(value, this.Type);
                }
            }
            else if (args is string)
            {
                this.Data = (string)args;
            }
        }

        /// <summary>
        /// Null and unknown names come back unchanged, and a missing resource also falls back to
        /// the raw name.
        /// </summary>
        private string GetLocalizedString(string name)
        {
            if (name != null && EnumValueLocalizationDictionary.ContainsKey(name))
            {
                return LocExtension.GetLocalizedValue<string>(
                           Constants.Localization.PropertyInspectorLocalizationAssembly + EnumValueLocalizationDictionary[name],
                           null,
                           null) ?? name;
            }

            return name;
        }

        /// <summary>
        /// Reads the column's Name child as the raw value and records the raw name and its title in
        /// stringValueDict. A column without a string Name yields an empty title and adds no entry.
        /// A repeated Name makes Dictionary.Add throw, as does an empty Name, which collides with
        /// the empty entry's key.
        /// </summary>
        private string GetPropertyTitle(IPropertyValue value)
        {
            string title = string.Empty;

            var children = (value as PropertyCollectionCore)?.Children?.ToList();
            if (children != null && children.Any())
            {
                var prop = children.FirstOrDefault(x => x.Name == "Name");
                if (prop != null)
                {
                    string comboBoxString;
                    if ((comboBoxString = (prop.Value as StringValue)?.Data as string) != null)
                    {
                        title = this.GetLocalizedString(comboBoxString);
                        stringValueDict.Add(comboBoxString, title ?? comboBoxString);
                    }
                }
            }

            return title;
        }

        /// <summary>
        /// Reads AlarmMode from the graphic object's current properties and accepts enum or int
        /// values; a missing property or any other value type gives mode 0.
        /// </summary>
        private int GetSelectedAlarmMode()
        {
            int selectedMode = 0;
            var property = this.graphicObject?.Properties?.FirstOrDefault(x => x.Name == "AlarmMode");
            if (property == null)
            {
                return selectedMode;
            }

            if (property.Value is EnumValue)
            {
                selectedMode = ((EnumValue)property.Value).Value;
            }
            else if (property.Value is IntValue)
            {
                selectedMode = ((IntValue)property.Value).Value;
            }

            return selectedMode;
        }

        private void SetInitialPropertyValue()
        {
            this.Items = new ObservableCollection<string>();
            if (this.property.Name == ColumnName)
            {
                this.UpdateItemsBasedOnColumns();
            }
        }

        private void UpdateItemsBasedOnColumns()
        {
            IProperty alarmProperty = null;
            // Column lists come from the Defaults set, while the mode comes from the current
            // properties.
            IEnumerable<IProperty> properties = this.graphicObject?.Properties?.Defaults;
            if (properties == null)
            {
                return;
            }

            // Assigned to the field rather than the property, so the setter's rebuild is not
            // triggered again.
            selectedAlarmMode = this.GetSelectedAlarmMode();
            switch (selectedAlarmMode)
            {
                case 0:
                    alarmProperty = properties.FirstOrDefault(s => s.Name == Columns);
                    break;

                case 1:
                    alarmProperty = properties.FirstOrDefault(s => s.Name == ColumnsActive);
                    break;

                case 2:
                    alarmProperty = properties.FirstOrDefault(s => s.Name == ColumnsHistorical);
                    break;

                default:
                    break;
            }

            // Only a ListValue column set rebuilds the list; a missing property or an unknown mode
            // keeps the old Items and dictionary.
            if (alarmProperty != null && alarmProperty.Value is ListValue)
            {
                var filteredColumns = ((ListValue)alarmProperty.Value).Contents;
                // A new dictionary is made each time, so titles from the previous mode or language
                // do not remain. The empty entry goes first, at index 0 of Items.
                this.stringValueDict = new Dictionary<string, string>();
                this.items.Clear();
                this.AddEmptyItem();
                if (filteredColumns != null)
                {
                    // foreach casts each element to IPropertyCollectionValue, so an element of
                    // another type throws InvalidCastException.
                    foreach (IPropertyCollectionValue filteredColumn in filteredColumns)
                    {
                        this.items.Add(this.GetPropertyTitle(filteredColumn));
                    }
                    // The selection is resynced only when the list has contents; with null
                    // contents Items holds only the empty entry.
                    this.UpdateSelectedItem();
                }
            }
        }

        /// <summary>
        /// The blank item maps to an empty raw value, which is also what unmatched display text
        /// resolves to.
        /// </summary>
        private void AddEmptyItem()
        {
            this.items.Add(string.Empty);
            this.stringValueDict.Add(string.Empty, string.Empty);
        }

        /// <summary>
        /// When the stored name is not in the rebuilt list, Data is reset to the dictionary's first
        /// key through SetData without an undo group. For example, switching to a mode whose list
        /// lacks the stored "Deadband" resets Data, and the selection text is then taken from the
        /// new Data. Null Data leaves the selection untouched.
        /// </summary>
        private void UpdateSelectedItem()
        {
            string selectedItem = string.Empty;
            if (this.Data != null)
            {
                if (this.stringValueDict != null)
                {
                    if (this.stringValueDict.Keys.Any(s => s.Equals(this.Data.ToString())) == false)
                    {
                        this.SetData(this.stringValueDict.Keys.FirstOrDefault());
                    }

                    // Non-string data gives null here, which GetLocalizedString passes through as
                    // a null selection.
                    selectedItem = this.GetLocalizedString(this.Data as string);
                }

                this.ComboBoxSelectedItem = selectedItem;
            }
        }
        #endregion"Private Methods"
    }
}
