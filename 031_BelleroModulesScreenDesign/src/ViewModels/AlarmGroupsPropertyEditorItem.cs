/*
 * Shows a property editor for alarm-group membership as a list of checkable groups, and writes the
 * checked set back to every selected object as a comma-separated binding. The constructor starts
 * an asynchronous load. For project stores, the load builds the rows in a fixed order: the system
 * error group first if it is enabled, then the alarm groups sorted by Order, then the names the
 * context reports as undefined, sorted. Each Group calls back into its owner when the user toggles
 * it, and the owner then recomputes the tri-state select-all flag and writes the new values.
 * SelectAll raises a suspend flag, so the per-row callbacks are skipped and the value is written
 * once. Refreshes from a changed context go through SetIsSelectedInternal, which updates the rows
 * without writing anything back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.Core;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class AlarmGroupsPropertyEditorItem : SingleValuePropertyEditorItem
    {
        /// <summary>
        /// The command is static and shared by every instance. It finds the owning editor through
        /// the ContextMenu that hosts the clicked MenuItem, not through a captured instance.
        /// </summary>
        public static ICommand NavigateCommand { get; }
            = new DelegateCommand(OnNavigateToUndefinedValue);

        private IList<Group> _groups;
        /// <summary>
        /// True only while SelectAll pushes one value into every row. During that time the rows'
        /// callbacks into UpdateSelectionAsync and any nested SelectAll return at once.
        /// </summary>
        private bool _suspendSettingValue;
        /// <summary>
        /// Three states: true when every row is checked, false when none is checked or there are no
        /// rows, and null for a mixed selection.
        /// </summary>
        private bool? _isSelectedAll = false;
        private bool _isSelectAllEnabled;
        private Group _undefinedGroupToNavigate;

        public AlarmGroupsPropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
            // The returned task is not awaited. Groups stays null until the load completes, and
            // stays null for good when the current store is not a project store.
            InitializeAlarmGroupsAsync();

            DataBoundBehavior = DataBoundBehavior.NotBindable;
        }

        public override bool IsMarkerVisible => false;
        public override bool CanShowResetToConstant => false;
        public override bool CanShowResetToDefault => false;

        public bool HasUndefinedBindings => Context.Cast<AlarmGroupPropertyEditorItemContext>().HasUndefinedBindings;

        /// <summary>
        /// Only a binding or null is accepted, because membership is expressed as binding text and
        /// not as a constant.
        /// </summary>
        protected override bool IsValidValue(object value)
        {
            return value is BindingValue || value == null;
        }

        public Group UndefinedGroupToNavigate
        {
            get { return _undefinedGroupToNavigate; }
            set
            {
                _undefinedGroupToNavigate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null, not empty, while Groups has not been loaded.
        /// </summary>
        public IEnumerable<Group> UndefinedGroups => _groups?.Where(g => g.IsUndefined);

        public IList<Group> Groups
        {
            get { return _groups; }
            private set
            {
                // SetProperty reports false when the same list is assigned again, and the
                // notifications for the dependent properties are then skipped.
                if (!SetProperty(ref _groups, value))
                {
                    return;
                }

                OnPropertyChanged(nameof(UndefinedGroups));
                OnPropertyChanged(nameof(IsSelectedAll));
            }
        }

        public bool? IsSelectedAll
        {
            get { return _isSelectedAll; }
            set
            {
                // Only true and false are pushed into the rows. A null that comes from a tri-state
                // checkbox is stored but selects nothing.
                if (SetProperty(ref _isSelectedAll, value))
                {
                    if (_isSelectedAll.HasValue)
                    {
                        SelectAll(_isSelectedAll.Value);
                    }  
                }
            }
        }

        public bool IsSelectAllEnabled
        {
            get { return _isSelectAllEnabled; }
            private set { SetProperty(ref _isSelectAllEnabled, value); }
        }

        protected override void CopyPropertiesFromOverride(
            PropertyEditorItem sourcePropertyItem,
            PropertyEditorItemContext oldContext)
        {
            base.CopyPropertiesFromOverride(sourcePropertyItem, oldContext);

            // After the base class copies state from the source item, the row check marks are read
            // again from the new context.
            UpdateIsSelectedState();
            OnPropertyChanged(nameof(HasUndefinedBindings));
        }

        private async Task InitializeAlarmGroupsAsync()
        {
            var storeInfo = AppContextProvider.CurrentContext.CurrentStoreInfo;
            if (storeInfo == null ||
                storeInfo.StoreType != StoreType.Project)
            {
                return;
            }

            var alarmService = UIServiceProvider.Instance.Resolve<IServiceClientFactory>().GetInstance<IAlarmService>(storeInfo);

            // The awaits resume on the captured context, so the later assignments to Groups and
            // the change notifications happen there rather than on a pool thread.
            var systemErrorGroup = await alarmService.GetSystemErrorGroupAsync().ConfigureAwait(true);
            var groups = await alarmService.GetByFilterAsync<AlarmGroup>().ToListAsync().ConfigureAwait(true);

            var context = Context.Cast<AlarmGroupPropertyEditorItemContext>();

            var newGroups = new List<Group>();

            // The system error group is listed only when its Enable flag is true. It is looked up
            // with a null name because no name is needed to identify it.
            if (systemErrorGroup?.Enable == true)
            {
                newGroups.Add(new Group(
                    systemErrorGroup.Name,
                    this,
                    isSystemErrorGroup: true,
                    isSelected: context.IsSelected(ObjectType.SystemErrorGroup, null)));
            }

            newGroups.AddRange(
                groups
                    .OrderBy(x => x.Order)
                    .Select(x => new Group(
                        x.Name,
                        this,
                        isSystemErrorGroup: false,
                        isSelected: context.IsSelected(ObjectType.AlarmGroup, x.Name))));

            // These rows are always created checked and flagged IsUndefined, so they keep their
            // existing references when the value is written again.
            newGroups.AddRange(
                context
                    .GetUndefinedObjectNames()
                    .OrderBy(x => x)
                    .Select(x => new Group(
                        displayName: x,
                        propertyItem: this,
                        isSystemErrorGroup: false,
                        isSelected: true) { IsUndefined = true }));

            IsSelectAllEnabled = newGroups.Count > 0;

            // The Groups setter raises IsSelectedAll before the flag has been recomputed. The call
            // after it raises the notification again with the correct value.
            Groups = newGroups;

            UpdateIsSelectAllFlag();
        }

        /// <summary>
        /// Each row's check mark is re-read from the context through SetIsSelectedInternal, so this
        /// refresh never triggers a write-back. Rows are looked up by system-error type or by
        /// alarm-group name.
        /// </summary>
        private void UpdateIsSelectedState()
        {
            var context = Context.Cast<AlarmGroupPropertyEditorItemContext>();
            if (_groups == null)
            {
                return;
            }

            foreach (var group in _groups)
            {
                group.SetIsSelectedInternal(context.IsSelected(
                    group.IsSystemErrorGroup
                        ? ObjectType.SystemErrorGroup
                        : ObjectType.AlarmGroup,
                    group.DisplayName));
            }

            IsSelectAllEnabled = _groups.Count > 0;

            UpdateIsSelectAllFlag();
        }

        /// <summary>
        /// Each row's setter still calls UpdateSelectionAsync, but that returns at once while the
        /// suspend flag is set. A single UpdateValueAsync then writes the combined result. The
        /// finally block clears the flag even if a row setter throws.
        /// </summary>
        private void SelectAll(bool select)
        {
            if (_suspendSettingValue)
            {
                return;
            }

            try
            {
                _suspendSettingValue = true;

                Groups?.ForEach(g => g.IsSelected = select);
                UpdateValueAsync();
            }
            finally
            {
                _suspendSettingValue = false;
            }
        }

        private Task UpdateSelectionAsync()
        {
            if (_suspendSettingValue)
            {
                return Task.CompletedTask;
            }

            UpdateIsSelectAllFlag();
            return UpdateValueAsync();
        }

        /// <summary>
        /// The field is written directly instead of through the IsSelectedAll setter, so
        /// recomputing the flag does not start SelectAll. A row whose state is null forces the
        /// mixed result. Worked example with 3 rows: 3 checked gives true, 0 gives false, 2 gives
        /// null, and any null row gives null through the -1 count.
        /// </summary>
        private void UpdateIsSelectAllFlag()
        {
            _isSelectedAll = false;

            if (_groups != null &&
                _groups.Count > 0)
            {
                var selectedGroups = 0;
                foreach (var groupSelected in _groups.Select(g => g.IsSelected))
                {
                    if (groupSelected == true)
                    {
                        selectedGroups++;
                    }
                    else if (groupSelected == null)
                    {
                        selectedGroups = -1;
                        break;
                    }
                }

                if (selectedGroups == _groups.Count)
                {
                    _isSelectedAll = true;
                }
                else if (selectedGroups == 0)
                {
                    _isSelectedAll = false;
                }
                else
                {
                    _isSelectedAll = null;
                }
            }

            OnPropertyChanged(nameof(IsSelectedAll));
        }

        /// <summary>
        /// One binding text is built per selected object and keyed by its UniqueId. An empty text
        /// stores null, which removes the binding. Any other text becomes an explicit OneWay
        /// BindingValue. All values go out in one SetValuesAsync call with an undo/redo collection.
        /// </summary>
        private Task UpdateValueAsync()
        {
            if (Groups == null)
            {
                return Task.CompletedTask;
            }

            var valueToSet = CreateBindingTexts(Groups);

            var valuesToSet = new UndoRedoValueCollection();
            foreach (var propertyObjectValues in valueToSet)
            {
                var bindingText = propertyObjectValues.Value.ToString();

                if (bindingText.Length == 0)
                {
                    valuesToSet.SetValue(propertyObjectValues.Key, null);
                }
                else
                {
                    valuesToSet.SetValue(
                        propertyObjectValues.Key,
                        new BindingValue
                        {
                            BindingText = bindingText,
                            BindingType = BindingType.Explicit,
                            BindingMode = BindingMode.OneWay
                        });
                }
            }

            return PropertyItemCommands.SetValuesAsync(this, FullName, valuesToSet);
        }

        /// <summary>
        /// Each property object gets its own builder, because a row in the mixed state keeps or
        /// drops its reference depending on that object's current binding. References are joined
        /// with commas in row order. Example: a checked system error group named S followed by a
        /// checked alarm group A gives "$SystemErrorGroup.S,$AlarmGroup.A".
        /// </summary>
        private IDictionary<Guid, StringBuilder> CreateBindingTexts(IList<Group> groups)
        {
            var valuesToSet = new Dictionary<Guid, StringBuilder>();

            foreach (var propertyObject in Context.PropertyObjects)
            {
                var builder = new StringBuilder();
                valuesToSet.Add(propertyObject.UniqueId, builder);

                var bindingValue = propertyObject.GetValue(FullName) as BindingValue;

                foreach (var group in groups)
                {
                    var bindingText = GetBindingTextFromGroup(group, bindingValue);
                    if (bindingText == null)
                    {
                        continue;
                    }

                    if (builder.Length > 0)
                    {
                        builder.Append(',');
                    }

                    builder.Append(bindingText);
                }
            }

            return valuesToSet;
        }

        /// <summary>
        /// A checked row always yields its reference and an unchecked row yields none. A mixed
        /// (null) row yields its reference only when this object's existing binding already
        /// contains it. The system error group is matched by object type alone, and an alarm group
        /// by type and exact name.
        /// </summary>
        private static string GetBindingTextFromGroup(Group group, BindingValue bindingValue)
        {
            if (group.IsSelected == true)
            {
                return group.IsSystemErrorGroup
                    ? $"$SystemErrorGroup.{group.DisplayName}"
                    : $"$AlarmGroup.{group.DisplayName}";
            }

            if (group.IsSelected == null && bindingValue != null)
            {
                var groupInBinding
                    = group.IsSystemErrorGroup
                        ? bindingValue
                            .BindingSources
                            .Any(s => s.ObjectType == ObjectType.SystemErrorGroup)
                            ? $"$SystemErrorGroup.{group.DisplayName}"
                            : null
                        : bindingValue
                            .BindingSources
                            .Any(g => g.ObjectType == ObjectType.AlarmGroup && g.ObjectFullName == group.DisplayName)
                            ? $"$AlarmGroup.{group.DisplayName}"
                            : null;

                return groupInBinding;
            }

            return null;
        }

        /// <summary>
        /// Does nothing unless the argument is a MenuItem whose DataContext is a Group and whose
        /// enclosing ContextMenu has this editor as its DataContext. Setting
        /// UndefinedGroupToNavigate is the only effect.
        /// </summary>
        private static void OnNavigateToUndefinedValue(object arg)
        {
            if (!(arg is MenuItem item &&
                  item.DataContext is Group group &&
                  (item.GetVisualParent<System.Windows.Controls.ContextMenu>()?.DataContext is AlarmGroupsPropertyEditorItem collectionItem)))
            {
                return;
            }

            collectionItem.UndefinedGroupToNavigate = group;
        }

        /// <summary>
        /// One checkable row. It holds a reference back to its editor so that a user toggle can
        /// trigger a recompute and a write.
        /// </summary>
        public sealed class Group : BindableBase
        {
            private readonly AlarmGroupsPropertyEditorItem _propertyItem;
            private bool? _isSelected;
            private bool _isUndefined;

            public Group(string displayName, AlarmGroupsPropertyEditorItem propertyItem, bool isSystemErrorGroup, bool? isSelected)
            {
                DisplayName = displayName;
                IsSystemErrorGroup = isSystemErrorGroup;

                _propertyItem = propertyItem;
                _isSelected = isSelected;
            } 

            public string DisplayName { get; }

            public bool IsSystemErrorGroup { get; }

            public bool? IsSelected
            {
                get { return _isSelected; }
                set
                {
                    // Only real changes reach the owner. The returned task is discarded.
                    if (SetProperty(ref _isSelected, value))
                    {
                        _propertyItem.UpdateSelectionAsync();
                    }
                }
            }

            public bool IsUndefined
            {
                get { return _isUndefined; }
                set { SetProperty(ref _isUndefined, value); }
            }

            /// <summary>
            /// Bypasses the owner callback used by the public setter. IsSelected is raised again so
            /// bindings refresh even when the value did not change.
            /// </summary>
            internal void SetIsSelectedInternal(bool? value)
            {
                SetProperty(ref _isSelected, value);
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
