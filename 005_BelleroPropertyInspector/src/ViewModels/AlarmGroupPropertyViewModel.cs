/*
 * Edits an alarm property with two children: "AlarmGroups", whose value is an IBinding listing the
 * chosen group names in its source "Contents", and "SystemErrorGroup", a boolean value container.
 * On construction it clones the property when it can and seeds a binding if none exists. It then
 * builds one selectable item per alarm group from the target service, red "[undefined]" items for
 * stored names no longer present, and a system error item. Item selection changes go through the
 * handlers into SynchronizeToModel, which writes both children as one undo entry. Model changes
 * come back through SynchronizeToViewModel. Handlers are detached around every programmatic
 * IsSelected change so the two directions don't re-enter each other.
 */
using Bellero.DomainLayer;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.UndoRedo;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism.Mvvm;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class AlarmGroupPropertyViewModel : AbstractPropertyViewModel
    {
        #region Fields

        /// <summary>
        /// Guards Dispose so handlers are detached and base disposal runs once; later calls return
        /// early.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Invoked at the start of every OnPropertyChanged; while attached it holds
        /// SynchronizeToViewModel, so model-side changes refresh the item selections.
        /// </summary>
        private Action PropertyChangedCallback;
        /// <summary>
        /// Tri-state backing field where null means a mixed selection; UpdateIsSelectedAll writes
        /// it directly to avoid the setter's propagation.
        /// </summary>
        private bool? _isSelectedAll = false;

        #endregion Fields

        #region Constructors

        public AlarmGroupPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                propertyMarkerContainer, unityContainer)
        {
            // Initialize must run first because AttachEventHandler subscribes only to
            // SystemErrorGroupItem and Items, which Initialize creates.
            Initialize();
            AttachEventHandler();
        }

        #endregion Constructors

        #region Events

        public delegate void ItemSelectedChangedEventHandler(object sender, ItemSelectedChangedEventArgs e);

        #endregion Events

        #region Properties

        public override Brush AccentBrush
        {
            get
            {
                // With zero registers the accent is DodgerBlue; otherwise the first register of
                // type "Reset" supplies it, and First throws if registers exist but none has that
                // type.
                if (PropertyMarkerContainer?.Registers.Count() == 0)
                {
                    return Brushes.DodgerBlue;
                }

                return PropertyMarkerContainer?.Registers.First(p => p.Type == "Reset").AccentBrush;
            }
        }

        public IEnumerable<SelectableItemViewModel> DisplayItems
        {
            get
            {
                // Builds a new list on every read: the system error item first, then Items in
                // order, e.g. a system item plus three groups gives four entries.
                IList<SelectableItemViewModel> items = new List<SelectableItemViewModel>();
                if (SystemErrorGroupItem != null)
                {
                    items.Add(SystemErrorGroupItem);
                }
                if (Items != null)
                {
                    items = items.Concat(Items).ToList();
                }
                return items;
            }
        }

        /// <summary>
        /// Counts only alarm group items; the system error item alone leaves the control disabled.
        /// </summary>
        public bool IsEnabled => Items != null && Items.Count > 0;

        public bool? IsSelectedAll
        {
            get { return _isSelectedAll; }
            set
            {
                // A null (mixed) assignment is stored but changes nothing; only true or false is
                // pushed to the items and written back to the model as one undo step.
                _isSelectedAll = value;

                if (_isSelectedAll != null)
                {
                    UpdateSystemErrorGroupItem(_isSelectedAll.Value);
                    UpdateAlarmGroupItems(_isSelectedAll.Value, Items.ToArray());

                    SynchronizeToModel();
                }
            }
        }

        public IList<SelectableItemViewModel> Items { get; set; }

        /// <summary>
        /// Looked up by child name on every access; null when Property has no children or no such
        /// child.
        /// </summary>
        private IProperty AlarmGroups =>
            Property.Children?.FirstOrDefault(x => x.Name.Equals("AlarmGroups"));

        // Property object of SystemErrorGroup
        private IProperty SystemErrorGroup =>
            Property.Children?.FirstOrDefault(x => x.Name.Equals("SystemErrorGroup"));

        /// <summary>
        /// Stays null when the target service had no alarm service during Initialize.
        /// </summary>
        private SelectableItemViewModel SystemErrorGroupItem { get; set; }

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Handlers are detached only on managed disposal; _disposed is set after the base
            // call.
            if (disposing)
            {
                DetachEventHandler();
            }

            base.Dispose(disposing);

            _disposed = true;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs before the base handler, so the items are resynchronized from the model first.
            PropertyChangedCallback?.Invoke();

            base.OnPropertyChanged(sender, e);
        }

        private void AttachEventHandler()
        {
            if (SystemErrorGroupItem != null)
            {
                // Removing before adding keeps each handler subscribed once, even though this
                // method is called again after every detach.
                SystemErrorGroupItem.ItemSelectedChangedEventHandler -= OnSystemErrorGroupItemSelectedChanged;
                SystemErrorGroupItem.ItemSelectedChangedEventHandler += OnSystemErrorGroupItemSelectedChanged;
            }

            if (Items != null)
            {
                Items.ToList().ForEach(x => { x.ItemSelectedChangedEventHandler -= OnItemSelectedChenged; });
                Items.ToList().ForEach(x => { x.ItemSelectedChangedEventHandler += OnItemSelectedChenged; });
            }

            PropertyChangedCallback -= SynchronizeToViewModel;
            PropertyChangedCallback += SynchronizeToViewModel;
        }

        /// <summary>
        /// Sources 쪽에 들어가는 Content. <br/>
        /// R: Name 으로 AlarmGroup 중에서 해당하는 이름을 가진 항목을 찾아 ModelId 를 셋팅하고, <br/>
        /// 없다면 -1 로 셋팅
        /// </summary>
        private object CreateBindingSourceContent(string name)
        {
            var alarmGroups = TargetService.AlarmService?.AlarmGroups;

            // Strips the "[undefined]" marker so a stale name matches the group name, e.g.
            // "[undefined]Door" becomes "Door".
            name = name.Replace("[undefined]", string.Empty);
            // Stays -1 when no alarm group has that name, such as a deleted group; otherwise it
            // becomes the matching group's ModelId.
            var expression = -1;

            if (alarmGroups != null && alarmGroups.Any(x => x.Name.Equals(name)))
            {
                var alarmGroup = alarmGroups.FirstOrDefault(x => x.Name.Equals(name));

                if (alarmGroup != null)
                {
                    expression = alarmGroup.ModelId;
                }
            }

            // Each content entry holds "Name" and "Expression"; the reading code in this class
            // looks only at "Name".
            return new Dictionary<string, object>
            {
                {"Name", name},
                {"Expression", expression},
            };
        }

        /// <summary>
        /// 바인딩 정보를 생성. <br/>
        /// R: UnityContainer 를 통해 IBindingService 를 호출하여 생성
        /// </summary>
        private IBinding CreateInitialValue()
        {
            // The seeded binding lists every current alarm group, so CreateItems then marks each
            // group as selected through FindAlarmGroup.
            var targetNames = TargetService?.AlarmService?.AlarmGroups?.Select(x => x.Name).ToList();

            if (targetNames == null)
            {
                targetNames = new List<string>();
            }

            // Mode를 OneWay로 임의 고정. TwoWay 사용은 현재 요구사항에 없다.
            var arguments =
                new Dictionary<string, object>
                {
                    {"Type", "Binding"},
                    {"BindingType", "Alarm"},
                    {
                        "Source", new Dictionary<string, object>
                        {
                            {"Contents", targetNames.Select(x => CreateBindingSourceContent(x)).ToList()},
                        }
                    },
                    {"Mode", BindingMode.OneWay},
                    {"AlarmBindObjectType", AlarmBindObjectType.Id}
                };

            // The binding service is resolved on each call; Create is keyed by "Alarm" and
            // receives the arguments wrapped under "Source", and a null service yields a null
            // binding.
            var bindingService = UnityContainer.Resolve<IBindingService>();

            var source = new Dictionary<string, object>
            {
                {"Source", arguments},
            };

            return bindingService?.Create("Alarm", source);
        }

        private List<SelectableItemViewModel> CreateItems()
        {
            var items = new List<SelectableItemViewModel>();

            var alarmGroups = TargetService?.AlarmService?.AlarmGroups;
            if (alarmGroups != null)
            {
                foreach (var alarmGroup in alarmGroups)
                {
                    // IsSelected is set before any handler is attached, so building items raises
                    // no selection handling here.
                    var alarm = new SelectableItemViewModel
                    {
                        Name = alarmGroup.Name,
                        IsSelected = FindAlarmGroup(alarmGroup.Name),
                    };

                    items.Add(alarm);
                }
            }

            //PropertyAlarmGroups.Value 에서 이전 선택 이력 가져옴.
            var source = AlarmGroups?.Value as IBinding;
            if (source != null)
            {
                // Entries that are not string-keyed dictionaries are skipped by the OfType below.
                var contents = source.Source.SourceValue.ToDictionary()["Contents"] as IList<object>;

                var tNames = contents.OfType<IDictionary<string, object>>();

                foreach (var tName in tNames)
                {
                    var name = tName["Name"].ToString(); //이름으로 바인딩이 되었기 때문에 ErrorID 큰 의미가 없다.

                    // A stored name with no current group gets a red, selected item whose prefix
                    // is on the display text only; e.g. stored "Door" yields Name "Door" and
                    // DisplayName "[undefined]Door", which keeps it in the binding on the next
                    // write.
                    if (alarmGroups == null || !alarmGroups.Any(x => x.Name.Equals(name)))
                    {
                        // 삭제되었지만 이전 설정 결과로 인해 여전히 남아 있는 또는 남아 있어야 하는 항목들.
                        var alarm = new SelectableItemViewModel
                        {
                            Name = name,
                            DisplayName = "[undefined]" + name,
                            BorderBrush = Brushes.Red,
                            IsSelected = true,
                        };

                        items.Add(alarm);
                    }
                }
            }

            return items;
        }

        private void DetachEventHandler()
        {
            if (SystemErrorGroupItem != null)
            {
                SystemErrorGroupItem.ItemSelectedChangedEventHandler -= OnSystemErrorGroupItemSelectedChanged;
            }

            if (Items != null)
            {
                Items.ToList().ForEach(x => { x.ItemSelectedChangedEventHandler -= OnItemSelectedChenged; });
            }

            PropertyChangedCallback -= SynchronizeToViewModel;
        }

        private bool FindAlarmGroup(string groupName)
        {
            var source = AlarmGroups.Value as IBinding;

            // True when any stored entry's "Name" equals groupName by case-sensitive ordinal
            // comparison.
            return source != null
           && (source.Source.SourceValue.ToDictionary()["Contents"] as IList<object>).OfType<IDictionary<string, object>>().Any(x => x["Name"].ToString().Equals(groupName));
        }

        private void Initialize()
        {
            // When CheckAndClone is available, the view model switches to the returned property,
            // so all later edits target that instance.
            if (Property?.CheckAndClone != null)
            {
                var datasource = Property.CheckAndClone(Property, null);
                Property = datasource;
            }

            // An existing binding is kept so earlier selections survive; only a non-binding value
            // is replaced with a fresh one.
            if (AlarmGroups != null && !(AlarmGroups.Value is IBinding))
            {
                AlarmGroups.Value = CreateInitialValue();
            }

            Items = CreateItems();

            if (TargetService?.AlarmService != null)
            {
                // Get localization string.
                var localizedValue = LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_SYSTEMERROR_GROUP");

                // Falls back to the child's own name when no localized text is found.
                if (string.IsNullOrEmpty(localizedValue))
                {
                    localizedValue = SystemErrorGroup.Name;
                }

                SystemErrorGroupItem = new SelectableItemViewModel
                {
                    Name = localizedValue,
                    IsSelected = (bool)((IValueContainer)SystemErrorGroup.Value).Data,
                    Visibility = TargetService.AlarmService.SystemEnable ? Visibility.Visible : Visibility.Collapsed
                };
            }

            // Computes the starting header state without running the IsSelectedAll setter.
            UpdateIsSelectedAll();
        }

        private void OnItemSelectedChenged(object sender, ItemSelectedChangedEventArgs e)
        {
            // The model is written and the undo entry pushed before the select-all state is
            // recomputed; the event arguments are not used.
            UpdatePropertyAndValue();
            SynchronizeToModel();
            UpdateIsSelectedAll();
        }

        private void OnSystemErrorGroupItemSelectedChanged(object sender, ItemSelectedChangedEventArgs e)
        {
            // Same sequence as the alarm group handler; either item kind rewrites both children.
            UpdatePropertyAndValue();
            SynchronizeToModel();
            UpdateIsSelectedAll();
        }

        private void SynchronizeToModel()
        {
            // Detaching removes SynchronizeToViewModel from the callback, so property changes
            // raised while writing don't rewrite the items mid-update.
            DetachEventHandler();

            // Get localization string.
            var description = LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + "SELECTION_CHANGED");

            if (string.IsNullOrEmpty(description))
            {
                // Fallback format; {0} receives PropertyDisplayName.
                description = "{0} Selection Changed";
            }

            var commands = new List<UndoableCommand>();
            // Both child commands go into one UpdatePropertiesCommand, so a single undo reverts
            // the system error flag and the group list together.
            commands.Add(UpdateSystemErrorGroup());
            commands.Add(UpdateAlarmGroups());

            UndoGroup.Push(new UpdatePropertiesCommand(commands, FocusManager)
            {
                Description = string.Format(CultureInfo.InvariantCulture, description, PropertyDisplayName)
            });

            AttachEventHandler();
        }

        private void SynchronizeToViewModel()
        {
            // Model changes are ignored while AlarmGroups does not hold a binding.
            if (AlarmGroups.Value is IBinding == false) return;

            var source = AlarmGroups.Value as IBinding;

            var contents = source.Source.SourceValue.ToDictionary()["Contents"] as IList<object>;

            var selectedItems = contents.OfType<IDictionary<string, object>>();

            // Event occurred when SystemErrorGroup property of Value is changed
            DetachEventHandler();

            if (SystemErrorGroupItem != null)
            {
                SystemErrorGroupItem.IsSelected = (bool)((IValueContainer)SystemErrorGroup.Value).Data;
            }

            if (Items != null)
            {
                foreach (var item in Items)
                {
                    // An item is selected exactly when its Name appears among the stored entries;
                    // stale items follow the same rule.
                    item.IsSelected = selectedItems.Any(x => x["Name"].ToString().Equals(item.Name));
                }
            }

            AttachEventHandler();

            // Runs after reattaching; it raises change notifications for IsSelectedAll,
            // DisplayItems and IsEnabled so bound views refresh.
            UpdateIsSelectedAll();
            OnPropertyChanged(() => DisplayItems);
            OnPropertyChanged(() => IsEnabled);
        }

        private void UpdateAlarmGroupItems(bool isSelected, params SelectableItemViewModel[] items)
        {
            // Detaching suppresses per-item handling, so select-all produces one undo entry
            // instead of one per item.
            DetachEventHandler();

            foreach (var item in items)
            {
                item.IsSelected = isSelected;
            }

            AttachEventHandler();
        }

        private UndoableCommand UpdateAlarmGroups()
        {
            // Snapshots taken before and after the in-place SetSourceValue become the command's
            // old and new values.
            var oldValue = AlarmGroups.Value.Clone();

            // Only selected items are written, in Items order; e.g. selecting A and C of A, B, C
            // stores two entries, and unselected stale names drop out.
            var names = Items?.Where(x => x.IsSelected).Select(x => x.Name).ToList();
            if (names == null)
            {
                names = new List<string>();
            }

            var source = new Dictionary<string, object>
            {
                {"Contents", names.Select(x => CreateBindingSourceContent(x)).ToList()},
            };

            ((IBinding)AlarmGroups.Value).Source.SetSourceValue(source);

            var newValue = AlarmGroups.Value.Clone();
            return new AlarmGroupSelectionCommand(AlarmGroups, oldValue, newValue);
        }

        /// <summary>
        /// Collapsed items are ignored; with no visible items All is true, so the state becomes
        /// true.
        /// </summary>
        private void UpdateIsSelectedAll()
        {
            // to find the items that visibility is Visible
            var filteringItems = DisplayItems.Where(x => x.Visibility.Equals(Visibility.Visible));

            if (filteringItems.All(x => x.IsSelected == true))
            {
                // Writes the field instead of the property so computing the state never triggers
                // the setter's propagation.
                _isSelectedAll = true;
            }
            else if (filteringItems.All(x => x.IsSelected == false))
            {
                _isSelectedAll = false;
            }
            else
            {
                _isSelectedAll = null;
            }

            OnPropertyChanged(() => IsSelectedAll);
        }

        private UndoableCommand UpdateSystemErrorGroup()
        {
            var oldValue = SystemErrorGroup.Value.Clone();

            // Converts the item's bool into a value of the child's declared type before
            // snapshotting it.
            SystemErrorGroup.Value = PropertyHelper.GetPropertyValue(SystemErrorGroupItem.IsSelected, SystemErrorGroup.Type);
            var newValue = SystemErrorGroup.Value.Clone();

            return new CommonUpdatePropertyCommand(GraphicObject, SystemErrorGroup, SystemErrorGroup.GetFullName(), oldValue, newValue);
        }

        private void UpdateSystemErrorGroupItem(bool isSelected)
        {
            // Only a visible system error item follows select-all; a collapsed one keeps its
            // stored value.
            if (SystemErrorGroupItem.Visibility.Equals(Visibility.Visible))
            {
                DetachEventHandler();

                SystemErrorGroupItem.IsSelected = isSelected;

                AttachEventHandler();
            }
        }

        #endregion Methods

        #region Nested Types

        /// <summary>
        /// Carries the item's name and its new selection state; the handlers in this class ignore
        /// both.
        /// </summary>
        public class ItemSelectedChangedEventArgs : EventArgs
        {
            #region Properties

            public bool IsSelected { get; set; }

            public string Name { get; set; }

            #endregion Properties
        }

        /// <summary>
        /// Visibility defaults to Visible, so alarm group items that never set it are included in
        /// the select-all state.
        /// </summary>
        public class SelectableItemViewModel : BindableBase
        {
            #region Fields

            private string _displayName;
            private bool _isSelected;

            #endregion Fields

            #region Events

            public event ItemSelectedChangedEventHandler ItemSelectedChangedEventHandler;

            #endregion Events

            #region Properties

            public Brush BorderBrush { get; set; }

            /// <summary>
            /// Falls back to Name when unset or empty; here only stale items set it.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    if (string.IsNullOrEmpty(_displayName))
                    {
                        return Name;
                    }
                    return _displayName;
                }
                set { _displayName = value; }
            }

            public bool IsSelected
            {
                get
                {
                    return _isSelected;
                }
                set
                {
                    // SetProperty returns true only on an actual change, so assigning the current
                    // value raises no selection event.
                    if (SetProperty(ref _isSelected, value))
                    {
                        ItemSelectedChangedEventHandler?.Invoke(this, new ItemSelectedChangedEventArgs
                        {
                            Name = Name,
                            IsSelected = IsSelected
                        });
                    }
                }
            }

            public string Name { get; set; }

            // to define visibility of it.
            public Visibility Visibility { get; set; }

            #endregion Properties
        }

        #endregion Nested Types
    }
}
