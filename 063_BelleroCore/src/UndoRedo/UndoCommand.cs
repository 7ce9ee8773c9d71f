using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.TabManagement;
using Domain.Core.Common;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// One step of the undo history: it undoes and redoes its own change and shows its description in the current language.
    /// </summary>
    public abstract class UndoCommand : IApplicationLanguageChangeImpacted, INotifyPropertyChanged
    {
        private IReadOnlyCollection<Guid> _selectedObjectIds = new Guid[0];

        protected UndoCommand()
        {
            StoreInfo = AppContextProvider.CurrentEditor?.StoreInfo;
        }

        /// <summary>A step done through <paramref name="serviceBase"/>, the domain service of the objects it changes.</summary>
        protected UndoCommand(IServiceBase serviceBase, UndoableAction undoActionType)
            : this()
        {
            ServiceBase = serviceBase;
            UndoActionType = undoActionType;
        }

        /// <summary>A step in <paramref name="storeInfo"/> (null for the store of the current editor).</summary>
        protected UndoCommand(IServiceBase serviceBase, UndoableAction undoActionType, StoreInfo storeInfo)
            : this(serviceBase, undoActionType)
        {
            StoreInfo = storeInfo ?? StoreInfo;
        }

        /// <summary>The store the editor edited when the step was made.</summary>
        public StoreInfo StoreInfo { get; set; }

        public UndoableAction UndoActionType { get; }

        /// <summary>The text the undo and redo lists show.</summary>
        public virtual string CommandDescription => string.Empty;

        /// <summary>The objects the last undo or redo changed, for the editor to select.</summary>
        public IReadOnlyCollection<Guid> SelectedObjectIds => _selectedObjectIds;

        protected IServiceBase ServiceBase { get; }

        protected virtual ObjectType ObjectType => default(ObjectType);

        /// <summary>The ids of the objects the step changes.</summary>
        protected virtual ICollection<Guid> ChangedIds => new Guid[0];

        /// <summary>Refreshes the texts the command shows, after the application language changed.</summary>
        public virtual void OnApplicationLanguageChanged()
        {
        }

        /// <summary>Frees what the step keeps (its backups) when it leaves the history.</summary>
        public virtual void CleanUp() => InternalCleanUp();

        /// <summary>The view that shows the changed objects after an undo or a redo.</summary>
        public NavigateToViewEventArgs GetViewToNavigate() => GetViewToNavigateOverride();

        internal Task<bool> UndoAsync() => UndoOverrideAsync();

        internal Task<bool> RedoAsync() => RedoOverrideAsync();

        protected abstract Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default);

        protected abstract Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default);

        protected virtual NavigateToViewEventArgs GetViewToNavigateOverride() => null;

        protected virtual void InternalCleanUp()
        {
        }

        /// <summary>
        /// Takes as selection the objects of this step's kind that <paramref name="changes"/> reports with <paramref name="changeType"/>;
        /// a deletion selects nothing.
        /// </summary>
        protected virtual Task PerformObjectSelectionAsync(ChangeType changeType, ChangeInfoCollection changes, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            _selectedObjectIds = changeType == ChangeType.Delete || changes == null
                ? new Guid[0]
                : PrepareSelectionArgs(changeType, changes).ChangedIds.Distinct().ToList();
            return Task.CompletedTask;
        }

        /// <summary>The objects of this step's kind that <paramref name="changes"/> reports with <paramref name="changeType"/>, and their parents.</summary>
        protected virtual ObjectSelectionArg PrepareSelectionArgs(ChangeType changeType, ChangeInfoCollection changes)
        {
            var selected = changes?.GetChanges(changeType)?.Where(c => c.ObjectType == ObjectType).ToList() ?? new List<ChangeInfo>();
            return new ObjectSelectionArg(
                selected.Select(c => c.ObjectId),
                selected.SelectMany(c => c.ParentIds ?? (IEnumerable<Guid>)new Guid[0]).Distinct());
        }

        /// <summary>Raised when a shown value of the step (such as its description) changed.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>Sets <paramref name="field"/> and tells listeners; false when the value did not change.</summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }

    /// <summary>The objects an undo or a redo selects, and the objects above them.</summary>
    public class ObjectSelectionArg
    {
        public ObjectSelectionArg(IEnumerable<Guid> changedIds, IEnumerable<Guid> parentIds)
        {
            ChangedIds = changedIds.ToList();
            ParentIds = parentIds.ToList();
        }

        public List<Guid> ChangedIds { get; }

        public List<Guid> ParentIds { get; }

        /// <summary>Whether the views refresh the selection even when its ids are the same (an order change).</summary>
        public bool AlwaysRefresh { get; set; }
    }

    /// <summary>Why an editor copies, deletes or changes objects; the undo texts name it.</summary>
    public enum UndoableAction
    {
        UserAction,
        Copy,
        Cut,
        NotSet,
        Add,
        New,
        Paste,
        Delete,
        Remove,
        Edit,
        EditPropertyGrid,
        Update,
        UpdateByPatch,
        Rename,
        Command,
        ExecuteAndCommit,
        ForceFulReload,
        SaveUnmodifiedUniverse,
        ActionAdd,
        ActionCut,
        ActionPaste,
        ActionPatch,

        /// <summary>A change made in one editor that other editors show too (a recipe value, a recipe's property).</summary>
        Shared,
        AddItem = Add,
        Updated = Update,
        Deleted = Delete,
        None,
        TargetEdition,
        Edition,
        AddChild,
        RemoveChild,
        PropertyValueChange,
        /// <summary>A step that the undo history makes again (an add redone from its backup).</summary>
        Undo,

        /// <summary>A text replaced in an editor by a double click (a word of a text script).</summary>
        DoubleClickReplace,

        /// <summary>A step asked for by a command itself, with no user in between (no confirmation asked).</summary>
        CommandTriggeredDirectly,

        /// <summary>Objects copied in place, once or several times over (the duplicate command, the duplicate wizard); they keep the ids the duplicate gave them.</summary>
        Duplicate,
        Property = PropertyValueChange,
        EditProperty = PropertyValueChange,
        ChangeProperty = PropertyValueChange,

        /// <summary>A design change of an object (a group's property).</summary>
        Design = Edition,

        /// <summary>A step of an undoable action list (no confirmation asked).</summary>
        UndoableActionList = Command,

        /// <summary>A delete that also removes the objects' texts in every language.</summary>
        DeleteAllTranslationsFor
    }

    /// <summary>Published when the undo or redo history changed; <see cref="Reset"/> when whole stack contents were replaced.</summary>
    public class UndoRedoStackChangedEventArgs
    {
        public UndoRedoStackChangedEventArgs(bool reset)
        {
            Reset = reset;
        }

        public bool Reset { get; }
    }
}
